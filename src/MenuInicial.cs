/*
 * Drives the main menu scene. On start it loads each option, the money, track progress and the car
 * part arrays from PlayerPrefs, writes defaults for any key not yet saved, and pushes the values
 * into the menu controls. It spawns the equipped car as a frozen, spinning showcase and reads the
 * player's locale and user name once per run. Each frame it handles the back key, switches to a
 * panel requested through painelInicial, hides the car on panels that don't show it and applies
 * the slider volumes. Button handlers set MainScript and TrackLoad fields, name the destination in
 * LoadingManager.nextLevel and then load the loading scene.
 */
using UnityEngine;

public class MenuInicial : MonoBehaviour {
	public AudioSource MusicaMenu;
	public AudioSource Fxefect;
	public GameObject CarroPlayer;
	public UISlider Musica;
	public UISlider FX;
	public UIRadioBtn[] oponentesSelec;
	public UIRadioBtn[] cameraSelec;
	public UIRadioBtn[] dificuldadeSelec;
	public SpriteText botao;
	public Transform credits;
	public Vector3 eixoderotacao;
	public GameObject[] carrosplayers;
	private GameObject atual;

	/// <summary>
	/// Scene names given to LoadingManager.nextLevel. Each navigation handler loads the loading
	/// scene, not the destination itself.
	/// </summary>
	public const string menu = "Menu";
	public const string edi = "Editor";
	public const string gar = "Garage";
	public const string nov = "TrackselectionNovice";
	public const string adv = "TrackselectionAdvanced";
	public const string pro = "TrackselectionPro";
	public const string play = "TrackselectionPlayer";
	public const string track = "PistaPlayer";

	//Auxiliary attributes

	// A flag to indicate which panel should be active.
	public static string painelInicial = "MENU";

	// Control to disable some Panel buttons
	public bool carroRodandoVisivel; // When cars are present for player choice (ONLINE, already set)

	//NGUI interface control
	public UIPanelManager panelManager;
	
	// Panels
	public UIPanel menuPane;
	public UIPanel racePane;
	public UIPanel recordsPane;
	
	// Panels Main pages
	public SpriteText playerName;
	public SpriteText playerName_Race;
	public SpriteText playerName_Records; 
	public UITextField playerNameInput;
	
	public GameObject lockAdvanced;
	public GameObject lockPro;
	
	/// <summary>
	/// Sets the layer on obj and then, depth first, on every descendant, so the whole car model
	/// ends up on one layer.
	/// </summary>
	void SetLayerRecursively( GameObject obj, int newLayer ) {
		obj.layer = newLayer;
	 
		foreach (Transform child in obj.transform) 
			SetLayerRecursively( child.gameObject, newLayer );
	}
	
	
	/// <summary>
	/// Guards the one-time layer change in Update, which runs on the first frame after Start has
	/// created the car.
	/// </summary>
	bool once = false;
	// Use this for initialization
	
