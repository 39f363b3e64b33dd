using System;
using System.Collections;
using UnityEngine;

public class COptionControl : CControl
{
    // 사운드
    public enum E_SOUND
    {
        SOUND_ON,
        SOUND_OFF,
        MAX_SOUND
    }

    // 이펙트
    public enum E_FX
    {
        FX_ON,
        FX_OFF,
        MAX_FX
    }

    public enum E_ALARM
    {
        ALARM_ON,
        ALARM_OFF,
        MAX_ALARM
    }

    public enum E_MESSAGE
    {
        MESSAGE_ON,
        MESSAGE_OFF,
        MAX_MESSAGE
    }

    // 그래픽
    public enum E_GRAPHIC
    {
        GRAPHIC_HIGH,
        GRAPHIC_NORMAL,
        GRAPHIC_LOW,
    }

    // 컨트롤
    public enum E_CONTROL
    {
        CONTROL_FIX,
        CONTROL_FREE
    }

    // 진동
    public enum E_VIBRATE
    {
        VIBRATE_ON,
        VIBRATE_OFF
    }

    // 언어
    public enum E_LANG
    {
        LANG_ENG,
        LANG_KOR,
        LANG_JAP,
        LANG_CHI,
        LANG_THA,
        LANG_FRA,
        LANG_RUS,
        LANG_GER
    }

    E_SOUND m_eSound;
    E_SOUND m_eEarphone; // 이어폰 사운드 여부
    E_SOUND m_eRingerMode; // RingerMode 사운드 여부
    E_FX m_eFX;

    E_ALARM m_eAlarm; // 알림여부
    E_MESSAGE m_eMessage; // 우편여부

    E_LANG m_eLang = E_LANG.LANG_KOR; // 언어 
    E_GRAPHIC m_eGraphic = E_GRAPHIC.GRAPHIC_NORMAL; // 그래픽
    E_CONTROL m_eControl = E_CONTROL.CONTROL_FREE; // 조작방식
    E_VIBRATE m_eVibrate = E_VIBRATE.VIBRATE_OFF; // 진동

    float m_fBGMVolume = 0.5f;
    float m_fFXVolume = 1.0f;

    float m_fVirtualPadSize = 0.5f; // 버튼 크기
    float m_fVirtualPadOpacity = 0.5f; // 버튼 불투명도

    bool m_bEarphoneMode = false;
    bool m_bRingerMode = false;

    public COptionControl(CControl.EControlID _eControlID, float _fPriority)
: base(_eControlID, _fPriority)
    {
    }
    public override void OnDestroy()
    {

    }

    public override void Init()
    {
    }

    public override IEnumerator LoadFromFile()
    {
        TryLoadFromFile();
        yield return 0;

        if( false == GetLoadFromFileComplete())
        {
            TryLoadFromFile();
            LoadFromFileComplete();
        }
    }

    public override void Update()
    {

    }

    public void InitVolume()
    {
    }

    public void SetOption()
    {
        switch (m_eSound)
        {
            case E_SOUND.SOUND_ON: // 사운드
                if (null != pParent) pParent.EditUILabelText("txt_sound", "켜짐");
                break;
            case E_SOUND.SOUND_OFF:
                if (null != pParent) pParent.EditUILabelText("txt_sound", "꺼짐");
                break;
        }

        switch (m_eMessage)
        {
            case E_MESSAGE.MESSAGE_ON:
                if (null != pParent) pParent.EditUILabelText("txt_message", "켜짐");
                break;
            case E_MESSAGE.MESSAGE_OFF:
                if (null != pParent) pParent.EditUILabelText("txt_message", "꺼짐");
                break;
        }
    }

    public void SetGraphic() // 그래픽 세팅(민감하게 건드려야 할듯,,,)
    {
        switch (m_eGraphic)
        {
            case E_GRAPHIC.GRAPHIC_HIGH:
                QualitySettings.SetQualityLevel(3);
                QualitySettings.pixelLightCount = 1;
                QualitySettings.masterTextureLimit = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
                QualitySettings.antiAliasing = 0;
                QualitySettings.softVegetation = false;
                QualitySettings.shadowProjection = ShadowProjection.StableFit;
                QualitySettings.shadowCascades = 0;
                QualitySettings.shadowDistance = 0.0f;
                QualitySettings.blendWeights = BlendWeights.FourBones;
                QualitySettings.vSyncCount = 0;
                QualitySettings.lodBias = 1.0f;
                QualitySettings.maximumLODLevel = 0;
                QualitySettings.particleRaycastBudget = 256;

                RenderSettings.fog = true;
                break;
            case E_GRAPHIC.GRAPHIC_NORMAL:
                QualitySettings.SetQualityLevel(3);
                QualitySettings.pixelLightCount = 1;
                QualitySettings.masterTextureLimit = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
                QualitySettings.antiAliasing = 0;
                QualitySettings.softVegetation = false;
                QualitySettings.shadowProjection = ShadowProjection.StableFit;
                QualitySettings.shadowCascades = 0;
                QualitySettings.shadowDistance = 0.0f;
                QualitySettings.blendWeights = BlendWeights.FourBones;
                QualitySettings.vSyncCount = 0;
                QualitySettings.lodBias = 1.0f;
                QualitySettings.maximumLODLevel = 0;
                QualitySettings.particleRaycastBudget = 256;
                RenderSettings.fog = false;
                break;
            case E_GRAPHIC.GRAPHIC_LOW:
                QualitySettings.SetQualityLevel(0);
                QualitySettings.pixelLightCount = 1;
                QualitySettings.masterTextureLimit = 1;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                QualitySettings.antiAliasing = 0;
                QualitySettings.softVegetation = false;
                QualitySettings.shadowProjection = ShadowProjection.CloseFit;
                QualitySettings.shadowCascades = 0;
                QualitySettings.shadowDistance = 0.0f;
                QualitySettings.blendWeights = BlendWeights.FourBones;
                QualitySettings.vSyncCount = 0;
                QualitySettings.lodBias = 1.0f;
                QualitySettings.maximumLODLevel = 0;
                QualitySettings.particleRaycastBudget = 128;
                RenderSettings.fog = false;
                break;
        }
    }

