using System;
using System.IO;
using System.Linq;
using System.Reflection;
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

	/// <summary>Sets a serialized field, as the engine does when it loads a scene.</summary>
	protected static T Set<T>(T target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
		return target;
	}

	protected static object Get(object target, string field)
	{
		return Field(target.GetType(), field).GetValue(target);
	}

	static FieldInfo Field(Type type, string name)
	{
		for (; type != null; type = type.BaseType)
		{
			FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f;
		}
		throw new ArgumentException(name);
	}

	protected static int Count(string text)
	{
		return Host.Output.Count(line => line.Contains(text));
	}
}
