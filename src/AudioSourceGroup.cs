using UnityEngine;
using System;

/// <summary>
/// A set of sound settings that drives one AudioSource. Core volume and pitch are the base values,
/// and active volume and pitch are the per-play values that get varied around them.
/// </summary>
[Serializable]
public class AudioSourceGroup
{
	#region Hidden fields
	/// <summary>
	/// Saves editorsettings as inspector information. (Is needed to show the selected list/group as on the last saved scene)
	/// </summary>
	public EditorOnly editor = new EditorOnly();
	#endregion
	public AudioType audioType = AudioType.Effect;
	
	public string list = "Music";
	
	public string type;
	public string group;
	
	public bool loop = true;
	
	public AudioSource source;
	
	public GameObject gameObject;

	public AudioClipGroup clipGroup;

	[SerializeField]
	private float volume = 1f;
	[SerializeField]
	private float pitch = 1f;
	/// <summary>
	/// float.MinValue marks "not yet captured". The first read of CoreVolume, or the first write to
	/// ActiveVolume, copies the current volume into it.
	/// </summary>
	[SerializeField]
	private float defaultVolume = float.MinValue;
	[SerializeField]
	private float defaultPitch = float.MinValue;

	public FadeVolume fadeVolume;
	[SerializeField]
	private bool isPlaying;
	[SerializeField]
	private bool mute;
	
	public bool playOnAwake;

	private float pauseTime;
	private float activeVolumeAtPause;
	
	/// <summary>
	/// Is the source playing?
	/// </summary>
	public bool IsPlaying
	{
		get { return isPlaying; }
	}
	public bool IsSourcePlaying
	{
		get { return source.isPlaying; }
	}
	/// <summary>
	/// Mutes the source if set to true.
	/// </summary>
	public bool Mute
	{
		get { return mute; }
		set
		{
			mute = value;
			source.mute = mute;
		}
	}
	/// <summary>
	/// Sets if the source should use(false)/ignore(true) any filters and datas.
	/// </summary>
	public bool BypassEffect
	{
		get { return source.bypassEffects; }
		set { source.bypassEffects = value; }
	}
	/// <summary>
	/// Sets the priority of the source in case of voice limit.
	/// </summary>
	public int Priority
	{
		get { return source.priority; }
		set { source.priority = value; }
	}
	/// <summary>
	/// The volume set when this group is created
	/// </summary>
	public float CoreVolume
	{
		get
		{
			// This captures the core value lazily, so a group that never had CoreVolume set uses
			// the serialized volume as its base.
			if (defaultVolume == float.MinValue) { defaultVolume = volume; }
			return defaultVolume;
		}
		set
		{
			defaultVolume = value;
			volume = defaultVolume;
			// Volume goes through source.Volume with the audio type, so the per-category volume is
			// applied rather than the raw value.
			source.Volume(audioType, volume);
		}
	}
	/// <summary>
	/// The pitch set when this group is created
	/// </summary>
	public float CorePitch
	{
		get
		{
			if (defaultPitch == float.MinValue) { defaultPitch = pitch; }
			return defaultPitch;
		}
		set
		{
			defaultPitch = value;
			pitch = defaultPitch;

			source.pitch = pitch;
		}
	}
	/// <summary>
	/// The active volume according to changes
	/// </summary>
	public float ActiveVolume
	{
		get { return volume; }
		set
		{
			// The base is captured before it is overwritten. Otherwise the first temporary change
			// would itself become the core value.
			if (defaultVolume == float.MinValue) { defaultVolume = volume; }
			volume = value;
			source.Volume(audioType, volume);
		}
	}
	/// <summary>
	/// The active pitch according to changes
	/// </summary>
	public float ActivePitch
	{
		get { return pitch; }
		set
		{
			if (defaultPitch == float.MinValue) { defaultPitch = pitch; }
			pitch = value;

			source.pitch = pitch;
		}
	}

