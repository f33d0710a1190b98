/*
 * Holds fixed settings for the race game's race slots: lap counts, two-digit slot ids, array
 * sizes, server script and asset bundle prefixes, table names, level titles, country codes and
 * scene names. Slots come as a base set of six followed by numbered groups of six, and most
 * per-slot constants exist once per slot. Most members are protected const, so they are reachable
 * from derived classes, while the prefixes and score table names are public. The only runtime
 * state is two public static string arrays, which stay null until inizialazeArrayData fills them,
 * so that call must come before either list is indexed.
 */
using UnityEngine;

public class BBStaticVariableConst
{
	/// <summary>
	/// The prefix ends in a slash, so the saveRecorted URL constants below append a bare script
	/// file name to it. Because these are const, their values are copied into calling code when it
	/// is compiled, so callers in other assemblies must be rebuilt to see a change here.
	/// </summary>
	public const string phpScriptsPrefixPath = "http://www.gameserver.example/formulaworldchallenge_2/";
	/// <summary>
	/// Unlike the script prefix, this one has no trailing slash, so whatever is appended to it has
	/// to supply its own separator.
	/// </summary>
	public const string assetBundlesRemotePrefix = "http://www.gameserver.example/formulaworldchallenge_2/bundles4";

	/// <summary>
	/// Lap counts per slot. Names without a second number (i_Race_Idx_1 to _6) are the base set,
	/// and names like i_Race_Idx_4_3 are group 4, slot 4_3. So i_Race_Idx_4_laps_val and
	/// i_Race_Idx_4_3_laps_val are different entries, with 1 and 2 laps.
	/// </summary>
	protected const int i_Race_Idx_1_laps_val = 1;
	protected const int i_Race_Idx_2_laps_val = 1;
	protected const int i_Race_Idx_3_laps_val = 1;
	protected const int i_Race_Idx_4_laps_val = 1;
	protected const int i_Race_Idx_5_laps_val = 1;
	protected const int i_Race_Idx_6_laps_val = 1;
	/// <summary>
	/// Every slot in group 2 runs two laps, as does every slot in group 4. The base set and groups
	/// 3, 5 and 6 use one lap.
	/// </summary>
	protected const int i_Race_Idx_2_1_laps_val = 2;
	protected const int i_Race_Idx_2_2_laps_val = 2;
	protected const int i_Race_Idx_2_3_laps_val = 2;
	protected const int i_Race_Idx_2_4_laps_val = 2;
	protected const int i_Race_Idx_2_5_laps_val = 2;
	protected const int i_Race_Idx_2_6_laps_val = 2;
	protected const int i_Race_Idx_3_1_laps_val = 1;
	protected const int i_Race_Idx_3_2_laps_val = 1;
	protected const int i_Race_Idx_3_3_laps_val = 1;
	protected const int i_Race_Idx_3_4_laps_val = 1;
	protected const int i_Race_Idx_3_5_laps_val = 1;
	protected const int i_Race_Idx_3_6_laps_val = 1;
	protected const int i_Race_Idx_4_1_laps_val = 2;
	protected const int i_Race_Idx_4_2_laps_val = 2;
	protected const int i_Race_Idx_4_3_laps_val = 2;
	protected const int i_Race_Idx_4_4_laps_val = 2;
	protected const int i_Race_Idx_4_5_laps_val = 2;
	protected const int i_Race_Idx_4_6_laps_val = 2;
	protected const int i_Race_Idx_5_1_laps_val = 1;
	protected const int i_Race_Idx_5_2_laps_val = 1;
	protected const int i_Race_Idx_5_3_laps_val = 1;
	protected const int i_Race_Idx_5_4_laps_val = 1;
	protected const int i_Race_Idx_5_5_laps_val = 1;
	protected const int i_Race_Idx_5_6_laps_val = 1;
	/// <summary>
	/// Group 6 appears only among the lap counts. The id, array size, URL, table, title, country
	/// and scene constants in this class stop at group 5.
	/// </summary>
	protected const int i_Race_Idx_6_1_laps_val = 1;
	protected const int i_Race_Idx_6_2_laps_val = 1;
	protected const int i_Race_Idx_6_3_laps_val = 1;
	protected const int i_Race_Idx_6_4_laps_val = 1;
	protected const int i_Race_Idx_6_5_laps_val = 1;
	protected const int i_Race_Idx_6_6_laps_val = 1;

