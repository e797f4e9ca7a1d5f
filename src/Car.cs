/*
 * Drives a four-wheel car through WheelColliders. Start turns equipment levels into mass,
 * suspension, engine and tire settings; the player's car reads these levels from
 * MainScript.Equipamentos. FixedUpdate then reads throttle and steering, sets brake and motor
 * torque, downforce and steering, and calls SetWeel per wheel to apply friction and springs.
 * Torque flows only while Active, which StartEngine and ShutdownEngine set. The faster rear
 * wheel's rpm shapes both engine sound and the osr torque curve.
 */
using UnityEngine;

public class Car : MonoBehaviour {

public float RPM = 10.0f;
public WheelCollider w1;
public WheelCollider w2;
public WheelCollider w3;
public WheelCollider w4;
public float ffmotor = 1.0f;
public float rrmotor = 1.0f;
public float motorinertia = 1.0f;

float spin1;
float spin2;
float spin3;
float spin4;
public Animation volantinho;
public float velocity;

/// <summary>
/// Written to rigidbody.centerOfMass in Start, which is in local space: 3 units below and 3 behind
/// the origin.
/// </summary>
public Vector3 CenterofGravity = new Vector3 (0.0f,-3.0f,-3.0f); 
public float ABSCoeficient = 10.0f;
public float Aerofolio;

public bool ABS = false;
public bool player = false;
public float frontbreak = 300.0f;
public float rearbreak  = 300.0f;

public bool progressiveweel = false;
public float progressivecurve = 0.0f;
public float inputacell = 0.0f;
public float inputsterring = 0.0f;
public AnimationCurve osr;
public AudioSource peel;
public AudioListener mic;

public bool ABSLight = false;

public bool assitenciawheel;
public bool wayfolow;

public int Chassi ;
public int roda  ;
public int pneuF ;
public int pneuR ;
public int suspF ;
public int suspR ;
public int motor ;
public int nitro ;


public int position ;

public bool nitrostart;

/// <summary>
/// Nitro countdown: set to 10 when a charge is spent and reduced by 3 per second, so a charge lasts
/// about 3.3 seconds.
/// </summary>
float Nitrotime = 0;


float time;
float sterring;
public float motorTone = 90f;
float temporev;
float rpmdarodaR;

public bool Active = false;
OficialTimer times;


