/*
 * Holds the volume and pitch that PlayerAudioSource.ApplySettings writes as the core values of
 * every group.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerAudioSourceSettings
{
	public float volume = 1f;
	public float pitch = 1f;

	public PlayerAudioSourceSettings() {}
	public PlayerAudioSourceSettings(float volume, float pitch = 1f)
	{
		this.volume = volume;
		this.pitch = pitch;
	}
}
