/*
 * Steers an AI car, or helps the player car, along a graph of nextWay waypoints. Waypoints holds
 * each lane's current node, and CurrentIATrack picks the lane to target. Each frame the car first
 * handles being stuck by reversing or lifting itself back over the target. Near its target, it
 * advances every lane and records the lane and brake value into the current sector. Sectors faster
 * than the stored best are copied into IdealLap and IdealLapAcell, which AI cars replay later with
 * random deviations.
 */
using UnityEngine;

public class IACar : MonoBehaviour {

	public GameObject[] Waypoints;
	GameObject  Wayatual;
	public GameObject PlayerWay;

	
	public float LowSpeed = 5,tolerancia, toleranciar,totaltolerancia;
	public float distanciaderespaw = 400,toleranciademanobra = 3,Toleranciatotal = 30,razaodefrenagem = 200,distanciadetroca = 90;
	
	public int CurrentIATrack;
	public float Dificult;	
	public float distancia,angle;
	public Car car;
	public int Wayspassed;
	public int WayspassedLap;

	private float curaai = 1;
	
	public bool lapcomplete = false;
	public bool finish = false;
	
	public int[] IdealLap;
	public int[] IdealLapAcell;
	
	public float IdealLapTime;
	
	public float[] IdealSectorTimes;
	public int indexsector;
	public int acumulaway;
	
	public int [] Currentsector;
	public int [] CurrentsectorAcell;
	
	public float CurrentsectorTime;

	bool umavez = true;
	
	public bool recover = false;
	
	clickmove clm;		
	public int niveldaia;
	
	
	/// <summary>
	/// Seeds the ideal lap with the starting lane and brake value so it can be replayed before any
	/// sector finishes. The player car gets a wider switch radius, and its click target starts on
	/// the car.
	/// </summary>
	void Start () {	
		
		for(int i=0; i<IdealLapAcell.Length; i++){
			IdealLapAcell[i] = (int) razaodefrenagem;
			IdealLap[i]= CurrentIATrack;		
		}
		
		car = (Car)gameObject.GetComponent("Car");
		if(car.player){
			distanciadetroca = 120;
			PlayerWay.transform.position = transform.position;
			clm = (clickmove)PlayerWay.GetComponent("clickmove");
			}	
		Wayatual = Waypoints[Random.Range(0,Waypoints.Length)];
	}
	
