/*
 * Drives whole world-track races the way a player would. Load registers and opens the scene;
 * Click, Cross and Pass send the button and trigger messages the game's objects receive;
 * EngineLoop.Run advances game time between steps. SeedGhost places a rival's score and four ghost
 * files on the server. That lets the tests follow ghost download, placement and replay, and also
 * score posting, upload time-outs, invalid laps, offline play and scene changes. Results are read
 * back from UI texts, PlayerPrefs and the server's tables.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

public class WorldRaceTests : GameTest
{
    const string Scores = "race_score_idx_01", Files = "race_id_01_data";

    void Load(bool online)
    {
        Scenes.RegisterWorldTrack("track_1_new");
        PlayerPrefs.SetString("PlayerNickName", "Racer");
        // A saved car colour is in place before the scene loads.
        BBSavedDataController.save(new[] { Color.red }, "PlayerCarLocalColor", BBSavedDataController.Mode.Overwrite);
        BBStaticVariable.gotInternetReachability = online;
        EngineLoop.LoadScene("track_1_new");
    }

    /// <summary>
    /// A button missing from the scene, such as ButtonREPEATRace, is sent as a new GameObject of
    /// that name, so the message always carries an object with the expected name.
    /// </summary>
    static void Click(string button) { Find("GameController").SendMessage("gotButtonClick", Find(button) ?? new GameObject(button)); }
    /// <summary>
    /// Entering the start/finish trigger with the player's race collider counts as crossing the
    /// line.
    /// </summary>
    static void Cross() { Find("StartFinish").SendMessage("OnTriggerEnter", Scenes.PlayerCollider()); }
    /// <summary>
    /// A checkpoint counts when the player's race collider leaves it, and the checkpoints are sent
    /// in the order given.
    /// </summary>
    static void Pass(params string[] checkpoints) { foreach (string c in checkpoints) Find(c).SendMessage("OnTriggerExit", Scenes.PlayerCollider()); }
    static string TextOf(string path) { return Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// Returns null while the error container is hidden, otherwise its prefix text.
    /// </summary>
    static string Error() { GameObject e = Find("ErrorMessageContainer"); return e == null ? null : TextOf("ErrorMessageContainer/TextErrorPrefix"); }

    /// <summary>A ghost's four files as its own race saved them, uploaded, and its score.</summary>
    void SeedGhost(string uid, float time, int races, int car, bool withFiles = true)
    {
        // time.ToString() follows the current culture, so seeding before any culture switch gives
        // a dotted string such as "61.5".
        SeedScore(Scores, "nick-" + uid, time.ToString(), uid, "US");
        if (!withFiles) return;
        // Sample i sits at (i, 0, time): x shows which sample is being replayed and z tells the
        // ghosts apart, so 61 and 65 identify the two ghosts in the replay test.
        var positions = Enumerable.Range(0, 6000).Select(i => new Vector3(i, 0, time)).ToArray();
        BBSavedDataController.save(positions, uid + "_01_POS", BBSavedDataController.Mode.Overwrite);
        BBSavedDataController.save(new Quaternion[6000].Select(q => Quaternion.identity).ToArray(), uid + "_01_ROT", BBSavedDataController.Mode.Overwrite);
        BBSavedDataController.save(new[] { Color.cyan }, uid + "_01_COL", BBSavedDataController.Mode.Overwrite);
        // The skill file holds races, car and three zeros; the ghost test expects 20 races and car
        // 5 to show skill_3 and the RaceCar V02 C05 material.
        BBSavedDataController.save(new[] { races, car, 0, 0, 0 }, uid + "_01_SKI", BBSavedDataController.Mode.Overwrite);
        foreach (string kind in new[] { "POS", "ROT", "COL", "SKI" })
        {
            string file = Path.Combine(dataPath, uid + "_01_" + kind);
            // Each file goes up base64-encoded under the id uid_01_KIND, and the local copy is
            // then deleted so the game has to download it.
            Post("dbdataPHP.php", ("id", uid + "_01_" + kind), ("mytable", Files), ("data", Convert.ToBase64String(File.ReadAllBytes(file))));
            File.Delete(file);
        }
    }

    [Fact]
    public void StartPanelShowsYourBestTheCarDataAndOfflineTheNotice()
    {
        BBStaticVariable.f_currentLocalPlayerBestScore = 62.125f;
        PlayerPrefs.SetInt("GOT_CUSTOM_CAR_SETTINGS", 1);
        PlayerPrefs.SetString("CUST_CAR_DRIVE_TYPE", "FRONT");
        PlayerPrefs.SetString("CUST_CAR_MAX_SPEED", "210.00");
        // A saved world-best list must exist, or an offline load shows the connection error
        // instead.
        PlayerPrefs.SetString("savedWorldBestValue_1_1", "0");

        Load(false);

        Assert.NotNull(Find("TextLocalRaceNoDataWillBeSaved"));
        Assert.Equal("YOUR! Best Score : 01:02.125", TextOf("InSceneStartingPanelInfoUI/TextRaceInfoYOURBestScore"));
        Assert.Equal("1", TextOf("remainingLapIndicator"));
        Assert.Equal("US", Find("remainingLapIndicatorFLAG_1").GetComponent<RawImage>().texture.name);
        Assert.Equal("Top Speed : 210.00", TextOf("InSceneStartingPanelInfoUICARData/TextCARData_MAXSpeed"));
        Assert.Equal("Sports_Car_front", Find("InSceneStartingPanelInfoUICARData/RawImageDriveType").GetComponent<RawImage>().texture.name);
        // Offline there is nothing to download, so 0.2 s is enough for the start button to appear
        // and the loading screen to go.
        EngineLoop.Run(0.2f);
        Assert.NotNull(Find("ButtonSTART_RACE"));
        Assert.Null(Find("loadingContainer"));
    }

    [Fact]
    public void RaceRunsLapsThroughCheckpointsAndUploadsTheGhostOfANewBest()
    {
        BBStaticVariable.i_currentRaceLapsNumber = 2;
        Load(true);
        // 1.2 s lets the start-up downloads end and the start button appear.
        EngineLoop.Run(1.2f);
        Click("ButtonSTART_RACE");
        EngineLoop.Run(1f);
        Assert.True(Find("blockingGate").transform.position.y > 0.9f);
        Assert.NotNull(Find("cameraMAP"));
        Assert.Equal(Color.green, Find("RT Prop START V01 C01").GetComponent<MeshRenderer>().materials[2].color);
        Assert.Null(Find("InSceneStartingPanelInfoUI"));

        // The first crossing starts the clock, so 2 s later the time text reads 00:02.0.
        Cross();
        Assert.Equal("1", TextOf("remainingLapIndicator"));
        EngineLoop.Run(2f);
        Assert.StartsWith("00:02.0", TextOf("TextCurrentTime"));
        // A repeated exit of checkpoint 1 before 2 and 3 does not spoil the lap.
        Pass("1", "1", "2", "3");
        Cross();
        // After lap one of two, the counter shows 1 and the indicator announces the finish.
        Assert.Equal(("1", "! FINISH !"), (TextOf("TextLapsCounter"), TextOf("remainingLapIndicator")));
        Pass("1", "2", "3");
        Cross();
        GameObject car = GameObject.FindGameObjectWithTag("Player");
        Assert.Equal(1, PlayerPrefs.GetInt("levelDone_Group_1_level_1"));
        Assert.False(car.GetComponent<CarUserControl>().enabled);
        // stopMove is expected only after a further half second, not at the crossing itself.
        EngineLoop.Run(0.5f);

        Assert.True(car.GetComponent<CarController>().stopMove);
        Assert.Null(Error());
        Assert.Equal(1, PlayerPrefs.GetInt("skillRaceDoneCounter"));
        Assert.StartsWith("Race Result Time : 00:0", TextOf("RaceDoneContainer/scoreResultText"));
        // No score was seeded, so the world best stays at zero.
        Assert.Equal("World Best Race Result Time : 00:00.000", TextOf("RaceDoneContainer/worldBestScoreTextOnDoneContainer"));
        Assert.Equal("Racer", Assert.Single(server.Scores(Scores)).name);
        // All four ghost files for this device arrive, in POS, ROT, COL, SKI order.
        Assert.Equal(new[] { "POS", "ROT", "COL", "SKI" }.Select(k => "device-under-test_01_" + k), server.FileIds(Files));
    }

    /// <summary>
    /// Races one lap of about 1 s, the Run between the two crossings, with best as the saved best;
    /// a best of 0 lets the posting go ahead.
    /// </summary>
    void FinishOneLap(float best)
    {
        BBStaticVariable.f_currentLocalPlayerBestScore = best;
        Load(true);
        EngineLoop.Run(1.2f);
        Click("ButtonSTART_RACE");
        Cross();
        EngineLoop.Run(1f);
        Pass("1", "2", "3");
        Cross();
    }

    [Fact]
    public void ASlowerTimeIsNotPostedAndTheResultShowsAtOnce()
    {
        // A 0.5 s best against a lap of about 1 s is a slower time, so neither a score nor files
        // reach the server.
        FinishOneLap(0.5f);
        EngineLoop.Run(0.2f);

        Assert.NotNull(Find("RaceDoneContainer"));
        Assert.Equal("Your Best Race Result Time : 00:00.500", TextOf("RaceDoneContainer/scoreYourBestText"));
        Assert.Empty(server.Scores(Scores));
        Assert.Empty(server.FileIds(Files));
    }

    [Fact]
    public void WithoutANicknameNothingIsPostedAndTheResultShowsAtOnce()
    {
        Load(true);
        // The nickname is cleared after loading but before the finish, so the finish-time posting
        // finds it empty.
        PlayerPrefs.SetString("PlayerNickName", "");
        EngineLoop.Run(1.2f);
        Click("ButtonSTART_RACE");
        Cross();
        Pass("1", "2", "3");
        Cross();
        EngineLoop.Frame();

        Assert.NotNull(Find("RaceDoneContainer"));
        Assert.Null(Find("loadingContainer"));
        Assert.Empty(server.Scores(Scores));
    }

    [Fact]
    public void ADeviceWithACommaDecimalSeparatorReadsAndPostsTimesWithADot()
    {
        SeedGhost("ace", 61.5f, 20, 5);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A clone of the invariant culture with a comma decimal separator and a space group
        // separator.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = " ";
        CultureInfo.CurrentCulture = comma;
        try
        {
            FinishOneLap(0f);
            EngineLoop.Run(0.5f);

            Assert.Single(GameObject.FindGameObjectsWithTag("GhostCar"));
            Assert.Equal("World Best Race Result Time : 01:01.500", TextOf("RaceDoneContainer/worldBestScoreTextOnDoneContainer"));
            // The posted time must be within one decimal place of 1; the finally block restores
            // the culture for later tests.
            Assert.Equal(1f, server.Scores(Scores).Single(r => r.uniqueid == "device-under-test").score, 1);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void AfterRepeatASlowerTimeIsComparedWithTheBestJustPosted()
    {
        // The first lap of about 1 s is posted because the saved best is 0.
        FinishOneLap(0f);
        EngineLoop.Run(0.5f);
        Click("ButtonREPEATRace");
        EngineLoop.Run(1.2f);
        Click("ButtonSTART_RACE");
        Cross();
        // The second lap takes about 2 s, so it is compared with the 1 s lap just posted.
        EngineLoop.Run(2f);
        Pass("1", "2", "3");
        Cross();
        EngineLoop.Run(0.2f);

        Assert.StartsWith("Your Best Race Result Time : 00:01.0", TextOf("RaceDoneContainer/scoreYourBestText"));
        Assert.StartsWith("Race Result Time : 00:02.0", TextOf("RaceDoneContainer/scoreResultText"));
    }

    [Fact]
    public void UploadsThatNeverArriveShowTheUploadErrorAfter18Seconds()
    {
        FinishOneLap(0f);
        // One frame is enough for the score post to reach the server; only then is the server
        // stopped.
        EngineLoop.Frame();
        Assert.Single(server.Scores(Scores));
        server.Dispose();

        // No error at 17.5 s but one by 18.5 s, so the upload timeout falls between the two.
        EngineLoop.Run(17.5f);
        Assert.Null(Error());
        EngineLoop.Run(1f);
        Assert.StartsWith("Network error: your race", Error());
        Assert.Null(Find("RaceDoneContainer"));
    }

    [Fact]
    public void CheckpointsOutOfOrderOrLeavingTheTrackEndTheRunAsAnError()
    {
        Load(true);
        EngineLoop.Run(1.2f);
        Click("ButtonSTART_RACE");
        Cross();
        // Skipping checkpoint 2 makes the run invalid at once.
        Pass("1", "3");
        Assert.StartsWith("Race not valid", Error());

        // Hiding the container makes Error() return null again for the next check.
        Find("ErrorMessageContainer").SetActive(false);
        var outOfTrack = MainMenuScene.Make<BBRegularRaceControllerTrigger>("OutOfTrack", null);
        outOfTrack.isOutTrackController = true;
        // One frame passes so the new trigger's start-up callbacks run before the player leaves
        // it.
        EngineLoop.Frame();
        outOfTrack.SendMessage("OnTriggerExit", Scenes.PlayerCollider());
        // The out-of-track error arrives between 2.9 s and 3.1 s after leaving.
        EngineLoop.Run(2.9f);
        Assert.Null(Error());
        EngineLoop.Run(0.2f);
        Assert.StartsWith("Race not valid", Error());
        Assert.Null(GameObject.FindGameObjectWithTag("RecordingController"));
    }

    [Fact]
    public void GhostsOfTheBestPlayersAreDownloadedPlacedAndReplayed()
    {
        SeedGhost("ace", 61f, 20, 5);
        SeedGhost("bob", 65f, 0, 12);
        SeedLogo("ace");
        Load(true);
        // The start button stays absent while the ghosts load.
        Assert.Null(Find("ButtonSTART_RACE"));
        EngineLoop.Run(1.2f);

        Assert.NotNull(Find("ButtonSTART_RACE"));
        GameObject[] ghosts = GameObject.FindGameObjectsWithTag("GhostCar");
        Assert.Equal(2, ghosts.Length);
        // ghosts[0] is expected to be ace, the faster ghost at 61.
        Transform hud = ghosts[0].transform.Find("carInfoHud");
        Assert.Equal("nick-ace", hud.Find("TextPlayerName").GetComponent<Text>().text);
        Assert.Equal(("US", "skill_3"), (hud.Find("RawImageCountry").GetComponent<RawImage>().texture.name, hud.Find("RawImageSkill").GetComponent<RawImage>().texture.name));
        Assert.Equal("RaceCar V02 C05", ghosts[0].GetComponent<BBSetCatColors>().bodyMeshRenderer.material.name);
        Assert.Equal(new Vector3(0, 0, -5), ghosts[0].transform.position);
        Assert.Equal((true, false), (ghosts[0].transform.Find("QuadGhostPlayerLogo").GetComponent<MeshRenderer>().enabled, ghosts[1].transform.Find("QuadGhostPlayerLogo").GetComponent<MeshRenderer>().enabled));
        Assert.True(PlayerPrefs.HasKey("savedWorldBestValue_1_1"));

        Click("ButtonSTART_RACE");
        Cross();
        EngineLoop.Run(0.1f);
        // 0.1 s after the crossing both ghosts replay sample 4, with z = 61 and 65 taken from
        // their own files.
        Assert.Equal(new Vector3(4, 0, 61), ghosts[0].transform.position);
        Assert.Equal(new Vector3(4, 0, 65), ghosts[1].transform.position);
    }

    [Fact]
    public void AGhostWhoseFilesFailIsRemovedFromTheServerAndTheRaceStartsWithoutIt()
    {
        SeedGhost("ace", 61f, 20, 5);
        // A score row with no files, so its ghost download fails.
        SeedGhost("lost", 63f, 0, 1, withFiles: false);
        Load(true);
        EngineLoop.Run(0.2f);

        Assert.Equal(new[] { "ace" }, server.Scores(Scores).Select(r => r.uniqueid));
        Assert.Null(Find("loadingContainer"));
        Click("ButtonSTART_RACE");
        // After 19 s neither the start button nor the loading screen has come back.
        EngineLoop.Run(19f);
        Assert.Null(Find("ButtonSTART_RACE"));
        Assert.Null(Find("loadingContainer"));
    }

    [Fact]
    public void OfflineRaceUsesTheListSavedByTheLastOnlineRace()
    {
        SeedGhost("ace", 61f, 20, 5);
        Load(true);
        EngineLoop.Run(1.2f);

        // Going offline and through the menu means the next load has to use the list the online
        // race saved.
        Online(false);
        EngineLoop.LoadScene("MainMenu");
        EngineLoop.Run(0.5f);
        Load(false);
        EngineLoop.Run(0.2f);

        Assert.NotNull(Find("ButtonSTART_RACE"));
        Assert.Equal("nick-ace", Assert.Single(GameObject.FindGameObjectsWithTag("GhostCar")).transform.Find("carInfoHud/TextPlayerName").GetComponent<Text>().text);
        Click("ButtonSTART_RACE");
        Cross();
        Pass("1", "2", "3");
        Cross();
        Assert.NotNull(Find("RaceDoneContainer"));
    }

    [Fact]
    public void OfflineRaceWithoutASavedListShowsTheError()
    {
        Load(false);
        EngineLoop.Frame();

        Assert.Equal("At least once a web connection needed!!", Error());
    }

    [Fact]
    public void RepeatReloadsTheTrackFromItsBundleAndTheMenuIsOneClickOrEscapeAway()
    {
        Load(true);
        EngineLoop.Run(1.2f);
        GameObject first = Find("GameController");

        Click("ButtonREPEATRace");
        EngineLoop.Run(0.1f);
        Assert.Equal("track_1_new", Application.loadedLevelName);
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see, so this checks the first controller was destroyed by the reload.
        Assert.True(first == null);
        Assert.NotNull(Find("GameController"));

        Click("ButtonMAINMENU");
        EngineLoop.Frame();
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Load(true);
        // Escape on the freshly loaded track leads back to the menu as well.
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(0.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