    public void SetSound()
    {
        CSoundControl cSound = (CSoundControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SOUND_CONTROL);
        cSound.BGMMute(!GetBGMSoundOn());
    }

    public void SetFX()
    {
        CSoundControl cSound = (CSoundControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SOUND_CONTROL);
        cSound.FXMute(!GetFXSoundOn());

        if (null != pParent)
        {
            pParent.SetAllAudioSourceMute(!GetFXSoundOn());
        }
    }

    public void SetEarphone(String _strMode)
    {
        m_bEarphoneMode = true;

        if (string.IsNullOrEmpty(_strMode))
            return;

        if (_strMode == "YES")
            m_eEarphone = E_SOUND.SOUND_ON;
        else
            m_eEarphone = E_SOUND.SOUND_OFF;

        SetSound();
        SetFX();
    }

    public void SetRingerMode(String _strMode)
    {
        m_bRingerMode = true;

        if (string.IsNullOrEmpty(_strMode))
            return;

        if (_strMode == "YES")
            m_eRingerMode = E_SOUND.SOUND_ON;
        else
            m_eRingerMode = E_SOUND.SOUND_OFF;

        SetSound();
        SetFX();
    }

    public void SetLang() // 옵션에서 언어 설정
    {
        CLanguageControl cLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(EControlID.CI_LANG_CONTROL);
        cLang.SetDefaultLang(m_eLang);
        if (null != pParent) pParent.EditLanguageText();
    }

    public void SetMessage()
    {
        m_eMessage = (E_MESSAGE)((int)m_eMessage + 1);

        if (m_eMessage == E_MESSAGE.MAX_MESSAGE)
            m_eMessage = E_MESSAGE.MESSAGE_ON;
    }

    public void SetBGMVolume(float _fVolume)
    {
        m_fBGMVolume = _fVolume;
        InitVolume();
    }

    public void SetFXVolume(float _fVolume)
    {
        m_fFXVolume = _fVolume;
        InitVolume();
    }

    public void SetAlarm()
    {
#if UNITY_ANDROID
        CLanguageControl language = (CLanguageControl)CSingleton<CClient>.Instance.Control(EControlID.CI_LANG_CONTROL);
        AndroidManager.Instance.requestAlarm("com.calmetro.demonghunter.pay.MainActivity", language.GetText(10006053), language.GetText(10006054), 60 * 180,
            m_eAlarm == E_ALARM.ALARM_ON ? true : false);
#endif
    }

    public void requestAd()
    {
#if UNITY_ANDROID
        AndroidManager.Instance.requestAd();
#endif
    }

    public Boolean GetBGMSoundOn()
    {
        if (E_SOUND.SOUND_ON == m_eSound)
            return true;

        return false;
    }

    public Boolean GetFXSoundOn()
    {
        if (E_FX.FX_ON == m_eFX)
            return true;

        return false;
    }

    public Boolean GetResponseEarphoneANDRingerMode()
    {
        if ((true == m_bEarphoneMode) && (true == m_bRingerMode))
            return true;
        else
            return false;
    }

    public E_SOUND Sound
    {
        get { return m_eSound; }
        set { m_eSound = value; }
    }

    public E_SOUND Earphone
    {
        get { return m_eEarphone; }
        set { m_eEarphone = value; }
    }

    public E_SOUND RingerMode
    {
        get { return m_eRingerMode; }
        set { m_eRingerMode = value; }
    }

    public E_FX FX
    {
        get { return m_eFX; }
        set { m_eFX = value; }
    }

    public E_MESSAGE Message
    {
        get { return m_eMessage; }
        set { m_eMessage = value; }
    }

    public E_GRAPHIC Grahpic
    {
        get { return m_eGraphic; }
        set { m_eGraphic = value; }
    }

    public E_CONTROL Control
    {
        get { return m_eControl; }
        set { m_eControl = value; }
    }

    public E_VIBRATE Vibrate
    {
        get { return m_eVibrate; }
        set { m_eVibrate = value; }
    }

    public float BGMVolume
    {
        get { return m_fBGMVolume; }
        set { m_fBGMVolume = value; }
    }

    public float FXVolume
    {
        get { return m_fFXVolume; }
        set { m_fFXVolume = value; }
    }

    public float VirtualPadSize
    {
        get { return m_fVirtualPadSize; }
        set { m_fVirtualPadSize = value; }
    }

    public float VirtualPadOpacity
    {
        get { return m_fVirtualPadOpacity; }
        set { m_fVirtualPadOpacity = value; }
    }

    public E_ALARM Alarm
    {
        get { return m_eAlarm; }
        set { m_eAlarm = value; }
    }

    public E_LANG Lang
    {
        get { return m_eLang; }
        set { m_eLang = value; }
    }
}
