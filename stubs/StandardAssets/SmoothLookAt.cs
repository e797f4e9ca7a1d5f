// Replacement for the SmoothLookAt camera script that Unity projects copy in: turns its object
// toward the target, smoothly when smooth is set.
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6.0f;
	public bool smooth = true;

	void LateUpdate()
	{
		if (!target) return;
		Quaternion look = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = smooth ? Quaternion.Slerp(transform.rotation, look, Time.deltaTime * damping) : look;
	}
}
