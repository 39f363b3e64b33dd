/*
 * Restores a visual's shader: each Update calls the visual manager's RestoreShader for
 * m_iEntityID, the same call CTriggerChangeShaderColor makes from OnDestroy.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerRestoreShader.
public class CTriggerRestoreShader : CTrigger {

	public CTriggerRestoreShader( float fStartTime, float fEndTime, short nHandleID) : base(fStartTime,fEndTime, nHandleID) {
	}

	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		CVisualManager pVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
		pVisualManager.RestoreShader( m_iEntityID );
	}
}
