/*
 * Hides a set of objects when enabled. The first time the player enters the trigger, it fades each
 * object in, holds it, and fades it out, each with its own delay and timings. OnEnable records
 * each object's starting alpha as maxAlpha and sets the alpha to zero. OnTriggerEnter then starts
 * one Fade coroutine per entry, and these run in parallel. Objects with customColorName are faded
 * by hand on that shader color property, while the rest use LeanTween.alpha on the whole object.
 */
using UnityEngine;
using System.Collections;

public class ObjectFader : MonoBehaviour {
	
	public ObjectFade[] objectFades;
	
	private bool triggered = false;
	
	[System.Serializable]
	public class ObjectFade
	{
		public GameObject fadeObject;
		
		public float fadeInDuration = 1.0f;
		public float visibleDuration = 5.0f;
		public float fadeOutDuration = 1.0f;
		public float delay;
		
		/// <summary>
		/// Overwritten in OnEnable with the material's current alpha, so any Inspector value is
		/// replaced.
		/// </summary>
		public float maxAlpha;
		public string customColorName;
		
		public PlayerAudioSource audioTwinkle;
	}
	
	void OnEnable()
	{
		foreach(ObjectFade fade in objectFades)
		{
			// A named color property is read and written through GetColor and SetColor; otherwise
			// the material's main color is used.
			if(!string.IsNullOrEmpty(fade.customColorName))
			{
				Color col = fade.fadeObject.renderer.material.GetColor(fade.customColorName);
				fade.maxAlpha = col.a;
				col = new Color(col.r, col.g, col.b, 0.0f);
				fade.fadeObject.renderer.material.SetColor(fade.customColorName, col);
			}
			else
			{
				Color col = fade.fadeObject.renderer.material.color;
				fade.maxAlpha = col.a;
				col = new Color(col.r, col.g, col.b, 0.0f);
				fade.fadeObject.renderer.material.color = col;
			}
		}	
	}
	
	void OnTriggerEnter(Collider collider) {
		if (!triggered && collider.gameObject.CompareTag("Player")) {
			triggered = true;
			foreach(ObjectFade fade in objectFades)
			{
				StartCoroutine(Fade(fade));
			}
		}
	}

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 1f, 1f, 0.5f);
        Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
    }
	
	IEnumerator Fade(ObjectFade objectFade)
	{
		yield return new WaitForSeconds(objectFade.delay);
		
		if(!string.IsNullOrEmpty(objectFade.customColorName))
		{
			float startTime = Time.time;
			float endTime = Time.time + objectFade.fadeInDuration;
			
			float currentAlpha = objectFade.fadeObject.renderer.material.GetColor(objectFade.customColorName).a;

			// The twinkle sound plays only on this custom-color branch.
			objectFade.audioTwinkle.PlayAll();

			while(Time.time < endTime)
			{
				// Alpha rises from the value read at start to maxAlpha by the elapsed fraction.
				float value = (Time.time - startTime) / objectFade.fadeInDuration;

				// Example: fadeInDuration 2, alpha read as 0, maxAlpha 0.8; after 0.5 s the value
				// is 0.25 and the alpha is 0.2.
				Color col = objectFade.fadeObject.renderer.material.GetColor(objectFade.customColorName);
				col.a = Mathf.Lerp(currentAlpha, objectFade.maxAlpha, value);
								
				objectFade.fadeObject.renderer.material.SetColor(objectFade.customColorName, col);
				
				yield return 0;
			}
			// The loop can end a frame short of the target, so the exact maxAlpha is set once the
			// time is up.
			Color shown = objectFade.fadeObject.renderer.material.GetColor(objectFade.customColorName);
			shown.a = objectFade.maxAlpha;
			objectFade.fadeObject.renderer.material.SetColor(objectFade.customColorName, shown);
			
			
		}
		else
		{
			LeanTween.alpha(objectFade.fadeObject, objectFade.maxAlpha, objectFade.fadeInDuration);
			// LeanTween runs on its own, so this wait makes visibleDuration count from the end of
			// the fade-in, as in the other branch.
			yield return new WaitForSeconds(objectFade.fadeInDuration);
		}

		yield return new WaitForSeconds(objectFade.visibleDuration);

		if(!string.IsNullOrEmpty(objectFade.customColorName))
		{
			float startTime = Time.time;
			float endTime = Time.time + objectFade.fadeOutDuration;
			
			float currentAlpha = objectFade.fadeObject.renderer.material.GetColor(objectFade.customColorName).a;
			
			while(Time.time < endTime)
			{
				float value = (Time.time - startTime) / objectFade.fadeOutDuration;
				
				Color col = objectFade.fadeObject.renderer.material.GetColor(objectFade.customColorName);
				// Alpha falls to 0 by the elapsed fraction from the value read when the fade-out
				// started.
				col.a = Mathf.Lerp(currentAlpha, 0f, value);
				
				objectFade.fadeObject.renderer.material.SetColor(objectFade.customColorName, col);
				
				yield return 0;
			}
			// As with the fade-in, the exact end alpha of 0 is written after the loop.
			Color hidden = objectFade.fadeObject.renderer.material.GetColor(objectFade.customColorName);
			hidden.a = 0f;
			objectFade.fadeObject.renderer.material.SetColor(objectFade.customColorName, hidden);
		}
		else
		{
			// Nothing follows the fade-out, so no wait is needed after starting the tween.
			LeanTween.alpha(objectFade.fadeObject, 0.0f, objectFade.fadeOutDuration);
		}
	}
}
