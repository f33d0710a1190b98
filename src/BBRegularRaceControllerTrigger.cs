/*
 * Checks that the player crosses numbered checkpoints in order, taking each trigger's number from
 * its GameObject name, which must parse as an int. When the race collider leaves a trigger, the
 * trigger does one of three things: it advances the expected checkpoint on the single-player or
 * multiplayer controller, it reports an out-of-order error, or, on out-of-track triggers, it
 * reports an error after a delay. In AI races it forwards each crossing to the AI race controller
 * instead. Start picks the controller reference from the race mode.
 */
using UnityEngine;

public class BBRegularRaceControllerTrigger : MonoBehaviour {

	private BBGameController _BBGameController;
    private BBGameControllerAIRace _BBGameControllerAIRace;
    private BBGameControllerForMultiplayer _BBGameControllerForMultiplayer;
	
    public bool isOutTrackController;
    public bool isAIRace;
    /// <summary>
    /// Delay in seconds between leaving an out-of-track trigger and the error report.
    /// </summary>
    public float timeOutOnOutTrackController = 3f;

	void Start () {
        // Only the reference for the active mode is set; the other two stay null.
        if (BBStaticVariable.isMultiplayerRace){
            _BBGameControllerForMultiplayer = GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameControllerForMultiplayer>();
        }else if (isAIRace){
            _BBGameControllerAIRace = GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameControllerAIRace>();
        }else{
            _BBGameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameController>();
        }
	}

	void Update () {

	}

	/// <summary>
	/// Runs after the delay scheduled by an out-of-track exit, and each such exit schedules its own
	/// call.
	/// </summary>
	private void destroyPlayerCar(){
        
        GameObject recordingController = GameObject.FindGameObjectWithTag("RecordingController");
        if (recordingController) recordingController.SetActive(false);//this to avoid send information to saver
        
        BBStaticVariable.errorOnCheckingRegularRace();
	}
                                    
	private void OnTriggerExit(Collider other) {
        if (isAIRace) {
            // Both AI cars and the player's race collider take this branch and must carry
            // BBCustomControllerOnAICar. The message carries car code, name and checkpoint number,
            // and nothing fails if the controller has no gotCheckControl receiver.
            if (isAIRace && other.tag == "AICar" || other.name == "ColliderRaceController" && isAIRace) {
                BBStaticVariable.AiCarData _carData = new BBStaticVariable.AiCarData();
                _carData.carCode = other.gameObject.GetComponent<BBCustomControllerOnAICar>().carCode;
                _carData.carname = other.gameObject.GetComponent<BBCustomControllerOnAICar>().carName;
                _carData.checkPointNumber = int.Parse(gameObject.name);
                _BBGameControllerAIRace.SendMessage("gotCheckControl", _carData, SendMessageOptions.DontRequireReceiver);
            } else if (other.name == "ColliderRaceController") {
                Debug.Log("[BBStartFinishLineTriggerController][OnTriggerEnter] : " + other.tag + " - " + other.name + " - " + other.transform.root.gameObject.tag + " - " + gameObject.name);
                if (isOutTrackController) {
                    Invoke("destroyPlayerCar", timeOutOnOutTrackController);
                } else
                if (_BBGameController.isRaceStarted) {
                    int checkNumber = int.Parse(gameObject.name);

                    if (checkNumber == _BBGameController.waitingForCheckregularRace) {
                        _BBGameController.waitingForCheckregularRace += 1;
                        enabled = false;
                    } else {
                        BBStaticVariable.errorOnCheckingRegularRace();
                    }
                }
            }
        }else{
            if (other.name == "ColliderRaceController")
            {
                Debug.Log("[BBStartFinishLineTriggerController][OnTriggerEnter] : " + other.tag + " - " + other.name + " - " + other.transform.root.gameObject.tag + " - " + gameObject.name);
                if (BBStaticVariable.isMultiplayerRace)
                {
                    // Race start is read from the Photon room property "raceStarted", which must
                    // hold an int. Unity still delivers trigger callbacks to disabled components,
                    // so the enabled check is what makes a checkpoint already passed ignore later
                    // exits.
                    if ((int)PhotonNetwork.room.customProperties["raceStarted"] == 1 && enabled)
                    {
                        int checkNumber = int.Parse(gameObject.name);
                        BBStaticVariable.i_lastRegularControlPassed = checkNumber;
                        // With waitingForCheckregularRace at 4, leaving checkpoint "4" moves it to
                        // 5 and disables this trigger, while leaving "6" reports an error.
                        // i_lastRegularControlPassed is updated in both cases.
                        if (checkNumber == _BBGameControllerForMultiplayer.waitingForCheckregularRace)
                        {
                            _BBGameControllerForMultiplayer.waitingForCheckregularRace++;
                            enabled = false;
                        }
                        else
                        {
                            BBStaticVariable.errorOnCheckingRegularRace();
                        }
                    }
                }
                else
                {
                    // Out-of-track triggers never advance the checkpoint count; they only schedule
                    // the delayed error.
                    if (isOutTrackController)
                    {
                        Invoke("destroyPlayerCar", timeOutOnOutTrackController);
                    }
                    else
                    {
                        // Same ordering rule as multiplayer, gated by the single-player
                        // controller's isRaceStarted instead of the room property.
                        if (_BBGameController.isRaceStarted && enabled)
                        {
                            int checkNumber = int.Parse(gameObject.name);
                            BBStaticVariable.i_lastRegularControlPassed = checkNumber;
                            if (checkNumber == _BBGameController.waitingForCheckregularRace)
                            {
                                _BBGameController.waitingForCheckregularRace += 1;
                                enabled = false;
                            }
                            else
                            {
                                BBStaticVariable.errorOnCheckingRegularRace();
                            }
                        }
                    }
                }
            }
        }
	}
}
