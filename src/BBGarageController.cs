/*
 * Runs the garage screen where the player tunes a custom car. On start it restores saved drive
 * type, speed unit, and four slider values from PlayerPrefs into the UI, but only when the
 * GOT_CUSTOM_CAR_SETTINGS flag is 1. The save button writes the UI state back to PlayerPrefs.
 * Reset writes the defaults from BBStaticVariable.customDefaultCarSetting and clears the flag. The
 * save, reset and home buttons each load the MainMenu scene. Slider values are stored as
 * two-decimal strings and parsed back with float.Parse.
 */
using System;
using System .Runtime.InteropServices;
using UnityEngine.UI;
using UnityEngine;
using System.Text;



public class BBGarageController : MonoBehaviour
{

	public GameObject[] boxLights;
	
	public Toggle[] carPartsToggleList;
	private int selectedCarPartsToggle;

	public Toggle[] ToggelsDriveTypeList;
	public Toggle[] ToggelsSpeedTypeList;
	public Slider SliderMAX_SPEED;
	public Slider SliderMAX_TORQUE;
	public Slider SliderMAX_STEER_ANGLE;
	public Slider SliderANGULAR_GRIP;


	
	private BBSetCatColors _BBSetCatColors;
	
	private string uploadLogoURLPath = "http://www.gameserver.example/formulaworldchallenge_2/index.php";
	
	// Use this for initialization
	void Start()
	{
		// Fills the upload fields with this device's unique identifier and the upload page
		// address, so the player can read them on screen.
		GameObject.Find("InputFieldUploadLogoCode").GetComponent<InputField>().text = SystemInfo.deviceUniqueIdentifier;
		GameObject.Find("InputFieldUploadLogoURL").GetComponent<InputField>().text = uploadLogoURLPath;


		Debug.Log("GOT_CUSTOM_CAR_SETTINGS : " + PlayerPrefs.GetInt("GOT_CUSTOM_CAR_SETTINGS"));
		// After a reset the flag is 0, so the sliders and toggles keep their scene defaults
		// instead of showing the reset values.
		if (PlayerPrefs.GetInt("GOT_CUSTOM_CAR_SETTINGS") == 1)
		{
			// Each label shows the stored string as written by the save branch, for example
			// "250.00", not a reformatted slider value.
			SliderMAX_TORQUE.transform.FindChild("textVal").GetComponent<Text>().text = PlayerPrefs.GetString("CUST_CAR_MAX_TORQUE");
			SliderMAX_SPEED.transform.FindChild("textVal").GetComponent<Text>().text = PlayerPrefs.GetString("CUST_CAR_MAX_SPEED");
			SliderMAX_STEER_ANGLE.transform.FindChild("textVal").GetComponent<Text>().text = PlayerPrefs.GetString("CUST_CAR_MAX_STEER_ANGLE");
			SliderANGULAR_GRIP.transform.FindChild("textVal").GetComponent<Text>().text = PlayerPrefs.GetString("CUST_CAR_ANGULAR_GRIP");
			
			// float.Parse uses the current culture, matching the culture ToString("F2") used when
			// the value was saved.
			SliderMAX_TORQUE.value = float.Parse(PlayerPrefs.GetString("CUST_CAR_MAX_TORQUE"));
			SliderMAX_SPEED.value = float.Parse(PlayerPrefs.GetString("CUST_CAR_MAX_SPEED"));
			SliderMAX_STEER_ANGLE.value = float.Parse(PlayerPrefs.GetString("CUST_CAR_MAX_STEER_ANGLE"));
			SliderANGULAR_GRIP.value = float.Parse(PlayerPrefs.GetString("CUST_CAR_ANGULAR_GRIP"));
	
			string cu_driveType =  PlayerPrefs.GetString("CUST_CAR_DRIVE_TYPE");
			// Turns on only the toggle whose name contains the stored suffix and turns off the
			// rest. An unknown or empty value matches no case and leaves the toggles as the scene
			// set them.
			switch(cu_driveType)
			{
				case "FRONT":
					foreach(Toggle _t in ToggelsDriveTypeList)
					{
						if(_t.name.Contains("_FRONT"))
						{
							_t.isOn = true;
						}
						else
						{
							_t.isOn = false;
						}
					}
				break;
				case "BACK":
					foreach(Toggle _t in ToggelsDriveTypeList)
					{
						if(_t.name.Contains("_BACK"))
						{
							_t.isOn = true;
							
						}else
						{
							_t.isOn = false;
						}
					}
				break;
				
				case "BOTH":
					foreach(Toggle _t in ToggelsDriveTypeList)
					{
						if(_t.name.Contains("_BOTH"))
						{
							_t.isOn = true;	
						}
						else
						{
							_t.isOn = false;
						}
					}
				break;
			}
			
			
			
			// Restores the speed unit the same way, matching on the "_KPH" and "_MPH" name
			// suffixes.
			string cu_speedType =  PlayerPrefs.GetString("CUST_CAR_SPEED_TYPE");
			switch(cu_speedType)
			{
				case "KPH":
					foreach(Toggle _t in ToggelsSpeedTypeList)
					{
						if(_t.name.Contains("_KPH"))
						{
							_t.isOn = true;
						}else
						{
							_t.isOn = false;
						}
					}
				break;
				case "MPH":
					foreach(Toggle _t in ToggelsSpeedTypeList)
					{
						if(_t.name.Contains("_MPH"))
						{
							_t.isOn = true;
						}else
						{
							_t.isOn = false;
						}

					}
				break;
				
			}
		}
	}

	
	private void gotSetSelectedcar(GameObject carButton)
	{
		// The button's name must be an integer, for example "3", or int.Parse throws a
		// FormatException. The code goes both to the static variable and to PlayerPrefs.
		int selectedCarCode = int.Parse (carButton.name);
		BBStaticVariable.selectedCarCode = selectedCarCode;
		PlayerPrefs.SetInt ("selectedCarCode", selectedCarCode);
	
		BBStaticVariable.BBLoadlevel("MainMenu");
	}
	
	
	
