/*
 * Runs a Unity track editor in which a track is an int array of piece-type ids, one per slot, with
 * -1 marking empty slots and type 10 closing the loop back to the start line. UI handlers do not
 * rebuild the scene directly: they set request flags such as GeraPista, GravaPista or
 * CarregaPista, and the next Update does the work. MataPistaF destroys the placed pieces first,
 * then GeraPistaM lays the pieces end to end and chains four waypoint lanes through them. Tracks
 * are saved to and loaded from PlayerPrefs by name. Build, modify and view modes decide whether
 * the camera follows the selected, blinking slot or orbits the track centre.
 */
using UnityEngine;
public class TrackEditor : MonoBehaviour
{
	/// <summary>
	/// Mode ids; ProximoModo cycles through them with modulo 3, so their values must stay 0, 1 and
	/// 2.
	/// </summary>
	private const int kModoBuild = 0;
	private const int kModoModify = 1;
	private const int kModoView = 2;
	/// <summary>
	/// The two camera heights the zoom animation settles on; a double tap toggles only when zoom
	/// equals one of them exactly.
	/// </summary>
	private const float kMinCamZoom = 210f;
	private const float kMaxCamZoom = 510f;
	/// <summary>
	/// Sideways offset of the camera from its target; the glide snaps once it is within this
	/// distance plus 0.7.
	/// </summary>
	private const float kMinCamDist = 1f;
	public Transform mainCam;
	/// <summary>
	/// Request flags that Update polls; the method each one triggers clears it, so a request runs
	/// once.
	/// </summary>
	public bool GeraPista = false;
	public bool MataPista = false;
	public bool GravaPista = false;
	public bool CarregaPista = false;
	public GameObject Paidetodos;
	/// <summary>
	/// First waypoint of each of the four lanes; every chain starts here, and a closing piece can
	/// link back to it.
	/// </summary>
	public GameObject wayprimeiro1;
	public GameObject wayprimeiro2;
	public GameObject wayprimeiro3;
	public GameObject wayprimeiro4;
	/// <summary>
	/// Last waypoint linked so far in each lane while GeraPistaM walks the pieces.
	/// </summary>
	private GameObject wayatual1;
	private GameObject wayatual2;
	private GameObject wayatual3;
	private GameObject wayatual4;
	/// <summary>
	/// Static, so it outlives a scene load; Start treats a non-null value as a track to load and
	/// sets "NewTrack1" when it is null.
	/// </summary>
	public static string Pistanome;
	/// <summary>
	/// Piece-type id per slot, used as an index into pecas; the code treats filled slots as a
	/// prefix that ends at the first -1.
	/// </summary>
	public int[] pistavec;
	public GameObject[] pecas;
	/// <summary>
	/// Scene instance for each slot, indexed like pistavec.
	/// </summary>
	public GameObject[] pecascolocadas;
	/// <summary>
	/// Pose where the next piece is placed while GeraPistaM builds.
	/// </summary>
	private Quaternion rotatione;
	private Vector3 positione;
	/// <summary>
	/// Piece type that EscolhePeca and the SelecionaPeca handlers write into the selected slot.
	/// </summary>
	private int proximapeca;
	/// <summary>
	/// Selected slot; Update moves the controls and the camera to its piece.
	/// </summary>
	private int index;
	private float blinkTimer;
	public Transform largada;
	public Transform largadapivo;
	/// <summary>
	/// Detached joint2 of the closing piece; it is no longer under the piece, so MataPistaF must
	/// destroy it separately.
	/// </summary>
	private Transform child;
	/// <summary>
	/// True while the track holds a closing piece; it blocks stepping between slots and changing
	/// mode.
	/// </summary>
	private bool pistaFechada;
	public GameObject controles;
	public SpriteText modeText;
	public SpriteText quitDialog;
	public SpriteText overwriteConfirmDialog;
	public SpriteText loadConfirmDialog;
	public UITextField pistalabel;
	public GameObject GuiPecas;
	public UIPanelManager panelManager;
	public UIPanelManager pecasPanelManager;
	public GameObject seletor;
	public GameObject[] BotaoPecas;
	/// <summary>
	/// Four rows of four piece types; the row is the piece panel index minus one and the column is
	/// the button.
	/// </summary>
	private int[,] setDePecas;
	public UIButton botaoCloseTrack;
	public UIButton botaoReopenTrack;
	public UIButton botaoTestTrack;
	public UIButton botaoChangeMode;
	public UIScrollList listaDePistas;
	public GameObject itemDaLista;
	public OrbitCam orbitCamScript;
	private int modoAtual;
	private Vector3 lastTouchPos;
	private bool isTouching;
	private Touch touchStart;
	private bool zoomIn;
	private bool zoomOut;
	/// <summary>
	/// Bounding box of piece positions on x and z, reset to zero before each build, so it always
	/// contains the world origin.
	/// </summary>
	private Vector3 minTrackPos;
	private Vector3 maxTrackPos;
	private Vector3 centerTrackPos;
	/// <summary>
	/// Grows by a tenth of each frame time, so the 0.7 gate on zoom gestures opens about 7 seconds
	/// after Avancar or Voltar resets it.
	/// </summary>
	private float timeSetas;
	/// <summary>
	/// Last slot built in build mode; Avancar checks the height of its end locator.
	/// </summary>
	private int ultimo;
	public Transform chao;
	private Vector3 angulo = Vector3.zero;
	private Vector3 rotacaoinicial = new Vector3(0f, 0f, 0f);
	private float zoom = kMinCamZoom;
	private Vector3 lastTouchWorldPos = Vector3.zero;
	private Vector3 curTouchWorldPos = Vector3.zero;
	/// <summary>
	/// While true, Update glides the camera toward its target and clears the flag once the camera
	/// has snapped there.
	/// </summary>
	private bool centralizarCam = true;
	
