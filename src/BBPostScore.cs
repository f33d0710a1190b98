/*
 * Exchanges scores with a score server through HTTP POST forms. getBestScoreMessage fetches the
 * best entry of a table into BBGameController.worldBestData and then refreshes that controller's
 * starting info panel. postScoreMessage and postScoreMessageForAI send the nickname, score,
 * country and unique id to a table. Outcomes reach callers through the postScoreResult field,
 * which they read after yielding on the returned coroutine, and through BBStaticVariable
 * network-error calls. The controller reference is looked up by tag in Start, so a best-score
 * request must not begin before Start has run.
 */
using UnityEngine;
using System.Collections;

public class BBPostScore : MonoBehaviour {
	/// <summary>
	/// Raw text of the last best-score reply, kept as strings; only worldBestData on the controller
	/// receives the parsed float score.
	/// </summary>
	[HideInInspector] 
	public string bestScore;
	[HideInInspector] 
	public string bestNick;
	[HideInInspector] 
	public string bestCountry;
	[HideInInspector] 
	public string bestIniqueId;
	private BBGameController _BBGameController;
    /// <summary>
    /// True only after a post got the reply "done". Set false on errors and when postScoreMessage
    /// skips a score that is not an improvement; left unchanged when the nickname contains
    /// "Anonymous".
    /// </summary>
    [HideInInspector]
    public bool postScoreResult;

	private string URLPostScore = "http://www.scoreserver.example/formulaworldchallenge_2/postScore_dinamic.php";
	private string URLGetBestScore = "http://www.scoreserver.example/formulaworldchallenge_2/getBestScore.php";

	private void Start () {
		_BBGameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameController>();	
	}

	private void Update () {
	}

	public void getBestScoreMessage(string _table){
			StartCoroutine(getBestScore(_table));
	}

	/// <summary>
	/// Every path ends in setStaringInfoPanel, so the panel is refreshed whether the request fails,
	/// returns nothing or returns a record; only the failure path also calls
	/// networkErrorOnPostScore.
	/// </summary>
	private IEnumerator getBestScore(string _table){

		string _url = URLGetBestScore;

        WWWForm form = new WWWForm();
        form.AddField("mytable", _table);
        WWW www = new WWW(_url, form);
        yield return www;

		if (!string.IsNullOrEmpty(www.error)){
			Debug.Log("best score " + "************ ERROR ************ " + www.error);
			_BBGameController.setStaringInfoPanel();
			BBStaticVariable.networkErrorOnPostScore();
		}else{
			Debug.Log("best score " + "************ SUCCESS ************ " + www.text + " length : " + www.text.Length);
			string worldBestValue = www.text;
			// An empty reply, or one exactly three characters long, counts as no record and leaves
			// worldBestData as it was. Otherwise the reply must hold at least four colon-separated
			// fields: "81.25:Nick:IT:id7" gives score 81.25, nick Nick, country IT and id id7.
			if (!string.IsNullOrEmpty(worldBestValue) && worldBestValue.Length != 3){
				string[] worldBestFields;
				worldBestFields = worldBestValue.Split(':');
				bestScore = worldBestFields[0];
				bestNick = worldBestFields[1];
				bestCountry = worldBestFields[2];
				bestIniqueId = worldBestFields[3];
				// The server writes the score with a dot, whatever the device's culture.
				_BBGameController.worldBestData._score = float.Parse (worldBestFields[0], System.Globalization.CultureInfo.InvariantCulture);
				_BBGameController.worldBestData.nickName = worldBestFields[1];
				_BBGameController.worldBestData.counryCode = worldBestFields[2];
				_BBGameController.worldBestData.bestIniqueId = worldBestFields[3];
				_BBGameController.setStaringInfoPanel();
			}else{
				_BBGameController.setStaringInfoPanel();
			}
		}	
	}


	/// <summary>
	/// Posts with no comparison against the saved local best, and PostScoreForAI never updates that
	/// best afterwards, unlike postScoreMessage.
	/// </summary>
	public IEnumerator postScoreMessageForAI(float score, string _table){
		Debug.Log ("*** postScoreMessageForAI *** score - saved :" + score + " - " + BBStaticVariable.f_currentLocalPlayerBestScore);
		yield return StartCoroutine(PostScoreForAI(PlayerPrefs.GetString("PlayerNickName"),score, _table));
	}

