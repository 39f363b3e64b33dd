/*
 * Makes the monster alternate between walking and running. Update adds up frame time and, once it
 * passes skillInfo.time, resets the timer and flips its own tracked walk state onto the monster.
 */
using UnityEngine;

public class CMonsterSkillWalkRunChange : CMonsterSkill
{
	float						elapsedTime				= 0;
	CMonsterInfo.e_WalkState	walkState				= 0;
	
	// 생성자
	public CMonsterSkillWalkRunChange()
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
			// 상태를 변경해줌
			switch ( walkState )
			{
			// Only walk and run are flipped; any other tracked state leaves the monster unchanged.
			case CMonsterInfo.e_WalkState.walk : monster.MonsterUnit.walkState = walkState = CMonsterInfo.e_WalkState.run; break;
			case CMonsterInfo.e_WalkState.run : monster.MonsterUnit.walkState = walkState = CMonsterInfo.e_WalkState.walk; break;
			}
		}
	}
}
