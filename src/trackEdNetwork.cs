/*
 * Builds the same track as TrackEd, driven by the same flags in Update, but without the edit-mode
 * attribute, so it runs only in play mode. Building and clearing skip any slot whose number falls
 * outside pecas, or whose position lies past the end of pecascolocadas, and they do not resize
 * that array. Waypoint numbering reuses TrackEd.indexar. Extra public methods read a track from
 * PlayerPrefs by name or from a string, and copy it into the existing pistavec while keeping its
 * length. These methods build nothing, so a build happens only through the flags.
 */
using UnityEngine;
using System.Text;

public class TrackEdNetwork : MonoBehaviour
{
	//Variaveis internas das pistas
	public bool ISEditor=false;
	public GameObject Paidetodos=null;
	public bool GeraPista=false;
	public bool MataPista=false;
	public bool GravaPista=false;
	public bool CarregaPista=false;
	/// <summary>
	/// Its length fixes how many slots the string loaders fill.
	/// </summary>
	public int[] pistavec=null;
	public GameObject[] pecas=null;
	public int indextrack=0;
	public GameObject[] pecascolocadas=null;
	public Quaternion rotatione;
	public Vector3 positione;
	public string Pistanome="Nova1";
	public Vector3 angulo=Vector3.zero;
	public bool work=true;
    private GameObject wayatual1;
	private GameObject wayatual2;
	private GameObject wayatual3;
	private GameObject wayatual4;
	private GameObject wayprimeiro1;
	private GameObject wayprimeiro2;
	private GameObject wayprimeiro3;
	private GameObject wayprimeiro4;
	private GameObject wayultima1;
	private GameObject wayultima2;
	private GameObject wayultima3;
	private GameObject wayultima4;
	private Vector3 posicaoinicial = new Vector3 (0, 0, 0);
	private Vector3 rotacaoinicial = new Vector3 (0, 0, 0);
	/// <summary>
	/// Set by a build and cleared by MataPistaF; Update uses it to clear before rebuilding.
	/// </summary>
	private bool aready=false;

	public GameObject largada;
	/// <summary>
	/// Detached joint2 of the start piece, kept so MataPistaF can destroy it separately.
	/// </summary>
	private Transform child;
	void  Start ()
	{
		if (!ISEditor) {
			return;
		}
	}

	public static int peca = 1;	

