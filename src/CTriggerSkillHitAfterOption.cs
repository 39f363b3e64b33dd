/*
 * Applies one after-hit option to a unit when the trigger starts. It looks up the target by ID and
 * forwards the stored option, duration, position and optional values to
 * CUnitManager.SkillHitAfterOption in a single call. It holds no per-frame state and does nothing
 * in Update or OnDestroy.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 스킬 히트 후 옵션 추가
 * Date      : 2016.06.17
 ***********************************************************************************************/
public class CTriggerSkillHitAfterOption : CTrigger
{
    private int                         m_nTargetID;
    private int                         m_nSkillID;

    private stMonsterSkill.e_Option     m_eOption;
    private float                       m_fTime;
    private Vector3                     m_vEffectedPos;

    private float                       m_fDelay;
    private int                         m_nDamage;
    private float                       m_fAddHeight;

    /// <summary>
    /// Delay, damage and added height default to 0 when omitted.
    /// </summary>
    public CTriggerSkillHitAfterOption ( float _fStartTime, float _fEndTime, int _nTargetID, int _nSkillID, stMonsterSkill.e_Option _eOption, 
                                        float _fTime, Vector3 _vEffectedPos, float _fDelay = 0.0f, int _nDamage = 0, float _fAddHeight = 0.0f) 
        : base(_fStartTime, _fEndTime, 0) 
    {
        m_nTargetID     = _nTargetID;
        m_nSkillID      = _nSkillID;

        m_eOption       = _eOption;
        m_fTime         = _fTime;
        m_vEffectedPos  = _vEffectedPos;

        m_fDelay        = _fDelay;
        m_nDamage       = _nDamage;
        m_fAddHeight    = _fAddHeight;
    }

    /** 실제 작동 
        - 대상에게 스킬 히트 후 옵션 적용
        */
    public override void Start()
    {
        CUnitManager _cUnitManager  = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit _cTarget = _cUnitManager.GetUnit(m_nTargetID);

        // The unit is looked up at start, so this acts on whichever unit holds that ID when the
        // trigger fires.
        _cUnitManager.SkillHitAfterOption(_cTarget, m_nSkillID, m_eOption, m_fTime, m_vEffectedPos, m_fDelay, m_nDamage, m_fAddHeight);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
