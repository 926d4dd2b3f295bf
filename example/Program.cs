// The start: does the engine's part and no more. It starts the comment service on this machine, builds
// the scene and runs the frame loop on standard input. Each line is one second of game time: key names
// on it (KeyCode names) are pressed at its start and held for that second, any other line is typed as
// text, an empty line lets time pass. After each line it prints the log and audio lines and the screen.
using System;
using System.Collections.Generic;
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
				if (keys == null)
					Host.Type(line);
				else
					keys.ForEach(Host.Press);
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

	static void Print()
	{
		Console.WriteLine("== {0:F2} s", Time.time);
		foreach (string line in Host.Output)
			Console.WriteLine(line);
		Host.Output.Clear();
		foreach (GuiItem item in Host.Drawn)
			if (item.alpha > 0f)
				Console.WriteLine("  " + item);
	}
}
