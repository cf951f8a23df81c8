// Stands in for the Unity engine: value types and the engine's static services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		/// <summary>
		/// Every frame here advances exactly 1/60 s, while Unity's deltaTime follows real frame
		/// time.
		/// </summary>
		public static float deltaTime = 1f / 60f;
		public static float time;
	}

	public static class Random
	{
		private static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }
	}

	public static class Input
	{
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		// Where the host passes on the player's stick.
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Application
	{
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Game");
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}

	public static class Resources
	{
		// A Sprite or AudioClip when the game's Resources folder holds a file of that name.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (!Directory.Exists(dir) || Directory.GetFiles(dir, path + ".*").Length == 0) return null;
			// The asset carries only its name, whereas Unity loads the file's content.
			Object asset = (Object)Activator.CreateInstance(systemTypeInstance);
			asset.name = path;
			return asset;
		}
	}
}
