// Stand-in for the Unity engine: time, screen, input, log, application, PlayerPrefs, resources, and
// the plain assets and components (audio, animator, camera, projector) that keep what they are told.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public static class Time
	{
		/// <summary>Scaled; Update and coroutines wait in it.</summary>
		public static float deltaTime, time;
		public static float unscaledDeltaTime;
		public static float timeScale = 1;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public static class Screen
	{
		public static int width = 480, height = 800;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		/// <summary>The host: the key is released in the next frame.</summary>
		public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public enum SystemLanguage { English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Ukrainian, Chinese, Unknown }

	public static class Application
	{
		/// <summary>The PERSISTENT_DATA_PATH environment variable, or a folder in the user's data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "runner-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				return Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		/// <summary>The host loads scene 0 again at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.loadRequested = true; }

		/// <summary>Writes the PlayerPrefs and ends the program.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Console.Out.Flush();
			Environment.Exit(0);
		}
	}

	/// <summary>Kept in prefs.txt in the data folder, one key=value a line, written on Save and on quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					string file = Path.Combine(Application.persistentDataPath, "prefs.txt");
					values = File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Contains('='))
						.ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { int v; return int.TryParse(GetString(key), out v) ? v : 0; }
		public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : ""; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			File.WriteAllLines(Path.Combine(Application.persistentDataPath, "prefs.txt"), Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object
	{
		public Texture(string name = "") { this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name = "") { this.name = name; }
	}

	/// <summary>Prefabs that the scene hands in, and text files under Resources/ beside the program.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset) { assets[path] = asset; }

		public static Object Load(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset)) return asset;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip, lastOneShot;
		public bool loop, isPlaying;
		public float pitch = 1;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class Animator : Component
	{
		public float speed = 1;
		public readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		public static int StringToHash(string name) { return name.Aggregate(17, (h, c) => h * 31 + c); }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Straight lines between its keys.</summary>
	public class AnimationCurve
	{
		readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float t)
		{
			if (keys.Length == 0) return t;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public class Projector : Component { }

	public class Camera : Component
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				GameObject o = GameObject.FindWithTag("MainCamera");
				return o == null ? null : o.GetComponent<Camera>();
			}
		}
	}

	/// <summary>There is no network here: a download is done at once and its texture is a blank placeholder named after the address.</summary>
	public class WWW
	{
		public readonly string url;
		public WWW(string url) { this.url = url; }
		public Texture texture { get { return new Texture(url); } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