	void Update () {
		
		
		if(!car.Active || Time.timeScale < 1){return;}			
		car.inputacell = 0;			
		car.inputsterring = 0;		
		if(!car.player){
			CurrentsectorTime +=Time.deltaTime/6;
			}
						
		if(finish && car.player) car.player = false;
		float fixe = Time.fixedDeltaTime/6;		
		
		Vector3 forw = transform.TransformDirection (Vector3.forward);
		
		
		float acel = rigidbody.velocity.magnitude;
		Vector3 distance = Wayatual.transform.position - transform.position;
		
		Vector3 forwright = transform.TransformDirection(Vector3.right);
		// Angle to the car's right axis: 90 means the target is straight ahead or behind, and
		// below 90 means it is to the right.
		angle = Vector3.Angle( distance,forwright );		
		distancia = Vector3.Distance(Wayatual.transform.position, transform.position);
		
		// Slow driving builds both stuck timers in fixedDeltaTime/6 steps; any speed of LowSpeed
		// or more clears them.
		if(acel < LowSpeed)
		{
			tolerancia+=fixe;
			totaltolerancia+=fixe;
		}
		else
		{
			totaltolerancia = 0;
			tolerancia = 0;
		}
			
		if(car.player && Input.GetKey("r")){
			recover = true;	
			rigidbody.isKinematic = true;		
		}
		
		// Recovery makes the car kinematic and eases it toward a point 10 units above the target.
		// It ends within 10 units of that point, which restores physics and moves PlayerWay to the
		// car.
		if(totaltolerancia > Toleranciatotal || distancia > distanciaderespaw){
		
			recover = true;
			rigidbody.isKinematic = true;		
			totaltolerancia = 0;
		}
		
		
		if(recover){
			transform.position =Vector3.Lerp(transform.position, Wayatual.transform.position + Vector3.up*10 , Time.fixedDeltaTime );
			transform.rotation =Quaternion.Lerp(transform.rotation, Wayatual.transform.rotation , Time.fixedDeltaTime );
		}
		
		if(Vector3.Distance(transform.position,Wayatual.transform.position+Vector3.up*10)<10 && recover){
			recover = false;	
			rigidbody.isKinematic = false;
				
			if(PlayerWay){
				PlayerWay.transform.position = transform.position;				
			}
		}
		
		// A target nearly straight ahead or behind clears the manoeuvre timer.
		if(angle>80 && angle < 105){
			tolerancia = 0;
		}
		// Past toleranciademanobra, the car reverses with steering (angle - 90) / 100 and skips
		// the rest of the frame. A second timer, also built only while slow, resets both after the
		// same span.
		if(tolerancia > toleranciademanobra){						
			if(acel < LowSpeed){
				toleranciar+=fixe;
			}		
			if(toleranciar > toleranciademanobra){
				tolerancia = 0;
				toleranciar = 0;
			}
			car.inputacell = -1;			
			car.inputsterring =(angle-90)/100;
			return;
		}
		
		if(distancia<distanciadetroca && !recover){
			for(int i=0;i<Waypoints.Length;i++){
				nextWay script = (nextWay) Waypoints[i].GetComponent("nextWay");
				Waypoints[i] =script.Proximo;				
				// umavez keeps the finish node from counting twice; it re-arms once more than two
				// waypoints of the new lap are passed.
				if(script.finish && umavez){
					umavez = false;
					lapcomplete = true;
					WayspassedLap = 0;
					if(IdealSectorTimes[indexsector] > CurrentsectorTime || IdealSectorTimes[indexsector] == 0){												
						IdealSectorTimes[indexsector]  = CurrentsectorTime;
						for(int j =0;j<Currentsector.Length;j++){
							// Sectors are stored back to back: with 5-waypoint sectors, sector 2
							// fills slots 10 to 14.
							IdealLap[indexsector * Currentsector.Length + j] = Currentsector[j];
							IdealLapAcell[indexsector * Currentsector.Length + j] = CurrentsectorAcell[j]; 											
						}
						niveldaia ++;	
					}
					
					CurrentsectorTime = 0;
					acumulaway = 0;
					indexsector = 0;
					}				
			}
			if (WayspassedLap > 2) umavez = true;			
		
				
			Currentsector[acumulaway] = CurrentIATrack;			
			CurrentsectorAcell[acumulaway] = (int) razaodefrenagem; 
					
			acumulaway++;
			if(acumulaway > Currentsector.Length-1)
				{
				if(IdealSectorTimes[indexsector] > CurrentsectorTime ||  IdealSectorTimes[indexsector] == 0)
					{														
						// A sector's first recorded time does not raise niveldaia; only a later
						// improvement does.
						if(IdealSectorTimes[indexsector] != 0)niveldaia ++;	
						IdealSectorTimes[indexsector]  = CurrentsectorTime;
						for(int x =0;x<Currentsector.Length;x++)
							{
							IdealLap[indexsector * Currentsector.Length + x] = Currentsector[x];
							IdealLapAcell[indexsector * Currentsector.Length + x] = CurrentsectorAcell[x]; 
							}
					}
				
				CurrentsectorTime = 0;
				acumulaway = 0;				
				indexsector++;
			}
			
			if(!car.player)
			{
				CurrentIATrack = IdealLap[WayspassedLap];
				
				razaodefrenagem = IdealLapAcell[WayspassedLap];
				
				
				// Below niveldaia 2, lane and brake value are random; after that, each is random
				// with a 10 percent chance.
				if(Random.Range(0, 100) < 10 || niveldaia < 2){
					razaodefrenagem = Random.Range(80, 150);
				}
				if(Random.Range(0, 100) < 10 || niveldaia < 2)CurrentIATrack = Random.Range(0,Waypoints.Length);
			}else {CurrentIATrack = 2;}		
				Wayspassed ++;
				WayspassedLap ++;
			
			
		
			
			Wayatual = Waypoints[CurrentIATrack];			
			// The respawn distance follows the new target, set to 80 units beyond its current
			// distance.
			distanciaderespaw = Vector3.Distance(Wayatual.transform.position,transform.position)+80;						
			if(razaodefrenagem < 10) razaodefrenagem = 10;
		}
    	
	
		GameObject Wayens = Wayatual;
		// One node of look-ahead per 30 units of velocity, so at 95 it looks 3 nodes past the
		// target.
		for( int i=0;i< (int)(car.velocity/30);i++){
			
			nextWay script = (nextWay) Wayens.GetComponent("nextWay");
			Wayens =script.Proximo;
		}
		
		
	if(!car.player){	
			float outt = Quaternion.Angle(transform.rotation, Wayens.transform.rotation ); 			
			// Throttle falls with the square of the heading gap: 90 degrees gives 1 - 8100 /
			// 100000, about 0.92.
			float a = 1-(( outt * outt )/100000);			
			if(a>1)a = 1;
			if(a<-1)a =-1;		
						
			car.inputacell = a;
			// Angle 60 steers 0.5 and 120 steers -0.5; under 1 degree, steering is zeroed.
			car.inputsterring =(angle-90)/(-60);			
			if(angle < 1) car.inputsterring =  0;
			
			if(car.velocity < 10){return;}			
								 
		
			RaycastHit hit;
			// For a car within 70 units ahead, a car with niveldaia above 4 jumps to a random lane
			// and steers twice as hard; others coast when closer than 40.
			if( Physics.Raycast (transform.position, forw, out hit,70) && hit.collider.tag.Equals("Car")){
				if(niveldaia > 4){
					
						CurrentIATrack = Random.Range(0,Waypoints.Length);
						car.inputsterring = (angle-90)/(-30);
						return;
				}
				Debug.DrawLine (transform.position,hit.point);
				if(hit.distance < 40){
					car.inputacell = 0;
				}		
			} 
			
		}
		
		
		if(car.player && car.wayfolow){
			
			if(clm.click){ 
				Vector3 distancee = PlayerWay.transform.position - transform.position;
				
				Vector3 forwwright = transform.TransformDirection(Vector3.right);
				float anglee = Vector3.Angle( distancee,forwwright );		
				// Throttle is the distance to the clicked point over 40, cut to 0 within 20 units
				// and capped at 1.
				float distancee1 = Vector3.Distance(PlayerWay.transform.position, transform.position)/40;
				
				if(distancee1 > 0.5f){
					car.inputacell = distancee1;
				}else {
					car.inputacell = 0;
				}
			
				if(car.inputacell > 1) car.inputacell = 1;
				if(car.inputacell < -1) car.inputacell = -1;						
				car.inputsterring =(anglee-90)/(-60);
				
			}else{
				car.inputacell = 0;
			}
			}
	 }
}
