/*
 * Rotates by velocidade degrees each physics step, so speed follows the fixed timestep.
 */
using UnityEngine;

public class Rotaciona : MonoBehaviour 
{
	public Vector3 velocidade;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		transform.Rotate(velocidade);
	}
}
