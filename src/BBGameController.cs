/*
 * Runs one race scene from loading to the result window. On Awake it requests the world best score
 * when online, or fills the starting info panel at once when offline. It then hides the start
 * button behind a loading panel; pressing the start button opens the gate and removes the info
 * panels. Each crossing of the start/finish line moves the race forward: the first starts the
 * timer and recording, later ones count laps, and the lap equal to the configured lap count stops
 * the car, marks the level done and either uploads the time or shows the result window. Shared
 * race settings come from the static BBStaticVariable class, and several methods here are reached
 * only by message name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using System;

public class BBGameController : MonoBehaviour {

	public GameObject[] toDeleteOnMobile;

	/// <summary>
	/// Holds the world best record shown on both panels; this class only reads it, so until it is
	/// assigned `_score` is 0 and the strings are null.
	/// </summary>
	public struct WorldBestData
	{
		public float _score;
		public string nickName;
		public string counryCode;
		public string bestIniqueId;
	}
	public WorldBestData worldBestData;

	public GameObject loadingContainer;

	public GameObject RaceDoneContainer;

	[HideInInspector]
	public bool isRaceStarted= false;
	[HideInInspector]
	public int lapsCounter=0;
	
	/// <summary>
	/// Time.time at the first crossing; Update derives currentTime from it, so currentTime stops
	/// changing once isRaceStarted turns false and holds the final race time.
	/// </summary>
	private float startTime = 0.0f;
	[HideInInspector]
	public float currentTime = 0.0f;

	private Text TextCurrentTime;
	private Text TextLapsCounter;


	[HideInInspector]
	public GameObject ButtonSTART_RACE;

	private CarController _playerCarController;

	/// <summary>
	/// Once set at the finish it is never cleared here, so Update keeps braking the player car
	/// every frame.
	/// </summary>
	private bool stopCar = false;

	[HideInInspector]
	public int waitingForCheckregularRace=1;


	public GameObject TextLocalRaceNoDataWillBeSaved;


	void Awake(){
		Debug.Log("----------------------------------->> loaded level  : "+ Application.loadedLevelName);
		// GameObject.Find only returns active objects, so the radar is looked up and cached before
		// it is hidden, letting the start button re-enable it later.
		_radar=GameObject.Find("cameraMAP");
		_radar.SetActive(false);

		Debug.Log("[***BBGameController***][***Awake***] i_currentLevelGroup - i_currentRaceIDX :"+BBStaticVariable.i_currentLevelGroup+" - "+ BBStaticVariable.i_currentRaceIDX);
		// Online, the best-score request is sent to this same GameObject; DontRequireReceiver
		// means no error if nothing handles it. Offline, the panel is filled immediately using the
		// default worldBestData values.
		if(BBStaticVariable.gotInternetReachability)
		{
			gameObject.SendMessage("getBestScoreMessage",BBStaticVariable.s_currentTABLEForScore,SendMessageOptions.DontRequireReceiver);		
		}
		else
		{
			TextLocalRaceNoDataWillBeSaved.SetActive(true);
			setStaringInfoPanel();
		}

		// The start button is found while still active and kept in a field because, once hidden,
		// Find could no longer locate it for downloadGhostDataResult to show it again.
		ButtonSTART_RACE = GameObject.Find ("ButtonSTART_RACE");
		ButtonSTART_RACE.SetActive (false);
		loadingContainer.SetActive(true);
	}

	private GameObject _radar;

	/// <summary>
	/// Expects an id with at least three '_'-separated parts, since part 2 is logged; part 0 is
	/// sent as the player id, and part 1 selects the score table. The delete request is posted as a
	/// form, and the error or the response text is logged. Nothing in this class starts this
	/// coroutine.
	/// </summary>
	IEnumerator testDeletePlayer(string stringID)
	{
		string[] blocchi = stringID.Split('_');
		
		Debug.Log ("testDeletePlayer  0 : "+blocchi[0]);
		Debug.Log ("testDeletePlayer  1 : "+blocchi[1]);
		Debug.Log ("testDeletePlayer  2 : "+blocchi[2]);

		string table = null;
		string playerUID = blocchi[0];
		
		// A two-digit code maps to its table, e.g. "03" gives race_score_idx_03; any other code
		// leaves table null.
		switch (blocchi[1])
		{
		case "01":
			table = "race_score_idx_01";
			break;
		case "02":
			table = "race_score_idx_02";
			break;
		case "03":
			table = "race_score_idx_03";
			break;
		case "04":
			table = "race_score_idx_04";
			break;
		case "05":
			table = "race_score_idx_05";
			break;
		case "06":
			table = "race_score_idx_06";
			break;
			
		}
		
		string url = "http://www.racescores.example/formulaworldchallenge_2/deletePlayerScore.php";
		
		WWWForm form = new WWWForm();
		form.AddField("table",table);
		form.AddField("dataid",playerUID);
		
		WWW www = new WWW(url,form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("testDeletePlayer *******ERROR********* : "+www.error);
		}
		else
		{
			Debug.Log("testDeletePlayer *******SUCCESS********* : "+ www.text);
		}
	}

	// Use this for initialization
	void Start () {
		// Hides every mesh under each ghost starting position so the markers are invisible in
		// play, then caches the player's CarController for braking in Update.
		foreach (Transform startingPosition in GameObject.FindGameObjectWithTag("RecordingController").GetComponent<BBRecordingController>().ghostStartingPosition) 
		{
			MeshRenderer[] dummyRenderers = startingPosition.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer dummyRenderer in dummyRenderers)
			{
				dummyRenderer.enabled=false;
			}
		}
		_playerCarController = GameObject.FindGameObjectWithTag("Player").GetComponent<CarController>();
	}

	// Update is called once per frame
	void Update () {
		// Escape returns to the main menu at any moment, including mid-race.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			BBStaticVariable.BBLoadlevel("MainMenu");
		}

		if(isRaceStarted)
		{
			// Example: startTime 12.5 and Time.time 75.0 give 62.5 seconds. TextCurrentTime is
			// only assigned in executeStartRace, so this relies on the start button being pressed
			// before the first crossing.
			currentTime = Time.time - startTime;
			TextCurrentTime.text = BBStaticVariable.formatTime(currentTime);
		}

		if(stopCar)
		{
			// Repeating this input every frame, together with the drag of 9 set at the finish,
			// holds the car to a stop.
			_playerCarController.Move (0, -1, 1, 1);
			_playerCarController.stopMove =true;
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name; names not listed are ignored. Repeat unloads the
	/// current race's asset bundle (element 0) and reloads the scene from it using element 1; both
	/// the error and main menu buttons lead to MainMenu.
	/// </summary>
	void gotButtonClick(GameObject _go)
	{
		switch(_go.name)
		{
		case "ButtonSTART_RACE":
			_go.SetActive(false);
			executeStartRace();
			_radar.SetActive(true);
			break;
		case "ButtonREPEATRace":
			string[] assetBundleData = BBStaticVariable.getAssetBundleData(BBStaticVariable.i_currentLevelGroup,BBStaticVariable.i_currentRaceIDX,BBStaticVariable._useLocalAssetBoundleURL);
			BBStaticVariable.Unload(assetBundleData[0],0,true);
			StartCoroutine(BBStaticVariable.loadSceneFromBoudle(assetBundleData[0],assetBundleData[1]));
			break;
		case "ButtonMAINMENU":
			BBStaticVariable.BBLoadlevel("MainMenu");
			break;
		case "ButtonONERRORContainer":
			BBStaticVariable.BBLoadlevel("MainMenu");
			break;
		}
	}


	void executeStartRace()
	{
		// Materials 0 and 2 are turned green, so the start prop needs at least three materials.
		MeshRenderer mr =GameObject.Find("RT Prop START V01 C01").GetComponent<MeshRenderer>();
		mr.materials[0].SetColor("_Color",Color.green);
		mr.materials[2].SetColor("_Color",Color.green);

		TextCurrentTime = GameObject.Find("TextCurrentTime").GetComponent<Text>();
		TextLapsCounter = GameObject.Find("TextLapsCounter").GetComponent<Text>();

		GameObject.Find("blockingGate").SendMessage("openStartingGate",SendMessageOptions.DontRequireReceiver);
		
		// After these panels are destroyed, setStaringInfoPanel can no longer find them.
		Destroy(GameObject.Find("InSceneStartingPanelInfoUI"));
		Destroy(GameObject.Find("InSceneStartingPanelInfoUICARData"));
	}


	/// <summary>
	/// Re-enables every regular lap trigger so each checkpoint can register again on the next lap.
	/// </summary>
	void resetRegularLapController()
	{
		waitingForCheckregularRace = 1;
		GameObject[] regularLapControllerTriggers = GameObject.FindGameObjectsWithTag("regularLapController");
		foreach (GameObject trigger in regularLapControllerTriggers)
		{
			trigger.GetComponent<BBRegularRaceControllerTrigger>().enabled=true;
		}
	}

	/// <summary>
	/// Handles both the race start and each lap; which one depends on isRaceStarted.
	/// </summary>
	void gotStartingFinishLineCrossed()
	{
		

		if(isRaceStarted)
		{
			lapsCounter++;

			// Example with 3 laps: the start crossing shows 2; crossing one makes lapsCounter 1
			// and shows 1; crossing two makes it 2, and 3-3=0 shows "! FINISH !"; crossing three
			// reaches 3 and ends the race. With 1 lap, the start already shows "! FINISH !" and
			// the next crossing finishes.
			if(lapsCounter == BBStaticVariable.i_currentRaceLapsNumber)
			{
				

				isRaceStarted=false;

				GameObject.FindGameObjectWithTag("RecordingController").SendMessage("stopRecording",SendMessageOptions.DontRequireReceiver);
				
				GameObject.FindGameObjectWithTag("Player").GetComponent<CarUserControl>().enabled=false;
				GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().drag =9F;

				stopCar=true;

				// The level is marked done whether or not the time is uploaded; group 2, race 4
				// gives the key "levelDone_Group_2_level_4".
				PlayerPrefs.SetInt("levelDone_Group_"+BBStaticVariable.i_currentLevelGroup.ToString()+"_level_"+BBStaticVariable.i_currentRaceIDX.ToString(),1);

				// The time is uploaded only when online and when every regular checkpoint was
				// passed. In that case the loading panel stays up until the upload path shows the
				// result window, and skillRaceDoneCounter is incremented only in this branch.
				if(BBStaticVariable.gotInternetReachability && isARegularRace())
				{
					StartCoroutine(saveWebDataScore(currentTime));

					loadingContainer.SetActive(true);

					int skillRaceDoneCounter= PlayerPrefs.GetInt("skillRaceDoneCounter");
					skillRaceDoneCounter++;
					PlayerPrefs.SetInt("skillRaceDoneCounter",skillRaceDoneCounter);
				}
				else
				{
					setRaceDoneWindow();
				}
				// Ghost cars stop rotating at the finish; the start branch below turns rotation
				// back on.
				GameObject[] ghostCars = GameObject.FindGameObjectsWithTag("GhostCar");
				foreach (GameObject ghostCar in ghostCars)
				{
					ghostCar.BroadcastMessage("setCanRotateOnGhost",false,SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				resetRegularLapController();
				if(BBStaticVariable.i_currentRaceLapsNumber - (lapsCounter+1) ==0)
				{
					GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = "! FINISH !";
				}
				else
				{
					GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = (BBStaticVariable.i_currentRaceLapsNumber - (lapsCounter+1)).ToString();
				}
			}
			// Updated on every crossing after the first, including the finishing one.
			TextLapsCounter.text = lapsCounter.ToString ();

		}
		else
		{
			isRaceStarted=true;
			
			startTime = Time.time;
			Debug.Log("----------------------------startTime--------------------- : "+startTime);
			GameObject.FindGameObjectWithTag("RecordingController").SendMessage("startRecording",SendMessageOptions.DontRequireReceiver);
			// The start crossing shows laps minus one, because the lap now beginning is not
			// counted as remaining.
			if(BBStaticVariable.i_currentRaceLapsNumber - 1 ==0)
			{
				GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = "! FINISH !";
				
			}
			else
			{
				GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = (BBStaticVariable.i_currentRaceLapsNumber - 1).ToString();
			}

			GameObject[] ghostCars = GameObject.FindGameObjectsWithTag("GhostCar");
			foreach (GameObject ghostCar in ghostCars)
			{
				ghostCar.BroadcastMessage("setCanRotateOnGhost",true,SendMessageOptions.DontRequireReceiver);
			}

		}

	}


	/// <summary>
	/// A ghost that cannot be downloaded lets the race start without it; only the first report,
	/// while the loading panel is still up, acts.
	/// </summary>
	void downloadGhostDataResult(bool res)
	{
		// Only a false result acts; a true result leaves the loading panel and start button as
		// they are.
		if(!res && loadingContainer.activeSelf)
		{
			loadingContainer.SetActive(false);
			ButtonSTART_RACE.SetActive(true);
		}
	}

	/// <summary>
	/// The result is only logged; success and failure both remove the loading panel and show the
	/// result window.
	/// </summary>
	void gotResultForWebUpload(bool res)
	{

		Debug.Log (DateTime.Now+" [BBGameController][gotResultForWebUpload] result : "+res);
		Destroy(loadingContainer);
		setRaceDoneWindow();
	}


	/// <summary>
	/// Needs a BBPostScore on this GameObject. An empty nickname, or one containing "Anonymous",
	/// skips the upload and goes straight to the result window. Otherwise it waits for the post to
	/// finish, plus 0.1 s, and then reads postScoreResult.
	/// </summary>
	IEnumerator saveWebDataScore(float _score)
	{		
		string currentTableForScore = BBStaticVariable.s_currentTABLEForScore;
		BBPostScore ps = GetComponent<BBPostScore>();

		if(string.IsNullOrEmpty(PlayerPrefs.GetString("PlayerNickName"))||PlayerPrefs.GetString("PlayerNickName").Contains("Anonymous"))
		{
			Destroy(loadingContainer);
			setRaceDoneWindow();
		}
		else
		{
			yield return StartCoroutine(ps.postScoreMessage(_score,currentTableForScore));
			yield return new WaitForSeconds(0.1f);
			// On success the recording controller is asked to save race data and the loading panel
			// is left in place; gotResultForWebUpload is the method here that closes it.
			if(ps.postScoreResult)
			{
				GameObject.FindGameObjectWithTag("RecordingController").SendMessage("executeSaveRaceData",SendMessageOptions.DontRequireReceiver);

			}
			else
			{
				Destroy(loadingContainer);
				setRaceDoneWindow();
			}

			Debug.Log ("saveWebDataScore -------------> : "+ps.postScoreResult);
		}
	}



	/// <summary>
	/// Fills four result texts found by child name, using the frozen currentTime, the stored local
	/// best and worldBestData, then starts loading the world best's logo.
	/// </summary>
	void setRaceDoneWindow()
	{
		RaceDoneContainer.SetActive(true);
		RaceDoneContainer.transform.FindChild("scoreResultText").GetComponent<Text>().text ="Race Result Time : "+BBStaticVariable.formatTime(currentTime) ;

		RaceDoneContainer.transform.FindChild("scoreYourBestText").GetComponent<Text>().text ="Your Best Race Result Time : "+BBStaticVariable.formatTime(BBStaticVariable.f_currentLocalPlayerBestScore) ;

		RaceDoneContainer.transform.FindChild("worldBestNicknameOnDoneContainer").GetComponent<Text>().text ="World Best Race Nick : "+worldBestData.nickName;
		RaceDoneContainer.transform.FindChild("worldBestScoreTextOnDoneContainer").GetComponent<Text>().text ="World Best Race Result Time : "+BBStaticVariable.formatTime(worldBestData._score);

		StartCoroutine(BBStaticVariable.setCustomLogo(RaceDoneContainer.transform.FindChild("RawImageWorldBestOnDoneContainer").GetComponent<RawImage>(),worldBestData.bestIniqueId,false));

	}

	/// <summary>
	/// Element 0 of the level info is used as the track name and element 1 as the country code for
	/// all three track flags. The world best text turns red when its nickname equals the saved
	/// PlayerNickName.
	/// </summary>
	public void setStaringInfoPanel()
	{
		string[] _currentLevelAsset = BBStaticVariable.getLevelInfo(BBStaticVariable.i_currentLevelGroup,BBStaticVariable.i_currentRaceIDX);

		Debug.Log ("................................"+_currentLevelAsset[0]+" : "+_currentLevelAsset[1]);
		
		GameObject go = GameObject.Find("InSceneStartingPanelInfoUI");
		go.transform.FindChild("TextRaceInfo_Laps").GetComponent<Text>().text ="Race Laps : "+ BBStaticVariable.i_currentRaceLapsNumber.ToString();
		go.transform.FindChild("TextRaceInfo_TrackNAME").GetComponent<Text>().text ="Race Track Name : "+ _currentLevelAsset[0];		
		go.transform.FindChild("RawImageCOUNTRY_Track").GetComponent<RawImage>().texture = BBStaticVariable.getTextureByCountryCode(_currentLevelAsset[1]);

		go.transform.FindChild("TextRaceInfo_TrackWORLDBestNICK").GetComponent<Text>().text ="World Best : "+ (worldBestData.nickName);

		if(worldBestData.nickName == PlayerPrefs.GetString("PlayerNickName"))
		{
			go.transform.FindChild("TextRaceInfo_TrackWORLDBestNICK").GetComponent<Text>().text ="World Best : !!! IS YOU !!!";
			go.transform.FindChild("TextRaceInfo_TrackWORLDBestNICK").GetComponent<Text>().color =Color.red;
		}
		
		go.transform.FindChild("RawImageCOUNTRY_WorldBest").GetComponent<RawImage>().texture = BBStaticVariable.getTextureByCountryCode(worldBestData.counryCode);

		go.transform.FindChild("TextRaceInfoWORLDBestScore").GetComponent<Text>().text ="World Best Score : "+BBStaticVariable.formatTime(worldBestData._score);
		go.transform.FindChild("TextRaceInfoYOURBestScore").GetComponent<Text>().text ="YOUR! Best Score : "+BBStaticVariable.formatTime(BBStaticVariable.f_currentLocalPlayerBestScore);
		StartCoroutine(BBStaticVariable.setCustomLogo(go.transform.FindChild("RawImageIMAGE_LocalPlayer").GetComponent<RawImage>(),SystemInfo.deviceUniqueIdentifier,true));
		StartCoroutine(BBStaticVariable.setCustomLogo(go.transform.FindChild("RawImageIMAGE_WorldBest").GetComponent<RawImage>(),worldBestData.bestIniqueId,false));



		// Before the start, the full lap count is shown; the first crossing replaces it with the
		// lap count minus one.
		GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = BBStaticVariable.i_currentRaceLapsNumber.ToString();

		GameObject.Find("remainingLapIndicatorFLAG_1").GetComponent<RawImage>().texture = BBStaticVariable.getTextureByCountryCode(_currentLevelAsset[1]);
		GameObject.Find("remainingLapIndicatorFLAG_2").GetComponent<RawImage>().texture = BBStaticVariable.getTextureByCountryCode(_currentLevelAsset[1]);



		GameObject goCARInfo = GameObject.Find("InSceneStartingPanelInfoUICARData");
		
		// A flag of 1 reads the saved custom car strings; otherwise the default array is used as 0
		// drive type, 1 speed mode, 2 torque, 3 top speed, 4 steer angle, 5 angular grip. A drive
		// type other than FRONT, BACK or BOTH leaves the drive image unchanged.
		if(PlayerPrefs.GetInt("GOT_CUSTOM_CAR_SETTINGS") == 1)
		{
			goCARInfo.transform.FindChild("TextCARData_AngularGrip").GetComponent<Text>().text ="Angular Grip : "+PlayerPrefs.GetString("CUST_CAR_ANGULAR_GRIP");
			goCARInfo.transform.FindChild("TextCARData_MAXSpeed").GetComponent<Text>().text ="Top Speed : "+PlayerPrefs.GetString("CUST_CAR_MAX_SPEED");
			goCARInfo.transform.FindChild("TextCARData_MAXSteerAngle").GetComponent<Text>().text ="MAX Steer Angle : "+PlayerPrefs.GetString("CUST_CAR_MAX_STEER_ANGLE");
			goCARInfo.transform.FindChild("TextCARData_MAXTorque").GetComponent<Text>().text ="MAX Torque : "+PlayerPrefs.GetString("CUST_CAR_MAX_TORQUE");
			goCARInfo.transform.FindChild("TextCARData_SpeedMode").GetComponent<Text>().text ="Speed Mode : "+PlayerPrefs.GetString("CUST_CAR_SPEED_TYPE");

			string driveType = PlayerPrefs.GetString("CUST_CAR_DRIVE_TYPE");
			goCARInfo.transform.FindChild("TextCARData_DriveType").GetComponent<Text>().text ="Drive Type : "+ driveType;
			switch(driveType)
			{
			case "FRONT":
				goCARInfo.transform.FindChild("RawImageDriveType").GetComponent<RawImage>().texture = Resources.Load("Sports_Car_front") as Texture;
				break;
			case "BACK":
				goCARInfo.transform.FindChild("RawImageDriveType").GetComponent<RawImage>().texture = Resources.Load("Sports_Car_back") as Texture;
				break;
			case "BOTH":
				goCARInfo.transform.FindChild("RawImageDriveType").GetComponent<RawImage>().texture = Resources.Load("Sports_Car_both") as Texture;
				break;
			}
		}
		else
		{
			goCARInfo.transform.FindChild("TextCARData_AngularGrip").GetComponent<Text>().text ="Angular Grip : "+BBStaticVariable.customDefaultCarSetting[5];
			goCARInfo.transform.FindChild("TextCARData_MAXSpeed").GetComponent<Text>().text ="Top Speed : "+BBStaticVariable.customDefaultCarSetting[3];
			goCARInfo.transform.FindChild("TextCARData_MAXSteerAngle").GetComponent<Text>().text ="MAX Steer Angle : "+BBStaticVariable.customDefaultCarSetting[4];
			goCARInfo.transform.FindChild("TextCARData_MAXTorque").GetComponent<Text>().text ="MAX Torque : "+BBStaticVariable.customDefaultCarSetting[2];
			goCARInfo.transform.FindChild("TextCARData_SpeedMode").GetComponent<Text>().text ="Speed Mode : "+BBStaticVariable.customDefaultCarSetting[1];
			
			string driveType = BBStaticVariable.customDefaultCarSetting[0];
			goCARInfo.transform.FindChild("TextCARData_DriveType").GetComponent<Text>().text ="Drive Type : "+ driveType;
			
			switch(driveType)
			{
			case "FRONT":
				goCARInfo.transform.FindChild("RawImageDriveType").GetComponent<RawImage>().texture = Resources.Load("Sports_Car_front") as Texture;
				break;
			case "BACK":
				goCARInfo.transform.FindChild("RawImageDriveType").GetComponent<RawImage>().texture = Resources.Load("Sports_Car_back") as Texture;
				break;
			case "BOTH":
				goCARInfo.transform.FindChild("RawImageDriveType").GetComponent<RawImage>().texture = Resources.Load("Sports_Car_both") as Texture;
				break;
			}
		}
		
	}

	/// <summary>
	/// True only when the number of regularLapController-tagged objects equals the index of the
	/// last checkpoint passed. For example, 5 triggers with 5 passed is true, but 4 passed is
	/// false, so the time is not uploaded.
	/// </summary>
	private bool isARegularRace()
	{
		GameObject[] regularLapControllerTriggers = GameObject.FindGameObjectsWithTag("regularLapController");
		Debug.Log ("||||||||||||||||||||||||||||||||||||||||||||||||||||||isARegularRace|||||||||||||||||||||||||||||| : "+regularLapControllerTriggers.Length+" : "+BBStaticVariable.i_lastRegularControlPassed);	
		if(regularLapControllerTriggers.Length == BBStaticVariable.i_lastRegularControlPassed)
		{
			return true;
		}
		return false;
	}

}
