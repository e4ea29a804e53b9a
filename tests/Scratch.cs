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
		var sw = Stopwatch.StartNew();
		using var w = Jobs11to20Tests.Round();
		o.WriteLine("round " + sw.ElapsedMilliseconds); foreach (var a in UnityEngine.Object.FindObjectsOfType<Apex.AI.Components.UtilityAIComponent>()) a.enabled = false; o.WriteLine("colliders " + UnityEngine.Object.FindObjectsOfType<Collider>().Length);
		for (int k = 0; k < 10; k++) { w.Frames(50); o.WriteLine(k + " " + sw.ElapsedMilliseconds + " objs " + UnityEngine.Object.FindObjectsOfType<Transform>().Length); }
	}
}
