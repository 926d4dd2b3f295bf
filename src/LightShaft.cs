/*
 * Each frame turns this object about the vertical axis to face the object named Camera. It is
 * fully transparent when that camera is within 2 units on the horizontal plane, and otherwise uses
 * the alpha derived from 150.
 */
using UnityEngine;

public class LightShaft : MonoBehaviour
{
    private GameObject lookAtTarget;
	private Vector3 targetPos;
	
	private float lookAtDistance;
	
	// Use this for initialization
	void Start () {
		lookAtTarget = GameObject.Find("Camera");
	}
	
	// Update is called once per frame
	void Update () {
		FaceCamera();
		FadeAlpha();
	}
	
	// Cam
	void FaceCamera(){
		targetPos = lookAtTarget.transform.position;
	    // Copying this object's height into the target keeps LookAt from tilting, so only the yaw
	    // changes.
	    targetPos.y = transform.position.y;
	    if (targetPos != Vector3.zero){
	        transform.LookAt(targetPos);
	    }
	}
	
	void FadeAlpha() {
		Vector3 pos = transform.position;
		Vector3 target = lookAtTarget.transform.position;
		Color color = renderer.material.color;
		
		// Zeroing y on both points measures only horizontal distance.
		pos.y = 0;
		target.y = 0;
		
		lookAtDistance = Vector3.Distance(pos, target);
		Debug.Log(lookAtDistance);
		
		if (lookAtDistance <= 2f) {
			color.a = 0;
		} else {		
			color.a = ByteToAlpha(150);
		}
		
		renderer.material.color = color;
	}
	
	private float ByteToAlpha (float input) {
		// Passes the input to MathUtils.ConvertRange with source range 0–255 and target range 0–1.
		return MathUtils.ConvertRange(0f, 255f, 0f, 1f, input);
	}
}
