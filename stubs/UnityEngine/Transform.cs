// Stand-in for the Unity engine (UnityEngine): Transform, the hierarchy with simple TRS (position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mPos, mScale = Vector3.one;
		Quaternion mRot = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return mPos; } set { mPos = value; } }
		public Quaternion localRotation { get { return mRot; } set { mRot = value; } }
		public Vector3 localScale { get { return mScale; } set { mScale = value; } }
		public Vector3 localEulerAngles { get { return mRot.eulerAngles; } set { mRot = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return mParent == null ? mPos : mParent.TransformPoint(mPos); }
			set { mPos = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mRot : mParent.rotation * mRot; }
			set { mRot = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		/// <summary>
		/// Multiplies the scales axis by axis and leaves rotation out. Unity derives lossyScale
		/// from the world matrix, so the two differ under a rotated parent with uneven scale.
		/// </summary>
		public Vector3 lossyScale { get { return mParent == null ? mScale : Vector3.Scale(mParent.lossyScale, mScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = mPos + mRot * Vector3.Scale(mScale, p);
			return mParent == null ? v : mParent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(mRot) * ((mParent == null ? p : mParent.InverseTransformPoint(p)) - mPos);
			return new Vector3(Div(v.x, mScale.x), Div(v.y, mScale.y), Div(v.z, mScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (value == mParent) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				Attach(value);
				position = p;
				rotation = r;
				var ps = mParent == null ? Vector3.one : mParent.lossyScale;
				mScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				Engine.Refresh(mGO);
			}
		}
		internal void Attach(Transform p)
		{
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = p;
			if (p != null) p.mChildren.Add(this);
		}

		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		// Unity 4 name; on a placeholder the missing children along the path are made.
		public Transform FindChild(string name) { return Walk(name, true); }
		internal Transform Walk(string path, bool make)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				var next = t.mChildren.Find(c => !c.mDead && c.mGO.name == part);
				if (next == null && make && t.mGO.mPlaceholder) next = Engine.MakePlaceholder(part, t).transform;
				if (next == null) return null;
				t = next;
			}
			return t;
		}
	}
}
