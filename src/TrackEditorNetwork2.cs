/*
 * Runs a track editor in which a track is a row of piece types in pistavec, with -1 for an empty
 * slot, and the whole scene is rebuilt from that row after each change. Button handlers such as
 * EscolhePeca, matapeca, closeTrack and the save and load dialogs only edit pistavec or raise a
 * flag (GeraPista, GravaPista, CarregaPista, MataPista), and Update acts on the flag on the next
 * frame. GeraPistaM lays each piece at the previous piece's locator1 and threads four waypoint
 * lanes through them with nextWay.Proximo. The cursor slot index drives the mode logic, the
 * blinking highlight, the camera centering and the placement controls.
 */
using UnityEngine;
using System;

public class TrackEditorNetwork2 : MonoBehaviour
{
	/// <summary>
	/// Modes in ProximoModo order: build appends pieces, modify moves over placed pieces and
	/// retypes them, and view hides the controls.
	/// </summary>
	private const int kModoBuild = 0;
	private const int kModoModify = 1;
	private const int kModoView = 2;
	/// <summary>
	/// kMinCamZoom is the camera height above a centered piece and the starting zoom; kMinCamDist
	/// is the camera's sideways offset from that piece.
	/// </summary>
	private const float kMinCamZoom = 210f;
	private const float kMaxCamZoom = 510f;
	private const float kMinCamDist = 1f;
	
	public Transform mainCam;
	/// <summary>
	/// Request flags polled by Update and cleared by their handlers; GeraPista wins over
	/// GravaPista, which wins over CarregaPista, and the others wait a frame.
	/// </summary>
	public bool GeraPista = false;
	public bool MataPista = false;
	public bool GravaPista = false;
	public bool CarregaPista = false;
	public string Pistanome = "Nova1";
	/// <summary>
	/// Parent of all placed pieces; MataPistaF destroys it with its children and makes a new one.
	/// </summary>
	public GameObject Paidetodos;
	/// <summary>
	/// Lane starts; in the last slot of pistavec, a piece without a W#p waypoint links the lane
	/// back to these to close the loop.
	/// </summary>
	public GameObject wayprimeiro1;
	public GameObject wayprimeiro2;
	public GameObject wayprimeiro3;
	public GameObject wayprimeiro4;
	
	/// <summary>
	/// Lane ends reached so far while GeraPistaM chains pieces; each next piece is hooked onto
	/// them.
	/// </summary>
	GameObject wayatual1;
	GameObject wayatual2;
	GameObject wayatual3;
	GameObject wayatual4;
	
	/// <summary>
	/// Piece type per slot, an index into pecas; -1 means empty and 10 is the closing piece. Filled
	/// slots are expected first, since several loops stop at the first -1.
	/// </summary>
	public int[] pistavec;
	public GameObject[] pecas;
	/// <summary>
	/// Instances built from pistavec in the same slot order; GeraPistaM does not refresh entries
	/// for empty slots.
	/// </summary>
	public GameObject[] pecascolocadas;
	/// <summary>
	/// Placement point for the next piece: starts at this object's transform and moves to each
	/// placed piece's locator1.
	/// </summary>
	Quaternion rotatione;
	Vector3 positione;
	int proximapeca;
	/// <summary>
	/// Cursor slot being built or modified.
	/// </summary>
	int index = 0;
	/// <summary>
	/// Seconds since the cursor piece last toggled its visibility.
	/// </summary>
	float blinkTimer = 0f;
	
	public Transform largada;
	public Transform largadapivo;
	/// <summary>
	/// joint2 taken out of the closing piece; held here so MataPistaF can destroy it, since it no
	/// longer sits under the piece.
	/// </summary>
	Transform child;
	Vector3 angulo = Vector3.zero;
	Vector3 rotacaoinicial = new Vector3(0, 0, 0);
	
	/// <summary>
	/// True while the track ends in a closing piece; blocks cursor moves and mode changes.
	/// </summary>
	bool pistaFechada = false;
	
	public GameObject controles;
	public SpriteText modeText;
	public SpriteText quitDialog;	
	public SpriteText overwriteConfirmDialog;
	public SpriteText loadConfirmDialog;
	public UITextField pistalabel;
	public UIPanelManager panelManager;
	public UIPanelManager pecasPanelManager;
	public UIButton botaoCloseTrack;
	public UIButton botaoReopenTrack;
	public UIButton botaoTestTrack;
	public UIButton botaoChangeMode;
	public UIScrollList listaDePistas;
	public GameObject itemDaLista;
	
