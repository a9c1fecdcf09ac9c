// Stands in for Unity's player: the host API that the start program and tests drive, and the engine's inner work.
// Host API (all static on UnityEngine.Engine):
//   Reset()                                   drop every object, time, input, scene/prefab tables, inspector tables
//   Scenes[name] = () => { Create(...); }     scene table; Load(name) builds one now, Application.LoadLevel at frame end
//   Prefabs[path] = () => Create(...)         prefab table for Resources.Load (built as an inactive asset, then cloned)
//   Asset(name, params Type[])                such an asset now (e.g. as an inspector value for a prefab field)
//   Create(name, params Type[])               root object with those scripts; inspector fields filled before Awake
//                                             (game scripts FillDepth levels deep; engine/NGUI parts and blank art always)
//   Values["Type.field"] = v (or Func<object>, or Func<Component, object> given the owner), Sizes["Type.field"] = n   inspector values / array sizes for filling
//   Step(), Run(seconds)                      one frame of 1/30 s, or frames for that long
//   SetMouse(x, y), Touches, PressKey(k)      input
//   Objects()                                 the active GameObjects; Errors: exceptions and errors logged
//   Pause(bool), Verbose (Debug.Log to stderr), QuitRequested
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>
		/// Every frame lasts exactly this long here, where Unity's frame time varies from frame to
		/// frame.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
		public static Dictionary<string, object> Values = new Dictionary<string, object>();
		public static Dictionary<string, int> Sizes = new Dictionary<string, int>();
		public static List<string> Errors = new List<string>();
		public static List<Touch> Touches = new List<Touch>();
		public static bool Verbose, QuitRequested;
		public const int FillDepth = 4;

		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		internal static HashSet<MonoBehaviour> sInvokers = new HashSet<MonoBehaviour>();
		internal static List<Coroutine> sRoutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, double>> sDestroys = new List<KeyValuePair<Object, double>>();
		internal static Dictionary<string, GameObject> sPrefabCache = new Dictionary<string, GameObject>();
		internal static bool sBuildingAsset, sLoading, sEndOfFrame;
		internal static List<Component> sPending = new List<Component>();
		internal static List<GameObject> sCreated = new List<GameObject>();
		internal static string sLoadName;
		internal static AsyncOperation sLoadOp;

		public class Invocation { public string method; public double at; public float rate; }

		public static void Reset()
		{
			foreach (GameObject g in sObjects.Concat(sPrefabCache.Values).ToList())
				foreach (Transform t in g.Tree(true).Select(x => x.transform).ToList())
				{
					t.gameObject.mDestroyed = true;
					foreach (Component c in t.gameObject.mComps) c.mDestroyed = true;
				}
			sObjects.Clear(); sBehaviours.Clear(); sInvokers.Clear(); sRoutines.Clear(); sDestroys.Clear(); sPrefabCache.Clear();
			sPending.Clear(); sCreated.Clear(); sBuildingAsset = sLoading = false; sLoadName = null; sLoadOp = null;
			Scenes.Clear(); Prefabs.Clear(); Values.Clear(); Sizes.Clear(); Errors.Clear(); Touches.Clear();
			QuitRequested = false;
			Social.Active = new UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform();
			Time.Reset(); Input.Reset(); Application.sLevel = ""; PlayerPrefs.sData = null; Random.seed = 0;
		}

		public static IEnumerable<GameObject> Objects() { return sObjects.Where(g => !g.mDestroyed && g.activeInHierarchy).ToList(); }

		public static void SetMouse(float x, float y) { Input.sMouse = new Vector3(x, y, 0); }
		public static void PressKey(KeyCode k) { Input.sKeysDown.Add(k); }

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in sBehaviours.ToList())
				if (!b.mDestroyed && b.mGo.activeInHierarchy) CallMethod(b, "OnApplicationPause", paused);
		}

		// ---- creation, placeholders, scenes and prefabs

		public static GameObject Create(string name, params Type[] types)
		{
			bool outer = !sLoading;
			sLoading = true;
			GameObject go = new GameObject(name);
			foreach (Type t in types) go.AddComponent(t).mRoot = true;
			sCreated.Add(go);
			if (outer) Settle();
			return go;
		}

		static void Settle()
		{
			// objects made while filling (an inspector value built on demand) are filled too
			while (sCreated.Count > 0)
			{
				List<GameObject> created = sCreated.ToList();
				sCreated.Clear();
				foreach (GameObject go in created)
					foreach (Component c in go.mComps.ToList()) Fill(c, 0);
			}
			sLoading = false;
			List<Component> pending = sPending.ToList();
			sPending.Clear();
			foreach (Component c in pending)
				if (!c.mDestroyed && !c.mAwoken && c.mGo.activeInHierarchy) Awaken(c);
		}

		public static void Load(string scene)
		{
			foreach (GameObject g in sObjects.Where(g => !g.mDestroyed && g.transform.parent == null && !g.mKeep).ToList()) DestroyNow(g);
			Application.sLevel = scene;
			if (!Scenes.TryGetValue(scene, out Action build)) { Debug.LogError("no scene " + scene); return; }
			sLoading = true;
			try { build(); }
			catch (Exception e) { Error(e, null); }
			Settle();
		}

		internal static GameObject LoadPrefab(string path)
		{
			if (sPrefabCache.TryGetValue(path, out GameObject cached)) return cached;
			if (!Prefabs.TryGetValue(path, out Func<GameObject> build)) return null;
			return sPrefabCache[path] = Asset(build);
		}

		// builds a prefab-like asset (not live; Instantiate makes live copies), e.g. for an inspector value
		public static GameObject Asset(string name, params Type[] types) { return Asset(() => Create(name, types)); }
		static GameObject Asset(Func<GameObject> build)
		{
			bool loading = sLoading, asset = sBuildingAsset;
			List<Component> pending = sPending; List<GameObject> created = sCreated;
			sPending = new List<Component>(); sCreated = new List<GameObject>();
			sLoading = sBuildingAsset = true;
			GameObject go = build();
			foreach (GameObject g in sCreated.ToList())
				foreach (Component c in g.mComps.ToList()) Fill(c, 0);
			sLoading = loading; sBuildingAsset = asset; sPending = pending; sCreated = created;
			return go;
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}
		static bool IsStub(Type t) { return t.Assembly == typeof(Engine).Assembly; }
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		// fills the null inspector references of a game script the way a scene or prefab would have them
		static void Fill(Component c, int depth)
		{
			// Unity leaves an unassigned reference null; this stub fills it with an existing root
			// script of the type, a new child object, a template asset or blank art, so scripts
			// run without a scene file. A Values entry wins over everything, even a value already
			// set.
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				if (IsStub(f.DeclaringType) || !Serialized(f)) continue;
				Type ft = f.FieldType;
				string key = f.DeclaringType.Name + "." + f.Name;
				if (Values.TryGetValue(key, out object v)) { f.SetValue(c, v is Func<object> fn ? fn() : v is Func<Component, object> fc ? fc(c) : v); continue; }
				object cur = f.GetValue(c);
				if (cur is Object o ? o : cur != null) continue;
				Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (et != null && Serializable(et))
				{
					Sizes.TryGetValue(key, out int n);
					IList list = ft.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < n; i++)
					{
						object e = Placeholder(c, et, f.Name + i, depth);
						if (ft.IsArray) list[i] = e; else list.Add(e);
					}
					f.SetValue(c, list);
				}
				else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, Placeholder(c, ft, f.Name, depth));
				else if (ft.IsClass && Serializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
			}
		}

		// a type Unity serializes in a script field
		static bool Serializable(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine")
				|| (!t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false));
		}

		// a field named like a template (...Sample, ...Prefab) gets a prefab-like asset of its own, cloned live by Instantiate
		static object Placeholder(Component owner, Type t, string name, int depth)
		{
			if (!typeof(Object).IsAssignableFrom(t)) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return t.IsAbstract ? null : Blank(t, name);
			bool template = name.IndexOf("sample", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
			if (typeof(Component).IsAssignableFrom(t))
			{
				IEnumerable<GameObject> scope = owner.mGo.mAsset ? owner.transform.root.gameObject.Tree(true) : sObjects.Where(g => !g.mDestroyed);
				Component found = template ? null : scope.SelectMany(g => g.mComps).FirstOrDefault(x => x.mRoot && !x.mDestroyed && x != owner && t.IsInstanceOfType(x));
				if (found != null) return found;
				if (t.IsAbstract || t.IsInstanceOfType(owner) || (depth >= FillDepth && !IsStub(t))) return null;
			}
			bool asset = sBuildingAsset;
			sBuildingAsset |= template;
			GameObject child = new GameObject(name);
			if (!template) child.transform.SetParent(owner.transform, false);
			object made = child;
			if (t == typeof(Transform)) made = child.transform;
			else if (t != typeof(GameObject))
			{
				Component comp = child.AddComponent(t);
				Fill(comp, depth + 1);
				made = comp;
			}
			sBuildingAsset = asset;
			return made;
		}

		// blank art (texture, sprite, sound, material ...)
		internal static Object Blank(Type t, string name)
		{
			Object o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}

		// ---- components and life cycle

		internal static void Register(GameObject go) { if (!go.mAsset) sObjects.Add(go); }

		internal static Component AddComponent(GameObject go, Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.mGo = go;
			go.mComps.Add(c);
			if (!go.mAsset && c is MonoBehaviour b) sBehaviours.Add(b);
			if (sLoading) sPending.Add(c);
			else if (go.activeInHierarchy) Awaken(c);
			return c;
		}

		static void Awaken(Component c)
		{
			c.mAwoken = true;
			Call(c, "Awake");
			if (!c.mDestroyed && c is Behaviour b && b.mEnabled && c.mGo.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void Activated(GameObject go)
		{
			foreach (GameObject g in go.Tree(false).ToList())
				foreach (Component c in g.mComps.ToList())
				{
					if (c.mDestroyed || !g.activeInHierarchy) continue;
					if (!c.mAwoken) { if (!sLoading) Awaken(c); }
					else if (!(c is Behaviour b) || b.mEnabled) Call(c, "OnEnable");
				}
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (GameObject g in Was(go).ToList())
				foreach (Component c in g.mComps.ToList())
				{
					if (c is MonoBehaviour m) m.StopAllCoroutines();
					if (c.mAwoken && !c.mDestroyed && c is Behaviour b && b.mEnabled) Call(c, "OnDisable");
				}
		}
		// the objects of a tree that were active before its root went inactive
		static IEnumerable<GameObject> Was(GameObject go)
		{
			yield return go;
			foreach (Transform t in go.transform.mChildren.ToList())
				if (t.gameObject.mActive) foreach (GameObject g in Was(t.gameObject)) yield return g;
		}

		internal static void QueueDestroy(Object o, float t) { sDestroys.Add(new KeyValuePair<Object, double>(o, Time.sTime + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o.mDestroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Deactivated(go);
				foreach (GameObject g in go.Tree(true).ToList())
				{
					foreach (Component c in g.mComps.ToList())
					{
						if (c.mAwoken) Call(c, "OnDestroy");
						Gone(c);
					}
					g.mDestroyed = true;
				}
				go.transform.mParent?.mChildren.Remove(go.transform);
				sObjects.RemoveAll(g => g.mDestroyed);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c.mAwoken && c is Behaviour b && b.mEnabled && c.mGo.activeInHierarchy) Call(c, "OnDisable");
				if (c.mAwoken) Call(c, "OnDestroy");
				Gone(c);
				c.mGo.mComps.Remove(c);
			}
			else if (!(o is Component)) o.mDestroyed = true;
		}
		static void Gone(Component c)
		{
			c.mDestroyed = true;
			if (c is MonoBehaviour m) { m.StopAllCoroutines(); m.CancelInvoke(); sBehaviours.Remove(m); }
		}

		internal static IEnumerable<Object> Find(Type t)
		{
			foreach (GameObject g in sObjects.ToList())
			{
				if (g.mDestroyed || !g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.mComps.ToList()) if (GameObject.Is(c, t)) yield return c;
			}
		}

		internal static T[] Typed<T>(IEnumerable<T> items, Type t)
		{
			List<T> l = items.ToList();
			Array a = Array.CreateInstance(typeof(T).IsAssignableFrom(t) ? t : typeof(T), l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (T[])a;
		}

		// ---- calling scripts by name

		static Dictionary<(Type, string), MethodInfo[]> sMethods = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name)
		{
			if (sMethods.TryGetValue((type, name), out MethodInfo[] ms)) return ms;
			ms = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				MethodInfo[] found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name).ToArray();
				if (found.Length > 0) { ms = found; break; }
			}
			return sMethods[(type, name)] = ms;
		}

		static MethodInfo Pick(MethodInfo[] ms, object arg)
		{
			MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
			MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			return arg != null ? one ?? none : none ?? one;
		}

		// calls a method by name (most derived, private or inherited); returns its result
		internal static object CallMethod(object target, string name, object arg)
		{
			MethodInfo m = Pick(Methods(target.GetType(), name), arg);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Error(e.InnerException, target as Object); }
			return null;
		}

		internal static object Call(Component c, string name)
		{
			MethodInfo m = Methods(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return null;
			object r = null;
			try { r = m.Invoke(c, null); }
			catch (TargetInvocationException e) { Error(e.InnerException, c); }
			// Any parameterless call that returns an IEnumerator becomes a coroutine here, Awake
			// and Update included, while Unity runs only Start and some event messages that way.
			if (r is IEnumerator routine && c is MonoBehaviour b) Start(b, routine, null);
			return r;
		}

		// as in Unity, an inactive object receives no message; a disabled script does
		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			if (!go.activeInHierarchy) return false;
			foreach (Component c in go.mComps.ToList())
			{
				if (c.mDestroyed || !(c is MonoBehaviour b) || Pick(Methods(c.GetType(), name), arg) == null) continue;
				any = true;
				if (CallMethod(c, name, arg) is IEnumerator e) Start(b, e, null);
			}
			return any;
		}

		internal static void Error(Exception e, Object context)
		{
			string s = "Exception" + (ReferenceEquals(context, null) ? "" : " in " + context.GetType().Name) + ": " + e;
			Errors.Add(s);
			Console.Error.WriteLine(s);
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (!owner.mGo.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); return null; }
			Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
			owner.mRoutines.Add(c);
			sRoutines.Add(c);
			c.Step();
			return c;
		}

		// ---- the player loop

		public static void Run(float seconds) { for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Step(); }

		public static void Step()
		{
			Time.Advance(FrameTime);
			foreach (MonoBehaviour b in sBehaviours.ToList())
				if (!b.mDestroyed && !b.mStarted && b.mAwoken && b.isActiveAndEnabled) { b.mStarted = true; Call(b, "Start"); }
			// Only Start, Update and LateUpdate are called by this loop; Unity's FixedUpdate and
			// OnGUI never run here.
			Each("Update");
			RunInvokes();
			RunRoutines(false);
			Each("LateUpdate");
			sEndOfFrame = true;
			RunRoutines(true);
			sEndOfFrame = false;
			foreach (var d in sDestroys.Where(d => Time.Due(d.Value)).ToList()) { sDestroys.Remove(d); DestroyNow(d.Key); }
			if (sLoadName != null)
			{
				string name = sLoadName;
				AsyncOperation op = sLoadOp;
				sLoadName = null; sLoadOp = null;
				Load(name);
				// The AsyncOperation is done within the same Step that loads the scene, at most
				// one frame after LoadLevelAsync, while Unity may spread the load over several
				// frames.
				if (op != null) op.mDone = true;
			}
			Input.EndFrame();
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour b in sBehaviours.ToList())
				if (!b.mDestroyed && b.mStarted && b.isActiveAndEnabled) Call(b, method);
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour b in sInvokers.ToList())
			{
				if (b.mDestroyed) { sInvokers.Remove(b); continue; }
				foreach (Invocation i in b.mInvokes.Where(i => Time.Due(i.at)).ToList())
				{
					if (!b.mInvokes.Contains(i)) continue;
					if (i.rate < 0) b.mInvokes.Remove(i); else i.at += Math.Max(i.rate, FrameTime);
					CallMethod(b, i.method, null);
				}
				if (b.mInvokes.Count == 0) sInvokers.Remove(b);
			}
		}

		static void RunRoutines(bool endOfFrame)
		{
			sRoutines.RemoveAll(c => c.done);
			foreach (Coroutine c in sRoutines.ToList())
				if (c.Ready(endOfFrame)) c.Step();
		}

		// ---- Instantiate

		internal static Object Clone(Object o, Vector3? pos, Quaternion? rot)
		{
			GameObject src = o as GameObject ?? (o as Component)?.gameObject;
			if (src == null) return o.Copy();
			var map = new Dictionary<Object, Object>();
			bool asset = sBuildingAsset;
			sBuildingAsset = false;
			GameObject root = CloneTree(src, null, map);
			sBuildingAsset = asset;
			foreach (var kv in map)
				if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
			root.name = src.name + "(Clone)";
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			foreach (GameObject g in root.Tree(true))
				foreach (Component c in g.mComps)
				{
					if (c is MonoBehaviour b) sBehaviours.Add(b);
					if (sLoading) sPending.Add(c);
				}
			if (!sLoading) Activated(root);
			return o is Component oc ? map[oc] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			map[src] = go;
			map[src.transform] = go.transform;
			go.tag = src.tag; go.layer = src.layer; go.mActive = src.mActive;
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
			foreach (Component c in src.mComps)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.mGo = go;
				go.mComps.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.mChildren.ToList()) if (!ch.mDestroyed) CloneTree(ch.gameObject, t, map);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				bool stub = IsStub(f.DeclaringType);
				if (f.IsStatic || f.IsLiteral || (!stub && !Serialized(f))) continue;
				object v = f.GetValue(src);
				if (CopyValue(ref v, map, stub, 0)) f.SetValue(dst, v);
			}
		}

		// copies a field value as Unity's serialization would; false when the value is not serialized
		static bool CopyValue(ref object v, Dictionary<Object, Object> map, bool stub, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return true;
			if (v is Object o) { if (map.TryGetValue(o, out Object n)) v = n; return true; }
			Type t = v.GetType();
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = a.GetValue(i); if (CopyValue(ref e, map, stub, depth + 1)) copy.SetValue(e, i); }
				v = copy;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) { object e = x; CopyValue(ref e, map, stub, depth + 1); copy.Add(e); }
				v = copy;
				return true;
			}
			if (t.IsValueType) return true;
			if (Serializable(t) && depth < 7)
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in Fields(t))
				{
					if (f.IsStatic || (!stub && !Serialized(f))) continue;
					object e = f.GetValue(v);
					if (CopyValue(ref e, map, stub, depth + 1)) f.SetValue(copy, e);
				}
				v = copy;
				return true;
			}
			return stub;
		}
	}

	public partial class Object
	{
		internal Object Copy()
		{
			Object o = (Object)MemberwiseClone();
			o.mId = ++sNextId;
			return o;
		}
	}
}
