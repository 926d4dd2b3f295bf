/*
 * Tests the level's zone and effect components by placing the player fly, its triggers and the
 * affected objects, then advancing time. A trigger is entered by moving the fly and stepping.
 * Components get private settings through Host.Set and sounds through Sound, and the finale's
 * music is a silent clip written by Clip. The tests assert on materials, particle counts, physics
 * bodies, camera position and counted log lines. Many of them check that an effect happens only
 * once or stops at the right time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The level's zones and effects, with the fly entering them through the physics stand-in.
/// </summary>
public class ZoneTests : SceneTest
{
	/// <summary>A clip of that length: a WAV header in a Resources folder of the test's assets.</summary>
	static AudioClip Clip(string name, int seconds)
	{
		// The file goes under Assets/Resources in the test output, so Resources.Load finds it by
		// name.
		string folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
		Directory.CreateDirectory(folder);
		using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(folder, name + ".wav"))))
		{
			w.Write("RIFF".ToCharArray());
			// The RIFF size is the 36 header bytes after it plus the data, with 8000 data bytes
			// for each second.
			w.Write(36 + 8000 * seconds);
			w.Write("WAVEfmt ".ToCharArray());
			// The fmt chunk, written as 32-bit ints: chunk size 16, PCM with one channel, 8000 Hz,
			// 8000 bytes per second, and a block size of 1 at 8 bits per sample.
			foreach (int value in new[] { 16, 1 | 1 << 16, 8000, 8000, 1 | 8 << 16 })
				w.Write(value);
			w.Write("data".ToCharArray());
			// Only the data size is written and no samples follow, so the clip's length comes from
			// the header alone.
			w.Write(8000 * seconds);
		}
		return (AudioClip)Resources.Load(name);
	}

	[Fact]
	public void FinaleLightsTheShaftStopsTheBokehAndRaisesTheFly()
	{
		Catalogue();
		FlyController fly = Player(Vector3.zero);
		fly.gameObject.AddComponent<ConstantForce>();
		fly.lightShaft = GameScene.Child("Shaft", fly.gameObject, false).transform;
		// These systems are not in bokehParticleSystems, yet entering the finale sets each
		// emission rate to 0.
		ParticleSystem[] bokeh = new[] { "Large", "Mid", "Small" }.Select(s => new GameObject("Particles Bokeh " + s).AddComponent<ParticleSystem>()).ToArray();
		FinaleEvent finale = Zone("Finale", new Vector3(0, 10, 0), 2f).AddComponent<FinaleEvent>();
		finale.fly = fly.transform;
		finale.lightBulb = new GameObject("Bulb").transform;
		finale.lightOrigin = new GameObject("Origin").transform;
		finale.lightOrigin.position = new Vector3(0, 100, 0);
		finale.lightShaft = new GameObject("LightShaft").transform;
		Renderer gfx = GameScene.Child("Gfx", finale.lightShaft.gameObject).AddComponent<Renderer>();
		finale.bokehParticleSystems = new List<ParticleSystem>();
		finale.finalMusic = new GameObject("Music").AddComponent<AudioSource>();
		finale.finalMusic.clip = Clip("Finale", 78);
		finale.spamDownSound = Sound("Spam");
		Host.Step();

		// Entering the zone turns off the in-game menu and shows the fly's shaft.
		fly.transform.position = new Vector3(0, 10, 0);
		Host.Step();
		Assert.False(MenuManager.Instance.allowIngameMenu);
		Assert.True(fly.lightShaft.gameObject.activeSelf);
		Assert.All(bokeh, p => Assert.Equal(0f, p.emissionRate));

		finale.finalMusic.Play();
		// At 39 s into the 78 s music: the upward force is 25, the bulb is 170 above the fly, the
		// shaft alpha is about 0.11 and the fly's shaft points straight up. Pressing Down plays no
		// spam sound yet.
		finale.finalMusic.time = 39f;
		Host.Step();
		Assert.Equal(25f, fly.GetComponent<ConstantForce>().force.y, 1);
		Assert.Equal(fly.transform.position.y + 170f, finale.lightBulb.position.y, 0);
		Assert.Equal(0.11f, gfx.material.GetFloat("_Alpha"), 2);
		Assert.True(Vector3.Dot(fly.lightShaft.up, Vector3.up) > 0.99f);
		Tap(KeyCode.DownArrow);
		Assert.Equal(0, Count("audio: Spam plays"));

		// By 41 s, tapping W plays the spam sound.
		finale.finalMusic.time = 41f;
		Tap(KeyCode.W);
		Assert.Equal(1, Count("audio: Spam plays"));
	}

	[Fact]
	public void SpiderWebCatchesTheFlyAndAHeldKeyPullsItThroughThreeStagesFree()
	{
		Started();
		FlyController fly = GameObject.Find("Fly").GetComponent<FlyController>();
		// Flap is added so the test can see the web stop the fly's flapping.
		fly.flyAnimator.AddClip(new AnimationClip { length = 1f }, "Flap");
		GameObject web = Zone("Web", new Vector3(0, 3, 0), 2f);
		web.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "SpiderWebBounce");
		SpiderWeb spider = web.AddComponent<SpiderWeb>();
		spider.bone = GameScene.Child("Bone", web);
		spider.mesh = web.AddComponent<SkinnedMeshRenderer>();
		spider.dropletParticles = new GameObject("Droplets").AddComponent<ParticleSystem>();
		spider.brokenWebParticles = new GameObject("Strands").AddComponent<ParticleSystem>();
		foreach (string sound in new[] { "flyIntense", "audioAmb", "audioStretch01", "audioStretch02", "audioStretch03", "audioForestAmb", "audioBreakFree" })
			Host.Set(spider, sound, Sound(sound));
		spider.audioForestAmb.PlayAll();
		Host.Step();
		Material material = spider.mesh.material;
		// The web texture level starts on its last component.
		Assert.Equal("(0, 0, 0, 1)", material.GetVector("_WebTexLevel").ToString());

		// Holding Up flies the fly into the web at height 3. A SpringJoint ties it to the bone,
		// the web shows fully at level one, 500 droplets burst, the ambience plays and Flap stops.
		Host.Press(KeyCode.UpArrow);
		Host.Run(1f);
		SpringJoint tie = fly.GetComponent<SpringJoint>();
		Assert.Same(spider.bone.rigidbody, tie.connectedBody);
		Assert.Equal(1f, material.GetFloat("_Alpha"));
		Assert.Equal("(1, 0, 0, 0)", material.GetVector("_WebTexLevel").ToString());
		Assert.Equal(500, spider.dropletParticles.particleCount);
		Assert.True(spider.audioAmb.AreAllPlaying());
		Assert.False(fly.flyAnimator["Flap"].enabled);

		// The key stays held throughout, and the loop gives up after 20 s so the assertion below
		// reports a fly that never broke free.
		for (int seconds = 0; seconds < 20 && fly.GetComponent<SpringJoint>() != null; seconds++)
			Host.Run(1f);
		Assert.Null(fly.GetComponent<SpringJoint>());
		// Breaking free logs each of three knockback stages once. Afterwards the web shows its
		// third level, 60 strands burst, the mesh hides, the break sound plays once and the bone's
		// spring becomes 100.
		foreach (string stage in new[] { "First", "Second", "Third" })
			Assert.Equal(1, Count(stage + " knockback"));
		Assert.Equal("(0, 0, 1, 0)", material.GetVector("_WebTexLevel").ToString());
		Assert.Equal(60, spider.brokenWebParticles.particleCount);
		Assert.Equal(0f, material.GetFloat("_Alpha"));
		Assert.Equal(1, Count("audio: audioBreakFree plays"));
		Assert.Equal(100f, spider.bone.GetComponent<SpringJoint>().spring);
	}

	[Fact]
	public void LeavesFallFlutterHitTheFlyOnceAndSwitchOffFarBelow()
	{
		Catalogue();
		Camera camera = MainCamera();
		FlyController fly = Player(Vector3.zero);
		CameraController follow = camera.GetComponent<CameraController>();
		follow.target = fly.transform;
		GameObject leaf = new GameObject("Leaf");
		// The parent carries the Leaf sound, while the child mesh carries the script and stays
		// kinematic until activated.
		Sound("Leaf", leaf);
		GameObject mesh = GameScene.Child("LeafMesh", leaf);
		mesh.transform.position = new Vector3(0, 2, 0);
		mesh.AddComponent<Rigidbody>().isKinematic = true;
		mesh.AddComponent<BoxCollider>();
		LeafScript script = mesh.AddComponent<LeafScript>();
		script.audioHit = Sound("Hit");
		script.audioFly = Sound("Whoosh");
		leaf.SetActive(false);
		ActivateLeafs activate = Zone("Leaves", Vector3.zero, 1f).AddComponent<ActivateLeafs>();
		// With a 0.2 s delay, after 0.3 s the hidden leaf is active, falling and has played its
		// sound.
		Host.Set(activate, "delay", 0.2f);
		Host.Set(activate, "leafs", new List<GameObject> { leaf });

		Host.Run(0.3f);
		Assert.True(leaf.activeSelf);
		Assert.False(mesh.rigidbody.isKinematic);
		Assert.Equal(1, Count("audio: Leaf plays"));
		Vector3 start = mesh.transform.forward;
		// Steps until the hit sound first plays and records the mass at that moment, which is 2
		// during the hit; the loop stops after 50 steps.
		float mass = 0f;
		for (int i = 0; i < 50 && mass == 0f; i++)
		{
			Host.Step();
			if (Count("audio: Hit plays") == 1)
				mass = mesh.rigidbody.mass;
		}
		Assert.Equal(2f, mass);
		Host.Step();
		// One step later the camera is shaken away from its follow position by no more than 0.2 on
		// x and y, and the leaf has turned.
		Vector3 shake = camera.transform.position - fly.transform.position - new Vector3(0, 0, follow.distance);
		Assert.True(shake != Vector3.zero && Mathf.Abs(shake.x) <= 0.2f && Mathf.Abs(shake.y) <= 0.2f);
		Assert.NotEqual(start, mesh.transform.forward);
		// After a second the shake is over, the mass is back to 1, the hit sounded only once and
		// the whoosh twice. Three more seconds switch the leaf off as it falls far below.
		Host.Run(1f);
		Assert.Equal(fly.transform.position + new Vector3(0, 0, follow.distance), camera.transform.position);
		Assert.Equal(1f, mesh.rigidbody.mass);
		Assert.Equal(1, Count("audio: Hit plays"));
		Assert.Equal(2, Count("audio: Whoosh plays"));
		Host.Run(3f);
		Assert.False(leaf.activeSelf);
	}

	[Fact]
	public void WindBlowsItsWayPushingLooseBodiesUntilItsLifetimeEnds()
	{
		Catalogue();
		Player(Vector3.zero);
		GameObject streak = new GameObject("Streak");
		// The streak object becomes a prefab that the wind clones.
		Host.MakePrefab(streak);
		GameObject gust = GameScene.Child("Wind", new GameObject("Winds"), false);
		gust.transform.position = new Vector3(20, 0, 0);
		SphereCollider area = gust.AddComponent<SphereCollider>();
		area.isTrigger = true;
		area.radius = 3f;
		Wind wind = gust.AddComponent<Wind>();
		wind.windForce = 10f;
		// The wind stays disabled until ActivateWind turns it on, so no streaks exist before the
		// delay.
		wind.enabled = false;
		Host.Set(wind, "windStreakPrefab", streak);
		Host.Set(wind, "direction", "Right");
		gust.SetActive(true);
		// Both bodies sit at x 21, inside the gust's radius of 3; only the non-kinematic one may
		// be pushed.
		Rigidbody loose = Body("Loose", false), pinned = Body("Pinned", true);
		ActivateWind activate = Zone("WindZone", Vector3.zero, 1f).AddComponent<ActivateWind>();
		Host.Set(activate, "delay", 0.2f);
		Host.Set(activate, "audioHowl", Sound("Howl"));
		Host.Set(activate, "wind", new List<GameObject> { gust });
		Host.Step();
		Assert.Empty(gust.transform.Cast<Transform>());

		// After the 0.2 s delay the wind is on, faces its Right direction, has 5 streaks and has
		// howled once. It then travels forward and pushes the loose body, and after 10 s it
		// deactivates.
		Host.Run(0.3f);
		Assert.True(wind.enabled);
		Assert.Equal(Vector3.right, gust.transform.forward);
		Assert.Equal(5, gust.transform.Cast<Transform>().Count());
		Assert.Equal(1, Count("audio: Howl plays"));
		Host.Run(0.5f);
		Assert.True(gust.transform.position.x > 20.5f);
		Assert.True(loose.velocity.x > 2f);
		Assert.Equal(Vector3.zero, pinned.velocity);
		Host.Run(10f);
		Assert.False(gust.activeSelf);
	}

	static Rigidbody Body(string name, bool kinematic)
	{
		GameObject body = new GameObject(name);
		body.transform.position = new Vector3(21, 0, 0);
		body.AddComponent<BoxCollider>();
		body.AddComponent<LeafScript>().animate = false;
		Rigidbody rigidbody = body.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;
		rigidbody.isKinematic = kinematic;
		return rigidbody;
	}

	[Fact]
	public void ExplosionPushesThePlayerInItsRadiusAndNegativeForcePushesWhileInside()
	{
		FlyController fly = Player(Vector3.zero);
		ExplosionForce explosion = new GameObject("Explosion").AddComponent<ExplosionForce>();
		// The fly is 3 away from the explosion, so a radius of 2 leaves it still. A radius of 10
		// pushes it along −x, away from the explosion.
		explosion.transform.position = new Vector3(3, 0, 0);
		explosion.radius = 2f;
		Host.Run(0.2f);
		Assert.True(fly.rigidbody.velocity.x > -0.1f);
		explosion.radius = 10f;
		Host.Run(0.2f);
		Assert.True(fly.rigidbody.velocity.x < -1f);
		UnityEngine.Object.Destroy(explosion.gameObject);

		// A NegativeForce with no direction logs an error naming its object. The push zone acts on
		// the fly only while the fly is inside, reaching about −1.1 on z after a second at
		// strength 1.
		NegativeForce push = Zone("Push", new Vector3(0, 0, 50), 4f).AddComponent<NegativeForce>();
		push.forceDirection = new Vector3(0, 0, -1);
		push.forceStrength = 1f;
		Zone("Still", new Vector3(0, 50, 0), 1f).AddComponent<NegativeForce>();
		Body("Leaf", false).transform.position = new Vector3(0, 0, 50);
		fly.rigidbody.velocity = Vector3.zero;
		Host.Step();
		Assert.Equal(1, Count("error: NegativeForce 'Still' has no defined direction!"));
		Assert.Equal(0f, fly.rigidbody.velocity.z);
		fly.transform.position = new Vector3(0, 0, 50);
		Host.Run(1f);
		Assert.Equal(-1.1f, fly.rigidbody.velocity.z, 1);
	}

	[Fact]
	public void FadersShowTheirObjectsOnceAndHideThemAgain()
	{
		Catalogue();
		// The fly starts below the zone so nothing triggers until it moves in.
		FlyController fly = Player(new Vector3(0, -10, 0));
		Renderer tinted = new GameObject("Glow").AddComponent<Renderer>();
		tinted.material.SetColor("_TintColor", new Color(1, 1, 1, 0.8f));
		Renderer plain = new GameObject("Moth").AddComponent<Renderer>();
		plain.material.color = new Color(1, 1, 1, 0.6f);
		GameObject zone = Zone("Fader", Vector3.zero, 1f);
		// The fades are assigned while the zone is inactive. Activating it then sets both objects'
		// alpha to 0 at once.
		zone.SetActive(false);
		ObjectFader fader = zone.AddComponent<ObjectFader>();
		fader.objectFades = new[]
		{
			new ObjectFader.ObjectFade { fadeObject = tinted.gameObject, customColorName = "_TintColor", visibleDuration = 1f, audioTwinkle = Sound("Twinkle") },
			new ObjectFader.ObjectFade { fadeObject = plain.gameObject, visibleDuration = 1f },
		};
		zone.SetActive(true);
		Assert.Equal(0f, tinted.material.GetColor("_TintColor").a);
		Assert.Equal(0f, plain.material.color.a);

		// Entering fades both objects toward their original alphas over about a second and plays
		// the twinkle once. customColorName makes the fade use _TintColor instead of the main
		// color.
		fly.transform.position = Vector3.zero;
		Host.Run(0.5f);
		Assert.Equal(1, Count("audio: Twinkle plays"));
		Assert.InRange(tinted.material.GetColor("_TintColor").a, 0.35f, 0.45f);
		Assert.InRange(plain.material.color.a, 0.25f, 0.35f);
		Host.Run(1f);
		Assert.Equal(0.8f, tinted.material.GetColor("_TintColor").a);
		Assert.Equal(0.6f, plain.material.color.a, 3);
		// Leaving and re-entering does not restart the fade. After visibleDuration of 1 s both
		// fade back to 0, and the twinkle has still played only once.
		fly.transform.position = new Vector3(0, -10, 0);
		Host.Step();
		fly.transform.position = Vector3.zero;
		Host.Run(1f);
		Assert.InRange(tinted.material.GetColor("_TintColor").a, 0.35f, 0.45f);
		Host.Run(1.1f);
		Assert.Equal(0f, tinted.material.GetColor("_TintColor").a);
		Assert.Equal(0f, plain.material.color.a, 3);
		Assert.Equal(1, Count("audio: Twinkle plays"));

		// ObjectFaderOut fades from the current alpha down to 0 over about a second after the fly
		// enters.
		ObjectFaderOut fadeOut = Zone("FaderOut", new Vector3(0, 10, 0), 1f).AddComponent<ObjectFaderOut>();
		tinted.material.SetColor("_TintColor", new Color(1, 1, 1, 0.8f));
		plain.material.color = Color.white;
		fadeOut.objectFades = new[]
		{
			new ObjectFaderOut.ObjectFadeOut { fadeObject = tinted.gameObject, customColorName = "_TintColor" },
			new ObjectFaderOut.ObjectFadeOut { fadeObject = plain.gameObject },
		};
		fly.transform.position = new Vector3(0, 10, 0);
		Host.Run(0.5f);
		Assert.InRange(tinted.material.GetColor("_TintColor").a, 0.35f, 0.45f);
		Assert.InRange(plain.material.color.a, 0.4f, 0.6f);
		Host.Run(0.6f);
		Assert.Equal(0f, tinted.material.GetColor("_TintColor").a);
		Assert.Equal(0f, plain.material.color.a);
	}

	/// <summary>
	/// The toggle acts 0.5 s after a trigger by its tag: On activates the target and Off
	/// deactivates it. A tag other than Player leaves the target as it was.
	/// </summary>
	[Theory]
	[InlineData("On", true, "Player", false, true)]
	[InlineData("Off", false, "Player", true, false)]
	[InlineData("On", true, "Star", false, false)]
	public void ToggleSwitchesItsObjectsAfterItsDelayForItsTag(string action, bool toggleChildren, string tag, bool before, bool after)
	{
		Player(Vector3.zero);
		GameObject target = new GameObject("Target");
		target.SetActive(before);
		ToggleGameObjects toggle = Zone("Toggle", Vector3.zero, 1f).AddComponent<ToggleGameObjects>();
		Host.Set(toggle, "objects", new[] { target });
		Host.Set(toggle, "delay", 0.5f);
		Host.Set(toggle, "action", action);
		Host.Set(toggle, "toggleChildren", toggleChildren);
		Host.Set(toggle, "tagAbleToTrigger", tag);
		Host.Run(0.4f);
		Assert.Equal(before, target.activeSelf);
		Host.Run(0.2f);
		Assert.Equal(after, target.activeSelf);
	}

	[Fact]
	public void LeavingTheForestStopsTheParticlesOnlyWhileInControl()
	{
		// Entering the solid edge while lostControl is true leaves the particles running; leaving
		// and entering again while in control stops them.
		FlyController fly = Player(Vector3.zero);
		fly.lostControl = true;
		GameObject edge = new GameObject("Edge", typeof(BoxCollider));
		edge.transform.position = new Vector3(0, 10, 0);
		ParticleSystem particles = new GameObject("Pollen").AddComponent<ParticleSystem>();
		edge.AddComponent<LeavingForest>().particlesToStop = new[] { particles };

		fly.transform.position = new Vector3(0, 10, 0);
		Host.Step();
		Assert.False(particles.isStopped);
		fly.transform.position = Vector3.zero;
		Host.Step();
		fly.lostControl = false;
		fly.transform.position = new Vector3(0, 10, 0);
		Host.Step();
		Assert.True(particles.isStopped);
	}

	[Fact]
	public void BillboardsTurnToTheCameraTheShaftFadesNearItAndFollowersKeepTheirPlace()
	{
		FlyController fly = Player(new Vector3(5, 5, 5));
		GameObject camera = new GameObject("Camera");
		// The billboard at the origin faces the camera at (10, 7, 0) in the XZ plane only, which
		// gives forward +x. The shaft turns the same way and, near the camera, shows alpha
		// 150/255.
		camera.transform.position = new Vector3(10, 7, 0);
		LookAtXZ billboard = new GameObject("Billboard").AddComponent<LookAtXZ>();
		LightShaft shaft = new GameObject("Shaft").AddComponent<LightShaft>();
		shaft.gameObject.AddComponent<Renderer>();
		GameObject held = new GameObject("Held");
		held.transform.parent = new GameObject("Turning").transform;
		held.transform.rotation = Quaternion.Euler(0, 45, 0);
		held.AddComponent<MaintainRotation>();
		Fly_audiolistener listener = new GameObject("Listener").AddComponent<Fly_audiolistener>();
		// MaintainRotation keeps the rotation it had when enabled, so turning the parent by 90°
		// leaves it at 45°.
		held.transform.parent.Rotate(0, 90, 0);
		Host.Step();

		Assert.Equal(Vector3.right, billboard.transform.forward);
		Assert.Equal(Vector3.right, shaft.transform.forward);
		Assert.Equal(150f / 255f, shaft.renderer.material.color.a, 3);
		Assert.Equal(Quaternion.Euler(0, 45, 0) * Vector3.forward, held.transform.forward);
		// The listener is placed on the fly.
		Assert.Equal(fly.transform.position, listener.transform.position);

		// With the camera far above, the shaft's alpha drops to 0.
		camera.transform.position = new Vector3(1, 50, 1);
		Host.Step();
		Assert.Equal(0f, shaft.renderer.material.color.a);
		// Enabling the object again records its new identity rotation as the one to keep.
		held.SetActive(false);
		held.transform.rotation = Quaternion.identity;
		held.SetActive(true);
		held.transform.parent.Rotate(0, 90, 0);
		Host.Step();
		Assert.Equal(Vector3.forward, held.transform.forward);
	}

	[Fact]
	public void VignetteOverlaySetsItsTextureWhenEnabledAndOnEachImage()
	{
		GameObject camera = new GameObject("Camera");
		camera.SetActive(false);
		camera.AddComponent<Camera>();
		VignetteOverlay overlay = camera.AddComponent<VignetteOverlay>();
		Texture2D first = new Texture2D(1, 1), second = new Texture2D(1, 1);
		Host.Set(overlay, "overlayTex", first);
		// Enabling the camera sets the overlay texture, and after the texture changes the next
		// rendered image sets it again.
		camera.SetActive(true);
		// The effect's material is read through reflection because it is a nonpublic property of
		// ImageEffectBase.
		Material material = (Material)typeof(ImageEffectBase).GetProperty("material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(overlay);
		Assert.Same(first, material.GetTexture("_OverlayTex"));

		Host.Set(overlay, "overlayTex", second);
		Host.Step();
		Assert.Same(second, material.GetTexture("_OverlayTex"));
	}
}
