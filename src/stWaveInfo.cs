using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of a stage's wave table: which monsters appear at which regen points, how many,
/// when, and how often the wave repeats.
/// </summary>
public class stWaveInfo
{
	public enum e_RandomPlace
	{
		locked,
		random,
		random_place,
	}

	public enum e_RemoveMonster
	{
		dieAll,
		remove,
	}

	public int m_iIndex;
	public List<string> m_lstRegen;
	public List<int> m_lstMonster;
	public e_RandomPlace m_eRandomPlace;
	public byte m_byRegenCount;
	public float m_fFirstRegenTime;
	public float m_fNextRegenTime;
	public e_RemoveMonster m_eRemoveMonster;
	public ushort m_wWaveCount;         // 0 = endless
	public byte m_bySpin;
}
