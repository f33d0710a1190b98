using UnityEngine;

/// <summary>
/// Gives a car the body material of a car code, named as BBCustomCarController names it.
/// </summary>
public class BBSetCatColors : MonoBehaviour
{
	public MeshRenderer bodyMeshRenderer;

	public void setCarIdx(int carCode)
	{
		string _materialName;
		if (carCode > 0 && carCode < 10)
		{
			_materialName = "RaceCar V02 C0" + carCode.ToString();
		}
		else
		{
			_materialName = "RaceCar V02 C" + carCode.ToString();
		}
		bodyMeshRenderer.material = Resources.Load(_materialName) as Material;
	}
}
