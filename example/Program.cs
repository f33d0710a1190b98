// The start: starts the game server stand-in on 127.0.0.1, points the game at it through
// GAME_SERVER_URL, loads the first scene (MainMenu) and prints what the menu shows.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // The server stays up for the whole run and is disposed only after all output is printed.
        using (var server = new GameServer())
        {
            // Set before the scene is registered and loaded, so it is already in place when any
            // scene code starts.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            MainMenuScene.Register();
            EngineLoop.LoadScene("MainMenu");
            // Found right after the build, while the panel is still empty.
            GameObject groups = GameObject.Find("PanelBUTTONS_Group");
            // Steps the engine until the group panel has a child and the countryCode preference
            // exists, with 10f as the limit.
            EngineLoop.RunUntil(() => groups.transform.childCount > 0 && PlayerPrefs.HasKey("countryCode"), 10f);

            Console.WriteLine();
            Console.WriteLine("== MainMenu ==");
            Console.Write("group buttons  :");
            // Passing true also includes inactive buttons; each prints as name[label], with the
            // label taken from the first Text under the button.
            foreach (Button b in groups.GetComponentsInChildren<Button>(true)) Console.Write(" " + b.name + "[" + b.GetComponentsInChildren<Text>(true)[0].text + "]");
            Console.WriteLine();
            // GameObject.Find skips inactive objects, so "up" means the nickname panel is active.
            Console.WriteLine("nickname panel : " + (GameObject.Find("checkForNickname") != null ? "up (no nickname stored)" : "hidden"));
            Console.WriteLine("selectedCarCode: " + PlayerPrefs.GetInt("selectedCarCode"));
            Console.WriteLine("removeFPSCounter: " + PlayerPrefs.GetInt("removeFPSCounter") + ", showFPS: " + PlayerPrefs.GetInt("showFPS"));
            Console.WriteLine("country code   : " + PlayerPrefs.GetString("countryCode"));
            // Reports the flag that BBStaticVariable.checkInternetReachability sets after an
            // error-free request.
            Console.WriteLine("connection     : " + (BBStaticVariable.gotInternetReachability ? "found (" + server.Url + ")" : "none"));
            Console.WriteLine("script errors  : " + EngineLoop.Errors.Count);
        }
    }
}
