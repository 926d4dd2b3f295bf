/*
 * When the player first enters this trigger, waits delay seconds, then enables the Wind component
 * on each listed object. The howl's PlayAll is called inside the loop, so it runs once per listed
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivateWind : MonoBehaviour {
	[SerializeField] private float delay;
	[SerializeField] private PlayerAudioSource audioHowl;
	private bool triggered;

	[SerializeField] private List<GameObject> wind = new List<GameObject>();

	IEnumerator OnTriggerEnter (Collider col) {
		if (!triggered && col.gameObject.CompareTag("Player")) {
			// The latch is set before the wait, so re-entry during the delay is ignored.
			triggered = true;
			yield return new WaitForSeconds(delay);
			
			foreach (GameObject go in wind) {
				go.GetComponent<Wind>().enabled = true;
				audioHowl.PlayAll();
			}
		}
	}

	void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.1f,0.7f,0.1f,0.5f);
        Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);

    }
}
