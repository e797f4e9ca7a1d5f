/*
 * Keeps a wheel mesh (Malha) in step with a WheelCollider. Start mirrors and scales the mesh once.
 * Each frame, Update places the mesh on the ground, or at full suspension drop when there is no
 * ground, and then spins and steers it from the collider.
 */
using UnityEngine;

public class Alinhamentoderoda : MonoBehaviour {

	public WheelCollider CorrespondingCollider;
	public bool FlipWeel  = false;
	private float RotationValue = 0.0f;
	public GameObject Malha;
	public Rigidbody car;
	public Car carScript;
	float count = 0;
	
	private float offset = 0.5f;
	private float tirepressure = 0.5f;
	


	// Use this for initialization
	void Start () 
	{
		

		if (FlipWeel == true)
		{
			// Negating x mirrors the mesh for the flipped side; the whole scale is then multiplied
			// by 4.3.
			Malha.transform.localScale = new Vector3(-transform.localScale.x,transform.localScale.y,transform.localScale.z)*4.3f;
		}
		else
		{
			Malha.transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,transform.localScale.z)*4.3f;
		}

	}
	
	// Update is called once per frame
	void Update () {
	


		if(Malha == null){
			return;
		}
		
		RaycastHit hit ;
		Vector3 ColliderCenterPoint = CorrespondingCollider.transform.TransformPoint( CorrespondingCollider.center );

		// The ray covers full suspension travel plus radius plus tirepressure, e.g. 0.2 + 0.4 +
		// 0.5 = 1.1.
		if ( Physics.Raycast( ColliderCenterPoint, -CorrespondingCollider.transform.up, out hit, CorrespondingCollider.suspensionDistance + CorrespondingCollider.radius + tirepressure))  
		   	{
				if(FlipWeel){
					// The mesh centre sits radius plus tirepressure above the contact point,
					// shifted by offset along this object's right axis, the other way when
					// flipped.
					Malha.transform.position = hit.point + ( CorrespondingCollider.transform.up * ( CorrespondingCollider.radius + tirepressure ) )- (transform.right * offset);
				}
				else{
					Malha.transform.position = hit.point + ( CorrespondingCollider.transform.up * ( CorrespondingCollider.radius + tirepressure ) )+ (transform.right * offset);
				}
	  		}
			else
			{
				if(FlipWeel){
					Malha.transform.position = ColliderCenterPoint - ( CorrespondingCollider.transform.up * CorrespondingCollider.suspensionDistance) - (transform.right * offset) ;
				}
				else{
					Malha.transform.position = ColliderCenterPoint - ( CorrespondingCollider.transform.up * CorrespondingCollider.suspensionDistance) + (transform.right * offset) ;
				}
			}
		
		

	
		Malha.transform.rotation= CorrespondingCollider.transform.rotation * Quaternion.Euler(RotationValue, CorrespondingCollider.steerAngle, 0);
		// rpm × 360 degrees / 60 seconds is rpm × 6 degrees per second; 100 rpm over a 0.02 s
		// frame adds 12 degrees.
		RotationValue+= CorrespondingCollider.rpm * 6 * Time.deltaTime;
			
			
			WheelHit groundHit;
			CorrespondingCollider.GetGroundHit(out groundHit);
		

	}
	
}
