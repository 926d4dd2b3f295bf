// Stand-in for ManagedSteam, the Steam API wrapper: a signed-in user whose data folder lies in this
// machine's application-data folder. Set Steamworks.SteamInterface to null to act as if Steam did not start.
using System;

namespace ManagedSteam
{
	public interface IUser
	{
		UserDataFolder GetUserDataFolder();
	}

	public class UserDataFolder
	{
		public string Path;
	}

	public interface ISteam
	{
		IUser User { get; }
	}

	public static class Steamworks
	{
		public static ISteam SteamInterface = new StandInSteam();
	}

	class StandInSteam : ISteam, IUser
	{
		public IUser User { get { return this; } }

		public UserDataFolder GetUserDataFolder()
		{
			return new UserDataFolder { Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "steam-stand-in", "userdata") };
		}
	}
}
