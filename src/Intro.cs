/*
 * Sets the level that the loading scene should open, then goes to it in three cases: on a tap
 * after timetogo seconds, when the fly-through or camera is missing, or when the attached audio
 * stops.
 */
using UnityEngine;

public class Intro : MonoBehaviour
{
	public float timetogo;
	public FlythoughController fly;
	public SmoothLookAt cam;
	public string levelname;
	void Start ()
	{
		MainScript.volumefx = 0;
		LoadingManager.nextLevel = levelname;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Time.timeSinceLevelLoad > timetogo) {
			if(Input.GetMouseButtonDown(0))
				Application.LoadLevel (MainScript.loading);
			if(cam && fly)
			{
				cam.enabled = true;
				fly.enabled = true;
			}
			else
				Application.LoadLevel (MainScript.loading);
		}
		if (audio)
			if (!audio.isPlaying)
				Application.LoadLevel (MainScript.loading);
		
	}
}
