/*
 * Plays ambience by crossfading between a list of sources at random. When nextChange has passed,
 * Update calls SwitchAudio, which picks a source other than the current one, gives it a new
 * randomized clip at zero volume and a randomized pitch, fades it up while fading the old one
 * down, and schedules the next switch. Deactivate and Activate flip isActive; deactivation fades
 * sources down in a coroutine that first waits while switchingAudio is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Obvaria/Audio/AmbiencePlayer")]
public class AmbiencePlayer : MonoBehaviour {

	/// <summary>
	/// Some audio for ambience, and masking the looping points if used
	/// </summary>
	[SerializeField]
	private bool isActive = true;

	public bool IsActive {
		get {
			return isActive;
		}
	}

	public float volume = 0.85f;

	[SerializeField]
	private float volumeRange = 0.15f;

	[SerializeField]
	private float pitch = 0.85f;

	[SerializeField]
	private float pitchRange = 0.15f;

	[SerializeField]
	private float changeOverlap = 5f;

	private float nextChange;
	private int nextSource;

	[SerializeField]
	private List<PlayerAudioSource> sources = new List<PlayerAudioSource> ();
	/// <summary>
	/// Index into sources of the clip now heard; -1 until the first switch, which Update, Activate
	/// and TryDeactivate all check before indexing.
	/// </summary>
	private int activeSource = -1;

	private bool switchingAudio;
	private bool modifyingVolume;

	void Start () {
		foreach(PlayerAudioSource playerAudio in sources) {
		}
	}
	
	void Update () {
		if(switchingAudio || !isActive)
			return;

		// nextChange starts at 0, so the first Update after activation switches at once.
		if(nextChange < Time.time) {
			SwitchAudio();
		} else if(!modifyingVolume) {
			// Runs only between switches, and only once a source has been chosen.
			if(activeSource > -1 && !MathUtils.ApproximatelyEqual(sources[activeSource].GetAverageVolume(), volume, 0.00001f)) {
				ModifyVolume();
			}
		}
	}

	public void Deactivate() {
		if(!isActive)
			return;
		
		isActive = false;
		StartCoroutine(TryDeactivate());
	}

	public void Activate() {
		if(isActive)
			return;
		
		isActive = true;
		if(activeSource != -1)
			sources[activeSource].FadeUpAll(changeOverlap, 0, false, true);
	}

	IEnumerator TryDeactivate() {
		while(switchingAudio)
			yield return null;
		
		if(activeSource != -1)
			sources[activeSource].FadeDownAll(changeOverlap, 0, true);

		if(activeSource != nextSource)
			sources[nextSource].FadeDownAll(changeOverlap, 0, true);
	}

	void SwitchAudio() {
		switchingAudio = true;

		nextSource = GetRandomSourceID();
		sources[nextSource].NewRandomizedClip();
		sources[nextSource].SetVolumeAll(0);
		// Subtracting a random offset in [-pitchRange, pitchRange] gives, with the defaults 0.85
		// and 0.15, a pitch between 0.70 and 1.00.
		sources[nextSource].SetPitchAll(pitch - Random.Range(-pitchRange, pitchRange));

		float overlap = changeOverlap;
		if(activeSource != -1) {
			float activeSourceLength = sources[activeSource].GetAverageLength();
			// A very short current clip would end before a full overlap; for example, a 4 s clip
			// with changeOverlap 5 gives a 2 s crossfade instead.
			if(activeSourceLength < overlap)
				overlap = activeSourceLength * 0.5f;
		}

		sources[nextSource].FadeUpAll(overlap, volume - Random.Range(-volumeRange, volumeRange), false, true);
		// Schedules the next switch so its crossfade starts one overlap before this clip's average
		// length runs out: a 30 s clip with a 5 s overlap switches again 25 s from now.
		nextChange = Time.time + sources[nextSource].GetAverageLength() - overlap;
		if(activeSource != -1)
			sources[activeSource].FadeDownAll(overlap, 0, true);

		activeSource = nextSource;
		switchingAudio = false;
	}

	void ModifyVolume() {
		modifyingVolume = true;
	}

	int GetRandomSourceID() {
		int result = activeSource;
		do {
			// Redraws until the index differs from the active one; with a single source the loop
			// exits at once and returns 0.
			result = Random.Range(0, sources.Count);
		} while (sources.Count > 1 && result == activeSource);

		return result;
	}
}
