using UnityEngine;

/// <summary>
/// Names the kind of scene for the scripts that look up "____GameTopManager": "A" a race against
/// computer cars, "L" the learning field.
/// </summary>
public class BbGameTopManager : MonoBehaviour
{
	public string toStartCode = string.Empty;
}
