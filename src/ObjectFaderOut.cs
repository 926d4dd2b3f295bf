/*
 * Fades a set of objects to invisible the first time the player enters the trigger. Every fade
 * starts at once and lasts fadeOutDuration. Objects with customColorName are faded by hand on that
 * shader color, starting from whatever alpha they have when the fade begins. All other objects are
 * handed to LeanTween.alpha.
 */
using UnityEngine;
using System.Collections;

public class ObjectFaderOut : MonoBehaviour {
	
	public ObjectFadeOut[] objectFades;
	
	/// <summary>
	/// Keeps the fades from being started again on later entries.
	/// </summary>
	private bool triggered = false;
	
	[System.Serializable]
	public class ObjectFadeOut
	{
		public GameObject fadeObject;
		
		public float fadeOutDuration = 1.0f;
		
		public float maxAlpha;
		public string customColorName;
	}
	
	void OnEnable()
	{
	}
	
	void OnTriggerEnter(Collider collider) {
		if (!triggered && collider.gameObject.CompareTag("Player")) {
			triggered = true;
			foreach(ObjectFadeOut fade in objectFades)
			{
				// One coroutine per entry, so all objects fade at the same time.
				StartCoroutine(Fade(fade));
			}
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = new Color (0.4f, 0.5f , 1.0f, 0.5f);
		// The gizmo box uses the transform's position and scale rather than a collider's bounds.
		Gizmos.DrawCube(transform.position, transform.localScale);
	}
	
	IEnumerator Fade(ObjectFadeOut objectFade)
	{
		
		if(!string.IsNullOrEmpty(objectFade.customColorName))
		{
			float startTime = Time.time;
			float endTime = Time.time + objectFade.fadeOutDuration;
			
			float currentAlpha = objectFade.fadeObject.renderer.material.GetColor(objectFade.customColorName).a;

			while(Time.time < endTime)
			{
				// Alpha drops from the value read at start to 0 by the elapsed fraction of
				// fadeOutDuration. Once that time is up it is set to 0.
				float value = (Time.time - startTime) / objectFade.fadeOutDuration;
				
				Color col = objectFade.fadeObject.renderer.material.GetColor(objectFade.customColorName);
				col.a = Mathf.Lerp(currentAlpha, 0f, value);
				
				objectFade.fadeObject.renderer.material.SetColor(objectFade.customColorName, col);
				
				yield return 0;
			}
			Color hidden = objectFade.fadeObject.renderer.material.GetColor(objectFade.customColorName);
			hidden.a = 0f;
			objectFade.fadeObject.renderer.material.SetColor(objectFade.customColorName, hidden);
		}
		else
		{
			LeanTween.alpha(objectFade.fadeObject, 0.0f, objectFade.fadeOutDuration);
		}
	
	}
}