	/// <summary>
	/// Slot ids are zero-padded two-digit strings. Each group repeats the same six values "01" to
	/// "06", so an id alone does not say which group a slot belongs to, and the group has to be
	/// known separately.
	/// </summary>
	protected const string s_RaceIDX_1_val  = "01";
	protected const string s_RaceIDX_2_val  = "02";
	protected const string s_RaceIDX_3_val  = "03";
	protected const string s_RaceIDX_4_val  = "04";
	protected const string s_RaceIDX_5_val  = "05";
	protected const string s_RaceIDX_6_val  = "06";	

	protected const string s_RaceIDX_2_1_val  = "01";
	protected const string s_RaceIDX_2_2_val  = "02";
	protected const string s_RaceIDX_2_3_val  = "03";
	protected const string s_RaceIDX_2_4_val  = "04";
	protected const string s_RaceIDX_2_5_val  = "05";
	protected const string s_RaceIDX_2_6_val  = "06";

	protected const string s_RaceIDX_3_1_val  = "01";
	protected const string s_RaceIDX_3_2_val  = "02";
	protected const string s_RaceIDX_3_3_val  = "03";
	protected const string s_RaceIDX_3_4_val  = "04";
	protected const string s_RaceIDX_3_5_val  = "05";
	protected const string s_RaceIDX_3_6_val  = "06";

	protected const string s_RaceIDX_4_1_val  = "01";
	protected const string s_RaceIDX_4_2_val  = "02";
	protected const string s_RaceIDX_4_3_val  = "03";
	protected const string s_RaceIDX_4_4_val  = "04";
	protected const string s_RaceIDX_4_5_val  = "05";
	protected const string s_RaceIDX_4_6_val  = "06";

	protected const string s_RaceIDX_5_1_val  = "01";
	protected const string s_RaceIDX_5_2_val  = "02";
	protected const string s_RaceIDX_5_3_val  = "03";
	protected const string s_RaceIDX_5_4_val  = "04";
	protected const string s_RaceIDX_5_5_val  = "05";
	protected const string s_RaceIDX_5_6_val  = "06";

	/// <summary>
	/// Array sizes per slot range from 5000 to 9000 in this class. Base slot 3 has the largest at
	/// 9000, and every slot from group 3 onward uses 5000.
	/// </summary>
	protected const int i_Race_Idx_1_ArraySize_val = 6000;
	protected const int i_Race_Idx_2_ArraySize_val = 6000;
	protected const int i_Race_Idx_3_ArraySize_val = 9000;
	protected const int i_Race_Idx_4_ArraySize_val = 6500;
	protected const int i_Race_Idx_5_ArraySize_val = 7000;
	protected const int i_Race_Idx_6_ArraySize_val = 7500;	

	/// <summary>
	/// In group 2 only slots 1 and 2 differ from 5000, with 6000 and 7000.
	/// </summary>
	protected const int i_Race_Idx_2_1_ArraySize_val = 6000;
	protected const int i_Race_Idx_2_2_ArraySize_val = 7000;
	protected const int i_Race_Idx_2_3_ArraySize_val = 5000;
	protected const int i_Race_Idx_2_4_ArraySize_val = 5000;
	protected const int i_Race_Idx_2_5_ArraySize_val = 5000;
	protected const int i_Race_Idx_2_6_ArraySize_val = 5000;	

	protected const int i_Race_Idx_3_1_ArraySize_val = 5000;
	protected const int i_Race_Idx_3_2_ArraySize_val = 5000;
	protected const int i_Race_Idx_3_3_ArraySize_val = 5000;
	protected const int i_Race_Idx_3_4_ArraySize_val = 5000;
	protected const int i_Race_Idx_3_5_ArraySize_val = 5000;
	protected const int i_Race_Idx_3_6_ArraySize_val = 5000;	

	protected const int i_Race_Idx_4_1_ArraySize_val = 5000;
	protected const int i_Race_Idx_4_2_ArraySize_val = 5000;
	protected const int i_Race_Idx_4_3_ArraySize_val = 5000;
	protected const int i_Race_Idx_4_4_ArraySize_val = 5000;
	protected const int i_Race_Idx_4_5_ArraySize_val = 5000;
	protected const int i_Race_Idx_4_6_ArraySize_val = 5000;	

