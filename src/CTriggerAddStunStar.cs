/*
 * Attaches a stun-star UI effect to a unit. On each Update it looks the unit up by m_iID and, if
 * the unit is found, passes the stored bone name, radius, texture path and scale to the UI
 * manager's AddStunStar. Start and OnDestroy are empty, so nothing here removes the effect.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerAddStunStar.
public class CTriggerAddStunStar : CTrigger {
	// Member
	string m_strBoneName = string.Empty;
	float m_fRadius = 0.0f;
    string m_EffTexturePath = string.Empty;
	float m_fEffScale = 1.0f;

    public CTriggerAddStunStar(	float fStartTime, float fEndTime, int iEntityID,
		                        string strBoneName, float fRadius,
                                string effTexturePath = "", float effScale = 1.0f)
        : base( fStartTime, fEndTime, iEntityID ) {

		m_strBoneName = strBoneName;
		m_fRadius = fRadius;
        m_EffTexturePath = effTexturePath;
		m_fEffScale = effScale;
	}

	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {

		CUnitManager pUnitManager = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
		// A missing unit is skipped silently. The star is anchored at the unit's current move
		// position, which is read fresh on each call.
		CUnit pUnit = pUnitManager.GetUnit( m_iID );
		
		if( pUnit != null ) {
			CUIManager pUiManager = (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
			pUiManager.AddStunStar( pUnit, m_strBoneName, pUnit.move.curPos,
                                    m_fRadius, m_EffTexturePath, m_fEffScale );
		}
	}
}
