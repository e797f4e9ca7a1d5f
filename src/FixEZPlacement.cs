/*
 * At start, zeroes the x and y screen offset of ex and keeps its depth.
 */
using UnityEngine;

public class FixEZPlacement : MonoBehaviour {

	public EZScreenPlacement ex;
	// Use this for initialization
	void Start () {
		Vector3 vec =ex.screenPos;
		
		ex.screenPos = new Vector3(0,0, vec.z);
	}
}
