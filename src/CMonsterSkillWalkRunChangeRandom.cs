/*
 * Every time more than skillInfo.time seconds pass, the monster gets a walk state drawn from the
 * random table and the timer restarts.
 */
using UnityEngine;

public class CMonsterSkillWalkRunChangeRandom : CMonsterSkill
{
	float						elapsedTime				= 0;
	CMonsterInfo.e_WalkState	walkState				= 0;

	// 생성자
	public CMonsterSkillWalkRunChangeRandom()
	{
	}

	public override void		Start()
	{
	}
	public override void		Update()
	{
		elapsedTime += Time.deltaTime;
		// 변경 주기가 이미 됬으면
		if ( skillInfo.time < elapsedTime )
		{
			elapsedTime = 0;
			// The random number from 0 to 2 is cast straight to a walk state.
			monster.MonsterUnit.walkState = walkState = ( CMonsterInfo.e_WalkState )CSingleton<CRandomTable>.Instance.GetRandom( 47, 0, 2 );
		}
	}
}
