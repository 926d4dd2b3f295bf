using UnityEngine;
using System.Collections;

/// <summary>
/// Follows the target at distance along z, and shakes on request.
/// </summary>
public class CameraController : MonoBehaviour
{
	public Transform target;
	public float distance = -5f;

	private Vector3 shakeOffset;

	void LateUpdate()
	{
		if (target == null)
			return;

		transform.position = target.position + new Vector3(0, 0, distance) + shakeOffset;
	}

	public void CameraShake(Vector3 amount, float duration, float delay)
	{
		StartCoroutine(Shake(amount, duration, delay));
	}

	IEnumerator Shake(Vector3 amount, float duration, float delay)
	{
		yield return new WaitForSeconds(delay);

		float endTime = Time.time + duration;
		while (Time.time < endTime)
		{
			shakeOffset = new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z));
			yield return null;
		}
		shakeOffset = Vector3.zero;
	}
}
