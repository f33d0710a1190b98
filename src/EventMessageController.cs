using UnityEngine;

/// <summary>
/// Holds the scene's error message panel (with its child text TextErrorPrefix).
/// </summary>
public class EventMessageController : MonoBehaviour
{
	public GameObject ErrorMessageContainer;
}
