/*
 * Builds a catalog of audio clip names from the folder tree under localPath and serves lookups
 * into it. ImportAudioClips clears the lists, then treats first-level folders as masters,
 * second-level folders as types, third-level folders as groups and the audio files inside them as
 * clip names, filling the AudioGroup containers at each step. It then raises
 * AudioClipManagerUpdate and asks every PlayerAudioSource object it finds to recheck its clips.
 * GetGroupMaster, GetTypeList and GetGroup go down the same levels by case-insensitive name. At
 * each level a missing name falls back to the first entry with a warning, and null with an error
 * comes back only when that level is empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
[AddComponentMenu("Obvaria/Managers/ AudioClip Manager")]
public class AudioClipManager : MonoBehaviour {

	public enum ObjectGroup {
		Collision,
		Swipe
	}

	/// <summary>
	/// Relative to Application.dataPath, so the catalog lives inside the Resources folder.
	/// </summary>
	const string localPath = "Project Assets/Resources/AudioManager/";


	/// <summary>
	/// Used to cut type and group names from paths; ImportAudioClips switches it to "/" in the
	/// macOS editor.
	/// </summary>
	private string directorySeparator = @"\";
	private readonly string[] fileExtensions = { ".ogg", ".wav", ".mp3", ".aif" };


	public int selectedType;

	/// <summary>
	/// Kept parallel to groupMasterLists: both are cleared together and get one entry per master
	/// folder.
	/// </summary>
	public List<string> listTypes = new List<string>();
	public List<AudioGroupMaster> groupMasterLists = new List<AudioGroupMaster>();

	public event Action AudioClipManagerUpdate;

	/// <summary>
	/// Lookup is case-insensitive, and an unknown name returns the first master, so callers only
	/// get null when no masters exist.
	/// </summary>
	public AudioGroupMaster GetGroupMaster(string masterName) {
		AudioGroupMaster result = null;
		if(groupMasterLists.Any())
			result = groupMasterLists.Find(n => n.groupName.ToLower() == masterName.ToLower());

		if(result == null) {
			if(groupMasterLists.Count > 0) {
				Debug.LogWarning(string.Format("Master list {0} does not exist. Check the AudioClip Manager for information about Master types.", masterName));
				result = groupMasterLists[0];
			} else {
				Debug.LogError(string.Format("Master list {0} does not exist. Check the AudioClip Manager for information about Master types.", masterName));
			}
		}

		return result;
	}

	/// <summary>
	/// This falls back to the master's first type when the type is missing, as long as the master
	/// has any types. It returns null when it has none.
	/// </summary>
	public AudioGroupType GetTypeList(string list, string type = "Default", GameObject caller = null) {
		list = list.ToLower();
		type = type.ToLower();

		AudioGroupMaster masterList = GetGroupMaster(list);

		if(masterList == null)
			return null;

		AudioGroupType result = null;
		if(masterList.Any())
			result = masterList.Find(type);
		
		if(result == null) {
			if(masterList.Count > 0) {
				Debug.LogWarning(string.Format("Type {0} does not exist in {1}. Check the AudioClip Manager for information about existing types.", type, list), caller);
				result = masterList.First();
			} else {
				Debug.LogError(string.Format("Type {0} does not exist in {1}. Check the AudioClip Manager for information about existing types.", type, list), caller);
				return null;
			}
		}
		
		return result;
	}

	public AudioClipGroup GetGroup(string list, string type = "Default", string group = "Default", GameObject caller = null) {
		list = list.ToLower();
		type = type.ToLower();
		group = group.ToLower();

		// A missing master or empty type list has already been logged inside GetTypeList, so this
		// only passes the null on.
		AudioGroupType typeList = GetTypeList(list, type, null);
		
		if(typeList == null)
			return null;


		AudioClipGroup result = null;
		if(typeList.Any())
			result = typeList.Find(group);

		if(result == null) {
			// Asking for the default group quietly takes the first group when none is named
			// "default"; any other missing name logs a warning before taking it.
			if(group == "Default".ToLower() && typeList.Count > 0) {
				result = typeList.First();
			} else if(typeList.Count > 0) {
				Debug.LogWarning(string.Format("The group {0} does not exist in the Type {1} in {2}. Check the AudioClip Manager for information about existing groups.", group, type, list), caller);
				result = typeList.First();
			} else {
				Debug.LogError(string.Format("The group {0} does not exist in the Type {1} in {2}. Check the AudioClip Manager for information about existing groups.", group, type, list), caller);
				return null;
			}
		}
		
		return result;
	}

	public void ImportAudioClips() {
		if(Application.platform == RuntimePlatform.OSXEditor) {
			directorySeparator = "/";
		}

		string path = string.Format("{0}/{1}", Application.dataPath, localPath);

		// Both lists are emptied before the scan, so a failed or partial scan leaves only what it
		// reached.
		groupMasterLists.Clear();
		listTypes.Clear();

		try {
			// Iterate all first depth directories
			string[] directory = Directory.GetDirectories(path);
			Debug.Log(string.Format("Directory {0}", directory.FirstOrDefault()));
			foreach(string masterTypeName in directory) {
				// The scanned path is built with a trailing "/", so every returned entry has a "/"
				// right before the master name on any platform.
				string subName = masterTypeName.Substring(masterTypeName.LastIndexOf("/")+1);
				AudioGroupMaster newGroupMaster = new AudioGroupMaster(subName);
				groupMasterLists.Add(newGroupMaster);
				listTypes.Add(subName);
				// Each level is rebuilt by its own method, which clears the container it is given
				// before adding to it.
				TypeDirectory(masterTypeName, newGroupMaster);
			}
		} catch (DirectoryNotFoundException) {
			Debug.LogError(string.Format("The desired AudioManager Directory was not found at: {0}", path));
		}

		if(AudioClipManagerUpdate != null) {
			AudioClipManagerUpdate();
		}
		//Update PlayerAudioSources
		UnityEngine.Object[] playerAudioSources = Resources.FindObjectsOfTypeAll(typeof(PlayerAudioSource)).Where(obj => obj.GetInstanceID() != 0).ToArray();
		Debug.Log("Count " + playerAudioSources.Length);
		foreach(PlayerAudioSource playerSource in playerAudioSources) {
			playerSource._CheckClips();
		}
		Debug.Log(listTypes.Count);
	}

	void TypeDirectory(string path, AudioGroupMaster masterGroup) {
		masterGroup.Clear();
		try {
			// Iterate all second depth directories
			string[] directory = Directory.GetDirectories(path);
			foreach(string typeName in directory) {
				string subName = typeName.Substring(typeName.LastIndexOf(directorySeparator)+1);
				AudioGroupType newType = new AudioGroupType(subName);
				masterGroup.Add(newType);
				// The master and type names are joined into a path that GroupDirectory extends
				// with each group name.
				GroupDirectory(typeName, string.Format("{0}/{1}", masterGroup.groupName, subName), newType);
			}
		} catch (DirectoryNotFoundException) {
			Debug.LogWarning(string.Format("No subdirectories were found in {0}", path));
		}
	}

	void GroupDirectory(string path, string masterPath, AudioGroupType audioType) {
		audioType.Clear();
		try {
			// Iterate all deepest directories
			string[] directory = Directory.GetDirectories(path);
			foreach(string groupName in directory) {
				string subName = groupName.Substring(groupName.LastIndexOf(directorySeparator)+1);
				// Gives the group the path "master/type/group", to which the AudioClipGroup
				// constructor adds the "AudioManager/" prefix.
				AudioClipGroup newGroup = new AudioClipGroup(subName, string.Format("{0}/{1}", masterPath, subName));
				audioType.Add(newGroup);
				AudioClipNameFiles(groupName, newGroup);
			}
		} catch (DirectoryNotFoundException) {
			Debug.LogWarning(string.Format("No groups were found in {0}", path));
		}
	}

	void AudioClipNameFiles(string path, AudioClipGroup audioGroup) {
		audioGroup.Clear();
		try {
			// Read all files
			string[] files = Directory.GetFiles(path);
			// The extension check looks only at the last four characters, lowercased, so
			// "rain.WAV" passes but "rain.aiff" does not; names containing "._" are dropped.
			foreach(string s in files.Where(clip => fileExtensions.Any(c => c == clip.Substring(clip.Length - 4).ToLower()) && !clip.Contains("._"))) {
				// Only the bare file name is stored, so "rain.ogg" and "rain.wav" in one folder
				// give two identical entries.
				string audioname = Path.GetFileNameWithoutExtension(s);
				if(!string.IsNullOrEmpty(audioname)) {
					audioGroup.Add(audioname);
				} else {
					Debug.LogWarning(string.Format("AudioClip was not found at {0}", s));
				}
			}
		} catch (FileNotFoundException) {
			Debug.LogWarning(string.Format("No files were found in {0}", path));
		}
	}
}