	private int modoAtual = kModoBuild;
	/// <summary>
	/// Height above ground used when panning and in atualizazoom.
	/// </summary>
	private float zoom = kMinCamZoom;
	
	void Start()
	{
		mainCam.gameObject.audio.volume = MainScript.volumemusic;
		wayatual1 = wayprimeiro1;
		wayatual2 = wayprimeiro2;
		wayatual3 = wayprimeiro3;
		wayatual4 = wayprimeiro4;
	
		// With every slot empty, MudarModo keeps index at 0 and EscolhePeca fills slot 0 with the
		// picker's type and requests the first build.
		for(int i=0; i<pistavec.Length; i++)
		{
			pistavec[i] = -1;	
		}
		MudarModo(kModoBuild);
		EscolhePeca();
		
		quitDialog.Text = "QUIT TO MAIN MENU?\nANY UNSAVED ACTIONS\nWILL BE LOST.";
		overwriteConfirmDialog.Text = "NAME ALREADY EXISTS.\nDO YOU WANT\nTO OVERWRITE?";
		
		// Update, closeTrack and reopenTrack show these as the track changes.
		botaoCloseTrack.gameObject.SetActiveRecursively(false);
		botaoReopenTrack.gameObject.SetActiveRecursively(false);
		botaoTestTrack.gameObject.SetActiveRecursively(false);
	}
	
