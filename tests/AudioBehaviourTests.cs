/*
 * Checks the scripts that drive sounds by building small scenes, stepping the host frame by frame
 * and reading the results back from PlayerAudioSource queries, filter values and counts of output
 * lines such as "audio: Flap plays". Most tests put a player (FlyController) below the scene, then
 * move it onto trigger zones with Enter to fire the zone scripts. Timing asserts bracket an event
 * between two runs, so a sound that must wait 0.2 s is checked as silent at 0.1 s and playing at
 * 0.3 s. Catalogue, Player, Zone, Sound and Count come from the SceneTest base.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The scripts that drive sounds, heard through the stand-in audio device.
/// </summary>
public class AudioBehaviourTests : SceneTest
{
	/// <summary>
	/// The player spends one step away from every zone before it is placed on the zone, so its
	/// overlap there is new rather than continuing. Calling this twice on the same zone therefore
	/// gives two separate entries.
	/// </summary>
	static void Enter(FlyController fly, GameObject zone)
	{
		fly.transform.position = new Vector3(0, -20, 0);
		Host.Step();
		fly.transform.position = zone.transform.position;
		Host.Step();
	}

	[Fact]
	public void AudioTriggerPlaysOnceOrEachTimeMovesToItsTargetAndEasesTheVolume()
	{
		Catalogue();
		FlyController fly = Player(new Vector3(0, -20, 0));
		GameObject once = Zone("Once", Vector3.zero, 1f);
		PlayerAudioSource chime = Sound("Chime", GameScene.Child("Source", once));
		AudioTrigger trigger = once.AddComponent<AudioTrigger>();
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(7, 7, 7);
		Host.Set(trigger, "delay", 0.2f);
		Host.Set(trigger, "easeVolume", true);
		Host.Set(trigger, "targetForAudio", target);
		GameObject repeat = Zone("Repeat", new Vector3(10, 0, 0), 1f);
		Sound("Bell", GameScene.Child("Source", repeat));
		Host.Set(repeat.AddComponent<AudioTrigger>(), "repeatTrigger", true);

		// With a 0.2 s delay, nothing plays 0.1 s after entry, and the chime has started by 0.3 s.
		Enter(fly, once);
		Host.Run(0.1f);
		Assert.False(chime.AreAnyonePlaying());
		Host.Run(0.2f);
		Assert.True(chime.AreAllPlaying());
		// With targetForAudio set, the source is reparented to the target and moved onto it. With
		// easeVolume set, the volume starts low and reaches 1 within the next second.
		Assert.Same(target, chime.transform.parent);
		Assert.Equal(target.position, chime.transform.position);
		Assert.InRange(chime.GetAverageVolume(), 0.05f, 0.2f);
		Host.Run(1f);
		Assert.Equal(1f, chime.GetAverageVolume());
		// Re-entering the once-only zone adds no play. The count stays at 1.
		Enter(fly, once);
		Host.Run(0.3f);
		Assert.Equal(1, Count("audio: Source plays"));

		Enter(fly, repeat);
		Enter(fly, repeat);
		Host.Step();
		// Both zones' sources are named Source, so the count adds up across zones: 1 from the
		// once-only zone plus 1 for each of the two entries into the repeating zone.
		Assert.Equal(3, Count("audio: Source plays"));
	}

	[Fact]
	public void TriggerTurnsItsSourcesOnOffOrToggledWithOrWithoutAFade()
	{
		Catalogue();
		FlyController fly = Player(new Vector3(0, -20, 0));
		PlayerAudioSource rising = Sound("Rising"), toggled = Sound("Toggled"), falling = Sound("Falling");
		falling.LoopAll(true);
		falling.PlayAll();
		// Rising starts at volume 0, so the 1 s fade to 0.5 is the only thing that can bring it to
		// 0.5 by 1.1 s.
		rising.SetVolumeAll(0f);
		TriggerPlayerAudioSource fadeUp = Zone("FadeUp", Vector3.zero, 1f).AddComponent<TriggerPlayerAudioSource>();
		Host.Set(fadeUp, "sources", new List<PlayerAudioSource> { rising });
		fadeUp.fade = true;
		fadeUp.fadeTime = 1f;
		fadeUp.fadeToVolume = 0.5f;
		TriggerPlayerAudioSource toggle = Zone("Toggle", new Vector3(10, 0, 0), 1f).AddComponent<TriggerPlayerAudioSource>();
		Host.Set(toggle, "sources", new List<PlayerAudioSource> { toggled });
		Host.Set(toggle, "state", "Toggle");
		Host.Set(toggle, "repeatTrigger", true);
		TriggerPlayerAudioSource fadeDown = Zone("FadeDown", new Vector3(20, 0, 0), 1f).AddComponent<TriggerPlayerAudioSource>();
		Host.Set(fadeDown, "sources", new List<PlayerAudioSource> { falling });
		Host.Set(fadeDown, "state", "Off");
		Host.Set(fadeDown, "onTriggerEnter", false);
		Host.Set(fadeDown, "onTriggerExit", true);
		fadeDown.fade = true;
		fadeDown.fadeTime = 1f;

		Enter(fly, fadeUp.gameObject);
		Assert.True(rising.AreAllPlaying());
		Host.Run(1.1f);
		Assert.Equal(0.5f, rising.GetAverageVolume());
		rising.StopAll();
		// This trigger is not set to repeat, so a second entry leaves the stopped source silent.
		Enter(fly, fadeUp.gameObject);
		Assert.False(rising.AreAnyonePlaying());

		// A Toggle trigger with repeatTrigger flips the state on each entry: the first entry
		// plays, the second stops.
		Enter(fly, toggle.gameObject);
		Assert.True(toggled.AreAllPlaying());
		Enter(fly, toggle.gameObject);
		Assert.False(toggled.AreAnyonePlaying());

		// FadeDown acts only on exit. While the player stays inside, the looping source keeps full
		// volume. After leaving, it is still playing below 1 at 0.5 s and has stopped once the 1 s
		// fade is over.
		Enter(fly, fadeDown.gameObject);
		Host.Run(0.5f);
		Assert.Equal(1f, falling.GetAverageVolume());
		fly.transform.position = new Vector3(0, -20, 0);
		Host.Run(0.5f);
		Assert.True(falling.AreAllPlaying() && falling.GetAverageVolume() < 1f);
		Host.Run(0.6f);
		Assert.False(falling.AreAnyonePlaying());

		PlayerAudioSource ending = Sound("Ending");
		ending.LoopAll(true);
		ending.PlayAll();
		GameObject stop = Zone("Stop", new Vector3(30, 0, 0), 1f);
		stop.AddComponent<StopaudioTrigger>().audio = ending;
		// Running 3.1 s with no entry leaves the ending at full volume, so the silence after the
		// later entry comes from the entry alone.
		Host.Run(3.1f);
		Assert.Equal(1f, ending.GetAverageVolume());
		Enter(fly, stop);
		Host.Run(3.1f);
		Assert.False(ending.AreAnyonePlaying());
		Assert.Equal(0f, ending.GetAverageVolume());
	}

	[Fact]
	public void NewbZoneMufflesAfterAKeyAndTheZoneCancelsOrRestores()
	{
		// Each pass resets the host. Holding UpArrow for 1 s only starts the player, while 3.5 s
		// also muffles both filters to the same cutoff between 800 and 1000.
		foreach (bool muffled in new[] { false, true })
		{
			Host.Reset();
			FlyController fly = Player(new Vector3(0, -100, 0));
			GameObject zone = Zone("Newb", Vector3.zero, 1f);
			AudioLowPassFilter first = zone.AddComponent<AudioLowPassFilter>(), second = new GameObject("Ear").AddComponent<AudioLowPassFilter>();
			first.cutoffFrequency = 14000f;
			NewbZone_audio newb = zone.AddComponent<NewbZone_audio>();
			Host.Set(newb, "audioFilter01", first);
			Host.Set(newb, "audioFilter02", second);
			Host.Set(newb, "fadeDownTime", 1.3f);
			Host.Set(newb, "fadeUpTime", 2f);
			Host.Press(KeyCode.UpArrow);
			Host.Run(muffled ? 3.5f : 1f);
			Host.Release(KeyCode.UpArrow);
			Assert.True(fly.playerStarted);
			if (muffled)
			{
				Assert.InRange(first.cutoffFrequency, 800f, 1000f);
				Assert.Equal(first.cutoffFrequency, second.cutoffFrequency);
			}
			Enter(fly, zone);
			Host.Run(3f);
			// Entering the zone then moves the two cases apart. Muffled filters are raised
			// together to about 6000–6100. Unmuffled ones keep their own values: 14000 for the
			// first filter and 5000 for the second.
			Assert.InRange(first.cutoffFrequency, muffled ? 6000f : 14000f, muffled ? 6100f : 14000f);
			Assert.Equal(muffled ? first.cutoffFrequency : 5000f, second.cutoffFrequency);
		}
	}

	[Fact]
	public void AmbienceCrossfadesRandomSourcesAndFadesOutAndBackIn()
	{
		Catalogue();
		List<PlayerAudioSource> sources = new[] { "A", "B", "C" }.Select(n => Sound("Ambience" + n)).ToList();
		AmbiencePlayer ambience = new GameObject("Ambience").AddComponent<AmbiencePlayer>();
		Host.Set(ambience, "sources", sources);
		Host.Set(ambience, "changeOverlap", 0.2f);
		// With changeOverlap 0.2, a new source starts while the old one fades out.
		Host.Run(10f);
		List<string> started = Host.Output.Where(l => l.StartsWith("audio: Ambience")).ToList();
		Assert.True(started.Count > 5);
		for (int i = 1; i < started.Count; i++)
			Assert.NotEqual(started[i - 1].Substring(0, 16), started[i].Substring(0, 16));
		Assert.All(sources, s => Assert.InRange(s.groups[0].source.pitch, 0.7f, 1f));
		// While a crossfade is running, more than one source can be playing. Only the current one
		// is above 0.69.
		PlayerAudioSource playing = sources.Single(s => s.AreAnyonePlaying() && s.GetAverageVolume() > 0.69f);
		Assert.InRange(playing.GetAverageVolume(), 0.7f, 1f);

		// Deactivating silences every source within 0.3 s. Activating starts exactly one again on
		// the next step.
		ambience.Deactivate();
		Host.Run(0.3f);
		Assert.DoesNotContain(sources, s => s.AreAnyonePlaying());
		ambience.Activate();
		Host.Step();
		Assert.Single(sources, s => s.AreAnyonePlaying());
	}

	[Fact]
	public void MovementSoundFollowsTheSpeedAndFadesOutWhenStill()
	{
		Catalogue();
		GameObject moth = new GameObject("Moth");
		moth.SetActive(false);
		Rigidbody body = moth.AddComponent<Rigidbody>();
		// With gravity off and drag left at 0, Integrate keeps the velocity exactly as set, so the
		// speed below is the speed the script sees.
		body.useGravity = false;
		MovementSounds sounds = moth.AddComponent<MovementSounds>();
		sounds.audioSource = Sound("Wings");
		moth.SetActive(true);
		Host.Run(0.2f);
		Assert.False(sounds.audioSource.AreAnyonePlaying());

		// At speed 0.5, volume and pitch both follow it to 0.5. At speed 3, both stop at 1.
		body.velocity = new Vector3(0.5f, 0, 0);
		Host.Run(0.5f);
		Assert.True(sounds.audioSource.AreAllPlaying());
		Assert.Equal(0.5f, sounds.audioSource.GetAverageVolume(), 3);
		Assert.Equal(0.5f, sounds.audioSource.groups[0].source.pitch);
		body.velocity = new Vector3(3f, 0, 0);
		Host.Run(0.5f);
		Assert.Equal(1f, sounds.audioSource.GetAverageVolume(), 1);
		Assert.Equal(1f, sounds.audioSource.groups[0].source.pitch);

		// Once the body is still, the sound fades to 0 and stops within a second.
		body.velocity = Vector3.zero;
		Host.Run(1f);
		Assert.False(sounds.audioSource.AreAnyonePlaying());
		Assert.Equal(0f, sounds.audioSource.GetAverageVolume(), 1);
	}

	[Fact]
	public void AnimationsPlayTheirSoundsAtTheirTimes()
	{
		Catalogue();
		Animation flight = Player(Vector3.zero).gameObject.AddComponent<Animation>();
		foreach (string clip in new[] { "Flap", "Left", "Right" })
			flight.AddClip(new AnimationClip { length = 10f }, clip);
		PlayerAnimationAudioController controller = new GameObject("Controller").AddComponent<PlayerAnimationAudioController>();
		controller.combinationList.Add(new PlayerAnimationAudioController.AnimationAudioCombination
		{
			affectedAnimations = new[] { "Flap" }, source = Sound("Flap"), minWaitTime = 1f, maxWaitTime = 2f, volume = 0.5f, pitch = 1.2f
		});
		PlayerDirectionChangeAudio turns = new GameObject("Turns").AddComponent<PlayerDirectionChangeAudio>();
		foreach (string clip in new[] { "Left", "Right" })
			turns.combinationList.Add(new PlayerDirectionChangeAudio.AnimationAudioCombination
			{
				affectedAnimations = new[] { new PlayerDirectionChangeAudio.AnimationInformation { name = clip } }, source = Sound(clip)
			});

		flight.Play("Flap");
		Host.Step();
		// The first Flap sound falls between 0.06 s and 0.12 s after the step. The next comes
		// after 0.9 s but within a further 1.1 s, in line with the 1–2 s wait.
		Host.Run(0.06f);
		Assert.Equal(0, Count("audio: Flap plays"));
		Host.Run(0.06f);
		Assert.Equal(1, Count("audio: Flap plays"));
		Host.Run(0.9f);
		Assert.Equal(1, Count("audio: Flap plays"));
		Host.Run(1.1f);
		Assert.Equal(2, Count("audio: Flap plays"));

		flight.Play("Left");
		Host.Run(1f);
		Assert.Equal(1, Count("audio: Left plays"));
		// Enabling Right and giving it weight 0.8 against Left's 0.2 makes Right the dominant
		// clip, so its sound plays.
		flight["Right"].enabled = true;
		flight["Right"].weight = 0.8f;
		flight["Left"].weight = 0.2f;
		Host.Run(0.2f);
		Assert.Equal(1, Count("audio: Right plays"));
		// After a stop, playing Left again sounds it a second time.
		flight.Stop();
		Host.Step();
		flight.Play("Left");
		Host.Run(0.2f);
		Assert.Equal(2, Count("audio: Left plays"));
	}

	[Fact]
	public void AnimationAudioRepeatsWithTheClipUntilStopped()
	{
		Catalogue();
		GameObject fbx = new GameObject("Fbx");
		fbx.SetActive(false);
		PlayerAudioSource sound = Sound("Fbx", fbx);
		Audio_PlaytoAnimation player = fbx.AddComponent<Audio_PlaytoAnimation>();
		player.playAudioFBX = true;
		// With a 0.3 s delay and a 1 s clip, plays fall at 0.3, 1.3 and 2.3 s. That gives none by
		// 0.2 s, one by 0.4 s and three by 2.4 s.
		player.timedelay = 0.3f;
		player.animClip = new AnimationClip { length = 1f };
		fbx.SetActive(true);
		Host.Run(0.2f);
		Assert.Equal(0, Count("audio: Fbx plays"));
		Host.Run(0.2f);
		Assert.Equal(1, Count("audio: Fbx plays"));
		Host.Run(2f);
		Assert.Equal(3, Count("audio: Fbx plays"));
		// StopAudio stops the source at once and logs "Stop this audio" once.
		player.StopAudio();
		Assert.False(sound.AreAnyonePlaying());
		Assert.Equal(1, Count("log: Stop this audio"));
	}

	[Fact]
	public void GenerativeAudioVariesAroundItsStartValuesWhilePlaying()
	{
		Catalogue();
		AudioSource source = new GameObject("Drone").AddComponent<AudioSource>();
		source.clip = AudioManager.LoadClip("AudioManager/Music/Default/Default/Long");
		source.loop = true;
		source.volume = 0.5f;
		Audio_Generative generative = source.gameObject.AddComponent<Audio_Generative>();
		generative.pitchRange = 0.1f;
		generative.volRange = 0.2f;
		// Before Play, the script leaves volume 0.5 and pitch 1 untouched.
		Host.Run(0.2f);
		Assert.Equal(new[] { 0.5f, 1f }, new[] { source.volume, source.pitch });

		source.Play();
		List<float> pitches = new List<float>();
		// While playing, each step keeps volume within 0.5 ± 0.2 and pitch within 1 ± 0.1. More
		// than 10 distinct pitches in 20 steps shows that the values actually vary.
		for (int i = 0; i < 20; i++)
		{
			Host.Step();
			pitches.Add(source.pitch);
			Assert.InRange(source.volume, 0.3f, 0.7f);
		}
		Assert.All(pitches, p => Assert.InRange(p, 0.9f, 1.1f));
		Assert.True(pitches.Distinct().Count() > 10);
	}
}
