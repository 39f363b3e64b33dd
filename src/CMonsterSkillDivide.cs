/// <summary>
/// Splits a monster by starting summon waves. For each wave index in the skill data, Start builds a
/// wave action. When the wave's first regen is "self", it adds a regen point at the monster. It
/// then registers the action under a free id and runs it. The first Update queues a removal trigger
/// for the monster and ends the skill. If the monster is already dead, Update first turns off its
/// death motion and drops its pending removal and fade-out triggers.
/// </summary>
public class CMonsterSkillDivide : CMonsterSkill
{
	/// <summary>
	/// Ids start at 1000 and are kept between waves, so each search resumes from the last id taken.
	/// </summary>
	private int m_iMapActionID = 1000;

	public override void Start()
	{
		CMapManager kManager = (CMapManager)this.Manager( CManager.EManagerID.MI_MAP_MANAGER );

		foreach (int iValue in this.skillInfo.summon_wave_index)
		{
			CMapActWaveInvoke kMapActWaveInvoke = new CMapActWaveInvoke( iValue );
			stWaveInfo kWaveInfo = kManager.mvWaveInfo[kMapActWaveInvoke.m_iActionWave];

			if (kWaveInfo.m_lstRegen[0] == "self")
			{
				// For example, unit 7 with wave 3 gives self7:3, which becomes both the action's
				// move id and the new regen entry's id.
				kMapActWaveInvoke.m_sActMapMoveID = "self" + this.monster.UnitIndex + ":" + iValue;
				stMapRegen kRegenSelf;
				kRegenSelf = new stMapRegen();
				kRegenSelf.Copy( this.monster.MonsterUnit.lstRegen[0] );
				kRegenSelf.regenId = kMapActWaveInvoke.m_sActMapMoveID;
				kRegenSelf.m_vRotation = this.monster.move.m_vec3moveDirection;
				kRegenSelf.m_sRegenEffect = string.Empty;

				System.Collections.Generic.List<stMapRegen> kSelfList = new System.Collections.Generic.List<stMapRegen>();
				kSelfList.Add( kRegenSelf );
				kManager.AddMapRegenList( kSelfList );
			}

			// 스토리 네크로맨서(해골)이 쪼개 지는 경우, 쪼개지는 몬스터가 STORY_MONSTER_HIT 여야 스토리 맵에서 HIT 연출이 된다.
			if( 997 == this.monster.MonsterUnit.monsterCardInfo.Card_index ||
				998 == this.monster.MonsterUnit.monsterCardInfo.Card_index ||
				999 == this.monster.MonsterUnit.monsterCardInfo.Card_index ||
				2997 == this.monster.MonsterUnit.monsterCardInfo.Card_index ||
				2998 == this.monster.MonsterUnit.monsterCardInfo.Card_index ||
				2999 == this.monster.MonsterUnit.monsterCardInfo.Card_index )
			{
				kMapActWaveInvoke.m_bControlledByDivide = true;
			}

			// AddMapAction returns false when the id is not accepted, so the loop tries the next
			// id until one succeeds.
			while( false == kManager.AddMapAction( this.m_iMapActionID, kMapActWaveInvoke ) )
			{
				++this.m_iMapActionID;
			}
			
			CGameMain kMain = (CGameMain)this.Manager(CManager.EManagerID.MI_GAME_MAIN);
			kMapActWaveInvoke.Action( kMain );
		}
    }

    public override void Update()
    {
        CTriggerManager kManager = (CTriggerManager)this.Manager( CManager.EManagerID.MI_TRIGGER_MANAGER );

        if( this.monster.die )
        {
			// 이미 죽은 경우에 액니메이션을 출력하지 않음.
			this.monster.GetAnimatorMonster().SetDoDieMotion(false);

			// 해당 몬스터의 카운트를 차감 하는 것을 제거함. (제거하면 분신이 사라질 때 다른 몬스터의 죽음 타임라인이 돌게 됨.)
			kManager.RemoveTrigger(this.monster.UnitIndex, typeof(CTriggerRemoveUnit));
            kManager.RemoveTrigger(this.monster.Visual.nVisualIndex, typeof(CTriggerSetSkinnedMeshTextureAlphaFadeOut));
        }

        kManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(UnityEngine.Time.time, 0.0f, this.monster.UnitIndex));
        this.OnDestroy();
    }
}
