// Stand-in for the Unity engine's wheel collider: a wheel of its own spin, driven by motor torque and
// held by brake torque, whose tyre grips the ground under it by its friction curves, pushing and
// turning its body; it reports rpm, isGrounded and the ground hit.
namespace UnityEngine
{
	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;

		// The force the curve gives at a slip: rising to the extremum, then falling to the asymptote.
		internal float Evaluate(float slip)
		{
			slip = Mathf.Abs(slip);
			float v = slip <= extremumSlip ? extremumValue * slip / Mathf.Max(extremumSlip, 1e-4f)
				: Mathf.Lerp(extremumValue, asymptoteValue, (slip - extremumSlip) / Mathf.Max(asymptoteSlip - extremumSlip, 1e-4f));
			return v * stiffness;
		}
	}

	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	public struct WheelHit
	{
		public float forwardSlip, sidewaysSlip;
	}

	// Grounded when a collider lies under it within radius and suspension. Each fixed step the motor
	// turns the wheel (on the ground only) and the brake holds it; then the tyre brings the rim to
	// the ground's speed and takes out the sideways slip, each up to its grip, by impulses on the
	// body at the contact point. The body keeps level (suspension and gravity are not modelled), so
	// it is only turned about the ground's normal.
	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle;
		public float radius = 0.5f, suspensionDistance = 0.1f, mass = 1;
		// Unity's default curves.
		public WheelFrictionCurve forwardFriction = Default(), sidewaysFriction = Default();
		public JointSpring suspensionSpring;
		WheelHit lastHit;
		bool grounded;
		float spin, slip;

		static WheelFrictionCurve Default()
		{
			return new WheelFrictionCurve { extremumSlip = 1, extremumValue = 20000, asymptoteSlip = 2, asymptoteValue = 10000, stiffness = 1 };
		}

		public float rpm { get { return spin * 30 / Mathf.PI; } }
		public bool isGrounded { get { return grounded; } }
		public bool GetGroundHit(out WheelHit hit) { hit = lastHit; return grounded; }

		Rigidbody Body()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
			return null;
		}

		// The grip a tyre has at a slip: up to the peak while it holds, the curve's value once it slides.
		static float Grip(WheelFrictionCurve c, float slip) { return c.Evaluate(Mathf.Max(Mathf.Abs(slip), c.extremumSlip)); }

		internal void Step(float dt)
		{
			RaycastHit h;
			grounded = Physics.Raycast(new Ray(transform.TransformPoint(center), -transform.up), out h, radius + suspensionDistance);
			float r = Mathf.Max(radius, 0.01f), inertia = Mathf.Max(mass, 0.01f) * r * r / 2;
			Rigidbody body = Body();
			bool driven = grounded && body != null && !body.isKinematic;
			if (driven) spin += motorTorque / inertia * dt;
			float brake = Mathf.Max(brakeTorque, 0) / inertia * dt;
			spin = Mathf.Abs(spin) <= brake ? 0 : spin - Mathf.Sign(spin) * brake;
			if (!grounded) return;
			lastHit = new WheelHit();
			if (!driven) return;

			Vector3 up = h.normal;
			Vector3 fwd = Quaternion.AngleAxis(steerAngle, transform.up) * transform.forward;
			fwd = (fwd - up * Vector3.Dot(fwd, up)).normalized;
			Vector3 side = Vector3.Cross(up, fwd), arm = h.point - body.transform.position;
			Vector3 v = body.velocity + Vector3.Cross(body.angularVelocity, arm);
			float ahead = Vector3.Dot(v, fwd), across = Vector3.Dot(v, side);

			float rim = spin * r - ahead, reach = Reach(body, arm, fwd, up) + r * r / inertia;
			float most = Grip(forwardFriction, slip) * dt;
			float push = Mathf.Clamp(rim / reach, -most, most);
			spin -= push * r / inertia;
			slip = rim - push * reach;
			most = Grip(sidewaysFriction, across) * dt;
			float hold = Mathf.Clamp(-across / Reach(body, arm, side, up), -most, most);
			Push(body, arm, fwd * push + side * hold, up);
			// The ground takes whatever moves the body into it.
			float into = Vector3.Dot(body.velocity, up);
			if (into < 0) body.velocity -= up * into;
			lastHit.forwardSlip = slip;
			lastHit.sidewaysSlip = across;
		}

		// The body's turning inertia about the ground normal, from its box: Unity takes it from the colliders.
		static float Inertia(Rigidbody body)
		{
			BoxCollider box = body.gameObject.GetComponent<BoxCollider>();
			if (box == null) return body.mass;
			Vector3 s = Vector3.Scale(box.transform.lossyScale, box.size);
			return body.mass * (s.x * s.x + s.z * s.z) / 12;
		}

		// How much an impulse of 1 along dir at arm changes the body's speed there.
		static float Reach(Rigidbody body, Vector3 arm, Vector3 dir, Vector3 up)
		{
			float turn = Vector3.Dot(Vector3.Cross(arm, dir), up);
			return 1 / body.mass + turn * turn / Inertia(body);
		}

		static void Push(Rigidbody body, Vector3 arm, Vector3 impulse, Vector3 up)
		{
			body.velocity += impulse / body.mass;
			body.angularVelocity += up * (Vector3.Dot(Vector3.Cross(arm, impulse), up) / Inertia(body));
		}
	}

}
