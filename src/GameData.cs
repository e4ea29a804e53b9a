using System;
using UnityEngine;

[Serializable]
public class UnlockedData
{
	public int characterID = 0;
	public int assetID = 0;
	public int skinID = 0;
}

public static class GameData {
 
	// global game settings
	public static bool isDebug = true;
	public static bool isSpectatorBuild = false;
	public static bool isFreePlay = false;
	public static bool isTutorial = false;
	public static float roundDuration = 121;
	public static float respawnTime = 3;
	public static bool doScreenEffects = false;

	// character classes with bot prefabs; the value is the class id
	public enum CHARACTER_CLASS
	{
		LEMUR = 0,
		SLOW_LORIS = 1,
		RED_PANDA = 2,
		MEERKAT = 3
	}

	// character settings
	public static short characterClass = 0;
	
	/// <summary>
	/// Components are 0-255 values scaled to Unity's 0-1 range. For example, 145/255 is about
	/// 0.569.
	/// </summary>
	public static Color[] TEAM_COLORS = new Color[]
	{
		new Color(49F/255F, 145F/255F,		255F/255F),				// BLUE
		new Color(255F/255F, 65F/255F,		59F/255F),				// RED
		new Color(255F/255F, 191F/255F,		61F/255F),				// UMBER
		new Color(134F/255F, 241F/255F,		58F/255F)				// GREEN
	};
 
}
