/*
 * Sets up a networked car when it spawns and keeps remote copies of it following the owner's
 * state. In Awake, the owning client destroys its local-only objects, posts status messages to the
 * game controller and fills the car's HUD from its own player properties. Every other client tags
 * the car "remote", disables the listed components and objects, makes the rigidbody kinematic,
 * swaps the radar material and fills the HUD from the owner's properties. OnPhotonSerializeView
 * sends or receives wheel rotation, position and rotation in a fixed order, and Update eases
 * remote cars toward the last values received.
 */
using UnityEngine;
using UnityEngine.UI;

public class BBMultiplayerControllerOnCar : Photon.MonoBehaviour {
	public MonoBehaviour[] MOtoDeactivateOnRemote;
	public GameObject[] goToDeactivateOnRemote;
	public GameObject[] goToDeactivateOnLocal;

	PhotonView photonView;

	public Transform wheelSX;
	public Transform wheelDX;
	Quaternion currentWheelRot=Quaternion.identity;
	
	Vector3 correctPlayerPos=Vector3.zero; //It will hold the position the other players are at.
	Quaternion correctPlayerRot=Quaternion.identity; // It will hold the rotation the other players are rotated at.
	public Material radarIdentifierOnRemote;

	void Awake(){
		photonView = GetComponent<PhotonView>();
		// Observing this component is what makes Photon call OnPhotonSerializeView for this view.
		photonView.observed = this.GetComponent<BBMultiplayerControllerOnCar>();
		photonView.synchronization=ViewSynchronization.ReliableDeltaCompressed;
		if (photonView.isMine) {			
			if(goToDeactivateOnLocal.Length>0){
				foreach(GameObject GO in goToDeactivateOnLocal){
					Destroy(GO);	
				}
			}
			GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameControllerForMultiplayer>().messagingHubMP(Color.green,"Got my car ready. Max Players : "+PhotonNetwork.room.maxPlayers.ToString());
			GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameControllerForMultiplayer>().messagingHubMP(Color.red,"Start Race Is Up To Game Creator But At The Least 2 Players...");
			this.gameObject.name=photonView.owner.name;
			Debug.Log("***BBMultiplayerControllerOnCar*** pname : "+PhotonNetwork.player.customProperties["pname"]);
			Debug.Log("***BBMultiplayerControllerOnCar*** pcountry : "+PhotonNetwork.player.customProperties["pcountry"]);
			Debug.Log("***BBMultiplayerControllerOnCar*** skillRaceDoneCounter : "+PhotonNetwork.player.customProperties["pskill"]);
            
			GameObject carInfoHUD=transform.FindChild("carInfoHud").gameObject;
			// The local HUD reads this client's own properties; the remote branch reads the view
			// owner's instead, so each copy shows the driver who owns it.
			carInfoHUD.transform.FindChild("RawImageCountry").GetComponent<RawImage>().texture=BBStaticVariable.getTextureByCountryCode((string)PhotonNetwork.player.customProperties["pcountry"]);
			carInfoHUD.transform.FindChild("TextPlayerName").GetComponent<Text>().text=(string)PhotonNetwork.player.customProperties["pname"];			
			// The cast requires "pskill" to be stored as an int.
			carInfoHUD.transform.FindChild("RawImageSkill").GetComponent<RawImage>().texture=BBStaticVariable.getSkillTexureByDoneNumber((int)PhotonNetwork.player.customProperties["pskill"]);
		}else{
            gameObject.tag = "remote";
			foreach(MonoBehaviour MO in MOtoDeactivateOnRemote){
				MO.enabled=false;
			}
			foreach(GameObject GO in goToDeactivateOnRemote){
				GO.SetActive(false);
			}
			// Kinematic and gravity-free so that physics does not pull against the position
			// written from network data in Update.
			GetComponent<Rigidbody>().isKinematic=true;
			GetComponent<Rigidbody>().useGravity=false;
			this.gameObject.name=photonView.owner.name;
			GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameControllerForMultiplayer>().messagingHubMP(Color.green,"New Racer : "+this.gameObject.name);
			// Renaming this child collider marks it as belonging to a remote player.
			transform.FindChild("Colliders/ColliderRaceController").gameObject.name="remotePlayer";
			transform.FindChild("NewRadarFinder").gameObject.GetComponent<MeshRenderer>().material=radarIdentifierOnRemote;
			
			GameObject carInfoHUD=transform.FindChild("carInfoHud").gameObject;
			carInfoHUD.transform.FindChild("RawImageCountry").GetComponent<RawImage>().texture=BBStaticVariable.getTextureByCountryCode((string)photonView.owner.customProperties["pcountry"]);
			carInfoHUD.transform.FindChild("TextPlayerName").GetComponent<Text>().text=(string)photonView.owner.customProperties["pname"];			
			carInfoHUD.transform.FindChild("RawImageSkill").GetComponent<RawImage>().texture=BBStaticVariable.getSkillTexureByDoneNumber((int)photonView.owner.customProperties["pskill"]);
		}		
	}
	
	// Use this for initialization
	void Start () {
	}
	
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if ( stream.isWriting ) //This object is our own (not a ghost)
		{
			// Reads must mirror these writes in count, type and order: wheel rotation, position,
			// rotation.
			stream.SendNext(wheelSX.rotation);
			stream.SendNext(transform.position); //Send the position of the parent object
			stream.SendNext(transform.rotation); //Send the rotation of the parent object
		}
		else //Another object is controlling this so we want write the results
		{
			// The fields keep their last received values until the next update arrives.
			currentWheelRot=(Quaternion)stream.ReceiveNext();
			correctPlayerPos = (Vector3)stream.ReceiveNext(); //Store player corrected position
			correctPlayerRot = (Quaternion)stream.ReceiveNext(); //Store player corrected rotation
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!photonView.isMine) {
			// The factor Time.deltaTime * 5 at 60 fps is about 0.083, so each frame closes roughly
			// 8% of the remaining gap to the received position.
			transform.position=Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
			transform.rotation=Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
			// Only wheelSX's rotation is sent, so both wheels on a remote copy take that one
			// value.
			wheelDX.rotation=currentWheelRot;
			wheelSX.rotation=currentWheelRot;
		}
	}
}
