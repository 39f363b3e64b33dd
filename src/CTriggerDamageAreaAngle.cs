/*
 * Deals area damage from a unit's skill around a fixed point, once when the trigger starts and
 * again every half second of accumulated frame time. Each pass first looks up the skill. It then
 * tests every unit for range, by its center or by any non-weapon collision part, and applies an
 * optional facing-cone filter. It shifts the hit point for certain effect names, picks a damage
 * rate, and calls DamageProcess, optionally adding the missile's hit effect. The re-process flag
 * is shared across passes.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 설정 각도 내 데미지 피격 처리
 * Date      : 2014.05.15
 ***********************************************************************************************/
public class CTriggerDamageAreaAngle : CTrigger
{

    /// <summary>
    /// Seconds accumulated since the last pass; reset to 0 each time Update deals damage.
    /// </summary>
    private float   m_fCheck        = 0.0f;
    /// <summary>
    /// True until the first successful hit in the trigger's whole lifetime; passed to DamageProcess
    /// as its reprocess argument.
    /// </summary>
    private bool    m_bReProcess    = true;

    private Vector3 m_vEffectedPos;
    private int     m_nSkillID;
    private float   m_fRange;
    /// <summary>
    /// Angle in degrees between the attacker's forward and the target direction, beyond which a
    /// unit is skipped; 0 turns the cone filter off.
    /// </summary>
    private float   m_fJustHitAngle;
    private int     m_nMainTargetID;
    /// <summary>
    /// Distance threshold for the cone filter. Units at or nearer than it skip the cone test, and 0
    /// applies the cone to every unit.
    /// </summary>
    private float   m_fTargetDistance;
    /// <summary>
    /// When nonzero, this replaces every other damage rate; 0 lets the effect name choose the rate.
    /// </summary>
    private float   m_fAreaDamageRate;

    private bool    m_bMissileEffect;

    public CTriggerDamageAreaAngle(float _fStartTime, float _fEndTime, int _nTargetID, Vector3 _vEffectedPos, int _nSkillID, float _fRange,
        float _fJustHitAngle = 0.0f, int _nMainTargetID = 0, float _fTargetDistance = 0.0f, bool _bMissileEffect = true, float _fAreaDamageRate = 0.0f) 
        : base(_fStartTime, _fEndTime, _nTargetID) 
    { 
        m_vEffectedPos      = _vEffectedPos;
        m_nSkillID          = _nSkillID;
        m_fRange            = _fRange;
        m_fJustHitAngle     = _fJustHitAngle;
        m_nMainTargetID     = _nMainTargetID;
        m_fTargetDistance   = _fTargetDistance;
        m_bMissileEffect    = _bMissileEffect;
        m_fAreaDamageRate   = _fAreaDamageRate;
    }

    public override void Start()
    {
        Damage();
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        m_fCheck += Time.deltaTime;

        // Example: at 60 frames per second, roughly 30 frames pass between hits. Any time past 0.5
        // is dropped when m_fCheck is reset.
        if(m_fCheck < 0.5f) { return; }

        m_fCheck = 0.0f;

        Damage();
    }

    private void Damage()
    {
        CUIManager      _cUIManager     = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager   _cSoundManager  = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);

        CSkillControl _cSkillControl    = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        stSkillInfo   _sSkillInfo       = _cSkillControl.GetSkillInfo(m_nSkillID);

        // A skill_index of 0 is treated as no skill, so no damage is dealt.
        if(_sSkillInfo.skill_index == 0)
        {
            return;
        }

