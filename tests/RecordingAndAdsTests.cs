/*
 * Tests the recording controller's save, load, upload and download round trips, and the ad demo
 * handler's purchase checks.
 */
using System;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class RecordingAndAdsTests : GameTest
{
    [Fact]
    public void RecordingTestSavesLoadsUploadsAndDownloadsThePositions()
    {
        var recording = new GameObject("GameController", typeof(BBGameControllerTestRecording)).GetComponent<BBGameControllerTestRecording>();
        recording.v3_position = new[] { new Vector3(1, 2, 3), new Vector3(4, 5, 6) };
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured to read the pass message and is restored in finally, even if
        // a click throws.
        Console.SetOut(output);
        try
        {
            recording.gotMenuClick(new GameObject("SAVE_V3"));
            recording.gotMenuClick(new GameObject("LOAD_V3"));
        }
        finally { Console.SetOut(console); }
        Assert.Contains("Vector3 Array Test Passed", output.ToString());

        recording.gotMenuClick(new GameObject("UPLOAD_WEB_V3"));
        EngineLoop.Run(0.1f);
        // Upload stores one file with id "POS" under race_id_01_data. Download saves it locally as
        // fileFromWeb with the same positions.
        Assert.Equal(new[] { "POS" }, server.FileIds("race_id_01_data"));
        recording.gotMenuClick(new GameObject("DOWNLOAD_WEB"));
        EngineLoop.Run(0.1f);
        Assert.Equal(recording.v3_position, BBSavedDataController.loadVector3Array("fileFromWeb"));

        Assert.Empty(EngineLoop.Errors);
        // Changing a position after the save makes the next load comparison fail, which logs
        // exactly one error.
        recording.v3_position[1] = Vector3.zero;
        recording.gotMenuClick(new GameObject("LOAD_V3"));
        Assert.Equal("Vector3 Array Test FAILED", Assert.Single(EngineLoop.Errors));
    }

    [Fact]
    public void OnlyTheExactTestSkuIsAValidPurchase()
    {
        var handler = new GoogleMobileAdsDemoHandler();

        Assert.True(handler.IsValidPurchase("android.test.purchased"));
        // Matching is exact, so null, empty, a different case and a trailing space are all
        // rejected.
        Assert.All(new[] { null, "", "Android.test.purchased", "android.test.purchased " }, sku => Assert.False(handler.IsValidPurchase(sku)));
    }

    [Fact]
    public void AFinishedPurchaseIsConsumedAndCredited()
    {
        var result = new InAppPurchaseResult("android.test.purchased");
        IInAppPurchaseHandler handler = new GoogleMobileAdsDemoHandler();

        // Called through the interface, it should mark the result finished and set the success
        // message.
        handler.OnInAppPurchaseFinished(result);

        Assert.True(result.IsFinished);
        Assert.Equal("Purchase Succeeded! Credit user here.", GoogleMobileAdsDemoScript.OutputMessage);
    }
}
