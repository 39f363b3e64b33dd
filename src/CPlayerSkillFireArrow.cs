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
        ShootNormalMissile(ray);
        return true;
    }

    /// <summary>
    /// Splash damage: every attackable unit within m_fDamageDistance (2D) of the struck target
    /// takes a hit; the struck target itself is excluded here.
    /// </summary>
    public override void DamageAfterProcess()
    {
        if (m_cTargetUnit == null)
            return;

        CUnitManager cUM = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit   cU = null;
        // Targets are collected before any damage is applied, so changes made by DamageProcess do
        // not affect which units are selected.
        List<CUnit>     list = new List<CUnit>();
        for (int i = 0; i < cUM.m_listUnit.Count; i++)
        {
            cU = cUM.m_listUnit[i];

            if (m_cTargetUnit.m_iUnitIndex == cU.m_iUnitIndex)
                continue;

            if (cUM.AttackAble(m_cOwnerUnit, cU, true, true))
            {
                float distance = CDefine.GetDistance2D(m_cTargetUnit.m_cState.Position, cU.m_cState.Position);
                if (distance < m_stSI.m_fDamageDistance)
                {
                    list.Add(cU);
                }
            }
        }

        CUIManager cUI = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager cSM = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);

        for (int i = 0; i < list.Count; i++)
        {
            cUM.DamageProcess(m_cOwnerUnit, list[i], list[i].m_cState.Position, 0f, false, CCollisionProcess.e_CollisionPart.BODY, 0.0f, 0.0f, stSI.m_iDamageIndex, m_EquipSkill.m_iSkillIndex, 1.0f, CSingleton<CInput>.Instance.vecMousePosition, stMissileInfo.e_damageType.NONE);

            CMissileManager cMM = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
            stMissileInfo stMI = cMM.GetMissileInfo(stSI.m_iDamageIndex);
            if (stMI.m_iModelID != 0)
            {
                cUI.AddDamageFX(stMI.m_iImpactFx, list[i].m_cState.Position, stMI.m_iImpactFxOption, 0, false, false);

                cSM.AddPlay(stMI.m_iImpactSound);
            }
        }
    }

    public override void HitAfterProcess(Vector3 hitPosition, float extraValue = 0.0f)
    {

    }
}
