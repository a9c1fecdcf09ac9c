// Stands in for UnityEngine.Component and Behaviour: the parts every script reaches through its GameObject.

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject mGo;
		internal bool mAwoken, mStarted, mRoot;

		public GameObject gameObject { get { return mGo; } }
		public Transform transform { get { return mGo.transform; } }
		public override string name { get { return mGo.name; } set { mGo.name = value; } }
		public string tag { get { return mGo.tag; } }

		public T GetComponent<T>() { return mGo.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGo.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGo.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGo.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string method) { mGo.SendMessage(method); }
		public void SendMessage(string method, object value) { mGo.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions options) { mGo.SendMessage(method, value, options); }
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
