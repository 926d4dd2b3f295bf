/*
 * Serializable containers for the clip catalog and for per-object sound settings. AudioGroupMaster
 * holds AudioGroupTypes, each of which holds AudioClipGroups, each holding clip names. The master
 * and type classes keep a content list of child names next to the child list, and Add and Clear
 * always change both, so Content(id) names the same child that Id(id) returns. InteractiveType and
 * MusicGroup start with one "Default" group, and ObjectType holds a swipe group and a collision
 * group.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioClipGroup {
	public string path;

	public bool foldout = false;
	public string name = "Default";
	
	[SerializeField]
	private List<string> clipNames = new List<string>();


	public AudioClipGroup(string name = "Default") {
		this.name = name;
	}

	public AudioClipGroup(string name, string masterPath) {
		this.name = name;
		// Prefixes the folder path relative to the Resources folder; the single-argument
		// constructor leaves path unset.
		path = string.Format("AudioManager/{0}", masterPath);
	}

	public List<string> Get {
		//Make a copy in order to prevent referencing
		get {
			return new List<string>(clipNames);
		} 
	}

	public int Count {
		get { 
			return clipNames.Count;
		}
	}

	public void Add(string name) {
		clipNames.Add(name);
	}

	public void Clear() {
		clipNames.Clear();
	}

	/// <summary>
	/// Index must be in range: the List indexer throws ArgumentOutOfRangeException otherwise.
	/// </summary>
	public string Id(int id) {
		return clipNames[id];
	}
}

[System.Serializable]
public class AudioGroupMaster {
	public string groupName = "Default";
	
	[SerializeField]
	private List<string> content = new List<string>();

	[SerializeField]
	private List<AudioGroupType> types = new List<AudioGroupType>();

	private AudioGroupMaster() {}

	public AudioGroupMaster(string name) {
		groupName = name;
	}

	public int Count {
		get { 
			return types.Count;
		}
	}

	public void Add(AudioGroupType type) {
		types.Add(type);
		content.Add(type.name);
	}

	public void Clear() {
		types.Clear();
		content.Clear();
	}

	public bool Any() {
		return types.Count > 0;
	}

	/// <summary>
	/// Throws on an empty list; the lookup code checks Count before calling it.
	/// </summary>
	public AudioGroupType First() {
		return types[0];
	}

	public AudioGroupType Find(string typeName) {
		// Compares in lowercase on both sides; when two types share a name, the first one added
		// wins.
		return types.Find(t => t.name.ToLower() == typeName.ToLower());
	}

	public AudioGroupType Id(int id) {
		return types[id];
	}

	public string[] Content() {
		return content.ToArray();
	}

	public string Content(int id) {
		return content[id];
	}

}

[System.Serializable]
public class AudioGroupType {
	public bool foldout = false;
	public string name = "Default";

	[SerializeField]
	private List<string> content = new List<string>();

	[SerializeField]
	private List<AudioClipGroup> groups = new List<AudioClipGroup>();


	public AudioGroupType() {

	}

	public AudioGroupType(string name) {
		this.name = name;
	}

	/// <summary>
	/// Only the list is new; its AudioClipGroup items are the same objects, so changes to them do
	/// reach this type.
	/// </summary>
	public List<AudioClipGroup> Get {
		//Make a copy in order to prevent referencing
		get {
			return new List<AudioClipGroup>(groups);
		} 
	}

	public int Count {
		get { 
			return groups.Count;
		}
	}

	public void Add(AudioClipGroup group) {
		groups.Add(group);
		content.Add(group.name);
	}

	public void Clear() {
		groups.Clear();
		content.Clear();
	}

	public bool Any() {
		return groups.Count > 0;
	}

	public AudioClipGroup First() {
		return groups[0];
	}

	public AudioClipGroup Find(string groupName) {
		// Same case-insensitive, first-match rule as the master's type lookup.
		return groups.Find(g => g.name.ToLower() == groupName.ToLower());
	}

	public AudioClipGroup Id(int id) {
		return groups[id];
	}

	public string[] Content() {
		return content.ToArray();
	}

	public string Content(int id) {
		return content[id];
	}
}

[System.Serializable]
public class InteractiveType {
	public int selectedID;

	public string name = "Default";
	public bool foldout = true;
	
	/// <summary>
	/// Seeded by both constructors with a "Default" group, so a new instance never has an empty
	/// group list.
	/// </summary>
	public List<AudioClipGroup> groups = new List<AudioClipGroup>();

	
	public InteractiveType() {
		groups.Add(new AudioClipGroup("Default"));
	}
	
	public InteractiveType(string name) {
		this.name = name;
		groups.Add(new AudioClipGroup("Default"));
	}
}

[System.Serializable]
public class ListContent {
	public string typeName;

	public List<string> list = new List<string>();

	
	public ListContent(string typeName) {
		this.typeName = typeName;
	}
}

[System.Serializable]
public class MusicGroup {
	public int selectedID;

	public string name = "Default";
	public bool foldout = true;
	
	public List<AudioClipGroup> groups = new List<AudioClipGroup>();

	
	public MusicGroup() {
		groups.Add(new AudioClipGroup("Default"));
	}
	
	public MusicGroup(string name) {
		this.name = name;
		groups.Add(new AudioClipGroup("Default"));
	}
}

[System.Serializable]
public class ObjectType {
	public int selectedID;

	public string name = "Default";
	public bool foldout = true;

	/// <summary>
	/// Both groups are named after the two ObjectGroup values and have no path set.
	/// </summary>
	public AudioClipGroup swipe = new AudioClipGroup("Swipe");
	public AudioClipGroup collision = new AudioClipGroup("Collision");


	public ObjectType() {
	}
	
	public ObjectType(string name) {
		this.name = name;
	}
}
