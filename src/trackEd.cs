/*
 * Builds a race track in the scene from a list of piece numbers, links four lanes of waypoints
 * through the placed pieces into closed chains, and numbers every waypoint along each chain.
 * Update treats the public boolean fields as buttons: each handler clears its own flag, and only
 * one action runs per frame. GeraPistaM walks pistavec, placing each piece at a cursor taken from
 * the previous piece's locator1 and setting nextWay.Proximo links, then calls indexar. MataPistaF
 * removes what was built, and GravaPistaF and CarregaPistaF save or load pistavec under the key
 * Pistanome.
 */
using UnityEngine;
using System;

/// <summary>
/// ExecuteInEditMode lets Update run in the editor, so ticking a flag in the Inspector builds or
/// clears the track without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class TrackEd : MonoBehaviour
{
	//Variaveis internas das pistas
	public bool ISEditor=false;
	public GameObject Paidetodos=null;
	public bool GeraPista=false;
	public bool MataPista=false;
	public bool GravaPista=false;
	public bool CarregaPista=false;
	/// <summary>
	/// One entry per slot: an index into pecas, or a negative number for an empty slot; the value
	/// 10 gets the start-piece handling in GeraPistaM.
	/// </summary>
	public int[] pistavec=null;
	public GameObject[] pecas=null;
	public int indextrack=0;
	/// <summary>
	/// Built instances, kept at the same slot index as pistavec so MataPistaF can find each one by
	/// slot.
	/// </summary>
	public GameObject[] pecascolocadas=null;
	/// <summary>
	/// Together with positione, this is the cursor where the next piece is placed.
	/// </summary>
	public Quaternion rotatione;
	public Vector3 positione;
	public string Pistanome="Nova1";
	public Vector3 angulo=Vector3.zero;
	public bool work=true;
    /// <summary>
    /// Last waypoint reached in each lane while building; the next piece is linked after it.
    /// </summary>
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
	/// True after a build and false after a clear; Update uses it to decide whether a build must
	/// first remove the old pieces.
	/// </summary>
	private bool aready=false;

	public GameObject largada;
	/// <summary>
	/// Holds joint2 after it is detached from the start piece, because once unparented it is no
	/// longer destroyed with the piece.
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
	/// Walks each lane from the given waypoint along Proximo until it returns to that waypoint, so
	/// every lane must form a closed chain. The index is indice*100+count: indice goes up whenever
	/// the parent object's name changes, and count numbers the waypoints within one parent. For
	/// example, a waypoint under "largada" gets 0, the next piece's first two waypoints get 100 and
	/// 101, and the piece after that starts at 200.
	/// </summary>
	public static void indexar (GameObject wayultima1, GameObject wayultima2, GameObject wayultima3, GameObject wayultima4)
	{
		bool primeira = true;
		GameObject wayatual1 = wayultima1;
		int indice = 0;
		int count = 0;
		string nomasterAnterior = "largada";
		while (primeira || wayatual1 != wayultima1) {
			primeira = false;
			nextWay nextatual = wayatual1.GetComponent<nextWay> ();
			string nomaster = nextatual.transform.parent.gameObject.name;
			if (!nomaster.Equals (nomasterAnterior)) {
				indice++;
				count = 0;
			} else {
				count++;
			}
			nextatual.index = indice * 100 + count;
			wayatual1 = nextatual.Proximo;
			nomasterAnterior = nomaster;
		} 
		// Lanes 2, 3 and 4 repeat the same walk with counters reset, so each lane starts its own
		// numbering at block 0.
		primeira = true;
		GameObject wayatual2 = wayultima2;
		indice = 0;
		count = 0;
		nomasterAnterior = "largada";
		while (primeira || wayatual2 != wayultima2) {
			primeira = false;
			nextWay nextatual2 = wayatual2.GetComponent<nextWay> ();
			string nomaster = nextatual2.transform.parent.gameObject.name;
			if (!nomaster.Equals (nomasterAnterior)) {
				indice++;
				count = 0;
			} else {
				count++;
			}
			nextatual2.index = indice * 100 + count;
			wayatual2 = nextatual2.Proximo;
			nomasterAnterior = nomaster;
		}

		primeira = true;
		GameObject wayatual3 = wayultima3;
		indice = 0;
		count = 0;
		nomasterAnterior = "largada";
		while (primeira || wayatual3 != wayultima3) {
			primeira = false;
			nextWay nextatual3 = wayatual3.GetComponent<nextWay> ();
			string nomaster = nextatual3.transform.parent.gameObject.name;
			if (!nomaster.Equals (nomasterAnterior)) {
				indice++;
				count = 0;
			} else {
				count++;
			}
			nextatual3.index = indice * 100 + count;
			wayatual3 = nextatual3.Proximo;
			nomasterAnterior = nomaster;
		}
		primeira = true;
		GameObject wayatual4 = wayultima4;
		indice = 0;
		count = 0;
		nomasterAnterior = "largada";
		while (primeira || wayatual4 != wayultima4) {
			primeira = false;
			nextWay nextatual4 = wayatual4.GetComponent<nextWay> ();
			string nomaster = nextatual4.transform.parent.gameObject.name;
			if (!nomaster.Equals (nomasterAnterior)) {
				indice++;
				count = 0;
			} else {
				count++;
			}
			nextatual4.index = indice * 100 + count;
			wayatual4 = nextatual4.Proximo;
			nomasterAnterior = nomaster;
		}
	}

	/// <summary>
	/// Builds the track from pistavec, starting at this object's current transform, and leaves
	/// aready set so the next build clears first.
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
		// Each lane begins after largada's last waypoint, so the first placed piece is linked to
		// it.
		this.wayatual1 = wayultima1;
		this.wayatual2 = wayultima2;
		this.wayatual3 = wayultima3;
		this.wayatual4 = wayultima4;

		this.positione = this.transform.position;
		this.rotatione = this.transform.rotation;
		// A loaded layout may have more slots than pecascolocadas.
		if (pecascolocadas.Length < pistavec.Length) {
			Array.Resize (ref pecascolocadas, pistavec.Length);
		}
		int contador;
		for (contador = 0; contador < pistavec.Length; contador++) {
			// Negative entries mark empty slots and are skipped.
			if (pistavec [contador] >= 0) {
				// A missing prefab leaves the slot unbuilt.
				if (pecas [pistavec [contador]]) {
					pecascolocadas [contador] = Instantiate (pecas [pistavec [contador]], positione, rotatione) as GameObject;
					// Appending the slot number makes each root name unique, so the path lookups
					// below find this instance. For example, slot 3 of prefab Reta becomes
					// Reta(Clone)3.
					pecascolocadas [contador].name = pecascolocadas [contador].name + contador.ToString ();
					if (pistavec [contador] == 10) { //é a peça da largada.. pecalargada
						// The start piece's joint2 is detached and set at largada with zero
						// rotation, so it stays at the start instead of following the piece.
						child = pecascolocadas [contador].transform.FindChild ("joint2").transform;
						child.transform.parent = null;
						child.position = largada.transform.position;
						child.transform.rotation = Quaternion.Euler (rotacaoinicial);
						positione = pecascolocadas [contador].transform.FindChild ("locator1").transform.position;
					}

					// locator1 marks where the next piece attaches, and the cursor moves there.
					positione = pecascolocadas [contador].transform.Find ("locator1").transform.position;
					nextWay w1;
					// The lane's previous waypoint is linked to this piece's W1p, or to W1u if
					// there is no W1p. A path that starts with "/" searches only root objects, so
					// this must run before the pieces are moved under Paidetodos.
					w1 = (nextWay)wayatual1.GetComponent ("nextWay");
					if (GameObject.Find ("/" + pecascolocadas [contador].name + "/W1p")) {
						wayatual1 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W1p");
						w1.Proximo = wayatual1;
					} else {
						wayatual1 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W1u");
						w1.Proximo = wayatual1;
						// When the start piece has no W1p, the lane is linked back to largada's
						// first waypoint instead, which closes the chain that indexar walks.
						if (pistavec [contador] == 10) {
							w1.Proximo = wayprimeiro1;
						}
					}
					// Whichever link was made, the lane continues from this piece's last waypoint.
					wayatual1 = GameObject.Find ("/" + pecascolocadas [contador].name + "/W1u");

					nextWay w2;
					// Lanes 2 to 4 repeat the lane 1 linking with their own W2, W3 and W4
					// children.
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
					
					// The next piece takes locator1's rotation, so it points along this piece's
					// exit.
					if (pecascolocadas [contador].transform.Find ("locator1") != null) {
						angulo = pecascolocadas [contador].transform.Find ("locator1").transform.rotation.eulerAngles;
						rotatione = Quaternion.Euler (angulo);
					}
					this.transform.position = positione;
					this.transform.rotation = rotatione;
				}//if se tem peca	
			}//if se nao for igual a menos 1
		}//for
		// Changing a parent keeps each piece's world position, so moving Paidetodos afterwards
		// shifts the whole track together to largada's locator1.
		if (Paidetodos) {
			for (contador = 0; contador < pistavec.Length; contador++) {
				if (contador < this.pecascolocadas.Length && this.pecascolocadas [contador]) {
					this.pecascolocadas [contador].transform.parent = Paidetodos.transform;
				}
			}
			Paidetodos.transform.position = this.largada.transform.Find ("locator1").transform.position;
		}
		// Numbering runs last, after every Proximo link is set.
		indexar (wayultima1, wayultima2, wayultima3, wayultima4);
	}

	/// <summary>
	/// Resets this object to the origin, so the next build starts there. It finds the pieces to
	/// destroy through pistavec, so it must run before pistavec is replaced.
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
			// Empty slots are skipped, as the build skips them, so pieces listed after a -1 go too.
			if (pistavec [contador] < 0) {
				continue;
			}
			if (pecas [pistavec [contador]]) {
				// DestroyImmediate removes the piece at once, which edit mode requires.
				DestroyImmediate (pecascolocadas [contador]);
			}
		}
		// Anything still under Paidetodos goes with it, and a new empty parent is created for the
		// next build.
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

	/// <summary>
	/// If no key exists, pistavec stays unchanged, and the following build reuses it.
	/// </summary>
	void CarregaPistaF ()
	{
		this.CarregaPista = false;
		if (PlayerPrefs.HasKey (Pistanome)) {
			pistavec = PlayerPrefsX.GetIntArray (Pistanome);
		}
	}

	
	/// <summary>
	/// The branch order sets priority. Loading clears first, because MataPistaF needs the old
	/// pistavec to know which pieces to remove.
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
