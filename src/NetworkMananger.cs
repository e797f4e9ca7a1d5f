/*
 * Runs the multiplayer lobby: it starts or joins servers, fetches the master server's host list,
 * pings each host and shows the hosts in a UI list ordered by ping. Hosting and connecting both
 * record the last NetworkConnectionError, which Update turns into a message every frame while it
 * isn't NoError. A server registers under the game type HTR and, once registration succeeds,
 * spawns the shared player-data object and opens the lobby panel. A client spawns the same object
 * on connecting. Host pairs host data with its ping so the list can be sorted.
 */
using UnityEngine;
public class NetworkMananger : MonoBehaviour {
	public InstanciadorNetwork netintantiador;
	public int serverPort = 25002;
	public UITextField Log;
	public UITextField serverName;
	public UITextField ipentr;
	public UIScrollList Listserver;
	private bool useNat;
	public GameObject Cdata;
	public bool canStart;
	public Host[] hosts;
	public SpriteText nomeDoServerLabel;
	public string iptoconect="127.0.0.1";
	public int porttoconect= 25002;
	private float timeoutHostList;
	private float lastHostListRequest = -1000.0f;
	private float hostListRefreshTimeout = 10f;
	private NetworkConnectionError connectionError;
	public GameObject itemDaLista;
	public UIPanelManager panelManager;
	private ConnectionTesterStatus connectionTestResult = ConnectionTesterStatus.Undetermined;
	public string testMessage = "Undetermined NAT capabilities";
	public string errorMessage = string.Empty;
	private bool filterNATHosts = false;
	private bool probingPublicIP = false;
	private bool doneTesting = false;
	private float timer;
	private bool anterior = false;
	private bool hideTest = false;
	private bool hostRegistered = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//for conecting
		if(MasterServer.PollHostList().Length>0)
		{
			// Rebuilds the list from the polled hosts. Clearing the master server list at the end
			// means this block runs once per fresh response, not every frame.
			Listserver.ClearList(true);
			HostData[] tempHosts = MasterServer.PollHostList();
			hosts= new Host[tempHosts.Length];
			for(int i=0;i<tempHosts.Length; i++)
	        {
				Debug.Log(tempHosts[i].ip[0]);
				// Each host's first IP is pinged, and list item i starts out holding tempHosts[i].
				hosts[i]=new Host(tempHosts[i],new Ping(tempHosts[i].ip[0]));
			}
			for (var i=0; i < tempHosts.Length; i++) {
				Debug.Log("Game name: " + tempHosts[i].gameName);
				
				UIListItem item = (UIListItem)Listserver.CreateItem(itemDaLista,i);
				item.Text = ": " + tempHosts[i].gameName;
				item.Data = tempHosts[i];
			}	
			MasterServer.ClearHostList();
		}
		 
		
		//for ping
		if(hosts!=null)
		{
			// Once every ping is done, hosts is sorted fastest first and each list item i is
			// rewritten with hosts[i], so row order and Data follow ping order. This repeats each
			// frame while hosts is set.
			bool done=true;
			for(int i=0;i<hosts.Length; i++)
			if(!hosts[i].ping.isDone)
			 	done=false;
		
			if(done==true)
			{
				System.Array.Sort(hosts);
				for(int i=0;i<hosts.Length;i++)
				{
					if(Listserver.GetItem(i)!=null){
						UIListItem item = (UIListItem)Listserver.GetItem(i);
						item.Text=": "+ hosts[i].hostData.gameName + "-" + hosts[i].ping.time;
						item.Data= hosts[i].hostData;
					}
				}
			}
		}
		if (connectionError != NetworkConnectionError.NoError)
		{
			errorMessage = FindErrorMessage();
			Debug.Log(errorMessage);
		}
	}
	
	private void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		connectionError=info;
	}
	
	public void ConectTo(){
		// Reads the HostData stored on the selected row, which after the ping sort is the host
		// shown on that row.
		HostData hostData = ((UIListItem)Listserver.GetItem(Listserver.SelectedItem.Index)).Data as HostData;
		connectionError = Network.Connect(hostData);
		serverName.Text = hostData.gameName;
	}
	
	public void Quick(){
		// Connects to the top row, which after sorting holds the finished ping with the lowest
		// time.
		if(Listserver.GetItem(0)!=null){
			HostData hostData = ((UIListItem)Listserver.GetItem(0)).Data as HostData;
			connectionError = Network.Connect(hostData.ip, hostData.port);		
		}
	}
	
	public void Joine(){
		MasterServer.ClearHostList();
		// The game type must match the HTR passed to RegisterHost, or the list won't contain hosts
		// registered by this code.
		MasterServer.RequestHostList("HTR");
		panelManager.BringIn("SELECT GAME");
	}
	
	public bool StartServer()
	{
		// Allows three incoming connections and turns on NAT punchthrough only when the machine
		// has no public address.
		connectionError = Network.InitializeServer(3, serverPort, !Network.HavePublicAddress());
		return NetworkConnectionError.NoError == connectionError;
	}
	
	public void InsertlogMessage(string message){
		Log.Text=message +"\n"+Log.Text;
	}
	
	void OnServerInitialized() 
	{
		if(connectionError == NetworkConnectionError.NoError && Network.isServer == true){
			// A name of one character or less falls back to the player name. If that is also too
			// short, the error is recorded but registration still goes ahead.
			if(serverName.Text.Length<=1){
				serverName.Text = MainScript.PlayerName;
				if(MainScript.PlayerName==null || MainScript.PlayerName.Length<=1){
					connectionError = NetworkConnectionError.IncorrectParameters;
				}
			}
			MasterServer.RegisterHost("HTR",serverName.Text);
			// Clearing the flag lets the next RegistrationSucceeded event spawn the player data
			// and open the lobby exactly once.
			hostRegistered=false;
		}
	}
	
	void OnMasterServerEvent(MasterServerEvent msEvent) 
	{
		if (msEvent == MasterServerEvent.RegistrationSucceeded && hostRegistered==false)
		{
			Network.Instantiate(Cdata,transform.position,transform.rotation, 0);
			if(useNat==true)
				nomeDoServerLabel.Text="SERVER: "+serverName.Text;
			panelManager.BringIn("LOBBY");
			hostRegistered=true;
		}
	}
	
	void OnPlayerDisconnected(NetworkPlayer player) 
	{
		// After the race, a leaving player's objects are kept and only their buffered RPCs are
		// removed. Before it, both are removed.
		if(netintantiador.Finished)
		{
			Network.RemoveRPCs(player);
		}
		else
		{
			Network.RemoveRPCs(player);
			Network.DestroyPlayerObjects(player);
		}
	}
	
	void Conect(){
		connectionError = Network.Connect(ipentr.Text, porttoconect);
	}
	
	void Disconect(){
		Network.Disconnect();
	}
	
	void Back(){
		Network.Disconnect();
		LoadingManager.nextLevel="Menu";
		Application.LoadLevel(MainScript.loading);
	}
	
	void OnDisconnectedFromServer(NetworkDisconnection info) {
	if (Network.isServer){
		Debug.Log("Local server connection disconnected");}
	else
	{
		if (info == NetworkDisconnection.LostConnection){
			Debug.Log("Lost connection to the server");
			errorMessage = "CONNECTION WITH THE\nSERVER WAS LOST.";
		}else
		{
			Debug.Log("Successfully diconnected from the server");
			// A voluntary disconnect reloads the current scene, while a lost connection only sets
			// the message.
			Application.LoadLevel(Application.loadedLevelName);
		}
	}

	}
	void OnConnectedToServer() {
		if(connectionError == NetworkConnectionError.NoError){
		Log.Text="Conected...";
		Network.Instantiate(Cdata,transform.position,transform.rotation, 0);
		}
	}
	
	
	// NAT Testing	
	void TestConnection() {
		// Start/Poll the connection test, report the results in a label and react to the results accordingly
		connectionTestResult = Network.TestConnection();
		switch (connectionTestResult) {
		case ConnectionTesterStatus.Error: 
			testMessage = "Problem determining NAT capabilities";
			doneTesting = true;
			break;
			
		case ConnectionTesterStatus.Undetermined: 
			testMessage = "Undetermined NAT capabilities";
			doneTesting = false;
			break;
			
		case ConnectionTesterStatus.PublicIPIsConnectable:
			testMessage = "Directly connectable public IP address.";
			useNat = false;
			doneTesting = true;
			break;
			
			// This case is a bit special as we now need to check if we can 
			// circumvent the blocking by using NAT punchthrough
		case ConnectionTesterStatus.PublicIPPortBlocked:
			testMessage = "Non-connectble public IP address (port " +  serverPort + " blocked), running a server is impossible.";
			useNat = false;
			// If no NAT punchthrough test has been performed on this public IP, force a test
			if (!probingPublicIP) {
				Debug.Log("Testing if firewall can be circumvented");
				connectionTestResult = Network.TestConnectionNAT();
				probingPublicIP = true;
				timer = Time.time + 10;
				// NAT punchthrough test was performed but we still get blocked
			} else if (Time.time > timer) {
				probingPublicIP = false; 		// reset
				useNat = true;
				doneTesting = true;
			}
			break;
		case ConnectionTesterStatus.PublicIPNoServerStarted:
			testMessage = "Public IP address but server not initialized, it must be started to check server accessibility. Restart connection test when ready.";
			break;
			
		case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
			Debug.Log("LimitedNATPunchthroughPortRestricted");
			testMessage = "Limited NAT punchthrough capabilities. Cannot connect to all types of NAT servers.";
			useNat = true;
			doneTesting = true;
			break;
		case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric :
			Debug.Log("LimitedNATPunchthroughSymmetric");
			testMessage = "Limited NAT punchthrough capabilities. Cannot connect to all types of NAT servers. Running a server is ill adviced as not everyone can connect.";
			useNat = true;
			doneTesting = true;
			break;
			
		case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
		case ConnectionTesterStatus.NATpunchthroughFullCone:
			Debug.Log("NATpunchthroughAddressRestrictedCone || NATpunchthroughFullCone");
			testMessage = "NAT punchthrough capable. Can connect to all servers and receive connections from all clients. Enabling NAT punchthrough functionality.";
			useNat = true;
			doneTesting = true;
			break;
			
		default: 
			testMessage = "Error in test routine, got " + connectionTestResult;
			break;
		}
		
	}
	string FindErrorMessage(){
		
	switch(connectionError){
	
		case NetworkConnectionError.ConnectionFailed:											
			return "THE CONNECTION FAILED.\nTRY AGAIN LATER.";
		case NetworkConnectionError.TooManyConnectedPlayers:
			return "THERE ARE NO MORE SLOTS\nAVAILABLE FOR THIS GAME.\nPLEASE SELECT ANOTHER GAME.";
		case NetworkConnectionError.AlreadyConnectedToServer:
		// AlreadyConnectedToServer falls through to the generic message carrying the error name.
		default:
			return "THERE WAS AN PROBLEM WITH\nTHE CONNECTION.\nERROR: "+connectionError;
		}
		
	}
	void ErrorPopupBtn(){
		errorMessage = string.Empty;
		panelManager.BringIn("CREATE JOIN");
		Disconect();
		// Reloading the scene after disconnecting resets the lobby's scene objects.
		Application.LoadLevel(Application.loadedLevelName);
	}
}

public class Host:System.IComparable{
	public HostData hostData;
	public Ping ping;

	public Host(HostData hostData, Ping ping){
		this.hostData = hostData;
		this.ping = ping;
	}
	public int CompareTo(object obj) {
		Host otherHost = (Host)obj;
		// Fastest ping first, unfinished pings after the finished ones.
        if (otherHost.ping.isDone == true)
        {
			// When both are done, they compare by ping time, so 40 ms sorts before 120 ms. If only
			// this one is unfinished it goes after, and two unfinished pings compare equal.
			if (!this.ping.isDone) return 1;
			return this.ping.time.CompareTo(otherHost.ping.time);
		}
		return this.ping.isDone ? -1 : 0;
    }
}
