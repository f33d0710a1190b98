/*
 * Runs a networked race scene over Photon. On start it spawns the local car at a random spawn
 * point, using a separate set when the room already has "raceStarted". It also fetches a remote
 * message for the on-screen message list. The master client's start button runs a once-a-second
 * countdown that is broadcast by RPC; at zero it sets "raceStarted" and every client opens the
 * starting gate. Finish-line crossings drive the local timer and lap indicator, and the first
 * client to finish every lap sets "raceEnded" and broadcasts the winner. messagingHubMP is the
 * single output for status, chat and remote messages.
 */
#region
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
#endregion
public class BBGameControllerForMultiplayer : Photon.MonoBehaviour
{
  private float startTime;
	[HideInInspector]
	public float currentTime;
	private bool timerStarted;
	public GameObject chatRoot;
  
   private Text TextCurrentTime;
  private Text TextLapsCounter;
	[HideInInspector]
  public int lapsCounter;

  public InputField InputFieldChatText;
  
  [HideInInspector]
  public int waitingForCheckregularRace = 1;
  public Transform[] spawnPoint;
  public Transform[] spawnPointRaceStarted;
  /// <summary>
  /// The first finish-line crossing only starts the timer and does not count a lap.
  /// </summary>
  private bool isFirstPass = true;
  /// <summary>
  /// countDownStartRace decrements before it broadcasts, so clients see 9 down to 0.
  /// </summary>
  private int startCountDownCounter = 10;
  private AudioClip startingBeepClip;
  private AudioClip gogogoClip;
  public GameObject loadingContainer;
  public string PlayerCarPrefabName;

  /// <summary>
  /// Index 0 holds the newest message, and older messages move to higher indexes.
  /// </summary>
  public Text[] messagingText;
  /// <summary>
  /// Filled by getBBmessage and read by showChatMessage and by the banner button in gotChatButton.
  /// </summary>
  private string chat_repeatShowmessageValue = string.Empty;
  private string chat_ShowMessagelink = "0";
  private string chat_ShowMessagelinkValue = string.Empty;
  private Texture chat_ShowMessagebannerTexture;
  private string chat_ShowMessagebannerLinkValue = string.Empty;
  
  private string chat_ShowMessagebannerlink = string.Empty;
  