	/// <summary>
	/// Places pieces along a cursor that starts at this object's transform, links the four lanes,
	/// then numbers them.
	/// </summary>
	void GeraPistaM ()
	{
		this.GeraPista = false;
		this.aready = true;
		//encaixa as wayriders nas variaveis wayatual wayprimeiro e wayultima
		this.wayprimeiro1 = this.largada.transform.FindChild ("W1p").gameObject;
		this.wayprimeiro2 = this.largada.transform.FindChild ("W2p").gameObject;
		this.wayprimeiro3 = this.largada.transform.FindChild ("W3p").gameObject;
		this.wayprimeiro4 = this.largada.transform.FindChild ("W4p").gameObject;
		
		this.wayultima1 = this.largada.transform.FindChild ("W1u").gameObject;
		this.wayultima2 = this.largada.transform.FindChild ("W2u").gameObject;
		this.wayultima3 = this.largada.transform.FindChild ("W3u").gameObject;
		this.wayultima4 = this.largada.transform.FindChild ("W4u").gameObject;
		this.wayatual1 = wayultima1;
		this.wayatual2 = wayultima2;
		this.wayatual3 = wayultima3;
		this.wayatual4 = wayultima4;

		this.positione = this.transform.position;
		this.rotatione = this.transform.rotation;
		int contador;
		for (contador = 0; contador < pistavec.Length; contador++) {
			// Slots that are negative, out of range of pecas, or beyond pecascolocadas are left
			// unbuilt.
			if (pistavec [contador] >= 0 && pistavec [contador] < pecas.Length && contador < pecascolocadas.Length) {
				if (pecas [pistavec [contador]]) {
					pecascolocadas [contador] = Instantiate (pecas [pistavec [contador]], positione, rotatione) as GameObject;
					// The slot suffix keeps root names unique for the "/name/W#p" lookups below.
					pecascolocadas [contador].name = pecascolocadas [contador].name + contador.ToString ();
					if (pistavec [contador] == 10) { //é a peça da largada.. pecalargada
						// joint2 is unparented and set at largada with zero rotation, so it stays
						// at the start.
						child = pecascolocadas [contador].transform.FindChild ("joint2").transform;
						child.transform.parent = null;
						child.position = largada.transform.position;
						child.transform.rotation = Quaternion.Euler (rotacaoinicial);
						positione = pecascolocadas [contador].transform.FindChild ("locator1").transform.position;
					}

					positione = pecascolocadas [contador].transform.Find ("locator1").transform.position;
					nextWay w1;
					w1 = (nextWay)wayatual1.GetComponent ("nextWay");
					// Root-path lookups only find these pieces while they are still unparented, so
					// linking comes before the move under Paidetodos.
					if (GameObject.Find ("/" + pecascolocadas [contador].name + "/W1p")) {
						wayatual1 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W1p");
						w1.Proximo = wayatual1;
					} else {
						wayatual1 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W1u");
						w1.Proximo = wayatual1;
						// A start piece without W1p closes the lane onto largada's first waypoint.
						// Lanes 2 to 4 below follow the same rule.
						if (pistavec [contador] == 10) {
							w1.Proximo = wayprimeiro1;
						}
					}
					// Each lane continues from the piece's last waypoint.
					wayatual1 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W1u");

					nextWay w2;
					w2 = (nextWay)wayatual2.GetComponent ("nextWay");
					if (GameObject.Find ("/" + pecascolocadas [contador].name + "/W2p")) {
						wayatual2 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W2p");
						w2.Proximo = wayatual2;
					} else {
						wayatual2 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W2u");
						w2.Proximo = wayatual2;
						if (pistavec [contador] == 10) {
							w2.Proximo = wayprimeiro2;
						}
					}
					wayatual2 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W2u");

					nextWay w3;
					w3 = (nextWay)wayatual3.GetComponent ("nextWay");
					if (GameObject.Find ("/" + pecascolocadas [contador].name + "/W3p")) {
						wayatual3 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W3p");
						w3.Proximo = wayatual3;
					} else {
						wayatual3 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W3u");
						w3.Proximo = wayatual3;
						if (pistavec [contador] == 10) {
							w3.Proximo = wayprimeiro3;
						}
					}
					wayatual3 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W3u");
					nextWay w4;
					w4 = (nextWay)wayatual4.GetComponent ("nextWay");
					if (GameObject.Find ("/" + pecascolocadas [contador].name + "/W4p")) {
						wayatual4 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W4p");
						w4.Proximo = wayatual4;
					} else {
						wayatual4 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W4u");
						w4.Proximo = wayatual4;
						if (pistavec [contador] == 10) {
							w4.Proximo = wayprimeiro4;
						}
					}
					wayatual4 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W4u");
					
					// The next piece is rotated to match this piece's locator1.
					if (pecascolocadas [contador].transform.Find ("locator1") != null) {
						angulo = pecascolocadas [contador].transform.Find ("locator1").transform.rotation.eulerAngles;
						rotatione = Quaternion.Euler (angulo);
					}
					this.transform.position = positione;
					this.transform.rotation = rotatione;
				}//if se tem peca	
			}//if se nao for igual a menos 1
		}//for
		// Parenting keeps world positions, so moving Paidetodos shifts the whole track to
		// largada's locator1.
		if (Paidetodos) {
			for (contador = 0; contador < pistavec.Length; contador++) {
				if (contador < this.pecascolocadas.Length && this.pecascolocadas [contador]) {
					this.pecascolocadas [contador].transform.parent = Paidetodos.transform;
				}
			}
			Paidetodos.transform.position = this.largada.transform.Find ("locator1").transform.position;
		}
		// The numbering needs every lane to loop back to largada's last waypoint.
		TrackEd.indexar (wayultima1, wayultima2, wayultima3, wayultima4);
	}

