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
		// At least one trigger direction must be active, so entry is the fallback.
		if (!onTriggerEnter && !onTriggerExit) { onTriggerEnter = true; }
		audio.FadeDownAll(3f, 0f);
	}

	void Update()
	{

	}
}
