/*
 * Moves a wind volume left or right and pushes non-kinematic rigidbodies inside it by sending them
 * a Wind message, which LeafScript handles. OnEnable aims the volume and spawns streak objects as
 * its children, so they travel with it. The volume deactivates itself after lifeTime seconds, and
 * deactivates its parent once past x 100.
 */
using UnityEngine;

public class Wind : MonoBehaviour {
	
	public float speed = 2.0f;
	public float windForce;
	[SerializeField]
	int numWindStreaks = 5;
	
	[SerializeField]
	GameObject windStreakPrefab;
	
	private enum Direction
	{
		Left,
		Right
	}
	
	[SerializeField]
	private Direction direction;
	
	private float startTime;
	private float lifeTime = 10.0f;

	void Start () {
	}

	void OnEnable()
	{
		// Reset on every enable, so a reused object gets a fresh lifeTime.
		startTime = Time.time;
		
		if(direction == Direction.Left)
		{
			transform.forward = Vector3.left;
		}
		else if(direction == Direction.Right)
		{
			transform.forward = Vector3.right;
		}
				
		for(int i = 0; i < numWindStreaks; i++)
		{
			// Each streak starts 5 units ahead plus a random offset on the sphere collider's
			// radius; each enable adds another full set.
			GameObject obj = (GameObject)Instantiate(windStreakPrefab, transform.position + transform.forward * 5.0f + Random.onUnitSphere * (GetComponent<SphereCollider>().radius), Quaternion.identity);
			obj.transform.parent = transform;
		}
	}
	
	void Update () {
		// Translate works in local space, so this moves along the chosen forward with a small
		// vertical bob.
		transform.Translate((Vector3.forward + new Vector3(0, Mathf.Sin(Time.time) * 0.1f, 0)) * Time.deltaTime * speed);
		
		if (Time.time > startTime + lifeTime){
			DestroyWindObjects();
		}
	}
		
	void FixedUpdate()
	{
		if(transform.position.x > 100f)
		{
			transform.parent.gameObject.SetActive(false);
		}
	}

	void OnTriggerStay (Collider coll) {
		if (coll.rigidbody != null && coll.rigidbody.isKinematic == false) {
			coll.SendMessage("Wind", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void DestroyWindObjects() {
		gameObject.SetActive(false);
	}
}
