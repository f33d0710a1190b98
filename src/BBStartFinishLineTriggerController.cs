/*
 * Detects cars crossing the start/finish trigger and reports them by SendMessage to the object
 * tagged GameController. Start checks the top manager's toStartCode once to decide whether this is
 * an AI race. OnTriggerEnter then reports AI-tagged cars only in that case. Separately, it reports
 * any collider named ColliderRaceController, passing the collider's object only in multiplayer
 * races.
 */
using UnityEngine;

public class BBStartFinishLineTriggerController : MonoBehaviour {

	private bool isAIRace = false;

	// Use this for initialization
	void Start () {
		// The AI-car check in OnTriggerEnter depends on this flag being set here first.
		if(GameObject.Find("____GameTopManager").GetComponent<BbGameTopManager>().toStartCode == "A"){
			isAIRace = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider other){
		if(isAIRace && other.tag == "AICar"){
			// DontRequireReceiver lets the message go unhandled without raising an error.
			GameObject.FindGameObjectWithTag("GameController").SendMessage("gotAIcarPassedStartingLine", other.gameObject, SendMessageOptions.DontRequireReceiver);
		}

		// This check is independent of the AI check above, so one collider can trigger both
		// messages.
		if(other.name == "ColliderRaceController") {
			Debug.Log("[BBStartFinishLineTriggerController] collider : "
			          +other.tag+" - "+other.name+" - "+other.transform.root.gameObject.tag);
			if(BBStaticVariable.isMultiplayerRace){
				GameObject.FindGameObjectWithTag("GameController").SendMessage("gotStartingFinishLineCrossed",
				                                                               other.gameObject, SendMessageOptions.DontRequireReceiver);
				
			}else
				GameObject.FindGameObjectWithTag("GameController").SendMessage("gotStartingFinishLineCrossed",
				                                                               SendMessageOptions.DontRequireReceiver);
			
		}
		
	}
	
}
