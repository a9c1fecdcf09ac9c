// Stands in for UnityEngine.Component and Behaviour: the parts every script reaches through its GameObject.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject mGo;
		internal bool mAwoken, mStarted, mRoot;

		public GameObject gameObject { get { return mGo; } }
		public Transform transform { get { return mGo.transform; } }
		public override string name { get { return mGo.name; } set { mGo.name = value; } }
		public string tag { get { return mGo.tag; } set { mGo.tag = value; } }
		public bool CompareTag(string t) { return mGo.CompareTag(t); }

		public Component GetComponent(Type t) { return mGo.GetComponent(t); }
		public T GetComponent<T>() { return mGo.GetComponent<T>(); }
		public Component GetComponent(string type) { return mGo.GetComponent(type); }
		public Component[] GetComponents(Type t) { return mGo.GetComponents(t); }
		public T[] GetComponents<T>() { return mGo.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t) { return mGo.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() { return mGo.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return mGo.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGo.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type t) { return mGo.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return mGo.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return mGo.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string method) { mGo.SendMessage(method); }
		public void SendMessage(string method, object value) { mGo.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions options) { mGo.SendMessage(method, options); }
		public void SendMessage(string method, object value, SendMessageOptions options) { mGo.SendMessage(method, value, options); }
		public void BroadcastMessage(string method) { mGo.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object value) { mGo.BroadcastMessage(method, value); }
		public void BroadcastMessage(string method, SendMessageOptions options) { mGo.BroadcastMessage(method, options); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options) { mGo.BroadcastMessage(method, value, options); }
		public void SendMessageUpwards(string method) { mGo.SendMessageUpwards(method); }
		public void SendMessageUpwards(string method, object value) { mGo.SendMessageUpwards(method, value); }
		public void SendMessageUpwards(string method, object value, SendMessageOptions options) { mGo.SendMessageUpwards(method, value, options); }

		public Renderer renderer { get { return mGo.renderer; } }
		public AudioSource audio { get { return mGo.audio; } }
		public Collider collider { get { return mGo.collider; } }
		public ParticleSystem particleSystem { get { return mGo.particleSystem; } }
		public Camera camera { get { return mGo.camera; } }
	}

	public partial class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (mAwoken && mGo.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && mGo.activeInHierarchy; } }
	}
}
