// Stand-in for Unity's GameObject. No scene file exists, so Find makes the objects it looks up, and
// GetComponent adds a concrete component that is not there yet, as the prefab would have held it (a
// script of the game's only where no object above holds one of its type).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_pComponents = new List<Component>();
		internal bool m_bActive = true;
		internal bool m_bKeep;
		internal bool m_bAsset;
		Transform m_pTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_bAsset = asset;
			m_pTransform = new Transform();
			m_pTransform.m_pGameObject = this;
			m_pComponents.Add(m_pTransform);
			if (!asset) Engine.s_pRoots.Add(this);
		}

		public Transform transform { get { return m_pTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_bActive; } }
		public bool activeInHierarchy
		{
			get { return m_bActive && !m_bDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeSelf; } set { SetActive(value); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (m_bActive == value) return;
			bool was = activeInHierarchy;
			m_bActive = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string type) { return AddComponent(Engine.TypeByName(type)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_pTransform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_pGameObject = this;
			m_pComponents.Add(c);
			if (!m_bAsset && c is MonoBehaviour mb) Engine.Register(mb);
			return c;
		}

		static bool Makeable(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition;
		}

		/// <summary>Whether an object above this one holds a script of the game's of the type: a prefab
		/// holds its script at its top, and the objects under it (a button, a mesh) hold none of it.</summary>
		bool HeldAbove(Type type)
		{
			if (type.Assembly == typeof(GameObject).Assembly) return false;
			for (Transform t = transform.parent; t != null; t = t.parent) if (t.gameObject.Find(type) != null) return true;
			return false;
		}

		internal Component Find(Type type)
		{
			foreach (Component c in m_pComponents) if (type.IsInstanceOfType(c) && !c.m_bDestroyed) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			// A prefab's collider is a box: the one that touches hit.
			if (c == null && type == typeof(Collider)) c = AddComponent(typeof(BoxCollider));
			if (c == null && Makeable(type) && !HeldAbove(type)) c = AddComponent(type);
			return c;
		}
		public Component GetComponent(string type)
		{
			Type t = Engine.TypeByName(type);
			return t == null ? null : GetComponent(t);
		}
		public T[] GetComponents<T>() { return m_pComponents.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject g in Walk(false))
			{
				Component c = g.Find(typeof(T));
				if (c != null) return (T)(object)c;
			}
			// When no active object below holds one, this falls back to GetComponent, which in
			// this stub can add the component, where Unity returns null.
			return GetComponent<T>();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Walk(includeInactive).SelectMany(g => g.m_pComponents.OfType<T>()).ToArray();
		}

		/// <summary>This object and its descendants, depth first.</summary>
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !m_bActive) yield break;
			yield return this;
			foreach (Transform c in transform.m_pChildren.ToArray())
			{
				foreach (GameObject g in c.gameObject.Walk(includeInactive)) yield return g;
			}
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (Component c in m_pComponents.ToArray())
			{
				if (c is MonoBehaviour mb && Engine.Send(mb, methodName, value)) any = true;
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			// The options argument is ignored and a missing receiver is never reported, where
			// Unity logs an error under RequireReceiver.
			foreach (GameObject g in Walk(false).ToArray()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name) { return Engine.FindPath(name); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array here, where Unity throws.
			return Engine.s_pRoots.ToArray().SelectMany(r => r.Walk(false)).Where(g => g.tag == tag).ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}
}
