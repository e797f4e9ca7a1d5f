/*
 * Submits a track and best lap to an online leaderboard and parses the reply, as a singleton
 * created on first use and polled by its caller. Leaderboard() clears old data and enters the
 * LEADERBOARD state. Each GetTransactionState() call in that state creates the POST once, then
 * checks it until the state becomes OK, NOK, FAILED or TIMEOUT (after 30 seconds). Replies are
 * records ended by #end#, each a ;-separated list of name=value pairs.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;

public class LeaderboardManager
{
	// define possible client states
	public enum SMStates
	{	
		INITIAL = 0,
		LEADERBOARD = 1,
		TRANSACTION_FINISHED_OK = 2,
		TRANSACTION_FINISHED_NOK = 3,
		TRANSACTION_FINISHED_TIMEOUT = 4,
		TRANSACTION_FINISHED_FAILED = 5,
		TRANSACTION_FINISHED_INVALID_INPUT = 6,
		TRANSACTION_FINISHED_INVALID_HASH = 7
	}
	
	// Defines the possible values that can be returned from the server
	public static string FIELD_ERROR = "error";
	public static string FIELD_IDENTIFIER = "identifier";
	public static string FIELD_TRACK = "track";
	public static string FIELD_SCORE = "score";
	public static string FIELD_HASH = "hash";
	public static string FIELD_PLATAFORMA = "plataforma";
	
	// url to get the leaderboard of an specific track
	private const string LEADERBOARD_URL = "http://www.qubyteinteractive.example/games/htr/smLeaderboard.php";
	
	// define the timeout of a request in seconds
	private static int MAX_REQUEST_TIME = 30;
	
	// string to define when a request is terminated
	private static string PROTO_END = "#end#";
	
	// Standard singleton instance
	private static LeaderboardManager _instance;
	
	// Current client state
	private SMStates transactionState;
	
	// request to send the message to the server
	private WWW _submit;
	
	// Current fields to be send
	private string _track;
	private string _score;

	// Store when a request is sent
	private float _startTime;
	
	// Store received leaderboard
	private ArrayList _leaderboard;
			
	// Standard singleton constructor
	private LeaderboardManager()
	{
		// Every later assignment comes from ParseLeaderboardRequest, which always returns a list,
		// so GetLeaderboard never returns null.
		_leaderboard = new ArrayList();
		this._submit = null;
		this._track = null;
		this._score = null;
		transactionState = SMStates.INITIAL;
	}
	
	/*
	 * Parses content received in a request and returns an array list of Objects defined
	 * in the class Record.
	 * @param content The response to the leaderboard query
	 */
	private ArrayList ParseLeaderboardRequest(string content)
	{
		ArrayList parsedContents = new ArrayList();
		if(content != null)
		{
			// For example, "a=1;b=2#end#c=3#end#x" yields two Records, one holding a and b and one
			// holding c. Trailing text without #end# is dropped, and fields without '=' are
			// skipped.
			int pos = content.IndexOf(PROTO_END);
			while(pos >= 0)
			{
				string record = content.Substring(0, pos);
				Record obj = new Record();
				string[] fields = record.Split(new Char [] {';'});
				foreach(string field in fields)
				{
					int pos2 = field.IndexOf('=');
					if(pos2 >= 0)
					{
						// Only the first '=' splits a field, so a value may itself contain '='.
						string fieldName = field.Substring(0, pos2).Trim();
						string fieldValue = field.Substring(pos2+1).Trim();
						obj.PopulateObject(fieldName, fieldValue); 
					}
				}
				parsedContents.Add(obj);
				content = content.Substring(pos + PROTO_END.Length);
				pos = content.IndexOf(PROTO_END);
			}
		}
		return parsedContents;
	}
	
	/*
	 * Check the status of leaderboard request and update state variable.
	 */
	private void CheckingLeaderboard()
	{	
		// Request is not created until timeout or finished.
		CreateSubmit(LEADERBOARD_URL);		
		
		// CreateSubmit does nothing while a request exists, so repeated polls reuse one request.
		if (_submit.isDone) //has returned from the net
		{
			if (_submit.error == null)
			{		
				Encoding enc = System.Text.Encoding.UTF8;
				_leaderboard = ParseLeaderboardRequest(enc.GetString(_submit.bytes));
				// An empty body counts as OK with no rows. A non-empty body that yields no records
				// counts as FAILED.
				if(_leaderboard.Count > 0 || (enc.GetString(_submit.bytes) != null && enc.GetString(_submit.bytes).Equals(string.Empty)))
				{
					transactionState = SMStates.TRANSACTION_FINISHED_OK;
				}
				else
				{
					transactionState = SMStates.TRANSACTION_FINISHED_FAILED;
				}
			}
			else
			{
				transactionState = SMStates.TRANSACTION_FINISHED_NOK;
			}
			_submit = null;
		}	
		else //verify timeout
		{
			if(IsRequestTimeout())
			{
				transactionState = SMStates.TRANSACTION_FINISHED_TIMEOUT;
				_submit.Dispose();
				_submit = null;
			}
		}
	}
	
	/*
	 * Checks if the current request has been inactive for more than MAX_REQUEST_TIME.
	 */
	private bool IsRequestTimeout()
	{	
		// Counts from when the request was built, not from any later activity.
		return (Time.time-_startTime) > MAX_REQUEST_TIME;
	}
	
	
	/*
	 * Buid a message to be send in a request
	 * @param url The url where the message should be send from
	 */
	private void CreateSubmit(string url)
	{	
		// 	only creates request if it doesn't exist yet
		if (_submit == null)
		{
			WWWForm form = new WWWForm();
			
			//put your encryped userID
			form.AddField (FIELD_IDENTIFIER,HTRUtils.Encrypt(WWW.EscapeURL(iPhoneSettings.uniqueIdentifier)));
			//put your encryped appID
			form.AddField (FIELD_HASH,HTRUtils.Encrypt(WWW.EscapeURL(HTRUtils.Md5Sum("YOUR_APP_KEY"))));
			
			// Track and score are sent only when non-null. Before sending, each is passed through
			// EscapeURL and then HTRUtils.Encrypt.
			if (_track != null){
				form.AddField(FIELD_TRACK,HTRUtils.Encrypt(WWW.EscapeURL(_track)));
			}
			
			if (_score != null){
				form.AddField(FIELD_SCORE,HTRUtils.Encrypt(WWW.EscapeURL(_score)));
			}
			// Only Android sends the platform field.
			if(Application.platform == RuntimePlatform.Android)
				form.AddField(FIELD_PLATAFORMA,"Android");

			
			// Set together with the request, so the timeout counts from here.
			_startTime = Time.time;
			_submit = new WWW(url, form);
		}
	}
	
	/*
	 * Cleans all fields variables
	 */
	private void CleanAllFields()
	{
		_submit = null;
		_track = null;
	    _score = null;
		_leaderboard.Clear();
	}
	
	/*
	 * Standard singleton method
	 */
	public static LeaderboardManager GetInstance()
	{
		if (_instance == null)
			_instance = new LeaderboardManager();
		
		return _instance;
	}
	
	public void Leaderboard(string track, string bestLap)
	{
		// Drops any unfinished request, so the next poll builds a new one with the new track and
		// score.
		CleanAllFields();
		_leaderboard.Clear();
		
		//clean old transactionState
		transactionState = SMStates.INITIAL;
	
		_track = track;
		_score = bestLap; 
		
		transactionState = SMStates.LEADERBOARD;
	}
	
	/*
	 * update & get the current state of the client. 
	 */
	public LeaderboardManager.SMStates GetTransactionState()
	{	
		switch (transactionState)
		{
			// Only LEADERBOARD does work. INITIAL and every finished state just return the stored
			// value.
			case SMStates.INITIAL:
				break;
			case SMStates.LEADERBOARD:
				CheckingLeaderboard();
				break;
		}
		return transactionState;
	}
	
	
	/*
	 * Return the Leaderboard sent.
	 * The leaderboard is represented by an arraylist of record objects
	 */
	public ArrayList GetLeaderboard()
	{
		// Returns the live list: the next Leaderboard() call empties it, and a completed request
		// replaces it rather than filling it.
		return _leaderboard;
	}
}
