using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine, fresh game statics and a PlayerPrefs file of its own, and
// drives the game through the host's commands.
public abstract class GameTest : IDisposable
{
	protected readonly string _prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	protected readonly StringWriter _log = new StringWriter();
	readonly TextWriter _console = Console.Out;
	readonly CultureInfo _culture = CultureInfo.CurrentCulture;

	protected GameTest()
	{
		Console.SetOut(_log);
		PlayerPrefs.path = _prefsPath;
		reset();
	}

	public void Dispose()
	{
		Engine.reset();
		Console.SetOut(_console);
		CultureInfo.CurrentCulture = _culture;
		File.Delete(_prefsPath);
	}

	// The game's statics as they stand before any of its code has run.
	static readonly Dictionary<FieldInfo, object> _initialStatics = typeof(GameLogic).Assembly.GetTypes()
		.Where(type => !type.ContainsGenericParameters)
		.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(field => !field.IsLiteral && !field.IsInitOnly)
		.ToDictionary(field => field, field => copy(field.GetValue(null)));

	static object copy(object value)
	{
		return value is Array array ? array.Clone() : value;
	}

	// A restart of the game: the engine and every static the game keeps start over; the saved
	// PlayerPrefs file stays.
	protected void reset()
	{
		Engine.reset();
		foreach(KeyValuePair<FieldInfo, object> initial in _initialStatics)
		{
			initial.Key.SetValue(null, copy(initial.Value));
		}
		UnityEngine.Random.seed = 7;
		Input.acceleration = Vector3.zero;
		Input.setMouseButton(false);
	}

	protected void run(params string[] commands)
	{
		foreach(string command in commands)
		{
			Host.run(command);
		}
	}

	// Starts the game and waits out the splash.
	protected void startToMainMenu()
	{
		Host.start();
		run("wait 60");
	}

	protected List<string> show()
	{
		return UI.show();
	}

	protected bool shows(string fragment)
	{
		return show().Any(line => line.Contains(fragment));
	}

	// The centre, as "X Y", of the nth visible thing whose line holds the fragment.
	protected string centre(string fragment, int nth = 0)
	{
		string line = show().Where(l => l.Contains(fragment)).ElementAtOrDefault(nth);
		Assert.True(line != null, "nothing shown with " + fragment + ":\n" + string.Join("\n", show()));
		Match rect = Regex.Match(line, @"(-?\d+),(-?\d+) (\d+)x(\d+)");
		return (int.Parse(rect.Groups[1].Value) + int.Parse(rect.Groups[3].Value) / 2) + " " + (int.Parse(rect.Groups[2].Value) + int.Parse(rect.Groups[4].Value) / 2);
	}

	protected void tap(string fragment, int nth = 0)
	{
		run("tap " + centre(fragment, nth));
	}

	protected string log()
	{
		return _log.ToString();
	}
}
