/*
 * Attaches a wheel model under this object. The player's car gets the wheel chosen by pneuR 0 to
 * 4, and any other car gets roda1.
 */
using UnityEngine;

public class RodaChoose : MonoBehaviour 
{
	public acelera acelerae;
	// Use this for initialization
	void Start () 
	{
		GameObject Roda = null;
		if(acelerae && acelerae.player)
		switch(acelerae.pneuR)
			{
			case 0:Roda =(GameObject) Resources.Load("roda1");break;
			case 1:Roda =(GameObject) Resources.Load("roda2");break;
			case 2:Roda =(GameObject) Resources.Load("roda3");break;
			case 3:Roda =(GameObject) Resources.Load("roda4");break;
			case 4:Roda =(GameObject) Resources.Load("roda5");break;
			}
		else
			Roda =(GameObject) Resources.Load("roda1");
		GameObject go = (GameObject) Instantiate(Roda,transform.position,transform.rotation);
		// Parented so the wheel moves with its mount.
		go.transform.parent = transform;
	}
}
