using UnityEngine;

public class nextWay : MonoBehaviour
{
	public GameObject Proximo;  //Proximo way
	public bool finish = false;     // se e a chegada
	public bool reslot = true;      // se tem reslot
	public int index = 0;           // indice de cada way ja passada
	public int reduce = 0;          // distancia a diminuir
	
	// Use this for initialization
	void Start ()
	{
		// Faces this waypoint toward the next one. The last waypoint keeps its own rotation when
		// Proximo is unset.
		if( Proximo )
		{
			transform.LookAt( Proximo.transform );
		}
	}
}
