using System.Collections.Generic;

/// <summary>
/// A monster's unit data: its card, move speeds, walk state and the skills it runs.
/// </summary>
public class CMonsterInfo : CUnitInfo
{
	public enum e_WalkState
	{
		walk,
		run,
	}

	public enum e_DoPathActionSkill
	{
		idle,
	}

	/// <summary>
	/// Attack speed a skill set for the current melee motion; read back to scale missile delays.
	/// </summary>
	public class cAttackSpeedInfo
	{
		public bool							isMelee;
		public CAnimatorController.e_State	animState;
		public float						subState;
		public float						speed;

		public void Clear()
		{
			isMelee		= false;
			animState	= CAnimatorController.e_State.None;
			subState	= 0f;
			speed		= 0f;
		}
	}

	public long					_Id;
	public stCardInfo			monsterCardInfo;
	public float				MovementSpeed;
	public float				MovementRunSpeed;
	public e_WalkState			walkState			= e_WalkState.walk;
	public cAttackSpeedInfo		attackSpeedInfo		= new cAttackSpeedInfo();
	public List<CMonsterSkill>	skillList			= new List<CMonsterSkill>();

	public void ClearMonsterSkill()
	{
		for( int i = 0; i < skillList.Count; i++ )
		{
			if( skillList[i] != null )
				skillList[i].OnDestroy();
		}
		skillList.Clear();
	}

	/// <summary>
	/// The first running skill of that type, or null.
	/// </summary>
	public CMonsterSkill GetHaveMonsterSkill( stMonsterSkill.e_Type eType )
	{
		for( int i = 0; i < skillList.Count; i++ )
		{
			if( skillList[i] != null && !skillList[i].IsDestroyed && skillList[i].SkillInfo.Type == eType )
				return skillList[i];
		}
		return null;
	}

	/// <summary>
	/// Whether a running skill holds the monster's own moves (rush, jump, defence...).
	/// </summary>
	public bool ExistsDontMoveSkill()
	{
		for( int i = 0; i < skillList.Count; i++ )
		{
			if( skillList[i] != null && !skillList[i].IsDestroyed && stMonsterSkill.IsDontMoveSkill( skillList[i].SkillInfo.Type ) )
				return true;
		}
		return false;
	}

	public List<stMapRegen>		lstRegen			= new List<stMapRegen>();
	public bool					ࡍ;
	public UnityEngine.Vector3	m_vTarget_pos;
	public stMapRegen.e_MoveAI	m_eMoveAI;
	public bool					m_bPathContinue;
	public float				m_fPlusAttSpeed;
	public float				m_fPlusMoveSpeed;
	public int					EnemyTarget;
	public e_DoPathActionSkill	m_eActionSkill;
	public int					m_iCurrentPoint;
	public List<int>			StoppedSkills		= new List<int>();

	/// <summary>
	/// Ends the running skills that hold the monster's moves and keeps their indexes in
	/// StoppedSkills, so they can be started again (CTriggerMotionStop).
	/// </summary>
	public void ClearDontMoveSkill()
	{
		for( int i = skillList.Count - 1; i >= 0; i-- )
		{
			CMonsterSkill skill = skillList[i];
			if( skill == null || !stMonsterSkill.IsDontMoveSkill( skill.SkillInfo.Type ) )
				continue;
			StoppedSkills.Add( skill.SkillIndex );
			skill.OnDestroy();
			skillList.RemoveAt( i );
		}
	}

	public int bwr;
	public int bwo;
	public e_DoPathActionSkill ࠓ = e_DoPathActionSkill.idle;
}
