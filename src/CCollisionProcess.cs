/*
 * Turns trigger contacts between unit parts, missiles and world colliders into damage, hit
 * effects, sounds and missile removal. SetUnit and SetMissile bind the owner, and EnableCollider
 * switches the component and its Collider on or off. EnableCollider can refuse through the
 * one-frame index list and the unit's deactivate flag. OnTriggerEnter branches on what was
 * touched: a plain collider (a missile hitting the world), another missile, or a unit's BODY part.
 * m_listHitInfo records everything already struck since the last EnableCollider or SetMissile
 * call. IsHit and AddHit use it so each unit, missile or named collider is processed only once per
 * activation.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCollisionProcess : MonoBehaviour
{
    /// <summary>
    /// One record of something already struck. Units and missiles are matched by m_iIdx (unit index
    /// or missile key), and plain colliders are matched by m_szBulletName, which holds the
    /// collider's name.
    /// </summary>
    public class cHitInfo
    {
        public enum e_Type
        {
            none = 0,
            unit = 1,
            missile,
            etc,
        };
        //------------------
        public e_Type m_eType;
        public int m_iIdx;
        public string m_szBulletName;
        public float m_fOccurTime;
        public byte m_byComboCount;
    };

    /// <summary>
    /// OnTriggerEnter accepts only BODY as the part being struck. It must be WEAPON on a
    /// missile-less attacker, and the other parts are picked afterwards by a ray test.
    /// </summary>
    public enum e_CollisionPart
    {
        BODY = 0,	//본체	
        HEAD,   	//머리	
        ARM,    	//팔	
        LEG,    	//다리	
        WEAK_POINT,	//약점	
        WEAPON,		//무기	
    };
    //------  
    public float m_fRadius = .1f;
    public e_CollisionPart m_eCollisionPart;
    /// <summary>
    /// Indexes that EnableCollider(true, index) accepts, but only while m_bEnable_OnOneFrame is
    /// set; see checkSwitch.
    /// </summary>
    public List<int> m_listEnable_OnOneFrame = new List<int>();
    public bool m_bEnableHit;
    public bool m_bEnable_OnOneFrame = false;
    /// <summary>
    /// These two values are read from the struck part, not the attacker, and passed to
    /// DamageProcess.
    /// </summary>
    public float m_fDamage_Up;
    public float m_fAttackRatio;
    public float afterEffectscale;      // 약점 링 두께
    //------ 
    CUnit m_UnitUser;
    CMissile m_MissileUser;
    /// <summary>
    /// Cleared on every EnableCollider and SetMissile call, so duplicate suppression lasts for one
    /// activation or one missile binding.
    /// </summary>
    List<cHitInfo> m_listHitInfo = new List<cHitInfo>();
    Vector3 m_v3Direction = Vector3.zero;
    /// <summary>
    /// Set through SetSkillIndex or taken from the bound missile's m_nIndex. Zero skips the player
    /// skill checks in OnTriggerEnter.
    /// </summary>
    int m_iSkillIndex;
    //------    
    public CUnit GetUnit() {
        return m_UnitUser;
    }

    //------
    public CMissile GetMissile() {
        return m_MissileUser;
    }

    //------
    public void EnableCollider(bool bEnable, int nIndex = 0)
    {
        m_listHitInfo.Clear();
        if (bEnable)
        {
            bEnable = checkSwitch(nIndex);
            enabled = false;
            if (GetComponent<Collider>() != null)
                GetComponent<Collider>().enabled = false;
        }
        enabled = bEnable;
        if (GetComponent<Collider>() != null)
            GetComponent<Collider>().enabled = bEnable;
        // A unit whose info has m_bDeactivateCollider keeps its own parts off. Colliders bound to
        // a missile are exempt.
        if (m_UnitUser != null && m_UnitUser.UnitInfo != null)
        {
            if (m_UnitUser.UnitInfo.m_bDeactivateCollider
                && m_MissileUser == null)
            {
                enabled = false;
                if (GetComponent<Collider>() != null)
                    GetComponent<Collider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Reports only the Collider's enabled flag, ignoring this component's own flag. It returns
    /// false when there is no Collider.
    /// </summary>
    public bool IsEnableCollider()
    {
        if (GetComponent<Collider>() != null)
            return GetComponent<Collider>().enabled;
        else
            return false;
    }

    public void SetSkillIndex(int nIndex)
    {
        m_iSkillIndex = nIndex;
    }

    public int GetSkillIndex()
    {
        return m_iSkillIndex;
    }

    void Start()
    {

    }

    public void Update()
    {
        
    }
    
    /// <summary>
    /// Every rejected case returns false, and true means damage was applied or a unit type outside
    /// the switch was touched. The order of checks matters: duplicate hits are recorded before the
    /// branches that may later return early.
    /// </summary>
    bool OnTriggerEnter( Collider other )
    {        
        //--------------        
        if (other == null)
            return false;
        //--------------
        CCollisionProcess pTarget = (CCollisionProcess)other.GetComponent(typeof(CCollisionProcess));
        //--------------
        if (pTarget == null)
        {
            // Items never cause hits.
            CItem pItem = (CItem)other.GetComponent(typeof(CItem));
            if (pItem != null)
                return false;
            //----------
            //원본과 충돌난 객체가 모두 null 체크도 마쳤기 때문에 미싸일이면 거물충돌
            if (m_MissileUser != null)
            {
                // A missile ignores world contact until one frame past its m_fOnTriggerAllow time.
                if (Time.time < m_MissileUser.m_fOnTriggerAllow + Time.deltaTime)
                    return false;
                //------------------------
                //----------
                if (IsHit(cHitInfo.e_Type.etc, 0, other.name))
                    return false;
                // The contact is recorded before the skill 105/106 check below, so those skills
                // also ignore later touches of the same collider.
                AddHit(cHitInfo.e_Type.etc, 0, other.name);
                //--------------
                CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);

                //-------------------
                if (m_UnitUser != null)
                {
                    // For a user's skills 105 and 106, a world hit produces no effect and does not
                    // remove the missile.
                    if (m_UnitUser.UnitType == CUnit.e_UnitType.user)
                    {
                        if (m_iSkillIndex == 105 || m_iSkillIndex == 106)
                            return false;
                    }
                }

                pUIManager.AddDamageFX(m_MissileUser.m_MDInfo.m_vTargetPos, m_MissileUser.m_Position, m_MissileUser.m_MDInfo.m_fDamage);
                pSoundManager.AddPlay(m_MissileUser.m_MDInfo.m_iHitSoundIndex);
                //------------------------
                if (m_MissileUser.m_MDInfo.m_eDestroyType != stMissileInfo.e_Destroy.impossibleImmuneWall)
                {
                    //--------------
                    CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                    pMissileManager.RemoveMissile(m_MissileUser.m_Key);
                }                
            }
            //------
            return false;
        }

        //----------
        if (pTarget.m_MissileUser != null)//상대가 미싸일이면
        {
            //----------
            if (m_MissileUser == null)
                return false;
            //----------
            if (m_MissileUser.m_pUnit == null)
                return false;
            //----------
            if (pTarget.m_MissileUser.m_pUnit == null)
                return false;
            //----------
            if (pTarget.m_MissileUser.m_pUnit.UnitIndex == m_MissileUser.m_pUnit.UnitIndex)
                return false;

            //--------------
            CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            //--------------
            if (!pUnitManager.AttackAble(pTarget.m_MissileUser.m_pUnit, m_MissileUser.m_pUnit, false, true))
                return false;

            //------------------------            
            if (IsHit(cHitInfo.e_Type.missile, pTarget.m_MissileUser.m_Key, pTarget.m_MissileUser.m_MDInfo.m_strObjectName))
                return false;            
            AddHit(cHitInfo.e_Type.missile, pTarget.m_MissileUser.m_Key, pTarget.m_MissileUser.m_MDInfo.m_strObjectName);

            //------------------------            
            if (m_MissileUser.m_MDInfo.m_eDestroyType != stMissileInfo.e_Destroy.immuneMissile)
            {
                if (pTarget.m_MissileUser.m_MDInfo.m_eDestroyType != stMissileInfo.e_Destroy.immuneMissile)
                {
                    //--------------                
                    CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                    CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                    pUIManager.AddDamageFX(pTarget.m_MissileUser.m_MDInfo.m_vTargetPos, pTarget.m_MissileUser.m_Position, pTarget.m_MissileUser.m_MDInfo.m_fDamage);
                    pSoundManager.AddPlay(pTarget.m_MissileUser.m_MDInfo.m_iHitSoundIndex);                    
                    //----------
                    if (pTarget.m_MissileUser.m_MDInfo.m_eDestroyType == stMissileInfo.e_Destroy.possibleImmuneWall)
                    {
                        CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                        pMissileManager.RemoveMissile(pTarget.m_MissileUser.m_Key);
                    }                    
                    //--------------                
                    pUIManager.AddDamageFX(m_MissileUser.m_MDInfo.m_vTargetPos, m_MissileUser.m_Position, m_MissileUser.m_MDInfo.m_fDamage);
                    pSoundManager.AddPlay(m_MissileUser.m_MDInfo.m_iHitSoundIndex);                   
                    //----------
                    if (m_MissileUser.m_MDInfo.m_eDestroyType == stMissileInfo.e_Destroy.possibleImmuneWall)
                    {
                        CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                        pMissileManager.RemoveMissile(m_MissileUser.m_Key);
                    }                    
                }
            }
            //------
            return false;
        }

        //--------
        //상대가 유닛인지 판단....
        if (pTarget.m_UnitUser == null)
            return false;
        //-------------
        if (pTarget.m_eCollisionPart != e_CollisionPart.BODY)
            return false;
        //--------------
        //시작도 유닛이고 상대도 유닛이라면 
        if (m_MissileUser == null 
            && m_eCollisionPart != e_CollisionPart.WEAPON
            )
            return false;
        //-------
        if( m_MissileUser != null)
        {
            // Contacts from a missile the manager no longer holds are ignored.
            CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
            if (pMissileManager.GetMissile(m_MissileUser.m_Key) == null)
                return false;
        }
        //-------
        //상대가 유닛충돌이 불가능한 상대라면..
        if (m_UnitUser != null && pTarget.m_UnitUser != null)
        {
            if (!((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER)).AttackAble(m_UnitUser, pTarget.m_UnitUser, false, true))          
                return false;
        }

        //-------
        switch (pTarget.m_UnitUser.UnitType)
        {
            case CUnit.e_UnitType.user:
            case CUnit.e_UnitType.monster:
            case CUnit.e_UnitType.mercenary:
            case CUnit.e_UnitType.Object:
                //----------
                if (IsHit(cHitInfo.e_Type.unit, pTarget.m_UnitUser.UnitIndex, pTarget.m_UnitUser.Visual.m_fxRoot.name))
                    return false;                
                // Each unit index is hit once per activation.
                AddHit(cHitInfo.e_Type.unit, pTarget.m_UnitUser.UnitIndex, pTarget.m_UnitUser.Visual.m_fxRoot.name);

                // A silver arrow keeps flying while the hit count is below 1 + Value + Value2 ×
                // (level − 1). For example, with Value 2, Value2 1 and level 3 the limit is 5. The
                // list already includes this hit and counts every entry type, so hits one to four
                // keep the arrow and the fifth lets it be removed.
                bool bSilverArrow = false;
                if( m_UnitUser.UnitType == CUnit.e_UnitType.user )
                {
                    if( m_iSkillIndex != 0 )
                    {
                        CPlayerSkill pSkill = m_UnitUser.PlayerUnit.GetHavePlayerSkill(m_iSkillIndex);
                        if( pSkill != null )
                        {
                            if( pSkill.stSI.enumType == stSkillInfo.e_Type.silverArrow )
                            {
                                CSkillControl pSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
                                stSkillOption pSilverArrowOption = pSkillControl.GetSkillOption(stSkillOption.e_Type.silverArrow_penetrate);
                                //--------------
                                byte SilverArrowLevel = pSkill.equipSkill.GetOptionLevel(stSkillOption.e_Type.silverArrow_penetrate);
                                if( SilverArrowLevel != 0 )
                                {
                                    int num = 1 + ((int)pSilverArrowOption.Value + ((int)pSilverArrowOption.Value2 * (SilverArrowLevel - 1)));
                                    if( m_listHitInfo.Count < num )
                                        bSilverArrow = true;
                                }                                
                            }

                            if( pSkill.stSI.skill_index == 106 )
                            {
                                // Skill 106 keeps its hit monsters on the shared
                                // CPlayerSkillMultiShot, so a unit struck by one collider of that
                                // skill is skipped by every other collider that checks the same
                                // object.
                                CPlayerSkillMultiShot pMultiShot = (CPlayerSkillMultiShot)pSkill;
                                if( pMultiShot.IsHitMonster( pTarget.m_UnitUser.UnitIndex ) )
                                {
                                    return false;
                                }
                                else
                                {
                                    pMultiShot.AddHitMonster( pTarget.m_UnitUser.UnitIndex );
                                }
                            }
                        }
                    }                    
                }

                //--------------
                CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);

                //겅격성 타격 방향…
                Transform ObjTargetPoint = GetComponent<Collider>().transform;
                Ray RayTargetEnd = new Ray(GetComponent<Collider>().transform.position, transform.forward);

                if (m_MissileUser != null
                    && m_MissileUser.m_pUnit != null
                    && m_MissileUser.m_pUnit.Visual.m_dicSocket != null
                    && m_MissileUser.m_pUnit.Visual.m_dicSocket.ContainsKey(m_MissileUser.m_PositionType))
                {
                    ObjTargetPoint = m_MissileUser.m_pUnit.Visual.m_dicSocket[m_MissileUser.m_PositionType];
                    Vector3 v3Direction = (m_MissileUser.m_TargetPosition - ObjTargetPoint.position).normalized;
                    RayTargetEnd = new Ray(ObjTargetPoint.position, v3Direction);
                }                                

                // Each target part other than BODY and WEAPON is enabled through
                // EnableOnOneHitCollision and its bounds are tested against the ray. The first
                // part hit replaces pTarget, so the part type, m_fDamage_Up and m_fAttackRatio
                // come from it.
                for (int i = 0; i < pTarget.GetUnit().collisionList.Count; i++)
                {
                    if (pTarget.GetUnit().collisionList[i].m_eCollisionPart != CCollisionProcess.e_CollisionPart.BODY
                        && pTarget.GetUnit().collisionList[i].m_eCollisionPart != CCollisionProcess.e_CollisionPart.WEAPON)
                    {
                        pTarget.GetUnit().EnableOnOneHitCollision(pTarget.GetUnit().collisionList[i].m_eCollisionPart);
                        if (pTarget.GetUnit().collisionList[i].GetComponent<Collider>().bounds.IntersectRay(RayTargetEnd))
                        {
                            pTarget = pTarget.GetUnit().collisionList[i];                            
                            break;
                        }
                    }
                }
                
                // After the probe, the body is enabled again through EnableOnOneHitCollision.
                pTarget.GetUnit().EnableOnOneHitCollision(e_CollisionPart.BODY);//다시 본체로

                // Melee hits use combo index 0 and damage type NONE; missiles supply their own.
                int nComboIndex = 0;
                stMissileInfo.e_damageType eDamageType = stMissileInfo.e_damageType.NONE;
                if (m_MissileUser != null)
                {
                    nComboIndex = m_MissileUser.m_MDInfo.m_iComboOrder;
                    eDamageType = m_MissileUser.m_MDInfo.m_eDamageType;
                }

                //충돌된 정확한 위치…
                Vector3 v3_OnCollisonPoint = other.ClosestPointOnBounds(other.transform.position);

                // A nonzero m_v3Direction replaces the computed point.
                if (m_v3Direction != Vector3.zero)
                    v3_OnCollisonPoint = m_v3Direction;

               // An absolute y below half the target's height is raised to the unit's current y
               // plus half its height. For example, with height 2 and y 0.5, y becomes curPos.y +
               // 1.
               if (v3_OnCollisonPoint.y < pTarget.m_UnitUser.GetHeight() * 0.5f)
                    v3_OnCollisonPoint.y = pTarget.m_UnitUser.move.curPos.y + pTarget.m_UnitUser.GetHeight() * 0.5f;
                //---------
                //자기 타격값
                if(m_UnitUser.UnitType == CUnit.e_UnitType.user)
                    m_UnitUser.PlayerUnit.m_listHitUnitNum.Add(pTarget.m_UnitUser.UnitIndex);
                //---------
                CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                pUnitManager.DamageProcess(m_UnitUser, pTarget.m_UnitUser
                    , v3_OnCollisonPoint
                    , 0
                    , true
                    , pTarget.m_eCollisionPart
                    , pTarget.m_fDamage_Up
                    , pTarget.m_fAttackRatio
                    , nComboIndex
                    , m_iSkillIndex
                    , 1f
                    , CSingleton<CInput>.Instance.AutoFire
                    , eDamageType);

                if (m_MissileUser != null)
                {
                    // For "전격" missiles the effect value is damage × target height, capped at 10.
                    // For example, 3 × 4 = 12 is shown as 10.
                    if( m_MissileUser.m_MDInfo.m_strObjectName.Contains("전격") )
                    {
                        //전격 스킬
                        float fElectricalPower = m_MissileUser.m_MDInfo.m_fDamage * pTarget.m_UnitUser.GetHeight();

                        if( fElectricalPower > 10 )
                            fElectricalPower = 10;

                        pUIManager.AddDamageFX(m_MissileUser.m_MDInfo.m_vTargetPos, m_MissileUser.m_Position, fElectricalPower);
                    }
                    else if (!m_MissileUser.m_MDInfo.m_strObjectName.Contains("은화살"))
                    {
                        pUIManager.AddDamageFX(m_MissileUser.m_MDInfo.m_vTargetPos, m_MissileUser.m_Position, m_MissileUser.m_MDInfo.m_fDamage);
                    }                    

                    pSoundManager.AddPlay(m_MissileUser.m_MDInfo.m_iHitSoundIndex);

                    // A missile is removed only when it is no longer penetrating and its destroy
                    // type is possibleImmuneWall or immuneMissile.
                    if ( bSilverArrow == false )
                    {
                        if (m_MissileUser.m_MDInfo.m_eDestroyType == stMissileInfo.e_Destroy.possibleImmuneWall
                            || m_MissileUser.m_MDInfo.m_eDestroyType == stMissileInfo.e_Destroy.immuneMissile)
                        {
                            CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                            pMissileManager.RemoveMissile(m_MissileUser.m_Key);
                        }
                    }
                }
                
                return true;
        }

        // Unit types outside the switch return true without any damage.
        return true;
    }

    public void SetUnit( CUnit pUnit )
    {
        m_UnitUser = pUnit;
    }

    /// <summary>
    /// Rebinding clears the hit list. A null missile unbinds and keeps the previous skill index.
    /// </summary>
    public void SetMissile( CMissile pMissile )
    {        
        m_listHitInfo.Clear();
        //------        
        m_MissileUser = pMissile;
        //------
        if (pMissile == null)
            return;
        //------
        m_iSkillIndex = pMissile.m_nIndex;
    }

    /// <summary>
    /// Returns null when no CGamePlay instance exists.
    /// </summary>
    private CManager Manager(CManager.EManagerID eManagerID)
    {
        if (CSingletonMono<CGamePlay>.Instance == null)
            return null;

        return CSingletonMono<CGamePlay>.Instance.Manager(eManagerID);
    }

    //------------------중복된 타격 이벤트 방지
    public bool IsHit( cHitInfo.e_Type eType, int nIdx, string szBulletName)
    {
        cHitInfo pHitInfo = null;
        for( int i = 0 ; i < m_listHitInfo.Count ; i++)
        {
            pHitInfo = m_listHitInfo[i];
            if (pHitInfo == null)
                continue;
            //----------------------
            if (pHitInfo.m_eType == eType)
            {
                switch( eType )
                {
                    case cHitInfo.e_Type.unit:
                    case cHitInfo.e_Type.missile:

                        if (pHitInfo.m_iIdx == nIdx)
                        {
                            return true;
                        }
                        break;

                    case cHitInfo.e_Type.etc:
                        if(pHitInfo.m_szBulletName == szBulletName )
                        {
                            return true;
                        }
                        break;
                }
            }
        }
        return false;
    }
    //--------------------------
    void AddHit( cHitInfo.e_Type eType, int nIdx, string szBulletName)
    {
        // Each call appends a new entry, even if an identical one exists; callers check IsHit
        // first.
        cHitInfo pHitInfo = new cHitInfo();
        pHitInfo.m_eType = eType;
        pHitInfo.m_iIdx = nIdx;
        pHitInfo.m_szBulletName = szBulletName;
        pHitInfo.m_byComboCount++;

        m_listHitInfo.Add(pHitInfo);
    }


    //--------------------------
    bool checkSwitch(int nIndex)
    {
        if (!m_bEnable_OnOneFrame)
            return true;

        for (int i = 0; i < m_listEnable_OnOneFrame.Count; i++)
        {
            if (m_listEnable_OnOneFrame[i] == nIndex)
                return true;
        }

        return false;
    }

    public CDefine.e_STATE_COLLISION ࡴ = CDefine.e_STATE_COLLISION.none;
};
