/*
 * Tests small scene props one at a time. Each test builds a root object with the components under
 * test, advances EngineLoop by frames or by time, and checks material colours, transforms, saved
 * files or audio. Renderer gives a mesh a single Standard material so colour checks have a
 * material to read, and Texture2DSize reads a PNG's width straight from its header.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PropsTests : GameTest
{
    static GameObject Make(string name, params System.Type[] components) { return MainMenuScene.Make(name, null, components); }

    static MeshRenderer Renderer(GameObject go)
    {
        var mr = go.GetComponent<MeshRenderer>();
        mr.sharedMaterials = new[] { new Material(Shader.Find("Standard")) };
        return mr;
    }

    [Fact]
    public void StartingGateTurnsGreenRisesToItsStopPointAndStops()
    {
        GameObject gate = Make("blockingGate", typeof(MeshRenderer), typeof(BBOpenStartingGate));
        MeshRenderer mr = Renderer(gate);
        gate.GetComponent<BBOpenStartingGate>().stopPoint = Make("stop").transform;
        gate.GetComponent<BBOpenStartingGate>().stopPoint.position = new Vector3(0, 2, 0);
        EngineLoop.Frame();
        // Before it is opened, the gate is red after its first frame.
        Assert.Equal(Color.red, mr.material.color);

        // The stop point is at y = 2. Once opened, the gate turns green and is near y = 1 after
        // one second. It then rests between 2 and 2.1 and disables its own component.
        gate.SendMessage("openStartingGate");
        EngineLoop.Run(1f);
        Assert.Equal(Color.green, mr.material.color);
        Assert.InRange(gate.transform.position.y, 0.9f, 1.1f);
        EngineLoop.Run(2f);
        float stoppedAt = gate.transform.position.y;
        EngineLoop.Run(1f);
        Assert.Equal((stoppedAt, false), (gate.transform.position.y, gate.GetComponent<BBOpenStartingGate>().enabled));
        Assert.InRange(stoppedAt, 2f, 2.1f);
    }

    [Fact]
    public void BlinkingObjectsAlternateRedAndYellow()
    {
        GameObject lamp = Make("lamp", typeof(MeshRenderer));
        lamp.tag = "BlinkObject";
        MeshRenderer mr = Renderer(lamp);
        Make("blinker", typeof(BBBlinkingController));
        EngineLoop.Frame();
        // Sampled at 0, 0.2, 0.4 and 0.6 s, the lamp reads red, red, yellow, red.
        Assert.Equal(Color.red, mr.material.color);
        EngineLoop.Run(0.2f);
        Assert.Equal(Color.red, mr.material.color);
        EngineLoop.Run(0.2f);
        Assert.Equal(Color.yellow, mr.material.color);
        EngineLoop.Run(0.2f);
        Assert.Equal(Color.red, mr.material.color);
    }

    [Fact]
    public void RadarMarkersAreMadeForBaseAndEnemyTagsOnly()
    {
        // Only the myBaseBuilding and enemy tags get a marker child, and the Untagged object stays
        // childless.
        foreach (string tag in new[] { "myBaseBuilding", "enemy", "Untagged" })
            Make(tag, typeof(BBCreateRadarFinder)).tag = tag;
        EngineLoop.Frame();

        Transform own = Find("myBaseBuilding").transform.GetChild(0), enemy = Find("enemy").transform.GetChild(0);
        // The own-base marker is on layer 9, green, with the radarMarkerPlayer texture. The enemy
        // marker is red, 10 units above its parent, casts no shadow and has no collider.
        Assert.Equal((9, Color.green, "radarMarkerPlayer"), (own.gameObject.layer, own.GetComponent<MeshRenderer>().material.color, own.GetComponent<MeshRenderer>().material.mainTexture.name));
        Assert.Equal((Color.red, new Vector3(0, 10, 0)), (enemy.GetComponent<MeshRenderer>().material.color, enemy.localPosition));
        Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, enemy.GetComponent<MeshRenderer>().shadowCastingMode);
        Assert.Null(enemy.GetComponent<Collider>());
        Assert.Equal(0, Find("Untagged").transform.childCount);
    }

    [Fact]
    public void RadarSizerHoldsItsScaleAndEnableOnRenderFollowsVisibility()
    {
        GameObject marker = Make("marker", typeof(BBRadarControllerSizer), typeof(BBEnableOnRender));
        EngineLoop.Frame();
        // The scale is set to one after the sizer's first frame, and the next frame puts it back
        // to (150, 0, 150).
        marker.transform.localScale = Vector3.one;
        EngineLoop.Frame();
        Assert.Equal(new Vector3(150, 0, 150), marker.transform.localScale);

        // Visibility messages switch the component's enabled flag directly.
        marker.SendMessage("OnBecameInvisible");
        Assert.False(marker.GetComponent<BBEnableOnRender>().enabled);
        marker.SendMessage("OnBecameVisible");
        Assert.True(marker.GetComponent<BBEnableOnRender>().enabled);
    }

    [Fact]
    public void ScreenshotIsSavedNumberedWhenJIsReleased()
    {
        EngineLoop.RegisterScene("track_1", () => Make("camera", typeof(BBGetScreenShoot)));
        EngineLoop.LoadScene("track_1");
        EngineLoop.Frame();
        // Each J press followed by 0.04 s saves one file. The file name holds 1280_720, the scene
        // name and an index that counts up from 0.
        for (int i = 0; i < 2; i++)
        {
            EngineLoop.PressKey(KeyCode.J);
            EngineLoop.Run(0.04f);
        }

        Assert.True(File.Exists(Path.Combine(dataPath, "_Screenshot_1280_720__track_1_0.png")));
        Assert.True(File.Exists(Path.Combine(dataPath, "_Screenshot_1280_720__track_1_1.png")));
        Assert.Equal(1280, Texture2DSize(Path.Combine(dataPath, "_Screenshot_1280_720__track_1_1.png")));
    }

    static int Texture2DSize(string png)
    {
        byte[] d = File.ReadAllBytes(png);
        // A PNG starts with an 8-byte signature and then the IHDR chunk's length and type, so the
        // big-endian width is in bytes 16 to 19. For example, 1280 is 0x00000500, read as 5 << 8 |
        // 0.
        return (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
    }

    [Fact]
    public void MenuSoundsPlayTapAndSwipeAndDropARequestWhileOnePlays()
    {
        var sound = Make("soundController", typeof(AudioSource), typeof(BBMainMenuSoundController)).GetComponent<BBMainMenuSoundController>();
        sound.clip_tap = Resources.Load("startALARM") as AudioClip;
        sound.clip_swipe = Resources.Load("completed") as AudioClip;
        AudioSource source = sound.GetComponent<AudioSource>();
        EngineLoop.Frame();

        // A swipe requested while the tap clip plays is dropped, so the tap stays the last clip
        // played.
        sound.playAudio("tap");
        sound.playAudio("swipe");
        Assert.Same(sound.clip_tap, source.lastPlayed);
        EngineLoop.Run(1.1f);
        // After 1.1 s the tap has ended, and an unknown name such as "beep" does not block the
        // swipe that follows.
        sound.playAudio("beep");
        sound.playAudio("swipe");
        Assert.Same(sound.clip_swipe, source.lastPlayed);
    }
}
