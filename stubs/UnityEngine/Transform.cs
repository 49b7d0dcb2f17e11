// Stand-in for Unity's Transform: the hierarchy and plain positions. Find/FindChild make the children
// they look up, since no scene or prefab file holds them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> m_pChildren = new List<Transform>();
		Transform m_pParent;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_pParent; }
			set { SetParent(value); }
		}
		public void SetParent(Transform p)
		{
			if (m_pParent == p) return;
			// As Unity does, a parent that is this transform or one below it is refused.
			for (Transform t = p; t != null; t = t.m_pParent) if (t == this) return;
			if (m_pParent != null) m_pParent.m_pChildren.Remove(this);
			else Engine.s_pRoots.Remove(gameObject);
			m_pParent = p;
			if (p != null) p.m_pChildren.Add(this);
			else if (!gameObject.m_bAsset) Engine.s_pRoots.Add(gameObject);
		}
		public Transform root { get { return m_pParent == null ? this : m_pParent.root; } }
		public int childCount { get { return m_pChildren.Count; } }
		public Transform GetChild(int index) { return m_pChildren[index]; }
		public IEnumerator GetEnumerator() { return m_pChildren.ToArray().GetEnumerator(); }

		public Vector3 position
		{
			get { return m_pParent == null ? localPosition : m_pParent.position + localPosition; }
			set { localPosition = m_pParent == null ? value : value - m_pParent.position; }
		}
		public Quaternion rotation
		{
			get { return m_pParent == null ? localRotation : m_pParent.rotation * localRotation; }
			set { localRotation = m_pParent == null ? value : Quaternion.Inverse(m_pParent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		/// <summary>The child at the path, made (with the missing objects on the way) when absent.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_pChildren)
				{
					if (c.name == part && !c.gameObject.m_bDestroyed) { next = c; break; }
				}
				if (next == null)
				{
					GameObject go = new GameObject(part, gameObject.m_bAsset);
					next = go.transform;
					next.SetParent(t);
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
	}
}
