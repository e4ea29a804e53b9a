// Host scenes for the menu side: MainMenu, FinalScore and Animatics, built with the objects,
// components and inspector values (and UI event wiring) the Unity scene files would hold.
using System;
using UnityEngine;
using static Build;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class MenuScenes
{
	/// <summary>
	/// MenuPrefabs.Register runs first so that the models, the Row, the Hat and the Sword exist
	/// before any builder here or in ArenaScenes uses them. Host.Boot loads build index 0,
	/// MainMenu, right after registration.
	/// </summary>
	public static void Register()
	{
		MenuPrefabs.Register();
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("FinalScore", FinalScore);
		Engine.RegisterScene("Animatics", Animatics);
	}

	// UI object helpers.
	static T Add<T>(GameObject p, string n) where T : Component { return Ui(p, n, typeof(T)).GetComponent<T>(); }
	/// <summary>
	/// Unlike the arena helper, this button keeps the default position and size that Ui gives it.
	/// </summary>
	static Button Btn(GameObject p, string n, UnityAction a)
	{
		var b = Ui(p, n, typeof(Image), typeof(Button)).GetComponent<Button>();
		b.onClick.AddListener(a);
		return b;
	}
	/// <summary>
	/// A disabled Canvas makes Host.Shown false for everything beneath it. That is how MainMenu and
	/// PlayMenu start hidden while Login shows.
	/// </summary>
	static GameObject Cnv(GameObject p, string n, bool on, params Type[] t)
	{
		var g = Ui(p, n, typeof(Canvas));
		g.GetComponent<Canvas>().enabled = on;
		foreach (Type c in t) g.AddComponent(c);
		return g;
	}
	static Toggle Tgl(GameObject p, string n, ToggleGroup g, bool on, UnityAction<bool> a)
	{
		// isOn is set before the listener is added, so the starting value never calls a; a null a
		// adds no listener.
		var t = Add<Toggle>(p, n);
		t.isOn = on;
		t.group = g;
		if (a != null) t.onValueChanged.AddListener(a);
		return t;
	}
	// A dimmed backdrop: a click on it returns to the main menu, the play menu or settings.
	static GameObject Bcg(GameObject p, string n, BlackFadeGUI.returnToWhatMenu to, bool settingsPage = false)
	{
		// The backdrop is black at 0.7 alpha. The settingsPage flag marks the Terms, Privacy and
		// Credits pages, which pass true.
		var g = Ui(p, n, typeof(Image));
		g.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.7f);
		var b = g.AddComponent<BlackFadeGUI>();
		b.whatMenu = to;
		b.specialCase_TermsAndPrivacy = settingsPage;
		return g;
	}

	static void MainMenu()
	{
		// Host.Click and Drag build their pointer events from EventSystem.current, which this
		// object provides in this scene.
		Build.Child(null, "MainManager", typeof(PhotonView), typeof(MainManager), typeof(FFNetworkManager), typeof(PlayFabManager));
		Build.Child(null, "EventSystem", typeof(EventSystem));
		MenuPrefabs.AddFactory();

		// The root has no Canvas; each section below is its own canvas and is shown by enabling
		// it.
		var root = Build.Child(null, "MenuGUI", typeof(RectTransform));
		var m = root.AddComponent<MenuGUI>();
		m._playMenuSelected = Prefabs.Art("PlayMenuSelected");
		m._playMenuUnselected = Prefabs.Art("PlayMenuUnselected");
		var anim = typeof(MenuButtonAnimation);

		var bg = Cnv(root, "Background", true);
		Add<Image>(bg, "BackgroundRoots");
		Add<Image>(bg, "BackgroundPlain");
		Cnv(root, "BackgroundCollectionOnly", false);
		// Only Login, Background, Currency and the Store's canvas are enabled at build time. The
		// Store is hidden by deactivating its object instead.
		Ui(Cnv(root, "Currency", true), "Currency");

		// Login
		var login = Cnv(root, "Login", true);
		Add<Text>(login, "StatusText");
		Ui(login, "Spinner", typeof(arrowRotation));
		var lp = Ui(login, "LoginPanel");
		Add<InputField>(lp, "LoginInputField");
		Btn(lp, "LoginButton", m.LoginButton);

		// Feedback overlay: the same button sends and closes.
		var fb = Cnv(root, "LeaveFeedback", false);
		// The overlay's canvas starts disabled.
		var fbp = Ui(fb, "Panel");
		Add<InputField>(fbp, "InputField");
		Btn(fbp, "SendButton", m.LeaveFeedbackButton);

		// Main menu
		var main = Cnv(root, "MainMenu", false, anim);
		// The main menu canvas starts disabled and carries MenuButtonAnimation.
		Add<Text>(main, "CustomMsg");
		Btn(main, "PlayButton", m.PlayMenuButton);
		Btn(main, "StoreButton", m.StoreMenuButton);
		Btn(main, "FeedbackButton", m.LeaveFeedbackButton);
		Btn(main, "FriendsButton", m.FriendsPanelButton);
		Btn(main, "SettingsButton", m.SettingsPanelButton);
		Btn(main, "AchievementsButton", m.AchivementsPanelButton);
		Btn(main, "ChestsButton", m.ChestsPanelButton);
		Btn(main, "TutorialButton", m.StartTutorial);

		// Its AddFriend backdrop and popup start inactive inside an already inactive container.
		var friends = Off(Ui(main, "FriendsContainer"));
		Bcg(friends, "BlackBcg", BlackFadeGUI.returnToWhatMenu.Main);
		Off(Bcg(friends, "BlackBcg_AddFriend", BlackFadeGUI.returnToWhatMenu.Main));
		Btn(friends, "AddFriendButton", m.FriendsAddFriendButton);
		Btn(friends, "CloseButton", m.ReturnToDefaultMainMenuButton);
		var popup = Off(Ui(friends, "Popup_AddFriend"));
		Add<InputField>(popup, "InputField");
		Btn(popup, "AddButton", m.AddFriendButton);

		// Settings and the pages opened from it.
		var settings = Off(Ui(main, "SettingsContainer", anim, typeof(Settings)));
		// Settings gets the fields it works on, and each control's event is wired to a Settings
		// method below.
		var st = settings.GetComponent<Settings>();
		Bcg(settings, "BlackBcg", BlackFadeGUI.returnToWhatMenu.Main);
		var sp = Ui(settings, "SettingsPanelContainer");
		st._inputNameChange = Add<InputField>(sp, "NameInputField");
		// The typed string is dropped; OnNameInputChange is called with no argument on every
		// change.
		st._inputNameChange.onValueChanged.AddListener(s => st.OnNameInputChange());
		st._ChangeNameButton = Btn(sp, "ChangeNameButton", st.ChangeName);
		st._musicToggle = Tgl(sp, "MusicToggle", null, true, st.OnMusicChange);
		st._soundToggle = Tgl(sp, "SoundToggle", null, true, st.OnSoundChange);
		st._regionDropdown = Add<Dropdown>(sp, "RegionDropdown");
		// There is one option per CloudRegionCode name, in Enum.GetNames order. Host.Type picks an
		// option by matching its text, so a region name selects its index.
		foreach (string r in Enum.GetNames(typeof(CloudRegionCode))) st._regionDropdown.options.Add(new Dropdown.OptionData(r));
		st._regionDropdown.onValueChanged.AddListener(v => st.OnRegionChange());
		var video = Ui(sp, "VideoSettings", typeof(ToggleGroup));
		var ai = Ui(sp, "AISettings", typeof(ToggleGroup));
		st._videoSettingsToggles = new Toggle[3];
		st._AISettingsToggles = new Toggle[3];
		for (int i = 0; i < 3; i++)
		{
			// k copies i for each pass of the loop. A lambda capturing i directly would see its
			// final value, 3, in all six handlers. A handler only acts when its toggle turns on,
			// so the toggle the group turns off does nothing.
			int k = i;
			st._videoSettingsToggles[i] = Tgl(video, "Video" + i, video.GetComponent<ToggleGroup>(), false, on => { if (on) st.OnVideoSettingsChange(k); });
			st._AISettingsToggles[i] = Tgl(ai, "AI" + i, ai.GetComponent<ToggleGroup>(), false, on => { if (on) st.OnAISettingsChange(k); });
		}
		Btn(sp, "TermsButton", m.TermsOfServicePanelButton);
		Btn(sp, "PrivacyButton", m.PrivacyPanelPanelButton);
		Btn(sp, "CreditsButton", m.CreditsPanelButton);
		foreach (string page in new[] { "TermsOfService", "PrivacyPolicy", "Credits" })
		{
			// The three pages are siblings of the containers under the main menu and start
			// inactive. Only Credits gets a text with a Credits component.
			var pg = Off(Ui(main, page, anim));
			Bcg(pg, "BlackBcg", BlackFadeGUI.returnToWhatMenu.Main, true);
			var text = Ui(pg, "TextPanelContainer");
			if (page == "Credits") Ui(text, "CreditsText", typeof(Text), typeof(Credits)).GetComponent<Text>().text = "Credits";
		}

		var ach = Off(Ui(main, "AchievementsContainer"));
		Bcg(ach, "BlackBcg", BlackFadeGUI.returnToWhatMenu.Main);
		Btn(ach, "CloseButton", m.ReturnToDefaultMainMenuButton);
		var chests = Off(Ui(main, "ChestsContainer"));
		Ui(chests, "BottomPanel");
		// OpenChestButton is reachable once the chests open. InfoButton sits under OpenChest,
		// which starts inactive.
		Btn(Ui(chests, "InfoStuff"), "OpenChestButton", m.ChestsOpenChestButton);
		Btn(Off(Ui(chests, "OpenChest")), "InfoButton", m.ChestsInfoButton);

		// Play menu
		var play = Cnv(root, "PlayMenu", false, anim);
		// The Online and Local containers below start inactive under this disabled canvas.
		Btn(play, "OnlineButton", m.OnlinePanelButton);
		Btn(play, "LocalButton", m.LocalPanelButton);
		Btn(play, "ReturnButton", m.ReturnPlayMenuButton);
		var online = Off(Ui(play, "OnlineContainer"));
		Btn(online, "QuickPlayButton", m.CharacterSelectButtonJoin);
		Btn(online, "HostButton", m.CharacterSelectButtonCreate);
		Btn(online, "2v2Button", m.PlayMenuButton_2v2);
		Btn(online, "PlayWithFriendsButton", m.PlayMenuButton_PlayWithFriends);
		m._gameNameText = Add<InputField>(online, "GameNameInputField");
		// Host.Type ends the edit after setting the text, so this listener receives the typed game
		// name.
		m._gameNameText.onEndEdit.AddListener(m.UpdateGameName);
		Btn(online, "RefreshButton", m.UpdateOnlineScrollList);
		GameList(online, typeof(OnlineVerticalScrollRect));
		foreach (string screen in new[] { "2v2Screen", "FriendsScreen" })
		{
			// The 2v2 and friends screens are built alike, each with three character slots,
			// Character1 to Character3.
			var s = Off(Ui(online, screen));
			Bcg(s, "BlackBcg", BlackFadeGUI.returnToWhatMenu.Play);
			Btn(s, "ChooseCharacterButton", m.PlayMenuButton_ChooseCharacter);
			var pc = Ui(s, "Characters", typeof(PlayMenuCharacters)).GetComponent<PlayMenuCharacters>();
			pc.positions = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				var slot = Ui(pc.gameObject, "Character" + (i + 1));
				Ui(slot, "Character");
				Add<Text>(slot, "WaitingText").text = "Waiting...";
				pc.positions[i] = slot.transform;
			}
		}
		var local = Off(Ui(play, "LocalContainer"));
		Btn(local, "HostButton", m.CharacterSelectButtonCreate);
		Btn(local, "RefreshButton", m.UpdateLocalScrollList);
		GameList(local, typeof(LocalVerticalScrollRect));

		// Seven toggles share one group and only Character0 starts on. Each one also gets
		// ToggleSimulateClickOnDrag.
		var choose = Off(Ui(play, "ChooseCharacter", anim, typeof(ToggleGroup), typeof(ChooseCharacter)));
		var cc = choose.GetComponent<ChooseCharacter>();
		cc.charactersToggleGroup = choose.GetComponent<ToggleGroup>();
		var frame = Ui(choose, "Frame");
		for (int i = 0; i < MenuPrefabs.Names.Length; i++)
			Tgl(frame, "Character" + i, cc.charactersToggleGroup, i == 0, null).gameObject.AddComponent<ToggleSimulateClickOnDrag>();
		Btn(frame, "ConfirmButton", cc.ConfirmCharacter);
		Btn(frame, "ReturnButton", m.ReturnPlayMenuButton);

		// Store: item row arrows, card carousel, collection character turned by drags.
		var store = Off(Cnv(root, "Store", true));
		// The Store canvas is enabled but its object is inactive, so it is hidden by activeness,
		// not by its canvas.
		Btn(store, "ReturnButton", m.ReturnButton);
		var bar = Add<Scrollbar>(store, "ItemsScrollbar");
		var grid = Ui(store, "GridHorizontal");
		for (int i = 0; i < 8; i++) Add<Image>(grid, "Item" + i);
		foreach (string arrow in new[] { "ItemsRight", "ItemsLeft" })
		{
			var a = Ui(store, arrow, typeof(Image), typeof(Button), typeof(StoreItemsScroll)).GetComponent<StoreItemsScroll>();
			a.Target = bar;
			a.GridHorizontal = grid;
			// Both arrows drive the same scrollbar and grid: Right calls Increment and Left calls
			// Decrement. The cast gives the conditional a delegate type.
			a.GetComponent<Button>().onClick.AddListener(arrow == "ItemsRight" ? (UnityAction)a.Increment : a.Decrement);
		}
		var cards = Ui(store, "Cards", typeof(InfiniteScrollRect)).GetComponent<InfiniteScrollRect>();
		cards.panel = Ui(cards.gameObject, "Panel").GetComponent<RectTransform>();
		cards.panelCenter = Ui(cards.gameObject, "Center").GetComponent<RectTransform>();
		cards.panelElements = new RectTransform[MenuPrefabs.Names.Length];
		for (int i = 0; i < cards.panelElements.Length; i++)
		{
			var card = Ui(cards.panel.gameObject, "Card" + i).GetComponent<RectTransform>();
			// Cards are 400 apart around the centre: (i - 3) runs from -3 to 3, so Card3 sits at 0
			// and the others range from -1200 to 1200.
			card.anchoredPosition = new Vector2(400f * (i - 3), 0f);
			Add<Image>(card.gameObject, "Image");
			cards.panelElements[i] = card;
		}
		Btn(store, "CardRight", cards.MoveToRightElement);
		Btn(store, "CardLeft", cards.MoveToLeftElement);
		var coll = Ui(store, "Collection", typeof(Image), typeof(MyCollectionRotateCharacter));
		var container = Build.Child(coll, "CharacterContainer");
		coll.GetComponent<MyCollectionRotateCharacter>().characterContainer = container.transform;
		// The character it turns puts on its default hat and weapon when the store opens.
		var look = Build.Child(container, "Character", typeof(AssetsOnCharacter)).GetComponent<AssetsOnCharacter>();
		// AddModel creates the bone paths first, so the two Find calls below return them. Index 0
		// builds the Lemur's renderer path.
		MenuPrefabs.AddModel(look.gameObject, 0);
		look.head = look.transform.Find(MenuPrefabs.Head);
		look.weaponHand = look.transform.Find(MenuPrefabs.Hand);
		look.setDefaultOnStart = true;
		look.defaultHatAsset = MenuPrefabs.Hat.transform;
		look.defaultWeaponAsset = MenuPrefabs.Sword.transform;
	}

	// A game list under a play container: the list controller with its panel, centre and row prefab.
	static void GameList(GameObject parent, Type controller)
	{
		// Build.Set looks up each field by name at run time. If a controller renames
		// elementPrefab, panel or panelCenter, this fails with an exception instead of a build
		// error.
		var g = Ui(parent, "GameList");
		var panel = Ui(g, "Panel").GetComponent<RectTransform>();
		var center = Ui(g, "Center").GetComponent<RectTransform>();
		var c = g.AddComponent(controller);
		Build.Set(c, "elementPrefab", MenuPrefabs.Row.GetComponent<RectTransform>());
		Build.Set(c, "panel", panel);
		Build.Set(c, "panelCenter", center);
	}

	static void FinalScore()
	{
		// The factory is added before the podium, as in the other match scenes.
		MenuPrefabs.AddFactory();
		var podium = Build.Child(null, "Podium", typeof(Podium)).GetComponent<Podium>();
		podium.positions = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			podium.positions[i] = Build.Child(podium.gameObject, "Position" + (i + 1));
			// The podium steps go 3 to the right and 1 down for each place: (0, 0, 0), (3, -1, 0),
			// (6, -2, 0) and (9, -3, 0).
			podium.positions[i].transform.localPosition = new Vector3(3f * i, -i, 0f);
		}
		var canvas = Build.Child(null, "PodiumGUI", typeof(RectTransform), typeof(Canvas));
		var gui = canvas.AddComponent<PodiumGUI>();
		gui.playerScores = new Text[4];
		gui.PlayerNames = new Text[4];
		for (int i = 0; i < 4; i++)
		{
			// Index i of both arrays is for place i + 1, named Score1 to Score4 and Name1 to
			// Name4.
			gui.playerScores[i] = Add<Text>(canvas, "Score" + (i + 1));
			gui.PlayerNames[i] = Add<Text>(canvas, "Name" + (i + 1));
		}
	}

	static void Animatics()
	{
		var g = Build.Child(null, "Animatic", typeof(AudioSource), typeof(Animator));
		var a = g.AddComponent<Animatic>();
		a._music = g.GetComponent<AudioSource>();
		a._animator = g.GetComponent<Animator>();
		// The clip is 44100 × 14 samples at 44100 Hz in one channel, which makes it 14 seconds
		// long and not streamed.
		a._clip = AudioClip.Create("Animatic", 44100 * 14, 1, 44100, false);

		// The camera travels its waypoints while the animatic plays.
		var cam = Build.Child(null, "Main Camera", typeof(Camera)).AddComponent<FolowCammera>();
		cam.speed = 1f;
		cam.waypoints = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			cam.waypoints[i] = Build.Child(null, "Waypoint" + i);
			// The waypoints run from (0, 3, -10) through (4, 3, -8) to (8, 3, -6). Each is pitched
			// 10 degrees, with its yaw turning 20 degrees further left at each step.
			cam.waypoints[i].transform.position = new Vector3(4f * i, 3f, -10f + 2f * i);
			cam.waypoints[i].transform.rotation = Quaternion.Euler(10f, -20f * i, 0f);
		}
	}
}
