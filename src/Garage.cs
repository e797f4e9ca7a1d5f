/*
 * Runs the garage shop screen. Each frame it reads which item page the sub-panel managers show,
 * previews the resulting stats on three sliders, and labels that page's price, buy and equip
 * buttons. Panel indices are 1-based, so an item's slot in the MainScript ownership arrays is the
 * page index minus one. Buy methods spend MainScript.grana and set an ownership flag. Equip
 * methods copy the slot into MainScript.Equipamentos (0 body, 1 chassis, 4 wheel, 8 engine) and
 * respawn the preview car. Back saves all of this to PlayerPrefs before leaving for the menu.
 */
using UnityEngine; 
			public class Garage : MonoBehaviour {
	/// <summary>
	/// Prices by body slot; the three leading zeros show as FREE and match the three bodies Start
	/// flags as owned.
	/// </summary>
	private int [] precoCarros = {0,0,0, 40000, 60000, 70000, 90000, 200000, 300000, 500000, 500000, 500000, 500000};
	private int [] precoMoedas = {30000,70000,160000,350000,1000000,2000000};
	/// <summary>
	/// Shared price list for the chassis, engine and wheel pages; slot 0 is free, like the part of
	/// each kind that Start grants.
	/// </summary>
	private int [] precoOutros = {0, 3000, 10000, 25000, 50000};
	public UIPanelManager panelManager;
	public UISlider grip, handling, speed; 
	public UIPanelManager carpanel;
	public SpriteText  precoCar,equipCar,buyCar;
	public GameObject unlockCar;
	
	public UIPanelManager wheelpanel;
	public SpriteText  precoWheel,equipWheel,buyWheel;
	public GameObject unlockWheel;
	
	public UIPanelManager motorpanel;
	public SpriteText  precoMotor,equipMotor,buyMotor;
	public GameObject unlockMotor;
	
	
	public UIPanelManager chassipanel;
	public SpriteText  precoChassi,equipChassi,buyChassi;
	public GameObject unlockChassi;	
	
	public UIPanelManager Coinspanel;
	public SpriteText precoCoins,Coins;
	public GameObject  CarroPlayer;
	
	public GameObject atual;
	public GameObject [] carrosplayers;
	acelera acc;
	/// <summary>
	/// Holds the panel shown before NO MONEY opened, so BackB can return to it.
	/// </summary>
	string painelAnterior;
	public GameObject UnlockInPopUp;
	public GameObject PopUpMessage;
	public GameObject PopUpBack;
	
	/// <summary>
	/// Assigns the layer to the object and then, depth first, to every descendant.
	/// </summary>
	void SetLayerRecursively (GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		foreach (Transform child in obj.transform) {
			SetLayerRecursively (child.gameObject, newLayer);
		}
	}
	/// <summary>
	/// The car is spawned before the starter items are flagged; the spawn only reads
	/// Equipamentos[0].
	/// </summary>
	void Start (){
		IntanciaCar();
		MainScript.Carenagem[0] = true;
		MainScript.Carenagem[1] = true;
		MainScript.Carenagem[2] = true;
		MainScript.Chassi[0] = true;
		MainScript.Motor[0] = true;
		MainScript.Roda[0] = true;	
		audio.volume = MainScript.volumemusic;
	}
	
	/// <summary>
	/// Replaces the preview car. It removes the old car and its acc.sombra, then instantiates the
	/// prefab picked by Equipamentos[0] at the CarroPlayer anchor. The new car is made kinematic so
	/// physics leaves it still, and parented so the turntable rotation in Update carries it.
	/// </summary>
	public void IntanciaCar(){
		if(acc) Destroy(acc.sombra);
		Destroy(atual);
		atual = (GameObject)Instantiate(carrosplayers[MainScript.Equipamentos[0]],CarroPlayer.transform.position,CarroPlayer.transform.localRotation);
		atual.rigidbody.isKinematic= true;
		atual.transform.parent = CarroPlayer.transform;
		acc = atual.GetComponent<acelera>();
        acc.onlinemode = true;
        acc.player = true;
	}
	/// <summary>
	/// Takes a 1-based page index. Page 4 of precoCarros reads pr[3] = 40000, and page 1 reads 0
	/// and shows FREE. An index past the end is clamped, so page 9 of precoOutros shows 50000.
	/// </summary>
	void setprice (SpriteText preco, int index, int[] pr)
	{
		if (index > pr.Length) index = pr.Length;
		preco.Text = ( pr[index-1] <= 0  ) ? "FREE" : string.Empty + pr[index-1];		
	}
	/// <summary>
	/// Turns each label green when the slot is owned or is the one stored in
	/// Equipamentos[equipindex], and puts the unlock button at z -200.
	/// </summary>
	void setLabels (SpriteText buy,SpriteText equipCar,bool[] b, int index, int equipindex, GameObject btnUnlock,bool showUnlockInAll)
	{	
		buy.Text = ( b[index] ) ? "BOUGHT" : "BUY";
		buy.color = ( b[index] ) ? Color.green : Color.white ;		
		
		equipCar.Text = ( MainScript.Equipamentos[equipindex] == index ) ? "EQUIPED" : "EQUIP";
		equipCar.color = ( MainScript.Equipamentos[equipindex] == index ) ? Color.green : Color.white ;		
		
		Vector3 temp = btnUnlock.transform.localPosition;
		temp.z = -200f;
		btnUnlock.transform.localPosition = temp;
	}
				
	void Update (){
		
		if(CarroPlayer){
			CarroPlayer.transform.RotateAround(atual.transform.up, Time.deltaTime /6);
		}
		
		
		// Starts from the equipped slots; the switch swaps in the page being browsed, so the
		// sliders preview an item before it is equipped.
		float backWheel = MainScript.Equipamentos[4], backChassi = MainScript.Equipamentos[1], backCar = MainScript.Equipamentos[0], backMotor = MainScript.Equipamentos[8];		
				
		switch(panelManager.CurrentPanel.index){
			case 2: backCar = carpanel.CurrentPanel.index-1;break;
			case 3:backChassi = chassipanel.CurrentPanel.index-1;break;
			case 4:backMotor = motorpanel.CurrentPanel.index-1;break;
			case 5:backWheel = wheelpanel.CurrentPanel.index-1;break;
		}
		
		// These are floats, so halves are exact: chassis 2, engine 1 and body 3 give (1 + 1 + 1) /
		// 11.2 + 3 / 35, about 0.354.
		speed.Value = (1 + backChassi/2 + backMotor)/8f/1.4f + (backCar/35);
		handling.Value = (1 + backChassi + backMotor/2)/8f/1.4f + (backCar/35);
		// Equipamentos[5] and [6] are ints, so they are halved by integer division before the sum
		// is divided by 15.
		grip.Value = (1 + backChassi + backWheel  + backWheel  + MainScript.Equipamentos[5]/2  + MainScript.Equipamentos[6]/2)/15f;
		
		
		bool onBack = false;
		if(Input.GetKeyDown(KeyCode.Escape)){
			onBack = true;
		}
		
		// Escape on the main GARAGE page leaves the scene; on an item page below, it returns to
		// GARAGE instead.
		if(panelManager.CurrentPanel.name == "GARAGE"){
			if(onBack){
				Back();
			}
		}
		
		
		
		if( carpanel.CurrentPanel ){		
			setprice(precoCar,carpanel.CurrentPanel.index, precoCarros);
			setLabels(buyCar,equipCar,MainScript.Carenagem,carpanel.CurrentPanel.index-1,0,unlockCar,true);					
			if(onBack){ panelManager.BringIn("GARAGE"); }
		}	
		
		if( wheelpanel.CurrentPanel ){			
			setprice(precoWheel,wheelpanel.CurrentPanel.index,precoOutros);
			setLabels(buyWheel,equipWheel,MainScript.Roda,wheelpanel.CurrentPanel.index-1,4,unlockWheel,false);			
			if(onBack){ panelManager.BringIn("GARAGE"); }
		}	
		
		if( motorpanel.CurrentPanel ){
			setprice(precoMotor,motorpanel.CurrentPanel.index,precoOutros);
			setLabels(buyMotor,equipMotor,MainScript.Motor,motorpanel.CurrentPanel.index-1,8,unlockMotor,false);			
			if(onBack){ panelManager.BringIn("GARAGE"); }
		}	
		
		if( chassipanel.CurrentPanel ){
			setprice(precoChassi,chassipanel.CurrentPanel.index,precoOutros);
			setLabels(buyChassi,equipChassi,MainScript.Chassi,chassipanel.CurrentPanel.index-1,1,unlockChassi,false);			
			if(onBack){ panelManager.BringIn("GARAGE"); }
		}			
		
		if( Coinspanel.CurrentPanel ){
			setprice(precoCoins,Coinspanel.CurrentPanel.index,precoMoedas);
			if(onBack){ panelManager.BringIn("GARAGE"); }
		}
		
		
		Coins.Text = MainScript.grana.ToString();	
		
		// The stats group's parent sits at z -130 on every main panel except indices 1, 6 and 7,
		// where it goes to -300.
		Vector3 positionSpeed = speed.transform.parent.position;
		positionSpeed.z = (panelManager.CurrentPanel.index != 1 && panelManager.CurrentPanel.index != 6  && panelManager.CurrentPanel.index != 7)
						? -130 : -300;
		 speed.transform.parent.position = positionSpeed;
	}
	
	/// <summary>
	/// Saves the equipment slots, all four ownership arrays and the coins, then loads
	/// MainScript.loading with Menu queued next.
	/// </summary>
	void Back ()
	{		
		PlayerPrefsX.SetIntArray("Equipamentos" , MainScript.Equipamentos);
		PlayerPrefsX.SetBoolArray("Carenagem", MainScript.Carenagem);
		PlayerPrefsX.SetBoolArray("Chassi", MainScript.Chassi);
		PlayerPrefsX.SetBoolArray("Roda", MainScript.Roda);
		PlayerPrefsX.SetBoolArray("Motor" , MainScript.Motor);
		PlayerPrefs.SetInt("grana", MainScript.grana);
		LoadingManager.nextLevel = "Menu";
		Application.LoadLevel(MainScript.loading);		
	}	
	
	/// <summary>
	/// Equips only an owned body; the three Equip methods below follow the same pattern for their
	/// own slot.
	/// </summary>
	void SetCar(){
		if(MainScript.Carenagem[carpanel.CurrentPanel.index-1]){
		MainScript.Equipamentos[0] = carpanel.CurrentPanel.index-1;
		IntanciaCar();}
	}
	void EquipChassi(){
		if(MainScript.Chassi[chassipanel.CurrentPanel.index-1]){
		MainScript.Equipamentos[1] = chassipanel.CurrentPanel.index-1;
		IntanciaCar();}
	}
	void EquipWheel(){
		if(MainScript.Roda[wheelpanel.CurrentPanel.index-1]){
		MainScript.Equipamentos[4] = wheelpanel.CurrentPanel.index-1;
		IntanciaCar();}
	}
	void EquipEngine(){
		if(MainScript.Motor[motorpanel.CurrentPanel.index-1]){
		MainScript.Equipamentos[8] = motorpanel.CurrentPanel.index-1;
		IntanciaCar();}
	}
	
	/// <summary>
	/// Fills slot 7 to 100 at 10 coins per missing point, so from 60 it costs 400; if coins fall
	/// short, nothing changes.
	/// </summary>
	void Refill(){
		int refill = (100-MainScript.Equipamentos[7])*10;
		if(refill <= MainScript.grana){
			MainScript.grana -= refill;
			MainScript.Equipamentos[7] = 100;			
		}
	}		
    int featuredAppOfferCounter = 0;
	/// <summary>
	/// The offer wall shows on every call. The full-screen featured offer is tried only when the
	/// counter is 0, and a success makes the next five calls skip it while counting down.
	/// </summary>
	void BuyCoins ()
	{
		print("show offers");		
        TapjoyManager.GetInstance().ShowOffers();

		if (featuredAppOfferCounter == 0) {
			if (TapjoyManager.GetInstance().ShowFeaturedAppFullScreen()) {
				featuredAppOfferCounter = 5;
			}
		} else if (featuredAppOfferCounter > 0) {			
			--featuredAppOfferCounter;	
		}
	}

	/// <summary>
	/// Already owned bodies are ignored. Otherwise the price is paid if affordable, or NO MONEY
	/// opens without the popup layout changes the part purchases make.
	/// </summary>
	void BuyCarro ()
	{
		int index = carpanel.CurrentPanel.index - 1;
		if( MainScript.Carenagem[index] )
		{			
			return;
		}
		
		if ( MainScript.grana >= precoCarros[index] )
		{
			MainScript.grana -= precoCarros[index];
			MainScript.Carenagem[index] = true;					
		}else {
				painelAnterior = panelManager.CurrentPanel.name;
				panelManager.BringIn("NO MONEY");
			}
	}
	
	void BuyChassi ()
	{
		int index = chassipanel.CurrentPanel.index-1;
		if( MainScript.Chassi[index] )
		{			
			return;
		}
		
		if ( MainScript.grana >= precoOutros[index] )
		{
			MainScript.grana -= precoOutros[index];
			MainScript.Chassi[index] = true;					
		}else {
		
			// If the previous chassis is not owned, the unlock part and message go to z -200 and
			// the back button to x 0. Otherwise they go to z -11 and the button to x -56.
			// BuyEngine and BuyWheel repeat this for their own arrays.
			bool showUnlockWithNoMoney = MainScript.Chassi[index-1] == false;
			Vector3 temp = this.UnlockInPopUp.transform.localPosition;
			temp.z = (showUnlockWithNoMoney)
					  ? -200 : -11;			
			this.UnlockInPopUp.transform.localPosition = temp;
			
			temp = PopUpMessage.transform.localPosition;
			temp.z = (showUnlockWithNoMoney)
					  ? -200 : -11;			
			PopUpMessage.transform.localPosition = temp;
			
			
			temp = PopUpBack.transform.localPosition;
			temp.x = (showUnlockWithNoMoney)
					  ? 0 : -56;			
			PopUpBack.transform.localPosition = temp;
			
				painelAnterior = panelManager.CurrentPanel.name;
				panelManager.BringIn("NO MONEY");
			}
	}
	void BuyEngine ()
	{
		int index = motorpanel.CurrentPanel.index-1;
		if( MainScript.Motor[index] )
		{			
			return;
		}		
		if ( MainScript.grana >= precoOutros[index] )
		{
			MainScript.grana -= precoOutros[index];
			MainScript.Motor[index] = true;					
		}else {
			
				bool showUnlockWithNoMoney = MainScript.Motor[index-1] == false;
				Vector3 temp = this.UnlockInPopUp.transform.localPosition;
				temp.z = (showUnlockWithNoMoney)
						  ? -200 : -11;			
				this.UnlockInPopUp.transform.localPosition = temp;
				
				temp = PopUpMessage.transform.localPosition;
				temp.z = (showUnlockWithNoMoney)
						  ? -200 : -11;			
				PopUpMessage.transform.localPosition = temp;
				
				
				temp = PopUpBack.transform.localPosition;
				temp.x = (showUnlockWithNoMoney)
						  ? 0 : -56;			
				PopUpBack.transform.localPosition = temp;
			
				painelAnterior = panelManager.CurrentPanel.name;
				panelManager.BringIn("NO MONEY");
			}
	}
	
	void BuyWheel ()
	{
		int index = wheelpanel.CurrentPanel.index-1;
		if( MainScript.Roda[index] )
		{			
			return;
		}		
		if ( MainScript.grana >= precoOutros[index] )
		{
			MainScript.grana -= precoOutros[index];
			MainScript.Roda[index] = true;					
		}else {
			bool showUnlockWithNoMoney = MainScript.Roda[index-1] == false;
			Vector3 temp = this.UnlockInPopUp.transform.localPosition;
			temp.z = (showUnlockWithNoMoney)
					  ? -200 : -11;			
			this.UnlockInPopUp.transform.localPosition = temp;
			
			temp = PopUpMessage.transform.localPosition;
			temp.z = (showUnlockWithNoMoney)
					  ? -200 : -11;			
			PopUpMessage.transform.localPosition = temp;
			
			
			temp = PopUpBack.transform.localPosition;
			temp.x = (showUnlockWithNoMoney)
					  ? 0 : -56;			
			PopUpBack.transform.localPosition = temp;
			
				painelAnterior = panelManager.CurrentPanel.name;
				panelManager.BringIn("NO MONEY");
			}
	}
	
	/// <summary>
	/// Returns from NO MONEY to the panel recorded when it opened.
	/// </summary>
	public void BackB ()
	{
		panelManager.BringIn(painelAnterior);		
	}
}