	/// <summary>
	/// This constructor with with required gameObject, so the source variable isn't a NULL reference.
	/// </summary>
	/// <param name="gameObject"></param>
	public AudioSourceGroup(GameObject gameObject)
	{
		this.gameObject = gameObject;
		fadeVolume = new FadeVolume(this);
	}
	/// <summary>
	/// The parameterless constructor still creates the FadeVolume, so serialization never leaves
	/// fadeVolume without its owner.
	/// </summary>
	private AudioSourceGroup()
	{
		fadeVolume = new FadeVolume(this);
	}

	/// <summary>
	/// Used by the editor script to check for changes in the inspector
	/// </summary>
	public void UpdateGroup()
	{
		clipGroup = AudioManager.AudioClipManager.GetGroup(list, type, group, gameObject);
	}
	/// <summary>
	/// Sets the clip by the given ID number.
	/// </summary>
	/// <param name="id"></param>
    public void SetClip(int id)
    {
        // The clip check is skipped because a clip is being assigned. The check may also create an
        // AudioSource on gameObject.
        if (!ExistenceCheck(true)) { return; }
		source.clip = AudioManager.LoadClip(string.Format("{0}/{1}", clipGroup.path, clipGroup.Get[id]));
    }
	/// <summary>
	/// Plays the sound source.
	/// </summary>
    public void Play()
    {
        isPlaying = true;
        source.Play();
    }
	/// <summary>
	/// Pauses the source.
	/// </summary>
    public void Pause()
    {
        isPlaying = false;
        source.Pause();
    }
	/// <summary>
	/// Stops the sound source.
	/// </summary>
    public void Stop()
    {
        // Stop acts on a playing or a paused source. Only a group without a source has nothing
        // to stop.
        if (source == null) { return; }
        isPlaying = false;
        source.Stop();
    }

	public void SetActiveAsCore()
	{
		defaultVolume = volume;
		defaultPitch = pitch;
	}
	/// <summary>
	/// Checks for clips and resets the source values to default.
	/// </summary>
	public void Check()
	{
		source.playOnAwake = false;
		source.loop = false;
		source.Volume(audioType, ActiveVolume);
	}
	/// <summary>
	/// Changes the volume by an amount (+/-).
	/// </summary>
	/// <param name="amount"></param>
	public void SetTempVolumeChangeAmount(float amount)
	{
		// The offset is always applied to the core value, not the active one, so repeated calls do
		// not drift. For example, a core of 0.8 with +0.3 gives 1.1, which is clamped to 1. A core
		// of 0.8 with -0.9 is clamped to 0.
		float activeVolumeToChange = CoreVolume + amount;
		if (activeVolumeToChange < 1f && activeVolumeToChange > 0f)
			ActiveVolume = activeVolumeToChange;
		else if (activeVolumeToChange >= 1f)
			ActiveVolume = 1f;
		else if (activeVolumeToChange <= 0f)
			ActiveVolume = 0f;
	}
	/// <summary>
	/// Changes the pitch by an amount (+/-).
	/// </summary>
	/// <param name="amount"></param>
	public void SetTempPitchChangeAmount(float amount)
	{
		// Pitch is not clamped, so a negative result is passed straight to the source.
		ActivePitch = CorePitch + amount;
	}
	/// <summary>
	/// Resets the volume back to the initial value.
	/// </summary>
	public void ResetVolume()
	{
		// Only the stored field changes here. The AudioSource keeps its old volume until the next
		// ActiveVolume or CoreVolume write.
		volume = CoreVolume;
	}
	public void ResetPitch()
	{
		pitch = CorePitch;
	}
	/// <summary>
	/// Sets a random clip and stops any previous playing clips.
	/// </summary>
	public void RandomizeClip()
	{
		if (clipGroup != null && clipGroup.Count > 0)
		{
			int newClip = 0;

			try
			{
				// With no clip assigned, source.clip.name throws, so the current index falls back
				// to 0.
				newClip = clipGroup.Get.FindIndex(clip => clip == source.clip.name);
			}
			catch(System.NullReferenceException)
			{
				newClip = 0;
			}

			int oldClip = newClip;

			// With more than one clip, the loop rerolls until the pick differs from the current
			// clip, so the same clip never plays twice in a row.
			do
			{
				newClip = UnityEngine.Random.Range(0, clipGroup.Count);
			}
			while (clipGroup.Count > 1 && newClip == oldClip); // If Count is 1 no need to keep searching for a new random clip

			// The group is stopped before the clip is swapped. Callers that want sound must call
			// Play again.
			Stop();
			SetClip(newClip);
		}
		else
		{
			Debug.LogWarning(string.Format("AudioClipList from: {0}->{1}->{2} does not have any clips in it.", list, type, group), gameObject);
		}
	}

