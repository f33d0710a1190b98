/*
 * When a Player-tagged collider enters, tells the GameController object to switch lighting,
 * passing this object's name.
 */
using UnityEngine;

public class BBLightsTrigger : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameObject.FindGameObjectWithTag("GameController").SendMessage("setNewLight", gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }

}
