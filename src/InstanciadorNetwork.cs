/*
 * Sets up an online race on each machine. Start finds the four podium spots. StartCar
 * network-spawns only this machine's car at grid slot largada and links it to the camera, HUD and
 * waypoints. Update runs the countdown once the server starts the race. When Finished is set,
 * every car with a known rank is placed on its podium spot.
 */
using UnityEngine;

public class InstanciadorNetwork : MonoBehaviour
{
	public GameObject[] carros;
	public GameObject[] posicoes;
	public GameObject[] ingamecars;
	public GameObject[] Waypoints;
	public int playercar;
	public int playerposition;
	public GameObject PlayerWay;
	public float countdown = 5.0f;
	public AudioSource Beep;
	public OficialTimer[] OficialT;
	public GameObject mycar;
	public bool auto;
	public HUDController HUD;
	public ServerControl Servercontroler;
	public FolowCar Cam;
	public bool Started;
	public acelera script;
	public bool Finished;
	public Transform[] SpotPosition= new Transform[4];
	public int passby;
	
	// Use this for initialization
	void Start () 
	{
		Finished = false;
		SpotPosition= new Transform[4];
					SpotPosition[0]= GameObject.Find("First").transform;
					SpotPosition[1]= GameObject.Find("Second").transform;
					SpotPosition[2]= GameObject.Find("Tird").transform;
					SpotPosition[3]= GameObject.Find("Forth").transform;
	}
	
	
	public void StartCar(int largada)
	{
		// Network.Instantiate in group 0 creates the car on every connected machine.
		mycar = (GameObject) Network.Instantiate(carros[MainScript.Equipamentos[0]],posicoes[largada].transform.position,posicoes[largada].transform.rotation,0);
		OficialT[largada] = (OficialTimer)mycar.GetComponent("OficialTimer");
		script = (acelera) mycar.GetComponent("acelera");
				
				Cam.target = mycar;
				Cam.targetfront = mycar.transform.FindChild("train");
				Cam.targetacel = mycar.GetComponent<acelera>();
				HUD.Playercar=script;
				HUD.PlayerStatus = OficialT[largada];
				script.Waypoint = Waypoints[largada];
	}
	
	void OnConnectedToServer()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Finished)
		{
			Cam.cameran = 4;
			// Looked up once and cached, so objects created after the first finished frame are
			// left out.
			if(of==null)of = (CommonData[]) FindSceneObjectsOfType(typeof(CommonData));
			if(of2==null)of2 = (OficialTimer[]) FindSceneObjectsOfType(typeof(OficialTimer));
			
			for(int i =0; i<of.Length;i++)
			{
				
				if(of[i].off)
				if(of[i].position>0)
				{
					
					// position is 1-based, so rank 1 goes to SpotPosition[0]. Entries with
					// position 0 are skipped.
					of[i].off.transform.position = SpotPosition[of[i].position-1].position;
						of[i].off.transform.rotation= SpotPosition[0].rotation;
						of[i].off.rigidbody.isKinematic = true;
						acelera acel = (acelera) of[i].off.gameObject.GetComponent("acelera");
						acel.onlinemode=true;
				}
			}
			for(int i =0; i<of2.Length;i++)
			{
				of2[i].rigidbody.useGravity = false;
			}
		
		}
		// The countdown waits for the server's start signal and for StartCar to have spawned this
		// car.
		if(Servercontroler.StartRace && mycar!=null)
		{
				if(countdown>0)
				{
					countdown -= Time.deltaTime/8;
					
					int i = Mathf.RoundToInt(countdown);
					if(i == passby)
					{
						passby = Mathf.RoundToInt(countdown);
						passby--;
						if (Mathf.RoundToInt(countdown) == 0){
							Beep.pitch=2.0f;
						}
						if(!Beep.isPlaying)
							Beep.Play();
					}
				}
				else
				{
						// There is no Started flag here, so StartEngine is sent every frame after
						// the countdown ends.
						mycar.SendMessage("StartEngine");
				}
		}
	}
	private CommonData[] of;
	private OficialTimer[] of2;
}
