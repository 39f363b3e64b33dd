/// <summary>
/// Freezes a unit's motion for the trigger's lifetime and suspends the skills of non-user units
/// until the trigger ends. Start sets Info.MotionStop and, for non-user units, calls
/// ClearDontMoveSkill on the monster info. OnDestroy clears the flag and, through the AI manager,
/// recreates each skill listed in MonsterInfo.StoppedSkills. It then empties that list so the same
/// skills are not recreated again. When skipThrowStone is true, skills whose card data has the
/// throwStone type are dropped instead of recreated. Both steps do nothing if the unit or its Info
/// is missing.
/// </summary>
public class CTriggerMotionStop : CTrigger
{
    bool skipThrowStone;

    public CTriggerMotionStop(float startTime, float duration, int unitID, bool skipThrowStone) : base(startTime, duration, unitID)
    {
        this.skipThrowStone = skipThrowStone;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(UnitID);
        if (unit == null)
        {
            return;
        }

        if (unit.Info == null)
        {
            return;
        }
        unit.Info.MotionStop = true;
        
        // 사용중인 모든 스킬을 캔슬케한다
        if (unit.UnitType != CUnit.e_UnitType.USER)
        {
            unit.MonsterInfo.ClearDontMoveSkill();
        }
    }
    public override void OnDestroy()
    {
        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(UnitID);
        if (unit == null)
        {
            return;
        }
        if (unit.Info == null)
        {
            return;
        }
        unit.Info.MotionStop = false;
        if (unit.UnitType != CUnit.e_UnitType.USER)
        {
            CAIManager aiManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
            for (int i = 0; i < unit.MonsterInfo.StoppedSkills.Count; i++)
            {
                stMonsterSkill skill = cardControl.GetMonsterSkill(unit.MonsterInfo.StoppedSkills[i]);
                if (this.skipThrowStone == true && skill.Type == stMonsterSkill.e_Type.throwStone)
                {
                    continue;
                }
                aiManager.CreateMonsterSkill(unit, unit.MonsterInfo.StoppedSkills[i], true, true, true, false);
            }
            unit.MonsterInfo.StoppedSkills.Clear();
        }
    }
    public override void Update()
    {
    }
}
