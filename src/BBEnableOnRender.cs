/*
 * Turns this component on while its renderer is visible and off otherwise.
 */
using UnityEngine;

public class BBEnableOnRender : MonoBehaviour {

	void OnBecameVisible ()
    {
		enabled = true;
	}

	void OnBecameInvisible ()
    {
		enabled = false;
	}
}
