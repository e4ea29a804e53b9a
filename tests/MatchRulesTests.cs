// The rules jobs 9-17 rest on: status effects and kill credit, cooldowns and the power-up slot, the
// bots' scorers and option picking, the tutorial's timeouts and the network movement streams.
using System;
using System.Linq;
using Apex.AI;
using Apex.AI.Components;
using FurFight.AI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Jobs11to20Tests;

public class MatchRulesTests
{
	/// <summary>
	/// Bots are picked by their index in FindObjectsOfType's result; every test here uses the same
	/// lookup.
	/// </summary>
	static PlayerStatus Bot(int i = 0)
	{
		return UnityEngine.Object.FindObjectsOfType<PlayerAIController>()[i].GetComponent<PlayerStatus>();
	}

	/// <summary>
	/// Throws when no active object has that path.
	/// </summary>
	static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void Status_EffectsLastTheirFramesStackShieldBlocksHealCapsClearKeepsBuffs()
	{
		using var w = Tutorial();
		var s = Local().GetComponent<PlayerStatus>();
		// The first argument is a duration in seconds and the second a percentage: two slows of
		// 30% and 20% give 1 − 0.3 − 0.2 = 0.5, and a 100% damage buff gives a coefficient of 2.
		s.AddSpeedDebuff(0.1f, 30);
		s.AddSpeedDebuff(0.2f, 20);
		s.AddDmgBuff(0.1f, 100);
		w.Frames(1);
		Assert.Equal(0.5f, s.speedCoeficient, 3);
		Assert.Equal(2f, s.dmgCoeficient, 3);
		w.Frames(4);   // 0.1 s = 5 frames
		// After five frames the 0.1 s effects are over: the 30% slow and the buff, leaving 0.8;
		// five frames more end the 0.2 s slow too.
		Assert.Equal(0.8f, s.speedCoeficient, 3);
		Assert.False(s.isDmgBuff);
		w.Frames(5);
		Assert.False(s.isSpeedDebuff);

		// While the shield lasts, 30 damage is blocked; once its 0.1 s are up the same hit brings
		// health to 70.
		s.AddShield(0.1f, 100);
		w.Frames(1);
		s.DoDamage(30f, 20);
		Assert.Equal(100f, s.health);
		w.Frames(4);
		s.DoDamage(30f, 20);
		Assert.Equal(70f, s.health);
		s.DoDamage(-50f, 103);   // a heal is negative damage, capped at the maximum
		Assert.Equal(100f, s.health);

		s.AddActionStop(1f);
		s.AddShield(1f, 100);
		w.Frames(1);
		Assert.True(s.isActionStop);
		// ClearDebuffs removes the stun but leaves the shield.
		s.ClearDebuffs();
		w.Frames(1);
		Assert.False(s.isActionStop);
		Assert.True(s.isShield);

		s.AddDmgBuff(1f, 100);
		s.AddActionStop(0.1f);
		w.Frames(10);   // stunned while big, then the stun is over: slowed, not frozen
		Assert.Equal(0.66f, Local().GetComponent<Animator>().speed, 3);
	}

	[Fact]
	public void KillCredit_OnePointForTheKillerOnScoreboardAndCombatLog()
	{
		using var w = CalmRound();
		var me = Local().GetComponent<PlayerStatus>();
		var bot = Bot();
		// One hit of 60 does not kill, so the blue score still reads 0; the second kills.
		bot.DoDamage(60f, 0, me);
		w.Frames(1);
		Assert.Equal("0", Text("GameGUI/Canvas/Scoreboard/Blue"));
		bot.DoDamage(60f, 0, me);
		bot.DoDamage(60f, 0, me);   // already dead: no second point
		bot.DoDamage(-50f, 103);    // nor a heal
		w.Frames(1);
		Assert.True(bot.isDead);
		// Health stays at 0 after the hit and heal that follow the death, and the killer's score
		// stays at one.
		Assert.Equal(0f, bot.health);
		Assert.Equal(1, PlayerObjectStore.GetPlayer(PhotonNetwork.player).score);
		Assert.Equal("1", Text("GameGUI/Canvas/Scoreboard/Blue"));
		// The first combat log line names the local player as killer and the bot as victim.
		Assert.Equal("Tess", Text("GameGUI/Canvas/Combatlog/Line01/Player1"));
		Assert.Equal(PlayerObjectStore.GetPlayer(bot.gameObject).name, Text("GameGUI/Canvas/Combatlog/Line01/Player2"));
	}

