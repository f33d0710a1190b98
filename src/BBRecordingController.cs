/*
 * Records the player's position and rotation once per physics step into fixed-size arrays, while
 * replaying ghost cars from their own arrays at the same rate. startRecording begins both
 * recording and replay, and stopRecording ends both. executeSaveRaceData writes position,
 * rotation, colour and skill arrays to files named from the player identifier and race index, then
 * uploads the four files. Upload successes are counted: four before an 18-second timer fires
 * report success, otherwise the timer reports a network error.
 */
using UnityEngine;
using System.Collections;

public class BBRecordingController : MonoBehaviour {
	
	public Transform[] ghostStartingPosition;  
	
	[System.Serializable]
	public struct WorldBestPlayerStruct{
		public string worldBestUniqueID;
		public string worldBestNick;
		public float worldBestTime;
		public string worldBestCountry;
		[HideInInspector] public Vector3[] ghostCarData_POS;
		[HideInInspector] public Quaternion[] ghostCarData_ROT;
		public GameObject car;
		public GameObject carInfoHud;
		public Color[] carColors;
		public int[] skill;
	}
	
	/// <summary>
	/// Sized in Awake to BBStaticVariable.i_currentGostPlayersNumber; replay reads the car and the
	/// two sample arrays of each entry it uses.
	/// </summary>
	[HideInInspector] public WorldBestPlayerStruct[] worldBestPlayerStruct;
	

	public GameObject ghostPlayerCarPrefab;  
	
	//we can select the player to record or we defautl pick the one with the tag player
	public Transform playerToRecord;
	
	//test identifier
	public bool useFakeIdentifier = true;
	/// <summary>
	/// Used when useFakeIdentifier is true, which is the default, for the position and rotation
	/// file names; BBPostScore also posts it as the player id.
	/// </summary>
	public string fakePlayerUniqueIdentifier = "1234567890";
	
    //read & write
	private string currentPlayerUniqueIdentifier_POS;
	private string currentPlayerUniqueIdentifier_ROT;
	private string currentPlayerUniqueIdentifier_COL;
	private string currentPlayerUniqueIdentifier_SKI;

	//recording flag
	private bool recorData = false;
	private bool useGhostPlayerData = false;
	
	//frame counter
	private int frameCounterRecord = 0;
	private int frameCounterRecordGhostCar = 0;
	
	//player temp data
	private Vector3[] _tempPlayerPOS;
	private Quaternion[] _tempPlayerROT;
	
	//result upload web
	private int resultControllerUploadWebData;

	private void Awake () {
		//fill the worldbest player number datastuct
		worldBestPlayerStruct = new WorldBestPlayerStruct[BBStaticVariable.i_currentGostPlayersNumber];
		
		//build the temp data array
		Debug.Log("------------------------BBStaticVariable.i_currentRaceArraySize----------------------->>>>>>>>>>>> : " + BBStaticVariable.i_currentRaceArraySize);
		
		// Each array holds one sample per FixedUpdate step, so its length caps recording time: at
		// a 0.02 s physics step, 3000 entries cover 60 seconds.
		_tempPlayerPOS = new Vector3[BBStaticVariable.i_currentRaceArraySize];
		_tempPlayerROT = new Quaternion[BBStaticVariable.i_currentRaceArraySize];
	}
	
	
	
	private void Start () {
		//if this its not asigned go for the default player
		if (!playerToRecord){
			// Without an assigned transform, a GameObject tagged Player must exist when Start
			// runs.
			playerToRecord = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
		}	
		
		//setup player idenifier
		setPlayerIdentifierData();
		
	}
	
	private void FixedUpdate () {
		//record pos and rot data
		if (recorData && frameCounterRecord < BBStaticVariable.i_currentRaceArraySize){
			_tempPlayerPOS[frameCounterRecord] = playerToRecord.position;
			_tempPlayerROT[frameCounterRecord] = playerToRecord.rotation;
			frameCounterRecord ++;
		}	
		
		//move the ghost car
		if (useGhostPlayerData && frameCounterRecordGhostCar < BBStaticVariable.i_currentRaceArraySize){
			// Replays entries 0 to activeGhostNumber - 2: with activeGhostNumber 3,
			// worldBestPlayerStruct[0] and [1] move. Each replayed entry needs at least
			// i_currentRaceArraySize samples, because the shared index runs up to that size.
			for (int i=0; i < GetComponent<BBGetBestWorldPlayers>().activeGhostNumber - 1; i++){
				worldBestPlayerStruct[i].car.transform.position = worldBestPlayerStruct[i].ghostCarData_POS[frameCounterRecordGhostCar]; 
				worldBestPlayerStruct[i].car.transform.rotation = worldBestPlayerStruct[i].ghostCarData_ROT[frameCounterRecordGhostCar];
			}
			frameCounterRecordGhostCar ++;
		}
	}
	
