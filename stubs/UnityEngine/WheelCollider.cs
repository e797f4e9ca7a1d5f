// Stand-in for the Unity engine's wheel collider: turns motor and brake torque and the steer angle
// into motion of its body, and reports rpm and the ground under it.
namespace UnityEngine
{
	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	public struct WheelHit
	{
		public Vector3 point, normal, forwardDir, sidewaysDir;
		public float force, forwardSlip, sidewaysSlip;
		public Collider collider;
	}

	// Turns motor and brake torque and the steer angle into motion of its body; grounded when a
	// collider lies under it within radius and suspension.
	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle, rpm;
		public float radius = 0.5f, suspensionDistance = 0.1f, mass = 1;
		public WheelFrictionCurve forwardFriction, sidewaysFriction;
		public JointSpring suspensionSpring;
		WheelHit lastHit;
		bool grounded;

		public bool isGrounded { get { return grounded; } }
		public bool GetGroundHit(out WheelHit hit) { hit = lastHit; return grounded; }
		public override bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = new RaycastHit(); return false; }

		Rigidbody Body()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
			return null;
		}

		internal void Step(float dt)
		{
			Vector3 origin = transform.TransformPoint(center);
			RaycastHit h;
			grounded = Physics.Raycast(new Ray(origin, -transform.up), out h, radius + suspensionDistance + 0.01f);
			Rigidbody body = Body();
			Quaternion steer = Quaternion.AngleAxis(steerAngle, transform.up);
			Vector3 fwd = steer * transform.forward, side = steer * transform.right;
			if (grounded)
				lastHit = new WheelHit { point = h.point, normal = h.normal, collider = h.collider, forwardDir = fwd, sidewaysDir = side };
			if (body == null) return;
			float speed = Vector3.Dot(body.velocity, fwd);
			rpm = speed / (2 * Mathf.PI * Mathf.Max(radius, 0.01f)) * 60;
			if (!grounded || body.isKinematic) return;
			float drive = motorTorque / Mathf.Max(radius, 0.01f);
			float brake = brakeTorque / Mathf.Max(radius, 0.01f) * -Mathf.Sign(speed);
			if (Mathf.Abs(speed) < 0.1f) brake = 0;
			float sideSpeed = Vector3.Dot(body.velocity, side);
			float grip = sidewaysFriction.stiffness > 0 ? sidewaysFriction.stiffness : 1;
			lastHit.forwardSlip = speed;
			lastHit.sidewaysSlip = sideSpeed;
			body.AddForce(fwd * (drive + brake) / 4f);
			// The sideways slip is taken out, as tyres do; steering turns the body toward the wheel.
			body.velocity -= side * sideSpeed * Mathf.Clamp01(grip * dt * 10);
			if (Mathf.Abs(steerAngle) > 0.01f && Mathf.Abs(speed) > 0.1f)
				body.transform.Rotate(Vector3.up, steerAngle * speed * dt * 0.05f, Space.World);
		}
	}

}
