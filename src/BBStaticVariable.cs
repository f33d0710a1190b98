/*
 * Holds static state that outlives scene changes, above all the current race: group, race, laps,
 * recording array size, and the URL and table names for recordings and scores. setRaceLapsData
 * fills that state from five-by-six tables of the inherited constants, read at [group - 1][race -
 * 1]; the same tables feed getLevelInfo, BBLoadlevelFromGroup and the lazily built bundle
 * dictionary behind getAssetBundleData. The network helpers are IEnumerator coroutines that wait
 * on a WWW request and then write their result into a static field, a texture or the UI instead of
 * returning it. The error helpers all go through showErrorMessage, which needs the
 * _EventMessageController object and its error container as MainMenuScene.Build creates them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// State kept between scenes, and the helpers every scene shares: race data per group and race
/// read from the constants of BBStaticVariableConst, scene and bundle loading, time format, flag
/// and skill textures, the server checks and the error messages.
/// </summary>
public class BBStaticVariable : BBStaticVariableConst
{
	/// <summary>
	/// Plain value type: assigning or passing an AiCarData copies all three fields, so changing a
	/// copy leaves the original untouched.
	/// </summary>
	public struct AiCarData
	{
		public int carCode;
		public string carname;
		public int checkPointNumber;
	}

	/// <summary>
	/// The starting values are the group 1, race 1 cells of the tables below, so before any
	/// setRaceLapsData call the current race already reads as setRaceLapsData(1, 1) would set it.
	/// </summary>
	public static int i_currentLevelGroup = 1;
	public static int i_currentRaceIDX = 1;
	public static string s_currentRaceIDX = s_RaceIDX_1_val;
	public static int i_currentRaceLapsNumber = i_Race_Idx_1_laps_val;
	public static int i_currentRaceArraySize = i_Race_Idx_1_ArraySize_val;
	public static string s_currentSaveRecorted_URL = s_RaceIDX_1_saveRecorted_URL_val;
	public static string s_currentSaveRecorted_TABLEName = s_RaceIDX_1_saveRecorted_TABLEName_val;
	public static string s_currentTABLEForScore = s_RaceIDX_1_Score_TABLEName_val;
	public static int i_currentGostPlayersNumber = 5;
	public static int i_lastRegularControlPassed = 0;
	public static float f_currentLocalPlayerBestScore = 0f;

	/// <summary>
	/// Stays false until checkInternetReachability finishes a request without error, and a later
	/// failed check sets it back to false; Program prints it as the connection line.
	/// </summary>
	public static bool gotInternetReachability = false;
	public static bool isMultiplayerRace = false;
	public static bool isALowPoweredDevice = false;
	public static bool UseRearMirrows = true;
	public static bool isALongerRace = false;
	public static bool isALearningLevel = false;
	public static bool isRankingButtonCommand = false;
	public static bool _useLocalAssetBoundleURL = false;
	public static bool _NOTUseAssetBoundle = false;

	public static int selectedCarCode = 1;
	// Drive type, speed type, max torque, max speed, max steer angle, angular grip: the order of setCustomData.
	public static string[] customDefaultCarSetting = new string[] { "BACK", "KPH", "2500.00", "200.00", "25.00", "1.00" };

	public static AssetBundle assetBundleMP;
	public static string loadedMPBundle = string.Empty;
	public static string currentMPRoomName = string.Empty;
	public static string currentMPPlayerName = string.Empty;
	public static CloudRegionCode selectedRegionCode = CloudRegionCode.eu;
	public static string multiplayerGameVersion = "1.0";

	// Radar markers made by BBCreateRadarFinder for the objects tagged myBaseBuilding and enemy.
	public static string shaderNamePlayerBuilding = "Unlit/Transparent";
	public static PrimitiveType primitiveTypePlayerBuilding = PrimitiveType.Plane;
	public static string textureToLoadPlayerBuilding = "radarMarkerPlayer";
	public static Color textureColorPlayerBuilding = Color.green;
	public static Vector3 _scalePlayerBuilding = new Vector3(3, 3, 3);
	public static int _layerPlayerBuilding = 9;
	public static string shaderNameEnemy = "Unlit/Transparent";
	public static PrimitiveType primitiveTypeEnemy = PrimitiveType.Plane;
	public static string textureToLoadEnemy = "radarMarkerEnemy";
	public static Color textureColorEnemy = Color.red;
	public static Vector3 _scaleEnemy = new Vector3(3, 3, 3);
	public static int _layerEnemy = 9;

	// Per group (row) and race (column), groups 1 to 5.
	private static readonly int[][] lapsData = {
		new int[] { i_Race_Idx_1_laps_val, i_Race_Idx_2_laps_val, i_Race_Idx_3_laps_val, i_Race_Idx_4_laps_val, i_Race_Idx_5_laps_val, i_Race_Idx_6_laps_val },
		new int[] { i_Race_Idx_2_1_laps_val, i_Race_Idx_2_2_laps_val, i_Race_Idx_2_3_laps_val, i_Race_Idx_2_4_laps_val, i_Race_Idx_2_5_laps_val, i_Race_Idx_2_6_laps_val },
		new int[] { i_Race_Idx_3_1_laps_val, i_Race_Idx_3_2_laps_val, i_Race_Idx_3_3_laps_val, i_Race_Idx_3_4_laps_val, i_Race_Idx_3_5_laps_val, i_Race_Idx_3_6_laps_val },
		new int[] { i_Race_Idx_4_1_laps_val, i_Race_Idx_4_2_laps_val, i_Race_Idx_4_3_laps_val, i_Race_Idx_4_4_laps_val, i_Race_Idx_4_5_laps_val, i_Race_Idx_4_6_laps_val },
		new int[] { i_Race_Idx_5_1_laps_val, i_Race_Idx_5_2_laps_val, i_Race_Idx_5_3_laps_val, i_Race_Idx_5_4_laps_val, i_Race_Idx_5_5_laps_val, i_Race_Idx_5_6_laps_val }
	};
	/// <summary>
	/// Every table has one row per group (five rows) and six columns, one per race;
	/// setRaceLapsData, getLevelInfo and BBLoadlevelFromGroup all read them at [group - 1][race -
	/// 1], so a new group or race needs a cell in every table.
	/// </summary>
	private static readonly string[][] raceIdData = {
		new string[] { s_RaceIDX_1_val, s_RaceIDX_2_val, s_RaceIDX_3_val, s_RaceIDX_4_val, s_RaceIDX_5_val, s_RaceIDX_6_val },
		new string[] { s_RaceIDX_2_1_val, s_RaceIDX_2_2_val, s_RaceIDX_2_3_val, s_RaceIDX_2_4_val, s_RaceIDX_2_5_val, s_RaceIDX_2_6_val },
		new string[] { s_RaceIDX_3_1_val, s_RaceIDX_3_2_val, s_RaceIDX_3_3_val, s_RaceIDX_3_4_val, s_RaceIDX_3_5_val, s_RaceIDX_3_6_val },
		new string[] { s_RaceIDX_4_1_val, s_RaceIDX_4_2_val, s_RaceIDX_4_3_val, s_RaceIDX_4_4_val, s_RaceIDX_4_5_val, s_RaceIDX_4_6_val },
		new string[] { s_RaceIDX_5_1_val, s_RaceIDX_5_2_val, s_RaceIDX_5_3_val, s_RaceIDX_5_4_val, s_RaceIDX_5_5_val, s_RaceIDX_5_6_val }
	};
	private static readonly int[][] arraySizeData = {
		new int[] { i_Race_Idx_1_ArraySize_val, i_Race_Idx_2_ArraySize_val, i_Race_Idx_3_ArraySize_val, i_Race_Idx_4_ArraySize_val, i_Race_Idx_5_ArraySize_val, i_Race_Idx_6_ArraySize_val },
		new int[] { i_Race_Idx_2_1_ArraySize_val, i_Race_Idx_2_2_ArraySize_val, i_Race_Idx_2_3_ArraySize_val, i_Race_Idx_2_4_ArraySize_val, i_Race_Idx_2_5_ArraySize_val, i_Race_Idx_2_6_ArraySize_val },
		new int[] { i_Race_Idx_3_1_ArraySize_val, i_Race_Idx_3_2_ArraySize_val, i_Race_Idx_3_3_ArraySize_val, i_Race_Idx_3_4_ArraySize_val, i_Race_Idx_3_5_ArraySize_val, i_Race_Idx_3_6_ArraySize_val },
		new int[] { i_Race_Idx_4_1_ArraySize_val, i_Race_Idx_4_2_ArraySize_val, i_Race_Idx_4_3_ArraySize_val, i_Race_Idx_4_4_ArraySize_val, i_Race_Idx_4_5_ArraySize_val, i_Race_Idx_4_6_ArraySize_val },
		new int[] { i_Race_Idx_5_1_ArraySize_val, i_Race_Idx_5_2_ArraySize_val, i_Race_Idx_5_3_ArraySize_val, i_Race_Idx_5_4_ArraySize_val, i_Race_Idx_5_5_ArraySize_val, i_Race_Idx_5_6_ArraySize_val }
	};
	private static readonly string[][] saveUrlData = {
		new string[] { s_RaceIDX_1_saveRecorted_URL_val, s_RaceIDX_2_saveRecorted_URL_val, s_RaceIDX_3_saveRecorted_URL_val, s_RaceIDX_4_saveRecorted_URL_val, s_RaceIDX_5_saveRecorted_URL_val, s_RaceIDX_6_saveRecorted_URL_val },
		new string[] { s_RaceIDX_2_1_saveRecorted_URL_val, s_RaceIDX_2_2_saveRecorted_URL_val, s_RaceIDX_2_3_saveRecorted_URL_val, s_RaceIDX_2_4_saveRecorted_URL_val, s_RaceIDX_2_5_saveRecorted_URL_val, s_RaceIDX_2_6_saveRecorted_URL_val },
		new string[] { s_RaceIDX_3_1_saveRecorted_URL_val, s_RaceIDX_3_2_saveRecorted_URL_val, s_RaceIDX_3_3_saveRecorted_URL_val, s_RaceIDX_3_4_saveRecorted_URL_val, s_RaceIDX_3_5_saveRecorted_URL_val, s_RaceIDX_3_6_saveRecorted_URL_val },
		new string[] { s_RaceIDX_4_1_saveRecorted_URL_val, s_RaceIDX_4_2_saveRecorted_URL_val, s_RaceIDX_4_3_saveRecorted_URL_val, s_RaceIDX_4_4_saveRecorted_URL_val, s_RaceIDX_4_5_saveRecorted_URL_val, s_RaceIDX_4_6_saveRecorted_URL_val },
		new string[] { s_RaceIDX_5_1_saveRecorted_URL_val, s_RaceIDX_5_2_saveRecorted_URL_val, s_RaceIDX_5_3_saveRecorted_URL_val, s_RaceIDX_5_4_saveRecorted_URL_val, s_RaceIDX_5_5_saveRecorted_URL_val, s_RaceIDX_5_6_saveRecorted_URL_val }
	};
	private static readonly string[][] saveTableData = {
		new string[] { s_RaceIDX_1_saveRecorted_TABLEName_val, s_RaceIDX_2_saveRecorted_TABLEName_val, s_RaceIDX_3_saveRecorted_TABLEName_val, s_RaceIDX_4_saveRecorted_TABLEName_val, s_RaceIDX_5_saveRecorted_TABLEName_val, s_RaceIDX_6_saveRecorted_TABLEName_val },
		new string[] { s_RaceIDX_2_1_saveRecorted_TABLEName_val, s_RaceIDX_2_2_saveRecorted_TABLEName_val, s_RaceIDX_2_3_saveRecorted_TABLEName_val, s_RaceIDX_2_4_saveRecorted_TABLEName_val, s_RaceIDX_2_5_saveRecorted_TABLEName_val, s_RaceIDX_2_6_saveRecorted_TABLEName_val },
		new string[] { s_RaceIDX_3_1_saveRecorted_TABLEName_val, s_RaceIDX_3_2_saveRecorted_TABLEName_val, s_RaceIDX_3_3_saveRecorted_TABLEName_val, s_RaceIDX_3_4_saveRecorted_TABLEName_val, s_RaceIDX_3_5_saveRecorted_TABLEName_val, s_RaceIDX_3_6_saveRecorted_TABLEName_val },
		new string[] { s_RaceIDX_4_1_saveRecorted_TABLEName_val, s_RaceIDX_4_2_saveRecorted_TABLEName_val, s_RaceIDX_4_3_saveRecorted_TABLEName_val, s_RaceIDX_4_4_saveRecorted_TABLEName_val, s_RaceIDX_4_5_saveRecorted_TABLEName_val, s_RaceIDX_4_6_saveRecorted_TABLEName_val },
		new string[] { s_RaceIDX_5_1_saveRecorted_TABLEName_val, s_RaceIDX_5_2_saveRecorted_TABLEName_val, s_RaceIDX_5_3_saveRecorted_TABLEName_val, s_RaceIDX_5_4_saveRecorted_TABLEName_val, s_RaceIDX_5_5_saveRecorted_TABLEName_val, s_RaceIDX_5_6_saveRecorted_TABLEName_val }
	};
	private static readonly string[][] scoreTableData = {
		new string[] { s_RaceIDX_1_Score_TABLEName_val, s_RaceIDX_2_Score_TABLEName_val, s_RaceIDX_3_Score_TABLEName_val, s_RaceIDX_4_Score_TABLEName_val, s_RaceIDX_5_Score_TABLEName_val, s_RaceIDX_6_Score_TABLEName_val },
		new string[] { s_RaceIDX_2_1_Score_TABLEName_val, s_RaceIDX_2_2_Score_TABLEName_val, s_RaceIDX_2_3_Score_TABLEName_val, s_RaceIDX_2_4_Score_TABLEName_val, s_RaceIDX_2_5_Score_TABLEName_val, s_RaceIDX_2_6_Score_TABLEName_val },
		new string[] { s_RaceIDX_3_1_Score_TABLEName_val, s_RaceIDX_3_2_Score_TABLEName_val, s_RaceIDX_3_3_Score_TABLEName_val, s_RaceIDX_3_4_Score_TABLEName_val, s_RaceIDX_3_5_Score_TABLEName_val, s_RaceIDX_3_6_Score_TABLEName_val },
		new string[] { s_RaceIDX_4_1_Score_TABLEName_val, s_RaceIDX_4_2_Score_TABLEName_val, s_RaceIDX_4_3_Score_TABLEName_val, s_RaceIDX_4_4_Score_TABLEName_val, s_RaceIDX_4_5_Score_TABLEName_val, s_RaceIDX_4_6_Score_TABLEName_val },
		new string[] { s_RaceIDX_5_1_Score_TABLEName_val, s_RaceIDX_5_2_Score_TABLEName_val, s_RaceIDX_5_3_Score_TABLEName_val, s_RaceIDX_5_4_Score_TABLEName_val, s_RaceIDX_5_5_Score_TABLEName_val, s_RaceIDX_5_6_Score_TABLEName_val }
	};
	private static readonly string[][] levelNameData = {
		new string[] { levelInfoNAMEFor_1_1, levelInfoNAMEFor_1_2, levelInfoNAMEFor_1_3, levelInfoNAMEFor_1_4, levelInfoNAMEFor_1_5, levelInfoNAMEFor_1_6 },
		new string[] { levelInfoNAMEFor_2_1, levelInfoNAMEFor_2_2, levelInfoNAMEFor_2_3, levelInfoNAMEFor_2_4, levelInfoNAMEFor_2_5, levelInfoNAMEFor_2_6 },
		new string[] { levelInfoNAMEFor_3_1, levelInfoNAMEFor_3_2, levelInfoNAMEFor_3_3, levelInfoNAMEFor_3_4, levelInfoNAMEFor_3_5, levelInfoNAMEFor_3_6 },
		new string[] { levelInfoNAMEFor_4_1, levelInfoNAMEFor_4_2, levelInfoNAMEFor_4_3, levelInfoNAMEFor_4_4, levelInfoNAMEFor_4_5, levelInfoNAMEFor_4_6 },
		new string[] { levelInfoNAMEFor_5_1, levelInfoNAMEFor_5_2, levelInfoNAMEFor_5_3, levelInfoNAMEFor_5_4, levelInfoNAMEFor_5_5, levelInfoNAMEFor_5_6 }
	};
	private static readonly string[][] levelCountryData = {
		new string[] { levelInfoCOUNTRYFor_1_1, levelInfoCOUNTRYFor_1_2, levelInfoCOUNTRYFor_1_3, levelInfoCOUNTRYFor_1_4, levelInfoCOUNTRYFor_1_5, levelInfoCOUNTRYFor_1_6 },
		new string[] { levelInfoCOUNTRYFor_2_1, levelInfoCOUNTRYFor_2_2, levelInfoCOUNTRYFor_2_3, levelInfoCOUNTRYFor_2_4, levelInfoCOUNTRYFor_2_5, levelInfoCOUNTRYFor_2_6 },
		new string[] { levelInfoCOUNTRYFor_3_1, levelInfoCOUNTRYFor_3_2, levelInfoCOUNTRYFor_3_3, levelInfoCOUNTRYFor_3_4, levelInfoCOUNTRYFor_3_5, levelInfoCOUNTRYFor_3_6 },
		new string[] { levelInfoCOUNTRYFor_4_1, levelInfoCOUNTRYFor_4_2, levelInfoCOUNTRYFor_4_3, levelInfoCOUNTRYFor_4_4, levelInfoCOUNTRYFor_4_5, levelInfoCOUNTRYFor_4_6 },
		new string[] { levelInfoCOUNTRYFor_5_1, levelInfoCOUNTRYFor_5_2, levelInfoCOUNTRYFor_5_3, levelInfoCOUNTRYFor_5_4, levelInfoCOUNTRYFor_5_5, levelInfoCOUNTRYFor_5_6 }
	};
	/// <summary>
	/// The row count of this table sets how many groups createAssetBoundleDict covers, while the
	/// race count there is fixed at six.
	/// </summary>
	private static readonly string[][] sceneNameData = {
		new string[] { s_baseLevelGroupSceneName_1_1, s_baseLevelGroupSceneName_1_2, s_baseLevelGroupSceneName_1_3, s_baseLevelGroupSceneName_1_4, s_baseLevelGroupSceneName_1_5, s_baseLevelGroupSceneName_1_6 },
		new string[] { s_baseLevelGroupSceneName_2_1, s_baseLevelGroupSceneName_2_2, s_baseLevelGroupSceneName_2_3, s_baseLevelGroupSceneName_2_4, s_baseLevelGroupSceneName_2_5, s_baseLevelGroupSceneName_2_6 },
		new string[] { s_baseLevelGroupSceneName_3_1, s_baseLevelGroupSceneName_3_2, s_baseLevelGroupSceneName_3_3, s_baseLevelGroupSceneName_3_4, s_baseLevelGroupSceneName_3_5, s_baseLevelGroupSceneName_3_6 },
		new string[] { s_baseLevelGroupSceneName_4_1, s_baseLevelGroupSceneName_4_2, s_baseLevelGroupSceneName_4_3, s_baseLevelGroupSceneName_4_4, s_baseLevelGroupSceneName_4_5, s_baseLevelGroupSceneName_4_6 },
		new string[] { s_baseLevelGroupSceneName_5_1, s_baseLevelGroupSceneName_5_2, s_baseLevelGroupSceneName_5_3, s_baseLevelGroupSceneName_5_4, s_baseLevelGroupSceneName_5_5, s_baseLevelGroupSceneName_5_6 }
	};

	// "group_race" -> { remote bundle URL, local bundle URL, scene name }
	private static Dictionary<string, string[]> assetBoundleDict;
	/// <summary>
	/// Bundles opened by loadSceneFromBoudle, keyed by the exact URL they came from; Unload finds a
	/// bundle only when given that same URL string.
	/// </summary>
	private static readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// Both arguments are 1-based, group 1 to 5 and race 1 to 6; group 2, race 3 reads row 1,
	/// column 2 of every table. Outside those ranges the table access throws
	/// IndexOutOfRangeException after i_currentLevelGroup and i_currentRaceIDX have already been
	/// overwritten.
	/// </summary>
	public static void setRaceLapsData(int group, int race)
	{
		i_currentLevelGroup = group;
		i_currentRaceIDX = race;
		s_currentRaceIDX = raceIdData[group - 1][race - 1];
		i_currentRaceLapsNumber = lapsData[group - 1][race - 1];
		i_currentRaceArraySize = arraySizeData[group - 1][race - 1];
		s_currentSaveRecorted_URL = saveUrlData[group - 1][race - 1];
		s_currentSaveRecorted_TABLEName = saveTableData[group - 1][race - 1];
		s_currentTABLEForScore = scoreTableData[group - 1][race - 1];
	}

	public static string[] getLevelInfo(int group, int race)
	{
		// Returns a new two-element array taken from the same cell: [0] the level name, [1] its
		// country entry.
		return new string[] { levelNameData[group - 1][race - 1], levelCountryData[group - 1][race - 1] };
	}

	public static void createAssetBoundleDict()
	{
		// Starts from a new dictionary, so calling this again replaces every entry rather than
		// adding to them.
		assetBoundleDict = new Dictionary<string, string[]>();
		for (int g = 1; g <= sceneNameData.Length; g++)
		{
			for (int r = 1; r <= 6; r++)
			{
				string path = "/android/scenes/track_" + r;
				assetBoundleDict[g + "_" + r] = new string[] { assetBundlesRemotePrefix + path, "file://" + Application.streamingAssetsPath + path, sceneNameData[g - 1][r - 1] };
			}
		}
	}

	public static string[] getAssetBundleData(int group, int race, bool useLocal)
	{
		// The dictionary is built on the first request, so callers need not call
		// createAssetBoundleDict themselves.
		if (assetBoundleDict == null)
		{
			createAssetBoundleDict();
		}
		// A group or race with no built key throws KeyNotFoundException.
		string[] data = assetBoundleDict[group + "_" + race];
		// Returns [bundle URL, scene name], with the local or the remote URL picked by useLocal.
		return new string[] { useLocal ? data[1] : data[0], data[2] };
	}

	public static void BBLoadlevel(string levelName)
	{
		SceneManager.LoadScene(levelName);
	}

	public static void BBLoadlevelFromGroup(int group, int race)
	{
		// Reads the same cell as setRaceLapsData but does not call it, so the current race fields
		// keep whatever they held before.
		BBLoadlevel(sceneNameData[group - 1][race - 1]);
	}

	public static IEnumerator loadSceneFromBoudle(string url, string sceneName)
	{
		// With version 0, a bundle already cached for this URL at that version is reused instead
		// of downloaded again.
		WWW www = WWW.LoadFromCacheOrDownload(url, 0);
		yield return www;
		// On a download error the coroutine logs, shows the error panel and stops: no scene loads
		// and nothing is recorded in loadedBundles.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("loadSceneFromBoudle " + url + " : " + www.error);
			showErrorMessage("Download error : " + www.error);
			yield break;
		}
		// The bundle is recorded before the scene loads so it can later be released through Unload
		// with the same URL.
		loadedBundles[url] = www.assetBundle;
		BBLoadlevel(sceneName);
	}

	public static void Unload(string url, int version, bool unloadAllLoadedObjects)
	{
		AssetBundle bundle;
		if (loadedBundles.TryGetValue(url, out bundle))
		{
			// Unload(true) also destroys objects already loaded from the bundle; Unload(false)
			// keeps them alive.
			bundle.Unload(unloadAllLoadedObjects);
			// Removing the entry makes a second call with the same URL do nothing.
			loadedBundles.Remove(url);
		}
	}

	/// <summary>mm:ss.fff, with a minus sign before negative values.</summary>
	public static string formatTime(float seconds)
	{
		// Working in whole milliseconds of the absolute value lets rounding carry into seconds and
		// minutes: 59.9996 becomes 60000 ms and prints "01:00.000".
		int ms = (int)System.Math.Round(System.Math.Abs(seconds) * 1000.0);
		// For 75.5 seconds: ms 75500, minutes 75500 / 60000 = 1, seconds (75500 / 1000) % 60 = 15,
		// fraction 500, giving "01:15.500"; -3.25 gives "-00:03.250". Minutes are not capped, so
		// 6000 seconds gives "100:00.000".
		return string.Format(CultureInfo.InvariantCulture, "{0}{1:00}:{2:00}.{3:000}", seconds < 0 ? "-" : "", ms / 60000, (ms / 1000) % 60, ms % 1000);
	}

	public static Texture getTextureByCountryCode(string code)
	{
		// A missing resource or one that is not a Texture yields null and falls back to
		// "flags/XX"; if that is missing too, null is returned.
		Texture tex = Resources.Load("flags/" + code) as Texture;
		if (tex == null)
		{
			tex = Resources.Load("flags/XX") as Texture;
		}
		return tex;
	}

	public static Texture getSkillTexureByDoneNumber(int racesDone)
	{
		// Bands: below 5 gives 1, 5 to 14 gives 2, 15 to 29 gives 3, 30 to 49 gives 4, 50 and up
		// gives 5; 20 races loads "skill_3", and zero or negative counts load "skill_1".
		int skill = racesDone >= 50 ? 5 : racesDone >= 30 ? 4 : racesDone >= 15 ? 3 : racesDone >= 5 ? 2 : 1;
		return Resources.Load("skill_" + skill) as Texture;
	}

	public static IEnumerator checkInternetReachability()
	{
		// Any response without an error counts as reachable, whatever its body holds.
		WWW www = new WWW(phpScriptsPrefixPath);
		yield return www;
		gotInternetReachability = string.IsNullOrEmpty(www.error);
	}

	public static IEnumerator getLocalPlayerBestScore(string uniqueId, string table)
	{
		WWWForm form = new WWWForm();
		form.AddField("mytable", table);
		form.AddField("uniqueid", uniqueId);
		// Posts the score table as mytable and the player's id as uniqueid.
		WWW www = new WWW(phpScriptsPrefixPath + "getPlayerBestScore.php", form);
		yield return www;
		float best;
		// Parsed with the invariant culture and NumberStyles.Float: "83.25" gives 83.25, while a
		// network error, an empty body or text such as "83,25" gives 0.
		if (!string.IsNullOrEmpty(www.error) || !float.TryParse(www.text, NumberStyles.Float, CultureInfo.InvariantCulture, out best))
		{
			best = 0f;
		}
		// Written on every call, so a failed fetch also replaces an earlier good best score with
		// 0.
		f_currentLocalPlayerBestScore = best;
	}

	public static IEnumerator setCustomLogo(RawImage image, string uniqueId, bool isLocal)
	{
		// The logo is fetched as logos/<uniqueId>.png under phpScriptsPrefixPath.
		WWW www = new WWW(phpScriptsPrefixPath + "logos/" + uniqueId + ".png");
		yield return www;
		if (string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			image.texture = www.texture;
		}
		else if (!isLocal)
		{
			// On failure a local player's image keeps whatever texture it had; any other player's
			// image is hidden.
			image.gameObject.SetActive(false);
		}
	}

	public static IEnumerator setCustomLogoOnMesh(MeshRenderer mesh, string uniqueId)
	{
		WWW www = new WWW(phpScriptsPrefixPath + "logos/" + uniqueId + ".png");
		yield return www;
		if (string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			// Renderer.material hands this renderer its own material instance, so the logo changes
			// only this mesh.
			mesh.material.mainTexture = www.texture;
		}
		else
		{
			// On failure the whole renderer is switched off instead of showing the material
			// without a logo.
			mesh.enabled = false;
		}
	}

	private static void showErrorMessage(string message)
	{
		// Needs an active object named _EventMessageController (GameObject.Find skips inactive
		// ones) whose EventMessageController has ErrorMessageContainer set, as MainMenuScene.Build
		// makes it; if any link is missing this throws NullReferenceException.
		GameObject containerError = GameObject.Find("_EventMessageController").GetComponent<EventMessageController>().ErrorMessageContainer;
		// The container starts hidden, which is why it is reached through the stored reference
		// rather than by Find, and it is shown before its text is set.
		containerError.SetActive(true);
		// FindChild looks among the container's children by name, so a label named TextErrorPrefix
		// with a Text must sit directly under it.
		containerError.transform.FindChild("TextErrorPrefix").GetComponent<Text>().text = message;
	}

	/// <summary>
	/// Each of these three wrappers passes one fixed text to showErrorMessage, so they share its
	/// scene requirements.
	/// </summary>
	public static void errorOnCheckingRegularRace()
	{
		showErrorMessage("Race not valid: checkpoints missed or out of track!");
	}

	public static void networkErrorOnPostScore()
	{
		showErrorMessage("Network error: the score server could not be reached!");
	}

	public static void networkErrorOnWebUpload()
	{
		showErrorMessage("Network error: your race could not be uploaded!");
	}

	public static void networkSuccesUploadGhostData()
	{
		// Needs an object tagged GameController; DontRequireReceiver only silences a missing
		// gotResultForWebUpload method, not a missing object.
		GameObject.FindGameObjectWithTag("GameController").SendMessage("gotResultForWebUpload", true, SendMessageOptions.DontRequireReceiver);
	}

	public static void networkSuccesDownloadedGhostData()
	{
		// GameObject.Find returns only active objects, so an already hidden container is skipped
		// by the null check.
		GameObject _loadingContainer = GameObject.Find("loadingContainer");
		if (_loadingContainer)
		{
			_loadingContainer.SetActive(false);
		}
		// Expects the GameController object to carry a BBGameController with ButtonSTART_RACE set;
		// the start button is shown only after the loading container has been hidden.
		GameObject.FindGameObjectWithTag("GameController").GetComponent<BBGameController>().ButtonSTART_RACE.SetActive(true);
	}
}
