// The start: does the engine's part and no more. It starts the comment service on this machine, builds
// the scene and runs the frame loop on standard input. Each line is one second of game time: key names
// on it (KeyCode names) are pressed at its start and held for that second, `mouse X Y` moves the pointer,
// any other line is typed as text, an empty line lets time pass. After each line it prints the log and
// audio lines and the screen, with the stars the camera sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

static class Program
{
	static void Main()
	{
		using (CommentService service = new CommentService())
		{
			GameScene.CommentUrl = service.Url;
			Host.SceneLoader = GameScene.Build;
			GameScene.Build();
			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			{
				List<KeyCode> keys = Keys(line);
				if (keys != null)
					keys.ForEach(Host.Press);
				else if (!Mouse(line))
					Host.Type(line);
				for (int frame = 1; frame <= 50 && !Host.QuitRequested; frame++)
				{
					if (frame == 50 && keys != null)
						keys.ForEach(Host.Release);
					Host.Step();
				}
				Print();
			}
		}
	}

	/// <summary>The keys named on the line, or null when the line is text to type.</summary>
	static List<KeyCode> Keys(string line)
	{
		List<KeyCode> keys = new List<KeyCode>();
		foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			if (!Enum.IsDefined(typeof(KeyCode), word))
				return null;
			keys.Add(Enum.Parse<KeyCode>(word));
		}
		return keys;
	}

	/// <summary>Moves the pointer on a line `mouse X Y`, in screen pixels from the top-left as the printed rects.</summary>
	static bool Mouse(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float x = 0f, y = 0f;
		if (words.Length != 3 || words[0] != "mouse" || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			|| !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			return false;
		Host.MoveMouse(x, Screen.height - y);
		return true;
	}

	static void Print()
	{
		Console.WriteLine("== {0:F2} s", Time.time);
		foreach (string line in Host.Output)
			Console.WriteLine(line);
		Host.Output.Clear();
		foreach (GuiItem item in Host.Drawn)
			if (item.alpha > 0f)
				Console.WriteLine("  " + item);
		GameObject stars = GameObject.Find("Stars");
		if (stars != null)
			foreach (Transform star in stars.transform)
			{
				Vector3 point = Camera.main.WorldToScreenPoint(star.position);
				if (star.CompareTag("Star") && point.z > 0f && point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height)
					Console.WriteLine("  [Star] ({0:F0}, {1:F0})", point.x, Screen.height - point.y);
			}
	}
}