	protected const int i_Race_Idx_5_1_ArraySize_val = 5000;
	protected const int i_Race_Idx_5_2_ArraySize_val = 5000;
	protected const int i_Race_Idx_5_3_ArraySize_val = 5000;
	protected const int i_Race_Idx_5_4_ArraySize_val = 5000;
	protected const int i_Race_Idx_5_5_ArraySize_val = 5000;
	protected const int i_Race_Idx_5_6_ArraySize_val = 5000;		

	/// <summary>
	/// Each URL is built at compile time from the shared prefix plus the same script file name, so
	/// all of these resolve to one address. Only the saveRecorted table names further down differ
	/// per slot.
	/// </summary>
	protected const string s_RaceIDX_1_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_2_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_3_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_4_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_5_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_6_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";

	protected const string s_RaceIDX_2_1_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_2_2_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_2_3_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_2_4_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_2_5_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_2_6_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";

	protected const string s_RaceIDX_3_1_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_3_2_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_3_3_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_3_4_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_3_5_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_3_6_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";

	protected const string s_RaceIDX_4_1_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_4_2_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_4_3_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_4_4_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_4_5_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_4_6_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";

	protected const string s_RaceIDX_5_1_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_5_2_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_5_3_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_5_4_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_5_5_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";
	protected const string s_RaceIDX_5_6_saveRecorted_URL_val = phpScriptsPrefixPath + "dbdataPHP.php";	

	/// <summary>
	/// The table naming follows the slot naming: a base slot N gives "race_id_0N_data", and group G
	/// slot N gives "race_id_G_0N_data". For example, slot 3_4 gives "race_id_3_04_data".
	/// </summary>
	protected const string s_RaceIDX_1_saveRecorted_TABLEName_val = "race_id_01_data";
	protected const string s_RaceIDX_2_saveRecorted_TABLEName_val = "race_id_02_data";
	protected const string s_RaceIDX_3_saveRecorted_TABLEName_val = "race_id_03_data";
	protected const string s_RaceIDX_4_saveRecorted_TABLEName_val = "race_id_04_data";
	protected const string s_RaceIDX_5_saveRecorted_TABLEName_val = "race_id_05_data";
	protected const string s_RaceIDX_6_saveRecorted_TABLEName_val = "race_id_06_data";

	protected const string s_RaceIDX_2_1_saveRecorted_TABLEName_val = "race_id_2_01_data";
	protected const string s_RaceIDX_2_2_saveRecorted_TABLEName_val = "race_id_2_02_data";
	protected const string s_RaceIDX_2_3_saveRecorted_TABLEName_val = "race_id_2_03_data";
	protected const string s_RaceIDX_2_4_saveRecorted_TABLEName_val = "race_id_2_04_data";
	protected const string s_RaceIDX_2_5_saveRecorted_TABLEName_val = "race_id_2_05_data";
	protected const string s_RaceIDX_2_6_saveRecorted_TABLEName_val = "race_id_2_06_data";

	protected const string s_RaceIDX_3_1_saveRecorted_TABLEName_val = "race_id_3_01_data";
	protected const string s_RaceIDX_3_2_saveRecorted_TABLEName_val = "race_id_3_02_data";
	protected const string s_RaceIDX_3_3_saveRecorted_TABLEName_val = "race_id_3_03_data";
	protected const string s_RaceIDX_3_4_saveRecorted_TABLEName_val = "race_id_3_04_data";
	protected const string s_RaceIDX_3_5_saveRecorted_TABLEName_val = "race_id_3_05_data";
	protected const string s_RaceIDX_3_6_saveRecorted_TABLEName_val = "race_id_3_06_data";

	protected const string s_RaceIDX_4_1_saveRecorted_TABLEName_val = "race_id_4_01_data";
	protected const string s_RaceIDX_4_2_saveRecorted_TABLEName_val = "race_id_4_02_data";
	protected const string s_RaceIDX_4_3_saveRecorted_TABLEName_val = "race_id_4_03_data";
	protected const string s_RaceIDX_4_4_saveRecorted_TABLEName_val = "race_id_4_04_data";
	protected const string s_RaceIDX_4_5_saveRecorted_TABLEName_val = "race_id_4_05_data";
	protected const string s_RaceIDX_4_6_saveRecorted_TABLEName_val = "race_id_4_06_data";

