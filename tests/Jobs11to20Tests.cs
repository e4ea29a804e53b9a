// One short test for each of jobs 11-20 in JOBS.md, driven through the example host.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class Jobs11to20Tests
{
	// A second boot on the first run's folder skips the animatic; then log in, host, confirm a class.
	internal static World Lobby(string name = "Tess")
	{
		var w = new World().Boot();
		w.Frames(1);
		w.Boot();
		Assert.Equal("", w.Run("type Login/LoginPanel/LoginInputField " + name, "click Login/LoginPanel/LoginButton", "wait 20",
			"click MenuGUI/MainMenu/PlayButton", "click MenuGUI/PlayMenu/OnlineContainer/HostButton", "wait 2",
			"click MenuGUI/PlayMenu/ChooseCharacter/Frame/ConfirmButton", "wait 10"));
		return w;
	}

	// Starts the round from the lobby button; a seed makes the random picks (level, boxes, bots) repeatable.
	internal static World Round(int seed = 1)
	{
		var w = Lobby();
		UnityEngine.Random.InitState(seed);
		Assert.Equal("", w.Run("click GameGUI/Lobby/StartRoundButton", "wait 5"));
		return w;
	}

	internal static GameObject Local()
	{
		return GameObject.FindGameObjectsWithTag("Player").First(p => p.GetComponent<PlayerInput>() != null);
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

	[Fact]
	public void Job11_PowerupBoxSpawnsOnTimerAndGrantsPowerup()
	{
		using var w = Round(5);   // the box nearest the local player comes up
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
}
