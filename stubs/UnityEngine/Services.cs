// Stand-in for Unity's engine services: Time, Screen, Input, Application, PlayerPrefs, Resources, Debug, WWW and IMGUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return PlayerLoop.FrameTime; } }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1536 by 2048 pixels here, while Unity reports the device's
		/// own.
		/// </summary>
		public static int width { get { return 1536; } }
		public static int height { get { return 2048; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape, Menu, LeftAlt, RightAlt, LeftShift, RightShift }

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
	}

	// The host fills the input state before each frame.
	public static class Input
	{
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition { get; set; }
		public static HashSet<KeyCode> keysUp { get; } = new HashSet<KeyCode>();

		/// <summary>
		/// Held keys, key presses and every mouse button read false in this stub. Only GetKeyUp
		/// answers, from keysUp, which the host fills.
		/// </summary>
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	public enum RuntimePlatform { IPhonePlayer, Android }

	public static class Application
	{
		/// <summary>
		/// Always Android here, whatever the machine.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get; set; } = Path.GetFullPath("PlayerData");
		public static bool quitting { get; private set; }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			quitting = true;
		}

		public static void LoadLevel(string name) { PlayerLoop.pendingScene = name; }
	}

	// Kept in a file under Application.persistentDataPath, so values survive a restart.
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> _prefs;
		static string _prefsPath;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Read again when the data folder changes, as for a host that plays several runs in one process.
		static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (_prefs == null || _prefsPath != FilePath)
				{
					_prefsPath = FilePath;
					_prefs = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return _prefs;
			}
		}

		static void Set(string key, object value)
		{
			Prefs[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}

		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Prefs.Remove(key)) Save();
		}
	}

	// Loads from the game's Resources folder (copied beside the build) and from every folder named
	// Resources below ./Assets of the working directory, as the editor does for the tools.
	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".fnt", ".json", ".bytes", ".csv", ".xml" };

		static IEnumerable<string> Folders()
		{
			yield return Path.Combine(AppContext.BaseDirectory, "Resources");
			if (Directory.Exists("Assets"))
				foreach (string dir in Directory.GetDirectories("Assets", "Resources", SearchOption.AllDirectories))
					yield return dir;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string folder in Folders())
			{
				string dir = Path.GetDirectoryName(Path.Combine(folder, path));
				if (!Directory.Exists(dir)) continue;
				foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				{
					if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
					string ext = Path.GetExtension(file).ToLowerInvariant();
					string name = Path.GetFileName(path);
					if (TextExtensions.Contains(ext) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
						return new TextAsset { name = name, text = File.ReadAllText(file) };
					if (ext == ".mat" && systemTypeInstance.IsAssignableFrom(typeof(Material)))
					{
						int[] size = File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
						Texture texture = size.Length == 2 ? new Texture { width = size[0], height = size[1] } : null;
						return new Material { name = name, mainTexture = texture };
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Does nothing in this stub, while Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	// Makes a real HTTP GET when created.
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string error { get; private set; }
		public string text { get; private set; } = "";

		/// <summary>
		/// The download finishes or fails inside this constructor, blocking the caller. In Unity a
		/// WWW downloads in the background and is read once it is done.
		/// </summary>
		public WWW(string url)
		{
			try
			{
				HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
				text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}
	}

	// IMGUI: a button is true on the frame a tap ends inside its rectangle (y down from the top).
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			PlayerLoop.guiButtons[text] = position;
			Vector2? click = PlayerLoop.guiClick;
			if (click == null || !position.Contains(click.Value)) return false;
			PlayerLoop.guiClick = null;
			return true;
		}
	}

	public static class GUIUtility
	{
		/// <summary>
		/// Always 0 here, so no control ever holds the pointer.
		/// </summary>
		public static int hotControl { get { return 0; } }
	}
}