	void Update()
	{
		// Each branch returns early, so the rest of Update, including Escape handling, runs on a
		// later frame.
		if(GeraPista) 
		{
			MataPistaF();
			GeraPistaM();
			return;
		}
		else if(GravaPista)
		{
			GravaPistaF();
			return;
		}
		else if(CarregaPista)
		{
			// Loading clears the scene, copies the saved row and rebuilds in one frame, then goes
			// on to the checks below without returning.
			MataPistaF();
			CarregaPistaF();
			GeraPistaM();
			
			pistaFechada = false;
			// The first slot holding 10 or -1 picks the buttons: 10 first means a closed track, -1
			// first an open one; a full row with neither leaves them unchanged.
			for( int i=0; i < pistavec.Length; i++ )
			{
				if( pistavec[i] == 10 )
				{
					botaoCloseTrack.gameObject.SetActiveRecursively(false);
					botaoReopenTrack.gameObject.SetActiveRecursively(true);
					botaoChangeMode.gameObject.SetActiveRecursively(false);
					botaoTestTrack.gameObject.SetActiveRecursively(true);
					pistaFechada = true;
					break;
				}
				else if( pistavec[i] == -1 )
				{
					botaoCloseTrack.gameObject.SetActiveRecursively(false);
					botaoReopenTrack.gameObject.SetActiveRecursively(false);
					botaoChangeMode.gameObject.SetActiveRecursively(true);
					botaoTestTrack.gameObject.SetActiveRecursively(false);
					break;
				}
			}
		}
		
		if(MataPista)
		{
			MataPistaF();
			return;
		}	
		else if (modoAtual != kModoView)
		{
			// The controls sit on the cursor piece, shifted 21 units along negative local x; slot
			// 0 ignores the piece's rotation.
			if (index > 0)
				controles.transform.localRotation = pecascolocadas[index].transform.rotation;
			else
				controles.transform.localRotation = Quaternion.identity;
			
			controles.transform.position = pecascolocadas[index].transform.position;
			controles.transform.localPosition += new Vector3(-21f,0f,0f);
						
			if( centralizarCam )
			{
				// Each frame moves the camera 60% of the remaining way, so the gap drops to 40%:
				// from 100 units it goes 40, 16, 6.4, 2.56, 1.02, snaps on the fifth frame once
				// under 1.7, looks at the piece and stops centering.
				if( index < pecascolocadas.Length && index >= 0 && pecascolocadas[index] )
				{
					proximapeca = pistavec[index];
					Vector3 centercam;
					centercam = pecascolocadas[index].transform.position + Vector3.up * kMinCamZoom + Vector3.left * kMinCamDist;
					mainCam.position = Vector3.Lerp(mainCam.position, centercam, 0.6f);
					Debug.Log(Vector3.Distance(mainCam.position, centercam));
					if(Vector3.Distance(mainCam.position, centercam) < 1.7f)
					{
						mainCam.position = centercam;
						mainCam.LookAt(pecascolocadas[index].transform);
						centralizarCam = false;
					}
				}	
				
				zoom = kMinCamZoom;
			}
			// The cursor piece blinks by toggling its active state every 0.8 seconds; code that
			// moves the cursor or leaves this mode first makes it active again.
			if (blinkTimer > 0.8f)
			{
				blinkTimer = 0;
				pecascolocadas[index].SetActiveRecursively( !pecascolocadas[index].active );
			}
			else
			{
				blinkTimer += Time.deltaTime;
			}	
			
			// The close button follows closeAtivo only in build mode and stays hidden in modify
			// mode.
			if (modoAtual == kModoBuild)
			{
				if( (!botaoCloseTrack.gameObject.active) && closeAtivo() )
				{
					botaoCloseTrack.gameObject.SetActiveRecursively(true);
				}
				else if( botaoCloseTrack.gameObject.active  && !closeAtivo() )
				{
					botaoCloseTrack.gameObject.SetActiveRecursively(false);
				}
			}
			else if (botaoCloseTrack.gameObject.active)
			{
				botaoCloseTrack.gameObject.SetActiveRecursively(false);
			}
						
			MovimentaTela2D();
		}
		else if(panelManager.CurrentPanel.name == "EDITOR" && pistaFechada && !botaoReopenTrack.gameObject.active)
		{
			// In view mode, while the editor panel shows, a closed track gets its reopen button
			// back if it is hidden.
			botaoReopenTrack.gameObject.SetActiveRecursively(true);
		}


	    if (Input.GetKeyDown(KeyCode.Escape))
		{
        	HandleEscapeKey();
		}
	}

	
	/// <summary>
	/// Callers run MataPistaF first, so the old instances are gone before this rebuild.
	/// </summary>
	void GeraPistaM()
	{
		GeraPista = false;
		
		wayatual1 = wayprimeiro1;
		wayatual2 = wayprimeiro2;
		wayatual3 = wayprimeiro3;
		wayatual4 = wayprimeiro4;
		
		if(Paidetodos)
		{
			Paidetodos.transform.position = largadapivo.transform.position;
		}
		else
		{
			Paidetodos = new GameObject("Paidetodos");
		}
		
		// Placement starts from this object's transform, which MataPistaF set to largadapivo with
		// zero rotation; this object then moves along with each placed piece.
		positione = this.transform.position;
		rotatione = this.transform.rotation;
		
		for(int i=0; i<pistavec.Length; i++)
		{
			// Empty slots are skipped without ending the loop.
			if( pistavec[i] < 0 ) continue;
			
			if(pecas[pistavec[i]])
			{
				pecascolocadas[i] = (GameObject)Instantiate( pecas[ pistavec[i] ] , positione , rotatione  );
				// The slot number in the name gives each instance its own scene path for the
				// lookups below.
				pecascolocadas[i].name = pecascolocadas[i].name + i.ToString();
				
				// The closing piece detaches joint2, moves it to the origin with rotacaoinicial,
				// and links its nextWay components in order to those under largada, so the start
				// line needs at least as many in matching order.
				if(pistavec[i] == 10)
				{
					child = pecascolocadas[i].transform.FindChild("joint2").transform;
					child.transform.parent = null;
					child.position = Vector3.zero;
					child.transform.rotation = Quaternion.Euler (rotacaoinicial);
					
					positione = pecascolocadas[i].transform.FindChild("locator1").transform.position;
					
					nextWay[] wayspeca;
					nextWay[] wayslargada;
					wayspeca = pecascolocadas[i].GetComponentsInChildren<nextWay>();
					wayslargada = largada.GetComponentsInChildren<nextWay>();
					for (int j=0; j < wayspeca.Length; j++)
					{
						wayspeca[j].Proximo = wayslargada[j].gameObject;
					}
				}
				
				positione = pecascolocadas[i].transform.Find("locator1").transform.position;

				// Each lane links the previous lane end to this piece's W1p if present, else
				// straight to W1u; then W1u becomes the lane end. The lookups use root paths, and
				// they work because the pieces are not parented yet.
				nextWay next1 =  wayatual1.GetComponent("nextWay") as nextWay;
		
				if(GameObject.Find("/" + pecascolocadas[i].name + "/W1p"))
				{
					wayatual1 = GameObject.Find("/" + pecascolocadas[i].name + "/W1p");
					next1.Proximo = wayatual1;
				}
				else
				{
					wayatual1 = GameObject.Find("/" + pecascolocadas[i].name + "/W1u");
					next1.Proximo =  wayatual1;
					if(i==(pistavec.Length - 1))
						next1.Proximo = wayprimeiro1;
					
				}
				wayatual1 = GameObject.Find("/" + pecascolocadas[i].name + "/W1u");
		
				// Lanes 2 to 4 repeat the same linking with their own W#p and W#u children.
				nextWay next2 =  wayatual2.GetComponent("nextWay") as nextWay;
		
				if(GameObject.Find("/" + pecascolocadas[i].name + "/W2p"))
				{
					wayatual2 = GameObject.Find("/" + pecascolocadas[i].name + "/W2p");
					next2.Proximo = wayatual2;
				}
				else
				{
					wayatual2 = GameObject.Find("/" + pecascolocadas[i].name + "/W2u");
					next2.Proximo =  wayatual2;
					if(i==(pistavec.Length - 1))
						next2.Proximo = wayprimeiro2;
				}
				wayatual2 = GameObject.Find("/" + pecascolocadas[i].name + "/W2u");
		
				nextWay next3 =  wayatual3.GetComponent("nextWay") as nextWay;
		
				if(GameObject.Find("/" + pecascolocadas[i].name + "/W3p"))
				{
					wayatual3 = GameObject.Find("/" + pecascolocadas[i].name + "/W3p");
					next3.Proximo = wayatual3;
				}
				else
				{
					wayatual3 = GameObject.Find("/" + pecascolocadas[i].name + "/W3u");
					next3.Proximo =  wayatual3;
					if(i==(pistavec.Length - 1))
						next3.Proximo = wayprimeiro3;
					
				}
				wayatual3 = GameObject.Find("/" + pecascolocadas[i].name + "/W3u");
		
				nextWay next4 =  wayatual4.GetComponent("nextWay") as nextWay;
		
				if(GameObject.Find("/" + pecascolocadas[i].name + "/W4p"))
				{
					wayatual4 = GameObject.Find("/" + pecascolocadas[i].name + "/W4p");
					next4.Proximo = wayatual4;
				}
				else
				{
					wayatual4 = GameObject.Find("/" + pecascolocadas[i].name + "/W4u");
					next4.Proximo =  wayatual4;
					if(i==(pistavec.Length - 1))
						next4.Proximo = wayprimeiro4;
		
				}
				wayatual4 = GameObject.Find("/" + pecascolocadas[i].name + "/W4u");
		
				// The next piece takes locator1's world rotation.
				if (pecascolocadas[i].transform.Find("locator1") != null)
				{	
					angulo = pecascolocadas[i].transform.Find("locator1").transform.rotation.eulerAngles;
					rotatione =  Quaternion.Euler(angulo);
				}
				this.transform.position= positione;
				this.transform.rotation = rotatione;
			}
		}
		// Parenting waits until after the loop because parented pieces no longer match the root
		// paths. The whole track is then moved to largadapivo.
		if(Paidetodos)
		{
			for(int i=0; i<pistavec.Length; i++)
			{	
				if(pecascolocadas[i])
				{
					pecascolocadas[i].transform.parent = Paidetodos.transform;
				}
			}
			Paidetodos.transform.position = largadapivo.transform.position;
		}
	}
	
