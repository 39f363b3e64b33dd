/*
 * Applies a skill's after-hit effects from its level data to one target when the trigger starts:
 * stun, knockback, a freeze or slow, and poison damage over time. Each effect has its own flag, so
 * several can apply together. Both the attacker and the target must still exist. Freeze damage and
 * poison are not dealt here but through new CTriggerAfterDamage and CTriggerDotDamage triggers.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 스킬 시현 후 처리 추가
 * Date      : 2014.06.30
 ***********************************************************************************************/
public class CTriggerSkillAfterProcess : CTrigger
{
    private int             m_nAttackerID;
    private int             m_nTargetID;

    private Vector3         m_vSkillPos;

    private stSkillInfo     m_sSkillInfo;
    private stSkillLevel    m_sSkillLevel;

    private float           m_fPassedTime;

    public CTriggerSkillAfterProcess(float _fStartTime, float _fEndTime, int _nAttackerID, int _nTargetID, Vector3 _vSkillPos,
        stSkillInfo _sSkillInfo, stSkillLevel _sSkillLevel, float _fPassedTime = 0.0f) : base(_fStartTime, _fEndTime) 
    {
        m_nAttackerID       = _nAttackerID;
        m_nTargetID         = _nTargetID;

        m_vSkillPos         = _vSkillPos;

        m_sSkillInfo        = _sSkillInfo;
        m_sSkillLevel       = _sSkillLevel;

        m_fPassedTime       = _fPassedTime;
    }

    /** 실제 작동 
         - 스킬에 추가정보가 있다면, 디버프를 걸어준다
        */
    public override void Start()
    {
        CUnitManager _cUnitManager  = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit _cMyUnit = _cUnitManager.GetUnit(m_nAttackerID);
        if(_cMyUnit == null) { return; }

        CUnit _cTargetUnit = _cUnitManager.GetUnit(m_nTargetID);
        if(_cTargetUnit == null) { return; }

        // 스턴
        if(m_sSkillLevel.bAfterStun == true)
        {
            _cUnitManager.SkillHitAfterOption(_cTargetUnit, m_nAttackerID, stMonsterSkill.e_Option.stune, 
                m_sSkillLevel.nAfterStunTime, m_vSkillPos, 0.0f, m_sSkillInfo.skill_index, 0.0f);
        }

        // 넉백
        if(m_sSkillLevel.bAfterKnockback == true)
        {
            // Knockback uses a fixed 0.3 and pushes from the attacker's current position, not from
            // the skill point.
            _cUnitManager.SkillHitAfterOption(_cTargetUnit, m_nAttackerID, stMonsterSkill.e_Option.knockBack,
                0.3f, _cMyUnit.move.curPos, m_sSkillLevel.nAfterKnockbackDist, m_sSkillInfo.skill_index, 0.0f);
        }

        // 스톤
        if(m_sSkillLevel.bAfterIce == true)
        {
            // Freeze applies only while m_fPassedTime is below the hit delay. Otherwise the target
            // is slowed instead, for twice the ice time and with 30 as the value; for example, an
            // ice time of 2 gives a slow of 4.
            if(m_fPassedTime < m_sSkillLevel.nHitDelay)
            {
                // Attacker ID 0 is passed for freeze and slow, unlike stun and knockback.
                _cUnitManager.SkillHitAfterOption(_cTargetUnit, 0, stMonsterSkill.e_Option.freeze, 
                    m_sSkillLevel.nAfterIceTime, m_vSkillPos, 0.0f, m_sSkillInfo.skill_index, 0.0f);

                // An ice damage of 0 means a freeze with no follow-up hit.
                if(m_sSkillLevel.nAfterIceDamage > 0.0f)
                {
                    CTriggerManager _cTriggerManager    = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

                    // Damage is computed now, from current stats. The stored amount is dealt later
                    // by CTriggerAfterDamage, which starts nAfterIceTime after now.
                    float _fDamage = _cUnitManager.CalcDamage(_cMyUnit, _cTargetUnit, 0.0f, CUnitManager.e_CriticalType.none, 
                        m_sSkillLevel.nAfterIceDamage, m_sSkillInfo.nMissileIndex, m_sSkillInfo.skill_index, 1.0f);

                    _cTriggerManager.CreateTrigger(new CTriggerAfterDamage(Time.time + m_sSkillLevel.nAfterIceTime, 0.0f,
                        m_nAttackerID, m_nTargetID, m_sSkillInfo.nMissileIndex, _fDamage));
                }
            }
            else
            {
                _cUnitManager.SkillHitAfterOption(_cTargetUnit, 0, stMonsterSkill.e_Option.slow, 
                    m_sSkillLevel.nAfterIceTime * 2.0f, m_vSkillPos, 30.0f, m_sSkillInfo.skill_index, 0.0f);
            }
        }

        // 독
        if(m_sSkillLevel.bAfterPoison == true)
        {
            CTriggerManager    _cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

            // For targets whose cardInfo.enName value is 1 or 8, the method ends here and no
            // poison is applied. Poison is the last effect, so nothing else is skipped.
            if((int)_cTargetUnit.cardInfo.enName == 1 || (int)_cTargetUnit.cardInfo.enName == 8)
            {
                return;
            }

            // Only one poison trigger runs per target; a running CTriggerDotDamage is neither
            // refreshed nor stacked.
            if(_cTriggerManager.IsExistTrigger(m_nTargetID,  typeof(CTriggerDotDamage)) == false)
            {
                float _fTotalDamage = _cUnitManager.CalcDamage(_cMyUnit, _cTargetUnit, 0.0f, CUnitManager.e_CriticalType.none, m_sSkillLevel.nAfterPoisonDamage, 
                    m_sSkillInfo.nMissileIndex, m_sSkillInfo.skill_index, 1.0f);

                _cTriggerManager.CreateTrigger(new CTriggerDotDamage(Time.time, m_sSkillLevel.nAfterPoisonTime, 
                    m_nAttackerID, m_nTargetID, _fTotalDamage, m_vSkillPos, m_sSkillLevel.nAfterPoisonDelay
                    , false));
            }
        }
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
