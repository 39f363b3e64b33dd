/*
 * Grows a visual and fades its tint over the trigger's span, then restores it. Start reads the
 * visual's current x scale and tint color and computes per-tick steps. Update applies one step
 * whenever more than 0.1 seconds have passed. OnDestroy puts back the starting scale, marks the
 * visual unused and restores its shader.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 스킬 & 보스 - 칼 사이즈 & 알파값 조정
 * Date      : 2014.09.16
 ***********************************************************************************************/
public class CTriggerScaleFade : CTrigger
{
    private short   m_snTargetID;
    private float   m_fTime;
	private Color	m_cColor		= Color.white;
    
    private float   m_fScale        = 1.0f;
    private float   m_fScaleGap     = 0.0f;

	private float m_fAlphaGap		= 0.0f;
	private float m_fAlpha			= 0.0f;

    private float   m_fLastScale;
    
    private float   m_fPrevTime;

    public CTriggerScaleFade(float _fStartTime, float _fEndTime, short _snTargetID) : base(_fStartTime, _fEndTime) 
    {
        m_snTargetID    = _snTargetID;
        m_fTime         = _fEndTime;
    }
	
    /** 실제 작동 
        - 칼의 사이즈, 알파 조정
        */
    public override void Start()
    {
        CVisualManager _cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        CVisual        _cVisual        = _cVisualManager.GetVisual(m_snTargetID);

        // With no visual, the steps stay 0, so Update changes neither the scale nor the alpha.
        if(_cVisual == null) { return; }

        m_fScale        = _cVisual.m_fxTransform.localScale.x;
        // The steps come from the end-time argument. Example: scale 2 and m_fTime 1 give a scale
        // step of 0.1 and an alpha step of 0.05, so ten ticks grow the visual to 3 and take alpha
        // from 0.5 to 0.
        m_fScaleGap     = (m_fScale / m_fTime) * 0.05f;
        m_fAlpha        = 0.5f;
		m_fAlphaGap     = (0.5f / m_fTime) * 0.1f;

        m_fLastScale    = m_fScale;
        m_fPrevTime     = Time.time;

		m_cColor		= _cVisualManager.GetShaderColor(m_snTargetID, "_TintColor");
    }

    /** 실제 작동 
        - 칼의 원래 사이즈, 셰이더 복구
        */
    public override void OnDestroy()
    {
        CVisualManager _cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        if(_cVisualManager != null)
        {
            // m_fScale still holds the starting scale, so the visual returns to its starting size.
            _cVisualManager.SetScale(m_snTargetID, m_fScale);
            _cVisualManager.SetUseVisual(m_snTargetID, false);
            _cVisualManager.RestoreShader(m_snTargetID);
        }
    }

    /** 실제 작동 
        - 칼의 사이즈, 알파 조정
        */
    public override void Update()
    {
        // Ticks are spaced by elapsed time, so a long frame still applies only one step.
        if(Time.time - m_fPrevTime > 0.1f)
        {
            m_fPrevTime     = Time.time;
            m_fLastScale    += m_fScaleGap;
            m_fAlpha		-= m_fAlphaGap;

            CVisualManager _cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

            _cVisualManager.SetScale(m_snTargetID, m_fLastScale);

			m_cColor.a = m_fAlpha;

			// Each tick switches to the additive particle shader, using the tint color with the
			// updated alpha.
			_cVisualManager.ChangeShaderColor(m_snTargetID, "Mobile/Particles/Additive Culled", "_TintColor", m_cColor
												, string.Empty , default(Color), string.Empty, 0.0f);
        }
    }
}
