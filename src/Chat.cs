using UnityEngine;

public class Chat : MonoBehaviour {
	
	public UITextField Janeladochat;
	public UITextField inputdochat;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void pressbutonsend(){
		string text = inputdochat.Text;
		networkView.RPC("SendMessage",RPCMode.AllBuffered,MainScript.PlayerName+": "+text);
		inputdochat.Text=string.Empty;
	}
	
	[RPC]
	void SendMessage(string message){
			Janeladochat.Text=message +"\n"+Janeladochat.Text;
	}
}
