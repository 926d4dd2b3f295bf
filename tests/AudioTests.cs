/*
 * Checks the audio layer against the shipped catalogue and against catalogue trees built on disk.
 * It covers import and lookups with their fallbacks and log lines, playing and looping sources,
 * fades, copies and settings, volume rules scaled by type, pause and resume, and the fade
 * controller's stepping. Most tests first call Catalogue() to create the managers and Sound() to
 * get a PlayerAudioSource with one group. They then advance time with Host.Run or Host.Step before
 * asserting. Log output is checked by counting the lines that contain a text, so each expected
 * message must appear an exact number of times.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

public class AudioTests : SceneTest
{
	[Fact]
	public void ImportReadsTheShippedCatalogueAndRechecksEverySource()
	{
		AudioClipManager clips = Catalogue();
		PlayerAudioSource bells = Sound("Bells");
		// Setting playOnAwake before the import shows that import rechecks existing sources and
		// starts this one.
		bells.groups[0].playOnAwake = true;

		clips.ImportAudioClips();

		// The shipped catalogue holds only the Music type, and the lookup below resolves although
		// its case differs from the folder names.
		Assert.Equal(new[] { "Music" }, clips.listTypes);
		AudioClipGroup group = clips.GetGroup("MUSIC", "default", "DEFAULT");
		Assert.Equal("AudioManager/Music/Default/Default", group.path);
		// The clip names are sorted first because the group's order is not part of the contract.
		Assert.Equal(new[] { "Long", "Short" }, group.Get.ToArray().OrderBy(n => n));
		Assert.True(bells.groups[0].IsSourcePlaying);
	}

	[Fact]
	public void ImportReadsAMadeTreeAndLookupsFallBack()
	{
		// A fresh temp folder for each run keeps runs apart, and making it the working directory
		// points the import at its Assets tree.
		string root = Path.Combine(Path.GetTempPath(), "catalogue-" + System.Guid.NewGuid());
		string song = Path.Combine(root, "Assets/Project Assets/Resources/AudioManager/Voices/Birds/Song");
		Directory.CreateDirectory(song);
		Directory.CreateDirectory(Path.Combine(root, "Assets/Project Assets/Resources/AudioManager/Voices/Frogs"));
		// Only a.wav and B.OGG become clips: the text file and the name starting with ._ are left
		// out, and the extension matches regardless of case.
		foreach (string file in new[] { "a.wav", "B.OGG", "notes.txt", "._hidden.wav" })
			File.WriteAllText(Path.Combine(song, file), "");
		Directory.SetCurrentDirectory(root);
		AudioClipManager clips = Catalogue();

		Assert.Equal(new[] { "a", "B" }, clips.GetGroup("voices", "birds", "song").Get.ToArray().OrderBy(n => n));
		// An unknown master type falls back to Voices, the only master here, instead of returning
		// null.
		Assert.Same(clips.GetGroupMaster("Voices"), clips.GetGroupMaster("Unknown"));
		// When the type name or group name is left out, the lookup quietly returns the first
		// entry, and no message about a missing default group is logged.
		Assert.Equal("Birds", clips.GetTypeList("voices", "Unknown").name);
		Assert.Equal("Song", clips.GetGroup("voices", "birds").name);
		Assert.Equal(0, Count("group default does not exist"));
		// An unknown group in a type that has groups falls back with a warning, while Frogs has no
		// groups, so the lookup returns null and logs an error.
		Assert.Equal("Song", clips.GetGroup("voices", "birds", "unknown").name);
		Assert.Equal(1, Count("warning: The group unknown does not exist"));
		Assert.Null(clips.GetGroup("voices", "frogs", "unknown"));
		Assert.Equal(1, Count("error: The group unknown does not exist in the Type frogs"));
		Assert.Null(clips.GetGroup("voices", "frogs"));

		// Removing the tree makes the next import clear every master and log that the directory
		// was not found.
		Directory.Delete(Path.Combine(root, "Assets"), true);
		clips.ImportAudioClips();
		Assert.Empty(clips.groupMasterLists);
		Assert.Null(clips.GetGroupMaster("Voices"));
		Assert.Equal(1, Count("error: The desired AudioManager Directory was not found"));

		string master = Path.Combine(root, "Assets/Project Assets/Resources/AudioManager/Silence");
		Directory.CreateDirectory(Path.GetDirectoryName(master));
		clips.ImportAudioClips();
		Assert.Equal(3, Count("log: Count"));
		// A Silence folder that holds no type folders yields no type list.
		Directory.CreateDirectory(master);
		clips.ImportAudioClips();
		Assert.Null(clips.GetTypeList("silence"));
		Directory.Delete(Path.Combine(root, "Assets"), true);
		Directory.Delete(root);
	}

	[Fact]
	public void PlayAllPlaysUntilTheClipEndsOrLoopsOntoAnotherClip()
	{
		Catalogue();
		PlayerAudioSource source = Sound("Hum");
		AudioSourceGroup group = source.groups[0];
		Assert.NotNull(group.source.clip);

		// With looping off, a single clip plays and nothing is playing once its length plus 0.1 s
		// has passed.
		source.LoopAll(false);
		source.PlayAll();
		Assert.True(source.AreAllPlaying());
		Assert.Equal(1, Count("audio: Hum plays " + group.source.clip.name));
		Host.Run(group.source.clip.length + 0.1f);
		Assert.False(source.AreAnyonePlaying());

		// A clip group holding only Long makes RandomizeClip keep Long. With an empty clip group
		// it warns, and the warning names the source group's Music->Default->Default path.
		group.clipGroup = new AudioClipGroup("Long", "Music/Default/Default");
		group.clipGroup.Add("Long");
		group.source.clip = AudioManager.LoadClip("AudioManager/Music/Default/Default/Long");
		group.RandomizeClip();
		Assert.Equal("Long", group.source.clip.name);
		group.clipGroup = new AudioClipGroup("Empty");
		group.RandomizeClip();
		Assert.Equal(1, Count("warning: AudioClipList from: Music->Default->Default does not have any clips"));

		// UpdateGroup restores the catalogue group, so with looping on the group moves to a
		// different clip when the first ends instead of stopping.
		group.UpdateGroup();
		source.LoopAll(true);
		source.PlayAll();
		string first = group.source.clip.name;
		Host.Run(group.source.clip.length + 0.1f);
		Assert.True(group.IsPlaying && group.IsSourcePlaying);
		Assert.NotEqual(first, group.source.clip.name);
	}

	[Fact]
	public void FadesReachTheirVolumeOverTheirDurationAndStopAtZero()
	{
		Catalogue();
		PlayerAudioSource source = Sound("Wind");
		source.LoopAll(true);

		// FadeUpAll starts playback and reaches its 0.8 target over the one-second duration, so
		// halfway through the average sits near 0.4.
		source.FadeUpAll(1f, 0.8f);
		Assert.True(source.AreAllPlaying());
		Host.Run(0.5f);
		Assert.InRange(source.GetAverageVolume(), 0.3f, 0.5f);
		Host.Run(0.6f);
		Assert.Equal(0.8f, source.GetAverageVolume());

		// Fading down to a nonzero target keeps the source playing, while fading down with no
		// target ends at 0 and stops it.
		source.FadeDownAll(1f, 0.3f);
		Host.Run(1.1f);
		Assert.Equal(0.3f, source.GetAverageVolume());
		Assert.True(source.AreAllPlaying());

		source.FadeDownAll(1f);
		Host.Run(1.1f);
		Assert.Equal(0f, source.groups[0].source.volume);
		Assert.False(source.AreAnyonePlaying());
	}

	[Fact]
	public void CopyRemoveFindAndApplySettings()
	{
		Catalogue();
		PlayerAudioSource source = Sound("Leaf");
		source.groups[0].CoreVolume = 0.6f;
		source.groups[0].loop = false;
		GameObject parent = new GameObject("Tree");

		// Copy parents the new object under Tree, appends _Copy to the name, and carries over the
		// volume, the loop flag and the group.
		PlayerAudioSource copy = source.Copy(parent);
		Assert.Equal("Leaf_Copy", copy.name);
		Assert.Same(parent.transform, copy.transform.parent);
		Assert.Equal(0.6f, copy.groups[0].CoreVolume);
		Assert.False(copy.groups[0].loop);
		Assert.Equal("Default", copy.groups[0].group);

		// The type argument must match exactly ('music' fails and logs an error), while the other
		// two names ignore case.
		Assert.Same(source.groups[0], source.GetSourceGroup("Music", "DEFAULT", "default"));
		Assert.Null(source.GetSourceGroup("music", "Default", "Default"));
		Assert.Equal(1, Count("error: Could not find the desired source"));

		source.ApplySettings(new PlayerAudioSourceSettings(0.5f, 1.5f));
		Assert.Equal(0.5f, source.groups[0].source.volume);
		Assert.Equal(1.5f, source.groups[0].source.pitch);

		// Removing the last group also removes its AudioSource component, and the average volume
		// of no groups is 0.
		copy.RemoveSource(copy.groups[0]);
		Assert.Equal(0, copy.Count);
		Assert.Null(copy.GetComponent<AudioSource>());
		Assert.Equal(0f, copy.GetAverageVolume());
	}

	[Fact]
	public void GroupVolumeRulesAreScaledByTheTypeVolume()
	{
		Catalogue();
		// An Effect type volume of 0.5 scales every Effect group: a core volume of 0.8 gives a
		// source volume of 0.4.
		AudioManager.Instance.volumes[AudioType.Effect] = new AudioManager.Volume(0.5f, 1f, 1f);
		AudioSourceGroup group = Sound("Buzz").groups[0];

		group.CoreVolume = 0.8f;
		Assert.Equal(0.4f, group.source.volume);
		// The temporary change adds to the core volume and the sum is clamped to 0..1. So 0.8+0.3
		// gives 1, 0.8−0.9 gives 0, and 0.8−0.2 gives 0.6, which is 0.3 at the source after the
		// 0.5 scale; CoreVolume stays 0.8.
		group.SetTempVolumeChangeAmount(0.3f);
		Assert.Equal(1f, group.ActiveVolume);
		group.SetTempVolumeChangeAmount(-0.9f);
		Assert.Equal(0f, group.ActiveVolume);
		group.SetTempVolumeChangeAmount(-0.2f);
		Assert.Equal(0.3f, group.source.volume, 3);
		Assert.Equal(0.8f, group.CoreVolume);

		// Pitch is not clamped at zero: a change of −1.5 from 1 gives −0.5.
		group.SetTempPitchChangeAmount(-1.5f);
		Assert.Equal(-0.5f, group.source.pitch);
		// ResetVolume puts ActiveVolume back to the core 0.8, and the source keeps 0.3.
		group.ResetVolume();
		Assert.Equal(0.8f, group.ActiveVolume);
		Assert.Equal(0.3f, group.source.volume, 3);

		PlayerAudioSource hum = Sound("Hum");
		hum.FadeUpAll(1f, 0.8f);
		Host.Run(0.9f);
		Assert.InRange(hum.GetAverageVolume(), 0.65f, 0.8f);
	}

	[Fact]
	public void PauseKeepsThePlaceAndRefocusResumesIt()
	{
		Catalogue();
		PlayerAudioSource source = Sound("Music");
		source.LoopAll(false);
		source.PlayAll();
		Host.Run(0.2f);
		// RequireReceiver makes the send fail if no component handles OnApplicationPause. Pausing
		// keeps the playback time, here past 0.1 s, and resuming continues from that same time.
		source.SendMessage("OnApplicationPause", true, SendMessageOptions.RequireReceiver);
		float time = source.groups[0].source.time;
		Assert.False(source.groups[0].IsSourcePlaying);
		Assert.True(time > 0.1f);

		source.SendMessage("OnApplicationPause", false, SendMessageOptions.RequireReceiver);
		Assert.True(source.groups[0].IsSourcePlaying);
		Assert.Equal(time, source.groups[0].source.time);

		// StopAll after PauseAll rewinds the playback time to 0.
		source.PauseAll();
		source.StopAll();
		Assert.Equal(0f, source.groups[0].source.time);
	}

	[Fact]
	public void FadeControlStepsFastWhenFarAndSlowWhenNear()
	{
		Catalogue();
		// The fader starts the device at volume 1 with a desired volume of 0.5, and the Effect
		// type volume of 0.5 scales that target.
		AudioSource device = new GameObject("Stone").AddComponent<AudioSource>();
		ObjectAudioSource fader = new ObjectAudioSource(device, 1f) { desiredVolume = 0.5f };
		AudioManager.Instance.volumes[AudioType.Effect] = new AudioManager.Volume(0.5f, 1f, 1f);
		AudioManager.Instance.StartCoroutine(fader.CoroutineFadeControl());

		// The coroutine takes its first step as soon as it starts: 1 to 0.88, then 0.76 on the
		// next frame, a 0.12 step while far away. Near the target the steps shrink, and it settles
		// close to 0.5×0.5 = 0.25.
		Assert.Equal(0.88f, device.volume, 3);
		Host.Step();
		Assert.Equal(0.76f, device.volume, 3);
		Host.Run(1f);
		Assert.True(fader.EqualsDesiredVolume());
		Assert.InRange(device.volume, 0.24f, 0.261f);
	}
}
