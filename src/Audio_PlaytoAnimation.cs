/*
 * When playAudioFBX is set, runs a loop that schedules PlayAll timedelay seconds into each cycle.
 * After animClip.length seconds the loop starts itself again, so the sound repeats once per
 * animation length.
 */
using UnityEngine;
using System.Collections;

public class Audio_PlaytoAnimation : MonoBehaviour {
	public bool playAudioFBX;
	public float timedelay;
	public AnimationClip animClip;
	
	// Use this for initialization
	void Start () {
		if(playAudioFBX){
			StartCoroutine(PlayAudioAtTime());
		}
		
	}
	
	public void PlayAudio(){
		
		GetComponent<PlayerAudioSource>().PlayAll();
	}
	
	IEnumerator PlayAudioAtTime() {
		
		if(playAudioFBX){
			DelayedExecution.AddDelayedCallback(timedelay , delegate(){
				GetComponent<PlayerAudioSource>().PlayAll();	
			});
					
		yield return new WaitForSeconds(animClip.length);
		// Each cycle starts a fresh coroutine by name instead of looping inside this one.
		StartCoroutine("PlayAudioAtTime");
		}
	}
	
	public void StopAudio(){	
		Debug.Log("Stop this audio");
		GetComponent<PlayerAudioSource>().StopAll();
	}
}
