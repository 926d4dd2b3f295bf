/*
 * Plays a PlayerAudioSource once per run of a listed player animation, and lets only one animation
 * own playback at a time. Each frame, an animation running past 0.1 seconds that hasn't played yet
 * is marked played and applies its optional volume and pitch overrides. It calls PlayAll only if
 * no animation holds playback, or if its weight beats the holder's while the source is silent.
 * When an animation stops qualifying, its played flag clears, but the holder releases ownership
 * only once its weight is near zero.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Obvaria/Special/Player Direction Change Audio")]
public class PlayerDirectionChangeAudio : MonoBehaviour
{
	private GameObject player;

	public List<AnimationAudioCombination> combinationList = new List<AnimationAudioCombination>();

	[System.Serializable]
	public class AnimationInformation
	{
		public string name;

		[HideInInspector]
		public bool played;
	}
	[System.Serializable]
	public class AnimationAudioCombination
	{
		public AnimationInformation[] affectedAnimations;
		public PlayerAudioSource source;

		public float volume = -1f;
		public float pitch = -1f;
	}

	/// <summary>
	/// Static, so the owning animation name is shared by every instance of this component; empty
	/// means no owner.
	/// </summary>
	private static string playingAnimation = string.Empty;

	void Start()
	{
		player = AssetManager.Player;
	}
	void Update()
	{
		foreach (AnimationAudioCombination combination in combinationList)
		{
			foreach (AnimationInformation animation in combination.affectedAnimations)
			{
				if (player.animation.GetClip(animation.name) != null && player.animation[animation.name].enabled &&
					player.animation[animation.name].time > 0.1f)
				{
					if (!animation.played && combination.source != null)
					{
						if (combination.volume >= 0f)
							combination.source.SetVolumeAll(combination.volume);

						if (combination.pitch >= 0f)
							combination.source.SetPitchAll(combination.pitch);

						animation.played = true;

						if (string.IsNullOrEmpty(playingAnimation) || 
							!string.IsNullOrEmpty(playingAnimation) && 
							player.animation[playingAnimation].weight < player.animation[animation.name].weight && 
							!combination.source.AreAnyonePlaying())
						{
							playingAnimation = animation.name;
							combination.source.PlayAll();
						}
					}
				}
				else if (animation.played)
				{
					if (animation.name != playingAnimation || 
					   (animation.name == playingAnimation && 
						MathUtils.ApproximatelyEqual(player.animation[playingAnimation].weight, 0f, 0.001f)))
					{
						if (animation.name == playingAnimation)
						{
							playingAnimation = string.Empty;
						}
						animation.played = false;
					}
				}
			}
		}
	}
}
