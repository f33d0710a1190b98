/*
 * Plays spoken radio cues on the player car's audio source when a collider named
 * ColliderRaceController enters this trigger, and picks the clip from a keyword in this trigger
 * object's own name. Start polls once a second for an object tagged Player. Once that car is
 * found, the poll takes the car's radioVoices source, stops itself and loads the five clips from
 * Resources. The source and clips are filled in only at that point. The Completed cue also checks
 * the game controller's lap counter against the configured race lap count.
 */
using UnityEngine;

public class BBAudioTrigger : MonoBehaviour
{
    private AudioClip radioLEFTCourve;
    private AudioClip radioRIGHTCourve;
    private AudioClip radioGO_MAX;
    private AudioClip radioDOUBLECourve;
    private AudioClip radioCompleted;

    private AudioSource onCarAuioSourceForRadio;

    public bool isAI_race;

    void checkForPlayerCar()
    {
        // When no Player-tagged object exists yet, nothing is assigned and the repeating invoke
        // tries again a second later.
        GameObject playerCar = GameObject.FindGameObjectWithTag("Player");

        if (playerCar)
        {
            onCarAuioSourceForRadio = playerCar.GetComponent<BBCustomCarController>().radioVoices;
            CancelInvoke("checkForPlayerCar");

            radioLEFTCourve = Resources.Load("comingLeft") as AudioClip;
            radioRIGHTCourve = Resources.Load("comingRight") as AudioClip;
            radioGO_MAX = Resources.Load("goToMaxAhead") as AudioClip;
            radioDOUBLECourve = Resources.Load("comingDoubleCurve") as AudioClip;
            radioCompleted = Resources.Load("completed") as AudioClip;
        }
    }

	// Use this for initialization
	void Start () {
        InvokeRepeating("checkForPlayerCar", 1, 1);
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "ColliderRaceController")
        {
            // Keywords are tested in this order and the first match wins. For example, a trigger
            // named "LEFT_DOUBLE" plays only the left-curve cue.
            if (gameObject.name.Contains("LEFT"))
            {
                onCarAuioSourceForRadio.PlayOneShot(radioLEFTCourve);


            }
            else if (gameObject.name.Contains("RIGHT"))
            {
                onCarAuioSourceForRadio.PlayOneShot(radioRIGHTCourve);

            }
            else if (gameObject.name.Contains("GO_MAX"))
            {
                onCarAuioSourceForRadio.PlayOneShot(radioGO_MAX);

            }
            else if (gameObject.name.Contains("DOUBLE"))
            {
                onCarAuioSourceForRadio.PlayOneShot(radioDOUBLECourve);

            }else if (gameObject.name.Contains("Completed"))
            {

                // AI races read the lap counter from BBGameControllerAIRace, and other races read
                // it from BBGameController. Both are looked up on the GameController-tagged
                // object.
                if (isAI_race)
                {
                    if (GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameControllerAIRace>().lapsCounter == BBStaticVariable.i_currentRaceLapsNumber)
                    {

                        onCarAuioSourceForRadio.PlayOneShot(radioCompleted);
                    }
                }
                else
                {
					// In a multiplayer race, or when the top manager's toStartCode is "L", the
					// Completed cue is never played.
					if(! BBStaticVariable.isMultiplayerRace && ! (GameObject.Find( "____GameTopManager" ).GetComponent<BbGameTopManager>().toStartCode == "L"))
					{

	                    if (GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameController>().lapsCounter == BBStaticVariable.i_currentRaceLapsNumber)
	                    {
	
	                        onCarAuioSourceForRadio.PlayOneShot(radioCompleted);
	                    }
	                }
                }
            }
        }
    }
}
