/*
 * When a Player-tagged collider enters or exits, as the flags choose, fades the assigned
 * PlayerAudioSource to zero over three seconds, which also stops its groups.
 */
using UnityEngine;

public class StopaudioTrigger : MonoBehaviour
{
	public PlayerAudioSource audio;
	[SerializeField]
	private bool onTriggerExit;
	[SerializeField]
	private bool onTriggerEnter = true;
	void Start()
	{
		// With both flags off, entering is used.
		if (!onTriggerEnter && !onTriggerExit) { onTriggerEnter = true; }
	}

	void OnTriggerEnter(Collider col)
	{
		if (onTriggerEnter && col.gameObject.CompareTag("Player")) { audio.FadeDownAll(3f, 0f); }
	}

	void OnTriggerExit(Collider col)
	{
		if (onTriggerExit && col.gameObject.CompareTag("Player")) { audio.FadeDownAll(3f, 0f); }
	}

	void Update()
	{

	}
}
