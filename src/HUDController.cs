/*
 * Drives the in-race HUD and the end-of-race podium. Each unpaused frame turns the pointer's
 * height into throttle for the player's car, shows speed and lap data from the OficialTimer, and
 * pauses on Escape. When the follow camera reaches mode 3, the podium runs once: it saves better
 * lap times and placings, awards coins and decides whether the next-track button stays. The other
 * methods are button handlers that set Time.timeScale and load scenes through the loading scene.
 */
using UnityEngine;

public class HUDController : MonoBehaviour {
				
	public int position;
		
	public UISlider velocimeterdigi, acelerador, volante;	
	public Transform volantinho;
	
	public SpriteText Nitro,Lap,Position,TotalTime,BestLap,CurrLap,BestLapFim;
	public acelera Playercar;
	public OficialTimer PlayerStatus;
	public GameObject Dpad;
	public UIButton menuTemp;
	public FolowCar cam;
	public UIPanelManager manager;
	public GameObject pai,next,record;
	
	public SpriteText moedasGanhasPosicao, moedasGanhasRecord, moedasGanhasTotal;
	void Start (){
	
		if(MainScript.controle){			
			Dpad.SetActiveRecursively(false);	
			}	
		
		if(record){
			record.SetActiveRecursively(false);
		}
		
		print(Application.loadedLevelName);
		
		// Removing ChangeCam from each radio button's method name leaves its camera number, so
		// ChangeCam2 is checked when cameraSec is 2.
		UIRadioBtn[] cb = FindSceneObjectsOfType(typeof(UIRadioBtn)) as UIRadioBtn[];
		foreach (UIRadioBtn c in cb)
		{
			string ver = c.methodToInvoke.Replace("ChangeCam",string.Empty);			
			if(ver.Equals(string.Empty + MainScript.cameraSec))
			{				
				c.Value = true;
			}else {
				c.Value = false;				
			}
		}
	 }	
	
	bool fim = false;
	
