// Stand-in for the engine (UnityEngine), not the engine itself: time, input, the log, the screen,
// the application, saved preferences, resources and web requests, as the scripts use them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// A fixed 0.02 s per frame, unlike Unity, where deltaTime is the measured time of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return Host.Frame * deltaTime; } }
	}

	public static class Debug
	{
		public static void Log(object message, Object context = null) { Host.Output.Add("log: " + message); }
		public static void LogWarning(object message, Object context = null) { Host.Output.Add("warning: " + message); }
		public static void LogError(object message, Object context = null) { Host.Output.Add("error: " + message); }
	}

	public enum KeyCode { None, Backspace, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow, A, D, S, W, LeftControl, LeftAlt, Mouse0, Mouse1, JoystickButton7 }

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static Vector3 mouse;
		internal static string typed = "";

		internal static void Clear() { held.Clear(); mouse = Vector3.zero; EndFrame(); }
		internal static void EndFrame() { down.Clear(); up.Clear(); typed = ""; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static Vector3 mousePosition { get { return mouse; } }

		public static float GetAxisRaw(string axisName)
		{
			bool vertical = axisName == "Vertical";
			return (Held(vertical ? KeyCode.UpArrow : KeyCode.RightArrow, vertical ? KeyCode.W : KeyCode.D) ? 1f : 0f)
				- (Held(vertical ? KeyCode.DownArrow : KeyCode.LeftArrow, vertical ? KeyCode.S : KeyCode.A) ? 1f : 0f);
		}
		/// <summary>
		/// Returns the raw -1, 0 or 1 with no smoothing, unlike Unity, where GetAxis eases keyboard
		/// input toward its target.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		static bool Held(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b); }

		public static bool GetButtonDown(string buttonName)
		{
			switch (buttonName)
			{
				case "Fire1": return GetKeyDown(KeyCode.LeftControl) || GetKeyDown(KeyCode.Mouse0);
				case "Fire2": return GetKeyDown(KeyCode.LeftAlt) || GetKeyDown(KeyCode.Mouse1);
				case "Start": return GetKeyDown(KeyCode.JoystickButton7);
			}
			return false;
		}
	}

	public struct Resolution
	{
		public int width, height;
		public Resolution(int width, int height) { this.width = width; this.height = height; }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool lockCursor, showCursor = true;
		public static Resolution[] GetResolution { get { return Host.Resolutions; } }

		/// <summary>
		/// The fullscreen argument is ignored here.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor }

	public static class Application
	{
		public static string dataPath { get { return Directory.GetCurrentDirectory() + "/Assets"; } }
		public static RuntimePlatform platform
		{
			get { return Path.DirectorySeparatorChar == '/' ? RuntimePlatform.OSXEditor : RuntimePlatform.WindowsEditor; }
		}
		/// <summary>
		/// Always 0, and LoadLevel ignores its index and only flags a reload. Unity loads the level
		/// with the given index and reports it here.
		/// </summary>
		public static int loadedLevel { get { return 0; } }

		public static void Quit()
		{
			Host.Output.Add("application: quit");
			Host.QuitRequested = true;
		}

		public static void LoadLevel(int index) { Host.loadLevel = true; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string loadedFrom;

		static Dictionary<string, int> Values
		{
			get
			{
				if (loadedFrom != Host.PrefsFile)
				{
					loadedFrom = Host.PrefsFile;
					values = File.Exists(loadedFrom)
						? File.ReadAllLines(loadedFrom).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
						: new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Host.PrefsFile));
			File.WriteAllLines(Host.PrefsFile, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Resources
	{
		/// <summary>Reads a WAV clip under any Resources folder of Application.dataPath.</summary>
		public static Object Load(string path)
		{
			if (!Directory.Exists(Application.dataPath)) return null;
			foreach (string folder in Directory.EnumerateDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
			{
				string file = Path.Combine(folder, path + ".wav");
				if (File.Exists(file))
					return AudioClip.FromWav(file);
			}
			return null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Host.objects.SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> request;

		public WWW(string url) { request = client.GetStringAsync(url); }

		public string text { get { Wait(); return request.IsCompletedSuccessfully ? request.Result : ""; } }

		internal void Wait() { ((IAsyncResult)request).AsyncWaitHandle.WaitOne(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
