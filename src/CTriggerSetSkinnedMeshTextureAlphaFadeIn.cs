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
		float fElapsedTime = this.m_EndTime - this.m_StartTime;
		float fAlpha = CDefine.CalPercent( fElapsedTime, Time.time - this.m_StartTime );

		CVisualManager pVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
		pVisualManager.SetSkinnedMeshTextureAlpha( nHandleID, m_strMaterialName, fAlpha );
	}
}
