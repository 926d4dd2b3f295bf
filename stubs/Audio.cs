// Stand-in for the engine (UnityEngine), not the engine itself: the audio device. Sources play their
// clips in game time and the host writes a line when one starts; filters are plain value holders.
using System;
using System.IO;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>Takes the name from the file and the length from the WAV header.</summary>
		internal static AudioClip FromWav(string file)
		{
			using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
			{
				reader.ReadBytes(12);
				int byteRate = 0;
				while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
				{
					string chunk = new string(reader.ReadChars(4));
					int size = reader.ReadInt32();
					if (chunk == "data")
						return new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = (float)size / byteRate };
					byte[] body = reader.ReadBytes(size);
					if (chunk == "fmt ") byteRate = BitConverter.ToInt32(body, 8);
				}
			}
			return null;
		}
	}

	public class AudioSource : Behaviour
	{
		float sourceVolume = 1f;
		AudioClip sourceClip;
		public float pitch = 1f, maxDistance = 500f, time;
		public bool loop, mute, bypassEffects, playOnAwake = true;
		public int priority = 128;
		public bool isPlaying { get; private set; }

		public AudioClip clip { get { return sourceClip; } set { sourceClip = value; Stop(); } }
		public float volume { get { return sourceVolume; } set { sourceVolume = Mathf.Clamp01(value); } }

		/// <summary>Plays from the current time (restarting when already playing); with no clip, nothing plays.</summary>
		public void Play()
		{
			if (clip == null) return;
			if (isPlaying || time >= clip.length) time = 0f;
			isPlaying = true;
			Host.Output.Add(string.Format("audio: {0} plays {1} at volume {2:F2} pitch {3:F2}", name, clip.name, volume, pitch));
		}
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; time = 0f; }

		internal void Advance(float dt)
		{
			if (!isPlaying) return;
			time += dt * pitch;
			if (time < clip.length) return;
			if (loop) time %= clip.length;
			else Stop();
		}
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}

	public class AudioReverbFilter : Behaviour
	{
		public float dryLevel, room, roomHF, roomLF, decayTime = 1f, decayHFRatio = 0.5f, reflectionsLevel, reflectionsDelay,
			reverbLevel, reverbDelay, hfReference = 5000f, lFReference = 250f, diffusion = 100f, density = 100f;
	}
}
