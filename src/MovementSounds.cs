/*
 * Turns a rigidbody's speed into the volume of looping movement sounds. Update sets desiredVolume
 * from the velocity and starts playback, and the coroutine started in OnEnable steps each source
 * group toward that volume every frame, stopping everything once the target is zero and the sound
 * has faded. The two share desiredVolume and isPlaying, which Update sets and the coroutine clears
 * when it stops playback.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Obvaria/Audio/Movement Sound")]
public class MovementSounds : MonoBehaviour {

  public PlayerAudioSource audioSource;
  /// <summary>
  /// Set by Update when playback starts and cleared by the coroutine after StopAll; while false the
  /// coroutine only waits.
  /// </summary>
  private bool isPlaying;

  public float minMagnitude = 0.1f;
  public float audioMultiplier = 1f;
  public bool usePitch = true;

  private float desiredVolume;
  private float fastVolumeChange = 0.12f;
  private float slowVolumeChange = 0.04f;

  private void OnEnable () {
    // Looping is set before the fade coroutine starts, so the sound keeps running as long as the
    // body moves.
    audioSource.LoopAll(true);
    StartCoroutine("CoroutineFadeControl");
  }

	// Update is called once per frame
	private void Update () {
    if(audioSource == null || rigidbody == null)
      return;

    if(rigidbody.velocity.magnitude > minMagnitude) {
      // Speed scales straight into volume: speed 0.5 with multiplier 1 gives 0.5, while speed 3
      // gives 3 and is capped to 1 below.
      desiredVolume = (rigidbody.velocity.magnitude * audioMultiplier);

      if( desiredVolume > 1f)
        desiredVolume = 1f;

      if(!audioSource.AreAllPlaying()) {
        audioSource.PlayAll();
        isPlaying = true;
      }
    } else {
      // At or below minMagnitude the target drops to 0, which lets the coroutine fade out and
      // stop.
      desiredVolume = 0f;
    }
	}

  private IEnumerator CoroutineFadeControl () {
    float volumeChange = 0.01f;
    bool volumeChanged = false;

    while(true) {

      if(!isPlaying) {
        yield return new WaitForEndOfFrame();
        continue;
      }

      //Volume CONTROLS
      foreach(AudioSourceGroup group in audioSource.groups) {
        if(group == null) 
          continue;

        if(!MathUtils.ApproximatelyEqual(desiredVolume, group.ActiveVolume, 0.01f)) {
          volumeChanged = true;
          if(group.ActiveVolume > desiredVolume) {
            // Gaps larger than 0.2 move in the fast step: from 0.9 toward 0.5 the volume goes to
            // 0.78, and inside 0.2 it moves 0.04 per frame; Mathf.Max keeps it from passing the
            // target.
            if(group.ActiveVolume - 0.2f > desiredVolume) {
              volumeChange = fastVolumeChange;
            } else {
              volumeChange = slowVolumeChange;
            }
            group.ActiveVolume = Mathf.Max(group.ActiveVolume - volumeChange, desiredVolume);
            group.source.Volume(group.audioType, group.ActiveVolume);
          } else if(group.ActiveVolume < desiredVolume)  {
            if(group.ActiveVolume + 0.2f < desiredVolume) {
              volumeChange = fastVolumeChange;
            } else {
              volumeChange = slowVolumeChange;
            }
            // Mathf.Min likewise stops a rising step at the target.
            group.ActiveVolume = Mathf.Min(group.ActiveVolume + volumeChange, desiredVolume);
            group.source.Volume(group.audioType, group.ActiveVolume);
          }
        }
      }

      float vol = audioSource.GetAverageVolume();
      
      if(desiredVolume <= 0) {
        // Playback stops only once the target is zero and the average volume is within 0.01 of
        // silence.
        if(vol <= 0 || MathUtils.ApproximatelyEqual(vol, 0, 0.01f)) {
          volumeChanged = false;
          isPlaying = false;
          audioSource.StopAll();
        }
      }

      //Update Pitch
      if(usePitch && volumeChanged && desiredVolume > 0) {
        // The pitch is set to the target volume, so a slower player also sounds lower in pitch.
        // While the sound fades out the pitch is kept.
        audioSource.SetPitchAll(desiredVolume);
        yield return null;
      } else {
        yield return new WaitForEndOfFrame();
      }
    } //While
  } //CoroutineFadeControl
}
