/*
 * Carries one missile's settings as plain public fields: how it moves and aims, what can destroy
 * it, its model, count and spacing, speed, warning marker, effect, sounds and start. The nested
 * enums name the values of the kind, direction, destroy, keep and damage fields.
 */
using UnityEngine;

/// <summary>
/// One row of the missile table (missile_k.xml).
/// </summary>
public class stMissileInfo
{
	/// <summary>
	/// Values count from zero in declaration order, so inserting one shifts the number of every
	/// later value.
	/// </summary>
	public enum e_Type
	{
		straight,
		trajectory,
		guided,
		follow,
		bezier,
		bezierTrajectory,
		cluster,
		spriral,
		arrowShower,
		boomerang,
		turnguided,
	}

	public enum e_Direction
	{
		selfPosition,
		targetPosition,
		target,
		player,
		front,
	}

	public enum e_Destroy
	{
		immuneMissile,
		possibleImmuneWall,
		impossibleImmuneWall,
	}

	public enum e_KeepType
	{
		ground,
		keep2x,
	}

	public enum e_damageType
	{
		NONE,
		POISON,
	}

	public int m_nKey;
	public e_Type m_Type;
	public e_Direction m_Direction;
	public e_Destroy m_Destroy;
	public e_KeepType m_KeepType;
	public float m_KeepGroundPosition;
	public string m_ModelName;
	public string m_ModelNo;
	public float m_ModelSize;
	public string m_TextureNo;
	/// <summary>
	/// A byte, so the count stays within 0 to 255.
	/// </summary>
	public byte m_Count;
	public float m_IntervalDelay;
	public Vector3 m_Interval;
	public Vector3 m_TargetPosition;
	public float m_AtkScale;
	public float m_HitRange;
	public float m_AccuracyRange;
	public float m_Speed;
	public float m_SpeedMeter;
	public float m_IntervalAtk;
	public float m_WarningTime;
	public float m_WarningScale;
	public float m_Degree;
	public float m_OffSet;
	public Vector3 m_Rotation;
	public string m_EffectName;
	public float m_EffectSize;
	public string m_SoundStart;
	public string m_SoundEnd;
	public string m_FirePosition;
	public float m_StartDelay;
	public Vector3 m_StartPosition;
	public float m_ShadowScale;
	public int m_ExplosionMissile;
	public float m_ExplosionTime;
	public e_damageType m_damageType;
	public bool m_fromRange;
}
