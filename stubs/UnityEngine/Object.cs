// Stand-in for the Unity engine (UnityEngine): Object with Unity's null rule, GameObject, Component, Behaviour,
// MonoBehaviour and coroutines. The frame loop, lifecycle and placeholders live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDead;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		internal static bool Dead(Object o) { return (object)o == null || o.mDead; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && mDead; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject || original is Component) return Engine.Clone(original);
			// Objects other than game objects and components are copied here as a shallow copy of
			// every field, with reference fields shared with the original; Unity's Instantiate
			// instead builds a new object from the original's serialized data.
			var copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
		public static void DontDestroyOnLoad(Object target)
		{
			var g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.mKeep = true;
		}
		public static Object FindObjectOfType(Type type)
		{
			foreach (var g in Engine.sObjects.ToArray())
			{
				if (g.mDead || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) return g;
				foreach (var c in g.mComps) if (!c.mDead && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComps = new List<Component>();
		internal bool mActive = true, mAsset, mPlaceholder, mKeep, mDying;
		internal int mDepth;
		readonly Transform mTrans;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			mAsset = asset;
			mTrans = new Transform { mGO = this };
			mComps.Add(mTrans);
			if (!asset) Engine.sObjects.Add(this);
		}

		public Transform transform { get { return mTrans; } }
		public int layer { get; set; }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy { get { return mActive && (mTrans.mParent == null || mTrans.mParent.mGO.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (mActive == value) return;
			mActive = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		public Component GetComponent(Type type)
		{
			foreach (var c in mComps) if (!c.mDead && type.IsInstanceOfType(c)) return c;
			// When a placeholder object has no live component of the type, this stub adds one and
			// returns it; Unity's GetComponent returns null when the component is absent.
			return mPlaceholder && !type.IsAbstract && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && !mDead ? AddComponent(type) : null;
		}
		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component GetComponentInChildren(Type type)
		{
			var list = new List<Component>();
			Collect(type, false, list, true);
			// Likewise, when nothing in a placeholder's active tree matches, the component is
			// added to the placeholder itself; Unity would return null.
			return list.Count > 0 ? list[0] : mPlaceholder ? GetComponent(type) : null;
		}
		public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren(typeof(T)) as T; }
		public T[] GetComponents<T>() where T : Component
		{
			var list = new List<T>();
			foreach (var c in mComps) if (!c.mDead && c is T t) list.Add(t);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var list = new List<Component>();
			Collect(typeof(T), includeInactive, list, false);
			return list.ConvertAll(c => (T)c).ToArray();
		}
		void Collect(Type type, bool inactive, List<Component> list, bool first)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (var c in mComps) if (!c.mDead && type.IsInstanceOfType(c)) { list.Add(c); if (first) return; }
			foreach (var t in mTrans.mChildren.ToArray()) { t.mGO.Collect(type, inactive, list, first); if (first && list.Count > 0) return; }
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.Send(this, methodName, value, false) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.Send(this, methodName, parameter, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public static GameObject Find(string name)
		{
			var parts = name.Trim('/').Split('/');
			var rest = string.Join("/", parts, 1, parts.Length - 1);
			foreach (var g in Engine.sObjects.ToArray())
			{
				if (g.mDead || g.name != parts[0] || !g.activeInHierarchy) continue;
				var t = rest.Length == 0 ? g.mTrans : g.mTrans.Walk(rest, false);
				if (t != null && t.mGO.activeInHierarchy) return t.mGO;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject mGO;

		public GameObject gameObject { get { return mGO; } }
		public Transform transform { get { return mGO.transform; } }
		public override string name { get { return mGO.name; } set { mGO.name = value; } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public Component GetComponent(Type type) { return mGO.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return mGO.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return mGO.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : Component { return mGO.GetComponentInChildren<T>(); }
		public T[] GetComponents<T>() where T : Component { return mGO.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return mGO.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return mGO.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGO.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGO.SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGO.BroadcastMessage(methodName, parameter, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { mGO.BroadcastMessage(methodName, null, options); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set { if (mEnabled == value) return; mEnabled = value; if (this is MonoBehaviour b && mGO != null) Engine.Refresh(b); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mLive, mStarted, mQueued;
		internal readonly List<Coroutine> mRoutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(routine);
			if (mDead || !mGO.activeInHierarchy || mGO.mAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				c.mDone = true;
				return c;
			}
			mRoutines.Add(c);
			c.Advance();
			return c;
		}
		public void StopAllCoroutines()
		{
			foreach (var c in mRoutines) c.mDone = true;
			mRoutines.Clear();
		}
		internal void StepRoutines()
		{
			foreach (var c in mRoutines.ToArray())
			{
				if (mDead || !mGO.activeInHierarchy) return;
				if (!c.mDone && c.Ready()) c.Advance();
			}
			mRoutines.RemoveAll(c => c.mDone);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		object mWait;
		int mFrame;
		float mUntil;
		internal bool mDone;

		internal Coroutine(IEnumerator routine) { mStack.Push(routine); }

		internal bool Ready()
		{
			if (Engine.sFrame <= mFrame) return false;
			if (mWait is WaitForSeconds) return Time.time >= mUntil;
			if (mWait is WWW w) return w.isDone;
			if (mWait is Coroutine c) return c.mDone;
			return true;
		}

		internal void Advance()
		{
			while (mStack.Count > 0)
			{
				var e = mStack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Engine.LogException(ex); break; }
				if (!more) { mStack.Pop(); continue; }
				var y = e.Current;
				if (y is IEnumerator inner) { mStack.Push(inner); continue; }
				mWait = y;
				mFrame = Engine.sFrame;
				if (y is WaitForSeconds ws) mUntil = Time.time + ws.mSeconds;
				return;
			}
			mStack.Clear();
			mDone = true;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
