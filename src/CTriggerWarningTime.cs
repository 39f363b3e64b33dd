/*
 * Shows a warning effect before an attack. On start, if the missile with the stored ID still
 * exists, it spawns the effect at the stored position and scale. If the effect contains a
 * TweenScale, it sets that tween's duration to the effect's life time and restarts it. Nothing
 * runs per frame or on destroy.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 공격 전조 효과
 * Date      : 2013.12.05
 ***********************************************************************************************/
public class CTriggerWarningTime : CTrigger
{
    private string              m_strEffectPath;

    private int                 m_nMissileID;

    private Vector3             m_vPos;
    private float               m_fScale;

    private float               m_fLifeTime;

    private bool                m_bLoop;
    private bool                m_bTorch;

    /// <summary>
    /// When not given, scale and life time default to 0 and the loop and torch flags to false.
    /// </summary>
    public CTriggerWarningTime(int _nTargetID, int _nMissileID, float _fStartTime, float _fEndTime, string _strEffectPath,
        Vector3 _vPos, float _fScale = 0.0f, float _fLifeTime = 0.0f, bool _bLoop = false, bool _bTorch = false) : base(_fStartTime, _fEndTime, _nTargetID) 
    {
        m_nMissileID        = _nMissileID;
        m_strEffectPath     = _strEffectPath;
        m_vPos              = _vPos;
        m_fScale            = _fScale;
        m_fLifeTime         = _fLifeTime;
        m_bLoop             = _bLoop;
        m_bTorch            = _bTorch;
    }

    /** 실제 작동 
        - 전조 효과 생성
        */
    public override void Start()
    {
        CMissileManager _cMissileManager    = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        // No effect is spawned once the missile lookup returns null.
        if(_cMissileManager.GetMissile(m_nMissileID) == null) { return; }
        // 죽었으면 끝
        
        CUIManager      _cUIManager     = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        CVisual _cWarningFX             = _cUIManager.AddDamageFX(m_strEffectPath, m_vPos, m_fScale, m_fLifeTime, m_bLoop, m_bTorch);

        if(_cWarningFX != null)
        {
            TweenScale _TweenScale  = (TweenScale)_cWarningFX.m_fxRoot.GetComponentInChildren(typeof(TweenScale));
            
            if(_TweenScale != null)
            {
                // Matching the tween duration to m_fLifeTime makes the scale animation last as
                // long as the effect; a life time of 0 gives the tween a duration of 0.
                _TweenScale.m_fDuration     = m_fLifeTime;
                UITweener _cUITweener       = (UITweener)_TweenScale;
                // Reset and Play restart the tween so it runs from its beginning for this spawn.
                _cUITweener.Reset(true);
                _cUITweener.Play(true);
            }
        }
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
