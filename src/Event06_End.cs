/*
 * Runs the ending once the player enters the trigger: it plays the flash and ash sounds, disables
 * the buzz and sets gameOver, which makes OnGUI start drawing the fade texture. WhiteFlash then
 * fades that texture to white in about a tenth of a second. It frees and raises the camera, saves
 * completion to PlayerPrefs, and waits for the menu input field to close before fading the menu
 * in. Finally it moves the camera across the star field while the white fades out over about five
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Event06_End : MonoBehaviour {
	[SerializeField] private FlyController flueKontroll;
	private Texture2D fadeTexture;	
	private bool triggered;
	
	public PlayerAudioSource audioFlash;
	public PlayerAudioSource audioAsh;
	public PlayerAudioSource audioStarField;
	public GameObject audioBuzz;
	
	// Use this for initialization
	void Start () {
		fadeTexture = new Texture2D(1, 1);	
		// Starting from transparent white means the flash lerp changes only alpha.
		fadeTexture.SetPixel(0, 0, new Color(1f,1f,1f,0f));
		fadeTexture.Apply();	
	}
	
	void OnTriggerEnter(Collider col) {
		if (triggered || !col.gameObject.CompareTag("Player"))
			return;
		triggered = true;
		audioFlash.PlayAll();
		audioAsh.PlayAll();
		audioBuzz.SetActive(false);
		MenuManager.Instance.gameOver = true;
		StartCoroutine(WhiteFlash());
	}
	
	IEnumerator WhiteFlash () {
		float time = 0;
		Color originalColor = fadeTexture.GetPixel(0,0);
		while (time < 1f) {
			Color newColor = Color.Lerp(originalColor, Color.white, time);		
			fadeTexture.SetPixel(0, 0, newColor);
			fadeTexture.Apply();
			time += Time.deltaTime * 10f;
			yield return null;
		}
		fadeTexture.SetPixel(0, 0, Color.white);
		fadeTexture.Apply();
		// Clearing the target stops the camera following before it is moved 100 units up.
		Camera.main.GetComponent<CameraController>().target = null;
		Camera.main.camera.backgroundColor = Color.black;
		Camera.main.GetComponent<VignetteOverlay>().enabled = false;
		Camera.main.GetComponent<Vignetting>().enabled = false;
		
		Camera.main.transform.position += Vector3.up * 100f;
		// Save writes the flag at once instead of waiting for exit.
		PlayerPrefs.SetInt("HasFinished", 1);
		PlayerPrefs.Save();
		
		yield return new WaitForSeconds(4f);
		MenuManager.Instance.inputField = true;
		// Waits frame by frame until other code clears inputField.
		while (MenuManager.Instance.inputField == true) {
			yield return null;
		}
		MenuManager.Instance.continueBtn = true;
		// Yielding the nested coroutine waits until FadeInMenu has finished.
		yield return StartCoroutine(MenuManager.Instance.FadeInMenu());
		
			
		
		audioStarField.FadeUpAll(3f, 1f, false, true, false);
		
		iTween.MoveBy(Camera.main.gameObject, -Vector3.forward * 110f, 8f);
		
		time = 0;
		originalColor = fadeTexture.GetPixel(0,0);
		while (time < 1f) {
			Color newColor = Color.Lerp(originalColor, Color.clear, time);		
			fadeTexture.SetPixel(0, 0, newColor);
			fadeTexture.Apply();
			// The 0.2 factor gives about five seconds from white to clear.
			time += Time.deltaTime * 0.2f;
			yield return null;
		}
		fadeTexture.SetPixel(0, 0, Color.clear);
		fadeTexture.Apply();
	}
	
	void OnGUI() {
		if (MenuManager.Instance.gameOver) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
		}
	}
}
