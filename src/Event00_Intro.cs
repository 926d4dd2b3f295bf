/*
 * Switches to the largest listed resolution in fullscreen, then plays the bells. At the same time
 * a full-screen black overlay fades to transparent over about two seconds. Afterwards the object
 * destroys itself, which also stops OnGUI drawing the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Event00_Intro : MonoBehaviour {
	private Texture2D fadeTexture;	
	public PlayerAudioSource audioBells;
	// Use this for initialization
	void Start () {
		ApplyLargestSupportedResolution(true);
		fadeTexture = new Texture2D(1, 1);	
		fadeTexture.SetPixel(0, 0, Color.black);
		fadeTexture.Apply();	
		StartCoroutine(FadeIn());
		audioBells.PlayAll();
	}
	
	private static void ApplyLargestSupportedResolution(bool fullscreen) {
		// Sorting by pixel count makes Last() the resolution with the most pixels; if the list is
		// empty, it falls back to 1024×768.
		Resolution[] resolutions = Screen.GetResolution.OrderBy(res => res.height*res.width).ToArray();
		
		if (resolutions.Length > 0) {
			Resolution maxResolution = resolutions.Last();
			Screen.SetResolution(maxResolution.width, maxResolution.height, fullscreen);	
		} else {
			Screen.SetResolution(1024, 768, fullscreen);	
		}
	}
	
	IEnumerator FadeIn () {
		float time = 0;
		Color originalColor = fadeTexture.GetPixel(0,0);
		while (time < 1f) {
			Color newColor = Color.Lerp(originalColor, Color.clear, time);		
			fadeTexture.SetPixel(0, 0, newColor);
			fadeTexture.Apply();
			// The 0.5 factor makes time reach 1 after about two seconds, for example 120 frames at
			// 60 fps.
			time += Time.deltaTime * 0.5f;
			yield return null;
		}
		fadeTexture.SetPixel(0, 0, Color.white);
		fadeTexture.Apply();
		
		Destroy(gameObject);
	}
	
	void OnGUI() {
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
	}
}