	protected const string s_RaceIDX_5_1_saveRecorted_TABLEName_val = "race_id_5_01_data";
	protected const string s_RaceIDX_5_2_saveRecorted_TABLEName_val = "race_id_5_02_data";
	protected const string s_RaceIDX_5_3_saveRecorted_TABLEName_val = "race_id_5_03_data";
	protected const string s_RaceIDX_5_4_saveRecorted_TABLEName_val = "race_id_5_04_data";
	protected const string s_RaceIDX_5_5_saveRecorted_TABLEName_val = "race_id_5_05_data";
	protected const string s_RaceIDX_5_6_saveRecorted_TABLEName_val = "race_id_5_06_data";	

	/// <summary>
	/// Null until inizialazeArrayData runs. It then holds the 30 public score table names, indexed
	/// in the slot order described on that method.
	/// </summary>
	public static string[] _ghostScoreTableNameList;

	/// <summary>
	/// Public so other classes can use these names directly. The pattern is "race_score_idx_0N" for
	/// base slots and "race_score_idx_G_0N" for group slots.
	/// </summary>
	public const string s_RaceIDX_1_Score_TABLEName_val = "race_score_idx_01";
	public const string s_RaceIDX_2_Score_TABLEName_val = "race_score_idx_02";
	public const string s_RaceIDX_3_Score_TABLEName_val = "race_score_idx_03";
	public const string s_RaceIDX_4_Score_TABLEName_val = "race_score_idx_04";
	public const string s_RaceIDX_5_Score_TABLEName_val = "race_score_idx_05";
	public const string s_RaceIDX_6_Score_TABLEName_val = "race_score_idx_06";

	public const string s_RaceIDX_2_1_Score_TABLEName_val = "race_score_idx_2_01";
	public const string s_RaceIDX_2_2_Score_TABLEName_val = "race_score_idx_2_02";
	public const string s_RaceIDX_2_3_Score_TABLEName_val = "race_score_idx_2_03";
	public const string s_RaceIDX_2_4_Score_TABLEName_val = "race_score_idx_2_04";
	public const string s_RaceIDX_2_5_Score_TABLEName_val = "race_score_idx_2_05";
	public const string s_RaceIDX_2_6_Score_TABLEName_val = "race_score_idx_2_06";

	public const string s_RaceIDX_3_1_Score_TABLEName_val = "race_score_idx_3_01";
	public const string s_RaceIDX_3_2_Score_TABLEName_val = "race_score_idx_3_02";
	public const string s_RaceIDX_3_3_Score_TABLEName_val = "race_score_idx_3_03";
	public const string s_RaceIDX_3_4_Score_TABLEName_val = "race_score_idx_3_04";
	public const string s_RaceIDX_3_5_Score_TABLEName_val = "race_score_idx_3_05";
	public const string s_RaceIDX_3_6_Score_TABLEName_val = "race_score_idx_3_06";

	public const string s_RaceIDX_4_1_Score_TABLEName_val = "race_score_idx_4_01";
	public const string s_RaceIDX_4_2_Score_TABLEName_val = "race_score_idx_4_02";
	public const string s_RaceIDX_4_3_Score_TABLEName_val = "race_score_idx_4_03";
	public const string s_RaceIDX_4_4_Score_TABLEName_val = "race_score_idx_4_04";
	public const string s_RaceIDX_4_5_Score_TABLEName_val = "race_score_idx_4_05";
	public const string s_RaceIDX_4_6_Score_TABLEName_val = "race_score_idx_4_06";

	public const string s_RaceIDX_5_1_Score_TABLEName_val = "race_score_idx_5_01";
	public const string s_RaceIDX_5_2_Score_TABLEName_val = "race_score_idx_5_02";
	public const string s_RaceIDX_5_3_Score_TABLEName_val = "race_score_idx_5_03";
	public const string s_RaceIDX_5_4_Score_TABLEName_val = "race_score_idx_5_04";
	public const string s_RaceIDX_5_5_Score_TABLEName_val = "race_score_idx_5_05";
	public const string s_RaceIDX_5_6_Score_TABLEName_val = "race_score_idx_5_06";	

