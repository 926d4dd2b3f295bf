// Stand-in for iTween, the outside tweening library: ValueTo, MoveBy and Hash only, written for this
// project. A tween is a component on the tweened object that runs in game time and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutSine }

	float from, to, time, delay, elapsed;
	EaseType easeType;
	string onUpdate;
	GameObject onUpdateTarget;
	Vector3 moveBy, moved;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>Sends the eased value to onupdate on onupdatetarget each frame, the exact end value last.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = Convert.ToSingle(args["from"]);
		tween.to = Convert.ToSingle(args["to"]);
		tween.time = Convert.ToSingle(args["time"]);
		tween.delay = Convert.ToSingle(args["delay"] ?? 0f);
		tween.easeType = (EaseType)args["easetype"];
		tween.onUpdate = (string)args["onupdate"];
		tween.onUpdateTarget = (GameObject)args["onupdatetarget"];
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.moveBy = amount;
		tween.time = time;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		float eased = easeType == EaseType.easeInOutSine ? (1f - Mathf.Cos(Mathf.PI * t)) * 0.5f : t;
		if (onUpdate != null)
			onUpdateTarget.SendMessage(onUpdate, t >= 1f ? to : from + (to - from) * eased);
		else
		{
			transform.position += moveBy * eased - moved;
			moved = moveBy * eased;
		}
		if (t >= 1f) Destroy(this);
	}
}
