/*
 * Drives a save, load and web transfer test of a Vector3 array through BBSavedDataController, with
 * each action chosen by the name of the clicked menu object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BBGameControllerTestRecording : MonoBehaviour {

	/// <summary>
	/// Set only by a save, so an upload sends the last saved file name; before any save it is
	/// empty.
	/// </summary>
	string currenteFileToUpload = string.Empty;
	public Vector3[] v3_position;
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Each case uses the fixed local file name POSFile, record id POS and table name
	/// race_id_01_data.
	/// </summary>
	public void gotMenuClick( GameObject _go){
		
		switch(_go.name){
			case "SAVE_V3":
				saveVector3Array("POSFile",v3_position);
			break;
			case "LOAD_V3":
				loadVector3Array("POSFile",v3_position);
			break;
			case "UPLOAD_WEB_V3":
				uploadVector3ToWeb(currenteFileToUpload,"POS","http://www.scoreserver.example/formulaworldchallenge_2/dbdataPHP.php","race_id_01_data");
			break;
			case "DOWNLOAD_WEB":
				downloadFromWeb("http://www.scoreserver.example/formulaworldchallenge_2/dbdataPHP.php","fileFromWeb","POS","race_id_01_data");
			break;
			
		}
	}
	// Update is called once per frame
	void Update () {
		
	}
	
	
	private void downloadFromWeb(string _url, string saveAsFilename,string id,string tableName){
		
		StartCoroutine( BBSavedDataController.downloadFileFromPHP( _url , saveAsFilename, id , tableName ) );
		
	}
	
	private void uploadVector3ToWeb(string filename,string id,string _url,string tableName){
		
		StartCoroutine(BBSavedDataController.uploadFileToWeb(filename,id,_url, tableName , gameObject) );
		
		
	}
	
	private void saveVector3Array(string testFile , Vector3[] param){
		
		
		// Overwrite mode replaces any earlier content of the file.
		BBSavedDataController.save(param, testFile,BBSavedDataController.Mode.Overwrite);
		
		currenteFileToUpload = testFile;
		
	}
	private void loadVector3Array(string testFile, Vector3[] param){
	
		// The loaded array is compared item by item with the array in memory; a different length or
		// the first mismatch stops the test with an error.
		Vector3[] testLoad = BBSavedDataController.loadVector3Array(testFile);
		
		if (param.Length != testLoad.Length){
			Debug.LogError("Vector3 Array Test FAILED");
			return;
		}
		for (int i = 0; i < testLoad.Length; i++){
			if (param[i] != testLoad[i]){
				Debug.LogError("Vector3 Array Test FAILED");
				return;
			}
			
			// Each item that matches is logged before the next is checked.
			Debug.Log("testLoad : " + testLoad[i]);
			
		}
		

		print("Vector3 Array Test Passed");
	
	}
	
	
}
