/*
 * Covers the learning field, the player car's saved settings and HUD, the camera and music
 * buttons, the quality controller and radio cues. Scenes come either from
 * Scenes.RegisterWorldTrack or from scenes built inline with Make. Each test loads through
 * EngineLoop, advances simulated time with Run or Frame, and reads component fields, UI texts,
 * PlayerPrefs and which objects still exist. QualityScene builds a small track_2_new with spawn
 * markers, mirrors, tagged meshes and a BBQualityController. This lets the quality tests vary the
 * group, the mesh wish and the device and multiplayer flags.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

public class CarAndSceneTests : GameTest
{
    /// <summary>
    /// Makes a root object (no parent) carrying the given component types.
    /// </summary>
    static GameObject Make(string name, params Type[] components) { return MainMenuScene.Make(name, null, components); }
    static string TextOf(Text t) { return t.text; }

    /// <summary>
    /// Loads with internet reachability on and returns the custom controller of the object tagged
    /// Player.
    /// </summary>
    BBCustomCarController LoadWorldTrack()
    {
        Scenes.RegisterWorldTrack("track_1_new");
        BBStaticVariable.gotInternetReachability = true;
        EngineLoop.LoadScene("track_1_new");
        return GameObject.FindGameObjectWithTag("Player").GetComponent<BBCustomCarController>();
    }

    [Fact]
    public void LearningFieldMarksTheLevelDoneAndLeadsBackToTheMenu()
    {
        // Group 3, race 2, so finishing the learning field must write levelDone_Group_3_level_2.
        BBStaticVariable.i_currentLevelGroup = 3;
        BBStaticVariable.i_currentRaceIDX = 2;
        EngineLoop.RegisterScene("GameSceneLearning", () =>
        {
            // toStartCode "L" puts the scene into learning-field mode. The radio test sets the
            // same code to silence cues.
            MainMenuScene.Make<BbGameTopManager>("____GameTopManager", null).toStartCode = "L";
            // Three fresh Standard materials are given. Only the first is checked, which must turn
            // green.
            Make("RT Prop START V01 C01", typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterials = new Material[3].Select(m => new Material(Shader.Find("Standard"))).ToArray();
            Make("StartFinish");
            Make("LearningController", typeof(BBLearningController));
        });
        EngineLoop.LoadScene("GameSceneLearning");
        EngineLoop.Frame();
        var learning = Find("LearningController").GetComponent<BBLearningController>();

        Assert.Equal(Color.green, Find("RT Prop START V01 C01").GetComponent<MeshRenderer>().materials[0].color);
        Assert.Equal(1, PlayerPrefs.GetInt("levelDone_Group_3_level_2"));
        // StartFinish is still present after the first frame and gone after the second.
        EngineLoop.Frame();
        Assert.Null(Find("StartFinish"));
        var slider = Make("quality", typeof(Slider)).GetComponent<Slider>();
        // 2.7 becomes quality level 2, so the value is truncated, not rounded to 3.
        slider.value = 2.7f;
        learning.qualitySlider(slider);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        // Escape returns to MainMenu. The scene is then loaded again to check that gotButtonClick
        // also leads there.
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(0.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        EngineLoop.LoadScene("GameSceneLearning");
        EngineLoop.Frame();
        Find("LearningController").GetComponent<BBLearningController>().gotButtonClick();
        EngineLoop.Frame();
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void CarTakesTheSavedAssistsAndTheSavedTuningAfterOneSecond()
    {
        // The assist values are applied soon after loading, while the custom tuning only appears
        // after about one second.
        PlayerPrefs.SetFloat("steerAssistantValue", 0.8f);
        PlayerPrefs.SetFloat("tractionAssistantValue", 0.25f);
        PlayerPrefs.SetInt("GOT_CUSTOM_CAR_SETTINGS", 1);
        foreach (var p in new[] { ("CUST_CAR_DRIVE_TYPE", "FRONT"), ("CUST_CAR_SPEED_TYPE", "MPH"), ("CUST_CAR_MAX_TORQUE", "3000.00"), ("CUST_CAR_MAX_SPEED", "250.00"), ("CUST_CAR_MAX_STEER_ANGLE", "30.00"), ("CUST_CAR_ANGULAR_GRIP", "1.50") })
            PlayerPrefs.SetString(p.Item1, p.Item2);
        BBCustomCarController car = LoadWorldTrack();
        var cc = car.GetComponent<CarController>();
        // At 0.5 s the assists show as 0.80 and 0.25, but the top speed is still 200, not the
        // saved 250. By 1.1 s every saved tuning value is in the CarController.
        EngineLoop.Run(0.5f);

        Assert.Equal((0.8f, 0.25f, "0.80", "0.25"), (cc.m_SteerHelper, cc.m_TractionControl, car.TextSteerAssistantValue.text, car.TextTractionAssistantValue.text));
        Assert.Equal(200f, cc.m_Topspeed);
        EngineLoop.Run(0.6f);
        Assert.Equal((CarDriveType.FrontWheelDrive, SpeedType.MPH, 3000f, 250f, 30f, 1.5f), (cc.m_CarDriveType, cc.m_SpeedType, cc.m_FullTorqueOverAllWheels, cc.m_Topspeed, cc.m_MaximumSteerAngle, cc.m_AngularGrip));
        Assert.True(car.SteeringWheel.gameObject.activeSelf);

        // Moving the slider writes through at once to the controller, its label and PlayerPrefs.
        Find("SliderTractionAssistant").GetComponent<Slider>().value = 0.6f;
        Assert.Equal((0.6f, "0.60", 0.6f), (cc.m_TractionControl, car.TextTractionAssistantValue.text, PlayerPrefs.GetFloat("tractionAssistantValue")));
    }

    [Fact]
    public void HudShowsSpeedGearRaceTimeTheDifferenceAndTheWheels()
    {
        BBCustomCarController car = LoadWorldTrack();
        var cc = car.GetComponent<CarController>();
        var gc = Find("GameController").GetComponent<BBGameController>();
        // 1.2 s lets the car finish its delayed setup. The start button and the line crossing then
        // begin the race clock, and 2 s of race time follow.
        EngineLoop.Run(1.2f);
        Find("GameController").SendMessage("gotButtonClick", Find("ButtonSTART_RACE"));
        Find("StartFinish").SendMessage("OnTriggerEnter", Scenes.PlayerCollider());
        EngineLoop.Run(2f);
        // The difference is world best minus race time. With a best of 2.5 and about 2.1 s raced
        // it shows 00:00.4 in green, and with a best of 1 it reads -00:01.0.
        gc.worldBestData._score = 2.5f;
        // Only wheel index 1 skids, and its indicator, FR, is the one drawn green while FL and RR
        // stay red.
        cc.m_WheelEffects[1].skidding = true;
        // Half steer gives a 12.5-degree angle, which matches a maximum steer angle of 25. The
        // wheel graphic turns the opposite way, so its z angle is read as a wrapped value minus
        // 360.
        cc.Move(0.5f, 0, 1, 0);
        EngineLoop.Frame();

        Assert.Equal(("1", "12.50"), (car.TextGearNumOnSteeringWheel.text, cc.CurrentSteerAngle.ToString("F2")));
        Assert.StartsWith("00:02.0", car.TextRaxeTimeOnSteeringWheel.text);
        Assert.StartsWith("00:00.4", car.TextTimeDifferenceOnSteeringWheel.text);
        Assert.Equal(Color.green, car.TextTimeDifferenceOnSteeringWheel.color);
        Assert.Equal((Color.red, Color.green, Color.red), (car.ImageWheelSkiddingFL.color, car.ImageWheelSkiddingFR.color, car.ImageWheelSkiddingRR.color));
        Assert.Equal(-12.5f, car.SteeringWheel.localEulerAngles.z - 360f, 3);

        gc.worldBestData._score = 1f;
        EngineLoop.Frame();
        Assert.StartsWith("-00:01.0", car.TextTimeDifferenceOnSteeringWheel.text);
        gc.worldBestData._score = 10f;
        // Full throttle for 100 frames shifts the car out of first gear. The labels must then
        // match the live speed, the gear index plus one, and the FL wheel rpm.
        for (int i = 0; i < 100; i++) { cc.Move(0, 1, 0, 0); EngineLoop.Frame(); }
        Assert.Equal(Color.red, car.TextTimeDifferenceOnSteeringWheel.color);
        Assert.Equal(cc.CurrentSpeed.ToString("F2"), car.TextSpeedOnSteeringWheel.text);
        Assert.Equal((cc.m_GearNum + 1).ToString(), car.TextGearNumOnSteeringWheel.text);
        Assert.NotEqual("1", car.TextGearNumOnSteeringWheel.text);
        Assert.Equal(cc.m_WheelColliders[1].rpm.ToString("F1"), car.TextRPMW_FL_OnSteeringWheel.text);
        Assert.Equal(Color.green, car.ImageWheelSkiddingRR.color);
    }

    [Fact]
    public void CameraButtonSwitchesBetweenCockpitAndOutsideView()
    {
        BBCustomCarController car = LoadWorldTrack();
        EngineLoop.Run(1.1f);

        // Each press flips between the outside camera and the cockpit camera with its steering
        // wheel. The outside view enables the lap counter text, and the cockpit view leaves the
        // current-time text disabled.
        car.SendMessage("gotButtonClick", new GameObject("ButtonChangeCamera"));
        Assert.Equal((true, false, false), (car.externalCamera.activeSelf, car.carCamera.activeSelf, car.SteeringWheel.gameObject.activeSelf));
        Assert.True(Find("TextLapsCounter").GetComponent<Text>().enabled);
        car.SendMessage("gotButtonClick", new GameObject("ButtonChangeCamera"));
        Assert.Equal((false, true, true), (car.externalCamera.activeSelf, car.carCamera.activeSelf, car.SteeringWheel.gameObject.activeSelf));
        Assert.False(Find("TextCurrentTime").GetComponent<Text>().enabled);
    }

    [Fact]
    public void MusicGoesFromClipToClipAndWraps()
    {
        BBCustomCarController car = LoadWorldTrack();
        AudioSource music = Find("MusicBackgroung").GetComponent<AudioSource>();
        // Clips advance on their own: the second plays at 0.12 s and the third about a second
        // later. With numberOfMusicClip 4, forward from clip 4 wraps to clip 1.
        EngineLoop.Run(0.12f);
        Assert.Equal("With love from Vertex Studio (2)", music.clip.name);
        EngineLoop.Run(1f);
        Assert.Equal("With love from Vertex Studio (3)", music.clip.name);

        car.numberOfMusicClip = 4;
        car.musicChange(new GameObject("ButtonMUSICForward"));
        Assert.Equal("With love from Vertex Studio (4)", music.clip.name);
        car.musicChange(new GameObject("ButtonMUSICForward"));
        Assert.Equal("With love from Vertex Studio (1)", music.clip.name);
        car.musicChange(new GameObject("ButtonMUSICPlayPause"));
        // Play/pause stops the music by disabling the AudioSource.
        Assert.False(music.enabled);
    }

    /// <summary>
    /// Each car prefab carries a Camera tagged MainCamera, so Camera.main shows the rendering path
    /// given to the spawned car. Only HighPolyMesh starts enabled, and trees is the single object
    /// listed for removal on low settings. The lambda captures car per iteration, so each prefab
    /// gets its own name.
    /// </summary>
    void QualityScene(int group, BBQualityController.WantQualityMesh mesh = BBQualityController.WantQualityMesh.high)
    {
        BBStaticVariable.i_currentLevelGroup = group;
        foreach (string car in new[] { "PlayerCarF1World", "PlayerCarF1AI", "othersCarAI" })
            EngineLoop.RegisterPrefab(car, () => { GameObject c = Make(car, typeof(Camera)); c.tag = "MainCamera"; return c; });
        EngineLoop.RegisterScene("track_2_new", () =>
        {
            Make("playerCarStartingPosition").transform.position = new Vector3(5, 0, 0);
            Make("othersCarAIPosition").transform.position = new Vector3(8, 0, 0);
            Make("camerasMirror");
            Make("mirrors");
            Make("pilot").tag = "pilot";
            foreach (string tag in new[] { "HighPolyMesh", "MedPolyMesh", "LowPolyMesh" })
            {
                var mr = Make(tag, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
                mr.tag = tag;
                mr.enabled = tag == "HighPolyMesh";
            }
            Make("Directional lightShadows", typeof(Light));
            var quality = Make("QualityController", typeof(BBQualityController)).GetComponent<BBQualityController>();
            quality.wantQualityMesh = mesh;
            quality.toRemoveOnLowSettings = new[] { Make("trees") };
        });
        EngineLoop.LoadScene("track_2_new");
        EngineLoop.Frame();
    }

    static bool Shown(string tag) { return GameObject.FindGameObjectWithTag(tag).GetComponent<MeshRenderer>().enabled; }

    [Fact]
    public void QualitySpawnsTheGroupsCarsAndRemovesMirrorsAndPilots()
    {
        // Group 2 spawns the AI player car and one opponent at the two markers. With rear mirrors
        // off, the markers, mirror objects and pilot are removed. Group 1 spawns the world car
        // with no opponent and keeps the mirrors when they are wanted.
        BBStaticVariable.UseRearMirrows = false;
        QualityScene(2);

        Assert.Equal(new Vector3(5, 0, 0), Find("PlayerCarF1AI(Clone)").transform.position);
        Assert.Equal(new Vector3(8, 0, 0), Find("othersCarAI(Clone)").transform.position);
        Assert.Equal(RenderingPath.Forward, Camera.main.renderingPath);
        Assert.All(new[] { "playerCarStartingPosition", "othersCarAIPosition", "camerasMirror", "mirrors", "pilot" }, n => Assert.Null(Find(n)));

        BBStaticVariable.UseRearMirrows = true;
        QualityScene(1);
        Assert.NotNull(Find("PlayerCarF1World(Clone)"));
        Assert.Null(Find("othersCarAI(Clone)"));
        Assert.NotNull(Find("mirrors"));
    }

    [Fact]
    public void LowAndMediumDetailSwitchTheTaggedMeshes()
    {
        // A low-powered device switches to the low mesh, removes trees and turns shadows off. The
        // later run asks for the medium mesh on a normal device, which shows only MedPolyMesh and
        // keeps trees.
        BBStaticVariable.isALowPoweredDevice = true;
        QualityScene(1);
        EngineLoop.Run(0.6f);
        Assert.Equal((false, true), (Shown("HighPolyMesh"), Shown("LowPolyMesh")));
        Assert.Null(Find("trees"));
        Assert.Equal(LightShadows.None, Find("Directional lightShadows").GetComponent<Light>().shadows);

        BBStaticVariable.isALowPoweredDevice = false;
        QualityScene(1, BBQualityController.WantQualityMesh.med);
        EngineLoop.Run(0.6f);
        Assert.Equal((false, true, false), (Shown("HighPolyMesh"), Shown("MedPolyMesh"), Shown("LowPolyMesh")));
        Assert.NotNull(Find("trees"));
    }

    [Fact]
    public void QualityUnloadsTheTrackBundleWhenDisabledAndDoesNothingInMultiplayer()
    {
        // Takes the same bundle path the coroutine loads, so the test can hold that AssetBundle
        // and watch its unloaded flag.
        string[] bundle = BBStaticVariable.getAssetBundleData(1, 2, false);
        BBStaticVariable.i_currentRaceIDX = 2;
        QualityScene(1);
        EngineLoop.LoadScene("MainMenu");
        var loader = new GameObject("loader", typeof(MessageProbe)).GetComponent<MessageProbe>();
        loader.StartCoroutine(BBStaticVariable.loadSceneFromBoudle(bundle[0], "track_2_new"));
        AssetBundle loaded = WWW.LoadFromCacheOrDownload(bundle[0], 0).assetBundle;
        EngineLoop.Run(0.1f);
        Assert.Equal(("track_2_new", false), (Application.loadedLevelName, loaded.unloaded));

        // Disabling QualityController unloads the bundle the track came from.
        Find("QualityController").SetActive(false);
        Assert.True(loaded.unloaded);

        // In a multiplayer race nothing is spawned, so no MainCamera exists, and the markers stay
        // in place.
        BBStaticVariable.isMultiplayerRace = true;
        QualityScene(1);
        Assert.Null(GameObject.FindGameObjectWithTag("MainCamera"));
        Assert.NotNull(Find("playerCarStartingPosition"));
    }

    [Fact]
    public void RadioCuesFollowTheMarkerNameTheLastLapAndSkipTheLearningField()
    {
        BBCustomCarController car = LoadWorldTrack();
        Transform radio = Make("RadioTrigger").transform;
        // Each cue trigger is named after its marker under a RadioTrigger parent.
        foreach (string marker in new[] { "LEFT_1", "GO_MAX_2", "Completed" }) MainMenuScene.Make<BBAudioTrigger>(marker, radio);
        EngineLoop.Run(1.1f);
        Collider player = Scenes.PlayerCollider();

        // LEFT_1 plays comingLeft and GO_MAX_2 plays goToMaxAhead. Completed stays silent until
        // lapsCounter is 1, and only then plays completed.
        Find("RadioTrigger/LEFT_1").SendMessage("OnTriggerEnter", player);
        Assert.Equal("comingLeft", car.radioVoices.lastPlayed.name);
        Find("RadioTrigger/GO_MAX_2").SendMessage("OnTriggerEnter", player);
        Find("RadioTrigger/Completed").SendMessage("OnTriggerEnter", player);
        Assert.Equal("goToMaxAhead", car.radioVoices.lastPlayed.name);
        Find("GameController").GetComponent<BBGameController>().lapsCounter = 1;
        Find("RadioTrigger/Completed").SendMessage("OnTriggerEnter", player);
        Assert.Equal("completed", car.radioVoices.lastPlayed.name);

        Find("RadioTrigger/LEFT_1").SendMessage("OnTriggerEnter", player);
        // In learning-field mode Completed plays nothing, so the last clip is still the comingLeft
        // played just before. The run must also log no engine errors.
        Find("____GameTopManager").GetComponent<BbGameTopManager>().toStartCode = "L";
        Find("RadioTrigger/Completed").SendMessage("OnTriggerEnter", player);
        Assert.Equal("comingLeft", car.radioVoices.lastPlayed.name);
        Assert.Empty(EngineLoop.Errors);
    }
}
