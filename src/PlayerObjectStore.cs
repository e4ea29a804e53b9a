/*
 * Keeps a static list of PlayerObject records, one per human or bot, and answers lookups, counts,
 * score changes and seat and class choices over it. The list lives for the whole application, so
 * callers clear it at round start. Lookups by GameObject, PhotonPlayer or PhotonView return the
 * first match or null. Removing with a key that matches nothing changes nothing. Team and class
 * pickers scan the list and return the lowest free slot, which is how humans and bots get teams 0
 * to 3.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain per-player record. A team or class of -1 is skipped by the slot searches below.
/// </summary>
public class PlayerObject
{
    public string name;
    public GameObject character;
    public PhotonView photonView;
    public PhotonPlayer photonPlayer;
    public int score;
    public int team;
    public int characterClass;
    public bool isBot;
    public int helmetId;
    public int weaponId;
    public int skinId;
}

public static class PlayerObjectStore
{
    /// <summary>
    /// Shared by all callers for the application's lifetime. Entries stay in insertion order, which
    /// GetAllPlayers, and so the end-of-round arrays, keep.
    /// </summary>
    private static List<PlayerObject> players = new List<PlayerObject>();

    public static PlayerObject CreatePlayer(PhotonPlayer player)
    {
        // This overload stores class 0.
        return CreatePlayer(player, 0);
    }

    public static PlayerObject CreatePlayer(PhotonPlayer player, int characterClass)
    {
        PlayerObject newPlayer = new PlayerObject();

        newPlayer.isBot = false;
        newPlayer.photonPlayer = player;
        newPlayer.name = player.name;
        newPlayer.characterClass = characterClass;
        // Only real players count when picking the team, so a human may get a team a bot already
        // holds.
        newPlayer.team = FindEmptyTeamFFA();

        players.Add(newPlayer);

        return newPlayer;
    }

    public static PlayerObject CreateAIPlayer()
    {
        PlayerObject newPlayer = new PlayerObject();
        newPlayer.isBot = true;
        // Takes the lowest class index no stored player uses.
        newPlayer.characterClass = RandomMissingClass();

        // Only these four classes get a name; for any other class the name stays null.
        switch (newPlayer.characterClass)
        {
            case (int)GameData.CHARACTER_CLASS.LEMUR:
                newPlayer.name = "Lemur";
                break;

            case (int)GameData.CHARACTER_CLASS.SLOW_LORIS:
                newPlayer.name = "SlowLoris";
                break;

            case (int)GameData.CHARACTER_CLASS.RED_PANDA:
                newPlayer.name = "RedPanda";
                break;

            case (int)GameData.CHARACTER_CLASS.MEERKAT:
                newPlayer.name = "Meerkat";
                break;
        }

        // Bots take the lowest team free among everyone, humans and bots.
        newPlayer.team = FindEmptyTeamFFAAI();

        players.Add(newPlayer);

        return newPlayer;
    }

    public static void RemovePlayer(PhotonPlayer player)
    {
        // An unmatched player makes GetPlayer return null, and removing null leaves the list as it
        // was.
        players.Remove(GetPlayer(player));
    }

    public static void RemovePlayer(PhotonView playerPhotonView)
    {
        players.Remove(GetPlayer(playerPhotonView));
    }

    public static void RemovePlayer(GameObject playerCharacter)
    {
        players.Remove(GetPlayer(playerCharacter));
    }

    public static void RemovePlayer(PlayerObject playerObject)
    {
        players.Remove(playerObject);
    }

    public static void ClearPlayers()
    {
        players.Clear();
    }

    public static PlayerObject GetPlayer(GameObject playerCharacter)
    {
        return players.Find(x => x.character == playerCharacter);
    }

    public static PlayerObject GetPlayer(PhotonPlayer player)
    {
        return players.Find(x => x.photonPlayer == player);
    }

    public static PlayerObject[] GetPlayers(int team)
    {
        return players.FindAll(x => x.team == team).ToArray();
    }

    public static PlayerObject GetPlayer(PhotonView playerPhotonView)
    {
        return players.Find(x => x.photonView == playerPhotonView);
    }

    public static PlayerObject[] GetRealPlayers()
    {
        return players.FindAll(x => x.isBot == false).ToArray();
    }

    public static PlayerObject[] GetAIPlayers()
    {
        return players.FindAll(x => x.isBot == true).ToArray();
    }

    public static PlayerObject[] GetAllPlayers()
    {
        return players.ToArray();
    }

    public static void AddPoint(PlayerObject playerObject)
    {
        playerObject.score += 1;
    }

    public static void AddPoints(PlayerObject playerObject, int points)
    {
        playerObject.score += points;
    }

    public static void SetPoints(PlayerObject playerObject, int points)
    {
        playerObject.score = points;
    }

    /// <summary>
    /// This overload and the PhotonPlayer and GameObject ones need the player to be in the store. A
    /// failed lookup returns null, and the score access then throws a NullReferenceException.
    /// </summary>
    public static void AddPoint(PhotonView playerPhotonView)
    {
        GetPlayer(playerPhotonView).score += 1;
    }

    public static void AddPoints(PhotonView playerPhotonView, int points)
    {
        GetPlayer(playerPhotonView).score += points;
    }

    public static void SetPoints(PhotonView playerPhotonView, int points)
    {
        GetPlayer(playerPhotonView).score = points;
    }

    public static void AddPoint(PhotonPlayer player)
    {
        GetPlayer(player).score += 1;
    }

    public static void AddPoints(PhotonPlayer player, int points)
    {
        GetPlayer(player).score += points;
    }

    public static void SetPoints(PhotonPlayer player, int points)
    {
        GetPlayer(player).score = points;
    }

    public static void AddPoint(GameObject playerCharacter)
    {
        GetPlayer(playerCharacter).score += 1;
    }

    public static void AddPoints(GameObject playerCharacter, int points)
    {
        GetPlayer(playerCharacter).score += points;
    }

    public static void SetPoints(GameObject playerCharacter, int points)
    {
        GetPlayer(playerCharacter).score = points;
    }

    public static void ResetAllPoints()
    {
        for (int i = 0; i < players.Count; i++)
        {
            players[i].score = 0;
        }
    }

    /// <summary>
    /// Counts humans and bots alike; it sizes the end-of-round arrays.
    /// </summary>
    public static int playerCount
    {
        get { return players.Count; }
    }

    public static int realPlayerCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].isBot == false)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public static int AIPlayerCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].isBot)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public static int FindEmptyTeamFFAAI()
    {
        // Teams must lie in -1..3: -1 is skipped and any other value indexes the four slots.
        // Example: humans on 0 and 2 give bots 1, then 3. Returns -1 when all four slots are
        // taken.
        bool[] takenTeams = new bool[4];

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].team != -1)
                takenTeams[players[i].team] = true;
        }

        for (int i = 0; i < takenTeams.Length; i++)
        {
            if (takenTeams[i] == false)
            {
                return i;
            }
        }

        return -1;
    }

    public static int FindEmptyTeamFFA()
    {
        bool[] takenTeams = new bool[4];
        // Only humans count here. With a human on 0 and bots on 1 to 3, a new human gets 1.
        PlayerObject[] realPlayers = GetRealPlayers();

        for (int i = 0; i < realPlayers.Length; i++)
        {
            if (realPlayers[i].team != -1)
                takenTeams[realPlayers[i].team] = true;
        }

        for (int i = 0; i < takenTeams.Length; i++)
        {
            if (takenTeams[i] == false)
            {
                return i;
            }
        }

        return -1;
    }

    public static int RandomMissingClass()
    {
        // Seven class slots, so stored classes must lie in -1..6. With classes 0 and 2 in use the
        // result is 1, and 3 on the next call. Returns 0 when all seven are used.
        bool[] takenClasses = new bool[7];

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].characterClass != -1)
                takenClasses[players[i].characterClass] = true;
        }

        for (int i = 0; i < takenClasses.Length; i++)
        {
            if (takenClasses[i] == false)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Logs each entry's name and team between separator lines; GameManager calls it when D is
    /// pressed.
    /// </summary>
    public static void DebugPlayerList()
    {
        Debug.Log("---------------------------");
        for (int i = 0; i < players.Count; i++)
        {
            Debug.Log(players[i].name + " - " + players[i].team);
        }
        Debug.Log("---------------------------");
    }
}
