/*
 * Sets every listed object active or inactive, depending on action, delay seconds after any
 * collider tagged tagAbleToTrigger enters; each entry schedules it again.
 */
using UnityEngine;
using System.Collections;

public class ToggleGameObjects : MonoBehaviour {

	[SerializeField] GameObject[] objects;
	[SerializeField] float delay;
	[SerializeField] Action action;
	[SerializeField] string tagAbleToTrigger = "Player";
	[SerializeField] bool toggleChildren = true;
	
	private enum Action{
		On,
		Off
	}


	private IEnumerator OnTriggerEnter (Collider coll) {
		if(coll.gameObject.CompareTag (tagAbleToTrigger)) {
			yield return new WaitForSeconds (delay);
			foreach(GameObject go in objects){
				if(action == Action.On){
					if(toggleChildren){
						go.SetActive(true);
					} else{
						go.SetActive(true);
					}
				} else {
					if(toggleChildren){
						go.SetActive(false);
					} else{
						go.SetActive(false);
					}
				}
			}
		}
	}
}
