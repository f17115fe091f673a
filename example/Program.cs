// The host: starts the game's levels on the engine stand-in and reads one command a line.
using System;
using System.Globalization;
using UnityEngine;

public static class Host
{
	public const int SCREEN_WIDTH = 480;
	public const int SCREEN_HEIGHT = 800;

	/// <summary>
	/// The screen size is set before the scenes are registered and level 0 is loaded, and one frame
	/// then runs so the level is up before the first command.
	/// </summary>
	public static void start()
	{
		Screen.width = SCREEN_WIDTH;
		Screen.height = SCREEN_HEIGHT;
		Scenes.register();
		Application.LoadLevel(0);
		Engine.frame();
	}

	/// <summary>
	/// Stops early once Engine.quit is set, so "wait 30" after a quit runs no frames.
	/// </summary>
	static void frames(int count)
	{
		for(int i = 0; i < count && !Engine.quit; i++)
		{
			Engine.frame();
		}
	}

	/// <summary>
	/// Y is given from the top of the screen and flipped for the engine, so "tap 240 100" on the
	/// 800-high screen sets y to 700; the invariant culture makes a dot the decimal mark in every
	/// locale.
	/// </summary>
	static void point(string x, string y)
	{
		Input.mousePosition = new Vector3(float.Parse(x, CultureInfo.InvariantCulture), Screen.height - float.Parse(y, CultureInfo.InvariantCulture), 0f);
	}

	// Runs one command; false once the host should end.
	public static bool run(string line)
	{
		// Runs of spaces give no empty words, and a blank line does nothing and keeps the host
		// going.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
		{
			return true;
		}
		switch(words[0])
		{
		case "wait":
			frames(int.Parse(words[1]));
			break;
		// The press and the release each get a frame of their own.
		case "tap":
			point(words[1], words[2]);
			Input.setMouseButton(true);
			frames(1);
			Input.setMouseButton(false);
			frames(1);
			break;
		// Down and up split a tap so the button can stay held across waits.
		case "down":
			point(words[1], words[2]);
			Input.setMouseButton(true);
			frames(1);
			break;
		case "up":
			Input.setMouseButton(false);
			frames(1);
			break;
		case "key":
			// Only escape is known; any other key name is skipped without a message.
			if(words[1] == "escape")
			{
				Input.pressKey(KeyCode.Escape);
				frames(1);
			}
			break;
		case "tilt":
			// Only x is set, and the tilt stays until the next tilt command.
			Input.acceleration = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0f, 0f);
			break;
		case "show":
			foreach(string shown in UI.show())
			{
				Console.WriteLine(shown);
			}
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			break;
		}
		return !Engine.quit;
	}

	static void Main()
	{
		start();
		string line;
		while(!Engine.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				if(!run(line))
				{
					break;
				}
			}
			catch(Exception exception) when(exception is FormatException || exception is IndexOutOfRangeException)
			{
				// A missing argument or a number that will not parse prints the usage, and the
				// loop goes on to the next line.
				Console.WriteLine("usage: wait N | tap X Y | down X Y | up | key escape | tilt X | show | quit");
			}
		}
	}
}
