using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One flying missile, made by CMissileManager from a row of the missile table. The manager sets
/// m_fTime (0 at launch, 1 at m_FlyTime) each frame, then calls Update, UpdateGround and
/// UpdateRotation; the kind decides the path by overriding Update. Hits are found by the
/// CCollisionProcess components of its visual.
/// </summary>
public class CMissile
{
	/// <summary>
	/// What a hit of this missile does, read by CCollisionProcess.
	/// </summary>
	public class cMissileDamageInfo
	{
		public string m_vTargetPos;		// hit effect
		public float m_fDamage;
		public string m_iHitSoundIndex;
		public stMissileInfo.e_Destroy m_eDestroyType;
		public string m_strObjectName;
		public int m_iComboOrder;
		public stMissileInfo.e_damageType m_eDamageType;
	}

	public stMissileInfo m_missileInfo;
	public cMissileDamageInfo m_MDInfo = new cMissileDamageInfo();
	public CMove m_move;
	public CVisual m_pVisual;
	public CVisual m_pShadow;
	public CVisual m_MissileAlertEffect;
	public CUnit m_pUnit;

	public short m_ObjectID;
	public int m_Key;
	public long m_nUserKey;
	public int m_nIndex;
	public int m_Index;

	public Vector3 m_Position;
	public Vector3 m_MoveToPosi;
	public Vector3 m_StartPosition;
	public Vector3 m_TargetPosition;
	public string m_PositionType = string.Empty;
	public string m_SoundName = string.Empty;

	public float m_FlyTime;
	public float m_LaunchStartTime;
	public float m_WarningStartTime;
	public float m_EndTime;
	public float m_LastCreateTime;
	public float m_fTime;
	public float m_fLength;
	public float m_fSpeed;
	public float m_fOnTriggerAllow;

	public bool m_IsUseWarning;
	public bool m_IsLaunch;
	public bool m_IsWidthEnableCollision;
	public bool m_IsNonRotation;
	public bool m_IsUseForceHitOrEnd;

	protected List<CCollisionProcess> m_CollisionList = new List<CCollisionProcess>();

	public void AddCollisionProcess(CCollisionProcess process)
	{
		m_CollisionList.Add(process);
	}

	public void EnableAllCollision(bool bEnable)
	{
		for (int i = 0; i < m_CollisionList.Count; i++)
		{
			m_CollisionList[i].EnableCollider(bEnable, 0);
		}
		if (bEnable)
			m_fOnTriggerAllow = Time.time;
	}

	/// <summary>
	/// Starts the flight again from vStart (a bone of the owner, or a relative start point):
	/// the path keeps its target, and a speed given in metres per second keeps its speed.
	/// </summary>
	public void CalcTime(Vector3 vStart)
	{
		m_Position = vStart;
		m_move.curPos = vStart;
		m_fLength = Vector3.Distance(m_Position, m_MoveToPosi);

		if (m_missileInfo != null && m_missileInfo.m_Speed == 0 && m_missileInfo.m_SpeedMeter != 0)
		{
			float fFlyTime = m_fLength / m_missileInfo.m_SpeedMeter;
			m_EndTime += fFlyTime - m_FlyTime;
			m_FlyTime = fFlyTime;
		}
		m_fSpeed = m_FlyTime <= 0 ? 0 : m_fLength / m_FlyTime;
	}

	/// <summary>
	/// A point of the straight line from the start to the target; t past 1 goes on beyond it.
	/// </summary>
	protected Vector3 LinePoint(float t)
	{
		return m_Position + (m_MoveToPosi - m_Position) * t;
	}

	protected Vector3 BezierPoint(Vector3 vStart, Vector3 vControl, Vector3 vEnd, float t)
	{
		float u = 1.0f - t;
		return vStart * (u * u) + vControl * (2.0f * u * t) + vEnd * (t * t);
	}

	/// <summary>
	/// The horizontal unit vector at right angles to the flight.
	/// </summary>
	protected Vector3 SideDirection()
	{
		Vector3 vDir = m_MoveToPosi - m_Position;
		vDir.y = 0;
		if (vDir == Vector3.zero)
			return Vector3.right;
		vDir = vDir.normalized;
		return new Vector3(vDir.z, 0, -vDir.x);
	}

	protected CUnit GetUnit(int nUnitIndex)
	{
		if (CSingletonMono<CGamePlay>.Instance == null)
			return null;
		CUnitManager unitManager = (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		if (unitManager == null)
			return null;
		return unitManager.GetUnit(nUnitIndex);
	}

	public virtual void Update()
	{
		m_move.curPos = LinePoint(m_fTime);
	}

	/// <summary>
	/// A ground missile runs along the ground height of its target.
	/// </summary>
	public virtual void UpdateGround()
	{
		if (m_missileInfo.m_KeepType == stMissileInfo.e_KeepType.ground && m_missileInfo.m_KeepGroundPosition != 0)
			m_move.curPos.y = m_MoveToPosi.y;
	}

	/// <summary>
	/// Turns the missile to face the way it moved since the last frame.
	/// </summary>
	public virtual void UpdateRotation()
	{
		if (m_IsNonRotation)
			return;

		Vector3 vDelta = m_move.curPos - m_move.m_BeforePosition;
		if (vDelta == Vector3.zero)
			return;

		m_move.m_vec3Rotate = Quaternion.LookRotation(vDelta).eulerAngles;
	}
}
