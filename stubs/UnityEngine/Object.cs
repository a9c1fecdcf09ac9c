// Stands in for UnityEngine.Object: name, fake null, Destroy, Instantiate (deep copy), FindObjectOfType.
using System;
using System.Linq;

namespace UnityEngine
{
	public partial class Object
	{
		static int sNextId;
		internal int mId = ++sNextId;
		internal bool mDestroyed;
		internal string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }
		public int GetInstanceID() { return mId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && mDestroyed); }
		public override int GetHashCode() { return mId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (!IsNull(o)) Engine.QueueDestroy(o, t); }
		public static void DestroyImmediate(Object o) { if (!IsNull(o)) Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			// A child object here marks its root to be kept, unlike Unity, which only warns that
			// DontDestroyOnLoad works on root objects and leaves the object unmarked.
			if (go != null) go.transform.root.gameObject.mKeep = true;
		}

		public static Object Instantiate(Object o, Vector3 pos, Quaternion rot) { return Engine.Clone(o, pos, rot); }
		public static T Instantiate<T>(T o) where T : Object { return (T)Engine.Clone(o, null, null); }

		public static Object FindObjectOfType(Type t) { return Engine.Find(t).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type t) { return Engine.Typed(Engine.Find(t), t); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}
}
