// Rules the jobs rest on: the login title-data gates and errors, PlayerInput's zones and tap versus aim,
// PlayerObjectStore's teams and bot classes.
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Jobs1to10Tests;

public class LoginInputAndTeamsRulesTests
{
	/// <summary>
	/// Title data comes as key, value pairs and is written before the login so the gate checks read
	/// it, e.g. ("VersionAndroid", "16") sets TitleData["VersionAndroid"] to "16"; an odd count
	/// would index past the end.
	/// </summary>
	static World LoginWith(params string[] titleData)
	{
		var w = Restarted();
		for (int i = 0; i < titleData.Length; i += 2) PlayFabServer.TitleData[titleData[i]] = titleData[i + 1];
		w.Run("type Login/LoginPanel/LoginInputField Ann", "click Login/LoginPanel/LoginButton");
		w.Frames(5);
		return w;
	}

	/// <summary>
	/// Each row is one failing gate: version 16 blocks where 15 passes, and beta 0 blocks where 1
	/// passes.
	/// </summary>
	[Theory]
	[InlineData("VersionAndroid", "16", "Please update ")]
	[InlineData("BetaAndroid", "0", " beta is currently closed")]
	public void TitleDataGateBlocksTheConnection(string key, string value, string status)
	{
		using var w = LoginWith(key, value);
		Assert.Contains(status, Find<Text>("StatusText").text);
		// A blocked gate keeps the player disconnected and on the login screen with the matching
		// status text.
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
		Assert.Equal(MenuGUI.MenuState.Login, MenuGUI.instance.currentMenuState);
		// Only the version gate opens the store page.
		Assert.Equal(key == "VersionAndroid", Logged("Application.OpenURL market://"));
	}

	[Theory]
	[InlineData("VersionAndroid", "15", "")]
	[InlineData("BetaAndroid", "1", "")]
	[InlineData("CustomMsgAndroid", "-1", "")]
	[InlineData("CustomMsgAndroid", "New arena soon", "New arena soon")]
	public void TitleDataThatPassesConnectsToTheMainMenu(string key, string value, string message)
	{
		using var w = LoginWith(key, value);
		Assert.True(PhotonNetwork.connected);
		Assert.Equal(MenuGUI.MenuState.Main, MenuGUI.instance.currentMenuState);
		// A message of "-1" shows nothing; a null label text counts as empty for the comparison.
		Assert.Equal(message, Find<Text>("CustomMsg").text ?? "");
	}

	[Fact]
	public void AFailedGateStaysClosedWhileTheMessageStillShows()
	{
		// The version gate fails even though beta is open, and the custom message is still shown.
		using var w = LoginWith("VersionAndroid", "16", "BetaAndroid", "1", "CustomMsgAndroid", "Update please");
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
		Assert.Equal("Update please", Find<Text>("CustomMsg").text);
	}

	[Fact]
	public void ARefusedLoginShowsTheServicesError()
	{
		using var w = Restarted();
		w.Frames(1);
		PlayFabSettings.TitleId = "";   // a title the service doesn't know
		w.Run("type Login/LoginPanel/LoginInputField Ann", "click Login/LoginPanel/LoginButton");
		w.Frames(5);
		// The service's refusal shows as "Error" in the status line.
		Assert.Equal("Error", Find<Text>("StatusText").text);
	}

	// Screen 1280x720: movement stick centre (200,160), basic (1080,160), special (1147,493),
	// power-up button (840,80), radius 53.3 px; aiming radius 86.7 px, movement radius 66.7 px.
	[Theory]
	[InlineData(200, 300, 0)]      // left half: movement, no ability
	[InlineData(1000, 150, 0)]     // right half below the diagonal: basic
	[InlineData(1200, 500, 1)]     // right half above the diagonal: special
	[InlineData(900, 80, 2)]       // 60 px off: outside its 53.3 px radius, inside the 1.3x zone
	public void TouchZonesPickTheControl(int x, int y, int ability)
	{
		using var w = Round(3);
		var input = Me.GetComponent<PlayerInput>();
		w.Run($"down 4 {x} {y}");
		// currentAbility is already set on touch-down, before any drag.
		Assert.Equal(ability, input.currentAbility);
		w.Run("up 4");
		// Only the last row, the touch on the power-up button, asks for the power-up when lifted.
		Assert.Equal(y == 80, input.doPowerupAction);
	}

