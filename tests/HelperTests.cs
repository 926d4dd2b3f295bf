/*
 * Checks the helper extensions and small utilities in isolation: restoring earlier animation
 * states after a one-off clip, unordered list removal, vector maths, object lookup,
 * screen-relative image scaling, copying reverb presets and the visualizer channel's history.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HelperTests : SceneTest
{
	[Fact]
	public void PlayAndResumeOldRestoresTheEarlierStatesAfterTheClip()
	{
		Animation animation = new GameObject("Fly").AddComponent<Animation>();
		animation.AddClip(new AnimationClip { length = 10f }, "Hover");
		animation.AddClip(new AnimationClip { length = 0.5f }, "Turn");
		animation.Play("Hover");
		animation["Hover"].weight = 0.7f;
		animation["Hover"].speed = 2f;

		// While Turn plays, Hover is disabled. Once Turn's 0.5 s are over, Hover is enabled again
		// with the weight and speed it had before.
		animation.PlayAndResumeOld("Turn");
		Host.Step();
		Assert.False(animation["Hover"].enabled);
		Assert.True(animation["Turn"].enabled);
		Host.Run(0.5f);
		Assert.True(animation["Hover"].enabled);
		Assert.Equal(0.7f, animation["Hover"].weight);
		Assert.Equal(2f, animation["Hover"].speed);

		// Reset disables a state and sets its speed to 1, time to 0 and weight to 0.
		animation["Hover"].Reset();
		Assert.False(animation["Hover"].enabled);
		Assert.Equal(new[] { 1f, 0f, 0f }, new[] { animation["Hover"].speed, animation["Hover"].time, animation["Hover"].weight });
	}

	[Fact]
	public void ListAndVectorExtensions()
	{
		List<int> list = new List<int> { 1, 2, 3, 4 };
		// UnstableRemoveAt moves the last item into the removed slot, so removing index 1 from
		// 1,2,3,4 gives 1,4,3.
		list.UnstableRemoveAt(1);
		Assert.Equal(new[] { 1, 4, 3 }, list);
		list.RemoveLast();
		Assert.Equal(new[] { 1, 4 }, list);
		Assert.Throws<System.ArgumentOutOfRangeException>(() => new List<int>().UnstableRemoveAt(0));

		Vector3 v = new Vector3(1, -2, 3);
		// Mul multiplies component by component and Clamp bounds each component between the two
		// corners. ApproximatelyEqual accepts a difference of 0.00005 but not one of 0.001.
		Assert.Equal(new Vector3(2, -6, 12), v.Mul(new Vector3(2, 3, 4)));
		Assert.Equal(new Vector3(1, -1, 2), v.Clamp(new Vector3(0, -1, 0), new Vector3(2, 1, 2)));
		Assert.Equal(14f, v.DistanceSquared(Vector3.zero));
		Assert.True(v.ApproximatelyEqual(new Vector3(1.00005f, -2, 3)));
		Assert.False(v.ApproximatelyEqual(new Vector3(1.001f, -2, 3)));
		Assert.Equal("X: 1 Y: -2 Z: 3", v.DebugString());
	}

	[Fact]
	public void FindObjectOfTypeAndImageScale()
	{
		GameObject go = new GameObject("Any");
		Assert.Null(go.FindObjectOfType<AudioClipManager>());
		AudioClipManager clips = new GameObject("Managers").AddComponent<AudioClipManager>();
		Assert.Same(clips, go.FindObjectOfType<AudioClipManager>());

		Screen.SetResolution(1280, 720, false);
		// At 1280×720 an input of 960 scales to 1440, 1.5 times larger; at 1920×1080 the height
		// scale leaves 960 unchanged.
		Assert.Equal(1440f, CorrectImageScale.GetScaleWidth(960), 1);
		Screen.SetResolution(1920, 1080, false);
		Assert.Equal(960f, CorrectImageScale.GetScaleHeight(960));
	}

	[Fact]
	public void ReverbPresetCopiesToAndFromAFilterAndTheChannelKeepsHistory()
	{
		AudioReverbFilter filter = new GameObject("Cave").AddComponent<AudioReverbFilter>();
		filter.room = -1000f;
		filter.decayTime = 4.2f;
		filter.density = 50f;
		CustomAudioReverbPreset preset = new CustomAudioReverbPreset("Cave", filter);
		AudioReverbFilter other = new GameObject("Hall").AddComponent<AudioReverbFilter>();

		// GetAudioReverbPreset writes the preset's values into the filter it is given and returns
		// that same filter.
		Assert.Same(other, preset.GetAudioReverbPreset(other));
		Assert.Equal(new[] { -1000f, 4.2f, 50f }, new[] { other.room, other.decayTime, other.density });

		AudioVisualizerChannel channel = AudioVisualizerGraph.channel[0];
		channel.Feed(1f);
		channel.Feed(2f);
		// Feed puts the newest value first and pushes older ones back.
		Assert.Equal(new[] { 2f, 1f }, new[] { channel.data[0], channel.data[1] });
	}
}
