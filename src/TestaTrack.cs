/*
 * Switches the track editor into a test drive and back. StartTest hides the editor, spawns the
 * equipped car and starts it at once with no countdown. EndTest restores the editor view and
 * destroys the car and its shadow.
 */
using UnityEngine;

public class TestaTrack : MonoBehaviour 
{
	public UIPanelManager panelManager;
	public Camera mainCam;
	public Camera testTrackCam;
	public FolowCar camscript;
	public MonoBehaviour editorScript;
	public HUDController hudController;
	public GameObject[] carrosList;
	public GameObject[] Waypoints;
	public GameObject sombra;
	private GameObject carro;
	void StartTest()
	{
		editorScript.enabled = false;
		panelManager.BringIn("TEST");
		testTrackCam.transform.position = mainCam.transform.position;
		testTrackCam.transform.rotation = mainCam.transform.rotation;
		// The main camera now draws only layer 8, while the test camera shows the scene.
		mainCam.cullingMask = 1 << 8;
		testTrackCam.gameObject.SetActiveRecursively(true);
		
		// With ints, Range yields 0 to 19, and modulo 4 picks each lane five times out of twenty.
		int i = Random.Range(0,20) % 4;
		
		Vector3 pos = transform.position;
		pos.x = Waypoints[i].transform.position.x;
		carro = (GameObject) Instantiate(carrosList[MainScript.Equipamentos[0]],pos,transform.rotation);
		acelera script = carro.GetComponent<acelera>();
		script.player = true;
		hudController.Playercar = script;
		carro.name = carro.name + "player";
		camscript.target = carro;
		camscript.targetfront = carro.transform.FindChild("train");
		camscript.targetacel = script;
		script.Waypoint = Waypoints[i];
		carro.SendMessage("StartEngine");
	}
	void EndTest()
	{
		editorScript.enabled = true;
		panelManager.BringIn("EDITOR");
		// -1 sets every bit, so all layers render again.
		mainCam.cullingMask = -1;
		testTrackCam.gameObject.SetActiveRecursively(false);
		sombra = GameObject.Find("Sombra(Clone)");
		Destroy(carro);
		Destroy(sombra);
		sombra = null;
	}
}
