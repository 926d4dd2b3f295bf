/*
 * While the attached AudioSource is playing, picks a new pitch and volume every frame within
 * ±pitchRange and ±volRange of the values captured at Start.
 */
using UnityEngine;

public class Audio_Generative : MonoBehaviour {
	
	public float minTime01;
	public float maxTime01;
	public float minTime02;
	public float maxTime02;
	
	public float pitchRange;
	public float volRange;
	
	public AudioSource object01;
	public AudioSource object02;
	
	private float defaultVolume;
	private float defaultPitch;
	
	// Use this for initialization
	void Start () {
		
		defaultPitch = audio.pitch;		
		defaultVolume = audio.volume;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (audio.isPlaying){
			
			// Offsets are measured from the saved defaults rather than the previous frame, so the
			// values jitter around the start point instead of drifting.
			audio.pitch = defaultPitch + Random.Range(-pitchRange, pitchRange);
			audio.volume = defaultVolume + Random.Range(-volRange, volRange);
		
		}		
	    
	}
}
