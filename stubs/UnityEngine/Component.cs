// Stand-in for Unity's Component: a part of a GameObject, reaching its siblings through it.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_pGameObject;

		public GameObject gameObject { get { return m_pGameObject; } }
		public Transform transform { get { return m_pGameObject?.transform; } }
		public override string name { get { return m_pGameObject?.name; } set { if (m_pGameObject != null) m_pGameObject.name = value; } }
		public string tag { get { return m_pGameObject.tag; } set { m_pGameObject.tag = value; } }
		public Collider collider { get { return m_pGameObject.collider; } }
		public Renderer renderer { get { return m_pGameObject.renderer; } }

		/// <summary>
		/// Goes through GameObject.GetComponent, so in this stub a missing concrete component is
		/// added and returned, where Unity would give null.
		/// </summary>
		public T GetComponent<T>() { return m_pGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_pGameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_pGameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_pGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_pGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_pGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponents<T>() { return m_pGameObject.GetComponents<T>(); }

		public void SendMessage(string methodName) { m_pGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_pGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_pGameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_pGameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_pGameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_pGameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				if (m_pGameObject != null && m_pGameObject.activeInHierarchy && this is MonoBehaviour mb)
				{
					Engine.Call(mb, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}
}
