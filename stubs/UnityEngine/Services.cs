// Stand-in for the Unity engine's services and plain components (Application, PlayerPrefs,
// Resources, Input, Time, Screen, Debug, WWW, Sprite, Texture2D, AudioClip, AudioSource,
// Animator, Canvas, CanvasGroup, Camera, Collider2D). Unity can't be had here: no renderer,
// no physics and no sound output; what a device would do is printed through Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		/// <summary>
		/// Only logs the URL, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("device: open " + url); }

		public static void Quit()
		{
			Debug.Log("device: quit");
			Engine.quitRequested = true;
		}
	}

	/// <summary>Kept in a JSON file that survives a restart: PLAYERPREFS_FILE, else one in the user's data folder.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store _store;
		static string _loadedFrom;

		static string FilePath
		{
			get {
				return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "checkers", "playerprefs.json");
			}
		}

		static Store Data
		{
			get {
				if (_store == null || _loadedFrom != FilePath) {
					_loadedFrom = FilePath;
					_store = File.Exists(_loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(_loadedFrom)) : new Store();
				}
				return _store;
			}
		}

		/// <summary>
		/// Runs after every change, so each write reaches the file at once, while Unity defers
		/// writing until quit or PlayerPrefs.Save.
		/// </summary>
		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_loadedFrom)));
			File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(_store));
		}

		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.ints[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.strings[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.strings.Remove(key);
		}

		public static void DeleteAll()
		{
			_store = new Store();
			_loadedFrom = FilePath;
			Save();
		}
	}

	/// <summary>What the host registered under a path, else a blank placeholder sprite, clip or texture named by it.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset) { _assets[path] = asset; }

		public static Object Load(string path) { return _assets.TryGetValue(path, out Object asset) ? asset : null; }

		public static T Load<T>(string path) where T : Object
		{
			if (_assets.TryGetValue(path, out Object asset)) return asset as T;
			// Unlike Unity, which returns null for a missing resource, a Sprite, AudioClip or
			// Texture2D path with nothing registered gives a blank placeholder that is cached
			// under that path.
			T placeholder = null;
			if (typeof(T) == typeof(Sprite)) placeholder = new Sprite { name = path, texture = new Texture2D(1, 1) } as T;
			if (typeof(T) == typeof(AudioClip)) placeholder = new AudioClip { name = path } as T;
			if (typeof(T) == typeof(Texture2D)) placeholder = new Texture2D(1, 1) { name = path } as T;
			if (placeholder != null) _assets[path] = placeholder;
			return placeholder;
		}
	}

	/// <summary>Keys, buttons and axes the host presses for one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		static readonly HashSet<string> _buttons = new HashSet<string>();
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

		public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
		/// <summary>
		/// Keys last only until EndFrame, so both methods report the keys pressed this frame,
		/// whereas in Unity GetKey stays true while a key is held and GetKeyDown only on its first
		/// frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
		public static bool GetButtonDown(string buttonName) { return _buttons.Contains(buttonName); }
		public static float GetAxisRaw(string axisName) { return _axes.TryGetValue(axisName, out float v) ? v : 0f; }

		public static void Press(params KeyCode[] keys) { _keys.UnionWith(keys); }
		public static void PressButton(string buttonName) { _buttons.Add(buttonName); }
		public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

		internal static void EndFrame()
		{
			_keys.Clear();
			_buttons.Clear();
			_axes.Clear();
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public static class Debug
	{
		public static TextWriter Output = Console.Out;

		public static void Log(object message) { Output.WriteLine(message); }
		public static void LogError(object message) { Output.WriteLine("error: " + message); }
		public static void LogException(Exception exception) { Output.WriteLine("exception: " + exception); }
	}

	/// <summary>Fetches file:// and http(s) URLs at once; http goes through HTTP_PROXY when it is set. A failure sets error.</summary>
	public class WWW
	{
		public readonly byte[] bytes = new byte[0];
		public readonly string error;
		/// <summary>
		/// The constructor blocks until the fetch ends, so this is always true, whereas Unity's WWW
		/// loads asynchronously.
		/// </summary>
		public bool isDone { get { return true; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			try {
				Uri uri = new Uri(url);
				if (uri.IsFile) {
					bytes = File.ReadAllBytes(uri.LocalPath);
				} else {
					string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy");
					HttpClientHandler handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy == null ? null : new WebProxy(proxy) };
					using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(5) }) {
						bytes = client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
					}
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public Texture2D texture
		{
			get {
				bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
				// No pixels are decoded, and only the size fields of a PNG header are read.
				return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
			}
		}

		int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = "sprite " + texture.width + "x" + texture.height };
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public void Play() { } // no sound output here
	}

	/// <summary>A parameter store: no state machine and no animation plays.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { _parameters[name] = value; }
		public bool GetBool(string name) { return _parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetTrigger(string name) { _parameters[name] = true; }
		public void SetInteger(string name, int value) { _parameters[name] = value; }
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public float alpha = 1f;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Tags are ignored and the first enabled camera is taken, whereas Unity's Camera.main
		/// takes only an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Engine.FindAll<Camera>().FirstOrDefault(c => c.enabled); } }
	}

	/// <summary>A box the size of `size` around the object's position; overlaps send OnTriggerStay2D/OnTriggerExit2D.</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1f, 1f);
	}
}
