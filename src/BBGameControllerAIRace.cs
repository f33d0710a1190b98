/*
 * Runs a race against AI cars: it sets up the scene and start panel, times the player's laps,
 * ranks every car from checkpoint and lap events, and shows the result window. Awake and Start
 * build the car table with the player first under code 100. The start button opens the gate and
 * frees the AI cars, and the player's first crossing of the start line starts the clock.
 * Checkpoint and line events update carData and re-sort it in place, and the position texts and
 * the final place read that shared list. The last lap stops all cars and records the level as
 * done, then either posts the time or shows the result window directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets;
using UnityStandardAssets.Vehicles.Car;
public class BBGameControllerAIRace : MonoBehaviour {
	
	/// <summary>
	/// Player laps completed since the clock started; the crossing that starts timing is not
	/// counted.
	/// </summary>
	[HideInInspector] public int lapsCounter;
	/// <summary>
	/// Set by the player's first start-line crossing and cleared when the last lap ends or the
	/// checkpoint test fails; while true, Update refreshes the clock text.
	/// </summary>
	[HideInInspector] public  bool isRaceStarted;
	/// <summary>
	/// Once set it is never cleared, so Update keeps braking the player car every frame until the
	/// scene is left.
	/// </summary>
	private bool stopCar;
	private float startTime;
	/// <summary>
	/// Seconds since startTime; it becomes the checkpoint time stamp, the posted score and the
	/// result time.
	/// </summary>
	[HideInInspector] public float currentTime;
	public GameObject RaceDoneContainer;
	private Text TextCurrentTime,TextLapsCounter;
	private CarController _playerCarController;
	public GameObject[] aiCars;
	public GameObject[] checkPointList;
	private Text 	TextracePlayerPositionView_1,
					TextracePlayerPositionView_2,
					TextracePlayerPositionView_3,
					TextracePlayerPositionView_player;
	/// <summary>
	/// Ranking table with one entry per car, the player first until the first sort; sorting
	/// reorders it in place, so index order is race order only right after a sort.
	/// </summary>
	private List<AiCarDataPosController>carData = new List<AiCarDataPosController>();
	private GameObject _radar;
	
	/// <summary>
	/// Resets the checkpoint counters of every entry with the given code, putting that car back to
	/// waiting for checkpoint 1; its lap count is left unchanged.
	/// </summary>
	private void setNewAICarCounter(int carCode){

		Debug.Log("[BBGameControllerAIRace][setNewAICarCounter] : "+carCode);
		for (int a = 0 ; a < carData.Count;a++){

			if(carData[a].CarCode == carCode){

				carData[a].PassedCheckPointsNumber = 0;
				carData[a].WaitingForCheckPointNumber = 1;

			}	
		}

		
	}
	
	private void Awake(){
		
		// saveWebDataScore fetches this component with GetComponent, so it must sit on this same
		// object.
		this.gameObject.AddComponent<BBPostScore>();
		_radar = GameObject.Find("cameraMAP");
		// The map camera stays hidden until the start button is pressed.
		_radar.SetActive(false);
		if(BBStaticVariable.isALongerRace){
			// The lap count is a shared static, so it is read again before it is multiplied on each
			// load of the scene.
			BBStaticVariable.setRaceLapsData(BBStaticVariable.i_currentLevelGroup, BBStaticVariable.i_currentRaceIDX);
			// For example, a three-lap race becomes fifteen laps.
			BBStaticVariable.i_currentRaceLapsNumber *= 5;	
		}
		
		GameObject _go = GameObject.Find("RadioTrigger");
		BBAudioTrigger[] _trgs = _go.transform.GetComponentsInChildren<BBAudioTrigger>();
		foreach(BBAudioTrigger _trg in _trgs){
			// Every audio trigger under RadioTrigger is flagged as being in an AI race.
			_trg.isAI_race = true;
		}	
	}
	
	/// <summary>
	/// Caches the player car and position texts, collects the AI cars and checkpoints by tag, and
	/// builds carData, with the AI entries after the player entry in the order
	/// FindGameObjectsWithTag returns them.
	/// </summary>
	void Start () {
		
		_playerCarController = GameObject.FindGameObjectWithTag("Player").GetComponent<CarController>();
		TextracePlayerPositionView_1 = GameObject.Find("TextracePlayerPositionView_1").GetComponent<Text>();
		TextracePlayerPositionView_2 = GameObject.Find("TextracePlayerPositionView_2").GetComponent<Text>();
		TextracePlayerPositionView_3 = GameObject.Find("TextracePlayerPositionView_3").GetComponent<Text>();
		TextracePlayerPositionView_player = GameObject.Find("TextracePlayerPositionView_player").GetComponent<Text>();
		
		aiCars = GameObject.FindGameObjectsWithTag("AICar");
		// The number of checkpoints found here sets the minimum the player must pass, tested on
		// the final lap.
		checkPointList = GameObject.FindGameObjectsWithTag("regularLapController");
		// Code 100 marks the player entry; the ranking and position lookups search for this value.
		carData.Add( new AiCarDataPosController(100,"Player",1, 0, 0 , 0.0f) );
		for(int a = 0 ; a < aiCars.Length;a++){
			BBCustomControllerOnAICar _cont = aiCars[a].GetComponent<BBCustomControllerOnAICar>();
			carData.Add( new AiCarDataPosController( _cont.carCode ,_cont.carName,1, 0, 0 , 0.0f) );
			Debug.Log("carList : "+carData[a].CarCode);
		}
		GameObject.Find("loadingContainer").SetActive(false);
		// The panel is filled after Awake has set the lap count, so it shows the final number of
		// laps.
		setStaringInfoPanel();
		
	}
	
	// Update is called once per frame
	void Update () {

		// Escape leaves the race for the main menu at any time.
		if(Input.GetKeyDown(KeyCode.Escape)){
			BBStaticVariable.BBLoadlevel("MainMenu");
		}

		if(isRaceStarted){
			currentTime = Time.time - startTime;
			TextCurrentTime.text = BBStaticVariable.formatTime(currentTime);		
		}

		if( stopCar ){
			if(_playerCarController){
				// Steering 0, throttle -1 and full brake and handbrake inputs are sent again each
				// frame to hold the car still.
				_playerCarController.Move(0,-1,1,1);
			}
			_playerCarController.stopMove = true;
		}
		
	}
	
	/// <summary>
	/// Dispatches on the clicked object's name; names matching no case are ignored.
	/// </summary>
	void gotButtonClick( GameObject _go ){
		
		switch(_go.name){
			case "ButtonSTART_RACE":
				_go.SetActive(false);
				executeStartRace();
				_radar.SetActive(true);
			break;
			case "ButtonREPEATRace":
				// Reloading the scene runs Awake again, which is why the lap count is read afresh
				// there.
				Application.LoadLevel(Application.loadedLevel);
			break;
			case "ButtonMAINMENU":
				BBStaticVariable.BBLoadlevel("MainMenu");
			break;
			case "ButtonONERRORContainer":
				BBStaticVariable.BBLoadlevel("MainMenu");
			break;

		}
	}
	
	/// <summary>
	/// Must run before the player's first line crossing, since it caches the clock and lap texts
	/// that Update and the lap handler write to once the race is running.
	/// </summary>
	private void executeStartRace(){
		
		MeshRenderer  _mesh = GameObject.Find("RT Prop START V01 C01").GetComponent<MeshRenderer>();
		// Material slots 0 and 2 of the start prop turn green, so the prop needs at least three
		// materials.
		_mesh.materials[0].SetColor("_Color",Color.green );
		_mesh.materials[2].SetColor("_Color",Color.green );
		TextCurrentTime = GameObject.Find("TextCurrentTime").GetComponent<Text>();
		TextLapsCounter = GameObject.Find("TextLapsCounter").GetComponent<Text>();
		// DontRequireReceiver keeps the message from raising an error if no script on the gate
		// handles it.
		GameObject.Find("blockingGate").SendMessage("openStartingGate",SendMessageOptions.DontRequireReceiver);
		foreach( GameObject _car in aiCars){
			_car.GetComponent<CarAIControl>().canMove = true;
		}
		
		// Both panels are destroyed rather than hidden, so setStaringInfoPanel cannot fill them
		// again after the start.
		Destroy(	GameObject.Find("InSceneStartingPanelInfoUI") );
		Destroy(	GameObject.Find("InSceneStartingPanelInfoUICARData") );

		
	}
	
	/// <summary>
	/// Counts a lap for the AI car with this code; the car finishes on the crossing that makes its
	/// count one more than the race lap count. With 3 laps the fourth crossing finishes it: 20
	/// checkpoints are added so it ranks above cars still racing, and the car is hidden.
	/// </summary>
	private void gotAIcarPassedStartingLine(GameObject carGO){
		
		int _carCode = carGO.GetComponent<BBCustomControllerOnAICar>().carCode;
		for ( int a = 0; a < carData.Count;a++){
			if(carData[a].CarCode == _carCode){
				carData[a].LapsCounter  = carData[a].LapsCounter+1;
				if(BBStaticVariable.i_currentRaceLapsNumber+1 == carData[a].LapsCounter ){
					carData[a].PassedCheckPointsNumber += 20;
					carGO.SetActive(false);
					executeSorting();
				}
				// Stops at the first matching code, so only one entry is updated.
				break;
			}
		}
	}
	
	/// <summary>
	/// Credits a checkpoint to every entry with the reported code and stamps it with the current
	/// race time, which breaks ties between equal counts in favour of the car that got there first.
	/// </summary>
	private void gotCheckControl(BBStaticVariable.AiCarData data){
		
		
		for ( int a = 0; a < carData.Count;a++){
			
			if(carData[a].CarCode == data.carCode){
				carData[a].RaceTime = currentTime;
				carData[a].PassedCheckPointsNumber++;
			}
		}
		
		executeSorting();
		
	}
	
	/// <summary>
	/// Returns the player's 1-based place after re-sorting, or -1 if no entry has code 100.
	/// </summary>
	private int getPlayerPos(){
		
		if(carData.Count  > 0 ){
			// Ranking is by checkpoints passed, highest first, with the earlier last checkpoint time
			// breaking ties; sorting reorders carData in place.
			carData.Sort(delegate(AiCarDataPosController a, AiCarDataPosController b){
				return (a.RaceTime).CompareTo(b.RaceTime );
				
			});
			
			
			// List.Sort is unstable, so cars with equal checkpoint counts are compared by race time
			// again here rather than trusting the order of the first sort.
			carData.Sort(delegate(AiCarDataPosController a, AiCarDataPosController b){
				return a.PassedCheckPointsNumber != b.PassedCheckPointsNumber ? -(a.PassedCheckPointsNumber).CompareTo(b.PassedCheckPointsNumber ) : (a.RaceTime).CompareTo(b.RaceTime );
				
			});
			
		}
		for (int a = 0 ; a < carData.Count;a++ ){
			if(carData[a].CarCode == 100 ){
				
				return a+1;
				
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Re-sorts carData with the same two passes as getPlayerPos, then writes the player's place
	/// and the top three names; carData must hold at least one entry, which the player row added in
	/// Start provides.
	/// </summary>
	private void executeSorting(){
		
		if(carData.Count  > 0 ){
			carData.Sort(delegate(AiCarDataPosController a, AiCarDataPosController b){
				return (a.RaceTime).CompareTo(b.RaceTime );
				
			});
			
			
			carData.Sort(delegate(AiCarDataPosController a, AiCarDataPosController b){
				return a.PassedCheckPointsNumber != b.PassedCheckPointsNumber ? -(a.PassedCheckPointsNumber).CompareTo(b.PassedCheckPointsNumber ) : (a.RaceTime).CompareTo(b.RaceTime );
				
			});
			
		}
		
		
		for (int a = 0 ; a < carData.Count;a++ ){
			
			if(carData[a].CarCode == 100 ){
				// The zero-based index becomes a place, e.g. index 2 shows 3°.
				TextracePlayerPositionView_player.text = "Your Position : "+(a+1).ToString()+"°" ;
				
			}
		}	
		
		TextracePlayerPositionView_1.text = "(1°) : " + carData[0].CarName;
		if(carData.Count > 1)
			TextracePlayerPositionView_2.text = "(2°) : " + carData[1].CarName;
		if(carData.Count > 2)
			TextracePlayerPositionView_3.text = "(3°) : " + carData[2].CarName;
		
		
	}	
	
	
	
	/// <summary>
	/// Posts the final time unless the stored nickname is empty or contains Anonymous; the result
	/// window is shown either way, after the post completes when one is made.
	/// </summary>
	IEnumerator saveWebDataScore(float _score){
		
		string currentTableForScore = BBStaticVariable.s_currentTABLEForScore;
		
		
		BBPostScore ps = this.GetComponent<BBPostScore>();
		
		if(string.IsNullOrEmpty(PlayerPrefs.GetString("PlayerNickName"))  || PlayerPrefs.GetString("PlayerNickName").Contains("Anonymous") ){
			
			setRaceDoneWindow();
			
		}else{	
			
			// Waits for the post coroutine to finish before going on.
			yield return StartCoroutine( ps.postScoreMessageForAI( _score , currentTableForScore ) );
			
			
			
			// One more frame end passes before the result window is built.
			yield return new WaitForEndOfFrame();
			
			setRaceDoneWindow();
			Debug.Log("saveWebDataScore -------------> : " + ps.postScoreResult);
			
		}
		
		
	}
	
	/// <summary>
	/// Handles each player crossing of the start line: the first starts the clock, each later one
	/// counts a lap, and the crossing that brings the count to the race lap count ends the race.
	/// </summary>
	private void gotStartingFinishLineCrossed(){
		
		
		if(isRaceStarted){
			
			
			lapsCounter++;
			if(lapsCounter == BBStaticVariable.i_currentRaceLapsNumber ){
				
				//controllo checkpoint
				
				
				for ( int a = 0; a < carData.Count;a++){
					
					if(carData[a].CarCode == 100){
						
						int _checkpointCount = carData[a].PassedCheckPointsNumber;
						
						
						// The player must have passed at least the checkpoint count plus half of
						// it, with integer division: 10 checkpoints need 15 passes, 7 need 10.
						if( _checkpointCount < checkPointList.Length + (checkPointList.Length / 2) ){
							
							// The failure path freezes the player and every AI car, switches to
							// the outside camera, hides the position texts and hands off to
							// errorOnCheckingRegularRace; the return skips the finish path, so the
							// level is not marked done.
							isRaceStarted = false;
							GameObject.FindGameObjectWithTag("Player").GetComponent<BBCustomCarController>().externalCamera.SetActive(true);
							GameObject.FindGameObjectWithTag("Player").GetComponent<BBCustomCarController>().carCamera.SetActive(false);
							GameObject.FindGameObjectWithTag("Player").GetComponent<CarUserControl>().enabled = false;
							// Drag 9 brings the body to rest quickly once its controllers are off.
							GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().drag = 9;
							GameObject.FindGameObjectWithTag("Player").GetComponent<CarAudio>().enabled = false;
							GameObject.FindGameObjectWithTag("Player").GetComponent<CarController>().enabled = false;
							stopCar = true;
							
							TextracePlayerPositionView_player.gameObject.SetActive(false);
							TextracePlayerPositionView_1.gameObject.SetActive(false);
							TextracePlayerPositionView_2.gameObject.SetActive(false);
							TextracePlayerPositionView_3.gameObject.SetActive(false);
							
							foreach( GameObject _car in aiCars){
								_car.GetComponent<CarAIControl>().enabled = false;
								_car.GetComponent<CarController>().enabled = false;
								_car.GetComponent<Rigidbody>().drag = 9;
							}
							
							BBStaticVariable.errorOnCheckingRegularRace();
							return;
						}
					}
				}
				
				
				isRaceStarted = false;
				GameObject.FindGameObjectWithTag("Player").GetComponent<CarUserControl>().enabled = false;
				GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().drag = 9;
				stopCar = true;
				
				TextracePlayerPositionView_player.gameObject.SetActive(false);
				TextracePlayerPositionView_1.gameObject.SetActive(false);
				TextracePlayerPositionView_2.gameObject.SetActive(false);
				TextracePlayerPositionView_3.gameObject.SetActive(false);
				
				// The key is built from group and race index, e.g. group 2 race 3 gives
				// levelDone_Group_2_level_3.
				PlayerPrefs.SetInt("levelDone_Group_"+BBStaticVariable.i_currentLevelGroup.ToString() + "_level_" + BBStaticVariable.i_currentRaceIDX.ToString(), 1);
				
				foreach( GameObject _car in aiCars){
					_car.GetComponent<CarAIControl>().enabled = false;
					_car.GetComponent<CarController>().enabled = false;
					_car.GetComponent<Rigidbody>().drag = 9;
				}

				// Without internet reachability the time is not posted and the window appears at
				// once.
				if(BBStaticVariable.gotInternetReachability)
					StartCoroutine(saveWebDataScore(currentTime));
				else
					setRaceDoneWindow();
					
				
			}else{
				
				
				// Shows the laps left after the current one: with 3 laps, after lap 1 it shows 1
				// and after lap 2 it shows FINISH.
				if( (BBStaticVariable.i_currentRaceLapsNumber) - (lapsCounter+1) == 0 ){
					
					GameObject.Find("remainingLapIndicator").GetComponent<UnityEngine.UI.Text>().text = "! FINISH !";
					
				}else{
					
					
					GameObject.Find("remainingLapIndicator").GetComponent<UnityEngine.UI.Text>().text = ((BBStaticVariable.i_currentRaceLapsNumber)  - (lapsCounter+1)).ToString();
					
				}	
			}
			
			// Runs after a regular lap and after a passed final lap; the failure path has already
			// returned.
			TextLapsCounter.text = lapsCounter.ToString();
		}else{
			
			// The first crossing only starts timing, so a race of N laps takes N+1 crossings in
			// all.
			isRaceStarted = true;	
			startTime = Time.time;
			
			Debug.Log("----------------------------startTime--------------------- : " + startTime );
			
			
			// A one-lap race shows FINISH straight away; otherwise laps minus one remain, e.g. 3
			// shows 2.
			if(BBStaticVariable.i_currentRaceLapsNumber-1  == 0 ){
				
				GameObject.Find("remainingLapIndicator").GetComponent<UnityEngine.UI.Text>().text = "! FINISH !";
				
			}else{
				
				GameObject.Find("remainingLapIndicator").GetComponent<UnityEngine.UI.Text>().text = ((BBStaticVariable.i_currentRaceLapsNumber)  - 1).ToString();
			}
			
			
		}
					
		
		
	}
	/// <summary>
	/// Fills the pre-race panels from the level info and from either the saved custom car settings
	/// or the default settings array.
	/// </summary>
	public void setStaringInfoPanel(){
		
		string[] _raceInfo;
		// Index 0 of the level info is the track name and index 1 the country code used for the
		// flag textures.
		_raceInfo = BBStaticVariable.getLevelInfo(BBStaticVariable.i_currentLevelGroup, BBStaticVariable.i_currentRaceIDX);
		
		Debug.Log("................................" + _raceInfo[0] + " : " + _raceInfo[1]);
		
		GameObject _go = GameObject.Find("InSceneStartingPanelInfoUI");
		( _go.transform.FindChild("TextRaceInfo_Laps") ).GetComponent<Text>().text = "Race Laps : " + BBStaticVariable.i_currentRaceLapsNumber.ToString();
		( _go.transform.FindChild("TextRaceInfo_TrackNAME") ).GetComponent<Text>().text =   "Race Track Name : " + _raceInfo[0];
		( _go.transform.FindChild("RawImageCOUNTRY_Track") ).GetComponent<RawImage>().texture =   BBStaticVariable.getTextureByCountryCode( _raceInfo[1] );
		
		
		GameObject goCARInfo = GameObject.Find("InSceneStartingPanelInfoUICARData");
		
		// A value of 1 selects the saved car values; any other value, including a missing key read
		// as 0, uses the defaults.
		if(PlayerPrefs.GetInt("GOT_CUSTOM_CAR_SETTINGS") == 1 ){
			( goCARInfo.transform.FindChild("TextCARData_AngularGrip") ).GetComponent<Text>().text =   "Angular Grip : " + PlayerPrefs.GetString("CUST_CAR_ANGULAR_GRIP");
			( goCARInfo.transform.FindChild("TextCARData_MAXSpeed") ).GetComponent<Text>().text =   "Top Speed : " + PlayerPrefs.GetString("CUST_CAR_MAX_SPEED");
			( goCARInfo.transform.FindChild("TextCARData_MAXSteerAngle") ).GetComponent<Text>().text =   "MAX Steer Angle : " + PlayerPrefs.GetString("CUST_CAR_MAX_STEER_ANGLE");
			( goCARInfo.transform.FindChild("TextCARData_MAXTorque") ).GetComponent<Text>().text =   "MAX Torque : " + PlayerPrefs.GetString("CUST_CAR_MAX_TORQUE");
			( goCARInfo.transform.FindChild("TextCARData_SpeedMode") ).GetComponent<Text>().text =   "Speed Mode : " + PlayerPrefs.GetString("CUST_CAR_SPEED_TYPE");
			
			string driveType = PlayerPrefs.GetString("CUST_CAR_DRIVE_TYPE");	
			( goCARInfo.transform.FindChild("TextCARData_DriveType") ).GetComponent<Text>().text =   "Drive Type : " + driveType;
			
			// A drive type other than FRONT, BACK or BOTH leaves the image unchanged.
			switch(driveType){
				case "FRONT":
				( goCARInfo.transform.FindChild("RawImageDriveType") ).GetComponent<RawImage>().texture =  Resources.Load("Sports_Car_front") as Texture;
				break;
				case "BACK":
				( goCARInfo.transform.FindChild("RawImageDriveType") ).GetComponent<RawImage>().texture =  Resources.Load("Sports_Car_back") as Texture;
				break;
				case "BOTH":
				( goCARInfo.transform.FindChild("RawImageDriveType") ).GetComponent<RawImage>().texture =  Resources.Load("Sports_Car_both") as Texture;
				break;
				
			}
		}else{
			
			( goCARInfo.transform.FindChild("TextCARData_AngularGrip") ).GetComponent<Text>().text =   "Angular Grip : " + BBStaticVariable.customDefaultCarSetting[5] ;
			( goCARInfo.transform.FindChild("TextCARData_MAXSpeed") ).GetComponent<Text>().text =   "Top Speed : " + BBStaticVariable.customDefaultCarSetting[3];
			( goCARInfo.transform.FindChild("TextCARData_MAXSteerAngle") ).GetComponent<Text>().text =   "MAX Steer Angle : " + BBStaticVariable.customDefaultCarSetting[4];
			( goCARInfo.transform.FindChild("TextCARData_MAXTorque") ).GetComponent<Text>().text =   "MAX Torque : " + BBStaticVariable.customDefaultCarSetting[2] ;
			( goCARInfo.transform.FindChild("TextCARData_SpeedMode") ).GetComponent<Text>().text =   "Speed Mode : " + BBStaticVariable.customDefaultCarSetting[1] ;
			
			// Default array order as read here: 0 drive type, 1 speed mode, 2 torque, 3 top speed,
			// 4 steer angle, 5 angular grip.
			string driveType = BBStaticVariable.customDefaultCarSetting[0];	
			( goCARInfo.transform.FindChild("TextCARData_DriveType") ).GetComponent<Text>().text =   "Drive Type : " + driveType;
			
			switch(driveType){
				case "FRONT":
				( goCARInfo.transform.FindChild("RawImageDriveType") ).GetComponent<RawImage>().texture =  Resources.Load("Sports_Car_front") as Texture;
				break;
				case "BACK":
				( goCARInfo.transform.FindChild("RawImageDriveType") ).GetComponent<RawImage>().texture =  Resources.Load("Sports_Car_back") as Texture;
				break;
				case "BOTH":
				( goCARInfo.transform.FindChild("RawImageDriveType") ).GetComponent<RawImage>().texture =  Resources.Load("Sports_Car_both") as Texture;
				break;
				
			}
		}
		
		// Before the race the indicator shows the full lap count; the first line crossing replaces
		// it with laps minus one.
		GameObject.Find("remainingLapIndicator").GetComponent<UnityEngine.UI.Text>().text = BBStaticVariable.i_currentRaceLapsNumber.ToString() ;
		GameObject.Find("remainingLapIndicatorFLAG_1").GetComponent<UnityEngine.UI.RawImage>().texture = BBStaticVariable.getTextureByCountryCode( _raceInfo[1] );
		GameObject.Find("remainingLapIndicatorFLAG_2").GetComponent<UnityEngine.UI.RawImage>().texture = BBStaticVariable.getTextureByCountryCode( _raceInfo[1] );
	
	}
	/// <summary>
	/// getPlayerPos is called twice and re-sorts each time, giving the same place because nothing
	/// changes between the calls.
	/// </summary>
	private void setRaceDoneWindow(){
		
		RaceDoneContainer.SetActive(true);
		
		
		RaceDoneContainer.transform.FindChild("scoreResultText").GetComponent<Text>().text = "Race Result Time : " + BBStaticVariable.formatTime(currentTime) ;
		RaceDoneContainer.transform.FindChild("scoreResultText_Position").GetComponent<Text>().text = "Final Race Position  : " + getPlayerPos().ToString();
		
		if(getPlayerPos() == 1 ){
			
			// The slash path reaches the cup image nested under the position text; it is enabled
			// only for first place.
			RaceDoneContainer.transform.FindChild("scoreResultText_Position/cup/cupImage").GetComponent<RawImage>().enabled = true;
			
		}
		
		// The best-score fields are cleared and the world-best image hidden.
		RaceDoneContainer.transform.FindChild("scoreYourBestText").GetComponent<Text>().text = string.Empty;
		RaceDoneContainer.transform.FindChild("worldBestNicknameOnDoneContainer").GetComponent<Text>().text = string.Empty;
		RaceDoneContainer.transform.FindChild("worldBestScoreTextOnDoneContainer").GetComponent<Text>().text = string.Empty;
		
		RaceDoneContainer.transform.FindChild("RawImageWorldBestOnDoneContainer").gameObject.SetActive(false);
		
		
	}

}
