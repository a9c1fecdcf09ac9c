// Stands in for UnityEngine.GameObject: components, active state, messages, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed partial class GameObject : Object
	{
		internal List<Component> mComps = new List<Component>();
		internal bool mActive = true, mKeep, mAsset;
		Transform mTransform;
		/// <summary>
		/// Any string can be assigned here, unlike Unity, whose tag setter throws when the tag is
		/// not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, unlike Unity, which only accepts layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			mName = name;
			mAsset = Engine.sBuildingAsset;
			mTransform = new Transform();
			mTransform.mGo = this;
			mComps.Add(mTransform);
			Engine.Register(this);
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy { get { return mActive && !mAsset && !mDestroyed && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (mActive == value) return;
			bool was = activeInHierarchy;
			mActive = value;
			bool now = activeInHierarchy;
			if (was && !now) Engine.Deactivated(this);
			else if (!was && now) Engine.Activated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) { return Engine.AddComponent(this, t); }

		internal static bool Is(Component c, Type t) { return !c.mDestroyed && t.IsInstanceOfType(c); }
		public Component GetComponent(Type t) { return mComps.FirstOrDefault(c => Is(c, t)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return mComps.Where(c => Is(c, typeof(T))).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> Tree(bool inactive)
		{
			if (!inactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in mTransform.mChildren.ToList())
				foreach (GameObject g in c.gameObject.Tree(inactive)) yield return g;
		}
		IEnumerable<Component> InChildren(Type t, bool inactive) { return Tree(inactive).SelectMany(g => g.mComps.Where(c => Is(c, t)).ToList()); }
		public Component GetComponentInChildren(Type t) { return InChildren(t, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return InChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver! (" + name + ")");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}
}
