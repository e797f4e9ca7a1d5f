/*
 * Holds one player's race state as a networked object. The owning peer copies timing and lap
 * progress from its car's timer every frame, and the network view stream carries those values to
 * the other peers. On start it finds the scene's network manager. For the owned instance it also
 * registers itself with the server control and finds the car spawner. Setters either write
 * directly when called on the owner or send an RPC to the owner, whose stream then replicates the
 * value. CompareTo orders instances by race standing.
 */
using UnityEngine;
using System;

public class CommonData: MonoBehaviour,IComparable {
	public bool canStart=false;
	public bool clientready=false;
	public NetworkPlayer clientid;
	public int playern;
	public string nome;
	public bool  onetime=false;
	public InstanciadorNetwork ist;
	public OficialTimer off;
	public float TotalTime=0;
	public float LapTime;
	public float BestLapTime;
	public int WaysPassed;
	public int Lap = 0;
	public float distancia;
	public bool finish = false;
	public int position;
	public NetworkMananger net;
	
	void Start () {
		
		
		
		clientid=Network.player;
		
		GameObject aGO =GameObject.Find("Network");
		net = (NetworkMananger)aGO.GetComponent("NetworkMananger");		
		
		// ist is assigned only here, so the car-spawning branch in Update, which also checks
		// isMine, relies on this lookup having run.
		if(networkView.isMine)
		{
		GameObject ox =GameObject.Find("Instanciador");
		ist =(InstanciadorNetwork)ox.GetComponent("InstanciadorNetwork");
		GameObject ox2 =GameObject.Find("ServerControl");
		ServerControl sc =(ServerControl)ox2.GetComponent("ServerControl");
		sc.thisplayer=this;
		}
	}
	void OnSerializeNetworkView(BitStream stream,NetworkMessageInfo info){
		int playernv=0;
		bool ready=false;
		int TotalTIM=0;
		int LapTIM = 0;
		int BestLapTIM = 0;
		int WaysPassedv = 0;
		int Lapv = 0;
		int distv=0;
		
		// Floats travel as ints scaled by 10000, keeping four decimals: 12.34567 s is sent as
		// 123456 and read back as 12.3456. Values past about 214748 don't fit an int. The read
		// branch must serialize the fields in the same order as the write branch.
		if(stream.isWriting){
			playernv=playern;
			ready=clientready;
			TotalTIM=(int) (TotalTime *10000);
			LapTIM = (int)(LapTime * 10000);
			BestLapTIM = (int)(BestLapTime * 10000);
			distv =  (int)(distancia * 10000);
			WaysPassedv = WaysPassed;
			Lapv = Lap;
			stream.Serialize(ref playernv);
			stream.Serialize(ref ready);
			stream.Serialize(ref TotalTIM);
			stream.Serialize(ref LapTIM);
			stream.Serialize(ref BestLapTIM);
	
			stream.Serialize(ref WaysPassedv);
			stream.Serialize(ref Lapv);
			stream.Serialize(ref distv);
		}
		else{
				stream.Serialize(ref playernv);
				stream.Serialize(ref ready);
				stream.Serialize(ref TotalTIM);
				stream.Serialize(ref LapTIM);
				stream.Serialize(ref BestLapTIM);
				stream.Serialize(ref WaysPassedv);
				stream.Serialize(ref Lapv);
				stream.Serialize(ref distv);
				playern= playernv;
				clientready=ready;
				TotalTime=TotalTIM/10000f;
				LapTime = LapTIM/10000f;
				BestLapTime = BestLapTIM/10000f;
				distancia = distv/10000f;
				WaysPassed = WaysPassedv;
				Lap =Lapv;
			}
	}
	void Update () {
		// Spawns the local car once and caches its timer. Until then off stays null and the copy
		// below is skipped.
		if(networkView.isMine && onetime==false && playern>-1)
		{
			onetime=true;
			ist.StartCar(playern);
			off=(OficialTimer) ist.mycar.GetComponent("OficialTimer");
		}
		if(networkView.isMine && off!=null)
		{
			TotalTime=off.TotalTime;
			LapTime =off.LapTime;
			BestLapTime=off.BestLapTime;
			WaysPassed = off.WaysPassed;
			Lap = off.Lap;
			distancia = off.distancia;
			off.position=position;
		}
	}
	public bool ThisisMine()
	{
		if(networkView.isMine)
			return true;
		else
			return false;
		
	}
	public void Setindexa(int index)
	{
		if(Network.player==networkView.owner)
			playern=index;
		else
			networkView.RPC("Setindex",networkView.owner,index);
	}
	public void GetOut()
	{
		if(Network.player==networkView.owner)
			Network.Disconnect();
		else
			networkView.RPC("GetOutnet",networkView.owner);
	}
	public void SetPosicaoA(int pos){
		// Once a positive position is held, only the same value gets through. With position 2, a
		// call with 3 returns early, while position 0 accepts any value.
		if(position>0 && this.position!=pos){
		return;
		}	
		if(Network.player==networkView.owner){
			position=pos;
		}
		else{
			networkView.RPC("SetPosicao",networkView.owner,pos);
			return;
		}
	}
	public void SetFinished(){
		// A second call returns at once. On a non-owner, finish is set locally right after the RPC
		// so this guard also stops repeats there.
		if(finish==true)
			return;
		if(Network.player==networkView.owner)
		{
			finish=true;
			off.finish=true;
		}
		else
		{
			networkView.RPC("terminei",networkView.owner);
			finish=true;
		}
	}
	public void SetReady()
	{
		networkView.RPC("Ready",RPCMode.AllBuffered);
	}
	[RPC]
	public void Setindex(int index)
	{
		playern=index;
	}
	[RPC]
	public void GetOutnet()
	{
		Network.Disconnect();
	}
	[RPC]
	void Ready()
	{
		clientready=true;
	}
	[RPC]
	public void SetPosicao(int pos){
		position=pos;
	}
	[RPC]
	public void terminei(){
		finish=true;
		off.finish=true;
	}
	
	public int CompareTo(object obj) {
        if (obj == null)  return 1;
         
		CommonData otherData = (CommonData)obj;
        
		// An infinite LapTime sorts after every other entry. Finished players then come first,
		// ordered by lower TotalTime. Unfinished players follow, ordered by more laps, then more
		// waypoints passed, then smaller distancia. Example: A on lap 3 against B on lap 2 gives
		// -1, so A ranks ahead.
		if (LapTime == float.PositiveInfinity)
		{
			if (LapTime == otherData.LapTime) return 0; 
			else return 1; 
		}
		if (otherData.LapTime == float.PositiveInfinity)
 		{
			return -1;
		}
		
		if (finish == true)
		{
			if (otherData.finish == false) return -1; 
			
			if (otherData.TotalTime > TotalTime) return -1; 
			else if (otherData.TotalTime < TotalTime) return 1; 
		}
		else
		{
			if (otherData.finish == true) return 1; 
			
			if (otherData.Lap > Lap) return 1; 
			if (otherData.Lap < Lap) return -1; 
			
			if (otherData.WaysPassed > WaysPassed) return 1; 
			if (otherData.WaysPassed < WaysPassed) return -1; 
			
			//equal LapCount so now check distance to waypoint
			if (otherData.Lap == Lap && otherData.WaysPassed == WaysPassed && otherData.distancia < distancia) return 1; 
			if (otherData.Lap == Lap && otherData.WaysPassed == WaysPassed && otherData.distancia > distancia) return -1; 
			if (otherData.Lap == Lap && otherData.WaysPassed == WaysPassed && otherData.distancia == distancia) return 0; 
		}
		return 0;
    }
}
