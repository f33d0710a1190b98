/*
 * Loads the best-player leaderboard for the current race and spawns ghost cars replaying those
 * players' recorded runs. Online, it posts the score table and limit, caches the reply in
 * PlayerPrefs per level group and race, and parses it into the recording controller's
 * worldBestPlayerStruct slots. It then starts four downloads per ghost (position, rotation,
 * colors, skill) and polls once a second until every download reports success or 18 ticks pass.
 * Offline, it reuses the cached reply and loads the ghost arrays without downloading. A failed
 * download tells the GameController and removes that ghost's data and score from the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class BBGetBestWorldPlayers : MonoBehaviour
{

	/// <summary>
	/// Endpoints for the leaderboard query, ghost data deletion and score deletion, all posted with
	/// WWWForm.
	/// </summary>
	private string UrlGetWorldBestPlayersScore = "http://www.gameserver.example/formulaworldchallenge_2/getBestFewPlayersScore.php";

	private string UrlDeleteOnGhostData = "http://www.gameserver.example/formulaworldchallenge_2/deleteOnGhostData.php";
	private string UrldeletePlayerScore = "http://www.gameserver.example/formulaworldchallenge_2/deletePlayerScore.php";

	[HideInInspector]
	public BBRecordingController _BBRecordingController;
	// chose to use best players ghosts or not
	private bool useBestPlayerGost = true;
	/// <summary>
	/// Counts download callbacks that reported success; the poller compares it against four per
	/// ghost.
	/// </summary>
	private int gotGhostDataDownloadedCounter = 0;
	/// <summary>
	/// Incremented once per polling tick; at 18 the poller gives up.
	/// </summary>
	private int timeOutCounter = 0;
	/// <summary>
	/// Number of ghosts actually parsed plus one, so code that loops over ghosts uses
	/// activeGhostNumber - 1.
	/// </summary>
	[HideInInspector]
	public int activeGhostNumber;
	
	// Use this for initialization
	void Start ()
	{
		_BBRecordingController = GetComponent<BBRecordingController>();
		
		if(BBStaticVariable.gotInternetReachability)
		{
			StartCoroutine(GetWorldBestPlayersScore());
		}else
		{
			// no internet 
			string localSaveID = "savedWorldBestValue_" + BBStaticVariable.i_currentLevelGroup.ToString()+"_"+ BBStaticVariable.i_currentRaceIDX.ToString();
			// The cache key has the form "savedWorldBestValue_<group>_<race>", for example
			// "savedWorldBestValue_2_5", and exists only after an earlier successful online fetch.
			if(PlayerPrefs.HasKey(localSaveID))
			{
				// offline event and correct data setted
				StartCoroutine(executeLocalGame ());
			}
			else
			{
				// problems -> show error message
				GameObject containerError = GameObject.Find("_EventMessageController").GetComponent<EventMessageController>().ErrorMessageContainer;
				// Without a cached leaderboard no race can be prepared offline, so only the error
				// container is shown.
				containerError.SetActive(true);
				containerError.transform.FindChild("TextErrorPrefix").GetComponent<Text>().text = "At least once a web connection needed!!";
			}
		}

	}

	private IEnumerator executeLocalGame ()
	{
		// Waiting one frame lets other components finish their Start before the recording
		// controller's slots are filled.
		yield return	new WaitForEndOfFrame();
			
		string[] blocchi = PlayerPrefs.GetString("savedWorldBestValue_" + BBStaticVariable.i_currentLevelGroup.ToString()+"_"+ BBStaticVariable.i_currentRaceIDX.ToString() ).Split('#');
		Debug.Log("blocchi Length: "+ blocchi.Length);
		activeGhostNumber = parseWorldBestBlocks(blocchi) + 1;

		
		
		StartCoroutine(loadLocalData ());
	}

	private int parseWorldBestBlocks (string[] blocchi)
	{
		// The ghost count is capped by both the number of player slots and the number of spawn
		// points, so neither array is indexed past its end.
		int maxGhosts = Mathf.Min(_BBRecordingController.worldBestPlayerStruct.Count(), _BBRecordingController.ghostStartingPosition.Count());
		int filled = 0;
		// Block 0 is whatever comes before the first '#' and is skipped. Each block split on ':'
		// needs at least five fields: [1] nickname, [2] time as an invariant-culture float, [3]
		// country code, [4] unique id. A malformed block is skipped without using a slot. For
		// example, "x#0:nickA:61.5:IT:abc#bad" fills slot 0 and returns 1.
		for (int b = 1; b < blocchi.Length && filled < maxGhosts; b++) {
			Debug.Log("dataBlock: "+ blocchi[b]+ "   x: " + filled);
			string[] dataBlock = blocchi[b].Split(':');
			float bestTime;
			if (dataBlock.Length < 5 || !float.TryParse(dataBlock[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out bestTime))
			{
				continue;
			}
			_BBRecordingController.worldBestPlayerStruct[filled].worldBestNick = dataBlock[1];
			_BBRecordingController.worldBestPlayerStruct[filled].worldBestTime = bestTime;
			_BBRecordingController.worldBestPlayerStruct[filled].worldBestCountry = dataBlock[3];
			_BBRecordingController.worldBestPlayerStruct[filled].worldBestUniqueID = dataBlock[4];
			filled++;
		}
		return filled;
	}

	private IEnumerator loadLocalData ()
	{
		// Yielding on the nested coroutine makes the loading screen and start button wait until
		// every ghost car has been spawned.
		yield return StartCoroutine(executeGhostArraySettings(activeGhostNumber-1));
		
		
		GameObject _loadingContainer = GameObject.Find("loadingContainer");
		if(_loadingContainer)
		{	
			_loadingContainer.SetActive(false);
		}
		GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameController>().ButtonSTART_RACE.SetActive(true);
	}

	private IEnumerator GetWorldBestPlayersScore()
	{ 				
		string _url = UrlGetWorldBestPlayersScore;
		
		WWWForm form = new WWWForm();
		form.AddField("mytable", BBStaticVariable.s_currentTABLEForScore);
		// The limit field asks the server for at most the configured number of ghost players; the
		// parser still caps what it uses.
		form.AddField("limit", BBStaticVariable.i_currentGostPlayersNumber );
		WWW www = new WWW(_url, form);
		yield return www;
		
		if (string.IsNullOrEmpty(www.error)) {		
				
			string worldBestValue = www.text;
			// The reply is cached before parsing, so a later offline session can rebuild the same
			// leaderboard.
			PlayerPrefs.SetString("savedWorldBestValue_" + BBStaticVariable.i_currentLevelGroup.ToString()+"_"+ BBStaticVariable.i_currentRaceIDX.ToString() , worldBestValue);
			Debug.Log ("best score ************ " + worldBestValue);
	
			
			if(useBestPlayerGost)
			{
				string[] blocchi = worldBestValue.Split('#');
				Debug.Log("blocchi Length: "+ blocchi.Length);
				activeGhostNumber = parseWorldBestBlocks(blocchi) + 1;
				
				// Polling starts after one second and repeats every second, whether or not any
				// downloads were started.
				InvokeRepeating("downloadGhostDataSuccessController",1,1);
				
				if(activeGhostNumber>1)
				{
			
					// Each ghost gets four download coroutines, and each success adds one to the
					// counter the poller checks.
					for (int i = 0; i < activeGhostNumber-1; i++) {

						StartCoroutine(downloadVector3(i));
						StartCoroutine(downloadQuaternion(i));
						StartCoroutine(downloadColors(i));
						StartCoroutine(downloadInt(i));
					}
				}
			}			
		
		} else 
		{
			// On a failed leaderboard request no ghosts are parsed and no polling starts, so no
			// ghost cars spawn.
			Debug.Log ("ERROR ----------> GetWorldBestPlayersScore : " + www.error);
			BBStaticVariable.networkErrorOnPostScore();
			
		}	
	}	

	private IEnumerator downloadColors(int ghostPlayerIDX)
	{

		// The file id is "<uniqueID>_<raceIDX>_COL", and the same string serves as the saved
		// filename and the server id. executeGhostArraySettings later loads the colors under the
		// same name.
		string fileAndID =	_BBRecordingController.worldBestPlayerStruct[ghostPlayerIDX].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_COL";	
		downloadColorFromWeb (BBStaticVariable.s_currentSaveRecorted_URL, fileAndID, fileAndID , BBStaticVariable.s_currentSaveRecorted_TABLEName);
		yield return	new WaitForEndOfFrame();
	}
	private IEnumerator downloadInt(int ghostPlayerIDX)
	{	
		string fileAndID =	_BBRecordingController.worldBestPlayerStruct[ghostPlayerIDX].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_SKI";	
		downloadIntFromWeb (BBStaticVariable.s_currentSaveRecorted_URL, fileAndID, fileAndID , BBStaticVariable.s_currentSaveRecorted_TABLEName);
		yield return	new WaitForEndOfFrame();
	}
	
	private IEnumerator downloadQuaternion(int ghostPlayerIDX)
	{
		string fileAndID =	_BBRecordingController.worldBestPlayerStruct[ghostPlayerIDX].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_ROT";
		downloadQuaternionFromWeb (BBStaticVariable.s_currentSaveRecorted_URL, fileAndID, fileAndID , BBStaticVariable.s_currentSaveRecorted_TABLEName);
		yield return	new WaitForEndOfFrame();		
	}

	private IEnumerator downloadVector3(int ghostPlayerIDX)
	{
				
		string fileAndID =	_BBRecordingController.worldBestPlayerStruct[ghostPlayerIDX].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_POS";
		downloadVector3FromWeb (BBStaticVariable.s_currentSaveRecorted_URL, fileAndID, fileAndID , BBStaticVariable.s_currentSaveRecorted_TABLEName);
		yield return	new WaitForEndOfFrame();
		
	}
	
	
	/// <summary>
	/// The four helpers below each start the same BBSavedDataController download; they differ only
	/// in name and caller.
	/// </summary>
	private void downloadColorFromWeb (string _url,string saveAsFilename,string id,string tableName )
	{
		StartCoroutine(BBSavedDataController.downloadFileFromPHP(_url,saveAsFilename,id,tableName));
	}
		
		
	private void downloadIntFromWeb (string _url,string saveAsFilename,string id,string tableName )
	{	
		StartCoroutine(BBSavedDataController.downloadFileFromPHP(_url,saveAsFilename,id,tableName));
	}
		
	private void downloadQuaternionFromWeb (string _url,string saveAsFilename,string id,string tableName )
	{
		StartCoroutine(BBSavedDataController.downloadFileFromPHP(_url,saveAsFilename,id,tableName));
	}

	private void downloadVector3FromWeb (string _url,string saveAsFilename,string id,string tableName )
	{
		StartCoroutine(BBSavedDataController.downloadFileFromPHP(_url,saveAsFilename,id,tableName));
	}
		
		
		
	private void gotDownloadGhostPlayerDataResult (string fileIDX)
	{
		Debug.Log("*************BBGetBestWorldPlayers********************gotDownloadGhostPlayerDataResult************ res : " + fileIDX + "  gotGhostDataDownloadedCounter : " + gotGhostDataDownloadedCounter  + " timeOutCounter : " + timeOutCounter);
			
		// A result containing "SUCCESS" counts toward completion. Any other result is treated as a
		// failed file id: the GameController is told the download failed, and that file's server
		// data is deleted.
		if(fileIDX.Contains("SUCCESS"))
		{
			
			gotGhostDataDownloadedCounter++;
			
		}
		else
		{
			GameObject.FindGameObjectWithTag("GameController").SendMessage ("downloadGhostDataResult", false, SendMessageOptions.DontRequireReceiver);
			StartCoroutine(executeCleanForGhostdata(fileIDX));
			
		}
	}		
	
	
	private void downloadGhostDataSuccessController ()
	{
	
		timeOutCounter++;

		if(timeOutCounter <18)
		{
			// Completion needs four successes per ghost, for example 12 for three ghosts. With no
			// ghosts the target is 0, so the first tick succeeds and spawning only removes the
			// spawn markers.
			if (gotGhostDataDownloadedCounter >= (activeGhostNumber-1) * 4) {	
				
				Debug.Log("XXXXXXXXXXXXXXXXXXXXXXXXXXX*************BBGetBestWorldPlayers********************downloadGhostDataSuccessController************ gotGhostDataDownloadedCounter : " + gotGhostDataDownloadedCounter);
				CancelInvoke("downloadGhostDataSuccessController");
					
				GameObject.FindGameObjectWithTag("GameController").SendMessage ("downloadGhostDataResult", true, SendMessageOptions.DontRequireReceiver);
				// This call is not awaited, unlike the offline path.
				StartCoroutine(executeGhostArraySettings(activeGhostNumber-1));			
				BBStaticVariable.networkSuccesDownloadedGhostData();
				
			}
		
		}else if ( timeOutCounter >= 18)
		{
			CancelInvoke("downloadGhostDataSuccessController");
		
			GameObject.FindGameObjectWithTag("GameController").SendMessage ("downloadGhostDataResult", false, SendMessageOptions.DontRequireReceiver);
					
		}
	}

	private IEnumerator executeGhostArraySettings (int ghostNumberToActivate)
	{
		Debug.Log("XXXXXXXXXXXXXXXXXXXXXXXXXXX*************executeGhostArraySettings********************executeGhostArraySettings************ executeGhostArraySettings ghostNumberToActivate : " + ghostNumberToActivate);
		
		
		// Loads all four arrays for each ghost under the same names used for download, waiting
		// 0.01 seconds between ghosts.
		for (int i = 0; i < ghostNumberToActivate; i++) {				
		
			string arrayPosName = _BBRecordingController.worldBestPlayerStruct[i].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_POS";
			string arrayRotName = _BBRecordingController.worldBestPlayerStruct[i].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_ROT";
			string arrayColName = _BBRecordingController.worldBestPlayerStruct[i].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_COL";
			string arrayIntName = _BBRecordingController.worldBestPlayerStruct[i].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_SKI";

			
			Vector3[] tmpArrayPOS = BBSavedDataController.loadVector3Array (arrayPosName);
			Quaternion[] tmpArrayROT = BBSavedDataController.loadQuaternionArray (arrayRotName);					


			
			_BBRecordingController.worldBestPlayerStruct[i].ghostCarData_POS = tmpArrayPOS;	
			_BBRecordingController.worldBestPlayerStruct[i].ghostCarData_ROT = tmpArrayROT;
			
			Color[] ghostCarColor = BBSavedDataController.loadColorArray(arrayColName);
			int[] ghostPlayerSkill = BBSavedDataController.loadIntArray(arrayIntName);
			
			_BBRecordingController.worldBestPlayerStruct[i].carColors = ghostCarColor;
			_BBRecordingController.worldBestPlayerStruct[i].skill = ghostPlayerSkill;

			yield return new WaitForSeconds(0.01f);

		}
				
		
		// Spawns each ghost at its matching spawn point and fills its HUD. The skill array must
		// hold at least two entries: [0] picks the skill icon and [1] is passed to setCarIdx.
		for (int i = 0; i < ghostNumberToActivate; i++) {	
			Transform startingPos = _BBRecordingController.ghostStartingPosition[i];
			_BBRecordingController.worldBestPlayerStruct[i].car = Instantiate(_BBRecordingController.ghostPlayerCarPrefab, startingPos.position, startingPos.rotation) as GameObject;		
			_BBRecordingController.worldBestPlayerStruct[i].carInfoHud = _BBRecordingController.worldBestPlayerStruct[i].car.transform.FindChild("carInfoHud").gameObject;
			
			_BBRecordingController.worldBestPlayerStruct[i].carInfoHud.transform.FindChild("RawImageCountry").GetComponent<RawImage>().texture = BBStaticVariable.getTextureByCountryCode(_BBRecordingController.worldBestPlayerStruct[i].worldBestCountry);
			_BBRecordingController.worldBestPlayerStruct[i].carInfoHud.transform.FindChild("TextPlayerName").GetComponent<Text>().text =	_BBRecordingController.worldBestPlayerStruct[i].worldBestNick;
			_BBRecordingController.worldBestPlayerStruct[i].carInfoHud.transform.FindChild("RawImageSkill").GetComponent<RawImage>().texture = BBStaticVariable.getSkillTexureByDoneNumber(_BBRecordingController.worldBestPlayerStruct[i].skill[0]);	
		
			_BBRecordingController.worldBestPlayerStruct[i].car.GetComponent<BBSetCatColors>().setCarIdx(_BBRecordingController.worldBestPlayerStruct[i].skill[1]);
		
			MeshRenderer logoRenderer=  _BBRecordingController.worldBestPlayerStruct[i].car.transform.FindChild("QuadGhostPlayerLogo").gameObject.GetComponent<MeshRenderer>();
			StartCoroutine(BBStaticVariable.setCustomLogoOnMesh(logoRenderer,_BBRecordingController.worldBestPlayerStruct[i].worldBestUniqueID));			
		}	
		
			// remove spawn dummies
		foreach (Transform startingPosition in _BBRecordingController.ghostStartingPosition) {
			// Every spawn marker is destroyed, including ones with no ghost assigned.
			Destroy(startingPosition.gameObject);
		}
	}		
		
	
	
	
	/// <summary>
	/// First deletes the ghost data file on the server. The player's score is deleted only if that
	/// request succeeds.
	/// </summary>
	public IEnumerator executeCleanForGhostdata (string fileIDX)
	{
		bool canDeletePlayerScore = false;
		string _url = UrlDeleteOnGhostData;
		
		WWWForm form = new WWWForm();
		form.AddField("table",BBStaticVariable.s_currentSaveRecorted_TABLEName);
		form.AddField("dataid", fileIDX );
	
		WWW www = new WWW(_url, form);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {		
	
			Debug.Log ("success data : " + www.text );
			
			canDeletePlayerScore = true;
		} else {
			Debug.Log("error : " + www.error);	
			BBStaticVariable.networkErrorOnPostScore();
		}		
		
		
			// Remove PLAYER SAVING
		if(canDeletePlayerScore)
		{
			// fileIDX must contain '_', or Substring(0, -1) throws. The player id is the text
			// before the first '_', so "abc_3_POS" gives "abc".
			string playerUID = fileIDX.Substring(0,fileIDX.IndexOf("_"));
			
			string _url2 = UrldeletePlayerScore;		
			WWWForm form2 = new WWWForm();
			form2.AddField("table",BBStaticVariable.s_currentTABLEForScore );
			form2.AddField("dataid",playerUID);
			
			WWW www2 = new WWW(_url2, form2);
			yield return www2;
			if (string.IsNullOrEmpty(www2.error)) {					
				Debug.Log ("success 2 data : " + www2.text );			
			} else {
			
				BBStaticVariable.networkErrorOnPostScore();
			}						
		
		}
	}
	
	
	// TEST
	private void ButtonTESTDELETE(GameObject go)
	{
		// Deletes the first ghost's position and rotation data on the server. Each coroutine also
		// deletes that player's score once its data request succeeds.
		string fileIDX1 =	_BBRecordingController.worldBestPlayerStruct[0].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_POS";
		string fileIDX2 =	_BBRecordingController.worldBestPlayerStruct[0].worldBestUniqueID + "_" + BBStaticVariable.s_currentRaceIDX + "_ROT";
		StartCoroutine(executeCleanForGhostdata(fileIDX1));
		StartCoroutine(executeCleanForGhostdata(fileIDX2));
	}			
	
}
