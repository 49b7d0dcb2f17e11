// Part of the Unity stand-in, with no Unity counterpart: the frame loop that Unity's player runs
// (Start, Update, coroutines, Invoke, LateUpdate, destruction and scene changes at the frame's end),
// the scene table that the start registers, and the scene made on look-up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>The scenes that Application.LoadLevel can load: name to the code that builds it.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static int FrameCount { get; private set; }
		public static string LoadedScene { get; private set; }
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>The scene's root objects.</summary>
		public static GameObject[] Roots { get { return s_pRoots.Where(r => !r.m_bDestroyed).ToArray(); } }

		internal static readonly List<GameObject> s_pRoots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_pBehaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_pRoutines = new List<Coroutine>();
		static readonly List<Object> s_pDestroy = new List<Object>();
		static readonly List<InvokeItem> s_pInvokes = new List<InvokeItem>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_pMethods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static string s_strNextScene;
		internal static AsyncOperation s_pNextSceneOp;

		class InvokeItem { public MonoBehaviour Owner; public string Method; public float Time; public float Repeat; }

		/// <summary>Drops every object, routine and pending change: a fresh start.</summary>
		public static void Reset()
		{
			// The objects left from before count as destroyed, so the game's cached instances are looked up anew.
			foreach (GameObject g in s_pRoots.ToArray().SelectMany(r => r.Walk(true)).ToArray())
			{
				foreach (Component c in g.m_pComponents) c.m_bDestroyed = true;
				g.m_bDestroyed = true;
			}
			s_pRoots.Clear(); s_pBehaviours.Clear(); s_pRoutines.Clear(); s_pDestroy.Clear(); s_pInvokes.Clear();
			s_strNextScene = null; s_pNextSceneOp = null; LoadedScene = null; FrameCount = 0; QuitRequested = false;
			Time.time = 0f;
			Input.Reset();
			TouchScreenKeyboard.Reset();
		}

		/// <summary>Loads a scene at once, as the first scene is loaded when the game starts.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject g in s_pRoots.ToArray())
			{
				if (!g.m_bKeep) DestroyNow(g);
			}
			LoadedScene = name;
			Action build;
			if (Scenes.TryGetValue(name, out build)) build();
			else Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene table.");
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			FrameCount++;
			foreach (MonoBehaviour mb in s_pBehaviours.ToArray())
			{
				if (!mb.m_bStarted && Live(mb))
				{
					mb.m_bStarted = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in s_pBehaviours.ToArray())
			{
				if (mb.m_bStarted && Live(mb)) Call(mb, "Update");
			}
			foreach (InvokeItem it in s_pInvokes.ToArray())
			{
				if (it.Time > Time.time + 1e-4f) continue;
				if (it.Repeat > 0f) it.Time += it.Repeat; else s_pInvokes.Remove(it);
				// Send tries a one-parameter method first and passes it null, so such a method is
				// called here, where Unity's Invoke calls only a method without parameters.
				if (!it.Owner.m_bDestroyed) Send(it.Owner, it.Method, null);
			}
			foreach (Coroutine co in s_pRoutines.ToArray())
			{
				if (co.m_pChild == null && Ready(co)) Step(co);
			}
			foreach (MonoBehaviour mb in s_pBehaviours.ToArray())
			{
				if (mb.m_bStarted && Live(mb)) Call(mb, "LateUpdate");
			}
			Time.time += Time.deltaTime;
			Input.EndFrame();
			foreach (Object o in s_pDestroy.ToArray()) DestroyNow(o);
			s_pDestroy.Clear();
			if (s_strNextScene != null)
			{
				string next = s_strNextScene;
				AsyncOperation op = s_pNextSceneOp;
				if (op == null || op.allowSceneActivation)
				{
					s_strNextScene = null; s_pNextSceneOp = null;
					LoadScene(next);
					if (op != null) { op.m_fProgress = 1f; op.m_bDone = true; }
				}
			}
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.m_bDestroyed && mb.m_bEnabled && mb.m_pGameObject.activeInHierarchy;
		}

		internal static IEnumerable<Component> Live()
		{
			return s_pRoots.ToArray().SelectMany(r => r.Walk(true)).SelectMany(g => g.m_pComponents).Where(c => !c.m_bDestroyed);
		}

		internal static void Register(MonoBehaviour mb)
		{
			s_pBehaviours.Add(mb);
			Wire(mb);
			mb.m_bAwoken = true;
			Call(mb, "Awake");
			if (!mb.m_bDestroyed && mb.m_bEnabled && mb.m_pGameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		/// <summary>The prefab's wiring, which no file holds: an empty serialized field that takes an object
		/// or an engine or UI component gets a child named after the field, holding it.</summary>
		static void Wire(MonoBehaviour mb)
		{
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(mb) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(GameObject)) f.SetValue(mb, mb.transform.Find(f.Name).gameObject);
					else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(Engine).Assembly && !ft.IsAbstract)
					{
						f.SetValue(mb, mb.transform.Find(f.Name).gameObject.GetComponent(ft));
					}
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (GameObject g in go.Walk(false).ToArray())
			{
				if (g != go && !g.m_bActive) continue;
				foreach (Component c in g.m_pComponents.ToArray())
				{
					if (c is MonoBehaviour mb && mb.m_bEnabled && !mb.m_bDestroyed) Call(mb, nowActive ? "OnEnable" : "OnDisable");
				}
			}
			if (!nowActive)
			{
				// Unity stops the coroutines of a deactivated object.
				foreach (Coroutine co in s_pRoutines.ToArray())
				{
					if (!co.m_pOwner.m_pGameObject.activeInHierarchy) End(co);
				}
			}
		}

		// ---- reflection ----

		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			var key = (t, name, args);
			MethodInfo m;
			if (s_pMethods.TryGetValue(key, out m)) return m;
			for (Type k = t; k != null && m == null; k = k.BaseType)
			{
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			}
			s_pMethods[key] = m;
			return m;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return;
			object r = Invoke(m, mb, null);
			if (r is IEnumerator e) StartCoroutine(mb, e);
		}

		internal static bool Send(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 1);
			object[] args = new object[] { value };
			if (m == null) { m = FindMethod(mb.GetType(), name, 0); args = null; }
			if (m == null) return false;
			object r = Invoke(m, mb, args);
			if (r is IEnumerator e) StartCoroutine(mb, e);
			return true;
		}

		/// <summary>Runs a callback as Unity does: an exception is logged and the frame goes on.</summary>
		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
				return null;
			}
		}

		internal static Type TypeByName(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_pOwner = owner, m_pRoutine = routine };
			s_pRoutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_pRoutines.ToArray())
			{
				if (co.m_pOwner == owner) End(co);
			}
		}

		static void End(Coroutine co)
		{
			co.m_bDone = true;
			s_pRoutines.Remove(co);
			if (co.m_pChild != null) End(co.m_pChild);
		}

		static bool Ready(Coroutine co)
		{
			object w = co.m_pWait;
			if (w is WaitForSeconds s) return Time.time + 1e-4f >= s.m_fSeconds;
			if (w is Coroutine c) return c.m_bDone;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		static void Step(Coroutine co)
		{
			if (co.m_pOwner.m_bDestroyed) { End(co); return; }
			bool more;
			try { more = co.m_pRoutine.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); more = false; }
			if (!more)
			{
				End(co);
				Coroutine parent = s_pRoutines.FirstOrDefault(p => p.m_pChild == co);
				if (parent != null) { parent.m_pChild = null; Step(parent); }
				return;
			}
			object w = co.m_pRoutine.Current;
			if (w is WaitForSeconds s) w = new WaitForSeconds(Time.time + s.m_fSeconds);
			co.m_pWait = w;
			if (w is IEnumerator nested)
			{
				Coroutine child = new Coroutine { m_pOwner = co.m_pOwner, m_pRoutine = nested };
				co.m_pChild = child;
				co.m_pWait = null;
				s_pRoutines.Add(child);
				Step(child);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			s_pInvokes.Add(new InvokeItem { Owner = mb, Method = method, Time = Time.time + time, Repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb)
		{
			s_pInvokes.RemoveAll(i => i.Owner == mb);
		}

		// ---- objects ----

		internal static void Destroy(Object o)
		{
			if (o != null && !s_pDestroy.Contains(o)) s_pDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.m_bDestroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform c in go.transform.m_pChildren.ToArray()) DestroyNow(c.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.m_pComponents.ToArray()) DestroyComponent(c, active);
				go.m_bDestroyed = true;
				go.transform.SetParent(null);
				s_pRoots.Remove(go);
			}
			else if (o is Component comp)
			{
				// Destroying a Transform here destroys its whole object; Unity refuses this and
				// only logs an error.
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DestroyComponent(comp, comp.m_pGameObject.activeInHierarchy);
				comp.m_pGameObject.m_pComponents.Remove(comp);
			}
			else
			{
				o.m_bDestroyed = true;
			}
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour mb)
			{
				if (active && mb.m_bEnabled) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
				s_pBehaviours.Remove(mb);
				StopCoroutines(mb);
				CancelInvoke(mb);
			}
			c.m_bDestroyed = true;
		}

		/// <summary>Copies an object, its components' fields and its children into the scene; references
		/// inside the copied object point at the copy, as Unity's Instantiate does.</summary>
		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// An object that is neither a GameObject nor a Component comes back as the original
			// itself, where Unity's Instantiate makes a copy of it.
			if (src == null) return original;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject dst = CloneObject(src, null, map);
			foreach (var pair in map.ToArray())
			{
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			}
			foreach (GameObject g in dst.Walk(true).ToArray())
			{
				foreach (Component c in g.m_pComponents.ToArray())
				{
					if (c is MonoBehaviour mb) Register(mb);
				}
			}
			return map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(parent != null || src.name.EndsWith("(Clone)") ? src.name : src.name + "(Clone)");
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.m_bActive = src.m_bActive;
			dst.tag = src.tag;
			if (parent != null) dst.transform.SetParent(parent);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Transform child in src.transform.m_pChildren.ToArray()) CloneObject(child.gameObject, dst.transform, map);
			foreach (Component c in src.m_pComponents.ToArray())
			{
				if (c is Transform || c.m_bDestroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_pGameObject = dst;
				dst.m_pComponents.Add(n);
				map[c] = n;
			}
			return dst;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// As Unity does, only the serialized fields are copied: public or [SerializeField]
					// ones holding values, strings, engine objects, or arrays and lists of them.
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsNotSerialized || !Serialized(f.FieldType)) continue;
					// A public readonly field passes the test above and is copied too, which
					// Unity's serializer skips.
					object v = f.GetValue(from);
					f.SetValue(to, Map(v, map));
				}
			}
			if (from is Behaviour b) ((Behaviour)to).m_bEnabled = b.m_bEnabled;
		}

		static object Map(object v, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (v is Object o && map.TryGetValue(o, out mapped)) return mapped;
			if (v is Array a)
			{
				Array c = (Array)a.Clone();
				for (int i = 0; i < c.Length; i++) c.SetValue(Map(c.GetValue(i), map), i);
				return c;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList c = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) c.Add(Map(e, map));
				return c;
			}
			// A value of a [Serializable] class is handed back as it stands, so the copy and the
			// original share one instance; Unity's Instantiate gives the copy its own.
			return v;
		}

		static bool Serialized(Type t)
		{
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		/// <summary>The live object of the type, or a new object holding one when the scene has none.</summary>
		internal static Object FindOrMake(Type type)
		{
			foreach (Component c in Live())
			{
				if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) return c;
			}
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			return new GameObject(type.Name).AddComponent(type);
		}

		/// <summary>The object at the path from the scene's roots, made with the missing objects on the way.</summary>
		internal static GameObject FindPath(string path)
		{
			string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			GameObject root = null;
			// A name alone finds an active object of that name anywhere in the scene, as Unity does.
			if (parts.Length == 1) root = s_pRoots.ToArray().SelectMany(r => r.Walk(false)).FirstOrDefault(g => g.name == parts[0] && !g.m_bDestroyed);
			// This look-up takes a root even when it is inactive, unlike Unity's GameObject.Find,
			// which returns only active objects.
			if (root == null) root = s_pRoots.FirstOrDefault(r => r.name == parts[0] && !r.m_bDestroyed);
			if (root == null) root = new GameObject(parts[0]);
			return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
		}
	}
}
