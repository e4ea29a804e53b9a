// One short test for each of jobs 11-20 in JOBS.md, driven through the example host.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Jobs11to20Tests
{
	// A second boot on the first run's folder skips the animatic; then log in to the main menu.
	internal static World Menu()
	{
		var w = Jobs1to10Tests.LoggedIn("Tess");
		w.Frames(15);
		return w;
	}

	// Runs the given menu commands, then hosts a game with the first class: the arena lobby
	// (the seed picks the arena at random: 1 gives Arena1, 2 gives Arena2).
	internal static World Lobby(int arena, params string[] menu)
	{
		var w = Menu();
		Assert.Equal("", w.Run(menu));
		Assert.Equal("", w.Run("click MenuGUI/MainMenu/PlayButton", "click MenuGUI/PlayMenu/OnlineContainer/HostButton", "wait 2"));
		UnityEngine.Random.InitState(arena);
		Assert.Equal("", w.Run("click MenuGUI/PlayMenu/ChooseCharacter/Frame/ConfirmButton", "wait 10"));
		return w;
	}

	// Starts the round from the lobby button; the seed makes the round's random picks (boxes, bots) repeatable.
	internal static World Round(int seed = 1, int arena = 1, params string[] menu)
	{
		var w = Lobby(arena, menu);
		UnityEngine.Random.InitState(seed);
		Assert.Equal("", w.Run("click GameGUI/Lobby/StartRoundButton", "wait 5"));
		return w;
	}

	// A round whose bots stand still, so only the test touches the players.
	internal static World CalmRound(int seed = 1)
	{
		return Jobs1to10Tests.Calm(Round(seed));
	}

	internal static GameObject Local() => Jobs1to10Tests.Me;

	// The tutorial, started from the main menu.
	internal static World Tutorial()
	{
		var w = Menu();
		Assert.Equal("", w.Run("click MenuGUI/MainMenu/TutorialButton", "wait 30"));
		return w;
	}

	// Walks to the first checkpoint, hits the dummy and walks to the second: the special ability's step.
	internal static void ToSpecialAbility(World w, Func<TutorialManager.TutorialState, bool> at)
	{
		var tm = TutorialManager.instance;
		Assert.True(at(TutorialManager.TutorialState.Movement));
		WalkTo(w, tm.moveToObjective.transform.position);
		Assert.True(at(TutorialManager.TutorialState.BasicAbility));
		w.Frames(5);
		Aim(w, new Vector2(1080f, 160f), tm.targetDummy.transform.position);
		Assert.True(at(TutorialManager.TutorialState.SecondCheckpoint));
		w.Frames(20);
		WalkTo(w, tm.moveToObjective2.transform.position);
		Assert.True(at(TutorialManager.TutorialState.SpecialAbility));
		w.Frames(15);
	}

	// Drags finger 0 from the movement stick toward a ground point until the player is near it.
	internal static void WalkTo(World w, Vector3 target, float near = 0.3f, int frames = 600)
	{
		var start = new Vector2(200f, 160f);
		Engine.TouchDown(0, start);
		w.Frames(1);
		for (int i = 0; i < frames; i++)
		{
			Vector3 d = target - Local().transform.position;
			d.y = 0f;
			if (d.magnitude < near) break;
			Engine.TouchMove(0, start + new Vector2(d.x, d.z).normalized * 120f);
			w.Frames(1);
		}
		Engine.TouchUp(0);
		w.Frames(1);
	}

	// Drags finger 1 from an ability stick toward a ground point, holds the aim, releases.
	internal static void Aim(World w, Vector2 stick, Vector3 target)
	{
		Vector3 d = target - Local().transform.position;
		Engine.TouchDown(1, stick);
		w.Frames(1);
		Engine.TouchMove(1, stick + new Vector2(d.x, d.z).normalized * 150f);
		w.Frames(15);
		Engine.TouchUp(1);
		w.Frames(1);
	}

	// Runs frames until the condition holds; false when it never does within max frames.
	internal static bool Until(World w, Func<bool> done, int max)
	{
		for (int i = 0; i < max && !done(); i++) w.Frames(1);
		return done();
	}

	[Fact]
	public void Job11_PowerupBoxSpawnsOnTimerAndGrantsPowerup()
	{
		using var w = CalmRound(5);
		var boxes = PowerupManager.instance._powerupGameObjects;
		w.Frames(240);
		Assert.DoesNotContain(boxes, b => b.activeSelf);
		w.Frames(10);
		var box = Assert.Single(boxes, b => b.activeSelf);
		var me = Local().GetComponent<PlayerAbilities>();
		WalkTo(w, box.transform.position);
		Assert.Equal(-1, me.currentPowerup);
		w.Frames(150);   // the landing animation arms the box
		Assert.False(box.activeSelf);
		Assert.InRange(me.currentPowerup, 0, 3);
	}

	[Fact]
	public void Job12_BotsTakeDifficultyFromSettingsMoveAndAttack()
	{
		using var w = Round(1, 1, "click MenuGUI/MainMenu/SettingsButton", "click SettingsPanelContainer/AISettings/AI2",
			"click SettingsContainer/BlackBcg");
		var bots = UnityEngine.Object.FindObjectsOfType<PlayerAIController>();
		Assert.Equal(3, bots.Length);
		Assert.All(bots, b => Assert.Equal(PlayerAIController.AIDifficulties.Hard, b.AIDifficulty));
		var spawns = bots.Select(b => b.transform.position).ToArray();
		var moved = new float[3];
		for (int f = 0; f < 150; f++, w.Frames(1))
			for (int i = 0; i < 3; i++) moved[i] = Math.Max(moved[i], (bots[i].transform.position - spawns[i]).magnitude);
		Assert.All(moved, m => Assert.True(m > 0.2f));
		Assert.Contains(bots, b => b.GetComponent<PlayerAbilities>()._basicAbility.triggerFrame > 0);
		Assert.True(Until(w, () => GameObject.FindGameObjectsWithTag("Player").Any(p => p.GetComponent<PlayerStatus>().health < 100f), 500));
	}

	[Fact]
	public void Job13_FinalScoreSortsPlayersNamesInTeamColoursCharactersOnPodium()
	{
		float duration = GameData.roundDuration;
		GameData.roundDuration = 2f;
		try
		{
			using var w = Lobby(1);   // the saved Lemur look: skin 1, helmet 1, weapon 101, placed by the shipped assets.bin
			foreach (var (k, v) in new[] { ("Skin", 1), ("Helmet", 1), ("Weapon", 101) }) PlayerPrefs.SetInt("playerSelected" + k + "_0", v);
			UnityEngine.Random.InitState(1);
			Assert.Equal("", w.Run("click GameGUI/Lobby/StartRoundButton", "wait 5"));
			var me = Local().GetComponent<PlayerStatus>();
			var bot = UnityEngine.Object.FindObjectsOfType<PlayerAIController>().First().GetComponent<PlayerStatus>();
			bot.DoDamage(500f, 0, me);   // a kill scores a point for the local player
			Assert.True(Until(w, () => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "FinalScore", 400));
			w.Frames(2);
			var gui = UnityEngine.Object.FindObjectOfType<PodiumGUI>();
			Assert.Equal(new[] { "1", "0", "0", "0" }, gui.playerScores.Select(t => t.text));
			Assert.Equal("Tess", gui.PlayerNames[0].text);
			Assert.Equal(MainManager.instance.playerScoresData.Select(p => GameData.TEAM_COLORS[p.team]), gui.PlayerNames.Select(t => t.color));
			Transform podium = Podium.instance.positions[0].transform.GetChild(0);
			Assert.Equal("Lemur_skin1", podium.Find("Model/Lemur").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
			Assert.Equal(1, podium.Find(MenuPrefabs.Head).childCount);
			Assert.Equal(1, podium.Find(MenuPrefabs.Hand).childCount);
			Assert.All(Podium.instance.positions, p => Assert.NotNull(p.GetComponentInChildren<Animator>()));
		}
		finally { GameData.roundDuration = duration; }
	}

	[Fact]
	public void Job14_TutorialStepsCompleteFromTouchesAndEndInMainMenu()
	{
		using var w = Tutorial();
		var tm = TutorialManager.instance;
		Func<TutorialManager.TutorialState, bool> at = s => Until(w, () => tm.currentTutorialState == s, 300);
		Vector2 basic = new Vector2(1080f, 160f), special = new Vector2(1147f, 493f), powerup = new Vector2(840f, 80f);
		ToSpecialAbility(w, at);
		Engine.TouchDown(2, basic);   // a thumb resting on the basic stick, blocked in this step
		w.Frames(1);
		Aim(w, special, tm.targetDummy.transform.position);
		Engine.TouchUp(2);
		Assert.True(at(TutorialManager.TutorialState.Powerup));
		w.Frames(230);   // the box has spawned and idles
		Assert.Equal(Quaternion.identity, tm.powerupBox.GetComponent<PowerupObjective>().box.localRotation);
		WalkTo(w, tm.powerupBox.transform.position);
		Assert.True(Until(w, () => Local().GetComponent<PlayerAbilities>().currentPowerup == 1, 300));
		w.Frames(2);
		WalkTo(w, tm.targetDummy.transform.position, 2f);
		Engine.TouchDown(1, powerup);
		w.Frames(1);
		Engine.TouchUp(1);
		Assert.True(at(TutorialManager.TutorialState.ThirdCheckpoint));
		w.Frames(20);
		WalkTo(w, tm.moveToObjective3.transform.position);
		Assert.True(at(TutorialManager.TutorialState.SlowLoris));
		w.Frames(20);
		WalkTo(w, tm.targetSlowLoris.transform.position, 2f);
		Aim(w, basic, tm.targetSlowLoris.transform.position);
		Assert.True(at(TutorialManager.TutorialState.End));
		Assert.True(Until(w, () => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu", 200));
	}

	[Fact]
	public void Job15_PreviewsShowDragsRotateArrowsScroll()
	{
		using var w = Menu();
		Assert.Equal("", w.Run("click MenuGUI/MainMenu/PlayButton", "click MenuGUI/PlayMenu/OnlineContainer/2v2Button", "wait 2"));
		var slots = UnityEngine.Object.FindObjectOfType<PlayMenuCharacters>().positions;
		Assert.Equal(new[] { "Lemur", "Meerkat", "RedPanda" }, slots.Select(p => p.Find("Character").GetChild(0).GetChild(0).name));
		Assert.All(slots, p => Assert.False(p.Find("WaitingText").gameObject.activeSelf));

		Assert.Equal("", w.Run("click MenuGUI/PlayMenu/ReturnButton", "click MenuGUI/PlayMenu/ReturnButton", "click MenuGUI/MainMenu/StoreButton", "wait 2"));
		Assert.Equal("", w.Run("drag MenuGUI/Store/Collection 500 300 470 300"));
		var turn = GameObject.Find("MenuGUI/Store/Collection");
		var look = turn.GetComponentInChildren<AssetsOnCharacter>();   // wears its default hat and weapon
		Assert.Equal(new[] { look.head, look.weaponHand }, look.getAllAssets().Select(a => a.transform.parent));
		Assert.Equal(30f, turn.GetComponent<MyCollectionRotateCharacter>().characterContainer.localRotation.eulerAngles.y, 3);

		var bar = GameObject.Find("MenuGUI/Store/ItemsScrollbar").GetComponent<Scrollbar>();
		var cards = UnityEngine.Object.FindObjectOfType<InfiniteScrollRect>();
		int card = cards.GetSelectedElementId();
		Assert.Equal("", w.Run("click MenuGUI/Store/ItemsRight", "click MenuGUI/Store/CardRight", "wait 30"));
		Assert.Equal(0.25f, bar.value, 3);   // one of the four items past the visible four
		Assert.Equal(card + 1, cards.GetSelectedElementId());
		Assert.Equal("", w.Run("click MenuGUI/Store/ItemsLeft", "wait 12"));
		Assert.Equal(0f, bar.value, 3);
	}

	[Fact]
	public void Job16_PurchaseNeedsCurrencyThenAddsItem()
	{
		using var w = Menu();
		string catalog = MatchmakingData.gameName + " Assets";   // the catalog PlayFabManager names
		PlayFab.PlayFabServer.AddCatalogItem(catalog, "Helmet3", "GE", 50);
		PlayFab.PlayFabServer.AddStoreItem(catalog, "AndroidChestStore", "Helmet3", "GE", 40);
		var shop = UnityEngine.Object.FindObjectOfType<PlayFabManager>();
		Engine.log.Clear();
		shop.GetCatalogItems();
		shop.GetStoreItems();
		shop.PurchaseItem("Helmet3", 50);
		w.Frames(3);
		Assert.Contains("[Log] Helmet3", Engine.log);
		Assert.Contains(Engine.log, l => l.StartsWith("[Log] Helmet3 - "));
		Assert.Contains(Engine.log, l => l.StartsWith("[Log] error: Insufficient funds"));
		PlayFab.PlayFabServer.AddCurrency(PlayFab.PlayFabServer.LoggedInPlayFabId, "GE", 60);
		Engine.log.Clear();
		shop.PurchaseItem("Helmet3", 50);
		w.Frames(3);
		shop.GetUserInventoryRequest();
		w.Frames(3);
		Assert.Equal(new[] { "[Log] purchase complete", "[Log] player inventory: ", "[Log] Helmet3" }, Engine.log.Where(l => l.Contains("purchase") || l.Contains("inventory") || l.Contains("Helmet3")));
		Assert.Equal(10, PlayFab.PlayFabServer.Balance(PlayFab.PlayFabServer.LoggedInPlayFabId, "GE"));
	}

	[Fact]
	public void Job17_JoinerReplacesBotLeaverIsReplacedLeftRoomAndPauseReconnect()
	{
		using var w = Lobby(1);
		Func<int> bots = () => UnityEngine.Object.FindObjectsOfType<PlayerAIController>().Length;
		PhotonNetwork.RemoveRemotePlayer(PhotonNetwork.AddRemotePlayer("Eve", new ExitGames.Client.Photon.Hashtable { { "c", (short)1 } }));
		w.Frames(2);
		Assert.Equal(0, bots());   // left in the lobby: the start fills to four
		UnityEngine.Random.InitState(1);
		Assert.Equal("", w.Run("click GameGUI/Lobby/StartRoundButton", "wait 5"));
		Assert.Equal(3, bots());
		var pm = PowerupManager.instance;   // the boxes another client shows follow the host's view
		var copy = ((GameObject)UnityEngine.Object.Instantiate(pm.gameObject)).GetComponent<PowerupManager>();
		copy.StopSpawn();
		Assert.True(Until(w, () => pm._powerupGameObjects.Any(b => b.activeSelf), 300));
		MatchRulesTests.Sync(pm, copy, PhotonNetwork.player);
		w.Frames(1);
		Assert.Equal(pm._powerupGameObjects.Select(b => b.activeSelf), copy._powerupGameObjects.Select(b => b.activeSelf));
		UnityEngine.Object.Destroy(copy.gameObject);
		var joiner = PhotonNetwork.AddRemotePlayer("Rex", new ExitGames.Client.Photon.Hashtable { { "c", (short)1 } });
		w.Frames(2);
		Assert.Equal(2, bots());
		Assert.Equal(1, joiner.customProperties["t"]);
		PhotonNetwork.RemoveRemotePlayer(joiner);
		w.Frames(2);
		Assert.Equal(3, bots());
		PhotonNetwork.LeaveRoom();
		Assert.True(Until(w, () => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu", 50));
		w.Frames(5);
		Engine.log.Clear();
		Engine.Pause(true);   // the app goes to the background: disconnect, then reconnect in the menu
		w.Frames(1);
		Assert.False(PhotonNetwork.connected);
		Assert.True(Until(w, () => PhotonNetwork.connected && GameObject.Find("MenuGUI/MainMenu/PlayButton") != null, 100));
		Assert.Contains("[Log] Reconecting...", Engine.log);
	}

	[Fact]
	public void Job18_FmodRecordsClicksAndAbilitiesDecoratorLogs()
	{
		using var w = Round();
		Assert.Contains(("event:/menu/button", 1f), FMODUnity.RuntimeManager.played);
		Engine.log.Clear();
		FMODUnity.RuntimeManager.played.Clear();
		Aim(w, new Vector2(1080f, 160f), Vector3.zero);   // the Lemur's basic shot
		w.Frames(6);
		Assert.Contains(("event:/characters/archer/basic", 0.9f), FMODUnity.RuntimeManager.played);
		Assert.Contains("[Log] Play sound: event:/characters/archer/basic, vol: 0.9", Engine.log);
		var bot = UnityEngine.Object.FindObjectsOfType<PlayerAIController>().First().GetComponent<PlayerStatus>();
		FMODUnity.RuntimeManager.played.Clear();
		bot.DoDamage(10f, 0);
		bot.DoDamage(500f, 0);
		Assert.Equal(new[] { "event:/characters/hit", "event:/characters/death" }, FMODUnity.RuntimeManager.played.Select(p => p.path));
	}

	[Fact]
	public void Job19_SceneryBuiltAndEffectsMove()
	{
		using var w = Round(1, 2);   // Arena2 has the water
		var map = GameObject.Find("Map").transform;
		Assert.Equal(94, map.Find("Floor").childCount);
		Assert.Equal(30, map.Find("Wall").childCount);
		var water = GameObject.Find("Water").GetComponent<Renderer>().material;
		float y = water.mainTextureOffset.y;
		var stun = Local().transform.Find("PlayerEffects/Stun");
		Local().GetComponent<PlayerStatus>().AddActionStop(1f);
		var snow = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Effects/SnowballHand"));
		Local().AddComponent<TestFlashEffect>();
		w.Run("key V");
		var flash = FlashEffectGUI.Instance.flashImage;
		Assert.True(flash.activeSelf);
		w.Frames(10);
		Assert.Equal(Mathf.Repeat(y - 0.11f, 1f), water.mainTextureOffset.y, 3);    // 0.5 a second, 11 frames
		Assert.InRange(stun.eulerAngles.y, 8 * 0.02f * 260f, 11 * 0.02f * 260f);   // shown from the next frame
		Assert.True(snow.transform.localPosition.z < 0.04f - 0.015f);
		w.Frames(2);
		Assert.False(flash.activeSelf);   // the 0.2 s flash is over
	}

	// Two cases for the PlayFab UUnit runner to find: one passes, one fails.
	public class RunnerCases : PlayFab.UUnit.UUnitTestCase
	{
		[PlayFab.UUnit.UUnitTest] public void Passes() { }
		[PlayFab.UUnit.UUnitTest] public void Fails() { throw new InvalidOperationException("boom"); }
	}

	[Fact]
	public void Job20_DeveloperKeysAndTestRunner()
	{
		using var w = Round();
		var bot = UnityEngine.Object.FindObjectsOfType<PlayerAIController>().First().gameObject;
		bot.AddComponent<TestDeathMP>();
		Local().AddComponent<TestEffects>();
		var runner = new GameObject("Runner").AddComponent<PlayFab.UUnit.UnityIncrementalTestRunner>();
		Engine.log.Clear();
		w.Run("key D", "key U", "key I", "key Y", "wait 3");
		Assert.Contains("[Log] Tess - 0", Engine.log);                             // GameManager D: the player list
		Assert.Equal(4 * 32, Engine.log.Count(l => l.EndsWith(")") && l.Contains(" - (")));   // U: each player's state buffer
		Assert.Equal(4, Engine.log.Count(l => l.StartsWith("[Log] SC: ")));          // I: the counters
		Assert.True(Local().GetComponent<PlayerStatus>().isDmgBuff);                 // TestEffects U
		Assert.True(bot.GetComponent<PlayerStatus>().isDead);                       // TestDeathMP Y
		Assert.Contains(Engine.log, l => l.StartsWith("[Log] " + "2 tests run, 1 passed, 1 failed"));
		Assert.True(runner == null);

		var cam = Camera.main.transform;   // TutorialOnClick on a box in view: a touch over it is a click, one elsewhere is not
		var box = new GameObject("Box");
		box.transform.position = cam.position + cam.forward * 3f;
		box.AddComponent<BoxCollider>();
		box.AddComponent<TutorialOnClick>();
		Engine.log.Clear();
		w.Run("down 0 1 1", "wait 2", "up 0", "wait 1");
		Assert.DoesNotContain(Engine.log, l => l == "[Log] over" || l == "[Log] down down donw");
		Engine.TouchDown(0, Camera.main.WorldToScreenPoint(box.transform.position));
		w.Run("wait 3");
		Assert.Single(Engine.log, "[Log] down down donw");
		Assert.True(Engine.log.Count(l => l == "[Log] over") >= 2);
	}

	[Fact]
	public void Job20_TestLALALASpawnsALemurInAnOfflineRoom()
	{
		using var w = new World().Boot();
		w.Frames(1);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Arena1");
		UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<FFNetworkManager>());   // a test scene loads no arena on joining
		w.Frames(1);
		new GameObject("Test").AddComponent<TestLALALA>();
		w.Frames(2);
		Assert.True(PhotonNetwork.offlineMode);
		Assert.NotNull(GameObject.Find("_Lemur(Clone)"));
	}
}
