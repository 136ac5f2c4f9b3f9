// Stand-in for the Unity engine: PlayerPrefs, kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static void SetString(string key, string value) { s_values[key] = value; }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }

		public static string GetString(string key) { return GetString(key, ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return s_values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }

		/// <summary>
		/// Does nothing here, unlike Unity, which writes the preferences to disk; the values last
		/// only as long as the process.
		/// </summary>
		public static void Save()
		{
		}
	}
}
