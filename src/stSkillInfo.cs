using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the "active" section of the skill table, with its option indexes and level rows.
/// </summary>
public class stSkillInfo
{
	/// <summary>
	/// The skill's index minus one.
	/// </summary>
	public enum e_Type
	{
		silverArrow,
		fireArrow,
		iceArrow,
		fireBall,
		iceRaiser,
		meteo,
		forceField,
		heavyBlow,
		dashAttack,
		backStepCounter,
		punchRush,
		straightPunch,
		luci3,
		streakArrow,
		multiShot,
	}

	public int skill_index;
	public e_Type enumType;
	public string strName;
	public e_Attribute enumAttribute;
	public float m_fCoolTime;
	public float skillDamage;
	public float fArgument1;
	public float fArgument2;
	public float fArgument3;
	public bool bMissileLight;          // 즉시발사
	public string strIconFile;
	public string strStartEffect;
	public string strStartSound;
	public string strArrowEffect;
	public int nMissileIndex;
	public string strDescription;
	public int n_commentCode;
	public int nCodeSkillName;
	public int n_skillCode;
	public byte byPriority;
	public bool bAvoidInactive;
	public byte byMaxCharge;
	public bool byUseType;
	public bool byAddRangeType;
	public List<int> arrayLevelInfo;    // option indexes (옵션N)
	public List<stSkillLevel> bonusInfo;

	public bool bAnimationSkill;		// 자체 애니메이션이 있는 스킬
}
