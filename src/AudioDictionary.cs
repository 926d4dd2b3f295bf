/*
 * Pairs each AudioType with an AudioManager.Volume in a serializable dictionary. The parameterless
 * constructor adds one entry per enum value, each built from three 1f arguments, while the other
 * takes explicit key and value pairs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

[Serializable]
public class AudioDictionaryContent : DictionaryContent<AudioType, AudioManager.Volume>
{
	public AudioDictionaryContent (AudioType key, AudioManager.Volume value) : base(key, value) { }
}
[Serializable]
public class AudioDictionary : SerializableDictionary<AudioType, AudioManager.Volume>
{
    public AudioDictionary()
    {
        IEnumerable<AudioType> typeList = Enum.GetValues(typeof(AudioType)).Cast<AudioType>();

        foreach (AudioType type in typeList)
        {
            this.Add(type, new AudioManager.Volume(1f, 1f, 1f));
        }
    }

    public AudioDictionary(params AudioDictionaryContent[] contents) : base(contents) { }
}
