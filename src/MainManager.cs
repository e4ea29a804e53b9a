/*
 * Keeps one persistent game manager that runs startup, PlayFab sign-in and Photon room setup. On a
 * first run Start writes default preferences and loads the animatic scene, whose end opens an
 * offline one-player tutorial room. When a player name is stored, Start logs in instead. A
 * successful login renames the player and fetches title data, and the network component is asked
 * to connect only if that data allows it. Quick play joins a random room and creates a four-player
 * room when none is found. Update retries the connection once tryReconnect is set and the menu
 * scene is active, and pausing the app disconnects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;

public class MainManager : Photon.PunBehaviour
{
    /// <summary>
    /// Cached singleton, set in Awake or by the first lookup through instance.
    /// </summary>
    private static MainManager _instance;

    private FFNetworkManager _networkManager;

    public GameState currentGameState;

    /// <summary>
    /// Set from the login result.
    /// </summary>
    private string PlayFabId;
    private PlayFabManager _playFabManager;

    [HideInInspector] public bool isOnlineGame;
    [HideInInspector]
    public bool isHost;
    [HideInInspector]
    public bool isFreePlay;
    [HideInInspector]
    public bool isSpectatorMode;

    [HideInInspector]
    public bool isTutorial;
    [HideInInspector]
    public List<PlayerObject> playerScoresData;

    [HideInInspector]
    public List<int[]> playerInstantiationData;

    /// <summary>
    /// Set by StartFirstTutorial and cleared by TutorialDisconect.
    /// </summary>
    public bool isFirstTutorial;
    /// <summary>
    /// Polled each frame by Update and cleared after one Connect call, so each time it is set gives
    /// one reconnect attempt.
    /// </summary>
    public bool tryReconnect;

    /// <summary>
    /// Compared with the title data entry VersionAndroid: a remote 16 is above 15 and blocks
    /// connecting, while a remote 15 lets it go on.
    /// </summary>
    private int currentVersion = 15;
    private string playFabCustomMsg = string.Empty;


    public enum GameState
    {
        Start,
        Menu,
        ConnectLocal,
        ConnectOnline,
        HostLocal,
        HostOnline,
        RoundStart,
        Round,
        RoundEnd,
        ScoreScreen,
        Tutorial
    }

    MainManager()
    {

    }

    /// <summary>
    /// Falls back to a scene search while nothing is cached, and returns null if no MainManager
    /// exists in the loaded scenes.
    /// </summary>
    public static MainManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MainManager)) as MainManager;
            }

            return _instance;
        }
    }



    /// <summary>
    /// Keeps this object across scene loads; if another instance is already cached, this copy
    /// destroys its GameObject so only one manager stays, else it becomes the instance.
    /// </summary>
    private void Awake()
    {

        DontDestroyOnLoad(this);

        if (_instance != null && _instance != this)
        {
            DestroyObject(gameObject);
        }
        else
        {
            _instance = this;
        }

        // In debug builds the FMOD audio is wrapped in the debug decorator before it is
        // registered, so callers use the same IAudio either way.
        Locator.Initialize();
        IAudio audio = new FMODAudio();
        Locator.provide(GameData.isDebug ? new DebugAudioDecorator(audio) : audio);

        PlayFabSettings.TitleId = "YOUR_TITLE_ID";

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Both components are read from this GameObject; GetComponent gives null if one is absent,
        // and later Connect or Disconnect calls depend on the network one.
        _networkManager = GetComponent<FFNetworkManager>();
        _playFabManager = GetComponent<PlayFabManager>();


    }

    private void Start()
    {

        if (PlayerPrefs.HasKey("playerName"))
        {
            Login(PlayerPrefs.GetString("playerName"));
        }

        // GetInt returns 0 for a missing key, so a fresh install counts as a first run, and
        // storing 1 stops this block from running again.
        int hasPlayed = PlayerPrefs.GetInt("HasPlayed");
        if (hasPlayed == 0)
        {
            PlayerPrefs.SetInt("HasPlayed", 1);
            PlayerPrefs.SetInt("videoSettings", 2);
            PlayerPrefs.SetInt("AISettings", 0);
            for (int i = 0; i < 4; i++)
            {
                // Slots 0 to 3 get weapon ids 101, 102, 103 and 104.
                PlayerPrefs.SetInt("playerSelectedWeapon_" + i, (101 + i)); // init to regular bone starter weapons
                PlayerPrefs.SetInt("playerSelectedHelmet_" + i, 0);
                PlayerPrefs.SetInt("playerSelectedSkin_" + i, 0); // init to regular colors
            }
            // Prefs are flushed to storage before the animatic scene loads.
            PlayerPrefs.Save();

            StartAnimatic();
        }

    }

    private void StartAnimatic()
    {
        SceneManager.LoadScene("Animatics");
    }

    public void EndAnimatic()
    {
        Debug.Log("end animatic");
        StartFirstTutorial();
    }

    public void StartTutorial()
    {
        isTutorial = true;
        // Unlike StartFirstTutorial, this drops any live connection first, and only then switches
        // to offline mode and creates the room.
        _networkManager.Disconnect();
        PhotonNetwork.offlineMode = true;
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.maxPlayers = 1;
        roomOptions.isVisible = false;
        PhotonNetwork.CreateRoom(null, roomOptions, null);
    }

    public void StartFirstTutorial()
    {
        isFirstTutorial = true;
        isTutorial = true;
        // In offline mode CreateRoom makes a local room with no server, here hidden and limited to
        // one player.
        PhotonNetwork.offlineMode = true;
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.maxPlayers = 1;
        roomOptions.isVisible = false;
        PhotonNetwork.CreateRoom(null, roomOptions, null);
    }

    public void HostOnline()
    {
        isTutorial = false;

        // The room is created without a chosen name and holds up to four players.
        PhotonNetwork.CreateRoom(string.Empty, new RoomOptions() { maxPlayers = 4 }, null);
    }

    public void JoinOnline()
    {
    }

    public void QuickPlay()
    {
        isTutorial = false;
        DoRandomMatchmaking();
    }



    public void TutorialDisconect()
    {
        _networkManager.Disconnect();
        isFirstTutorial = false;
        isTutorial = false;
    }

    private void DoRandomMatchmaking()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Photon calls this when no random room can be joined, so QuickPlay falls back to hosting a
    /// new room.
    /// </summary>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        HostOnline();
    }

    private void Update()
    {

        if (tryReconnect)
        {
            // The flag stays set in other scenes, so the retry waits until the scene at build
            // index 0 becomes active.
            if (SceneManager.GetActiveScene().buildIndex == 0) //main menu
            {
                Debug.Log("Reconecting...");
                _networkManager.Connect();
                tryReconnect = false;
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Nothing in this method reconnects on resume.
            _networkManager.Disconnect();
        }
    }

    public void SaveScores(List<PlayerObject> players)
    {
        // Keeps the caller's list reference, so later changes the caller makes to that list show
        // here too.
        playerScoresData = players;
    }

    // FRIENDS

    public void AddFriend(string name)
    {
        Debug.Log("add friend: " + name);
        // The friend is looked up by title display name.
        AddFriendRequest request = new AddFriendRequest
        {
            FriendTitleDisplayName = name,
        };
        PlayFabClientAPI.AddFriend(request, OnAddFriendReply, OnAddFriendError);
    }
    private void OnAddFriendReply(AddFriendResult result)
    {
        Debug.Log("add friend: " + result.Created);
    }
    private void OnAddFriendError(PlayFabError error)
    {
        Debug.Log("add friend error: " + error.ErrorMessage);
    }

    // LOGIN

    public void Login(string playerName)
    {

        // The name is saved first so that OnLoginReply can read it back and apply it as the
        // display name.
        PlayerPrefs.SetString("playerName", playerName);
        MenuGUI.instance.UpdateLoginStatusText("Connecting...");

        // Login is keyed to the device identifier with CreateAccount set, so the first login on a
        // device creates an account and later logins reuse it; the player name plays no part in
        // the key.
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest
        {
            TitleId = PlayFabSettings.TitleId,
            CreateAccount = true,
            CustomId = SystemInfo.deviceUniqueIdentifier,
        };
        PlayFabClientAPI.LoginWithCustomID(request, OnLoginReply, OnLoginError);
    }

    private void OnLoginReply(LoginResult result)
    {
        PlayFabId = result.PlayFabId;

        if (result.NewlyCreated)
        {
            Debug.Log("login with new account");
        }
        else
        {
            Debug.Log("login with existing account");
        }

        // update name

        if (PlayerPrefs.HasKey("playerName"))
        {
            UpdatePlayerName(PlayerPrefs.GetString("playerName"));
        }
        else
        {
            Debug.Log("ERROR! missing playerName");
        }

        // Title data is fetched only after a successful login, and its result decides whether to
        // connect.
        GetTitleData();

    }

    private void OnLoginError(PlayFabError error)
    {

        // Codes with no case leave the status text at "Connecting...".
        switch ((int)error.Error)
        {
            case (1000):
                MenuGUI.instance.UpdateLoginStatusText("Invalid parameters");
                break;
            case (1001):
                MenuGUI.instance.UpdateLoginStatusText("Account not found");
                break;
            case (1002):
                MenuGUI.instance.UpdateLoginStatusText("Account banned");
                break;
            case (1004):
                MenuGUI.instance.UpdateLoginStatusText("Error");
                break;
            default:
                break;
        }
    }

    public void UpdatePlayerName(string playerName)
    {
        UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = playerName
        };
        PlayFabClientAPI.UpdateUserTitleDisplayName(request, OnUpdatePlayerNameReply, OnUpdatePlayerNameError);
    }

    private void OnUpdatePlayerNameReply(UpdateUserTitleDisplayNameResult result)
    {
        Debug.Log("name updated: " + result.DisplayName);
    }

    private void OnUpdatePlayerNameError(PlayFabError error)
    {
        // Other codes are ignored.
        switch ((int)error.Error)
        {
            case (1000):
                Debug.Log("invalid parameters");
                break;
            case (1009):
                Debug.Log("sorry, the name is taken");
                break;
            case (1059):
                Debug.Log("error");
                break;
        }
    }

    // TITLE DATA

    public void GetTitleData()
    {
        GetTitleDataRequest request = new GetTitleDataRequest();
        PlayFabClientAPI.GetTitleData(request, OnGetTitleDataReply, OnGetTitleDataError);
    }

    private void OnGetTitleDataReply(GetTitleDataResult result)
    {
        // Starts true and any blocking entry turns it false, so a single blocking key is enough to
        // stop the connect.
        bool canConnect = true;
        foreach (KeyValuePair<string, string> aData in result.Data)
        {
            if (aData.Key == "VersionAndroid")
            {
                // A non-numeric value makes int.Parse throw, which ends this handler before the
                // connect step.
                int theVersion = int.Parse(aData.Value);
                if (theVersion > currentVersion)
                {
                    canConnect = false;
                    MenuGUI.instance.UpdateLoginStatusText("Please update Fur Fight");
                    Application.OpenURL("market://details?id=com.pelderex.furfight");
                }
            }
            if (aData.Key == "BetaAndroid" && aData.Value == "0")
            {
                canConnect = false;
                MenuGUI.instance.UpdateLoginStatusText("Fur Fight beta is currently closed");
            }
            // Dictionary order is not fixed, so when several entries write the status text,
            // whichever comes last is what the player sees.
            if (aData.Key == "CustomMsgAndroid" && aData.Value != "-1")
            {
                playFabCustomMsg = aData.Value;
                MenuGUI.instance.UpdateLoginStatusText(playFabCustomMsg);
                MenuGUI.instance.UpdateCustomMsgText(playFabCustomMsg);
            }

        }
        if (canConnect)
        {
            Debug.Log("connecting");
            // Apart from the Update retry, this is the only place the manager asks for a
            // connection.
            _networkManager.Connect();
        }

    }

    private void OnGetTitleDataError(PlayFabError error)
    {
        Debug.Log("error retriving title data: " + error.HttpCode);
    }

}
