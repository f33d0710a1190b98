/*
 * Parses the race number out of a level button's name, picks that race's score table for the given
 * group, asks the server for its best rows and writes them one per line into the list text, or
 * writes the error when the request fails.
 */
using System.Collections;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the best times of one race, fetched from the server, in its list text.
/// </summary>
public class rankingListUpdate : MonoBehaviour
{
	public Text TextRankingList;
	private const int rankingLimit = 20;

	/// <summary>
	/// levelButtonName is "ButtonChoseLevel_&lt;race&gt;#"; the table is the race's global score table.
	/// </summary>
	public void gotSelectedForRanking(string levelButtonName, int group)
	{
		// For "ButtonChoseLevel_3#" this gives "3"; with group 2 the table index is (2 - 1) * 6 +
		// 3 - 1 = 8.
		string raceText = levelButtonName.Substring(levelButtonName.IndexOf('_') + 1).TrimEnd('#');
		int race = int.Parse(raceText);
		string table = BBStaticVariableConst._keepingScoreTablenaneList[(group - 1) * 6 + race - 1];
		StartCoroutine(getRanking(table));
	}

	private IEnumerator getRanking(string table)
	{
		WWWForm form = new WWWForm();
		form.AddField("mytable", table);
		form.AddField("limit", rankingLimit);
		WWW www = new WWW(BBStaticVariableConst.phpScriptsPrefixPath + "getBestFewPlayersScore.php", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			TextRankingList.text = "Ranking not available : " + www.error;
			yield break;
		}
		StringBuilder list = new StringBuilder();
		// The part before the first '#' is skipped; each later row splits on ':' and is dropped
		// unless it has at least five fields and a third one that parses as a float.
		string[] rows = www.text.Split('#');
		for (int i = 1; i < rows.Length; i++)
		{
			string[] row = rows[i].Split(':');
			float score;
			if (row.Length < 5 || !float.TryParse(row[2], NumberStyles.Float, CultureInfo.InvariantCulture, out score))
			{
				continue;
			}
			list.AppendLine(row[0] + ". " + row[1] + "  " + BBStaticVariable.formatTime(score) + "  " + row[3]);
		}
		TextRankingList.text = list.ToString();
	}
}
