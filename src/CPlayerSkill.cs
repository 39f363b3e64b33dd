/*
 * Base for every hero skill object: it binds a skill to its owner unit, its skill data, its level
 * bonuses and its equipped slot. SetData must run before any other call, because the shared
 * helpers use the owner, the slot and the manager list without null checks. StartEffect shows the
 * cast effect and an arrow visual. ShootNormalMissile fires the level's missile. OnDestroy ends
 * the skill through ShootAfterProcess, which clears the visuals, spends the slot's gauge or a
 * banked use, and frees the hero's selected slot. Subclasses fill in Start, Update, Shoot and the
 * two hit callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 플레이어의 스킬 관리 시스템. 여기서 각 스킬 종류에 맞는 CPlayerSkill을 상속받아 관리합니다.
/// </summary>
public abstract class CPlayerSkill
{
    /// <summary>
    /// 스킬에 의해 attack된 monster
    /// </summary>
    public CUnit            m_cTargetUnit;

    /// <summary>
    /// No code in these skill classes reads or writes this field.
    /// </summary>
    public float            m_fActionTime;

    /// <summary>
    /// Bullets fired in this use. With auto-decrease on, ShootAfterProcess takes this many banked
    /// uses and then sets it back to zero.
    /// </summary>
    public byte             m_bBulletCount;

    /// <summary>
    /// 스킬 데이터
    /// </summary>
    protected  stSkillInfo  m_stSI;

    protected  List<CManager> m_listManager;

    protected CUnit         m_cOwnerUnit = null;

    protected stSkillLevel  m_stSL;

    /// <summary>
    /// Visual index of the arrow effect attached by StartEffect. Zero means no arrow is shown, and
    /// the methods that hide it set it back to zero.
    /// </summary>
    protected short         m_nVisualArrow;

    protected  CPlayerInfo.cEquipSkill   m_EquipSkill;

    /// <summary>
    /// Set only by OnDestroy; CPlayerInfo.ActivePlayerSkill skips entries where it is true.
    /// </summary>
    protected  bool         m_bRemoveInEndOfLifeTime = false;

    /// <summary>
    /// 생성한 후의 시작용
    /// </summary>
    public abstract void    Start();

    /// <summary>
    /// 프레임 처리
    /// </summary>
    public abstract void    Update();

    /// <summary>
    /// 스킬이 발사되었음. 여기에서는 발사체를 날리는 처리를 하면 됨.
    /// </summary>
    /// <param name="ray"></param>
    public abstract bool    Shoot( Ray ray);

    /// <summary>
    /// 스킬 발사체가 충돌했음 -中-
    /// </summary>
    public abstract void    DamageAfterProcess();

    /// <summary>
    /// 스킬 발사체가 충돌했음 - 히트가 끝났을때
    /// </summary>
    public abstract void    HitAfterProcess(Vector3 hitPosition, float extraValue = 0.0f);

    /// <summary>
    /// Ends the skill: it hides the arrow visual, runs ShootAfterProcess, and refreshes the gauge
    /// UI for the owner. It then clears the skill index on the owner's weapon collision and marks
    /// the skill as ended, but leaves it in the owner's list.
    /// </summary>
    public void OnDestroy()
    {
        if (m_nVisualArrow != 0)
        {
            CVisualManager cVM = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
            cVM.SetUseVisual(m_nVisualArrow, false);
            m_nVisualArrow = 0;
        }

        // This is where the slot's gauge or banked use is spent, so any skill that reaches
        // OnDestroy pays for its use exactly once here.
        ShootAfterProcess();

        CUIManager m_cUI = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        m_cUI.UpdateSkillGageUI(m_cOwnerUnit);
        m_cOwnerUnit.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, 0);
        m_bRemoveInEndOfLifeTime = true;
    }

    public void Init()
    {
    }

    /// <summary>
    /// The list of managers that Manager() indexes into; it has to be set before any helper that
    /// fetches a manager.
    /// </summary>
    public List<CManager> manager
    {
        get
        {
            return m_listManager;
        }
        set
        {
            m_listManager = value;
        }
    }

    /// <summary>
    /// 처리에 사용할 매니저
    /// </summary>
    /// <param name="cManager"></param>
    public CManager Manager(CManager.EManagerID cManager)
    {
        // Without a list, or with an id past its end, this returns null. The callers in these
        // classes cast and use the result at once, so a missing manager would make them throw.
        if (m_listManager == null)
        {
            return null;
        }

        // Managers are found by position: the enum's integer value is the index into the list.
        if ((int)cManager < m_listManager.Count)
        {
            return m_listManager[(int)cManager];
        }
        return null;
    }

    /// <summary>
    /// Binds the owner, the skill data and the equipped slot. For a user-owned unit it also picks
    /// this skill's level entry from the current character. Other owners keep whatever m_stSL
    /// already held.
    /// </summary>
    public void SetData(CUnit cUnit, stSkillInfo stSI, CPlayerInfo.cEquipSkill cES)
    {
        m_cOwnerUnit    = cUnit;
        m_stSI          = stSI;
        m_EquipSkill    = cES;

        if (m_cOwnerUnit.UnitType == CUnit.e_UnitType.user)
        {
            m_stSL = new stSkillLevel();
            if (m_cOwnerUnit.User.eUserInfo.CheckCharacter(m_cOwnerUnit.User.eUserInfo.nCharacterNo))
            {
                CCharacter o = m_cOwnerUnit.User.eUserInfo.GetCharacter(m_cOwnerUnit.User.eUserInfo.nCharacterNo);

                byte level = o.GetSkillLevel(stSI.skill_index);

                // The character's skill level is used directly as an index into bonusInfo, so the
                // table must have an entry for every level the character can have.
                m_stSL = stSI.bonusInfo[level];
            }
        }
    }

    /// <summary>
    /// Attaches the start effect to the owner's effect root and schedules a trigger to switch it
    /// off when its particles end. It then plays the start sound and attaches the arrow effect to
    /// "ArrowSocket", with its collider off.
    /// </summary>
    public void StartEffect()
    {
        CVisualManager cVM = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        CVisual cV = cVM.AddNotUseVisual(m_stSI.strStartEffect, false);
        if (cV != null)
        {
            cVM.Attach(m_cOwnerUnit.Visual.nVisualIndex, cV.nVisualIndex, m_cOwnerUnit.Visual.m_fxRoot.name);

            CTriggerManager cTM = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
            float useTime = 0.0f;
            if (useTime == 0.0f)
            {
                useTime = cVM.GetParticleDurationTime(cV.nVisualIndex);
            }

            // Falls back to 2 seconds when the particle system reports no duration, so the effect
            // is still switched off.
            if (useTime == 0.0f)
            {
                useTime = 2.0f;
            }

            cTM.CreateTrigger(new CTriggerSetUseVisual(Time.time + useTime, 0.0f, cV.nVisualIndex, false));
        }

        CSoundManager cSM = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        cSM.Play(m_stSI.strStartSound, false);

        cV = cVM.AddNotUseVisual(m_stSI.strArrowEffect, false);
        if (cV != null)
        {
            // The arrow is only for show; its collider is turned off so that it does not touch
            // anything while it rides the socket.
            if (cV.m_fxRoot.GetComponent<Collider>() != null)
            {
                cV.m_fxRoot.GetComponent<Collider>().enabled = false;
            }

            cVM.Attach(m_cOwnerUnit.Visual.nVisualIndex, cV.nVisualIndex, "ArrowSocket");
            m_nVisualArrow = cV.nVisualIndex;
        }
    }

    public void ArrowEffectPosition()
    {
        if (m_nVisualArrow != 0)
        {
            CVisualManager cVM = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
            cVM.SetLocalPosition(m_nVisualArrow, Vector3.zero);
        }
    }

    /// <summary>
    /// 일반 발사체 발사
    /// </summary>
    /// <param name="ray"></param>
    protected void ShootNormalMissile( Ray ray)
    {
        // Fires the level's missile from "ArrowSocket" toward the point 100 units along the ray.
        // Example: a ray from (0,0,0) with direction (0,0,1) aims at (0,0,100). A missile key of 0
        // means there is no missile, and nothing is fired.
        CMissileManager cMM = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);

        stMissileInfo stMI = cMM.GetMissileInfo(m_stSL.nMissileIndex);
        if( stMI.m_nKey == 0 )
        {
            return;
        }

        cMM.CreateMissile(m_cOwnerUnit, ray.origin + ray.direction * 100.0f, stMI.m_nKey, stMI.m_SoundStart, 
            m_stSI.skill_index, Time.time, "ArrowSocket", Vector3.zero, ray.origin, CUnit.e_UnitType.user);
    }

    /// <summary>
    /// Runs when a shot has gone off, normally through OnDestroy. Only for the local user, it
    /// restores the slot's ring and bar colors. It then hides the arrow and spends the slot's
    /// charge. Finally it sets m_bUseSkillSlot back to 0xff.
    /// </summary>
    public void ShootAfterProcess()
    {
        if (m_cOwnerUnit.User == CSingleton<CClient>.Instance.eUser)
        {
            CUIManager cUI = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
            cUI.m_clUIInfo.RevertOriginalColor("round_ring" + m_EquipSkill.m_bSlotIndex + "_0", true);
            cUI.m_clUIInfo.RevertOriginalColor("round_ring" + m_EquipSkill.m_bSlotIndex + "_1", true);
            cUI.m_clUIInfo.RevertOriginalColor("skill_bar_fill" + m_EquipSkill.m_bSlotIndex, true);

        }

        // Hiding the arrow again after OnDestroy already did sets m_nVisualArrow to zero,
        // whichever path got here first.
        CVisualManager cVM = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        cVM.SetUseVisual(m_nVisualArrow, false);
        m_nVisualArrow = 0;

        // 게이지 재사용 옵션 처리.
        if (m_EquipSkill.m_bHitCountDecreaseActiveUseSkillHitCount > 0 && m_EquipSkill.m_bHitCountDecreaseActiveCount > 0)
        {
            if (m_EquipSkill.m_cHitCountDecreaseActiveAutoDecrease)
            {
                // Byte arithmetic: if more bullets were fired than uses were banked, the count
                // wraps around instead of going negative.
                // So the bullets are first capped at the banked uses, and the count stops at zero.
                if (m_bBulletCount > m_EquipSkill.m_bHitCountDecreaseActiveCount)
                    m_bBulletCount = m_EquipSkill.m_bHitCountDecreaseActiveCount;
                m_EquipSkill.m_bHitCountDecreaseActiveCount -= m_bBulletCount;
                m_bBulletCount = 0;
            }
            else
            {
                // Without auto-decrease, each use costs exactly one banked use, however many
                // bullets were fired.
                m_EquipSkill.m_bHitCountDecreaseActiveCount -= 1;
            }

            // The pending value in m_bHitCountDecreaseActiveType is added to the bank once and
            // then set to zero. Example: bank 2, pending 1, no auto-decrease: 2 - 1 + 1 = 2.
            m_EquipSkill.m_bHitCountDecreaseActiveCount += m_EquipSkill.m_bHitCountDecreaseActiveType;
            m_EquipSkill.m_bHitCountDecreaseActiveType = 0;

            // With banked uses, a full gauge is emptied only when it was actually full; a gauge
            // that is still refilling keeps its progress.
            if (m_EquipSkill.m_fGauge_Max <= m_EquipSkill.m_fGauge_Current)
            {
                m_EquipSkill.m_fGauge_Current = 0.0f;
            }
        }
        else
        {
            // The reuse option is off or nothing is banked, so the whole gauge pays for the use.
            m_EquipSkill.m_fGauge_Current = 0.0f;
        }

        m_cOwnerUnit.PlayerUnit.m_bUseSkillSlot = 0xff;
    }

    /// <summary>
    /// Undoes the cast preparation after a failed shot: it restores the slot UI, hides the arrow
    /// and frees the selected slot. Unlike ShootAfterProcess, it leaves the gauge and the banked
    /// uses untouched.
    /// </summary>
    public void ShootFailProcess()
    {
        // Skills whose data sets bAvoidInactive skip this undo completely.
        if (m_stSI.bAvoidInactive)
            return;

        if (m_cOwnerUnit.User == CSingleton<CClient>.Instance.eUser)
        {
            CUIManager cUI = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
            cUI.m_clUIInfo.RevertOriginalColor("round_ring" + m_EquipSkill.m_bSlotIndex + "_0", true);
            cUI.m_clUIInfo.RevertOriginalColor("round_ring" + m_EquipSkill.m_bSlotIndex + "_1", true);
            cUI.m_clUIInfo.RevertOriginalColor("skill_bar_fill" + m_EquipSkill.m_bSlotIndex, true);
        }

        CVisualManager cVM = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        cVM.SetUseVisual(m_nVisualArrow, false);
        m_nVisualArrow = 0;

        m_cOwnerUnit.PlayerUnit.m_bUseSkillSlot = 0xff;

        if (m_cOwnerUnit.User.eUserInfo.nCharacterNo == 1)
        {
            m_cOwnerUnit.SetAnimSubState(0.0f);
        }
    }

    public CPlayerInfo.cEquipSkill equipSkill
    {
        get
        {
            return m_EquipSkill;
        }
    }

    public stSkillInfo stSI
    {
        get
        {
            return m_stSI;
        }
    }

    public stSkillLevel stSL
    {
        get
        {
            return m_stSL;
        }
    }

    /// <summary>
    /// True once OnDestroy has run.
    /// </summary>
    public bool removeInEndOfLifeTime
    {
        get
        {
            return m_bRemoveInEndOfLifeTime;
        }
    }
}
