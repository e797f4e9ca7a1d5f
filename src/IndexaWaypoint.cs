/*
 * Numbers every waypoint of the four rail loops that start at W1u to W4u under largada. It runs
 * once after Start, in the editor as well.
 */
using UnityEngine;


[ExecuteInEditMode]

public class IndexaWaypoint : MonoBehaviour {

	public bool ativa;
	// Use this for initialization
	void Start () {
		ativa=true;
	}
	

	public int contador; 
	// Update is called once per frame
	void Update () {
	if(ativa ){ ;

	GameObject largada = GameObject.Find( "largada");
	string[] finishes = new string[] {"W1u","W2u","W3u","W4u"}; 

	for( int i = 0 ; i < finishes.Length ; i++){
		GameObject p = largada.transform.FindChild( finishes[i] ).gameObject;
		bool primeira = true;
		GameObject aux = p;
		int pista = 0, curva=0 ;
		string Pname="largada";
		// Follows Proximo until the walk returns to the starting waypoint.
		while( primeira  || aux != p )
		{
			primeira = false;
			nextWay way = aux.GetComponent<nextWay>();
			
			string Name = way.transform.parent.gameObject.name;
			if(!Name.Equals(Pname))
			{	curva++;
				pista=0;
			}
			else
			{	pista++;
			}
			// The index is curva*100+pista: curva rises whenever the walk reaches a new parent,
			// and pista counts within that parent. Waypoints under largada get 1, 2 and so on; the
			// next parent's waypoints get 100, 101.
			way.index= curva*100+ pista ;
			aux = way.Proximo;
			contador++;
			Pname=Name;
	    }
	    }
	    ativa=false;
	    }
	}
}
