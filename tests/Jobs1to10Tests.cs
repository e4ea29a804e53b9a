// One test a job (JOBS.md 1-10), driven through the example host as a player drives the game.
using System;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Jobs1to10Tests
{
	static string Scene => SceneManager.GetActiveScene().name;
	/// <summary>
	/// Substring match, so an assertion can check the start of a longer log line such as the
	/// feedback event with its payload.
	/// </summary>
	internal static bool Logged(string line) => Engine.log.Any(l => l.Contains(line));
	/// <summary>
	/// Matches the object name exactly, not its path; First throws when nothing matches, so a
	/// missing object fails the test with an exception rather than a false assertion.
	/// </summary>
	internal static T Find<T>(string name) where T : Component => UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);

	// A started program with its first run behind it (defaults saved), restarted at the login screen.
	internal static World Restarted()
	{
		// The first Boot is a first run, which saves the defaults that Job1 checks; one frame lets
		// that happen before the second Boot starts again from the saved prefs at the login
		// screen.
		var w = new World().Boot();
		w.Frames(1);
		return w.Boot();
	}

	/// <summary>
	/// The default name matters: several tests assert "Ann" on the scoreboard, the combat log and
	/// the login log.
	/// </summary>
	internal static World LoggedIn(string name = "Ann")
	{
		var w = Restarted();
		// The five frames after the click give the login time to finish, so callers start in the
		// main menu (Job2 asserts the same after its own five frames).
		w.Run("type Login/LoginPanel/LoginInputField " + name, "click Login/LoginPanel/LoginButton");
		w.Frames(5);
		return w;
	}

	// Logged in, Play, Quick play with the character toggle, into the arena lobby.
	internal static World Lobby(int character)
	{
		var w = LoggedIn();
		// The toggle is picked by number, so Lobby(5) clicks Frame/Character5 and Job6 expects
		// class 5 in GameData and the player's "c" property.
		w.Run("click MainMenu/PlayButton", "click OnlineContainer/QuickPlayButton", "click Frame/Character" + character, "click Frame/ConfirmButton");
		w.Frames(5);
		return w;
	}

	// In a round that has just started; the bots stand still (their AI is job 12's) unless asked.
	internal static World Round(int character, bool botsThink = false)
	{
		var w = Lobby(character);
		// Seeding with the character number before the round starts makes rounds for the same
		// character draw the same random sequence, so rounds repeat from run to run.
		UnityEngine.Random.InitState(character);
		w.Run("click Lobby/StartRoundButton");
		w.Frames(2);
		return botsThink ? w : Calm(w);
	}

	/// <summary>
	/// Turns off every utility AI component and every NavMeshAgent in the scene, not only the
	/// bots', so nothing picks actions or walks by itself.
	/// </summary>
	internal static World Calm(World w)
	{
		foreach (var ai in UnityEngine.Object.FindObjectsOfType<Apex.AI.Components.UtilityAIComponent>()) ai.enabled = false;
		foreach (var agent in UnityEngine.Object.FindObjectsOfType<NavMeshAgent>()) agent.enabled = false;
		return w;
	}

	/// <summary>
	/// Bots share the Player tag; the local player is told apart as the first tagged object that
	/// carries a PlayerInput.
	/// </summary>
	internal static GameObject Me => GameObject.FindGameObjectsWithTag("Player").First(p => p.GetComponent<PlayerInput>() != null);
	/// <summary>
	/// Builds the object name from the bot name, e.g. "Lemur" gives "_LemurBot(Clone)";
	/// GameObject.Find returns null when there is no such active object.
	/// </summary>
	static GameObject Bot(string name) => GameObject.Find("_" + name + "Bot(Clone)");

	// Puts a bot one step in front of the local player, who faces +z.
	static PlayerStatus BotInFront(string name)
	{
		GameObject bot = Bot(name);
		// 1.2 units along +z is inside the reach that Swing's upward drag aims at, which Job9 and
		// Job10 rely on for a hit.
		bot.transform.position = Me.transform.position + new Vector3(0f, 0f, 1.2f);
		return bot.GetComponent<PlayerStatus>();
	}

	// A basic attack on the lower right half: press, drag up to aim, release.
	static void Swing(World w)
	{
		// Touch 1 goes down on the basic ability's centre, moves 100 px up (toward +z) to aim and
		// lifts to fire; eight frames let the hit land before the caller checks health.
		w.Run("down 1 1080 160", "move 1 1080 260", "up 1");
		w.Frames(8);
	}

	[Fact]
	public void Job1_FirstRunSavesDefaultsPlaysAnimaticThenOfflineTutorial()
	{
		using var w = new World().Boot();
		// Two frames into a first run the defaults are already in PlayerPrefs and the animatic
		// scene is up.
		w.Frames(2);
		Assert.Equal("Animatics", Scene);
		Assert.Equal(1, PlayerPrefs.GetInt("HasPlayed"));
		Assert.True(PlayerPrefs.HasKey("AISettings"));
		Assert.Equal(104, PlayerPrefs.GetInt("playerSelectedWeapon_3"));
		// After 690 frames the animatic is still running, with the camera at its third waypoint;
		// 20 frames more take it into the tutorial.
		w.Frames(690);
		Assert.Equal("Animatics", Scene);
		var cam = UnityEngine.Object.FindObjectOfType<FolowCammera>();
		Assert.Equal(cam.waypoints[2].transform.position, cam.transform.position);
		w.Frames(20);
		Assert.Equal("Tutorial", Scene);
		// The tutorial runs in an offline room for one player.
		Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.inRoom);
		Assert.Equal(1, PhotonNetwork.room.maxPlayers);
		Assert.True(MainManager.instance.isFirstTutorial);
		// HasPlayed is now saved, so a fresh start skips the animatic and the tutorial and lands
		// in the main menu.
		w.Boot();
		w.Frames(2);
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void Job2_LoginRejectsEmptyNameThenSetsDisplayNameAndShowsMainMenu()
	{
		using var w = Restarted();
		// The spinner's angle is read before the click; an empty name turns it by 20 degrees,
		// wrapped by Mathf.Repeat, e.g. 350 becomes 10, compared to one decimal.
		float turned = GameObject.Find("MenuGUI/Login/Spinner").transform.eulerAngles.z;
		w.Run("click Login/LoginPanel/LoginButton");
		Assert.Equal(Mathf.Repeat(turned + 20f, 360f), GameObject.Find("MenuGUI/Login/Spinner").transform.eulerAngles.z, 1);
		Assert.Equal("Please, enter a name", Find<Text>("StatusText").text);
		// An empty name never reaches the login service, so no PlayFab id is set.
		Assert.Null(PlayFabServer.LoggedInPlayFabId);
		w.Run("type Login/LoginPanel/LoginInputField Ann", "click Login/LoginPanel/LoginButton");
		w.Frames(5);
		Assert.NotNull(PlayFabServer.LoggedInPlayFabId);
		Assert.True(Logged("name updated: Ann"));
		Assert.Equal("Ann", PhotonNetwork.playerName);
		Assert.Equal(MenuGUI.MenuState.Main, MenuGUI.instance.currentMenuState);
		Assert.True(Find<Canvas>("MainMenu").enabled);
		// The saved name logs in on the next start.
		w.Boot();
		w.Frames(5);
		Assert.Equal(MenuGUI.MenuState.Main, MenuGUI.instance.currentMenuState);
	}

	[Fact]
	public void Job3_MenuPanelsOpenAndCloseEscapeReturnsOrQuitsFeedbackSendsEvent()
	{
		using var w = LoggedIn();
		var menu = MenuGUI.instance;
		w.Run("click MainMenu/FriendsButton");
		Assert.True(GameObject.Find("FriendsContainer").activeInHierarchy);
		// The panel stays up for 13 frames before its backdrop is clicked; right after that click
		// GameObject.Find no longer finds it, meaning it is gone or inactive.
		w.Frames(13);
		w.Run("click FriendsContainer/BlackBcg");
		Assert.Null(GameObject.Find("FriendsContainer"));
		w.Run("click MainMenu/SettingsButton", "click SettingsPanelContainer/CreditsButton");
		Assert.Equal(MenuGUI.MainMenuState.Credits, menu.currentMainMenuState);
		w.Frames(13);
		Assert.NotNull(GameObject.Find("SettingsContainer"));   // the page opened from settings keeps them up
		w.Run("click Credits/BlackBcg");
		// Closing a page that was opened from settings drops back to Settings, not to the main
		// menu.
		Assert.Equal(MenuGUI.MainMenuState.Settings, menu.currentMainMenuState);
		Assert.Null(GameObject.Find("Credits"));
		w.Run("click MainMenu/FeedbackButton", "type LeaveFeedback/Panel/InputField Nice game", "click LeaveFeedback/Panel/SendButton");
		Assert.True(Logged("Analytics Send feedback {feedback=Nice game}"));
		Assert.False(Find<Canvas>("LeaveFeedback").enabled);
		Assert.Equal(MenuGUI.MenuState.Main, menu.currentMenuState);
		// Escape inside the play menu goes back to Main and hides PlayMenu; a second Escape at
		// Main quits, which the host logs as Application.Quit.
		w.Run("click MainMenu/PlayButton", "key Escape", "wait 1");
		Assert.Equal(MenuGUI.MenuState.Main, menu.currentMenuState);
		Assert.False(Find<Canvas>("PlayMenu").enabled);
		w.Run("key Escape", "wait 1");
		Assert.True(Logged("Application.Quit"));
	}

	[Fact]
	public void Job4_AddFriendByDisplayNameOrLogItsError()
	{
		using var w = LoggedIn();
		// Registers a second account named Bob on the test PlayFab server so the lookup by display
		// name finds someone; "Nobody" has no account and takes the error path.
		PlayFabServer.AddAccount("bob-device", "Bob");
		w.Run("click MainMenu/FriendsButton", "click FriendsContainer/AddFriendButton",
			"type Popup_AddFriend/InputField Bob", "click Popup_AddFriend/AddButton");
		w.Frames(2);
		Assert.True(Logged("add friend: True"));
		w.Run("type Popup_AddFriend/InputField Nobody", "click Popup_AddFriend/AddButton");
		w.Frames(2);
		Assert.True(Logged("add friend error: User not found: Nobody"));
	}

	[Fact]
	public void Job5_SettingsWritePrefsRenameSetQualityAndReconnectOnRegionChange()
	{
		using var w = LoggedIn();
		w.Run("click MainMenu/SettingsButton");
		Assert.Equal("Ann", Find<InputField>("NameInputField").text);
		w.Run("type SettingsPanelContainer/NameInputField Annie", "click SettingsPanelContainer/ChangeNameButton");
		w.Frames(2);
		Assert.Equal("Annie", PlayerPrefs.GetString("playerName"));
		Assert.True(Logged("name updated: Annie"));
		// Video0 stores 0 in videoSettings and applies quality level 0 at once; AI2 stores 2 as
		// the bot setting.
		w.Run("click VideoSettings/Video0", "click AISettings/AI2");
		Assert.Equal(0, PlayerPrefs.GetInt("videoSettings"));
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(2, PlayerPrefs.GetInt("AISettings"));
		// The dropdown's value is set in code rather than clicked; 40 frames then cover saving the
		// region, the reconnect and the new connection to Asia.
		Find<Dropdown>("RegionDropdown").value = (int)CloudRegionCode.asia;
		w.Frames(40);
		Assert.Equal((int)CloudRegionCode.asia, PlayerPrefs.GetInt("photonRegion"));
		Assert.True(Logged("Reconecting..."));
		Assert.True(PhotonNetwork.connected);
		Assert.Equal(CloudRegionCode.asia, PhotonNetwork.networkingPeer.CloudRegion);
	}

	[Fact]
	public void Job5_SoundToggleMutesTheGameAndUnmutesIt()
	{
		using var w = LoggedIn();
		// A single click on the toggle mutes sound, so the later Play click starts its button
		// event muted and nothing is recorded as played.
		w.Run("click MainMenu/SettingsButton", "click SettingsPanelContainer/SoundToggle");
		Toggle sound = Find<Toggle>("SoundToggle");
		w.Run("click SettingsContainer/BlackBcg");
		w.Frames(5);
		// The record of played sounds is cleared after the panel closes, so only the next click's
		// sounds count.
		FMODUnity.RuntimeManager.played.Clear();
		w.Run("click MainMenu/PlayButton");
		Assert.Empty(FMODUnity.RuntimeManager.played);
		Assert.True(Logged("FMOD start event:/menu/button muted"));
		// Turning the toggle back on makes the next button click play its event; the expected
		// tuple pairs the event path with 1f.
		sound.isOn = true;
		w.Run("click OnlineContainer/QuickPlayButton");
		Assert.Contains(("event:/menu/button", 1f), FMODUnity.RuntimeManager.played);
	}

	[Fact]
	public void Job6_QuickPlayWithNoRoomHostsOneAndLoadsAnArenaWithTheChosenClass()
	{
		using var w = Lobby(5);
		// Quick play may load either of the two arena scenes, build index 1 or 2.
		Assert.Contains(SceneManager.GetActiveScene().buildIndex, new[] { 1, 2 });
		// With no room to join, the player becomes the master client of a new room for four.
		Assert.True(PhotonNetwork.inRoom && PhotonNetwork.isMasterClient);
		Assert.Equal(4, PhotonNetwork.room.maxPlayers);
		Assert.Equal((short)5, GameData.characterClass);
		// The chosen class is saved both in GameData and in the player's custom property "c" as a
		// short.
		Assert.Equal((short)5, PhotonNetwork.player.customProperties["c"]);
	}

	[Fact]
	public void Job7_RoundSpawnsFourCountsDownScoresKillsAndEndsInFinalScore()
	{
		float duration = GameData.roundDuration;
		// A three-second round lets the test reach the final score quickly; the old value is put
		// back in finally because GameData is static and later tests use it.
		GameData.roundDuration = 3;
		try
		{
			using var w = Round(0);
			Assert.Equal(4, GameObject.FindGameObjectsWithTag("Player").Length);
			Assert.NotNull(GameObject.Find("_Lemur(Clone)"));
			// Three bots plus the local player make up the four players counted just above.
			Assert.Equal(3, PlayerObjectStore.AIPlayerCount);
			w.Frames(50);
			// At 50 frames a second, one second of the three has passed, so the clock reads 0:02.
			Assert.Equal("0:02", Find<Text>("Time").text);
			// 500 damage kills the bot outright and credits the local player: the blue score
			// becomes 1 and the killer's name opens the first combat log line.
			BotInFront("SlowLoris").DoDamage(500f, 0, Me.GetComponent<PlayerStatus>());
			Assert.Equal("1", Find<Text>("Blue").text);
			Assert.Equal("Ann", GameObject.Find("Line01").transform.Find("Player1").GetComponent<Text>().text);
			// 200 more frames run out the clock and load FinalScore, which keeps the local
			// player's one point.
			w.Frames(200);
			Assert.Equal("FinalScore", Scene);
			Assert.Equal(1, MainManager.instance.playerScoresData.First(p => p.name == "Ann").score);
			Assert.True(Logged("Analytics RoundDone"));
		}
		finally { GameData.roundDuration = duration; }
	}

	[Fact]
	public void Job8_TouchesMoveAndTurnTheCharacterShowAimersAndFireOnRelease()
	{
		using var w = Round(3);
		Transform me = Me.transform;
		Vector3 start = me.position;
		// Touch 2 rests on the power-up button while touch 0 drags 120 px right of the movement
		// stick's centre; after 20 frames the character has moved along +x and faces about 90
		// degrees.
		w.Run("down 2 840 80", "down 0 200 160", "move 0 320 160", "wait 20", "up 2");   // a finger resting on the power-up button
		Assert.True(me.position.x > start.x + 1f);
		Assert.InRange(me.eulerAngles.y, 80f, 100f);
		w.Run("up 0", "wait 1");
		var sword = Me.GetComponent<PlayerAbilities>()._basicAbility;
		w.Run("down 1 1080 160", "wait 12");   // held still past the aim's ten frames: the facing stays
		Assert.InRange(me.eulerAngles.y, 80f, 100f);
		w.Run("move 1 1080 260");
		Assert.True(AimerGUI.instance.coneAimer.activeSelf);
		w.Run("up 1");
		w.Frames(2);
		Assert.True(Logged("trigger basic attack"));
		// The sword is on cooldown straight after the release, and the aimer is hidden again.
		Assert.False(sword.isOffCooldown);
		Assert.False(AimerGUI.instance.coneAimer.activeSelf);
	}

	[Fact]
	public void Job9_AbilityHitsThenCoolsDownAndAPowerupIsUsedUp()
	{
		using var w = Round(3);
		PlayerStatus bot = BotInFront("Lemur");
		w.Run("down 1 1080 160", "move 1 1080 260", "up 1");
		w.Frames(2);
		Assert.True((Me.transform.position + CameraController.instance.offset - CameraController.instance.transform.position).magnitude > 0.05f);   // the swing kicks the camera
		w.Frames(6);
		float afterHit = bot.health;
		// One basic hit takes between 12 and 16 off the bot's 100 health.
		Assert.InRange(afterHit, 100f - 16f, 100f - 12f);
		// Swing right after the hit finds the ability on cooldown, so health stays the same; after
		// 50 more frames it has cooled down and the next Swing lands.
		Swing(w);
		Assert.Equal(afterHit, bot.health);
		w.Frames(50);
		Swing(w);
		Assert.True(bot.health < afterHit);

		var abilities = Me.GetComponent<PlayerAbilities>();
		// The Stick child of Ability02 shows only while a power-up is held; calling the RPC
		// directly hands the player power-up 2.
		Assert.False(GameObject.Find("Ability02").transform.Find("Stick").gameObject.activeSelf);
		abilities.RpcPickedupPowerup(2);
		Assert.True(GameObject.Find("Ability02").transform.Find("Stick").gameObject.activeSelf);
		// A tap on the power-up button uses it up: the slot goes back to -1, the stick hides, and
		// power-up 2 puts a shield on the player.
		w.Run("down 2 840 80", "up 2");
		w.Frames(10);
		Assert.Equal(-1, abilities.currentPowerup);
		Assert.False(GameObject.Find("Ability02").transform.Find("Stick").gameObject.activeSelf);
		Assert.True(Me.GetComponent<PlayerStatus>().isShield);
	}

	[Fact]
	public void Job10_HitShowsDamageNumberDeathCreditsKillerAndPlayerRespawnsShielded()
	{
		using var w = Round(3);
		PlayerStatus bot = BotInFront("RedPanda");
		Swing(w);
		Assert.True(bot.health < bot.maxHealth);
		// The hit's damage number is taken as the first DamageText that is active.
		DamageText number = UnityEngine.Object.FindObjectsOfType<DamageText>().First(t => t.gameObject.activeInHierarchy);
		w.Frames(20);
		Assert.True(Vector3.Distance(number.transform.position, bot.transform.position + Vector3.up * 1.3f) < 1f);   // plays where it was spawned
		PlayerStatus me = Me.GetComponent<PlayerStatus>();
		me.transform.position += new Vector3(5f, 0f, 5f);   // dies away from any spawn point
		Assert.DoesNotContain(GameManager.instance.spawnPositions, s => (s.transform.localPosition - me.transform.position).magnitude < 1f);
		// 150 damage kills the local player and credits the RedPanda bot, whose score becomes 1;
		// the victim's name lands in the Player2 slot of the first combat log line.
		me.DoDamage(150f, 20, bot);
		Assert.True(me.isDead);
		Assert.Equal(1, PlayerObjectStore.GetAIPlayers().First(p => p.name == "RedPanda").score);
		Assert.Equal("Ann", GameObject.Find("Line01").transform.Find("Player2").GetComponent<Text>().text);
		Transform camera = CameraController.instance.transform;
		// The bot dies as well, credited to the local player, so both respawns can be checked
		// below.
		bot.DoDamage(150f, 0, me);
		// 140 frames in, the player is still dead and the camera sits more than a unit above its
		// usual offset.
		w.Frames(140);
		Assert.True(me.isDead);
		Assert.True(camera.position.y > CameraController.instance.offset.y + 1f);   // zoomed out while dead
		// 180 frames more bring the player back at full health, shielded, on one of the spawn
		// points, with the camera back on it at its offset.
		w.Frames(180);
		Assert.False(me.isDead);
		Assert.Equal(me.maxHealth, me.health);
		Assert.True(me.isShield);
		Assert.Contains(GameManager.instance.spawnPositions, s => (s.transform.localPosition - me.transform.position).magnitude < 1f);
		Assert.True((me.transform.position + CameraController.instance.offset - camera.position).magnitude < 0.01f);   // follows, zoomed in
		Assert.True(bot.isDead);
		w.Frames(100);
		Assert.False(bot.isDead);   // the bot's death and respawn RPCs are its base's
		Assert.Equal(bot.maxHealth, bot.health);
	}
}
