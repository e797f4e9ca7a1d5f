/*
 * Each frame, moves the main camera to whichever candidate camera point is nearest the target. The
 * view therefore cuts between fixed spots as the target moves.
 */
using UnityEngine;

public class CamerasSpertas : MonoBehaviour
{
		public GameObject[] Cameras;
		public GameObject CameraMain;
		public GameObject Target;
		public int cameraativa;
		private float distancia;
		private float menor=Mathf.Infinity;

		void Start ()
		{				
				
		}
	
		void Update ()
		{
		
				for (var i=0; i<Cameras.Length; i++) {
						distancia = Vector3.Distance (Cameras [i].transform.position, Target.transform.position);
						if (distancia < menor) {
								menor = distancia;
								cameraativa = i;
						}
				}
				CameraMain.transform.position = Cameras [cameraativa].transform.position ;
				// Reset so that the next frame's nearest-point search starts fresh.
				menor= Mathf.Infinity ;
		}
}