        CUnitManager    _cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER); 
        CUnit           _cMyUnit      = _cUnitManager.GetUnit(m_iID);

        if(_cMyUnit == null) { return; }

        CUnit   _cTargetUnit    = null;
        float   _fTargetDistance = 0.0f;

        for(int i = 0; i < _cUnitManager.UnitList.Count; i++)
        {
            _cTargetUnit = _cUnitManager.UnitList[i];

            if(_cTargetUnit == null){
                continue;
            }

            bool    _bOK            = false;
            Vector3 _vTargetPos     = _cTargetUnit.move.curPos;
            // Distance is measured on the ground plane by GetDistance2D from the effect point, not
            // from the attacker.
            _fTargetDistance        = CDefine.GetDistance2D(m_vEffectedPos, _cTargetUnit.move.curPos);

            if(_fTargetDistance <= m_fRange)
            {
                _bOK = true; 
            }

            // A unit whose center is out of range can still be hit through a non-weapon collision
            // part that is in range. The hit point then becomes that part's position.
            if(_bOK == false)
            {
                CCollisionProcess _cLocalCollision = null;

                for(int j = 0; j < _cTargetUnit.collisionList.Count; j++)
                {
                    _cLocalCollision = _cTargetUnit.collisionList[j];

                    if(_cLocalCollision == null) { continue; }
                    if(_cLocalCollision.m_eCollisionPart == CCollisionProcess.e_CollisionPart.WEAPON) { continue; }

                    _fTargetDistance = CDefine.GetDistance2D(m_vEffectedPos, _cLocalCollision.transform.position);

                    if(_fTargetDistance <= m_fRange)
                    {
                        _bOK        = true;
                        _vTargetPos = _cLocalCollision.transform.position;
                        break;
                    }
                }
            }

            if(_bOK == true && _cUnitManager.AttackAble(_cMyUnit, _cTargetUnit) && _cTargetUnit.IsEnableCollision(CCollisionProcess.e_CollisionPart.BODY) == true)
            {
                // Compares against the distance from the range test: the center distance, or the
                // distance of the matching part.
                if(m_fTargetDistance == 0.0f || m_fTargetDistance < _fTargetDistance)
                {
                    if(m_fJustHitAngle > 0.0f)
                    {
                        Vector3 _vDirection     = _cTargetUnit.move.curPos - _cMyUnit.move.curPos;
                        // Example: with m_fJustHitAngle at 45, a target 60 degrees off the
                        // attacker visual's forward is skipped.
                        float   _fAngle         = Vector3.Angle(_vDirection, _cMyUnit.Visual.m_fxTransform.forward);

                        if(_fAngle > m_fJustHitAngle)
                        {
                            continue;
                        }
                    }
                }

                Vector3 _vCorrectPos    = Vector3.zero;

                // For effect names containing these keywords, the hit point is raised and pulled
                // back in proportion to the target's height. Example: a height of 3 gives y +0.75
                // and z -1 for the first keyword, and y +0.6 and z -1 for the second.
                if(_sSkillInfo.strStartEffect.Contains("폭격") ) 
                {
                    _vCorrectPos.y          = _cTargetUnit.GetHeight() / 4.0f;
                    _vCorrectPos.z          = _cTargetUnit.GetHeight() / -3.0f;
                }
                else if(_sSkillInfo.strStartEffect.Contains("산성") ) 
                {
                    _vCorrectPos.y          = _cTargetUnit.GetHeight() / 5.0f;
                    _vCorrectPos.z          = _cTargetUnit.GetHeight() / -3.0f;
                }

                // Example: with m_fAreaDamageRate at 0 and an effect name containing the third
                // keyword, units other than m_nMainTargetID take rate 0.5; all other cases take 1.
                float _fAttackRate = 1.0f;
                if(m_fAreaDamageRate == 0.0f)
                {
                    if(_sSkillInfo.strStartEffect.Contains("기가 스트레이트") && _cTargetUnit.UnitIndex != m_nMainTargetID )
                    {
                        _fAttackRate = 0.5f;
                    }
                }
                else
                {
                    _fAttackRate = m_fAreaDamageRate;
                }
                
                // The hit position includes the height correction, and the missile index comes
                // from the skill info.
                _cUnitManager.DamageProcess(_cMyUnit, _cTargetUnit, _vTargetPos + _vCorrectPos, 0.0f, m_bReProcess, CCollisionProcess.e_CollisionPart.BODY
                    , _fAttackRate, 0.0f, _sSkillInfo.nMissileIndex, m_nSkillID, 1.0f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE);

                if(m_bMissileEffect == true)
                {
                    CMissileManager _cMissileManager    = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                    stMissileInfo   _cMissileInfo       = _cMissileManager.GetMissileInfo(_sSkillInfo.nMissileIndex);

                    if(!string.IsNullOrEmpty(_cMissileInfo.m_EffectName))
                    {
                        _cUIManager.AddDamageFX(_cMissileInfo.m_EffectName, _vTargetPos + _vCorrectPos, _cMissileInfo.m_EffectSize, 0.0f, false, false);
                        _cSoundManager.AddPlay(_cMissileInfo.m_SoundEnd);
                    }
                }

                // From here on, every later target and every later pass is sent with the
                // re-process flag off.
                m_bReProcess = false;
            }
        }
    }
}
