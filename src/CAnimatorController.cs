/*
 * Drives a unit's Animator, and every Animator beneath it, through integer and float parameters
 * keyed to e_State. baseStart and baseUpdate are protected methods, not Unity messages, so a
 * subclass has to call them. baseStart copies the root Animator's controller, avatar, culling and
 * root-motion settings to all child Animators and builds two static lookup tables shared by every
 * instance. When SetUnit runs first, it also supplies the CAnimInfo that SetMotionIndex and
 * SetMotionSpeed read. SetAnimState writes "iState" to every Animator, GetAnimState maps the
 * current state's tag back to e_State, and a Die request is flagged so baseUpdate keeps asking for
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

#region
[RequireComponent(typeof(Animator))]
public class CAnimatorController : MonoBehaviour
{
    //-----------------------------------------------------

    public enum e_State
    {
        /// <summary>
        /// None lies outside the 0 to Max-1 range that AnimStateTagHash hashes, so it only appears
        /// as the fallback from GetStateToHash and GetAnimState.
        /// </summary>
        None = -1,
        Idle = 0,
        Walk = 1,                   // unmov - walk forward
        Run = 2,                    // mova - Forward
        Jump = 3,                   // momo - jump
        AttackReady = 4,            // depe - null
        AttackIdle = 5,             // depe - depeops
        AttackShoot = 6,            // depe - depeattack
        AttackReload = 7,           // depe - depemalliser
        Roll = 8,                   // system - evade
        Hit = 9,                    // speci - death
        Attack = 10,                // nhat - Attack
        HitByAttack = 11,           // speci - speciality
        Swim = 12,                  // special - null
        Fly = 13,                   // extra addition
        Attack2 = 14,               // nhat - Attack2
        Attack3 = 15,               // nhat - Attack3
        Attack4 = 16,               // nhat - Attack4
        Attack5 = 17,               // nhat - Attack5
        HideSit = 21,               // hid - plus down high
        HideIdle = 22,              // hid - plus standup
        HideUp = 23,                // hid - plus up
        Casting = 24,               // momo - cast up your hands and cast down little by little
        Spawn = 25,                 // momo - Spaun
        Die = 31,                   // speci - Ded
        Win = 32,                   // nhat - ctory
        Lose = 33,                  // nhat - The Rain Has Defeated me
        Select = 34,                // wait select
        AttackPress = 40,           // nhat - Press
        Skill1 = 41,                // nhat - Skills 1
        Skill2 = 42,                // nhat - Skills 2
        Skill3 = 43,                // nhat - Skills 3
        DashStart = 51,             // nhat-dash06_start
        DashMid = 52,               // nhat - dash07_mid (running)
        DashEnd = 53,               // nhat - dash08_end
        Upgrade1 = 61,              // nhat-up_01
        Upgrade2 = 62,              // nhat-up_01
        Upgrade3 = 63,              // nhat-up_02
        mon_attackready = 101,      // A battle idle
        mon_bounce_108 = 102,       // The edges jump up
        mon_crying = 103,           // See the cry 
        mon_headbanging_108 = 104,  // Pig headbang
        mon_liehit_108 = 105,       // Falls down battered
        mon_standing_108 = 106,     // Standing
        mon_groggy = 107,		    // Swoon				
        mon_teleport_start = 108,	// Hide
        mon_teleport_end = 109,	    // Exposure
        mon_fall_start = 110,	    // Start falling
        mon_fall_mid = 111,	        // Falling 
        mon_fall_end = 112,	        // Falls to heroku
        mon_fall_hit = 113,	        // Damage after contacting the ground
        mon_defence_start = 114,	// A guard started
        mon_defence_mid = 115,	    // Any guard
        mon_defence_end = 116,	    // The guard closes
        mon_jump_start = 117,	    // Start jumping
        mon_jump_mid = 118,	        // Going up                
        mon_jump_end = 119,	        // Going down 
        /// <summary>
        /// Max ends the hashing loop: mon_jump_end is 119, so Max is 120 and tags 0 through 119 are
        /// built. A number with no member, such as 18, still gets a tag, formed from the number
        /// twice, as "18.18".
        /// </summary>
        Max,
    }

    //-----------------------------------------------------

    public static bool bAnimTag = false;
    /// <summary>
    /// Maps Animator tag hashes to states; it is static, so the first instance's baseStart fills it
    /// and every later controller shares it.
    /// </summary>
    public static Dictionary<int, e_State> dicAnimTag = new Dictionary<int, e_State>();
    public static bool bAnimSubStateName = false;
    /// <summary>
    /// Maps the hash of each motion name whose digits form an index above 1 back to that name; like
    /// dicAnimTag it is filled once and shared.
    /// </summary>
    public static Dictionary<int, string> dicAnimSubStateName = new Dictionary<int, string>();

    protected Animator m_Animator;					                // Animator component
    private Animator[] aAnimators;
    protected Rigidbody m_Rigidbody;

    protected bool m_bCalledIKGoalWeight;					        // IK Goal Weight Call was handled
    protected CUnit m_Unit;

    /// <summary>
    /// Holds the state replaced by the last accepted SetAnimState call; SetUnit resets it to 0,
    /// which is Idle.
    /// </summary>
    protected int m_iOldState;
    protected int m_iNewState;
    /// <summary>
    /// Assigned together with m_iNewState on each accepted change; SetUnit resets it to -1, so
    /// GetInputState then reports None.
    /// </summary>
    protected int m_iInputState = -1;
    /// <summary>
    /// Time.time at the last accepted state change.
    /// </summary>
    protected float m_fStateTime = 0;
    /// <summary>
    /// While true, baseUpdate requests Die on each call until the Animator's current tag maps to
    /// Die.
    /// </summary>
    private bool m_DoDieMotion = false;


    protected AvatarIKGoal m_IKGoal = AvatarIKGoal.LeftHand;		// IK automatic control position variable
    protected Vector3 m_IKGoalPos = Vector3.zero;					// IK automatic control position variable

    protected int m_iIdleIndex = -1;
    protected int m_iMotionIndex = -1;

    protected CAnimInfo m_AnimInfo;

    #region Default Animation Value

    protected float m_fMoveSpeed = 10.0f;

    protected float m_fDefScale_AttackReady = 0.3f;
    protected float m_fDefScale_AttackIdle = 0.6f;
    protected float m_fDefScale_AttackShoot = 1.0f;
    protected float m_fDefScale_AttackReload = 0.5f;

    #endregion Default Animation Value

    /// <summary>
    /// Setting true makes baseUpdate start requesting Die; setting false stops the retries.
    /// </summary>
    public void SetDoDieMotion(bool do_die)
    {
        m_DoDieMotion = do_die;
    }

    public CAnimatorController.e_State GetInputState()
    {
        return (e_State)m_iInputState;
    }

    public Animator GetAnimator()
    {
        return m_Animator;
    }

    /// <summary>
    /// Resets the per-unit animation fields before anything else, so a reused component keeps no
    /// stale IK or state values. A null unit stops at that point, and m_AnimInfo keeps whatever it
    /// already held.
    /// </summary>
    public void SetUnit(CUnit p_Unit)
    {
        m_Unit = p_Unit;
        m_bCalledIKGoalWeight = false;
        m_IKGoal = AvatarIKGoal.LeftHand;
        m_IKGoalPos = Vector3.zero;
        m_iIdleIndex = -1;
        m_iInputState = -1;
        m_iNewState = (int)e_State.None;
        m_iOldState = 0;
        m_fStateTime = 0;

        if (p_Unit == null)
        {
            return;
        }


        CVisualControl visual_control = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);

        // Only monsters and mercenaries get a CAnimInfo here. For users and objects m_AnimInfo
        // stays as it was, so SetMotionIndex and SetMotionSpeed do nothing unless it was set
        // earlier.
        switch (m_Unit.UnitType)
        {
            case (CUnit.e_UnitType.user):
                {

                    CInputManager input = (CInputManager)Manager(CManager.EManagerID.MI_INPUT_MANAGER);

                    // With no input manager, for example when Manager finds no CGamePlay instance,
                    // the NavMeshAgent is left as it is.
                    if (input != null)
                    {
                        switch (CSingleton<CInput>.Instance.MoveControl)
                        {
                            // Normal movement turns the child NavMeshAgent off and drag movement
                            // turns it on; both cases expect a NavMeshAgent somewhere under the
                            // visual's transform.
                            case (CInput.e_MoveControl.normal):
                                {
                                    NavMeshAgent agent = m_Unit.Visual.m_fxTransform.GetComponentInChildren<NavMeshAgent>();
                                    agent.enabled = false;
                                }
                                break;

                            case (CInput.e_MoveControl.drag):
                                {
                                    NavMeshAgent agent = m_Unit.Visual.m_fxTransform.GetComponentInChildren<NavMeshAgent>();
                                    agent.enabled = true;
                                }
                                break;
                        }
                    }
                    break;
                }

            case (CUnit.e_UnitType.monster):
                {
                    m_AnimInfo = visual_control.GetAnimInfo(m_Unit.cardInfo.animNum);
                    break;
                }
            case (CUnit.e_UnitType.mercenary):
                {
                    m_AnimInfo = visual_control.GetAnimInfo(m_Unit.cardInfo.animNum);
                    break;
                }

            case (CUnit.e_UnitType.Object):
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Must run before the setters: they all return without effect until m_Animator is assigned
    /// here, and aAnimators is only filled here.
    /// </summary>
    protected void baseStart()
    {
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = GetComponent<Rigidbody>();

        // The array holds this object's own Animator as well as inactive children, so each
        // parameter write below reaches all of them and keeps them in step.
        aAnimators = this.gameObject.GetComponentsInChildren<Animator>(true);

        for (int i = 0; i < aAnimators.Length; i++)
        {
            // Giving every Animator the root's controller and avatar means the parameter names
            // used below exist on each one.
            aAnimators[i].runtimeAnimatorController = m_Animator.runtimeAnimatorController;
            aAnimators[i].avatar = m_Animator.avatar;
            aAnimators[i].cullingMode = m_Animator.cullingMode;
            aAnimators[i].applyRootMotion = m_Animator.applyRootMotion;
        }

        // The tables are built before the first SetMotionIndex call, and SetMotionIndex(Idle) only
        // acts if SetUnit has already supplied m_AnimInfo.
        AnimStateTagHash();
        AnimSubStateNameHash();
        SetMotionIndex(CAnimatorController.e_State.Idle);

        if (m_Unit != null)
        {
            m_Unit.b_FirstNetwork = true;
        }

    }

    protected void baseUpdate()
    {
        // SetAnimState still filters this retry, so the request does nothing while m_iNewState or
        // the unit's own state already equals Die.
        if (m_DoDieMotion == true)
        {
            e_State eState = GetAnimState();

            // A die motion has already been played in the client
            if (eState == CAnimatorController.e_State.Die)
            {
                m_DoDieMotion = false;
            }
            else
            {
                // 31 is e_State.Die.
                SetAnimState(31);
            }
        }
    }

    /// <summary>
    /// Reads layer 0 only; a state whose tag is not in the "number.Name" form built by
    /// AnimStateTagHash comes back as None.
    /// </summary>
    public e_State GetAnimState()
    {
        e_State eState = e_State.None;

        if (m_Animator != null)
        {
            eState = GetStateToHash(m_Animator.GetCurrentAnimatorStateInfo(0).tagHash);
        }

        return eState;
    }

    public e_State GetNextAnimState()
    {
        e_State eState = e_State.None;

        if (m_Animator != null)
        {
            // Uses the same lookup as GetAnimState, applied to the state that layer 0 is
            // transitioning into.
            eState = GetStateToHash(m_Animator.GetNextAnimatorStateInfo(0).tagHash);
        }

        return eState;
    }

    /// <summary>
    /// Reads only the first Animator, because every Animator receives the same fSubState value.
    /// </summary>
    public float GetAnimSubState()
    {
        if(m_Animator != null && aAnimators.Length > 0)
        {
            return aAnimators[0].GetFloat("fSubState");
        }

        return 0.0f;
    }

    public void SetAnimState(int iState, bool p_bForce = false)
    {
        if(m_Animator != null)
        {
            // Unless the call is forced, a non-user unit whose monster has a don't-move skill
            // active refuses every state except Max and the hit and death states. Example: such a
            // monster asking for Run (2) is ignored, while Hit (9) proceeds.
            if (p_bForce == false && iState != (int)e_State.Max && HitDieMotion((e_State)iState) == false)
            {
                 if (m_Unit != null && m_Unit.UnitType != CUnit.e_UnitType.user
                    && m_Unit.MonsterUnit != null
                    && m_Unit.MonsterUnit.ExistsDontMoveSkill() == true)
                {
                    return;
                }
             
            }


            // Duplicate requests stop here, even when p_bForce is true, so neither the Animator
            // parameters nor m_fStateTime are touched when the state hasn't changed.
            if (m_iNewState == iState)
            {
                return;
            }

            if (m_Unit != null && (int)m_Unit.GetAnimState() == iState)
            {
                return;
            }

            m_fStateTime = Time.time;
            // The previous value must be saved before m_iNewState is overwritten, or m_iOldState
            // would just equal the new state.
            m_iOldState = m_iNewState;
            m_iNewState = m_iInputState = iState;

            if(iState == (int)e_State.Die)
            {
                m_DoDieMotion = true;
            }

            for (int i = 0; i < aAnimators.Length; i++)
            {
                aAnimators[i].SetInteger("iState", iState);
            }
        }
    }

    public void SetAnimSubState(float fState)
    {
        if(m_Animator != null)
        {
            for (int i = 0; i < aAnimators.Length; i++)
            {
                aAnimators[i].SetFloat("fSubState", fState);
            }
        }
    }

    /// <summary>
    /// Takes only the first entry the state's speed table yields, multiplies it by f_Value and
    /// applies the product to every Animator's playback speed; a stored 1.2 with f_Value 0.5 gives
    /// 0.6. With no m_AnimInfo or no table for the state, the speed is left unchanged.
    /// </summary>
    protected void SetMotionSpeed(e_State p_Key,float f_Value)
    {
        if (m_Animator == null)
            return;
        #region  새 코드
        if (m_AnimInfo == null)
            return;

        Dictionary<string, float> dic_MotionSpeed = m_AnimInfo.GetAnimSpeed(p_Key);

        if (dic_MotionSpeed == null)
            return;


        foreach (string strSpeed in dic_MotionSpeed.Keys)
        {
            for (int i = 0; i < aAnimators.Length; i++ )
            {
                aAnimators[i].speed = dic_MotionSpeed[strSpeed] * f_Value;
            }
            break;
        }
        #endregion 새 코드
    }

    /// <summary>
    /// Like SetMotionSpeed, this takes the first entry of the state's index table and writes it to
    /// every Animator as the fMotionIndex float; an index of 3 is sent as 3.0.
    /// </summary>
    protected void SetMotionIndex(e_State p_Key)
    {
        if (m_Animator == null)
            return;

    #region 새 코드

        if (m_AnimInfo == null)
            return;

        Dictionary<string, int> dic_MotionIndex = m_AnimInfo.GetAnimIndex(p_Key);
        if (dic_MotionIndex == null)
            return;

        foreach (string strType in dic_MotionIndex.Keys)
        {
            for (int i = 0; i < aAnimators.Length; i++ )
            {
                aAnimators[i].SetFloat("fMotionIndex", dic_MotionIndex[strType]);
            }
            break;
        }

        #endregion 새 코드

    }

    /// <summary>
    /// These movement setters send the same value to every Animator so that child Animators blend
    /// exactly like the root.
    /// </summary>
    public void SetMoveSpeed(float fSpeed)
    {
        if(m_Animator != null)
        {
            for (int i = 0; i < aAnimators.Length; i++)
            {
                aAnimators[i].SetFloat("fMoveSpeed", fSpeed);
            }
        }
    }

    public void SetMoveX(float fX)
    {
        if (m_Animator != null)
        {
            for (int i = 0; i < aAnimators.Length; i++)
            {
                aAnimators[i].SetFloat("fMoveX", fX);
            }
        }
    }

    public void SetMoveZ(float fZ)
    {
        if (m_Animator != null)
        {
            for (int i = 0; i < aAnimators.Length; i++)
            {
                aAnimators[i].SetFloat("fMoveZ", fZ);
            }
        }
    }

    /// <summary>
    /// Overwrites on all Animators any speed previously applied by SetMotionSpeed.
    /// </summary>
    public void SetSpeed(float fSpeed)
    {
        if (m_Animator != null)
        {
            for (int i = 0; i < aAnimators.Length; i++)
            {
                aAnimators[i].speed = fSpeed;
            }
        }
    }

    /// <summary>
    /// Returns 1.0, the normal playback rate, when baseStart hasn't assigned an Animator or the
    /// array is empty.
    /// </summary>
    public float GetSpeed()
    {
        if (m_Animator != null && aAnimators.Length > 0)
        {
            return aAnimators[0].speed;
        }

        return 1.0f;
    }

    /// <summary>
    /// Unlike the setters above, the look-at and layer methods have no m_Animator check, so they
    /// need baseStart to have filled aAnimators first.
    /// </summary>
    public void SetLookAtWeight(float weight)
    {
        for (int i = 0; i < aAnimators.Length; i++)
        {
            aAnimators[i].SetLookAtWeight(weight);
        }
    }

    public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
    {
        for (int i = 0; i < aAnimators.Length; i++)
        {
            aAnimators[i].SetLookAtWeight(weight, bodyWeight, headWeight, eyesWeight, clampWeight);
        }
    }

    public void SetLookAtPosition(Vector3 value)
    {
        for (int i = 0; i < aAnimators.Length; i++)
        {
            aAnimators[i].SetLookAtPosition(value);
        }
    }

    public void SetLayerWeight(int layerIndex, float value)
    {
        for (int i = 0; i < aAnimators.Length; i++)
        {
            aAnimators[i].SetLayerWeight(layerIndex, value);
        }
    }

    /// <summary>
    /// Builds the tag table from strings such as "2.Run" for Run, so GetStateToHash only recognises
    /// Animator states tagged in that form. The static flag makes every later instance skip this
    /// work.
    /// </summary>
    private void AnimStateTagHash()
    {
        if (CAnimatorController.bAnimTag == true)
        {
            return;
        }

        // A byte counter is enough here because Max is 120.
        for (byte i = 0; i < (byte)e_State.Max; i++)
        {
            int iAnimHash = Animator.StringToHash(i.ToString() + "." + ((e_State)i).ToString());

            if (CAnimatorController.dicAnimTag.ContainsKey(iAnimHash) == false)
            {
                CAnimatorController.dicAnimTag.Add(iAnimHash, (e_State)i);
            }
        }

        CAnimatorController.bAnimTag = true;
    }

    /// <summary>
    /// Unlike the tag table, the flag is set only after a complete pass. A missing visual control
    /// or motion dictionary therefore leaves it false, and the next instance tries again.
    /// </summary>
    private void AnimSubStateNameHash()
    {
        if (CAnimatorController.bAnimSubStateName == true)
        {
            return;
        }

        CVisualControl visual_control = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);

        if (visual_control == null)
        {
            return;
        }

        Dictionary<e_State, CAnimInfo.stAnimMotion> dic_AnimMotion = visual_control.GetDicAnimMotion();

        if(dic_AnimMotion == null)
        {
            return;
        }

        foreach(e_State eState in dic_AnimMotion.Keys)
        {
            if (dic_AnimMotion[eState].list_Motion == null)
            {
                continue;
            }

            for(int i = 0; i < dic_AnimMotion[eState].list_Motion.Count; ++i)
            {
                string strMotionName = dic_AnimMotion[eState].list_Motion[i];
                // Keeps only the digits of a name wherever they occur: "attack02" becomes "02",
                // which parses as 2 and is kept. An index of 0 or 1, or a name with no digits, is
                // skipped.
                string strFindIndex = System.Text.RegularExpressions.Regex.Replace(strMotionName, @"\D", string.Empty);

                if (strFindIndex == null || strFindIndex == string.Empty)
                {
                    continue;
                }

                int iMotionIndex = int.Parse(strFindIndex);

                if (iMotionIndex > 1)
                {
                    int iMotionNameHash = Animator.StringToHash(strMotionName);
                    // The ContainsKey check stops two motions with the same name from throwing on
                    // Add.
                    if (CAnimatorController.dicAnimSubStateName.ContainsKey(iMotionNameHash) == false)
                    {
                        CAnimatorController.dicAnimSubStateName.Add(Animator.StringToHash(strMotionName), strMotionName);
                    }
                }
            }
        }

        CAnimatorController.bAnimSubStateName = true;
    }
    
    // 모션 상태 검사(공격모션만)
    public static bool AttackMeleeMotion(e_State p_TargetState)
    {
        if (p_TargetState == e_State.Attack
            || p_TargetState == e_State.Attack2
            || p_TargetState == e_State.Attack3
            || p_TargetState == e_State.Attack4
            || p_TargetState == e_State.Attack5

            || p_TargetState == e_State.DashEnd
            || p_TargetState == e_State.Skill1
            || p_TargetState == e_State.Skill2
            || p_TargetState == e_State.Skill3
            || p_TargetState == e_State.Upgrade1
            || p_TargetState == e_State.Upgrade2
            || p_TargetState == e_State.Upgrade3
            
            )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// AttackTotalMotion is the AttackMeleeMotion set plus AttackReady, AttackIdle and AttackShoot;
    /// AttackReload belongs to neither set.
    /// </summary>
    public static bool AttackTotalMotion( e_State p_TargetState)
    {
        if (p_TargetState == e_State.Attack
            || p_TargetState == e_State.Attack2
            || p_TargetState == e_State.Attack3
            || p_TargetState == e_State.Attack4
            || p_TargetState == e_State.Attack5

            || p_TargetState == e_State.DashEnd
            || p_TargetState == e_State.Skill1
            || p_TargetState == e_State.Skill2
            || p_TargetState == e_State.Skill3
            || p_TargetState == e_State.Upgrade1
            || p_TargetState == e_State.Upgrade2
            || p_TargetState == e_State.Upgrade3
            
            || p_TargetState == e_State.AttackReady
            || p_TargetState == e_State.AttackIdle
            || p_TargetState == e_State.AttackShoot
            )
        {
            return true;
        }

        return false;
    }

    // 스킬 공격 모션인지
    public static bool SkillMotion( e_State p_TargetState)
    {
        // Every state accepted here is also accepted by AttackMeleeMotion.
        if (p_TargetState == e_State.Skill1
            || p_TargetState == e_State.Skill2
            || p_TargetState == e_State.Skill3

            || p_TargetState == e_State.Upgrade1
            || p_TargetState == e_State.Upgrade2
            || p_TargetState == e_State.Upgrade3
            
            )
        {
            return true;
        }

        return false;
    }

    public static bool HitMotion( e_State p_TargetState)
    {
        if (p_TargetState == e_State.HitByAttack
             || p_TargetState == e_State.mon_liehit_108
             || p_TargetState == e_State.HitByAttack
             || p_TargetState == e_State.mon_fall_hit
             || p_TargetState == e_State.Hit)             
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// HitMotion's states plus Die; SetAnimState uses it so these states get past the
    /// don't-move-skill block.
    /// </summary>
    public static bool HitDieMotion(e_State p_TargetState)
    {
        if (p_TargetState == e_State.HitByAttack
             || p_TargetState == e_State.mon_liehit_108
             || p_TargetState == e_State.HitByAttack
             || p_TargetState == e_State.mon_fall_hit
             || p_TargetState == e_State.Hit
             || p_TargetState == e_State.Die)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// An unknown hash returns None, and so does any lookup made before a baseStart has built the
    /// table.
    /// </summary>
    public static e_State GetStateToHash(int iHash)
    {
        if (CAnimatorController.dicAnimTag.ContainsKey(iHash) == true)
        {
            return CAnimatorController.dicAnimTag[iHash];
        }

        return e_State.None;
    }

    /// <summary>
    /// True only for motion names that AnimSubStateNameHash stored, meaning those whose digit index
    /// is above 1.
    /// </summary>
    public static bool GetSubStateToHash(int iHash)
    {
        return CAnimatorController.dicAnimSubStateName.ContainsKey(iHash);
    }

    protected CManager Manager(CManager.EManagerID EResourceID)
    {
        // Returns null rather than failing when no CGamePlay instance exists; SetUnit's null check
        // on the input manager covers this case.
        if (CSingletonMono<CGamePlay>.Instance == null)
        {
            return null;
        }

        return CSingletonMono<CGamePlay>.Instance.Manager(EResourceID);
    }

    public bool checkAttackEnd = false;    // 근접 공격 끝 체크 중
    public bool attackEnd = false;         // 근접 공격 끝남
    public bool isDown = false;            // 쓰러져 있음
}
#endregion