	[Fact]
	public void Abilities_CooldownBlocksRetriggerPowerupSlotIsUsedUpStunBlocks()
	{
		using var w = CalmRound();
		var abilities = Local().GetComponent<PlayerAbilities>();
		var basic = abilities._basicAbility;   // 1 s = 50 frames
		Assert.True(basic.isOffCooldown);
		basic.ClientTrigger(Vector2.zero, new Vector2(1f, 0f));
		// triggerFrame records the frame the ability fired, so an unchanged value proves a
		// retrigger was ignored.
		int fired = basic.triggerFrame;
		Assert.False(basic.isOffCooldown);
		w.Frames(25);
		// Halfway through the 50-frame cooldown, the share is 0.5.
		Assert.Equal(0.5f, basic.cooldownShare, 2);
		basic.ClientTrigger(Vector2.zero, new Vector2(1f, 0f));
		Assert.Equal(fired, basic.triggerFrame);
		w.Frames(25);
		Assert.True(basic.isOffCooldown);

		abilities.SetCurrentPowerup(4);   // out of range: ignored
		Assert.Equal(-1, abilities.currentPowerup);

		Local().GetComponent<PlayerStatus>().AddActionStop(1f);
		w.Frames(1);
		// A stunned player cannot trigger, so the cooldown never starts.
		basic.ClientTrigger(Vector2.zero, new Vector2(1f, 0f));
		Assert.True(basic.isOffCooldown);
	}

	/// <summary>
	/// Returns the first scorer of type T across all qualifiers; First throws when none exists.
	/// </summary>
	static T Scorer<T>(UtilityAI ai) { return ai.qualifiers.SelectMany(q => q.scorers).OfType<T>().First(); }

	[Fact]
	public void Ai_QualifierScorersPickTargetsAndActionsByRangeSightCooldownAndDifficulty()
	{
		using var w = CalmRound();
		var bot = Bot().GetComponent<PlayerAIController>();
		// The context is cast to PlayerContext, the type the scanner fills and the scorers read.
		var ctx = (PlayerContext)bot.GetContext(Guid.Empty);
		var me = Local().GetComponent<PlayerStatus>();
		bot.transform.position = new Vector3(-4f, 0f, 2f);
		// The other two bots stand far away at (8,0,8), so the local player is the nearest enemy.
		me.transform.position = new Vector3(-4f, 0f, -6f);   // 8 away, nothing between
		Bot(1).transform.position = Bot(2).transform.position = new Vector3(8f, 0f, 8f);
		AIManager.GetAI(AINameMap.PlayerScanner).Execute(ctx);
		// The scan counts all three other players as enemies, bots included, and finds no
		// power-ups.
		Assert.Equal(3, ctx.enemyStatuses.Count);
		Assert.Empty(ctx.powerupLocations);

		var ai = AIManager.GetAI(AINameMap.PlayerAction);
		// One entry for each qualifier, null where a qualifier has no range scorer; the target 8
		// away is inside 9.5 but outside 7.5.
		var ranges = ai.qualifiers.Select(q => q.scorers.OfType<AbilitiesEnemyInRange>().FirstOrDefault()).ToArray();
		Assert.Equal(10f, ranges[0].Score(ctx));   // special, 9.5
		// Scoring the range also sets the context's current target to the player in range.
		Assert.Same(me, ctx.currentTarget);
		Assert.Equal(0f, ranges[2].Score(ctx));    // basic, 7.5
		Assert.Equal(10f, Scorer<AbilitiesEnemyInLineOfSight>(ai).Score(ctx));
		// This qualifier's difficulty scorer is set for Hard, so an Easy bot scores 0 there and
		// Select falls back to the default action.
		Assert.Equal(0f, Scorer<DifficultySelector>(ai).Score(ctx));   // Hard, the bot is Easy
		Assert.Same(ai.defaultAction, ai.Select(ctx));                 // Easy bots only shoot at 7.5
		bot.AIDifficulty = PlayerAIController.AIDifficulties.Hard;
		// As a Hard bot it picks the first qualifier, the special in range.
		Assert.Same(ai.qualifiers[0].action, ai.Select(ctx));

		var powerup = ai.qualifiers.Last();
		// The last qualifier's first scorer reads 0 until a power-up is held and 10 after.
		Assert.Equal(0f, powerup.scorers[0].Score(ctx));
		bot.GetComponent<PlayerAbilities>().RpcPickedupPowerup(0);
		Assert.Equal(10f, powerup.scorers[0].Score(ctx));
		// At 16 away the player is out of the special's 9.5 range, so using the held power-up
		// wins.
		me.transform.position = new Vector3(-4f, 0f, -12f);
		Assert.Same(powerup.action, ai.Select(ctx));
		ctx.enemyStatuses.Clear();
		Assert.Equal(0f, powerup.scorers[1].Score(ctx));   // HasEnemies
	}

