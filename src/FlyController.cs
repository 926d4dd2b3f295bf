using UnityEngine;

/// <summary>
/// Steers the fly by the input axes, with a whirl that wobbles it around its path.
/// </summary>
public class FlyController : MonoBehaviour
{
	public float moveSpeed = 2.0f;
	public float maxMovementDownwards = -0.4f;

	public float whirlSpeedX = 4.0f;
	public float whirlSpeedY = 2.0f;
	public float whirlSize = 0.3f;
	public float whirlMultiplier = 25.0f;

	// The push per unit of moveSpeed: at the defaults a held key pulls the fly free of a SpiderWeb's stages.
	private const float steeringForce = 5.0f;

	public bool lostControl;
	public bool playerStarted;

	public Transform lightShaft;
	public Animation flyAnimator;
	public GameObject navi;

	public void ToggleNavi()
	{
		navi.SetActive(!navi.activeSelf);
	}

	void FixedUpdate()
	{
		if (MenuManager.Instance.inMenu || MenuManager.Instance.inGameMenu || lostControl)
			return;

		Vector3 input = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
		if (input != Vector3.zero)
			playerStarted = true;

		Vector3 whirl = new Vector3(Mathf.Sin(Time.time * whirlSpeedX), Mathf.Sin(Time.time * whirlSpeedY), 0) * whirlSize * whirlMultiplier * Time.deltaTime;
		rigidbody.AddForce(input * moveSpeed * steeringForce + whirl);

		// The fly never sinks faster than maxMovementDownwards.
		Vector3 velocity = rigidbody.velocity;
		if (velocity.y < maxMovementDownwards)
		{
			velocity.y = maxMovementDownwards;
			rigidbody.velocity = velocity;
		}
	}
}
