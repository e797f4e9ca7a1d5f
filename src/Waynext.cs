using UnityEngine;

public class Waynext : MonoBehaviour {
	public GameObject [] Proximos;  //Proximo way
	public float peso;


	// Use this for initialization
	void Start () {
		if(Proximos[0]){
			transform.LookAt(Proximos[0].transform);
		}
		// peso is the distance to the first next waypoint (0 while that entry is unassigned), and
		// Proximos must hold at least one element.
		if(Proximos[0])
			peso = Vector3.Distance(Proximos[0].transform.position,transform.position);
	}
}
