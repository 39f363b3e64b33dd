/// <summary>
/// Shows a head effect that fades along with the monster. Start attaches it at the head socket when
/// there is one, scaled by height, and reads its tint. Each Update copies the monster's
/// skinned-mesh alpha into that colour.
/// </summary>
public class CMonsterSkillUnbeatAbleKey : CMonsterSkill
{
	public short m_sFxID;
	UnityEngine.Color m_kColor = UnityEngine.Color.white;

	public override void Start()
	{
		CUIManager kUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
		string hr = string.Empty;
		if (this.monster.Visual.m_dicSocket.ContainsKey("Bip01 HeadNub"))
			hr = "Bip01 HeadNub";

		float fLargeScaleUp = 1.0f;
		// For example, height 6 gives scale 2, while heights up to 3 keep scale 1.
		if ((this.monster.GetHeight() / 3.0f) > 1.0f)
			fLargeScaleUp = this.monster.GetHeight() / 3.0f;
		this.m_sFxID = kUIManager.AddHeadFx(this.monster, "Prefabs/FX/FX_UnbeatAbleKey", hr, fLargeScaleUp, true);
		CVisualManager kVisualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		this.m_kColor = kVisualManager.GetShaderColor(this.m_sFxID, "_TintColor");      
	}

	public override void Update()
	{
		CVisualManager kVisualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		float fAlpha = kVisualManager.GetSkinnedMeshTextureAlpha(this.monster.Visual.nVisualIndex);
		this.m_kColor.a = fAlpha;

		// At exactly full opacity the effect's own shader is restored. Otherwise an unlit shader
		// shows the faded colour.
		if( 1.0f == fAlpha )
		{
			kVisualManager.RestoreShader(this.m_sFxID);
		}
		else
		{
			kVisualManager.ChangeShaderColor(this.m_sFxID, "Mobile/Unlit Culled", "_Color", this.m_kColor, string.Empty, new UnityEngine.Color(), string.Empty, 0.0f);
		}
	}
}
