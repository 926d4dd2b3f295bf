using UnityEngine;
using System.Collections.Generic;

public static class AnimationExtension
{
	struct AnimationWeight
	{
		public AnimationState animation;
		public float weight;
		public float speed;
	}
	
	/// <summary>
	/// Plays a given animation and resumes the previous animation without pop issues.
	/// </summary>
	public static void PlayAndResumeOld(this Animation anim, string animationName, PlayMode playMode = PlayMode.StopSameLayer) {
		
		// the length of the animation that we want to play
		var animLength = anim[animationName].clip.length;
		
		// a list of animations that are currently playing, and have a weight larger than 0
		var animsWithNonZeroWeights = new List<AnimationWeight>();
		
		// for each animation state
		foreach(AnimationState state in anim)
		{
			// if the state is autoupdated, and the weight is fractionally larger than zero
			if(state.enabled && state.weight > 0.001f)
			{
				// don't stop the animation, but store it for turning back on when
				// the new animation has finished playing
				animsWithNonZeroWeights.Add(new AnimationWeight {
					animation = state,
					weight = state.weight,
					speed = state.speed
				});
			}
		}
		
		// play the new animation, stopping anything currently playing
		anim.Play(animationName, playMode);
		
		// Restores after the clip's length in seconds, whatever the new state's speed; each call
		// schedules its own restore.
		DelayedExecution.AddDelayedCallback(animLength, () => {
			// after the time has elapsed, set those stored animations
			// to their original values, and reenable them; the reason
			// you have to reenable them is that leaving the animation
			// component enabled and letting it disable things prevents
			// pops since it doesn't need to reenable them each frame.
			for(int i = 0; i < animsWithNonZeroWeights.Count; i++)
			{
				// The struct is a copy, but AnimationState is a reference, so these writes reach
				// the live state.
				var a = animsWithNonZeroWeights[i];
				
				a.animation.weight = a.weight;
				a.animation.speed = a.speed;
				a.animation.enabled = true;
			}
		});
	}
	
	/// <summary>
	/// Leaves the state stopped at frame zero, normal speed and no weight, ready for a fresh play
	/// or blend.
	/// </summary>
	public static void Reset(this AnimationState animationState)
	{
		animationState.speed = 1;
		animationState.time = 0;
		animationState.weight = 0;
		animationState.enabled = false;
	}
}
