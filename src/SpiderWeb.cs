/*
 * Runs a scripted web capture. The first time the player fly enters the trigger, the web snaps to
 * the fly and ties it to a spring-jointed bone, then lets the fly break free in three escalating
 * stages. OnTriggerEnter, run by Unity as a coroutine, builds the joints and starts
 * FlyCaughtInWeb. In each stage that coroutine loosens the bone's spring and waits until the bone
 * is pulled far enough from its parent, then snaps the bone back with knockBackForce and dazes the
 * fly. The fly reference and stretchReached flag are shared across these steps.
 */
using UnityEngine;
using System.Collections;

public class SpiderWeb : MonoBehaviour {

	public float delay;
	public GameObject bone;
	public SkinnedMeshRenderer mesh;
	public ParticleSystem dropletParticles;
	public ParticleSystem brokenWebParticles;

	public PlayerAudioSource flyIntense;
	public PlayerAudioSource audioAmb;
	public PlayerAudioSource audioStretch01;
	public PlayerAudioSource audioStretch02;
	public PlayerAudioSource audioStretch03;
	public PlayerAudioSource audioForestAmb;
	public PlayerAudioSource audioBreakFree;
	
	public float webHitAlpha = 1.0f;
	public float jointSpringForce = 50;
	public float knockBackDaze = 1.0f;
	
	
	public float knockBackForce = 100;
	
	public float knockBackOneDist = 1.0f;
	public float knockBackOneSpringForce = 5.0f;
	
	
	public float knockBackTwoDist = 1.5f;
	public float knockBackTwoSpringForce =2.0f;
	
	public float knockBackThreeDist = 2.0f;
	public float knockBackThreeSpringForce = 4.0f;
	
	public int dropletParticleCount = 500;
	public int brokenWebParticleCount = 10;
	
	private FlyController fly;
	private bool triggered = false;
	private bool stretchReached = false;

	// Use this for initialization
	void Start () {
		// _WebTexLevel has one channel set at each step: (0,0,0,1) here, then (1,0,0,0) on hit,
		// and (0,1,0,0) and (0,0,1,0) after the first and second knockbacks.
		mesh.material.SetVector("_WebTexLevel", new Vector4(0, 0, 0, 1));
		mesh.material.SetFloat("_Alpha", 0.0f);
	}

	IEnumerator OnTriggerEnter(Collider col) {
		if(!triggered && col.gameObject.CompareTag("Player")) {
			Debug.Log("Hit");
			// Set before the delay, so any entry while waiting is ignored.
			triggered = true;
			fly = col.GetComponent<FlyController>();
			
			audioForestAmb.FadeDownAll(3.0f, 0.0f);
			
			yield return new WaitForSeconds(delay);
			transform.position = col.transform.position;
			
			bone.AddComponent<Rigidbody>().useGravity = false;
			// With no connectedBody, this joint ties the bone to a fixed world point at its
			// position. Its spring is the value the stages later change.
			SpringJoint sj = bone.AddComponent<SpringJoint>();
			sj.spring = 10;
			sj.damper = 0;
			sj.maxDistance = 0;
						
			// The fly is joined to the bone with zero rest distance, so it is held at the bone
			// while the bone is held in place.
			SpringJoint joint = col.gameObject.AddComponent<SpringJoint>();
			joint.damper = 0;
			joint.connectedBody = bone.rigidbody;
			joint.maxDistance = 0.0f;
			joint.spring = jointSpringForce;
			
			mesh.material.SetFloat("_Alpha", webHitAlpha);
			mesh.material.SetVector("_WebTexLevel", new Vector4(1, 0, 0, 0));
			
			
			dropletParticles.Emit(dropletParticleCount);
			
			audioAmb.FadeUpAll(1.5f, 0.0f, false, true);
			
			StartCoroutine(FlyCaughtInWeb (sj));
		}
	}
	
