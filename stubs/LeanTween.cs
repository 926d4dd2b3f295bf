// Stand-in for LeanTween, the outside tweening library: alpha only, written for this project. It moves
// the renderer's material colour alpha in game time.
using UnityEngine;

public class LeanTween : MonoBehaviour
{
	float from, to, time, elapsed;

	public static void alpha(GameObject gameObject, float to, float time)
	{
		LeanTween tween = gameObject.AddComponent<LeanTween>();
		tween.from = gameObject.renderer.material.color.a;
		tween.to = to;
		tween.time = time;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		Color color = renderer.material.color;
		color.a = time > 0f ? Mathf.Lerp(from, to, elapsed / time) : to;
		renderer.material.color = color;
		if (elapsed >= time) Destroy(this);
	}
}
