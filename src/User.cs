/*
 * At start, stores the Steam user data folder in static Path; Path stays unset when Steam failed.
 */
using UnityEngine;
using ManagedSteam;

public class User : MonoBehaviour
{
	IUser user;
	
	public static string Path
	{
		get;
		private set;
	}
	
	void Start()
	{
		if(Steamworks.SteamInterface == null) {
			Debug.LogError("SteamInterface startup failed!");
			return;
		}
		user = Steamworks.SteamInterface.User;
		Path = user.GetUserDataFolder().Path;
	}
	
	void Update()
	{
	}
}
