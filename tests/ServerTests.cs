/*
 * Checks how the world track talks to the test server. It covers BBPostScore posting a lap time
 * against the saved best, the error shown when the server is gone, the start panel filled from the
 * server's world best, and BBSavedDataController's file upload and download. The scene tests go
 * through StartTrack, which sets the profile and online flag before loading. The file test instead
 * places a MessageProbe tagged RecordingController to catch the result messages.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Records the messages the game sends to the object it reports to.</summary>
public class MessageProbe : MonoBehaviour
{
    /// <summary>
    /// Results are kept in arrival order, booleans and strings mixed, so a test can compare the
    /// whole sequence at once.
    /// </summary>
    public readonly List<object> got = new List<object>();
    /// <summary>
    /// These handlers are private and reached only by SendMessage, which looks them up by name, so
    /// renaming one silently stops capturing its result.
    /// </summary>
    void uploadFileToWebResult(bool result) { got.Add(result); }
    void gotDownloadGhostPlayerDataResult(string result) { got.Add(result); }
}

public class ServerTests : GameTest
{
    const string Table = "race_score_idx_01";

    BBPostScore StartTrack()
    {
        Scenes.RegisterWorldTrack("track_1_new");
        // Nickname and country must be set before the load, because the posted row is expected to
        // carry them.
        PlayerPrefs.SetString("PlayerNickName", "Racer");
        PlayerPrefs.SetString("countryCode", "IT");
        BBStaticVariable.gotInternetReachability = true;
        EngineLoop.LoadScene("track_1_new");
        // A short run lets the scene's start-up requests finish, and any error logged meanwhile
        // fails the test on the next line.
        EngineLoop.Run(0.1f);
        Assert.Empty(EngineLoop.Errors);
        return Find("GameController").GetComponent<BBPostScore>();
    }

    [Fact]
    public void LapTimeIsPostedOnlyWhenItBeatsTheSavedBest()
    {
        BBPostScore ps = StartTrack();

        // With a saved best of 60, a 61 is slower, so the post must report false and leave the
        // table empty.
        BBStaticVariable.f_currentLocalPlayerBestScore = 60f;
        ps.StartCoroutine(ps.postScoreMessage(61f, Table));
        EngineLoop.Run(0.1f);
        Assert.False(ps.postScoreResult);
        Assert.Empty(server.Scores(Table));

        ps.StartCoroutine(ps.postScoreMessage(59.5f, Table));
        EngineLoop.Run(0.1f);
        Assert.True(ps.postScoreResult);
        // 59.5 beats 60, so exactly one row appears, holding the profile from StartTrack and the
        // device identifier.
        GameServer.ScoreRow row = Assert.Single(server.Scores("global_" + Table));
        Assert.Equal(("Racer", 59.5f, "IT", "device-under-test"), (row.name, row.score, row.country, row.uniqueid));

        // With the saved best at 0, posting 70 reports success, yet the table still holds a single
        // row at 59.5.
        BBStaticVariable.f_currentLocalPlayerBestScore = 0f;
        ps.StartCoroutine(ps.postScoreMessage(70f, Table));
        EngineLoop.Run(0.1f);
        Assert.True(ps.postScoreResult);
        Assert.Equal(59.5f, Assert.Single(server.Scores(Table)).score);
        Assert.Null(Find("ErrorMessageContainer"));
    }

    [Fact]
    public void AFailedPostShowsTheNetworkError()
    {
        BBPostScore ps = StartTrack();
        // Disposing the server makes the next post fail at the network level.
        server.Dispose();

        ps.StartCoroutine(ps.postScoreMessage(59.5f, Table));
        EngineLoop.Run(0.1f);

        Assert.StartsWith("Network error", Find("ErrorMessageContainer/TextErrorPrefix").GetComponent<Text>().text);
    }

    [Fact]
    public void WorldBestFillsTheStartPanel()
    {
        // The seeded "61.5" must show as 01:01.500, that is minutes, seconds and milliseconds.
        SeedScore(Table, "Ace", "61.5", "ace-id");
        // A logo exists only for this device, so the local image gets the 1-pixel-wide texture and
        // the world-best image is hidden.
        SeedLogo("device-under-test");

        StartTrack();

        Transform panel = Find("InSceneStartingPanelInfoUI").transform;
        Assert.Equal("World Best : Ace", panel.Find("TextRaceInfo_TrackWORLDBestNICK").GetComponent<Text>().text);
        Assert.Equal("World Best Score : 01:01.500", panel.Find("TextRaceInfoWORLDBestScore").GetComponent<Text>().text);
        Assert.Equal("Race Track Name : You Vs World Best - Easy Short Race", panel.Find("TextRaceInfo_TrackNAME").GetComponent<Text>().text);
        Assert.Equal("XX", panel.Find("RawImageCOUNTRY_WorldBest").GetComponent<RawImage>().texture.name);
        Assert.Equal(1, panel.Find("RawImageIMAGE_LocalPlayer").GetComponent<RawImage>().texture.width);
        Assert.False(panel.Find("RawImageIMAGE_WorldBest").gameObject.activeSelf);
    }

    [Fact]
    public void AnEmptyTableLeavesTheStartPanelAtItsDefaults()
    {
        StartTrack();

        Transform panel = Find("InSceneStartingPanelInfoUI").transform;
        Assert.Equal("World Best : ", panel.Find("TextRaceInfo_TrackWORLDBestNICK").GetComponent<Text>().text);
        Assert.Equal("World Best Score : 00:00.000", panel.Find("TextRaceInfoWORLDBestScore").GetComponent<Text>().text);
        Assert.Equal("Race Laps : 1", panel.Find("TextRaceInfo_Laps").GetComponent<Text>().text);
    }

    [Fact]
    public void GhostFileRoundTripsThroughTheServer()
    {
        // Named and tagged RecordingController so that BBSavedDataController's result messages
        // land on the probe.
        var probe = new GameObject("RecordingController", typeof(MessageProbe)).GetComponent<MessageProbe>();
        probe.tag = "RecordingController";
        var positions = new[] { new Vector3(1, 2, 3), new Vector3(-4.5f, 0, 9.25f) };
        string url = BBStaticVariableConst.phpScriptsPrefixPath + "dbdataPHP.php";

        BBSavedDataController.save(positions, "racer_01_POS", BBSavedDataController.Mode.Overwrite);
        probe.StartCoroutine(BBSavedDataController.uploadFileToWeb("racer_01_POS", "racer_01_POS", url, "race_id_01_data", probe.gameObject));
        // The reply for a missing id is the bare file id with no SUCCESS_ prefix, as the final
        // assertion expects.
        probe.StartCoroutine(BBSavedDataController.downloadFileFromPHP(url, "copy_POS", "missing_01_POS", "race_id_01_data"));
        EngineLoop.Run(0.1f);
        // Started only after the first run, so the upload has already finished when this download
        // asks for the file.
        probe.StartCoroutine(BBSavedDataController.downloadFileFromPHP(url, "copy_POS", "racer_01_POS", "race_id_01_data"));
        EngineLoop.Run(0.1f);

        Assert.Equal(new object[] { true, "missing_01_POS", "SUCCESS_racer_01_POS" }, probe.got.ToArray());
        Assert.Equal(positions, BBSavedDataController.loadVector3Array("copy_POS"));
    }
}
