/*
 * The slot car's motor, on every car. StartEngine turns it on (active). While active and energized
 * the car is pushed along its rail toward the waypoint its WayFolow chases, by playeracell (0 to
 * 1000, from the HUD) for the player and by its own throttle for the others, which eases off for
 * the bend angle in reduzir. A car that enters a bend faster than its grip allows keeps its heading
 * and leaves the slot; WayFolow then cuts the power and later puts the car back. A car that is not
 * active, or is in onlinemode (a preview, a car on the podium, another peer's car), does not drive.
 */
using UnityEngine;

public class acelera : MonoBehaviour
{
	public bool player;
	public bool onlinemode;
	public bool active;
	public bool energized = true;
	public float playeracell;
	public float velocity;
	public GameObject Waypoint;
	public WayFolow thiswayfolow;
	public float reduzir;
	public bool troca;
	public int voltas;
	public int Wayspassed;
	public int Wayspassedlap;
	public int waypassed;
	public float distancia;
	public float tempoatual;
	public float tempobest;
	public bool Lapcomplete;
	public bool finished;
	public int pneuR;
	public int chassi;
	public int motor;
	public GameObject sombra;
	public WheelCollider[] ColiderRodas;
	
	// Speed in units per second at full throttle, push and brake in units per second squared.
	public float velocidademax = 45f;
	public float aceleracao = 20f;
	public float freio = 50f;
	// The bend that grip holds: a turn of a degrees is taken up to aderencia * 1350 / a.
	public float aderencia = 1f;
	public float arranque = 8f;
	
	bool derrapou;
	
	void Start ()
	{
		// A network copy of another peer's car only shows where its owner drives it.
		if(networkView && !networkView.isMine)
			onlinemode = true;
		// Only the player reads upgrade slots from MainScript, as Car does.
		if(player)
		{
			chassi = MainScript.Equipamentos[1];
			pneuR = MainScript.Equipamentos[4];
			motor = MainScript.Equipamentos[8];
		}
		velocidademax += motor * 1.5f;
		aderencia += pneuR * 0.08f + chassi * 0.04f;
		
		GameObject s = Resources.Load("Sombra") as GameObject;
		if(s)
			sombra = (GameObject) Instantiate(s, transform.position, transform.rotation);
		if(!thiswayfolow)
			thiswayfolow = GetComponentInChildren<WayFolow>();
	}
	
	void StartEngine ()
	{
		active = true;
	}
	
	/// <summary>
	/// Puts the wheels of tyre n (the resource roda1 for 0 to roda5 for 4) on the wheel mounts, in
	/// place of the ones RodaChoose would add.
	/// </summary>
	public void CriarRodas (int n)
	{
		pneuR = n;
		foreach (RodaChoose monte in GetComponentsInChildren<RodaChoose>())
		{
			monte.enabled = false;
			foreach (Transform roda in monte.transform)
				Destroy(roda.gameObject);
			GameObject r = (GameObject) Resources.Load("roda" + (Mathf.Clamp(n, 0, 4) + 1));
			GameObject go = (GameObject) Instantiate(r, monte.transform.position, monte.transform.rotation);
			go.transform.parent = monte.transform;
		}
	}
	
	/// <summary>
	/// The fastest a bend of the given angle in degrees is taken without leaving the slot.
	/// </summary>
	public float LimiteCurva (float angulo)
	{
		return angulo < 1f ? Mathf.Infinity : aderencia * 1350f / angulo;
	}
	
	void LateUpdate ()
	{
		if(sombra)
			sombra.transform.position = transform.position;
	}
	
	void FixedUpdate ()
	{
		if(!active || onlinemode || !thiswayfolow)
			return;
		float dt = Time.deltaTime;
		if(thiswayfolow.recovery)
		{
			velocity = 0;
			derrapou = false;
			rigidbody.velocity = Vector3.zero;
			return;
		}
		if(!energized)
		{
			// Off the slot the car slides on its last heading and slows down.
			velocity = Mathf.Max(0, velocity - freio * 0.5f * dt);
			rigidbody.velocity = transform.forward * velocity;
			return;
		}
		// Back on the slot the body sits on its guide again.
		Transform guia = thiswayfolow.transform;
		if(guia.parent == transform && guia.localPosition != Vector3.zero)
		{
			transform.position = guia.position;
			guia.localPosition = Vector3.zero;
		}
		if(velocity > 0)
			tempoatual += dt / 6;
		
		float acelerador;
		if(player)
			acelerador = Mathf.Clamp01(playeracell / 1000f);
		else
		{
			// The opponents keep under the grip of the bend ahead.
			float alvo = reduzir > 0 ? Mathf.Min(velocidademax, LimiteCurva(reduzir) * 0.9f) : velocidademax;
			acelerador = velocity < alvo ? 1f : 0f;
			if(velocity > alvo)
				velocity = Mathf.Max(alvo, velocity - freio * dt);
		}
		float desejada = velocidademax * acelerador;
		// Power on the slot kicks a car at rest straight off: its first step is taken at once,
		// before WayFolow next measures how far the car is from its waypoint.
		bool parado = acelerador > 0 && velocity < arranque;
		if(parado)
			velocity = Mathf.Min(desejada, arranque);
		if(velocity < desejada)
			velocity = Mathf.Min(desejada, velocity + aceleracao * dt);
		else
			velocity = Mathf.Max(desejada, velocity - aceleracao * 0.5f * dt);
		
		Vector3 destino = thiswayfolow.WayPoint ? thiswayfolow.WayPoint.transform.position : transform.position + transform.forward;
		Vector3 rumo = destino - thiswayfolow.transform.position;
		float falta = rumo.magnitude;
		float curva = Vector3.Angle(transform.forward, rumo);
		if(!derrapou && curva > 5f && velocity > LimiteCurva(curva))
			derrapou = true;
		if(derrapou || falta < 0.001f)
		{
			rigidbody.velocity = transform.forward * velocity;
			return;
		}
		transform.rotation = Quaternion.LookRotation(rumo);
		// Never past the waypoint in one step, so WayFolow sees the car arrive.
		rigidbody.velocity = rumo / falta * Mathf.Min(velocity, falta / dt);
		if(parado)
			transform.position += rigidbody.velocity * dt;
	}
}
