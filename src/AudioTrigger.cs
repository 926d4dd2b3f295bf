/*
 * Plays the PlayerAudioSource on this object, or on a child if this object has none, when the
 * player enters the trigger, after an optional delay. The source can first be moved onto
 * targetForAudio. If easeVolume is set, iTween also ramps the volume from 0 up to the source's
 * average volume, sending each step back through UpdateVolume.
 */
using UnityEngine;
using System.Collections;

public class AudioTrigger : MonoBehaviour {
	
	[SerializeField] private bool repeatTrigger;
	[SerializeField] private bool easeVolume;
	[SerializeField] private float easeTime = 1;
	[SerializeField] private iTween.EaseType easeType;
	[SerializeField] private float delay;
	[SerializeField] private Transform targetForAudio;
	private PlayerAudioSource audioSource;
	private bool stopTrigger;
	
	void OnEnable () {
		// The source is looked up again on each enable, and one on this object takes precedence
		// over one in the children.
		audioSource = GetComponent<PlayerAudioSource>();
		if (audioSource == null) {
			audioSource = GetComponentInChildren<PlayerAudioSource>();
		}
	}
	
	IEnumerator OnTriggerEnter (Collider coll) {
		if (!stopTrigger && coll.gameObject.CompareTag("Player")) {
			
			if (!repeatTrigger) {
				// The latch is set before the delay, so a one-shot trigger ignores entries even
				// while it is still waiting.
				stopTrigger = true;
			}
			
			yield return new WaitForSeconds(delay);
			
			if (targetForAudio) {
				// Reparenting and zeroing the local pose makes the sound follow the target from
				// then on.
				audioSource.transform.parent = targetForAudio;
				audioSource.transform.localPosition = Vector3.zero;
				audioSource.transform.localRotation = Quaternion.identity;
			}
			
			audioSource.PlayAll();
			
			if (easeVolume) {
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", audioSource.GetAverageVolume(), "time", easeTime,
									"easetype",easeType, "onupdate", "UpdateVolume", "onupdatetarget", gameObject));
			}

		}
	}
	

	
	// makeshift setter on the audio script for easevolume
	void UpdateVolume(float volume) {
		// iTween calls this by name with the tweened value on every update.
		audioSource.SetVolumeAll(volume);
	}
}
