// Stand-in for UnityEngine's WWW, AssetBundle and Caching (Unity engine): WWW does a real HTTP GET with HttpClient
// on a background task; LoadFromCacheOrDownload keeps downloads by url+version in memory; an AssetBundle holds what
// the server served under its name and gives out the assets the host registered for that bundle name; once unloaded it
// compares equal to null, as Unity's does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<Task> pending = new List<Task>();
		readonly int version;
		volatile bool done;
		byte[] data = new byte[0];
		string errorValue;
		bool bundleMade;
		AssetBundle bundle;

		public WWW(string url) : this(url, -1)
		{
		}

		WWW(string url, int version)
		{
			this.url = url;
			this.version = version;
			byte[] cached = null;
			lock (Caching.downloads)
				if (version >= 0 && Caching.downloads.TryGetValue(url + "#" + version, out cached))
				{
					data = cached;
					done = true;
					return;
				}
			Task task = Task.Run(() => Fetch(url));
			lock (pending)
				pending.Add(task);
		}

		async Task Fetch(string target)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(target))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					if (response.IsSuccessStatusCode)
					{
						if (version >= 0)
							lock (Caching.downloads)
								Caching.downloads[url + "#" + version] = body;
					}
					else
						errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
					data = body;
				}
			}
			catch (Exception e)
			{
				errorValue = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				done = true;
			}
		}

		internal static void WaitForPending(float seconds)
		{
			Task[] tasks;
			lock (pending)
			{
				pending.RemoveAll(t => t.IsCompleted);
				tasks = pending.ToArray();
			}
			if (tasks.Length > 0)
				Task.WaitAll(tasks, TimeSpan.FromSeconds(seconds));
		}

		public string url { get; }
		public bool isDone => done;
		/// <summary>
		/// This stub reports only 0 while the request runs and 1 once it is done, unlike Unity,
		/// which reports intermediate download progress.
		/// </summary>
		public float progress => done ? 1f : 0f;
		public string error => done ? errorValue : null;
		public byte[] bytes => done ? data : new byte[0];
		public override bool keepWaiting => !done;

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D result = new Texture2D(2, 2);
				result.LoadImage(bytes);
				return result;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!done || errorValue != null)
					return null;
				if (!bundleMade)
				{
					bundleMade = true;
					bundle = AssetBundle.Open(url, data);
				}
				return bundle;
			}
		}

		/// <summary>
		/// Disposing does nothing in this stub: the background request keeps running and its data
		/// stays held. Unity's Dispose aborts a running download and releases the request's
		/// resources.
		/// </summary>
		public void Dispose()
		{
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, version);
	}

	public sealed class AssetBundle : Object
	{
		internal static readonly HashSet<string> loaded = new HashSet<string>();
		internal byte[] data;

		AssetBundle()
		{
		}

		internal static AssetBundle Open(string url, byte[] data)
		{
			string file = url.Split('?')[0].TrimEnd('/');
			string bundleName = file.Substring(file.LastIndexOf('/') + 1);
			if (!loaded.Add(bundleName))
			{
				Debug.LogError("The AssetBundle '" + url + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			return new AssetBundle { name = bundleName, data = data };
		}

		public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

		public Object LoadAsset(string name, Type type)
		{
			if (destroyed || !EngineHost.bundleAssets.TryGetValue(EngineHost.BundleKey(this.name, name), out Object asset))
				return null;
			if (type.IsInstanceOfType(asset))
				return asset;
			return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		public string[] GetAllScenePaths() => new string[0];	// the bundles served here hold assets, no scenes

		/// <summary>
		/// The unloadAllLoadedObjects argument is ignored here, so assets already taken from the
		/// bundle stay usable. In Unity, passing true also destroys every object loaded from the
		/// bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (destroyed)
				return;
			destroyed = true;
			loaded.Remove(name);
		}
	}

	public static class Caching
	{
		internal static readonly Dictionary<string, byte[]> downloads = new Dictionary<string, byte[]>();

		public static bool ready => true;

		public static bool CleanCache()
		{
			lock (downloads)
				downloads.Clear();
			return true;
		}
	}
}
