// Stand-in for the Unity engine's physics: Rigidbody, colliders, Physics queries, a plain sphere-vs-collider solver, LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only Impulse is defined; Unity also has Force, Acceleration and VelocityChange.
	/// </summary>
	public enum ForceMode { Impulse }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class PhysicMaterial : Object
	{
		/// <summary>
		/// Friction is not modelled: unlike Unity's PhysicMaterial there are no friction settings,
		/// and contacts change only the velocity along the normal.
		/// </summary>
		public float bounciness;
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get; internal set; }
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() is Rigidbody b) return b; return null; }
		}
		public abstract Bounds bounds { get; }
		internal Matrix4x4 l2w, w2l; // placement cached for one query or physics step
		internal void Cache() { l2w = transform.localToWorldMatrix; w2l = l2w.inverse; }
		// Overlap of a sphere (centre p, radius r): the push-out normal and depth.
		internal abstract bool Contact(Vector3 p, float r, out Vector3 normal, out float depth);
		internal abstract bool Raycast(Vector3 o, Vector3 d, out float t, out Vector3 normal);

		// A box with centre c and half extents e in the space that m maps to the world.
		internal static bool BoxContact(Matrix4x4 m, Matrix4x4 inv, Vector3 c, Vector3 e, Vector3 p, float r, out Vector3 normal, out float depth)
		{
			Vector3 q = inv.MultiplyPoint3x4(p) - c, k = q;
			for (int i = 0; i < 3; i++) k[i] = Mathf.Clamp(q[i], -e[i], e[i]);
			normal = Vector3.up; depth = 0;
			if (k != q)
			{
				Vector3 d = p - m.MultiplyPoint3x4(c + k);
				float dist = d.magnitude;
				if (dist >= r) return false;
				if (dist > 1e-6f) normal = d / dist;
				depth = r - dist;
				return true;
			}
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				Vector3 axis = Vector3.zero; axis[i] = q[i] < 0 ? -1 : 1;
				Vector3 w = m.MultiplyVector(axis);
				float gap = (e[i] - Math.Abs(q[i])) * w.magnitude;
				if (gap < best) { best = gap; normal = w.normalized; }
			}
			depth = r + best;
			return true;
		}
		internal static bool BoxRaycast(Matrix4x4 m, Matrix4x4 inv, Vector3 c, Vector3 e, Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			Vector3 lo = inv.MultiplyPoint3x4(o) - c, ld = inv.MultiplyVector(d), n = Vector3.zero;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ld[i]) < 1e-9f) { if (Math.Abs(lo[i]) > e[i]) { t = 0; normal = n; return false; } continue; }
				float t1 = (-e[i] - lo[i]) / ld[i], t2 = (e[i] - lo[i]) / ld[i];
				if (Math.Min(t1, t2) > tmin) { tmin = Math.Min(t1, t2); n = Vector3.zero; n[i] = ld[i] > 0 ? -1 : 1; }
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			t = tmin; normal = m.MultiplyVector(n).normalized;
			return tmin >= 0 && tmin <= tmax;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => new Bounds(center, size).Transformed(transform.localToWorldMatrix);
		internal override bool Contact(Vector3 p, float r, out Vector3 n, out float d) => BoxContact(l2w, w2l, center, size * 0.5f, p, r, out n, out d);
		internal override bool Raycast(Vector3 o, Vector3 dir, out float t, out Vector3 n) => BoxRaycast(l2w, w2l, center, size * 0.5f, o, dir, out t, out n);
	}

	// Meshes collide by their world-space bounding box.
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public override Bounds bounds => sharedMesh == null ? new Bounds(transform.position, Vector3.zero) : sharedMesh.bounds.Transformed(transform.localToWorldMatrix);
		internal override bool Contact(Vector3 p, float r, out Vector3 n, out float d)
		{
			n = Vector3.up; d = 0;
			if (sharedMesh == null) return false;
			Bounds b = sharedMesh.bounds.Transformed(l2w);
			return BoxContact(Matrix4x4.identity, Matrix4x4.identity, b.center, b.extents, p, r, out n, out d);
		}
		internal override bool Raycast(Vector3 o, Vector3 dir, out float t, out Vector3 n)
		{
			t = 0; n = Vector3.up;
			if (sharedMesh == null) return false;
			Bounds b = sharedMesh.bounds.Transformed(l2w);
			return BoxRaycast(Matrix4x4.identity, Matrix4x4.identity, b.center, b.extents, o, dir, out t, out n);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal Vector3 WorldCenter => transform.TransformPoint(center);
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * WorldRadius * 2);
		internal override bool Contact(Vector3 p, float r, out Vector3 n, out float d)
		{
			Vector3 v = p - l2w.MultiplyPoint3x4(center); float dist = v.magnitude;
			n = dist > 1e-6f ? v / dist : Vector3.up; d = WorldRadius + r - dist;
			return d > 0;
		}
		internal override bool Raycast(Vector3 o, Vector3 dir, out float t, out Vector3 n)
		{
			Vector3 oc = o - WorldCenter; float R = WorldRadius;
			float b = Vector3.Dot(oc, dir), c = oc.sqrMagnitude - R * R, disc = b * b - c;
			t = -b - Mathf.Sqrt(Math.Max(disc, 0)); n = (o + dir * t - WorldCenter).normalized;
			return disc >= 0 && c > 0 && t >= 0;
		}
	}

	public class Rigidbody : Component
	{
		const float Skin = 0.005f;
		Vector3 v, w;
		bool sleeping;
		int still;
		HashSet<Collider> touching = new HashSet<Collider>(), inside = new HashSet<Collider>();
		public float mass = 1, drag, angularDrag = 0.05f;
		public RigidbodyConstraints constraints;

		internal override void OnCloned() { touching = new HashSet<Collider>(); inside = new HashSet<Collider>(); }
		public Vector3 velocity { get => v; set { v = value; if (value != Vector3.zero) WakeUp(); } }
		public Vector3 angularVelocity { get => w; set { w = value; if (value != Vector3.zero) WakeUp(); } }
		// An impulse: the velocity changes at once by force / mass.
		public void AddForce(Vector3 force, ForceMode mode) => velocity = v + force / mass;
		public void Sleep() { sleeping = true; v = w = Vector3.zero; }
		public void WakeUp() { sleeping = false; still = 0; }

		Vector3 Free(Vector3 a, int firstBit)
		{
			for (int i = 0; i < 3; i++) if (((int)constraints & (firstBit << i)) != 0) a[i] = 0;
			return a;
		}
		static float Bounciness(Collider c) => c.sharedMaterial?.bounciness ?? 0;

		internal void Integrate(float dt, List<Collider> cols, List<Action> events)
		{
			if (sleeping) return;
			w = Free(w, 16);
			SphereCollider s = GetComponent<SphereCollider>();
			// A body without an enabled SphereCollider never moves or falls here and only spins
			// under angular drag; in Unity any non-kinematic Rigidbody with gravity falls whatever
			// its collider.
			if (s == null || !s.enabled || (constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition)
			{
				w *= Mathf.Clamp01(1 - angularDrag * dt);
				Turn(dt);
				return;
			}
			v += Physics.gravity * dt;
			v = Free(v * Mathf.Clamp01(1 - drag * dt), 2);
			float r = s.WorldRadius;
			Vector3 p = s.WorldCenter, off = p - transform.position, ground = Vector3.zero;
			var nowTouching = new HashSet<Collider>(); var nowInside = new HashSet<Collider>();
			cols = cols.Where(c => !c.transform.IsChildOf(transform)).ToList();
			// Substeps of at most half a radius, so a fast ball does not pass through thin walls.
			int n = Mathf.Clamp(Mathf.CeilToInt(v.magnitude * dt / (r * 0.5f)), 1, 200);
			for (int i = 0; i < n; i++)
			{
				p += Free(v, 2) * (dt / n);
				foreach (Collider c in cols)
				{
					if (!c.Contact(p, r + Skin, out Vector3 nrm, out float depth)) continue;
					if (c.isTrigger || s.isTrigger) { if (depth > Skin) nowInside.Add(c); continue; }
					if (depth > Skin) p += Free(nrm * (depth - Skin), 2);
					float vn = Vector3.Dot(v, nrm);
					if (vn < 0) v -= (1 + (-vn > Physics.bounceThreshold ? (Bounciness(s) + Bounciness(c)) / 2 : 0)) * vn * nrm;
					if (nrm.y > 0.5f) ground = nrm;
					if (nowTouching.Add(c) && !touching.Contains(c)) events.Add(() => Collide(s, c));
				}
			}
			transform.position = p - off;
			if (ground != Vector3.zero)
			{
				// Rolling: angular drag slows the ball too, and the spin follows the speed.
				v *= Mathf.Clamp01(1 - angularDrag * dt * 2 / 7);
				w = Free(Vector3.Cross(ground, v) / r, 16);
			}
			else w *= Mathf.Clamp01(1 - angularDrag * dt);
			Turn(dt);
			foreach (Collider c in nowInside) if (!inside.Contains(c)) events.Add(() => Trigger(s, c));
			touching = nowTouching; inside = nowInside;
			if (v.sqrMagnitude + 0.4f * r * r * w.sqrMagnitude < 0.01f) { if (++still >= 10) Sleep(); }
			else still = 0;
		}

		void Turn(float dt)
		{
			if (w != Vector3.zero) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
		}

		/// <summary>
		/// Only OnCollisionEnter and OnTriggerEnter are ever sent; Unity also sends the Stay and
		/// Exit messages, which never arrive here.
		/// </summary>
		static void Send(Collider target, string message, object arg)
		{
			if (!target) return;
			target.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody b = target.attachedRigidbody;
			if (b != null && b.gameObject != target.gameObject) b.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
		static void Collide(Collider me, Collider other)
		{
			Send(me, "OnCollisionEnter", new Collision { collider = other });
			Send(other, "OnCollisionEnter", new Collision { collider = me });
		}
		static void Trigger(Collider me, Collider other)
		{
			Send(me, "OnTriggerEnter", other);
			Send(other, "OnTriggerEnter", me);
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		// Contacts slower than this do not bounce.
		public static float bounceThreshold = 2f;

		static List<Collider> Colliders(int layerMask) => Sim.objects.Where(g => g.Live && ((1 << g.layer) & layerMask) != 0)
			.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).Select(c => { c.Cache(); return c; }).ToList();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			bool found = false;
			foreach (Collider c in Colliders(layerMask))
				if (c.Raycast(ray.origin, ray.direction, out float t, out Vector3 n) && t <= maxDistance)
				{
					maxDistance = t; found = true;
					hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = c };
				}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
			=> Colliders(layerMask).Where(c => c.Contact(position, radius, out _, out _)).ToArray();

		internal static void Simulate(float dt)
		{
			var cols = Colliders(AllLayers);
			var events = new List<Action>();
			foreach (Rigidbody b in Sim.objects.Where(g => g.Live).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
				b.Integrate(dt, cols, events);
			foreach (Action e in events) e();
		}
	}

	/// <summary>
	/// Unity's LayerMask also holds a value and converts to and from int; here it only maps names
	/// through the fixed table.
	/// </summary>
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "StaticObj", "DynamicObj", "SnapSocket" };
		public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}
}