	/// <summary>
	/// Stops at the first empty slot and relies on filled slots coming first.
	/// </summary>
	void MataPistaF()
	{
		MataPista = false;
		positione = largadapivo.transform.position;
		this.transform.rotation = Quaternion.Euler (Vector3.zero);
		this.transform.position = largadapivo.transform.position;
		for(int i=0; i<pistavec.Length; i++)
		{
			if( pistavec[i] < 0 ) break;
			
			if(pecas[pistavec[i]])
				DestroyImmediate (pecascolocadas[i]);
		}
		
		// Destroying the parent also removes any piece still parented to it.
		DestroyImmediate (Paidetodos);
		
		if(child)
			DestroyImmediate (child.gameObject);
		
		// Unity's null check reports a destroyed object as null, so a fresh parent is made here.
		if (Paidetodos == null)
		{
			Paidetodos = new GameObject("Paidetodos");
		}
	}
	
	/// <summary>
	/// Removes slot index by shifting the filled slots after it one place left and emptying the
	/// last one moved from. For example, [0,3,5,-1] with index 1 becomes [0,5,-1,-1]. A rebuild is
	/// then requested.
	/// </summary>
	void matapeca()
	{
		int i = index;
		int j = index + 1;
		
		while(j < pistavec.Length && pistavec[j] >= 0)
		{
			pistavec[i] = pistavec[j];
			++i;
			++j;
		}
		
		if(i >= 0  && i < pistavec.Length)
		{
			pistavec[i] = -1;
		}
		
		GeraPista = true;
	}
	
