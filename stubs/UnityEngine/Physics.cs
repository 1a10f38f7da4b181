// Part of the stand-in for the Unity engine (headless): colliders, rigidbodies, raycasts, triggers, cameras.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>How AddForce changes the velocity.</summary>
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}

	/// <summary>Base of colliders: a shape on an object, enabled or not, trigger or not.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if ((object)r != null)
					{
						return r;
					}
				}
				return null;
			}
		}

		/// <summary>Distance along the (normalized) ray to the first hit, or -1.</summary>
		internal virtual float Intersect(Ray ray)
		{
			return -1;
		}

		/// <summary>World-space axis-aligned bounds (for overlap tests).</summary>
		internal virtual void WorldBounds(out Vector3 min, out Vector3 max)
		{
			min = max = transform.position;
		}
	}

	/// <summary>A sphere collider (radius scaled by the largest world scale).</summary>
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override float Intersect(Ray ray)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float r = WorldRadius;
			float b = Vector3.Dot(oc, ray.direction);
			float c = oc.sqrMagnitude - r * r;
			float disc = b * b - c;
			if (disc < 0)
			{
				return -1;
			}
			float sq = (float)Math.Sqrt(disc);
			float t = -b - sq;
			if (t < 0)
			{
				t = -b + sq;
			}
			return t >= 0 ? t : -1;
		}

		internal override void WorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 r = Vector3.one * WorldRadius;
			min = WorldCenter - r;
			max = WorldCenter + r;
		}
	}

	/// <summary>A unit box collider in its object's local space (scale and rotation honoured).</summary>
	public class BoxCollider : Collider
	{
		/// <summary>
		/// The shape is always this unit cube about the object's origin, sized and turned only by
		/// the transform. Unity's BoxCollider has center and size fields, defaulting to zero and
		/// one, which this stub lacks.
		/// </summary>
		internal static readonly Vector3 Min = Vector3.one * -0.5f;
		internal static readonly Vector3 Max = Vector3.one * 0.5f;

		internal override float Intersect(Ray ray)
		{
			// Slab test in local space; the local parameter is the world distance (affine map).
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = Min;
			Vector3 max = Max;
			float tmin = float.NegativeInfinity;
			float tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i])
					{
						return -1;
					}
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i];
				float t2 = (max[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < tmin || tmax < 0)
			{
				return -1;
			}
			return tmin >= 0 ? tmin : tmax;
		}

		internal override void WorldBounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? Min.x : Max.x, (i & 2) == 0 ? Min.y : Max.y, (i & 4) == 0 ? Min.z : Max.z);
				Vector3 w = transform.TransformPoint(corner);
				min = Vector3.Min(min, w);
				max = Vector3.Max(max, w);
			}
		}
	}

	/// <summary>A body of mass 1 moved by its velocity each frame, with gravity, unless kinematic (it does not turn).</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;

		public void AddForce(Vector3 force)
		{
			velocity += force * Time.deltaTime;
		}

		/// <summary>The linear part only (no torque from the offset).</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
		}

		internal void Integrate(float dt)
		{
			if (isKinematic)
			{
				return;
			}
			velocity.y -= 9.81f * dt;
			transform.position += velocity * dt;
		}
	}

	/// <summary>What a raycast hit.</summary>
	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;

		public Transform transform { get { return (object)collider != null ? collider.transform : null; } }
	}

	/// <summary>Raycasts against enabled sphere/box colliders of active objects; triggers; bodies.</summary>
	public static class Physics
	{
		static HashSet<long> s_overlaps = new HashSet<long>();
		static Dictionary<Collider, int> s_ids = new Dictionary<Collider, int>();

		/// <summary>
		/// When the ray starts inside a sphere or box, Intersect returns the exit distance, so the
		/// ray still hits that collider here. Unity's Raycast ignores a collider that contains the
		/// ray origin.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			bool found = false;
			foreach (Collider c in ActiveColliders())
			{
				float t = c.Intersect(ray);
				if (t >= 0 && t <= best)
				{
					best = t;
					found = true;
					hitInfo.collider = c;
					hitInfo.point = ray.GetPoint(t);
				}
			}
			return found;
		}

		internal static List<Collider> ActiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_components)
				{
					Collider col = c as Collider;
					if ((object)col != null && col.enabled && !col.m_destroyed)
					{
						list.Add(col);
					}
				}
			}
			return list;
		}

		internal static void Reset()
		{
			s_overlaps.Clear();
			s_ids.Clear();
		}

		/// <summary>Moves the bodies, then sends OnTriggerEnter for pairs that started to overlap.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody r in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				if (!r.m_destroyed)
				{
					r.Integrate(dt);
				}
			}
			List<Collider> cols = ActiveColliders();
			List<Vector3> mins = new List<Vector3>();
			List<Vector3> maxs = new List<Vector3>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Collider c in cols)
			{
				Vector3 a;
				Vector3 b;
				c.WorldBounds(out a, out b);
				mins.Add(a);
				maxs.Add(b);
				bodies.Add(c.attachedRigidbody);
				if (!s_ids.ContainsKey(c))
				{
					s_ids[c] = s_ids.Count;
				}
			}
			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i];
					Collider b = cols[j];
					if (!(a.isTrigger || b.isTrigger) || ((object)bodies[i] == null && (object)bodies[j] == null))
					{
						continue;
					}
					if ((object)bodies[i] != null && (object)bodies[i] == bodies[j])
					{
						continue;
					}
					if (!Overlap(a, mins[i], maxs[i], b, mins[j], maxs[j]))
					{
						continue;
					}
					int ia = s_ids[a];
					int ib = s_ids[b];
					long key = ((long)Math.Min(ia, ib) << 32) | (uint)Math.Max(ia, ib);
					now.Add(key);
					if (!s_overlaps.Contains(key))
					{
						entered.Add(new KeyValuePair<Collider, Collider>(a, b));
					}
				}
			}
			// Only entering is reported. A pair that stops overlapping just drops out of the set,
			// with none of the OnTriggerStay or OnTriggerExit messages Unity sends.
			s_overlaps = now;
			foreach (KeyValuePair<Collider, Collider> p in entered)
			{
				if (!p.Key.m_destroyed && !p.Value.m_destroyed)
				{
					Engine.Send(p.Key.gameObject, "OnTriggerEnter", p.Value);
				}
				if (!p.Key.m_destroyed && !p.Value.m_destroyed)
				{
					Engine.Send(p.Value.gameObject, "OnTriggerEnter", p.Key);
				}
			}
		}

		static bool Overlap(Collider a, Vector3 amin, Vector3 amax, Collider b, Vector3 bmin, Vector3 bmax)
		{
			if (amax.x < bmin.x || bmax.x < amin.x || amax.y < bmin.y || bmax.y < amin.y || amax.z < bmin.z || bmax.z < amin.z)
			{
				return false;
			}
			SphereCollider sa = a as SphereCollider;
			SphereCollider sb = b as SphereCollider;
			if ((object)sa != null && (object)sb != null)
			{
				float r = sa.WorldRadius + sb.WorldRadius;
				return (sa.WorldCenter - sb.WorldCenter).sqrMagnitude <= r * r;
			}
			if ((object)sa != null || (object)sb != null)
			{
				SphereCollider s = (object)sa != null ? sa : sb;
				Collider other = (object)sa != null ? b : a;
				BoxCollider box = other as BoxCollider;
				if ((object)box != null)
				{
					// Closest point of the box (local space) to the sphere centre.
					Vector3 lc = box.transform.InverseTransformPoint(s.WorldCenter);
					Vector3 closest = Vector3.Min(Vector3.Max(lc, BoxCollider.Min), BoxCollider.Max);
					Vector3 w = box.transform.TransformPoint(closest);
					return (w - s.WorldCenter).sqrMagnitude <= s.WorldRadius * s.WorldRadius;
				}
			}
			// Two boxes, or a sphere with any collider that is not a box, count as overlapping
			// whenever their world bounds meet. That is looser than Unity's exact shape tests.
			return true;
		}
	}

	/// <summary>An orthographic camera looking along its transform's forward.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Every camera here projects orthographically, while a Unity camera is perspective by
		/// default and uses its field of view unless set to orthographic.
		/// </summary>
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						foreach (Component c in go.m_components)
						{
							Camera cam = c as Camera;
							if ((object)cam != null && cam.m_enabled && !cam.m_destroyed)
							{
								return cam;
							}
						}
					}
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}
		public float aspect { get { return pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.rotation * Vector3.forward);
		}

		/// <summary>Pixels; z is the distance along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx = local.x / (orthographicSize * aspect);
			float ny = local.y / orthographicSize;
			Rect pr = pixelRect;
			return new Vector3(pr.x + (nx + 1f) * 0.5f * pr.width, pr.y + (ny + 1f) * 0.5f * pr.height, local.z);
		}

		/// <summary>z of the input is the distance along the camera's forward.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			float nx = (position.x - pr.x) / pr.width * 2f - 1f;
			float ny = (position.y - pr.y) / pr.height * 2f - 1f;
			Vector3 local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}
