/*
 * Connects a Unity Standard Assets CarController to the cockpit HUD, the two assistant sliders,
 * the camera views and the background music. Awake hides the external camera, starts the music
 * cycle, applies the car material and caches one race controller: multiplayer, AI race or
 * single-player, retrying the single-player lookup every 0.1 s until it appears. Start, a
 * coroutine, wires the sliders, restores their values from PlayerPrefs into the CarController,
 * waits one second, then applies handling data and switches on the cockpit view. Update copies
 * speed, gear, lap time, wheel rpm and brake state into the steering-wheel HUD each frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using UnityEngine.EventSystems;

public class BBCustomCarController : MonoBehaviour {

    /// <summary>
    /// Chooses which controller type Awake looks up and which timer Update shows.
    /// </summary>
    public bool isAI_race;

    /// <summary>
    /// Start deactivates every object in this array.
    /// </summary>
    public GameObject [] toDeleteOnMobile;
    /// <summary>
    /// Taken from this GameObject in Awake; Update reads speed, gear, wheel colliders and wheel
    /// effects from it every frame.
    /// </summary>
    private CarController carController;
	/// <summary>
	/// Only one of the three controller references below is set, depending on isMultiplayerRace and
	/// isAI_race; the other two stay null.
	/// </summary>
	private BBGameController _BBGameController;

 	private BBGameControllerAIRace _BBGameControllerAIRace;

    private BBGameControllerForMultiplayer _BBGameControllerForMultiplayer;

	public Text TextCarSpeed;

    public Text TextSpeedOnSteeringWheel;

    public Text TextRaxeTimeOnSteeringWheel;

    public Text TextRaceTimeWorldBestOnSteeringWheel;

    public Text TextTimeDifferenceOnSteeringWheel;

    public Text TextGearNumOnSteeringWheel;

	public Text TextRPMW_FL_OnSteeringWheel;

	public Text TextRPMW_FR_OnSteeringWheel;

	public Text TextRPMW_RL_OnSteeringWheel;

	public Text TextRPMW_RR_OnSteeringWheel;

    public Text TextTractionAssistantValue;

    public Text TextSteerAssistantValue;


    public Image ImageWheelSkiddingFL;
    public Image ImageWheelSkiddingFR;
    public Image ImageWheelSkiddingRL;
    public Image ImageWheelSkiddingRR;

    public MeshRenderer bodyMat;
	public MeshRenderer componentMat;
	public MeshRenderer [] suspension;

	public MeshRenderer [] _wheels;

    public Transform SteeringWheel;

    public Transform steerR;
    public Transform steerL;

    public GameObject externalCamera;

    public GameObject carCamera;

    public GameObject camerasMirror;

    /// <summary>
    /// Filled in Awake from the child at "SoundController/radioVoices" when that child exists,
    /// otherwise left null.
    /// </summary>
    [HideInInspector]
    public AudioSource radioVoices;

    public Slider tractionAssistant;
    public Slider steerAssistant;

    public MeshRenderer mainCarMeshrenderer;
    /// <summary>
    /// True when the top manager's toStartCode is "L"; the AI race timer is then not updated, and
    /// the external view leaves the time and lap texts hidden.
    /// </summary>
    bool isLearnigField;

    /// <summary>
    /// Slider callback: pushes the value into the CarController's traction control, shows it to two
    /// decimals and stores it under "tractionAssistantValue" so Start can restore it. Every step is
    /// skipped while carController is still null.
    /// </summary>
    public void onValuChangeSliderTractionAssistant(float _sliVal)
    {
        if (carController)
        {
            carController.m_TractionControl = _sliVal;
        }
		
		if(carController) TextTractionAssistantValue.text = carController.m_TractionControl.ToString("F2");

        if (carController)
        {
            PlayerPrefs.SetFloat("tractionAssistantValue", _sliVal);
        }
    }

    /// <summary>
    /// Same flow as the traction slider, writing m_SteerHelper and the "steerAssistantValue" key.
    /// </summary>
    public void onValuChangeSliderSteerAssistant(float _sliVal)
    {
        
        if(carController) carController.m_SteerHelper = _sliVal;
		
		if(carController) TextSteerAssistantValue.text = carController.m_SteerHelper.ToString("F2");

        if (carController)
        {
            PlayerPrefs.SetFloat("steerAssistantValue", _sliVal);
        }
    }

    /// <summary>
    /// Pads the car code to two digits in the resource name: code 7 gives "RaceCar V02 C07", code
    /// 12 gives "RaceCar V02 C12". Codes of 0 or below take the unpadded branch. If no Material of
    /// that name is found, the cast yields null and that null is assigned.
    /// </summary>
    private void setCarMaterial() {
        string _materialName= string.Empty;
        if (BBStaticVariable.selectedCarCode > 0 && BBStaticVariable.selectedCarCode < 10) {
            _materialName = "RaceCar V02 C0" + BBStaticVariable.selectedCarCode.ToString();
        }
        else {
            _materialName = "RaceCar V02 C" + BBStaticVariable.selectedCarCode.ToString();
        }

        Material _carMat = Resources.Load(_materialName) as Material;
        mainCarMeshrenderer.material = _carMat;
        
    }

    /// <summary>
    /// Called by InvokeRepeating from Awake every 0.1 s. Once an object tagged GameController
    /// exists, it caches its BBGameController and cancels the repeat; until then it returns and
    /// waits for the next call.
    /// </summary>
    private void getGameController() {
        GameObject gc = GameObject.FindGameObjectWithTag("GameController");
        if (gc) {
            _BBGameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameController>();
            CancelInvoke("getGameController");
        }
        else {
            return;
        }
    }

	private void Awake() {

        // The cockpit camera is the default view; gotButtonClick switches back to this one.
        externalCamera = GameObject.Find("playerCamera");
        if (externalCamera) {
            externalCamera.SetActive(false);
        }

        

        // First music change after 0.1 s; changeAutoClip then reschedules itself.
        Invoke("changeAutoClip", 0.1f);

		// The scene must contain an object named "____GameTopManager" with a BbGameTopManager
		// component, or this line throws.
		isLearnigField = GameObject.Find("____GameTopManager").GetComponent<BbGameTopManager>().toStartCode == "L" ;

        carController = GetComponent<CarController>();
        // In multiplayer the tagged controller is expected to exist at Awake. In an AI race a
        // missing one leaves the reference null. In single-player the lookup is retried later.
        if (BBStaticVariable.isMultiplayerRace){
           _BBGameControllerForMultiplayer = GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameControllerForMultiplayer>();
        }
        else {
			if(isAI_race)
			{
                GameObject gc = GameObject.FindGameObjectWithTag("GameController");
			    if( gc )
				    _BBGameControllerAIRace = GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameControllerAIRace>();
                
			} 
			else {
                GameObject gc = GameObject.FindGameObjectWithTag("GameController");
                if (gc) {
                    _BBGameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameController>();
                }
                else {
                    InvokeRepeating("getGameController", 0.1f, 0.1f);
                }
			}
         
        }

        Transform radioVoicesTransform = transform.FindChild("SoundController/radioVoices");
        if (radioVoicesTransform)
        {
            radioVoices = radioVoicesTransform.GetComponent<AudioSource>();
        }

        setCarMaterial();
	}

	/// <summary>
	/// The slider listeners are added before the stored values are restored. Setting a slider to a
	/// different value therefore already runs the callbacks.
	/// </summary>
	IEnumerator Start () {

        if (!tractionAssistant)
        {
            tractionAssistant = GameObject.Find("SliderTractionAssistant").GetComponent<Slider>();
            tractionAssistant.onValueChanged.AddListener(onValuChangeSliderTractionAssistant);
        }
        else
        {
            tractionAssistant.onValueChanged.AddListener(onValuChangeSliderTractionAssistant);
        }

        if (!steerAssistant)
        {
            steerAssistant = GameObject.Find("SliderSteerAssistant").GetComponent<Slider>();
            steerAssistant.onValueChanged.AddListener(onValuChangeSliderSteerAssistant);
       }
        else
        {
            steerAssistant.onValueChanged.AddListener(onValuChangeSliderSteerAssistant);
        }

        foreach( GameObject go in toDeleteOnMobile)
        {
            go.SetActive(false);
        }

        // If no value is stored yet, the slider's current value is saved instead, so both keys
        // exist after Start.
        if (PlayerPrefs.HasKey("steerAssistantValue")) {
            steerAssistant.value = PlayerPrefs.GetFloat("steerAssistantValue");
        }
        else {
            PlayerPrefs.SetFloat("steerAssistantValue", steerAssistant.value);
        }

        if (PlayerPrefs.HasKey("tractionAssistantValue"))
        {
            tractionAssistant.value = PlayerPrefs.GetFloat("tractionAssistantValue");
        }
        else
        {
            PlayerPrefs.SetFloat("tractionAssistantValue", tractionAssistant.value);
        }

        // Copied explicitly because assigning a slider its current value raises no onValueChanged
        // event, and the callback would not run.
        carController.m_SteerHelper = steerAssistant.value;
        carController.m_TractionControl = tractionAssistant.value;

        TextSteerAssistantValue.text = carController.m_SteerHelper.ToString("F2");
        TextTractionAssistantValue.text = carController.m_TractionControl.ToString("F2");

        // Falls back to the child HUD text when the inspector field is empty.
        if (!TextCarSpeed)
        {
            TextCarSpeed = transform.FindChild("carInfoHud/TextCarSpeed").gameObject.GetComponent<Text>();
        }
        // The nameplate above the car gets the country flag and nickname from PlayerPrefs only
        // outside multiplayer races.
        if (!BBStaticVariable.isMultiplayerRace)
        {
            //show player on car
            GameObject carInfoHudRoot = transform.FindChild("carInfoHud").gameObject;

            carInfoHudRoot.transform.FindChild("RawImageCountry").GetComponent<RawImage>().texture = BBStaticVariable.getTextureByCountryCode(PlayerPrefs.GetString("countryCode"));
            carInfoHudRoot.transform.FindChild("TextPlayerName").GetComponent<Text>().text = PlayerPrefs.GetString("PlayerNickName");

        }

        
        // Handling data and the cockpit view are applied one second after Start begins.
        yield return new WaitForSeconds(1);

        //Set Custom Car
        if (PlayerPrefs.GetInt("GOT_CUSTOM_CAR_SETTINGS") == 1) {
            string[] data = new string[] {
                PlayerPrefs.GetString("CUST_CAR_DRIVE_TYPE"),
                PlayerPrefs.GetString("CUST_CAR_SPEED_TYPE"),
                PlayerPrefs.GetString("CUST_CAR_MAX_TORQUE"),
                PlayerPrefs.GetString("CUST_CAR_MAX_SPEED"),
                PlayerPrefs.GetString("CUST_CAR_MAX_STEER_ANGLE"),
                PlayerPrefs.GetString("CUST_CAR_ANGULAR_GRIP") };

            carController.setCustomData(data);
        }
        else {
            carController.setCustomData(BBStaticVariable.customDefaultCarSetting);
        }

        carCamera.SetActive(true);
        if (camerasMirror) { 
        camerasMirror.SetActive(true);
        }
		SteeringWheel.gameObject.SetActive(true);

        // World best is shown only for a single-player race whose controller has already been
        // found.
        if (TextRaceTimeWorldBestOnSteeringWheel && !isAI_race && _BBGameController) {
            TextRaceTimeWorldBestOnSteeringWheel.text = BBStaticVariable.formatTime(_BBGameController.worldBestData._score);
        }
	}

	void Update () {

        if (BBStaticVariable.isMultiplayerRace) {
        }
        else {
            // In single-player before getGameController succeeds, only the steering wheel is
            // rotated. The early return keeps the HUD code below from reading a null
            // _BBGameController.
            if (!isAI_race && !_BBGameController) {
                float _currentSteerAngleOnlyWheel = GetComponent<CarController>().CurrentSteerAngle;
                // The wheel rolls around local Z with the opposite sign: a steer angle of 20 gives
                // a Z of -20.
                SteeringWheel.localEulerAngles = new Vector3(0, 0, -_currentSteerAngleOnlyWheel);
                return;
            }
        }

		TextCarSpeed.text = carController.CurrentSpeed.ToString("F2");

		if (SteeringWheel && SteeringWheel.gameObject.activeSelf) {

                TextSpeedOnSteeringWheel.text = carController.CurrentSpeed.ToString("F2");


                // Gear number is zero-based, so index 0 is shown as "1".
                TextGearNumOnSteeringWheel.text = (carController.m_GearNum + 1).ToString();

                if (BBStaticVariable.isMultiplayerRace) {
                    TextRaxeTimeOnSteeringWheel.text = BBStaticVariable.formatTime(_BBGameControllerForMultiplayer.currentTime);
                }
                else {
        		  if(TextRaxeTimeOnSteeringWheel && !isAI_race)
                  {
                      TextRaxeTimeOnSteeringWheel.text = BBStaticVariable.formatTime(_BBGameController.currentTime);
                      // World best minus elapsed time. With a best of 60 and an elapsed time of
                      // 59.5, the difference is 0.5 and the text turns green. With an elapsed time
                      // of 10, it is 50 and the text turns red.
                      float _diffTime = _BBGameController.worldBestData._score - _BBGameController.currentTime;

                      if (_diffTime < 1) {
                          TextTimeDifferenceOnSteeringWheel.color = Color.green;
                      }
                      else {
                          TextTimeDifferenceOnSteeringWheel.color = Color.red;
                      }

                      TextTimeDifferenceOnSteeringWheel.text = BBStaticVariable.formatTime(_BBGameController.worldBestData._score - _BBGameController.currentTime);
                  }
                  else if (!isLearnigField)
                  {
                      TextRaxeTimeOnSteeringWheel.text = BBStaticVariable.formatTime(_BBGameControllerAIRace.currentTime);
                  }
                }

                // Collider index mapping used for the labels: 0 front right, 1 front left, 2 rear
                // right, 3 rear left.
                TextRPMW_FL_OnSteeringWheel.text = carController.m_WheelColliders[1].rpm.ToString("F1");
                TextRPMW_FR_OnSteeringWheel.text = carController.m_WheelColliders[0].rpm.ToString("F1");
                TextRPMW_RL_OnSteeringWheel.text = carController.m_WheelColliders[3].rpm.ToString("F1");
                TextRPMW_RR_OnSteeringWheel.text = carController.m_WheelColliders[2].rpm.ToString("F1");

                Color FL = carController.m_WheelEffects[1].skidding ? Color.red : Color.green;
                ImageWheelSkiddingFL.color = FL ;
                            
                Color FR = carController.m_WheelEffects[0].skidding ? Color.red : Color.green;
                ImageWheelSkiddingFR.color = FR ;

                Color RL = carController.m_WheelEffects[3].skidding ? Color.red : Color.green;
                ImageWheelSkiddingRL.color = FL;

                Color RR = carController.m_WheelEffects[2].skidding ? Color.red : Color.green;
                ImageWheelSkiddingRR.color = FR;

                // The rear images end up showing brake state, because these assignments come after
                // the skid colours. Any positive brakeTorque shows red, and zero shows green.
                Color _brakeIndicatorRL = Color.green;
                if (carController.m_WheelColliders[3].brakeTorque > 0)
                {
                    _brakeIndicatorRL = Color.red;
                }
                ImageWheelSkiddingRL.color = _brakeIndicatorRL;

                Color _brakeIndicatorRR = Color.green;
                if (carController.m_WheelColliders[2].brakeTorque > 0)
                {
                    _brakeIndicatorRR = Color.red;
                }
                ImageWheelSkiddingRR.color = _brakeIndicatorRR;

                float _currentSteerAngleOnlyWheel = GetComponent<CarController>().CurrentSteerAngle;
                SteeringWheel.localEulerAngles = new Vector3(0, 0, -_currentSteerAngleOnlyWheel);
	
			  }
      }

    /// <summary>
    /// Reacts only to a button named "ButtonChangeCamera". It toggles between the cockpit view (car
    /// camera, mirror, steering wheel, with time and lap texts and pilot hidden) and the external
    /// view (the reverse).
    /// </summary>
    private void gotButtonClick(GameObject _go)
    {
        if (_go.name == "ButtonChangeCamera") {
            if (externalCamera.activeSelf)
            {

                externalCamera.SetActive(false);
                carCamera.SetActive(true);
                if (camerasMirror) { 
                camerasMirror.SetActive(true);
                }
                SteeringWheel.gameObject.SetActive(true);

                // Each text is looked up by name and disabled only if it is found.
                if (GameObject.Find("TextCurrentTime")) {
                    GameObject.Find("TextCurrentTime").GetComponent<Text>().enabled = false;
                }
    			if (GameObject.Find("TextLapsCounter"))
                {
       				GameObject.Find("TextLapsCounter").GetComponent<Text>().enabled = false;
                }
                
                if (_pilot) {
                    _pilot.SetActive(false);
                }
            }
            else
            {
                externalCamera.SetActive(true);
                carCamera.SetActive(false);
                if (camerasMirror) { 
                camerasMirror.SetActive(false);
                }

                SteeringWheel.gameObject.SetActive(false);
                // On the learning field the time and lap texts stay hidden in the external view.
                if (!isLearnigField)
                {
                    GameObject.Find("TextCurrentTime").GetComponent<Text>().enabled = true;
                }
                if (!isLearnigField)
                {
                    GameObject.Find("TextLapsCounter").GetComponent<Text>().enabled = true;
                }

                if (_pilot)
                {
                    _pilot.SetActive(true);
                }

            }
        }
    }


    /// <summary>
    /// Toggled with the camera view when set; nothing in this class assigns it.
    /// </summary>
    private GameObject _pilot;

    public bool useMusic;

	AudioSource musicBG;

    /// <summary>
    /// Cycles from 1 to numberOfMusicClip and wraps. Since it starts at 1, the first changeAutoClip
    /// plays clip 2. After clip 10 (the default count), the next clip is 1.
    /// </summary>
    int currentMusicOn = 1;
    public int numberOfMusicClip = 10;
    /// <summary>
    /// Lazily finds the "MusicBackgroung" AudioSource and sets it to half volume. It then advances
    /// the index, loads the numbered clip from Resources and plays it.
    /// </summary>
    private void changeAutoClip() {

        if (!musicBG)
        {
            musicBG = GameObject.Find("MusicBackgroung").GetComponent<AudioSource>();
            musicBG.volume = 0.5f;
        }

        if (currentMusicOn == numberOfMusicClip)
        {
            currentMusicOn = 1;
        }
        else {
            currentMusicOn ++;
        }

        AudioClip _clip = Resources.Load("Game_music/With love from Vertex Studio (" + currentMusicOn.ToString() + ")") as AudioClip;

        musicBG.clip = _clip;
        musicBG.Play();
        
        // Reschedules itself after the clip's length in seconds, so the next track starts when
        // this one ends.
        Invoke("changeAutoClip", musicBG.clip.length );
    }   

    /// <summary>
    /// Forward advances the same index and plays the next clip at once. It does not cancel the
    /// pending changeAutoClip, which still fires at the time set for the previous clip.
    /// </summary>
    public void musicChange(GameObject _go) {

        if (!musicBG)
        {
            musicBG = GameObject.Find("MusicBackgroung").GetComponent<AudioSource>();
            musicBG.volume = 0.5f;
        }
        switch (_go.name) {

            case "ButtonMUSICForward":
                musicBG.enabled = true;
                if (currentMusicOn == numberOfMusicClip)
                {
                    currentMusicOn = 1;
                }
                else {
                    currentMusicOn++;
                }

                AudioClip _clip = Resources.Load("Game_music/With love from Vertex Studio (" + currentMusicOn.ToString() + ")") as AudioClip;

                musicBG.clip = _clip;
                musicBG.Play();
                break;

            case "ButtonMUSICPlayPause":
                // Play/pause toggles the AudioSource component's enabled flag instead of calling
                // Pause.
                musicBG.enabled = !musicBG.enabled;
                break;
        }
    }

}