	/// <summary>
	/// Null until inizialazeArrayData runs. It is index-aligned with _ghostScoreTableNameList, and
	/// each entry is the score table name at the same index with "global_" in front.
	/// </summary>
	public static string[] _keepingScoreTablenaneList;

	/// <summary>
	/// In the base set, group 2 and group 4, the titles pair slots into tiers: slots 1–2 Easy, 3–4
	/// Med., 5–6 Hard. Groups 3 and 5 instead alternate Short on odd slots and Long on even slots.
	/// </summary>
	protected const string levelInfoNAMEFor_1_1 = "You Vs World Best - Easy Short Race";
	protected const string levelInfoNAMEFor_1_2 = "You Vs World Best - Easy Short Race";
	protected const string levelInfoNAMEFor_1_3 = "You Vs World Best - Med. Short Race";
	protected const string levelInfoNAMEFor_1_4 = "You Vs World Best - Med. Short Race";
	protected const string levelInfoNAMEFor_1_5 = "You Vs World Best - Hard Short Race";
	protected const string levelInfoNAMEFor_1_6 = "You Vs World Best - Hard Short Race";
	
	protected const string levelInfoNAMEFor_2_1 = "You Vs CPU - Easy Short Race";
	protected const string levelInfoNAMEFor_2_2 = "You Vs CPU - Easy Short Race";
	protected const string levelInfoNAMEFor_2_3 = "You Vs CPU - Med. Short Race";
	protected const string levelInfoNAMEFor_2_4 = "You Vs CPU - Med. Short Race";
	protected const string levelInfoNAMEFor_2_5 = "You Vs CPU - Hard Short Race";
	protected const string levelInfoNAMEFor_2_6 = "You Vs CPU - Hard Short Race";
	
	protected const string levelInfoNAMEFor_3_1 = "Races Group C - Short Race";
	protected const string levelInfoNAMEFor_3_2 = "Races Group C - Long Race";
	protected const string levelInfoNAMEFor_3_3 = "Races Group C - Short Race";
	protected const string levelInfoNAMEFor_3_4 = "Races Group C - Long Race";
	protected const string levelInfoNAMEFor_3_5 = "Races Group C - Short Race";
	protected const string levelInfoNAMEFor_3_6 = "Races Group C - Long Race";
	
	/// <summary>
	/// Group 4 repeats group 2's Easy/Med./Hard pairing but labels every slot as a long race, where
	/// group 2 labels them short.
	/// </summary>
	protected const string levelInfoNAMEFor_4_1 = "You Vs CPU - Easy Long Race";
	protected const string levelInfoNAMEFor_4_2 = "You Vs CPU - Easy Long Race";
	protected const string levelInfoNAMEFor_4_3 = "You Vs CPU - Med. Long Race";
	protected const string levelInfoNAMEFor_4_4 = "You Vs CPU - Med. Long Race";
	protected const string levelInfoNAMEFor_4_5 = "You Vs CPU - Hard Long Race";
	protected const string levelInfoNAMEFor_4_6 = "You Vs CPU - hard Long Race";
	
	protected const string levelInfoNAMEFor_5_1 = "Races Group E - Short Race";
	protected const string levelInfoNAMEFor_5_2 = "Races Group E - Long Race";
	protected const string levelInfoNAMEFor_5_3 = "Races Group E - Short Race";
	protected const string levelInfoNAMEFor_5_4 = "Races Group E - Long Race";
	protected const string levelInfoNAMEFor_5_5 = "Races Group E - Short Race";
	protected const string levelInfoNAMEFor_5_6 = "Races Group E - Long Race";

	/// <summary>
	/// In every group, the country codes alternate in the same way: "US" on odd slots and "EN" on
	/// even slots.
	/// </summary>
	protected const string levelInfoCOUNTRYFor_1_1 = "US";
	protected const string levelInfoCOUNTRYFor_1_2 = "EN";
	protected const string levelInfoCOUNTRYFor_1_3 = "US";
	protected const string levelInfoCOUNTRYFor_1_4 = "EN";
	protected const string levelInfoCOUNTRYFor_1_5 = "US";
	protected const string levelInfoCOUNTRYFor_1_6 = "EN";
	
