// Stands in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): there is no Java here, so calls do nothing.
using System;

namespace UnityEngine
{
	public partial class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string method, params object[] args) { }
		public T Call<T>(string method, params object[] args) { return default(T); }
		public T CallStatic<T>(string method, params object[] args) { return default(T); }
		public T GetStatic<T>(string field) { return default(T); }
		public void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
