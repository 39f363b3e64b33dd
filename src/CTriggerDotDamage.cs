/*
 * Poisons a target for the trigger's duration. Start tints the target's model green. Update pulses
 * the green channel, deals a fixed slice of the total damage every damageInterval seconds, and
 * shows the per-second figure about once a second. OnDestroy restores the white tint and shows the
 * figure one last time. The base gets the attacker as unit ID, but the constructor then overwrites
 * m_iID with the target; attackerID and targetID keep both for lookups.
 */
using UnityEngine;

public class CTriggerDotDamage : CTrigger
{
    int attackerID;

    int targetID;
    int damagePerSecond;

    float displayTimer;

    float damageTimer;

    float damagePerTick;
    float damageInterval;
    float colorDelta;

    Vector3 hitPosition;
    float colorValue = 255f;
    bool showDamage = true;

    public CTriggerDotDamage(float startTime, float duration, int attackerID, int targetID, float totalDamage, Vector3 hitPosition, float damageInterval = 0.3f, bool showDamage = true) : base(startTime, duration, attackerID)
    {
        m_iID = targetID;
        this.attackerID = attackerID;
        this.targetID = targetID;
        // Example: 90 total damage over 3 s with a 0.3 s interval gives 9 damage per tick.
        this.damagePerTick = totalDamage / duration * damageInterval;
        this.damageInterval = damageInterval;
        // The displayed figure is truncated: 100 damage over 3 s shows 33.
        this.damagePerSecond = Mathf.FloorToInt(totalDamage / duration);
        this.hitPosition = hitPosition;
        this.showDamage = showDamage;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit target = unitManager.GetUnit(targetID); 
        if (target == null)
        {
            return;
        }

        // Stores the target's visual index in the shared m_iEntityID field.
        m_iEntityID = target.Visual.nVisualIndex;
        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        visualManager.ChangeShaderColor(target.Visual.nVisualIndex, "Transparent/Cutout/VertexLit", "_Color", Color.green, string.Empty, default(Color), string.Empty, 0f);
        // Starting the timer just past the interval makes the first Update deal a tick at once
        // instead of waiting a full interval.
        damageTimer = damageInterval + 0.1f;
    }
    public override void OnDestroy()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit target = unitManager.GetUnit(targetID);
        // If the target is gone, the user unit is used instead to reset the tint and position the
        // final number.
        if (target == null)
        {
            target = unitManager.GetUserUnit();
        }
        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        visualManager.ChangeShaderColor(target.Visual.nVisualIndex, "Transparent/Cutout/VertexLit", "_Color", Color.white, string.Empty, default(Color), string.Empty, 0f);

        displayDotDamage(target.Visual.m_fxTransform.position);
    }
    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit attacker = unitManager.GetUnit(attackerID); 
        if (attacker == null)
        {
            return;
        }

        CUnit target = unitManager.GetUnit(targetID);
        if (target == null)
        {
            return;
        }

        // colorValue starts at 255 with a delta of 0, so the first call sets the delta to -2. It
        // then steps by 2 per Update, turning at the thresholds, so it moves between roughly 125
        // and 255.
        if (colorValue < 127f)
        {
            colorDelta = 2f;
        }
        else if (colorValue > 254f)
        {
            colorDelta = -2f;
        }
        colorValue += colorDelta;

        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        visualManager.ChangeShaderColor(target.Visual.nVisualIndex, "Transparent/Cutout/VertexLit", "_Color", new Color(0f, colorValue / 255f, 0f), string.Empty, default(Color), string.Empty, 0f);

        displayTimer += Time.deltaTime;
        // About once a second the per-second figure appears above the target, except when the
        // attacker is the user unit.
        if (displayTimer >= 1f)
        {
            displayTimer = 0f;
            if (attacker.UnitType != CUnit.e_UnitType.user)
            {
                displayDotDamage(target.Visual.m_fxTransform.position);
            }
        }

        damageTimer += Time.deltaTime;

        // Ticks are not queued: a long frame still yields only one tick, and the timer restarts
        // from 0.
        if (damageTimer < damageInterval)
        {
            return;
        }
        damageTimer = 0f;

        if (unitManager.AttackAble(attacker, target, true, true))
        {
            // Each tick deals damagePerTick as POISON damage. A tick is lost if AttackAble is
            // false at that moment.
            unitManager.DamageProcess(attacker, target, hitPosition, damagePerTick, false, CCollisionProcess.e_CollisionPart.BODY, 0f, 0f, 0, 0, 0f, CInput.e_AutoFire.none,stMissileInfo.e_damageType.POISON);
        }
    }

    void displayDotDamage(Vector3 position)
    {
        // With showDamage false, both the periodic figures and the final figure are suppressed.
        if (this.showDamage == false)
        {
            return;
        }

        Vector3 textPosition = position;
        // The text is placed 1.5 units above the target's effect transform.
        textPosition.y += 1.5f;
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_dot", textPosition, this.damagePerSecond, CUIManager.cGameText.e_Type.damage);
    }
}
