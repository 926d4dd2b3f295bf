using UnityEngine;

public class NegativeForce : MonoBehaviour {
	
	public PlayerAudioSource audio;
	public Vector3 forceDirection = new Vector3();
	public float forceStrength = 0.0f;
	
	private FlyController fly;

	// Use this for initialization
	void Start () {
		// Warns when the direction's length is under about 0.32.
		if(forceDirection.sqrMagnitude < 0.1f)
		{
			Debug.LogError(string.Format("NegativeForce '{0}' has no defined direction!", name), gameObject);
		}
		
		fly = AssetManager.Player.GetComponent<FlyController>();
	}

	void OnTriggerStay(Collider collider) {
		if(!collider.gameObject.CompareTag("Player"))
			return;
        
		// Scales with the fly's current speed. For example, moveSpeed 2, strength 1 and direction
		// (0,0,-1) give 1.1 along -z each physics step while the fly stays inside.
		Vector3 force = forceDirection * fly.moveSpeed * 0.55f * forceStrength;
		fly.rigidbody.AddForce(force);
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.CompareTag("Player"))
		{
		}
	}

	void OnTriggerExit (Collider  collider) {
		if (collider.gameObject.CompareTag("Player")) {
		}
	}
}
