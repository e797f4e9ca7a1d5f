/*
 * Marks a flythrough waypoint with a sphere gizmo and, when selected, asks a sibling controller to
 * draw its gizmos, ignoring any failure to find it.
 */
using UnityEngine;

public class FlythoughWaypoint : MonoBehaviour {
	
	public Vector3 CurrentPosition {
		get {
			return this.transform.position;
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.DrawSphere(this.transform.position, 10f);
	}
	
	void OnDrawGizmosSelected() {
		try {
			FlythoughController fc = this.transform.parent.GetComponentInChildren( typeof(FlythoughController) ) as FlythoughController;
			fc.DrawGizmoStuff();	
		}
		catch {
		}
	}
}
