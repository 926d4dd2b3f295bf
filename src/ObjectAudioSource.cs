/*
 * Holds an AudioSource with a desired volume and a coroutine that moves the source's volume toward
 * it every frame. The target is desiredVolume passed through AudioManager.GetVolume for effects,
 * and the step is fastVolumeChange when the gap is over 0.2, otherwise slowVolumeChange. The class
 * is not a MonoBehaviour, so a caller must start CoroutineFadeControl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectAudioSource {
	public AudioSource source;
	public float value;

	/// <summary>
	/// Static, so changing a step size changes it for every instance.
	/// </summary>
	public static float fastVolumeChange = 0.12f;
	public static float slowVolumeChange = 0.02f;

	public float desiredVolume;
	public bool desiredStop;

	public ObjectAudioSource() {

	}
	
	public ObjectAudioSource(AudioSource s, float v) {
		source = s;
		value = v;
	}

	public bool EqualsDesiredVolume(float within = 0.01f) {
		return MathUtils.ApproximatelyEqual(AudioManager.GetVolume(AudioType.Effect, desiredVolume), source.volume, within);
	}

	public IEnumerator CoroutineFadeControl () {
		float volumeChange = 0.01f;
		while(true) {
			float modDesiredVolume = AudioManager.GetVolume(AudioType.Effect, desiredVolume);

			// Stops adjusting once within 0.01 of the target, the same tolerance
			// EqualsDesiredVolume uses by default.
			if(source != null && !MathUtils.ApproximatelyEqual(modDesiredVolume, source.volume, 0.01f)) {
				if(source.volume > modDesiredVolume) {
					if(source.volume - 0.2f > modDesiredVolume) {
						volumeChange = fastVolumeChange;
					} else {
						volumeChange = slowVolumeChange;
					}
					
					source.volume = source.volume - volumeChange;
				} else if(source.volume < modDesiredVolume) {
				
					if(source.volume + 0.2f < modDesiredVolume) {
						volumeChange = fastVolumeChange;
					} else {
						volumeChange = slowVolumeChange;
					}
					
					source.volume = source.volume + volumeChange;
				}
			}
			yield return null;
		} //While
	} //CoroutineFadeControl
}
