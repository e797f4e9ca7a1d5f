// Stand-in for the Unity engine's physics, plain: rigid bodies integrated in fixed steps with no
// gravity, box colliders hit by rays, wheel colliders that turn torque into motion, joints kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyInterpolation { None }
	public enum ConfigurableJointMotion { Locked, Free }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true, freezeRotation;
		public RigidbodyInterpolation interpolation;
		public Vector3 centerOfMass;
		Vector3 force, torque;

		public void AddRelativeForce(Vector3 f) { force += transform.TransformDirection(f); }
		public void AddTorque(Vector3 t) { torque += t; }

		// One fixed step: forces into velocity, drag, velocity into motion.
		internal void Step(float dt)
		{
			if (isKinematic) { force = torque = velocity = angularVelocity = Vector3.zero; return; }
			velocity += force / mass * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			if (!freezeRotation) angularVelocity += torque / mass * dt;
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			force = torque = Vector3.zero;
			transform.position += velocity * dt;
			if (!freezeRotation && angularVelocity.sqrMagnitude > 1e-8f)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// A ray against this box (in its own space), up to a distance.
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float h = size[i] / 2;
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < -h || o[i] > h) return false; continue; }
				float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Mathf.Max(tmin, t1);
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmin < 0 || tmin > distance) return false;
			hit.point = ray.GetPoint(tmin);
			hit.distance = tmin;
			hit.collider = this;
			// The normal is always straight up here, whatever face the ray meets; Unity gives the
			// normal of the surface that was hit.
			hit.normal = Vector3.up;
			return true;
		}
	}
	public class BoxCollider : Collider { }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public class Collision { }

	public static class Physics
	{
		internal static void Step()
		{
			foreach (GameObject g in Engine.Objects.ToArray())
			{
				if (!g.active || g.destroyed) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (c is WheelCollider) ((WheelCollider)c).Step(Time.fixedDeltaTime);
				}
				Rigidbody r = g.GetComponent<Rigidbody>();
				if (r != null) r.Step(Time.fixedDeltaTime);
			}
		}

		// The nearest hit among the active colliders, leaving out the one the ray starts in.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool any = false;
			foreach (GameObject g in Engine.Objects)
			{
				if (!g.active || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (Component c in g.components)
				{
					Collider col = c as Collider;
					if (col == null || !col.enabled || col is WheelCollider) continue;
					RaycastHit h;
					if (col.Raycast(ray, out h, distance) && h.distance > 0 && (!any || h.distance < hit.distance)) { hit = h; any = true; }
				}
			}
			return any;
		}
		/// <summary>
		/// The shorter overloads pass -1, so every layer can be hit, including Ignore Raycast,
		/// which Unity's default mask leaves out.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, -1); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(new Ray(origin, direction), out hit, distance, -1); }
	}

	public class ConfigurableJoint : Component
	{
		public ConfigurableJointMotion xMotion;
		public Rigidbody connectedBody;
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float t)
		{
			if (keys == null || keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					// Straight lines between keys here; Unity's curves ease from key to key by
					// each key's tangents.
					return Mathf.Lerp(a.value, b.value, (t - a.time) / (b.time - a.time));
				}
			return keys[keys.Length - 1].value;
		}
	}
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}
}