	private void startRecording(){
		Debug.Log("[BBRecordingController][+++++startRecording+++++]");
		recorData = true;
		//also if we have ghost player record only 1 ghost player
		if (GetComponent<BBGetBestWorldPlayers>().activeGhostNumber -1 > 0){
			useGhostPlayerData = true;
		}
	}
	
	/// <summary>
	/// The position and rotation saves are awaited. The colour and skill saves are started without
	/// waiting, but each writes its file before its first yield, so all four files exist before the
	/// uploads start.
	/// </summary>
	private IEnumerator _stopRecording(){
	
		
	// 	------------------POS--------------------------
		yield return StartCoroutine(saveVector3Array(currentPlayerUniqueIdentifier_POS,_tempPlayerPOS));
		yield return new WaitForEndOfFrame();
	// 	------------------ROT--------------------------
		yield return StartCoroutine(saveQuaternionArray(currentPlayerUniqueIdentifier_ROT,_tempPlayerROT));	
		yield return new WaitForEndOfFrame();
		
	//  ----------------COLORS--------------------------
		Color[] colArray = BBSavedDataController.loadColorArray("PlayerCarLocalColor");
		StartCoroutine(saveColorArray(currentPlayerUniqueIdentifier_COL,colArray));	
		yield return new WaitForEndOfFrame();
	// ----------------SKILL---------------------------
		int[] skillArray = new int[] {
									PlayerPrefs.GetInt("skillRaceDoneCounter"),
									BBStaticVariable.selectedCarCode,
									0,
									0,
									0
									}; 
		
		StartCoroutine(saveIntArray(currentPlayerUniqueIdentifier_SKI,skillArray));	
		
		// For each of the four uploads the file name and the upload id are the same string, and
		// all go to the current race's save URL and table.
		uploadVector3ToWeb(currentPlayerUniqueIdentifier_POS,currentPlayerUniqueIdentifier_POS,BBStaticVariable.s_currentSaveRecorted_URL,BBStaticVariable.s_currentSaveRecorted_TABLEName);
		yield return new WaitForEndOfFrame();
		uploadQuaternionToWeb(currentPlayerUniqueIdentifier_ROT,currentPlayerUniqueIdentifier_ROT,BBStaticVariable.s_currentSaveRecorted_URL,BBStaticVariable.s_currentSaveRecorted_TABLEName);
		yield return new WaitForEndOfFrame();
		uploadColor(currentPlayerUniqueIdentifier_COL,currentPlayerUniqueIdentifier_COL,BBStaticVariable.s_currentSaveRecorted_URL,BBStaticVariable.s_currentSaveRecorted_TABLEName);
		yield return new WaitForEndOfFrame();
		uploadIntArray(currentPlayerUniqueIdentifier_SKI,currentPlayerUniqueIdentifier_SKI,BBStaticVariable.s_currentSaveRecorted_URL,BBStaticVariable.s_currentSaveRecorted_TABLEName);
		yield return new WaitForEndOfFrame();
	}

	
	// invoked by other
	private void checkForWebUploadResult(){
		Debug.Log("checkForWebUploadResult$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$checkForWebUploadResult");
		BBStaticVariable.networkErrorOnWebUpload();
	}

	public void executeSaveRaceData(){
		// The Invoke is an 18-second timeout: uploadFileToWebResult cancels it after four
		// successes, and if it fires first it reports a web-upload network error.
		Invoke("checkForWebUploadResult",18f);
		resultControllerUploadWebData = 0;
		StartCoroutine(_stopRecording());
	}

	private void stopRecording(){
		Debug.Log(System.DateTime.Now + " [BBRecordingController][------------------stopRecording-----------------]" + "frameCounterRecord : " + frameCounterRecord);
		// Only stops sampling and replay; the arrays and counters keep their values until
		// executeSaveRaceData saves them.
		recorData = false;
		useGhostPlayerData = false;
	} 
	
	
	
