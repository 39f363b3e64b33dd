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
}
