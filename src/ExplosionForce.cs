/*
 * Every frame, pushes each Player-tagged collider within radius away from this object, so the push
 * continues for as long as the player stays inside.
 */
using UnityEngine;

public class ExplosionForce : MonoBehaviour {
	public float radius = 10f;
	public float explosionForce = 100f;
	
	void Update () {
		Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
		foreach(Collider c in colliders) {
			if (c.gameObject.CompareTag("Player")) {
				c.attachedRigidbody.AddExplosionForce(explosionForce, transform.position, radius);
			}
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
