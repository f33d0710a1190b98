using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine, fresh game statics, an empty persistent data folder and the game server stand-in
/// on a free loopback port for every test; the MainMenu scene and its prefabs registered.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly GameServer server;
    protected readonly string dataPath;

    static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();

    static GameTest()
    {
        foreach (FieldInfo f in typeof(BBStaticVariable).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (!f.IsInitOnly && !f.IsLiteral) initialStatics[f] = f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null);
    }

    protected GameTest()
    {
        EngineLoop.Reset();
        foreach (var pair in initialStatics)
            pair.Key.SetValue(null, pair.Value is Array a ? a.Clone() : pair.Value);
        dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("DEVICE_ID", "device-under-test");
        Directory.CreateDirectory(Path.Combine(dataPath, "logos"));
        server = new GameServer(0, "IT", Path.Combine(dataPath, "logos"));
        Online(true);
        MainMenuScene.Register();
    }

    protected void Online(bool online)
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", online ? server.Url : null);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>A form post to one of the server's scripts, as the game makes it; the reply must be "done".</summary>
    protected static void Post(string script, params (string, string)[] fields)
    {
        var form = new WWWForm();
        foreach (var f in fields) form.AddField(f.Item1, f.Item2);
        Assert.Equal("done", new WWW(BBStaticVariableConst.phpScriptsPrefixPath + script, form).text);
    }

    /// <summary>A player's custom logo on the server.</summary>
    protected void SeedLogo(string uid)
    {
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "flags", "US.png"), Path.Combine(dataPath, "logos", uid + ".png"));
    }

    protected static void SeedScore(string table, string name, string score, string uid, string country = "ES")
    {
        Post("postScore_dinamic.php", ("name", name), ("score", score), ("country", country), ("uniqueid", uid), ("mytable", table));
    }

    /// <summary>Loads MainMenu and runs frames until its Start has finished.</summary>
    protected BBMainMenuController StartMainMenu()
    {
        EngineLoop.LoadScene("MainMenu");
        EngineLoop.Run(0.5f);
        return GameObject.Find("MainMenuController").GetComponent<BBMainMenuController>();
    }

    public virtual void Dispose()
    {
        server.Dispose();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
