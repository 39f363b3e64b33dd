using UnityEngine;

/// <summary>
/// One row of the "skilllevel" section: the values of an active skill at one level.
/// </summary>
public class stSkillLevel
{
	public int baseId;                  // skill index
	public byte nLevel;
	public int nMissileIndex;
	public int nAfterMissileIndex;
	public byte nMissileCount;
	public float m_fMissileDelay;
	public float nAttackDist;
	public byte nAttackCount;
	public float nHitDelay;
	public float nAngle;
	public float nAddDamage;
	public float fEffectScale;
	public byte byMaxcharge;
	public byte byMotionLevel;
	public string strEffect1;
	public string strEffect2;
	public string strEffect3;
	public bool bAfterStun;
	public float nAfterStunTime;
	public bool bAfterKnockback;
	public float nAfterKnockbackDist;
	public bool bAfterIce;
	public float nAfterIcePer;
	public float nAfterIceDamage;
	public float nAfterIceTime;
	public bool bAfterPoison;
	public float nAfterPoisonDamage;
	public float nAfterPoisonTime;
	public float nAfterPoisonDelay;
}
