// Stand-in for the engine (UnityEngine), not the engine itself: animation clips as named lengths and
// their states advancing in game time; a state stops at the end of its clip.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public bool enabled;
		public float weight, speed = 1f, time;
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
	}

	public enum PlayMode { StopSameLayer }

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			clip.name = newName;
			states.Add(new AnimationState { clip = clip });
		}
		public AnimationClip GetClip(string name) { return this[name] == null ? null : this[name].clip; }

		public bool Play() { return states.Count > 0 && Play(states[0].name); }
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning(string.Format("The animation state {0} could not be played because it couldn't be found!", animation));
				return false;
			}
			foreach (AnimationState other in states)
				if (other != state)
					Reset(other);
			if (!state.enabled) state.time = 0f;
			state.enabled = true;
			state.weight = 1f;
			return true;
		}
		public void Stop() { states.ForEach(Reset); }

		static void Reset(AnimationState state)
		{
			state.enabled = false;
			state.time = state.weight = 0f;
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState state in states)
				if (state.enabled && (state.time += dt * state.speed) >= state.length)
					Reset(state);
		}

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}
}