	[Fact]
	public void Ai_OptionScorersAndGetBestChooseTheFirstHighestPosition()
	{
		using var w = CalmRound();
		var bot = Bot().GetComponent<PlayerAIController>();
		var ctx = (PlayerContext)bot.GetContext(Guid.Empty);
		bot.transform.position = new Vector3(-4f, 0f, 2f);
		Local().transform.position = new Vector3(-4f, 0f, -6f);
		Bot(1).transform.position = Bot(2).transform.position = new Vector3(8f, 0f, 8f);
		AIManager.GetAI(AINameMap.PlayerScanner).Execute(ctx);

		var move = (MoveToBestPosition)AIManager.GetAI(AINameMap.MovementLemur).qualifiers[0].action;
		var nearest = move.scorers.OfType<PositionProximityToNearestEnemy>().Single();   // 100, 6 away, factor 2
		// The score is 200 at the preferred 6 units and falls to 184 at 10.
		Assert.Equal(200f, nearest.Score(ctx, new Vector3(-4f, 0f, 0f)), 3);
		Assert.Equal(184f, nearest.Score(ctx, new Vector3(-4f, 0f, 4f)), 3);
		var self = move.scorers.OfType<PositionProximityToSelf>().Single();
		// The position is 5 units from the bot at (-4,0,2), and that scores -5.
		Assert.Equal(-5f, self.Score(ctx, new Vector3(-1f, 0f, 6f)), 3);
		var enemies = ((MoveToBestPosition)AIManager.GetAI(AINameMap.MovementMeerkat).qualifiers[0].action).scorers.OfType<PositionProximityToEnemies>().Single();   // 4, factor 5
		Assert.Equal(20f, enemies.Score(ctx, new Vector3(-4f, 0f, -2f)), 3);   // 4 from the player, over 8 from the bots
		var box = move.scorers.OfType<PositionProximityToNearestPowerup>().Single();   // 1000, factor 30
		Assert.Equal(0f, box.Score(ctx, Vector3.zero));
		ctx.powerupLocations.Add(new Vector3(-4f, 0f, 5f));
		// One unit from the power-up gives 29970 out of the 1000 × 30 = 30000 peak.
		Assert.Equal(29970f, box.Score(ctx, new Vector3(-4f, 0f, 4f)), 1);
		Assert.Equal(0f, box.Score(ctx, new Vector3(40f, 0f, 5f)));   // clamped far away

		// The agent is turned on here so the move action can set its destination.
		bot.GetComponent<NavMeshAgent>().enabled = true;
		move.Execute(ctx);   // the data's own pick: next to the power-up
		Assert.True((bot.GetComponent<NavMeshAgent>().destination - new Vector3(-4f, 0f, 5f)).magnitude < 1.1f);
	}

