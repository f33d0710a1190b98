/*
 * Builds the scene objects and prefabs that the race scripts and the race tests look up by name,
 * tag or hierarchy path. RegisterWorldTrack and RegisterAiTrack each register the player car
 * through RegisterPlayerCar, then their own extra prefab, then a scene factory. That factory first
 * runs TrackCommon and then adds the controllers of its mode. TrackCommon's topCode, "W" or "A",
 * is how the shared pieces learn which mode they belong to. Every object name and nesting here
 * must match the strings used elsewhere, such as the "Colliders/ColliderRaceController" path that
 * PlayerCollider walks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// The scene files' and prefab files' part for the race scenes: only the objects the scripts look up.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Both Make overloads only forward to MainMenuScene.Make, so objects are created the same way
    /// here as in the menu scene setup.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components) { return MainMenuScene.Make(name, parent, components); }
    static T Make<T>(string name, Transform parent) where T : Component { return MainMenuScene.Make<T>(name, parent); }

    static void Texts(Transform parent, params string[] names)
    {
        // Creates one Text child per name, in the given order; an empty names array creates
        // nothing.
        foreach (string n in names) Make<Text>(n, parent);
    }

    static MeshRenderer Mesh(string name, Transform parent, int materials = 1)
    {
        var mr = Make<MeshRenderer>(name, parent);
        // The array length sets how many material slots the renderer has; the start prop asks for
        // 3 because the world-race test reads materials[2].
        mr.sharedMaterials = new Material[materials];
        for (int i = 0; i < materials; i++) mr.sharedMaterials[i] = new Material(Shader.Find("Standard"));
        return mr;
    }

    /// <summary>The player's car prefab as BBQualityController spawns it.</summary>
    public static void RegisterPlayerCar(string prefabName, bool aiRace)
    {
        // Registers a factory rather than a built object, so each spawn of prefabName builds a
        // fresh car with the aiRace value captured from this call.
        EngineLoop.RegisterPrefab(prefabName, () =>
        {
            GameObject car = Make(prefabName, null, typeof(Rigidbody), typeof(CarController), typeof(CarUserControl), typeof(CarAudio), typeof(BBCustomCarController));
            // The Player tag is how PlayerCollider and the tests find the car once it has been
            // spawned.
            car.tag = "Player";
            var cc = car.GetComponent<CarController>();
            // Fills exactly four wheel slots, indexes 0 to 3, so CarController's wheel arrays must
            // hold at least four entries.
            for (int i = 0; i < 4; i++)
            {
                cc.m_WheelColliders[i] = Make<WheelCollider>("Wheel" + i, car.transform);
                cc.m_WheelEffects[i] = Make<WheelEffects>("WheelEffects" + i, car.transform);
            }
            // Nested as Colliders/ColliderRaceController, the exact path PlayerCollider looks up;
            // the race triggers receive this collider, not the car root.
            GameObject raceCollider = Make("ColliderRaceController", Make("Colliders", car.transform).transform, typeof(Collider));
            if (aiRace)
            {
                // In AI races the player's race collider carries a car identity too, and code 100
                // keeps it apart from the computer cars' codes 1, 2 and 3 set in this class.
                var id = raceCollider.AddComponent<BBCustomControllerOnAICar>();
                id.carCode = 100;
                id.carName = "Player";
            }
            Transform hud = Make("carInfoHud", car.transform).transform;
            Texts(hud, "TextCarSpeed", "TextPlayerName");
            Make<RawImage>("RawImageCountry", hud);
            Make<RawImage>("RawImageSkill", hud);
            Make<AudioSource>("radioVoices", Make("SoundController", car.transform).transform);

            var bcc = car.GetComponent<BBCustomCarController>();
            bcc.isAI_race = aiRace;
            // These fields are handed to BBCustomCarController directly rather than being found by
            // name.
            bcc.mainCarMeshrenderer = Mesh("body", car.transform);
            bcc.carCamera = Make("carCamera", car.transform, typeof(Camera));
            // The MainCamera tag makes Camera.main resolve to this car's camera.
            bcc.carCamera.tag = "MainCamera";
            bcc.camerasMirror = Make("camerasMirror", car.transform);
            bcc.SteeringWheel = Make("SteeringWheel", car.transform).transform;
            // The steering-wheel display starts inactive, and the texts and images created under
            // it stay hidden along with it.
            bcc.SteeringWheel.gameObject.SetActive(false);
            Transform wheel = bcc.SteeringWheel;
            bcc.TextSpeedOnSteeringWheel = Make<Text>("TextSpeedOnSteeringWheel", wheel);
            bcc.TextRaxeTimeOnSteeringWheel = Make<Text>("TextRaxeTimeOnSteeringWheel", wheel);
            bcc.TextRaceTimeWorldBestOnSteeringWheel = Make<Text>("TextRaceTimeWorldBestOnSteeringWheel", wheel);
            bcc.TextTimeDifferenceOnSteeringWheel = Make<Text>("TextTimeDifferenceOnSteeringWheel", wheel);
            bcc.TextGearNumOnSteeringWheel = Make<Text>("TextGearNumOnSteeringWheel", wheel);
            // From here the object names drop the OnSteeringWheel part that the field names carry.
            bcc.TextRPMW_FL_OnSteeringWheel = Make<Text>("TextRPMW_FL", wheel);
            bcc.TextRPMW_FR_OnSteeringWheel = Make<Text>("TextRPMW_FR", wheel);
            bcc.TextRPMW_RL_OnSteeringWheel = Make<Text>("TextRPMW_RL", wheel);
            bcc.TextRPMW_RR_OnSteeringWheel = Make<Text>("TextRPMW_RR", wheel);
            bcc.ImageWheelSkiddingFL = Make<Image>("ImageWheelSkiddingFL", wheel);
            bcc.ImageWheelSkiddingFR = Make<Image>("ImageWheelSkiddingFR", wheel);
            bcc.ImageWheelSkiddingRL = Make<Image>("ImageWheelSkiddingRL", wheel);
            bcc.ImageWheelSkiddingRR = Make<Image>("ImageWheelSkiddingRR", wheel);
            // These two texts hang from the car root rather than the hidden steering wheel, so
            // they are not hidden with it.
            bcc.TextSteerAssistantValue = Make<Text>("TextSteerAssistantValue", car.transform);
            bcc.TextTractionAssistantValue = Make<Text>("TextTractionAssistantValue", car.transform);
            return car;
        });
    }

    /// <summary>A computer car, tagged AICar; also the "othersCarAI" prefab.</summary>
    public static GameObject AiCar(string name, int code)
    {
        // Builds the car at the scene root and returns it; code and name go on the root's own
        // BBCustomControllerOnAICar, so each computer car identifies itself.
        GameObject car = Make(name, null, typeof(Rigidbody), typeof(Collider), typeof(CarController), typeof(CarAIControl), typeof(BBCustomControllerOnAICar));
        car.tag = "AICar";
        car.GetComponent<BBCustomControllerOnAICar>().carCode = code;
        car.GetComponent<BBCustomControllerOnAICar>().carName = name;
        return car;
    }

    /// <summary>
    /// The objects every single-player track shares: start panel, timer and lap texts, gate, start
    /// prop, radar camera, messages, result window, player car spot; topCode for ____GameTopManager.
    /// </summary>
    public static void TrackCommon(string topCode, int checkpoints)
    {
        // The canvas comes first because most of the UI below is parented to it; since it is not
        // returned, callers fetch it afterwards with GameObject.Find("Canvas").
        Transform canvas = Make("Canvas", null, typeof(RectTransform)).transform;
        // toStartCode carries the mode: "W" from RegisterWorldTrack and "A" from RegisterAiTrack.
        Make<BbGameTopManager>("____GameTopManager", null).toStartCode = topCode;
        Make("playerCarStartingPosition", null);
        Make("playerCamera", null, typeof(Camera));
        Make<Light>("Directional lightShadows", null);
        Make<AudioSource>("MusicBackgroung", null);
        Make("cameraMAP", null, typeof(Camera));
        Mesh("RT Prop START V01 C01", null, 3);
        var gate = Make("blockingGate", null, typeof(MeshRenderer), typeof(BBOpenStartingGate));
        gate.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")) };
        gate.GetComponent<BBOpenStartingGate>().stopPoint = Make("gateStopPoint", null).transform;
        // The stop point sits 3 units above the origin; the world-race test expects the gate above
        // y 0.9 once the race has started.
        gate.GetComponent<BBOpenStartingGate>().stopPoint.position = new Vector3(0, 3, 0);
        // Both assistant sliders start at 0.5, the middle of Slider's default 0 to 1 range.
        Make<Slider>("SliderTractionAssistant", canvas).value = 0.5f;
        Make<Slider>("SliderSteerAssistant", canvas).value = 0.5f;

        Transform panel = Make("InSceneStartingPanelInfoUI", canvas).transform;
        Texts(panel, "TextRaceInfo_Laps", "TextRaceInfo_TrackNAME", "TextRaceInfo_TrackWORLDBestNICK", "TextRaceInfoWORLDBestScore", "TextRaceInfoYOURBestScore");
        foreach (string n in new[] { "RawImageCOUNTRY_Track", "RawImageCOUNTRY_WorldBest", "RawImageIMAGE_LocalPlayer", "RawImageIMAGE_WorldBest" }) Make<RawImage>(n, panel);
        Transform carPanel = Make("InSceneStartingPanelInfoUICARData", canvas).transform;
        Texts(carPanel, "TextCARData_AngularGrip", "TextCARData_MAXSpeed", "TextCARData_MAXSteerAngle", "TextCARData_MAXTorque", "TextCARData_SpeedMode", "TextCARData_DriveType");
        Make<RawImage>("RawImageDriveType", carPanel);
        Texts(canvas, "remainingLapIndicator", "TextCurrentTime", "TextLapsCounter");
        Make<RawImage>("remainingLapIndicatorFLAG_1", canvas);
        Make<RawImage>("remainingLapIndicatorFLAG_2", canvas);
        Make("ButtonSTART_RACE", canvas, typeof(Button));

        var messages = Make<EventMessageController>("_EventMessageController", null);
        messages.ErrorMessageContainer = Make("ErrorMessageContainer", canvas);
        Make<Text>("TextErrorPrefix", messages.ErrorMessageContainer.transform);
        Make("ButtonONERRORContainer", messages.ErrorMessageContainer.transform, typeof(Button));
        // Starts hidden, so the tests can read a failed lookup of ErrorMessageContainer as no
        // error shown.
        messages.ErrorMessageContainer.SetActive(false);

        // Checkpoints are named "1" to the count, so 3 gives "1", "2", "3", the names the tests
        // pass through; a count of 0 creates none.
        for (int i = 1; i <= checkpoints; i++)
        {
            var trigger = Make<BBRegularRaceControllerTrigger>(i.ToString(), null);
            trigger.tag = "regularLapController";
            // Only AI tracks flag their checkpoints as AI-race checkpoints.
            trigger.isAIRace = topCode == "A";
        }
        Make<BBStartFinishLineTriggerController>("StartFinish", null);
    }

    /// <summary>
    /// Builds the result window under the canvas and returns it inactive, so its lookup fails until
    /// the race ends; both track modes hand it to their game controller.
    /// </summary>
    static GameObject RaceDoneContainer(Transform canvas)
    {
        GameObject done = Make("RaceDoneContainer", canvas);
        Texts(done.transform, "scoreResultText", "scoreYourBestText", "worldBestNicknameOnDoneContainer", "worldBestScoreTextOnDoneContainer");
        Make<RawImage>("RawImageWorldBestOnDoneContainer", done.transform);
        Transform position = Make<Text>("scoreResultText_Position", done.transform).transform;
        // The cup image sits under cup, under the position text, and starts disabled.
        Make<RawImage>("cupImage", Make("cup", position).transform).enabled = false;
        done.SetActive(false);
        return done;
    }

    /// <summary>A track against the world-best ghosts (group 1), with the given number of checkpoints.</summary>
    public static void RegisterWorldTrack(string sceneName, int checkpoints = 3)
    {
        // On the world track the player's race collider gets no AI identity.
        RegisterPlayerCar("PlayerCarF1World", false);
        EngineLoop.RegisterPrefab("ghostCar", () =>
        {
            GameObject ghost = Make("ghostCar", null, typeof(BBSetCatColors));
            ghost.tag = "GhostCar";
            ghost.GetComponent<BBSetCatColors>().bodyMeshRenderer = Mesh("body", ghost.transform);
            Transform hud = Make("carInfoHud", ghost.transform).transform;
            Make<Text>("TextPlayerName", hud);
            Make<RawImage>("RawImageCountry", hud);
            Make<RawImage>("RawImageSkill", hud);
            // This quad's renderer is what the ghost test checks to see which ghost shows a player
            // logo.
            Mesh("QuadGhostPlayerLogo", ghost.transform);
            return ghost;
        });
        EngineLoop.RegisterScene(sceneName, () =>
        {
            TrackCommon("W", checkpoints);
            Transform canvas = GameObject.Find("Canvas").transform;
            GameObject loading = Make("loadingContainer", canvas);
            // The offline notice starts hidden; the controller receives it through
            // TextLocalRaceNoDataWillBeSaved.
            var noData = Make("TextLocalRaceNoDataWillBeSaved", canvas);
            noData.SetActive(false);

            GameObject recording = Make("RecordingController", null, typeof(BBRecordingController), typeof(BBGetBestWorldPlayers));
            recording.tag = "RecordingController";
            var rc = recording.GetComponent<BBRecordingController>();
            rc.useFakeIdentifier = false;
            // Loads the ghostCar prefab registered above by name, so that registration must be in
            // place before this scene is loaded.
            rc.ghostPlayerCarPrefab = Resources.Load("ghostCar") as GameObject;
            // Five spawn points at x = 0, 3, 6, 9, 12 and z = -5; for example i = 2 gives (6, 0,
            // -5), and the ghost test expects the first ghost at (0, 0, -5).
            rc.ghostStartingPosition = new Transform[5];
            for (int i = 0; i < 5; i++)
            {
                rc.ghostStartingPosition[i] = Make("ghostSpawn" + i, null).transform;
                rc.ghostStartingPosition[i].position = new Vector3(i * 3, 0, -5);
                Mesh("marker", rc.ghostStartingPosition[i]);
            }

            GameObject controller = Make("GameController", null, typeof(BBGameController), typeof(BBPostScore));
            controller.tag = "GameController";
            var gc = controller.GetComponent<BBGameController>();
            gc.loadingContainer = loading;
            gc.RaceDoneContainer = RaceDoneContainer(canvas);
            gc.TextLocalRaceNoDataWillBeSaved = noData;
            Make<BBQualityController>("QualityController", null);
        });
    }

    /// <summary>A race against computer cars (groups 2 and 4) with two computer cars placed in the scene.</summary>
    public static void RegisterAiTrack(string sceneName, int checkpoints = 4)
    {
        RegisterPlayerCar("PlayerCarF1AI", true);
        // The othersCarAI prefab uses code 3, after the scene's Blue (1) and Red (2).
        EngineLoop.RegisterPrefab("othersCarAI", () => AiCar("othersCarAI", 3));
        EngineLoop.RegisterScene(sceneName, () =>
        {
            TrackCommon("A", checkpoints);
            Transform canvas = GameObject.Find("Canvas").transform;
            Make("loadingContainer", canvas);
            Make("othersCarAIPosition", null);
            AiCar("Blue", 1);
            AiCar("Red", 2);
            // One position text per place, 1 to 3, plus one for the player.
            Texts(Make("racePositions", canvas).transform, "TextracePlayerPositionView_1", "TextracePlayerPositionView_2", "TextracePlayerPositionView_3", "TextracePlayerPositionView_player");
            Transform radio = Make("RadioTrigger", null).transform;
            Make<BBAudioTrigger>("Completed", radio);
            Make<BBAudioTrigger>("LEFT_1", radio);
            GameObject controller = Make("GameController", null, typeof(BBGameControllerAIRace));
            controller.tag = "GameController";
            controller.GetComponent<BBGameControllerAIRace>().RaceDoneContainer = RaceDoneContainer(canvas);
            Make<BBQualityController>("QualityController", null);
        });
    }

    /// <summary>The player's race collider, as the triggers see it.</summary>
    public static Collider PlayerCollider()
    {
        // Needs a spawned Player-tagged car; without one, FindGameObjectWithTag returns null and
        // the chain throws.
        return GameObject.FindGameObjectWithTag("Player").transform.Find("Colliders/ColliderRaceController").GetComponent<Collider>();
    }
}
