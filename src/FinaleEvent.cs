/*
 * Drives the finale from finalMusic.time. On the player's first entry it blocks the in-game menu,
 * shows the fly's light shaft and stops bokeh emission. From then on, Update places the light bulb
 * above the fly and aims the shaft at lightOrigin while fading it in. It also lets down-key
 * presses play a sound and raises the fly's upward force, all as functions of the music time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FinaleEvent : MonoBehaviour {
	public Transform lightBulb;
	public Transform fly;
	public Transform lightOrigin;
	public Transform lightShaft;
	public AudioSource finalMusic;
	public float duration;
	public PlayerAudioSource spamDownSound;
	
	private bool triggered;
	private FlyController flyController;
	
	public List<ParticleSystem> bokehParticleSystems;

	public float distUp = 70f;
	public  float finalMusicDurationUntilSpamActive = 40f;

	// Use this for initialization
	void Start () {
		// Inspector entries are replaced by the three bokeh systems found by name, so those
		// objects must exist in the scene.
		bokehParticleSystems.Clear();
		bokehParticleSystems.Add(GameObject.Find("Particles Bokeh Large").GetComponent<ParticleSystem>());
		bokehParticleSystems.Add(GameObject.Find("Particles Bokeh Mid").GetComponent<ParticleSystem>());
		bokehParticleSystems.Add(GameObject.Find("Particles Bokeh Small").GetComponent<ParticleSystem>());
		
		flyController = fly.GetComponent<FlyController>();
	}
	
	IEnumerator OnTriggerEnter(Collider collider) {

		if (!triggered && collider.gameObject.CompareTag("Player")) {
			Debug.Log ("Start Finale Event");
			MenuManager.Instance.allowIngameMenu = false;
			flyController.lightShaft.gameObject.SetActive(true);
			triggered = true;
			foreach (ParticleSystem p in bokehParticleSystems) {
				p.emissionRate = 0;
			}
			
			yield return null;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(triggered) {
			
			// For example, at 39 s percent is 0.5, so the bulb sits distUp plus 100 above the fly,
			// and the extra height shrinks to 0 at 78 s.
			float percent = finalMusic.time/78f;
			float antiperc =  1f-percent;

			Vector3 pos = fly.position + Vector3.up * distUp + Vector3.up * (200f * antiperc);
			
			// The lerp factor is deltaTime times antiperc clamped to 0.1–1, so x follows the fly
			// more slowly as the music advances.
			float x = Mathf.Lerp(lightBulb.position.x, fly.position.x, Time.deltaTime * Mathf.Clamp(antiperc, 0.1f, 1f));

			lightBulb.transform.position = new Vector3(x, pos.y, pos.z); 
			
			if(finalMusic.time > 30f) {
				// Alpha rises from 0 at 30 s, for example 0.5 at 70 s.
				float localPercent = (finalMusic.time-30f)/80f;
				flyController.lightShaft.transform.up = lightOrigin.position - flyController.transform.position;
				lightShaft.FindChild("Gfx").renderer.material.SetFloat("_Alpha", localPercent);
			}
			
			if (finalMusic.time > finalMusicDurationUntilSpamActive) {
				if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.W))
				{ 
					spamDownSound.PlayAll();
				}
			}
			
			// The upward force grows from 20 at 0 s to 30 at 78 s.
			fly.GetComponent<ConstantForce>().force = new Vector3(0, 20f + 10f*percent, 0);
		}
	}
}
