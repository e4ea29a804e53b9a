// Each kit's abilities and the power-ups doing what their own scripts say, then the play menu
// lists, the HUD hide button and the tutorial character's skin.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Jobs11to20Tests;

public class AbilitiesAndScreensTests
{
	static readonly Vector3 Origin = new Vector3(-5f, 0f, -6f);   // 9 clear units to the north

	static PlayerStatus[] Bots() => UnityEngine.Object.FindObjectsOfType<PlayerAIController>().Select(b => b.GetComponent<PlayerStatus>()).ToArray();

	// Fires one ability from its stick at a bot that far north; checks the damage and the effects
	// named in fx: stun, slow, lob (the projectile arcs), dash (moves until the hit, stopping short
	// of it), teleport (moves in one step), leap (moves its full range, then hits).
	static void Fire(World w, Ability a, Vector2 stick, int hud, PlayerStatus bot, float distance, string fx)
	{
		Transform me = Local().transform;
		me.position = Origin;
		bot.transform.position = Origin + Vector3.forward * distance;
		w.Frames(1);
		int sounds = FMODUnity.RuntimeManager.played.Count;
		Aim(w, stick, bot.transform.position);
		w.Frames(1);   // the release is acted on in the next fixed step
		Assert.False(a.isOffCooldown);
		var lob = fx.Contains("lob") ? (GameObject)a.GetType().GetField("projectile").GetValue(a) : null;
		float step = 0f, peak = 0f;
		for (int i = 0; i < 80 && bot.health == bot.maxHealth; i++)
		{
			Vector3 p = me.position;
			w.Frames(1);
			step = Math.Max(step, (me.position - p).magnitude);
			if (lob != null && lob.activeSelf) peak = Math.Max(peak, lob.transform.position.y);
		}
		w.Frames(1);   // status effects apply from the next step
		dynamic tuning = a;
		int shots = a.GetType().GetField("numberOfProjectiles") != null ? tuning.numberOfProjectiles : 1;
		Assert.InRange(bot.maxHealth - bot.health, (float)tuning.minDamage, (float)tuning.maxDamage * shots);
		Assert.Equal(fx.Contains("stun"), bot.isActionStop);
		Assert.Equal(fx.Contains("slow"), bot.isSpeedDebuff);
		Assert.Equal(fx.Contains("lob"), peak > 1f);
		float moved = me.position.z - Origin.z;
		if (fx.Contains("dash")) Assert.InRange(distance - moved, 0.9f, 1.9f);   // the 1 m look-ahead met the bot
		else if (fx.Contains("teleport")) Assert.True(step > 5f);                 // Blink's 6 at once
		else if (fx.Contains("leap")) Assert.InRange(moved, 4.5f, 5.5f);          // Smash's 5, landing beside the bot
		else Assert.True(moved < 0.1f);
		Assert.InRange(step, 0f, fx.Contains("teleport") ? 7f : 0.5f);
		Assert.False(a.isOffCooldown);
		Assert.Contains(FMODUnity.RuntimeManager.played.Skip(sounds), p => p.path != "event:/characters/hit");   // its own sound
		float fill = GameObject.Find("GameGUI/Canvas/Controls/" + (hud == 1 ? "Aiming" : "Ability01") + "/Stick").GetComponent<Image>().fillAmount;
		Assert.InRange(fill, a.cooldownShare - 0.05f, a.cooldownShare);   // the HUD, a frame behind
		bot.transform.position = new Vector3(8f, 0f, 0f);   // out of the next shot's way
	}

	[Theory]
	[InlineData(0, 3f, "", 4f, "stun")]             // MultiShot, ChargedShot
	[InlineData(1, 7f, "lob", 6f, "teleport")]      // ThrowCoconut, Blink
	[InlineData(2, 2.5f, "dash", 3f, "slow")]       // Dagger, FanOfKnives
	[InlineData(3, 1.5f, "", 4f, "stun dash")]      // TwoHander, Charge
	[InlineData(4, 7f, "lob", 6f, "leap")]          // SnowToss, Smash
	public void Kit_BasicAndSpecialHitWithTheirOwnEffectsThenCoolDown(int character, float basicAt, string basicFx, float specialAt, string specialFx)
	{
		using var w = Jobs1to10Tests.Round(character);
		w.Frames(50);   // ThrowCoconut and SnowToss leave triggerFrame at 0: ready from the round's frame 50
		var bots = Bots();
		foreach (var b in bots) b.transform.position = new Vector3(8f, 0f, 8f + Array.IndexOf(bots, b) * 2f);
		var abilities = Local().GetComponent<PlayerAbilities>();
		Fire(w, abilities._basicAbility, new Vector2(1080f, 160f), 1, bots[0], basicAt, basicFx);
		Fire(w, abilities._specialAbility, new Vector2(1147f, 493f), 2, bots[1], specialAt, specialFx);
	}

