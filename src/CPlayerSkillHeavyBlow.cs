/*
 * A skill that fires one normal missile, ends at once, and after a hit calls the unit manager's
 * knockback option on the struck target, pushing it away from the owner's position by the skill's
 * fArgument1.
 */
using UnityEngine;

public class CPlayerSkillHeavyBlow : CPlayerSkill
{
    public CPlayerSkillHeavyBlow()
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
        // Shot and done: the skill ends with its shot.
        OnDestroy();
        return true;
    }

    public override void DamageAfterProcess()
    {
    }

    public override void HitAfterProcess(Vector3 hitPosition, float extraValue = 0.0f)
    {
        // With no struck target recorded there is nothing to knock back.
        if (m_cTargetUnit == null)
            return;

        CUnitManager cOM = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        cOM.SkillHitAfterOption(m_cTargetUnit, m_cOwnerUnit.UnitIndex, stMonsterSkill.e_Option.knockBack,
            0.1f, m_cOwnerUnit.move.curPos, stSI.fArgument1, stSI.skill_index, extraValue);
    }
}
