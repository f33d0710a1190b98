/*
 * Drives one computer-opponent race on track_1_new and checks what the game shows, stores and
 * posts. Load sets the prefs and statics the race reads, loads the scene and runs one frame. Start
 * presses the start button and makes the first line crossing. Pass and Cross fake a car's trigger
 * events at the numbered checkpoints and at StartFinish by sending messages with that car's
 * collider. Each test then reads UI texts, component flags, PlayerPrefs and the server's
 * race_score_idx_2_01 table.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

public class AiRaceTests : GameTest
{
    /// <summary>
    /// Everything the scene should start from is set before LoadScene. With thirdCar false, the
    /// spawned othersCarAI clone is deactivated after loading, so only Red, Blue and the player
    /// take part. The closing Frame lets the loaded scene run once before the test acts.
    /// </summary>
    void Load(int group, bool nickname = true, bool online = true, bool thirdCar = true)
    {
        Scenes.RegisterAiTrack("track_1_new");
        if (nickname) PlayerPrefs.SetString("PlayerNickName", "Racer");
        // Always level 1 of the given group. For group 2 the tests expect two laps, the progress
        // key levelDone_Group_2_level_1 and the score table race_score_idx_2_01.
        BBStaticVariable.setRaceLapsData(group, 1);
        BBStaticVariable.gotInternetReachability = online;
        EngineLoop.LoadScene("track_1_new");
        if (!thirdCar) Find("othersCarAI(Clone)").SetActive(false);
        EngineLoop.Frame();
    }

    static string TextOf(string path) { return Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// The player's collider comes from Scenes. Any other name is looked up as a GameObject in the
    /// scene.
    /// </summary>
    static Collider CarCollider(string car) { return car == "Player" ? Scenes.PlayerCollider() : Find(car).GetComponent<Collider>(); }
    /// <summary>
    /// A checkpoint is the object named by its number, and passing it is an OnTriggerExit.
    /// Checkpoints are sent in the order given, which the ranking depends on.
    /// </summary>
    static void Pass(string car, params int[] checkpoints) { foreach (int c in checkpoints) Find(c.ToString()).SendMessage("OnTriggerExit", CarCollider(car)); }
    static void Cross(string car) { Find("StartFinish").SendMessage("OnTriggerEnter", CarCollider(car)); }
    /// <summary>
    /// Index 0 is the first-place row and index 2 the third.
    /// </summary>
    static string[] Ranking() { return new[] { 1, 2, 3 }.Select(n => TextOf("TextracePlayerPositionView_" + n)).ToArray(); }

    /// <summary>
    /// This line crossing, made right after the start button, begins the player's race. The two
    /// later crossings in FinishYourRace then complete both laps.
    /// </summary>
    void Start()
    {
        Find("GameController").SendMessage("gotButtonClick", Find("ButtonSTART_RACE"));
        Cross("Player");
    }

    /// <summary>
    /// The first lap passes all four checkpoints and the second only 1 and 2, six passes in all.
    /// The game accepts these, while the five in TooFewCheckpoints are refused. The 0.2 s run gives
    /// the result panel time to fill.
    /// </summary>
    void FinishYourRace()
    {
        Pass("Player", 1, 2, 3, 4);
        Cross("Player");
        Pass("Player", 1, 2);
        Cross("Player");
        EngineLoop.Run(0.2f);
    }

    [Fact]
    public void StartLetsTheComputerCarsMoveAndOpensTheGate()
    {
        Load(2);
        Assert.Equal("Race Laps : 2", TextOf("InSceneStartingPanelInfoUI/TextRaceInfo_Laps"));
        Assert.All(GameObject.FindGameObjectsWithTag("AICar"), car => Assert.False(car.GetComponent<CarAIControl>().canMove));

        Start();
        EngineLoop.Run(1f);

        // Three cars carry the AICar tag with the third car active, and all of them must be
        // released one second after the start.
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("AICar").Count(car => car.GetComponent<CarAIControl>().canMove));
        Assert.True(Find("blockingGate").transform.position.y > 0.9f);
        Assert.NotNull(Find("cameraMAP"));
    }

    [Fact]
    public void PositionsRankByCheckpointsThenByTheEarlierPass()
    {
        // The third car is off, so the three ranking rows hold exactly Red, Player and Blue.
        Load(2, thirdCar: false);
        Start();
        EngineLoop.Run(1f);
        // All three end up with one checkpoint, and the one-second gaps give each pass a distinct
        // time. The tie is broken by who passed first: Red, then Player, then Blue.
        Pass("Red", 1);
        EngineLoop.Run(1f);
        Pass("Player", 1);
        EngineLoop.Run(1f);
        Pass("Blue", 1);

        Assert.Equal(new[] { "(1°) : Red", "(2°) : Player", "(3°) : Blue" }, Ranking());
        Assert.Equal("Your Position : 2°", TextOf("TextracePlayerPositionView_player"));
        // Two checkpoints put Blue above both cars that have one. Red stays above the player
        // because Red passed checkpoint 1 earlier.
        Pass("Blue", 2);
        Assert.Equal(new[] { "(1°) : Blue", "(2°) : Red", "(3°) : Player" }, Ranking());
    }

    [Fact]
    public void AComputerCarCrossingTheLineLapsPlusOneTimesFinishesAhead()
    {
        Load(2);
        Start();
        Pass("Player", 1, 2, 3);
        // Laps is 2, so Blue needs three crossings. After two it is still in the scene, and the
        // third removes it and ranks it first, even though the player already has three
        // checkpoints.
        Cross("Blue");
        Cross("Blue");
        Assert.NotNull(Find("Blue"));
        Cross("Blue");

        Assert.Null(Find("Blue"));
        Assert.Equal("(1°) : Blue", Ranking()[0]);
    }

    [Fact]
    public void TooFewCheckpointsEndYourRaceAsAnErrorAndPostNothing()
    {
        Load(2);
        Start();
        Pass("Player", 1, 2, 3);
        Cross("Player");
        Pass("Player", 1, 2);
        Cross("Player");
        EngineLoop.Run(0.2f);

        Assert.StartsWith("Race not valid", TextOf("ErrorMessageContainer/TextErrorPrefix"));
        Assert.False(GameObject.FindGameObjectWithTag("Player").GetComponent<CarController>().enabled);
        Assert.NotNull(Find("playerCamera"));
        Assert.Equal(0, PlayerPrefs.GetInt("levelDone_Group_2_level_1"));
        Assert.Empty(server.Scores("race_score_idx_2_01"));
    }

    [Fact]
    public void YourFinishPostsTheTimeAndShowsYourPositionAndTheCup()
    {
        // The race time runs from the crossing in Start to the last crossing, and only the 1 s Run
        // lies between them, so the result reads 00:01.0.
        BBStaticVariable.f_currentLocalPlayerBestScore = 1f;
        Load(2);
        Start();
        // Blue passes one checkpoint but never finishes, so the player ends first. The cup is
        // enabled and the live position label is removed.
        Pass("Blue", 1);
        EngineLoop.Run(1f);
        FinishYourRace();

        Assert.Equal(1, PlayerPrefs.GetInt("levelDone_Group_2_level_1"));
        Assert.Equal("Racer", Assert.Single(server.Scores("race_score_idx_2_01")).name);
        Assert.StartsWith("Race Result Time : 00:01.0", TextOf("RaceDoneContainer/scoreResultText"));
        Assert.Equal("Final Race Position  : 1", TextOf("RaceDoneContainer/scoreResultText_Position"));
        Assert.True(Find("RaceDoneContainer/scoreResultText_Position/cup/cupImage").GetComponent<RawImage>().enabled);
        Assert.Null(Find("TextracePlayerPositionView_player"));
    }

    [Fact]
    public void WithoutANicknameTheResultShowsButNothingIsPosted()
    {
        Load(2, nickname: false);
        Start();
        // Red's seven checkpoints outnumber the player's six at the finish, so the player ends
        // second and the cup stays hidden. Without a nickname the result panel still fills, but
        // nothing reaches the server.
        Pass("Red", 1, 2, 3, 4, 1, 2, 3);
        FinishYourRace();

        Assert.Equal("Final Race Position  : 2", TextOf("RaceDoneContainer/scoreResultText_Position"));
        Assert.False(Find("RaceDoneContainer/scoreResultText_Position/cup/cupImage").GetComponent<RawImage>().enabled);
        Assert.Empty(server.Scores("race_score_idx_2_01"));
    }

    [Fact]
    public void OfflineYourFinishShowsTheResult()
    {
        Load(2, online: false);
        Start();
        FinishYourRace();

        Assert.Equal("Final Race Position  : 1", TextOf("RaceDoneContainer/scoreResultText_Position"));
    }

    [Fact]
    public void TheLongerRaceOfGroup4HasFiveTimesTheLapsAlsoAfterRepeats()
    {
        // With the longer-race flag, group 4 shows 10 laps. After two repeats it must still read
        // 10, so the count is not scaled again on each reload.
        BBStaticVariable.isALongerRace = true;
        Load(4);
        Assert.Equal("10", TextOf("remainingLapIndicator"));

        for (int repeat = 0; repeat < 2; repeat++)
        {
            // Buttons are recognised by GameObject name, so a new object named ButtonREPEATRace
            // acts as the repeat button.
            Find("GameController").SendMessage("gotButtonClick", new GameObject("ButtonREPEATRace"));
            EngineLoop.Run(0.1f);
        }

        Assert.Equal("Race Laps : 10", TextOf("InSceneStartingPanelInfoUI/TextRaceInfo_Laps"));
        Assert.Equal("10", TextOf("remainingLapIndicator"));
    }

    [Fact]
    public void ANewDevicePostsItsScoreUnderItsOwnIdentifier()
    {
        // Starting the main menu first lets the game take the DEVICE_ID value the base class sets.
        // The posted score must then carry that identifier.
        StartMainMenu();
        Load(2);
        Start();
        FinishYourRace();

        Assert.Equal("device-under-test", Assert.Single(server.Scores("race_score_idx_2_01")).uniqueid);
    }
}
