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

	protected static PlayerAudioSource Sound(string name, GameObject on = null)
	{
		PlayerAudioSource source = (on ?? new GameObject(name)).AddComponent<PlayerAudioSource>();
		source.CreateGroup();
		return source;
	}

	protected static void Tap(KeyCode key)
	{
		Host.Press(key);
		Host.Step();
		Host.Release(key);
		Host.Step();
	}

	protected static bool Shows(string text)
	{
		return Host.Drawn.Exists(item => item.text == text && item.alpha > 0f);
	}

	protected static int Count(string text)
	{
		return Host.Output.Count(line => line.Contains(text));
	}
}
