using UnityEngine;

/// <summary>
/// Builds the game's scene from the real classes, as the engine loads it: the managers with the audio
/// catalogue, the fly, the main camera, the menus, the intro and the end zone above the start.
/// </summary>
public static class GameScene
{
	/// <summary>Where MenuManager sends and loads comments: the comment service on this machine.</summary>
	public static string CommentUrl;

	public static void Build()
	{
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<AudioManager>();
		managers.AddComponent<AudioClipManager>().ImportAudioClips();

		GameObject fly = new GameObject("Fly") { tag = "Player" };
		FlyController flyController = fly.AddComponent<FlyController>();
		Rigidbody body = fly.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.drag = 1f;
		fly.AddComponent<SphereCollider>();
		fly.AddComponent<ConstantForce>();
		flyController.flyAnimator = fly.AddComponent<Animation>();
		flyController.navi = Child("Navi", fly, false);
		flyController.lightShaft = Child("LightShaft", fly, false).transform;

		GameObject cameraObject = new GameObject("Camera") { tag = "MainCamera" };
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<CameraController>().target = fly.transform;
		Animation cameraAnimation = cameraObject.AddComponent<Animation>();
		foreach (string clip in new[] { "MenuBlurFadeIn", "MenuBlurFadeOut", "BloomBlastFaster" })
			cameraAnimation.AddClip(new AnimationClip { length = 0.5f }, clip);
		cameraObject.AddComponent<BlurEffect>().enabled = false;
		cameraObject.AddComponent<Vignetting>();
		cameraObject.AddComponent<VignetteOverlay>();
		AudioLowPassFilter lowPass = cameraObject.AddComponent<AudioLowPassFilter>();
		lowPass.cutoffFrequency = 22000f;

		GameObject menu = new GameObject("MenuManager");
		MenuManager menuManager = menu.AddComponent<MenuManager>();
		menuManager.db_url = CommentUrl;
		GameObject star = new GameObject("Star", typeof(SphereCollider)) { tag = "Star" };
		Host.MakePrefab(star);
		Host.Set(menuManager, "flyController", flyController);
		Host.Set(menuManager, "lowPass", lowPass);
		Host.Set(menuManager, "audioButton", Sound("ButtonSound", menu, false));
		Host.Set(menuManager, "audioHover", Sound("HoverSound", menu, false));
		Host.Set(menuManager, "logo", new Texture2D(1, 1) { name = "Logo" });
		Host.Set(menuManager, "starPrefab", star);
		Host.Set(menuManager, "endingNebula", Child("EndingNebula", menu, true));

		GameObject intro = new GameObject("Intro");
		intro.AddComponent<Event00_Intro>().audioBells = Sound("Bells", intro, false);

		GameObject end = new GameObject("EndZone");
		end.transform.position = new Vector3(0f, 30f, 0f);
		BoxCollider zone = end.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = new Vector3(40f, 46f, 40f);
		Event06_End ending = end.AddComponent<Event06_End>();
		Host.Set(ending, "flueKontroll", flyController);
		ending.audioFlash = Sound("Flash", end, false);
		ending.audioAsh = Sound("Ash", end, false);
		ending.audioStarField = Sound("StarField", end, true);
		ending.audioBuzz = Child("Buzz", fly, true);
	}

	/// <summary>A child at its parent's origin.</summary>
	public static GameObject Child(string name, GameObject parent, bool active = true)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.SetActive(active);
		return child;
	}

	static PlayerAudioSource Sound(string name, GameObject parent, bool loop)
	{
		PlayerAudioSource sound = Child(name, parent, true).AddComponent<PlayerAudioSource>();
		sound.CreateGroup();
		sound.LoopAll(loop);
		return sound;
	}
}