	protected const string levelInfoCOUNTRYFor_2_1 = "US";
	protected const string levelInfoCOUNTRYFor_2_2 = "EN";
	protected const string levelInfoCOUNTRYFor_2_3 = "US";
	protected const string levelInfoCOUNTRYFor_2_4 = "EN";
	protected const string levelInfoCOUNTRYFor_2_5 = "US";
	protected const string levelInfoCOUNTRYFor_2_6 = "EN";
	
	protected const string levelInfoCOUNTRYFor_3_1 = "US";
	protected const string levelInfoCOUNTRYFor_3_2 = "EN";
	protected const string levelInfoCOUNTRYFor_3_3 = "US";
	protected const string levelInfoCOUNTRYFor_3_4 = "EN";
	protected const string levelInfoCOUNTRYFor_3_5 = "US";
	protected const string levelInfoCOUNTRYFor_3_6 = "EN";
	
	protected const string levelInfoCOUNTRYFor_4_1 = "US";
	protected const string levelInfoCOUNTRYFor_4_2 = "EN";
	protected const string levelInfoCOUNTRYFor_4_3 = "US";
	protected const string levelInfoCOUNTRYFor_4_4 = "EN";
	protected const string levelInfoCOUNTRYFor_4_5 = "US";
	protected const string levelInfoCOUNTRYFor_4_6 = "EN";
	
	protected const string levelInfoCOUNTRYFor_5_1 = "US";
	protected const string levelInfoCOUNTRYFor_5_2 = "EN";
	protected const string levelInfoCOUNTRYFor_5_3 = "US";
	protected const string levelInfoCOUNTRYFor_5_4 = "EN";
	protected const string levelInfoCOUNTRYFor_5_5 = "US";
	protected const string levelInfoCOUNTRYFor_5_6 = "EN";

	/// <summary>
	/// This scene name sits outside the group and slot numbering and has no per-slot counterpart.
	/// </summary>
	protected const string s_baseLevelGroupSceneName_LEARNING = "GameSceneLearning";

	/// <summary>
	/// In the base set and groups 2–4, slot N names the scene "track_N_new", so these groups share
	/// the same six scenes. For example, slot 2_5 and slot 4_5 both name "track_5_new", and only
	/// the laps, titles and tables set them apart.
	/// </summary>
	protected const string s_baseLevelGroupSceneName_1_1 = "track_1_new";
	protected const string s_baseLevelGroupSceneName_1_2 = "track_2_new";
	protected const string s_baseLevelGroupSceneName_1_3 = "track_3_new";
	protected const string s_baseLevelGroupSceneName_1_4 = "track_4_new";
	protected const string s_baseLevelGroupSceneName_1_5 = "track_5_new";
	protected const string s_baseLevelGroupSceneName_1_6 = "track_6_new";

	protected const string s_baseLevelGroupSceneName_2_1 = "track_1_new";
	protected const string s_baseLevelGroupSceneName_2_2 = "track_2_new";
	protected const string s_baseLevelGroupSceneName_2_3 = "track_3_new";
	protected const string s_baseLevelGroupSceneName_2_4 = "track_4_new";
	protected const string s_baseLevelGroupSceneName_2_5 = "track_5_new";
	protected const string s_baseLevelGroupSceneName_2_6 = "track_6_new";

	protected const string s_baseLevelGroupSceneName_3_1 = "track_1_new";
	protected const string s_baseLevelGroupSceneName_3_2 = "track_2_new";
	protected const string s_baseLevelGroupSceneName_3_3 = "track_3_new";
	protected const string s_baseLevelGroupSceneName_3_4 = "track_4_new";
	protected const string s_baseLevelGroupSceneName_3_5 = "track_5_new";
	protected const string s_baseLevelGroupSceneName_3_6 = "track_6_new";

	protected const string s_baseLevelGroupSceneName_4_1 = "track_1_new";
	protected const string s_baseLevelGroupSceneName_4_2 = "track_2_new";
	protected const string s_baseLevelGroupSceneName_4_3 = "track_3_new";
	protected const string s_baseLevelGroupSceneName_4_4 = "track_4_new";
	protected const string s_baseLevelGroupSceneName_4_5 = "track_5_new";
	protected const string s_baseLevelGroupSceneName_4_6 = "track_6_new";

