/*
 * Builds the track chooser. Start reads the saved track names from PlayerPrefs and keeps only
 * finished tracks, storing them as pipe-joined strings in Pistas with their names in Pistanomes.
 * When moedas is non-empty, it adds a final EMPTY slot that offers Create. Update acts on one-shot
 * flags: GeraPista tears down the preview with MataPistaF and rebuilds entry numerodapista with
 * GeraPistaM, chaining piece prefabs end to end under Paidetodos. next and prev only move the
 * index, refresh the labels and raise GeraPista, so the rebuild happens on the following frame.
 */
using UnityEngine;

public class PlayerTrackLoad : MonoBehaviour {

	private Vector3 posicaoinicial = new Vector3(0,0,0);
	private Vector3 rotacaoinicial = new Vector3(0,0,0);

	public GameObject Paidetodos;
	public bool GeraPista;
	public bool MataPista;
	public bool GravaPista;
	public bool CarregaPista;
	public int[] pistavec;
	public GameObject[] pecas;
	public static int peca = 1;
	public int indextrack;
	public GameObject[] pecascolocadas;
	public Quaternion rotatione;
	public Vector3 positione;
	public Vector3 angulo = Vector3.zero;
	public SpriteText Titulo;
	
	public string[] Pistanomes;
	public string[] Pistas;
	public GameObject botaoRace;
	public GameObject botaoEdit;
	public GameObject botaoCreate;
	public GameObject emptyText;
	private bool aready = false;
	public Transform largadapivo;
	private Transform child;
	public int numerodapista;
	public Transform centro;
	public SpriteText bestTime;
	public GameObject setas;
	public GameObject[] moedas;
	private Transform paidasMoedas;
	private GameObject setaNext;
	private GameObject setaPrev;
	
	string formata(float tempo)
    {
		// tempo is in seconds. Example: 75.456 gives 75 whole seconds, which is 1 minute, 15
		// seconds and 45 hundredths, shown as 1:15.45.
		int totalSegundos = Mathf.FloorToInt(tempo);
		
        int minuto = totalSegundos / 60;
        int segundo = totalSegundos % 60;
        int milisegundo = Mathf.FloorToInt((tempo - totalSegundos) * 100);
        string segundod = (segundo >= 10) ? string.Empty : "0";
        string milisegundod = (milisegundo >= 10) ? string.Empty : "0";
        string formatTime = minuto + ":" + segundod + segundo + "." + milisegundod + milisegundo;

        return formatTime;
	}
	
	// Use this for initialization
	void Start () {
		
        setaNext = setas.transform.FindChild("next").gameObject;
        setaPrev = setas.transform.FindChild("prev").gameObject;

        setaPrev.SetActiveRecursively(false);

        if (moedas.Length > 0)
        {
            bestTime.Text = HTRUtils.FmtTime(MainScript.MelhoresTempos[0]);
            // Deactivating the parent recursively and then reactivating only the parent hides
            // every coin while the container itself stays active.
            paidasMoedas = moedas[0].transform.parent;
            paidasMoedas.gameObject.SetActiveRecursively(false);
            paidasMoedas.gameObject.active = true;
        }

		string[] pistanomes = PlayerPrefsX.GetStringArray("pistaNomes",string.Empty,0);
		int p_cnt = 0;
		
		int pista_tam = pistanomes.Length;
		string[] pistanomesaux = new string[pista_tam];
		string[] pistaaux = new string[pista_tam];
		
        // Walking the names backwards puts the last stored name at index 0 of the kept lists.
        for (int i=pistanomes.Length-1; i>=0; i--)
		{
			
			int[] pista = PlayerPrefsX.GetIntArray(pistanomes[i]+"_track");
			
			if (pista.Length == 0) { 
				continue;
			}
			if (pista[pista.Length-1] != 10) { // do not copy if not saved
				continue;
			}
		
		    //pistanomes está em ordem inversa
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Example: pieces 3, 5 and 10 become the string 3|5|10, which GeraPistaM parses back.
			for (int j = 0; j < pista.Length-1; j++)
				sb.Append(pista[j]).Append("|");
			sb.Append(pista[pista.Length-1]);
			pistaaux[p_cnt] = sb.ToString();
			pistanomesaux[p_cnt] = pistanomes[i];
			p_cnt += 1;
		}
		int pistaTam;
        if (moedas.Length == 0)
        {
			pistaTam = p_cnt;
		} else {
			pistaTam = p_cnt + 1; // para botar no final
		}
		Pistanomes = new string[pistaTam]; // quando p_cnt for maior que o número de pistas nativas poderíamos deixar de colocar o botão create.
		Pistas = new string[pistaTam];
        for (int i=0; i<p_cnt; i++)
		{
			Pistanomes[i] = pistanomesaux[i];
			Pistas[i] = pistaaux[i];
		}
		
		if (moedas.Length > 0)
		{
			// MudarLayout tests for the EMPTY name to switch to Create mode, and the null entry
			// makes GeraPistaM stop before placing any pieces.
			Pistanomes[p_cnt] = "EMPTY";
			Pistas[p_cnt] = null;
			// PlayerPrefs.GetFloat returns 0 for a missing key, so a track that was never raced
			// shows a zero time.
			bestTime.Text = HTRUtils.FmtTime(PlayerPrefs.GetFloat(Pistanomes[0] + "_record"));
			Debug.Log(Pistanomes[0]);
		}
		
		MudarLayout();

        // With a single entry, or none, there is nowhere to move, so the next arrow is hidden as well.
        if (Pistas.Length <= 1)
        {
            setaNext.SetActiveRecursively(false);
        }

	
	}
	
