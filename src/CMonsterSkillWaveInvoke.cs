using UnityEngine;

/// <summary>
/// Spawns every wave in m_nActionWaveIndexArray when the skill starts, then lasts while the skill
/// animation plays.
/// </summary>
public class CMonsterSkillWaveInvoke : CMonsterSkill {
    CAnimatorController.e_State eWaveState;
    bool bWaveInvoke = false;
    /// <summary>
    /// Map action key search starts at 1000 and counts up until AddMapAction accepts one; this
    /// counter is never reset, so later waves take higher keys.
    /// </summary>
    int nWaveStartIdx = 1000;
    public override void Start() {
        // 웨이져의 경우 스킬 시작시 웨이브 발현
        CVisualControl mVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
        eWaveState = mVisualControl.GetAnimAtString(m_mySkillInfo.m_sAnimName);
        CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
        foreach (int _waveIdx in m_mySkillInfo.m_nActionWaveIndexArray) {
            CMapActWaveInvoke pInvokeWave = new CMapActWaveInvoke(_waveIdx);
            stWaveInfo _waveInfo = pMapManager.mWaveInfo[pInvokeWave.m_nWaveIndex];
            // A "self" wave gets a regen entry copied from this monster's first regen slot but
            // placed at its current position, named by unit and wave index so each is distinct.
            if (_waveInfo.m_sParameter[0] == "self") {
                pInvokeWave.m_sActMapMoveID = "self" + m_mySelf.UnitID + ":" + _waveIdx + "";
                stMapRegen addReg = new stMapRegen();
                addReg.Copy(m_mySelf.EnemyData.RegenArray[0]);
                addReg.m_sEventName = pInvokeWave.m_sActMapMoveID;
                addReg.pos = m_mySelf.State.Destination;
                System.Collections.Generic.List<stMapRegen> pList = new System.Collections.Generic.List<stMapRegen>();
                pList.Add(addReg);
                pMapManager.AddMapRegenList(pList);
            }
            // These enemy indices mark the wave as the first boss wave.
            if (m_mySelf.MonsterTable.nEnemyIndex == 997 || m_mySelf.MonsterTable.nEnemyIndex == 998 || m_mySelf.MonsterTable.nEnemyIndex == 999
                || m_mySelf.MonsterTable.nEnemyIndex == 2997 || m_mySelf.MonsterTable.nEnemyIndex == 2998 || m_mySelf.MonsterTable.nEnemyIndex == 2999) {
                pInvokeWave.bIsFirstBossWaveInvoke = true;
            }
            while (!pMapManager.AddMapAction(nWaveStartIdx, pInvokeWave)) {
                nWaveStartIdx++;
            }
            CGameMain gameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
            pInvokeWave.Action(gameMain);
        }
    }
    public override void Update() {
        if (!bWaveInvoke) {
            CAnimatorController.e_State eState = m_mySelf.GetAnimState();
            // First waits for the skill animation to begin; the skill ends once the animator
            // leaves it.
            if (eState == eWaveState) {
                bWaveInvoke = true;
            }
            else {
                SetSkillAnimation();
            }
        } else {
            CAnimatorController.e_State eState = m_mySelf.GetAnimState();
            if (eState != eWaveState) {
                OnDestroy();
            }
        }
    }
}
