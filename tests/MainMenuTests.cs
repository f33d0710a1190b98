/*
 * Starts the MainMenu scene through StartMainMenu and drives its controller with button
 * GameObjects. The tests check first-run defaults, nickname checks, group and level choice, race
 * launch, error display, ranking mode and the remaining menu buttons. RacerMenu stores a nickname
 * first, so the nickname prompt is skipped and BaseMenuWindow shows. A launch takes the group
 * chosen earlier and fills the BBStaticVariable race fields. The track then loads directly when
 * NOTUseAssetBundle is set, or from its bundle otherwise. Results are read from loadedLevelName,
 * PlayerPrefs, statics, UI texts and the server's score tables.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void FirstStartWritesDefaultsFindsTheServerAndAsksForANickname()
    {
        // With no saved prefs, the first start writes defaults and asks for a nickname instead of
        // showing the base menu.
        StartMainMenu();

        string[] groups = Find("PanelBUTTONS_Group").GetComponentsInChildren<Button>().Select(b => b.name).ToArray();
        Assert.Equal(new[] { "Button_1_GROUP", "Button_2_GROUP", "Button_3_GROUP", "Button_4_GROUP" }, groups);
        Assert.NotNull(Find("checkForNickname"));
        Assert.Null(Find("BaseMenuWindow"));
        Assert.True(PlayerPrefs.HasKey("CLEANED_CACHE_B_4"));
        Assert.Equal(1, PlayerPrefs.GetInt("selectedCarCode"));
        Assert.Equal(1, PlayerPrefs.GetInt("removeFPSCounter"));
        Assert.Equal(0, PlayerPrefs.GetInt("showFPS"));
        // IT is the country the server was created with in GameTest. When offline, the game stores
        // XX instead.
        Assert.Equal("IT", PlayerPrefs.GetString("countryCode"));
        Assert.True(BBStaticVariable.gotInternetReachability);
        Assert.Equal("global_race_score_idx_3_02", BBStaticVariableConst._keepingScoreTablenaneList[13]);
        Assert.Equal(new[] { Color.red, Color.white, Color.green }, BBSavedDataController.loadColorArray("PlayerCarLocalColor"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void OfflineStartStoresTheUnknownCountryAndKeepsSavedChoices()
    {
        // Clearing the server URL before the menu starts makes the start run offline.
        Online(false);
        PlayerPrefs.SetString("PlayerNickName", "Racer");
        PlayerPrefs.SetInt("selectedCarCode", 7);
        // Saved choices must survive the start: car code 7, a one-colour array and the nickname
        // that suppresses the prompt.
        BBSavedDataController.save(new[] { Color.cyan }, "PlayerCarLocalColor", BBSavedDataController.Mode.Overwrite);

        StartMainMenu();

        Assert.False(BBStaticVariable.gotInternetReachability);
        Assert.Equal("XX", PlayerPrefs.GetString("countryCode"));
        Assert.Equal(7, BBStaticVariable.selectedCarCode);
        Assert.Null(Find("checkForNickname"));
        Assert.NotNull(Find("BaseMenuWindow"));
        Assert.Equal(new[] { Color.cyan }, BBSavedDataController.loadColorArray("PlayerCarLocalColor"));
    }

    BBMainMenuController RacerMenu()
    {
        PlayerPrefs.SetString("PlayerNickName", "Racer");
        return StartMainMenu();
    }

    [Fact]
    public void NicknameIsSavedOnlyWhenItIsAValidName()
    {
        BBMainMenuController menu = StartMainMenu();
        InputField input = Find("InputFieldNickname").GetComponent<InputField>();

        // Both an empty name and "Anonymous_12" are refused. The prompt stays and no
        // PlayerNickName key is written.
        foreach (string refused in new[] { "", "Anonymous_12" })
        {
            input.text = refused;
            menu.gotButtonClickGeneric(Find("ButtonSAVE_NICKNAME"));
            Assert.NotNull(Find("checkForNickname"));
            Assert.False(PlayerPrefs.HasKey("PlayerNickName"));
        }
        input.text = "Racer";
        menu.gotButtonClickGeneric(Find("ButtonSAVE_NICKNAME"));

        Assert.Equal("Racer", PlayerPrefs.GetString("PlayerNickName"));
        Assert.Null(Find("checkForNickname"));
        Assert.NotNull(Find("BaseMenuWindow"));
    }

    [Fact]
    public void GroupChoiceColoursItsLevelsFromSavedProgress()
    {
        // Levels 1 and 2 of group 2 are done. They show green, level 3 white and playable, and
        // levels 4 to 6 yellow and locked.
        PlayerPrefs.SetInt("levelDone_Group_2_level_1", 1);
        PlayerPrefs.SetInt("levelDone_Group_2_level_2", 1);
        BBMainMenuController menu = RacerMenu();

        // Choosing group 1 first shows its button going back to white once group 2 is picked.
        // Group 2 itself turns green.
        menu.gotButtonClickOnSelectGroup(Find("Button_1_GROUP"));
        EngineLoop.Frame();
        menu.gotButtonClickOnSelectGroup(Find("Button_2_GROUP"));
        EngineLoop.Frame();

        Button[] levels = Find("PanelBUTTONS_Levels").GetComponentsInChildren<Button>();
        Assert.Equal(Enumerable.Range(1, 6).Select(n => "ButtonChoseLevel_" + n + "#"), levels.Select(b => b.name));
        Assert.Equal(new[] { Color.green, Color.green, Color.white, Color.yellow, Color.yellow, Color.yellow }, levels.Select(b => b.colors.normalColor));
        Assert.Equal(new[] { true, true, true, false, false, false }, levels.Select(b => b.interactable));
        Assert.Equal(Color.green, Find("Button_2_GROUP").GetComponent<Button>().colors.normalColor);
        Assert.Equal(Color.white, Find("Button_1_GROUP").GetComponent<Button>().colors.normalColor);
        Assert.False(BBStaticVariable.isALongerRace);

        // Only group 4 sets the longer-race flag.
        menu.gotButtonClickOnSelectGroup(Find("Button_4_GROUP"));
        Assert.True(BBStaticVariable.isALongerRace);
    }

    [Fact]
    public void AGroupChosenAfterGroup4RacesItsOwnLaps()
    {
        Scenes.RegisterAiTrack("track_1_new");
        BBMainMenuController menu = RacerMenu();
        menu.NOTUseAssetBundle = true;

        // Choosing group 2 after group 4 must not keep group 4's longer race, so level 1 shows
        // group 2's own 2 laps.
        menu.gotButtonClickOnSelectGroup(Find("Button_4_GROUP"));
        EngineLoop.Frame();
        menu.gotButtonClickOnSelectGroup(Find("Button_2_GROUP"));
        EngineLoop.Frame();
        menu.gotButtonClickOnLevelChoose(Find("ButtonChoseLevel_1#"));
        EngineLoop.Run(0.1f);

        Assert.Equal("Race Laps : 2", Find("InSceneStartingPanelInfoUI/TextRaceInfo_Laps").GetComponent<Text>().text);
    }

    [Fact]
    public void LaunchWithoutAGroupShowsTheHintForSixSeconds()
    {
        BBMainMenuController menu = RacerMenu();

        // Without a chosen group, launching shows the hint and stays in MainMenu. The text is
        // still there at 5.9 s and empty at 6.1 s.
        menu.gotButtonClickOnLevelChoose(new GameObject("ButtonChoseLevel_1#"));

        Text info = Find("TextInfo").GetComponent<Text>();
        Assert.Equal("Please select mission group first...", info.text);
        EngineLoop.Run(5.9f);
        Assert.NotEmpty(info.text);
        EngineLoop.Run(0.2f);
        Assert.Empty(info.text);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void LaunchSetsTheRaceDataFetchesYourBestAndLoadsTheTrack()
    {
        // This device's best of 75.25 is seeded in group 1's level-3 table, which has no group
        // number in its name.
        SeedScore("race_score_idx_03", "Racer", "75.25", "device-under-test");
        BBMainMenuController menu = RacerMenu();
        menu.NOTUseAssetBundle = true;

        menu.gotButtonClickOnSelectGroup(Find("Button_1_GROUP"));
        EngineLoop.Frame();
        menu.gotButtonClickOnLevelChoose(Find("ButtonChoseLevel_3#"));
        EngineLoop.Run(0.1f);

        Assert.Equal("track_3_new", Application.loadedLevelName);
        // Group 1, level 3 sets race 3 with text "03", one lap, an array size of 9000 and the
        // tables race_score_idx_03 and race_id_03_data. The best score is fetched from the server.
        Assert.Equal((1, 3, "03", 1, 9000), (BBStaticVariable.i_currentLevelGroup, BBStaticVariable.i_currentRaceIDX, BBStaticVariable.s_currentRaceIDX, BBStaticVariable.i_currentRaceLapsNumber, BBStaticVariable.i_currentRaceArraySize));
        Assert.Equal(("race_score_idx_03", "race_id_03_data"), (BBStaticVariable.s_currentTABLEForScore, BBStaticVariable.s_currentSaveRecorted_TABLEName));
        Assert.Equal(75.25f, BBStaticVariable.f_currentLocalPlayerBestScore);
    }

    [Fact]
    public void LaunchLoadsTheTrackFromItsBundle()
    {
        BBMainMenuController menu = RacerMenu();

        // Without NOTUseAssetBundle the level loads from its bundle, and loadingPanel shows after
        // one frame. Group 4, level 2 gives the table race_score_idx_4_02 and 2 laps. The best is
        // 0, as no score was seeded.
        menu.gotButtonClickOnSelectGroup(Find("Button_4_GROUP"));
        EngineLoop.Frame();
        menu.gotButtonClickOnLevelChoose(Find("ButtonChoseLevel_2#"));
        EngineLoop.Frame();
        Assert.NotNull(Find("loadingPanel"));
        EngineLoop.Run(0.1f);

        Assert.Equal("track_2_new", Application.loadedLevelName);
        Assert.Equal(("race_score_idx_4_02", 2, 0f), (BBStaticVariable.s_currentTABLEForScore, BBStaticVariable.i_currentRaceLapsNumber, BBStaticVariable.f_currentLocalPlayerBestScore));
    }

    [Fact]
    public void LaunchOfflineShowsTheDownloadError()
    {
        BBMainMenuController menu = RacerMenu();
        // The menu started online, and only the launch runs offline. The failed download keeps
        // MainMenu and shows a "Download error" message, which a click on its container removes.
        Online(false);

        menu.gotButtonClickOnSelectGroup(Find("Button_1_GROUP"));
        EngineLoop.Frame();
        menu.gotButtonClickOnLevelChoose(Find("ButtonChoseLevel_1#"));
        EngineLoop.Run(0.1f);

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.StartsWith("Download error", Find("ErrorMessageContainer/TextErrorPrefix").GetComponent<Text>().text);
        menu.gotButtonClickGeneric(Find("ErrorMessageContainer"));
        Assert.Null(Find("ErrorMessageContainer"));
        Assert.NotNull(Find("BaseMenuWindow"));
    }

    [Fact]
    public void MenuButtonsOpenTheLinkTheMultiplayerPanelAndTheGarage()
    {
        BBMainMenuController menu = RacerMenu();

        // The opened address is captured in EngineLoop.OpenedURL. The clear-cache press is only
        // checked by the error log staying empty at the end.
        menu.gotButtonClickGeneric(Find("buttonFacebook"));
        Assert.StartsWith("https://www.facebook.com/", EngineLoop.OpenedURL);
        menu.gotButtonClickGeneric(Find("ButtonCLEAR_CACHE"));

        // The multiplayer button swaps the base menu for the server chooser.
        menu.gotButtonClickGeneric(Find("ButtonMULTIPLAYER"));
        Assert.NotNull(Find("ContainerChooseMPServer"));
        Assert.Null(Find("BaseMenuWindow"));

        menu.gotButtonClickGeneric(new GameObject("ButtonGARAGE"));
        EngineLoop.Run(0.1f);
        Assert.Equal("GarageNew", Application.loadedLevelName);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ResetClearsThePrefsAndWritesTheDefaultsAgain()
    {
        PlayerPrefs.SetInt("selectedCarCode", 5);
        PlayerPrefs.SetInt("levelDone_Group_1_level_1", 1);
        BBMainMenuController menu = RacerMenu();

        // Reset deletes the saved progress and nickname, reloads MainMenu and writes the defaults
        // again. The nickname prompt is back and the car code returns to 1.
        menu.gotButtonClickGeneric(Find("ButtonRESET_INITIAL_STATE"));
        EngineLoop.Run(0.5f);

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("selectedCarCode"));
        Assert.True(PlayerPrefs.HasKey("CLEANED_CACHE_B_4"));
        Assert.False(PlayerPrefs.HasKey("levelDone_Group_1_level_1"));
        Assert.NotNull(Find("checkForNickname"));
    }

    [Fact]
    public void SwipeSoundPlaysAtMostOnceInTwoSeconds()
    {
        BBMainMenuController menu = RacerMenu();
        var sound = Find("soundController").GetComponent<BBMainMenuSoundController>();
        AudioSource source = sound.GetComponent<AudioSource>();

        // The first swipe plays clip_swipe. A swipe 1.2 s later starts nothing, and one at 2.2 s
        // plays again.
        menu.swipeControlOnValueChange();
        Assert.Same(sound.clip_swipe, source.lastPlayed);
        EngineLoop.Run(1.2f);
        menu.swipeControlOnValueChange();
        Assert.False(source.isPlaying);
        EngineLoop.Run(1f);
        menu.swipeControlOnValueChange();
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void RankingModeShowsTheChosenRacesRanking()
    {
        SeedScore("race_score_idx_2_03", "Slow", "90.5", "slow-id");
        SeedScore("race_score_idx_2_03", "Fast", "61.25", "fast-id");
        BBMainMenuController menu = RacerMenu();

        // Ranking mode hides completeMenuWindow. Choosing a level then fills the ranking and stays
        // in MainMenu instead of loading a track.
        menu.gotButtonClickGeneric(Find("ButtonRANKING"));
        Assert.Null(Find("completeMenuWindow"));
        menu.gotButtonClickOnSelectGroup(Find("Button_2_GROUP"));
        EngineLoop.Frame();
        menu.gotButtonClickOnLevelChoose(Find("ButtonChoseLevel_3#"));
        EngineLoop.Run(0.1f);

        // Empty lines are dropped and trailing spaces trimmed. Rows run fastest first: 61.25 s
        // reads 01:01.250 and 90.5 s reads 01:30.500, each with SeedScore's default country ES.
        string[] lines = Find("TextRankingList").GetComponent<Text>().text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(new[] { "1. Fast  01:01.250  ES", "2. Slow  01:30.500  ES" }, lines.Select(l => l.TrimEnd()));
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
