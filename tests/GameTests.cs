/*
 * Drives the whole scene that GameScene.Build creates, using simulated keys, mouse and time. It
 * covers the intro fade, the main menu's wrapping choice and credits, the pause menu's muffle and
 * blur, fly control and camera follow, zones that ease flight and view, the ending with its
 * comment service and stars, and finding the user data folder. AtMenu and Started bring the scene
 * to the menu or into play. Host.Drawn, Host.Output and Host.QuitRequested then show what the game
 * drew, logged or asked for.
 */
using System.Linq;
using ManagedSteam;
using UnityEngine;
using Xunit;

/// <summary>
/// The game as the example builds and runs it: intro, menus, flying and the ending.
/// </summary>
public class GameTests : SceneTest
{
	/// <summary>
	/// Both properties look the object up again on each use, so they follow a rebuilt scene.
	/// </summary>
	static MenuManager Menu { get { return MenuManager.Instance; } }
	static GameObject Fly { get { return GameObject.Find("Fly"); } }

	[Fact]
	public void IntroFadesFromBlackWithBellsAtTheLargestResolution()
	{
		GameScene.Build();
		Host.Step();
		Assert.Equal(1, Count("audio: Bells plays"));
		Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
		// The intro texture starts opaque and loses about half its alpha each second; after about
		// 2 s the Intro object is gone.
		Assert.Equal(1f, Host.Drawn.First(i => i.kind == "Texture").alpha, 1);
		Host.Run(1f);
		Assert.Equal(0.5f, Host.Drawn.First(i => i.kind == "Texture").alpha, 1);
		Host.Run(1.1f);
		Assert.Null(GameObject.Find("Intro"));
		Assert.DoesNotContain(Host.Drawn, i => i.kind == "Texture" && i.alpha > 0f);

		// When no resolutions are reported the game falls back to 1024×768, and the earlier list
		// is put back afterwards.
		Host.Reset();
		Resolution[] found = Host.Resolutions;
		Host.Resolutions = new Resolution[0];
		GameScene.Build();
		Host.Step();
		Assert.Equal(new[] { 1024, 768 }, new[] { Screen.width, Screen.height });
		Host.Resolutions = found;
	}

	[Fact]
	public void MainMenuWrapsSkipsCreditsUntilFinishedAndStarts()
	{
		AtMenu();
		// The selected entry is drawn between markers: Down from QUIT wraps to START and Up from
		// START wraps to QUIT. The hover sound count is a running total for the whole test.
		Assert.True(Shows("▸ START ◂") && Shows("QUIT"));
		Tap(KeyCode.DownArrow);
		Assert.True(Shows("▸ QUIT ◂"));
		Tap(KeyCode.DownArrow);
		Assert.True(Shows("▸ START ◂"));
		Tap(KeyCode.UpArrow);
		Assert.True(Shows("▸ QUIT ◂"));
		Assert.Equal(5, Count("audio: HoverSound plays"));

		// The two heights lie over the two entries, and each change of selection by mouse plays
		// the hover sound again.
		Host.MoveMouse(960, Screen.height - 70);
		Host.Run(0.1f);
		Host.MoveMouse(960, Screen.height - 110);
		Host.Run(0.1f);
		Assert.Equal(7, Count("audio: HoverSound plays"));

		// Return on START plays the button sound, allows the in-game menu and moves the camera
		// from a distance of −6 to −5 over about 3 s. After that the menu and its buttons are
		// gone.
		Tap(KeyCode.UpArrow);
		Tap(KeyCode.Return);
		Assert.Equal(1, Count("audio: ButtonSound plays"));
		Assert.True(Menu.allowIngameMenu);
		Assert.Equal(-6f, Camera.main.GetComponent<CameraController>().distance, 2);
		Host.Run(3f);
		Assert.False(Menu.inMenu);
		Assert.Equal(-5f, Camera.main.GetComponent<CameraController>().distance);
		Assert.DoesNotContain(Host.Drawn, i => i.kind == "Button");
	}

