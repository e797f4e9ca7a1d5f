/*
 * Ranks the cars each physics step and ends the race. Offline, it sorts the OficialT array it
 * shares with Instanciador and writes 1-based positions. When the player finishes, it marks every
 * car finished and sets Instanciador.Finished. Online, only the server ranks the CommonData
 * entries, and it calls finishRace once all of them are finished.
 */
using UnityEngine;
using System;using System.Collections;

public class PositionControl : MonoBehaviour 
{
	Instanciador inst;
	InstanciadorNetwork inet;
	ServerControl serv;
	public OficialTimer[] CarrosT;
	public CommonData[] CData;
	public int maxvoltas=5;
	// Use this for initialization
	void Start () 
	{maxvoltas=4;
		inst = this.gameObject.GetComponent<Instanciador>();
		inet = this.gameObject.GetComponent<InstanciadorNetwork>();
		serv = (ServerControl) FindObjectOfType(typeof(ServerControl));
		if(inst!=null)
		{
			CarrosT = inst.OficialT;
			MainScript.ultimoindexplayer = inst.playercar;	
		}
		if(serv!=null)
		{
			CData = serv.players;
			MainScript.ultimoindexplayer = inet.playercar;	
			// A disabled entry written into empty player slots. It counts as finished, with
			// infinite times and Lap -1.
			nil = new GameObject().AddComponent<CommonData>();
			nil.enabled = false;
			nil.TotalTime=Mathf.Infinity;
			nil.BestLapTime=Mathf.Infinity;
			nil.Lap=-1;
			nil.LapTime=Mathf.Infinity;
			nil.finish=true;
		}	
	}
	private CommonData nil;
	private bool entrou;
	// Update is called once per frame
	void FixedUpdate () 
	{
		// Ranking is skipped while the game is paused or slowed.
		if(Time.timeScale<1)
			return;
		if(inst!=null)
		{
			for(int i = 0; i < CarrosT.Length; i ++)
			{
				if(CarrosT[i].Lap>maxvoltas)
					CarrosT[i].finish = true;
			}
			
			Array.Sort(CarrosT);
			
			for(int i = 0; i < CarrosT.Length; i ++)
			{
				CarrosT[i].position = i+1;
			}
			
			int counter = 0;
			for(int i = 0; i < CarrosT.Length; i++)
			{
				if(CarrosT[i].finish)
					counter ++;
			}
				if(inst.player.finish && entrou==false)
			{
				//acho o que da certo eh o do online todos pararem e acabar com a corrida quando chuegar o player
				float tempominimo=-1;
				for(int i = 0; i < CarrosT.Length; i ++)
				{
					CarrosT[i].finish=true;
					// Walks the sorted array so that TotalTime always rises. Times of 50 then 40
					// (or 50 again) become 50 then 51, which keeps the progress order once every
					// car is marked finished.
					if(CarrosT[i].TotalTime<=tempominimo && tempominimo>0)
					{		
						print("aconteceu");
						CarrosT[i].TotalTime=tempominimo+1.0f;
						
						
					}
					tempominimo=CarrosT[i].TotalTime;
				}
				entrou=true;
				
				inst.Finished = true;
			}
		}
		else
		{
			networkFrame();
		}
	}
	
	void networkFrame()
	{
		if(serv!=null && inet.countdown<=0.0f)
		{
			// Only the server, or a game with no network, goes on.
			if(Network.isClient)return;
			bool terminou = false;
			for(int i =0; i<CData.Length; i ++)
			{
				if(!CData[i])
				{
					CData[i] = nil;
				}
			}
			for(int i = 0; i < CData.Length; i ++)
			{
				if(CData[i].Lap>maxvoltas)
				{
					if(!CData[i])continue;
					if(CData[i]!=nil)
					CData[i].SetFinished();
					terminou = true;
				}
			}
			if(Network.isServer)
			{
				Array.Sort(CData);
				
				for(int i = 0; i < CData.Length; i ++)
				{
					CData[i].position = i+1;
					if(CData[i]!=nil)
					CData[i].SetPosicaoA(i+1);
				}
			}
			int counter = 0;
			for(int i = 0; i < CData.Length; i++)
			{
				if(CData[i].finish)
					counter ++;

			}
			// The race ends only when every slot, filled ones included, is finished and some car
			// passed the lap limit in this step.
			if(counter >= CData.Length)
			{
				if(terminou)
				{
					float tempominimo = -1;
					for(int i = 0; i < CData.Length; i ++)
					{
						if(CData[i]!=nil)
						{
							CData[i].SetFinished();
							if(CData[i].TotalTime<=tempominimo && tempominimo>0)
							{
								CData[i].TotalTime=tempominimo+1.0f;
							}
							tempominimo=CData[i].TotalTime;
						}
					}
					serv.finishRace();
					
				}
			}
		}
	}
}
