// Stand-in for Unity's built-in components: renderers, colliders, animation, text meshes, the camera
// and physics. The stand-in draws nothing: these hold what the code sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	/// <summary>An axis-aligned box: its centre and half size.</summary>
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } }
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Animation : Behaviour
	{
		string m_strPlaying;
		public bool Play() { return Play(""); }
		public bool Play(string name) { m_strPlaying = name; return true; }
		public bool IsPlaying(string name) { return m_strPlaying == name; }
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Texture texture;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public Color backgroundColor;

		/// <summary>The camera of the object named "Main Camera", made when the scene has none.</summary>
		public static Camera main { get { return GameObject.Find("Main Camera").GetComponent<Camera>(); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(p), Vector3.forward);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Transform transform { get { return collider?.transform; } }
	}

	public static class Physics
	{
		/// <summary>The enabled collider on an active object whose box, around its position, holds the
		/// ray's x and y, nearest the camera (lowest z): the camera looks straight along z. Of boxes at
		/// the same depth, the last in the scene's order, drawn over the others, is hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.MaxValue, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = default(RaycastHit);
			foreach (Component c in Engine.Live())
			{
				BoxCollider box = c as BoxCollider;
				if (box == null || !box.enabled || !box.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Vector3 p = box.transform.position + box.center;
				Vector3 s = box.size;
				if (System.Math.Abs(ray.origin.x - p.x) <= s.x / 2f && System.Math.Abs(ray.origin.y - p.y) <= s.y / 2f
					&& (hit.collider == null || p.z <= hit.point.z))
				{
					hit.collider = box;
					hit.point = new Vector3(ray.origin.x, ray.origin.y, p.z);
				}
			}
			return hit.collider != null;
		}
	}
}
