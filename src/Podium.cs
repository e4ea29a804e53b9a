/*
 * Arranges players on a podium in the scene. The List<PlayerObject> overload builds a new model
 * for each entry: a fixed look per class for bots, and the player's own skin, helmet and weapon
 * otherwise. The GameObject overloads move models that already exist. Both walk their input in
 * order and put entry n in slot n, at the slot's origin, turned 180 degrees, at scale 4. Callers
 * reach the component through the instance property, which looks it up in the scene the first
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Podium : MonoBehaviour {

    private static Podium _instance;
	public GameObject[] positions;

    private Podium()
    {
    }

	/// <summary>
	/// The scene is searched only while the cache is null, so repeated reads return the same
	/// component without another search.
	/// </summary>
	public static Podium instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(Podium)) as Podium;
			}
			return _instance;
		}
	}
    	
    public void CreatePodiumPlayers(List<PlayerObject> players)
    {
        int i = 0;
        // Slot order follows list order, so callers pass players ranked first to last; players
        // beyond positions.Length are not placed.
        foreach(PlayerObject PO in players)
        {
            if (positions.Length > i)
            {
                if(positions[i] != null)
                {
                    GameObject characterObj = null;
                    if (PO.isBot)
                    {
                        characterObj = GetAIClassObject(PO.characterClass);
                    }
                    else
                    {
                        characterObj = GetPlayerClassObject(PO.characterClass, PO.skinId, PO.helmetId, PO.weaponId);
                    }
                    characterObj.transform.parent = positions[i].transform;
                    // The world position is set first and then the local position; the second
                    // assignment decides where the model ends up, which is the slot's own origin.
                    characterObj.transform.position = Vector3.zero;
                    characterObj.transform.localPosition = Vector3.zero;
                    characterObj.transform.rotation = Quaternion.Euler(0, 180, 0);
                    characterObj.transform.localScale = new Vector3(4, 4, 4);
                    // Models built here get the animator's isIdle flag; the GameObject overloads
                    // leave animation as it is.
                    characterObj.GetComponent<Animator>().SetBool("isIdle", true);
                    i++;
                }
            }
        }
    }

    private GameObject GetPlayerClassObject(int classId, int skinId, int helmetId, int weaponId)
    {
        return CharacterFactory.instance.CreateCharacter(classId, skinId, helmetId, weaponId, null, Vector3.zero, Quaternion.identity, true);
    }

    /// <summary>
    /// Each bot class maps to fixed factory arguments, for example LEMUR to class 0, skin 0, helmet
    /// 1 and weapon 101. Any other class id yields null.
    /// </summary>
    private GameObject GetAIClassObject(int classId)
    {
        switch (classId)
        {
            case (int)GameData.CHARACTER_CLASS.LEMUR:
                return CharacterFactory.instance.CreateCharacter(0, 0, 1, 101, null, Vector3.zero, Quaternion.identity, true);
            case (int)GameData.CHARACTER_CLASS.SLOW_LORIS:
                return CharacterFactory.instance.CreateCharacter(1, 0, 2, 102, null, Vector3.zero, Quaternion.identity, true);
            case (int)GameData.CHARACTER_CLASS.RED_PANDA:
                return CharacterFactory.instance.CreateCharacter(2, 0, 3, 103, null, Vector3.zero, Quaternion.identity, true);
            case (int)GameData.CHARACTER_CLASS.MEERKAT:
                return CharacterFactory.instance.CreateCharacter(3, 0, 4, 104, null, Vector3.zero, Quaternion.identity, true);
            default:
                return null;
        }
    }

    /// <summary>
    /// The shorter overloads pad with null, and nulls are dropped before placement, so the given
    /// players fill slots from 0 with no gaps.
    /// </summary>
    public void CreatePodiumPlayers(GameObject player1)
    {
        CreatePodiumPlayers(player1, null, null, null);
    }

    public void CreatePodiumPlayers(GameObject player1, GameObject player2)
    {
        CreatePodiumPlayers(player1, player2, null, null);
    }

    public void CreatePodiumPlayers(GameObject player1, GameObject player2, GameObject player3)
    {
        CreatePodiumPlayers(player1, player2, player3, null);
    }

    public void CreatePodiumPlayers(GameObject player1, GameObject player2, GameObject player3, GameObject player4)
    {
        List<GameObject> players = new List<GameObject>();
        if (player1 != null)
        {
            players.Add(player1);
        }
        if (player2 != null)
        {
            players.Add(player2);
        }
        if (player3 != null)
        {
            players.Add(player3);
        }
        if (player4 != null)
        {
            players.Add(player4);
        }
        int i = 0;
        foreach (GameObject player in players)
        {
            if (positions.Length > i)
            {
                if (positions[i] != null)
                {
                    player.transform.parent = positions[i].transform;
                    player.transform.position = Vector3.zero;
                    player.transform.localPosition = Vector3.zero;
                    player.transform.rotation = Quaternion.Euler(0, 180, 0);
                    player.transform.localScale = new Vector3(4, 4, 4);
                    i++;
                }
            }
        }
    }
}
