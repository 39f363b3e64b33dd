/*
 * Forces the game background's texture color and mode once, when the trigger starts, by handing
 * the stored color and e_BackColorMode to the CGamePlay singleton. It has no per-frame or cleanup
 * work.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 배경 컬러 모드
 * Date      : 2014.01.26
 ***********************************************************************************************/
public class CTriggerBackColorMode : CTrigger
{
    private Color m_cColor;
    private CGamePlay.e_BackColorMode m_eMode;

    /// <summary>
    /// The target ID is fixed at 0, and the trigger never looks up a unit.
    /// </summary>
    public CTriggerBackColorMode(float _fStartTime, float _fEndTime, Color _cColor, CGamePlay.e_BackColorMode _eMode) : base(_fStartTime, _fEndTime, 0) 
    {
        m_cColor = _cColor;
        m_eMode = _eMode;
    }

    /** 실제 작동 
        - 게임 배경 컬러 강제로 변경
        */
    public override void Start()
    {
        CSingletonMono<CGamePlay>.Instance.BackTextureColor(m_cColor, m_eMode);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
