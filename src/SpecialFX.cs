/*
 * Holds collision effect references for the inspector. Both collision callbacks are empty, so
 * contacts do nothing.
 */
using UnityEngine;

public class SpecialFX : MonoBehaviour 
{
	public GameObject amassador;
	public Transform ParticlePosition;
	public ParticleEmitter ParticleEm;
	public Collider colisor;
	public AudioSource Faisca;
	
	void OnCollisionEnter(Collision hit) 
	{
	}
	
	void OnCollisionStay(Collision hit) 
{
}
}
