using UnityEngine;
using System;

[AddComponentMenu("Obvaria/Managers/Audio Manager")]
public class AudioManager : Singleton<AudioManager>
{
	/// <summary>
	/// Three factors for one AudioType; a volume of that type is scaled by all three.
	/// </summary>
	[Serializable]
	public class Volume
	{
		public float master = 1f;
		public float type = 1f;
		public float user = 1f;

		public Volume(float master, float type, float user)
		{
			this.master = master;
			this.type = type;
			this.user = user;
		}
	}

	public AudioDictionary volumes = new AudioDictionary();

	public static float GetVolume(AudioType type, float desiredVolume)
	{
		Volume volume = Instance.volumes[type];
		return desiredVolume * volume.master * volume.type * volume.user;
	}

	/// <summary>
	/// The path is relative to a Resources folder, e.g. "AudioManager/Music/Default/Default/clip".
	/// </summary>
	public static AudioClip LoadClip(string path)
	{
		return Resources.Load(path) as AudioClip;
	}

	public static AudioClipManager AudioClipManager
	{
		get { return (AudioClipManager)FindObjectOfType(typeof(AudioClipManager)); }
	}
}
