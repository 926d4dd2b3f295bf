/*
 * When the player first enters this trigger, waits delay seconds, then activates each listed leaf,
 * lets its LeafMesh child fall under physics and plays that leaf's audio. The editor draws the
 * trigger as a translucent box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivateLeafs : MonoBehaviour {
	[SerializeField] private float delay;
	private bool triggered;

	[SerializeField] private List<GameObject> leafs = new List<GameObject>();

	IEnumerator OnTriggerEnter (Collider col) {
		if (!triggered && col.gameObject.CompareTag("Player")) {
			// The latch is set before the wait, so entering again during the delay cannot start a
			// second run.
			triggered = true;
			yield return new WaitForSeconds(delay);
			
			foreach (GameObject go in leafs) {
				go.SetActive(true);
				GameObjectUtils.FindChild(go, "LeafMesh").rigidbody.isKinematic = false;
				go.GetComponent<PlayerAudioSource>().PlayAll();
			}
		}
	}

	void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.4f, 0.4f, 0.3f, 0.5f);
        Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);

    }
}
