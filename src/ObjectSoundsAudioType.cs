/*
 * Serializable sound settings for one object group: which ObjectGroup, a wait, a pitch, a maximum
 * volume and a maximum source distance. The full constructor's wait defaults to 1, while the field
 * starts at 0.1, and Init resets only the group and pitch.
 */
using UnityEngine;

[System.Serializable]
public class ObjectSoundsAudioType {
  public AudioClipManager.ObjectGroup group;

  public float wait = 0.1f;
  public float pitch = 1f;
  public float maxVolume = 1f;
  public float maxAudioSourceDistance = 20f;

  public ObjectSoundsAudioType () {

  }

  public ObjectSoundsAudioType (AudioClipManager.ObjectGroup group, float wait = 1, float pitch = 1, float maxVolume = 1, float maxAudioSourceDistance = 20) {
    this.group = group;
    this.wait = wait;
    this.pitch = pitch;
    this.maxVolume = maxVolume;
    this.maxAudioSourceDistance = maxAudioSourceDistance;
  }

  public void Init (AudioClipManager.ObjectGroup group, float pitch = 1) {
    this.group = group;
    this.pitch = pitch;
  }
}
