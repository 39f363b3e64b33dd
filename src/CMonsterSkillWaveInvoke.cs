/*
 * Summons waves when it starts, then stays active while the monster plays the skill animation. For
 * each summon wave index, Start builds a wave action and adds a regen point at the monster when
 * the wave's first regen entry is "self". It then stores the action under the first free
 * map-action key from nWaveStartIdx upward and runs it at once. Update requests the skill
 * animation until it plays, then ends the skill when the state changes.
 */
using UnityEngine;

public class CMonsterSkillWaveInvoke : CMonsterSkill {
    CAnimatorController.e_State eWaveState;
    bool bWaveInvoke = false;
    /// <summary>
    /// Start key for map actions. It is kept after a success, so the next wave retries that key
    /// first and then moves upward.
    /// </summary>
    int nWaveStartIdx = 1000;
    public override void Start() {
        // 웨이져의 경우 스킬 시작시 웨이브 발현
        CVisualControl mVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
        eWaveState = mVisualControl.GetAnimAtString(skillInfo.animation);
        CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
        foreach (int _waveIdx in skillInfo.summon_wave_index) {
            CMapActWaveInvoke pInvokeWave = new CMapActWaveInvoke(_waveIdx);
            stWaveInfo _waveInfo = pMapManager.mvWaveInfo[pInvokeWave.m_iActionWave];
            if (_waveInfo.m_lstRegen[0] == "self") {
                // The id joins "self", the unit index and the wave index; for example, unit 12 and
                // wave 5 give "self12:5".
                pInvokeWave.m_sActMapMoveID = "self" + monster.UnitIndex + ":" + _waveIdx + "";
                stMapRegen addReg = new stMapRegen();
                // Copies the monster's first regen entry, then overrides its id and places it at
                // the monster's current position.
                addReg.Copy(monster.MonsterUnit.lstRegen[0]);
                addReg.regenId = pInvokeWave.m_sActMapMoveID;
                addReg.position = monster.move.curPos;
                System.Collections.Generic.List<stMapRegen> pList = new System.Collections.Generic.List<stMapRegen>();
                pList.Add(addReg);
                pMapManager.AddMapRegenList(pList);
            }
            // Six specific card indices mark the action with bIsFirstBossWaveInvoke.
            if (monster.MonsterUnit.monsterCardInfo.Card_index == 997 || monster.MonsterUnit.monsterCardInfo.Card_index == 998 || monster.MonsterUnit.monsterCardInfo.Card_index == 999
                || monster.MonsterUnit.monsterCardInfo.Card_index == 2997 || monster.MonsterUnit.monsterCardInfo.Card_index == 2998 || monster.MonsterUnit.monsterCardInfo.Card_index == 2999) {
                pInvokeWave.bIsFirstBossWaveInvoke = true;
            }
            // Tries keys upward until AddMapAction accepts one, with no upper limit on the search.
            while (!pMapManager.AddMapAction(nWaveStartIdx, pInvokeWave)) {
                nWaveStartIdx++;
            }
            CGameMain gameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
            pInvokeWave.Action(gameMain);
        }
    }
    public override void Update() {
        if (!bWaveInvoke) {
            CAnimatorController.e_State eState = monster.GetAnimState();
            if (eState == eWaveState) {
                bWaveInvoke = true;
            }
            else {
                // Keeps requesting the skill animation until the controller reports the wave
                // state; the skill ends on the first later frame when it differs.
                SetSkillAnimation();
            }
        } else {
            CAnimatorController.e_State eState = monster.GetAnimState();
            if (eState != eWaveState) {
                OnDestroy();
            }
        }
    }
}
