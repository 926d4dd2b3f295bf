/*
 * Eases the player fly's movement and whirl settings toward this component's values over duration
 * seconds, only on the first time the player enters the trigger. OnTriggerEnter queues one
 * FloatLerp per setting, each paired with a callback that writes the value back to the fly. Update
 * advances every queued lerp, pushes each interpolated value through its callback, then drops the
 * finished ones. Reset fills the targets from the current player's values.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyAttributeChanger : MonoBehaviour {

	public List<FloatLerp> floatLerps = new List<FloatLerp>();
	public float duration = 1.0f;

	public float moveSpeed = 2.0f;
	public float maxMovementDownwards = -0.4f;
	
	public float whirlSpeedX = 4.0f;
	public float whirlSpeedY = 2.0f;
	public float whirlSize = 0.3f;
	public float whirlMultiplier = 25.0f;
	
	/// <summary>
	/// Set on the first player entry so later entries never queue a second set of lerps.
	/// </summary>
	private bool triggered = false;

	private void OnTriggerEnter(Collider col) {
		if(col.gameObject.tag == "Player" && !triggered) {
			FlyController fc = col.GetComponent<FlyController>();
			
			// Start values are read from the fly at this moment, so each lerp runs from whatever
			// the fly had on entry to this component's target.
			LerpFloat(fc.moveSpeed, moveSpeed, duration, (f) => { fc.moveSpeed = f;});
			LerpFloat(fc.maxMovementDownwards, maxMovementDownwards, duration, (f) => { fc.maxMovementDownwards = f;});
			LerpFloat(fc.whirlSpeedX, whirlSpeedX, duration, (f) => { fc.whirlSpeedX = f;});
			LerpFloat(fc.whirlSpeedY, whirlSpeedY, duration, (f) => { fc.whirlSpeedY = f;});
			LerpFloat(fc.whirlSize, whirlSize, duration, (f) => { fc.whirlSize = f;});
			LerpFloat(fc.whirlMultiplier, whirlMultiplier, duration, (f) => { fc.whirlMultiplier = f;});
			
			triggered = true;
		}
	}
	
	private void Start () {
	
	}
	
	public class FloatLerp {
		public float start;
		public float end;
		public float duration;
		
		public float currentTime;
		
		public System.Action<float> callback;
	}

	private void LerpFloat(float start, float end, float duration, System.Action<float> callback) {
		FloatLerp lerp = new FloatLerp();
		lerp.start = start;
		lerp.end = end;
		lerp.duration = duration;
		lerp.callback = callback;
		
		floatLerps.Add(lerp);
	}

	private void Update () {
		foreach(FloatLerp lerp in floatLerps) {
			lerp.currentTime += Time.deltaTime;
			
			// Mathf.Lerp clamps t to 0..1. Example: start 2, end 4, duration 1; after 0.5 s the
			// value is 3, and once currentTime passes 1 it stays 4. With duration 0, t is infinite
			// and clamps to end on the first frame.
			float value = Mathf.Lerp(lerp.start, lerp.end, lerp.currentTime / lerp.duration);
			lerp.callback(value);
		}
		// Removal runs after the loop, so the final clamped value has already been written before
		// a lerp is dropped.
		floatLerps.RemoveAll((fl) => { return fl.currentTime > fl.duration;});
	}
	
	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset. It needs an object
	/// tagged Player that has a FlyController.
	/// </summary>
	private void Reset() {
		FlyController fc = GameObject.FindGameObjectWithTag("Player").GetComponent<FlyController>();
		moveSpeed = fc.moveSpeed;
		maxMovementDownwards = fc.maxMovementDownwards;
		
		whirlSpeedX = fc.whirlSpeedX;
		whirlSpeedY = fc.whirlSpeedY;
		whirlSize = fc.whirlSize;
		whirlMultiplier = fc.whirlMultiplier;
	}
}
