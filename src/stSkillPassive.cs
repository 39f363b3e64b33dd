/*
 * Plain data for one row of the skill table's passive section: fields only, no methods, each
 * starting at the language's default (zero, false or null).
 */
using UnityEngine;

/// <summary>
/// One row of the "passive" section of the skill table.
/// </summary>
public class stSkillPassive
{
	public int skill_index;
	public e_InvokeType invokeType;
	public int nArgument;
	public int nMissileIndex;
	public float nDamageIncrease;
	public float nDamageDecrease;
	public byte byAddAttack;
	public float nAttackSpeed;
	public float m_fCoolTime;
	public byte nGetGold;
	/// <summary>
	/// A float despite its by prefix, unlike the byte fields byAddAttack and byCharge.
	/// </summary>
	public float byStealHp;
	public float nCritical;
	public float fProc;                 // 유지시간
	public byte byCharge;
	public string strIconFile;
	public string strInvokeEffect;
	public string strSpecialEffect;
	public string strSound;
	public int nInvokeEffectCode;
	public int nCodeSkillName;
	public int n_commentCode;
}
