/*
 * Shows a drain effect that rises from a point, flies to a unit and then heals that unit. Start
 * spawns the effect below the given position. Update raises it for the first 0.5 s, then pulls it
 * toward the unit, and near the end of its lifetime attaches it to the unit once and applies the
 * heal. The user unit is healed through a short CTriggerRecoverHp plus a text popup. Any other
 * unit gets HP added directly, clamped to its maximum, followed by a boss or regular HP bar
 * refresh.
 */
using UnityEngine;

public class CTriggerVampiric : CTrigger
{
    CVisual fxVisual;

    // Total recovery hp
    int recoverHp;

    // Fx life time
    float fxLifeTime;
    float fxStartTime;
    bool attached;

    Vector3 fxPosition = Vector3.zero;

    public CTriggerVampiric(float startTime, float duration, int unitID, int recoverHp, Vector3 position) : base(startTime, duration, unitID)
    {
        fxPosition = position; 
        this.recoverHp = recoverHp;
        // The effect lifetime equals the trigger duration, so the movement phases in Update are
        // timed against it.
        fxLifeTime = duration;
    }

    public override void Start()
    {
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        // Only y is replaced, so the effect starts at y = -2 with the given x and z.
        fxPosition.y = -2f;
        fxVisual = uiManager.AddDamageFX("Prefabs/FX/Fx_vampiric", fxPosition, 0f, fxLifeTime, false, false);
        fxStartTime = Time.time;
    }
    public override void OnDestroy()
    {
    }
    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(UnitID); 
        if (unit == null)
        {
            return;
        }

        Vector3 position = fxVisual.CachedTransform.position;
        if (Time.time - fxStartTime < 0.5f)
        {
            // The effect rises 0.4 per Update, capped at y = 2. Starting from -2, it takes ten
            // calls to reach the cap.
            position.y += 0.4f;
            if (position.y > 2f)
            {
                position.y = 2f;
            }
            fxVisual.CachedTransform.position = position;
        }
        else if (Time.time - fxStartTime < fxLifeTime - 0.5f)
        {
            // The pull grows over time. Example: 1 s after start, elapsed is 1.5, so the Slerp
            // factor is deltaTime × 2.25.
            float elapsed = Time.time - fxStartTime + 0.5f;
            position = Vector3.Slerp(position, unit.Visual.CachedTransform.position, Time.deltaTime * (elapsed * elapsed));
            fxVisual.CachedTransform.position = position;
        }
        else if (!attached)
        {
            // The attached flag makes the attach and heal happen once, even though this branch is
            // reached on every later Update.
            attached = true;
            fxVisual.CachedTransform.parent = unit.Visual.CachedTransform;
            position = new Vector3(0f, 0.5f, 0f);
            fxVisual.CachedTransform.localPosition = position;

            if (unit.UnitType == CUnit.e_UnitType.USER)
            {
                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                // This trigger spreads recoverHp over 0.5 s and handles the clamping and the HP
                // bar for the user unit.
                triggerManager.CreateTrigger(new CTriggerRecoverHp(Time.time, 0.5f, UnitID, recoverHp));

                string text = "+" + recoverHp + " HP";
                CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                uiManager.AddText2DUI("Prefabs/UI/txt_object", unit, CUIManager.cGameText.e_Type.text, text);
            }
            else
            {
                CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                // The HP before the heal is passed to UpdateBossHP together with the unit.
                float prevHp = unit.Info.Hp;
                unit.Info.Hp += recoverHp;
                if (unit.Info.MaxHp < unit.Info.Hp)
                {
                    unit.Info.Hp = unit.Info.MaxHp;
                }
                if (unit.CardInfo.Grade == stCardInfo.e_Grade.boss)
                {
                    uiManager.UpdateBossHP(unit, prevHp);
                }
                else
                {
                    uiManager.AddText2DUI("Prefabs/UI/play_monsterHP", unit, CUIManager.cGameText.e_Type.hpbar, "game_over");
                }
            }
        }
    }
}