	public void _SaveTimeAtUnFocus()
	{
		source.Pause();
		// The position and volume are saved so that regaining focus resumes from the same point
		// and restores any fade level.
		pauseTime = source.time;
		activeVolumeAtPause = ActiveVolume;
	}
	public void _PlayAfterReFocus()
	{
		// The time is restored before Play so playback continues rather than restarting.
		source.time = pauseTime;
		source.Play();

		ActiveVolume = activeVolumeAtPause;
		pauseTime = 0f;
	}
	/// <summary>
	/// Checks the required variables.
	/// </summary>
	/// <param name="ignoreClipCheck"></param>
	/// <returns></returns>
	private bool ExistenceCheck(bool ignoreClipCheck = false)
	{
		// If the source is missing but the GameObject exists, a new AudioSource is added to it.
		if (source == null)
		{
			if (gameObject == null)
			{
				Debug.LogError(string.Format("Source does not exist."));
				return false;
			}

			source = gameObject.AddComponent<AudioSource>();
		}

		if (!source.enabled) { source.enabled = true; }

		if (!ignoreClipCheck && source.clip == null)
		{
			Debug.LogWarning(string.Format("No audioclips were found on {0}.", gameObject.name), gameObject);
			return false;
		}
		
		return true;
	}
	[Serializable]
	/// <summary>
	/// Keeps track on the fade volume information
	/// </summary>
	public class FadeVolume
	{
		private AudioSourceGroup source;

		private float desiredVolume;
		private float volumePerSecond;
		private bool fadeUp;

		public FadeVolume() {}

		public FadeVolume(AudioSourceGroup source)
		{
			this.source = source;
		}
		/// <summary>
		/// Sets the required variables.
		/// </summary>
		/// <param name="fadeUp">True if volume increases. Else it's false.</param>
		/// <param name="duration">How long the fade will last</param>
		/// <param name="desiredVolume">Out path volume from the source</param>
		public void Set(bool fadeUp, float duration, float desiredVolume)
		{
			this.fadeUp = fadeUp;
			this.desiredVolume = desiredVolume;
			float differenceInVolume = Mathf.Abs(source.ActiveVolume - desiredVolume);
			// Rate in volume per second. For example, a change from 0.2 to 0.8 over 2 s gives 0.3
			// per second.
			volumePerSecond = differenceInVolume / duration;
		}
		/// <summary>
		/// Updates the volume.
		/// </summary>
		public void Update()
		{
			// Once the target has been reached or passed in the fade direction, the volume is left
			// unchanged. Both are raw volumes; ActiveVolume applies the category volume to the source.
			if (fadeUp ? desiredVolume <= source.ActiveVolume : desiredVolume >= source.ActiveVolume) { return; }
			
			float addValue = volumePerSecond * Time.deltaTime * (fadeUp ? 1 : -1);
			source.ActiveVolume += addValue;
		}
		/// <summary>
		/// Activates the desired volume (one frame after all calculations are finished).
		/// </summary>
		public void ActivateDesiredVolume(bool useCoreVolume)
		{
			// The exact target is set at the end, because frame-step increments rarely land on it
			// precisely.
			if (!useCoreVolume)
				source.ActiveVolume = desiredVolume;
			else
				source.CoreVolume = desiredVolume;
		}
	}

	/// <summary>
	/// Only used in the editor script
	/// </summary>
	[Serializable]
	public class EditorOnly
	{
		public int selectedList;
		public int selectedType;
		public int selectedGroup;
		public bool foldout = true;
	}
}
