/*
 * Shows the final results. Start sorts MainManager's score list ascending by score and then
 * reverses it, so the highest score comes first. It drops entries with team -1 and hands the
 * ranking to the podium. Each score and name is then written to the matching text slot, with the
 * name tinted by its team colour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PodiumGUI : MonoBehaviour {

	/// <summary>
	/// Orders by score ascending; List.Sort is unstable, so tied players keep no guaranteed order.
	/// </summary>
	private class sortByScores : IComparer<PlayerObject> 
	{
		int IComparer<PlayerObject>.Compare(PlayerObject _objA, PlayerObject _objB)
		{
			int scoreA = _objA.score;
			int scoreB = _objB.score;
			return scoreA.CompareTo(scoreB);
		}
	}

	public Text _1st;
	public Text _2nd;
	public Text _3rd;
	public Text _4th;
	
	public Text _1st_name;
	public Text _2nd_name;
	public Text _3rd_name;
	public Text _4th_name;

	public Text[] playerScores;
    public Text[] PlayerNames;

    void Start ()
	{
        List<PlayerObject> data = MainManager.instance.playerScoresData;
        // The list is sorted in place, so MainManager's own data is left in this order.
        data.Sort(new sortByScores());
        data.Reverse();
        List<PlayerObject> players = new List<PlayerObject>();
        foreach(PlayerObject item in data)
        {
            if(item.team != -1)
            {
                players.Add(item);
            }           
        }
        Podium.instance.CreatePodiumPlayers(players);
        UpdateScoreScreen(players);   
	}

    public void UpdateScoreScreen(List<PlayerObject> players)
    {
        int i = 0;
        foreach (PlayerObject item in players)
        {
            // The ranking's length must not exceed either text array, or the index goes out of
            // range.
            playerScores[i].text = item.score.ToString();
            PlayerNames[i].text = item.name.ToString();
            PlayerNames[i].color = SelectColor(item.team);
            i++;
        }
    }

    public Color SelectColor(int teamId)
    {
        return GameData.TEAM_COLORS[teamId];
    }
}
