/*
 * On start, deals a fixed damage amount from the trigger's unit to one target at a given hit
 * position. This happens only if both units exist and AttackAble allows it. Nothing happens per
 * frame or on destroy.
 */
using UnityEngine;

public class CTriggerDirectDamage : CTrigger
{
    int targetUnitID;
    float damage;
    Vector3 hitPosition;

    public CTriggerDirectDamage(float startTime, float duration, int unitID, int targetUnitID, float damage, Vector3 hitPosition) : base(startTime, duration, unitID)
    {
        this.targetUnitID = targetUnitID;
        this.damage = damage;
        this.hitPosition = hitPosition;
    }
    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit attacker = unitManager.GetUnit(m_iID); 
        if (attacker == null)
        {
            return;
        }

        CUnit target = unitManager.GetUnit(targetUnitID);
        if (target == null)
        {
            return;
        }

        // If AttackAble refuses, the damage is dropped, not retried, because Update is empty.
        if (unitManager.AttackAble(attacker, target, true, true))
        {
             // The given damage is passed straight through, with zero skill and missile indices
             // and firstHit false.
             unitManager.DamageProcess(attacker, target, hitPosition, damage, false, CCollisionProcess.e_CollisionPart.BODY, 0f, 0f, 0, 0, 1f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE);
        }
    }
    public override void OnDestroy()
    {
    }
    public override void Update()
    {
    }
}
