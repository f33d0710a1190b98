/*
 * Runs the multiplayer lobby screen: Awake fills in default names, connects to the Photon cloud
 * and caches UI references, and the Photon callbacks below report progress in a status label. A
 * group click rebuilds the level buttons and colours them from PlayerPrefs. A level click then
 * creates a Photon room whose name encodes group and race index and whose custom properties carry
 * the scene to load. Room list updates rebuild the join buttons, and entering a room runs
 * OnJoinedRoom, which reads the room's mapSceneToLoad and starts LoadMap. LoadMap either loads the
 * scene directly or first downloads an asset bundle into the shared www field, which Update polls
 * to drive two progress sliders.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class BBGameControllerMultiplayer : Photon.MonoBehaviour
{
    /// <summary>
    /// Percentage label for the level-choice download, written by Update with two decimals.
    /// </summary>
    public Text TextDownloadProgress;
    public Slider SliderDownloadProgress;
    /// <summary>
    /// Same as above for the join-room path; gotItemRoomClick activates it.
    /// </summary>
    public Slider SliderDownloadProgressOnItemChoice;
    public Text TextDownloadProgressOnItemChoice;

    public GameObject UnityUIScrolllevelMapChoice;
    public GameObject chooseGroupsLevelsContainer;

    public GameObject ChooselevelScrollView;
    public GameObject panelSelectLevelScrollViewRoot;

    /// <summary>
    /// Level buttons, indexed by position in updateLevelsButtons; gotButtonClickOnSelectGroup
    /// re-reads them from the scene after rebuilding.
    /// </summary>
    public Button[] PanelBUTTONS_Levels;
    /// <summary>
    /// Group buttons, re-read on each group click so they can all be reset to the neutral colours.
    /// </summary>
    Button[] PanelBUTTONS_GroupList;


    /// <summary>
    /// Player-count toggles; gotButtonClickOnLevelChoose takes the first one that is on and reads
    /// the count from its name.
    /// </summary>
    public Toggle[] togglePlayersNumber;


    BBMainMenuSoundController _BBMainMenuSoundController;


    /// <summary>
    /// Set to 1..5 by gotButtonClickOnSelectGroup and used in the PlayerPrefs key that colours
    /// level buttons.
    /// </summary>
    private int selectedGroup;


    public GameObject NGuiUICompleteForMPConnect;
    public GameObject NGuiUIDuringGame;

    private InputField InputFieldPlayername;
    private InputField InputFieldRoomName;
    private Text UILabelInfoMessageOnMPConnecting;


    /// <summary>
    /// Starts at 2, changed by getmaxPlayerNumber, and read only by CreateNewRoom.
    /// </summary>
    int maxPlayerNumber = 2;
    /// <summary>
    /// Stays false until the first room list update, so CreateNewRoom returns silently before then.
    /// </summary>
    bool cancreateRoom;


    /// <summary>
    /// Prepended to every player name set here; keeps "[?]" when setPrefix matches no platform.
    /// </summary>
    string prefix = "[?]";



	private GameObject cameraOnAirplane;
	private GameObject cameraExternal;
	private GameObject cameraBack;

    public GameObject loadingText;



    /// <summary>
    /// Download handle shared between LoadMap, which assigns it, and Update, which polls its
    /// progress while it is non-null.
    /// </summary>
    WWW www;


    /// <summary>
    /// When true, setJoinRoomButtons shows 20 dummy room items instead of the real room list.
    /// </summary>
    public bool isTestingForRoomsbutt;




    private void
    updateLevelsButtons()
    {
        // For each level index t, reads PlayerPrefs key "trackMAPStatus_{group}_{t}". A stored 1
        // gives a red normal colour; anything else, including a missing key (GetInt returns 0),
        // gives green. Example: group 2, first button gives key "trackMAPStatus_2_0". The key
        // index is zero-based, while button labels start at 1.
        ColorBlock cb = ColorBlock.defaultColorBlock;
        for (int t = 0; t < PanelBUTTONS_Levels.Length; t++)
        {
            string key = "trackMAPStatus_" + selectedGroup + "_" + t;
            if (PlayerPrefs.GetInt(key) == 1)
            {
                cb = ColorBlock.defaultColorBlock;
                cb.normalColor = Color.red;
                cb.highlightedColor = Color.green;
                cb.pressedColor = Color.green;
            }
            else
            {
                cb = ColorBlock.defaultColorBlock;
                cb.normalColor = Color.green;
                cb.highlightedColor = Color.green;
                cb.pressedColor = Color.green;
            }
            PanelBUTTONS_Levels[t].colors = cb;
        }
    }


    private void
    cleanGroupButtons(Button[] b)
    {
        // Neutral look: white normal, yellow highlight, green pressed. It also re-enables each
        // button, so it runs on both lists before the chosen group is highlighted.
        ColorBlock cb = ColorBlock.defaultColorBlock;
        cb.normalColor = new Color(1f, 1f, 1f);
        cb.highlightedColor = new Color(1f, 1f, 0f);
        cb.pressedColor = Color.green;
        foreach (Button item in b)
        {

            item.colors = cb;
            item.interactable = true;
        }
    }



    /*
         * 
         * 
         * inizializza il pannello con i 4 gruppi di 6 circuiti
         * 
         * 
         * */
    private void
    popolateSelectGroupScrollView()
    {

        // Builds four group buttons named Button_1_GROUP..Button_4_GROUP with labels 1..4.
        // gotButtonClickOnSelectGroup switches on exactly these names.
        GameObject itemToInstantiate = Resources.Load("selectGroupButtonItem") as GameObject;
        GameObject panelSelectGroupScrollViewRoot = GameObject.Find("PanelBUTTONS_Group");
        // 4 gruppi
        for (int i = 0; i < 4; i++)
        {
            GameObject goCrated = Instantiate(itemToInstantiate) as GameObject;
            goCrated.name = "Button_" + (i + 1) + "_GROUP";
            goCrated.transform.SetParent(panelSelectGroupScrollViewRoot.transform, false);
            goCrated.transform.GetComponentInChildren<Text>().text = (i + 1).ToString();
        }

        // Moves the root to x = 139, keeping its current y and z.
        RectTransform transformPanelSelectLevelScrollViewRoot = panelSelectGroupScrollViewRoot.GetComponent<RectTransform>();
        transformPanelSelectLevelScrollViewRoot.localPosition = new Vector3(139, transformPanelSelectLevelScrollViewRoot.localPosition.y, transformPanelSelectLevelScrollViewRoot.localPosition.z);
    }



    private void
    popolateSelectLevelScrollView(int levCount)
    {

        // Creates levCount buttons named selectLevelButtonItem_TRACK_1.. upward. The level-click
        // handlers map these names to track scenes, so the naming must match their switch cases.
        GameObject itemToInstantiate = Resources.Load("selectLevelButtonItem") as GameObject;

        // 6 livelli per gruppo
        for (int i = 0; i < levCount; i++)
        {
            GameObject goCrated = Instantiate(itemToInstantiate) as GameObject;
            goCrated.name = "selectLevelButtonItem_TRACK_" + (i + 1);
            goCrated.transform.SetParent(panelSelectLevelScrollViewRoot.transform, false);
            goCrated.transform.GetComponentInChildren<Text>().text = (i + 1).ToString();
        }

        // Moves the level root to x = 168, keeping y and z.
        RectTransform transformPanelSelectLevelScrollViewRoot = panelSelectLevelScrollViewRoot.GetComponent<RectTransform>();
        transformPanelSelectLevelScrollViewRoot.localPosition = new Vector3(168, transformPanelSelectLevelScrollViewRoot.localPosition.y, transformPanelSelectLevelScrollViewRoot.localPosition.z);
    }


    public void
    gotButtonClickOnLevelChoose(GameObject _go)
    {

        // Hides the map choice and shows the download slider before the room is created. The group
        // is forced to 0, so the room name always starts with "[0]", which is the form
        // getButtImage matches.
        SliderDownloadProgress.gameObject.SetActive(true);

        UnityUIScrolllevelMapChoice.SetActive(false);
        loadingText.SetActive(true);


        _BBMainMenuSoundController.playAudio("tap");
        BBStaticVariable.i_currentLevelGroup = 0;

        // If the button name matches no case, the defaults (ID 0, track 1 scene) are used.
        string temporaryLevelToLoad = "track_1_new";


        int currentChosenLevelID = 0;
        // Without bundles the scene names carry "_new" directly. With bundles the base name is
        // stored, and LoadMap appends "_new" after downloading. Example: TRACK_3 with bundles
        // stores "track_3"; LoadMap downloads "track_3" and loads scene "track_3_new".
        if (BBStaticVariable._NOTUseAssetBoundle)
        {
            switch (_go.name)
            {
                case ("selectLevelButtonItem_TRACK_1"):
                    currentChosenLevelID = 1;
                    temporaryLevelToLoad = "track_1_new";
                    break;
                case ("selectLevelButtonItem_TRACK_2"):
                    currentChosenLevelID = 2;
                    temporaryLevelToLoad = "track_2_new";
                    break;
                case ("selectLevelButtonItem_TRACK_3"):
                    currentChosenLevelID = 3;
                    temporaryLevelToLoad = "track_3_new";
                    break;
                case ("selectLevelButtonItem_TRACK_4"):
                    currentChosenLevelID = 4;
                    temporaryLevelToLoad = "track_4_new";
                    break;
                case ("selectLevelButtonItem_TRACK_5"):
                    currentChosenLevelID = 5;
                    temporaryLevelToLoad = "track_5_new";
                    break;

                case ("selectLevelButtonItem_TRACK_6"):
                    currentChosenLevelID = 6;
                    temporaryLevelToLoad = "track_6_new";
                    break;
            }
        }
        else
        {
            switch (_go.name)
            {
                case ("selectLevelButtonItem_TRACK_1"):
                    currentChosenLevelID = 1;
                    temporaryLevelToLoad = "track_1";
                    break;
                case ("selectLevelButtonItem_TRACK_2"):
                    currentChosenLevelID = 2;
                    temporaryLevelToLoad = "track_2";
                    break;
                case ("selectLevelButtonItem_TRACK_3"):
                    currentChosenLevelID = 3;
                    temporaryLevelToLoad = "track_3";
                    break;
                case ("selectLevelButtonItem_TRACK_4"):
                    currentChosenLevelID = 4;
                    temporaryLevelToLoad = "track_4";
                    break;
                case ("selectLevelButtonItem_TRACK_5"):
                    currentChosenLevelID = 5;
                    temporaryLevelToLoad = "track_5";
                    break;

                case ("selectLevelButtonItem_TRACK_6"):
                    currentChosenLevelID = 6;
                    temporaryLevelToLoad = "track_6";
                    break;
            }
        }

        BBStaticVariable.i_currentRaceIDX = currentChosenLevelID;

        Debug.Log("[BBGameControllerMultiplayer][gotButtonClickOnLevelChoose] Group : " + BBStaticVariable.i_currentLevelGroup + " Level : " + BBStaticVariable.i_currentRaceIDX);


        Toggle t = null;

        // Only the first toggle that is on counts.
        for (int i = 0; i < togglePlayersNumber.Length; i++)
        {
            if (togglePlayersNumber[i].isOn)
            {
                t = togglePlayersNumber[i];
                break;
            }
        }

        int pNum = 0;

        // The count comes from the toggle name's suffix: a name containing "_4" gives 4. If no
        // suffix matches, pNum stays 0.
        if (t.gameObject.name.Contains("_2"))
        {
            pNum = 2;
        }
        else if (t.gameObject.name.Contains("_4"))
        {
            pNum = 4;
        }
        else if (t.gameObject.name.Contains("_5"))
        {
            pNum = 5;
        }
        else if (t.gameObject.name.Contains("_6"))
        {
            pNum = 6;
        }

        // The next line builds the room name as "[group][idx]roomName". Example: group 0, idx 3,
        // room "Room_42" gives "[0][3]Room_42".
        Debug.Log("[BBGameControllerMultiplayer][gotButtonClickOnLevelChoose] Group : " + BBStaticVariable.i_currentLevelGroup + " Level : " + BBStaticVariable.i_currentRaceIDX + " playersNum : " + pNum + " tmpRoomName : " + BBStaticVariable.currentMPRoomName + " temPlayername : " + BBStaticVariable.currentMPPlayerName);

		// ROOM NAME [group][idx]roomname
		string lNameR = "[" + BBStaticVariable.i_currentLevelGroup.ToString () + "][" + BBStaticVariable.i_currentRaceIDX.ToString () + "]" + BBStaticVariable.currentMPRoomName;
        Debug.Log("[MultiplayerRoomsController]gotItemMAPRoomClick newRoomName : " + lNameR);

        // il nome del roomfa cosi  come il nome della track


        string mapname = BBStaticVariable.i_currentLevelGroup.ToString() + "_" + BBStaticVariable.i_currentRaceIDX;
        // mapname above is "group_idx", for example "0_3". The player name comes from
        // BBStaticVariable, filled with the platform prefix by ButtonCREATE_ROOM.
        PhotonNetwork.player.name = BBStaticVariable.currentMPPlayerName;


        // Each call sends one key: pname, pcountry from PlayerPrefs countryCode, and pskill from
        // skillRaceDoneCounter.
        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pname", PhotonNetwork.player.name } });
        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pcountry", PlayerPrefs.GetString("countryCode") } });
        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pskill", PlayerPrefs.GetInt("skillRaceDoneCounter") } });

        // mapSceneToLoad is the value OnJoinedRoom reads to decide which scene every player loads.
        Hashtable roomProperties = new Hashtable();
        roomProperties["MapName"] = mapname;
        roomProperties["mapSceneToLoad"] = temporaryLevelToLoad;
        roomProperties["GameMode"] = "N";

        // These keys are exposed to the lobby, so they appear in the room list before anyone
        // joins.
        string[] roomPropsInLobby = { "MapName", "mapSceneToLoad", "GameMode" };

        // Arguments are name, visible, open, max players, custom properties and lobby keys.
        // Success leads to OnCreatedRoom and OnJoinedRoom; failure leads to
        // OnPhotonCreateRoomFailed.
        PhotonNetwork.CreateRoom(lNameR, true, true, pNum, roomProperties, roomPropsInLobby);

    }


    // sceglie il circuito
    public void
    gotButtonClickOnSelectGroup(GameObject _go)
    {

        // Group clicks are ignored while the ranking command flag is set.
        if (BBStaticVariable.isRankingButtonCommand)
        {
            return;
        }


        Destroy(GameObject.Find("ImageBGSelectLevelTEMP"));


        ChooselevelScrollView.SetActive(true);


        // Old buttons are deactivated before Destroy because Destroy only takes effect at frame
        // end. GetComponentsInChildren skips inactive objects, so the re-query below returns only
        // the new buttons.
        PanelBUTTONS_Levels = GameObject.Find("PanelBUTTONS_Levels").transform.GetComponentsInChildren<Button>();


        // Destroy level Buttons before pupolate again
        foreach (Button item in PanelBUTTONS_Levels)
        {
            item.gameObject.SetActive(false);
            Destroy(item.gameObject);
        }

        // Groups 1 to 4 get six levels and group 5 gets two.
        switch (_go.name)
        {
            case ("Button_1_GROUP"):
                popolateSelectLevelScrollView(6);
                break;
            case ("Button_2_GROUP"):
                popolateSelectLevelScrollView(6);
                break;
            case ("Button_3_GROUP"):
                popolateSelectLevelScrollView(6);
                break;
            case ("Button_4_GROUP"):
                popolateSelectLevelScrollView(6);
                break;
            case ("Button_5_GROUP"):
                popolateSelectLevelScrollView(2);
                break;
        }



        PanelBUTTONS_Levels = GameObject.Find("PanelBUTTONS_Levels").transform.GetComponentsInChildren<Button>();
        PanelBUTTONS_GroupList = GameObject.Find("PanelBUTTONS_Group").transform.GetComponentsInChildren<Button>();

        _BBMainMenuSoundController.playAudio("tap");


        // All colours are reset first, then the clicked group turns green, selectedGroup is
        // stored, and the level buttons are recoloured for that group.
        cleanGroupButtons(PanelBUTTONS_GroupList);
        cleanGroupButtons(PanelBUTTONS_Levels);
        // Only the normal and highlighted colours are overridden to green.
        ColorBlock cb = ColorBlock.defaultColorBlock;

        cb.normalColor = Color.green;
        cb.highlightedColor = Color.green;

        switch (_go.name)
        {
            case "Button_1_GROUP":
                Button b = _go.GetComponent<Button>();
                b.colors = cb;
                selectedGroup = 1;
                updateLevelsButtons();
                break;
            case "Button_2_GROUP":
                b = _go.GetComponent<Button>();
                b.colors = cb;
                selectedGroup = 2;
                updateLevelsButtons();
                break;
            case "Button_3_GROUP":
                b = _go.GetComponent<Button>();
                b.colors = cb;
                selectedGroup = 3;
                updateLevelsButtons();
                break;
            case "Button_4_GROUP":
                b = _go.GetComponent<Button>();
                b.colors = cb;
                selectedGroup = 4;
                updateLevelsButtons();
                break;
            case "Button_5_GROUP":
                b = _go.GetComponent<Button>();
                b.colors = cb;
                selectedGroup = 5;
                updateLevelsButtons();
                break;
        }

    }


    void
    Awake()
    {

        // Random.Range with ints excludes the upper bound, so tmp_incr is 1..998. Both default
        // names share it: 57 gives Player_57 and Room_57.
        setPrefix();
        InputFieldPlayername = GameObject.Find("InputFieldPlayername").GetComponent<InputField>();
        InputFieldRoomName = GameObject.Find("InputFieldRoomName").GetComponent<InputField>();
        UILabelInfoMessageOnMPConnecting = GameObject.Find("UILabelInfoMessageOnMPConnecting").GetComponent<Text>();
        int tmp_incr = UnityEngine.Random.Range(1, 999);

        InputFieldPlayername.text = "Player_" + tmp_incr.ToString();
        InputFieldRoomName.text = "Room_" + tmp_incr.ToString();
        UILabelInfoMessageOnMPConnecting.text = "Connecting to server...";


        // A fresh visit sets the region and connects with the game version. If already connected,
        // it stays only when inside the lobby. Otherwise it disconnects, which runs
        // OnDisconnectedFromPhoton and returns to MainMenu.
        if (!PhotonNetwork.connectedAndReady)
        {
            PhotonNetwork.OverrideBestCloudServer(BBStaticVariable.selectedRegionCode);
            PhotonNetwork.ConnectToBestCloudServer(BBStaticVariable.multiplayerGameVersion);
        }
        else
        {
            Debug.Log("PhotonNetwork.connected at Awake BBMPGameControl  *************** anomalous************** ");

            if (PhotonNetwork.insideLobby)
            {
                Debug.Log("PhotonNetwork.connected PhotonNetwork.insideLobby at Awake BBMPGameControl  *************** anomalous************** ");
            }
            else
            {
                PhotonNetwork.Disconnect();
                Debug.Log("PhotonNetwork.connected ***NOT***PhotonNetwork.insideLobby at Awake BBMPGameControl  *************** anomalous************** ");
            }

        }



        // Requires a scene object named "soundController"; the click handlers use it to play the
        // tap sound.
        _BBMainMenuSoundController = GameObject.Find("soundController").GetComponent<BBMainMenuSoundController>();

    }

    private
    void
    OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        // Shows Photon's disconnect cause in the status label.
        UILabelInfoMessageOnMPConnecting.text = "Failed To Connect To Server : " + cause.ToString();
    }

    private
    void
    OnDisconnectedFromPhoton()
    {
        print("OnDisconnectedFromPhoton");

        // Every disconnect returns to MainMenu, including the ButtonMAINMENU path and a failed
        // bundle download.
        BBStaticVariable.BBLoadlevel("MainMenu");
    }

    private
    void
    OnConnectedToPhoton()
    {
        print("OnConnectedToPhoton");
        // Shows the round-trip ping reported by Photon.
        UILabelInfoMessageOnMPConnecting.text = "]Connected to server Done Ping : " + PhotonNetwork.GetPing();


    }

    private
    void
    OnJoinedLobby()
    {
        print("OnJoinedLobby");
        UILabelInfoMessageOnMPConnecting.text = "On Joined Lobby Done";

    }

    private
    void
    OnPhotonJoinRoomFailed()
    {
        print("Failed on connecting to room");
        UILabelInfoMessageOnMPConnecting.text = "Failed on connecting to room";
    }


    IEnumerator
    OnReceivedRoomListUpdate()
    {

        // Waits to the end of the frame, enables room creation, waits again, then counts rooms
        // only for logging. Both branches rebuild the join buttons the same way.
        yield return new WaitForEndOfFrame();

        print("OnReceivedRoomListUpdate");

        cancreateRoom = true;



        yield return new WaitForEndOfFrame();

        print("OnReceivedRoomListUpdate");

        int roomCounter = 0;

        foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
        {
            Debug.Log("RName -> " + roomInfo.name);

            roomCounter++;
        }
        if (roomCounter == 0)
        {
            Debug.Log("No ROOM");
            StartCoroutine(setJoinRoomButtons());
        }
        else
        {
            Debug.Log("ROOM number : " + roomCounter);
            StartCoroutine(setJoinRoomButtons());
        }
    }









    // UPDATE 
    void Update()
    {

        // Progress mirrors to a slider only while www is set and that slider is active. Example:
        // progress 0.4567 shows "45.67 %".
        if (www != null)
        {
            if (SliderDownloadProgress.gameObject.activeSelf)
            {
                TextDownloadProgress.text = (www.progress * 100).ToString("F2") + " %";
                SliderDownloadProgress.value = www.progress;
            }

            if (SliderDownloadProgressOnItemChoice.gameObject.activeSelf)
            {
                TextDownloadProgressOnItemChoice.text = (www.progress * 100).ToString("F2") + " %";
                SliderDownloadProgressOnItemChoice.value = www.progress;
            }

        }


    }


    IEnumerator
    LoadMap(string sceneName)
    {
        string bundleSceneName = string.Empty;



        // Photon message dispatch is paused so network messages are not handled while the scene
        // changes, then the method waits one second.
        PhotonNetwork.isMessageQueueRunning = false;

        yield return new WaitForSeconds(1);

        if (BBStaticVariable._NOTUseAssetBoundle)
        {
            BBStaticVariable.isMultiplayerRace = true;
            PhotonNetwork.LoadLevel(sceneName);
        }
        else
        {

            // The bundle URL is built from the scene name and kept in
            // BBStaticVariable.loadedMPBundle.
            string urlToUse = string.Empty;

            urlToUse = "http://assets.example/formulaworldchallenge_2/bundles4/Android/scenes/" + sceneName;
            BBStaticVariable.loadedMPBundle = urlToUse;
            bundleSceneName = sceneName + "_new";



            print("LoadMap : " + urlToUse);

            // Version 0 lets a cached copy of the same URL be reused instead of downloading again.
            // The using block disposes www when it ends.
            using (www = WWW.LoadFromCacheOrDownload(urlToUse, 0))
            {

                yield return www;
                // On error: clear www so Update stops, resume message dispatch, then disconnect,
                // which leads back to MainMenu.
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    www = null;
                    PhotonNetwork.isMessageQueueRunning = true;
                    PhotonNetwork.Disconnect();
                    yield break;
                }



                // The bundle is stored statically before the scene loads so the loaded scene can
                // reach it.
                BBStaticVariable.assetBundleMP = www.assetBundle;




                BBStaticVariable.isMultiplayerRace = true;
                PhotonNetwork.LoadLevel(bundleSceneName);

                // Waits one frame after starting the load, then Unload(false) frees the bundle's
                // data but keeps the assets already loaded.
                yield return null;



                www.assetBundle.Unload(false);

            }
        }


        Debug.Log("Loading complete");

    }

    void
    OnJoinedRoom()
    {

        print("OnJoinedRoom");
        // Reads the scene name that gotButtonClickOnLevelChoose or CreateNewRoom stored in the
        // room properties.
        string mapSceneToLoad = (string)PhotonNetwork.room.customProperties["mapSceneToLoad"];
        StartCoroutine(LoadMap(mapSceneToLoad));
    }

    void
    OnPhotonCreateRoomFailed()
    {
        print("Failed on creating room");

        UILabelInfoMessageOnMPConnecting.text = "Failed on creating room";
    }

    void
    OnCreatedRoom()
    {
        print("*********OnCreatedRoom************");
        UILabelInfoMessageOnMPConnecting.text = "On Created Room Done";

        Debug.Log("room max players : " + PhotonNetwork.room.maxPlayers);
        Debug.Log("room name : " + PhotonNetwork.room.name);
        Debug.Log("room players : " + PhotonNetwork.room.playerCount);


    }

    /// <summary>
    /// Starts joining the clicked room: hides the connect UI, shows the item-choice slider, sets
    /// the prefixed name and player properties.
    /// </summary>
    void
    gotItemRoomClick(GameObject _go)
    {

        NGuiUICompleteForMPConnect.SetActive(false);
        SliderDownloadProgressOnItemChoice.gameObject.SetActive(true);
        UILabelInfoMessageOnMPConnecting.text = "Loading... please wait";
        PhotonNetwork.playerName = prefix + InputFieldPlayername.text;


        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pname", PhotonNetwork.player.name } });
        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pcountry", PlayerPrefs.GetString("countryCode") } });
        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pskill", PlayerPrefs.GetInt("skillRaceDoneCounter") } });

        string temporaryLevelToLoad = "track_1_new";
        int currentChosenLevelID = 0;
        if (BBStaticVariable._NOTUseAssetBoundle)
        {
            switch (_go.name)
            {
                case ("selectLevelButtonItem_TRACK_1"):
                    currentChosenLevelID = 1;
                    temporaryLevelToLoad = "track_1_new";
                    break;
                case ("selectLevelButtonItem_TRACK_2"):
                    currentChosenLevelID = 2;
                    temporaryLevelToLoad = "track_2_new";
                    break;
                case ("selectLevelButtonItem_TRACK_3"):
                    currentChosenLevelID = 3;
                    temporaryLevelToLoad = "track_3_new";
                    break;
                case ("selectLevelButtonItem_TRACK_4"):
                    currentChosenLevelID = 4;
                    temporaryLevelToLoad = "track_4_new";
                    break;
                case ("selectLevelButtonItem_TRACK_5"):
                    currentChosenLevelID = 5;
                    temporaryLevelToLoad = "track_5_new";
                    break;

                case ("selectLevelButtonItem_TRACK_6"):
                    currentChosenLevelID = 6;
                    temporaryLevelToLoad = "track_6_new";
                    break;
            }
        }
        else
        {
            switch (_go.name)
            {
                case ("selectLevelButtonItem_TRACK_1"):
                    currentChosenLevelID = 1;
                    temporaryLevelToLoad = "track_1";
                    break;
                case ("selectLevelButtonItem_TRACK_2"):
                    currentChosenLevelID = 2;
                    temporaryLevelToLoad = "track_2";
                    break;
                case ("selectLevelButtonItem_TRACK_3"):
                    currentChosenLevelID = 3;
                    temporaryLevelToLoad = "track_3";
                    break;
                case ("selectLevelButtonItem_TRACK_4"):
                    currentChosenLevelID = 4;
                    temporaryLevelToLoad = "track_4";
                    break;
                case ("selectLevelButtonItem_TRACK_5"):
                    currentChosenLevelID = 5;
                    temporaryLevelToLoad = "track_5";
                    break;

                case ("selectLevelButtonItem_TRACK_6"):
                    currentChosenLevelID = 6;
                    temporaryLevelToLoad = "track_6";
                    break;
            }
        }
        BBStaticVariable.i_currentRaceIDX = currentChosenLevelID;
        // il nome del roomfa cosi  come il nome della track
        string mapname = BBStaticVariable.i_currentLevelGroup.ToString() + "_" + BBStaticVariable.i_currentRaceIDX;
        Hashtable roomProperties = new Hashtable();
        roomProperties["MapName"] = mapname;
        roomProperties["mapSceneToLoad"] = temporaryLevelToLoad;
        roomProperties["GameMode"] = "N";

        string[] roomPropsInLobby = { "MapName", "mapSceneToLoad", "GameMode" };

        // setJoinRoomButtons names each room item after its room, so the clicked object's name is
        // the room to join.
        PhotonNetwork.JoinRoom(_go.name);

    }



    public void
    gotButtonClickFromMultiplayerUI(GameObject _go)
    {
        // ButtonCREATE_ROOM stores the room name and prefixed player name, then shows level
        // choice; the level click creates the room. ButtonCHAT does nothing. ButtonMAINMENU
        // disconnects, which returns to MainMenu.
        switch (_go.name)
        {
            case ("ButtonCREATE_ROOM"):
                BBStaticVariable.currentMPRoomName = GameObject.Find("InputFieldRoomName").GetComponent<InputField>().text;
                BBStaticVariable.currentMPPlayerName = prefix + GameObject.Find("InputFieldPlayername").GetComponent<InputField>().text;
                NGuiUICompleteForMPConnect.SetActive(false);
                ChooselevelScrollView.SetActive(true);
                break;

            case ("ButtonCHAT"):

                break;

            case ("ButtonMAINMENU"):
                if (PhotonNetwork.connected)
                {
                    PhotonNetwork.Disconnect();
                }
                break;
        }
    }


    IEnumerator
    setJoinRoomButtons()
    {

        // Old items are destroyed and the code waits a frame so they are gone before
        // GameObject.Find checks below. Otherwise Find could still see an old item and skip a new
        // one.
        GameObject[] _items = GameObject.FindGameObjectsWithTag("roomButton");

        foreach (var itGO in _items)
        {
            Destroy(itGO);
        }
        yield return new WaitForEndOfFrame();


        GameObject YESRoomsItem = Resources.Load("MultiplayerItemRoomUUI") as GameObject;
        GameObject NORoomsItem = Resources.Load("MultiplayerItemRoomNoRoomsUUI") as GameObject;
        
        GameObject PanelScrollRoot = GameObject.Find("PanelBUTTONS_Rooms");

        // Test mode fills 20 dummy items with fixed labels.
        if (isTestingForRoomsbutt)
        {
            for (int i = 0; i < 20; i++)
            {
                GameObject goCrated = Instantiate(YESRoomsItem) as GameObject;

                goCrated.transform.SetParent(PanelScrollRoot.transform, false);

                goCrated.transform.FindChild("UILabelPlayersNum").GetComponent<Text>().text = "6 / 6";
                goCrated.transform.FindChild("UILabelRoomName").GetComponent<Text>().text = "text Room ciao";
                goCrated.transform.FindChild("UILabelButtJoin").GetComponent<Text>().text = i.ToString();
            }
        }
        else
        {

            // For each listed room not already shown, an item named after the room is created. It
            // shows the name, a "playerCount/maxPlayers" label such as "2/4", and a track image
            // when getButtImage finds one. With no rooms, one noRoomsItem is shown.
            int _rNum = PhotonNetwork.GetRoomList().Length;


            Debug.Log("------------->> numOfRooms : " + _rNum);
            // fa cosi per funzionare dopo il client riavviato e dopo che tutti hanno pulito.

            if (_rNum > 0)
            {
                foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
                {
                    Debug.Log("RName -> " + roomInfo.name);

                    GameObject goTMP = GameObject.Find(roomInfo.name);
                    if (goTMP == null)
                    {

                        GameObject goCrated = Instantiate(YESRoomsItem) as GameObject;

                        goCrated.transform.SetParent(PanelScrollRoot.transform, false);

                        goCrated.name = roomInfo.name;
                        goCrated.transform.FindChild("UILabelRoomName").GetComponent<Text>().text = roomInfo.name;
                        goCrated.transform.FindChild("UILabelPlayersNum").GetComponent<Text>().text = roomInfo.playerCount + "/" + roomInfo.maxPlayers;

                        Texture img = getButtImage(goCrated.name);

                        if (img != null)
                        {
                            goCrated.transform.FindChild("RawImageTrack").GetComponent<RawImage>().texture = img;
                        }
                    }

                }
            }
            else
            {
                // The Find check stops a second noRoomsItem from being added.
                GameObject goTMP = GameObject.Find("noRoomsItem");
                if (goTMP == null)
                {

                    GameObject goCrated = Instantiate(NORoomsItem) as GameObject;

                    goCrated.transform.SetParent(PanelScrollRoot.transform, false);

                    goCrated.name = "noRoomsItem";
                }
            }
        }
    }




    private
    Texture
    getButtImage(string trackCode)
    {
        // Maps "[0][n]" in the room name (n = 1..6) to resource "track_1_n#". Example:
        // "[0][4]Room_12" loads "track_1_4#". Any other name returns null, and callers then keep
        // the prefab's image.
        Texture trackImage = null;

        if (trackCode.Contains("[0][1]"))
        {
            trackImage = Resources.Load("track_1_1#") as Texture;
        }
        else
            if (trackCode.Contains("[0][2]"))
        {
            trackImage = Resources.Load("track_1_2#") as Texture;
        }
        else
            if (trackCode.Contains("[0][3]"))
        {
            trackImage = Resources.Load("track_1_3#") as Texture;
        }
        else
            if (trackCode.Contains("[0][4]"))
        {
            trackImage = Resources.Load("track_1_4#") as Texture;
        }
        else
            if (trackCode.Contains("[0][5]"))
        {
            trackImage = Resources.Load("track_1_5#") as Texture;
        }
        else
            if (trackCode.Contains("[0][6]"))
        {
            trackImage = Resources.Load("track_1_6#") as Texture;
        }

        if (trackImage != null)
        {
            return trackImage;
        }

        return null;

    }

    public void
    CreateNewRoom()
    {
        // Checks run in order: room name, player name, then cancreateRoom, which fails silently.
        Debug.Log("InputFieldRoomName.text : " + InputFieldRoomName.text);
        Debug.Log("InputFieldPlayername.text : " + InputFieldPlayername.text);
        if (string.IsNullOrEmpty(InputFieldRoomName.text))
        {
            UILabelInfoMessageOnMPConnecting.text = "Please Insert Valid Room name";
            return;
        }

        if (string.IsNullOrEmpty(InputFieldPlayername.text))
        {
            UILabelInfoMessageOnMPConnecting.text = "Please Insert Valid Player Name";
            return;
        }

        if (!cancreateRoom)
        {
            return;
        }

        UILabelInfoMessageOnMPConnecting.text = "Loading Game Please Wait...";

        // Creates a room with maxPlayerNumber, MapName "0_1" and the track 1 scene variant, with
        // no lobby-visible keys. The player name and properties are set right after the create
        // request.
        PhotonNetwork.CreateRoom(InputFieldRoomName.text, true, true, maxPlayerNumber, new Hashtable() { { "MapName", "0_1" }, { "mapSceneToLoad", BBStaticVariable._NOTUseAssetBoundle ? "track_1_new" : "track_1" } }, null);
        PhotonNetwork.playerName = prefix + InputFieldPlayername.text;
        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pname", PhotonNetwork.player.name } });
        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pcountry", PlayerPrefs.GetString("countryCode") } });
        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pskill", PlayerPrefs.GetInt("skillRaceDoneCounter") } });
    }


    IEnumerator
    failedForDuplicatename()
    {
        // Shows the message for five seconds, then reloads the current scene.
        UILabelInfoMessageOnMPConnecting.text = "Player Name Exists... Please Change It... ";
        yield return new WaitForSeconds(5f);

        Application.LoadLevel(Application.loadedLevel);
    }



    public
    void
    getmaxPlayerNumber(Toggle val)
    {
        Debug.Log("getmaxPlayerNumber : " + val.name);
        // The count comes from the toggle name; an unknown name leaves maxPlayerNumber unchanged.
        switch (val.name)
        {
            case ("ToggleMaxPlayer_2"):
                maxPlayerNumber = 2;
                break;

            case ("ToggleMaxPlayer_4"):
                maxPlayerNumber = 4;
                break;


            case ("ToggleMaxPlayer_5"):
                maxPlayerNumber = 5;
                break;

            case ("ToggleMaxPlayer_6"):
                maxPlayerNumber = 6;
                break;
        }
    }


    private
    void
    setPrefix()
    {

        // Tags the player name with the platform. Both editors give "[DEV]", all three Metro
        // players give "[WIN8]", and an unmatched platform keeps "[?]".
        if (Application.platform == RuntimePlatform.Android)
        {
            prefix = "[AND]";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            prefix = "[IOS]";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            prefix = "[DEV]";
        }
        else if (Application.platform == RuntimePlatform.BB10Player)
        {
            prefix = "[BB]";
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            prefix = "[MAC]";
        }
        else if (Application.platform == RuntimePlatform.MetroPlayerARM)
        {
            prefix = "[WIN8]";
        }
        else if (Application.platform == RuntimePlatform.MetroPlayerX64)
        {
            prefix = "[WIN8]";
        }
        else if (Application.platform == RuntimePlatform.MetroPlayerX86)
        {
            prefix = "[WIN8]";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            prefix = "[WIN]";
        }
        else if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            prefix = "[WWP]";
        }
        else if (Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            prefix = "[MWP]";
        }
        else if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            prefix = "[LNX]";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor)
        {
            prefix = "[DEV]";
        }
        else if (Application.platform == RuntimePlatform.WP8Player)
        {
            prefix = "[WP8]";
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            prefix = "[WGL]";
        }


    }
}
