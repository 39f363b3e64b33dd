/*
 * A skill that fires one normal missile and ends at once. When the missile damages its target,
 * every other attackable unit within fArgument1 (2D distance) of that target also takes a separate
 * damage call, with hit effects and the end sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class CPlayerSkillFireArrow : CPlayerSkill
{
    public CPlayerSkillFireArrow()
        : base()
    {
    }

    public override void Start()
    {
    }

    public override void Update()
    {
    }

    public override bool Shoot(Ray ray)
    {
        // Fires, then ends right away. OnDestroy spends the gauge through ShootAfterProcess, so
        // the gauge is gone before the missile lands.
        ShootNormalMissile(ray);
        // Shot and done: the skill ends with its shot.
        OnDestroy();
        return true;
    }

    /// <summary>
    /// Splash damage around the unit the missile struck. It does nothing until m_cTargetUnit has
    /// been set.
    /// </summary>
    public override void DamageAfterProcess()
    {
        if (m_cTargetUnit == null)
            return;

        CUnitManager cUM = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit   cU = null;
        List<CUnit>     list = new List<CUnit>();
        for (int i = 0; i < cUM.UnitList.Count; i++)
        {
            cU = cUM.UnitList[i];

            // The struck unit is skipped; it has already taken the missile's own hit.
            if (m_cTargetUnit.UnitIndex == cU.UnitIndex)
                continue;

            if (cUM.AttackAble(m_cOwnerUnit, cU, true, true))
            {
                float distance = CDefine.GetDistance2D(m_cTargetUnit.move.curPos, cU.move.curPos);
                // The radius comes from the skill data's fArgument1, not from the level table.
                if (distance < m_stSI.fArgument1)
                {
                    list.Add(cU);
                }
            }
        }

        CUIManager cUI = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager cSM = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);

        for (int i = 0; i < list.Count; i++)
        {
            cUM.DamageProcess(m_cOwnerUnit, list[i], list[i].move.curPos, 0f, false, CCollisionProcess.e_CollisionPart.BODY, 0.0f, 0.0f, stSI.nMissileIndex, m_EquipSkill.m_iSkillIndex, 1.0f, CSingleton<CInput>.Instance.AutoFire, stMissileInfo.e_damageType.NONE);

            CMissileManager cMM = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
            stMissileInfo stMI = cMM.GetMissileInfo(stSI.nMissileIndex);
            // Effect and sound play only when the skill's missile has an entry (key not 0); the
            // damage is dealt either way.
            if (stMI.m_nKey != 0)
            {
                cUI.AddDamageFX(stMI.m_EffectName, list[i].move.curPos, stMI.m_EffectSize, 0, false, false);

                cSM.AddPlay(stMI.m_SoundEnd);
            }
        }
    }

    public override void HitAfterProcess(Vector3 hitPosition, float extraValue = 0.0f)
    {

    }
}
