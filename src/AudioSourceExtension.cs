/*
 * Sets an AudioSource's volume through AudioManager's per-type volume lookup.
 */
using UnityEngine;

public static class AudioSourceExtension
{
	public static void Volume(this AudioSource source, AudioType type, float desiredVolume)
	{
		source.volume = AudioManager.GetVolume(type, desiredVolume);
	}
}
