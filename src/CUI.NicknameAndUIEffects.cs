/*
 * Checks a nickname typed into a UI label, asks the player to confirm it, and on confirmation
 * writes it to the client's user info and saves. The file also holds small state classes for UI
 * effects and coroutines that wait a number of seconds before closing popups, showing a localized
 * OK popup or starting an async scene load. The nickname flow passes its value through
 * CDefine.mNickname. EH_btn_Nickname writes it; the default confirm handler NicknameChangeResult
 * reads it and then sets it to null, so confirmation must follow validation. Coroutines that take
 * an object argument expect a string holding a number of seconds.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;

using Table;
using PacketDefine;

public partial class CUI : MonoBehaviour
{
    #region __________ OnClick Buttons ___________
    /// <summary>
    /// Runs validation in a fixed order, and each failure shows one error popup and stops: nothing
    /// left after stripping, stripped characters, fewer than 2 characters, more than 8 characters,
    /// then a forbidden-name table hit. Only a name that passes all of these reaches the
    /// confirmation popup.
    /// </summary>
    private void EH_btn_Nickname()
    {
        CDefine.mNickname = GetUILabelText("UILabelNick").Trim();
        // Inside the character class '|' is literal, so this strips '!' through '+' (including
        // '#', '$', '%', '&', '(', ')' and '*'), plus '|', '"', an apostrophe and a backslash. For
        // example "ab#c" becomes "abc".
        string temp = System.Text.RegularExpressions.Regex.Replace(CDefine.mNickname, "[\\!-\\+|\"|'|\\\\]", string.Empty, RegexOptions.Singleline);
        // The nickname entry popup is closed before any check, so an error leaves the player
        // without the entry panel.
        RemoveDynamicUI("popup_nickname_Panel(Clone)");
        
        string forbiddenNames = string.Empty;
        if(string.IsNullOrEmpty(temp) == true)
        {
            PopupError(10000154);
            return;
        }
        
        // Any stripped character rejects the name instead of quietly accepting the cleaned
        // version: "ab#c" differs from "abc" and fails here.
        if(CDefine.mNickname != temp)
        {
            PopupError(10000155);
            return;
        }
        
        // Length counts UTF-16 characters of the cleaned name, so 2 to 8 are accepted: "ab" passes
        // and "abcdefghi" (9) fails the next check.
        if(temp.Length < 2)
        {
            PopupError(10000156);
            return;
        }
        
        if(temp.Length > 8)
        {
            PopupError(10000157);
            return;
        }
        
        // Any non-zero result from the forbidden-name lookup counts as a hit.
        if (CSingleton<CTableForbiddenNames>.Instance.CheckForibbdenNames(CDefine.mNickname, out forbiddenNames) != 0)
        {
            PopupError(10000158);
            return;
        }
        
        CDefine.mNickname = temp;
        
        // If a confirmation popup is already open, no second one is created.
        if(GetActiveUI("popup_set_ok_no(Clone)") == true)
            return;
        
        GameObject g_popup_set_ok_no = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));
        
        AddDynamicUI(g_popup_set_ok_no.transform, "Anchor", string.Empty);
        
        CLanguageControl language_control = (CLanguageControl)CSingleton<CClient>.Instance.
            Control(CControl.EControlID.CI_LANG_CONTROL);
        EditUILabelText("txt_popup_set_ok_no_contents", 
            SbString(new object[] { "(", CDefine.mNickname, ") ", language_control.GetText(10006027) }));
        EditButtonLinkScript( "Btt_popup_set_ok_no_no" , this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript( "Btt_popup_set_ok_no_ok" , this, UIButtonMessage.Trigger.OnClick);
        
        // A handler name in CDefine.mProcFunction replaces NicknameChangeResult as the OK action;
        // the cancel action is always change_nickname_cancel.
        if(string.IsNullOrEmpty(CDefine.mProcFunction) == true ||  
            CDefine.mProcFunction == string.Empty)
        {
            EditButtonLinkFunction("Btt_popup_set_ok_no_ok", "NicknameChangeResult", UIButtonMessage.Trigger.OnClick);
        }
        else
        {
            EditButtonLinkFunction("Btt_popup_set_ok_no_ok", CDefine.mProcFunction, UIButtonMessage.Trigger.OnClick);
        }
        EditButtonLinkFunction("Btt_popup_set_ok_no_no", "change_nickname_cancel", UIButtonMessage.Trigger.OnClick);
    }
    /// <summary>
    /// The name is stored and saved before CDefine.mNickname is cleared. The final message
    /// therefore reads the name back from the user info, not from the cleared field.
    /// </summary>
    private void NicknameChangeResult()
    {
        RemoveDynamicUI("popup_set_ok_no(Clone)");

        CSingleton<CClient>.Instance.eUser.eUserInfo.sName = CDefine.mNickname;
        
        CSingleton<CGlobalUI>.Instance.SetMainUI( this );
        // Persists the new name locally right after it is set on the user info.
        CSingleton<CFileControl>.Instance.SaveFile( false, false );
        CDefine.mNickname = null;
        
        CLanguageControl language_control = (CLanguageControl)CSingleton<CClient>.Instance.
            Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(SbString(new object[] { "\"", CSingleton<CClient>.Instance.eUser.eUserInfo.sName, "\"\n\n", language_control.GetText(10008543) }),  null, "RemovePopupUI", this);
    }
    
    /// <summary>
    /// Shows a single OK popup with localized text textId, and its OK button calls ProcError. If an
    /// OK popup is already open the call does nothing, so only the first error of a sequence is
    /// shown.
    /// </summary>
    private void PopupError(int textId)
    {
        if(GetActiveUI("popup_set_ok(Clone)") == true)
            return;
        
        GameObject g_popup_set_ok = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok"));
        
        AddDynamicUI(g_popup_set_ok.transform, "Anchor", string.Empty);
        
        EditUILabelText("txt_popup_set_ok_contents", textId);		
        EditButtonLinkScript( "Btt_popup_set_ok" , this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_ok", "ProcError", UIButtonMessage.Trigger.OnClick);
    }
    #endregion
    
    
    #region __________ UI Data ___________
    /// <summary>
    /// Groups a position, scale and color that are set together through the constructor.
    /// </summary>
    private class COriginalUIInfo
    {
        public Vector3 position;
        public Vector3 scale;
        public Color color;
        
        public COriginalUIInfo(Vector3 position, Vector3 scale, Color color)
        {
            this.position = position;
            this.scale = scale;
            this.color = color;
        }
    }
    
    private class CAnimationUI
    {
        public string objectName;
        public string animationName;
        
        public CAnimationUI(string objectName, string animationName)
        {
            this.objectName = objectName;
            this.animationName = animationName;
        }
    }
    
    /// <summary>
    /// State for one fade: elapsed time counts toward duration, and isFadeIn gives the direction.
    /// </summary>
    private class CFadeUI
    {
        public Component component;
        public float elapsed;
        public float duration;
        public bool isFadeIn;
        public bool isActive;
        public Color color = default(Color);
    }
    
    /// <summary>
    /// State for one scale impact: power, count and isReturn sit with originalScale, which starts
    /// at zero.
    /// </summary>
    private class CImpactUI
    {
        public Component component;
        public float elapsed;
        public float duration;
        public byte count;
        public bool isActive;
        public bool isReturn;
        public float power;
        public Vector3 originalScale = Vector3.zero;
    }
    
    /// <summary>
    /// State for one movement between startPosition and endPosition. position defaults to
    /// E_MID_CENTER.
    /// </summary>
    private class CMovingUI
    {
        public Component component;
        public float elapsed;
        public float duration;
        public float speed;
        public bool isActive;
        public bool isLoop;
        public bool isReturn;
        public CUI.E_MOVING_UI_POSITION position = CUI.E_MOVING_UI_POSITION.E_MID_CENTER;
        public Vector3 startPosition = Vector3.zero;
        public Vector3 endPosition = Vector3.zero;
    }
    
    /// <summary>
    /// State for one rotation: the axisX, axisY and axisZ bytes sit with speed, direction flags and
    /// the accumulated angle.
    /// </summary>
    private class CRotatingUI
    {
        public Component component;
        public float elapsed;
        public float speed;
        public byte axisX;
        public byte axisY;
        public byte axisZ;
        public bool isActive;
        public bool isLoop;
        public bool isReverse;
        public bool isClockwise;
        public bool isFinished;
        public Vector3 angle = Vector3.zero;
    }
    
    /// <summary>
    /// Fill-amount change from startAmount to endAmount over duration.
    /// </summary>
    private class CUISpriteFillAmount
    {
        public Component component;
        public float elapsed;
        public float duration;
        public float startAmount;
        public float endAmount;
    }
    
    /// <summary>
    /// Number counting on a label from startNumber to endNumber. currentNumber holds the value in
    /// between, and prefix and suffix default to empty.
    /// </summary>
    private class CEditUILabelTextNumber
    {
        public Component component;
        public float elapsed;
        public float duration;
        public float startNumber;
        public float endNumber;
        public float currentNumber;
        public string prefix = string.Empty;
        public string suffix = string.Empty;
    }
    
    /// <summary>
    /// Delayed activation: delay comes with flags for started and done.
    /// </summary>
    private class CActiveUI
    {
        public float delay;
        public bool isActive;
        public bool isDone;
    }
    
    #endregion
    
    
    #region __________ Loading, Wait ___________
    /// <summary>
    /// waitSec must be a string such as "1.5". A boxed float throws InvalidCastException, and
    /// float.Parse reads it with the current culture. After the wait, open popups are cleared
    /// before the retry message is shown.
    /// </summary>
    IEnumerator IE_TryDeviceCheck(object waitSec)
    {
        yield return new WaitForSeconds(float.Parse((string)waitSec));
        EH_btn_popup_empty();
        
        CLanguageControl language_control = (CLanguageControl)CSingleton<CClient>.Instance.
            Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language_control.GetText(10006028),  null, "EH_btn_TryDeviceCheck", this);
    }
    IEnumerator IE_RemovePopupUI(object waitSec)
    {
        yield return new WaitForSeconds(float.Parse((string)waitSec));
        EH_btn_popup_empty();
        
        CLanguageControl language_control = (CLanguageControl)CSingleton<CClient>.Instance.
            Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language_control.GetText(10006028),  null, "RemovePopupUI", this);
    }
    #endregion
    
    #region __________ Message ___________
    IEnumerator IE_SplitVoid(object sData)
    {
        // Expects "seconds~objectName", for example "0.5~popup_set_ok(Clone)", which waits half a
        // second and then removes that object. A string with no '~' throws
        // IndexOutOfRangeException.
        string[] sDatas = ((string)sData).Split(new char[]{'~'});
        yield return new WaitForSeconds(float.Parse(sDatas[0]));
        RemoveDynamicUI(sDatas[1]);
    }
    IEnumerator IE_RemoveDynamicUI(float waitSec, string name)
    {
        yield return new WaitForSeconds(waitSec);
        RemoveDynamicUI(name);
    }
    IEnumerator IE_PopupGoGooglePlayStore(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        EH_btn_popup_empty();
        
        CLanguageControl language_control = (CLanguageControl)CSingleton<CClient>.Instance.
            Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language_control.GetText(10000127),  null, "GoGooglePlayStore", this);
    }
    IEnumerator IE_PopupApplicationRestart(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        EH_btn_popup_empty();
        
        CLanguageControl language_control = (CLanguageControl)CSingleton<CClient>.Instance.
            Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language_control.GetText(10000128),  null, "ApplicationQuit", this);
    }
    IEnumerator IE_PopupTimeScale(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        EH_btn_popup_empty();
        
        // Setting this flag also stops IE_LoadingLevel from starting any further scene load.
        CSingleton<CGlobalUI>.Instance.m_popupSetOkFail = true;
        
        CLanguageControl language_control = (CLanguageControl)CSingleton<CClient>.Instance.
            Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language_control.GetText(10006045),  null, "GoGooglePlayStore", this);
        // WaitForSeconds runs on scaled time, so with timeScale at 0 any coroutine still waiting
        // this way does not resume.
        Time.timeScale = 0;
    }
    IEnumerator IE_PopupApplicationQuit(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        EH_btn_popup_empty();
        
        CSingleton<CGlobalUI>.Instance.m_popupSetOkFail = true;
        
        CLanguageControl language_control = (CLanguageControl)CSingleton<CClient>.Instance.
            Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language_control.GetText(10000126),  null, "ApplicationQuit", this);
        Time.timeScale = 0;
    }
    IEnumerator IE_PopupReStartGame(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        EH_btn_popup_empty();
        
        CLanguageControl language_control = (CLanguageControl)CSingleton<CClient>.Instance.
            Control(CControl.EControlID.CI_LANG_CONTROL);
        // OK/No popup: one button calls SendErrorPacket and the other calls ReStartGame.
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(language_control.GetText(10006028), null, "SendErrorPacket", "ReStartGame", this,  this, this);
    }
    
    #endregion
    
    
    #region __________ etc ___________
    IEnumerator IE_PopupEmpty(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        EH_btn_popup_empty();
    }
    IEnumerator IE_LoadLevel(float waitSec, string level, bool isFadeIn, GameObject fadeOut)
    {
        yield return new WaitForSeconds(waitSec);
        RendererEnableUI(level, isFadeIn, fadeOut);
    }
    IEnumerator IE_Show(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        ActiveAll();
    }
    
    /// <summary>
    /// A load starts only if level is neither the current uiName nor already loading, no earlier
    /// async load is unfinished, and no fail popup has set m_popupSetOkFail. Otherwise the call
    /// does nothing after the wait.
    /// </summary>
    IEnumerator IE_LoadingLevel(float waitSec, string level)
    {
        yield return new WaitForSeconds(waitSec);
        if(uiName != level &&
            loadingLevel != level)
        {
            if(asyncOperation == null || asyncOperation.isDone == true)
            {
                if(CSingleton<CGlobalUI>.Instance.m_popupSetOkFail == false)
                {
                    // loadingLevel is set first, so a second call for the same level made while
                    // this one runs is rejected by the check above.
                    loadingLevel = level;
                    ClearParticle();
                    ResourceSwitcher.CheckSceneInvalid(level);
                    asyncOperation = Application.LoadLevelAsync(level);
                    CSingleton<CGlobalUI>.Instance.LoadingNumber(this);
                    // Records the scene being left (uiName), not the target level.
                    CSingleton<CGlobalUI>.Instance.m_LoadLevel = uiName;
                    CSingleton<CRandomTable>.Instance.CreateSeed();
                }
            }
        }
    }
    
    IEnumerator DelayRemove(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        // Closes the equipment level-up result popup after the delay.
        RemovePopupUI("popup_equipment_levelup(Clone)");
    }
    
    IEnumerator IE_refinery_result_fail_Ani_Delay(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        // Same delayed close, for the failed level-up popup.
        RemovePopupUI("popup_equipment_levelup_fail(Clone)");
    }
    
    /// <summary>
    /// General form of the two delayed closes above, with the popup name passed in.
    /// </summary>
    IEnumerator IE_DelayRemovePopupUI(float waitSec, string name)
    {
        yield return new WaitForSeconds(waitSec);
        RemovePopupUI(name);
    }
    #endregion
}
