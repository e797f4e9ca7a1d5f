/*
 * Drives a chase camera whose mode comes from cameran. Modes 3 and 4 ease the camera back to its
 * start pose or toward an offset from the podium. Other modes lerp the camera toward the car plus
 * a distancia offset, aim it at a point ahead of the car that moves further out with speed, and
 * narrow the field of view as distance grows.
 */
using System;
using UnityEngine;

public class FolowCar : MonoBehaviour
{
	public GameObject target;
	public Transform targetfront;
	public acelera targetacel;
		
	public float delay=0.1f;
	public float delaylook=0.1f;
	public float aceleracaodacamera=0.1f;
	private float velocity;
	private float distance;
	public float Fov=60;
	public int cameran;
	/*0-Normal 1-Centralizada 2-TOP*/
	public Vector3[] distancia;
	private Vector3 heading ;
	public float ffactor;	
	public bool Relativo;
	public bool fastand;
	public Vector3 startposition;
    public Quaternion startrotation;
    public float startfov;
	public GameObject podium; // só pode ter podium (com P maíusculo)
	public Transform camposition;
	private bool capotou;
	
	// Use this for initialization
	void Start ()
	{
        podium = GameObject.Find("Podium");
		startposition = transform.position;
		startrotation = transform.rotation;
		startfov = camera.fov;
		cameran = MainScript.cameraSec;
	}

	void Update ()
	{
		if(targetfront == null || target == null || targetacel == null)
			return;
			
		distance = Vector3.Distance(transform.position,targetfront.position);
		velocity = Mathf.Lerp(velocity,target.rigidbody.velocity.magnitude, Time.deltaTime * aceleracaodacamera);
		Vector3 front = targetfront.TransformDirection(Vector3.forward);
		// Caps the look-ahead: front is a unit vector, so the aim point is at most ffactor units
		// ahead of targetfront.
		if(velocity > ffactor)
			velocity = ffactor;
		
		Vector3 newpos = targetfront.position + ((front) * velocity);
	
		if(cameran == 3) {
			Vector3 newpos1 = startposition;
			Quaternion newrot = startrotation;
			
			if(Vector3.Distance(transform.position, newpos1) < 1) {
				transform.position = newpos1;
				transform.rotation = newrot;
				camera.fov = startfov;
			} else {
				transform.position = Vector3.Lerp(transform.position, newpos1, Time.deltaTime/2);
				transform.rotation = Quaternion.Lerp(transform.rotation, newrot, Time.deltaTime/2);
			}
            camera.fov = startfov;
		}
		else if(cameran == 4) {
			// Uses index 3 of distancia, so the array needs at least four entries.
			Vector3 newpos1 = podium.transform.position + distancia[cameran-1];
			Quaternion newrot = startrotation;

			if(Vector3.Distance(transform.position, newpos1) < 1) {
				transform.position = newpos1;
				transform.rotation = newrot;
				camera.fov = startfov;
			} else {
				transform.position = Vector3.Lerp(transform.position, newpos1, Time.deltaTime/2);
				transform.rotation = Quaternion.Lerp(transform.rotation, newrot, Time.deltaTime/2);
			}
		}
		else
		{
			// capotou becomes true when the camera is at or below the car and no wheel is
			// grounded. It clears only when the car is energized or recovering. While it is set,
			// mode 1 uses a world offset instead of one relative to the car.
			if((targetacel.energized || targetacel.thiswayfolow.recovery) )
				capotou=false;
			if(!capotou)
				if(transform.position.y <= target.transform.position.y && Array.TrueForAll(targetacel.ColiderRodas, testacapotou))
						capotou = true;

			if(cameran==1 && !capotou)
			{
				transform.position = Vector3.Lerp(transform.position,target.transform.position + target.transform.TransformDirection(distancia[cameran]),Time.deltaTime * delay);
			}
			else
			{
				transform.position = Vector3.Lerp(transform.position,target.transform.position + distancia[cameran],Time.deltaTime * delay);
			}

			// Mode 2 replaces the lerp with a fixed spot, either camposition or the start
			// position, unless time is paused.
			if(cameran==2 && Time.timeScale > 0f)
			{
				if(camposition == null) {
					transform.position = startposition;
				} else {
					transform.position = camposition.position;
				}
			}
			heading = newpos - transform.position;
			// Half the distance, clamped to 20..50, is subtracted from Fov. With Fov 60, a
			// distance of 30 gives f 20 and fov 40; a distance of 200 gives f 50 and fov 10.
			float f = distance/2;
			if(f > 50)
				f = 50;
			if(f < 20)
				f = 20;
			
			camera.fov = Fov - f;
			transform.rotation =  Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(heading),Time.deltaTime * delaylook);
		}
			
		
	}

	bool testacapotou(WheelCollider w){
		return !w.isGrounded;
	}

	void LateUpdate ()
	{
		// Once cameran is 3 or higher, it stops following MainScript.cameraSec.
		if(cameran < 3){
			cameran = MainScript.cameraSec;
		}
	}
}
