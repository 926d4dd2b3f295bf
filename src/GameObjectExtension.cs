/*
 * Finds a loaded object of type T; the receiving object is ignored.
 */
using UnityEngine;
 
public static class GameObjectExtension 
{
    public static T FindObjectOfType<T>(this UnityEngine.Object o) where T : UnityEngine.Object 
	{
		return (T) UnityEngine.Object.FindObjectOfType(typeof(T));
	}
}
