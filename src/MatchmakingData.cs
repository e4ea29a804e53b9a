/*
 * Holds matchmaking state in static fields that any caller can read or change: local matches found
 * so far, the online match list, the player's game, mode and match choices, the host flag and the
 * joined match info.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking.Match;

public static class MatchmakingData
{
	public class LocalMatchDesc
	{
		public string name;
		public string networkAddress;
		public int networkPort;
		public float lastSeenTime;

		public LocalMatchDesc(string name, string networkAddress, int networkPort)
		{
			this.name = name;
			this.networkAddress = networkAddress;
			this.networkPort = networkPort;
			// Time.time gives the creation moment in seconds since the game started.
			this.lastSeenTime = Time.time;
		}
	}

	public static MatchInfo matchInfo;
	public static Dictionary<string, LocalMatchDesc> localMatchDict = new Dictionary<string, LocalMatchDesc>();
	public static List<LocalMatchDesc> localMatchList = new List<LocalMatchDesc>();
	public static List<MatchDesc> onlineMatchList = new List<MatchDesc>();
	public static int selectedGame;
	public static int selectedMode;
	public static int selectedMatch;
	public static bool isHost = false;

	public static float localMMStayOnList = 4f;
	public static MatchDesc selectedOnlineMatch;

	public static string gameName = "Fur Fight";
}
