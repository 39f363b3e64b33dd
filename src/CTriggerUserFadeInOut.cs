/*
 * Fades the user unit out and back in. Start switches its shader to "Mobile/Unlit Culled" with a
 * white _Color, Update writes fOutInValue to the mesh alpha each frame, and OnDestroy restores the
 * original shader. The unit found in Start is kept in a field, and if none was found, Update and
 * OnDestroy do nothing.
 */
using UnityEngine;

// 유저 페이드 인 아웃
public class CTriggerUserFadeInOut : CTrigger {
    // 유저 유닛
    CUnit userUnit = null;
    // 알파 값
    float fOutInValue = 1f;

    public CTriggerUserFadeInOut(float _start_time, float _end_time) : base(_start_time, _end_time) {
    }

    public override void Start() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        // 비주얼 매니져 가져오기
        CVisualManager visualManager = ((CVisualManager)Manager(CManager.EManagerID.MI_START_INIT));
        visualManager.ChangeShaderColor(userUnit.Visual.nVisualIndex, "Mobile/Unlit Culled", "_Color", Color.white, string.Empty, Color.clear, string.Empty, 0f);
    }

    public override void OnDestroy() {
        if (userUnit == null) {
            return;
        }

        // 비주얼 매니져 가져오기
        CVisualManager visualManager = ((CVisualManager)Manager(CManager.EManagerID.MI_START_INIT));
        visualManager.RestoreShader(userUnit.Visual.nVisualIndex);
    }

    public override void Update() {
        if (userUnit == null) {
            return;
        }

        // 비주얼 매니져 가져오기
        CVisualManager visualManager = ((CVisualManager)Manager(CManager.EManagerID.MI_START_INIT));

        // 유저 유닛 안보이게
        visualManager.SetSkinnedMeshTextureAlpha(userUnit.Visual.nVisualIndex, "_Color", fOutInValue);

        // Alpha drops by 0.1 per update until 0.1 s before m_fEndTime, then climbs back toward 1.
        // The step is per frame, not per second, so going from 1 to 0 takes about ten updates, and
        // because the write happens before the step, each frame shows the previous frame's value.
        if (m_fEndTime - 0.1f >= Time.time && fOutInValue > 0f) {
            fOutInValue -= 0.1f;
        }
        else if (m_fEndTime - 0.1f < Time.time && fOutInValue < 1f) {
            fOutInValue += 0.1f;
        }
    }
}
