/*
 * Keeps a car's race clock and progress by copying lap, waypoint and distance data from its
 * acelera each frame. CompareTo orders cars for ranking, so Array.Sort on an array of these puts
 * the leader first.
 */
using UnityEngine;

public class OficialTimer : MonoBehaviour, System.IComparable 
{
	public float TotalTime;
	public float LapTime;
	public float BestLapTime;
	public float distancia;
	public int WaysPassed;
	public int WaysPassedLap;
	public int Lap;
	float temporeferencia;
	public bool finish;
	public int position;
	public acelera IADATA;
	// Use this for initialization
	void Start () 
	{
		IADATA = (acelera) this.gameObject.GetComponent("acelera");
	}
	
	public GameObject Whois()
	{
		return this.gameObject;
	}
	// Update is called once per frame
	void Update () 
	{
		// Without an acelera there is nothing to read, so the component removes itself.
		if(IADATA == null)
		{
			Destroy(this);
			return;
		}
		if(!IADATA.active)
			return;
		
		
		// Once a car finishes, its times stop here and stay fixed.
		if(finish)
		{
			IADATA.finished =finish;
			return;
		}
		
		
		distancia= IADATA.distancia;
		WaysPassed = IADATA.Wayspassed;
		WaysPassedLap= IADATA.Wayspassedlap;
		Lap = IADATA.voltas;
		if(Lap>0)
		{
			// The clock advances only once Lap is above 0, at one sixth of real time, so 60
			// seconds adds 10.
			temporeferencia= Time.deltaTime/6;	
		}
		if(IADATA.Lapcomplete)
		{
			IADATA.Lapcomplete = false;
			if(Lap > 0)
			{
				if(LapTime < BestLapTime || BestLapTime == 0)
				{
					BestLapTime = LapTime;
				}
			}
			LapTime = 0;
		}
		TotalTime += temporeferencia;
		LapTime += temporeferencia;
	}
	
	/// <summary>
	/// A negative result puts this car ahead. Finished cars beat unfinished ones, and among
	/// finished cars the lower TotalTime wins. Otherwise more laps win, then more waypoints, then
	/// the smaller distancia. Equal totals give 0.
	/// </summary>
	public int CompareTo(object obj)
	{
		if(obj == null) return -1;
		OficialTimer otherTime = (OficialTimer)obj;
		
		if(finish)
		{
			
			if(!otherTime.finish) return -1;
			if(otherTime.TotalTime > TotalTime) return -1;
			if(otherTime.TotalTime < TotalTime) return 1;	
		}
		else
		{
			
			if(otherTime.finish) return 1;
			
			
			if(otherTime.Lap > Lap) return 1;
			if(otherTime.Lap < Lap) return -1; 
			
			if(otherTime.WaysPassed > WaysPassed) return 1;
			if(otherTime.WaysPassed < WaysPassed) return -1;  
			
			if(otherTime.Lap == Lap && otherTime.WaysPassed == WaysPassed && otherTime.distancia < distancia) return 1;
			if(otherTime.Lap == Lap && otherTime.WaysPassed == WaysPassed && otherTime.distancia > distancia) return -1;
			if(otherTime.Lap == Lap && otherTime.WaysPassed == WaysPassed && otherTime.distancia == distancia) return 0; 
		}
		return 0;
	}
}
