// Stand-in for the Unity engine: Resources.Load over the Resources data folder, and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string[] s_textExtensions = { ".xml", ".txt", ".json", ".bytes" };
		private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		private static string s_rootPath;

		// The folder that holds the Resources data.
		public static string RootPath
		{
			get
			{
				if (s_rootPath == null)
					s_rootPath = FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory();
				return s_rootPath;
			}
			set
			{
				s_rootPath = value;
				s_cache.Clear();
			}
		}

		private static string FindRoot(string start)
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "Resources");
				if (Directory.Exists(candidate))
					return candidate;
			}
			return null;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		// A text file under the root is a TextAsset; a prefab is a placeholder GameObject; any
		// other asset type is a blank instance.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindTextFile(path);
			bool text = systemTypeInstance == typeof(TextAsset) || (systemTypeInstance == typeof(Object) && file != null);
			// Any path that has no text file loads as a placeholder prefab even if nothing exists
			// there, unlike Unity, which returns null for a missing asset.
			bool prefab = !text && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance));
			if (text && file == null)
				return null;
			if (!text && !prefab && systemTypeInstance.IsAbstract)
				return null;

			// One asset a path and kind: a prefab and its components are one placeholder.
			string key = path + "|" + (text ? "text" : prefab ? "prefab" : systemTypeInstance.FullName);
			Object asset;
			if (!s_cache.TryGetValue(key, out asset) || !asset)
			{
				if (text)
				{
					asset = new TextAsset(File.ReadAllBytes(file));
				}
				else if (prefab)
				{
					GameObject go = new GameObject("", true);
					go.isPlaceholder = true;
					go.placeholderPath = path;
					asset = go;
				}
				else
				{
					asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
				}
				asset.name = path.Substring(path.LastIndexOf('/') + 1);
				s_cache[key] = asset;
			}
			if (prefab && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return ((GameObject)asset).GetComponent(systemTypeInstance);
			return asset;
		}

		private static string FindTextFile(string path)
		{
			foreach (string ext in s_textExtensions)
			{
				string file = Path.Combine(RootPath, path + ext);
				if (File.Exists(file))
					return file;
			}
			return null;
		}

		/// <summary>
		/// Frees nothing and hands back an operation that is already done, unlike Unity, which
		/// unloads unreferenced assets over the following frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op._isDone = true;
			return op;
		}

		internal static void ClearCache()
		{
			s_cache.Clear();
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] _bytes;

		internal TextAsset(byte[] bytes)
		{
			_bytes = bytes;
		}

		public byte[] bytes
		{
			get { return _bytes; }
		}

		// Read as UTF-8 with the byte-order mark dropped.
		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
