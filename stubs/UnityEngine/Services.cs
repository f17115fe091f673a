// Part of the stand-in for the Unity engine: application, screen, input, time, log, saved settings, resources and platform services.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android,
		WP8Player
	}

	public enum ScreenOrientation
	{
		Portrait,
		PortraitUpsideDown
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Application
	{
		// The game's target.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(int index)
		{
			Engine.loadLevel(index);
		}

		public static void LoadLevel(string name)
		{
			Engine.loadLevel(Engine.levelIndex(name));
		}

		public static void Quit()
		{
			Engine.quit = true;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 480;
		public static int height { get; set; } = 800;
		public static ScreenOrientation orientation { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The fullscreen argument is ignored in this stub; Unity also switches between
			// fullscreen and windowed.
			Screen.width = width;
			Screen.height = height;
		}
	}

	// The host sets the state for the next frame.
	public static class Input
	{
		static bool _held, _pressed, _released;
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();

		public static Vector3 acceleration { get; set; }
		// Pixels, y up from the bottom of the screen.
		public static Vector3 mousePosition { get; set; }

		public static void setMouseButton(bool held)
		{
			if(held && !_held)
			{
				_pressed = true;
			}
			if(!held && _held)
			{
				_released = true;
			}
			_held = held;
		}

		// Down for the next frame only.
		public static void pressKey(KeyCode key)
		{
			_keys.Add(key);
		}

		public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
		/// <summary>
		/// GetKey answers the same as GetKeyDown here, true only in the frame after pressKey,
		/// whereas in Unity it stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked in this stub; Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _released; }

		internal static void endFrame()
		{
			_pressed = false;
			_released = false;
			_keys.Clear();
		}

		internal static void reset()
		{
			endFrame();
			_held = false;
			acceleration = Vector3.zero;
			mousePosition = Vector3.zero;
		}
	}

	// A frame is 1/30 s.
	public static class Time
	{
		/// <summary>
		/// A fixed step in this stub; in Unity deltaTime is the measured time of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
		public static float time { get { return (float)(Engine.frames / 30.0); } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message == null ? "Null" : message.ToString());
		}
	}

	// Kept in a file, one key a line: key, kind and value separated by tabs, escaped.
	public static class PlayerPrefs
	{
		static string _path = Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, object> _values;

		// Setting it makes the next use read that file.
		public static string path
		{
			get { return _path; }
			set
			{
				_path = value;
				_values = null;
			}
		}

		static Dictionary<string, object> values
		{
			get
			{
				if(_values == null)
				{
					_values = new Dictionary<string, object>();
					if(File.Exists(_path))
					{
						foreach(string line in File.ReadAllLines(_path, Encoding.UTF8))
						{
							string[] parts = line.Split('\t');
							if(parts.Length != 3)
							{
								continue;
							}
							string value = unescape(parts[2]);
							switch(parts[1])
							{
							case "int":
								_values[unescape(parts[0])] = int.Parse(value, CultureInfo.InvariantCulture);
								break;
							case "float":
								_values[unescape(parts[0])] = float.Parse(value, CultureInfo.InvariantCulture);
								break;
							default:
								_values[unescape(parts[0])] = value;
								break;
							}
						}
					}
				}
				return _values;
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0f; }
		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { set(key, value); }
		public static void SetFloat(string key, float value) { set(key, value); }
		public static void SetString(string key, string value) { set(key, value ?? ""); }

		static void set(string key, object value)
		{
			// Each set rewrites the whole file at once, whereas Unity keeps changes in memory
			// until PlayerPrefs.Save or quitting.
			values[key] = value;
			StringBuilder text = new StringBuilder();
			foreach(KeyValuePair<string, object> pair in values)
			{
				string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string written = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(escape(pair.Key)).Append('\t').Append(kind).Append('\t').Append(escape(written)).Append('\n');
			}
			string directory = Path.GetDirectoryName(Path.GetFullPath(_path));
			Directory.CreateDirectory(directory);
			File.WriteAllText(_path, text.ToString(), new UTF8Encoding(false));
		}

		static string escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string unescape(string text)
		{
			StringBuilder result = new StringBuilder();
			for(int i = 0; i < text.Length; i++)
			{
				if(text[i] == '\\' && i + 1 < text.Length)
				{
					i++;
					result.Append(text[i] == 't' ? '\t' : text[i] == 'n' ? '\n' : text[i] == 'r' ? '\r' : text[i]);
				}
				else
				{
					result.Append(text[i]);
				}
			}
			return result.ToString();
		}
	}

	public static class Resources
	{
		// A file of that name (any extension) under Resources/ beside the program gives a new object of
		// the type; a component comes on an object of its own that is not in the scene.
		public static Object Load(string path, System.Type systemTypeInstance)
		{
			string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
			string file = Path.Combine(folder, path);
			bool found = File.Exists(file);
			if(!found && Directory.Exists(Path.GetDirectoryName(file)))
			{
				found = Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*").Length > 0;
			}
			if(!found)
			{
				return null;
			}
			if(typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				GameObject holder = new GameObject(Path.GetFileName(path), false);
				return holder.add((Component)System.Activator.CreateInstance(systemTypeInstance));
			}
			Object loaded = (Object)System.Activator.CreateInstance(systemTypeInstance);
			loaded.name = Path.GetFileName(path);
			return loaded;
		}
	}

	// No game service here: sign-in answers "not signed in" unless a test's own call sets
	// authenticated.
	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social.ShowAchievementsUI");
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social.ShowLeaderboardUI");
		}
	}

	public class LocalUser
	{
		public bool authenticated;

		public void Authenticate(System.Action<bool> callback)
		{
			callback(authenticated);
		}
	}

	// No Java here: a call only logs itself and never reports back.
	public class AndroidJavaClass
	{
		public AndroidJavaClass(string className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			// The fieldName is ignored and a new AndroidJavaObject comes back for any field,
			// whereas Unity reads the Java static field; a T that AndroidJavaObject cannot be cast
			// to makes this cast throw.
			return (T)(object)new AndroidJavaObject();
		}
	}

	public class AndroidJavaObject
	{
		internal AndroidJavaObject()
		{
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("Java call: " + methodName + "(" + string.Join(", ", args) + ")");
		}
	}
}
