// Stand-in for the Unity engine (UnityEngine): WWW (real HTTP to loopback only, polled through isDone; a host name that the
// host map sends to this machine is asked there over plain HTTP, whatever the URL's scheme), WWWForm,
// Caching (in memory) and AssetBundle (the stand-in's plain format: a zip of named entries; an empty entry is a blank
// placeholder typed by its extension, a .bytes/.txt entry a TextAsset, a .prefab entry may list components to add).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient sHttp = new HttpClient();
		readonly string mUrl;
		Task<byte[]> mTask;
		string mCacheKey, mError;
		byte[] mBytes;
		bool mDone;
		AssetBundle mBundle;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			mUrl = url;
			Start(form == null ? null : new FormUrlEncodedContent(form.mFields));
		}
		WWW(string url, string cacheKey) { mUrl = url; mCacheKey = cacheKey; }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			var www = new WWW(url, url + "#" + version);
			byte[] cached;
			if (Caching.sCache.TryGetValue(www.mCacheKey, out cached)) { www.mBytes = cached; www.mDone = true; }
			else www.Start(null);
			return www;
		}

		void Start(HttpContent content)
		{
			Uri uri;
			if (!Uri.TryCreate(mUrl, UriKind.Absolute, out uri)) { Fail("Malformed URL: " + mUrl); return; }
			foreach (var pair in (Engine.HostMap ?? "").Split(';'))
			{
				var kv = pair.Split('=');
				if (kv.Length == 2 && kv[0].Trim().Equals(uri.Host, StringComparison.OrdinalIgnoreCase))
				{
					uri = new UriBuilder(uri) { Scheme = "http", Host = kv[1].Split(':')[0].Trim(), Port = kv[1].Contains(":") ? int.Parse(kv[1].Split(':')[1]) : uri.Port }.Uri;
					break;
				}
			}
			// Unity would send the request to any host; this stub sends none and instead reports
			// the request as done at once, with this message as its error.
			if (!uri.IsLoopback) { Fail("Refused: " + uri.Host + " is not a loopback address (not sent)"); return; }
			mTask = Fetch(uri, content);
		}
		void Fail(string error) { mError = error; mDone = true; }

		static async Task<byte[]> Fetch(Uri uri, HttpContent content)
		{
			using (var r = content == null ? await sHttp.GetAsync(uri) : await sHttp.PostAsync(uri, content))
			{
				if (!r.IsSuccessStatusCode) throw new HttpRequestException((int)r.StatusCode + " " + r.ReasonPhrase);
				return await r.Content.ReadAsByteArrayAsync();
			}
		}

		public string url { get { return mUrl; } }
		public bool isDone
		{
			get
			{
				// The answer comes from this machine: a poll waits for it (30 s at most), so it arrives on the
				// frame after the request however fast the frames run.
				if (!mDone && mTask != null) ((IAsyncResult)mTask).AsyncWaitHandle.WaitOne(30000);
				if (mDone || mTask == null || !mTask.IsCompleted) return mDone;
				mDone = true;
				if (mTask.Status == TaskStatus.RanToCompletion)
				{
					mBytes = mTask.Result;
					if (mCacheKey != null) Caching.sCache[mCacheKey] = mBytes;
				}
				else mError = mTask.Exception?.GetBaseException().Message ?? "cancelled";
				return true;
			}
		}
		public string error { get { return isDone ? mError : null; } }
		public byte[] bytes { get { return isDone && mBytes != null ? mBytes : new byte[0]; } }
		public string text
		{
			get
			{
				var b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public AssetBundle assetBundle
		{
			get
			{
				if (mBundle == null && isDone && mError == null && mBytes != null) mBundle = AssetBundle.Read(mBytes, mUrl);
				return mBundle;
			}
		}
		public void Dispose() { }
	}

	public static class Caching
	{
		internal static readonly Dictionary<string, byte[]> sCache = new Dictionary<string, byte[]>();
		/// <summary>
		/// Always true in this stub, while Unity's Caching.ready can be false until its cache is
		/// ready for use.
		/// </summary>
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { return sCache.ContainsKey(url + "#" + version); }
		public static bool CleanCache() { sCache.Clear(); return true; }
	}

	// A zip of named entries. An empty entry is a blank placeholder typed by its extension (.prefab GameObject,
	// .wav/.ogg/.mp3 AudioClip, .png Texture2D, .bytes/.txt TextAsset); a non-empty .prefab holds lines
	// "childPath|TypeName" or "TypeName" naming components to add. mainAsset is the first entry.
	public sealed class AssetBundle : Object
	{
		readonly List<KeyValuePair<string, byte[]>> mEntries = new List<KeyValuePair<string, byte[]>>();
		readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>();
		bool mUnloaded;

		internal static AssetBundle Read(byte[] data, string url)
		{
			var ab = new AssetBundle { name = Path.GetFileName(url) };
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (var e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						var ms = new MemoryStream();
						using (var s = e.Open()) s.CopyTo(ms);
						ab.mEntries.Add(new KeyValuePair<string, byte[]>(e.FullName, ms.ToArray()));
					}
			}
			catch (InvalidDataException) { Debug.LogError("The asset bundle '" + url + "' can't be loaded."); return null; }
			return ab;
		}

		Object Get(KeyValuePair<string, byte[]> entry)
		{
			Object o;
			if (mLoaded.TryGetValue(entry.Key, out o)) return o;
			string name = Path.GetFileNameWithoutExtension(entry.Key), ext = Path.GetExtension(entry.Key).ToLowerInvariant();
			var data = entry.Value;
			if (ext == ".prefab") o = Prefab(name, data);
			else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") o = new AudioClip();
			else if (ext == ".png" || ext == ".jpg") o = new Texture2D();
			else o = new TextAsset(data);
			o.name = name;
			return mLoaded[entry.Key] = o;
		}

		internal static GameObject Prefab(string name, byte[] data)
		{
			var g = Engine.MakePlaceholder(name, null, true);
			foreach (var raw in Encoding.UTF8.GetString(data).Split('\n'))
			{
				var line = raw.Trim();
				if (line.Length == 0) continue;
				int bar = line.IndexOf('|');
				var target = bar < 0 ? g : g.transform.FindChild(line.Substring(0, bar)).gameObject;
				var typeName = line.Substring(bar + 1).Trim();
				var type = FindType(typeName);
				if (type == null) Debug.LogError("Prefab " + name + ": unknown type " + typeName);
				else target.GetComponent(type);
			}
			return g;
		}

		static Type FindType(string name)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = a.GetType(name, false);
				if (t != null) return t;
				Type[] all;
				try { all = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { all = e.Types; }
				foreach (var x in all) if (x != null && x.Name == name && typeof(Component).IsAssignableFrom(x)) return x;
			}
			return null;
		}

		public Object mainAsset { get { return mUnloaded || mEntries.Count == 0 ? null : Get(mEntries[0]); } }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			if (mUnloaded) return null;
			foreach (var e in mEntries)
			{
				var n = e.Key.Substring(0, e.Key.Length - Path.GetExtension(e.Key).Length);
				if (n != name && Path.GetFileName(n) != name) continue;
				var o = Get(e);
				if (type.IsInstanceOfType(o)) return o;
			}
			return null;
		}
		public Object[] LoadAll(Type type)
		{
			var list = new List<Object>();
			if (!mUnloaded) foreach (var e in mEntries) { var o = Get(e); if (type.IsInstanceOfType(o)) list.Add(o); }
			return list.ToArray();
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			mUnloaded = true;
			if (unloadAllLoadedObjects) foreach (var o in mLoaded.Values) DestroyImmediate(o);
		}
	}
}
