// Stand-in for Unity's value types, input, screen, application, player prefs and resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public static implicit operator Color32(Color c) {
			return new Color32((byte)Math.Round(Math.Clamp(c.r, 0, 1) * 255), (byte)Math.Round(Math.Clamp(c.g, 0, 1) * 255), (byte)Math.Round(Math.Clamp(c.b, 0, 1) * 255), (byte)Math.Round(Math.Clamp(c.a, 0, 1) * 255));
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static void NextFrame() {
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public enum RuntimePlatform { Android = 11 }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
		public static void Quit() { Host.QuitCalled = true; }
		public static void LoadLevel(string name) { World.levelToLoad = name; }
		public static void LoadLevelAsync(string name) { World.levelToLoad = name; }
	}

	// Kept in a file under persistentDataPath, written at the end of each frame that changed them.
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> values = new Dictionary<string, string[]>();
		static bool dirty;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load() {
			values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string[]>();
			dirty = false;
		}
		public static void Save() {
			if (!dirty) return;
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
			dirty = false;
		}
		static void Set(string key, string type, string value) { values[key] = new[] { type, value }; dirty = true; }
		static string Get(string key, string type) { return values.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null; }

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value); }
		public static int GetInt(string key) { return int.Parse(Get(key, "int") ?? "0", CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return float.Parse(Get(key, "float") ?? "0", CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return Get(key, "string") ?? ""; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { dirty |= values.Remove(key); }
	}

	public class TextAsset : Object
	{
		readonly string content;
		internal TextAsset(string text) { content = text; }
		public override string ToString() { return content; }
	}

	public static class Resources
	{
		public static Object Load(string path) {
			string file = Path.Combine(Host.ResourcesFolder, path);
			if (System.IO.File.Exists(file + ".txt")) return new TextAsset(System.IO.File.ReadAllText(file + ".txt"));
			foreach (string ext in new[] { ".wav", ".mp3" })
				if (System.IO.File.Exists(file + ext)) {
					AudioClip clip = AudioClip.Decode(System.IO.File.ReadAllBytes(file + ext));
					clip.name = Path.GetFileName(path);
					return clip;
				}
			return null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}
