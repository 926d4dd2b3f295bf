using System;
using System.Collections.Generic;

[Serializable]
public class DictionaryContent<TKey, TValue>
{
	public TKey key;
	public TValue value;

	public DictionaryContent(TKey key, TValue value)
	{
		this.key = key;
		this.value = value;
	}
}

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	public SerializableDictionary() { }

	public SerializableDictionary(params DictionaryContent<TKey, TValue>[] contents)
	{
		foreach (DictionaryContent<TKey, TValue> content in contents)
		{
			Add(content.key, content.value);
		}
	}
}
