/*
 * Holds game-wide state in static fields that every scene reads and writes: audio and race
 * options, money, per-track placings and best times, owned car parts, equipped parts and the
 * player's identity. Menu code loads these from saved preferences and writes them back, and race
 * and records scenes read them. The helper methods turn a scene name into a track number or the
 * next scene, and work out the prize for a finish.
 */
using UnityEngine;

public class MainScript : MonoBehaviour {
	public enum CameraMode{
		TOP,
		RACER,
		PERSPEC,
	};

	public static int cameraSec = 0;

	public static bool controle = false;
	public static float volumemusic = 1.0f;
	public static float volumefx = 1.0f;
	public static int oponentes = 3;
	public static int dificuldade = 1;
		
	public static int cheat = 0;

	//armazenar a grana
	public static int grana = 0;
	
	public static int categoriaAjuste = 0;
	/// <summary>
	/// Has 30 slots, indexed by track. The menu treats a value of 1 at index 5 or 10 as unlocking
	/// the Advanced or Pro tier. QuickRace walks this array from index 0 to find how many tracks
	/// are open.
	/// </summary>
	public static int[] Colocacoes = new int[30];
	public static float[] MelhoresTempos = new float[30];
	public static float handcap = 6f;
		
	//Coisas do carro
	public static bool[] Carenagem = new bool[15];
	public static bool[] Chassi = new bool[10];
	public static bool[] Roda = new bool[10];
	public static bool[] Motor = new bool[10];
		
	public static int[] Equipamentos = new int[30];			

	//globalizando as pistas
	public static string[] cenasGameplay = new string[] {"Pista00","Pista01","Pista02","Pista03","Pista04","Pista05","Pista06","Pista07","Pista08","Pista09","Pista10","Pista11","Pista12","Pista13","FinalDeJogo"}; 
	public static string[] pista;
	public static int ultimoindexplayer;
	public static int lasttrack;

	//player
	public static string PlayerName = "PLAYER";
	public static string loading = "Loading";
	public static bool isQuickPlay = false;
	public static bool isPlayerTrack = false;

	public static string PlayerCountryCode = null;
	public static string PlayerUserName = null;

	public static int UnlockedAdvancedLevel = 0;
	public static int UnlockedProLevel = 0;

	public static string[] nomesCarrosBD = new string[]{"ORIENTMODEL", "TROTTERMODEL", "LUXEMODEL", "SNAKEMODEL", "SPEEDXMODEL", "STEALTHMODEL", "DAYTONAMODEL", "CHAMPIONMODEL", "FORMULAMODEL", "CADILACMODEL", "FORDMODEL", "DODGEMODEL", "MARANELLOMODEL"};
	public static string[] nomesChassisBD = new string[]{"CHASSI01", "CHASSI02","CHASSI03","CHASSI04","CHASSI05"};
	public static string[] nomesMotoresBD = new string[]{"ENGINE01", "ENGINE02","ENGINE03","ENGINE04","ENGINE05"};
	public static string[] nomesRodasBD = new string[]{"TIRE01", "TIRE02","TIRE03","TIRE04","TIRE05"};

			
	void Start () {
	}
	
	void Update () {
	
	}
	
	/// <summary>
	/// Drops the first five characters and parses the rest, so "Pista07" gives 7. If the remainder
	/// is not an integer, the result is -1.
	/// </summary>
	public static int getIndex(string s)
	{
		int numero;
		if (int.TryParse(s.Remove(0, 5), out numero))
		{
			return numero;	
		}
		else
		{
			return -1;	
		}
	}
	
	/// <summary>
	/// Parses the name the same way as getIndex, then returns the next entry of cenasGameplay:
	/// "Pista07" gives "Pista08". A name that does not parse gives "Menu".
	/// </summary>
	public static string getNext (string s)
	{
		int numero;
		if (int.TryParse(s.Remove(0, 5), out numero))
		{
			return cenasGameplay[numero +1];
		}
		else
		return "Menu";
	}

	public static OficialTimer[] ultimosresultados = new OficialTimer[4]; //os ultimos 4 resultados de cada pista (quick play, novice, advanced e pro)

	/// <summary>
	/// Difficulty 0, 1 or 2 picks a prize table, and position 1 to 4 picks the entry in it. Any
	/// other pair pays 0. Example: difficulty 1, position 2 pays 250.
	/// </summary>
	public static int CoinsEarned(int position, int difficulty){
		int GanhoDoBagulho = 0;
		switch (difficulty) {
		case 0:
			switch (position) {
			case 1:
				GanhoDoBagulho = 300;
				break;
			case 2:
				GanhoDoBagulho = 200;
				break;
			case 3:
				GanhoDoBagulho = 100;
				break;
			case 4:
				GanhoDoBagulho = 80;
				break;
			}
			break;
		case 1:
			switch (position) {
			case 1:
				GanhoDoBagulho = 500;
				break;
			case 2:
				GanhoDoBagulho = 250;
				break;
			case 3:
				GanhoDoBagulho = 150;
				break;
			case 4:
				GanhoDoBagulho = 100;
				break;
			}
			break;
		case 2:
			switch (position) {
			case 1:
				GanhoDoBagulho = 700;
				break;
			case 2:
				GanhoDoBagulho = 350;
				break;
			case 3:
				GanhoDoBagulho = 250;
				break;
			case 4:
				GanhoDoBagulho = 150;
				break;
			}
			break;
		}		
		return GanhoDoBagulho;
	}	
}