	void Start () {
		carroRodandoVisivel = true;

		// Each block below follows one pattern: read the saved key if it exists, otherwise store
		// the default so later reads find it. Example: on first launch grana becomes 0 and is
		// written back.
		if (PlayerPrefs.HasKey("grana"))
		{
			MainScript.grana = PlayerPrefs.GetInt("grana");
		}
		else
		{
			MainScript.grana = 0;
			PlayerPrefs.SetInt("grana", MainScript.grana);
		}
		
		if (PlayerPrefs.HasKey("volumefx"))
		{
			MainScript.volumefx=PlayerPrefs.GetFloat("volumefx");
		}
		else{

			MainScript.volumefx=1.0f;
			PlayerPrefs.SetFloat("volumefx", MainScript.volumefx);
			
		}
		FX.Value = MainScript.volumefx;
				
		if (PlayerPrefs.HasKey("volumemusic"))
		{
			MainScript.volumemusic =PlayerPrefs.GetFloat("volumemusic");
		}
		else{
			MainScript.volumemusic=1.0f;
			PlayerPrefs.SetFloat("volumemusic", MainScript.volumemusic);
			
		}	
		Musica.Value = MainScript.volumemusic;	

		if (PlayerPrefs.HasKey("oponentes"))
		{
			MainScript.oponentes =PlayerPrefs.GetInt("oponentes");
		}
		else{
			MainScript.oponentes=3;
			PlayerPrefs.SetInt("oponentes", MainScript.oponentes);
			
		}	
		// The opponent count is stored 1-based, so 3 opponents selects radio button 2. Difficulty
		// and camera below are stored 0-based and index their buttons directly.
		oponentesSelec[MainScript.oponentes-1].Value = true;

		if (PlayerPrefs.HasKey("dificuldade"))
		{
			MainScript.dificuldade=PlayerPrefs.GetInt("dificuldade");
		}
		else{
			MainScript.dificuldade=1;
			PlayerPrefs.SetInt("dificuldade", MainScript.dificuldade);
			
		}	
		dificuldadeSelec[MainScript.dificuldade].Value = true;

		if (PlayerPrefs.HasKey("camera"))
		{
			MainScript.cameraSec=PlayerPrefs.GetInt("camera");
		}
		else{
			MainScript.cameraSec=0;
			PlayerPrefs.SetInt("camera", MainScript.cameraSec);
			
		}	
		cameraSelec[MainScript.cameraSec].Value = true;

		// A saved array replaces the static array outright, so its length is whatever was saved,
		// not the field's initial size.
		if (PlayerPrefs.HasKey("Colocacoes"))
		{
			MainScript.Colocacoes = PlayerPrefsX.GetIntArray("Colocacoes");
		}
		else{
			for(int i = 0 ; i < MainScript.Colocacoes.Length; i++)
				MainScript.Colocacoes[i]= 0;
			PlayerPrefsX.SetIntArray("Colocacoes", MainScript.Colocacoes);
			
		}
		if (PlayerPrefs.HasKey("MelhoresTempos"))
		{
			MainScript.MelhoresTempos = PlayerPrefsX.GetFloatArray("MelhoresTempos");
		}
		else{
			for(int i = 0 ; i < MainScript.MelhoresTempos.Length; i++)
				MainScript.MelhoresTempos[i]= 0;
			PlayerPrefsX.SetFloatArray("MelhoresTempos", MainScript.MelhoresTempos);

		}
		if (PlayerPrefs.HasKey("Carenagem"))
		{
			MainScript.Carenagem = PlayerPrefsX.GetBoolArray("Carenagem");
		}
		else{
			for(int i =0 ;i<MainScript.Carenagem.Length;i++){
				MainScript.Carenagem[i] =false;
				}
			PlayerPrefsX.SetBoolArray("Carenagem",MainScript.Carenagem);
		}
		if (PlayerPrefs.HasKey("Chassi"))
		{
			MainScript.Chassi = PlayerPrefsX.GetBoolArray("Chassi");
		}
		else{
			for(int x =0 ;x<MainScript.Chassi.Length;x++)
				MainScript.Chassi[x] =false;
			PlayerPrefsX.SetBoolArray("Chassi",MainScript.Chassi);
			}
		if (PlayerPrefs.HasKey("Motor"))
		{
			MainScript.Motor = PlayerPrefsX.GetBoolArray("Motor");
		}
		else{
			for(int i =0 ;i<MainScript.Motor.Length;i++)
				MainScript.Motor[i] =false;
			PlayerPrefsX.SetBoolArray("Motor",MainScript.Motor);
			}
		if (PlayerPrefs.HasKey("Roda"))
		{
			MainScript.Roda = PlayerPrefsX.GetBoolArray("Roda");
		}
		else{
			for(int i =0 ;i<MainScript.Roda.Length;i++)
				MainScript.Roda[i] =false;
			PlayerPrefsX.SetBoolArray("Roda",MainScript.Roda);
		}
		if (PlayerPrefs.HasKey("Equipamentos"))
		{
			MainScript.Equipamentos = PlayerPrefsX.GetIntArray("Equipamentos");
		}
		else{
			for(int i = 0 ;i<MainScript.Equipamentos.Length;i++){
				MainScript.Equipamentos[i] =0;	
				}
			PlayerPrefsX.SetIntArray("Equipamentos",MainScript.Equipamentos);
			}
		
		FX.defaultValue = MainScript.volumefx;
		Musica.defaultValue = MainScript.volumemusic;
		
		//carrega um novo carro de acordo com o atual selecionado
			atual = (GameObject)Instantiate(carrosplayers[MainScript.Equipamentos[0]], CarroPlayer.transform.position, CarroPlayer.transform.localRotation);
			// Equipamentos[0] picks which prefab in carrosplayers is shown, so it must be a valid
			// index into that array. The acelera component on the spawned copy is marked as the
			// player's car.
			acelera p = (acelera)atual.GetComponent("acelera");
			p.player=true;		
			p.onlinemode = true; //flag para inibir bug no online (ajustar desenvolvimento player)

		//desativa alguns scripts do carro para o mesmo nao se comportar como estando na pista
		atual.rigidbody.isKinematic = true;
		atual.rigidbody.interpolation = RigidbodyInterpolation.None;
		
		// Entering the menu clears both race-mode flags. A later race is then a tier race unless
		// QuickRace or Player sets a flag again.
		MainScript.isQuickPlay = false;
		MainScript.isPlayerTrack = false;
		
		initialpositioncar = CarroPlayer.transform.localPosition; //IMPORTANTE: pra não perder o posicionamento inicial do carro do menu esta acao do menu tem que estar ativa

		// PlayerCountryCode is static, so this lookup runs only on the first menu visit of a run.
		// On Android a Java plugin supplies the locale country and the user name. A null name
		// becomes "PLAYER", and names longer than 7 characters are cut to 7. Other platforms get
		// an empty country code.
		if (MainScript.PlayerCountryCode == null)
		{			
			if (Application.platform == RuntimePlatform.Android)
			{
				AndroidJNI.AttachCurrentThread();
				AndroidJavaClass jclass = new AndroidJavaClass("com.galbelor.plugins.Invoker");
				AndroidJavaObject jo = jclass.CallStatic<AndroidJavaObject>("getInvoker");
				MainScript.PlayerCountryCode = jo.Call<string>("getLocaleCountryCode");
				MainScript.PlayerUserName = jo.Call<string>("getUserName");
                if (MainScript.PlayerUserName == null) {
                    MainScript.PlayerUserName = "PLAYER";
                }
				if (MainScript.PlayerUserName.Length > 7)
				{
					MainScript.PlayerUserName = MainScript.PlayerUserName.Substring(0, 7);	
				}
			}
			else
			{
				MainScript.PlayerCountryCode = "";	
				MainScript.PlayerUserName = "PLAYER";
			}
		}
		
		// A name saved earlier takes priority over the device user name. Without a saved name, the
		// device name fills all three labels and the input field and is saved at once.
		if (PlayerPrefs.HasKey("playerName"))
		{
			playerName.Text = PlayerPrefs.GetString("playerName");
            playerName_Race.Text = playerName.Text;
            playerName_Records.Text = playerName.Text;
			playerNameInput.Text = playerName.Text;
			MainScript.PlayerName = playerName.Text;
		}
		else
		{
			playerName.Text = MainScript.PlayerUserName;
            playerName_Race.Text = playerName.Text;
            playerName_Records.Text = playerName.Text;
			playerNameInput.Text = playerName.Text;
			PlayerPrefs.SetString("playerName", playerName.Text);
			MainScript.PlayerName = playerName.Text;
		}
		
		
		// A value of 1 in slot 5 or 10 of Colocacoes removes the lock over the Advanced or Pro
		// button.
		if (MainScript.Colocacoes[5] == 1) 
			Destroy(lockAdvanced);
		
		if (MainScript.Colocacoes[10] == 1)	
			Destroy(lockPro);
				
	}
	Vector3 initialpositioncar;
	// Update is called once per frame
	void Update () {
		// Runs on the first Update only, putting the spawned car and all its children on layer 9.
		if(!once)
		{
			SetLayerRecursively (atual.gameObject, 9);
			once=true;
		}
		
		// The back key steps out of sub-panels. On the profile panel it first saves the typed name
		// through SetPlayerName; on the main menu it quits the game.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			switch (panelManager.CurrentPanel.name) {
			case "MENU":		// if main menu, quit game
				Quit ();
				break;
			case "CREDITOS":	// if credits was called from options, go back to it
				panelManager.BringIn ("OPTIONS");
				break;
			case "RESETGAME":		// if reset was called from profile, go back to it
				panelManager.BringIn ("PROFILE");
				break;
			case "PROFILE":		// if profile, save the name and go back to main menu
				SetPlayerName();
				panelManager.BringIn ("MENU");
				break;
			default:		// if none of the above, simply go back to main menu
				panelManager.BringIn ("MENU");	
				break;
			}
		}
		
		// Another scene can set painelInicial before returning here. The requested panel is
		// brought in once, and the field is reset to "MENU" so it is not repeated.
		if (painelInicial != "MENU"){
			panelManager.BringIn(painelInicial); 
			painelInicial = "MENU";
		}
		
		// Panels with car the animation being rendered
		carroRodandoVisivel = (panelManager.CurrentPanel == menuPane || panelManager.CurrentPanel == racePane || panelManager.CurrentPanel == recordsPane) ? true : false;
		
		// Show/hide the car rotating
		if (carroRodandoVisivel) 
			CarroPlayer.transform.localPosition = initialpositioncar;
		else
			CarroPlayer.transform.localPosition =  new Vector3(10000, 0, 0);
		
		// The car is re-parented to CarroPlayer each frame, and CarroPlayer turns around the car's
		// up axis by an amount scaled with frame time, so the spin speed does not depend on frame
		// rate. On other panels, moving CarroPlayer far away hides the car without disabling it.
		atual.transform.parent = CarroPlayer.transform;
		CarroPlayer.transform.RotateAround(atual.transform.up, Time.deltaTime/6f);
		
		// Volumes follow the sliders every frame, so changes are heard at once. They are stored
		// only by SavePrefs, and DiscardPrefsChange puts the sliders back.
		MusicaMenu.volume = Musica.Value;	
		Fxefect.volume = FX.Value;
	}

	public void Credits () {
		credits.transform.position = Vector3.zero;
	}

	public void Quit () {
		Application.Quit();

	}
	
	/// <summary>
	/// totalDePistas ends at the index of the first track whose placing is not 1, and the int
	/// overload of Random.Range excludes its upper bound. Example: placings 1, 1, 0 give
	/// totalDePistas 2 and a pick from 0 to 2. A pick at or past the last cenasGameplay index, the
	/// end scene, is stepped back by one.
	/// </summary>
	public void QuickRace(){
		MainScript.isQuickPlay = true;
		int totalDePistas=-1;
		for(int i =0 ; i < MainScript.Colocacoes.Length; i++){
			totalDePistas++;
			if(MainScript.Colocacoes[i] != 1){
				break;
			}
		}
		int pistaRandom = Random.Range(0,totalDePistas+1);
		if(pistaRandom>=MainScript.cenasGameplay.Length-1){
			pistaRandom--;
		}
		LoadingManager.nextLevel = MainScript.cenasGameplay[pistaRandom];
		Application.LoadLevel(MainScript.loading);
	}
	
	public void Garage(){
		LoadingManager.nextLevel =gar;
		Application.LoadLevel(MainScript.loading);
	}
	
	public void Editore(){
		//Editing new track (instead of load previous one, we must set file name to null
		TrackEditor.Pistanome=null;
		LoadingManager.nextLevel =edi;
		Application.LoadLevel(MainScript.loading);
	}
	/// <summary>
	/// Novice, Advanced and Pro differ only in categoriaAjuste (0, 6, 11) and the target scene.
	/// NetworkRecordsView.Back later subtracts this offset from a scene's track number to get its
	/// position within the tier.
	/// </summary>
	public void Novice(){
		MainScript.isQuickPlay = false;
		MainScript.categoriaAjuste = 0;
		TrackLoad.numerodapista = 0;
		LoadingManager.nextLevel =nov;
		Application.LoadLevel(MainScript.loading);
	}
	
	public void Advanced(){
		MainScript.isQuickPlay = false;
		MainScript.categoriaAjuste = 6;
		TrackLoad.numerodapista = 0;
		LoadingManager.nextLevel =adv;
		Application.LoadLevel(MainScript.loading);
	}
	
	
	public void Pro(){
		MainScript.isQuickPlay = false;
		MainScript.categoriaAjuste = 11;
		TrackLoad.numerodapista = 0;
		LoadingManager.nextLevel =pro;
		Application.LoadLevel(MainScript.loading);
	}
	
	public void Multiplayer(){
		LoadingManager.nextLevel ="Multiplayer";
		Application.LoadLevel(MainScript.loading);
	}
	
	/// <summary>
	/// Saves the typed name before leaving.
	/// </summary>
	public void Player(){
		MainScript.isPlayerTrack = true;
		SetPlayerName();
		LoadingManager.nextLevel =play;
		Application.LoadLevel(MainScript.loading);
	}
	
	/// <summary>
	/// Uses the same tier offsets as the race buttons, but leads to the records selection scenes.
	/// </summary>
	public void RecordsNovice(){
		MainScript.categoriaAjuste = 0;
		TrackLoad.numerodapista = 0;
        LoadingManager.nextLevel ="TrackRecordsSelectionNovice";
		Application.LoadLevel(MainScript.loading);
	}
	public void RecordsAdvanced(){
		MainScript.categoriaAjuste = 6;
		TrackLoad.numerodapista = 0;
		LoadingManager.nextLevel ="TrackRecordsSelectionAdvanced";
		Application.LoadLevel(MainScript.loading);
	}
	public void RecordsPro(){
		MainScript.categoriaAjuste = 11;
		TrackLoad.numerodapista = 0;
		LoadingManager.nextLevel ="TrackRecordsSelectionPro";
		Application.LoadLevel(MainScript.loading);
	}
	
	public void RecordsPlayer(){
	    LoadingManager.nextLevel ="TrackRecordsSelectionPlayer";
		Application.LoadLevel(MainScript.loading);
	}
	
	/// <summary>
	/// Toggles MainScript.controle and labels the button with the mode now in use: false shows
	/// "Touch", true shows "Wheel".
	/// </summary>
	public void Control(){
		if(	MainScript.controle == true ){
			MainScript.controle=false;
			botao.Text = "Touch";
		}
		else{
			MainScript.controle=true;
			botao.Text = "Wheel";
		}
		
	}

	/// <summary>
	/// Deletes every saved key but writes grana back first, so the money survives. Reloading the
	/// scene reruns Start, which reseeds every other key with its default.
	/// </summary>
	public void Reset(){
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("grana", MainScript.grana);
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// Copies the input field to every name label and to MainScript.PlayerName, then calls
	/// SavePrefs, which also stores the current option controls.
	/// </summary>
	private void SetPlayerName() {
		playerName.Text = playerNameInput.Text;
        playerName_Race.Text = playerName.Text;
        playerName_Records.Text = playerName.Text;
		MainScript.PlayerName = playerName.Text;
		SavePrefs();
	}
	
	/// <summary>
	/// Plays the effect only if it is not already playing and more than five seconds have passed
	/// since the scene loaded.
	/// </summary>
	void FxPlay(){
		if(!Fxefect.isPlaying && Time.timeSinceLevelLoad >5) {
			Fxefect.Play();
		}
	}
		
	/// <summary>
	/// Reads the option controls back into MainScript before saving. The loop uses one counter, up
	/// to dificuldadeSelec.Length, for all three radio arrays, so each array needs at least that
	/// many entries. In each group the last selected button wins, and opponents are stored as index
	/// plus one.
	/// </summary>
	public void SavePrefs(){
		MainScript.volumefx=FX.Value;
		MainScript.volumemusic=Musica.Value;
		for(int a = 0; a < dificuldadeSelec.Length; a++) {
			if(dificuldadeSelec[a].Value)
				MainScript.dificuldade=a;
			if(oponentesSelec[a].Value)
				MainScript.oponentes=a+1;
			if(cameraSelec[a].Value)
				MainScript.cameraSec=a;
		}
		PlayerPrefs.SetInt("oponentes", MainScript.oponentes);
		PlayerPrefs.SetInt("dificuldade", MainScript.dificuldade);
		PlayerPrefs.SetInt("camera", MainScript.cameraSec);
		PlayerPrefs.SetFloat("volumefx", MainScript.volumefx);
		PlayerPrefs.SetFloat("volumemusic",MainScript.volumemusic);
		PlayerPrefs.SetString("playerName", playerName.Text);
	}
	
	public void	DiscardPrefsChange() { //recupera as configurações anteriores
		// Resets the controls from the MainScript values, which hold the last loaded or saved
		// settings, undoing unsaved edits.
		oponentesSelec[MainScript.oponentes-1].Value = true;
		dificuldadeSelec[MainScript.dificuldade].Value = true;
		cameraSelec[MainScript.cameraSec].Value = true;		
		FX.Value = MainScript.volumefx;
		Musica.Value = MainScript.volumemusic;

	}
	
	/// <summary>
	/// Each ChangeCam method stores its camera index and saves it at once, without waiting for
	/// SavePrefs.
	/// </summary>
	private void ChangeCam0() {
		MainScript.cameraSec = 0;
		PlayerPrefs.SetInt("camera", MainScript.cameraSec);
	}
	
	private void ChangeCam1() {
		MainScript.cameraSec = 1;
		PlayerPrefs.SetInt("camera", MainScript.cameraSec);		
	}
	
	private void ChangeCam2() {
		MainScript.cameraSec = 2;
		PlayerPrefs.SetInt("camera", MainScript.cameraSec);		
	}
}