	private IEnumerator PostScoreForAI(string name, float score, string _table){
		string uniqueID = string.Empty;

		// A nickname containing "Anonymous" sends nothing. An empty nickname does not match, so it
		// is posted further down under the name "Anonymous".
		if(name.Contains("Anonymous")){
		}else{
		
			// BBRecordingController.setPlayerIdentifierData stores the device identifier under
			// this key when it is not using its fake identifier.
			uniqueID = PlayerPrefs.GetString("MY_UNIQUE_IDENTIFIER");
			
			string country = PlayerPrefs.GetString("countryCode");
			// An unset country is posted as "XX", so the field is never empty.
			if (string.IsNullOrEmpty(country)){
				country = "XX";
			}
			
			string newURL = URLPostScore;
			if (string.IsNullOrEmpty(newURL)){
				Debug.LogError ("Error during post score url is NULL");
				yield return null;
			}
			//post score save
			string _name = name;
			if (string.IsNullOrEmpty(_name)){_name = "Anonymous";}
			// Invariant culture keeps a dot as the decimal mark, e.g. 80.5 is sent as "80.5" and
			// not "80,5", matching how getBestScore parses replies.
			string _score = score.ToString(System.Globalization.CultureInfo.InvariantCulture);
			Debug.Log ("[PostScore] AI [PostScore] name : score : country : URL " + _name + " - " + score + " - " + country  + "-" + newURL + "-" + uniqueID + "-" +  Application.loadedLevelName);
			
            WWWForm form = new WWWForm();
            form.AddField("name", _name);
            form.AddField("score", _score);
            form.AddField("country", country);
            form.AddField("uniqueid", uniqueID);
            form.AddField("mytable", _table);
            WWW www = new WWW(newURL, form);
            yield return www;	        
			if (string.IsNullOrEmpty(www.error)){
				// Only the exact body "done" counts as success; any other body is a failure even
				// when there is no transport error.
				if (www.text == "done"){
					print ("post score OK");
					postScoreResult = true;
				}else{
					print ("There was an error posting the high score: " + www.text);
					postScoreResult = false;
					BBStaticVariable.networkErrorOnPostScore();
				}
			}else{
				print ("There was an error posting the high score: " + www.error);
				postScoreResult = false;
				BBStaticVariable.networkErrorOnPostScore();
			}
		}
	}

	//        POST SCORE PUBLIC     __________________________________________________
	public IEnumerator postScoreMessage(float score, string _table){ //worldbest or bbrecord or BCS
		Debug.Log ("***postScoreMessage*** score - saved :" + score + " - " + BBStaticVariable.f_currentLocalPlayerBestScore);
			// Posts only when the score is below the saved local best or when no best is saved yet
			// (zero). With a saved 82.5, a score of 80.1 is posted and 83.0 is not.
			if (score < BBStaticVariable.f_currentLocalPlayerBestScore || BBStaticVariable.f_currentLocalPlayerBestScore == 0){
				yield return StartCoroutine(PostScore(PlayerPrefs.GetString("PlayerNickName"),score, _table));
			}else{
				postScoreResult = false;
			}
	}

	//        POST SCORE -- CORE     __________________________________________________
	private IEnumerator PostScore(string name, float score, string _table){
		string uniqueID = string.Empty;

		if(name.Contains("Anonymous")){
		}else{
		
			// Needs a GameObject tagged RecordingController carrying BBRecordingController. With
			// its fake identifier on, the post uses the same id that names the recorded position
			// and rotation files.
			if(GameObject.FindGameObjectWithTag("RecordingController").GetComponent<BBRecordingController>().useFakeIdentifier){
				uniqueID = GameObject.FindGameObjectWithTag("RecordingController").GetComponent<BBRecordingController>().fakePlayerUniqueIdentifier;
			}else{
				uniqueID = PlayerPrefs.GetString("MY_UNIQUE_IDENTIFIER");
			}
			
			string country = PlayerPrefs.GetString("countryCode");
			if (string.IsNullOrEmpty(country)){
				country = "XX";
			}
			
			string newURL = URLPostScore;
			if (string.IsNullOrEmpty(newURL)){
				Debug.LogError ("Error during post score url is NULL");
				yield return null;
			}
			//post score save
			string _name = name;
			if (string.IsNullOrEmpty(_name)){_name = "Anonymous";}
			string _score = score.ToString(System.Globalization.CultureInfo.InvariantCulture);
			Debug.Log ("[PostScore][PostScore] name : score : country : URL " + _name + " - " + score + " - " + country  + "-" + newURL + "-" + uniqueID + "-" +  Application.loadedLevelName);
			
			WWWForm form = new WWWForm();
			form.AddField("name", _name);
			form.AddField("score", _score);
			form.AddField("country", country);
			form.AddField("uniqueid", uniqueID);
            form.AddField("mytable", _table);
            WWW www = new WWW(newURL, form);
            yield return www;	        
			if (string.IsNullOrEmpty(www.error)){
				if (www.text == "done"){
					print ("post score OK");
					postScoreResult = true;
					// Only a confirmed post raises the local best, so a failed post leaves the
					// next attempt compared against the old value.
					BBStaticVariable.f_currentLocalPlayerBestScore = score;
				}else{
					print ("There was an error posting the high score: " + www.text);
					postScoreResult = false;
                    BBStaticVariable.networkErrorOnPostScore();
				}
			}else{
				print ("There was an error posting the high score: " + www.error);
				postScoreResult = false;
				BBStaticVariable.networkErrorOnPostScore();
			}
		}
	}
}
