// Stands in for UnityEngine's Camera, Collider/BoxCollider and Physics.Raycast: a flat 2D hit test, orthographic cameras.
using System.Linq;

namespace UnityEngine
{
	public partial struct Ray
	{
		public Vector3 origin;
		public Ray(Vector3 origin) { this.origin = origin; }
	}

	public partial struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal bool Contains(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p) - center;
			return System.Math.Abs(l.x) <= size.x / 2 && System.Math.Abs(l.y) <= size.y / 2;
		}
	}

	public static partial class Physics
	{
		// the nearest box (smallest world z) under the ray's x,y
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity)
		{
			// Distance and ray direction are ignored; unlike Unity's 3D cast, any box covering the
			// ray's x,y counts.
			BoxCollider box = Engine.Find(typeof(BoxCollider)).Cast<BoxCollider>().Where(b => b.enabled && b.Contains(ray.origin))
				.OrderBy(b => b.transform.position.z).FirstOrDefault();
			hit = new RaycastHit { collider = box, point = box == null ? Vector3.zero : new Vector3(ray.origin.x, ray.origin.y, box.transform.position.z) };
			return box != null;
		}
	}

	public partial class Camera : Behaviour
	{
		public float orthographicSize = 1f;

		public static Camera main
		{
			get
			{
				Camera[] all = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
				// Falls back to any enabled camera; Unity returns null when none is tagged
				// MainCamera.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}
		float Unit { get { return orthographicSize * 2f / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * Unit, (p.y - Screen.height / 2f) * Unit, p.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0))); }
	}
}
