using UnityEngine;
using Xunit;

// The engine is one static world: tests take turns in it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in's frame loop drives a first-commit script: CDelayDestroy removes its object a little
// over three seconds of game time after Start.
public class EngineTests
{
	[Fact]
	public void DelayDestroyRemovesItsObjectAfterThreeSeconds()
	{
		Engine.Reset();
		GameObject go = new GameObject("effect");
		CDelayDestroy delay = go.AddComponent<CDelayDestroy>();

		Engine.Run(2f);
		Assert.True(go != null);
		Assert.True(delay != null);

		Engine.Run(1.2f);
		Assert.True(go == null);
		Assert.True(delay == null);
	}
}