	IEnumerator FlyCaughtInWeb(SpringJoint sj)
	{
		animation.Play("SpiderWebBounce");
		Camera.main.GetComponent<CameraController>().CameraShake(new Vector3(0.2f, 0.2f, 0.0f), 0.2f, 0.0f);
		
		flyIntense.PlayAll();
		
		fly.flyAnimator.Stop();
		
		// Waits for the bounce clip's length plus one more second before loosening the web.
		yield return new WaitForSeconds(animation["SpiderWebBounce"].length);
		
		yield return new WaitForSeconds(1.0f);
		
		sj.spring = knockBackOneSpringForce;
		
		fly.flyAnimator.Play();
		
		// Measures the distance from the bone to its parent transform, and the loop exits once the
		// fly has dragged the bone knockBackOneDist away. The stretch sound plays once each time
		// the distance falls below 70% of knockBackOneDist after being above it.
		while (Vector3.Distance(sj.transform.position, sj.transform.parent.position) < knockBackOneDist)
		{
			if(Vector3.Distance(sj.transform.position, sj.transform.parent.position) < knockBackOneDist * 0.7f)
			{
				if(!stretchReached) {
					audioStretch01.PlayAll();
				}
				
				stretchReached = true;
			}
			else
			{
				stretchReached = false;
			}
			
			yield return null;
		}
		
		mesh.material.SetVector("_WebTexLevel", new Vector4(0, 1, 0, 0));
		
		Camera.main.GetComponent<CameraController>().CameraShake(new Vector3(0.2f, 0.2f, 0.0f), 0.2f, 0.0f);
		
		brokenWebParticles.Emit(brokenWebParticleCount);
		
		Debug.Log("First knockback");
		// The stiff spring yanks the bone back, and the fly's animator stays stopped for
		// knockBackDaze seconds.
		sj.spring = knockBackForce;
		
		fly.flyAnimator.Stop();
		
		flyIntense.PlayAll();
		
		yield return new WaitForSeconds(knockBackDaze);
		
		sj.spring = knockBackTwoSpringForce;
		
		fly.flyAnimator.Play();
		
		while (Vector3.Distance(sj.transform.position, sj.transform.parent.position) < knockBackTwoDist)
		{
			if(Vector3.Distance(sj.transform.position, sj.transform.parent.position) < knockBackOneDist * 0.7f)
			{
				if(!stretchReached) {
					audioStretch02.PlayAll();
				}
				
				stretchReached = true;
			}
			else
			{
				stretchReached = false;
			}
			yield return null;	
		}
		
		mesh.material.SetVector("_WebTexLevel", new Vector4(0, 0, 1, 0));
		
		Camera.main.GetComponent<CameraController>().CameraShake(new Vector3(0.2f, 0.2f, 0.0f), 0.2f, 0.0f);
		
		// Each stage emits more broken-web particles: one, two, then three times
		// brokenWebParticleCount.
		brokenWebParticles.Emit(brokenWebParticleCount * 2);
		
		Debug.Log ("Second knockback");
		sj.spring = knockBackForce;
		
		
		fly.flyAnimator.Stop();
		
		flyIntense.PlayAll();
		
		yield return new WaitForSeconds(knockBackDaze);
		
		sj.spring = knockBackThreeSpringForce;
		
		fly.flyAnimator.Play();
		
		
		
		// The third stage needs knockBackThreeDist; all three loops use the same 70% of
		// knockBackOneDist threshold for the stretch sound.
		while(Vector3.Distance(sj.transform.position, sj.transform.parent.position) < knockBackThreeDist)
		{
			if(Vector3.Distance(sj.transform.position, sj.transform.parent.position) < knockBackOneDist * 0.7f)
			{
				if(!stretchReached) {
					audioStretch03.PlayAll();
				}
				
				stretchReached = true;
			}
			else
			{
				stretchReached = false;
			}
			yield return null;	
		}
		
		audioAmb.FadeDownAll(4.0f, 0.0f);
		
		audioForestAmb.FadeUpAll(10.0f, 0.0f, false, true);
		
		audioBreakFree.PlayAll();
		
		sj.spring = knockBackForce;
		// Damping is added for the final pull before the fly is released.
		sj.damper = 10;
		
		AssetManager.Camera.animation.Play("BloomBlastFaster");
		
		yield return new WaitForSeconds(0.02f);
		
		Debug.Log ("Third knockback");
		
		mesh.material.SetFloat("_Alpha", 0.0f);
		
		brokenWebParticles.Emit(brokenWebParticleCount * 3);
		
		Camera.main.GetComponent<CameraController>().CameraShake(new Vector3(0.2f, 0.2f, 0.0f), 0.2f, 0.0f);
		
		
		
		// Removing the fly's joint frees it. After one more short wait, the fly gets a push of 800
		// times its current velocity and a fixed spin.
		Destroy(fly.gameObject.GetComponent<SpringJoint>());
		yield return new WaitForSeconds(0.02f);
		
		fly.rigidbody.AddForce(fly.rigidbody.velocity * 800f);
		fly.rigidbody.AddTorque(new Vector3(1400, 1400, 1400));
	}
}
