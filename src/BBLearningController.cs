/*
 * Runs in a learning level: on start it tints a start prop's first and third materials green,
 * marks the current level as done and removes any StartFinish object; Escape or a UI button
 * returns to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BBLearningController : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        MeshRenderer mr = GameObject.Find("RT Prop START V01 C01").GetComponent<MeshRenderer>();
        mr.materials[0].SetColor("_Color", Color.green);
        mr.materials[2].SetColor("_Color", Color.green);

        // Same key shape the main menu reads, e.g. group 2 race 3 gives levelDone_Group_2_level_3.
        PlayerPrefs.SetInt("levelDone_Group_" + BBStaticVariable.i_currentLevelGroup + "_level_" + BBStaticVariable.i_currentRaceIDX, 1);
        GameObject startFinish = GameObject.Find("StartFinish");
        if (startFinish != null)
        {
            Destroy(startFinish);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BBStaticVariable.BBLoadlevel("MainMenu");
        }
    }

    // UI CALLBACK

    public void gotButtonClick()
    {
        BBStaticVariable.BBLoadlevel("MainMenu");
    }

    public void qualitySlider(Slider s)
    {
        QualitySettings.SetQualityLevel((int)s.value);
    }
}
