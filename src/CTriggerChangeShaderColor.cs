/*
 * Tints a visual's shader while the trigger lives. Every Update asks the visual manager to apply
 * the base color to the named texture and color property, plus an optional pattern texture and
 * color. OnDestroy calls RestoreShader on the same m_iEntityID to undo the change. The visual
 * manager is fetched with the MI_START_INIT ID.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerChangeShaderColor.
public class CTriggerChangeShaderColor : CTrigger {
	string m_strTextureName = string.Empty;
	string m_strColorName = string.Empty;
	string m_strPetternTextureName = string.Empty;
	Color m_kBaseColor;
	Color m_kPatternColor;

	/// <summary>
	/// Without a pattern argument, the pattern name is empty and the pattern color is
	/// default(Color), with all four channels zero.
	/// </summary>
	public CTriggerChangeShaderColor( float fStartTime, float fEndTime, short nHandleID, 
		                              string strTextureName, string strColorName, Color kBaseColor,
		                              string strPetternTextureName = "", Color kPatternColor = default(Color) ) : base(fStartTime,fEndTime, nHandleID) {
		m_strTextureName = strTextureName;
		m_strColorName = strColorName;
		m_kBaseColor = kBaseColor;
		m_kPatternColor = kPatternColor;
		m_strPetternTextureName = strPetternTextureName;
	}

	public override void Start() {
	}

	public override void OnDestroy() {
		CVisualManager pVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
		pVisualManager.RestoreShader( m_iEntityID );
	}

	public override void Update() {
		CVisualManager pVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
		pVisualManager.ChangeShaderColor( m_iEntityID, m_strTextureName, m_strColorName,
			                              m_kBaseColor, m_strPetternTextureName, m_kPatternColor, string.Empty, 0.0f );
	}
}
