/*
 * Moves the map straight to a given round when the trigger starts, by passing the stored round
 * number to CMapManager.NextRound. Its end time is fixed at 0, and it has no per-frame or cleanup
 * work.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 다음 라운드로 이동
 * Date      : 2014.01.26
 ***********************************************************************************************/
public class CTriggerNextRound : CTrigger
{
    private int m_nNextRound = 1;

    public CTriggerNextRound(float _fStartTime, int _nNextRound) : base(_fStartTime, 0.0f) 
    {
        m_nNextRound = _nNextRound;
    }

    /** 실제 작동 
        - 정해진 라운드로 바로 이동
        */
    public override void Start()
    {
        CMapManager _cMapManager    = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
        _cMapManager.NextRound(m_nNextRound);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
