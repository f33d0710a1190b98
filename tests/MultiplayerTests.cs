/*
 * Drives the multiplayer lobby and race through the EngineLoop harness and the PhotonNetwork calls
 * the tests use. Lobby tests open the main menu, press the multiplayer button and then act on
 * BBGameControllerMultiplayer. Race tests register a car prefab and a track scene, create or join
 * a room directly, and load that track. Other rooms, players and remote cars are injected with
 * PhotonNetwork.AddRoom, AddPlayer and InstantiateRemote. Time moves only through EngineLoop.Frame
 * and Run, so each assertion follows an explicit step. RegisterRace must run before any track
 * loads, because the track scene and its car prefab exist only after registration.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MultiplayerTests : GameTest
{
    /// <summary>
    /// Delegates to MainMenuScene.Make and passes the parent through, so race objects can be nested
    /// under a car or a canvas.
    /// </summary>
    static GameObject Make(string name, Transform parent, params System.Type[] c) { return MainMenuScene.Make(name, parent, c); }
    static string TextOf(string path) { return Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// The lobby reports its status in this label, so tests read it right after each call.
    /// </summary>
    static string Label() { return TextOf("UILabelInfoMessageOnMPConnecting"); }
    /// <summary>
    /// Gives the room properties the lobby reads: MapName is fixed to "0_1" and only the scene to
    /// load changes between tests.
    /// </summary>
    static Hashtable Map(string scene) { return new Hashtable { { "MapName", "0_1" }, { "mapSceneToLoad", scene } }; }

    /// <summary>
    /// Stores a nickname before the menu starts, clicks the multiplayer button and allows 0.1 s for
    /// the connection, then returns the controller found by name.
    /// </summary>
    BBGameControllerMultiplayer OpenLobby()
    {
        PlayerPrefs.SetString("PlayerNickName", "Racer");
        BBMainMenuController menu = StartMainMenu();
        menu.gotButtonClickGeneric(Find("ButtonMULTIPLAYER"));
        EngineLoop.Run(0.1f);
        return Find("MultiplayerController").GetComponent<BBGameControllerMultiplayer>();
    }

    [Fact]
    public void LobbyConnectsAndListsTheRooms()
    {
        OpenLobby();

        Assert.Equal((CloudRegionCode.eu, "1.0"), (PhotonNetwork.ConnectedRegion, PhotonNetwork.ConnectedVersion));
        Assert.Equal("On Joined Lobby Done", Label());
        // With no rooms yet, the list holds only its placeholder item. The player name field is
        // expected to start with "Player_" even though the nickname "Racer" was stored.
        Assert.NotNull(Find("PanelBUTTONS_Rooms/noRoomsItem"));
        Assert.StartsWith("Player_", Find("InputFieldPlayername").GetComponent<InputField>().text);

        // A room added after the lobby is joined must appear after one more 0.1 s step, as an item
        // named after the room that shows its count as "current/max".
        PhotonNetwork.AddRoom("[0][2]Their room", 1, 4, Map("track_2_new"));
        EngineLoop.Run(0.1f);
        Transform item = Find("PanelBUTTONS_Rooms/[0][2]Their room").transform;
        Assert.Equal("1/4", item.Find("UILabelPlayersNum").GetComponent<Text>().text);
        // The expected thumbnail name, track_1_2#, matches neither the MapName "0_1" nor the scene
        // name in the properties.
        Assert.Equal("track_1_2#", item.Find("RawImageTrack").GetComponent<RawImage>().texture.name);
    }

    [Fact]
    public void CreatingARoomByNameNeedsARoomNameAndAPlayerName()
    {
        BBGameControllerMultiplayer lobby = OpenLobby();
        InputField room = Find("InputFieldRoomName").GetComponent<InputField>(), player = Find("InputFieldPlayername").GetComponent<InputField>();

        // Validation goes in order: an empty room name is reported first, then an empty player
        // name. Neither case creates a room.
        room.text = "";
        lobby.CreateNewRoom();
        Assert.Equal("Please Insert Valid Room name", Label());
        room.text = "Fast lane";
        player.text = "";
        lobby.CreateNewRoom();
        Assert.Equal("Please Insert Valid Player Name", Label());
        Assert.Null(PhotonNetwork.room);

        player.text = "Ann";
        // The track and car must be registered before the room is created, because the track loads
        // within the next 1.2 s.
        RegisterRace();
        lobby.getmaxPlayerNumber(Find("ToggleMaxPlayer_5").GetComponent<Toggle>());
        lobby.CreateNewRoom();
        EngineLoop.Frame();
        // The typed name "Ann" comes back as "[LNX]Ann" for the Photon player name, the
        // five-player toggle sets maxPlayers to 5, and the creator becomes master client.
        Assert.Equal(("Fast lane", 5, "[LNX]Ann", true), (PhotonNetwork.room.name, PhotonNetwork.room.maxPlayers, PhotonNetwork.playerName, PhotonNetwork.isMasterClient));
        Assert.Equal("On Created Room Done", Label());
        EngineLoop.Run(1.2f);
        Assert.Equal("track_1_new", Application.loadedLevelName);
        // The spawned car takes the player's name, so its HUD path starts with that name.
        Assert.Equal("[LNX]Ann", TextOf("[LNX]Ann/carInfoHud/TextPlayerName"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ChoosingATrackCreatesTheRoomAndLoadsTheTrack()
    {
        BBGameControllerMultiplayer lobby = OpenLobby();
        Find("InputFieldRoomName").GetComponent<InputField>().text = "R1";
        Find("InputFieldPlayername").GetComponent<InputField>().text = "Ann";
        // If the scene has no create-room button, a new object with the same name is passed, so
        // the click is still routed by name.
        lobby.gotButtonClickFromMultiplayerUI(Find("ButtonCREATE_ROOM") ?? new GameObject("ButtonCREATE_ROOM"));
        // Moving from the first to the second player-count toggle gives a four-player room.
        lobby.togglePlayersNumber[0].isOn = false;
        lobby.togglePlayersNumber[1].isOn = true;
        // This is set before the level is chosen. The join test below does not set it, and there
        // the scene is expected to come from BBStaticVariable.assetBundleMP.
        BBStaticVariable._NOTUseAssetBoundle = true;

        // Opening group 1 and then picking level button index 2 gives room "[0][3]R1", MapName
        // "0_3" and scene track_3_new, so index 2 maps to track 3.
        lobby.gotButtonClickOnSelectGroup(Find("Button_1_GROUP"));
        EngineLoop.Frame();
        lobby.gotButtonClickOnLevelChoose(lobby.PanelBUTTONS_Levels[2].gameObject);
        EngineLoop.Run(1.2f);

        Assert.Equal(("[0][3]R1", 4, "0_3"), (PhotonNetwork.room.name, PhotonNetwork.room.maxPlayers, (string)PhotonNetwork.room.customProperties["MapName"]));
        Assert.Equal(("[LNX]Ann", "IT"), ((string)PhotonNetwork.player.customProperties["pname"], (string)PhotonNetwork.player.customProperties["pcountry"]));
        Assert.Equal(("track_3_new", true), (Application.loadedLevelName, BBStaticVariable.isMultiplayerRace));
    }

    [Fact]
    public void JoiningARoomFromItsButtonLoadsItsTrackFromTheBundle()
    {
        OpenLobby();
        // The scene name has no _new suffix. After the join, track_2_new is the loaded level,
        // while the bundle's first scene path ends in track_2.unity.
        PhotonNetwork.AddRoom("[0][2]Their room", 1, 4, Map("track_2"));
        EngineLoop.Run(0.1f);

        // This is sent as a message, so the handler is reached by name on the controller object,
        // with the room's list item as the argument.
        Find("MultiplayerController").SendMessage("gotItemRoomClick", Find("PanelBUTTONS_Rooms/[0][2]Their room"));
        EngineLoop.Run(1.2f);

        // The injected room already had one player, so the joiner makes two and is not master.
        Assert.Equal(2, PhotonNetwork.room.playerCount);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal("track_2_new", Application.loadedLevelName);
        Assert.Equal("Assets/Scenes/track_2.unity", BBStaticVariable.assetBundleMP.GetAllScenePaths()[0]);
    }

    [Fact]
    public void AMapThatCannotBeDownloadedLeavesTheRoomForTheMenu()
    {
        OpenLobby();
        PhotonNetwork.AddRoom("[0][2]Their room", 1, 4, Map("track_2"));
        EngineLoop.Run(0.1f);
        // Online(false) is called before the click. The expected result is that the client is out
        // of the room, the message queue runs again and the base menu is back.
        Online(false);

        Find("MultiplayerController").SendMessage("gotItemRoomClick", Find("PanelBUTTONS_Rooms/[0][2]Their room"));
        EngineLoop.Run(1.2f);

        Assert.Null(PhotonNetwork.room);
        Assert.True(PhotonNetwork.isMessageQueueRunning);
        Assert.NotNull(Find("BaseMenuWindow"));
    }

    [Fact]
    public void MainMenuButtonDisconnectsAndReturnsToTheMenu()
    {
        BBGameControllerMultiplayer lobby = OpenLobby();

        // A bare object named like the main-menu button is enough for the lobby to disconnect and
        // remove the server chooser.
        lobby.gotButtonClickFromMultiplayerUI(new GameObject("ButtonMAINMENU"));
        EngineLoop.Run(0.1f);

        Assert.False(PhotonNetwork.connected);
        Assert.Null(Find("ContainerChooseMPServer"));
        Assert.NotNull(Find("BaseMenuWindow"));
    }

    // ------------------------------------------------------------------ race

    void RegisterRace()
    {
        // Builds the car on demand. It has a PhotonView for sync, a user control that remote
        // copies disable, a camera that only the local copy keeps, and a remoteOnly object that
        // only remote copies keep.
        EngineLoop.RegisterPrefab("PlayerCarMP", () =>
        {
            GameObject car = Make("PlayerCarMP", null, typeof(Rigidbody), typeof(PhotonView), typeof(CarUserControl), typeof(BBMultiplayerControllerOnCar));
            var sync = car.GetComponent<BBMultiplayerControllerOnCar>();
            sync.wheelSX = Make("wheelSX", car.transform).transform;
            sync.wheelDX = Make("wheelDX", car.transform).transform;
            sync.MOtoDeactivateOnRemote = new MonoBehaviour[] { car.GetComponent<CarUserControl>() };
            sync.goToDeactivateOnRemote = new[] { Make("carCamera", car.transform) };
            sync.goToDeactivateOnLocal = new[] { Make("remoteOnly", car.transform) };
            sync.radarIdentifierOnRemote = new Material(Shader.Find("Standard"));
            // Tests look up these HUD children by path, so the names must not change.
            Transform hud = Make("carInfoHud", car.transform).transform;
            Make("TextPlayerName", hud, typeof(Text));
            Make("RawImageCountry", hud, typeof(RawImage));
            Make("RawImageSkill", hud, typeof(RawImage));
            // Cross and Pass send trigger messages with this collider, so it acts as the car's lap
            // sensor.
            Make("ColliderRaceController", Make("Colliders", car.transform).transform, typeof(Collider));
            Make("NewRadarFinder", car.transform, typeof(MeshRenderer));
            return car;
        });
        // Builds the track with a race controller tagged GameController, a chat panel that starts
        // hidden, four message lines, one grid spawn and one late-join spawn at z = -50.
        EngineLoop.RegisterScene("track_1_new", () =>
        {
            Scenes.TrackCommon("M", 2);
            Transform canvas = Find("Canvas").transform;
            Make("racePlayerPositionView", canvas);
            Make("ButtonBBbanner", canvas, typeof(RawImage), typeof(Button));
            GameObject controller = Make("GameController", null, typeof(PhotonView), typeof(AudioSource), typeof(BBGameControllerForMultiplayer));
            controller.tag = "GameController";
            var mp = controller.GetComponent<BBGameControllerForMultiplayer>();
            mp.PlayerCarPrefabName = "PlayerCarMP";
            mp.loadingContainer = Make("loadingContainer", canvas);
            mp.chatRoot = Make("chatRoot", canvas);
            mp.InputFieldChatText = Make("InputFieldChatText", mp.chatRoot.transform, typeof(InputField)).GetComponent<InputField>();
            mp.chatRoot.SetActive(false);
            // Index 0 holds the newest line, and older lines move down as new ones arrive, as the
            // countdown test shows.
            mp.messagingText = Enumerable.Range(0, 4).Select(i => Make("message" + i, canvas, typeof(Text)).GetComponent<Text>()).ToArray();
            mp.spawnPoint = new[] { Make("grid", null).transform };
            mp.spawnPointRaceStarted = new[] { Make("lateSpot", null).transform };
            mp.spawnPointRaceStarted[0].position = new Vector3(0, 0, -50);
        });
    }

    /// <summary>
    /// Connects, then either creates the room as master or injects a room with one player and joins
    /// it. It then sets the player's name and properties, flags a multiplayer race and loads the
    /// track.
    /// </summary>
    BBGameControllerForMultiplayer EnterRace(bool master = true, Hashtable roomProperties = null)
    {
        RegisterRace();
        PhotonNetwork.ConnectToBestCloudServer("1.0");
        EngineLoop.Frame();
        Hashtable props = Map("track_1_new");
        // Merges the defaults into the caller's table and overwrites matching keys. For example, {
        // raceStarted: 1 } becomes { raceStarted: 1, MapName: "0_1", mapSceneToLoad: "track_1_new"
        // }, and that table is used.
        if (roomProperties != null) props.ToList().ForEach(p => roomProperties[p.Key] = p.Value);
        if (master) PhotonNetwork.CreateRoom("[0][1]Room", true, true, 4, roomProperties ?? props, null);
        else { PhotonNetwork.AddRoom("[0][1]Room", 1, 4, roomProperties ?? props); PhotonNetwork.JoinRoom("[0][1]Room"); }
        PhotonNetwork.playerName = "[LNX]Ann";
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "pname", "[LNX]Ann" }, { "pcountry", "US" }, { "pskill", 16 } });
        BBStaticVariable.isMultiplayerRace = true;
        EngineLoop.LoadScene("track_1_new");
        EngineLoop.Run(0.1f);
        return Find("GameController").GetComponent<BBGameControllerForMultiplayer>();
    }

    static string[] Messages() { return Enumerable.Range(0, 4).Select(i => TextOf("message" + i)).ToArray(); }
    static GameObject RemoteCar(out PhotonPlayer other)
    {
        // Adds a second player with country EN and skill 0, then spawns a car they own at (3, 0,
        // 0). The sync test uses that position as its start.
        other = PhotonNetwork.AddPlayer("[AND]Bob", new Hashtable { { "pname", "[AND]Bob" }, { "pcountry", "EN" }, { "pskill", 0 } });
        return PhotonNetwork.InstantiateRemote(other, "PlayerCarMP", new Vector3(3, 0, 0), Quaternion.identity);
    }

    [Fact]
    public void YourCarTakesTheGridAndAnotherPlayersCarIsSetUpAsRemote()
    {
        EnterRace();
        GameObject mine = Find("[LNX]Ann");
        PhotonPlayer other;
        GameObject theirs = RemoteCar(out other);

        // The local car sits at the grid spawn, which is left at the origin. A pskill of 16 is
        // expected to show the skill_3 badge.
        Assert.Equal(Vector3.zero, mine.transform.position);
        Assert.Equal(("[LNX]Ann", "US", "skill_3"), (TextOf("[LNX]Ann/carInfoHud/TextPlayerName"), Find("[LNX]Ann/carInfoHud/RawImageCountry").GetComponent<RawImage>().texture.name, Find("[LNX]Ann/carInfoHud/RawImageSkill").GetComponent<RawImage>().texture.name));
        Assert.Null(Find("[LNX]Ann/remoteOnly"));
        Assert.Equal(("[AND]Bob", "remote", "EN"), (theirs.name, theirs.tag, Find("[AND]Bob/carInfoHud/RawImageCountry").GetComponent<RawImage>().texture.name));
        // A remote car gets user control off, kinematic physics without gravity, its camera
        // removed and a remotePlayer child under Colliders. Its arrival is announced in the newest
        // message line.
        Assert.False(theirs.GetComponent<CarUserControl>().enabled);
        Assert.Equal((true, false), (theirs.GetComponent<Rigidbody>().isKinematic, theirs.GetComponent<Rigidbody>().useGravity));
        Assert.Null(Find("[AND]Bob/carCamera"));
        Assert.NotNull(theirs.transform.Find("Colliders/remotePlayer"));
        Assert.Equal("New Racer : [AND]Bob", Messages()[0]);
        Assert.Equal("2", TextOf("remainingLapIndicator"));
    }

    [Fact]
    public void ALateComerWatchesFromTheSideAndCannotStart()
    {
        // A non-master who joins a room already marked raceStarted is placed on the late spot at z
        // = -50 and gets no start button.
        EnterRace(master: false, roomProperties: new Hashtable { { "raceStarted", 1 } });

        Assert.Equal(new Vector3(0, 0, -50), Find("[LNX]Ann").transform.position);
        Assert.Contains("Race Alreadt Started You Can Only See!", Messages());
        Assert.Null(Find("ButtonSTART_RACE"));
        // Crossing the line still starts the lap timer, which reads 00:01 one second later.
        Cross();
        EngineLoop.Run(1f);
        Assert.StartsWith("00:01", TextOf("TextCurrentTime"));
    }

    [Fact]
    public void OnlyTheMasterStartsAndOnlyWithTwoPlayers()
    {
        EnterRace();
        // With only one player, a start attempt just posts a message and leaves the button in
        // place.
        Find("GameController").SendMessage("gotButtonClick", Find("ButtonSTART_RACE"));
        Assert.Equal("Can Start At The least 2 Players!", Messages()[0]);
        PhotonPlayer other;
        RemoteCar(out other);

        // With two players the button goes away and a countdown runs. At 9.1 s the newest line
        // shows 1 and raceStarted is still unset. One second later it shows 0, earlier values sit
        // below it, and raceStarted is 1.
        Find("GameController").SendMessage("gotButtonClick", Find("ButtonSTART_RACE"));
        Assert.Null(Find("ButtonSTART_RACE"));
        EngineLoop.Run(9.1f);
        Assert.Equal("Race Start In : 1", Messages()[0]);
        Assert.Null(PhotonNetwork.room.customProperties["raceStarted"]);
        EngineLoop.Run(1f);
        Assert.Equal(("Race Start In : 0", "Race Start In : 1", "Race Start In : 2"), (Messages()[0], Messages()[1], Messages()[2]));
        Assert.Equal(1, PhotonNetwork.room.customProperties["raceStarted"]);
        EngineLoop.Run(1f);
        Assert.True(Find("blockingGate").transform.position.y > 0.9f);
    }

    /// <summary>
    /// Cross fires the start/finish trigger with the local car's sensor. Pass exits each named
    /// checkpoint in the order given.
    /// </summary>
    static void Cross() { Find("StartFinish").SendMessage("OnTriggerEnter", Find("[LNX]Ann/Colliders/ColliderRaceController").GetComponent<Collider>()); }
    static void Pass(params string[] cps) { foreach (string c in cps) Find(c).SendMessage("OnTriggerExit", Find("[LNX]Ann/Colliders/ColliderRaceController").GetComponent<Collider>()); }

    [Fact]
    public void LapsCountOnceTheRaceStartedAndTheFirstFinisherWins()
    {
        BBGameControllerForMultiplayer race = EnterRace(roomProperties: new Hashtable { { "raceStarted", 0 } });
        // Before the race starts, a crossing updates the lap indicator but lapsCounter stays 0.
        Cross();
        Assert.Equal("1", TextOf("remainingLapIndicator"));
        Cross();
        Assert.Equal(0, race.lapsCounter);

        // Once the race has started, checkpoints 1, 1, 2 and then a crossing count one lap, and
        // the repeated 1 does not cancel it.
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "raceStarted", 1 } });
        Pass("1", "1", "2");
        Cross();
        Assert.Equal((1, "! FINISH !"), (race.lapsCounter, TextOf("remainingLapIndicator")));
        // The second full lap finishes the race. The local player is named winner, raceEnded is
        // set, and every regularLapController object is gone with no error shown.
        Pass("1", "2");
        Cross();
        EngineLoop.Frame();

        Assert.Equal("Race Result Winner Is : [LNX]Ann", Messages()[0]);
        Assert.Equal(1, PhotonNetwork.room.customProperties["raceEnded"]);
        Assert.Empty(GameObject.FindGameObjectsWithTag("regularLapController"));
        Assert.Null(Find("ErrorMessageContainer"));
    }

    [Fact]
    public void ALaterFinisherOnlyLosesItsTriggers()
    {
        BBGameControllerForMultiplayer race = EnterRace(roomProperties: new Hashtable { { "raceStarted", 1 }, { "raceEnded", 1 } });
        Cross();
        Pass("1", "2");
        Cross();
        // After a counted lap, exiting checkpoint 2 without checkpoint 1 marks the lap invalid and
        // shows the error container.
        Pass("2");
        Assert.StartsWith("Race not valid", TextOf("ErrorMessageContainer/TextErrorPrefix"));
        // The error is hidden by hand before the valid lap that follows.
        Find("ErrorMessageContainer").SetActive(false);
        Pass("1", "2");
        Cross();
        EngineLoop.Frame();

        // A finish after raceEnded was already 1 posts no result message, but the lap triggers are
        // still removed.
        Assert.DoesNotContain(Messages(), m => m.StartsWith("Race Result"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("regularLapController"));
    }

    [Fact]
    public void ChatLinesReachEveryPlayerAndTheServerMessageAndBannerShow()
    {
        // Registers the server's message response. The file path points the banner at a local flag
        // image, and the last argument is the URL the banner opens.
        server.SetMessage("bbmessageand", "1", "5", "1", "see the site", "1", "file://" + System.AppContext.BaseDirectory + "Resources/flags/EN.png", "Hello racers", "https://banner.example/");
        BBGameControllerForMultiplayer race = EnterRace();
        // The first server text shows at once with a prefix. After 5.1 s the second text has
        // replaced it at the top.
        Assert.Equal("[DEV Message : ]Hello racers", Messages()[0]);
        Assert.Equal(1, Find("ButtonBBbanner").GetComponent<RawImage>().texture.width);

        // Opening chat shows chatRoot. Sending posts the line as "[name]text" and hides the chat
        // again.
        race.gotChatButton(new GameObject("ButtonOpenChat"));
        Assert.NotNull(Find("chatRoot"));
        race.InputFieldChatText.text = "gg";
        race.gotChatButton(new GameObject("ButtonChatSend"));
        Assert.Equal("[[LNX]Ann]gg", Messages()[0]);
        Assert.Null(Find("chatRoot"));
        race.gotChatButton(new GameObject("ButtonBBbanner"));
        Assert.Equal("https://banner.example/", EngineLoop.OpenedURL);
        EngineLoop.Run(5.1f);
        Assert.Equal(("[DEV Message : ]see the site", "[DEV Message : ]Hello racers"), (Messages()[0], Messages()[1]));

        // The main-menu button leaves the race and loads MainMenu.
        Find("GameController").SendMessage("gotButtonClick", new GameObject("ButtonMAINMENU"));
        EngineLoop.Run(0.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void CarsSyncWheelPositionAndRotation()
    {
        EnterRace();
        GameObject mine = Find("[LNX]Ann");
        mine.transform.position = new Vector3(1, 2, 3);
        EngineLoop.Frame();
        // The local view last wrote a rotation, the position and a rotation, and both rotations
        // are identity here.
        object[] sent = mine.GetComponent<PhotonView>().lastSerialized;
        Assert.Equal(new object[] { Quaternion.identity, new Vector3(1, 2, 3), Quaternion.identity }, sent);

        PhotonPlayer other;
        GameObject theirs = RemoteCar(out other);
        Quaternion turned = Quaternion.Euler(0, 90, 0);
        // The remote car starts at (3, 0, 0) and is sent (13, 0, 0). After one 0.1 s frame it has
        // covered half of the 10 units and is at (8, 0, 0), while wheelDX takes the sent rotation
        // at once.
        PhotonNetwork.ReceiveSerialize(theirs.GetComponent<PhotonView>(), turned, new Vector3(13, 0, 0), turned);
        EngineLoop.Frame(0.1f);
        Assert.Equal(new Vector3(8, 0, 0), theirs.transform.position);
        Assert.True(theirs.transform.Find("wheelDX").rotation == turned);
        // After two more seconds the body is within 0.01 of the target and has the sent rotation.
        EngineLoop.Run(2f);
        Assert.True((theirs.transform.position - new Vector3(13, 0, 0)).magnitude < 0.01f);
        Assert.True(theirs.transform.rotation == turned);
    }
}