	void Update ()
	{		
		if(Playercar  == null) return;
		
		if(Time.timeScale > 0){ 
			if(acelerador.GetKnob().controlState == UIButton.CONTROL_STATE.DISABLED){
				acelerador.GetKnob().SetControlState(UIButton.CONTROL_STATE.NORMAL);
				}
				
			if(Input.GetMouseButton(0)){
				// Height is scaled by 1/1.8 of the screen: on a 1080-pixel screen, y 300 gives 0.5
				// and anything above 600 caps at 1. On release, the throttle falls by deltaTime
				// each frame.
				float val =Input.mousePosition.y/(Screen.height/ 1.8f);
				if(val > 1){
					val = 1;
					}
				acelerador.Value=val ;
			}else{
				acelerador.Value -= Time.deltaTime;
			}
			Playercar.playeracell =acelerador.Value *1000;
			velocimeterdigi.Value = (Playercar.velocity /100);
			
			if(Input.GetKeyDown(KeyCode.Escape)){ 
				Pause(); 
				manager.BringIn("TELA PAUSE");
			}					
		}else {
			acelerador.GetKnob().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		
		
		if( menuTemp ){
			if(Playercar.energized){
				menuTemp.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
			}else{
				menuTemp.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
		
		if(PlayerStatus){
			if( !PlayerStatus.finish){
				BestLap.Text = HTRUtils.FmtTime( PlayerStatus.BestLapTime) ;				
				BestLapFim.Text = BestLap.Text;
				NetworkRecords.bestLap = BestLapFim.Text;
				CurrLap.Text = HTRUtils.FmtTime( PlayerStatus.LapTime) ;
				
			}
				
			// Lap shows within 1 to 4, and position shows 1 when the AI data is inactive.
			Lap.Text = (PlayerStatus.Lap < 1) ? "1" : ((PlayerStatus.Lap > 4) ? "4" : PlayerStatus.Lap.ToString());
			Position.Text = (PlayerStatus.IADATA.active) ? PlayerStatus.position.ToString() : "1";			
		}
		
		// fim makes this run once per scene; quick play skips the podium and returns to the menu.
		if(!fim && cam.cameran == 3){
			
			fim = true;
			if(MainScript.isQuickPlay) {
				Quit();
				return;
			}
			manager.BringIn("TELA PODIUM");
			int recordrecompensa =0, positionRecompensa = 0;			
			pai.SetActiveRecursively(false);
			int index = MainScript.getIndex(Application.loadedLevelName);
			if(index >=0 && !MainScript.isPlayerTrack){
				bool primeiraVez =false, zeraVezWorld =false, ganhoumundial = false;
			
				// A stored 0 means no time yet. A new best earns 100, 150 or 250 coins for
				// difficulty 0, 1 or 2, and nothing for other values.
				if( MainScript.MelhoresTempos[index] > PlayerStatus.BestLapTime || MainScript.MelhoresTempos[index] == 0){
					MainScript.MelhoresTempos[index] = PlayerStatus.BestLapTime;
					PlayerPrefsX.SetFloatArray("MelhoresTempos",MainScript.MelhoresTempos);				
					
					if(record){
						record.SetActiveRecursively(true);
					}
					
					//recompensa por quebrar record
					if(MainScript.dificuldade ==0){
						recordrecompensa = 100;
					}else if (MainScript.dificuldade == 1){
						recordrecompensa = 150;
					}else if (MainScript.dificuldade == 2){
						recordrecompensa = 250;
					}
				}	
				
				// Lower placings are better; only an improvement is saved and paid through
				// CoinsEarned.
				if(MainScript.Colocacoes[index] > PlayerStatus.position || MainScript.Colocacoes[index] == 0){
					MainScript.Colocacoes[index] = PlayerStatus.position;
					PlayerPrefsX.SetIntArray("Colocacoes",MainScript.Colocacoes);		
					 ganhoumundial = (index == 13 && MainScript.Colocacoes[index] == 1);
					positionRecompensa = MainScript.CoinsEarned(PlayerStatus.position,MainScript.dificuldade);
								
					
				}
				
				// Next stays only if the best placing is 1, and for track 13 only if that win came
				// in this race.
				if(MainScript.Colocacoes[index] != 1){
					next.SetActiveRecursively(false);					
				}else{
					if(index == 13){
						if(!ganhoumundial){
							next.SetActiveRecursively(false);												
						}										
					}
				}				
			}
			
			if(MainScript.isPlayerTrack){
				// Player-made tracks keep their record under the track name plus _record and never
				// offer a next track.
				float record= PlayerPrefs.GetFloat(TrackEditor.Pistanome+"_record");				
				if(record > PlayerStatus.BestLapTime || record == 0){
					PlayerPrefs.SetFloat(TrackEditor.Pistanome+"_record",PlayerStatus.BestLapTime);
					if(this.record!=null){
						this.record.SetActiveRecursively(true);
					}
				}			
				next.SetActiveRecursively(false);
			}
			
			
			
			moedasGanhasPosicao.Text = positionRecompensa.ToString();
			moedasGanhasRecord.Text = recordrecompensa.ToString();
			moedasGanhasTotal.Text = (recordrecompensa + positionRecompensa).ToString();
			
			MainScript.grana += recordrecompensa + positionRecompensa;
			PlayerPrefs.SetInt("grana",MainScript.grana);
			// With no reward at all, the whole coins total group is hidden.
			if(recordrecompensa == 0 && positionRecompensa == 0){
				moedasGanhasTotal.transform.parent.gameObject.SetActiveRecursively(false);
			}
					
		 }
 }

	void Volante ()
	{	
	
	}
		
	void NitroFire (){
		
	}
	
	/// <summary>
	/// Resume, quit, restart and next set Time.timeScale to 6; Pause sets 0, which Update treats as
	/// paused.
	/// </summary>
	void UnPause(){
		Time.timeScale = 6;
	}
	
	void Quit(){
		Time.timeScale = 6;
		LoadingManager.nextLevel = "Menu";
		Application.LoadLevel(MainScript.loading);
	}
	void Pause(){
		Time.timeScale = 0;
	}
	void Restart(){
		Time.timeScale = 6;
		LoadingManager.nextLevel = Application.loadedLevelName;
		Application.LoadLevel(MainScript.loading);
	}
	
	void Reslot(){
		
		// Only an active car asks its thiswayfolow to recover.
		if(Playercar.active){
				Playercar.thiswayfolow.recovery =true;
			}
	}
	
	void Next(){
		Time.timeScale = 6;
		LoadingManager.nextLevel = MainScript.getNext(Application.loadedLevelName);
		Application.LoadLevel(MainScript.loading);
	}
	
	void ChangeCam0(){
				
		MainScript.cameraSec = 0;	
		PlayerPrefs.SetInt("camera",MainScript.cameraSec);		
		
	}
	
	void ChangeCam1(){
		
		MainScript.cameraSec = 1;			
		PlayerPrefs.SetInt("camera",MainScript.cameraSec);		
		
	}
	
	void ChangeCam2(){
		
		MainScript.cameraSec = 2;			
		PlayerPrefs.SetInt("camera",MainScript.cameraSec);		
		
	}
}
