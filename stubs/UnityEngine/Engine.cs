// Stand-in for the Unity engine (UnityEngine): the host side of the engine. Frame loop, object registry,
// lifecycle messages (Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy), SendMessage by reflection,
// Instantiate, Destroy, scene loading, placeholders for unwritten prefabs, and the settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> sStarts = new List<MonoBehaviour>();
		static readonly List<Object> sDestroys = new List<Object>();
		static readonly List<Action> sPosted = new List<Action>();
		static readonly Dictionary<int, Action> sScenes = new Dictionary<int, Action>();
		internal static int sFrame, sPendingLevel = -1, sLoadedLevel;
		const int MaxPlaceholderDepth = 3;

		// Settings (see the README); initialised from environment variables.
		public static SystemLanguage Language { get; set; } = Parse("WS_LANGUAGE", SystemLanguage.English);
		public static RuntimePlatform Platform { get; set; } = Parse("WS_PLATFORM", RuntimePlatform.Android);
		public static string PlayerPrefsPath { get; set; } = Environment.GetEnvironmentVariable("WS_PLAYERPREFS");
		public static string HostMap { get; set; } = Environment.GetEnvironmentVariable("WS_HOSTMAP")
			?? "api.game.example=127.0.0.1:5123;assets.game.example=127.0.0.1:5123";
		public static string DeviceId { get; set; } = Environment.GetEnvironmentVariable("WS_DEVICE_ID") ?? "device-1";
		static string sResources = Environment.GetEnvironmentVariable("WS_RESOURCES");
		public static string ResourcesPath
		{
			get { return sResources ?? (sResources = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory)); }
			set { sResources = value; }
		}
		public static bool QuitRequested { get; set; }

		static T Parse<T>(string env, T dflt) where T : struct
		{
			T v;
			return Enum.TryParse(Environment.GetEnvironmentVariable(env), true, out v) ? v : dflt;
		}
		static string FindUp(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
			return null;
		}

		public static void RegisterScene(int index, Action build) { sScenes[index] = build; }
		public static void Post(Action a) { lock (sPosted) sPosted.Add(a); }
		public static GameObject[] RootObjects { get { return sObjects.FindAll(g => !g.mDead && g.transform.mParent == null).ToArray(); } }
		// A path from a root object; "name#N" is the Nth (from 0) of the children so named.
		public static GameObject FindPath(string path)
		{
			var parts = path.Trim('/').Split('/');
			foreach (var g in RootObjects)
			{
				if (g.name != parts[0]) continue;
				var t = g.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = parts[i].Length == 0 ? t : Nth(t, parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}
		static Transform Nth(Transform t, string part)
		{
			int n, hash = part.LastIndexOf('#');
			if (hash > 0 && int.TryParse(part.Substring(hash + 1), out n)) part = part.Substring(0, hash); else n = 0;
			var named = t.mChildren.FindAll(c => !c.mDead && c.mGO.name == part);
			return n < named.Count ? named[n] : null;
		}
		public static GameObject CreatePlaceholder(string name) { return MakePlaceholder(name, null); }

		public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

		public static void Step()
		{
			sFrame++;
			Time.NextFrame();
			Input.NextFrame();
			Action[] posted;
			lock (sPosted) { posted = sPosted.ToArray(); sPosted.Clear(); }
			foreach (var a in posted) Guard(a);

			var keep = new List<MonoBehaviour>();
			for (int i = 0; i < sStarts.Count; i++)
			{
				var b = sStarts[i];
				if (b.mDead || b.mStarted) continue;
				if (!b.mLive) { keep.Add(b); continue; }
				b.mStarted = true;
				b.mQueued = false;
				Call(b, "Start");
			}
			sStarts = keep;

			Each("Update");
			foreach (var b in sBehaviours.ToArray()) if (!b.mDead && b.mRoutines.Count > 0) b.StepRoutines();
			Each("LateUpdate");
			Flush();
			if (sPendingLevel >= 0) LoadLevelNow();
		}

		static void Each(string message)
		{
			foreach (var b in sBehaviours.ToArray())
				if (b.mStarted && b.mLive && !b.mDead) Call(b, message);
		}

		// Clears everything for a fresh start (tests): every object, time, input, posted actions, prefs, caches, scenes.
		public static void Reset()
		{
			// OnDestroy handlers may make new objects (lazy singletons): they go too.
			for (int pass = 0; pass < 5 && RootObjects.Length > 0; pass++) { foreach (var g in RootObjects) Kill(g); Flush(); }
			sObjects.Clear(); sBehaviours.Clear(); sStarts.Clear(); sDestroys.Clear(); sScenes.Clear();
			lock (sPosted) sPosted.Clear();
			sFrame = 0; sPendingLevel = -1; sLoadedLevel = 0; QuitRequested = false;
			Time.Reset(); Input.Reset(); Random.Reset(); PlayerPrefs.Reset(); Resources.sCache.Clear(); Caching.CleanCache();
		}

		internal static void LoadLevelNow()
		{
			int level = sPendingLevel;
			sPendingLevel = -1;
			foreach (var g in RootObjects) if (!g.mKeep) Kill(g);
			Flush();
			sLoadedLevel = level;
			Action build;
			if (sScenes.TryGetValue(level, out build)) Guard(build);
			else Debug.LogError("Level " + level + " is not registered.");
			foreach (var g in RootObjects) if (g.mKeep) Send(g, "OnLevelWasLoaded", level, true);
		}

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { LogException(e); }
		}
		// Logged with the stack, without the reflection frames of the message call.
		internal static void LogException(Exception e)
		{
			var lines = new List<string>(e.ToString().Split('\n'));
			lines.RemoveAll(l => l.Contains(" System.Reflection.") || l.Contains(" InvokeStub_") || l.Contains(" UnityEngine.Engine.Invoke("));
			Debug.LogError(string.Join("\n", lines).TrimEnd());
		}

		// ---- lifecycle ----

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (Object.Dead(g) || type.IsAbstract || IsBase(type) || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add " + type + " to " + (g == null ? "null" : g.name));
				return null;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !g.mComps.Exists(c => r.m_Type0.IsInstanceOfType(c))) AddComponent(g, r.m_Type0);
			var comp = Create(g, type);
			if (g.mPlaceholder) Fill(comp);
			if (comp is MonoBehaviour b) Refresh(b);
			return comp;
		}

		static Component Create(GameObject g, Type type)
		{
			var comp = (Component)Activator.CreateInstance(type, true);
			comp.mGO = g;
			g.mComps.Add(comp);
			if (comp is MonoBehaviour b && !g.mAsset) sBehaviours.Add(b);
			return comp;
		}

		internal static void Refresh(GameObject g)
		{
			foreach (var c in g.mComps.ToArray()) if (c is MonoBehaviour b) Refresh(b);
			foreach (var t in g.transform.mChildren.ToArray()) Refresh(t.mGO);
		}

		internal static void Refresh(MonoBehaviour b)
		{
			if (b.mDead) return;
			var g = b.mGO;
			bool active = g.activeInHierarchy && !g.mAsset;
			if (active && !b.mAwoken) { b.mAwoken = true; Call(b, "Awake"); }
			if (b.mDead) return;
			bool live = active && b.mEnabled;
			if (!active) b.StopAllCoroutines();
			if (live != b.mLive) { b.mLive = live; Call(b, live ? "OnEnable" : "OnDisable"); }
			if (b.mLive && !b.mStarted && !b.mQueued) { b.mQueued = true; sStarts.Add(b); }
		}

		internal static void Destroy(Object o, bool now)
		{
			if (Object.Dead(o)) return;
			if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (now) Kill(o); else if (!sDestroys.Contains(o)) sDestroys.Add(o);
		}

		static void Flush()
		{
			while (sDestroys.Count > 0)
			{
				var list = sDestroys.ToArray();
				sDestroys.Clear();
				foreach (var o in list) Kill(o);
			}
		}

		static void Kill(Object o)
		{
			if (Object.Dead(o)) return;
			var g = o as GameObject;
			if (g == null)
			{
				if (o is Component c) { KillComponent(c); c.mGO.mComps.Remove(c); }
				o.mDead = true;
				return;
			}
			if (g.mDying) return;
			g.mDying = true;
			foreach (var c in g.mComps.ToArray()) if (!(c is Transform)) KillComponent(c);
			foreach (var t in g.transform.mChildren.ToArray()) Kill(t.mGO);
			g.transform.Attach(null);
			g.transform.mDead = true;
			g.mDead = true;
			sObjects.Remove(g);
		}

		static void KillComponent(Component c)
		{
			if (c.mDead) return;
			if (c is MonoBehaviour b)
			{
				if (b.mLive) { b.mLive = false; Call(b, "OnDisable"); }
				if (b.mAwoken) Call(b, "OnDestroy");
				b.StopAllCoroutines();
				sBehaviours.Remove(b);
			}
			c.mDead = true;
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static void Call(MonoBehaviour b, string message)
		{
			MethodInfo m;
			var key = (b.GetType(), message);
			if (!sMethods.TryGetValue(key, out m))
			{
				for (var t = b.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethod(message, Declared, null, Type.EmptyTypes, null);
				sMethods[key] = m;
			}
			if (m != null) Invoke(b, m, null);
		}

		static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				var r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (r is IEnumerator e) b.StartCoroutine(e);
			}
			catch (Exception e) { LogException(e); }
		}

		// SendMessage/BroadcastMessage: every behaviour of an active object with a method of that name (any
		// visibility) taking the argument or nothing. Returns whether some receiver was found.
		internal static bool Send(GameObject g, string name, object value, bool children)
		{
			if (g.mDead || !g.activeInHierarchy) return false;
			bool found = false;
			foreach (var c in g.mComps.ToArray())
			{
				if (c.mDead || !(c is MonoBehaviour b)) continue;
				bool withArg;
				var m = FindMessage(b.GetType(), name, value, out withArg);
				if (m == null) continue;
				found = true;
				Invoke(b, m, withArg ? new[] { value } : null);
			}
			if (children)
				foreach (var t in g.transform.mChildren.ToArray()) found |= Send(t.mGO, name, value, true);
			return found;
		}

		static MethodInfo FindMessage(Type t, string name, object value, out bool withArg)
		{
			for (; t != null; t = t.BaseType)
			{
				MethodInfo m0 = null, m1 = null;
				foreach (var m in t.GetMethods(Declared))
				{
					if (m.Name != name) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0) m0 = m;
					else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) m1 = m;
				}
				withArg = m1 != null && (value != null || m0 == null);
				if (withArg) return m1;
				if (m0 != null) return m0;
			}
			withArg = false;
			return null;
		}

		// ---- Instantiate: copies the tree and the components' fields, re-pointing references into the copy ----

		static readonly object Skip = new object();

		internal static Object Clone(Object original)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<Component>();
			var src = original as GameObject ?? ((Component)original).gameObject;
			var root = CopyTree(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			foreach (var c in pairs) CopyFields(c, (Component)map[c], map);
			Refresh(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			var g = new GameObject(src.name) { mActive = src.mActive, mPlaceholder = src.mPlaceholder, mDepth = src.mDepth, layer = src.layer };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			g.transform.Attach(parent);
			foreach (var c in src.mComps)
			{
				if (c is Transform || c.mDead) continue;
				map[c] = Create(g, c.GetType());
				pairs.Add(c);
			}
			foreach (var t in src.transform.mChildren.ToArray()) if (!t.mDead) CopyTree(t.mGO, g.transform, map, pairs);
			return g;
		}

		static bool IsBase(Type t) { return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object); }

		/// <summary>
		/// Copies every declared field below the engine base classes, private and non-serialized
		/// ones included; Unity's Instantiate copies only serialized fields, so the copy's other
		/// fields keep the values its initializers give.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != null && !IsBase(t); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
				{
					var v = Remap(f.GetValue(from), map);
					if (v != Skip) f.SetValue(to, v);
				}
			if (from is Behaviour b) ((Behaviour)to).mEnabled = b.mEnabled;
		}

		// Engine objects are re-pointed into the copy; arrays and List<T> are copied; delegates and other
		// collections are not copied (the copy keeps its own initial value, as Unity does not serialize them).
		static object Remap(object v, Dictionary<object, object> map)
		{
			object m;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (v is Delegate) return Skip;
			if (v is Array a)
			{
				var copy = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) { var e = Remap(a.GetValue(i), map); copy.SetValue(e == Skip ? null : e, i); }
				return copy;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) { var r = Remap(e, map); list.Add(r == Skip ? null : r); }
				return list;
			}
			return v is IEnumerable ? Skip : v;
		}

		// ---- placeholders: content Unity would have deserialized from unwritten prefabs and scenes ----

		internal static GameObject MakePlaceholder(string name, Transform parent, bool asset = false)
		{
			var g = new GameObject(name, parent != null ? parent.mGO.mAsset : asset) { mPlaceholder = true };
			if (parent != null)
			{
				g.mDepth = parent.mGO.mDepth + 1;
				g.transform.Attach(parent);
				g.layer = parent.mGO.layer;
			}
			return g;
		}

		internal static Object Blank(Type type, string name)
		{
			if (type == null || type == typeof(Object) || type == typeof(GameObject)) return MakePlaceholder(name, null, true);
			if (typeof(Component).IsAssignableFrom(type)) return MakePlaceholder(name, null, true).GetComponent(type);
			if (type.IsAbstract) type = typeof(Texture).IsAssignableFrom(type) ? typeof(Texture2D) : typeof(TextAsset);
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		// Null serialized fields (public or [SerializeField], not [HideInInspector]) of a Component or GameObject
		// type, and null slots of arrays that the code sized, get blank placeholder children named after the field;
		// a null serialized array becomes empty (Unity's deserializer leaves none null).
		static void Fill(Component comp)
		{
			var g = comp.mGO;
			if (g.mDepth >= MaxPlaceholderDepth) return;
			var own = comp.GetType();
			for (var t = own; t != null && !IsBase(t); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector))
						|| f.IsNotSerialized || f.IsInitOnly) continue;
					var ft = f.FieldType;
					if (Fillable(ft, own)) { if (f.GetValue(comp) == null) f.SetValue(comp, FillOne(g, f.Name, ft)); }
					else if (ft.IsArray && f.GetValue(comp) == null) f.SetValue(comp, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsArray && Fillable(ft.GetElementType(), own) && f.GetValue(comp) is Array a)
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue(i) == null) a.SetValue(FillOne(g, f.Name + i, ft.GetElementType()), i);
				}
		}

		static bool Fillable(Type ft, Type own)
		{
			return (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) && !ft.IsAssignableFrom(own);
		}

		static object FillOne(GameObject g, string name, Type ft)
		{
			var child = MakePlaceholder(name, g.transform);
			if (ft == typeof(GameObject)) return child;
			if (ft == typeof(Transform)) return child.transform;
			return child.AddComponent(ft);
		}
	}
}
