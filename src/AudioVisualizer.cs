/*
 * Stores the fourteen reverb parameters of an AudioReverbFilter in a serializable object.
 * SetAudioReverbPreset copies them in, and GetAudioReverbPreset writes them back into a filter.
 * Alongside it, AudioVisualizerGraph holds a static array of one channel, created in its static
 * constructor. Each Feed call pushes one sample onto the front of that channel's fixed-length
 * history.
 */
using UnityEngine;

[System.Serializable]
public class CustomAudioReverbPreset
{
    public string name;
    
    public float dryLevel;
    public float room;
    public float roomHF;
    public float roomLF;
    public float decayTime;
    public float decayHFRatio;
    public float reflectionsLevel;
    public float reflectionsDelay;
    public float reverbLevel;
    public float reverbDelay;
    public float hfReference;
    public float lFReference;
    public float diffusion;
    public float density;
    
    public CustomAudioReverbPreset(string presetName, AudioReverbFilter filter)
    {
        name = presetName;
        SetAudioReverbPreset(filter);
    }

    /// <summary>
    /// Every parameter stays at zero until SetAudioReverbPreset is called.
    /// </summary>
    public CustomAudioReverbPreset(string presetName)
    {
        name = presetName;
    }

    private CustomAudioReverbPreset()
    {
    }

    public void SetAudioReverbPreset(AudioReverbFilter filter)
    {
        dryLevel = filter.dryLevel;
        room = filter.room;
        roomHF = filter.roomHF;
        roomLF = filter.roomLF;
        decayTime = filter.decayTime;
        decayHFRatio = filter.decayHFRatio;
        reflectionsLevel = filter.reflectionsLevel;
        reflectionsDelay = filter.reflectionsDelay;
        reverbLevel = filter.reverbLevel;
        reverbDelay = filter.reverbDelay;
        hfReference = filter.hfReference;
        lFReference = filter.lFReference;
        diffusion = filter.diffusion;
        density = filter.density;
    }

    /// <summary>
    /// Writes the stored values into the given filter and returns that same object, not a new one.
    /// </summary>
    public AudioReverbFilter GetAudioReverbPreset(AudioReverbFilter filter)
    {	
		filter.dryLevel = dryLevel;
		filter.room = room;
		filter.roomHF = roomHF;
		filter.roomLF = roomLF;
		filter.decayTime = decayTime;
		filter.decayHFRatio = decayHFRatio;
		filter.reflectionsLevel = reflectionsLevel;
		filter.reflectionsDelay = reflectionsDelay;
		filter.reverbLevel = reverbLevel;
		filter.reverbDelay = reverbDelay;
		filter.hfReference = hfReference;
		filter.lFReference = lFReference;
		filter.diffusion = diffusion;
		filter.density = density;
		
		return filter;
    }
}

public class AudioVisualizerChannel
{
    public bool isActive;
    /// <summary>
    /// Index 0 holds the newest sample, and the length is fixed by MAX_HISTORY.
    /// </summary>
    public float[] data = new float[AudioVisualizerGraph.MAX_HISTORY];

    public void Feed(float val)
    {
		// The loop copies from the end downward, so each slot is read before it is overwritten,
		// and the value at the last index drops off. For example, Feed(a) then Feed(b) leaves
		// data[0]=b and data[1]=a.
		for (int i = AudioVisualizerGraph.MAX_HISTORY - 1; i >= 1; i--)
            data[i] = data[i - 1];
        data[0] = val;
    }
}

// this class is statically available
public class AudioVisualizerGraph
{
    public const int MAX_HISTORY = 1024;
    public const int MAX_CHANNELS = 1;

    /// <summary>
    /// Shared display range only; fed values are not clamped to it.
    /// </summary>
    public static float YMin = -1;
    public static float YMax = 1;

    /// <summary>
    /// Sized by MAX_CHANNELS, so only channel[0] exists; a larger count needs more entries created
    /// in the static constructor.
    /// </summary>
    public static AudioVisualizerChannel[] channel = new AudioVisualizerChannel[MAX_CHANNELS];

    static AudioVisualizerGraph()
    {
        channel[0] = new AudioVisualizerChannel();
    }
}
