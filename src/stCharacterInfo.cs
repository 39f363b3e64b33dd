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
	public float buffTime;              // CCharacter.InitCharacter: the hero's base buff time
	public byte skillPoint;             // CCharacter.InitCharacter: the hero's base skill points

	public int m_iUnlockInfoID;                 // text asking to unlock the character for gold
	public List<int> m_rlistSkinUnlockInfoID = new List<int>();  // the same per skin

	public int nAimBarMaterialID;		// 조준 게이지 (0: 없음)
	public float fAimTime;				// 조준 완료 시간
}
