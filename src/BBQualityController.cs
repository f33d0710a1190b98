/*
 * Sets up a single-player race scene and then lowers its graphics cost. Awake spawns the player
 * car prefab chosen by level group, plus an opponent car for AI groups. It also removes spawn
 * markers, mirrors and pilots and forces quality level 0. Half a second later, Start swaps tagged
 * high-poly renderers for low or medium ones. OnDisable unloads the race's asset bundle.
 * Multiplayer races skip Awake and Start, and the garage skips car spawning and bundle unloading.
 */
using UnityEngine;
using System.Collections;

public class BBQualityController : MonoBehaviour {
	
	public enum WantQualityMesh {high, med, low};
	/// <summary>
	/// Starting choice only: Start replaces it with low on low-powered devices or in the garage,
	/// and high leaves every renderer as it is.
	/// </summary>
	public WantQualityMesh wantQualityMesh;
    public GameObject[] toRemoveOnLowSettings;
    public GameObject[] toActivateOnLowSettings;
    public bool usingInGarage;
    public bool wantHumanFans = true;


    private void disableRearCamera()
    {
    }

	// Use this for initialization
	void Awake () {
		//workaround for the multiplayer
		if (BBStaticVariable.isMultiplayerRace){
			return;
		}

        if (!usingInGarage)
        {
            string playerCarName = string.Empty;

            //player
            Transform spot = GameObject.Find("playerCarStartingPosition").transform;

            // Groups 2 and 4 both use the AI car, group 3 uses the learning car, and group 1 or
            // any unlisted group uses the world car.
            switch (BBStaticVariable.i_currentLevelGroup)
            {
                case 1:
                    playerCarName="PlayerCarF1World";
                    break;

                case 2:
                    playerCarName = "PlayerCarF1AI";
                    break;

                case 3:
                    playerCarName = "PlayerCarF1Learning";
                    break;
                
                case 4:
                    playerCarName = "PlayerCarF1AI";
                    break;
                
                default:
                    playerCarName="PlayerCarF1World";
                    break;
                    
            }

            // The prefab must exist under a Resources folder, and the marker must be in the scene,
            // for the load and Instantiate to work. The marker is destroyed once the car stands at
            // its pose.
            Object prefab = Resources.Load(playerCarName);
            Instantiate(prefab, spot.position, spot.rotation);
            Destroy(spot.gameObject);
            
            
            // Of the three prefab names, only the AI car contains "AI", so groups 2 and 4 also
            // spawn the opponent at othersCarAIPosition.
            if(playerCarName.Contains("AI")){
				Transform spot2 = GameObject.Find("othersCarAIPosition").transform;
				Object prefab2 = Resources.Load("othersCarAI");
				Instantiate(prefab2, spot2.position, spot2.rotation);
				Destroy(spot2.gameObject);
			}
            
            Camera.main.renderingPath = RenderingPath.Forward;
            
            if (!BBStaticVariable.UseRearMirrows)
            {
                Destroy(GameObject.Find("camerasMirror"));
                Destroy(GameObject.Find("mirrors"));
            }
            
            QualitySettings.SetQualityLevel(0);
            // pilots, delete them
            GameObject[] pilots = GameObject.FindGameObjectsWithTag("pilot");
            foreach (GameObject pilot in pilots)
            {
                if (pilot)
                {
                    Destroy(pilot);
                }
            } 
        }
	}
	
	// Use this for initialization
	IEnumerator Start () {
	    //workaround for the multiplayer
		if (BBStaticVariable.isMultiplayerRace){
			yield break;
		}
		
		Debug.Log ("[BBQualityController][Start] BBStaticVariable.isALowPoweredDevice : " + BBStaticVariable.isALowPoweredDevice + " level name : " + Application.loadedLevelName);

		// The tag searches below run half a second after scene start, so they also see the cars
		// spawned in Awake.
		yield return new WaitForSeconds (0.5f);
		
		if (BBStaticVariable.isALowPoweredDevice || usingInGarage){
			wantQualityMesh = WantQualityMesh.low;
		}
		
		switch(wantQualityMesh){
			case WantQualityMesh.low:
				// Every object with these tags must have a MeshRenderer. Low mode shows
				// LowPolyMesh renderers, hides HighPolyMesh ones and destroys the
				// toRemoveOnLowSettings entries. Outside the garage it also turns off shadows on
				// the named light and deletes any pilots.
				GameObject[] highMR = GameObject.FindGameObjectsWithTag("HighPolyMesh");
				GameObject[] lowMR = GameObject.FindGameObjectsWithTag("LowPolyMesh");
				foreach (GameObject g in lowMR){
					g.GetComponent<MeshRenderer>().enabled = true;	
				}
				foreach (GameObject gh in highMR){
					gh.GetComponent<MeshRenderer>().enabled = false;	
				}
				foreach (GameObject tr in toRemoveOnLowSettings){
					if (tr){
						Destroy(tr);
					}
				}
				
				if (!usingInGarage){
					GameObject.Find("Directional lightShadows").GetComponent<Light>().shadows = LightShadows.None;
				}
				
				QualitySettings.SetQualityLevel(0);
                
                if (!usingInGarage){
                    // player, delete it
                    GameObject[] pilots = GameObject.FindGameObjectsWithTag("pilot");
					foreach (GameObject pilot in pilots){
						if (pilot){
							Destroy(pilot);
						}
					}	
                }
			
			break;
			
			case WantQualityMesh.med:
				// Medium shows MedPolyMesh renderers and hides HighPolyMesh ones; low-poly
				// renderers, shadows and quality level stay as they are.
				GameObject[] highMR1 = GameObject.FindGameObjectsWithTag("HighPolyMesh");
                GameObject[] medMR = GameObject.FindGameObjectsWithTag("MedPolyMesh");
                foreach (GameObject g in medMR)
                {
                    g.GetComponent<MeshRenderer>().enabled = true;
                }
                foreach (GameObject gh in highMR1)
                {
                    gh.GetComponent<MeshRenderer>().enabled = false;
                }
            break;

		}

	}

	
	void OnDisable() {
		if (!BBStaticVariable.isMultiplayerRace && !usingInGarage){
			// Element 0 of the bundle data for the current group and race gives the bundle name
			// passed to Unload.
			string[] assetBundleData = BBStaticVariable.getAssetBundleData (BBStaticVariable.i_currentLevelGroup, BBStaticVariable.i_currentRaceIDX, BBStaticVariable._useLocalAssetBoundleURL);
			BBStaticVariable.Unload (assetBundleData [0], 0, true);		
		}

	}
}
