/*
 * Base class for the scene tests. The constructor and Dispose reset the host and give each test
 * its own preferences file. The static helpers build common pieces of a scene and read back what
 * was drawn or logged: managers with the catalogue, the menu or a started game, a one-group sound,
 * a player fly, a trigger zone and a main camera. Parallel runs are disabled for the assembly
 * because all this state is static on Host.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new scene on the stand-in engine, with its own saved preferences.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		// Resetting the working directory first undoes any test that moved it to a temp catalogue
		// tree.
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		Host.Reset();
		Host.PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
	}

	public void Dispose()
	{
		Host.Reset();
		File.Delete(Host.PrefsFile);
	}

	/// <summary>The managers with the shipped catalogue imported, as the game starts.</summary>
	protected static AudioClipManager Catalogue()
	{
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<AudioManager>();
		AudioClipManager clips = managers.AddComponent<AudioClipManager>();
		clips.ImportAudioClips();
		return clips;
	}

	/// <summary>The scene at the main menu, after the intro.</summary>
	protected static void AtMenu()
	{
		GameScene.Build();
		// 3.1 s is just past the end of the intro fade.
		Host.Run(3.1f);
	}

	protected static void Started()
	{
		AtMenu();
		Tap(KeyCode.Return);
		Host.Run(3.1f);
	}

	protected static PlayerAudioSource Sound(string name, GameObject on = null)
	{
		// With an object given, the component goes on it; otherwise it goes on a new object named
		// after the sound. Looping is turned off so a sound ends after one clip unless a test
		// loops it.
		PlayerAudioSource source = (on ?? new GameObject(name)).AddComponent<PlayerAudioSource>();
		source.CreateGroup();
		source.LoopAll(false);
		return source;
	}

	/// <summary>The fly as the Player, in a scene with no menu showing.</summary>
	protected static FlyController Player(Vector3 position)
	{
		// A disabled MenuManager means MenuManager.Instance exists without a menu being drawn.
		new GameObject("MenuManager").AddComponent<MenuManager>().enabled = false;
		GameObject fly = new GameObject("Fly") { tag = "Player" };
		fly.transform.position = position;
		fly.AddComponent<Rigidbody>().useGravity = false;
		fly.AddComponent<SphereCollider>();
		return fly.AddComponent<FlyController>();
	}

	protected static GameObject Zone(string name, Vector3 position, float size)
	{
		GameObject zone = new GameObject(name);
		zone.transform.position = position;
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = Vector3.one * size;
		return zone;
	}

	protected static Camera MainCamera()
	{
		GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
		camera.AddComponent<CameraController>().target = null;
		camera.AddComponent<Animation>().AddClip(new AnimationClip { length = 1f }, "BloomBlastFaster");
		return camera.AddComponent<Camera>();
	}

	protected static void Tap(KeyCode key)
	{
		Host.Press(key);
		// The step between press and release lets one frame see the key held and the next frame
		// see it released.
		Host.Step();
		Host.Release(key);
		Host.Step();
	}

	protected static bool Shows(string text)
	{
		// Only items drawn with some alpha count as shown.
		return Host.Drawn.Exists(item => item.text == text && item.alpha > 0f);
	}

	protected static int Count(string text)
	{
		// Counts the matching lines in all output since the last reset, not only since the last
		// call.
		return Host.Output.Count(line => line.Contains(text));
	}
}
