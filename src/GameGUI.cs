/*
 * Drives the match's screen-space interface: lobby class pictures, scoreboard, clock, ping, combat
 * log and four on-screen joysticks. Awake resolves every child element by path, and Start enters
 * the lobby state and resets the joysticks. Handlers for events raised by GameManager,
 * PlayerInput, PlayerAbilities and PlayerMovement are attached in OnEnable. Each call to SetState
 * starts a coroutine named after the new state, and that coroutine shows or hides canvases until
 * the state changes again. During play, LateUpdate moves each joystick toward the touch input it
 * follows and fills its stick by cooldown. It uses a 1920x1080 space centred on the origin, which
 * UpdateInput and the get*GUICenter methods convert to and from screen pixels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// GUI manager.
/// 
/// Changes the state according to the current match state. Also controls the arrows and everything related to the cooldowns
/// updates combat log. Finally there is the control of the visual for animations.
/// </summary>
public class GameGUI : MonoBehaviour, IGameGUI {

    //Variables for correct use of singleton pattern
    static GameGUI _instance;
    /// <summary>
    /// Finds the scene's GameGUI on first access and caches it. If no GameGUI exists,
    /// FindObjectOfType yields null, so the getter returns null and searches again on the next
    /// access.
    /// </summary>
    public static GameGUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GameGUI)) as GameGUI;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Longest distance, in the 1920x1080 centred space, that a following control's target may
    /// trail behind its input before LateUpdate drags it along.
    /// </summary>
    [SerializeField]
    public float _folowDistance;
    /// <summary>
    /// Fraction of the remaining gap a control closes each LateUpdate. At 0.5, a gap of 100 units
    /// becomes 50 and then 25, so the easing depends on frame rate.
    /// </summary>
    [SerializeField]
    public float _folowSpeed = 0.5f;

    //Canvas reference
    Canvas _gameCanvas; //Holds all the in-game GUI controls
    Canvas _lobbyCanvas; //Holds all of the lobby GUI eleements
    Canvas _scoreCanvas; //Holds score screen GUI elements

    //GUIcontrols
    GUIControl[] _GUIControls;  //Holds 4 joysticks
    /// <summary>
    /// These named fields are struct copies of the entries in _GUIControls. They share only the
    /// RectTransform references, so targetPos, folowId and cooldown changes made through the array
    /// never reach them.
    /// </summary>
    GUIControl _movementControl;
    GUIControl _aimingControl;
    GUIControl _ability01Control;
    GUIControl _ability02Control;

    //Score elements
    RectTransform _redTeamScore;
    RectTransform _blueTeamScore;
    RectTransform _yellowTeamScore;
    RectTransform _greenTeamScore;
    Text _timeText;
    Text _pingText;

    /// <summary>
    /// Latest positions of up to three inputs in the centred 1920x1080 space. A control's folowId
    /// indexes this array, so it must be -1 or 0 to 2.
    /// </summary>
    Vector2[] inputs;
    int activeAimControlId;

    RectTransform _player1;
    RectTransform _player2;
    RectTransform _player3;
    RectTransform _player4;
    Button _startGameButton;

    //Ability sprites
    [SerializeField]
    public Sprite[] abilitySprites;
    /// <summary>
    /// Parallel to abilitySprites: the sprite at index i belongs to the ability id at index i.
    /// </summary>
    [SerializeField]
    public short[] abilityIds;

    //Lobby sprites
    [SerializeField]
    public Sprite[] lobbyClassSprites;

    /// <summary>
    /// One row of the combat log. gameFrame is not written anywhere in this class.
    /// </summary>
    struct CombatLogLine
    {
        public Text player1;
        public Text player2;
        public Image icon;
        public int gameFrame;
    }
    CombatLogLine[] combatLogElements;

    //Different states the UI can have
    public enum GUIState { Lobby, Game, ScoreScreen, Spectator, Video, Hide };
    /// <summary>
    /// Read by the state coroutines once per frame to decide when they stop. previousGUIState is
    /// only recorded by SetState.
    /// </summary>
    public GUIState currentGUIState;
    public GUIState previousGUIState;    

    Text _1st;
    Text _2nd;
    Text _3rd;
    Text _4th;

    /// <summary>
    /// Each handler added here is removed in OnDisable, so a disabled or destroyed GUI no longer
    /// receives these events.
    /// </summary>
    void OnEnable()
    {
        PlayerInput.GetGUIInitializationValuesAction += GetGUIInitializationValues;
        GameManager.TimeUpdateAction += TimeUpdate;
        GameManager.ScoreUpdateAction += ScoreUpdate;
        GameManager.CombatLogUpdateAction += UpdateCombatLog;
        GameManager.ShowLobbyPictureAction += ShowReadyPicture;

        PlayerAbilities.UpdateCooldownAction += UpdateCooldown;
        
        PlayerAbilities.ShowPowerupSpriteAction += ShowAbility02Sprite;
        PlayerAbilities.HidePowerupSpriteAction += HideAbility02Sprite;
      
        PlayerMovement.UpdatePlayerDirectionAction += OnUpdatePlayerDirection;

        PlayerInput.GetGUIMovementCenterAction += getMovGUICenter;
        PlayerInput.GetGUIBasicCenterAction += getBasicGUICenter;
        PlayerInput.GetGUISpecialCenterAction += getSpecialGUICenter;
        PlayerInput.GUIFolowInputAction += FolowInput;
        PlayerInput.GUIUnfolowInputAction += UnfolowInput;
        PlayerInput.GUIUpdateInputAction += UpdateInput;
    }

    void OnDisable()
    {
        PlayerInput.GetGUIInitializationValuesAction -= GetGUIInitializationValues;
        GameManager.TimeUpdateAction -= TimeUpdate;
        GameManager.ScoreUpdateAction -= ScoreUpdate;
        GameManager.CombatLogUpdateAction -= UpdateCombatLog;
        GameManager.ShowLobbyPictureAction -= ShowReadyPicture;

        PlayerAbilities.UpdateCooldownAction -= UpdateCooldown;

        PlayerAbilities.ShowPowerupSpriteAction -= ShowAbility02Sprite;
        PlayerAbilities.HidePowerupSpriteAction -= HideAbility02Sprite;

        PlayerMovement.UpdatePlayerDirectionAction -= OnUpdatePlayerDirection;

        PlayerInput.GetGUIMovementCenterAction -= getMovGUICenter;
        PlayerInput.GetGUIBasicCenterAction -= getBasicGUICenter;
        PlayerInput.GetGUISpecialCenterAction -= getSpecialGUICenter;
        PlayerInput.GUIFolowInputAction -= FolowInput;
        PlayerInput.GUIUnfolowInputAction -= UnfolowInput;
        PlayerInput.GUIUpdateInputAction -= UpdateInput;
    }

    /// <summary>
    /// Every path must exist under this object. Otherwise transform.Find returns null and the
    /// chained GetComponent throws a NullReferenceException.
    /// </summary>
    void Awake()
    {
        _gameCanvas = transform.Find("Canvas").GetComponent<Canvas>();
        _lobbyCanvas = transform.Find("Lobby").GetComponent<Canvas>();

        // The array order fixes the controlId used by every other method: 0 movement, 1 aiming, 2
        // ability01, 3 ability02. Only 1 and 2 get a GUIArrow.
        _GUIControls = new GUIControl[4];

        //Locomotion control
        _movementControl = new GUIControl();
        _movementControl.GUIContainer = transform.Find("Canvas/Controls/Movement").GetComponent<RectTransform>();
        _movementControl.GUIStick = transform.Find("Canvas/Controls/Movement/Stick").GetComponent<RectTransform>();
        // The resting position and stick size are captured before anything moves, so ResetDefaults
        // and UpdateArrowDirection can go back to them.
        _movementControl.defaultPosition = _movementControl.GUIContainer.anchoredPosition;
        _movementControl.defaultStickSize = _movementControl.GUIStick.rect.size;
        _GUIControls[0] = _movementControl;

        //Aiming control
        _aimingControl = new GUIControl();
        _aimingControl.GUIContainer = transform.Find("Canvas/Controls/Aiming").GetComponent<RectTransform>();
        _aimingControl.GUIStick = transform.Find("Canvas/Controls/Aiming/Stick").GetComponent<RectTransform>();
        _aimingControl.GUIArrow = transform.Find("Canvas/Controls/Aiming/DirectionArrow").GetComponent<RectTransform>();
        _aimingControl.defaultPosition = _aimingControl.GUIContainer.anchoredPosition;
        _aimingControl.defaultStickSize = _aimingControl.GUIStick.rect.size;
        _GUIControls[1] = _aimingControl;

        //Ability01 control
        _ability01Control = new GUIControl();
        _ability01Control.GUIContainer = transform.Find("Canvas/Controls/Ability01").GetComponent<RectTransform>();
        _ability01Control.GUIStick = transform.Find("Canvas/Controls/Ability01/Stick").GetComponent<RectTransform>();
        _ability01Control.GUIArrow = transform.Find("Canvas/Controls/Ability01/DirectionArrow").GetComponent<RectTransform>();
        _ability01Control.defaultPosition = _ability01Control.GUIContainer.anchoredPosition;
        _ability01Control.defaultStickSize = _ability01Control.GUIStick.rect.size;
        _GUIControls[2] = _ability01Control;

        //Ability02 control
        _ability02Control = new GUIControl();
        _ability02Control.GUIContainer = transform.Find("Canvas/Controls/Ability02").GetComponent<RectTransform>();
        _ability02Control.GUIStick = transform.Find("Canvas/Controls/Ability02/Stick").GetComponent<RectTransform>();
        _ability02Control.defaultPosition = _ability02Control.GUIContainer.anchoredPosition;
        _ability02Control.defaultStickSize = _ability02Control.GUIStick.rect.size;
        _GUIControls[3] = _ability02Control;

        inputs = new Vector2[3];

        _redTeamScore = transform.Find("Canvas/Scoreboard/Red").GetComponent<RectTransform>();
        _blueTeamScore = transform.Find("Canvas/Scoreboard/Blue").GetComponent<RectTransform>();
        _yellowTeamScore = transform.Find("Canvas/Scoreboard/Yellow").GetComponent<RectTransform>();
        _greenTeamScore = transform.Find("Canvas/Scoreboard/Green").GetComponent<RectTransform>();
        _timeText = transform.Find("Canvas/Time").GetComponent<Text>();
        _pingText = transform.Find("Canvas/Ping").GetComponent<Text>();

        //Lobby elements
        _player1 = transform.Find("Lobby/Player1").GetComponent<RectTransform>();
        _player2 = transform.Find("Lobby/Player2").GetComponent<RectTransform>();
        _player3 = transform.Find("Lobby/Player3").GetComponent<RectTransform>();
        _player4 = transform.Find("Lobby/Player4").GetComponent<RectTransform>();
        _startGameButton = transform.Find("Lobby/StartRoundButton").GetComponent<Button>();
        
        //Combatlog elements
        combatLogElements = new CombatLogLine[4];
        combatLogElements[0].player1 = transform.Find("Canvas/Combatlog/Line01/Player1").GetComponent<Text>();
        combatLogElements[0].player2 = transform.Find("Canvas/Combatlog/Line01/Player2").GetComponent<Text>();
        combatLogElements[0].icon = transform.Find("Canvas/Combatlog/Line01/Ability").GetComponent<Image>();

        combatLogElements[1].player1 = transform.Find("Canvas/Combatlog/Line02/Player1").GetComponent<Text>();
        combatLogElements[1].player2 = transform.Find("Canvas/Combatlog/Line02/Player2").GetComponent<Text>();
        combatLogElements[1].icon = transform.Find("Canvas/Combatlog/Line02/Ability").GetComponent<Image>();

        combatLogElements[2].player1 = transform.Find("Canvas/Combatlog/Line03/Player1").GetComponent<Text>();
        combatLogElements[2].player2 = transform.Find("Canvas/Combatlog/Line03/Player2").GetComponent<Text>();
        combatLogElements[2].icon = transform.Find("Canvas/Combatlog/Line03/Ability").GetComponent<Image>();

        combatLogElements[3].player1 = transform.Find("Canvas/Combatlog/Line04/Player1").GetComponent<Text>();
        combatLogElements[3].player2 = transform.Find("Canvas/Combatlog/Line04/Player2").GetComponent<Text>();
        combatLogElements[3].icon = transform.Find("Canvas/Combatlog/Line04/Ability").GetComponent<Image>();
    }

    void Start()
    {
        SetState(GUIState.Lobby);
        // Required after Awake because a new struct has folowId 0 and cooldown 0. Without this
        // reset every control would follow input 0 and draw an empty fill.
        ResetDefaults();

        // Points all four lobby slots at sprite index 7, so lobbyClassSprites needs at least eight
        // entries.
        ResetLobby();
    }

    void Update() {
        // GetKey is true on every frame the key is held, so disconnect and scene load can be
        // requested more than once before the scene changes.
        if (Input.GetKey(KeyCode.Escape))
        {
            PhotonNetwork.Disconnect();
            SceneManager.LoadScene("MainMenu");
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame. Nothing here runs outside the Game state.
    /// </summary>
    void LateUpdate()
    {
        if (currentGUIState == GUIState.Game)
        {
            //Update GUI
            for (int i = 0; i < _GUIControls.Length; i++)
            {
                // folowId -1 means the control is not following any input and eases back to its
                // default position.
                if(_GUIControls[i].folowId != -1)
                {
                    float distance = Vector2.Distance(inputs[_GUIControls[i].folowId], _GUIControls[i].targetPos);
                    if(distance > _folowDistance)
                    {
                        // Moves the target along the line toward the input so that it ends exactly
                        // _folowDistance away. With distance 150 and _folowDistance 100, it moves
                        // 50/150 of the gap, leaving 100. Dividing by distance is reached only
                        // when distance exceeds _folowDistance.
                        _GUIControls[i].targetPos += (distance - _folowDistance) / (distance) *(inputs[_GUIControls[i].folowId] - _GUIControls[i].targetPos);
                    }
                }
                else
                {
                    _GUIControls[i].targetPos = _GUIControls[i].defaultPosition;
                }

                // Eases the container toward the target instead of jumping, by the _folowSpeed
                // fraction each frame.
                _GUIControls[i].GUIContainer.localPosition = Vector2.Lerp(_GUIControls[i].GUIContainer.localPosition, _GUIControls[i].targetPos, _folowSpeed);
                // Cooldown drives the fill of the stick's first Image. GetComponentInChildren also
                // checks the stick object itself, hidden or not. A value of 1 draws it full.
                _GUIControls[i].GUIStick.GetComponentInChildren<Image>(true).fillAmount = _GUIControls[i].cooldown;
            }

            _pingText.text = "" + PhotonNetwork.GetPing();
        }
    }

    //Method used to select witch state should be executed
    public void SetState(GUIState state)
    {
        previousGUIState = currentGUIState;
        currentGUIState = state;
        // The coroutine is found by name, so Lobby starts "LobbyMenu"; each GUIState value needs a
        // method named after it. The old coroutine ends on its next frame, after the new one has
        // run its first step. This means exit code such as SpectatorMenu's can run after the new
        // state's setup.
        StartCoroutine(state.ToString() + "Menu");
    }

    /// <summary>
    /// Lobby main menu
    /// 
    /// Method responsible for managing the lobby menu state.
    /// </summary>
    /// <returns></returns>
	public IEnumerator LobbyMenu()
    {
        // The canvas is shown on entry and hidden only once the state has changed and this loop
        // sees it on a later frame.
        _lobbyCanvas.enabled = true;

        while (currentGUIState == GUIState.Lobby)
        {
            yield return null;
        }

        _lobbyCanvas.enabled = false;
    }

    //Enables the in-game GUI and waits while the game state lasts
    public IEnumerator GameMenu()
    {
        // Unlike the lobby coroutine, this one leaves the game canvas enabled when the state ends.
        // The next state's coroutine decides its visibility.
        _gameCanvas.enabled = true;
        
        while (currentGUIState == GUIState.Game)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Enables and disables nothing, so canvas visibility stays as the previous state left it.
    /// </summary>
    public IEnumerator ScoreScreenMenu()
    {
        while (currentGUIState == GUIState.ScoreScreen)
        {
            yield return null;
        }
    }

    public IEnumerator SpectatorMenu()
    {
        _gameCanvas.enabled = true;

        // Hides all four joystick containers while spectating and restores them on exit, together
        // with disabling the game canvas.
        foreach(GUIControl ctrl in _GUIControls)
        {
            ctrl.GUIContainer.gameObject.SetActive(false);
        }

        while (currentGUIState == GUIState.Spectator)
        {
            yield return null;
        }

        _gameCanvas.enabled = false;

        foreach(GUIControl ctrl in _GUIControls)
        {
            ctrl.GUIContainer.gameObject.SetActive(true);
        }
    }

    public IEnumerator HideMenu()
    {
        // Disabling the canvas hides every in-game element, including the scoreboard and combat
        // log.
        _gameCanvas.enabled = false;

        while (currentGUIState == GUIState.Hide)
        {
            yield return null;
        }
    }

    public IEnumerator VideoMenu()
    {
        _gameCanvas.enabled = true;

        while (currentGUIState == GUIState.Video)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Shifts every row one slot toward the last index: row 2 goes to 3, then 1 to 2, then 0 to 1.
    /// The oldest entry is dropped and row 0 is filled with the new event. team1 and team2 index
    /// GameData.TEAM_COLORS.
    /// </summary>
    public void UpdateCombatLog(string player1, string player2, int team1, int team2, short abilityId)
    {
        //Scroll up log data
        for(int i = combatLogElements.Length - 1; i > 0; i--)
        {
            combatLogElements[i].player1.text = combatLogElements[i - 1].player1.text;
            combatLogElements[i].player1.color = combatLogElements[i - 1].player1.color;

            combatLogElements[i].player2.text = combatLogElements[i - 1].player2.text;
            combatLogElements[i].player2.color = combatLogElements[i - 1].player2.color;

            combatLogElements[i].icon.sprite = combatLogElements[i - 1].icon.sprite;
            combatLogElements[i].icon.color = combatLogElements[i - 1].icon.color;
        }

        //Insert the new log on the first spot
        combatLogElements[0].player1.text = player1;        
        combatLogElements[0].player1.color = GameData.TEAM_COLORS[team1];

        combatLogElements[0].player2.text = player2;        
        combatLogElements[0].player2.color = GameData.TEAM_COLORS[team2];

        combatLogElements[0].icon.sprite = GetSprite(abilityId);
        // Gives the newest icon full opacity. Its color then moves down with the row on later
        // calls.
        combatLogElements[0].icon.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Linear search of abilityIds. An id that is not listed falls back to the first sprite, so
    /// abilitySprites must hold at least one entry and be at least as long as abilityIds.
    /// </summary>
    public Sprite GetSprite(short abilityId)
    {
        for (int i = 0; i < abilityIds.Length; i++)
        {
            if (abilityId == abilityIds[i])
            {
                return abilitySprites[i];
            }
        }

        return abilitySprites[0];
    }

    /// <summary>
    /// Resets the GUI controls to the default configuration.
    /// 
    /// This includes the position of all GUI controls, what they follow and the cooldowns.
    /// </summary>
    public void ResetDefaults()
    {
        // Also assigns positionId, which ResetDefault leaves unchanged.
        for (int i = 0; i < _GUIControls.Length; i++)
        {
            _GUIControls[i].positionId = i;
            _GUIControls[i].folowId = -1;
            _GUIControls[i].targetPos = _GUIControls[i].defaultPosition;
            _GUIControls[i].cooldown = 1f;
        }
    }

    /// <summary>
    /// Resets a single GUI control to the default configuration.
    /// 
    /// This includes its position, what it follows and its cooldown.
    /// </summary>
    public void ResetDefault(int controlId)
    {        
        _GUIControls[controlId].targetPos = _GUIControls[controlId].defaultPosition;
        _GUIControls[controlId].folowId = -1;
        _GUIControls[controlId].cooldown = 1f;
    }

    /// <summary>
    /// folowId indexes inputs in LateUpdate, so a value above 2 makes that loop throw.
    /// </summary>
    public void FolowInput( int controlId, int folowId )
    {
        _GUIControls[controlId].folowId = folowId;
    }

    public void UnfolowInput(int controlId)
    {
        _GUIControls[controlId].folowId = -1;
    }

    public void UpdateInput(int inputId, Vector2 input)
    {
        // Maps screen pixels into the 1920x1080 space with the origin at screen centre. On a
        // 1280x720 screen, the point (640, 360) maps to (640*1.5-960, 360*1.5-540) = (0, 0).
        inputs[inputId] = new Vector2(input.x*(1920f / Screen.width) - 960f, input.y * (1080f / Screen.height) - 540f);        
    }

    /// <summary>
    /// Written to the stick image's fillAmount each LateUpdate, where Unity clamps it to 0..1.
    /// </summary>
    public void UpdateCooldown(int controlId, float cooldown)
    {
        _GUIControls[controlId].cooldown = cooldown;
    }

    public Vector2 getMovGUICenter()
    {
        // Inverse of UpdateInput's mapping, applied to the control's target rather than its eased
        // position. A target of (0, 0) on a 1280x720 screen gives the pixel (640, 360).
        return new Vector2((_GUIControls[0].targetPos.x + 960f)*Screen.width/1920f, (_GUIControls[0].targetPos.y + 540f) * Screen.height/1080f);
    }

    public Vector2 getBasicGUICenter()
    {
        return new Vector2((_GUIControls[1].targetPos.x + 960f) * Screen.width / 1920f, (_GUIControls[1].targetPos.y + 540f) * Screen.height / 1080f);
    }

    public Vector2 getSpecialGUICenter()
    {
        return new Vector2((_GUIControls[2].targetPos.x + 960f) * Screen.width / 1920f, (_GUIControls[2].targetPos.y + 540f) * Screen.height / 1080f);
    }

    /// <summary>
    /// Only stores the id. No other code in this class reads activeAimControlId.
    /// </summary>
    public void SelectAbility(int abilityId)
    {
        activeAimControlId = abilityId;
    }

    /// <summary>
    /// Returned layout: [0] canvas scale factor; [1..3] ability01 world x, world y and stick width;
    /// [4..6] the same for ability02; [7] movement stick width; [8] aiming stick width.
    /// </summary>
    public float[] GetGUIInitializationValues()
    {
        float[] returnArray = new float[9];

        returnArray[0] = getMainCanvasScale();

        float[] abilityData = getGUIAbility01Data();
        returnArray[1] = abilityData[0];
        returnArray[2] = abilityData[1];
        returnArray[3] = abilityData[2];

        abilityData = getGUIAbility02Data();
        returnArray[4] = abilityData[0];
        returnArray[5] = abilityData[1];
        returnArray[6] = abilityData[2];

        returnArray[7] = getGUIMovementData()[2];
        returnArray[8] = getGUIAimingData()[2];

        return returnArray;
    }

    public float getMainCanvasScale()
    {
        return _gameCanvas.scaleFactor;
    }

    public float[] getGUIAimingData()
    {
        float[] returnArray = new float[3];
        // Reads the live world position through the shared RectTransform, so the result reflects
        // the easing done in LateUpdate.
        returnArray[0] = _aimingControl.GUIContainer.position.x;
        returnArray[1] = _aimingControl.GUIContainer.position.y;
        returnArray[2] = _aimingControl.GUIStick.rect.width;

        return returnArray;
    }

    public float[] getGUIMovementData()
    {
        float[] returnArray = new float[3];
        returnArray[0] = _movementControl.GUIContainer.position.x;
        returnArray[1] = _movementControl.GUIContainer.position.y;
        returnArray[2] = _movementControl.GUIStick.rect.width;

        return returnArray;
    }

    public float[] getGUIAbility01Data()
    {
        float[] returnArray = new float[3];
        returnArray[0] = _ability01Control.GUIContainer.position.x;
        returnArray[1] = _ability01Control.GUIContainer.position.y;
        returnArray[2] = _ability01Control.GUIStick.rect.width;

        return returnArray;
    }

    public float[] getGUIAbility02Data()
    {
        float[] returnArray = new float[3];
        returnArray[0] = _ability02Control.GUIContainer.position.x;
        returnArray[1] = _ability02Control.GUIContainer.position.y;
        returnArray[2] = _ability02Control.GUIStick.rect.width;

        return returnArray;
    }

    public void UpdatePing(int ping)
    {
        _pingText.text = "" + ping;
    }

    public void ShowAbility01Sprite(Sprite abilitySprite)
    {
        _ability01Control.GUIStick.gameObject.SetActive(true);
        // The stick is activated first. GetComponentInChildren without its true argument ignores
        // inactive objects, so the stick must be active here for its Image to be found.
        _ability01Control.GUIStick.GetComponentInChildren<Image>().sprite = abilitySprite;
    }

    public void ShowAbility02Sprite(Sprite abilitySprite)
    {
        _ability02Control.GUIStick.gameObject.SetActive(true);
        // Same order as ShowAbility01Sprite: activate, then find the Image and swap its sprite.
        _ability02Control.GUIStick.GetComponentInChildren<Image>().sprite = abilitySprite;
    }

    public void HideAbility01Sprite()
    {
        // The hidden stick is still found by LateUpdate because it calls GetComponentInChildren
        // with inactive objects included.
        _ability01Control.GUIStick.gameObject.SetActive(false);
    }

    public void HideAbility02Sprite()
    {
        _ability02Control.GUIStick.gameObject.SetActive(false);
    }

    /// <summary>
    /// Round start GUI notification.
    /// 
    /// Switches the GUI to the game state.
    /// </summary>
    public void RoundStart()
    {
        SetState(GUIState.Game);
    }

    /// <summary>
    /// Time update this instance.
    /// 
    /// Updates the time left for the match to end.
    /// 
    /// Also activates the final countdown animation on the last 10 seconds.
    /// </summary>
    public void TimeUpdate(int secondsLeft)
    {
        // 75 seconds gives 1 minute and 15 seconds, shown as "1:15". 65 gives "1:05" through the
        // zero-padding branch.
        int minutesLeft = secondsLeft / 60;
        int seconds = secondsLeft % 60;

        string minutePart = minutesLeft.ToString();
        string secondsPart = "0";

        if (seconds < 10)
        {
            secondsPart = "0"+seconds.ToString();
        }
        else
        {
            secondsPart = seconds.ToString();
        }

        _timeText.text = minutePart + ":" + secondsPart;

        // Runs on every update from 10 down to 0, and any negative count also passes this check.
        if (secondsLeft <= 10)
        {
            StartCoroutine(FinalCountdownAnimation());
        }
    }

    //Animation the will run at the final 10 seconds of the game
    public IEnumerator FinalCountdownAnimation()
    {
        float maxScale = 3f;
        float normalScale = 1f;

        float scaleDistance = maxScale - normalScale;

        // Sixteen intervals of (3-1)/16 = 0.125 each.
        float scaleStep = (scaleDistance) / (16f);

        // 17 steps of 0.125 that shrink the clock from 3 to 1. Each step waits one physics
        // step, so at a 0.02 s fixed step the animation takes about 0.34 s. Every TimeUpdate call
        // with 10 seconds or fewer left starts a new run.
        for (int i = 0; i <= 16; i++)
        {
            _timeText.gameObject.transform.localScale = new Vector3(maxScale - i * scaleStep, maxScale - i * scaleStep, 1f);
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Updates the score text of the given team.
    /// </summary>
    /// <param name="score">Score.</param>
    /// <param name="teamId">Team identifier.</param>
    public void ScoreUpdate(int score, int teamId)
    {
        // teamId 0 is blue and 1 is red, which is not the order of the field declarations. Ids
        // outside 0..3 are ignored.
        switch (teamId)
        {
            case 0:
                _blueTeamScore.GetComponent<Text>().text = score.ToString();
                break;
            case 1:
                _redTeamScore.GetComponent<Text>().text = score.ToString();
                break;
            case 2:
                _yellowTeamScore.GetComponent<Text>().text = score.ToString();
                break;
            case 3:
                _greenTeamScore.GetComponent<Text>().text = score.ToString();
                break;
        }
    }

    public void ShowReadyPicture(int teamId, int classId)
    {
        // teamId chooses the lobby slot and classId indexes lobbyClassSprites. Ids outside 0..3
        // change nothing, and a classId beyond the array throws.
        switch(teamId)
        {
            case 0:
                _player1.gameObject.SetActive(true);
                _player1.GetComponent<Image>().sprite = lobbyClassSprites[classId];
                break;
            case 1:
                _player2.gameObject.SetActive(true);
                _player2.GetComponent<Image>().sprite = lobbyClassSprites[classId];
                break;
            case 2:
                _player3.gameObject.SetActive(true);
                _player3.GetComponent<Image>().sprite = lobbyClassSprites[classId];
                break;
            case 3:
                _player4.gameObject.SetActive(true);
                _player4.GetComponent<Image>().sprite = lobbyClassSprites[classId];
                break;
        }
    }

    void ResetLobby()
    {
        // Only swaps sprites. The four slot objects keep whatever active state they had.
        _player1.GetComponent<Image>().sprite = lobbyClassSprites[7];
        _player2.GetComponent<Image>().sprite = lobbyClassSprites[7];
        _player3.GetComponent<Image>().sprite = lobbyClassSprites[7];
        _player4.GetComponent<Image>().sprite = lobbyClassSprites[7];
    }

    public void ShowSRB()
    {
        _startGameButton.gameObject.SetActive(true);
    }

    public void HideSRB()
    {
        _startGameButton.gameObject.SetActive(false);
    }

    public void StartGame()
    {
        // Forwards to the GameManager singleton. This class does not change the GUI state here.
        GameManager.instance.StartGame();
    }

    //Selects a color related to a team based on its identifier
    public Color SelectColor(int teamId)
    {
        return GameData.TEAM_COLORS[teamId];
    }

    /// <summary>
    /// Toggles between Hide and Video. From Hide it always goes to Video, not back to
    /// previousGUIState.
    /// </summary>
    public void HideButton()
    {
        if(currentGUIState != GUIState.Hide)
        {
            SetState(GUIState.Hide);
        }else
        {
            SetState(GUIState.Video);
        }
    }

    //Updates the aiming and ability arrows to the player's facing direction
    private void OnUpdatePlayerDirection(float yawAngle)
    {
        // Only controls 1 and 2 have a GUIArrow, so UpdateArrowDirection can be used with those
        // two ids.
        UpdateArrowDirection(yawAngle, false, 1);
        UpdateArrowDirection(yawAngle, false, 2);
    }

    //Updates the direction of the arrow
    public void UpdateArrowDirection(float angle, bool isActive, int controlId)
    {
        // The angle is measured clockwise from up, while Unity's z rotation is counterclockwise,
        // so the sign is flipped.
        _GUIControls[controlId].GUIArrow.rotation = Quaternion.Euler(0f, 0f, -angle);

        // Angle 0 gives (0, 1), straight up, and 90 gives (1, 0), to the right. The arrow sits 0.6
        // of the default stick width from the centre, so a 200-unit stick puts it 120 units out.
        Vector2 direction = new Vector2(Mathf.Sin(Mathf.Deg2Rad * angle), Mathf.Cos(Mathf.Deg2Rad * angle));
        direction.Normalize();
        direction = direction * _GUIControls[controlId].defaultStickSize.x*0.6f;

        // Restores the stick to its default size captured in Awake. The isActive parameter is not
        // used.
        _GUIControls[controlId].GUIStick.sizeDelta = _GUIControls[controlId].defaultStickSize;
        _GUIControls[controlId].GUIArrow.anchoredPosition = direction;
    }

    //Struct that holds the variables related to joystick GUI
    struct GUIControl
    {
        public int positionId;
        /// <summary>
        /// -1 for no input. Otherwise an index into inputs, from 0 to 2.
        /// </summary>
        public int folowId;
        public RectTransform GUIContainer;
        public RectTransform GUIArrow;
        public RectTransform GUIStick;
        public float cooldown;
        public Vector2 targetPos;
        public Vector2 defaultPosition;
        public Vector2 defaultStickSize;
    }
}