	void GeraPistaM(int indicedaspistas)
    {
		
		GeraPista = false;
		aready = true;
		
		// The bounds start at zero, so the box always includes the origin. Pieces spanning x from
		// 10 to 30 give a centre x of 15, not 20.
		float xMax = 0, xMin = 0;
		float zMax = 0, zMin = 0;
		
		if (Paidetodos)
        {
			Paidetodos.transform.position = largadapivo.transform.position;
		}
		else
        {
			Paidetodos = new GameObject("Paidetodos");
		}
		
		if (Pistas.Length == 0 || Pistas[indicedaspistas] == null)
			return;
			
		pistavec = PlayerPrefsX.ConvertStringtoIntArray(Pistas[indicedaspistas]);
		
		positione = transform.position;
		rotatione = transform.rotation;
		
		//Cria as peças e empilha
		for (int i = 0; i < pistavec.Length; i++)
        {
			if(pecas[pistavec[i]])
            {
				pecascolocadas[i] = (GameObject) Instantiate(pecas[pistavec[i]], positione, rotatione);
				pecascolocadas[i].name = pecascolocadas[i].name + i;
			
				// Piece 10 closes a saved track. Its joint2 child is detached to the scene root,
				// moved to the origin and kept in child so that MataPistaF can destroy it
				// separately.
				if (pistavec[i] == 10)
                {
				
					child = pecascolocadas[i].transform.FindChild("joint2").transform;
					child.transform.parent = null;
					child.position = Vector3.zero;	// Não entendo por que precisa disso. Quando gera, o chegada fica
													// fora do lugar.
					child.transform.rotation = Quaternion.Euler(rotacaoinicial);
					positione = pecascolocadas[i].transform.FindChild("locator1").transform.position;
				}
			
				if(pecascolocadas[i].transform.position.x > xMax)
					xMax = pecascolocadas[i].transform.position.x;
			
				if(pecascolocadas[i].transform.position.x < xMin)
					xMin = pecascolocadas[i].transform.position.x;
			
				if(pecascolocadas[i].transform.position.z > zMax)
					zMax = pecascolocadas[i].transform.position.z;
			
				if(pecascolocadas[i].transform.position.z < zMin)
					zMin = pecascolocadas[i].transform.position.z;
				
				// This object's transform works as a cursor: the next piece is placed at this
				// piece's locator1 position and rotation, so the pieces join end to end.
				positione = pecascolocadas[i].transform.Find("locator1").transform.position;
                if (pecascolocadas[i].transform.Find("locator1")) { 
					angulo = pecascolocadas[i].transform.Find("locator1").transform.rotation.eulerAngles;
					rotatione = Quaternion.Euler(angulo);
               	}
				transform.position = positione;
				transform.rotation = rotatione;
				//pai recebe as peças
				pecascolocadas[i].transform.parent = Paidetodos.transform;
			}
		}
		
		// centro, which Update spins, is placed at the middle of the x and z bounds at height 0.
		centro.position = new Vector3((xMax + xMin)/2, 0, (zMax + zMin)/2);
	}
	
	/*
	 * Mata a pista
	 */
	void MataPistaF()
    {
		MataPista = false;		//iniciado aqui para prevenir spam
		aready = false;			//reinicia o aready
		
		//posiciona pra destrui a pista abaixo do mapa.
		positione = largadapivo.transform.position;
		// The cursor returns to largadapivo with no rotation, so the next build starts from the
		// same pivot.
		transform.rotation = Quaternion.Euler(Vector3.zero);
		transform.position = largadapivo.transform.position;
		
		//destroi cada peça no pai
		for (int i = 0; i < pistavec.Length; i++)
        {
		
			if(pecas[pistavec[i]])
            {
				DestroyImmediate(pecascolocadas[i]);
			}
		}
		
		//destroi a caixa da pecainicial.
		DestroyImmediate(Paidetodos);
		if (child)
        {
			DestroyImmediate(child.gameObject);
		}
		// Unity's null check is true for a destroyed object, so a fresh empty parent is always
		// ready for the next GeraPistaM.
		if (!Paidetodos)
			Paidetodos = new GameObject("Paidetodos");
		
	}
	
