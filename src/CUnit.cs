/*
 * Represents one unit in play (the player's hero, a monster, a mercenary or a scene object) and
 * ties together its stats (m_UnitInfo), animator controller, nav agent, visuals and collision
 * processes. Once UnitType, AccountID and UnitInfo are assigned, InitUnit fills the starting stats
 * from the monster card, scaled by round on infinity maps. InitCollision then collects the
 * CCollisionProcess components under the visual's fx root into the list that every collision
 * helper scans. Input commands such as Attack, AttackReady, Roll and DashStart check unit-info
 * flags and the animator's current and input states, then move the animator on through
 * SetAnimState. Most movement and navigation calls forward to the monster animator and do nothing
 * for users or when that animator is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CUnit 
{
    private int             m_unitIndex;        // 유닛 인덱스 (유저 or 몬스터)
    /// <summary>
    /// Account used by InitUnit to find the owning CUser for user units, so it must be assigned
    /// before InitUnit runs.
    /// </summary>
    private long            m_accountID = 0;

    /// <summary>
    /// Resolved in InitUnit only for user units; stays null for every other unit type.
    /// </summary>
    private CUser           m_User;             // 유저
    /// <summary>
    /// Holds the stats and state flags (bHit, bLimitActive, IsLodState and so on); PlayerUnit and
    /// MonsterUnit are typed views of this same object.
    /// </summary>
    private CUnitInfo       m_UnitInfo;
    /// <summary>
    /// Read by most state checks without a null test (Attack, AttackReady, DashStart and the
    /// others), so it must be assigned before any input command runs.
    /// </summary>
    private CAnimatorController m_AnimatorController;
    /// <summary>
    /// Read only by the private height and radius helpers, which fall back to 0 when it is null.
    /// </summary>
    private NavMeshAgent    m_NavMeshAgent;

    private bool            m_bCollisionEnable;
    private bool            m_bDie = false;

    private short           m_LodLevel;
    private e_UnitType      m_UnitType;
    public  short           m_iForcePower = 0;
    public  bool            b_FirstNetwork = false;    // 첫 동기화 대기

    private CVisual         m_LodVisual;
    private CMove           m_Move;
    private float           m_fAttackTimeNow = 0.0f;
    /// <summary>
    /// Length of the current attack motion; Attack compares 40% and 60% of it against the progress
    /// value to decide whether a combo step plays now, is buffered, or is ignored.
    /// </summary>
    public  float           m_fAttackTimeMax = 0.0f;
    /// <summary>
    /// Multiplied by the user animator's speed in Attack to get the progress value checked against
    /// m_fAttackTimeMax.
    /// </summary>
    public  float           m_fCurrentMotionSpeed;

    private CVisual         m_Visual;
    private CVisual         m_weak_point_ring_visual;
    
    

    /// <summary>
    /// Emptied in OnDestroy; nothing else in this class adds to it or reads it.
    /// </summary>
    public List<CTriggerAfterEffect.cAfterEffect> AfterEffectList = new List<CTriggerAfterEffect.cAfterEffect>();
    /// <summary>
    /// Rebuilt by InitCollision, which clears it first. All collision queries and toggles scan it
    /// in order, so where two processes share a part, the first one wins for single-result lookups.
    /// </summary>
    protected List<CCollisionProcess> m_CollisionList = new List<CCollisionProcess>();

    /// <summary>
    /// Tears the unit down: it drops the movement object and ring visual and, for monsters, clears
    /// the monster skills. It then releases and nulls m_UnitInfo and empties the after-effect list.
    /// </summary>
    public void OnDestroy() 
    {
        m_Move          = null;

        m_weak_point_ring_visual = null;
        
        // MonsterUnit reads m_UnitInfo, so the skill clear has to run before m_UnitInfo is nulled
        // below.
        if( m_UnitType == e_UnitType.monster )
        {
            MonsterUnit.ClearMonsterSkill();
        }

        // Requires m_UnitInfo to be set. After this step m_UnitInfo is null, and any later member
        // that reads it without a check will find null.
        m_UnitInfo.OnDestroy();
        m_UnitInfo =null;
        AfterEffectList.Clear(); 
    }

    // 접근자
    public int UnitIndex        {   get { return m_unitIndex;   }  
                                    set { m_unitIndex = value;  }   
                                }
    public long AccountID        {  get { return m_accountID;   }  
                                    set { m_accountID = value;  }   
                                }
    public short LodLevel        {  get { return m_LodLevel;   }  
                                    set { m_LodLevel = value;  }   
                                }

    /// <summary>
    /// Builds a new CMove and sets starting values by unit type. UnitType and UnitInfo (and
    /// AccountID for users) must already be set. Npc and Pet fall to the default case and get no
    /// stats here.
    /// </summary>
    public void InitUnit()
    {
        m_Move = new CMove();

        switch (m_UnitType)
        {
            case e_UnitType.user:
                {
                    // The user control owns the CUser objects; GetUser may return null, in which
                    // case only the stat reset is skipped and m_User stays null.
                    CUserControl ctrUser = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);
                    m_User = ctrUser.GetUser(m_accountID);

                    if ( m_User != null ) 
                        m_User.eUserInfo.mainHero.ResetStatsPoint();
                }
                break;
            case e_UnitType.monster:
            case e_UnitType.mercenary:
            case e_UnitType.Object:
                {
                    // The current map's type decides whether card stats are scaled by the map
                    // manager's round.
                    CMapControl ctrMap = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                    stMapInfo info = ctrMap.GetMapInfo(CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);

                    // On infinity maps HP and attack grow with the round. Example: heal 100, round
                    // 3, GetInfinityHP 0.1 gives 100 + 100 * 3 * 0.1 = 130.
                    if (info.eMapType == stMapInfo.e_Type.infinity)
                    {
                        // When no CGamePlay instance exists on an infinity map, none of the
                        // branches below run, so HP and attack keep whatever m_UnitInfo already
                        // held.
                        if (CSingletonMono<CGamePlay>.Instance != null)
                        {
                            CMapManager mgrMAP = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
                            // Cards whose animNum is 1 or 8 skip the round scaling and take the
                            // plain card values from the else branch.
                            if (cardInfo.animNum != 1 && cardInfo.animNum != 8)
                            {
                                
                                float fHP = cardInfo.heal + cardInfo.heal * mgrMAP.GetRound() * mgrMAP.GetInfinityHP();

                                // Max HP and current HP start equal, so the unit spawns at full
                                // health.
                                m_UnitInfo.fMaxHP = m_UnitInfo.fHp = fHP;
                                m_UnitInfo.AttackPoint = cardInfo.att + cardInfo.att * mgrMAP.GetRound() * mgrMAP.GetInfinityAttack();
                            }
                            else
                            {
                                float fHP = cardInfo.heal;

                                m_UnitInfo.fMaxHP = m_UnitInfo.fHp = fHP;
                                m_UnitInfo.AttackPoint = cardInfo.att;
                            }
                            
                        }
                    }
                    else
                    {
                        // Non-infinity maps use the card values unchanged.
                        float fHP = cardInfo.heal;

                        m_UnitInfo.fMaxHP = m_UnitInfo.fHp = fHP;
                        m_UnitInfo.AttackPoint = cardInfo.att;
                    } 




                    // Defence and speeds are taken from the card on every map type and are never
                    // round-scaled.
                    m_UnitInfo.fDefence = cardInfo.def;

                    // Written through MonsterUnit, which is an 'as' cast of m_UnitInfo and is null
                    // when the info is not a CMonsterInfo.
                    MonsterUnit.MovementSpeed = cardInfo.movespeed_m_s;
                    MonsterUnit.MovementRunSpeed = cardInfo.multiple_move_speed;

                }
                break;
            default:
                break;
        }

        
    }

    public CUser User
    {
        get { return m_User; }
        set { m_User = value; }
    }
    public CUnitInfo UnitInfo
    {
        get { return m_UnitInfo; }
        set { m_UnitInfo = value; }
    }
    /// <summary>
    /// A safe cast that yields null when m_UnitInfo is not a CPlayerInfo (for example, on
    /// monsters).
    /// </summary>
    public CPlayerInfo PlayerUnit
    {
        get { return m_UnitInfo as CPlayerInfo; }
    }
    /// <summary>
    /// A safe cast that yields null when m_UnitInfo is not a CMonsterInfo.
    /// </summary>
    public CMonsterInfo MonsterUnit
    {
        get { return m_UnitInfo as CMonsterInfo; }
    }
    public CAnimatorController AnimatorController   {   get { return m_AnimatorController;  }  
                                                        set { m_AnimatorController = value; }   
                                                    }
    public NavMeshAgent NavMeshAgent                {   get { return m_NavMeshAgent;   }  
                                                        set { m_NavMeshAgent = value;  }   
                                                    }
    /// <summary>
    /// Null when the controller is not a CAnimatorUser; the user-only forwarding methods below use
    /// this as their guard.
    /// </summary>
    public CAnimatorUser GetAnimatorUser()
    {
        return m_AnimatorController as CAnimatorUser;
    }
    /// <summary>
    /// Null when the controller is not a CAnimatorMonster; the monster forwarding methods use this
    /// as their guard.
    /// </summary>
    public CAnimatorMonster GetAnimatorMonster()
    {
        return m_AnimatorController as CAnimatorMonster;
    }
    /// <summary>
    /// Each read returns either the player's character info or, for non-users and units without
    /// player info, a newly built default value, so it never returns null.
    /// </summary>
    public stCharacterInfo characterInfo
    {
        get
        {
            if (m_UnitType == e_UnitType.user && (PlayerUnit != null))
                return PlayerUnit.m_stCI;
            else
                return new stCharacterInfo();
        }
    }
    /// <summary>
    /// Each access evaluates the getter again. For users, or when no monster info exists, it
    /// returns a newly built stCardInfo, which leaves fields such as model_size and WK_uiSize at
    /// their defaults.
    /// </summary>
    public stCardInfo cardInfo
    {
        get
        {
            if ((m_UnitType != e_UnitType.user) && (MonsterUnit != null))
                return MonsterUnit.monsterCardInfo;
            else
                return new stCardInfo();
        }
    }
    public CVisual Visual                           {   get { return m_Visual; } set { m_Visual = value; }   }
    public CVisual LodVisual                        {   get { return m_LodVisual; } set { m_LodVisual = value; }   }
    public CMove move                               {   get { return m_Move; }  set { m_Move = value; }     }
    public bool collisionEnable                     {   get { return m_bCollisionEnable; }  set { m_bCollisionEnable = value; } }
    public CVisual weak_point_ring_visual           { get { return m_weak_point_ring_visual; } set { m_weak_point_ring_visual = value; } }
    public e_UnitType UnitType                      {   get { return m_UnitType; }  set { m_UnitType = value; }     }
    public bool die                                 {   get { return m_bDie; }  set { m_bDie = value; }     }
    public float attackTimeNow                      {   get { return m_fAttackTimeNow; }    set { m_fAttackTimeNow = value; }
                                                    }
    public List<CCollisionProcess> collisionList    {   get { return m_CollisionList; } }

    /// <summary>
    /// Only InitCollision calls this, and only after binding the process to this unit.
    /// </summary>
    private void AddCollisionProcess(CCollisionProcess process)
    {
        m_CollisionList.Add(process);
    }

    /// <summary>
    /// Applies the toggle to every process whose part matches, not only the first; iState is passed
    /// through unchanged.
    /// </summary>
    public void EnableCollision(CCollisionProcess.e_CollisionPart eBody, bool bEnable, int iState = 0)
    {
        for( int i = 0 ; i < m_CollisionList.Count ; i++ )
        {
            if( m_CollisionList[i].m_eCollisionPart == eBody )
            {
                m_CollisionList[i].EnableCollider(bEnable, iState); 
            }
        }
    }

    /// <summary>
    /// Reports the state of the first matching part only; returns false when no process has that
    /// part.
    /// </summary>
    public bool IsEnableCollision(CCollisionProcess.e_CollisionPart eBody)
    {
        for (int i = 0; i < m_CollisionList.Count; i++)
        {
            if (m_CollisionList[i].m_eCollisionPart == eBody)
            {
                return m_CollisionList[i].IsEnableCollider();
            }
        }

        return false;
    }

    /// <summary>
    /// Linear search returning the first process with the given part, or null when none matches.
    /// </summary>
    public CCollisionProcess GetCCollisionProcess(CCollisionProcess.e_CollisionPart ePart)
    {
        for( int i = 0 ; i < m_CollisionList.Count ; i++ )
        {
            if( m_CollisionList[i].m_eCollisionPart == ePart )
            {
                return m_CollisionList[i];
            }
        }
        
        return null;
    }

    /// <summary>
    /// Matches on the component's object name; with duplicate names the earliest registered one is
    /// returned.
    /// </summary>
    public CCollisionProcess GetCCollisionProcess(string strName)
    {
        for (int i = 0; i < m_CollisionList.Count; i++)
        {
            if ( m_CollisionList[i].name == strName )
            {
                return m_CollisionList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Makes eBody the only active hit part: matching parts are enabled, and every other part is
    /// disabled except WEAPON parts, which keep their current state.
    /// </summary>
    public void EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart eBody)
    {
        for (int i = 0; i < m_CollisionList.Count; i++)
        {
            if (m_CollisionList[i].m_eCollisionPart == eBody )
            {
                m_CollisionList[i].EnableCollider(true, 0);  
            }
            else if( m_CollisionList[i].m_eCollisionPart != CCollisionProcess.e_CollisionPart.WEAPON )
            {
                m_CollisionList[i].EnableCollider(false, 0);   
            }
        }
    }

    /// <summary>
    /// Every registered process, weapons included, gets the same setting with state 0.
    /// </summary>
    public void EnableAllCollision(bool bEnable)
    {
        for (int i = 0; i < m_CollisionList.Count; i++)
        {
            m_CollisionList[i].EnableCollider(bEnable, 0);  
        }
    }

    /// <summary>
    /// Gives the skill index to every process of the given part, so all weapon colliders, for
    /// example, report the same skill.
    /// </summary>
    public void SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart eBody, int nSkillIndex)
    {
        for (int i = 0; i < m_CollisionList.Count; i++)
        {
            if (m_CollisionList[i].m_eCollisionPart == eBody)
            {
                m_CollisionList[i].SetSkillIndex(nSkillIndex);
            }
        }
    }

    /// <summary>
    /// Needs m_Visual and its m_fxRoot to be set, since the search starts from that root. It passes
    /// true to GetComponentsInChildren, so processes on inactive children are included.
    /// </summary>
    public void InitCollision()
    {
        m_CollisionList.Clear();

        CCameraManager  cameraMgr = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

        GameObject gameObjUnit = null;
        List<CCollisionProcess> list = new List<CCollisionProcess>();

        gameObjUnit = m_Visual.m_fxRoot;


        CCollisionProcess[] colProcess = gameObjUnit.GetComponentsInChildren<CCollisionProcess>(true);
        list.AddRange(colProcess);

        // For users, every non-weapon part is merged into BODY and any damage bonus on the
        // collider is zeroed, so a hit on the player body counts the same anywhere.
        if (m_UnitType == e_UnitType.user)
        {
            foreach (CCollisionProcess col in list)
            {
                if (col.m_eCollisionPart != CCollisionProcess.e_CollisionPart.WEAPON)
                {
                    col.m_eCollisionPart = CCollisionProcess.e_CollisionPart.BODY;
                }
                col.m_fDamage_Up = 0f;
            }
        }

        // Each process is bound to this unit with no missile and registered in m_CollisionList, in
        // the order Unity returns the children.
        foreach (CCollisionProcess col in list)
        {
            if (col.m_eCollisionPart == CCollisionProcess.e_CollisionPart.WEAK_POINT)
            { 
                col.m_eCollisionPart = CCollisionProcess.e_CollisionPart.BODY;
            }


            col.SetUnit(this);
            col.SetMissile(null);
            AddCollisionProcess(col);


            if (col.m_eCollisionPart == CCollisionProcess.e_CollisionPart.WEAK_POINT)
            {
                UISprite ui_sprite_weak_point = (UISprite)col.gameObject.GetComponentInChildren(typeof(UISprite));

                if (ui_sprite_weak_point == null)
                {
                    Object weakpoint_set_obj = ResourceSwitcher.Load("Prefabs/UI/ring_weak_point_set");
                    GameObject weakpoint_set_instance = (GameObject)GameObject.Instantiate(weakpoint_set_obj);

                    if (weakpoint_set_instance.GetComponent(typeof(UIPanel)) == null)
                    {
                        weakpoint_set_instance.AddComponent(typeof(UIPanel));
                    }

                    weakpoint_set_instance.transform.parent = col.gameObject.transform;
                    weakpoint_set_instance.transform.localPosition = Vector3.zero;
                    weakpoint_set_instance.transform.localRotation = Quaternion.identity;

                    if(cardInfo.WK_uiSize != 0)
                    {
                        weakpoint_set_instance.transform.localScale = Vector3.one * cardInfo.WK_uiSize;
                    }
                    else
                    {
                        weakpoint_set_instance.transform.localScale = Vector3.one;
                    }

                    float afterEffectscaleValue = col.afterEffectscale;

                    if (afterEffectscaleValue <= 0f) afterEffectscaleValue = 0.10f;

                    weakpoint_set_instance.transform.localScale = new Vector3(weakpoint_set_instance.transform.localScale.x, weakpoint_set_instance.transform.localScale.y, afterEffectscaleValue);



                    CRotationToCamera rot_to_cam = (CRotationToCamera)weakpoint_set_instance.GetComponent(typeof(CRotationToCamera));

                    if (rot_to_cam == null)
                    {
                        rot_to_cam = (CRotationToCamera)weakpoint_set_instance.AddComponent(typeof(CRotationToCamera));

                        rot_to_cam.m_Camera = cameraMgr.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN);
                    }

                    ui_sprite_weak_point = (UISprite)weakpoint_set_instance.GetComponentInChildren(typeof(UISprite));

                    ui_sprite_weak_point.enabled = false;
                }
            }
        }

        // Leaves only BODY active at start: the first call disables all parts except weapons, and
        // the second then turns the weapons off too.
        EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart.BODY);
        EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false, 0);
    }

    /// <summary>
    /// Shows or hides every UISprite under each WEAK_POINT process's object; sprites under other
    /// parts are not touched.
    /// </summary>
    public void EnableWeekPoint(bool bEnable)
    {
        for (int i = 0; i < m_CollisionList.Count; i++)
        {
            if (m_CollisionList[i].m_eCollisionPart == CCollisionProcess.e_CollisionPart.WEAK_POINT)
            {
                CCollisionProcess col = m_CollisionList[i];

                if (col == null) continue;

                Component[] comps = col.gameObject.GetComponentsInChildren(typeof(UISprite));

                for (int j = 0; j < comps.Length; j++)
                {
                    UISprite ui_sprite_weak_point = (UISprite)comps[j];

                    ui_sprite_weak_point.enabled = bEnable;
                }
            }
        }
    }

    /// <summary>
    /// Every state change requested by the commands below goes through here, and it does nothing
    /// while no controller is assigned.
    /// </summary>
    public void SetAnimState(int iStateIndex, bool bReplay = false)
    {
        if (m_AnimatorController == null) return;

        m_AnimatorController.SetAnimState(iStateIndex, bReplay);
    }

    public void SetAnimSubState(float faniSubState)
    {
        if (m_AnimatorController == null) return;

        m_AnimatorController.SetAnimSubState(faniSubState);
    }

    /// <summary>
    /// Returns 0 with no controller. Roll divides by this value to size its fade duration.
    /// </summary>
    public float GetAnimSpeed()
    {
        if (m_AnimatorController == null)
            return 0f;

        return m_AnimatorController.GetSpeed();
    }

    /// <summary>
    /// Forwarded only for user animators; on monsters these movement parameter setters do nothing.
    /// </summary>
    public void SetMoveSpeed(float moveSpeed)
    {
        if (GetAnimatorUser() == null) return;

        GetAnimatorUser().SetMoveSpeed(moveSpeed);
    }

    public void SetMoveX(float moveX)
    {
        if (GetAnimatorUser() == null) return;

        GetAnimatorUser().SetMoveX(moveX);
    }

    public void SetMoveZ(float moveZ)
    {
        if (GetAnimatorUser() == null) return;

        GetAnimatorUser().SetMoveZ(moveZ);
    }

    /// <summary>
    /// anistate defaults to None; ChangeStatsMonster uses None on the monster counterpart after a
    /// speed change.
    /// </summary>
    public void SetUserCurrentMotionSpeed(CAnimatorController.e_State anistate = CAnimatorController.e_State.None)
    {
        if (GetAnimatorUser() == null) return;

        GetAnimatorUser().SetUserCurrentMotionSpeed(anistate);
    }

    public void SetMonsterCurrentMotionSpeed(CAnimatorController.e_State anistate = CAnimatorController.e_State.None)
    {
        if (GetAnimatorMonster() == null) return;

        GetAnimatorMonster().SetMonsterCurrentMotionSpeed(anistate);
    }

    public void SetAnimSpeed(float anispeed)
    {
        if (m_AnimatorController == null) return;

        m_AnimatorController.SetSpeed(anispeed);
    }

    /// <summary>
    /// Returns Vector3.zero when the unit has no monster animator, which callers cannot tell apart
    /// from a real destination at the origin.
    /// </summary>
    public Vector3 GetDestination()
    {
        if (GetAnimatorMonster() == null) { return Vector3.zero; }

        return GetAnimatorMonster().GetDestination();
    }

    /// <summary>
    /// Users never receive nav destinations; the call is ignored for them and for units without a
    /// monster animator.
    /// </summary>
    public void SetDestination(Vector3 vecDestination)
    {
        if (UnitType == CUnit.e_UnitType.user) return;

        if (GetAnimatorMonster() == null) { return; }

        GetAnimatorMonster().SetDestination(vecDestination);
    }

    /// <summary>
    /// Turns the visual to face from start toward target on the horizontal plane only. Example:
    /// start (0,0,0) and target (1,0,1) give yaw 45°, and pitch and roll are forced to 0. When
    /// start equals target there is no direction, so identity is returned and the visual keeps its
    /// rotation.
    /// </summary>
    public Quaternion SetTargetRotation( Vector3 start, Vector3 target)
    {
        if( m_Visual == null )
        {
            return Quaternion.identity;
        }

        if( m_Visual.m_fxRoot == null )
        {
            return Quaternion.identity;
        }

        if( target - start == Vector3.zero )
        {
            return Quaternion.identity;
        }
        Vector3 euler ;
        Quaternion rotation = Quaternion.LookRotation(target-start);
        euler = rotation.eulerAngles;
        euler.x = euler.z = 0;
        m_Visual.m_fxTransform.rotation = Quaternion.Euler(euler);
        
        return m_Visual.m_fxTransform.rotation;
    }

    /// <summary>
    /// Like the other nav getters, returns 0 when there is no monster animator.
    /// </summary>
    public float GetStoppingDistance()
    {
        if (GetAnimatorMonster() == null) { return 0.0f; }

        return GetAnimatorMonster().GetStoppingDistance();
    }

    public void SetStoppingDistance(float fDistance)
    {
        if (UnitType == CUnit.e_UnitType.user) return;

        if (GetAnimatorMonster() == null) { return; }

        GetAnimatorMonster().SetStoppingDistance(fDistance);
    }

    public float GetAcceleration()
    {
        if (GetAnimatorMonster() == null) { return 0.0f; }

        return GetAnimatorMonster().GetAcceleration();
    }

    public void SetAcceleration(float fV)
    {
        GetAnimatorMonster().SetAcceleration(fV);
    }

    public float GetAngularSpeed()
    {
        if (GetAnimatorMonster() == null) { return 0.0f; }

        return GetAnimatorMonster().GetAngularSpeed();
    }

    public void SetAngularSpeed(float fMaxAngularSpeed)
    {
        GetAnimatorMonster().SetAngularSpeed(fMaxAngularSpeed);
    }

    /// <summary>
    /// Returns 0 for users and for units without an agent; GetHeight then falls back to its
    /// default.
    /// </summary>
    private float GetNavMeshAgentHeight()
    {
        if (UnitType == CUnit.e_UnitType.user) return 0.0f;

        if (m_NavMeshAgent == null) return 0.0f;

        return m_NavMeshAgent.height;
    }

    private float GetNavMeshAgentRadius()
    {
        if (UnitType == CUnit.e_UnitType.user) return 0.0f;

        if (m_NavMeshAgent == null) return 0.0f;

        return m_NavMeshAgent.radius;
    }

    /// <summary>
    /// Speed comes from the monster animator rather than from m_NavMeshAgent directly.
    /// </summary>
    public float GetNavMeshAgentSpeed()
    {
        if (GetAnimatorMonster() == null) { return 0.0f; }

        return GetAnimatorMonster().GetNavMeshAgentSpeed();
    }

    public void SetNavMeshAgentSpeed(float fSpeed)
    {
        if (GetAnimatorMonster() == null) { return; }

        GetAnimatorMonster().SetNavMeshAgentSpeed(fSpeed);
    }

    /// <summary>
    /// Reports false for users and for units without a monster animator, and otherwise whatever the
    /// monster animator reports.
    /// </summary>
    public bool NavMeshAgentEnable()
    {
        if (UnitType == CUnit.e_UnitType.user) return false;

        if (GetAnimatorMonster() == null) { return false; }

        return GetAnimatorMonster().NavMeshAgentEnable();
    }

    public void NavMeshAgentEnable(bool enable)
    {
        if (UnitType == CUnit.e_UnitType.user) return;

        if (GetAnimatorMonster() == null) { return; }

        GetAnimatorMonster().NavMeshAgentEnable(enable);
    }

    public void SetNavStopPosition(Vector3 stopPosition)
    {
        if (UnitType == CUnit.e_UnitType.user) return;

        if (GetAnimatorMonster() == null) { return; }

        GetAnimatorMonster().SetNavStopPosition(stopPosition);
    }

    public void SetNavStopRotation(Quaternion stopRotation)
    {
        if (UnitType == CUnit.e_UnitType.user) return;

        if (GetAnimatorMonster() == null) { return; }

        GetAnimatorMonster().SetNavStopRotation(stopRotation);
    }

    /// <summary>
    /// Monsters do not start walking while a hit is in progress or a forced state is set, so those
    /// states are not cut short.
    /// </summary>
    public void Walk(bool bReload = false)
    {
        if (UnitType == CUnit.e_UnitType.user) return;

        if (GetAnimatorMonster() == null) { return; }

        if (UnitInfo.bHit) { return; }


        if (UnitInfo.isForseState) { return; }

        GetAnimatorMonster().Walk(bReload);
    }

    /// <summary>
    /// Uses the same guards as Walk: users, missing monster animator, hit and forced state all
    /// block the call.
    /// </summary>
    public void Idle(bool bReload = false)
    {
        if (UnitType == CUnit.e_UnitType.user) return;

        if (GetAnimatorMonster() == null) { return; }

        if (UnitInfo.bHit) { return; }

        if (UnitInfo.isForseState) { return; }

        GetAnimatorMonster().Idle(bReload);
    }

    public void AnimatorMonsterStart()
    {
        if (UnitType == CUnit.e_UnitType.user) return;

        if (GetAnimatorMonster() == null) { return; }

        GetAnimatorMonster().Start();
    }

    /// <summary>
    /// Each stat is set to its card base value times fValue, so repeated calls do not stack. For
    /// example, att 50 with 1.2 gives 60, and a later call with 1.0 restores 50.
    /// </summary>
    public void ChangeStatsMonster( stMonsterSkill.e_Stats eStats, float fValue )
    {
        switch( eStats )
        {
            case stMonsterSkill.e_Stats.attack:
            {
                MonsterUnit.AttackPoint = MonsterUnit.monsterCardInfo.att * fValue;
            }
            break;
            case stMonsterSkill.e_Stats.defence:
            {
                MonsterUnit.fDefence = MonsterUnit.monsterCardInfo.def * fValue;
            }
            break;
            // A rise in max HP raises current HP by the same amount, and a fall clamps it.
            // Example: heal 100 and fValue 1.5 take max from 100 to 150 and HP from 80 to 130;
            // fValue 0.5 takes max to 50 and clamps HP 80 to 50.
            case stMonsterSkill.e_Stats.maxHP:
            {
                float prevMaxHP = UnitInfo.fMaxHP;
                UnitInfo.fMaxHP = MonsterUnit.monsterCardInfo.heal*fValue;

                // MaxHP가 증가하면 HP도 증가해 줘본다.
                if( prevMaxHP < UnitInfo.fMaxHP )
                {
                    MonsterUnit.fHp += UnitInfo.fMaxHP-prevMaxHP;
                }

                if( UnitInfo.fMaxHP < MonsterUnit.fHp )
                {
                    MonsterUnit.fHp = UnitInfo.fMaxHP;
                }
            }
            break;
            case stMonsterSkill.e_Stats.speedMS:
            {
                // After a speed change the monster animator recomputes its motion speed so the
                // animation matches the new movement speed.
                MonsterUnit.MovementSpeed = MonsterUnit.monsterCardInfo.movespeed_m_s * fValue;
                SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.None);
            }
            break;
            case stMonsterSkill.e_Stats.runSpeedMS:
            {
                MonsterUnit.MovementRunSpeed = MonsterUnit.monsterCardInfo.multiple_move_speed * fValue;
                SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.None);
            }

            break;
        }
    }


    /// <summary>
    /// Agent height is scaled by model_size when model_size is non-zero, with 1.5 as the fallback
    /// when the result is 0. Example: height 2 and model_size 1.5 give 3. Users always get 1.5,
    /// because the agent helper returns 0 for them.
    /// </summary>
    public float GetHeight()
    {
        float h = GetNavMeshAgentHeight();

        if ( cardInfo.model_size != 0.0f )
        {
            h *= cardInfo.model_size;
        }

        if (h == 0)
        {
            h =  1.5f;
        }

        return h;
    }

    /// <summary>
    /// Works like GetHeight, but with the agent radius and a fallback of 1.0.
    /// </summary>
    public float GetRadius()
    {
        float r =  GetNavMeshAgentRadius();

        if ( cardInfo.model_size != 0.0f )
        {
            r *= cardInfo.model_size;
        }

        if (r == 0)
        {
            r =  1.0f;
        }

        return r;
    }

    /// <summary>
    /// A height of 2.0 or more counts as big. A user's fallback of 1.5 is never big, while an agent
    /// height of 1.2 with model_size 2 gives 2.4, which is.
    /// </summary>
    public bool IsBigMonster()
    {
        float height = GetHeight();
        float small_height = 2.0f;

        if ( small_height <= height)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts a dash toward the nearest enemy when the unit is idle or running and no roll, reload
    /// or attack-press input is pending. On success it stores the target's UnitIndex in
    /// dashMonsterUID and returns true.
    /// </summary>
    public bool DashStart()
    {
        if ( m_UnitInfo == null ) { return false; }

        if ( m_UnitInfo.bLimitActive ) { return false; }

        if ( m_UnitInfo.IsLodState ) { return false; }

        if ( m_AnimatorController.GetInputState() == CAnimatorController.e_State.Roll ) { return false; }

        if ( m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload ) { return false; }

        if ( m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress ) { return false; }

        CAnimatorController.e_State curState = GetAnimState();
        if ( curState == CAnimatorController.e_State.Attack ) { return false; ; }

        if( curState == CAnimatorController.e_State.Idle ||
            curState == CAnimatorController.e_State.Run )
        {
            CUnitManager unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            CUnit monster = unitMgr.SearchToNearestEnemy(this, false, true);
            
            if( monster != null )
            {
                // The distance is measured from the unit manager's user unit, not from this unit.
                // It must be strictly between 1.5 and that user's dashApplyMaxDistance; for
                // example, with a maximum of 8, a distance of 5 dashes while 1.2 or 8 does not.
                float fDstToMonster =  Vector3.Distance(unitMgr.GetUserUnit().move.curPos, monster.move.curPos);
                float fNearDistance = 1.5f;
                if ( fNearDistance < fDstToMonster
                    && fDstToMonster < unitMgr.GetUserUnit().PlayerUnit.dashApplyMaxDistance )
                {
                    // 대쉬가 가능해 보여
                    PlayerUnit.dashMonsterUID = monster.UnitIndex;
                    SetAnimState( (int)CAnimatorController.e_State.DashStart );
                    return true;
                }                
            }
        }

        return false;
    }

    /// <summary>
    /// Steps the melee combo. From Idle or Run it starts Attack. During a combo step it checks
    /// progress = m_fCurrentMotionSpeed * animator speed: above 60% of m_fAttackTimeMax it plays
    /// the next step, between 40% and 60% it sets that step's buffered flag and returns false, and
    /// below 40% it returns false.
    /// </summary>
    public bool Attack()
    {
        if (m_UnitInfo == null) { return false; }

        // Buffered combo flags are cleared on every press, so a flag set here lasts only until the
        // next call.
        if( m_UnitType == e_UnitType.user )
        {
            PlayerUnit.attack_2 = false;
            PlayerUnit.attack_3 = false;
            PlayerUnit.attack_4 = false;
            PlayerUnit.attack5 = false;
        }



        if (m_UnitInfo.bLimitActive) { return false; }

        if (m_UnitInfo.IsLodState) { return false; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.Roll) { return false; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload) { return false; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress) { return false; }

        CAnimatorController.e_State curState = GetAnimState();

        if (curState == CAnimatorController.e_State.Attack || 
            curState == CAnimatorController.e_State.DashEnd )
        {
            // Example: m_fAttackTimeMax 1.0, motion speed 0.5 and animator speed 1.5 give 0.75 >
            // 0.6, so Attack2 plays. With animator speed 1.0 the value 0.5 only buffers attack_2.
            if (m_fAttackTimeMax * 0.6f < m_fCurrentMotionSpeed *
                GetAnimatorUser().GetSpeed())
            {
                SetAnimState( (int)CAnimatorController.e_State.Attack2 );
                return true;
            }
            else if (m_fAttackTimeMax * 0.4f < m_fCurrentMotionSpeed *
                GetAnimatorUser().GetSpeed())
            {
                PlayerUnit.attack_2 = true;
                return false;
            }
        }
        else if (curState == CAnimatorController.e_State.Attack2)
        {
            if (m_fAttackTimeMax * 0.6f < m_fCurrentMotionSpeed *
                GetAnimatorUser().GetSpeed())
            {
                SetAnimState((int)CAnimatorController.e_State.Attack3);
                return true;
            }
            else if (m_fAttackTimeMax * 0.4f < m_fCurrentMotionSpeed *
                GetAnimatorUser().GetSpeed())
            {
                PlayerUnit.attack_3 = true;
                return false;
            }
        }
        else if (curState == CAnimatorController.e_State.Attack3)
        { 
            if (m_fAttackTimeMax * 0.6f < m_fCurrentMotionSpeed *
                GetAnimatorUser().GetSpeed())
            {
                SetAnimState((int)CAnimatorController.e_State.Attack4);
                return true;
            }
            else if (m_fAttackTimeMax * 0.4f < m_fCurrentMotionSpeed *
                GetAnimatorUser().GetSpeed())
            {
                PlayerUnit.attack_4 = true;
                return false;
            }
        }
        else if (curState == CAnimatorController.e_State.Attack4 && m_UnitType == e_UnitType.user
                                                && characterInfo.Index == 3)
        {
            if (m_fAttackTimeMax * 0.6f < m_fCurrentMotionSpeed *
                GetAnimatorUser().GetSpeed())
            {
                SetAnimState((int)CAnimatorController.e_State.Attack5);
                return true;
            }
            else if (m_fAttackTimeMax * 0.4f < m_fCurrentMotionSpeed *
                GetAnimatorUser().GetSpeed())
            {
                PlayerUnit.attack5 = true;
                return false;
            }
        }

        // Reached only when the unit is not in a combo state or the combo progress was below the
        // 40% mark; in the second case this check fails too and the call returns false.
        if (curState == CAnimatorController.e_State.Idle ||
            curState == CAnimatorController.e_State.Run )
        {
            SetAnimState((int)CAnimatorController.e_State.Attack);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fires a magic shot only when MP is above 0 and the unit is in AttackReady or AttackIdle. The
    /// attack timer is reset before the state changes.
    /// </summary>
    public void AttackMagic()
    {
        if (m_UnitInfo == null) { return; }

        if (m_UnitInfo.bLimitActive) { return; }

        if (m_UnitInfo.IsLodState) { return; }

        if (PlayerUnit.mp <= 0) { return; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.Roll) { return; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload) { return; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress) { return; }

        CAnimatorController.e_State curState = GetAnimState();

        if (curState == CAnimatorController.e_State.AttackReady ||
            curState == CAnimatorController.e_State.AttackIdle )
        {
            PlayerUnit.elapsedAttackTime = 0.0f;
            SetAnimState( (int)CAnimatorController.e_State.AttackShoot );
        }
    }

    /// <summary>
    /// Zeroes movement speed, axis and key direction on the unit manager's user unit, whichever
    /// unit this method is called on.
    /// </summary>
    public void MageReady()
    {
        CUnitManager unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        unitMgr.GetUserUnit().move.m_fCurrentMoveSpeed = 0.0f;
        unitMgr.GetUserUnit().move.axis.x = 0.0f;
        unitMgr.GetUserUnit().move.axis.y = 0.0f;
        unitMgr.GetUserUnit().move.keyDir = Vector2.zero;
    }

    /// <summary>
    /// eForceState defaults to Max, which means no forced state. With bForse true the checks run
    /// but the state is never changed, so a true result then only reports that AttackReady would be
    /// allowed.
    /// </summary>
    public bool AttackReady(bool bForse = false, CAnimatorController.e_State eForceState = CAnimatorController.e_State.Max)
    {
        if (m_UnitInfo == null) { return false; }

        // isNormalAttack is cleared at the start of each call and set again below only when the
        // current state is AttackShoot.
        if (m_UnitType == e_UnitType.user)
        {
            PlayerUnit.isNormalAttack = false;
        }


        if (m_UnitInfo.bLimitActive) { return false; }

        if (m_UnitInfo.IsLodState) { return false; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.Roll) { return false; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload) { return false; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress) { return false; }

        CAnimatorController.e_State curState = GetAnimState();

        if (eForceState != CAnimatorController.e_State.Max)
        {
            // With a forced state given, a unit in any skill or upgrade state other than that one
            // may leave it for AttackReady.
            if (curState == CAnimatorController.e_State.Skill1 ||
                curState == CAnimatorController.e_State.Skill2 ||
                curState == CAnimatorController.e_State.Skill3 ||
                curState == CAnimatorController.e_State.Upgrade1 ||
                curState == CAnimatorController.e_State.Upgrade2 ||
                curState == CAnimatorController.e_State.Upgrade3)
            {
                if (curState != eForceState)
                {
                    if (bForse == true)
                    {
                        return true;
                    }

                    SetAnimState( (int)CAnimatorController.e_State.AttackReady );
                    return true;
                }
            }
        }


        if (curState == CAnimatorController.e_State.AttackShoot)
        {
            PlayerUnit.isNormalAttack = true; 
        }

        // From idle, running, any combo step or the end of a dash, the unit may enter AttackReady.
        if (curState == CAnimatorController.e_State.Idle ||
            curState == CAnimatorController.e_State.Run ||
            curState == CAnimatorController.e_State.Attack ||
            curState == CAnimatorController.e_State.Attack2 ||
            curState == CAnimatorController.e_State.Attack3 ||
            curState == CAnimatorController.e_State.Attack4 ||
            curState == CAnimatorController.e_State.Attack5 ||
            curState == CAnimatorController.e_State.DashEnd )
        {
            if (bForse == true)
            {
                return true;
            }

            SetAnimState((int)CAnimatorController.e_State.AttackReady);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Works like AttackMagic without the MP check or the attack-timer reset.
    /// </summary>
    public void AttackShoot()
    {
        if (m_UnitInfo == null) { return; }

        if (m_UnitInfo.bLimitActive) { return; }

        if (m_UnitInfo.IsLodState) { return; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.Roll) { return; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload) { return; }

        if (m_AnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress) { return; }

        CAnimatorController.e_State curState = GetAnimState();

        if (curState == CAnimatorController.e_State.AttackReady ||
            curState == CAnimatorController.e_State.AttackIdle )
        {
            SetAnimState((int)CAnimatorController.e_State.AttackShoot);
        }
    }

    /// <summary>
    /// Starts a dodge roll unless the unit is limited, in LOD state, hit, or in a hit, roll, death
    /// or result state. On success it resets the roll counter, so a further roll is refused until
    /// elapsedRollCount reaches rollMaxCount again.
    /// </summary>
    public bool Roll()
    {
        if (m_UnitInfo == null) { return false; }

        if (m_UnitInfo.bLimitActive) { return false; }

        if (m_UnitInfo.IsLodState) { return false; }

        if (m_UnitInfo.bHit) { return false; }

        if (PlayerUnit.elapsedRollCount < PlayerUnit.rollMaxCount) { return false; }


        CAnimatorController.e_State curState = GetAnimState();

        if (curState == CAnimatorController.e_State.Hit) { return false; }
        if (curState == CAnimatorController.e_State.HitByAttack) { return false; }
        if (curState == CAnimatorController.e_State.Roll) { return false; }
        if (curState == CAnimatorController.e_State.Die) { return false; }
        if (curState == CAnimatorController.e_State.Win) { return false; }
        if (curState == CAnimatorController.e_State.Lose) { return false; }

        if ( curState == CAnimatorController.e_State.Skill1 ||
            curState == CAnimatorController.e_State.Skill2 ||
            curState == CAnimatorController.e_State.Skill3 )
        {
            // The skill index is the state's offset from Skill1, so Skill1 maps to 0.
            byte skillIndex = (byte)((int)curState-(int)CAnimatorController.e_State.Skill1);
            CPlayerSkill ppSkill = PlayerUnit.IsPossibleUseSkill(skillIndex);

            // Rolling out of a skill is refused when the skill is usable, its sub-state is 0 and
            // its info sets bAvoidInactive.
            if (ppSkill != null && GetAnimSubState() == 0.0f && ppSkill.stSI.bAvoidInactive)
            {
                return false;
            }

        }
        PlayerUnit.elapsedRollCount = 0.0f;
        PlayerUnit.m_bNoJumpDodgeFlag = false;

        // Mage characters also fade out and spawn a teleport effect. Both triggers use 0.5 /
        // animation speed as their time; for example, at speed 2 the fade lasts 0.25 s and the
        // effect trigger fires 0.25 s from now.
        if ( characterInfo.AttackType == stCardInfo.e_AttackType.mage )
        {
            CTriggerManager trMgr = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

            trMgr.CreateTrigger(new CTriggerUserFadeInOut(Time.time, (0.5f / GetAnimSpeed()) ));
                        
            CUIManager uiMgr = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
            
            CVisual fx =  uiMgr.AddDamageFX("Prefabs/FX/FX_teleport2", move.curPos, 0.0f, 2.0f, false, false );

            trMgr.CreateTrigger(new CTriggerSetUseVisual( (Time.time + (0.5f / GetAnimSpeed())), 0.0f, fx.nVisualIndex, false));
        }


        SetAnimState((int)CAnimatorController.e_State.Roll);
        return true;
    }

    /// <summary>
    /// Refuses a reload while limited, in LOD state, hit, already reloading, or in a death or
    /// result state.
    /// </summary>
    public bool AttackReload()
    {
        if (m_UnitInfo == null) { return false; }

        if (m_UnitInfo.bLimitActive) { return false; }

        if (m_UnitInfo.IsLodState) { return false; }

        if (m_UnitInfo.bHit) { return false; }

        CAnimatorController.e_State curState = GetAnimState();

        if (curState == CAnimatorController.e_State.Hit) { return false; }
        if (curState == CAnimatorController.e_State.HitByAttack) { return false; }
        if (curState == CAnimatorController.e_State.AttackReload) { return false; }
        if (curState == CAnimatorController.e_State.Die) { return false; }
        if (curState == CAnimatorController.e_State.Win) { return false; }
        if (curState == CAnimatorController.e_State.Lose) { return false; }


        SetAnimState((int)CAnimatorController.e_State.AttackReload);
        return true;
    }

    /// <summary>
    /// Returns None when no controller is assigned, which matches no state the commands above
    /// accept.
    /// </summary>
    public CAnimatorController.e_State GetAnimState() // CAnimatorController
    {
        CAnimatorController.e_State eResult = CAnimatorController.e_State.None;

        if (m_AnimatorController != null)
        {
            return m_AnimatorController.GetAnimState();
        }

        return eResult;
    }

    
    public CAnimatorController.e_State GetNextAnimState() // CAnimatorController
    {
        CAnimatorController.e_State eResult = CAnimatorController.e_State.None;

        if (m_AnimatorController != null)
        {
            return m_AnimatorController.GetNextAnimState();
        }

        return eResult;
    }

    /// <summary>
    /// Returns 0 without a controller; Roll reads this value to judge skill cancelling.
    /// </summary>
    public float GetAnimSubState() // CAnimatorController
    {
        if (m_AnimatorController != null)
        {
            return m_AnimatorController.GetAnimSubState();
        }

        return 0.0f;
    }
    
    /// <summary>
    /// Returns null when no CGamePlay instance exists, so callers that cast and use the result
    /// right away need a running game scene.
    /// </summary>
    public CManager Manager(CManager.EManagerID eID)
    {
        if (CSingletonMono<CGamePlay>.Instance == null)
            return null;

        return CSingletonMono<CGamePlay>.Instance.Manager(eID);
    }

    // 기획팀요청 무적스킬 표시 출력 처리한다.
    public void MonsterMarkSkillEnable( bool bEnable )
    {
        // Users and units without monster info are skipped.
        if( m_UnitType == e_UnitType.user ) return;
        if( MonsterUnit == null ) return;

        CVisualManager visualMgr = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
 
        CMonsterSkill skill;
        // Only unbeatableMarkOn and unbeatableKey skills with a non-zero fx id have their effect
        // renderer switched; other skill types are left alone.
        for( int i = 0 ; i < MonsterUnit.skillList.Count ; i++ )
        {
            skill = MonsterUnit.skillList[i];

            if( skill != null )
            {
                switch (skill.SkillInfo.Type)
                {
                    case stMonsterSkill.e_Type.unbeatableMarkOn:
                    {
                        CMonsterSkillUnbeatAbleMarkOn unbeatAbleSkillOn = (CMonsterSkillUnbeatAbleMarkOn)skill;

                        if( unbeatAbleSkillOn != null )
                        {
                            if( unbeatAbleSkillOn.m_sFxID != 0 )
                                visualMgr.RendererEnable( unbeatAbleSkillOn.m_sFxID, bEnable );
                        }
                    }
                    break;
                    case stMonsterSkill.e_Type.unbeatableKey:
                    {
                        CMonsterSkillUnbeatAbleKey unbeatAbleSkillKey = (CMonsterSkillUnbeatAbleKey)skill;

                        if( unbeatAbleSkillKey != null )
                        {
                            if( unbeatAbleSkillKey.m_sFxID != 0 )
                                visualMgr.RendererEnable( unbeatAbleSkillKey.m_sFxID, bEnable );

                        }
                    }
                    break;
                }
            }
        }
    }


    /// <summary>
    /// InitUnit sets stats for monster, mercenary and Object, looks up the CUser for user, and
    /// gives Npc and Pet nothing.
    /// </summary>
    public enum e_UnitType
    {
        user,
        monster,
        mercenary,
        Object,
        Npc,
        Pet
    }

    // True once the unit's animator controller has its Animator (set in the controller's Start, a frame
    // after the unit is made; the lobby waits for it).
    public bool mCreateCompleteAnimator { get { return m_AnimatorController != null && m_AnimatorController.GetAnimator() != null; } }
}
