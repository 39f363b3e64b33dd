/*
 * Runs the ending credits: the ending text is chosen by difficulty, then it and the staff text
 * scroll up. Once the staff text reaches its final height, CDefine.NextScene loads after five
 * seconds. While scrolling, any input toggles a 4x time scale; after scrolling, input goes to
 * EH_btn_GoTitle. The time scale is reset to 1 before each of these scene changes.
 */
using UnityEngine;

public class CEndingUI : CUI {
    #region member variables

    private float m_fFinalTextPositionY;
    private bool m_bLastMoveUp;

    // The scene before the ending sets where it goes (CDefine.NextScene): back there, or Title after a stage's
    // result (which skips the lobby) or with none.
    private string m_eNextScene
    {
        set { CDefine.NextScene = (value == string.Empty || value == CDefine.SCENENAME_RESULT) ? CDefine.SCENENAME_TITLE : value; }
    }

    #endregion

    #region destructor

    void OnDestroy() {
        baseOnDestroy();
    }

    #endregion

    #region awake & start

    void Awake() {
        m_eNextScene = CDefine.EEndingScenePrev;

        CSingleton<CClient>.Instance.Init();

        InitUI();
        Init3DUI();
    }

    void Start() {
        CLanguageControl Lang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        if (CSingleton<CGlobalUI>.Instance.m_EMapLevel == CGlobalUI.E_DIFFICULT.normal) {
            EditUILabelText("txt_ending", Lang.GetText(10000136));
        } else if (CSingleton<CGlobalUI>.Instance.m_EMapLevel == CGlobalUI.E_DIFFICULT.hard) {
            ActiveUI("main_bg_prejya", false);
            EditUILabelText("txt_ending", Lang.GetText(10000137));
        } else if (CSingleton<CGlobalUI>.Instance.m_EMapLevel == CGlobalUI.E_DIFFICULT.hell) {
            ActiveUI("main_bg_prejya", false);
            EditUILabelText("txt_ending", Lang.GetText(10000211));
        }

        UILabel endingLabel = (UILabel)GetUI("txt_ending");
        UILabel staffLabel = (UILabel)GetUI("txt_staff");
        // Each travel distance is the label height plus the screen height; for example, a height
        // of 2000 on a 720 screen gives 2720.
        float fEndTextY = endingLabel.height + CDefine.m_vUIScreenSize.y;
        float fStaffTextY = staffLabel.height + CDefine.m_vUIScreenSize.y;

        AddMovingUI("txt_ending", 0.5f, endingLabel.height * 0.04f, E_MOVING_UI_POSITION.E_TOP_CENTER, fEndTextY, false, true, true);
        AddFadeUI("txt_ending", endingLabel.height * 0.04f, 1.0f);
        AddMovingUI("txt_staff", endingLabel.height * 0.04f + 1, staffLabel.height * 0.04f, E_MOVING_UI_POSITION.E_TOP_CENTER, fStaffTextY, false, true, true);
        // The target is the staff label's starting y plus its travel distance, which Update
        // compares against to detect the end of the scroll.
        m_fFinalTextPositionY = GetLocalPosition("txt_staff").y + fStaffTextY;
    }

    #endregion

    #region update

    void Update() {
        CSingleton<CClient>.Instance.Update();
        UpdateUI();

        // m_bLastMoveUp latches on the first frame the target is reached, so LoadScene starts only
        // once.
        if (GetUI("txt_staff") != null && !m_bLastMoveUp) {
            if (GetUI("txt_staff").transform.localPosition.y >= m_fFinalTextPositionY) {
                m_bLastMoveUp = true;
                Time.timeScale = 1.0f;
                StartCoroutine(LoadScene(CDefine.NextScene, 5.0f));
            }
        }

        // 장난입력
        if (CSingleton<CInput>.Instance.InputAnyButtons) {
            if (GetUI("txt_staff") != null) {
                if (GetUI("txt_staff").transform.localPosition.y < m_fFinalTextPositionY) {
                    // Each input flips between 4x and 1x speed; once the staff text is past its
                    // target, the time scale is reset before going to the title.
                    if (Time.timeScale < 4.0f) {
                        Time.timeScale = 4.0f;
                    }
                    else {
                        Time.timeScale = 1.0f;
                    }
                }
                else {
                    Time.timeScale = 1.0f;
                    EH_btn_GoTitle();
                }
            }
        }
    }

    void EH_btn_skip() {
        Time.timeScale = 1.0f;
        EH_btn_GoTitle();
    }
    #endregion

    #region custom functions
    #endregion

    #region event handlers

    #endregion
}
