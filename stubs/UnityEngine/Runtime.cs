// Stand-in for the Unity engine (UnityEngine): Application, Time, Input, Debug, PlayerPrefs, Resources, Screen,
// SystemInfo, Random, the Android bridge (logs only) and the engine enums the code names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static SystemLanguage systemLanguage { get { return Engine.Language; } }
		public static int loadedLevel { get { return Engine.sLoadedLevel; } }
		// Takes effect at the end of the frame (see Engine.LoadLevelNow).
		public static void LoadLevel(int index) { Engine.sPendingLevel = index; }
		public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; }
		/// <summary>
		/// This stub only prints the address; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
	}

	public static class Time
	{
		internal const float Step = 1f / 30f;
		static float sDelta = Step, sTime, sReal;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return sDelta; } }
		public static float time { get { return sTime; } }
		public static float realtimeSinceStartup { get { return sReal; } }
		/// <summary>
		/// Each frame advances by a fixed 1/30 s scaled by timeScale, and realtimeSinceStartup also
		/// advances by the fixed step. Unity instead measures the real time of each frame.
		/// </summary>
		internal static void NextFrame() { sDelta = Step * timeScale; sTime += sDelta; sReal += Step; }
		internal static void Reset() { sDelta = Step; sTime = sReal = 0f; timeScale = 1f; }
	}

	public static class Input
	{
		static HashSet<KeyCode> sPressed = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>();
		// The key is down during the next frame only.
		public static void PressKey(KeyCode key) { lock (sPressed) sPressed.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
		internal static void NextFrame() { lock (sPressed) { sDown = new HashSet<KeyCode>(sPressed); sPressed.Clear(); } }
		internal static void Reset() { lock (sPressed) sPressed.Clear(); sDown = new HashSet<KeyCode>(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
		/// <summary>
		/// Draws nothing in this stub; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	// Kept in memory; written to Engine.PlayerPrefsPath (when set) by Save, and read from it on first use.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> sData;
		static Dictionary<string, object> Data
		{
			get
			{
				if (sData != null) return sData;
				sData = new Dictionary<string, object>();
				var path = Engine.PlayerPrefsPath;
				if (path != null && File.Exists(path))
					foreach (var line in File.ReadAllLines(path))
					{
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						sData[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
							: p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return sData;
			}
		}
		internal static void Reset() { sData = null; }

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Data.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Data.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Data.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetFloat(string key, float value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; }
		public static void DeleteAll() { Data.Clear(); }
		public static void Save()
		{
			var path = Engine.PlayerPrefsPath;
			if (path == null || sData == null) return;
			var lines = new List<string>();
			foreach (var kv in sData)
				lines.Add((kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
					+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(path, lines);
		}
	}

	// The file under Engine.ResourcesPath (a TextAsset for .bytes/.txt, a prefab for a .prefab component list as in an
	// AssetBundle), otherwise a blank placeholder of the asked type (a placeholder prefab when no type is asked). The
	// same path gives the same asset.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, null); }
		/// <summary>
		/// A path with no matching file gives a blank placeholder in this stub, while Unity's
		/// Resources.Load returns null for a missing asset.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			Object o;
			var key = path + "|" + type;
			if (sCache.TryGetValue(key, out o) && o) return o;
			var name = Path.GetFileName(path);
			var file = Find(path);
			var ext = Path.GetExtension(file ?? "").ToLowerInvariant();
			if ((ext == ".bytes" || ext == ".txt") && (type == null || type.IsAssignableFrom(typeof(TextAsset))))
				o = new TextAsset(File.ReadAllBytes(file)) { name = name };
			else if (ext == ".prefab" && (type == null || type.IsAssignableFrom(typeof(GameObject))))
				o = AssetBundle.Prefab(name, File.ReadAllBytes(file));
			else o = Engine.Blank(type, name);
			return sCache[key] = o;
		}

		static string Find(string path)
		{
			var root = Engine.ResourcesPath;
			if (root == null) return null;
			var dir = Path.GetDirectoryName(Path.Combine(root, path));
			if (!Directory.Exists(dir)) return null;
			foreach (var f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta")) return f;
			return null;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 800 by 480 here, while Unity reports the size of the actual
		/// display or window.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Engine.DeviceId; } }
	}

	public static class Random
	{
		static System.Random sRandom = new System.Random();
		internal static void Reset() { sRandom = new System.Random(0); }	// tests: the same draws every run
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
	}

	// The Android activity is not here: calls are logged and nothing answers.
	public class AndroidJavaObject : IDisposable
	{
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string mClass;
		public AndroidJavaClass(string className) { mClass = className; }
		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass " + mClass + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
		Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
}
