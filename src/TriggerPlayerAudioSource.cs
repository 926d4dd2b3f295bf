/*
 * Switches a set of PlayerAudioSources on, off or toggled when the player enters or leaves the
 * trigger, either directly or by fading. Start records whether each source is playing. The
 * EventBase callbacks choose the once-only or repeating variant by repeatTrigger and the enter or
 * exit flag, and each leads to ActivateSounds. ActivateSounds compares the configured State with
 * each source's recorded one, then plays, stops or fades toward fadeToVolume.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("Obvaria/Triggers/PlayerAudioSource Trigger")]
public class TriggerPlayerAudioSource : EventBase
{
	private enum State
	{
		Toggle,
		Off,
		On
	}

	[Serializable]
	private class PlayerAudioSourceState
	{
		public PlayerAudioSource source;

		[HideInInspector]
		public State currentState = State.Off;

		public PlayerAudioSourceState(PlayerAudioSource source, State state)
		{
			this.source = source;
			this.currentState = state;
		}
	}

	[SerializeField]
	private bool repeatTrigger;

	public bool fade;
	public float fadeTime;
	public float fadeToVolume;

	[SerializeField]
	private bool onTriggerExit;
	[SerializeField]
	private List<PlayerAudioSource> sources = new List<PlayerAudioSource>();
	[SerializeField]
	private State state = State.On;
	[SerializeField]
	private bool onTriggerEnter = true;

	/// <summary>
	/// Built in Start from sources, so sources added later aren't tracked; ActivateSounds iterates
	/// this list, not sources.
	/// </summary>
	List<PlayerAudioSourceState> sourcesWithStates = new List<PlayerAudioSourceState>();

	public void Start()
	{
		if (!onTriggerEnter && !onTriggerExit) { onTriggerEnter = true; }

		foreach (PlayerAudioSource source in sources)
		{
			sourcesWithStates.Add(new PlayerAudioSourceState(source, source.AreAnyonePlaying() ? State.On : State.Off));
		}
	}
	
	protected override void PlayerEnteredTrigger()
	{
		if (!repeatTrigger || !onTriggerEnter) { return; }

		ActivateSounds();
	}
	protected override void PlayerEnteredTriggerOnce()
	{
		if (repeatTrigger || !onTriggerEnter) { return; }
		
		ActivateSounds();
	}
	protected override void OtherEnteredTrigger(Collider col)
	{
		
	}
	protected override void PlayerExitedTrigger()
	{
		if (!repeatTrigger || !onTriggerExit) { return; }

		ActivateSounds();
	}
	protected override void PlayerExitedTriggerOnce()
	{
		if (repeatTrigger || !onTriggerExit) { return; }
		
		ActivateSounds();
	}

	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0.8f, 0.2f, 0.8f, 0.5f);
		Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
	}
	void ActivateSounds()
	{
		if (sources == null || sources.Count <= 0) { return; }

		// Clamps fadeToVolume into 0..1 in place, so an inspector value of 1.5 is stored back as
		// 1.
		if (fadeToVolume > 1)
		{
			fadeToVolume = 1f;
		}
		else if (fadeToVolume < 0)
		{
			fadeToVolume = 0f;
		}
		
		foreach (PlayerAudioSourceState state in sourcesWithStates)
		{
			PlayerAudioSource source = state.source;
			State playAudioState = this.state;

			// A source already in the target state is skipped; Toggle never equals On or Off, so
			// it always passes and flips the recorded state.
			if (playAudioState == state.currentState) { continue; }

			if (playAudioState == State.Toggle)
			{
				state.currentState = state.currentState == State.On ? State.Off : State.On;
				playAudioState = state.currentState;
			}
			if (!fade)
			{
				if (playAudioState == State.On)
				{
					source.PlayAll();
				}
				else
				{
					source.StopAll();
				}
			}
			else
			{
				if (playAudioState == State.On)
				{
					// With an average volume of 0.8 and fadeToVolume 0.5, this fades down and
					// stops playback only if the target is 0. An average of 0.2 fades up and
					// starts playback, and an exact match just plays.
					if (source.GetAverageVolume() > fadeToVolume)
					{
						source.FadeDownAll(fadeTime, fadeToVolume, fadeToVolume <= 0, false);
					}
					else if (source.GetAverageVolume() < fadeToVolume)
					{
						source.FadeUpAll(fadeTime, fadeToVolume, false, true);
					}
					else
					{
						source.PlayAll();
					}
				}
				else
				{
					if (source.GetAverageVolume() > 0)
					{
						source.FadeDownAll(fadeTime);
					}
					else
					{
						source.StopAll();
					}
				}
			}
		}
	}
}
