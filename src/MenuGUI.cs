/*
 * Drives a menu screen as a set of nested state machines: a top-level MenuState plus separate
 * sub-states for the main, play and store menus. Each setter stores the old value as "previous",
 * stores the new value, then starts a coroutine chosen by name from the new value. Each coroutine
 * shows its canvas or panel, polls once per frame until its state no longer matches, then hides
 * what it showed. Panels therefore close without an explicit close call: changing the state is
 * enough, and the "previous" fields let the return buttons step back one level. Button handlers
 * change these states, record matchmaking choices in MatchmakingData and GameData, pass login,
 * friend and match actions to MainManager, and play a click sound through FMOD.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.Networking.Match;
using System.Linq;

public class MenuGUI : MonoBehaviour
{
    /// <summary>
    /// Backing field for the lazily found singleton; filled on first access to instance.
    /// </summary>
    private static MenuGUI _instance;
    public static MenuGUI instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed MenuGUI as null, so the scene is
            // searched again after destruction; if no MenuGUI exists, FindObjectOfType yields null
            // and instance returns null.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(MenuGUI)) as MenuGUI;
            }
            return _instance;
        }
    }
    /// <summary>
    /// Read every frame by the open menu coroutine's loop, so assigning it (through SetMenuState)
    /// is what closes the old menu.
    /// </summary>
    public MenuState currentMenuState;
    /// <summary>
    /// Only ReturnButton reads this to decide where to go back to; it holds whatever was current
    /// before the last SetMenuState call.
    /// </summary>
    public MenuState previousMenuState;
    public MainMenuState currentMainMenuState;
    public MainMenuState previousMainMenuState;
    /// <summary>
    /// Restored by ReturnButton and ReturnPlayMenuButton; ReturnPlayMenuButton also checks it for
    /// CharacterSelect to choose where to go back to.
    /// </summary>
    public PlayMenuState previousPlayMenuState;
    public PlayMenuState currentPlayMenuState;
    public StoreMenuState previousStoreMenuState;
    public StoreMenuState currentStoreMenuState;

    // Networkmanager
    FFNetworkManager networkManager;

    // Main Panels
    private Canvas _backgroundCanvas;
    private Canvas _backgroundCollectionCanvas;
    private Canvas _currencyCanvas;
    private Canvas _loginCanvas;
    private Canvas _mainMenuCanvas;
    private Canvas _playMenuCanvas;
    private Canvas _storeCanvas;
    private Canvas _feedbackCanvas;

    // Background Panels
    private GameObject _store;
    private Image _backgroundRootsImage;
    private Image _backgroundPlainImage;

    // Currency Panels
    private RectTransform _currencyPanel;

    // Login Panels
    private Text _loginStatusText;
    private RectTransform _loginInputPanel;
    private InputField _loginNameField;
    private Button _loginSubmitButton;

    // Main Menu Panels
    private RectTransform _mainMenuFriendsPanel;
    private RectTransform _mainMenuFriendsAddFriendPanel;
    private RectTransform _mainMenuSettingsPanel;
    private RectTransform _mainMenuTermsOfServicePanel;
    private RectTransform _mainMenuPrivacyPolicyPanel;
    private RectTransform _mainMenuCreditsPanel;
    private RectTransform _mainMenuAchivementsPanel;
    private InputField _mainMenuFriendsAddFriendInputField;

    private Transform _mainMenuFriendsBlackBcg;
    private Transform _mainMenuSettingsBlackBcg;
    private Transform _mainMenuTermsOfServiceBlackBcg;
    private Transform _mainMenuPrivacyPolicyBlackBcg;
    private Transform _mainMenuCreditsBlackBcg;
    private Transform _mainMenuAchievementsBlackBcg;
    private Transform _mainMenuFriendsAddFriendBlackBcg;

    // Chests Panels
    private Transform _mainMenuChestsPanel;
    private Transform _mainMenuChestsBottomPanel;
    private Transform _mainMenuChestsInfo;
    private Transform _mainMenuChestsOpenChestPanel;

    // CustomMsg
    private Text _mainMenuCustomMsg;


    // Play Menu Panels

    private Transform _playMenuCurrency;
    private RectTransform _playMenuChooseCharacter;
    
    // 2v2
    private RectTransform _playMenu2v2;
    private Transform _playMenu2v2_BlackBcg;

    // Play with friends
    private RectTransform _playMenuPlayWithFriends;
    private Transform _playMenuPlayWithFriends_BlackBcg;
    
    //Play
    private RectTransform _playMenuOnlinePanel;
    private RectTransform _playMenuLocalPanel;
    private RectTransform _playMenuCharacterSelectPanel;
    private Image _playMenuOnlineImage;
    private Image _playMenuLocalImage;
    /// <summary>
    /// Sprites swapped onto the Online and Local tab images to mark which tab is selected; public,
    /// so they are set from outside this class.
    /// </summary>
    public Sprite _playMenuUnselected;
    public Sprite _playMenuSelected;

    // Game Settings
    public RectTransform _gameNameBox;
    public InputField _gameNameText;
    /// <summary>
    /// Scroll-list controllers that UpdateOnlineScrollList and UpdateLocalScrollList call into.
    /// </summary>
    private OnlineVerticalScrollRect _onlineGameListController;
    private LocalVerticalScrollRect _localGameListController;

    private Text _playersOnlineText;
    private Text _roomsOpenText;
    private InputField _feedbackInputField;

    /// <summary>
    /// Each value maps by name to a coroutine "&lt;value&gt;Menu" started by SetMenuState, so
    /// renaming a value also means renaming its coroutine. Login comes first, so it is the field
    /// default before Start runs.
    /// </summary>
    public enum MenuState
    {
        Login,
        Main,
        Play,
        Store,
        Feedback,
        Connecting
    }
    /// <summary>
    /// Each value maps by name to a coroutine "&lt;value&gt;Panel", so the names must stay in step
    /// with the coroutine methods; Default maps to DefaultPanel, which is shared with the other
    /// sub-state enums.
    /// </summary>
    public enum MainMenuState
    {
        Default,
        Friends,
        FriendsAddFriend,
        Settings,
        TermsOfService,
        PrivacyPolicy,
        Credits,
        Achivements,
        Chests,
        ChestsOpen
    }
    /// <summary>
    /// Each value maps by name to a "&lt;value&gt;Panel" coroutine. Several values are also
    /// conditions in other panels' loops, so one state can keep more than one panel open.
    /// </summary>
    public enum PlayMenuState
    {
        Default,
        Online,
        Local,
        CharacterSelect,
        Play2vs2,
        Play2vs2_AddFriend,
        Play2vs2_CharacterSelect,
        PlayWithFriends,
        PlayWithFriends_AddFriend,
        PlayWithFriends_CharacterSelect
    }
    /// <summary>
    /// Its only value, Default, starts the shared DefaultPanel coroutine, which does nothing.
    /// </summary>
    public enum StoreMenuState
    {
        Default
    }

    /// <summary>
    /// Looks up every UI piece by hierarchy path under this object. A missing child makes Find
    /// return null, and GetComponent then throws, so the child names must match these paths. Start
    /// depends on these fields, so this must run first.
    /// </summary>
    void Awake()
    {
        _backgroundCanvas = transform.Find("Background").GetComponent<Canvas>();
        _backgroundCollectionCanvas = transform.Find("BackgroundCollectionOnly").GetComponent<Canvas>();
        _currencyCanvas = transform.Find("Currency").GetComponent<Canvas>();
        _loginCanvas = transform.Find("Login").GetComponent<Canvas>();
        _mainMenuCanvas = transform.Find("MainMenu").GetComponent<Canvas>();
        _playMenuCanvas = transform.Find("PlayMenu").GetComponent<Canvas>();
        _feedbackCanvas = transform.Find("LeaveFeedback").GetComponent<Canvas>();
        _store = transform.Find("Store").gameObject;

        _backgroundRootsImage = transform.Find("Background/BackgroundRoots").GetComponent<Image>();
        _backgroundPlainImage = transform.Find("Background/BackgroundPlain").GetComponent<Image>();

        _currencyPanel = transform.Find("Currency/Currency").GetComponent<RectTransform>();

        _loginStatusText = transform.Find("Login/StatusText").GetComponent<Text>();
        _loginInputPanel = transform.Find("Login/LoginPanel").GetComponent<RectTransform>();
        _loginNameField = transform.Find("Login/LoginPanel/LoginInputField").GetComponent<InputField>();
        _loginSubmitButton = transform.Find("Login/LoginPanel/LoginButton").GetComponent<Button>();
        _feedbackInputField = transform.Find("LeaveFeedback/Panel/InputField").GetComponent<InputField>();

        _mainMenuCustomMsg = transform.Find("MainMenu/CustomMsg").GetComponent<Text>();
        _mainMenuFriendsPanel = transform.Find("MainMenu/FriendsContainer").GetComponent<RectTransform>();
        _mainMenuFriendsAddFriendPanel = transform.Find("MainMenu/FriendsContainer/Popup_AddFriend").GetComponent<RectTransform>();
        _mainMenuFriendsAddFriendInputField = transform.Find("MainMenu/FriendsContainer/Popup_AddFriend/InputField").GetComponent<InputField>();

        _mainMenuFriendsBlackBcg = transform.Find("MainMenu/FriendsContainer/BlackBcg");
        _mainMenuFriendsAddFriendBlackBcg = transform.Find("MainMenu/FriendsContainer/BlackBcg_AddFriend");
        _mainMenuSettingsPanel = transform.Find("MainMenu/SettingsContainer").GetComponent<RectTransform>();
        _mainMenuSettingsBlackBcg = transform.Find("MainMenu/SettingsContainer/BlackBcg");
        _mainMenuTermsOfServicePanel = transform.Find("MainMenu/TermsOfService").GetComponent<RectTransform>();
        _mainMenuTermsOfServiceBlackBcg = transform.Find("MainMenu/TermsOfService/BlackBcg");
        _mainMenuPrivacyPolicyPanel = transform.Find("MainMenu/PrivacyPolicy").GetComponent<RectTransform>();
        _mainMenuPrivacyPolicyBlackBcg = transform.Find("MainMenu/PrivacyPolicy/BlackBcg");
        _mainMenuCreditsPanel = transform.Find("MainMenu/Credits").GetComponent<RectTransform>();
        _mainMenuCreditsBlackBcg = transform.Find("MainMenu/Credits/BlackBcg");
        _mainMenuAchivementsPanel = transform.Find("MainMenu/AchievementsContainer").GetComponent<RectTransform>();
        _mainMenuAchievementsBlackBcg = transform.Find("MainMenu/AchievementsContainer/BlackBcg");

        // Chests
        _mainMenuChestsPanel = transform.Find("MainMenu/ChestsContainer").GetComponent<RectTransform>();
        _mainMenuChestsBottomPanel = transform.Find("MainMenu/ChestsContainer/BottomPanel").GetComponent<RectTransform>();
        _mainMenuChestsInfo = transform.Find("MainMenu/ChestsContainer/InfoStuff").GetComponent<RectTransform>();
        _mainMenuChestsOpenChestPanel = transform.Find("MainMenu/ChestsContainer/OpenChest").GetComponent<RectTransform>();

        _playMenuOnlinePanel = transform.Find("PlayMenu/OnlineContainer").GetComponent<RectTransform>();
        _playMenuChooseCharacter = transform.Find("PlayMenu/ChooseCharacter").GetComponent<RectTransform>();
        
        _playMenu2v2 = transform.Find("PlayMenu/OnlineContainer/2v2Screen").GetComponent<RectTransform>();
        _playMenu2v2_BlackBcg = transform.Find("PlayMenu/OnlineContainer/2v2Screen/BlackBcg");

        _playMenuPlayWithFriends = transform.Find("PlayMenu/OnlineContainer/FriendsScreen").GetComponent<RectTransform>();
        _playMenuPlayWithFriends_BlackBcg = transform.Find("PlayMenu/OnlineContainer/FriendsScreen/BlackBcg");

        _playMenuOnlineImage = transform.Find("PlayMenu/OnlineButton").GetComponent<Image>();
        _playMenuLocalPanel = transform.Find("PlayMenu/LocalContainer").GetComponent<RectTransform>();
        _playMenuLocalImage = transform.Find("PlayMenu/LocalButton").GetComponent<Image>();
        _onlineGameListController = transform.Find("PlayMenu/OnlineContainer/GameList").GetComponent<OnlineVerticalScrollRect>();
        _localGameListController = transform.Find("PlayMenu/LocalContainer/GameList").GetComponent<LocalVerticalScrollRect>();
    }

    // Use this for initialization
    void Start ()
    {
        // The main menu buttons are hidden first, so MainMenu's AnimateButtons can later bring
        // them in from that hidden start.
        _mainMenuCanvas.gameObject.GetComponent<MenuButtonAnimation>().HideButtons();

        // currentMenuState still has its default value, Login, so previousMenuState also becomes
        // Login here.
        SetMenuState(MenuState.Login);
        // Sets every sub-state to Default so that the first real change records Default as its
        // previous value.
        SetMainMenuState(MainMenuState.Default);
        SetPlayMenuState(PlayMenuState.Default);
        SetStoreMenuState(StoreMenuState.Default);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Escape quits only from the main menu; from any other menu it acts like the on-screen
        // return button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (currentMenuState == MenuState.Main)
            {
                Application.Quit();
            }
            else
            {
                ReturnButton();
            }
        }
    }

    /// <summary>
    /// Records the old state for ReturnButton and starts the coroutine named after the new state.
    /// For example, Play starts "PlayMenu". A call with the state already current starts a second
    /// coroutine for that state alongside the first.
    /// </summary>
    public void SetMenuState(MenuState state)
    {
        previousMenuState = currentMenuState;
        currentMenuState = state;
        // Coroutines are started by string name, so the target must be an IEnumerator method on
        // this class with exactly that name.
        StartCoroutine(state.ToString() + "Menu");
    }

    /// <summary>
    /// Same pattern as SetMenuState with the "Panel" suffix. For example, Friends starts
    /// "FriendsPanel", and the old panel's loop sees the new value on its next frame and hides
    /// itself.
    /// </summary>
    public void SetMainMenuState(MainMenuState state)
    {
        previousMainMenuState = currentMainMenuState;
        currentMainMenuState = state;
        StartCoroutine(state.ToString() + "Panel");
    }
    public void SetPlayMenuState(PlayMenuState state)
    {
        previousPlayMenuState = currentPlayMenuState;
        currentPlayMenuState = state;
        StartCoroutine(state.ToString() + "Panel");
    }
    public void SetStoreMenuState(StoreMenuState state)
    {
        previousStoreMenuState = currentStoreMenuState;
        currentStoreMenuState = state;
        StartCoroutine(state.ToString() + "Panel");
    }

    /// <summary>
    /// Shows the main menu and resets its sub-state to Default, which closes any sub-panel left
    /// open from an earlier visit.
    /// </summary>
    public IEnumerator MainMenu()
    {
        _mainMenuCanvas.gameObject.GetComponent<MenuButtonAnimation>().AnimateButtons();
        _mainMenuCanvas.enabled = true;
        SetMainMenuState(MainMenuState.Default);

        // Feedback is included so the feedback screen overlays the main menu instead of closing
        // it.
        while (currentMenuState == MenuState.Main
            || currentMenuState == MenuState.Feedback)
        {
            yield return null;
        }
        _mainMenuCanvas.enabled = false;
        // Going back to Default on exit makes any main sub-panel coroutine that is still waiting
        // fail its loop check and hide its panel.
        SetMainMenuState(MainMenuState.Default);
    }
    /// <summary>
    /// Play-menu counterpart of MainMenu; it opens on the Online tab.
    /// </summary>
    public IEnumerator PlayMenu()
    {
        _playMenuCanvas.gameObject.GetComponent<MenuButtonAnimation>().AnimateButtons();
        _playMenuCanvas.enabled = true;
        SetPlayMenuState(PlayMenuState.Online);

        // As in MainMenu, the feedback screen keeps this canvas up underneath it.
        while (currentMenuState == MenuState.Play
            || currentMenuState == MenuState.Feedback)
        {
            yield return null;
        }
        _playMenuCanvas.enabled = false;
        // Resets to Online rather than Default, so the next entry into the play menu starts on the
        // Online tab.
        SetPlayMenuState(PlayMenuState.Online);
    }

    // Play
    public IEnumerator Play2vs2Panel()
    {
        // Opens the 2v2 screen and its dark backdrop. CharacterSelect is also allowed in the loop,
        // so choosing a character from this screen keeps it open behind the character picker.
        _playMenu2v2.gameObject.SetActive(true);
        _playMenu2v2_BlackBcg.gameObject.SetActive(true);
        while (currentPlayMenuState == PlayMenuState.Play2vs2 || currentPlayMenuState == MenuGUI.PlayMenuState.CharacterSelect)
        {
            yield return null;
        }
        _playMenu2v2.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Same structure as Play2vs2Panel for the play-with-friends screen, also kept open during
    /// CharacterSelect.
    /// </summary>
    public IEnumerator PlayWithFriendsPanel()
    {
        _playMenuPlayWithFriends.gameObject.SetActive(true);
        _playMenuPlayWithFriends_BlackBcg.gameObject.SetActive(true);
        while (currentPlayMenuState == PlayMenuState.PlayWithFriends || currentPlayMenuState == MenuGUI.PlayMenuState.CharacterSelect)
        {
            yield return null;
        }
        _playMenuPlayWithFriends.gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches from the normal background canvas to the collection-only background while the store
    /// is open, then swaps back on exit.
    /// </summary>
    public IEnumerator StoreMenu()
    {
        _store.SetActive(true);
        _backgroundCanvas.enabled = false;
        _backgroundCollectionCanvas.enabled = true;

        while (currentMenuState == MenuState.Store)
        {
            yield return null;
        }
        _store.SetActive(false);
        _backgroundCanvas.enabled = true;
        _backgroundCollectionCanvas.enabled = false;
    }

    //Feedback
    public IEnumerator FeedbackMenu()
    {
        // Shows the feedback canvas only while MenuState is Feedback; the main or play canvas
        // beneath stays enabled because their loops also accept Feedback.
        _feedbackCanvas.enabled = true;

        while (currentMenuState == MenuState.Feedback)
        {
            yield return null;
        }
        _feedbackCanvas.enabled = false;
    }    

    // Login
    public IEnumerator LoginMenu()
    {
        _loginCanvas.enabled = true;
        // LoginButton disables the submit button after sending a name, so it is re-enabled every
        // time the login screen opens.
        _loginSubmitButton.enabled = true;

        _loginInputPanel.gameObject.SetActive(true);
        // With a name already saved in PlayerPrefs, the input panel is hidden and only the status
        // text is shown.
        if (PlayerPrefs.HasKey("playerName"))
        {
            _loginInputPanel.gameObject.SetActive(false);
        }


        while (currentMenuState == MenuState.Login)
        {
            yield return null;
        }
        _loginCanvas.enabled = false;
    }

    // Main Menu panels

    // Show coroutines - since scroll lists have to be invisible before opening, they can't show through the invisible background
    public IEnumerator FriendsPanel()
    {
        // Opens the friends list and fades in its backdrop. The loop also accepts
        // FriendsAddFriend, so the list stays open under the add-friend popup.
        _mainMenuFriendsPanel.gameObject.SetActive(true);
        _mainMenuFriendsBlackBcg.gameObject.SetActive(true);
        _mainMenuFriendsBlackBcg.GetComponent<BlackFadeGUI>().FadeIn();

        while (currentMainMenuState == MainMenuState.Friends || currentMainMenuState == MainMenuState.FriendsAddFriend)
        {
            yield return null;
        }
        _mainMenuFriendsPanel.gameObject.SetActive(false);
    }
    public IEnumerator FriendsAddFriendPanel()
    {
        // The activeSelf guard skips the setup when the popup is already showing, so a repeated
        // state set does not fade the backdrops again.
        if (_mainMenuFriendsAddFriendPanel.gameObject.activeSelf == false)
        {
            _mainMenuFriendsAddFriendPanel.gameObject.SetActive(true);
            _mainMenuFriendsBlackBcg.GetComponent<BlackFadeGUI>().FadeOut();
            _mainMenuFriendsAddFriendBlackBcg.gameObject.SetActive(true);

            // Focuses the input field so the player can type a friend name without clicking it
            // first.
            _mainMenuFriendsAddFriendInputField.Select();
            _mainMenuFriendsAddFriendInputField.ActivateInputField();
        }


        while (currentMainMenuState == MainMenuState.FriendsAddFriend)
        {
            yield return null;
        }
        // On exit the popup's backdrop fades out and the friends backdrop is reactivated and faded
        // back in, so the friends list looks as it did before the popup opened.
        _mainMenuFriendsAddFriendPanel.gameObject.SetActive(false);
        _mainMenuFriendsAddFriendBlackBcg.GetComponent<BlackFadeGUI>().FadeOut();
        _mainMenuFriendsBlackBcg.gameObject.SetActive(true);
        _mainMenuFriendsBlackBcg.GetComponent<BlackFadeGUI>().FadeIn();
    }

    /// <summary>
    /// Opens the settings panel with its container animation and backdrop fade-in.
    /// </summary>
    public IEnumerator SettingsPanel()
    {
        // When the state returns to Settings from a sub-page, the first SettingsPanel coroutine is
        // still running because its loop accepts those sub-pages. The panel is therefore already
        // active, this block is skipped, and the new coroutine only waits.
        if (_mainMenuSettingsPanel.gameObject.activeSelf == false)
        {
            _mainMenuSettingsPanel.gameObject.SetActive(true);
            _mainMenuSettingsBlackBcg.gameObject.SetActive(true);

            var animatedObj = new GameObject[] { _mainMenuSettingsPanel.transform.Find("SettingsPanelContainer").gameObject };
            _mainMenuSettingsPanel.gameObject.GetComponent<MenuButtonAnimation>().AnimateSpecific(animatedObj);

            _mainMenuSettingsBlackBcg.GetComponent<BlackFadeGUI>().FadeIn();
        }


        // Terms of service, privacy policy and credits are opened from settings, so settings stays
        // visible beneath each of them.
        while (currentMainMenuState == MainMenuState.Settings
            || currentMainMenuState == MainMenuState.TermsOfService
            || currentMainMenuState == MainMenuState.PrivacyPolicy
            || currentMainMenuState == MainMenuState.Credits)
        {
            yield return null;
        }
        _mainMenuSettingsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the terms page with its text container animation and backdrop, and hides it when the
    /// state changes away from TermsOfService.
    /// </summary>
    public IEnumerator TermsOfServicePanel()
    {
        _mainMenuTermsOfServicePanel.gameObject.SetActive(true);
        _mainMenuTermsOfServiceBlackBcg.gameObject.SetActive(true);

        var animatedObj = new GameObject[] { _mainMenuTermsOfServicePanel.transform.Find("TextPanelContainer").gameObject };
        _mainMenuTermsOfServicePanel.gameObject.GetComponent<MenuButtonAnimation>().AnimateSpecific(animatedObj);

        _mainMenuTermsOfServiceBlackBcg.GetComponent<BlackFadeGUI>().FadeIn();


        while (currentMainMenuState == MainMenuState.TermsOfService)
        {
            yield return null;
        }
        _mainMenuTermsOfServicePanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Same structure as TermsOfServicePanel for the privacy policy page.
    /// </summary>
    public IEnumerator PrivacyPolicyPanel()
    {
        _mainMenuPrivacyPolicyPanel.gameObject.SetActive(true);
        _mainMenuPrivacyPolicyBlackBcg.gameObject.SetActive(true);

        var animatedObj = new GameObject[] { _mainMenuPrivacyPolicyPanel.transform.Find("TextPanelContainer").gameObject };
        _mainMenuPrivacyPolicyPanel.gameObject.GetComponent<MenuButtonAnimation>().AnimateSpecific(animatedObj);

        _mainMenuPrivacyPolicyBlackBcg.GetComponent<BlackFadeGUI>().FadeIn();


        while (currentMainMenuState == MainMenuState.PrivacyPolicy)
        {
            yield return null;
        }
        _mainMenuPrivacyPolicyPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Same structure as TermsOfServicePanel for the credits page.
    /// </summary>
    public IEnumerator CreditsPanel()
    {
        _mainMenuCreditsPanel.gameObject.SetActive(true);
        _mainMenuCreditsBlackBcg.gameObject.SetActive(true);

        var animatedObj = new GameObject[] { _mainMenuCreditsPanel.transform.Find("TextPanelContainer").gameObject };
        _mainMenuCreditsPanel.gameObject.GetComponent<MenuButtonAnimation>().AnimateSpecific(animatedObj);

        _mainMenuCreditsBlackBcg.GetComponent<BlackFadeGUI>().FadeIn();


        while (currentMainMenuState == MainMenuState.Credits)
        {
            yield return null;
        }
        _mainMenuCreditsPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the achievements panel and fades in its backdrop until the state changes.
    /// </summary>
    public IEnumerator AchivementsPanel()
    {
        _mainMenuAchivementsPanel.gameObject.SetActive(true);
        _mainMenuAchievementsBlackBcg.gameObject.SetActive(true);

        _mainMenuAchievementsBlackBcg.GetComponent<BlackFadeGUI>().FadeIn();


        while (currentMainMenuState == MainMenuState.Achivements)
        {
            yield return null;
        }
        _mainMenuAchivementsPanel.gameObject.SetActive(false);
    }

    public IEnumerator ChestsPanel()
    {
        // The chests panel stays open through ChestsOpen, because ChestsOpenPanel only swaps the
        // info block for the open-chest view inside this panel.
        _mainMenuChestsPanel.gameObject.SetActive(true);

        _mainMenuChestsInfo.gameObject.SetActive(true);

        while (currentMainMenuState == MainMenuState.Chests || currentMainMenuState == MainMenuState.ChestsOpen)
        {
            yield return null;
        }
        _mainMenuChestsPanel.gameObject.SetActive(false);
    }

    public IEnumerator ChestsOpenPanel()
    {
        // Replaces the info block with the open-chest view, and on exit puts the info block back.
        _mainMenuChestsInfo.gameObject.SetActive(false);
        _mainMenuChestsOpenChestPanel.gameObject.SetActive(true);


        while (currentMainMenuState == MainMenuState.ChestsOpen)
        {
            yield return null;
        }
        _mainMenuChestsInfo.gameObject.SetActive(true);
        _mainMenuChestsOpenChestPanel.gameObject.SetActive(false);
    }

    // Play Menu Panels
    public IEnumerator OnlinePanel()
    {
        // The loop runs until the state is Default, so the online container stays active while the
        // state moves through Local, CharacterSelect and the 2v2 and friends screens.
        _playMenuOnlinePanel.gameObject.SetActive(true);
        while (currentPlayMenuState != PlayMenuState.Default)
        {
            
            yield return null;
        }
        _playMenuOnlinePanel.gameObject.SetActive(false);
        // On exit the Online tab image is set back to the unselected sprite.
        _playMenuOnlineImage.sprite = _playMenuUnselected;
    }
    public IEnumerator LocalPanel()
    {
        // Shows the local list and marks the Local tab as selected; both are undone when the state
        // leaves Local.
        _playMenuLocalPanel.gameObject.SetActive(true);
        _playMenuLocalImage.sprite = _playMenuSelected;
        while (currentPlayMenuState == PlayMenuState.Local)
        {
            yield return null;
        }
        _playMenuLocalPanel.gameObject.SetActive(false);
        _playMenuLocalImage.sprite = _playMenuUnselected;
    }
    public IEnumerator CharacterSelectPanel()
    {
        // Only the Frame child is passed to AnimateSpecific, so the picker's frame animates rather
        // than the whole panel.
        var animatedObj = new GameObject[] { _playMenuChooseCharacter.transform.Find("Frame").gameObject };

        _playMenuChooseCharacter.gameObject.SetActive(true);
        _playMenuChooseCharacter.gameObject.GetComponent<MenuButtonAnimation>().AnimateSpecific(animatedObj);

        while (currentPlayMenuState == PlayMenuState.CharacterSelect)
        {
            yield return null;
        }
        _playMenuChooseCharacter.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shared target for every sub-state named Default: it ends at once, so Default just means that
    /// no sub-panel coroutine holds its panel open.
    /// </summary>
    public IEnumerator DefaultPanel()
    {
        yield break;
    }

    // Buttons functionality
    public void LoginButton()
    {    
        // Only a non-empty name is sent to MainManager. The submit button is then disabled so the
        // same name cannot be sent again until LoginMenu runs again.
        if (_loginNameField.text != null && _loginNameField.text != string.Empty)
        {
            MainManager.instance.Login(_loginNameField.text);
            _loginSubmitButton.enabled = false;
        }
        else
        {
            UpdateLoginStatusText("Please, enter a name");
        }
        PlayButtonSound();
    }

    public void AddFriendButton()
    {
        // Sends the typed text as is; no check for an empty name is made here.
        MainManager.instance.AddFriend(_mainMenuFriendsAddFriendInputField.text);
        PlayButtonSound();
    }

    public void LoginMenuButton()
    {
        // Hides the name field before going back to the login screen.
        _loginNameField.gameObject.SetActive(false);
        SetMenuState(MenuState.Login);
        PlayButtonSound();
    }

    public void MainMenuButton()
    {
        SetMenuState(MenuState.Main);
        PlayButtonSound();
    }

    public void PlayMenuButton()
    {
        SetMenuState(MenuState.Play);
        PlayButtonSound();
    }
    
    public void StoreMenuButton()
    {
        SetMenuState(MenuState.Store);
        PlayButtonSound();
    }

    public void LeaveFeedbackButton()
    {
        // The feedback event is sent by the press that closes the feedback screen, not the one
        // that opens it.
        if (currentMenuState == MenuState.Feedback)
        {
            Analytics.CustomEvent("Send feedback", new Dictionary<string, object>
            {
                {"feedback", _feedbackInputField.text }
            });
        }

        // This either opens the feedback screen or, on the closing press, returns through
        // ReturnButton to the menu that was open before it.
        if (currentMenuState != MenuState.Feedback)
        {
            SetMenuState(MenuState.Feedback);
        }
        else
        {
            ReturnButton();
        }
        PlayButtonSound();

    }

    public void PlayMenuButton_2v2()
    {
        // Toggles the 2v2 screen: a press while it is open goes to Default, which also closes the
        // online container because OnlinePanel waits for Default.
        if (currentPlayMenuState != PlayMenuState.Play2vs2)
        {
            SetPlayMenuState(PlayMenuState.Play2vs2);
        }
        else
        {
            SetPlayMenuState(PlayMenuState.Default);
        }
        PlayButtonSound();
    }

    public void PlayMenuButton_PlayWithFriends()
    {
        if (currentPlayMenuState != PlayMenuState.PlayWithFriends)
        {
            SetPlayMenuState(PlayMenuState.PlayWithFriends);
        }
        else
        {
            SetPlayMenuState(PlayMenuState.Default);
        }
        PlayButtonSound();
    }

    public void PlayMenuButton_ChooseCharacter()
    {
        // Only opens the character picker; closing it is done through state changes from other
        // buttons.
        if (currentPlayMenuState != PlayMenuState.CharacterSelect)
        {
            SetPlayMenuState(PlayMenuState.CharacterSelect);
        }
        PlayButtonSound();
    }

    public void FriendsPanelButton()
    {
        // Toggles the friends list. A press while the add-friend popup is open switches to
        // Friends, because the current state is then FriendsAddFriend.
        if (currentMainMenuState != MenuGUI.MainMenuState.Friends)
        {
            SetMainMenuState(MenuGUI.MainMenuState.Friends);
        }
        else
        {
            SetMainMenuState(MenuGUI.MainMenuState.Default);
        }
        PlayButtonSound();
    }
    public void SettingsPanelButton()
    {
        if (currentMainMenuState != MenuGUI.MainMenuState.Settings)
        {
            SetMainMenuState(MenuGUI.MainMenuState.Settings);
        }
        else
        {
            SetMainMenuState(MenuGUI.MainMenuState.Default);
        }
        PlayButtonSound();
    }

    public void TermsOfServicePanelButton()
    {
        // The sound plays before the state changes here, unlike most handlers; either order gives
        // the same result.
        PlayButtonSound();

        if (currentMainMenuState != MenuGUI.MainMenuState.TermsOfService)
        {
            SetMainMenuState(MenuGUI.MainMenuState.TermsOfService);
        }
        else
        {
            SetMainMenuState(MenuGUI.MainMenuState.Default);
        }
    }

    public void PrivacyPanelPanelButton()
    {
        PlayButtonSound();

        if (currentMainMenuState != MenuGUI.MainMenuState.PrivacyPolicy)
        {
            SetMainMenuState(MenuGUI.MainMenuState.PrivacyPolicy);
        }
        else
        {
            SetMainMenuState(MenuGUI.MainMenuState.Default);
        }
    }

    public void CreditsPanelButton()
    {
        PlayButtonSound();

        if (currentMainMenuState != MenuGUI.MainMenuState.Credits)
        {
            SetMainMenuState(MenuGUI.MainMenuState.Credits);
        }
        else
        {
            SetMainMenuState(MenuGUI.MainMenuState.Default);
        }
    }

    public void ReturnToSettings()
    {
        SetMainMenuState(MainMenuState.Settings);
        // Overwrites the previous value that SetMainMenuState just stored (the sub-page), so
        // ReturnMainMenuButton from settings goes to Default instead of back into the sub-page.
        previousMainMenuState = MainMenuState.Default;
    }

    public void FriendsAddFriendButton()
    {
        // Toggles between the popup and the plain friends list, so closing the popup leaves the
        // list open.
        if (currentMainMenuState != MenuGUI.MainMenuState.FriendsAddFriend)
        {
            SetMainMenuState(MenuGUI.MainMenuState.FriendsAddFriend);
        }
        else
        {
            SetMainMenuState(MenuGUI.MainMenuState.Friends);
        }
        PlayButtonSound();
    }

    public void AchivementsPanelButton()
    {
        if (currentMainMenuState != MenuGUI.MainMenuState.Achivements)
        {
            SetMainMenuState(MenuGUI.MainMenuState.Achivements);
        }
        else
        {
            SetMainMenuState(MenuGUI.MainMenuState.Default);
        }
        PlayButtonSound();
    }

    public void ChestsPanelButton()
    {
        if (currentMainMenuState != MenuGUI.MainMenuState.Chests)
        {
            SetMainMenuState(MenuGUI.MainMenuState.Chests);
        }
        else
        {
            SetMainMenuState(MenuGUI.MainMenuState.Default);
        }
        PlayButtonSound();
    }

    public void ChestsOpenChestButton()
    {
        // Toggles between the open-chest view and the chest list.
        if (currentMainMenuState != MenuGUI.MainMenuState.ChestsOpen)
        {
            SetMainMenuState(MenuGUI.MainMenuState.ChestsOpen);
        }
        else
        {
            SetMainMenuState(MenuGUI.MainMenuState.Chests);
        }
        PlayButtonSound();
    }

    public void ChestsInfoButton()
    {
        // Opens the chest list only; pressing it while already on Chests changes nothing.
        if (currentMainMenuState != MenuGUI.MainMenuState.Chests)
        {
            SetMainMenuState(MenuGUI.MainMenuState.Chests);
        }
        PlayButtonSound();
    }

    public void OnlinePanelButton()
    {
        // Mode 0 is read by CreateGame and JoinGame as the online path.
        MatchmakingData.selectedMode = 0;
        SetPlayMenuState(MenuGUI.PlayMenuState.Online);
        PlayButtonSound();
    }
    public void LocalPanelButton()
    {
        // Mode 1 is read by CreateGame and JoinGame as the local path.
        MatchmakingData.selectedMode = 1;
        SetPlayMenuState(MenuGUI.PlayMenuState.Local);
        PlayButtonSound();
    }
    public void CharacterSelectButtonJoin()
    {
        // Marks this player as joining, which makes StartGame take the QuickPlay path.
        MatchmakingData.isHost = false;
        SetPlayMenuState(MenuGUI.PlayMenuState.CharacterSelect);
        PlayButtonSound();
    }
    public void CharacterSelectButtonCreate()
    {
        // Marks this player as host, which makes StartGame take the CreateGame path.
        MatchmakingData.isHost = true;
        SetPlayMenuState(MenuGUI.PlayMenuState.CharacterSelect);
        PlayButtonSound();
    }

    public void ReturnButton()
    {
        // Acts only when the previous top-level state was Main or Play. For example, from Store
        // entered from Main, it sets Main and then restores the main sub-state that was saved. Any
        // other previous state leaves the menu unchanged and only plays the sound.
        switch (previousMenuState)
        {
            case MenuState.Main:
                SetMenuState(previousMenuState);
                SetMainMenuState(previousMainMenuState);
                break;
            case MenuState.Play:
                SetMenuState(previousMenuState);
                SetPlayMenuState(previousPlayMenuState);
                break;
        }
        PlayButtonSound();
    }
    public void ReturnMainMenuButton()
    {
        // Steps back one main sub-state by using the value saved by the last SetMainMenuState or
        // ReturnToSettings.
        SetMainMenuState(previousMainMenuState);
        PlayButtonSound();
    }
    public void ReturnToDefaultMainMenuButton()
    {
        SetMainMenuState(MainMenuState.Default);
        PlayButtonSound();
    }

    /// <summary>
    /// From the Online tab this leaves the play menu entirely. If the player came from the
    /// character picker, it goes to Online instead of reopening the picker. Otherwise it restores
    /// the previous play sub-state.
    /// </summary>
    public void ReturnPlayMenuButton()
    {
        if (currentPlayMenuState == PlayMenuState.Online)
        {
            ReturnButton();
        }
        else if (previousPlayMenuState == PlayMenuState.CharacterSelect)
        {
            SetPlayMenuState(PlayMenuState.Online);
        }
        else
        {
            SetPlayMenuState(previousPlayMenuState);
        }
        PlayButtonSound();
    }

    public void StartGameButton()
    {
        StartGame();
        PlayButtonSound();
    }

    public void StartTutorial()
    {
        PlayButtonSound();
        MainManager.instance.StartTutorial();
    }

    /// <summary>
    /// Branches on the host flag set by the CharacterSelect buttons: hosts create a game, and
    /// everyone else goes to quick play.
    /// </summary>
    void StartGame()
    {
        if (MatchmakingData.isHost)
        {
            CreateGame();
        }
        if (!MatchmakingData.isHost)
        {
            QuickPlay();
        }

    }
    
    void CreateGame()
    {
        // Stores the picked character id, cast to short, in GameData before the game is set up.
        GameData.characterClass = (short)ChooseCharacter.instance.GetSelectedCharacterId();
        switch (MatchmakingData.selectedMode)
        {
            case 0:
                HostServer();
                break;
            case 1:
                break;
        }
    }

    /// <summary>
    /// Picks the join route by the mode from the tab buttons: 0 joins the selected online match, 1
    /// the selected local match.
    /// </summary>
    void JoinGame()
    {
        GameData.characterClass = (short)ChooseCharacter.instance.GetSelectedCharacterId();
        switch (MatchmakingData.selectedMode)
        {
            case 0:
                JoinServer(MatchmakingData.selectedOnlineMatch);
                break;
            case 1:
                JoinLocal(MatchmakingData.selectedMatch);
                break;
        }
    }

    /// <summary>
    /// Starts hosting through MainManager and switches the menu to Connecting.
    /// </summary>
    void HostServer()
    {
        MainManager.instance.HostOnline();
        SetMenuState(MenuState.Connecting);
    }

    public void QuickPlay()
    {
        // The character is stored here as well, because StartGame's non-host path reaches
        // QuickPlay without going through CreateGame.
        GameData.characterClass = (short)ChooseCharacter.instance.GetSelectedCharacterId();
        MainManager.instance.QuickPlay();
        // Returns to the login screen. With a saved player name, that screen shows only the status
        // text, which MainManager can update through UpdateLoginStatusText.
        SetMenuState(MenuState.Login);
    }

    public void JoinServer(MatchDesc matchDesc)
    {
        MainManager.instance.JoinOnline();
        SetMenuState(MenuState.Connecting);
    }

    public void JoinLocal(int matchId)
    {
        SetMenuState(MenuState.Connecting);
    }

    public void UpdateOnlineScrollList()
    {
        _onlineGameListController.UpdateScrollList();
    }
    public void UpdateLocalScrollList()
    {
        _localGameListController.UpdateScrollList();
    }

    /// <summary>
    /// Copies the current text of the game-name field into MatchmakingData.gameName.
    /// </summary>
    public void UpdateGameName(string name)
    {
        MatchmakingData.gameName = _gameNameText.text;
    }

    public void PlayButtonSound()
    {
        // Creates a new FMOD instance of the button event on each call and starts it at full
        // volume, so quick presses can overlap.
        var buttonSound = RuntimeManager.CreateInstance("event:/menu/button");
        buttonSound.setVolume(1);
        buttonSound.start();
    }

    public void UpdateLoginStatusText(string text)
    {
        _loginStatusText.text = text;
    }

    public void UpdateCustomMsgText(string text)
    {
        _mainMenuCustomMsg.text = text;
    }
}
