using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
[AddComponentMenu("Obvaria/Audio/PlayerAudioSource")]
/// <summary>
/// This is the main class for playing an AudioClip, this class is a replacement for native AudioSource in the traditional sense. Use this when you want to full control over your audio.
/// </summary>
public class PlayerAudioSource : MonoBehaviour
{
	/// <summary>
	/// Every instance registers here in Awake and is never removed.
	/// </summary>
	public static List<PlayerAudioSource> sources = new List<PlayerAudioSource>();
	/// <summary>
	/// Sets if the AudioSource is set in the AudioClipManager to get automatic updates on the AudioClipLists
	/// </summary>
	public bool setAudioClipManagerUpdate;
	/// <summary>
	/// Makes sure that this script runs fully before we can access it
	/// </summary>
	private bool haveStarted = false;

	public float volumeRange;
	public float pitchRange;

	public List<AudioSourceGroup> groups = new List<AudioSourceGroup>();

	public int Count
	{
		get { return groups == null ? 0 : groups.Count; }
	}

	void Awake()
	{
		sources.Add(this);
	}
	void Start()
	{
		haveStarted = true;
	}
	void OnEnable()
	{
		_CheckClips();
	}
	void OnDisable()
	{
		StopAllCoroutines();
	}
	void Reset()
	{
		groups.Clear();

		if (!setAudioClipManagerUpdate) { return; }

		setAudioClipManagerUpdate = false;
		AudioManager.AudioClipManager.AudioClipManagerUpdate -= UpdateListClips;
	}
	void FixedUpdate()
	{
		for (int i = 0; i < groups.Count; i++)
		{
			AudioSourceGroup source = groups[i];

			// A group that this object started but whose AudioSource has finished is either
			// stopped or, when looping, given a new random clip with fresh variation.
			if (!source.IsPlaying) { continue; }

			if (source.IsSourcePlaying) { continue; }

			if (!source.loop)
			{
				source.Stop();
			}
			else
			{
				source.RandomizeClip();

				source.SetTempVolumeChangeAmount(UnityEngine.Random.Range(-volumeRange, volumeRange));
				source.SetTempPitchChangeAmount(UnityEngine.Random.Range(-pitchRange, pitchRange));
				source.Play();
			}
		}
	}
	void OnApplicationPause(bool isApplicationPaused)
	{
		// Pause events can arrive before Start. Those are ignored so that nothing is saved or
		// resumed for uninitialised groups.
		if (!haveStarted) { return; }

		foreach (AudioSourceGroup source in groups)
		{
			// Only groups marked as playing are paused and resumed, so stopped sounds stay silent
			// after refocus.
			if (!source.IsPlaying) { continue; }
			
			if(isApplicationPaused)
				source._SaveTimeAtUnFocus();
			else
				source._PlayAfterReFocus();
		}
	}
	/// <summary>
	/// Checks if some or all required variables are correctly set.
	/// </summary>
	public void _CheckClips()
	{
		foreach (AudioSourceGroup group in groups)
		{
			group.UpdateGroup();
			// RandomizeClip runs before gameObject is filled in. Its warning for an empty clip
			// list therefore logs with a null context.
			group.RandomizeClip();
			// This resets only the stored volume and pitch. The AudioSource values are updated
			// again by the temp changes, only when playOnAwake is set.
			group.ResetVolume();
			group.ResetPitch();

			if (group.gameObject == null) { group.gameObject = base.gameObject; }
			
			if (!group.playOnAwake) { continue; }
			
			group.SetTempVolumeChangeAmount(UnityEngine.Random.Range(-volumeRange, volumeRange));
			group.SetTempPitchChangeAmount(UnityEngine.Random.Range(-pitchRange, pitchRange));
			group.Play();
		}
	}
	/// <summary>
	/// Creates a new AudioSourceGroup
	/// </summary>
	/// <param name="editor">Required to keep track of inspector foldouts and menus</param>
	/// <param name="audioType"></param>
	/// <param name="list"></param>
	/// <param name="type"></param>
	/// <param name="group"></param>
	/// <returns></returns>
	public AudioSourceGroup CreateGroup(AudioSourceGroup.EditorOnly editor, AudioType audioType, string list, string type, string group)
	{		
		// Each group owns its own AudioSource added to this GameObject. RemoveSource destroys it
		// again.
		AudioSourceGroup newSource = new AudioSourceGroup(base.gameObject)
		{
			editor = editor,
			audioType = audioType,
			list = list,
			type = type,
			group = group,
			source = base.gameObject.AddComponent<AudioSource>(),
		};
		UpdateGroupAndSetFirst(newSource);
		groups.Add(newSource);
		newSource.Check();

		return newSource;
	}
	public AudioSourceGroup CreateGroup()
	{
		// The first list, type and group from the AudioClipManager are used as defaults. Empty
		// lists throw ArgumentOutOfRangeException here, outside the try block.
		AudioSourceGroup newSource = new AudioSourceGroup(base.gameObject)
		{
			list = AudioManager.AudioClipManager.listTypes[0],
			type = AudioManager.AudioClipManager.groupMasterLists[0].Content(0),
			group = AudioManager.AudioClipManager.groupMasterLists[0].First().Content(0),
			source = base.gameObject.AddComponent<AudioSource>(),
		};
		// If the group has no clips, SetClip(0) throws. The added AudioSource is then destroyed so
		// that no orphan component remains.
		try
		{
			UpdateGroupAndSetFirst(newSource);
			newSource.Check();
			groups.Add(newSource);
		}
		catch(ArgumentOutOfRangeException)
		{
			DestroyImmediate(newSource.source);
			Debug.LogError(string.Format("{0} does not contain the type {1} or the type does not contain any AudioClips.", newSource.list, newSource.type));
			return null;
		}
		return newSource;
	}
	/// <summary>
	/// Removes a AudioSourceGroup.
	/// </summary>
	/// <param name="sourceInfo"></param>
	public void RemoveSource(AudioSourceGroup sourceInfo)
	{
		List<AudioSource> sources = new List<AudioSource>();
		sources.AddRange(base.gameObject.GetComponents<AudioSource>());
	
		DestroyImmediate(sources.Find(s => s == sourceInfo.source));
		groups.Remove(sourceInfo);
	}
	/// <summary>
	/// Updates the AudioSourceGroup and sets the firs clip.
	/// </summary>
	/// <param name="sourceInfo"></param>
    public void UpdateGroupAndSetFirst(AudioSourceGroup sourceInfo)
    {
		sourceInfo.UpdateGroup();
        sourceInfo.SetClip(0);
    }
	public AudioSourceGroup GetSourceGroup(string list, string type, string group)
	{
		// The list name must match exactly, while the type and group names are compared ignoring
		// case.
		AudioSourceGroup sourceInfo = groups.Find(g => g.list == list && g.type.ToLower() == type.ToLower() && g.group.ToLower() == group.ToLower());

		if (sourceInfo == null)
		{
			Debug.LogError(string.Format("Could not find the desired source. List: {0} - Type: {1} - Group: {2}\nCheck that it's set in the AudioClipManager.", list, type, group));
			return null;
		}
		return sourceInfo;
	}
	public PlayerAudioSource Copy(GameObject goParent)
	{
		GameObject go = new GameObject(string.Format("{0}_Copy", gameObject.name));
		go.transform.parent = goParent.transform;
		go.transform.localPosition = Vector3.zero;
		
		PlayerAudioSource playerAudio = go.AddComponent<PlayerAudioSource>();
		playerAudio.volumeRange = this.volumeRange;
		playerAudio.pitchRange = this.pitchRange;

		foreach (AudioSourceGroup group in groups)
		{
			// CreateGroup loads the first clip and applies Check, and the base values are copied
			// afterwards. Only CoreVolume, CorePitch, loop and playOnAwake carry over.
			AudioSourceGroup sourceGroup = playerAudio.CreateGroup(group.editor, group.audioType, group.list, group.type, group.group);
			sourceGroup.loop = group.loop;
			sourceGroup.CoreVolume = group.CoreVolume;
			sourceGroup.CorePitch = group.CorePitch;
			sourceGroup.playOnAwake = group.playOnAwake;
		}
		return playerAudio;
	}
	/// <summary>
	/// Applies the settings for this PlayerAudioSource from a PlayerAudioSourceSettings script.
	/// </summary>
	/// <param name="settings">The PlayerAudioSourceSettings.</param>
	public void ApplySettings(PlayerAudioSourceSettings settings)
	{
		_SetVolumeCore(settings.volume);
		_SetPitchCore(settings.pitch);
	}
	public float GetMaxSourceDistance()
	{
		float distance = 0;
		foreach (AudioSourceGroup group in groups)
		{
			if (group.source.maxDistance > distance)
				distance = group.source.maxDistance;
		}
		return distance;
	}
	#region Helper methods
	/// <summary>
	/// Plays all sound sources.
	/// </summary>
	public void PlayAll()
	{
		if (groups.Count < 0) { return; }
		
		// One random offset is shared by all groups, so layered sounds shift together.
		float randomVolume = UnityEngine.Random.Range(-volumeRange, volumeRange);
		float randomPitch = UnityEngine.Random.Range(-pitchRange, pitchRange);

		foreach (AudioSourceGroup source in groups)
		{
			source.SetTempVolumeChangeAmount(randomVolume);
			source.SetTempPitchChangeAmount(randomPitch);
			source.Play();
		}
	}
	/// <summary>
	/// Stops all AudioSourceGroups
	/// </summary>
	public void StopAll()
	{
		if (groups.Count < 0) { return; }
		
		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].Stop();
		}
	}
	public void RandomizeVolumeAndPitchAll(float min, float max)
	{
		if (groups.Count < 0) { return; }

		float randomVolume = UnityEngine.Random.Range(min, max);

		foreach (AudioSourceGroup source in groups)
		{
			source.SetTempVolumeChangeAmount(randomVolume);
			// The same random value is used as both the volume offset and the pitch offset.
			source.SetTempPitchChangeAmount(randomVolume);
		}
	}
	/// <summary>
	/// Pauses all AudioSourceGroups
	/// </summary>
    public void PauseAll()
    {
        if (groups.Count < 0) { return; }
        
        foreach (AudioSourceGroup source in groups)
        {
            source.Pause();
        }
    }
	/// <summary>
	/// Fades in all AudioSourceGroups
	/// </summary>
	/// <param name="duration">The duration of the fade</param>
	/// <param name="desiredVolume">The desired outcome volume</param>
	/// <param name="ignoreIsPlaying">Sets to start at zero volume, even if the sound source is already playing.</param>
	/// <param name="play">Starts the AudioSourceGroup play</param>
	/// <param name="useCoreVolume">Sets the core volume instead af an active volume. Is used to increase hearing on one specific volume.</param>
	public void FadeUpAll(float duration, float desiredVolume = 0, bool ignoreIsPlaying = false, bool play = true, bool useCoreVolume = false)
	{
		if (groups.Count < 0) { return; }
		
		// Any running fade is stopped first, so two fades never fight over the volume.
		StopCoroutines();
		StartCoroutine(CoroutineFadeUp(duration, desiredVolume, ignoreIsPlaying, play, useCoreVolume));
	}
	/// <summary>
	/// Fades down all AudioSourceGroups
	/// </summary>
	/// <param name="duration">The duration of the fade</param>
	/// <param name="desiredVolume">The desired outcome volume</param>
	/// <param name="stop">Stops the AudioSourceGroup playing when the volume hits min.</param>
	/// <param name="useCoreVolume">Sets the core volume instead af an active volume. Is used to increase hearing on one specific volume.</param>
	public void FadeDownAll(float duration, float desiredVolume = 0, bool stop = true, bool useCoreVolume = false)
	{
		if (groups.Count < 0) { return; }

		StopCoroutines();
		StartCoroutine(CoroutineFadeDown(duration, desiredVolume, stop, useCoreVolume));
	}
	/// <summary>
	/// Stops all coroutines
	/// </summary>
	public void StopCoroutines()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Looping all AudioSourceGroups
	/// </summary>
	/// <param name="loop">If <b>true</b> the current clip will loop and then play a randomized new clip. But if <b>false</b>
	/// after the current clip finishes the clip will stop.</param>
	public void LoopAll(bool loop)
	{
		if (groups.Count < 0) { return; }
		
		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].loop = loop;
		}
	}
	/// <summary>
	/// Sets all AudioSourceGroups to be muted.
	/// </summary>
	public void MuteAll()
	{
		if (groups.Count < 0) { return; }

		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].Mute = true;
		}
	}
	/// <summary>
	/// Sets all AudioSourceGroups to be unmuted.
	/// </summary>
	public void UnmuteAll()
	{
		if (groups.Count < 0) { return; }
		
		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].Mute = false;
		}
	}
	/// <summary>
	/// Sets the volume of all AudioSourceGroups
	/// </summary>
	/// <param name="volume">The volume to be set</param>
	public void SetVolumeAll(float volume)
	{
		// Negative values are ignored. This lets callers use -1 as "unchanged".
		if (volume < 0 || groups.Count < 0) { return; }
		
		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].ActiveVolume = volume;
		}
	}
	public void _SetVolumeCore(float volume)
	{
		if (volume < 0 || groups.Count < 0) { return; }
		
		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].CoreVolume = volume;
		}
	}
	/// <summary>
	/// Sets the pitch of all AudioSourceGroups
	/// </summary>
	/// <param name="pitch"></param>
	public void SetPitchAll(float pitch)
	{
		if (pitch < 0 || groups.Count < 0) { return; }
		
		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].ActivePitch = pitch;
		}
	}
	public void _SetPitchCore(float pitch)
	{
		if (pitch < 0 || groups.Count < 0) { return; }

		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].CorePitch = pitch;
		}
	}
	/// <summary>
	/// Gets the average volume of all AudioSourceGroups
	/// </summary>
	/// <returns>Returns 0 if the PlayerAudioSource is empty.</returns>
	public float GetAverageVolume()
	{
		if (groups.Count < 0) { return 0; }
		
		float value = 0;
		for (int i = 0; i < groups.Count; i++)
		{
			value += groups[i].ActiveVolume;
		}
		// Dividing by 1 on an empty list returns 0 instead of NaN.
		return value / ((groups.Count == 0) ? 1 : groups.Count);
	}
	/// <summary>
	/// Gets the avarage length of all clips from all AudioSourceGroups
	/// </summary>
	/// <returns>Length of the clips in seconds</returns>
	public float GetAverageLength()
	{
		if (groups.Count < 0) { return 0; }

		float value = 0;
		for (int i = 0; i < groups.Count; i++)
		{
			// This needs every group to have a clip assigned.
			value += groups[i].source.clip.length;
		}
		return value / ((groups.Count == 0) ? 1 : groups.Count);
	}
	/// <summary>
	/// checks if all AudioSourceGroups are playing
	/// </summary>
	/// <returns>Returns <b>true</b> if all are playing else returns <b>false</b></returns>
	public bool AreAllPlaying()
	{
		if (groups.Count < 0) { return false; }
		
		for (int i = 0; i < groups.Count; i++)
		{
			if (!groups[i].IsPlaying) { return false; }
		}
		return true;
	}
	/// <summary>
	/// Checks if any of the AudioSourceGroups are playing
	/// </summary>
	/// <returns>Returns <b>true</b> if anyone is is playing</returns>
	public bool AreAnyonePlaying()
	{
		if (groups.Count < 0) { return false; }
		
		for (int i = 0; i < groups.Count; i++)
		{
			if (groups[i].IsPlaying) { return true; }
		}
		return false;
	}
	public void NewRandomizedClip()
	{
		if (groups.Count == 0) { return; }

		foreach (AudioSourceGroup source in groups)
		{
			source.RandomizeClip();
		}
	}
	public void NewRandomizedClipAndPlay()
	{
		if (groups.Count == 0) { return; }

		float volumeChangeAmount = UnityEngine.Random.Range(-volumeRange, volumeRange);
		float pitchChangeAmount = UnityEngine.Random.Range(-pitchRange, pitchRange);

		foreach (AudioSourceGroup source in groups)
		{
			source.RandomizeClip();
			source.SetTempVolumeChangeAmount(volumeChangeAmount);
			source.SetTempPitchChangeAmount(pitchChangeAmount);
			source.Play();
		}
	}
	public void UpdateListClips()
	{
		foreach (AudioSourceGroup source in groups)
		{
			source.UpdateGroup();
		}
	}
	#endregion
	#region Coroutines
	IEnumerator CoroutineFadeUp(float duration, float desiredVolume = 0, bool ignoreIsPlaying = false, bool play = true, bool useCoreVolume = false)
	{
		for (int i = 0; i < groups.Count; i++)
		{
			
			// A target of 0 means "use a default". It becomes the current active volume if that is
			// non-zero, otherwise 1. The chosen value then stays fixed for the remaining groups.
			bool doesDesiredVolumeEqZero = MathUtils.ApproximatelyEqual(desiredVolume, 0, 0.00001f);
			bool doesActiveVolumeEqZero = MathUtils.ApproximatelyEqual(groups[i].ActiveVolume, 0, 0.00001f);

			if (doesDesiredVolumeEqZero && !doesActiveVolumeEqZero)
			{
				desiredVolume = groups[i].ActiveVolume;
			}
			else if (doesDesiredVolumeEqZero)
			{
				desiredVolume = 1f;
			}

			// Groups that are not yet playing start silent, so the fade is audible, unless
			// ignoreIsPlaying is set.
			if (!groups[i].IsPlaying && !ignoreIsPlaying)
				groups[i].ActiveVolume = 0;

			if (play)
			{
				if(!groups[i].IsPlaying)
					groups[i].Play();
			}
		}
		yield return StartCoroutine(CoroutineFade(true, duration, desiredVolume, useCoreVolume));
	}
	IEnumerator CoroutineFadeDown(float duration, float desiredVolume = 0, bool stopOnEnd = true,  bool useCoreVolume = false)
	{
		yield return StartCoroutine(CoroutineFade(false, duration, desiredVolume, useCoreVolume));

		for (int i = 0; i < groups.Count; i++)
		{
			// Groups are stopped only when the fade reached zero, so a partial fade-down keeps
			// them playing.
			if (stopOnEnd && desiredVolume <= 0)
			{
				groups[i].Stop();
			}
		}
	}
	IEnumerator CoroutineFade(bool fadeUp, float duration, float desiredVolume, bool useCoreVolume = false)
	{
		// The fade runs by scaled game time on fixed-update steps. The final ActivateDesiredVolume
		// snaps every group to the target.
		float endTime = Time.time + duration;

		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].fadeVolume.Set(fadeUp, duration, desiredVolume);
		}
		
		while (Time.time < endTime)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				groups[i].fadeVolume.Update();
			}
			yield return new WaitForFixedUpdate();
		}
		
		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].fadeVolume.ActivateDesiredVolume(useCoreVolume);
		}
	}
	#endregion
}
