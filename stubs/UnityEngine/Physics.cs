// Stand-in for the Unity engine's physics: colliders as shapes for raycasts and trigger overlaps, no simulation.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>
		/// Any collider kind without its own Cast is never hit by a ray in this stub, while Unity
		/// hits every collider shape.
		/// </summary>
		internal virtual bool Cast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}

		/// <summary>A box turned with its transform; a ray that starts inside the box misses it.</summary>
		internal bool CastBox(Ray ray, Vector3 center, Vector3 size, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Quaternion rot = transform.rotation, inverse = Quaternion.Inverse(rot);
			Vector3 o = inverse * (ray.origin - transform.TransformPoint(center));
			Vector3 d = inverse * ray.direction;
			Vector3 half = Vector3.Scale(size, transform.lossyScale) / 2;
			half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
			if (new Bounds(Vector3.zero, half * 2).Contains(o)) return false;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? half.x : i == 1 ? half.y : half.z;
				if (Math.Abs(di) < 1e-9f)
				{
					if (oi < -hi || oi > hi) return false;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				float enter = Math.Min(t1, t2), exit = Math.Max(t1, t2);
				if (enter > near)
				{
					near = enter;
					Vector4 n = new Vector4();
					n[i] = di > 0 ? -1 : 1;
					normal = new Vector3(n.x, n.y, n.z);
				}
				far = Math.Min(far, exit);
			}
			if (near > far || near < 0) return false;
			hit.collider = this;
			hit.distance = near;
			hit.point = ray.GetPoint(near);
			hit.normal = rot * normal;
			hit.triangleIndex = -1;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override bool Cast(Ray ray, out RaycastHit hit) { return CastBox(ray, center, size, out hit); }
	}

	/// <summary>The player's body: an upright box of height and twice the radius.</summary>
	public class CharacterController : Collider
	{
		public float height = 2;
		public float radius = 0.5f;
		public Vector3 center;

		/// <summary>
		/// Unity's controller is a capsule, so the corners of this box catch rays that would pass
		/// beside the real one.
		/// </summary>
		Vector3 size { get { return new Vector3(radius * 2, height, radius * 2); } }

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }

		internal override bool Cast(Ray ray, out RaycastHit hit) { return CastBox(ray, center, size, out hit); }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds
		{
			get
			{
				Bounds b = sharedMesh.bounds;
				return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
			}
		}

		/// <summary>Nearest triangle hit, the earlier one on a shared edge; triangleIndex is its number in the mesh's triangle list.</summary>
		internal override bool Cast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			hit.distance = float.PositiveInfinity;
			int[] tris = sharedMesh.triangles;
			Vector3[] verts = Array.ConvertAll(sharedMesh.vertices, transform.TransformPoint);
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = verts[tris[i]], b = verts[tris[i + 1]], c = verts[tris[i + 2]];
				Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				// Triangles are hit from either side here, while Unity's raycasts skip the back
				// faces of a mesh collider by default.
				if (Math.Abs(det) < 1e-9f) continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < -1e-5f || u > 1 + 1e-5f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float v = Vector3.Dot(ray.direction, q) / det;
				if (v < -1e-5f || u + v > 1 + 1e-5f) continue;
				float t = Vector3.Dot(e2, q) / det;
				if (t < 0 || t >= hit.distance) continue;
				hit.collider = this;
				hit.distance = t;
				hit.point = ray.GetPoint(t);
				hit.normal = Vector3.Cross(e1, e2).normalized;
				hit.triangleIndex = i / 3;
			}
			return hit.collider != null;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance);
		}

		/// <summary>Nearest hit among enabled, non-trigger colliders of active objects.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = new RaycastHit();
			hitInfo.distance = maxDistance;
			foreach (Collider c in Host.FindObjectsOfType<Collider>())
			{
				RaycastHit hit;
				// Triggers are always skipped in this stub, while Unity hits them by default.
				// Layers are not considered here.
				if (c.enabled && !c.isTrigger && c.Cast(ray, out hit) && hit.distance <= hitInfo.distance) hitInfo = hit;
			}
			return hitInfo.collider != null;
		}
	}
}
