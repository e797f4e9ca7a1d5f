/*
 * Runs the race lobby on host and clients. It loads a track through semente and gives each newly
 * spawned CommonData on the server a free seat and a random grid slot. The track is sent to
 * clients with a buffered LoadClient RPC. StartRacing collects readiness and, once every other
 * player is ready, runs StartRaceF everywhere, while finishRace marks the end on all peers. Update
 * swaps the HUD, podium and error panels as these flags change.
 */
using UnityEngine;

public class ServerControl : MonoBehaviour {

	public string TrackSelected;
	public bool TrackLoad;
	public bool StartRace;
	public int SceneState;
	public  CommonData[] players;
	public CommonData thisplayer;
	public UIPanelManager paineis;
	public int[] playersnumbers;
	public int lastindexplayersused;
	public InstanciadorNetwork insta;
	public UIScrollList listaDePistas;
	public UIScrollList listaDePistasOri;
	public SpriteText botaodoready;

	public string[] pistasoriginais, nomedaspistasoriginais;
	public GameObject itemDaLista;
	public GameObject itemDaListaori;
	public bool alguemjaconectou;
	public UIPanelManager panelManager;
	public TrackEdNetwork semente;
	public NetworkMananger Manager;
	public GameObject paineldefundo;
	public SpriteText errorPopupMsg;
	public Animation semaforo;
	
	/// <summary>
	/// Latch that brings in the HUD once per race start and the podium once per finish, instead of
	/// every frame.
	/// </summary>
	bool naoentrou=true;
	// Use this for initialization
	void Start () {
		listaDePistasOri.ClearList(true);
		
		playersnumbers= new int[4];
		int i ;
		for(i=0; i<playersnumbers.Length; i++){
			playersnumbers[i]=-1;
		} 
		
		// The first built-in track is always listed; each later name t appears only if
		// MainScript.Colocacoes[t-1] is 1, e.g. the third name needs Colocacoes[1] to be 1.
		UIListItem item = (UIListItem)listaDePistasOri.CreateItem( itemDaListaori , nomedaspistasoriginais[0]);
		item.Data = nomedaspistasoriginais[0];
		for( int t = 1 ; t < nomedaspistasoriginais.Length ; t++){
			if(MainScript.Colocacoes[t-1] == 1){
			item = (UIListItem)listaDePistasOri.CreateItem( itemDaListaori , nomedaspistasoriginais[t]);
			item.Data = nomedaspistasoriginais[t];
			}
		}
	}
	int oldscene;
	// Update is called once per frame
	void Update () {
		if(StartRace && !insta.Finished && naoentrou){
			naoentrou=false;
			panelManager.BringIn("HUD");
			paineldefundo.active=false;
		}
		if(insta.Finished && !naoentrou){
			naoentrou=true;
			panelManager.BringIn("TELA PODIUM");
		}
		if( Network.isServer && TrackLoad ){
			// A newly spawned player still has the default clone name; it is renamed with "visto"
			// below so the next frame's Find skips it.
			GameObject aux = GameObject.Find("CommonData(Clone)");
			if(aux){

				// A player who arrives after the race has started is sent away through GetOut.
				if(StartRace){
					CommonData aux2 = (CommonData)aux.GetComponent("CommonData");
					aux2.GetOut();
					return;
				}else{
				
				for(int i=0; i < players.Length;i++){//pega o index de uma posicao que ta vazia
					if(players[i]==null){
						lastindexplayersused=i;
						break;
					}
				}
				
				players[lastindexplayersused] = (CommonData)aux.GetComponent("CommonData");
					
				int myplayern=0;
				bool test=false;
				// Draws grid slots 0 to 3 until one matches no registered player's playern.
				do{
					myplayern= Random.Range(0,4); //posicao X do carro
					int i=0;
					for(i=0;i<players.Length;i++){//verifica se a posiçao ta vaga
						if(players[i] != null && myplayern == players[i].playern )
							break;
					}
					if(i>=players.Length)	//se ta vaga sai do loop
						test =true;
						
				}while(!test);
				players[lastindexplayersused].Setindexa(myplayern);	
				aux.name = aux.name+"visto";
				// Buffered so that clients who join later still receive the track.
				networkView.RPC ("LoadClient", RPCMode.OthersBuffered , TrackSelected);	
				}
			}
		}
	
		// Any message longer than one character opens the error popup, unless the popup is already
		// showing.
		if(Manager.errorMessage.Length > 1)
			if(panelManager.CurrentPanel.name != "ERROR POPUP"){
				errorPopupMsg.Text = Manager.errorMessage;
				panelManager.BringIn("ERROR POPUP");
			}

	}



