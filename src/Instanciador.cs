/*
 * Spawns the four race cars on the grid, links the player's car to the camera and HUD, and runs
 * the beeping countdown that starts every engine. Once Finished is set, it moves the cars to the
 * podium. Start fills ingamecars and OficialT slot by slot. PositionControl holds the same
 * OficialT array and sorts it in place by rank, so in Update a car's index in OficialT is its
 * place.
 */
using UnityEngine;

public class Instanciador : MonoBehaviour 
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
	public bool auto;
	public HUDController HUD;
	public FolowCar Cam;
	public bool Started;
	/// <summary>
	/// Car index used in each grid slot, with -1 meaning free. Start fills the player's slot first,
	/// so opponents never reuse the player's car or each other's.
	/// </summary>
	int[] prev = new int[] { -1, -1, -1, -1 };
	public bool Finished;
	public Transform[] SpotPosition = new Transform[4];
	public int passby;
	public OficialTimer player;
	// Use this for initialization
	void Start ()
	{
		GameObject obj = Resources.Load("Music1") as GameObject;
		GameObject obin = (GameObject)Instantiate(obj);
		MusicControl MC =(MusicControl) obin.GetComponent("MusicControl");
		MC.inst = this;
		// With ints, Range excludes the upper bound, so the slot is 0 to 3.
		playercar = Random.Range(0,4);
		prev[playercar]=MainScript.Equipamentos[0];
		int i;
		int k;
		for(int j = 0; j < 4; j++)
		{
			if(j==playercar)
			{
					ingamecars[j]=(GameObject) Instantiate(carros[MainScript.Equipamentos[0]],posicoes[j].transform.position,posicoes[j].transform.rotation);
					player = ingamecars[j].GetComponent<OficialTimer>();
			}
			else
			{
					i=MainScript.Equipamentos[0];
					// Redraws a random car until it appears nowhere in prev. k reaches prev.Length
					// only when no match broke the inner loop.
					while(true)
					{
						i=Random.Range(0,carros.Length);
						for(k=0;k<prev.Length;k++)
						{
							if (prev[k]==i)
								break;
						}
						if (k== prev.Length)
							break;
					}
					prev[j]=i;
					ingamecars[j]=(GameObject) Instantiate(carros[i],posicoes[j].transform.position,posicoes[j].transform.rotation);
			}
			OficialT[j] = (OficialTimer)ingamecars[j].GetComponent("OficialTimer");
			acelera script = (acelera) ingamecars[j].GetComponent("acelera");
			if(j==playercar)
			{
				ingamecars[j].name = ingamecars[j].name + "player";
				script.player= true;
				Cam.target = ingamecars[j];
				Cam.targetfront = ingamecars[j].transform.FindChild("train");
				Cam.targetacel = ingamecars[j].GetComponent<acelera>();
				HUD.Playercar=script;
				HUD.PlayerStatus = OficialT[j];
			}
			script.Waypoint = Waypoints[j];
		}
					SpotPosition= new Transform[4];
					SpotPosition[0]= GameObject.Find("First").transform;
					SpotPosition[1]= GameObject.Find("Second").transform;
					SpotPosition[2]= GameObject.Find("Tird").transform;
					SpotPosition[3]= GameObject.Find("Forth").transform;
	}
	
				

	
	// Update is called once per frame
	void Update ()
	{		if(Finished)
		{
			playerposition = HUD.PlayerStatus.position;
			Cam.cameran = 3;
			for(int i= 0; i < ingamecars.Length; i ++)
			{
				ingamecars[i].rigidbody.isKinematic = true;
				for(int j = 0; j < OficialT.Length; j++)
				{
					// OficialT is sorted by rank, so j is this car's place and the leader goes to
					// SpotPosition[0]. Every car takes the first spot's rotation.
					if(ingamecars[i].GetInstanceID() == OficialT[j].Whois().GetInstanceID())
					{
						ingamecars[i].transform.position = SpotPosition[j].position;
						ingamecars[i].transform.rotation = SpotPosition[0].rotation;
						acelera script = (acelera) ingamecars[i].GetComponent("acelera");
						script.onlinemode=true;
					}
				}
			}
		}
		if(!Started)
		{
				if(countdown>0)
				{
					// At this rate the default 5.0 takes 40 seconds to run out.
					countdown -= Time.deltaTime/8;
					
					int i = Mathf.RoundToInt(countdown);
					// Beeps once for each rounded value from passby down. With passby 3 it beeps
					// as countdown rounds to 3, 2 and 1, then at 0 with doubled pitch.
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
					for(int i=0; i< ingamecars.Length; i ++)
					{
						if(ingamecars[i]!=null)
						{
						ingamecars[i].SendMessage("StartEngine");
						}
					}
					Started = true;
				}
		}
	}
}