 //pneu fron
float extremumSlipf = 0.1f;
/// <summary>
/// Front (f) and rear (r) tire curve settings, replaced in Start by the pneuF/pneuR tables for
/// levels 0 to 4; SetWeel puts them into sideways friction.
/// </summary>
float extremumValuef = 2000f;
float asymptoteSlipf  = 800f;
float asymptoteValuef   = 100f;
float stiffnessf = 1 ;



// pneu ruar

float extremumSlipr = 0.1f;
float extremumValuer = 1000f;
float asymptoteSlipr  = 100f;
float asymptoteValuer   = 100f;
float stiffnessr = 1 ;

//front

float springf = 1000;
/// <summary>
/// Spring settings that Start replaces for suspF/suspR levels 1 to 4 and that SetWeel writes into
/// each wheel's suspensionSpring.
/// </summary>
float damperf = 1000;
float targetpositionf = -0.5f;

//rear
float springr = 1000;
float damperr = 1000;
float targetpositionr =-0.5f;



// Use this for initialization
void Start () {
		
	if(player){
			
			Chassi = MainScript.Equipamentos[1] ;
			pneuF = MainScript.Equipamentos[3] ;
			pneuR = MainScript.Equipamentos[4] ;
			suspF = MainScript.Equipamentos[5] ;
			suspR = MainScript.Equipamentos[6] ;
			nitro = MainScript.Equipamentos[7] ;
			motor = MainScript.Equipamentos[8] ;
			
	}

  // Each switch leaves the current value for a level it has no case for, e.g. Chassi 0 keeps the
  // Rigidbody's own mass.
  switch(Chassi){
	case 1 :
	rigidbody.mass = 300f ;
	break;

	case 2 :
	rigidbody.mass = 290f;
	break;

	case 3 :
	rigidbody.mass = 260f;
	break;

	case 4 :
	rigidbody.mass = 250f;
	break;

  }

  


  switch(suspF){
	case 1 :
	springf = 1000;
	damperf = 700;
	targetpositionf = -0.45f;

	break;

	case 2 :
	springf = 1000;
	damperf = 800;
	targetpositionf = -0.46f;

	break;

	case 3 :
	springf = 1000;
	damperf = 900;
	targetpositionf = -0.48f;

	break;

	case 4 :
	springf = 1000;
	damperf = 1000;
	targetpositionf = -0.50f;

	break;

  }
  
   switch(suspR){
	case 1 :
	springr = 1000;
	damperr = 700;
	targetpositionr = 0.3f;

	break;

	case 2 :
	springr = 1000;
	damperr = 800;
	targetpositionr = 0.2f;

	break;

	case 3 :
	springr = 1000;
	damperr = 900;
	targetpositionr =  0.1f;

	break;

	case 4 :
	springr = 1000;
	damperr = 1000;
	targetpositionr =  0.0f;

	break;

  }
  
  switch(motor){
	case 1 :
	rrmotor = 105f;
	break;

	case 2 :
	rrmotor = 110f;
	break;

	case 3 :
	rrmotor = 120f;
	break;

	case 4 :
	rrmotor = 150f;
	break;

  }
  
  switch(pneuF){
	case 0:
		extremumSlipf =0.1f;
		extremumValuef = 800f;
		asymptoteSlipf   = 100f;
		asymptoteValuef    = 100f;
		stiffnessf = 1 ;
	break;
	
	case 1:
		extremumSlipf =0.1f;
		extremumValuef = 800f;
		asymptoteSlipf   = 200f;
		asymptoteValuef    = 100f;
		stiffnessf = 1 ;
	break;
	
	case 2:
		extremumSlipf =0.1f;
		extremumValuef = 900f;
		asymptoteSlipf   = 200f;
		asymptoteValuef    = 200f;
		stiffnessf = 1 ;
	break;
	
	case 3:
		extremumSlipf = 1f;
		extremumValuef = 1000f;
		asymptoteSlipf = 100f;
		asymptoteValuef    = 200f;
		stiffnessf = 1 ;
	break;
	
	case 4:
		extremumSlipf = 1f;
		extremumValuef = 1000f;
		asymptoteSlipf   = 300f;
		asymptoteValuef    = 100f;
		stiffnessf = 1 ;
	break;
  }
  
  switch(pneuR){
	case 0:
		extremumSlipr =0.1f;
		extremumValuer = 800f;
		asymptoteSlipr   = 100f;
		asymptoteValuer    = 100f;
		stiffnessr = 1 ;
	break;
	
	case 1:
		extremumSlipr =0.1f;
		extremumValuer = 800f;
		asymptoteSlipr   = 200f;
		asymptoteValuer    = 100f;
		stiffnessr = 1 ;
	break;
	
	case 2:
		extremumSlipr =0.1f;
		extremumValuer = 900f;
		asymptoteSlipr   = 210f;
		asymptoteValuer    = 200f;
		stiffnessr = 1 ;
	break;
	
	case 3:
		extremumSlipr = 1f;
		extremumValuer = 1000f;
		asymptoteSlipr = 100f;
		asymptoteValuer    = 200f;
		stiffnessr = 1 ;
	break;
	
	case 4:
		extremumSlipr = 1f;
		extremumValuer = 1000f;
		asymptoteSlipr   = 300f;
		asymptoteValuer    = 100f;
		stiffnessr = 1 ;
	break;
  }
  
  
  
rigidbody.centerOfMass = CenterofGravity;
// times stays null without an OficialTimer, which the check in FixedUpdate guards against.
times = (OficialTimer)gameObject.GetComponent("OficialTimer");
	
}

void FixedUpdate () {
	
	

	// position feeds the handicap torque below and is refreshed only under this same condition.
	if(times && MainScript.handcap > 0 ){
	
	position = times.position;
	
	}

	ABSLight = false;
	float maxtsterring = 30f ;
	

	velocity = rigidbody.velocity.magnitude;

	float aceleracao = 0.0f;
	
	if (player) {
		aceleracao = Input.GetAxis ("Vertical");
		if(wayfolow == true){
			aceleracao = inputacell;
			sterring = inputsterring;
		}else
		
		if(progressiveweel){
			float inputste = Input.GetAxis("Horizontal");
			if(inputste != 0){
				// Dividing by speed slows steering response as the car goes faster; at zero speed
				// the divisor is the smallest float, so the response is whole (none with curve 0).
				sterring = Mathf.Lerp(sterring, inputste, Time.fixedDeltaTime * progressivecurve / Mathf.Max(velocity, float.Epsilon));
			}
			else{
				// With no input, steering eases back to centre by 10 × fixedDeltaTime of the gap
				// per step, i.e. 20% at 0.02 s.
				sterring = Mathf.Lerp(sterring, 0, Time.fixedDeltaTime * 10);
			}
			
			if(assitenciawheel){
		 	 	// Assist replaces the eased value: inputsterring 0.2 with full input gives 0.2 +
		 	 	// 0.5 = 0.7.
		 	 	sterring = inputsterring + inputste/2 ;
			}
		}
		else{
			sterring = Input.GetAxis ("Horizontal");
		}
	} else {
		aceleracao = inputacell;
		sterring = inputsterring;
	}


	// Brakes are reset every step so no torque carries over; zero throttle then holds the car with
	// a light brake of 10.
	w1.brakeTorque = 0.0f;
	w2.brakeTorque = 0.0f;
	w3.brakeTorque = 0.0f;
	w4.brakeTorque = 0.0f;

	if ((aceleracao == 0)) {
		
		 w1.brakeTorque = 10.0f;
		 w2.brakeTorque = 10.0f;
		 w3.brakeTorque = 10.0f;
		 w4.brakeTorque = 10.0f;
	}

	// Negative input brakes here and also gives negative motor torque through f below; input -1
	// with frontbreak 300 gives 300 per front wheel.
	if ((aceleracao < 0)) {
		if (ABS == true) {
			// With ABS on, a wheel is braked only while its rpm exceeds ABSCoeficient; a slower
			// wheel gets no brake torque.
			if(w1.rpm > ABSCoeficient)
			{
				ABSLight = true;
				w1.brakeTorque = frontbreak * -aceleracao;
			}
			
			if(w2.rpm > ABSCoeficient) 
			{
				ABSLight = true;
				w2.brakeTorque = frontbreak * -aceleracao;
			}
			
			if(w3.rpm > ABSCoeficient) 
			{
				ABSLight = true;
				w3.brakeTorque = rearbreak * -aceleracao;
			}
			
			if(w4.rpm > ABSCoeficient) 
			{
				ABSLight = true;
				w4.brakeTorque = rearbreak * -aceleracao;
			}

		} else {
			 w1.brakeTorque = frontbreak * -aceleracao;
			 w2.brakeTorque = frontbreak * -aceleracao;
			 w3.brakeTorque = rearbreak * -aceleracao;
			 w4.brakeTorque = rearbreak * -aceleracao;
		}
	}

	
	if(audio && !audio.isPlaying){
		audio.Play();
	}
	
	
	
	// The cap works only upward, so negative (reverse) rpm passes through unchanged.
	rpmdarodaR = Mathf.Max(w3.rpm,w4.rpm);
	
	if(rpmdarodaR > 500f){
		rpmdarodaR = 500f;
	}
	
	
	
	if(audio){
		// With motorTone 90, 180 rpm gives pitch 2; volume reaches 1 at 100 rpm.
		audio.pitch = Mathf.Abs(rpmdarodaR)/motorTone;
		audio.volume = Mathf.Abs(rpmdarodaR)/100;
	}

	// The curve is sampled at rpm/100, so 250 rpm reads osr at 2.5; the throttle then scales the
	// result and can flip its sign.
	float f = osr.Evaluate (rpmdarodaR / 100) * aceleracao;
	


	if(Active == true) {
		// Downforce along the local down axis grows linearly with speed and Aerofolio.
		rigidbody.AddRelativeForce (new Vector3(0,-velocity,0) * Aerofolio); //down ward force
		
		if(MainScript.handcap > 0 ){
		 	// Position 3 with handcap 20 adds 40 torque to every wheel; position 1 adds nothing.
		 	w3.motorTorque = f * rrmotor 		+ (position -1) * MainScript.handcap;
		 	w4.motorTorque = f * rrmotor 		+ (position -1) * MainScript.handcap;
		 	w1.motorTorque = f * ffmotor		+ (position -1) * MainScript.handcap;
		 	w2.motorTorque = f * ffmotor 		+ (position -1) * MainScript.handcap;
		}
		else{
			w3.motorTorque = f * rrmotor ;
		 	w4.motorTorque = f * rrmotor ;
		 	w1.motorTorque = f * ffmotor ;
		 	w2.motorTorque = f * ffmotor ;
		}
		
		
		
		w1.steerAngle = maxtsterring * sterring;
		w2.steerAngle = maxtsterring * sterring;
		
	} 
	else {
		// An inactive car gets no torque, centred steering and 100 brake torque on all wheels,
		// which replaces the input brakes.
		w3.motorTorque = 0;
		w4.motorTorque = 0;
		w1.motorTorque = 0;
		w2.motorTorque = 0;

		w1.steerAngle = 0;
		w2.steerAngle = 0;
		
		w1.brakeTorque = 100;
		w2.brakeTorque = 100;
		w3.brakeTorque = 100;
		w4.brakeTorque = 100;
	}

	float velocidi1 = 0.0f;
	float velocidi2 = 0.0f;
	float velocidi3 = 0.0f;
	float velocidi4 = 0.0f;

	// Rear wheels w3 and w4 take the rear settings; w1 and w2 take the front ones.
	SetWeel (w3, ref velocidi1,false);
	SetWeel (w4, ref velocidi2,false);
	SetWeel (w1, ref velocidi4,true);
	SetWeel (w2, ref velocidi3,true);

	
	
	
	// A charge costs 10 nitro and starts only once the previous countdown is below 1; nitrostart
	// stays set until a charge is spent.
	if(nitrostart && nitro >= 10 && Nitrotime < 1){
		
		nitrostart = false;
		nitro -=10;
		Nitrotime = 10;
		
		
	}
	
	if(Nitrotime > 0){
		Nitrotime-= Time.fixedDeltaTime * 3;
	}
	
	
	
	if(player){
		
		Vector3 forward = transform.TransformDirection( Vector3.forward );
        
			
		
		RaycastHit  hita;
		// Drag drops to 0.25 only when the ray hits an object tagged Car and is back at 0.3 when
		// it hits anything else or nothing; during nitro with no hit, drag stays as it was.
		if (Physics.Raycast(transform.position, forward, out hita,100f)|| Nitrotime > 0) 
        {
			if(hita.collider && hita.collider.tag.Equals("Car")){
				 Debug.DrawLine (transform.position, hita.point);
				rigidbody.drag = 0.25f;
			}
			else if(hita.collider){
				rigidbody.drag = 0.3f;
			}
			
		}
		else{
			 rigidbody.drag = 0.3f;
		}
	}
	
	
}
	
	
/// <summary>
/// On the ground, slip lowers the grip peak. aX is |forwardSlip|/100 and zX is |sidewaysSlip|/10,
/// each at least 1, so Fator is at least 2. For example, forwardSlip 50 and sidewaysSlip 30 give 1
/// + 3 = 4, which turns a front extremumValuef of 1000 into 250.
/// </summary>
void SetWeel(WheelCollider w , ref float FX, bool f){
	
	WheelHit hit;
	
	WheelFrictionCurve fForwardFriction = new WheelFrictionCurve();
	
	
	if (w.GetGroundHit(out hit)) 
		{ 
		
		float aX = Mathf.Abs(hit.forwardSlip/100) ;
		float zX = Mathf.Abs(hit.sidewaysSlip/10) ;
			
			if(zX < 1){
				zX = 1;
			}
			
			if(aX <1){
			
				aX = 1;
				
			}
			float Fator = aX + zX;
		
		// Suspension Scheme Variables
		JointSpring jS = new JointSpring();

		// Wheel Friction Variables
	
		fForwardFriction.extremumSlip = 1;
		fForwardFriction.extremumValue = 1000;
		fForwardFriction.asymptoteSlip = 800;
		fForwardFriction.asymptoteValue = 100;
		fForwardFriction.stiffness = 1;
		
		
		// WheelFrictionCurve is a struct, so forwardFriction keeps this fixed curve; only
		// sidewaysFriction gets the axle values below.
		w.forwardFriction = fForwardFriction;

		if(f) {
		
		fForwardFriction.extremumSlip = extremumSlipf;
		fForwardFriction.extremumValue = extremumValuef /Fator ;
		fForwardFriction.asymptoteSlip   = asymptoteSlipf;
		fForwardFriction.asymptoteValue    = asymptoteValuef;
		fForwardFriction.stiffness = stiffnessf;
		
		// Suspension Scheme
		jS.damper = damperf;
		jS.targetPosition = targetpositionf;
		jS.spring = springf;

		}
		else
		{
		jS.damper = damperr;
		
		jS.targetPosition = targetpositionr;
		
		jS.spring = springr;
		
		fForwardFriction.extremumSlip = extremumSlipr;
		fForwardFriction.extremumValue = extremumValuer / Fator ;
		fForwardFriction.asymptoteSlip   = asymptoteSlipr;
		fForwardFriction.asymptoteValue    = asymptoteValuer;
		fForwardFriction.stiffness = stiffnessr;
		
		}
		
		w.sidewaysFriction = fForwardFriction;
		w.suspensionSpring = jS;
		
		
		// peel is shared by all four calls, so w2, handled last each step, decides its pitch.
		peel.pitch = 1;
	
		}
	else 
		{
			peel.volume =0.0f;
			peel.pitch = 0.0f;
		}
	
	
}
	
	public void StartEngine() {
		Active = true;
	}
	
	public void ShutdownEngine() {
		Active = false;
		
	}
		
}
