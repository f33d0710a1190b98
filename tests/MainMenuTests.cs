using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void FirstStartWritesDefaultsFindsTheServerAndAsksForANickname()
    {
        StartMainMenu();

        string[] groups = Find("Canvas").transform.Find("completeMenuWindow/BaseMenuWindow/PanelBUTTONS_Group").GetComponentsInChildren<Button>(true).Select(b => b.name).ToArray();
        Assert.Equal(new[] { "Button_1_GROUP", "Button_2_GROUP", "Button_3_GROUP", "Button_4_GROUP" }, groups);
        Assert.NotNull(Find("checkForNickname"));
        Assert.Null(Find("BaseMenuWindow"));
        Assert.True(PlayerPrefs.HasKey("CLEANED_CACHE_B_4"));
        Assert.Equal(1, PlayerPrefs.GetInt("selectedCarCode"));
        Assert.Equal(1, PlayerPrefs.GetInt("removeFPSCounter"));
        Assert.Equal(0, PlayerPrefs.GetInt("showFPS"));
        Assert.Equal("IT", PlayerPrefs.GetString("countryCode"));
        Assert.True(BBStaticVariable.gotInternetReachability);
        Assert.Equal("global_race_score_idx_3_02", BBStaticVariableConst._keepingScoreTablenaneList[13]);
        Assert.Equal(new[] { Color.red, Color.white, Color.green }, BBSavedDataController.loadColorArray("PlayerCarLocalColor"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void OfflineStartStoresTheUnknownCountryAndKeepsSavedChoices()
    {
        Online(false);
        PlayerPrefs.SetString("PlayerNickName", "Racer");
        PlayerPrefs.SetInt("selectedCarCode", 7);
        BBSavedDataController.save(new[] { Color.cyan }, "PlayerCarLocalColor", BBSavedDataController.Mode.Overwrite);

        StartMainMenu();

        Assert.False(BBStaticVariable.gotInternetReachability);
        Assert.Equal("XX", PlayerPrefs.GetString("countryCode"));
        Assert.Equal(7, BBStaticVariable.selectedCarCode);
        Assert.Null(Find("checkForNickname"));
        Assert.NotNull(Find("BaseMenuWindow"));
        Assert.Equal(new[] { Color.cyan }, BBSavedDataController.loadColorArray("PlayerCarLocalColor"));
    }
}
