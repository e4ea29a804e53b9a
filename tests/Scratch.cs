using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchT2
{
	readonly ITestOutputHelper o;
	public ScratchT2(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void S()
	{
		using var w = Jobs11to20Tests.Round(5);
		w.Frames(250);
		var box = PowerupManager.instance._powerupGameObjects[2];
		var start = new Vector2(200f, 160f);
		Engine.TouchDown(0, start);
		w.Frames(1);
		for (int i = 0; i < 300 && box.activeSelf; i++)
		{
			Vector3 d = box.transform.position - Jobs11to20Tests.Local().transform.position;
			Engine.TouchMove(0, start + new Vector2(d.x, d.z).normalized * 120f);
			w.Frames(1);
			if (i % 10 == 0) o.WriteLine(i + " " + string.Join(" ", GameObject.FindGameObjectsWithTag("Player").Select(p => p.name + p.transform.position + p.GetComponent<PlayerAbilities>().currentPowerup)) + " col " + box.GetComponent<SphereCollider>().enabled);
		}
		o.WriteLine(string.Join(" ", GameObject.FindGameObjectsWithTag("Player").Select(p => p.name + p.transform.position + p.GetComponent<PlayerAbilities>().currentPowerup)));
	}
}
