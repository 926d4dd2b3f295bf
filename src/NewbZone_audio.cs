/*
 * Muffles two low-pass filters once the player has started and pressed any key, and opens them
 * again when the player enters this trigger. Update starts NewbDelay once; after 2 s it lowers
 * filter01's cutoff toward 1000 Hz and copies it to filter02 each frame. OnTriggerEnter stops that
 * and, if the lowering had begun, restarts FadeUp, which raises the cutoff toward 6000 Hz.
 */
using UnityEngine;
using System.Collections;

public class NewbZone_audio : MonoBehaviour {

  [SerializeField]
  private float fadeDownTime = 13f;

  [SerializeField]
  private float fadeUpTime = 10f;

  [SerializeField]
  private AudioLowPassFilter audioFilter01;

  [SerializeField]
  private AudioLowPassFilter audioFilter02;

  private bool hasActivated;
  private bool triggedNewbDelay;

  private FlyController controller;

  private void Start () {
    if(audioFilter01 == null || audioFilter02 == null)
      Debug.LogError("audioFilter is Missing");
    
    controller = AssetManager.Player.GetComponent<FlyController>();
  }

  void Update () {
    if(hasActivated || !controller.playerStarted)
      return;

    if(Input.anyKeyDown) {
      hasActivated = true;
      StartCoroutine("NewbDelay");
    }
  }


  public void OnTriggerEnter (Collider col) {
    // Only the player's own rigidbody reacts; other colliders are ignored.
    if(AssetManager.Player.rigidbody != col.attachedRigidbody)
      return;

    // Both coroutines are started by name, which StopCoroutine with a string needs in order to
    // stop them.
    StopCoroutine("NewbDelay");
    if(triggedNewbDelay) {
      StopCoroutine("FadeUp");
      StartCoroutine("FadeUp");
    }
  }

  private IEnumerator NewbDelay () {
    yield return new WaitForSeconds(2f);

    triggedNewbDelay = true;
    
    float cutoffChange = audioFilter01.cutoffFrequency - 1000f;
    // A constant rate covers the whole drop in about fadeDownTime seconds: from 14000 Hz, a 13000
    // Hz change over 13 s is 1000 Hz per second.
    float rate = cutoffChange/fadeDownTime;

    // Runs while the cutoff is still at or above 1000, so the last frame can leave it slightly
    // below 1000.
    while(audioFilter01.cutoffFrequency >= 1000) {
      audioFilter01.cutoffFrequency -= rate * Time.deltaTime;
      audioFilter02.cutoffFrequency = audioFilter01.cutoffFrequency;
      yield return null;
    }
  }

  private IEnumerator FadeUp () {
    // The rate is worked out from wherever the cutoff is when the player enters, so the rise
    // always takes about fadeUpTime seconds.
    float cutoffChange = 6000f - audioFilter01.cutoffFrequency;
    float rate = cutoffChange/fadeUpTime;

    while(audioFilter01.cutoffFrequency <= 6000) {
      audioFilter01.cutoffFrequency += rate * Time.deltaTime;
      audioFilter02.cutoffFrequency = audioFilter01.cutoffFrequency;
      yield return null;
    }
  }
}
