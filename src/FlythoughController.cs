/*
 * The intro's fly-through. While enabled it moves this object through the FlythoughWaypoints
 * beside it (the children of its parent), in their order, at speed units per second, and stops
 * at the last one.
 */
using UnityEngine;

public class FlythoughController : MonoBehaviour
{
	public float speed = 20f;
	public int atual;
	
	FlythoughWaypoint[] Waypoints()
	{
		return transform.parent.GetComponentsInChildren<FlythoughWaypoint>();
	}
	
	void Update ()
	{
		FlythoughWaypoint[] ways = Waypoints();
		if (atual >= ways.Length)
			return;
		Vector3 alvo = ways[atual].CurrentPosition;
		transform.position = Vector3.MoveTowards(transform.position, alvo, speed * Time.deltaTime);
		if (Vector3.Distance(transform.position, alvo) < 0.01f)
			atual++;
	}
	
	public void DrawGizmoStuff()
	{
		FlythoughWaypoint[] ways = Waypoints();
		for (int i = 1; i < ways.Length; i++)
			Gizmos.DrawLine(ways[i - 1].CurrentPosition, ways[i].CurrentPosition);
	}
}
