/*
 * Fades a skinned mesh material in. Each Update derives an alpha from the time elapsed since
 * m_fStartTime against the full span and passes it to the visual manager for the named material.
 */
using UnityEngine;

public class CTriggerSetSkinnedMeshTextureAlphaFadeIn : CTrigger {
	string m_strMaterialName = string.Empty;

	public CTriggerSetSkinnedMeshTextureAlphaFadeIn( float fStartTime,
		                                             float fEndTime,
		                                             short nHandleID,
		                                             string strMaterialName) : base(fStartTime, fEndTime, nHandleID) {
		m_strMaterialName = strMaterialName;
	}

	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		// 경과 시간.
		float fElapsedTime = this.m_fEndTime - this.m_fStartTime;
		// The first argument is the whole span, end minus start; for a 2 s span, CalPercent
		// receives (2, 0.5) half a second in.
		float fAlpha = CDefine.CalPercent( fElapsedTime, Time.time - this.m_fStartTime );

		CVisualManager pVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
		pVisualManager.SetSkinnedMeshTextureAlpha( m_iEntityID, m_strMaterialName, fAlpha );
	}
}
