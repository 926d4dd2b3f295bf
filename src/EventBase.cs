using UnityEngine;

/// <summary>
/// A trigger zone that tells its subclass when the Player enters or exits, each time and the first
/// time only, and when anything else enters.
/// </summary>
public abstract class EventBase : MonoBehaviour
{
	private bool playerHasEntered;
	private bool playerHasExited;

	void OnTriggerEnter(Collider col)
	{
		if (!col.gameObject.CompareTag("Player"))
		{
			OtherEnteredTrigger(col);
			return;
		}

		PlayerEnteredTrigger();
		if (!playerHasEntered)
		{
			playerHasEntered = true;
			PlayerEnteredTriggerOnce();
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (!col.gameObject.CompareTag("Player")) { return; }

		PlayerExitedTrigger();
		if (!playerHasExited)
		{
			playerHasExited = true;
			PlayerExitedTriggerOnce();
		}
	}

	protected abstract void PlayerEnteredTrigger();
	protected abstract void PlayerEnteredTriggerOnce();
	protected abstract void OtherEnteredTrigger(Collider col);
	protected abstract void PlayerExitedTrigger();
	protected abstract void PlayerExitedTriggerOnce();
}
