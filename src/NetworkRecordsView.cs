/*
 * Shows the online leaderboard for one track. Start converts trackName, asks LeaderboardManager
 * for the board along with bestLap, and shows a wait message. Update polls the transaction state
 * until it ends, then fills the table rows or shows an error. Row buttons pass a record to
 * RecordViewer, and Back returns to the scene the player came from.
 */
using UnityEngine;
using System.Collections;

public class NetworkRecordsView : MonoBehaviour
{
	public GameObject tabela;
	
	private bool requested;
	public static string bestLap;
	public static string trackName;
	
	private string trackNameBD;
	
	private LeaderboardManager leaderboard;
	private ArrayList recordList;
	
	private RecordViewer recordViewer;
	
	public GameObject AvisoPane; 
	public SpriteText AvisoMsg;
	
	// Use this for initialization
	void Start ()
	{
		requested = false;
		trackNameBD = HTRUtils.GetTrackName(trackName);
		leaderboard = LeaderboardManager.GetInstance();
		
		// A null lap is sent as "0". Back treats "0" as a visit from the records menu rather than
		// from a race.
		if (NetworkRecordsView.bestLap == null)
		{
			NetworkRecordsView.bestLap = "0";	
		}
		
		leaderboard.Leaderboard(trackNameBD, NetworkRecordsView.bestLap);
		requested = true;		
		
		recordViewer = this.GetComponent<RecordViewer>();
		
		// Update loading aviso msg
		AvisoMsg.Text  = "CONNECTING TO THE\nLEADERBOARD\nPLEASE WAIT...";		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (requested)
		{
			LeaderboardManager.SMStates state = leaderboard.GetTransactionState();
			switch (state)
			{
				case LeaderboardManager.SMStates.TRANSACTION_FINISHED_OK:
					requested =false;
					recordList = leaderboard.GetLeaderboard();
					FillLeaderBoardInfo();					
					
					// Hide loading aviso
					AvisoPane.transform.position = new Vector3(10000f, 10000f, 10000f);
				
					break;
						
				// Any kind of resquest error
				case LeaderboardManager.SMStates.TRANSACTION_FINISHED_NOK:
				case LeaderboardManager.SMStates.TRANSACTION_FINISHED_TIMEOUT:
				case LeaderboardManager.SMStates.TRANSACTION_FINISHED_FAILED:
				{
					requested = false;
					AvisoMsg.Text  = "THERE WAS AN ERROR\nCONNECTING TO THE\nLEADERBOARD. PLEASE\nTRY AGAIN LATER.";
					break;
				}			
			}			
		}	
	}
	
	void FillLeaderBoardInfo()
	{
		// Fills as many rows as both the table's child count and the record count allow. Rows are
		// children named "1", "2" and so on, each holding name, best lap, position and icon
		// children. The player's own record is coloured yellow and all others white.
		int n = Mathf.Min(tabela.transform.GetChildCount(), recordList.Count);
		Transform[] lines = new Transform[n];
		
		for (int i = 0; i < n; i++)
		{	
			lines[i] = tabela.transform.FindChild((i+1).ToString());
			
			//fill name
			SpriteText nameTxt = lines[i].FindChild("name").GetComponent<SpriteText>();
			
			Record r = (recordList[i] as Record);
			nameTxt.Text = r.GetName();
			
			Color c = r.IsPlayer() ? Color.yellow : Color.white;
			nameTxt.SetColor(c);
			
			//fill score
			SpriteText scoreTxt = lines[i].FindChild("best lap").GetComponent<SpriteText>();
			scoreTxt.Text = r.GetScore();
			scoreTxt.SetColor(c);
			
			//fill position
			SpriteText posTxt = lines[i].FindChild("pos.").GetComponent<SpriteText>();
			posTxt.Text = r.GetPosition();
			posTxt.SetColor(c);
			
			//fill car
			GameObject icone = lines[i].FindChild("icone").gameObject;	
			
			if (icone != null)
			{
				// Places a copy of the record's car icon object at the row's icon slot and parents
				// it there.
				GameObject iconeCar = (GameObject)Instantiate(r.GetCarIconeGameObject(), icone.transform.position, icone.transform.rotation);
				iconeCar.transform.parent = icone.transform;
			}
		}
	}
	
	/// <summary>
	/// ViewPlace01 to ViewPlace08 map to list indices 0 to 7.
	/// </summary>
	void ViewPlace01()
	{
		ViewRecord(0);
	}
	
	void ViewPlace02()
	{
		ViewRecord(1);	
	}
	
	void ViewPlace03()
	{
		ViewRecord(2);	
	}
	
	void ViewPlace04()
	{
		ViewRecord(3);	
	}
	
	void ViewPlace05()
	{
		ViewRecord(4);	
	}
	
	void ViewPlace06()
	{
		ViewRecord(5);	
	}
	
	void ViewPlace07()
	{
		ViewRecord(6);	
	}
	
	void ViewPlace08()
	{
		ViewRecord(7);	
	}
	
	void ViewRecord(int idx)
	{
		recordViewer.UpdateRecordInfo(recordList[idx] as Record);
	}
	
	void Back()
	{
        // The third character of the converted track name, '1', '2' or '3', picks the tier. With a
        // lap of "0" the player goes to that tier's records selection, otherwise to its track
        // selection. Any other character leads to the menu.
        bool bestLapZero = bestLap.Equals("0");

        switch (trackNameBD.ToCharArray()[2]) {
            case '1':
                if (bestLapZero)
                    LoadingManager.nextLevel = "TrackRecordsSelectionNovice";
                else
                    LoadingManager.nextLevel = "TrackselectionNovice";
            break;
            
            case '2':
                if (bestLapZero)
                    LoadingManager.nextLevel = "TrackRecordsSelectionAdvanced";
                else
                    LoadingManager.nextLevel = "TrackselectionAdvanced";
            break;
                
            case '3':
                if (bestLapZero)
                    LoadingManager.nextLevel = "TrackRecordsSelectionPro";
                else
                    LoadingManager.nextLevel = "TrackselectionPro";
            break;

            default:
                LoadingManager.nextLevel = "Menu";
            break;
        }

		// Subtracts the tier offset from the scene's track number. Example: "Pista08" with
		// categoriaAjuste 6 gives track 2 within the tier.
		TrackLoad.numerodapista = MainScript.getIndex(trackName) - MainScript.categoriaAjuste;
		Application.LoadLevel(MainScript.loading);
	}
	
	void BackToBoard()
	{
		recordViewer.back();
	}
}
