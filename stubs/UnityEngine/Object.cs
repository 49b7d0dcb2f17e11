// Stand-in for Unity's UnityEngine.Object: names, destruction and the "destroyed equals null" rule.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_bDestroyed;
		string m_strName;

		public virtual string name
		{
			get { return m_strName; }
			set { m_strName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.m_bDestroyed;
			bool bNull = ReferenceEquals(b, null) || b.m_bDestroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && m_bDestroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		/// <summary>
		/// The delay t is ignored in this stub, which treats the call as Destroy(obj), unlike
		/// Unity, which destroys the object only after t seconds.
		/// </summary>
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_bKeep = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Engine.Clone(original);
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
			return o;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

		public static Object FindObjectOfType(Type type) { return Engine.FindOrMake(type); }
		public static T FindObjectOfType<T>() where T : Object { return (T)Engine.FindOrMake(typeof(T)); }
	}
}
