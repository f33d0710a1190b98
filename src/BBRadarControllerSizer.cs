/*
 * Holds local scale at radarIndicatorSize every frame, overriding other scale changes.
 */
using UnityEngine;

public class BBRadarControllerSizer : MonoBehaviour {
    public Vector3 radarIndicatorSize = new Vector3(150, 0, 150);
 
	void Start () {
		transform.localScale = radarIndicatorSize;
	}
	void Update () {
		transform.localScale = radarIndicatorSize;
	}
}