	void Start()
	{
		mainCam.gameObject.audio.volume = MainScript.volumemusic;
		wayatual1 = wayprimeiro1;
		wayatual2 = wayprimeiro2;
		wayatual3 = wayprimeiro3;
		wayatual4 = wayprimeiro4;
		// Empties every slot before a load or a new first piece fills them.
		for (int i = 0; i < pistavec.Length; i++)
		{
			pistavec[i] = -1;
		}
		quitDialog.Text = "QUIT TO MAIN MENU?\nANY UNSAVED ACTIONS\nWILL BE LOST.";
		overwriteConfirmDialog.Text = "NAME ALREADY EXISTS.\nDO YOU WANT\nTO OVERWRITE?";
		botaoCloseTrack.gameObject.SetActiveRecursively(false);
		botaoReopenTrack.gameObject.SetActiveRecursively(false);
		botaoTestTrack.gameObject.SetActiveRecursively(false);
		minTrackPos = Vector3.zero;
		maxTrackPos = Vector3.zero;
		setDePecas = new int[, ]
		{
			{1,2,12,21},
			{3,4,13,20},
			{0,7,6,5},
			{9,11,16,17}
		};
		proximapeca = 0;
		// A preset name means a track should be loaded: the load runs in the next Update, and the
		// editor opens in view mode.
		if (Pistanome != null)
		{
			index = 0;
			CarregaPista = true;
			MudarModo(kModoView);
			panelManager.BringIn("EDITOR");
		}
		else
		{
			// With modoAtual still at its default of build, this writes proximapeca 0 into slot 0
			// and requests a build, so a new track starts with one piece.
			EscolhePeca();
			MudarModo(kModoBuild);
			Pistanome = "NewTrack1";
		}
	}

