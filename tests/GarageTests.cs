/*
 * Builds a GarageNew scene by hand: logo-code fields, four sliders with value labels, drive, speed
 * and car-part toggles, three box lights and numbered light triggers, all wired to
 * BBGarageController. OpenGarage loads this scene and runs one frame. Tests either seed the
 * CUST_CAR prefs or move the controls, press buttons by passing GameObjects with the button's
 * name, and read results through Tuning, the sliders, their textVal labels and the toggles. Save,
 * reset and car choice all lead back to MainMenu, and the chosen car is checked when a world track
 * loads.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
    /// <summary>
    /// Same order as the four numeric keys in Tuning: torque, speed, steer angle, grip.
    /// </summary>
    static readonly string[] SliderNames = { "SliderMAX_TORQUE", "SliderMAX_SPEED", "SliderMAX_STEER_ANGLE", "SliderANGULAR_GRIP" };

    /// <summary>
    /// Each slider gets a child textVal where the formatted value is written, found later as
    /// name/textVal.
    /// </summary>
    static Slider SliderNamed(string name)
    {
        var slider = MainMenuScene.Make<Slider>(name, null);
        MainMenuScene.Make<Text>("textVal", slider.transform);
        return slider;
    }

    BBGarageController OpenGarage()
    {
        EngineLoop.RegisterScene("GarageNew", () =>
        {
            MainMenuScene.Make<InputField>("InputFieldUploadLogoCode", null);
            MainMenuScene.Make<InputField>("InputFieldUploadLogoURL", null);
            var garage = MainMenuScene.Make<BBGarageController>("GameController", null);
            garage.tag = "GameController";
            garage.SliderMAX_TORQUE = SliderNamed("SliderMAX_TORQUE");
            garage.SliderMAX_SPEED = SliderNamed("SliderMAX_SPEED");
            garage.SliderMAX_STEER_ANGLE = SliderNamed("SliderMAX_STEER_ANGLE");
            garage.SliderANGULAR_GRIP = SliderNamed("SliderANGULAR_GRIP");
            // Tests address these toggles by index: drive FRONT, BACK, BOTH; speed KPH, MPH; parts
            // body, wing, wheels.
            garage.ToggelsDriveTypeList = new[] { "Toggle_FRONT", "Toggle_BACK", "Toggle_BOTH" }.Select(n => MainMenuScene.Make<Toggle>(n, null)).ToArray();
            garage.ToggelsSpeedTypeList = new[] { "Toggle_KPH", "Toggle_MPH" }.Select(n => MainMenuScene.Make<Toggle>(n, null)).ToArray();
            garage.carPartsToggleList = new[] { "ToggleBody", "ToggleWing", "ToggleWheels" }.Select(n => MainMenuScene.Make<Toggle>(n, null)).ToArray();
            garage.boxLights = new[] { "boxLight1", "boxLight2", "boxLight3" }.Select(n => MainMenuScene.Make(n, null)).ToArray();
            // Light triggers are named 1 to 3, matching boxLights by position.
            for (int i = 1; i <= 3; i++) MainMenuScene.Make<BBLightsTrigger>(i.ToString(), null);
        });
        EngineLoop.LoadScene("GarageNew");
        EngineLoop.Frame();
        return Find("GameController").GetComponent<BBGarageController>();
    }

    /// <summary>
    /// Reads the six tuning strings in a fixed order: drive type, speed unit, then the four
    /// numbers.
    /// </summary>
    static string[] Tuning()
    {
        return new[] { "CUST_CAR_DRIVE_TYPE", "CUST_CAR_SPEED_TYPE", "CUST_CAR_MAX_TORQUE", "CUST_CAR_MAX_SPEED", "CUST_CAR_MAX_STEER_ANGLE", "CUST_CAR_ANGULAR_GRIP" }.Select(PlayerPrefs.GetString).ToArray();
    }

    [Fact]
    public void OpeningShowsTheDeviceCodeAndTheSavedTuning()
    {
        // Tuning is stored as two-decimal strings that the sliders read back, e.g. "250.50"
        // becomes 250.5. FRONT selects drive toggle 0 and MPH selects speed toggle 1.
        PlayerPrefs.SetInt("GOT_CUSTOM_CAR_SETTINGS", 1);
        foreach (var p in new[] { ("CUST_CAR_DRIVE_TYPE", "FRONT"), ("CUST_CAR_SPEED_TYPE", "MPH"), ("CUST_CAR_MAX_TORQUE", "3000.00"), ("CUST_CAR_MAX_SPEED", "250.50"), ("CUST_CAR_MAX_STEER_ANGLE", "30.00"), ("CUST_CAR_ANGULAR_GRIP", "1.50") })
            PlayerPrefs.SetString(p.Item1, p.Item2);

        BBGarageController garage = OpenGarage();

        Assert.Equal("device-under-test", Find("InputFieldUploadLogoCode").GetComponent<InputField>().text);
        Assert.EndsWith("/index.php", Find("InputFieldUploadLogoURL").GetComponent<InputField>().text);
        Assert.Equal(new[] { 3000f, 250.5f, 30f, 1.5f }, SliderNames.Select(n => Find(n).GetComponent<Slider>().value));
        Assert.Equal(new[] { "3000.00", "250.50", "30.00", "1.50" }, SliderNames.Select(n => Find(n + "/textVal").GetComponent<Text>().text));
        Assert.Equal(new[] { true, false, false }, garage.ToggelsDriveTypeList.Select(t => t.isOn));
        Assert.Equal(new[] { false, true }, garage.ToggelsSpeedTypeList.Select(t => t.isOn));
    }

    [Fact]
    public void SaveStoresTheTuningAndTheGarageShowsItAgain()
    {
        BBGarageController garage = OpenGarage();
        garage.ToggelsDriveTypeList[2].isOn = true;
        garage.ToggelsSpeedTypeList[0].isOn = true;
        // 2750.456 is saved as "2750.46". On reopening, the slider reads 2750.46, so the stored
        // string is what comes back, not the exact value that was set.
        garage.SliderMAX_TORQUE.value = 2750.456f;
        garage.SliderMAX_SPEED.value = 180f;
        garage.SliderMAX_STEER_ANGLE.value = 20.5f;
        garage.SliderANGULAR_GRIP.value = 0.75f;

        // One frame after the save button, MainMenu is loaded and GOT_CUSTOM_CAR_SETTINGS is 1.
        garage.gotButtonClick(new GameObject("ButtonCUSTOMIZE_YOUR_CAR_SAVE"));
        EngineLoop.Frame();

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("GOT_CUSTOM_CAR_SETTINGS"));
        Assert.Equal(new[] { "BOTH", "KPH", "2750.46", "180.00", "20.50", "0.75" }, Tuning());
        garage = OpenGarage();
        Assert.Equal(new[] { 2750.46f, 180f, 20.5f, 0.75f }, SliderNames.Select(n => Find(n).GetComponent<Slider>().value));
        Assert.True(garage.ToggelsDriveTypeList[2].isOn);
    }

    [Fact]
    public void ResetStoresTheDefaultTuningAndHomeLeads()
    {
        PlayerPrefs.SetInt("GOT_CUSTOM_CAR_SETTINGS", 1);
        BBGarageController garage = OpenGarage();

        // Reset writes the defaults BACK, KPH, 2500.00, 200.00, 25.00, 1.00 and sets the custom
        // flag to 0.
        garage.gotButtonClick(new GameObject("ButtonCUSTOMIZE_RESET_DEFAULT"));
        EngineLoop.Frame();

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(0, PlayerPrefs.GetInt("GOT_CUSTOM_CAR_SETTINGS"));
        Assert.Equal(new[] { "BACK", "KPH", "2500.00", "200.00", "25.00", "1.00" }, Tuning());
        OpenGarage().gotButtonClick(new GameObject("ButtonHomeMainMenu"));
        EngineLoop.Frame();
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void SliderTextFollowsTheValueAndTheColourPartFollowsTheToggle()
    {
        BBGarageController garage = OpenGarage();

        // 199.999 appears as "200.00", so the label rounds to two decimals.
        garage.SliderMAX_SPEED.value = 199.999f;
        garage.onSliderValueChange(garage.SliderMAX_SPEED);
        garage.carPartsToggleList[1].isOn = true;
        garage.onColorToggleChange(garage.carPartsToggleList[1]);

        Assert.Equal("200.00", Find("SliderMAX_SPEED/textVal").GetComponent<Text>().text);
        // The chosen part index is non-public, so it is read by reflection: toggle 1 gives 1.
        Assert.Equal(1, typeof(BBGarageController).GetField("selectedCarPartsToggle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(garage));
    }

    [Fact]
    public void ChosenCarIsStoredAndDressesTheNextRaceCar()
    {
        OpenGarage();

        // The object's name "7" is the car code. It is stored as selectedCarCode and the menu
        // loads.
        Find("GameController").SendMessage("gotSetSelectedcar", new GameObject("7"));
        EngineLoop.Frame();
        Assert.Equal(("MainMenu", 7), (Application.loadedLevelName, PlayerPrefs.GetInt("selectedCarCode")));

        Scenes.RegisterWorldTrack("track_1_new");
        EngineLoop.LoadScene("track_1_new");
        // The next race car's main material name ends with the code padded to two digits, C07.
        Assert.Equal("RaceCar V02 C07", GameObject.FindGameObjectWithTag("Player").GetComponent<BBCustomCarController>().mainCarMeshrenderer.material.name);
    }

    [Fact]
    public void EnteringALightTriggerLightsOnlyItsBox()
    {
        BBGarageController garage = OpenGarage();
        // Only a Player-tagged object is used, entering trigger "2", which must light boxLight2
        // alone.
        var car = new GameObject("car", typeof(Collider));
        car.tag = "Player";

        Find("2").SendMessage("OnTriggerEnter", car.GetComponent<Collider>());

        Assert.Equal(new[] { false, true, false }, garage.boxLights.Select(b => b.activeSelf));
    }
}