	/// <summary>
	/// Saves the filled part of pistavec, up to the first -1, as an int array under the key
	/// Pistanome; a row with no -1 is saved whole. For example, [2,0,10,-1] saves [2,0,10].
	/// </summary>
	void GravaPistaF()
	{
		GravaPista = false;
		int size = Array.IndexOf (pistavec, -1);
		
		if (size < 0)
		{
			PlayerPrefsX.SetIntArray(Pistanome, pistavec);
		}
		else
		{
			int[] pistavecresized = new int[size];
			Array.Copy(pistavec, pistavecresized, size);
			PlayerPrefsX.SetIntArray(Pistanome, pistavecresized);
		}
		
		// A name not yet in the pistaNomes list is appended to it; LoadDialog reads this list.
		string[] pistaNomes = PlayerPrefsX.GetStringArray("pistaNomes", string.Empty, 0);
		int trackIndex = Array.IndexOf<string>(pistaNomes, Pistanome);
		
		if (trackIndex < 0)
		{
			string[] pistaNomesNew = new string[pistaNomes.Length + 1];
			Array.Copy(pistaNomes, pistaNomesNew, pistaNomes.Length);
			pistaNomesNew[pistaNomes.Length] = Pistanome;
			PlayerPrefsX.SetStringArray("pistaNomes", pistaNomesNew);
		}
		else
		{
			for (int j = trackIndex; j < pistaNomes.Length - 1; ++j)
			{
				pistaNomes[j] = pistaNomes[j + 1];
			}
			pistaNomes[trackIndex] = Pistanome;
		}
		
	}
	
	/// <summary>
	/// Copies the saved row to the start of pistavec and empties the rest; with no such key
	/// pistavec is kept, so Update rebuilds the current track.
	/// </summary>
	void CarregaPistaF()
	{
		CarregaPista = false;
		
		if(PlayerPrefs.HasKey(Pistanome))
		{
			int[] pistaSalva = PlayerPrefsX.GetIntArray(Pistanome);
			for(int i=0; i<pistaSalva.Length; i++)
			{
				pistavec[i] = pistaSalva[i];
			}
			for(int i=pistaSalva.Length; i<pistavec.Length; i++)
			{
				pistavec[i] = -1;	
			}
		}
	}
	
	/// <summary>
	/// Calling this with the current mode brings back the controls that a dialog hid, except in
	/// view mode.
	/// </summary>
	void MudarModo(int aModo)
	{
		switch(aModo)
		{
			case kModoBuild:
				// Moves to the last filled slot, or to the last slot when all are filled.
				while (index + 1 < pistavec.Length && pistavec[index + 1] >= 0) {
					++index;
				}
				controles.SetActiveRecursively(true);
				modeText.Text = "BUILD MODE";
				break;
			case kModoModify:
				controles.SetActiveRecursively(true);
				modeText.Text = "MODIFY MODE";
				break;
			case kModoView:
				controles.SetActiveRecursively(false);
				// The cursor piece may be hidden mid-blink, so it is shown before blinking stops.
				pecascolocadas[index].SetActiveRecursively(true);
				modeText.Text = "VIEW MODE";
				break;
			default:
				break;
		}
		modoAtual = aModo;
	}
	
	void ProximoModo()
	{
		// A closed track stays in view mode until reopened.
		if(!pistaFechada)
			MudarModo( (modoAtual + 1) % 3);
	}
	
	void ProximaPeca()
	{
		pecasPanelManager.MoveForward();
		EscolhePeca();
	}
	
	void PecaAnterior()
	{
		pecasPanelManager.MoveBack();
		EscolhePeca();
	}
	
	/// <summary>
	/// The picker's panel index is one more than the piece type. The type goes into the cursor slot
	/// and a rebuild is requested.
	/// </summary>
	void EscolhePeca()
	{
		proximapeca = pecasPanelManager.CurrentPanel.index - 1;
		pistavec[index] = proximapeca;
		GeraPista = true;
	}
	
