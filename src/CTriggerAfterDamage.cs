/*
 * Deals a fixed amount of damage from one unit to another when the trigger starts. It then shows
 * the hit effect and end sound that the missile table gives for the stored ID.
 * CTriggerSkillAfterProcess creates it with a start time pushed back by the freeze time, so the
 * hit lands after the freeze is applied. It keeps only its constructor values and does nothing in
 * Update or OnDestroy.
 */
using UnityEngine;
/***********************************************************************************************
 * Desc      : Trigger - 시간차 데미지
 * Date      : 2014.07.02
 ***********************************************************************************************/
public class CTriggerAfterDamage : CTrigger
{
    private int     m_nAttackerID;
    private int     m_nTargetID;

    private int     m_nSkillID;
    
    /// <summary>
    /// The damage is already computed by the creator, through CalcDamage in
    /// CTriggerSkillAfterProcess, and is passed to DamageProcess without being recalculated here.
    /// </summary>
    private float   m_fTotalDamage;

    public CTriggerAfterDamage(float _fStartTime, float _fEndTime, int _nAttackerID, int _nTargetID, int _nSkillID, float _fTotalDamage
        ) : base(_fStartTime, _fEndTime) 
    {
        m_nAttackerID       = _nAttackerID;
        m_nTargetID         = _nTargetID;
        m_nSkillID          = _nSkillID;
        m_fTotalDamage      = _fTotalDamage;
    }

    /** 실제 작동 
        - 즉시 데미지 주기
        */
    public override void Start()
    {
        CUnitManager    _cUnitManager   = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER); 
        CUnit           _cAttacker      = _cUnitManager.GetUnit(m_nAttackerID);
        // Either unit may be gone by the time the delayed trigger fires; if so, both the hit and
        // its effect are skipped.
        if(_cAttacker == null) { return; }

        CUnit _cTarget = _cUnitManager.GetUnit(m_nTargetID);
        if(_cTarget == null) { return; }

        // The hit point is the target's position when the trigger starts, not where it stood when
        // the trigger was created.
        _cUnitManager.DamageProcess(_cAttacker, _cTarget, _cTarget.move.curPos, m_fTotalDamage, false 
            , CCollisionProcess.e_CollisionPart.BODY, 0.0f, 0.0f, m_nSkillID, 0, 1.0f
            , CSingleton<CInput>.Instance.AutoFire, stMissileInfo.e_damageType.NONE);

        CUIManager      _cUIManager     = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager   _cSoundManager  = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        CMissileManager _cMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        // m_nSkillID is used as the missile-table key; CTriggerSkillAfterProcess passes the
        // skill's missile index in that slot.
        stMissileInfo   _cMissileInfo   = _cMissileManager.GetMissileInfo(m_nSkillID);

        // The effect and the end sound play only when the missile entry names an effect.
        if(!string.IsNullOrEmpty(_cMissileInfo.m_EffectName))
        {
            _cUIManager.AddDamageFX(_cMissileInfo.m_EffectName, _cTarget.move.curPos, _cMissileInfo.m_EffectSize, 0.0f, false, false);
            _cSoundManager.AddPlay(_cMissileInfo.m_SoundEnd);
        }
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
