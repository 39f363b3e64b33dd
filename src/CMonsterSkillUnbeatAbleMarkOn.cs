/// <summary>
/// Adds an additive effect at the monster's Bip01 bone, sized at the monster's x scale plus 0.2 and
/// tinted at alpha 0.6. Each Update follows the monster's skinned-mesh alpha.
/// </summary>
public class CMonsterSkillUnbeatAbleMarkOn : CMonsterSkill
{
	public short m_sFxID;
	UnityEngine.Color m_kColor = UnityEngine.Color.white;

	public override void Start()
	{
		CUIManager kUIManager = (CUIManager)this.Manager( CManager.EManagerID.MI_UI_MANAGER );

		string ml = "Bip01";

		// 추가로 켜지는 이펙트는 몬스터 크기보다 조금 크게 보이게 조정
		float fSacle = this.monster.Visual.m_fxRoot.transform.localScale.x + 0.2f;
		this.m_sFxID = kUIManager.AddHeadFx(this.monster, "Prefabs/FX/FX_UnbeatAbleOn",	ml, fSacle, false );

		CVisualManager kVisualManager = (CVisualManager)this.Manager( CManager.EManagerID.MI_START_INIT );
		kVisualManager.ChangeShaderColor(this.m_sFxID, "Mobile/Particles/Additive Culled", "_TintColor",
				new UnityEngine.Color(1.0f, 1.0f, 1.0f, 0.6f), string.Empty, new UnityEngine.Color(), string.Empty, 0.0f);

		this.m_kColor = kVisualManager.GetShaderColor(this.m_sFxID, "_Color");
	}

	public override void Update()
	{
		CVisualManager kVisualManager = (CVisualManager)this.Manager( CManager.EManagerID.MI_START_INIT );

		float texAlpha = kVisualManager.GetSkinnedMeshTextureAlpha(this.monster.Visual.nVisualIndex);

		// The cap keeps the mark no stronger than its starting 0.6; for example, a fully visible
		// monster at 1.0 gives 0.6.
		if(texAlpha > 0.6f)
		{ texAlpha = 0.6f; }

		// Only an alpha change re-sets the shader, so a steady alpha costs no shader call per
		// frame.
		if(texAlpha != this.m_kColor.a)
		{
			this.m_kColor.a = texAlpha;
			kVisualManager.ChangeShaderColor(this.m_sFxID, "Mobile/Particles/Additive Culled", "_TintColor", this.m_kColor, 
					string.Empty, new UnityEngine.Color(), string.Empty, 0.0f);
		}
	}
}