	void Avancar()
	{
		// The cursor doesn't move on a closed track, in view mode or past the last slot.
		if (pistaFechada || index >= pecascolocadas.Length - 1 || modoAtual == kModoView)
		{
			return;
		}
		// Shown again in case the blink left it hidden.
		pecascolocadas[index].SetActiveRecursively( true );
		// Build mode steps into the next slot and fills it with the picker's type; modify mode
		// only steps onto a filled slot and shows its type in the picker.
		if (modoAtual == kModoBuild)
		{
			++index;
			EscolhePeca();	
		}
		else if (pistavec[index + 1] >= 0)
		{
			++index;
			pecasPanelManager.BringIn(pistavec[index] + 1);
		}
		centralizarCam = true;
	}
	
	void Voltar()
	{
		if(pistaFechada || index <= 0 || modoAtual == kModoView)
		{
			return;
		}
		pecascolocadas[index].SetActiveRecursively( true );
		// Build mode deletes the cursor piece before stepping back.
		if (modoAtual == kModoBuild)
		{
			pistavec[index] = -1;
			matapeca();
			--index;
			// The picker goes to the previous piece, so that piece keeps its type.
			pecasPanelManager.BringIn(pistavec[index] + 1);
			EscolhePeca();
		}
		else
		{
			--index;
			pecasPanelManager.BringIn(pistavec[index] + 1);
		}
		centralizarCam = true;
	}
	
	/// <summary>
	/// Places the camera zoom units above the ground under it; a miss or a hit on layer 8 leaves it
	/// where it is.
	/// </summary>
	void atualizazoom()
	{
		Ray ray = new Ray(mainCam.position, Vector3.down);
        RaycastHit hitInfo = new RaycastHit();
        if (Physics.Raycast(ray, out hitInfo) && hitInfo.collider.gameObject.layer != 8 ) 
        {
			mainCam.position = hitInfo.point + Vector3.up * zoom;
		}
	}
	
