/*
 * Marks skipping as allowed: every Update sets the input manager's m_bIsPossibleSkip to true, and
 * nothing here sets it back. It targets no entity.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerPossibleSkip.
public class CTriggerPossibleSkip : CTrigger {
	
	public CTriggerPossibleSkip(float fStartTime, float fEndTime) : base(fStartTime, fEndTime) {
	}
	
	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		CInputManager pInputManager = (CInputManager)Manager(CManager.EManagerID.MI_INPUT_MANAGER);
		pInputManager.m_bIsPossibleSkip = true;
	}
}
