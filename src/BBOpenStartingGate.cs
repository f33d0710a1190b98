/*
 * Keeps a gate red until openStartingGate is called, then turns it green and raises it one unit
 * per second until it passes stopPoint's height, after which the component disables itself.
 */
using UnityEngine;

public class BBOpenStartingGate : MonoBehaviour {
    public Transform stopPoint;
    private bool canOpen;

    void Start () {
        GetComponent<MeshRenderer>().material.color = Color.red;
    }

    void Update () {
        if (canOpen) {
            if (transform.position.y > stopPoint.position.y) {
                canOpen = false;
                enabled = false;
            } else {
                transform.Translate(Vector3.up * Time.deltaTime);
            }
        }
    }

    void openStartingGate (){
        canOpen = true;
        GetComponent<MeshRenderer>().material.color = Color.green;
    }
}
