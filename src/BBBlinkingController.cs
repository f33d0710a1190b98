/*
 * Finds every BlinkObject-tagged renderer at start and colours it red, then flips each between red
 * and yellow every 0.2 seconds.
 */
using UnityEngine;

public class BBBlinkingController : MonoBehaviour {

	public  MeshRenderer[] BlinkObjectList;
    private bool[] isRED;
	
    void Start()
    {
        GameObject[] objList = GameObject.FindGameObjectsWithTag("BlinkObject");
        BlinkObjectList = new MeshRenderer[objList.Length];
        isRED = new bool[objList.Length]; 
        for (int i = 0; i < objList.Length; i++)
        {
           BlinkObjectList[i] = objList[i].GetComponent<MeshRenderer>();
            BlinkObjectList[i].material.color = Color.red;
        }
        InvokeRepeating("blink", 0.2f, 0.2f);
    }

    void blink()
    {
        for (int i = 0; i < BlinkObjectList.Length; i++)
        {
            // isRED starts all false, so the first tick sets red again and yellow first shows on
            // the second tick.
            Color newColor = (isRED[i]) ? Color.yellow : Color.red;
            BlinkObjectList[i].material.color = newColor;
            isRED[i] = !isRED[i];
        }
    }
}
