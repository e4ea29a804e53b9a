/*
 * Runs one round on every client, while the master client alone makes the seat, bot, timer and
 * end-of-round decisions. Players join the static PlayerObjectStore only on the master, here and
 * when others connect. StartGame sends RpcStartGame to all, which sets gameStarted, and the next
 * FixedUpdate spawns each client's own character. Every fixed step advances a shared frame
 * counter, which the master uses to broadcast whole seconds left and, at the end, to start
 * EndGameRoutine. That routine sends the scores to everyone, then ends the round on the other
 * clients first and on itself last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;
using ExitGames.Client.Photon;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;


public class GameManager : PunBehaviour, IGameManager
{
    private static GameManager _instance;

    public GameObject[] spawnPositions;

    private int localFrame;
    private int gameStartedFrame;

    private bool spawnedLocalPlayer;
    private bool gameStarted;

    private float lastLobbyUpdate;

    private GameManager()
    {
    }

    /// <summary>
    /// Round length in fixed steps. For example, a 180 s round at a 0.02 s step gives 9000 frames.
    /// </summary>
    private int roundFrameDuration
    {
        get { return (int)(GameData.roundDuration / Time.fixedDeltaTime); }
    }

    public delegate void ShowLobbyPictureHandler(int teamId, int classId);

    public delegate void TimeUpdateHandler(int secondsLeft);

    public delegate void ScoreUpdateHandler(int score, int team);

    public delegate void CombatLogUpdateHandler(string player1, string player2, int team1, int team2, short abilityId);

    public static event ShowLobbyPictureHandler ShowLobbyPictureAction;
    public static event TimeUpdateHandler TimeUpdateAction;
    public static event ScoreUpdateHandler ScoreUpdateAction;
    public static event CombatLogUpdateHandler CombatLogUpdateAction;

    public static GameManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return _instance;
        }
    }

    void OnEnable()
    {
        // Both subscribers read this component's counter, so their frame numbers come from the
        // same count FixedUpdate advances.
        PlayerInput.GetLocalFrameAction += getLocalFrame;
        Ability.GetLocalFrameAction += getLocalFrame;
    }

    void OnDisable()
    {
        PlayerInput.GetLocalFrameAction -= getLocalFrame;
        Ability.GetLocalFrameAction -= getLocalFrame;
    }

    // Use this for initialization
    void Start()
    {
        localFrame = 0;

        // The store is static and outlives scenes, so it is emptied before this round's players
        // are added.
        PlayerObjectStore.ClearPlayers();

        // The master adds itself with team 0, which matches what FindEmptyTeamFFA returns on the
        // just-cleared store. Later joiners are added in PhotonPlayerConnectedProcedure.
        if (PhotonNetwork.isMasterClient)
        {
            //SETUP MASTER CLIENT MANUALLY
            Hashtable props = new Hashtable();
            props.Add("t", 0); //TEAM
            props.Add("c", GameData.characterClass); //Character
            PhotonNetwork.player.SetCustomProperties(props);
            PlayerObjectStore.CreatePlayer(PhotonNetwork.masterClient, GameData.characterClass);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            PlayerObjectStore.DebugPlayerList();
        }
    }

    // Update is called once per fixed frame
    void FixedUpdate()
    {
        //Lobby update players console
        if (!gameStarted && lastLobbyUpdate + 1 < Time.time)
        {
            // About once a second before the round starts, each player that already has both the
            // "t" and "c" properties is reported to the lobby listeners. Players missing either
            // are skipped until a later pass.
            foreach (PhotonPlayer player in PhotonNetwork.playerList)
            {
                if (player.customProperties.ContainsKey("t") && player.customProperties.ContainsKey("c"))
                {
                    if (ShowLobbyPictureAction != null)
                        ShowLobbyPictureAction((int)player.customProperties["t"], (short)player.customProperties["c"]);
                }
            }
            lastLobbyUpdate = Time.time;
        }

        //Start playing when host presses the button
        //all players will have this bool set to true through RPCStartGame
        if (gameStarted && !spawnedLocalPlayer)
        {
            // The flag is set first so each client spawns once. Only the host then adds bots to
            // fill four seats.
            spawnedLocalPlayer = true;
            SpawnLocalPlayer();
            if (PhotonNetwork.isMasterClient)
            {
                SpawnMissingAIPlayers();
            }
        }

        // The counter advances every fixed step on every client, before and after the start;
        // getLocalFrame and getServerFrame both return it.
        localFrame++;

        //End game after round time is up
        if (PhotonNetwork.isMasterClient && gameStarted)
        {            
            // Example: a round started at frame 1200 with 9000 round frames ends when localFrame
            // reaches 10200. Clearing gameStarted stops this block from starting the routine
            // again.
            if (localFrame >= roundFrameDuration + gameStartedFrame)
            {
                gameStarted = false;
                StartCoroutine(EndGameRoutine());
            }
            // Seconds left are broadcast whenever the remaining frames make whole seconds. At 0.02
            // s a second is 50 frames, so 4500 frames left sends 90, and 0 at the final frame is
            // not sent.
            if ((roundFrameDuration + gameStartedFrame - localFrame) % (int)(1 / Time.fixedDeltaTime) == 0)
            {
                int secondsLeft = (roundFrameDuration + gameStartedFrame - localFrame) / (int)(1 / Time.fixedDeltaTime);
                if (secondsLeft > 0)
                    photonView.RPC("RpcUpdateTimer", PhotonTargets.All, secondsLeft);
            }
        }
    }

    private IEnumerator EndGameRoutine()
    {
        // Every store entry is packed into parallel arrays, one index per player, so the record
        // fields can travel as RPC parameters.
        PlayerObject[] playerObjects = PlayerObjectStore.GetAllPlayers();
        int[] playerScores = new int[PlayerObjectStore.playerCount];
        int[] playerClasses = new int[PlayerObjectStore.playerCount];
        int[] playerTeams = new int[PlayerObjectStore.playerCount];
        string[] playerNames = new string[PlayerObjectStore.playerCount];
        int[] playerSkins = new int[PlayerObjectStore.playerCount];
        int[] playerHelmets = new int[PlayerObjectStore.playerCount];
        int[] playerWeapons = new int[PlayerObjectStore.playerCount];
        bool[] playerAI = new bool[PlayerObjectStore.playerCount];

        for (int i = 0; i < playerObjects.Length; i++)
        {
            playerScores[i] = playerObjects[i].score;
            playerClasses[i] = playerObjects[i].characterClass;
            playerTeams[i] = playerObjects[i].team;
            playerNames[i] = playerObjects[i].name;
            playerSkins[i] = playerObjects[i].skinId;
            playerHelmets[i] = playerObjects[i].helmetId;
            playerWeapons[i] = playerObjects[i].weaponId;
            playerAI[i] = playerObjects[i].isBot;
        }

        photonView.RPC("RpcSaveScores", PhotonTargets.All, playerScores, playerClasses, playerTeams, playerNames, playerSkins, playerHelmets, playerWeapons, playerAI);

        Analytics.CustomEvent("RoundDone", new Dictionary<string, object>
        {
            {"classes", playerClasses },
            {"score", playerScores },
            {"teams", playerTeams }
        });

        Analytics.CustomEvent("RoundEnd", new Dictionary<string, object>
        {
            {"end: ", Time.time}
        });
        
        // Waits 32 fixed steps after the scores RPC before ending the other clients' round. It
        // then waits 64 more before the host ends its own round, so the host is still connected
        // while that RPC goes out.
        for (int i=0; i<32; i++)
        {
            yield return new WaitForFixedUpdate();
        }
        
        photonView.RPC("RpcEndRound", PhotonTargets.OthersBuffered);
        for (int i = 0; i < 64; i++)
        {
            yield return new WaitForFixedUpdate();
        }

        // The host ends its own round by a direct call rather than through the RPC.
        RpcEndRound();
    }

    [PunRPC]
    public void RpcSaveScores(int[] playerScores, int[] playerClasses, int[] playerTeams, string[] playerNames, int[] playerSkins, int[] playerHelmets, int[] playerWeapons, bool[] playerAI)
    {
        // Rebuilds records on each receiver from the parallel arrays, which must all be at least
        // as long as playerScores. Only the sent fields are set, so character, photonView and
        // photonPlayer stay null.
        List<PlayerObject> playerObjects = new List<PlayerObject>();
        for (int i = 0; i < playerScores.Length; i++)
        {
            PlayerObject p = new PlayerObject();
            p.score = playerScores[i];
            p.characterClass = playerClasses[i];
            p.team = playerTeams[i];
            p.name = playerNames[i];
            p.skinId = playerSkins[i];
            p.helmetId = playerHelmets[i];
            p.weaponId = playerWeapons[i];
            p.isBot = playerAI[i];
            playerObjects.Add(p);
        }
        MainManager.instance.SaveScores(playerObjects);
    }

    [PunRPC]
    public void RpcEndRound()
    {
        // Each client disconnects and loads the final score scene. The scores were handed to
        // MainManager earlier by RpcSaveScores.
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("FinalScore");
    }
    
    public int getLocalFrame()
    {
        return localFrame;
    }

    public int getServerFrame()
    {
        return localFrame;
    }

    public Vector3 GetNextSpawnPosition()
    {
        // Int Random.Range excludes the upper bound, so any index of the array can be picked.
        return spawnPositions[Random.Range(0, spawnPositions.Length)].transform.localPosition;
    }

    public GameObject SpawnLocalPlayer()
    {
        // Team falls back to 0 if "t" has not arrived yet. It also picks the spawn point, so
        // spawnPositions needs an entry for every team index.
        int team = 0;
        if (PhotonNetwork.player.customProperties.ContainsKey("t"))
            team = (int)PhotonNetwork.player.customProperties["t"];

        int characterClass = GameData.characterClass;
        // Cosmetic choices are stored per class. PlayerPrefs.GetInt returns 0 for a missing key,
        // so unset choices use index 0.
        int helmet = PlayerPrefs.GetInt("playerSelectedHelmet_" + characterClass);
        int weapon = PlayerPrefs.GetInt("playerSelectedWeapon_" + characterClass);
        int skin = PlayerPrefs.GetInt("playerSelectedSkin_" + characterClass);

        // Instantiation data travel with the object in this order: team, class, skin, helmet,
        // weapon.
        object[] datas = new object[]
        {
            team, //teamID
            characterClass, //characterID
            skin, //skinIndex
            helmet, //helmetIndex
            weapon //weaponIndex
        };

        GameObject character = null;
        // Class indexes 0 to 6 each map to one prefab. Any other value leaves character null, and
        // null is returned.
        switch (GameData.characterClass)
        {
            case 0:
                character = PhotonNetwork.Instantiate("_Lemur", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;

            case 1:
                character = PhotonNetwork.Instantiate("_SlowLoris", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;

            case 2:
                character = PhotonNetwork.Instantiate("_RedPanda", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;

            case 3:
                character = PhotonNetwork.Instantiate("_Meerkat", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;

            case 4:
                character = PhotonNetwork.Instantiate("_PolarBear", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;

            case 5:
                character = PhotonNetwork.Instantiate("_Leopard", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;

            case 6:
                character = PhotonNetwork.Instantiate("_Echidnas", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;
        }

        return character;
    }

    public void SpawnMissingAIPlayers()
    {
        // Fills seats up to four. With one real player, three bots are made, each taking the
        // lowest team free among everyone and the lowest class nobody uses.
        int missingPlayers = 4 - PlayerObjectStore.realPlayerCount;
        for (int i = 0; i < missingPlayers; i++)
        {
            PlayerObject aiPlayer = PlayerObjectStore.CreateAIPlayer();
            GameObject character = SpawnAIPlayer(aiPlayer.team, aiPlayer.characterClass);
            aiPlayer.character = character;
        }
    }

    private void AddBot()
    {
        // Adds at most one bot per call, and only while fewer than four real players remain. It is
        // called after a player leaves mid-round.
        int missingPlayers = 4 - PlayerObjectStore.realPlayerCount;
        if (missingPlayers > 0)
        {
            PlayerObject aiPlayer = PlayerObjectStore.CreateAIPlayer();
            GameObject character = SpawnAIPlayer(aiPlayer.team, aiPlayer.characterClass);
            aiPlayer.character = character;
        }
    }

    public GameObject SpawnAIPlayer(int team, int characterClass)
    {
        int level = 0;

        // AI level comes from PlayerPrefs and is 0 if never set. Bots get only team and level as
        // instantiation data.
        if (PlayerPrefs.HasKey("AISettings"))
        {
            level = PlayerPrefs.GetInt("AISettings");
        }

        object[] datas = new object[]
        {
            team, //teamID
            level, //AI level
        };

        GameObject character = null;
        // Bots are instantiated as scene objects owned by the room, so their PhotonView has no
        // owner; AddPoint handles that case. Only these four classes have prefabs, and any other
        // class returns null.
        switch (characterClass)
        {
            case (int)GameData.CHARACTER_CLASS.LEMUR:
                character = PhotonNetwork.InstantiateSceneObject("BotCharacters/_LemurBot", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;

            case (int)GameData.CHARACTER_CLASS.SLOW_LORIS:
                character = PhotonNetwork.InstantiateSceneObject("BotCharacters/_SlowLorisBot", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;

            case (int)GameData.CHARACTER_CLASS.RED_PANDA:
                character = PhotonNetwork.InstantiateSceneObject("BotCharacters/_RedPandaBot", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;

            case (int)GameData.CHARACTER_CLASS.MEERKAT:
                character = PhotonNetwork.InstantiateSceneObject("BotCharacters/_MeerkatBot", spawnPositions[team].transform.localPosition, Quaternion.identity, 0, datas);
                break;
        }

        return character;
    }

    public void StartGame()
    {
        photonView.RPC("RpcStartGame", PhotonTargets.All);
    }

    [PunRPC]
    public void RpcStartGame()
    {
        // Runs on every client. gameStartedFrame is each client's own frame when the RPC is
        // received, but only the master's values drive the round end and the timer.
        gameStarted = true;
        gameStartedFrame = localFrame;
        PowerupManager.instance.StartSpawn();
        GameGUI.instance.SetState(GameGUI.GUIState.Game);
    }

    public override void OnJoinedRoom()
    {
        // Every client publishes its chosen class as "c". Teams ("t") are set by the master.
        Hashtable props = new Hashtable();
        props.Add("c", GameData.characterClass); //Character
        PhotonNetwork.player.SetCustomProperties(props);
    }
    
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Runs on every client, and does nothing if the player is not in the store. Mid-round, the
        // master puts one bot in the leaver's place.
        PlayerObjectStore.RemovePlayer(otherPlayer);
        if (PhotonNetwork.isMasterClient && gameStarted)
            AddBot();
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            StartCoroutine(PhotonPlayerConnectedProcedure(newPlayer));
        }
    }

    /// <summary>
    /// New players are stored with class 0 and the lowest team not held by a real player, so that
    /// team may currently belong to a bot.
    /// </summary>
    public IEnumerator PhotonPlayerConnectedProcedure(PhotonPlayer newPlayer)
    {
        //SETUP NEW PLAYERS
        PlayerObject playerObject = PlayerObjectStore.CreatePlayer(newPlayer);

        if (gameStarted)
        {
            // Mid-round, any bot on the new player's team is destroyed and removed so the seat
            // passes to the human.
            RemoveBot(playerObject.team);
        }

        //SEND NEW TEAM ID
        Hashtable properties = new Hashtable();
        properties.Add("t", playerObject.team);
        newPlayer.SetCustomProperties(properties);

        //SEND RPC START GAME TO LATE COMMERS
        //for lobby, we send it automatically on start
        if (gameStarted)
        {
            // Late joiners receive RpcStartGame directly. In the lobby, StartGame later sends it
            // to all.
            photonView.RPC("RpcStartGame", newPlayer);
        }        

        // The coroutine finishes in its first step.
        yield break;
    }

    private void RemoveBot(int team)
    {
        PlayerObject[] aiPlayers = PlayerObjectStore.GetAIPlayers();
        // The loop runs over a snapshot array, so removing entries from the store inside it skips
        // none.
        for (int i = 0; i < aiPlayers.Length; i++)
        {
            if (aiPlayers[i].team == team)
            {
                //DESTROY BOT
                PhotonNetwork.Destroy(aiPlayers[i].character);
                PlayerObjectStore.RemovePlayer(aiPlayers[i]);
            }
        }
    }

    [PunRPC]
    public void RpcShowLobbyPicture(int teamId, int classId)
    {
        if (ShowLobbyPictureAction != null)
            ShowLobbyPictureAction(teamId, classId);
    }

    [PunRPC]
    public void RpcUpdateTimer(int secondsLeft)
    {
        if (TimeUpdateAction != null)
            TimeUpdateAction(secondsLeft);
    }

    public void AddPoint(PlayerStatus player1Status, PlayerStatus player2Status, short abilityId, int points)
    {
        PlayerObject player1Object;
        // A view without an owner belongs to a room-owned bot, so its record is matched by
        // GameObject against the character stored by SpawnMissingAIPlayers or AddBot.
        if (player1Status._photonView.owner != null)
        {
            player1Object = PlayerObjectStore.GetPlayer(player1Status._photonView.owner);
        }
        else
        {
            player1Object = PlayerObjectStore.GetPlayer(player1Status.gameObject);
        }
        PlayerObject player2Object;
        if (player2Status._photonView.owner != null)
        {
            player2Object = PlayerObjectStore.GetPlayer(player2Status._photonView.owner);
        }
        else
        {
            player2Object = PlayerObjectStore.GetPlayer(player2Status.gameObject);
        }
        // Player1 gains one point in this client's store. Every client then receives the new total
        // and a combat log line naming both players.
        PlayerObjectStore.AddPoint(player1Object);

        photonView.RPC("RpcUpdateScore", PhotonTargets.All, player1Object.score, player1Status.team);
        photonView.RPC("RpcUpdateCombatLog", PhotonTargets.All, player1Object.name, player2Object.name, player1Status.team, player2Status.team,
            abilityId);
    }

    [PunRPC]
    public void RpcUpdateScore(int score, int team)
    {
        if (ScoreUpdateAction != null)
            ScoreUpdateAction(score, team);
    }
    
    [PunRPC]
    public void RpcUpdateCombatLog(string player1, string player2, int team1, int team2, short abilityId)
    {
        if (CombatLogUpdateAction != null)
            CombatLogUpdateAction(player1, player2, team1, team2, abilityId);
    }
}