	void OnConnectedToServer(){
		panelManager.BringIn("LOBBY");
		botaodoready.Text = "Ready";
		
	}
	
	/// <summary>
	/// Sets the flag that StartRacing checks before the host may start.
	/// </summary>
	void OnPlayerConnected (NetworkPlayer player){
		if( !Network.player.Equals(player) ){
			alguemjaconectou=true;
		}
		
	}
	[RPC]
	void StartLobby(){
		StartRace=true;
		if(Network.isClient){
			panelManager.BringIn("HUD");
		}
		}
	
	public void StartRacing(){
		bool allready=true;
		if(Network.isServer){
			// The host counts itself as ready; only other players' clientready flags are checked.
			if (!alguemjaconectou){
				Manager.InsertlogMessage("Wait for other players to connect");
				return;
				}
			for( int i = 0 ; i < players.Length; i++){
				if( players[i] && !players[i].clientready && !players[i].ThisisMine())
					{	allready=false;
					}
			}
			if (allready){
				// Removes the game from the master server list, then starts the race locally and
				// on all other peers.
				MasterServer.UnregisterHost();
				StartRaceF();
				networkView.RPC ("StartRaceF", RPCMode.OthersBuffered);
			}
			else
			{
			Manager.InsertlogMessage("Wait for all players to be ready");
			networkView.RPC ("SendLogMessage", RPCMode.OthersBuffered , "Click on Ready to play");
			}
		}else
			{
			// On a client the button only marks this player ready and announces it.
			thisplayer.SetReady();
			networkView.RPC ("SendLogMessage", RPCMode.AllBuffered , MainScript.PlayerName+": Is Ready");
			}
	}
	
	public void LoadDialog(){
		listaDePistas.ClearList(true);
		string[] pistasNomes = PlayerPrefsX.GetStringArray("pistaNomes", string.Empty);
		// Lists saved track names in the reverse of their stored order.
		for( int i = pistasNomes.Length - 1 ; i >= 0 ; i--){
			UIListItem item = (UIListItem)listaDePistas.CreateItem( itemDaLista , pistasNomes[i]);
			item.Data = pistasNomes[i];
		}
		panelManager.BringIn("LOAD");	
	}
	void LoadConfirm2(){
		// Finds the selected row's track by its name, since locked tracks have no row.
		string pista = pistasoriginais[ System.Array.IndexOf(nomedaspistasoriginais, listaDePistasOri.SelectedItem.Data) ];

		if( semente.CarregaPistaStringArray( pista  ) ){
			semente.GeraPista = true;
			TrackLoad = true;
			TrackSelected = pista;
		}
	}
	void LoadConfirm(){
		string key = (string)((IEZDragDrop)listaDePistas.SelectedItem).Data + "_track";

		if( semente.CarregaPistaString( key) ){
			semente.GeraPista = true;
			TrackLoad = true;
			// Stores the track string rather than the save key, because LoadClient loads that
			// string on clients.
			TrackSelected = semente.GetPistaString(key);
		}
		
		}
	
	[RPC]
	void SendLogMessage(string message){
		Manager.InsertlogMessage(message);
	}
	
	[RPC]
	void StartRaceF(){
		MasterServer.UnregisterHost();
		StartRace=true;
		semaforo.transform.gameObject.SetActiveRecursively(true);
		semaforo.GetComponent<DieAfter>().enabled=true;
		semaforo.Play("Take 001");
		
		if(Network.isClient){
			panelManager.BringIn("HUD");
		}
	}
	
	void CreateServer(){
	
		// Does nothing until a track is loaded; the track is sent only after the server has
		// started.
		if(TrackLoad)
			if(Manager.StartServer()){
				networkView.RPC ("LoadClient", RPCMode.OthersBuffered , TrackSelected);	
			}
	}
	
	 
	[RPC]
	void LoadClient(string s){
		if(Network.isClient){
			
			
			TrackSelected = s;
			if(semente.CarregaPistaStringArray( TrackSelected ) ){
				semente.GeraPista = true;
				TrackLoad = true;
			}
		}
	}

	public void finishRace(){
		// The check keeps the finish from being broadcast more than once.
		if(!insta.Finished)
		networkView.RPC("acabou",RPCMode.AllBuffered);
	}

	[RPC]
	void acabou(){
		insta.Finished=true;
		
	}
}
