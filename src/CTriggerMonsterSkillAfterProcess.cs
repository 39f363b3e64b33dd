/*
 * Ends protective monster skills after a monster special skill runs. On start, it reads the
 * monster-skill table entry for the stored ID and, by its type, ends the unit's matching active
 * skills. Types 1 to 4 all end super armor. Type 2 also ends option immunity, type 3 stun-option
 * immunity, and type 4 unbeatable-on. Any other type, a missing unit or a user unit leaves
 * everything unchanged.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 몬스터 특수 스킬 처리
 * Date      : 2014.04.01
 ***********************************************************************************************/
public class CTriggerMonsterSkillAfterProcess : CTrigger
{
    private int m_nMonsterSkillID;

    public CTriggerMonsterSkillAfterProcess(float _fStartTime, float _fEndTime, int _nTargetID, int _nMonsterSkillID) 
        : base(_fStartTime, _fEndTime, _nTargetID) 
    {
        m_nMonsterSkillID = _nMonsterSkillID;
    }

    /** 실제 작동 
        - 몬스터 특수 스킬 타입 변경
        */
    public override void Start()
    {
        CUnitManager        _cUnitManager   = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit               _cUnit          = _cUnitManager.GetUnit(m_iID);

        if(_cUnit == null) { return; }

        // User units are skipped before the table lookup.
        if(_cUnit.UnitType == CUnit.e_UnitType.user) { return; }

        CCardControl        _cCardControl   = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stMonsterSkill        _sTable         = _cCardControl.GetMonsterSkill(m_nMonsterSkillID);

        // Switches on the numeric value of the type, so the case numbers must match the table's
        // type values.
        switch((int)_sTable.Type)
        {
            case 1:
                {
                    CMonsterSkill   _cMonsterSkill = _cUnit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
                    // A skill ends only when the unit has it and its m_bOption flag is set.
                    // Example: a type 2 entry on a unit whose super armor has m_bOption false
                    // leaves the super armor running.
                    if(_cMonsterSkill != null && _cMonsterSkill.m_bOption == true)
                    {
                        _cMonsterSkill.OnDestroy();
                    }
                }
                break;

            case 2:
                {
                    CMonsterSkill   _cMonsterSkill = _cUnit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
                    if(_cMonsterSkill != null && _cMonsterSkill.m_bOption == true)
                    {
                        _cMonsterSkill.OnDestroy();
                    }

                    // The second lookup reuses the variable. Each skill is checked on its own, so
                    // one can end while the other is absent.
                    _cMonsterSkill  = _cUnit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.optionImmune);
                    if(_cMonsterSkill != null && _cMonsterSkill.m_bOption == true)
                    {
                        _cMonsterSkill.OnDestroy();
                    }
                }
                break;

            case 3:
                {
                    CMonsterSkill   _cMonsterSkill   = _cUnit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
                    if(_cMonsterSkill != null && _cMonsterSkill.m_bOption == true)
                    {
                        _cMonsterSkill.OnDestroy();
                    }

                    _cMonsterSkill = _cUnit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.stunOptionImmune);
                    if(_cMonsterSkill != null && _cMonsterSkill.m_bOption == true)
                    {
                        _cMonsterSkill.OnDestroy();
                    }
                }
                break;

            case 4:
                {
                    CMonsterSkill   _cMonsterSkill = _cUnit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
                    if(_cMonsterSkill != null && _cMonsterSkill.m_bOption == true)
                    {
                        _cMonsterSkill.OnDestroy();
                    }

                    _cMonsterSkill = _cUnit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.unbeatableOn);
                    if(_cMonsterSkill != null && _cMonsterSkill.m_bOption == true)
                    {
                        _cMonsterSkill.OnDestroy();
                    }
                }
                break;
        }
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
