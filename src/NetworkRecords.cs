/*
 * Submits the player's best lap on the current track to an online score service and opens the
 * records scene. SendRecord starts a form POST and sets sent; Update then polls the request until
 * it fails or finishes. ViewRecord hands the track and lap to NetworkRecordsView through that
 * class's static fields.
 */
using UnityEngine;

public class NetworkRecords : MonoBehaviour
{
    private string hashStr = "YOUR_HASH_SECRET";
    private string addScoreURL = "http://scores.example/games/htr/addscore_htr_android2.php";
    
    private WWW toPost;

    private bool sent;
    public static string bestLap;
    public GameObject sendRecordBtn;
    
    // Use this for initialization
    void Start ()
    {
        toPost = null;
        sent = false;       
    }
    
    void SendRecord()
    {
        WWWForm form = new WWWForm();
        // The form carries the escaped name, the lap from the static bestLap, an MD5 of hashStr,
        // the device identifier, the track, the equipped car body name, the part numbers from
        // Equipamentos and the country. The plataforma field is added only on Android and iPhone.
        form.AddField("name", WWW.EscapeURL(MainScript.PlayerName));
        form.AddField("score", bestLap);
        form.AddField("hash", HTRUtils.Md5Sum(hashStr));
        form.AddField("ip", SystemInfo.deviceUniqueIdentifier);
        form.AddField("track", HTRUtils.GetTrackName(Application.loadedLevelName));
        
        form.AddField("NomeDaBolha", MainScript.nomesCarrosBD[MainScript.Equipamentos[0]]); //nome da carenagem escolhida
        form.AddField("chassi", MainScript.Equipamentos[1]); //numero do chassi escolhido
        form.AddField("motor", MainScript.Equipamentos[8]); //numero do motor escolhido
        form.AddField("pneu", MainScript.Equipamentos[4]); //numero do pneu escolhido
		form.AddField("country",WWW.EscapeURL(MainScript.PlayerCountryCode));
        
        if (Application.platform == RuntimePlatform.Android)
        {
            form.AddField("plataforma", "Android");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            form.AddField("plataforma", "iphone");           
        }
        
        toPost = new WWW(addScoreURL, form);
        sent = true;        
    }
    
	// Update is called once per frame
    void Update ()
    {   
        if (sent)
        {
            // The error is checked before isDone. Either outcome clears sent, but only success
            // hides the send button.
            if (toPost.error != null)
            {
                Debug.Log(toPost.error);
                sent = false;
            }
            else if (toPost.isDone)
            {
                Debug.Log("enviado!");
                sent = false;
                sendRecordBtn.SetActiveRecursively(false);
            }
        }      
    }

    void ViewRecord()
    {
        NetworkRecordsView.trackName = Application.loadedLevelName;
        NetworkRecordsView.bestLap = bestLap;
        LoadingManager.nextLevel = "Records";
        Application.LoadLevel (MainScript.loading);
    }
}
