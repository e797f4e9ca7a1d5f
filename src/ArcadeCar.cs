/*
 * Each physics step, vertical input pushes the rigidbody along its local forward axis, and
 * horizontal input spins it about world up.
 */
using UnityEngine;

public class ArcadeCar : MonoBehaviour
{
	public float forca=100f;
	public float torque=100f;
	void Start ()
	{

	}
	
	void FixedUpdate ()
	{

		rigidbody.AddRelativeForce(Vector3.forward*forca*Input.GetAxis("Vertical"));
		rigidbody.AddTorque(Vector3.up*torque*Input.GetAxis("Horizontal"));

	}
}
