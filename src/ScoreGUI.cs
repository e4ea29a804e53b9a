/*
 * Shows a four-place score screen. The instance property finds the scene's ScoreGUI on first use.
 * Awake looks up the canvas and four Text fields by child path, then hides the canvas.
 * UpdateScoreScreen shows the canvas, ranks scores from highest to lowest, and writes the top
 * four, each coloured by its team.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScoreGUI : MonoBehaviour {

	private static ScoreGUI _instance;

	private Canvas _scoreScreen;
	private Text _1st;
	private Text _2nd;
	private Text _3rd;
	private Text _4th;

	public static ScoreGUI instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(ScoreGUI)) as ScoreGUI;
			}

			return _instance;
		}
	}

	void Awake() {

		_scoreScreen = transform.Find("ScoreScreen").GetComponent<Canvas>();
		_1st = transform.Find("ScoreScreen/1st").GetComponent<Text>();
		_2nd = transform.Find("ScoreScreen/2nd").GetComponent<Text>();
		_3rd = transform.Find("ScoreScreen/3rd").GetComponent<Text>();
		_4th = transform.Find("ScoreScreen/4th").GetComponent<Text>();

		Hide();
	}

	public void Hide() {
		_scoreScreen.enabled = false;
	}

	public void Show() {
		_scoreScreen.enabled = true;
	}

	public void Close() {
		Debug.Log("Close");
		Hide();
	}

	public void UpdateScoreScreen(int[] scores, string[] names) {
		Show();

		List<int[]> scoreList = new List<int[]>();

		for (int i = 0; i < scores.Length; i++) {
			// Each entry pairs a score with its team index; scores [3,7,1,5] sort to {7,1}, {5,3},
			// {3,0}, {1,2}.
			scoreList.Add(new int[]{scores[i], i});
		}
		// Sorts in descending order; List.Sort is not stable, so the order of tied scores is not
		// fixed.
		scoreList.Sort((x, y) => y[0].CompareTo(x[0]));

		// Reads entries 0 to 3, so at least four scores are required.
		_1st.text = scoreList[0][0].ToString();
		_1st.color = SelectColor(scoreList[0][1]);

		_2nd.text = scoreList[1][0].ToString();
		_2nd.color = SelectColor(scoreList[1][1]);

		_3rd.text = scoreList[2][0].ToString();
		_3rd.color = SelectColor(scoreList[2][1]);

		_4th.text = scoreList[3][0].ToString();
		_4th.color = SelectColor(scoreList[3][1]);
	}

	public Color SelectColor(int teamId) {
		// The team index picks the entry from GameData.TEAM_COLORS.
		return GameData.TEAM_COLORS[teamId];
	}
}
