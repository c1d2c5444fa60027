// Stand-in for UnityEngine's PlayerPrefs and Resources (Unity engine): preferences live in memory and Save() writes
// them to a file under Application.persistentDataPath (EngineHost.LoadPlayerPrefs reads it back); Resources.Load
// returns what the host registered, else a TextAsset/Texture2D/Sprite read from files under EngineHost.ResourcesRoot.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Only int and string values are kept here; Unity's PlayerPrefs also stores floats.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		/// <summary>
		/// Values go to a text file under persistentDataPath, unlike Unity, which keeps them in a
		/// platform store such as the Windows registry.
		/// </summary>
		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> entry in values)
			{
				string kind = entry.Value is int ? "i" : "s";
				string value = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
				text.Append(kind).Append(' ').Append(Uri.EscapeDataString(entry.Key)).Append(' ').Append(Uri.EscapeDataString(value)).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString());
		}

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split(' ');
				if (parts.Length != 3)
					continue;
				string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
				if (parts[0] == "i")
					values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else
					values[key] = value;
			}
		}

		internal static void Clear() => values.Clear();
	}

	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
		static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (EngineHost.resources.TryGetValue(path, out Object registered))
			{
				if (systemTypeInstance.IsInstanceOfType(registered))
					return registered;
				if (registered is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
					return go.GetComponent(systemTypeInstance);
			}
			bool wantsText = systemTypeInstance.IsAssignableFrom(typeof(TextAsset));
			bool wantsImage = systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) || systemTypeInstance == typeof(Sprite);
			string basePath = Path.Combine(EngineHost.ResourcesRoot, path.Replace('/', Path.DirectorySeparatorChar));
			foreach (string extension in wantsText ? TextExtensions : new string[0])
				if (File.Exists(basePath + extension))
					return Cached(path + extension, () => new TextAsset(File.ReadAllBytes(basePath + extension)) { name = Path.GetFileName(path) });
			foreach (string extension in wantsImage ? ImageExtensions : new string[0])
			{
				if (!File.Exists(basePath + extension))
					continue;
				Texture2D texture = (Texture2D)Cached(path + extension, () =>
				{
					Texture2D loaded = new Texture2D(2, 2) { name = Path.GetFileName(path) };
					loaded.LoadImage(File.ReadAllBytes(basePath + extension));
					return loaded;
				});
				if (systemTypeInstance != typeof(Sprite))
					return texture;
				return Cached(path + extension + "#sprite", () =>
				{
					Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
					sprite.name = texture.name;
					return sprite;
				});
			}
			return null;
		}

		static Object Cached(string key, Func<Object> load)
		{
			if (!cache.TryGetValue(key, out Object asset) || !asset)
				cache[key] = asset = load();
			return asset;
		}
	}
}
