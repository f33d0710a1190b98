/*
 * Drives the main menu: Awake resets shared race flags, writes settings to PlayerPrefs and sets
 * quality, and the Start coroutine waits for the reachability check, builds four group buttons and
 * asks for a nickname when none is usable. Clicking a group stores selectedGroup and rebuilds the
 * level buttons, colored or locked from the PlayerPrefs levelDone keys. Clicking a level needs
 * that group: it records group and race in BBStaticVariable and loads the track directly or from
 * an asset bundle. While the ranking flag is set, level clicks go to the ranking panel instead.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class BBMainMenuController : MonoBehaviour
{

    public bool removeFPSCounter = true; // solo per rendere il gioco più fluido ...
    /// <summary>
    /// Gate for the swipe sound: cleared when one plays and set again by blockSwipe two seconds
    /// later, so at most one swipe sound plays per two seconds.
    /// </summary>
    private bool canPlaySwipe = true;

    /// <summary>
    /// Order matters: Awake casts the chosen value to an int quality level, so low is 0, simple 1,
    /// good 2 and wgood 3.
    /// </summary>
    public enum QualityOnMobile
    {
        low,
        simple,
        good,
        wgood
    }

    public QualityOnMobile qualityOnMobile;

    /// <summary>
    /// Saved to the PlayerCarLocalColor file only when that file does not exist yet, so later edits
    /// here do not overwrite a player's saved colors.
    /// </summary>
    public Color[] defaultCarColor;

    public GameObject ContainerChooseMPServer;
    public GameObject panelSelectLevelScrollViewRoot;
    public GameObject ChooselevelScrollView;
    /// <summary>
    /// Filled in Start from the children of PanelBUTTONS_Group after those buttons are created;
    /// each group click resets their colors.
    /// </summary>
    private UnityEngine.UI.Button[] PanelBUTTONS_GroupList;
    /// <summary>
    /// Replaced on every group click; a button's position in this array plus one is the level
    /// number used for launch and for levelDone keys.
    /// </summary>
    public Button[] PanelBUTTONS_Levels;
    /// <summary>
    /// Zero means no group chosen yet; level clicks outside ranking mode are refused while it is
    /// zero.
    /// </summary>
    [HideInInspector]
    public int selectedGroup = 0;

    private BBMainMenuSoundController _BBMainMenuSoundController;

    public GameObject checkForNickname;
    public GameObject BaseMenuWindow;
    public GameObject rankingSystem;
    public GameObject completeMenuWindow;

    public bool showFPS = false;

    /// <summary>
    /// Creates four group buttons named Button_1_GROUP to Button_4_GROUP and labelled 1 to 4; those
    /// names are what gotButtonClickOnSelectGroup switches on. The panel is then moved to x 139,
    /// keeping its y and z.
    /// </summary>
    private void popolateSelectGroupScrollView()
    {
        GameObject theChildToBeInstantiated = Resources.Load("selectGroupButtonItem") as GameObject;
        GameObject panelSelectGroupScrollViewRoot = GameObject.Find("PanelBUTTONS_Group");
        for (int n = 0; n < 4; n++)
        {
            GameObject aChild = (GameObject)GameObject.Instantiate(theChildToBeInstantiated);
            aChild.name = "Button_" + (n + 1) + "_GROUP";
            // The false argument keeps the prefab's local layout values instead of preserving its
            // world position under the new parent.
            aChild.transform.SetParent(panelSelectGroupScrollViewRoot.transform, false);
            aChild.transform.GetComponentInChildren<Text>().text = (n + 1).ToString();
        }
        RectTransform rt = panelSelectGroupScrollViewRoot.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(139, rt.localPosition.y, rt.localPosition.z);
    }

    /// <summary>
    /// When true, Start marks levels 1 to 10 of groups 1 to 4 as done, which makes every level
    /// button of those groups green and interactable.
    /// </summary>
    public bool setAlllevelsDone = false;
    public GameObject ContainerShowTracksOnGameController;
    public GameObject loadingPanel;

    public bool useLocalAssetBoundleURL = false;
    /// <summary>
    /// When true, scenes load by name instead of from asset bundles; Awake copies only a true value
    /// into the shared flag.
    /// </summary>
    public bool NOTUseAssetBundle = false;

    /// <summary>
    /// Creates levCount level buttons named ButtonChoseLevel_1# upward and labelled from 1. The
    /// inner image child gets its button's name, so whichever of the two objects a click passes,
    /// its name matches the button's in gotButtonClickOnLevelChoose. The panel is then moved to x
    /// 168.
    /// </summary>
    private void popolateSelectLevelScrollView(int levCount)
    {
        GameObject theChildToBeInstantiated = Resources.Load("selectLevelButtonItem") as GameObject;
        for (int n = 0; n < levCount; n++)
        {
            GameObject aChild = (GameObject)GameObject.Instantiate(theChildToBeInstantiated);
            aChild.name = "ButtonChoseLevel_" + (n + 1) + "#";
            aChild.transform.FindChild("ButtonViewImageOnSelectGroup").gameObject.name = aChild.name;
            aChild.transform.SetParent(panelSelectLevelScrollViewRoot.transform, false);
            aChild.transform.GetComponentInChildren<Text>().text = (n + 1).ToString();
        }
        RectTransform rt = panelSelectLevelScrollViewRoot.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(168, rt.localPosition.y, rt.localPosition.z);
    }

    // Use this for initialization
    void Awake()
    {
        // Every menu visit starts in single-player, non-ranking mode, since these static flags
        // outlive scene loads.
        BBStaticVariable.isMultiplayerRace = false;
        BBStaticVariable.isRankingButtonCommand = false;

        if (NOTUseAssetBundle == true)
        {
            BBStaticVariable._NOTUseAssetBoundle = true;
        }

        // One-time cache wipe: only a launch that finds no key clears the asset bundle cache, and
        // writing the key stops later launches from doing it again.
        if (!PlayerPrefs.HasKey("CLEANED_CACHE_B_4"))
        {
            PlayerPrefs.SetInt("CLEANED_CACHE_B_4", 100);
            Caching.CleanCache();
        }

        // Stores the inspector choice as 1 or 0 in PlayerPrefs.
        if (removeFPSCounter == true)
        {
            PlayerPrefs.SetInt("removeFPSCounter", 1);
        }
        else
        {
            PlayerPrefs.SetInt("removeFPSCounter", 0);
        }
        PlayerPrefs.SetString("MY_UNIQUE_IDENTIFIER", SystemInfo.deviceUniqueIdentifier);

        BBStaticVariable._useLocalAssetBoundleURL = false;
        BBStaticVariable.createAssetBoundleDict();

        // A car code saved earlier wins; otherwise code 1 is chosen and persisted so the next
        // launch finds it.
        if (PlayerPrefs.HasKey("selectedCarCode"))
        {
            BBStaticVariable.selectedCarCode = PlayerPrefs.GetInt("selectedCarCode");
        }
        else
        {
            BBStaticVariable.selectedCarCode = 1;
            PlayerPrefs.SetInt("selectedCarCode", 1);
        }

        BBStaticVariableConst.inizialazeArrayData();

        // Applies the inspector quality, e.g. good gives level 2.
        QualitySettings.SetQualityLevel((int)qualityOnMobile);
        if (SystemInfo.supportsGyroscope)
        {
            Input.gyro.enabled = false;
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Runs as a coroutine so the menu can wait for the reachability check; most UI setup happens
    /// only after it and one end of frame.
    /// </summary>
    private IEnumerator Start()
    {
        // The check runs only while gotInternetReachability is false.
        if (!BBStaticVariable.gotInternetReachability)
            yield return StartCoroutine(BBStaticVariable.checkInternetReachability());

        yield return new WaitForEndOfFrame();

        Debug.Log("gotInternetReachability : " + BBStaticVariable.gotInternetReachability);

        popolateSelectGroupScrollView();

        // The level list stays hidden until a group button is clicked.
        ChooselevelScrollView.SetActive(false);

        // Started without waiting, so the menu carries on while the country lookup runs.
        StartCoroutine(GetCountryCodeViaIP());

        if (!BBSavedDataController.fileExists("PlayerCarLocalColor"))
        {
            BBSavedDataController.save(defaultCarColor, "PlayerCarLocalColor", BBSavedDataController.Mode.Overwrite);
        }

        if (setAlllevelsDone)
        {
            for (int i = 1; i < 5; i++)
            {
                for (int j = 1; j < 11; j++)
                {
                    PlayerPrefs.SetInt("levelDone_Group_" + i + "_level_" + j, 1);
                }
            }
        }
        if (showFPS == true)
        {
            PlayerPrefs.SetInt("showFPS", 1);
        }
        else
        {
            PlayerPrefs.SetInt("showFPS", 0);
        }

        // Must run after popolateSelectGroupScrollView so the array holds the newly created group
        // buttons.
        PanelBUTTONS_GroupList = GameObject.Find("PanelBUTTONS_Group").transform.GetComponentsInChildren<UnityEngine.UI.Button>();

        string nick = PlayerPrefs.GetString("PlayerNickName");
        Debug.Log("nickname : " + nick);
        // A missing nickname or one containing Anonymous hides the base menu behind the nickname
        // panel; ButtonSAVE_NICKNAME applies the same rule before reversing this.
        if (string.IsNullOrEmpty(nick) || nick.Contains("Anonymous"))
        {
            checkForNickname.SetActive(true);
            BaseMenuWindow.SetActive(false);
        }

        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>> QUALITY <<<<<<<<<<<<<<<<<<<<< : " + QualitySettings.GetQualityLevel());

        BBStaticVariable.isALearningLevel = false;
        // Handlers that call playAudio use this reference, so they rely on Start having reached
        // this line.
        _BBMainMenuSoundController = GameObject.Find("soundController").GetComponent<BBMainMenuSoundController>();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Empties the info text; invoked six seconds after the missing-group warning.
    /// </summary>
    private void clearTextInfo()
    {
        GameObject.Find("TextInfo").GetComponent<Text>().text = string.Empty;
    }

    /// <summary>
    /// Copies the two toggles into shared flags and waits for the local best score fetch before
    /// loading. With NOTUseAssetBundle set the level loads by group and race; otherwise the menu is
    /// swapped for the loading panel and the track is loaded from a bundle chosen by race number.
    /// </summary>
    private IEnumerator executeSceneLauch(int levGroup, int levRace)
    {
        BBStaticVariable.UseRearMirrows = GameObject.Find("ToggleUseRearMirrows").GetComponent<Toggle>().isOn;
        BBStaticVariable.isALowPoweredDevice = GameObject.Find("ToggleIsALowPoweredDevice").GetComponent<Toggle>().isOn;

        // Waits for the best-score lookup for this device and the current score table to finish
        // before any scene load starts.
        yield return StartCoroutine(BBStaticVariable.getLocalPlayerBestScore(SystemInfo.deviceUniqueIdentifier, BBStaticVariable.s_currentTABLEForScore));

        if (NOTUseAssetBundle == true)
        {
            BBStaticVariable.BBLoadlevelFromGroup(levGroup, levRace);
        }
        else
        {
            BaseMenuWindow.SetActive(false);
            GameObject.Find("ScrollChooseLevel").SetActive(false);
            loadingPanel.SetActive(true);

            // The key is group and race joined by an underscore, e.g. group 3 race 2 gives 3_2,
            // which selects the track_2 bundle and scene track_2_new; the group does not change
            // the track.
            string levID = levGroup + "_" + levRace;
            string abUrl = string.Empty;
            string abSceneName = string.Empty;

            string localPrefix = "file:///Users/developer/Documents/UnityProject/_____OnGoingProject/Unity_5_1/_FormulWorldChallenge/FormulaWorldChallengeANDROID_3/Bundles3";
            string remotePrefix = "https://assets.example/formulaworldchallenge_2/bundles4";

            Debug.Log(Application.dataPath);
            switch (levID)
            {
                case "1_1":
                    // Each case picks the local file prefix when the shared local-URL flag is set,
                    // else the remote one; the two layouts differ in folder names, so each keeps
                    // its own suffix.
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_1";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_1";

                    abSceneName = "track_1_new";
                    break;

                case "2_1":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_1";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_1";

                    abSceneName = "track_1_new";
                    break;

                case "3_1":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_1";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_1";

                    abSceneName = "track_1_new";
                    break;

                case "4_1":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_1";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_1";

                    abSceneName = "track_1_new";
                    break;

                case "1_2":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_2";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_2";

                    abSceneName = "track_2_new";
                    break;

                case "2_2":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_2";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_2";

                    abSceneName = "track_2_new";
                    break;

                case "3_2":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_2";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_2";

                    abSceneName = "track_2_new";
                    break;

                case "4_2":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_2";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_2";

                    abSceneName = "track_2_new";
                    break;

                case "1_3":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_3";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_3";

                    abSceneName = "track_3_new";
                    break;

                case "2_3":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_3";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_3";

                    abSceneName = "track_3_new";
                    break;

                case "3_3":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_3";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_3";

                    abSceneName = "track_3_new";
                    break;

                case "4_3":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_3";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_3";

                    abSceneName = "track_3_new";
                    break;

                case "1_4":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_4";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_4";

                    abSceneName = "track_4_new";
                    break;

                case "2_4":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_4";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_4";

                    abSceneName = "track_4_new";
                    break;

                case "3_4":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_4";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_4";

                    abSceneName = "track_4_new";
                    break;

                case "4_4":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_4";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_4";

                    abSceneName = "track_4_new";
                    break;

                case "1_5":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_5";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_5";

                    abSceneName = "track_5_new";
                    break;

                case "2_5":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_5";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_5";

                    abSceneName = "track_5_new";
                    break;

                case "3_5":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_5";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_5";

                    abSceneName = "track_5_new";
                    break;

                case "4_5":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_5";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_5";

                    abSceneName = "track_5_new";
                    break;

                case "1_6":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_6";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_6";

                    abSceneName = "track_6_new";
                    break;

                case "2_6":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_6";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_6";

                    abSceneName = "track_6_new";
                    break;

                case "3_6":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_6";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_6";

                    abSceneName = "track_6_new";
                    break;

                case "4_6":
                    if (BBStaticVariable._useLocalAssetBoundleURL == true)
                        abUrl = localPrefix + "/Android/Android/scenes/track_6";
                    else
                        abUrl = remotePrefix + "/android/scenes/track_6";

                    abSceneName = "track_6_new";
                    break;

            }

            yield return StartCoroutine(BBStaticVariable.loadSceneFromBoudle(abUrl, abSceneName));
        }
    }

    /// <summary>
    /// Loads the garage by name when bundles are off; otherwise shows the loading panel and loads
    /// the garage scene from the local or remote bundle path.
    /// </summary>
    private IEnumerator loadGarageScene()
    {
        if (NOTUseAssetBundle == true)
        {
            BBStaticVariable.BBLoadlevel("GarageNew");
        }
        else
        {
            BaseMenuWindow.SetActive(false);


            // GameObject.Find returns null for an absent or inactive object, so the panel is
            // hidden only when found.
            GameObject ScrollChooseLevelGO = GameObject.Find("ScrollChooseLevel");
            if (ScrollChooseLevelGO)
            {
                ScrollChooseLevelGO.SetActive(false);
            }

            loadingPanel.SetActive(true);

            string abUrl = string.Empty;
            string abSceneName = string.Empty;

            string localPrefix = "file:///Users/developer/Documents/UnityProject/_____OnGoingProject/Unity_5_1/_FormulWorldChallenge/FormulaWorldChallengeANDROID_3/Bundles3";
            string remotePrefix = "https://assets.example/formulaworldchallenge_2/bundles4";

            if (BBStaticVariable._useLocalAssetBoundleURL == true)
            {
                abUrl = localPrefix + "/Android/Android/scene/garage";
            }
            else
            {
                abUrl = remotePrefix + "/android/scene/garage";
            }

            abSceneName = "GarageNew";

            yield return StartCoroutine(BBStaticVariable.loadSceneFromBoudle(abUrl, abSceneName));
        }
    }

    // UI CALLBACK

    public void gotButtonClickOnLevelChoose(GameObject _go)
    {
        // Level button callback. In ranking mode the clicked name and selectedGroup go to the
        // ranking panel for the matching button. Otherwise a group must be chosen first; n becomes
        // the 1-based position of the clicked button, e.g. the third button ButtonChoseLevel_3#
        // gives n 3, which sets race laps and starts executeSceneLauch with selectedGroup and n.
        _BBMainMenuSoundController.playAudio("tap");

        if (BBStaticVariable.isRankingButtonCommand == true)
        {
            int n = 0;
            foreach (Button bu in PanelBUTTONS_Levels)
            {
                n++;
                if (bu.gameObject.name == _go.name)
                {
                    GameObject.Find("BBPanelRankingViewWindow").GetComponent<rankingListUpdate>().gotSelectedForRanking(_go.name, selectedGroup);
                    break;
                }
            }
        }
        else
        {
            // Without a group, a warning shows for six seconds and nothing launches.
            if (selectedGroup == 0)
            {
                GameObject.Find("TextInfo").GetComponent<Text>().text = "Please select mission group first...";
                Invoke("clearTextInfo", 6);
                return;
            }

            // Stored before launch; BBLearningController reads it back to build its levelDone key.
            BBStaticVariable.i_currentLevelGroup = selectedGroup;
            Debug.Log("[gotButtonClickOnLevelChoose] : " + _go.name + " BBStaticVariable.i_currentLevelGroup : " + BBStaticVariable.i_currentLevelGroup + " selectedGroup : " + selectedGroup);
            int n = 0;
            foreach (Button bu in PanelBUTTONS_Levels)
            {
                n++;
                Debug.Log("bu.gameObject.name: " + bu.gameObject.name + " : " + _go.name);
                if (bu.gameObject.name == _go.name)
                {
                    BBStaticVariable.setRaceLapsData(selectedGroup, n);
                    break;
                }
            }

            Debug.Log("DONE...................");
            StartCoroutine(executeSceneLauch(selectedGroup, n));
        }
    }

    /// <summary>
    /// Group button callback: rebuilds the level list for the clicked group, resets all button
    /// colors, highlights the clicked group green and stores selectedGroup before
    /// updateLevelsButtons reads it. Groups 1 to 4 get six levels and Button_5_GROUP two; group 4
    /// alone sets isALongerRace, which this method first clears.
    /// </summary>
    public void gotButtonClickOnSelectGroup(GameObject _go)
    {
        BBStaticVariable.isALongerRace = false;
        Destroy(GameObject.Find("ImageBGSelectLevelTEMP"));
        ChooselevelScrollView.SetActive(true);

        // Passing false gathers only active buttons, the ones still shown from an earlier group.
        PanelBUTTONS_Levels = GameObject.Find("PanelBUTTONS_Levels").transform.GetComponentsInChildren<UnityEngine.UI.Button>(false);

        foreach (Button bu in PanelBUTTONS_Levels)
        {
            Debug.Log("BUTTONS : " + bu.gameObject.name);
            // Deactivating first matters: Destroy takes effect only at the end of the frame, and
            // the later GetComponentsInChildren call skips inactive objects, so the old buttons
            // stay out of the new array.
            bu.gameObject.SetActive(false);
            Destroy(bu.gameObject);
        }

        switch (_go.name)
        {
            case "Button_1_GROUP":
                popolateSelectLevelScrollView(6);
                break;
            case "Button_2_GROUP":
                popolateSelectLevelScrollView(6);
                break;
            case "Button_3_GROUP":
                popolateSelectLevelScrollView(6);
                break;
            case "Button_4_GROUP":
                popolateSelectLevelScrollView(6);
                break;
            case "Button_5_GROUP":
                popolateSelectLevelScrollView(2);
                break;
        }

        // Re-gathered after creation so the array holds the new buttons in creation order.
        PanelBUTTONS_Levels = GameObject.Find("PanelBUTTONS_Levels").transform.GetComponentsInChildren<UnityEngine.UI.Button>();

        _BBMainMenuSoundController.playAudio("tap");

        // Both sets go back to the default look and become interactable before the selection and
        // lock states are applied.
        cleanGroupButtons(PanelBUTTONS_GroupList);
        cleanGroupButtons(PanelBUTTONS_Levels);

        Button b;
        ColorBlock colorBlock = ColorBlock.defaultColorBlock;
        colorBlock.normalColor = Color.green;
        colorBlock.highlightedColor = Color.green;
        // The clicked group's button turns green while the others keep the colors set by
        // cleanGroupButtons.
        switch (_go.name)
        {
            case "Button_1_GROUP":
                b = _go.GetComponent<Button>();
                b.colors = colorBlock;
                selectedGroup = 1;
                updateLevelsButtons();
                break;

            case "Button_2_GROUP":
                b = _go.GetComponent<Button>();
                b.colors = colorBlock;
                selectedGroup = 2;
                updateLevelsButtons();
                break;

            case "Button_3_GROUP":
                b = _go.GetComponent<Button>();
                b.colors = colorBlock;
                selectedGroup = 3;
                updateLevelsButtons();
                break;

            case "Button_4_GROUP":
                b = _go.GetComponent<Button>();
                b.colors = colorBlock;
                selectedGroup = 4;
                updateLevelsButtons();
                BBStaticVariable.isALongerRace = true;
                break;

            case "Button_5_GROUP":
                b = _go.GetComponent<Button>();
                b.colors = colorBlock;
                selectedGroup = 5;
                updateLevelsButtons();
                break;

        }
    }

    /// <summary>
    /// Generic button callback that switches on the clicked object's name; names not listed only
    /// play the tap sound.
    /// </summary>
    public void gotButtonClickGeneric(GameObject _go)
    {
        _BBMainMenuSoundController.playAudio("tap");

        switch (_go.name)
        {
            case "ButtonCLEAR_CACHE":
                Caching.CleanCache();
                break;
            // Sets the flag that makes later level clicks open ranking data instead of a race.
            case "ButtonRANKING":
                completeMenuWindow.SetActive(false);
                ChooselevelScrollView.SetActive(false);
                rankingSystem.SetActive(true);
                BBStaticVariable.isRankingButtonCommand = true;

                break;
            case "ButtonRESET_INITIAL_STATE":
                // Deletes every saved preference and reloads this scene, so Awake and Start seed
                // defaults again.
                PlayerPrefs.DeleteAll();
                Application.LoadLevel(Application.loadedLevel);
                break;
            case "ButtonMULTIPLAYER":
                BaseMenuWindow.SetActive(false);
                ContainerChooseMPServer.SetActive(true);
                break;

            case "ButtonGARAGE":
                StartCoroutine(loadGarageScene());
                break;
            case "ErrorMessageContainer":
                _go.SetActive(false);
                BaseMenuWindow.SetActive(true);
                break;
            case "ButtonSAVE_NICKNAME":
                // Saved only when the text is not empty and lacks Anonymous, the same test Start
                // uses; otherwise the nickname panel stays open.
                string nickname = GameObject.Find("InputFieldNickname").GetComponent<InputField>().text;
                if (!string.IsNullOrEmpty(nickname) && !nickname.Contains("Anonymous"))
                {
                    PlayerPrefs.SetString("PlayerNickName", nickname);
                    checkForNickname.SetActive(false);
                    BaseMenuWindow.SetActive(true);
                }
                break;
            case "buttonFacebook":
                Application.OpenURL("https://www.facebook.com/FormulaWorldChallenge?ref=hl");
                break;
        }
    }

    /// <summary>
    /// Resets each button to white normal, yellow highlight and green pressed, and makes it
    /// interactable, undoing earlier locks and highlights.
    /// </summary>
    private void cleanGroupButtons(Button[] b)
    {
        ColorBlock colorBlock = ColorBlock.defaultColorBlock;
        colorBlock.normalColor = new Color(1.0f, 1.0f, 1.0f);
        colorBlock.highlightedColor = new Color(1, 1, 0);
        colorBlock.pressedColor = Color.green;
        foreach (Button bu in b)
        {
            bu.colors = colorBlock;
            bu.interactable = true;
        }
    }

    /// <summary>
    /// Per level n+1: if done, its button turns green and the next button is made interactable. If
    /// not done, the next button turns yellow and is locked. The first button is never locked.
    /// </summary>
    private void updateLevelsButtons()
    {
        ColorBlock blockedColorBlock = ColorBlock.defaultColorBlock;
        blockedColorBlock.normalColor = Color.yellow;
        blockedColorBlock.highlightedColor = Color.yellow;
        blockedColorBlock.disabledColor = Color.yellow;

        ColorBlock doneColorBlock = ColorBlock.defaultColorBlock;
        doneColorBlock.normalColor = Color.green;
        doneColorBlock.highlightedColor = Color.green;
        doneColorBlock.disabledColor = Color.green;

        Debug.Log("PanelBUTTONS_Levels : " + PanelBUTTONS_Levels.Length);
        for (int n = 0; n < PanelBUTTONS_Levels.Length; n++)
        {
            // GetInt gives 0 for a missing key, so unplayed levels count as not done. Example with
            // six buttons and levels 1 and 2 done: buttons 1 and 2 turn green, button 3 stays
            // interactable with the default look, and buttons 4 to 6 turn yellow and are locked.
            if (PlayerPrefs.GetInt("levelDone_Group_" + selectedGroup + "_level_" + (n + 1)) == 0)
            {
                // The last level has no next button to lock.
                if (n <= PanelBUTTONS_Levels.Length - 2)
                {
                    PanelBUTTONS_Levels[n + 1].colors = blockedColorBlock;
                    PanelBUTTONS_Levels[n + 1].interactable = false;
                }
                else
                {
                }
                continue;
            }
            PanelBUTTONS_Levels[n].colors = doneColorBlock;
            // Bounds check: the last done level has no next button to unlock.
            if (n + 1 <= PanelBUTTONS_Levels.Length - 1)
            {
                PanelBUTTONS_Levels[n + 1].interactable = true;
            }
        }
    }

    /// <summary>
    /// Sets canPlaySwipe back to true; scheduled two seconds after a swipe sound.
    /// </summary>
    private void blockSwipe()
    {
        canPlaySwipe = true;
    }

    /// <summary>
    /// Scroll value callback. CancelInvoke before Invoke keeps a single pending re-enable.
    /// </summary>
    public void swipeControlOnValueChange()
    {
        if (canPlaySwipe == true)
        {
            CancelInvoke("blockSwipe");
            Invoke("blockSwipe", 2);
            canPlaySwipe = false;

            _BBMainMenuSoundController.playAudio("swipe");
        }
    }


    /// <summary>
    /// Looks up a two-letter country code from a geolocation web service and stores it under
    /// countryCode in PlayerPrefs, falling back to XX on error or timeout. The request is polled
    /// every 0.2 s and abandoned after an error or 8 s.
    /// </summary>
    public IEnumerator GetCountryCodeViaIP()
    {

        string countryCode = "XX";
        string url = "http://www.geoplugin.net/json.gp";
        WWW www = new WWW(url);
        float startTime = Time.time;

        Debug.Log("GetCountryCodeViaIP : " + url);

        while (!www.isDone)
        {
            // A timeout leaves isDone false, so the check below stores XX.
            if (www.error != null || Time.time - startTime > 8)
                break;
            yield return new WaitForSeconds(.2f);
        }

        if (www.error != null)
        {
            Debug.Log(www.error);
            countryCode = "XX";
            PlayerPrefs.SetString("countryCode", countryCode);
        }
        else
        {
            Debug.Log(www.error);
        }

        if (www.isDone && www.error == null && www.text != null)
        {
            countryCode = www.text.Substring(www.text.IndexOf("countryCode") + 11 + 3, 2);
            Debug.Log("CountryCode from IP: " + countryCode);

            PlayerPrefs.SetString("countryCode", countryCode);
        }
        else
        {
            countryCode = "XX";
            PlayerPrefs.SetString("countryCode", countryCode);
        }
    }
}
