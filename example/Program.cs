using System;
using System.Globalization;
using UnityEngine;

// dotnet run --project example [-- SceneName]: starts the game at that scene (MainMenu by
// default), then runs the commands read from standard input, one a line, until quit or its end.
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Start();
		// The scene name comes from the first argument, or MainMenu when none is given.
		Engine.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
		Engine.Frame();
		string line;
		// ReadLine returns null at the end of input, which ends the loop the same way quit does.
		while((line = Console.ReadLine()) != null)
		{
			if(!Commands.Run(line))
				break;
		}
	}
}

// The typed commands, shared by the program and the tests.
public static class Commands
{
	// Echoes and runs one command line; false once the game is over (quit, or the game quit itself).
	public static bool Run(string line)
	{
		line = line.Trim();
		if(line.Length == 0)
			return true;
		Console.WriteLine("> " + line);
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// This is everything after the command word, so a control or key name may contain spaces.
		string rest = line.Substring(w[0].Length).Trim();
		float x, y;
		switch(w[0])
		{
			case "wait":
				if(!TryNumber(rest, out x))
				{
					Console.WriteLine("usage: wait S");
					break;
				}
				Engine.RunFor(x);
				break;
			case "click":
				// Two numbers mean screen coordinates. Anything else is taken as a control name.
				if(w.Length == 3 && TryNumber(w[1], out x) && TryNumber(w[2], out y))
				{
					Click(x, y);
					break;
				}
				GuiRecord found = null;
				foreach(GuiRecord r in Engine.Gui)
				{
					// There is no break, so when several controls share a name the last one is
					// clicked.
					if(r.Name == rest)
						found = r;
				}
				if(found == null)
					Console.WriteLine("no control " + rest);
				else
					Click(found.Rect.x + found.Rect.width / 2, found.Rect.y + found.Rect.height / 2);
				break;
			case "mouse":
				if(w.Length != 3 || !TryNumber(w[1], out x) || !TryNumber(w[2], out y))
				{
					Console.WriteLine("usage: mouse X Y");
					break;
				}
				Engine.MouseMove(x, y);
				break;
			case "key":
				// Press and release each get their own frame, so the key is seen as held for
				// exactly one frame.
				Engine.KeyDown(rest);
				Engine.Frame();
				Engine.KeyUp(rest);
				Engine.Frame();
				break;
			case "hold":
				if(w.Length < 3 || !TryNumber(w[w.Length - 1], out x))
				{
					Console.WriteLine("usage: hold K S");
					break;
				}
				// The key is the text between the command word and the last space. For example,
				// "hold left shift 2" holds "left shift" for 2 seconds.
				string key = line.Substring(w[0].Length, line.LastIndexOf(' ') - w[0].Length).Trim();
				Engine.KeyDown(key);
				Engine.RunFor(x);
				Engine.KeyUp(key);
				Engine.Frame();
				break;
			case "screen":
				foreach(GuiRecord r in Engine.Gui)
					Console.WriteLine(r.ToString());
				break;
			case "quit":
				Application.Quit();
				return false;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		// Checked after every command, so a quit requested by the game itself also ends the loop.
		if(Engine.QuitRequested)
		{
			Console.WriteLine("quit");
			return false;
		}
		return true;
	}

	static void Click(float x, float y)
	{
		Engine.Click(x, y);
		Engine.Frame();
	}

	static bool TryNumber(string s, out float f)
	{
		// The invariant culture makes "0.5" parse the same in every locale.
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}
}
