/*
 * Drives a car along the rail in offline races. This object chases the current waypoint, moves on
 * along Proximo when it arrives, and passes lap, time, slow-down and power values to acel. If the
 * car moves away from its waypoint, the trilho joint is freed and power is cut. After a timeout
 * the car is lerped back to the last reslot waypoint and re-attached.
 */
using UnityEngine;

public class WayFolow : MonoBehaviour{

	public GameObject WayPoint;
	public GameObject Chassi;
	GameObject OldWayPoint;
	public GameObject cube;
	public acelera acel;
	public ConfigurableJoint trilho;
	public bool recovery;
	public float folga=1F;
	public float folgareslot=1F;
	float distanciainicial=100;
	public bool changeslot;
	int count =10;
	int count2 =100;
	int count3 =100;
	int wayfolga;
	int atualway;
	bool proxreduce=true;
	bool passou=true;
	bool pulando;
	int volta;
	bool religar;
	// Use this for initialization
	void Start () {
	
	// In online mode the joint and this whole object are destroyed.
	if(acel.onlinemode){
			Destroy(trilho);
			Destroy(this.gameObject);
			return;
		
		}
	WayPoint = acel.Waypoint;
	OldWayPoint=WayPoint;
	if(WayPoint)
		this.transform.LookAt(WayPoint.transform);
	
	// Unparented so the target marker stays at the waypoint instead of moving with the car.
	cube.transform.parent=null;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	
		if(acel.onlinemode )
			return;
	
		// Re-arms the finish after more than four waypoints, so a single crossing is not counted
		// twice.
		if(atualway > 4)
			passou=true;


	bool jump =false;
	// After a jump waypoint (reduce -2), arrival is judged in the XZ plane only, ignoring height.
	if(pulando){
		if(Vector2.Distance(new Vector2(this.transform.position.x,this.transform.position.z),
		new Vector2(WayPoint.transform.position.x,WayPoint.transform.position.z)) < folga)
		
		jump=true;
	}
	
	if(!recovery){
		if( (Vector3.Distance(WayPoint.transform.position , this.transform.position) < folga ) || jump ){
			
			nextWay way = (nextWay) WayPoint.GetComponent("nextWay");
			nextWay vezesrepete = (nextWay) way.Proximo.GetComponent("nextWay");
			// Waypoint index 100 raises acel.voltas at most once for each value, because volta
			// holds the last value seen.
			if(way.index==100){
				if(volta == acel.voltas){
					acel.voltas++;
					}
				volta= acel.voltas;
				}
			atualway++;
				if(way.finish  && !acel.finished &&passou ){
					passou=false;
					if(acel.tempobest==0 || acel.tempobest > acel.tempoatual){
						acel.tempobest=acel.tempoatual;	
					}
					acel.Lapcomplete=acel.voltas>0;
					acel.voltas++;
					
					acel.Wayspassedlap=0;
					acel.tempoatual=0;
					atualway=0;
					}
			acel.Wayspassed=way.index;
			WayPoint = way.Proximo;
			

			pulando = way.reduce == -2;

			// A reduce of 0 or more is replaced by the angle in degrees between the next
			// waypoint's facing and the car's, e.g. 30 on a 30° bend; -1 and -2 pass through
			// unchanged.
			if(way.reduce > -1 )
				{
				float v = Vector3.Angle(WayPoint.transform.forward,this.transform.forward);
				acel.reduzir = v;
				}
		
		
			else
				acel.reduzir = way.reduce;

			if(way.reslot){
			acel.waypassed++;
			OldWayPoint = WayPoint;
			}

			cube.transform.position = WayPoint.transform.position; 
			this.transform.LookAt(WayPoint.transform.position);
			// Distance to the new waypoint at arrival; if the car later gets farther away than
			// this, it is leaving the slot.
			distanciainicial = Vector3.Distance(WayPoint.transform.position,this.transform.position);

			acel.energized=true;


		}
		}	
	if(Vector3.Distance(WayPoint.transform.position,this.transform.position ) > distanciainicial){
		trilho.xMotion	= ConfigurableJointMotion.Free;
		acel.energized=false;
	}
	
	acel.distancia = Vector3.Distance(WayPoint.transform.position , this.transform.position);
	
	//recover trail
	rigidbody.isKinematic =recovery;
	// While recovering, both bodies are kinematic, so the lerps below move them without physics.
	Chassi.rigidbody.isKinematic=recovery;
		if(recovery){
			nextWay way = (nextWay) OldWayPoint.GetComponent("nextWay");
			WayPoint = way.Proximo;
			cube.transform.position = WayPoint.transform.position; 
			distanciainicial = Vector3.Distance(WayPoint.transform.position,this.transform.position);
			Chassi.transform.LookAt(WayPoint.transform.position);
			this.transform.LookAt(WayPoint.transform.position);
			Chassi.transform.position = Vector3.Lerp(Chassi.transform.position,
			OldWayPoint.transform.position+ Vector3.up*3 - transform.forward,  Time.deltaTime );
			this.transform.position = Vector3.Lerp(this.transform.position , OldWayPoint.transform.position, Time.deltaTime );
			
				// Recovery ends when the chassis is within folgareslot of the point it is lerped to,
				// three units above the reslot waypoint and one back from the way on.
				if(Vector3.Distance(Chassi.transform.position , OldWayPoint.transform.position+ Vector3.up*3 - transform.forward)< folgareslot){
				recovery=false;
				religar=true;
				trilho.xMotion	= ConfigurableJointMotion.Locked;
			}
		}
		if(religar){
		count--;
		// count runs from 10 down to -1, so power returns eleven physics steps after re-attaching.
		if(count <0)
		{
			acel.energized= true;
			count=10;
			religar=false;
			trilho.xMotion	= ConfigurableJointMotion.Locked;
			}
		}
		

		//troca e controle de recuperacao
		if(acel.player){
			if(acel.troca && acel.player ) {
				changeslot=true;
			}
				else
			{	changeslot=false;
			}
		}
		else
			if(Random.Range(0,2)>0){
				changeslot=true;
			}
			else
		    {	changeslot=false;
			}
			//recovery			
		if(!acel.energized){
			count2--;
			// Unpowered steps add up, because count2 is reset only when it fires; 101 of them
			// start recovery.
			if(count2 < 0)
			{
				recovery=true;
				count2=100;
				}
		}
		if(!recovery)
			if(acel.energized)
				if(acel.velocity <1)
			{
				// A car that has power but speed under 1, while the AI drives or the player
				// presses above 1, counts as stuck; 101 such steps start recovery.
				if(!acel.player || acel.playeracell > 1 ){
					if(acel.active){
						count3--;
						if(count3 < 0)
						{
							recovery=true;
							count3=100;
						}
					}
				}
		}
	}
}