	void Update()
	{
		// A rebuild takes the whole frame; the camera and input code run again from the next
		// frame.
		if (GeraPista)
		{
			MataPistaF();
			GeraPistaM();
			return;
		}
		else if (GravaPista)
		{
			GravaPistaF();
			return;
		}
		else if (CarregaPista)
		{
			MataPistaF();
			CarregaPistaF();
			GeraPistaM();
			pistaFechada = false;
			// The first slot holding 10 or -1 decides which buttons show; if every slot is filled
			// and none is 10, the buttons keep their state.
			for (int i = 0; i < pistavec.Length; i++)
			{
				if (pistavec[i] == 10)
				{
					botaoCloseTrack.gameObject.SetActiveRecursively(false);
					botaoReopenTrack.gameObject.SetActiveRecursively(true);
					botaoChangeMode.gameObject.SetActiveRecursively(false);
					botaoTestTrack.gameObject.SetActiveRecursively(true);
					pistaFechada = true;
					break;
				}
				else if (pistavec[i] == -1)
				{
					botaoCloseTrack.gameObject.SetActiveRecursively(false);
					botaoReopenTrack.gameObject.SetActiveRecursively(false);
					botaoChangeMode.gameObject.SetActiveRecursively(true);
					botaoTestTrack.gameObject.SetActiveRecursively(false);
					break;
				}
			}
			// Sets the orbit target to the centre of the box; for example x from -40 to 120 gives
			// 40.
			centerTrackPos.x = (maxTrackPos.x + minTrackPos.x) / 2f;
			centerTrackPos.z = (maxTrackPos.z + minTrackPos.z) / 2f;
			centerTrackPos.y = 0f;
			orbitCamScript.target = centerTrackPos;
			centralizarCam = true;
		}
		if (MataPista)
		{
			MataPistaF();
		}
		else
		{
			timeSetas += Time.deltaTime / 10f;
			if (zoomIn || zoomOut)
			{
				atualizazoom();
			}
			if (modoAtual != kModoView)
			{
				// Slot 0 keeps the controls unrotated; later slots copy their piece's rotation.
				if (index <= 0)
				{
					controles.transform.localRotation = Quaternion.identity;
				}
				else
				{
					controles.transform.localRotation = pecascolocadas[index].transform.rotation;
				}
				controles.transform.position = pecascolocadas[index].transform.position;
				// Puts the controls 21 units along negative local x from the selected piece.
				controles.transform.localPosition += new Vector3(-21f, 0f, 0f);
				if (centralizarCam)
				{
					if (index < pecascolocadas.Length)
					{
						if (index >= 0)
						{
							if (pecascolocadas[index])
							{
								// Keeps proximapeca equal to the selected slot's type while the
								// camera travels.
								proximapeca = pistavec[index];
								// The target is zoom units above the piece and kMinCamDist to the
								// left, so the view is not straight down when LookAt runs.
								Vector3 camDestinyPos = pecascolocadas[index].transform.position + Vector3.up * zoom + Vector3.left * kMinCamDist;
								// Each frame removes 60% of the remaining gap: 100 units become
								// 40, 16, 6.4, 2.56 and then 1.02, which is under 1.7 and snaps.
								mainCam.position = Vector3.Lerp(mainCam.position, camDestinyPos, 0.6f);
								if (Vector3.Distance(mainCam.position, camDestinyPos) < kMinCamDist + 0.7f)
								{
									mainCam.position = camDestinyPos;
									mainCam.LookAt(pecascolocadas[index].transform);
									centralizarCam = false;
								}
							}
						}
					}
				}
				// Toggles the selected piece's visibility about every 0.8 seconds; Avancar, Voltar
				// and view mode turn it back on before moving away.
				if (blinkTimer > 0.8f)
				{
					blinkTimer = 0f;
					pecascolocadas[index].SetActiveRecursively(!pecascolocadas[index].active);
				}
				else
				{
					blinkTimer += Time.deltaTime;
				}
				if (modoAtual == kModoBuild)
				{
					// The close button follows closeAtivo only in build mode, and modify mode
					// hides it.
					if (!botaoCloseTrack.gameObject.active && closeAtivo())
					{
						botaoCloseTrack.gameObject.SetActiveRecursively(true);
					}
					else if (botaoCloseTrack.gameObject.active && !closeAtivo())
					{
						botaoCloseTrack.gameObject.SetActiveRecursively(false);
					}
				}
				else if (botaoCloseTrack.gameObject.active)
				{
					botaoCloseTrack.gameObject.SetActiveRecursively(false);
				}
				// Dragging and zoom work only while the main editor panel is showing, not under a
				// dialog.
				if (panelManager.CurrentPanel.name == "EDITOR")
				{
					MovimentaTela2D();
				}
			}
			else if (panelManager.CurrentPanel.name == "EDITOR")
			{
				// View mode glides to a fixed height above the track centre, then hands control to
				// the orbit camera.
				if (centralizarCam)
				{
					Vector3 camDestinyPos = centerTrackPos + Vector3.up * kMinCamZoom + Vector3.left * kMinCamDist;
					mainCam.position = Vector3.Lerp(mainCam.position, camDestinyPos, 0.6f);
					if (Vector3.Distance(mainCam.position, camDestinyPos) < kMinCamDist + 0.7f)
					{
						mainCam.position = camDestinyPos;
						mainCam.LookAt(centerTrackPos);
						centralizarCam = false;
					}
				}
				else
				{
					MovimentaTelaOrbit();
				}
				if (pistaFechada && !botaoReopenTrack.gameObject.active)
				{
					botaoReopenTrack.gameObject.SetActiveRecursively(true);
				}
			}
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				HandleEscapeKey();
			}
		}
	}

	/// <summary>
	/// Rebuilds the track: each piece is created at the previous piece's locator1 pose, so piece
	/// i+1 starts where piece i ends. For each lane, the previous waypoint's nextWay.Proximo points
	/// at the piece's W?p child when it exists, otherwise at W?u, and W?u then becomes the lane's
	/// current end. Pieces stay at the scene root until the loop ends, which the "/" name paths
	/// used by GameObject.Find depend on.
	/// </summary>
	void GeraPistaM()
	{
		GeraPista = false;
		wayatual1 = wayprimeiro1;
		wayatual2 = wayprimeiro2;
		wayatual3 = wayprimeiro3;
		wayatual4 = wayprimeiro4;
		if (Paidetodos)
		{
			Paidetodos.transform.position = largadapivo.transform.position;
		}
		else
		{
			Paidetodos = new GameObject("Paidetodos");
		}
		maxTrackPos = Vector3.zero;
		minTrackPos = Vector3.zero;
		// The start pose is this object's transform, which MataPistaF has just reset to
		// largadapivo with zero rotation.
		positione = transform.position;
		rotatione = transform.rotation;
		for (int i = 0; i < pistavec.Length; i++)
		{
			// Empty slots are skipped here, while MataPistaF stops at the first one.
			if (pistavec[i] < 0)
			{
				continue;
			}
			// A slot whose prefab entry is null places nothing and leaves the build pose
			// unchanged.
			if (pecas[pistavec[i]])
			{
				pecascolocadas[i] = (GameObject)Instantiate(pecas[pistavec[i]], positione, rotatione);
				if (pecascolocadas[i].transform.position.x > maxTrackPos.x)
				{
					maxTrackPos.x = pecascolocadas[i].transform.position.x;
				}
				if (pecascolocadas[i].transform.position.z > maxTrackPos.z)
				{
					maxTrackPos.z = pecascolocadas[i].transform.position.z;
				}
				if (pecascolocadas[i].transform.position.x < minTrackPos.x)
				{
					minTrackPos.x = pecascolocadas[i].transform.position.x;
				}
				if (pecascolocadas[i].transform.position.z < minTrackPos.z)
				{
					minTrackPos.z = pecascolocadas[i].transform.position.z;
				}
				// Adding the slot number makes each name unique, so the path lookups below find
				// this instance and not another copy of the same prefab.
				pecascolocadas[i].name += i.ToString();
				if (pistavec[i] == 10)
				{
					// The closing piece's joint2 is detached and placed on the start line with
					// zero rotation, and kept in child for MataPistaF.
					child = pecascolocadas[i].transform.FindChild("joint2").transform;
					child.transform.parent = null;
					child.position = largada.transform.position;
					child.transform.rotation = Quaternion.Euler(rotacaoinicial);
					positione = pecascolocadas[i].transform.FindChild("locator1").transform.position;
				}
				positione = pecascolocadas[i].transform.Find("locator1").transform.position;
				nextWay Aw1 = (nextWay)wayatual1.GetComponent("nextWay");
				if (GameObject.Find("/" + pecascolocadas[i].name + "/W1p"))
				{
					wayatual1 = GameObject.Find("/" + pecascolocadas[i].name + "/W1p");
					Aw1.Proximo = wayatual1;
				}
				else
				{
					wayatual1 = GameObject.Find("/" + pecascolocadas[i].name + "/W1u");
					Aw1.Proximo = wayatual1;
					// A closing piece with no W1p links its lane back to the first waypoint, which
					// turns the chain into a loop.
					if (pistavec[i] == 10)
					{
						Aw1.Proximo = wayprimeiro1;
					}
				}
				wayatual1 = GameObject.Find("/" + pecascolocadas[i].name + "/W1u");
				nextWay Aw2 = (nextWay)wayatual2.GetComponent("nextWay");
				if (GameObject.Find("/" + pecascolocadas[i].name + "/W2p"))
				{
					wayatual2 = GameObject.Find("/" + pecascolocadas[i].name + "/W2p");
					Aw2.Proximo = wayatual2;
				}
				else
				{
					wayatual2 = GameObject.Find("/" + pecascolocadas[i].name + "/W2u");
					Aw2.Proximo = wayatual2;
					if (pistavec[i] == 10)
					{
						Aw2.Proximo = wayprimeiro2;
					}
				}
				wayatual2 = GameObject.Find("/" + pecascolocadas[i].name + "/W2u");
				nextWay Aw3 = (nextWay)wayatual3.GetComponent("nextWay");
				if (GameObject.Find("/" + pecascolocadas[i].name + "/W3p"))
				{
					wayatual3 = GameObject.Find("/" + pecascolocadas[i].name + "/W3p");
					Aw3.Proximo = wayatual3;
				}
				else
				{
					wayatual3 = GameObject.Find("/" + pecascolocadas[i].name + "/W3u");
					Aw3.Proximo = wayatual3;
					if (pistavec[i] == 10)
					{
						Aw3.Proximo = wayprimeiro3;
					}
				}
				wayatual3 = GameObject.Find("/" + pecascolocadas[i].name + "/W3u");
				nextWay Aw4 = (nextWay)wayatual4.GetComponent("nextWay");
				if (GameObject.Find("/" + pecascolocadas[i].name + "/W4p"))
				{
					wayatual4 = GameObject.Find("/" + pecascolocadas[i].name + "/W4p");
					Aw4.Proximo = wayatual4;
				}
				else
				{
					wayatual4 = GameObject.Find("/" + pecascolocadas[i].name + "/W4u");
					Aw4.Proximo = wayatual4;
					if (pistavec[i] == 10)
					{
						Aw4.Proximo = wayprimeiro4;
					}
				}
				wayatual4 = GameObject.Find("/" + pecascolocadas[i].name + "/W4u");
				// Without a locator1 the next piece keeps the current rotation.
				if (pecascolocadas[i].transform.Find("locator1") != null)
				{
					angulo = pecascolocadas[i].transform.Find("locator1").transform.rotation.eulerAngles;
					rotatione = Quaternion.Euler(angulo);
				}
				// This object's transform follows the build cursor.
				transform.position = positione;
				transform.rotation = rotatione;
			}
		}
		// Pieces are parented only after every path lookup is done; parenting keeps their world
		// positions.
		if (Paidetodos)
		{
			for (int i = 0; i < pistavec.Length; i++)
			{
				if (pecascolocadas[i])
				{
					pecascolocadas[i].transform.parent = Paidetodos.transform;
				}
			}
			Paidetodos.transform.position = largadapivo.transform.position;
		}
	}

	/// <summary>
	/// Clears the scene: it resets the build cursor to the start pivot, destroys the placed pieces,
	/// the container, which takes any children with it, and the detached joint, then makes a fresh
	/// empty container.
	/// </summary>
	void MataPistaF()
	{
		MataPista = false;
		positione = largadapivo.transform.position;
		transform.rotation = Quaternion.Euler(Vector3.zero);
		transform.position = largadapivo.transform.position;
		for (int i = 0; i < pistavec.Length; i++)
		{
			if (pistavec[i] < 0)
			{
				// Stops at the first empty slot, so pieces are found only in the filled prefix.
				break;
			}
			if (pecas[pistavec[i]])
			{
				DestroyImmediate(pecascolocadas[i]);
			}
		}
		DestroyImmediate(Paidetodos);
		if (child)
		{
			DestroyImmediate(child.gameObject);
		}
		// A destroyed object compares as false in Unity, so the container is always recreated
		// here.
		if (!Paidetodos)
		{
			Paidetodos = new GameObject("Paidetodos");
		}
	}

	/// <summary>
	/// Removes the selected slot by shifting later filled slots one place left. For example,
	/// [3,5,7,-1] with index 1 copies 7 into slot 1, then writes -1 into slot 2, giving
	/// [3,7,-1,-1].
	/// </summary>
	void matapeca()
	{
		int i = index;
		int j = index + 1;
		while (j < pistavec.Length && pistavec[j] >= 0)
		{
			pistavec[i] = pistavec[j];
			j++;
			i++;
		}
		if (i >= 0 && i < pistavec.Length)
		{
			pistavec[i] = -1;
		}
		GeraPista = true;
	}

	void GravaPistaF()
	{
		GravaPista = false;
		// Only the filled prefix is saved: [3,7,10,-1,…] stores [3,7,10], and with no -1 the whole
		// array is stored.
		int length = System.Array.IndexOf<int>(pistavec, -1);
		if (length < 0)
		{
			PlayerPrefsX.SetIntArray(Pistanome + "_track", pistavec);
		}
		else
		{
			int[] result = new int[length];
			System.Array.Copy(pistavec, result, length);
			PlayerPrefsX.SetIntArray(Pistanome + "_track", result);
		}
		string[] nomesDasPistas = PlayerPrefsX.GetStringArray("pistaNomes", string.Empty, 0);
		int trackIndex = System.Array.IndexOf<string>(nomesDasPistas, Pistanome);
		// A new name is added to the end of the list of saved names, so LoadDialog, which reads
		// the list backwards, shows it first.
		if (trackIndex < 0)
		{
			string[] novaListaDeNomes = new string[nomesDasPistas.Length + 1];
			System.Array.Copy(nomesDasPistas, novaListaDeNomes, nomesDasPistas.Length);
			novaListaDeNomes[nomesDasPistas.Length] = Pistanome;
			PlayerPrefsX.SetStringArray("pistaNomes", novaListaDeNomes);
		}
		else
		{
			for (int i = trackIndex; i < nomesDasPistas.Length - 1; i++)
			{
				nomesDasPistas[i] = nomesDasPistas[i + 1];
			}
			nomesDasPistas[trackIndex] = Pistanome;
		}
		// Saving resets the stored record for this name to zero.
		PlayerPrefs.SetFloat(Pistanome + "_record", 0f);
	}

	void CarregaPistaF()
	{
		CarregaPista = false;
		// With no saved key, the slots are left exactly as they were.
		if (PlayerPrefs.HasKey(Pistanome + "_track"))
		{
			int[] pistaSalva = PlayerPrefsX.GetIntArray(Pistanome + "_track");
			for (int i = 0; i < pistaSalva.Length; i++)
			{
				pistavec[i] = pistaSalva[i];
			}
			// Slots past the saved length are emptied so nothing from the previous track remains.
			for (int i = pistaSalva.Length; i < pistavec.Length; i++)
			{
				pistavec[i] = -1;
			}
		}
	}
	
	void MudarModo(int aModo)
	{
		switch (aModo)
		{
			case kModoBuild:
			// Build mode moves index to the last filled slot, or to the last slot when all are filled.
			while (index + 1 < pistavec.Length && pistavec[index + 1] >= 0)
			{
				index++;
			}
			// Marks the end of the built track for Avancar's ground check.
			ultimo = index;
			controles.SetActiveRecursively(true);
			// Brings the piece palette back to z -12 after view mode pushed it to -500.
			GuiPecas.transform.localPosition = new Vector3(GuiPecas.transform.localPosition.x, GuiPecas.transform.localPosition.y, -12f);
			modeText.Text = "BUILD MODE";
			// Coming from view mode, the camera flies back to the selected piece.
			if (modoAtual == kModoView)
			{
				centralizarCam = true;
			}
			MudaCorSetasEditor.corPadrao = Color.yellow;
			break;
			case kModoModify:
			controles.SetActiveRecursively(true);
			GuiPecas.transform.localPosition = new Vector3(GuiPecas.transform.localPosition.x, GuiPecas.transform.localPosition.y, -12f);
			modeText.Text = "MODIFY MODE";
			if (modoAtual == kModoView)
			{
				centralizarCam = true;
			}
			MudaCorSetasEditor.corPadrao = Color.green;
			break;
			case kModoView:
			controles.SetActiveRecursively(false);
			// Blinking stops in view mode, so the selected piece is made visible first.
			if (pecascolocadas[index] != null)
			{
				pecascolocadas[index].SetActiveRecursively(true);
			}
			modeText.Text = "VIEW MODE";
			centerTrackPos.x = (maxTrackPos.x + minTrackPos.x) / 2f;
			centerTrackPos.z = (maxTrackPos.z + minTrackPos.z) / 2f;
			centerTrackPos.y = 0f;
			centralizarCam = true;
			orbitCamScript.target = centerTrackPos;
			orbitCamScript.Init();
			GuiPecas.transform.localPosition = new Vector3(GuiPecas.transform.localPosition.x, GuiPecas.transform.localPosition.y, -500f);
			break;
		}
		// Stored only after the switch, so each case can test the mode being left.
		modoAtual = aModo;
	}

	void ProximoModo()
	{
		if (!pistaFechada)
		{
			MudarModo((modoAtual + 1) % 3);
		}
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
	/// In modify mode, finds the slot's current type in setDePecas, moves the selector to its
	/// button and pages the palette forward to its set. It then writes proximapeca into the slot
	/// and requests a rebuild. Type 10 is in no set, so for a closing piece proximapeca keeps its
	/// previous value.
	/// </summary>
	void EscolhePeca()
	{
		if (modoAtual == kModoModify)
		{
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					if (setDePecas[i, j] == pistavec[index])
					{
						proximapeca = setDePecas[i, j];
						// Subtracting -90 on z raises the selector 90 units in z above its button.
						seletor.transform.localPosition = BotaoPecas[j].transform.localPosition - new Vector3(0f, 0f, -90f);
						if (i != pecasPanelManager.CurrentPanel.index - 1)
						{
							while (pecasPanelManager.CurrentPanel.index - 1 != i)
							{
								pecasPanelManager.MoveForward();
							}
						}
					}
				}
			}
		}
		pistavec[index] = proximapeca;
		GeraPista = true;
	}

	void NextSet()
	{
		SelecionaPeca_0();
	}

	void SelecionaPeca_0()
	{
		// For example, palette panel 2 gives row 1, {3,4,13,20}, so button 0 picks type 3 and
		// button 3 picks 20.
		proximapeca = setDePecas[pecasPanelManager.CurrentPanel.index - 1, 0];
		pistavec[index] = proximapeca;
		seletor.transform.localPosition = BotaoPecas[0].transform.localPosition - new Vector3(0f, 0f, -90f);
		GeraPista = true;
	}

	void SelecionaPeca_1()
	{
		proximapeca = setDePecas[pecasPanelManager.CurrentPanel.index - 1, 1];
		pistavec[index] = proximapeca;
		seletor.transform.localPosition = BotaoPecas[1].transform.localPosition - new Vector3(0f, 0f, -90f);
		GeraPista = true;
	}

	void SelecionaPeca_2()
	{
		proximapeca = setDePecas[pecasPanelManager.CurrentPanel.index - 1, 2];
		pistavec[index] = proximapeca;
		seletor.transform.localPosition = BotaoPecas[2].transform.localPosition - new Vector3(0f, 0f, -90f);
		GeraPista = true;
	}

	void SelecionaPeca_3()
	{
		proximapeca = setDePecas[pecasPanelManager.CurrentPanel.index - 1, 3];
		pistavec[index] = proximapeca;
		seletor.transform.localPosition = BotaoPecas[3].transform.localPosition - new Vector3(0f, 0f, -90f);
		GeraPista = true;
	}

	void Avancar()
	{
		// The upper bound keeps index + 1 inside the slot arrays.
		if (pistaFechada || index >= pecascolocadas.Length - 1 || modoAtual == kModoView)
		{
			return;
		}
		pecascolocadas[index].SetActiveRecursively(true);
		// The end locator of the last built piece must not lie below the ground; if it does, an
		// error panel opens and nothing advances.
		Transform pointAdd = pecascolocadas[ultimo].transform.FindChild("locator1");
		if (pointAdd.position.y < chao.position.y)
		{
			panelManager.BringIn("ERROR");
			return;
		}
		// Build mode adds a slot holding the current piece type, while modify mode moves only onto
		// a slot that is already filled.
		if (modoAtual == kModoBuild)
		{
			index++;
			ultimo = index;
			EscolhePeca();
		}
		else if (pistavec[index + 1] >= 0)
		{
			index++;
			EscolhePeca();
		}
		centralizarCam = true;
		timeSetas = 0f;
	}

	void Voltar()
	{
		if (pistaFechada || index <= 0 || modoAtual == kModoView)
		{
			return;
		}
		pecascolocadas[index].SetActiveRecursively(true);
		// Build mode deletes the current slot; modify mode only moves the selection.
		if (modoAtual == kModoBuild)
		{
			pistavec[index] = -1;
			matapeca();
			index--;
			ultimo = index;
			// The slot before keeps its own piece.
			proximapeca = pistavec[index];
			EscolhePeca();
		}
		else
		{
			index--;
			EscolhePeca();
		}
		centralizarCam = true;
		timeSetas = 0f;
	}

	void atualizazoom()
	{
		if (modoAtual != kModoView)
		{
			// Keeps x and z and moves toward a fixed height above y 0, not above the followed
			// piece.
			Vector3 newPos = mainCam.position;
			newPos.y = 0f;
			if (zoomIn)
			{
				newPos += Vector3.up * kMinCamZoom;
				// Closes 10% of the gap each frame; going from 510 to 210, the gap drops to the 5
				// unit snap range after about 39 frames.
				mainCam.position = Vector3.Lerp(mainCam.position, newPos, 0.1f);
				zoom = mainCam.position.y;
				if (zoom <= kMinCamZoom + 5f)
				{
					mainCam.position = newPos;
					zoomIn = false;
					zoom = kMinCamZoom;
				}
			}
			else if (zoomOut)
			{
				newPos += Vector3.up * kMaxCamZoom;
				mainCam.position = Vector3.Lerp(mainCam.position, newPos, 0.1f);
				zoom = mainCam.position.y;
				if (zoom >= kMaxCamZoom - 5f)
				{
					mainCam.position = newPos;
					zoomOut = false;
					zoom = kMaxCamZoom;
				}
			}
		}
	}

	/// <summary>
	/// Closing is allowed only past slot 3. The end locator of the piece before the selected one
	/// must lie ahead of the start line in world z, be under 80 units from it, and face within 10
	/// degrees of its forward direction.
	/// </summary>
	bool closeAtivo()
	{
		if (index > 3)
		{
			Transform transNextLocator = pecascolocadas[index - 1].transform.FindChild("locator1");
			float distToNextLocator = Vector3.Distance(largada.position, transNextLocator.position);
			float angleToNextLocator = Vector3.Angle(transNextLocator.TransformDirection(Vector3.forward), largada.TransformDirection(Vector3.forward));
			if (transNextLocator.position.z > largada.position.z && distToNextLocator < 80f && angleToNextLocator <= 10f)
			{
				return true;
			}
		}
		return false;
	}

	void closeTrack()
	{
		// The selected slot becomes the closing piece, and every filled slot after it is emptied.
		pistavec[index] = proximapeca = 10;
		int i;
		for (i = index + 1; i < pistavec.Length && pistavec[i] != -1; i++)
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

	void reopenTrack()
	{
		pistaFechada = false;
		// Build mode walks index to the last filled slot, which is the closing slot; that slot
		// then gets the previous slot's type, or type 0 when it is slot 0.
		MudarModo(kModoBuild);
		if (index > 0)
		{
			pistavec[index] = proximapeca = pistavec[index - 1];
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
		// recenter camera on track
		centralizarCam = true;
	}
	
	void QuitDialog()
	{
		// Hides the slot controls while a dialog covers the editor.
		controles.SetActiveRecursively(false);
		panelManager.BringIn("QUIT");
	}

	void ConfirmQuit()
	{
		// Names the menu scene for the loading scene, which is then loaded.
		LoadingManager.nextLevel = "Menu";
		Application.LoadLevel(MainScript.loading);
	}

	void CancelQuit()
	{
		// Reapplying the current mode restores the controls and palette that the dialog hid.
		MudarModo(modoAtual);
		panelManager.BringIn("EDITOR");
	}

	void LoadSaveDialog()
	{
		controles.SetActiveRecursively(false);
		panelManager.BringIn("EDITOR SAVE");
	}

	void LoadSaveCancel()
	{
		MudarModo(modoAtual);
		panelManager.BringIn("EDITOR");
	}

	private void SaveDialog()
	{
		pistalabel.Text = Pistanome;
		panelManager.BringIn("SAVE");
	}

	private void SaveConfirm()
	{
		// A name with no saved track is written at once; an existing one asks before it is
		// overwritten.
		if (!PlayerPrefs.HasKey(pistalabel.Text + "_track"))
		{
			OverwriteConfirm();
		}
		else
		{
			OverwriteDialog();
		}
	}

	private void LoadDialog()
	{
		listaDePistas.ClearList(true);
		string[] nomesDasPistas = PlayerPrefsX.GetStringArray("pistaNomes", string.Empty, 0);
		// Names are listed newest first, and each item keeps its name in Data for the confirm
		// handlers.
		for (int i = nomesDasPistas.Length - 1; i >= 0; i--)
		{
			UIListItem item = (UIListItem)listaDePistas.CreateItem(itemDaLista, nomesDasPistas[i]);
			item.Data = nomesDasPistas[i];
		}
		panelManager.BringIn("LOAD");
	}

	void LoadConfirmDialog()
	{
		string nome = (string)listaDePistas.SelectedItem.Data;
		loadConfirmDialog.Text = "LOAD TRACK " + nome + "?\nANY UNSAVED ACTIONS\nWILL BE LOST.";
		panelManager.BringIn("LOAD CONFIRM");
	}

	private void LoadConfirm()
	{
		string nome = (string)listaDePistas.SelectedItem.Data;
		// Follows the same load path as Start: the read and rebuild happen in the next Update.
		Pistanome = nome;
		index = 0;
		CarregaPista = true;
		MudarModo(kModoView);
		panelManager.BringIn("EDITOR");
	}

	private void LoadCancel()
	{
		panelManager.BringIn("LOAD");
	}

	private void OverwriteDialog()
	{
		panelManager.BringIn("SAVE OVERWRITE");
	}

	private void OverwriteConfirm()
	{
		// The text field's name becomes the track name, and the save runs in the next Update.
		Pistanome = pistalabel.Text;
		GravaPista = true;
		MudarModo(modoAtual);
		panelManager.BringIn("EDITOR");
	}

	private void OverwriteCancel()
	{
		pistalabel.Text = Pistanome;
		panelManager.BringIn("SAVE");
	}

	private void HandleEscapeKey()
	{
		// Maps each panel to the step back from it; Escape does nothing on any other panel.
		switch (panelManager.CurrentPanel.name)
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
	
	void MovimentaTela2D()
	{
		// On phones, a drag follows one finger from its first Began touch, and a double tap
		// toggles between the two zoom heights; other platforms use the mouse wheel and button.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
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
				if (!zoomIn && !zoomOut && timeSetas > 0.7f)
				{
					if (touchStart.tapCount > 1 && zoom == kMaxCamZoom)
					{
						zoomIn = true;
					}
					else if (touchStart.tapCount > 1 && zoom == kMinCamZoom)
					{
						zoomOut = true;
					}
				}
			}
			if (isTouching)
			{
				// The touch of the finger that started, found by its id; with none, that finger has lifted.
				Touch t = touchStart;
				// Starts as an Ended copy, so the drag ends when that finger no longer appears in
				// the touches.
				t.phase = TouchPhase.Ended;
				foreach (Touch touch in Input.touches)
				{
					if (touch.fingerId == touchStart.fingerId)
					{
						t = touch;
					}
				}
				if (t.phase == TouchPhase.Moved)
				{
					Ray lastTouchRay = mainCam.camera.ScreenPointToRay(lastTouchPos);
					Ray curTouchRay = mainCam.camera.ScreenPointToRay(t.position);
					RaycastHit hit;
					// Hits on layers 8 and 9 are ignored: the previous world point keeps its old
					// value, and a current hit on them skips the frame.
					if (Physics.Raycast(lastTouchRay, out hit) && hit.collider.gameObject.layer != 8 && hit.collider.gameObject.layer != 9)
					{
						lastTouchWorldPos = hit.point + Vector3.up * zoom;
					}
					if (Physics.Raycast(curTouchRay, out hit))
					{
						if (hit.collider.gameObject.layer != 8 && hit.collider.gameObject.layer != 9)
						{
							curTouchWorldPos = hit.point + Vector3.up * zoom;
						}
						else
						{
							return;
						}
					}
					// Negating the world motion moves the camera against the finger, so the ground
					// appears to follow it.
					Vector3 translation = curTouchWorldPos - lastTouchWorldPos;
					// Updated before the threshold test, so small movements are dropped and not
					// added together.
					lastTouchPos = t.position;
					translation = new Vector3(-translation.x, 0f, -translation.z);
					Debug.Log(translation);
					// Movements up to 2.3 world units on screens 480 pixels wide or less, or 1.1
					// otherwise, are ignored.
					float boundary = Screen.width <= 480 ? 2.3f : 1.1f;
					if (Mathf.Abs(translation.x) > boundary || Mathf.Abs(translation.z) > boundary)
					{
						mainCam.position = Vector3.Lerp(mainCam.position, mainCam.position + translation, 1f);
					}
				}
				else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					isTouching = false;
				}
			}
		}
		else
		{
			if (!zoomIn && !zoomOut && timeSetas > 0.7f)
			{
				if (Input.GetAxis("Mouse ScrollWheel") > 0f)
				{
					zoomIn = true;
				}
				else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
				{
					zoomOut = true;
				}
			}
			if (Input.GetMouseButton(0))
			{
				if (Input.GetMouseButtonDown(0))
				{
					// On the first frame the previous point equals the current one, so the camera
					// does not jump.
					lastTouchPos = Input.mousePosition;
				}
				if (!Input.GetMouseButtonUp(0))
				{
					Ray lastTouchRay = mainCam.camera.ScreenPointToRay(lastTouchPos);
					Ray curTouchRay = mainCam.camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					if (Physics.Raycast(lastTouchRay, out hit) && hit.collider.gameObject.layer != 8 && hit.collider.gameObject.layer != 9)
					{
						lastTouchWorldPos = hit.point + Vector3.up * zoom;
					}
					if (Physics.Raycast(curTouchRay, out hit))
					{
						if (hit.collider.gameObject.layer != 8 && hit.collider.gameObject.layer != 9)
						{
							curTouchWorldPos = hit.point + Vector3.up * zoom;
						}
						else
						{
							return;
						}
					}
					Vector3 translation = curTouchWorldPos - lastTouchWorldPos;
					lastTouchPos = Input.mousePosition;
					translation = new Vector3(-translation.x, 0f, -translation.z);
					// A Lerp factor of 1 applies the full translation; mouse drags have no minimum
					// movement.
					mainCam.position = Vector3.Lerp(mainCam.position, mainCam.position + translation, 1f);
				}
			}
		}
	}

	/// <summary>
	/// The orbit camera script takes touch or mouse input depending on the platform.
	/// </summary>
	void MovimentaTelaOrbit()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			orbitCamScript.orbit_touch();
		}
		else
		{
			orbitCamScript.orbit_mouse();
		}
	}
}
