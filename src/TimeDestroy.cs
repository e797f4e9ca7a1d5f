/*
 * Counts TimeToDestroy down in seconds and destroys its object once the value goes below zero.
 */
using UnityEngine;

public class TimeDestroy : MonoBehaviour 
{
	public float TimeToDestroy;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		TimeToDestroy -= Time.deltaTime;
		
		if(TimeToDestroy < 0) Destroy(gameObject);
	}
}
