/*
 * Starts a monster skill on a unit. One constructor selects the skill by ID and the other by
 * stMonsterSkill.e_Type. Each Update looks the unit up by m_iID and, unless it is a user unit,
 * hands the choice to the AI manager.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerCreateMonsterSkill.
public class CTriggerCreateMonsterSkill : CTrigger {
    private int m_iSkillID = 0;
    private stMonsterSkill.e_Type m_eSkillType;
    private bool m_bIsContinue;
    private bool m_bPlaySndSkill;

    public CTriggerCreateMonsterSkill(float fStartTime, float fEndTime, int iEntityID, int iSkillID, bool bIsContinue = true, bool bPlaySndSkill = true) : base(fStartTime, fEndTime, iEntityID) {
		m_iSkillID = iSkillID;
        m_bIsContinue = bIsContinue;
        m_bPlaySndSkill = bPlaySndSkill;
	}

    public CTriggerCreateMonsterSkill(float fStartTime, float fEndTime, int iEntityID, stMonsterSkill.e_Type eSkillType, bool bIsContinue = true, bool bPlaySndSkill = true)
        : base(fStartTime, fEndTime, iEntityID) {
        m_eSkillType = eSkillType;
        m_bIsContinue = bIsContinue;
        m_bPlaySndSkill = bPlaySndSkill;
    }

	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = pUnitManager.GetUnit(m_iID);
		
		if(pUnit != null && pUnit.UnitType != CUnit.e_UnitType.user) {
			CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
			// A nonzero ID selects the ID overload. The type constructor leaves m_iSkillID at 0,
			// so it reaches the type overload. An ID of 0 passed to the first constructor also
			// falls through to the type overload, with m_eSkillType at the enum's default.
			if(m_iSkillID != 0) {
				pAIManager.CreateMonsterSkill(pUnit, m_iSkillID, m_bIsContinue, m_bPlaySndSkill, true, false);
			}else {
				pAIManager.CreateMonsterSkill(pUnit, m_eSkillType, m_bIsContinue, m_bPlaySndSkill, true);
			}
		}
	}
}