	/// <summary>
	/// Uses the same slot checks as the build, so it destroys exactly the slots the build could
	/// have filled. It must run before pistavec changes.
	/// </summary>
	void MataPistaF ()
	{
		this.MataPista = false;
		this.aready = false;
		positione = Vector3.zero;
		this.transform.rotation = Quaternion.Euler (Vector3.zero);
		this.transform.position = new Vector3 (0, 0, 0);
		int contador;
		for (contador = 0; contador < pistavec.Length; contador++) {
			if (pistavec [contador] < 0) {
				continue;
			}
			if (pistavec [contador] < pecas.Length && contador < pecascolocadas.Length && pecas [pistavec [contador]]) {
				DestroyImmediate (pecascolocadas [contador]);
			}
		}
		// Destroys the old parent with its children and replaces it with an empty one.
		DestroyImmediate (Paidetodos);
		if (child) {
			DestroyImmediate (child.gameObject);
		}
		Paidetodos = new GameObject ("Paidetodos");
	}

	void GravaPistaF ()
	{
		this.GravaPista = false;
		PlayerPrefsX.SetIntArray (Pistanome, pistavec);
	}

	void CarregaPistaF ()
	{
		this.CarregaPista = false;
		if (PlayerPrefs.HasKey (Pistanome)) {
			pistavec = PlayerPrefsX.GetIntArray (Pistanome);
		}
	}
	/// <summary>
	/// Returns the stored string for that key, or "-1" when the key is absent.
	/// </summary>
	public string GetPistaString (string Pista)
	{
		if (PlayerPrefs.HasKey (Pista)){
			return PlayerPrefs.GetString(Pista);
		}
		return "-1";
	}
	/// <summary>
	/// Copies the stored array into pistavec without changing its length: extra stored entries are
	/// dropped, and leftover slots become -1. For example, a length-5 pistavec loading [3,1,10]
	/// ends as [3,1,10,-1,-1]. Returns false and leaves pistavec untouched when the key is missing.
	/// </summary>
	public bool CarregaPistaString (string Pista)
	{
		// Clearing the flag stops Update from reloading Pistanome through CarregaPistaF, which
		// would replace pistavec wholesale.
		this.CarregaPista = false;
		Pistanome=Pista;
		if (PlayerPrefs.HasKey (Pista)) {
			int[] Pistanova = PlayerPrefsX.GetIntArray (Pistanome);
			for (int contador=0;contador<Pistanova.Length && contador<pistavec.Length;contador++)
			{
				pistavec[contador]=Pistanova[contador];
			}
			// Starts past the copied entries; if the stored array is the longer one, nothing is
			// padded.
			for (int contador=Pistanova.Length;contador<pistavec.Length;contador++)
			{
				pistavec[contador]=-1;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same length-preserving copy as CarregaPistaString, but parsed from the given text instead of
	/// read from PlayerPrefs. It returns true in every case.
	/// </summary>
	public bool CarregaPistaStringArray (string Pista)
	{
		this.CarregaPista = false;
		int[] Pistanova=PlayerPrefsX.ConvertStringtoIntArray(Pista);
		for (int contador=0;contador<Pistanova.Length && contador<pistavec.Length;contador++)
		{
			pistavec[contador]=Pistanova[contador];
		}
		for (int contador=Pistanova.Length;contador<pistavec.Length;contador++)
		{
			pistavec[contador]=-1;
		}
		return true;
	}


	
	/// <summary>
	/// Only one action runs per frame, in this priority order. Loading clears with the old pistavec
	/// before replacing it.
	/// </summary>
	void  Update ()
	{
		if (GeraPista && aready) {
			this.MataPistaF ();
			this.GeraPistaM ();
		} else if (GravaPista) {
			this.GravaPistaF ();
		} else if (CarregaPista) {
			this.MataPistaF ();
			this.CarregaPistaF ();
			this.GeraPistaM ();
		} else if (GeraPista && !aready) {
			this.GeraPistaM ();
		} else if (MataPista) {
			this.MataPistaF ();
		}
	}
}
