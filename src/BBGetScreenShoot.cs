/*
 * Saves a numbered screenshot each time the J key is released; the file name joins screen size,
 * suffix, scene name and a counter, e.g. _Screenshot_1920_1080_a_track_1_0.png, and then the
 * counter rises.
 */
using UnityEngine;
using UnityEngine.UI;

public class BBGetScreenShoot : MonoBehaviour
{

    private string levelName = "level_1";
    public string suffix = string.Empty;
    int progr = 0;

    // Use this for initialization
    void Start()
    {
        progr = 0;
        levelName = Application.loadedLevelName;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.J))
        {
            Application.CaptureScreenshot("_Screenshot_" + Screen.width + "_" + Screen.height + "_" + suffix + "_" + levelName + "_" + progr + ".png");
            progr++;
        }
    }
}
