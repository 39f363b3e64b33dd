/*
 * Puts the user unit into a timed boost. Start doubles attack power, raises motion speed by 0.3,
 * halves a positive attack interval, keeps the unit invincible up to the trigger's end time, tints
 * the model red and shows a looping overlay. Update keeps the invincibility topped up, pulses the
 * red tint and keeps the looping fever sound requested. OnDestroy restores attack power, attack
 * interval and speed, resets the tint to white and stops the sound. Start ignores non-user units.
 */
using UnityEngine;

public class CTriggerFever : CTrigger
{
    /// <summary>
    /// Kept on the instance because it is handed to the UI overlay as its display time.
    /// </summary>
    float duration;
    float savedAnimSpeed;
    float savedAttackPower;
    float colorDelta;
    float savedReloadTime;
    float colorValue = 255f;

    public CTriggerFever(float startTime, float duration, int unitID) : base(startTime, duration, unitID)
    {
        this.duration = duration;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        CUnit unit = unitManager.GetUnit(m_iID);
        if (unit == null)
        {
            return;
        }
        if (unit.UnitType != CUnit.e_UnitType.user)
        {
            return;
        }
        m_iEntityID = unit.Visual.nVisualIndex;
        // The original values are saved before any change so that OnDestroy can put them back.
        savedAttackPower = unit.UnitInfo.AttackPoint;
        savedAnimSpeed = unit.GetAnimSpeed();
        unit.UnitInfo.AttackPoint *= 2f;
        // Example: a current motion speed of 1.0 becomes 1.3 during the boost.
        unit.UnitInfo.AnimSpeed = unit.m_fCurrentMotionSpeed + 0.3f;
        if (unit.m_fAttackTimeMax > 0f)
        {
            savedReloadTime = unit.m_fAttackTimeMax;
            unit.m_fAttackTimeMax /= 2f;
        }
        // Only an invincibility time that has already expired is replaced with the trigger's end
        // time; one still running is left alone. Update repeats this check, so a lapse is covered
        // on the next call.
        if (unit.UnitInfo.InvincibleTime < Time.time)
        {
            unit.UnitInfo.InvincibleTime = m_fEndTime;
        }
        unit.SetAnimSpeed(unit.UnitInfo.AnimSpeed);

        visualManager.ChangeShaderColor(unit.Visual.nVisualIndex, "Transparent/Cutout/VertexLit", "_Color", Color.red, string.Empty, default(Color), string.Empty, 0f);
        uiManager.Add2DInGameUI("Prefabs/FX/Fever_set", UITweener.Style.Loop, duration, false);
    }
    public override void OnDestroy()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(m_iID);
        if (unit == null)
        {
            return;
        }

        unit.UnitInfo.AttackPoint = savedAttackPower;
        unit.m_fAttackTimeMax = savedReloadTime;
        // AnimSpeed is cleared to 0 before the saved speed is applied. A saved speed of 0 is
        // restored as 1.
        unit.UnitInfo.AnimSpeed = 0f;
        if (savedAnimSpeed == 0f)
        {
            savedAnimSpeed = 1f;
        }
        unit.SetAnimSpeed(savedAnimSpeed);

        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        visualManager.ChangeShaderColor(unit.Visual.nVisualIndex, "Transparent/Cutout/VertexLit", "_Color", Color.white, string.Empty, default(Color), string.Empty, 0f);

        CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        soundManager.Stop("Fx_fevertime");
    }
    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(m_iID);
        if (unit == null)
        {
            return;
        }
        if (unit.UnitInfo.InvincibleTime < Time.time)
        {
            unit.UnitInfo.InvincibleTime = m_fEndTime;
        }

        // Same pulse as the poison tint: colorValue steps by 2 per Update between roughly 125 and
        // 255, this time on the red channel.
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
        // Uses the visual index cached in m_iEntityID at Start instead of reading it from the unit
        // again.
        visualManager.ChangeShaderColor(m_iEntityID, "Transparent/Cutout/VertexLit", "_Color", new Color(colorValue / 255f, 0f, 0f), string.Empty, default(Color), string.Empty, 0f);
        CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        // Requested on every Update with looping on. OnDestroy stops it by the same name.
        soundManager.Play("Fx_fevertime", true);
    }
}