	[Fact]
	public void MovementStickHasADeadZone()
	{
		using var w = Round(3);
		var input = Me.GetComponent<PlayerInput>();
		// A 15 px drag stays inside the dead zone and gives no movement.
		w.Run("down 0 200 160", "move 0 215 160");
		Assert.Equal(Vector2.zero, input.movementVector);
		w.Run("move 0 240 160");
		// A 40 px drag already yields a unit vector, not 40/66.7 of one.
		Assert.Equal(new Vector2(1f, 0f), input.movementVector);
	}

	[Fact]
	public void ShortDragAimsBasicButNotSpecialWhichFallsBackToTheLastDirection()
	{
		using var w = Round(3);
		var input = Me.GetComponent<PlayerInput>();
		// Dragging right first sets the last direction to (1,0), which the special falls back to.
		w.Run("down 0 200 160", "move 0 300 160", "up 0");
		// A 65 px drag is shorter than the 86.7 px aiming radius, so the special does not aim and
		// fires along the last direction (1,0).
		w.Run("down 2 1147 493", "move 2 1147 558");
		Assert.False(input.isAimActive);
		w.Run("up 2");
		Assert.Equal(new Vector2(1f, 0f), input.specialActionVector);
		w.Frames(2);
		// The same 65 px drag does aim the basic, with 65/86.7 ≈ 0.75 as the vector's y.
		w.Run("down 1 1080 160", "move 1 1080 225");
		Assert.True(input.isAimActive);
		w.Run("up 1");
		Assert.Equal(0.75f, input.basicActionVector.y, 2);
	}

	[Fact]
	public void HoldingWithoutDragBecomesAnAimAfterTenFrames()
	{
		using var w = Round(3);
		var input = Me.GetComponent<PlayerInput>();
		// After five frames a still hold is not an aim yet; eight frames more (13 in all) pass the
		// ten-frame mark and it is.
		w.Run("down 1 1080 160", "wait 5");
		Assert.False(input.isAimActive);
		w.Run("wait 8");
		Assert.True(input.isAimActive);
	}

	[Fact]
	public void BotsTakeTheFreeTeamsAndLowestMissingClassesWhenHostedAsClassSix()
	{
		// With the host on class 6 and team 0, the three bots get classes 0, 1 and 2, teams 1 to
		// 3, and a character each.
		using var w = Round(6);
		var bots = PlayerObjectStore.GetAIPlayers();
		Assert.Equal(new[] { 0, 1, 2 }, bots.Select(b => b.characterClass));
		Assert.Equal(new[] { 1, 2, 3 }, bots.Select(b => b.team));
		Assert.Equal(new[] { "Lemur", "SlowLoris", "RedPanda" }, bots.Select(b => b.name));
		Assert.All(bots, b => Assert.NotNull(b.character));
		Assert.Equal(0, PlayerObjectStore.GetRealPlayers().Single().team);
	}

	[Fact]
	public void AJoinerTakesTheNextRealTeamAndBotsFillTheRest()
	{
		using var w = Lobby(6);
		// A remote player added to the lobby is given team 1 through property "t" within two
		// frames.
		var joiner = PhotonNetwork.AddRemotePlayer("Bea", new ExitGames.Client.Photon.Hashtable());
		w.Frames(2);
		Assert.Equal(1, joiner.customProperties["t"]);
		w.Run("click Lobby/StartRoundButton", "wait 2");
		var bots = PlayerObjectStore.GetAIPlayers();
		// The round then fills only teams 2 and 3 with bots, of classes 1 and 2.
		Assert.Equal(new[] { 2, 3 }, bots.Select(b => b.team));
		Assert.Equal(new[] { 1, 2 }, bots.Select(b => b.characterClass));
	}
}