	protected const string s_baseLevelGroupSceneName_5_1 = "";
	protected const string s_baseLevelGroupSceneName_5_2 = "";
	protected const string s_baseLevelGroupSceneName_5_3 = "";
	protected const string s_baseLevelGroupSceneName_5_4 = "";
	protected const string s_baseLevelGroupSceneName_5_5 = "";
	protected const string s_baseLevelGroupSceneName_5_6 = "";

	/// <summary>
	/// The empty constructor adds no state, since every member is either const or static and so is
	/// never stored per instance.
	/// </summary>
	public BBStaticVariableConst()
	{

	}

	/// <summary>
	/// Each call builds two new arrays and assigns them to the static fields. Any reference taken
	/// from an earlier call keeps pointing at the old array, and element changes made since then
	/// are not carried over.
	/// </summary>
	public static void inizialazeArrayData()
	{
		// Entries go in slot order: base slots 1–6, then groups 2, 3, 4 and 5 with slots 1–6 each,
		// 30 in all. Treating the base set as group 1, group G slot S lands at index
		// 6*(G-1)+(S-1). For example, G=3, S=4 gives 12+3 = 15, which is "race_score_idx_3_04".
		_ghostScoreTableNameList = new string[]{ 
			s_RaceIDX_1_Score_TABLEName_val, s_RaceIDX_2_Score_TABLEName_val, s_RaceIDX_3_Score_TABLEName_val, s_RaceIDX_4_Score_TABLEName_val, 
			s_RaceIDX_5_Score_TABLEName_val,  s_RaceIDX_6_Score_TABLEName_val,  s_RaceIDX_2_1_Score_TABLEName_val,  s_RaceIDX_2_2_Score_TABLEName_val,
			s_RaceIDX_2_3_Score_TABLEName_val,  s_RaceIDX_2_4_Score_TABLEName_val,  s_RaceIDX_2_5_Score_TABLEName_val,  s_RaceIDX_2_6_Score_TABLEName_val, 
			s_RaceIDX_3_1_Score_TABLEName_val,  s_RaceIDX_3_2_Score_TABLEName_val,  s_RaceIDX_3_3_Score_TABLEName_val,  s_RaceIDX_3_4_Score_TABLEName_val,  
			s_RaceIDX_3_5_Score_TABLEName_val,  s_RaceIDX_3_6_Score_TABLEName_val,
			s_RaceIDX_4_1_Score_TABLEName_val,  s_RaceIDX_4_2_Score_TABLEName_val,  s_RaceIDX_4_3_Score_TABLEName_val,  s_RaceIDX_4_4_Score_TABLEName_val, 
			s_RaceIDX_4_5_Score_TABLEName_val,  s_RaceIDX_4_6_Score_TABLEName_val,  s_RaceIDX_5_1_Score_TABLEName_val,  s_RaceIDX_5_2_Score_TABLEName_val,
			s_RaceIDX_5_3_Score_TABLEName_val,  s_RaceIDX_5_4_Score_TABLEName_val,  s_RaceIDX_5_5_Score_TABLEName_val,  s_RaceIDX_5_6_Score_TABLEName_val 
		};

		// These names are written as literals rather than built from the constants, so this list
		// and the one above must be edited together to keep the same order. At index 15, for
		// example, this list holds "global_race_score_idx_3_04", matching "race_score_idx_3_04".
		_keepingScoreTablenaneList =  new string[]{ 
			"global_race_score_idx_01", "global_race_score_idx_02", "global_race_score_idx_03", "global_race_score_idx_04", "global_race_score_idx_05",
			"global_race_score_idx_06", "global_race_score_idx_2_01", "global_race_score_idx_2_02", "global_race_score_idx_2_03", "global_race_score_idx_2_04",
			"global_race_score_idx_2_05", "global_race_score_idx_2_06", "global_race_score_idx_3_01", "global_race_score_idx_3_02", "global_race_score_idx_3_03",
			"global_race_score_idx_3_04", "global_race_score_idx_3_05", "global_race_score_idx_3_06", "global_race_score_idx_4_01", "global_race_score_idx_4_02",
			"global_race_score_idx_4_03", "global_race_score_idx_4_04", "global_race_score_idx_4_05", "global_race_score_idx_4_06", "global_race_score_idx_5_01",
			"global_race_score_idx_5_02", "global_race_score_idx_5_03", "global_race_score_idx_5_04", "global_race_score_idx_5_05", "global_race_score_idx_5_06"
		};
	}
}