	[Fact]
	public void Tutorial_TapsWarnAMissTimesOutWithBlackoutAndResetTestKeysJump()
	{
		using var w = Tutorial();
		var tm = TutorialManager.instance;
		var gui = TutorialGUI.instance;
		// at(s) waits up to 300 frames for the tutorial to reach state s.
		Func<TutorialManager.TutorialState, bool> at = s => Until(w, () => tm.currentTutorialState == s, 300);
		ToSpecialAbility(w, at);
		var special = Local().GetComponent<PlayerAbilities>()._specialAbility;
		for (int i = 0; i < 2; i++) w.Run("down 1 1147 493", "up 1");   // quick taps: cancelled and counted
		Assert.True(special.isOffCooldown);
		// The second no-tapping message shows, while the counter reads one after two taps.
		Assert.True(gui.noTappingMessages[1].activeSelf);
		Assert.Equal(1, Local().GetComponent<PlayerInputTutorial>().clickCount);

		Vector3 checkpoint = Local().transform.position;
		Aim(w, new Vector2(1147f, 493f), checkpoint + new Vector3(0f, 0f, 5f));   // away from the dummy
		w.Frames(1);
		Assert.False(special.isOffCooldown);
		Assert.True(Until(w, () => BlackOutEffectGUI.Instance.enabled, 30));   // after 0.5 s
		Local().transform.position = checkpoint + new Vector3(0f, 0f, -2f);   // walking is blocked in this step
		Assert.True(Until(w, () => gui.altTexts[1].activeSelf, 30));           // after 0.8 s: recharged, put back
		Assert.True(special.isOffCooldown);
		Assert.Equal(checkpoint.z, Local().transform.position.z, 2);
		Assert.Equal(TutorialManager.TutorialState.SpecialAbility, tm.currentTutorialState);

		// With TestTutorial on the player, Z first goes back from SpecialAbility to Movement and
		// then on to BasicAbility.
		Local().AddComponent<TestTutorial>();
		w.Run("key Z");
		Assert.Equal(TutorialManager.TutorialState.Movement, tm.currentTutorialState);
		w.Run("key Z");
		Assert.Equal(TutorialManager.TutorialState.BasicAbility, tm.currentTutorialState);
	}

	// One frame of the network: the local copy writes its view, the remote copy reads it.
	internal static void Sync(Photon.MonoBehaviour writer, Photon.MonoBehaviour reader, PhotonPlayer sender)
	{
		// The method is found by reflection; the writer writes into a sending stream, and its
		// bytes go into a reading stream for the reader, stamped with the given sender so the
		// reader takes it as coming from that remote player.
		var m = writer.GetType().GetMethod("OnPhotonSerializeView");
		var stream = new PhotonStream(true, null);
		m.Invoke(writer, new object[] { stream, new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, writer.photonView) });
		m.Invoke(reader, new object[] { new PhotonStream(false, stream.ToArray()), new PhotonMessageInfo(sender, PhotonNetwork.time, reader.photonView) });
	}

	[Theory]
	[InlineData(typeof(PlayerNetworkMovement))]
	[InlineData(typeof(PlayerNetworkMovementDeterministic))]
	[InlineData(typeof(PlayerTransform))]
	public void Network_RemoteCopyFollowsTheWrittenPositionsAfterTheDelay(Type sync)
	{
		using var w = CalmRound();
		var rex = PhotonNetwork.AddRemotePlayer("Rex", new ExitGames.Client.Photon.Hashtable());
		// A remote copy of the Lemur character owned by Rex is placed at (5,0,5).
		var remote = PhotonNetwork.InstantiateRemote(rex, "_Lemur", new Vector3(5f, 0f, 5f), Quaternion.identity, new object[] { 1, 0, 0, 0, 0 });
		var me = Local();
		// Where a copy lacks the sync type under test, that component is added and the default
		// PlayerNetworkMovement is turned off.
		foreach (var c in new[] { me, remote })
			if (c.GetComponent(sync) == null) { c.GetComponent<PlayerNetworkMovement>().enabled = false; c.AddComponent(sync); }
		var writer = (Photon.MonoBehaviour)me.GetComponent(sync);
		var reader = (Photon.MonoBehaviour)remote.GetComponent(sync);
		var path = new Vector3[60];
		for (int f = 0; f < 60; f++)
		{
			// x moves by 0.1 a frame from -5, so path[59] is at 0.9 while z stays at -5.
			me.transform.position = path[f] = new Vector3(-5f + 0.1f * f, 0f, -5f);
			if (f % 2 == 1) Sync(writer, reader, rex);   // a view every other frame
			w.Frames(1);
		}
		Assert.InRange(remote.transform.position.x, path[47].x, path[54].x);   // 0.15-0.2 s behind
		if (sync == typeof(PlayerTransform)) Assert.InRange(remote.transform.position.x, 0.23f, 0.27f);   // 0.15 s back: path[52.5], 3/4 from the view of path[51] to path[53]
		Assert.Equal(-5f, remote.transform.position.z, 3);
		w.Frames(40);   // no more views: the copy eases on to the last one
		Assert.True((remote.transform.position - path[59]).magnitude < 0.05f);
	}
}
