using UnityEngine;

public static class AssetManager
{
	public static GameObject Player
	{
		get { return GameObject.FindGameObjectWithTag("Player"); }
	}

	public static Camera Camera
	{
		get { return Camera.main; }
	}
}
