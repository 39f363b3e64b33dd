using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the character table, with the per-level status rows of its "cha_XX" sheet.
/// </summary>
public class stCharacterInfo
{
	public int Index;
	public string Name;
	public stCardInfo.e_AttackType AttackType;
	public float talentStart;           // 공격판정시작
	public float talentEnd;             // 공격판정끝
	public int NameCode;
	public float ShadowScale;
	public int nCondition;
	public bool bEvent;
	public int strMessageIndex;
	public stCardInfo.e_GetType eGetType;
	public int nShop;
	public int nBuyCode;
	public byte Difficulty;
	public bool bStatue;
	public byte Charge;
	public float ChargeCool;
	public int nMissileEffect;

	public List<string> m_ModelNames;
	public List<int> ShopSkinIndexs;
	public List<int> SkinIndexs;
	public List<int> SkillActives;
	public List<int> SkillPassives;
	public List<string> StatueTextures;
	public Dictionary<byte, stStatus> mObjStatus;   // by level
}