  private void OnDisable()
  {
    // The scene paths are only logged. Unload(true) also releases the assets loaded from the
    // bundle.
    string[] blocchi = BBStaticVariable.assetBundleMP.GetAllScenePaths();
    Debug.Log("***********BBGameControllerForMultiplayer*************OnDisable********BBStaticVariable.loadedMPBundle : " + BBStaticVariable.loadedMPBundle + " : " + blocchi[0]);
    BBStaticVariable.assetBundleMP.Unload(true);
  }
  private IEnumerator testDeletePlayer(string stringID)
  {
    // Expects at least three underscore-separated parts; each part is only logged.
    string[] blocchi = stringID.Split('_');
    Debug.Log("testDeletePlayer  0 : " + blocchi[0]);
    Debug.Log("testDeletePlayer  1 : " + blocchi[1]);
    Debug.Log("testDeletePlayer  2 : " + blocchi[2]);
    yield break;
  }
  private void Start()
  {
    StartCoroutine(getBBmessage());
    startingBeepClip = Resources.Load("startALARM") as AudioClip;
    gogogoClip = Resources.Load("GoGoGo") as AudioClip;

		// Multiplayer races use two laps, replacing any earlier value of the shared static.
		BBStaticVariable.i_currentRaceLapsNumber = 2;
	
    GameObject.Find("racePlayerPositionView").SetActive(false);
		loadingContainer.SetActive(false);
		
		
    // MapName must have at least three characters; the characters at index 0 and 2 are only
    // logged.
    string MapName = (string)PhotonNetwork.room.customProperties["MapName"];
    string mapGroup = MapName.Substring(0, 1);
    string mapRace = MapName.Substring(2, 1);
    Debug.Log("******************************** : " +  MapName + "  PhotonNetwork.playerList.Length : " + PhotonNetwork.playerList.Length + " : " + mapGroup + " : " + mapRace);
    
    int rndnumber = Random.Range(0, spawnPoint.Length);
    
   object raceStarted = 0; 
    // TryGetValue replaces the initial 0 with null when the key is absent. A non-null value means
    // the countdown has already finished, so this player joins as a spectator.
    PhotonNetwork.room.customProperties.TryGetValue("raceStarted",out raceStarted);
    if(raceStarted != null)
    {
    int rndnumberR = Random.Range(0, spawnPointRaceStarted.Length);
    PhotonNetwork.Instantiate(PlayerCarPrefabName, spawnPointRaceStarted[rndnumberR].position, spawnPointRaceStarted[rndnumberR].rotation, 0);
    messagingHubMP(Color.red,"Race Alreadt Started You Can Only See!");
    }
    else
    {
    PhotonNetwork.Instantiate(PlayerCarPrefabName, spawnPoint[rndnumber].position, spawnPoint[rndnumber].rotation, 0);
    }
    if (PhotonNetwork.isMasterClient)
    {
    }
    else
    {
      // Only the master client keeps the start button.
      GameObject.Find("ButtonSTART_RACE").SetActive(false);
    }
   // Shows the full lap count, e.g. "2", until the first crossing updates it.
   GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = BBStaticVariable.i_currentRaceLapsNumber.ToString();
   TextCurrentTime = GameObject.Find("TextCurrentTime").GetComponent<Text>();
   GameObject.Find("remainingLapIndicatorFLAG_1").GetComponent<RawImage>().texture = BBStaticVariable.getTextureByCountryCode("US");
   GameObject.Find("remainingLapIndicatorFLAG_2").GetComponent<RawImage>().texture = BBStaticVariable.getTextureByCountryCode("US");

  }
  private void gotButtonClick(GameObject _go)
  {
    Debug.Log("[BBGameControllerForMultiplayer]************** gotButtonClick ***************** : " + _go.name);
      if (_go.name == "ButtonSTART_RACE")
      {
        // At least two players must be in the room before the countdown can begin.
        if(PhotonNetwork.playerList.Length > 1)
        {
			GameObject.Find("ButtonSTART_RACE").SetActive(false);
			// The first tick comes after one second and then repeats every second until
			// countDownStartRace cancels it.
			InvokeRepeating("countDownStartRace", 1.0f, 1.0f);
        }
        else
        {
          messagingHubMP(Color.red,"Can Start At The least 2 Players!");
        }
      TextCurrentTime = GameObject.Find("TextCurrentTime").GetComponent<Text>();
		}
    if (_go.name == "ButtonMAINMENU")
    {
      PhotonNetwork.Disconnect();    
    }
  }
  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      PhotonNetwork.Disconnect();
    }
		if(timerStarted) {
			// Elapsed time since startTime, which the first finish-line crossing sets.
			currentTime = Time.time - startTime;
			TextCurrentTime.text = BBStaticVariable.formatTime(currentTime);
		}

  }
    
	/// <summary>
	/// Re-enables every trigger tagged regularLapController so the next lap's checks can fire
	/// again.
	/// </summary>
	private void resetRegularLapController() {
		
		waitingForCheckregularRace = 1;
		GameObject[] regularLapControllerTriggers;
		regularLapControllerTriggers = GameObject.FindGameObjectsWithTag ("regularLapController");
		foreach (GameObject trigger in regularLapControllerTriggers)
		{
			trigger.GetComponent<BBRegularRaceControllerTrigger>().enabled = true;
		}

	}
  
  /// <summary>
  /// Runs on every client, and destroying the lap triggers stops any further lap counting there.
  /// </summary>
  [PunRPC]
  private void executeEndRace(string winner)
  {
    	messagingHubMP(Color.red,"Race Result Winner Is : " + winner);
      GameObject[] regularLapControllerTriggers;
      regularLapControllerTriggers = GameObject.FindGameObjectsWithTag ("regularLapController");
      foreach (GameObject trigger in regularLapControllerTriggers)
      {
        Destroy(trigger);
      }
  }
	private void gotStartingFinishLineCrossed(GameObject _go) {
	    
    if(isFirstPass){
      isFirstPass = false;
			// With 2 laps and lapsCounter 0, the remaining count is 2 - 1 = 1, so "1" is shown; a
			// result of 0 shows the finish text instead.
			if(BBStaticVariable.i_currentRaceLapsNumber - (lapsCounter + 1) == 0) {
				GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = "! FINISH !";
			} else
			{
				GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = (BBStaticVariable.i_currentRaceLapsNumber - (lapsCounter + 1)).ToString();
			}
      startTime = Time.time;
      timerStarted = true;
      return;
    }
   Debug.Log("[BBGameControllerForMultiplayer]************** gotStartingFinishLineCrossed ***************** : " + _go.name + " race started : " + PhotonNetwork.room.customProperties["raceStarted"] );
    if ((int)PhotonNetwork.room.customProperties["raceStarted"] == 1)
      {
    
        // With 2 laps: the second crossing makes lapsCounter 1, re-arms the triggers and shows "!
        // FINISH !" (2 - 2 = 0). The third crossing makes it 2 and ends this player's race.
        lapsCounter++;
        if (lapsCounter == BBStaticVariable.i_currentRaceLapsNumber)
        {
          timerStarted = false;
          object raceEnded = 0; 
          PhotonNetwork.room.customProperties.TryGetValue("raceEnded",out raceEnded);
          // A present "raceEnded" means another player finished first, so only the local lap
          // triggers are removed.
          if(raceEnded != null)
          {
            if((int)raceEnded == 1)
              {
                GameObject[] regularLapControllerTriggers;
                regularLapControllerTriggers = GameObject.FindGameObjectsWithTag ("regularLapController");
                foreach (GameObject trigger in regularLapControllerTriggers)
                {
                  Destroy(trigger);
                }
              }
              else
              {
            }
          }
          else
          {
            // No "raceEnded" yet, so this player is the first to finish. The player marks the room
            // and sends the winner to all clients as the root object name of the crossing object.
            Room room = PhotonNetwork.room;
            Hashtable roomProps = new Hashtable();
            roomProps.Add ("raceEnded",1);     
            room.SetCustomProperties(roomProps);
            photonView.RPC("executeEndRace", PhotonTargets.All, _go.transform.root.gameObject.name);
          }
        }
        else
        {
          resetRegularLapController();
					if(BBStaticVariable.i_currentRaceLapsNumber - (lapsCounter + 1) == 0) {
						GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = "! FINISH !";
					} else
					{
						GameObject.Find("remainingLapIndicator").GetComponent<Text>().text = (BBStaticVariable.i_currentRaceLapsNumber - (lapsCounter + 1)).ToString();
					}
        }
      

      }
  }
  
  [PunRPC]
  private void RPCcountDownStartRace(int startCounter)
  	{
			messagingHubMP(Color.red, "Race Start In : " + startCounter.ToString());
			// A counter of 0 plays the go sound and opens the gate on every client; higher values
			// only beep.
			if(startCounter < 1)
			{
				GetComponent<AudioSource>().PlayOneShot(gogogoClip);
				executeStartRace();
			}
			else
			{
				GetComponent<AudioSource>().PlayOneShot(startingBeepClip);
			}
  	}
  
  private void countDownStartRace()
  { 
    startCountDownCounter--;
    // At zero, the repeat stops and "raceStarted" is written before the final RPC carrying 0 is
    // sent.
    if(startCountDownCounter < 1)
    {
      CancelInvoke("countDownStartRace");
      Room room = PhotonNetwork.room;
      Hashtable roomProps = new Hashtable();
      roomProps.Add("raceStarted",1);     
      room.SetCustomProperties(roomProps);
    }
    else
    {
    
    }

    photonView.RPC("RPCcountDownStartRace", PhotonTargets.All, startCountDownCounter);
  }
  
  
  private void executeStartRace()
  {
    MeshRenderer mr = GameObject.Find("RT Prop START V01 C01").GetComponent<MeshRenderer>();
    // The start prop needs at least three materials; slots 0 and 2 turn green.
    mr.materials[0].SetColor("_Color", Color.green);
    mr.materials[2].SetColor("_Color", Color.green);
	TextCurrentTime = GameObject.Find("TextCurrentTime").GetComponent<Text>();
	TextLapsCounter = GameObject.Find("TextLapsCounter").GetComponent<Text>();

	// DontRequireReceiver avoids an error when nothing on the gate handles openStartingGate.
	GameObject.Find("blockingGate").SendMessage("openStartingGate", SendMessageOptions.DontRequireReceiver);
  }
  
   
	public void messagingHubMP(Color col, string message) {
    Debug.Log("**************messagingHubMP***************** : " + message );

    	
  
  // Old texts and colours are copied first, because shifting in place would overwrite entries
  // before they are moved. With [A, B, C] the result is [message, A, B], and C is dropped.
  string[] oldStrings = new string[messagingText.Length];
  Color[] oldColors = new Color[messagingText.Length];

  for (int i = 0; i < oldStrings.Length; i++)
  {
    oldStrings[i] = messagingText[i].text;
    oldColors[i] = messagingText[i].color;
  }
  for (int i = 0; i < messagingText.Length - 1; i++)
  {
    messagingText[i + 1].text = oldStrings[i];
    messagingText[i + 1].color = oldColors[i];
  }

  messagingText[0].text = message;
  messagingText[0].color = col;
		
	}

  
  private void OnDisconnectedFromPhoton()
  {
    print("OnDisconnectedFromPhoton");
    // Every disconnect returns to the main menu, including those started by Escape or the menu
    // button.
    BBStaticVariable.BBLoadlevel ("MainMenu");
  }
  public void OnPhotonPlayerDisconnected(PhotonPlayer player)
  {
    Debug.Log("OnPlayerDisconneced: " + player);
  }
  
  public void OnPhotonPlayerConnected(PhotonPlayer player)
  {
    Debug.Log("OnPhotonPlayerConnected: " + player);
  }
  
  public void OnPhotonInstantiate(PhotonMessageInfo info)
  {
    Debug.Log("OnPhotonInstantiate " + info.sender);
  }
  
  public void OnMasterClientSwitched(PhotonPlayer player) {
    Debug.Log("OnMasterClientSwitched: " + player);

    string message;
    if (player.isLocal){
      message = "You are Master Client now.";
			messagingHubMP(Color.red, message);
    }
    else {
      message = player.name + " :  Is Master Client";
			messagingHubMP(Color.red, message);
    }    
  }
  
  
  [PunRPC]
  private void gotChatdata(string[] val)
  {
    	// val[0] is the chat text and val[1] the sender name, shown as "[name]text".
    	messagingHubMP(Color.yellow, "[" + val[1] + "]" + val[0]);
			GetComponent<AudioSource>().PlayOneShot(startingBeepClip);
  }
  public void gotChatButton(GameObject _go)
  {
    
    if (_go.name == "ButtonOpenChat")
    {
      if(chatRoot.activeSelf)
      {
        chatRoot.SetActive(false);
      }
      else
      {
        chatRoot.SetActive(true);
      }
      
    }
    if (_go.name == "ButtonChatSend")
    {
      string[] valueArgs = {InputFieldChatText.text, PhotonNetwork.player.name};
      // The cast to object sends the array as one RPC argument instead of spreading it over the
      // params list.
      photonView.RPC("gotChatdata", PhotonTargets.All, (object)valueArgs );
      chatRoot.SetActive(false);
    
    }
    if (_go.name == "ButtonBBbanner")
    {
      // Only absolute http or https links are opened.
      if (isWebLink(chat_ShowMessagebannerlink))
      {
        Application.OpenURL(chat_ShowMessagebannerlink);
      }
    }
  }
  private bool isWebLink(string link)
  {
    System.Uri uri;
    if (!System.Uri.TryCreate(link, System.UriKind.Absolute, out uri))
    {
      return false;
    }
    // A relative string fails TryCreate, and a URI with another scheme such as ftp returns false.
    return uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps;
  }
  private void showChatMessage()
  {
      messagingHubMP(Color.cyan, "[DEV Message : ]" + chat_repeatShowmessageValue);
      // chat_ShowMessagelink set to "1" adds the link text after the repeated message.
      if(chat_ShowMessagelink == "1"){
	      messagingHubMP(Color.cyan, "[DEV Message : ]" + chat_ShowMessagelinkValue);
      }
  }
  private IEnumerator getBBmessage()
  {

    string _mytable = "bbmessageoth";
    // This second assignment replaces the first, so "bbmessageand" is the value posted.
    _mytable = "bbmessageand";
    string _url = "http://www.gamemessages.example/formulaworldchallenge_2/getBBMessage.php";
    
    Debug.Log("getBBmessage ************ _url ************ " + _url);
    WWWForm form = new WWWForm();
    form.AddField("mytable", _mytable);
    
    WWW www = new WWW(_url, form);
    yield return www;
    if (!string.IsNullOrEmpty(www.error)) {
      Debug.Log("getBBmessage ************ ERROR ************ " + www.error);
    } else {
      string message = www.text;
      // The response is split on '#' and needs at least eight fields. Field 0 is the repeat flag,
      // 1 the repeat interval, 2 the link flag and 3 the link text. Field 4 is the banner flag, 5
      // the banner image address, 6 the message and 7 the banner click link.
      string[] blocchi = message.Split('#');
      Debug.Log("getBBmessage ************ SUCCESS ************ block 0 : " + blocchi[0]);
      Debug.Log("getBBmessage ************ SUCCESS ************ block 1 : " + blocchi[1]);
      Debug.Log("getBBmessage ************ SUCCESS ************ block 2 : " + blocchi[2]);
      Debug.Log("getBBmessage ************ SUCCESS ************ block 3 : " + blocchi[3]);
      Debug.Log("getBBmessage ************ SUCCESS ************ block 4 : " + blocchi[4]);
      Debug.Log("getBBmessage ************ SUCCESS ************ block 5 : " + blocchi[5]);
      Debug.Log("getBBmessage ************ SUCCESS ************ block 6 : " + blocchi[6]);
      Debug.Log("getBBmessage ************ SUCCESS ************ block 7 : " + blocchi[7]);
			
			
			messagingHubMP(Color.cyan, "[DEV Message : ]" + blocchi[6]);
      if(blocchi[4] == "1"){
							string textUrl = blocchi[5];
              chat_ShowMessagebannerlink = blocchi[7];
							
							WWW texWWW = new WWW(textUrl);
							// The coroutine waits here until the banner image has downloaded
							// before assigning it.
							yield return texWWW;
							chat_ShowMessagebannerTexture = texWWW.texture;
              GameObject.Find("ButtonBBbanner").GetComponent<RawImage>().texture = chat_ShowMessagebannerTexture;
			}
      else
      {
        GameObject.Find("ButtonBBbanner").SetActive(false);
      }

      if(blocchi[0] == "1") {
	      // int.Parse throws on a non-numeric field. The value in seconds is used both as the
	      // first delay and as the repeat period, so 30 shows the message at 30 s, 60 s, and so
	      // on.
	      int repTime = int.Parse(blocchi[1]);
	      chat_repeatShowmessageValue = blocchi[6];
	      chat_ShowMessagelink = blocchi[2];
	      chat_ShowMessagelinkValue = blocchi[3];
	      InvokeRepeating("showChatMessage", repTime, repTime);}
    }
  }
}
