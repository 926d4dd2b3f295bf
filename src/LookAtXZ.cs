using UnityEngine;

public class LookAtXZ : MonoBehaviour
{
    private GameObject lookAtTarget;
	private Vector3 targetPos;
	
	// Use this for initialization
	void Start () {
		lookAtTarget = GameObject.Find("Camera");
	}
	
	// Update is called once per frame
	void Update () {
		// Billboarding	
		targetPos = lookAtTarget.transform.position;
	    // Matching the target's height to this object's keeps the billboard upright, turning only
	    // around Y.
	    targetPos.y = transform.position.y;
	    if (targetPos != Vector3.zero){
	        transform.LookAt(targetPos);
	    }
	}
}
