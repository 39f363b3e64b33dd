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

	// Trigger contacts: two boxes that come to overlap send OnTriggerEnter once to each side, and again only
	// after they part and meet anew; a switched-off collider meets nothing.
	[Fact]
	public void OverlappingCollidersGetOnTriggerEnterOncePerContact()
	{
		Engine.Reset();
		GameObject goA = new GameObject("a");
		goA.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		CTouchCounter a = goA.AddComponent<CTouchCounter>();
		GameObject goB = new GameObject("b");
		BoxCollider colB = goB.AddComponent<BoxCollider>();
		CTouchCounter b = goB.AddComponent<CTouchCounter>();
		goB.transform.position = new Vector3(3f, 0f, 0f);

		Engine.Run(0.1f);
		Assert.Equal(0, a.m_iCount);
		goB.transform.position = new Vector3(1.4f, 0f, 0f);
		Engine.Run(0.5f);
		Assert.Equal(1, a.m_iCount);
		Assert.Equal(1, b.m_iCount);
		Assert.Same(colB, a.m_Other);

		goB.transform.position = new Vector3(3f, 0f, 0f);
		Engine.Run(0.1f);
		colB.enabled = false;
		goB.transform.position = Vector3.zero;
		Engine.Run(0.1f);
		Assert.Equal(1, a.m_iCount);
		colB.enabled = true;
		Engine.Run(0.1f);
		Assert.Equal(2, a.m_iCount);
		Assert.Equal(2, b.m_iCount);
	}
}

public class CTouchCounter : MonoBehaviour
{
	public int m_iCount;
	public Collider m_Other;

	void OnTriggerEnter(Collider other)
	{
		++m_iCount;
		m_Other = other;
	}
}