	/*
	 * Grava a pista
	 */
	void GravaPistaF()
    {
		GravaPista = false;
		PlayerPrefsX.SetIntArray(Pistanomes[0], pistavec);
	}
	
	/*
	 * Carrega a pista
	 */
	void CarregaPistaF()
    {
		CarregaPista = false;
		if (PlayerPrefs.HasKey(Pistanomes[0]))
        {
			pistavec = PlayerPrefsX.GetIntArray(Pistanomes[0]);
			// GeraPistaM reads the entry shown, so the loaded layout takes its place.
			Pistas[numerodapista] = string.Join("|", pistavec);
		}
	}

	
	// Update is called once per frame
	void Update () {
		if (GravaPista) { GravaPistaF(); return; }
		if (CarregaPista)
        {
			MataPistaF();
			CarregaPistaF ();
			GeraPistaM(numerodapista);
		}
		
		if (GeraPista)
        {
			MataPistaF();
			GeraPistaM(numerodapista);
			return;
		}
		if (MataPista)
        {
			MataPistaF();
			return;
		}
		
		
		// The angle per frame is Time.deltaTime/5, so the spin rate stays the same at any frame
		// rate.
		if (centro)
			centro.transform.RotateAroundLocal(Vector3.up, Time.deltaTime/5);
		
        // Event.current.keyCode throws "Event.current shoud only be called from within OnGUI"
        if (Input.GetKeyDown(KeyCode.Escape)) {
            back();
        }

	}
	
    void MudarLayout()
    {
        // A records browser with no finished track has no entry to name.
        if (Pistanomes.Length > 0)
            Titulo.Text = Pistanomes[numerodapista];

		if (moedas.Length > 0)
		{
			// visible is true only on the EMPTY slot, which swaps the title and the Race and Edit
			// buttons for the empty text and the Create button.
			bool visible = (Titulo.Text == "EMPTY");
			Titulo.transform.gameObject.SetActiveRecursively(!visible);
			emptyText.SetActiveRecursively(visible);
			botaoRace.SetActiveRecursively(!visible);
			botaoEdit.SetActiveRecursively(!visible);
			botaoCreate.SetActiveRecursively(visible);
		}
		
	}

    private void next()
    {
        // Example with 3 entries at index 1: the index moves to 2, then 2 + 1 equals 3 and the
        // next arrow is hidden. The prev arrow is always shown after a step forward.
        if (numerodapista + 1 < Pistas.Length)
		{
            numerodapista += 1;
        }

        if (numerodapista + 1 == Pistas.Length)
        {
            setaNext.SetActiveRecursively(false);
        }

        setaPrev.SetActiveRecursively(true);

		if (moedas.Length > 0)
		{
			paidasMoedas.gameObject.SetActiveRecursively(false);
			paidasMoedas.gameObject.active = true;
			bestTime.Text = HTRUtils.FmtTime(PlayerPrefs.GetFloat(Pistanomes[numerodapista] + "_record"));
		}

        GeraPista = true;

        MudarLayout();
    }

    private void prev()
    {
        if (numerodapista > 0)
		{
            numerodapista -= 1;
        }

        if (numerodapista == 0)
        {
            setaPrev.SetActiveRecursively(false);
        }

        setaNext.SetActiveRecursively(true);

		if (moedas.Length > 0)
		{
			paidasMoedas.gameObject.SetActiveRecursively(false);
			paidasMoedas.gameObject.active = true;
			bestTime.Text = HTRUtils.FmtTime(PlayerPrefs.GetFloat(Pistanomes[numerodapista] + "_record"));
		}

        GeraPista = true;

        MudarLayout();
    }
	
	private void back()
    {
		// With coins on screen the menu opens on the RACE panel, otherwise on RECORDS. The loading
		// scene then opens the scene named in nextLevel.
		if (moedas.Length > 0)
			MenuInicial.painelInicial = "RACE";
		else
			MenuInicial.painelInicial = "RECORDS";
		LoadingManager.nextLevel = "Menu";
		Application.LoadLevel(MainScript.loading);
	}
	
	private void run()
    {
		TrackEditor.Pistanome = Titulo.Text;
		// pistavec holds the list built for the current preview, and PistaPlayerEd reads it from
		// this static field in the PistaPlayer scene.
		PistaPlayerEd.pistaPlayerVec = pistavec;
		LoadingManager.nextLevel = "PistaPlayer";
		Application.LoadLevel(MainScript.loading);
	}
	
	private void Create()
    {
        // A null name sends the editor in without an existing track, while Edit passes the shown
        // title.
        TrackEditor.Pistanome = null;
        LoadingManager.nextLevel = "Editor";
        Application.LoadLevel(MainScript.loading);
	}

	private void Edit()
    {
		TrackEditor.Pistanome = Titulo.Text;
		LoadingManager.nextLevel = "Editor";
		Application.LoadLevel(MainScript.loading);
	}

}