	public void gotButtonClick (GameObject _go)
	{
		Debug.Log ("BBGarageController gotButtonClick : " + _go.name);
		
		// The checks below are separate ifs on name substrings, so a button whose name contains
		// more than one marker would run more than one branch.
		if(_go.name.Contains("ButtonCUSTOMIZE_YOUR_CAR_SAVE"))
		{	
			
			
			PlayerPrefs.SetInt("GOT_CUSTOM_CAR_SETTINGS",1);
			
			
			// If several drive toggles are on, the last one in the array wins. If none is on, the
			// previously saved drive type stays unchanged.
			foreach(Toggle _t in ToggelsDriveTypeList)
			{
				if(_t.name.Contains("_FRONT") && _t.isOn)
				{

					PlayerPrefs.SetString("CUST_CAR_DRIVE_TYPE","FRONT");
				}

				if(_t.name.Contains("_BACK") && _t.isOn)
				{
					PlayerPrefs.SetString("CUST_CAR_DRIVE_TYPE","BACK");
				}
				
				if(_t.name.Contains("_BOTH") && _t.isOn)
				{
					PlayerPrefs.SetString("CUST_CAR_DRIVE_TYPE","BOTH");
				}
			}
			
			foreach(Toggle _t in ToggelsSpeedTypeList)
			{
				if(_t.name.Contains("_KPH") && _t.isOn)
				{
					PlayerPrefs.SetString("CUST_CAR_SPEED_TYPE","KPH");	
				}
				if(_t.name.Contains("_MPH") && _t.isOn)
				{
					PlayerPrefs.SetString("CUST_CAR_SPEED_TYPE","MPH");	
					
				}			
			}
			
			
			// F2 rounds to two decimals, so a slider at 123.456 is saved as "123.46".
			PlayerPrefs.SetString("CUST_CAR_MAX_SPEED",SliderMAX_SPEED.value.ToString("F2"));
			PlayerPrefs.SetString("CUST_CAR_MAX_TORQUE",SliderMAX_TORQUE.value.ToString("F2"));
			PlayerPrefs.SetString("CUST_CAR_MAX_STEER_ANGLE",SliderMAX_STEER_ANGLE.value.ToString("F2"));
			PlayerPrefs.SetString("CUST_CAR_ANGULAR_GRIP",SliderANGULAR_GRIP.value.ToString("F2"));
			
			BBStaticVariable.BBLoadlevel("MainMenu");
		}
		if(_go.name.Contains("ButtonCUSTOMIZE_RESET_DEFAULT"))
		{
			PlayerPrefs.SetInt("GOT_CUSTOM_CAR_SETTINGS",0);	
			// The default array is read by position: 0 drive type, 1 speed unit, 2 torque, 3 max
			// speed, 4 steer angle, 5 angular grip.
			PlayerPrefs.SetString("CUST_CAR_DRIVE_TYPE",BBStaticVariable.customDefaultCarSetting[0]);
			PlayerPrefs.SetString("CUST_CAR_SPEED_TYPE",BBStaticVariable.customDefaultCarSetting[1]);
			PlayerPrefs.SetString("CUST_CAR_MAX_TORQUE",BBStaticVariable.customDefaultCarSetting[2]);
			PlayerPrefs.SetString("CUST_CAR_MAX_SPEED",BBStaticVariable.customDefaultCarSetting[3]);
			PlayerPrefs.SetString("CUST_CAR_MAX_STEER_ANGLE",BBStaticVariable.customDefaultCarSetting[4]);
			PlayerPrefs.SetString("CUST_CAR_ANGULAR_GRIP",BBStaticVariable.customDefaultCarSetting[5]);
			
			BBStaticVariable.BBLoadlevel("MainMenu");
		}


		if(_go.name.Contains("ButtonHomeMainMenu"))
		{
			BBStaticVariable.BBLoadlevel("MainMenu");
		}
		
	}
	
	
	public void onSliderValueChange (Slider sli)
	{
			// Each slider needs a child named "textVal" with a Text component. The label shows the
			// value in the same two-decimal format the save branch stores.
			sli.transform.FindChild("textVal").GetComponent<Text>().text = sli.value.ToString("F2");
	}
	
	private void gotColorSelected (GameObject _go)
	{
			
	}



	public void onColorToggleChange (Toggle t)
	{
			// Records the index of the last toggle in the list that is on. If none is on, the
			// previously selected index is kept.
			for (int i = 0; i < carPartsToggleList.Length; i++) {
				if(carPartsToggleList[i].isOn)
				{
					selectedCarPartsToggle = i;
					
				}				
				
			}		

			Debug.Log("BBGarageController onColorToggleChange : " + t.name + " : " + t.isOn + " : " + selectedCarPartsToggle);
		
	}
		
	
	private void setNewLight (string trigName)
	{
		// trigName is a 1-based light number, so "2" turns on boxLights[1] and turns off all the
		// others. Zero or a number past the array turns every light off.
		int i_trigName = int.Parse (trigName);
		
		for (int i = 0; i < boxLights.Length; i++) {
			if (i_trigName == i + 1) {
				boxLights [i].SetActive (true);
			} else {
				boxLights [i].SetActive (false);
			}
		}
	}
	
}
