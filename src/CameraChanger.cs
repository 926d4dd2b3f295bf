/*
 * Blends the main camera toward a camera placed as a child of this trigger. On the player's first
 * entry, two iTween value tweens carry the field of view and the CameraController distance to the
 * child camera's field of view and local z, after delay and over transitionTime. The child camera
 * only serves as a template, so it is disabled at Start. Reset creates that child if needed and
 * copies the main camera's settings into it.
 */
using UnityEngine;

public class CameraChanger : MonoBehaviour
{
    public float delay;
	private bool triggered;
	public float transitionTime = 1f;
	
	public iTween.EaseType easeType = iTween.EaseType.linear;
	
	private void OnTriggerEnter (Collider col) {

		if (col.gameObject.tag == "Player" && !triggered) {
			
			Camera camMain = Camera.main;
			Camera newCam = GetComponentInChildren<Camera>();
			CameraController camController = camMain.GetComponent<CameraController>();
			
			// The tweens run on the main camera's object but report to this object's LerpFOV and
			// LerpDistance, which write each value.
			iTween.ValueTo(camMain.gameObject, iTween.Hash("from", camMain.fieldOfView, "to", newCam.fieldOfView, "time", transitionTime, 
							"onupdate", "LerpFOV", "onupdatetarget", gameObject, "easetype", easeType, "delay", delay));
			
			// The child's local z becomes the target distance; for example, a child at local z 8
			// leaves the distance at 8.
			iTween.ValueTo(camMain.gameObject, iTween.Hash("from", camController.distance, "to", newCam.transform.localPosition.z, "time", transitionTime, 
							"onupdate", "LerpDistance", "onupdatetarget", gameObject, "easetype", easeType, "delay", delay));
			
			// Set after both tweens are started, so later entries do nothing.
			triggered = true;
			
		}

	}
	
	private void Start () {
		GetComponentInChildren<Camera>().enabled = false;
	}
	
	private void LerpFOV(float val) {
		Camera.main.fieldOfView =  val;
	}
	
	private void LerpDistance(float val) {
		Camera.main.GetComponent<CameraController>().distance =  val;
	}
	
		
	void OnDrawGizmos()
    {
		Gizmos.color = new Color(0f, 0.2f, 0.7f, 0.5f);
        Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);

    }
	
	// called from within the editor when the component is added
	void Reset () {
		// Only a direct child named Camera counts; otherwise a new one is made at this object's
		// position and rotation.
		Transform childCam = transform.FindChild("Camera");
		
		if ( childCam == null ) {
			GameObject newCam = new GameObject("Camera", new System.Type[]{typeof(Camera)});
			newCam.transform.parent = transform;
			newCam.transform.position = transform.position;
			newCam.transform.rotation = transform.rotation;
		}
		// Requires an object tagged MainCamera that has a Camera component.
		Camera main = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		Camera other = GetComponentInChildren<Camera>();
		other.backgroundColor = main.backgroundColor;
		other.cullingMask = main.cullingMask;
		other.depth = main.depth;
		other.farClipPlane = main.farClipPlane;
		other.farClipPlane = main.farClipPlane;
		other.fieldOfView = main.fieldOfView;
		other.hdr = main.hdr;
		other.isOrthoGraphic= main.isOrthoGraphic;
		other.nearClipPlane = main.nearClipPlane;
		other.nearClipPlane = main.nearClipPlane;
		// The child takes the main camera's local position as its own local position, relative to
		// this trigger.
		other.transform.localPosition = main.transform.localPosition;
	}
}
