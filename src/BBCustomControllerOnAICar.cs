using UnityEngine;

/// <summary>
/// Identifies a car in a race against computer cars; the player's collider carries code 100.
/// </summary>
public class BBCustomControllerOnAICar : MonoBehaviour
{
	public int carCode;
	public string carName;
}