	[Fact]
	public void MainMenuOffersCreditsOnceFinishedAndQuits()
	{
		// With HasFinished saved, the main menu shows the credits text. The entry chosen after Up
		// turns on the fly's navi object without quitting.
		PlayerPrefs.SetInt("HasFinished", 1);
		AtMenu();
		Assert.True(Shows("Created by Obvaria Studio \n\n\"The Death of Aase\" \nWritten by Edvard Grieg \nPerformed by Oslo Camerata \nUnder license from Naxos International \n\nOriginal fly by model_maker_3d"));
		Tap(KeyCode.UpArrow);
		Tap(KeyCode.Return);
		Assert.True(Fly.GetComponent<FlyController>().navi.activeSelf);
		Assert.False(Host.QuitRequested);

		// Escape at the main menu asks to quit, and so does clicking the lower entry.
		Tap(KeyCode.Escape);
		Assert.True(Host.QuitRequested);
		Host.QuitRequested = false;
		Host.MoveMouse(960, Screen.height - 110);
		Host.Click();
		Host.Step();
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void PauseMenuMufflesAndBlursUntilClosed()
	{
		Started();
		AudioLowPassFilter lowPass = Camera.main.GetComponent<AudioLowPassFilter>();
		// Escape opens the pause menu: the blur and its fade-in animation are enabled, and the
		// camera's low-pass cutoff drops to 1000 Hz.
		Tap(KeyCode.Escape);
		Assert.True(Menu.inGameMenu);
		Assert.True(Shows("▸ CONTINUE ◂") && Shows("v.1.3"));
		Assert.True(Camera.main.GetComponent<BlurEffect>().enabled);
		Assert.True(Camera.main.animation["MenuBlurFadeIn"].enabled);
		Host.Run(0.2f);
		Assert.Equal(1000f, lowPass.cutoffFrequency);

		// Closing the pause menu plays the blur fade-out and restores the 22000 Hz cutoff.
		Tap(KeyCode.Escape);
		Assert.True(Camera.main.animation["MenuBlurFadeOut"].enabled);
		Host.Run(1f);
		Assert.False(Menu.inGameMenu);
		Assert.Equal(22000f, lowPass.cutoffFrequency);

		// Return on CONTINUE also closes the menu and disables the blur, and the entry below it
		// quits.
		Tap(KeyCode.Escape);
		Tap(KeyCode.Return);
		Host.Run(1f);
		Assert.False(Camera.main.GetComponent<BlurEffect>().enabled);
		Assert.Equal(22000f, lowPass.cutoffFrequency);
		Tap(KeyCode.Escape);
		Tap(KeyCode.DownArrow);
		Tap(KeyCode.Return);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void FlyRisesByInputOnlyOutOfTheMenuAndTheCameraFollows()
	{
		AtMenu();
		// Input before the game starts moves nothing; after Return, holding Up lifts the fly
		// between 3 and 4.5 units in one second.
		Host.Press(KeyCode.RightArrow);
		Host.Run(1f);
		Host.Release(KeyCode.RightArrow);
		Assert.False(Fly.GetComponent<FlyController>().playerStarted);
		Assert.Equal(0f, Fly.transform.position.x, 1);

		Tap(KeyCode.Return);
		Host.Run(1f);
		Host.Press(KeyCode.UpArrow);
		Host.Run(1f);
		Assert.True(Fly.GetComponent<FlyController>().playerStarted);
		Assert.InRange(Fly.transform.position.y, 3f, 4.5f);
		Host.Release(KeyCode.UpArrow);
		// Once the key is released, a downward speed of 5 is damped to about −0.39 in a single
		// step.
		Fly.rigidbody.velocity = new Vector3(0, -5f, 0);
		Host.Step();
		Assert.InRange(Fly.rigidbody.velocity.y, -0.4f, -0.39f);

		CameraController follow = Camera.main.GetComponent<CameraController>();
		// The camera sits at the fly's position, offset along z by its distance.
		Assert.Equal(Fly.transform.position + new Vector3(0, 0, follow.distance), Camera.main.transform.position);
	}

	[Fact]
	public void ZonesEaseTheFlightAndTheCameraOnce()
	{
		Started();
		// The zone's own child camera is disabled at start. Its field of view and its local z
		// offset of −10 become the main camera's targets.
		GameObject zone = new GameObject("Zone", typeof(BoxCollider));
		zone.collider.isTrigger = true;
		zone.transform.position = new Vector3(0, 20, 0);
		FlyAttributeChanger flight = zone.AddComponent<FlyAttributeChanger>();
		flight.moveSpeed = 4f;
		flight.whirlSize = 0f;
		CameraChanger view = zone.AddComponent<CameraChanger>();
		GameObject childCamera = new GameObject("Camera", typeof(Camera));
		childCamera.transform.parent = zone.transform;
		childCamera.camera.fieldOfView = 30f;
		childCamera.transform.localPosition = new Vector3(0, 0, -10f);
		Host.Step();
		Assert.False(childCamera.camera.enabled);

		FlyController fly = Fly.GetComponent<FlyController>();
		Fly.transform.position = zone.transform.position;
		Host.Run(0.52f);
		// Halfway through the one-second ease, both the speed and the field of view lie midway
		// toward their targets.
		Assert.InRange(fly.moveSpeed, 2.9f, 3.1f);
		Assert.InRange(Camera.main.fieldOfView, 43f, 47f);
		Host.Run(0.5f);
		Assert.Equal(4f, fly.moveSpeed);
		Assert.Equal(30f, Camera.main.fieldOfView);
		Assert.Equal(-10f, Camera.main.GetComponent<CameraController>().distance);

		// Leaving the zone and entering again changes nothing, because the zone applies only once.
		fly.moveSpeed = 2f;
		Fly.transform.position = Vector3.zero;
		Host.Step();
		Fly.transform.position = zone.transform.position;
		Host.Run(1f);
		Assert.Equal(2f, fly.moveSpeed);
	}

	[Fact]
	public void EndingFlashesSavesSendsTheCommentShowsItAsAStarAndRestarts()
	{
		// A local CommentService receives the sent comment, and SceneLoader lets a restart rebuild
		// the scene.
		using (CommentService service = new CommentService())
		{
			GameScene.CommentUrl = service.Url;
			Host.SceneLoader = GameScene.Build;
			Started();
			// The fly reaches the Moth's place, leaves and returns. By then the flash has played
			// once, the screen is drawn white, HasFinished is written to the prefs file and the
			// camera stops following.
			new GameObject("Moth", typeof(Rigidbody), typeof(SphereCollider)).transform.position = new Vector3(0, 8, 0);
			Host.Step();
			Fly.transform.position = new Vector3(0, 8, 0);
			Host.Run(0.2f);
			Fly.transform.position = Vector3.zero;
			Host.Step();
			Fly.transform.position = new Vector3(0, 8, 0);
			Host.Step();
			Assert.Equal(1, Count("audio: Flash plays"));
			Assert.True(Shows(Color.white.ToString()));
			Assert.Equal(1, PlayerPrefs.GetInt("HasFinished"));
			Assert.Contains("HasFinished=1", System.IO.File.ReadAllText(Host.PrefsFile));
			Assert.Null(Camera.main.GetComponent<CameraController>().target);

			// After 4 s the comment field opens. The typed text becomes a child of Stars that
			// carries that name and the Star tag, and the nebula shows.
			Host.Run(4f);
			Assert.True(Menu.inputField);
			Host.Type("Hello stars");
			Tap(KeyCode.Return);
			Host.Run(0.1f);
			GameObject star = GameObject.Find("Stars").transform.FindChild("Hello stars").gameObject;
			Assert.Equal("Star", star.tag);
			Assert.True(GameObject.Find("EndingNebula").activeSelf);

			// Pointing the mouse at the star's screen position shows its text.
			Host.Run(3.1f);
			Assert.True(Menu.continueBtn);
			Vector3 onStar = Camera.main.WorldToScreenPoint(star.transform.position);
			Host.MoveMouse(onStar.x, onStar.y);
			Host.Step();
			Assert.True(Shows("Hello stars"));

			// Continuing clears the stars and returns to the menu, which now has credits. A second
			// ending with a new comment leaves exactly one star under Stars.
			Tap(KeyCode.Return);
			Host.Run(4f);
			Assert.Null(GameObject.Find("Stars"));
			Host.Run(3.1f);
			Assert.True(Menu.inMenu);
			Assert.Contains(Host.Drawn, i => i.text.StartsWith("Created by"));

			Tap(KeyCode.Return);
			Fly.transform.position = new Vector3(0, 8, 0);
			Host.Run(4.2f);
			Tap(KeyCode.Return);
			Host.Run(0.1f);
			Assert.Single(GameObject.Find("Stars").transform.Cast<Transform>());
		}
	}

	[Fact]
	public void UserFindsTheSteamDataFolderOrLogsThatSteamDidNotStart()
	{
		// Without a Steam interface, User.Path stays null and the startup failure is logged. With
		// the interface restored, Path is the user data folder path it reports.
		ISteam steam = Steamworks.SteamInterface;
		Steamworks.SteamInterface = null;
		new GameObject("User").AddComponent<User>();
		Host.Step();
		Assert.Null(User.Path);
		Assert.Equal(1, Count("error: SteamInterface startup failed!"));

		Steamworks.SteamInterface = steam;
		new GameObject("User").AddComponent<User>();
		Host.Step();
		Assert.Equal(steam.User.GetUserDataFolder().Path, User.Path);
	}
}
