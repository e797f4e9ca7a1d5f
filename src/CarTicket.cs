/*
 * Holds a car's tuning values and part choices as plain inspector fields, and keeps its game
 * object alive across scene loads so a later scene can read them. Nothing in this class reads or
 * changes the values itself.
 */
using UnityEngine;

public class CarTicket : MonoBehaviour
{
		public float FWForce;
		public bool assistweel;
		public float RWForce = 2f;
		public float Motorinertia = 1f;
		public float Aerofolio = 10f;
		public float PneuFrontSlipSide = 1000f;
		public float PneuFrontSlipFoward = 1000f;
		public float PneuRearSlipSide = 1000f;
		public float PneuRearSlipFoward = 1000f;
		public float Driftfactor = 10f;

		/// <summary>
		/// Six entries, one per gear: 50 for the first and 60 for the rest.
		/// </summary>
		public float[] GearRatio = new float[6] { 50, 60, 60, 60, 60, 60 };
		public bool progressivewheel = true;
		public float progressivecurve = 40f;
		public float assistweellevel = 1f;

		public bool ABS = true;
		public float ABSlevel = 10f;

		/// <summary>
		/// Offset in the car's local space; by default it is 3 units down on y and 2.5 forward on
		/// z.
		/// </summary>
		public Vector3 Centerofgravity = new Vector3 (0, -3f, 2.5f);

		public float frontbreak = 80f;
		public float rearbreak = 80f;
		public float motortone = 50f;
		public float Fuel = 90f;
		public int Chassi;
		public int Celula;
		public int Bico;
		public int Respiro;
		public int Aileron;
		public int MotorFrame;
		public int AerofolioR;
		public int AerofolioF;
		public int SuspencaoBR;
		public int SuspencaoFR;
		public int SuspencaoBL;
		public int SuspencaoFL;
		public int PneuF;
		public int PneuB;
		public int AirIntake;
		public int Motor;
		public int Kers;
		public int Auxiliar;

		public float SuspencionDistanceF = 1;
		public float SuspencionSpringF = 1000;
		public float SuspencionDamperF = 1;
		public float SuspencionTargetPositionF = 1;
		public float SuspencionMassF = 1;
		public float SuspencionDistanceM = 1;
		public float SuspencionSpringM = 1000;
		public float SuspencionDamperM = 1;
		public float SuspencionTargetPositionM = 1;
		public float SuspencionMassM = 1;

		void Start ()
		{
				// Without this, the object and every value set on it would be destroyed on the
				// next level load.
				DontDestroyOnLoad (gameObject);
		}
}