	[Fact]
	public void Powerups_HealthpackHealsAndCleansQuadDamageBuffsFrostNovaHitsAndStunsNearbyEachIsUsedUp()
	{
		using var w = CalmRound();
		var me = Local().GetComponent<PlayerStatus>();
		var abilities = me.GetComponent<PlayerAbilities>();
		var bots = Bots();
		me.transform.position = Origin;
		bots[0].transform.position = Origin + new Vector3(0f, 0f, 2f);   // inside the nova's 3.5
		bots[1].transform.position = Origin + new Vector3(0f, 0f, 5f);
		bots[2].transform.position = new Vector3(8f, 0f, 8f);
		me.DoDamage(50f, 20);
		me.AddSpeedDebuff(5f, 50);
		foreach (int p in new[] { 3, 0, 1 })   // Healthpack, QuadDamage, FrostNova
		{
			abilities.RpcPickedupPowerup(p);
			Assert.Equal("", w.Run("down 2 840 80", "up 2", "wait 30"));
			Assert.Equal(-1, abilities.currentPowerup);
			Assert.False(abilities._powerups[p].isOffCooldown);
		}
		Assert.Equal(90f, me.health);   // 50 + 40
		Assert.False(me.isSpeedDebuff);
		Assert.Equal(4f, me.dmgCoeficient, 3);   // 300 %
		Assert.True(me.isSpeedBuff);
		Assert.InRange(100f - bots[0].health, 8f * 4f, 12f * 4f);   // the quad damage counts
		Assert.True(bots[0].isActionStop);
		Assert.Equal(100f, bots[1].health);
	}

	static Transform Play(string path) => MenuGUI.instance.transform.Find(path);

	[Fact]
	public void PlayMenu_LocalPanelOpensAndClosesListsRefreshAndTheOnlinePanelCloses()
	{
		using var w = Menu();
		var menu = MenuGUI.instance;
		MatchmakingData.localMatchList.Add(new MatchmakingData.LocalMatchDesc("Den", "10.0.0.2", 7777));
		MatchmakingData.onlineMatchList.Add(new UnityEngine.Networking.Match.MatchDesc { name = "Burrow", currentSize = 2, maxSize = 4 });
		try
		{
			GameObject local = Play("PlayMenu/LocalContainer").gameObject, online = Play("PlayMenu/OnlineContainer").gameObject;
			Image localImage = Play("PlayMenu/LocalButton").GetComponent<Image>();
			var localRows = local.GetComponentInChildren<LocalVerticalScrollRect>(true).panelElements;
			var onlineRows = online.GetComponentInChildren<OnlineVerticalScrollRect>(true).panelElements;
			Assert.Equal("", w.Run("click MenuGUI/MainMenu/PlayButton", "click MenuGUI/PlayMenu/LocalButton"));
			Assert.True(local.activeSelf);
			Assert.Same(menu._playMenuSelected, localImage.sprite);
			Assert.Equal("Den", localRows.Single().Find("GameName").GetComponent<Text>().text);
			MatchmakingData.localMatchList.Add(new MatchmakingData.LocalMatchDesc("Sett", "10.0.0.3", 7777));
			Assert.Equal("", w.Run("click MenuGUI/PlayMenu/LocalContainer/RefreshButton"));
			Assert.Equal(2, localRows.Count);

			Assert.Equal("", w.Run("click MenuGUI/PlayMenu/OnlineButton", "click MenuGUI/PlayMenu/OnlineContainer/RefreshButton"));
			Assert.False(local.activeSelf);
			Assert.Same(menu._playMenuUnselected, localImage.sprite);
			Assert.Equal("2 / 4", onlineRows.Single().Find("GamePlayers").GetComponent<Text>().text);
			Assert.Equal("", w.Run("click MenuGUI/PlayMenu/OnlineContainer/2v2Button", "click MenuGUI/PlayMenu/OnlineContainer/2v2Button"));
			Assert.False(online.activeSelf);   // the play state back at Default closes the online panel
			Assert.Same(menu._playMenuUnselected, Play("PlayMenu/OnlineButton").GetComponent<Image>().sprite);
		}
		finally { MatchmakingData.localMatchList.Clear(); MatchmakingData.onlineMatchList.Clear(); }
	}

	[Fact]
	public void HideButton_HidesTheHudUntilClickedAgain()
	{
		using var w = CalmRound();
		var hud = GameObject.Find("GameGUI/Canvas").GetComponent<Canvas>();
		Assert.True(hud.enabled);
		Assert.Equal("", w.Run("click GameGUI/HideButton", "wait 20"));
		Assert.False(hud.enabled);
		Assert.Equal("", w.Run("click GameGUI/HideButton", "wait 2"));
		Assert.True(hud.enabled);
	}

	[Fact]
	public void Tutorial_RedPandaSpawnsWithTheSavedSkinAndStarterWeapon()
	{
		using var w = Menu();
		PlayerPrefs.SetInt("playerSelectedSkin_2", 1);
		Assert.Equal("", w.Run("click MenuGUI/MainMenu/TutorialButton", "wait 30"));
		Transform model = Local().transform.Find("Model");
		Assert.Equal("RedPanda_skin1", model.Find("RedPanda").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
		Assert.Equal("RedPanda_eyes1", model.Find("RedPanda_eyes").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
		// weapon 103, placed by the assets.bin the host installs from the build
		Assert.Equal(Vector3.one, Local().transform.Find(MenuPrefabs.Hand).GetChild(0).localScale);
	}
}
