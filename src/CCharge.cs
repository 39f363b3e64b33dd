/*
 * Keeps a particle effect circling a target transform and shows it only while the user's unit is
 * charged enough and not rolling. Start stores the effect's offset from m_ObjTarget, FixedUpdate
 * runs Orbit to turn that offset around m_v3Axis, and Update toggles rendering and emission.
 * m_UnitUser is shared between them: Orbit fetches it lazily from the unit manager, and Update
 * does nothing until it is set.
 */
using UnityEngine;

public class CCharge : MonoBehaviour
{
    //--------------------
    public Transform m_ObjTarget;
    //--------------------  
    public Vector3 m_v3Axis;
    public byte byIograditionAni;
    //--------------------  
    CUnit m_UnitUser;
    //--------------------    
    Vector3 m_v3Distance = Vector3.zero;
    //--------------------------------------------------------
    void Start()
    {
        // Without a target the offset stays zero and emission is left on; Update can still switch
        // it later.
        if (m_ObjTarget != null)
        {
            //--------------------------
            m_v3Distance = transform.position - m_ObjTarget.position;
            //--------------------------
            GetComponent<ParticleSystem>().enableEmission = false;
        }
    }
    //--------------------------------------------------------
    void Orbit()
    {
        // Orbit only runs while the game state is playing and the object has a ParticleSystem.
        if (GetComponent<ParticleSystem>() == null)
            return;
        //-------------------
        if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
            return;

        //-------------------
        if (m_UnitUser == null)
        {
            // The first fixed step that finds the user unit only stores it and returns, so
            // orbiting starts one step later.
            CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

            if (pUnitManager != null)
            {
                m_UnitUser = pUnitManager.GetUserUnit();
            }
            return;
        }
        //-------------------            
        transform.position = m_ObjTarget.position + m_v3Distance;
        transform.RotateAround(m_ObjTarget.position, m_v3Axis, 180 * Time.deltaTime);
        //-------------------
        m_v3Distance = transform.position - m_ObjTarget.position;
    }
    //--------------------------------------------------------
    void Update()
    {
        if (m_UnitUser == null)
            return;

        Renderer renderer = GetComponent<ParticleSystem>().GetComponent<Renderer>();

        // Hidden while the unit is in the Roll state or while m_bSubGaugeChargeCount is below
        // byIograditionAni. For example, with a threshold of 2 and a count of 1 the effect is off.
        bool bVisible = !(m_UnitUser.GetAnimState() == CAnimatorController.e_State.Roll) && !(m_UnitUser.PlayerUnit.m_bSubGaugeChargeCount < byIograditionAni);
        renderer.enabled = bVisible;
        GetComponent<ParticleSystem>().enableEmission = bVisible;
    }
    //--------------------------------------------------------
    void FixedUpdate()
    {
        Orbit();
    }
    //--------------------------------------------------------
    CManager Manager(CManager.EManagerID eManagerID)
    {
        // Returns null when no CGamePlay instance exists.
        if (CSingletonMono<CGamePlay>.Instance == null)
            return null;

        return CSingletonMono<CGamePlay>.Instance.Manager(eManagerID);
    }
};
