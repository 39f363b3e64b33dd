/*
 * Fires a missile when the trigger starts. It looks up the trigger's target ID as a unit and
 * passes that unit, along with every stored constructor value, to CMissileManager.CreateMissile.
 * It keeps no state between frames and does nothing in Update or OnDestroy.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 미사일 생성(미사일 발사)
 * Date      : 2013.11.21
 ***********************************************************************************************/
public class CTriggerCreateMissile : CTrigger
{
    private Vector3     m_vStartPos;
    private int         m_nOwnerID; 
    private string      m_strMissilePath;
    private int         m_nMissileID;
    private float       m_fDelayTime;
    private string      m_strBoneName               = string.Empty;
    private Vector3     m_vPosOffset                = Vector3.zero;
    private Vector3     m_vRotOffset                = Vector3.zero;

    private CUnit.e_UnitType    m_eOwnerType        = CUnit.e_UnitType.user;

    private bool        m_bSummoned                 = false;

    private Vector3     m_vSummonPos                = Vector3.zero;

    /// <summary>
    /// When omitted, the optional arguments default to no bone name, zero offsets, a user owner, a
    /// zero summon position and a non-summoned missile.
    /// </summary>
    public CTriggerCreateMissile(float _fStartTime, float _fEndTime, int _nTargetID, Vector3 _vStartPos, int _nOwnerID, 
        string _strMissilePath, int _nMissileID, float _fDelayTime, string _strBoneName = "", Vector3 _vPosOffset = default(Vector3), 
        Vector3 vHitPos = default(Vector3), CUnit.e_UnitType _eOwnerType = CUnit.e_UnitType.user,  Vector3 _vSummonPos = default(Vector3), bool _bSummoned = false) : base(_fStartTime, _fEndTime, _nTargetID)
    {
        m_vStartPos         = _vStartPos;
        m_nOwnerID          = _nOwnerID;
        m_strMissilePath    = _strMissilePath;
        m_nMissileID        = _nMissileID;
        m_fDelayTime        = _fDelayTime;
        m_strBoneName       = _strBoneName;
        m_vPosOffset        = _vPosOffset;
        // The constructor parameter vHitPos is stored in m_vRotOffset and passed in the
        // rotation-offset position of CreateMissile.
        m_vRotOffset        = vHitPos;
        m_eOwnerType        = _eOwnerType;
        m_vSummonPos        = _vSummonPos;

        m_bSummoned         = _bSummoned;
    }

    /** 실제 작동 
        - 미사일 생성
        */
    public override void Start()
    {
        CMissileManager _cMissileManager    = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        CUnitManager    _cUnitManager       = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        // The target unit is looked up at start time, so the call sees whichever unit holds that
        // ID when the trigger fires.
        _cMissileManager.CreateMissile(_cUnitManager.GetUnit(m_iID), m_vStartPos, m_nOwnerID, m_strMissilePath, m_nMissileID, m_fDelayTime, m_strBoneName, 
            m_vPosOffset, m_vRotOffset, m_eOwnerType, m_vSummonPos, m_bSummoned);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
