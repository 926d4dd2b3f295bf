using UnityEngine;

public static class GameObjectUtils
{
	/// <summary>
	/// Searches all descendants; returns null when none has the name.
	/// </summary>
	public static GameObject FindChild(GameObject parent, string name)
	{
		foreach (Transform child in parent.transform)
		{
			if (child.name == name)
				return child.gameObject;

			GameObject found = FindChild(child.gameObject, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