    private void uploadColor(string filename, string id ,string _url, string tableName){
		 StartCoroutine(BBSavedDataController.uploadFileToWeb (filename,id,_url,tableName,gameObject));
    }

	private void uploadIntArray(string filename, string id ,string _url, string tableName){
		 StartCoroutine(BBSavedDataController.uploadFileToWeb (filename,id,_url,tableName,gameObject));
    }
	
	private void uploadVector3ToWeb(string filename, string id ,string _url, string tableName){
		 StartCoroutine(BBSavedDataController.uploadFileToWeb (filename,id,_url,tableName,gameObject));
    }

	private void uploadQuaternionToWeb(string filename, string id ,string _url, string tableName){
		 StartCoroutine(BBSavedDataController.uploadFileToWeb (filename,id,_url,tableName,gameObject));
    }
	
	//	RECORDING
	private IEnumerator saveIntArray(string testFile, int[] param){
		BBSavedDataController.save(param,testFile, BBSavedDataController.Mode.Overwrite);
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator saveColorArray(string testFile, Color[] param){
		BBSavedDataController.save(param,testFile, BBSavedDataController.Mode.Overwrite);
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator saveQuaternionArray(string testFile, Quaternion[] param){
		BBSavedDataController.save(param,testFile, BBSavedDataController.Mode.Overwrite);
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator saveVector3Array(string testFile, Vector3[] param){
		BBSavedDataController.save(param,testFile, BBSavedDataController.Mode.Overwrite);
		yield return new WaitForEndOfFrame();
	}

	
	//SET PLAYER DATA
	private void setPlayerIdentifierData(){
		// With useFakeIdentifier set, id "abc" and race index "5", positions go to "abc_5_POS".
		// Colour and skill names use the device identifier in both branches. Only the non-fake
		// branch stores the device identifier in PlayerPrefs for BBPostScore.
		if(useFakeIdentifier){
			currentPlayerUniqueIdentifier_POS = fakePlayerUniqueIdentifier + "_" + BBStaticVariable.s_currentRaceIDX + "_POS";
			currentPlayerUniqueIdentifier_ROT = fakePlayerUniqueIdentifier + "_" + BBStaticVariable.s_currentRaceIDX + "_ROT";
			currentPlayerUniqueIdentifier_COL = SystemInfo.deviceUniqueIdentifier + "_" + BBStaticVariable.s_currentRaceIDX + "_COL";
			currentPlayerUniqueIdentifier_SKI = SystemInfo.deviceUniqueIdentifier + "_" + BBStaticVariable.s_currentRaceIDX + "_SKI";
		}else{
			currentPlayerUniqueIdentifier_POS = SystemInfo.deviceUniqueIdentifier + "_" + BBStaticVariable.s_currentRaceIDX + "_POS";
			currentPlayerUniqueIdentifier_ROT = SystemInfo.deviceUniqueIdentifier + "_" + BBStaticVariable.s_currentRaceIDX + "_ROT";
			currentPlayerUniqueIdentifier_COL = SystemInfo.deviceUniqueIdentifier + "_" + BBStaticVariable.s_currentRaceIDX + "_COL";
			currentPlayerUniqueIdentifier_SKI = SystemInfo.deviceUniqueIdentifier + "_" + BBStaticVariable.s_currentRaceIDX + "_SKI";
			PlayerPrefs.SetString("MY_UNIQUE_IDENTIFIER",SystemInfo.deviceUniqueIdentifier);
		}
	}
	
	/// <summary>
	/// Failed uploads are logged but not counted, so only four successful uploads reach the
	/// threshold; otherwise the pending timer reports the error.
	/// </summary>
	private void uploadFileToWebResult(bool res){
		if (res){
			resultControllerUploadWebData = resultControllerUploadWebData + 1;
		}
		
		Debug.Log (System.DateTime.Now + " BBRecordingController [uploadFileToWebResult] result : " + res + " : " + resultControllerUploadWebData );
		
		// Successes are counted again from zero for each save.
		if (resultControllerUploadWebData >= 4){
			CancelInvoke("checkForWebUploadResult");
			BBStaticVariable.networkSuccesUploadGhostData();
		}
	}
}