	bool closeAtivo()
	{
		// Needs at least four placed pieces before the cursor. The last one's locator1, where the
		// cursor piece starts, must be past the start line in z, within 80 units of it and within
		// 10 degrees of its forward direction.
		if( index > 3 )
		{
			Transform j_locator = pecascolocadas[index - 1].transform.FindChild("locator1");
			float distance = Vector3.Distance( largada.position , j_locator.position);
			float angulo;
            angulo = Vector3.Angle( j_locator.TransformDirection(Vector3.forward) , largada.TransformDirection(Vector3.forward) );
			if( j_locator.position.z > largada.position.z && distance < 80 && angulo <= 10)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Makes the cursor slot the closing piece (type 10) and empties the filled slots after it. It
	/// then locks the track in view mode, hiding close and mode change and showing reopen and test.
	/// </summary>
	void closeTrack()
	{
		pistavec[index] = proximapeca = 10;
	
		for(int i = index + 1 ; i < pistavec.Length && pistavec[i] != -1 ; ++i )
		{
			pistavec[i] = -1;
		}
		
		GeraPista = true;
		pistaFechada = true;
		MudarModo(kModoView);
		botaoCloseTrack.gameObject.SetActiveRecursively(false);
		botaoReopenTrack.gameObject.SetActiveRecursively(true);
		botaoChangeMode.gameObject.SetActiveRecursively(false);
		botaoTestTrack.gameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// MudarModo moves index to the last filled slot, the closing piece, which then takes the
	/// previous slot's type, or type 0 in slot 0, so building resumes there.
	/// </summary>
	void reopenTrack()
	{
		pistaFechada = false;
		MudarModo(kModoBuild);
		if( index > 0 ) //testa se é maior que o primeiro pedaço
		{
			pistavec[index] = proximapeca = pistavec[index-1];
			GeraPista = true;
		}
		else
		{
			pistavec[index] = proximapeca = 0;
			GeraPista = true;
		}
		botaoReopenTrack.gameObject.SetActiveRecursively(false);
		botaoChangeMode.gameObject.SetActiveRecursively(true);
		botaoTestTrack.gameObject.SetActiveRecursively(false);
		centralizarCam = true;
	}
	
	void QuitDialog()
	{
		// Dialogs hide the placement controls; the cancel paths call MudarModo with the current
		// mode to restore them.
		controles.SetActiveRecursively( false );
		panelManager.BringIn("QUIT");
	}
	
	void ConfirmQuit()
	{
		LoadingManager.nextLevel = "Menu";
		Application.LoadLevel( MainScript.loading );
	}
	
	void CancelQuit()
	{
		MudarModo(modoAtual);
		panelManager.BringIn("EDITOR");
	}
	
	void LoadSaveDialog()
	{
		controles.SetActiveRecursively( false );
		panelManager.BringIn("EDITOR SAVE");
	}
	
	void LoadSaveCancel()
	{
		MudarModo(modoAtual);
		panelManager.BringIn("EDITOR");
	}
	
	void SaveDialog()
	{
		pistalabel.Text = Pistanome;
		panelManager.BringIn("SAVE");
	}
	
	void SaveConfirm()
	{
		// A name already present as a PlayerPrefs key asks for confirmation first; otherwise it
		// saves at once.
		if( PlayerPrefs.HasKey(pistalabel.Text) )
		{
			OverwriteDialog();
		}
		else
		{
			OverwriteConfirm();
		}
	}
	
	void LoadDialog()
	{
		// Names are listed from the end of pistaNomes, so the latest appended track comes first;
		// each item's Data holds the name read by the load handlers.
		listaDePistas.ClearList( true );
		
		// Constroi a lista de pistas disponíveis
		string[] pistaNomes = PlayerPrefsX.GetStringArray("pistaNomes", string.Empty, 0);
		for (int i = pistaNomes.Length - 1; i >= 0; --i)
		{		
			UIListItem item = (UIListItem)listaDePistas.CreateItem(itemDaLista, pistaNomes[i]);
			item.Data = pistaNomes[i];
		}
		panelManager.BringIn("LOAD");
	}
	
	void LoadConfirmDialog()
	{
		string track = (string)listaDePistas.SelectedItem.Data;
		loadConfirmDialog.Text = "LOAD TRACK " + track + "?\nANY UNSAVED ACTIONS\nWILL BE LOST.";
		panelManager.BringIn("LOAD CONFIRM");
	}
	
	void LoadConfirm()
	{
		string track = (string)listaDePistas.SelectedItem.Data;
		Pistanome = track;
		// The cursor goes back to slot 0 and view mode is set; Update loads and rebuilds on the
		// next frame.
		index = 0;
		CarregaPista = true;
		MudarModo(kModoView);
		panelManager.BringIn("EDITOR");
	}
	
	void LoadCancel()
	{
		panelManager.BringIn("LOAD");
	}
	
	void OverwriteDialog()
	{
		panelManager.BringIn("SAVE OVERWRITE");
	}
	
	void OverwriteConfirm()
	{
		// The typed name becomes the save key only here; OverwriteCancel resets the field from
		// Pistanome.
		Pistanome = pistalabel.Text;
		GravaPista = true;
		MudarModo(modoAtual);
		panelManager.BringIn("EDITOR");
	}
	
	void OverwriteCancel()
	{
		pistalabel.Text = Pistanome;
		panelManager.BringIn("SAVE");
	}

    private void HandleEscapeKey()
    {
    	// Escape goes back one dialog level, chosen by the current panel's name; other panels
    	// ignore it.
    	String panelName = panelManager.CurrentPanel.name;
    	switch( panelName )
    	{
    		case "EDITOR":
    		QuitDialog();
    		break;
    		
    		case "SAVE OVERWRITE":
    		OverwriteCancel();
    		break;
    		
    		case "EDITOR SAVE":
    		LoadSaveCancel();
    		break;
    		
    		case "LOAD":
    		case "SAVE":
    		panelManager.BringIn("EDITOR SAVE");
    		break;
    		
    		case "LOAD CONFIRM":
    		LoadCancel();
    		break;
    		
    		case "QUIT":
    		CancelQuit();
    		break;
    		
    		case "TIPS":
    		panelManager.BringIn("EDITOR");
    		break;
    	}
    }
	
	
	/// <summary>
	/// Screen position of the pointer on the previous frame of a drag.
	/// </summary>
	private Vector3 lastTouchPos;
	private bool isTouching;
	/// <summary>
	/// The touch that started the drag; its fingerId finds the same finger in later frames.
	/// </summary>
	private Touch touchStart;
	/// <summary>
	/// Ground points raised by zoom under the previous and current pointer positions; when a ray
	/// misses or hits layer 8, the value from an earlier frame is reused.
	/// </summary>
	private Vector3 lastTouchWorldPos = Vector3.zero;
	private Vector3 curTouchWorldPos = Vector3.zero;
	/// <summary>
	/// Set when the cursor moves so Update glides the camera over the cursor piece; cleared on
	/// arrival.
	/// </summary>
	private bool centralizarCam = true;
	
	/// <summary>
	/// Pans the camera by the ground distance the pointer moved since the last frame, negated in x
	/// and z so the ground follows the pointer, with height unchanged. The mouse is used on desktop
	/// and one tracked touch on Android and iOS.
	/// </summary>
	void MovimentaTela2D()
	{
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			if (Input.GetMouseButton (0))
			{
				if (Input.GetMouseButtonDown(0))
				{
					lastTouchPos = Input.mousePosition;
				}
				
				if (!Input.GetMouseButtonUp(0))
				{
					Ray lastTouchRay = mainCam.camera.ScreenPointToRay (lastTouchPos);
        			Ray curTouchRay = mainCam.camera.ScreenPointToRay (Input.mousePosition);
			        RaycastHit hitInfo = new RaycastHit();

			        if (Physics.Raycast(lastTouchRay, out hitInfo) && hitInfo.collider.gameObject.layer != 8)
			        {
			        	lastTouchWorldPos = hitInfo.point + Vector3.up * zoom;
			        }
			        if (Physics.Raycast(curTouchRay, out hitInfo) && hitInfo.collider.gameObject.layer != 8)
			        {
			        	curTouchWorldPos = hitInfo.point + Vector3.up * zoom;
			        }

					Vector3 result = curTouchWorldPos - lastTouchWorldPos;
					lastTouchPos = Input.mousePosition;
					result = new Vector3(-result.x,0,-result.z);
					// Lerp with t = 1 returns the target, so the camera moves by the whole offset.
					mainCam.position = Vector3.Lerp(mainCam.position, mainCam.position + result,1);
				}
			}
		}
		else
		{
			// Only a touch that begins while no drag is active starts one; other fingers are
			// ignored.
			if (!isTouching && Input.touchCount > 0)
			{
				foreach (Touch touch in Input.touches)
				{
					if (touch.phase == TouchPhase.Began)
					{
						touchStart = touch;
						isTouching = true;
						lastTouchPos = touch.position;
						break;
					}
				}
			}

			if (isTouching)
			{
				// The touch of the finger that began, found by its id; with none, that finger has
				// lifted.
				Touch t = touchStart;
				t.phase = TouchPhase.Ended;
				foreach (Touch touch in Input.touches)
				{
					if (touch.fingerId == touchStart.fingerId)
						t = touch;
				}
				if (t.phase == TouchPhase.Moved)
				{
					Ray lastTouchRay = mainCam.camera.ScreenPointToRay (lastTouchPos);
        			Ray curTouchRay = mainCam.camera.ScreenPointToRay (t.position);
			        RaycastHit hitInfo = new RaycastHit();

			        if (Physics.Raycast(lastTouchRay, out hitInfo) && hitInfo.collider.gameObject.layer != 8)
			        {
			        	lastTouchWorldPos = hitInfo.point + Vector3.up * zoom;
			        }
			        if (Physics.Raycast(curTouchRay, out hitInfo) && hitInfo.collider.gameObject.layer != 8)
			        {
			        	curTouchWorldPos = hitInfo.point + Vector3.up * zoom;
			        }

					Vector3 result = curTouchWorldPos - lastTouchWorldPos;
					lastTouchPos = t.position;
					result = new Vector3(-result.x,0,-result.z);
					Debug.Log(result);
					// Small moves are ignored, with a larger threshold on narrow screens. Up to
					// 480 pixels wide a move must exceed 2.3 units in x or z, and wider screens
					// need 1.1; a 1.5 unit move pans at 800 wide but not at 480.
					if( Screen.width <= 480 && (Mathf.Abs(result.x) > 2.3f || Mathf.Abs(result.z) > 2.3f) ||
					Screen.width > 480 && (Mathf.Abs(result.x) > 1.1f || Mathf.Abs(result.z) > 1.1f) )
					mainCam.position = Vector3.Lerp(mainCam.position, mainCam.position + result,1);
				}
				else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					// A lifted or cancelled finger ends the drag so a new touch can start one.
					isTouching = false;
				}
			}
		}
	}
}
