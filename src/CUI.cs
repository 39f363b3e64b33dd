using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class CUI : MonoBehaviour
{
    public GameObject uiRoot;
    protected AsyncOperation asyncOperation;
    private float checkTime;
    private int checkCount;
    private int pauseCount;
    private long pauseTicks;
    private long lastTicks;
    public GameObject ui3DRoot;
    protected UnityEngine.Component selectedComponent;
    protected UnityEngine.AudioSource selectedAudioSource;
    protected UIButton selectedButton;
    protected UIJoystick selectedJoystick;
    protected UIDraggablePanel selectedDraggablePanel;
    protected UIButtonMessage selectedButtonMessage;
    protected UnityEngine.Animation selectedAnimation;
    private int intValue1;
    private int intValue2;
    private int intValue3;
    private int intValue4;
    private CUI.e_GoogleLogin googleLogin;
    private static float chatShowTime = 0f;
    protected Dictionary<CChildUI.EChildID, CChildUI> childUIs = new Dictionary<CChildUI.EChildID, CChildUI>();
    private string lastChatText = string.Empty;
    private Dictionary<string, float> floatValues = new Dictionary<string, float>();
    private string lastText = string.Empty;
    protected Dictionary<string, Component> uiComponents = new Dictionary<string, Component>();
    private Dictionary<string, AudioSource> audioSources = new Dictionary<string, AudioSource>();
    private Dictionary<string, UIButton> uiButtons = new Dictionary<string, UIButton>();
    private Dictionary<string, UIJoystick> uiJoysticks = new Dictionary<string, UIJoystick>();
    private Dictionary<string, UIDraggablePanel> uiDraggablePanels = new Dictionary<string, UIDraggablePanel>();
    private Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>> uiButtonMessages = new Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>>();
    private Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
    private List<CUI.CAnimationUI> animationUIs = new List<CUI.CAnimationUI>();
    private Dictionary<string, CUI.CFadeUI> fadeUIs = new Dictionary<string, CUI.CFadeUI>();
    private List<string> fadeUIKeys = new List<string>();
    private Dictionary<string, CUI.CImpactUI> impactUIs = new Dictionary<string, CUI.CImpactUI>();
    private List<string> impactUIKeys = new List<string>();
    private Dictionary<string, CUI.CMovingUI> movingUIs = new Dictionary<string, CUI.CMovingUI>();
    private List<string> movingUIKeys = new List<string>();
    private Dictionary<string, CUI.CRotatingUI> rotatingUIs = new Dictionary<string, CUI.CRotatingUI>();
    private List<string> rotatingUIKeys = new List<string>();
    private Dictionary<string, CUI.CUISpriteFillAmount> spriteFillAmounts = new Dictionary<string, CUI.CUISpriteFillAmount>();
    private List<string> spriteFillAmountKeys = new List<string>();
    private Dictionary<string, CUI.CEditUILabelTextNumber> labelTextNumbers = new Dictionary<string, CUI.CEditUILabelTextNumber>();
    private List<string> labelTextNumberKeys = new List<string>();
    private Dictionary<string, CUI.CActiveUI> activeUIs = new Dictionary<string, CUI.CActiveUI>();
    private List<string> activeUIKeys = new List<string>();
    private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
    private Dictionary<string, CUI.COriginalUIInfo> originalUIInfos = new Dictionary<string, CUI.COriginalUIInfo>();
    private List<CUI.cPopupUI> popupUIs = new List<CUI.cPopupUI>();
    protected string uiName = string.Empty;
    private StringBuilder stringBuilder = new StringBuilder();

    public CChildUI GetChildUI(CChildUI.EChildID childID)
    {
        if (childUIs == null)
        {
            return null;
        }
        if (childUIs.ContainsKey(childID))
        {
            return childUIs[childID];
        }
        return null;
    }

    public void AddChildUI(CChildUI.EChildID childID)
    {
        switch (childID)
        {
            case CChildUI.EChildID.selectMission:
                childUIs[childID] = new GameObject(typeof(CChildSelectMissionUI).Name).AddComponent<CChildSelectMissionUI>();
                break;

            case CChildUI.EChildID.option:
                childUIs[childID] = new GameObject(typeof(CChildOptionUI).Name).AddComponent<CChildOptionUI>();
                break;

            case CChildUI.EChildID.shopGacha:
                childUIs[childID] = new GameObject(typeof(CChildShopGachaUI).Name).AddComponent<CChildShopGachaUI>();
                break;

            case CChildUI.EChildID.shopGold:
                childUIs[childID] = new GameObject(typeof(CChildShopGoldUI).Name).AddComponent<CChildShopGoldUI>();
                break;

            case CChildUI.EChildID.shopRing:
                childUIs[childID] = new GameObject(typeof(CChildShopRingUI).Name).AddComponent<CChildShopRingUI>();
                break;

            case CChildUI.EChildID.missionMark:
                childUIs[childID] = new GameObject(typeof(CChildMissionMarkUI).Name).AddComponent<CChildMissionMarkUI>();
                break;
        }
        // The child gets a back reference to this screen after creation, so it can call back into
        // it.
        childUIs[childID].SetUI(this);
    }

    public void DestroyChildUI(CChildUI.EChildID childID)
    {
        if (childID == CChildUI.EChildID.none)
        {
            return;
        }
        // An unknown id is ignored; Remove does nothing when the key is missing.
        if (childUIs.ContainsKey(childID))
        {
            UnityEngine.Object.Destroy(childUIs[childID].gameObject);
        }
        childUIs.Remove(childID);
    }

    protected void baseOnDestroy()
    {
        // Each collection is cleared before its field is nulled; after this method any Add, Get or
        // Clear on these collections throws, so it must run last in the object's life.
        ClearUI();
        uiComponents = null;
        selectedComponent = null;
        ClearAudioSource();
        audioSources = null;
        selectedAudioSource = null;
        ClearUIButton();
        uiButtons = null;
        selectedButton = null;
        ClearUIJoystick();
        uiJoysticks = null;
        selectedJoystick = null;
        ClearUIDraggablePanel();
        uiDraggablePanels = null;
        selectedDraggablePanel = null;
        ClearUIButtonMessage();
        uiButtonMessages = null;
        selectedButtonMessage = null;
        ClearAnimation();
        animations = null;
        selectedAnimation = null;
        ClearUISpriteFillAmount();
        spriteFillAmounts = null;
        spriteFillAmountKeys = null;
        ClearEditUILabelTextNumber();
        labelTextNumbers = null;
        labelTextNumberKeys = null;
        ClearActiveUI();
        activeUIs = null;
        activeUIKeys = null;
        ClearUIEffect();
        rotatingUIs = null;
        rotatingUIKeys = null;
        movingUIs = null;
        movingUIKeys = null;
        impactUIs = null;
        impactUIKeys = null;
        fadeUIs = null;
        fadeUIKeys = null;
        ClearTexture2D();
        textures = null;
        ClearOriginalUIInfo();
        originalUIInfos = null;
        ResourceSwitcher.ClearResourceFactory();

        // Unloading and collecting come after all references are dropped, so the released
        // components and textures can actually be freed.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // Session end and exit events are sent only when this screen's uiName differs from the
        // name held by CGlobalUI, so a screen that matches it tears down without ending the
        // client.
        if (uiName != CSingleton<CGlobalUI>.dzu.ࠌ)
        {
            IgaworksUnityPluginAOS.Common.endSession();
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("exitApplication");
            IgaworksUnityPluginAOS.Adbrix.retention("exitApplication");

            // The iOS plugin instance may be absent, so it is checked; the Android calls run
            // unconditionally.
            if (CSingletonMono<IgaworksADPluginIOS>.ࡇ != null)
            {
                CSingletonMono<IgaworksADPluginIOS>.ࡇ.AdbrixFirstTimeExperience("exitApplication");
                CSingletonMono<IgaworksADPluginIOS>.ࡇ.AdbrixRetention("exitApplication");
            }

            CSingleton<CClient>.dzu.OnDestroy();
        }
    }

    protected void InitUI()
    {
        GameObject gameObject = GameObject.Find("UI Camera");
        if (gameObject != null)
        {
            Camera camera = (Camera)gameObject.GetComponent(typeof(Camera));
            camera.nearClipPlane = -10f;
        }

        gameObject = GameObject.Find("Camera");
        if (gameObject != null)
        {
            Camera camera2 = (Camera)gameObject.GetComponent(typeof(Camera));
            camera2.nearClipPlane = -10f;
        }

        CSingleton<CGlobalUI>.dzu.ࢌ = uiName;

        Dictionary<string, float> dictionary = new Dictionary<string, float>();
        Time.timeScale = 1f;
        UITweener.afe = true;

        if (uiRoot == null)
        {
            return;
        }

        UIPanel uipanel = (UIPanel)uiRoot.GetComponent(typeof(UIPanel));
        if (uipanel != null)
        {
            // The UIPanel on the root is removed before components are collected, so it is not
            // registered.
            UnityEngine.Object.Destroy(uipanel);
        }

        Component[] components = uiRoot.GetComponentsInChildren(typeof(Component), true);
        for (int r = 0; r < components.Length; r++)
        {
            EditLanguageText(components[r]);
            AddAudioSource(components[r]);
            AddUIButton(components[r]);
            AddUIJoystick(components[r]);
            AddUIDraggablePanel(components[r]);
            AddUIButtonMessage(components[r]);
            // Registration checks use exact GetType() comparisons in the Add helpers, so
            // subclasses of those types are not registered there.
            if (IsUIType(components[r]))
            {
                if (!uiComponents.ContainsKey(components[r].name))
                {
                    uiComponents.Add(components[r].name, components[r]);
                    AddOriginalUIInfo(components[r]);
                    // The same dictionary is shared by ref across all components of this pass, so
                    // InitUIPosZ can carry state from one component to the next; it is created
                    // fresh on each InitUI call.
                    InitUIPosZ(ref dictionary, components[r]);
                }
                else if (uiComponents[components[r].name].GetType() == typeof(Transform))
                {
                    uiComponents.Remove(components[r].name);
                    uiComponents.Add(components[r].name, components[r]);
                    originalUIInfos.Remove(components[r].name);
                    AddOriginalUIInfo(components[r]);
                    InitUIPosZ(ref dictionary, components[r]);
                }
            }

            if (IsAnimation(components[r]))
            {
                if (!animations.ContainsKey(components[r].name))
                {
                    animations.Add(components[r].name, (Animation)components[r]);
                }
            }
        }

        LoadChatWindow();

        // The callbacks are attached before requestCheckApp so a reply from the native side
        // reaches onCheckApp.
        AndroidManager.ࡈ.cyp = new Action<string>(onCheckApp);
        AndroidManager.ࡈ.ࡩ = new Action<string>(onCheckTime);
        AndroidManager.ࡈ.ࡷ = new Action<string>(onCheckNetworkStateFile);
        requestCheckApp();

        // The first periodic check is scheduled 10 seconds after initialisation;
        // OnApplicationPause resets it the same way.
        checkTime = (Time.time + 10f);
    }

    protected void Init3DUI()
    {
        if (ui3DRoot == null)
        {
            return;
        }
        Component[] components = ui3DRoot.GetComponentsInChildren(typeof(Component), true);
        for (int i = 0; i < components.Length; i++)
        {
            if (IsUIType(components[i]))
            {
                if (!uiComponents.ContainsKey(components[i].name))
                {
                    uiComponents.Add(components[i].name, components[i]);
                    AddOriginalUIInfo(components[i]);
                }
                else if (uiComponents[components[i].name].GetType() == typeof(Transform))
                {
                    uiComponents.Remove(components[i].name);
                    uiComponents.Add(components[i].name, components[i]);
                    originalUIInfos.Remove(components[i].name);
                    AddOriginalUIInfo(components[i]);
                }
            }

            if (IsAnimation(components[i]))
            {
                if (!animations.ContainsKey(components[i].name))
                {
                    animations.Add(components[i].name, (Animation)components[i]);
                }
            }
        }
    }

    private void AddAudioSource(Component component)
    {
        if (component.GetType() == typeof(AudioSource))
        {
            if (!audioSources.ContainsKey(component.name))
            {
                audioSources.Add(component.name, (AudioSource)component);
            }
            // Mute is applied even when the name was already registered, so every AudioSource
            // sharing that name follows the effects-sound option, not only the stored one.
            COptionControl copControl = (COptionControl)CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_OPTION_CONTROL);
            SetAudioSourceMute(component.name, !copControl.GetFXSoundOn());
        }
    }

    private void AddUIButton(Component component)
    {
        if (component.GetType() == typeof(UIButton))
        {
            if (!uiButtons.ContainsKey(component.name))
            {
                uiButtons.Add(component.name, (UIButton)component);
            }
        }
    }

    private void AddUIJoystick(Component component)
    {
        if (component.GetType() == typeof(UIJoystick))
        {
            if (!uiJoysticks.ContainsKey(component.name))
            {
                uiJoysticks.Add(component.name, (UIJoystick)component);
            }
        }
    }

    private void AddUIDraggablePanel(Component component)
    {
        if (component.GetType() == typeof(UIDraggablePanel))
        {
            if (!uiDraggablePanels.ContainsKey(component.name))
            {
                uiDraggablePanels.Add(component.name, (UIDraggablePanel)component);
            }
        }
    }

    private void AddUIButtonMessage(Component component)
    {
        if (component.GetType() == typeof(UIButtonMessage))
        {
            if (!uiButtonMessages.ContainsKey(component.name))
            {
                Dictionary<UIButtonMessage.Trigger, UIButtonMessage> value = new Dictionary<UIButtonMessage.Trigger, UIButtonMessage>();
                uiButtonMessages.Add(component.name, value);
            }
            // Messages are keyed by name and then by trigger; for each name and trigger pair only
            // the first component found is kept.
            if (!uiButtonMessages[component.name].ContainsKey(((UIButtonMessage)component).vr))
            {
                uiButtonMessages[component.name].Add(((UIButtonMessage)component).vr, (UIButtonMessage)component);
            }
        }
    }

    public void ClearUI()
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, Component> current in uiComponents)
        {
            list.Add(current.Key);
        }
        for (int i = 0; i < list.Count; i++)
        {
            uiComponents[list[i]] = null;
            uiComponents.Remove(list[i]);
        }
        uiComponents.Clear();
        list.Clear();
        list = null;
    }

    public void ClearAudioSource()
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, AudioSource> current in audioSources)
        {
            list.Add(current.Key);
        }
        for (int i = 0; i < list.Count; i++)
        {
            audioSources[list[i]] = null;
            audioSources.Remove(list[i]);
        }
        audioSources.Clear();
        list.Clear();
        list = null;
    }

    public void ClearUIButton()
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, UIButton> current in uiButtons)
        {
            list.Add(current.Key);
        }
        for (int i = 0; i < list.Count; i++)
        {
            uiButtons[list[i]] = null;
            uiButtons.Remove(list[i]);
        }
        uiButtons.Clear();
        list.Clear();
        list = null;
    }

    public void ClearUIJoystick()
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, UIJoystick> current in uiJoysticks)
        {
            list.Add(current.Key);
        }
        for (int i = 0; i < list.Count; i++)
        {
            uiJoysticks[list[i]] = null;
            uiJoysticks.Remove(list[i]);
        }
        uiJoysticks.Clear();
        list.Clear();
        list = null;
    }

    public void ClearUIDraggablePanel()
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, UIDraggablePanel> current in uiDraggablePanels)
        {
            list.Add(current.Key);
        }
        for (int i = 0; i < list.Count; i++)
        {
            uiDraggablePanels[list[i]] = null;
            uiDraggablePanels.Remove(list[i]);
        }
        uiDraggablePanels.Clear();
        list.Clear();
        list = null;
    }

    public void ClearUIButtonMessage()
    {
        List<string> list = new List<string>();

        foreach (KeyValuePair<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>> current in uiButtonMessages)
        {
            list.Add(current.Key);
        }
        for (int i = 0; i < list.Count; i++)
        {
            uiButtonMessages[list[i]] = null;
            uiButtonMessages.Remove(list[i]);
        }
        uiButtonMessages.Clear();
        list.Clear();
        list = null;
    }

    public void ClearAnimation()
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, Animation> current in animations)
        {
            list.Add(current.Key);
        }
        for (int i = 0; i < list.Count; i++)
        {
            animations[list[i]] = null;
            animations.Remove(list[i]);
        }
        animations.Clear();
        list.Clear();
        list = null;
    }

    public void ClearActiveUI()
    {
        List<string> list = new List<string>();

        foreach (KeyValuePair<string, CUI.CActiveUI> current in activeUIs)
        {
            list.Add(current.Key);
        }

        for (int i = 0; i < list.Count; i++)
        {
            activeUIs[list[i]] = null;
            activeUIs.Remove(list[i]);
        }

        activeUIs.Clear();
        list.Clear();
        list = null;

        for (int j = 0; j < activeUIKeys.Count; j++)
        {
            activeUIKeys[j] = null;
        }

        activeUIKeys.Clear();
    }

    public void ClearUIEffect()
    {
        ClearRotatingUI();
        ClearMovingUI();
        ClearImpactUI();
        ClearFadeUI();
    }

    private void LoadChatWindow()
    {
        UnityEngine.Object original = ResourceSwitcher.Load("Prefabs/UI/ChatWindow");
        if (original == null)
        {
            return;
        }

        GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original);
        if (gameObject == null)
        {
            return;
        }

        AddDynamicUI(gameObject.transform, "Anchor", string.Empty);

        ActiveUI("ChatTextList", false, true);
        ActiveUI("ChatInput", false, true);

        EditButtonLinkScript("Btt_chat", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_chat", "EH_btn_Chat", UIButtonMessage.Trigger.OnClick);
    }

    private void SetSideResolution()
    {
        // Screen width and height are divided by 5 and 3, so comparing num and num2 tells whether
        // the screen is wider or narrower than 5:3. When exactly 5:3 neither branch runs and
        // nothing is changed.
        float num = (float)Screen.width / 5f;
        float num2 = (float)Screen.height / 3f;

        if (num > num2)
        {
            // Only the main camera is adjusted; UI cameras keep the full screen so the bars can be
            // drawn in the margins.
            foreach (Camera camera in Camera.allCameras)
            {
                if (Camera.main != camera)
                {
                    continue;
                }

                // The viewport is narrowed to a 5:3 strip centred horizontally. For 1920x1080,
                // num=384 and num2=360, so each side margin is (384-360)*0.5/384 = 0.03125 and the
                // width becomes 0.9375 of the screen, i.e. 1800x1080, which is 5:3. Screen.width
                // cancels out of the x term, and an existing rect.x is scaled into the strip.
                camera.rect = new Rect((float)Screen.width * ((num - num2) * 0.5f / num) / (float)Screen.width + camera.rect.x * (1f - 2f * ((num - num2) * 0.5f / num)), camera.rect.y, camera.rect.width * (1f - 2f * ((num - num2) * 0.5f / num)), camera.rect.height);
            }

            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/UI_resolution"));
            AddDynamicUI(gameObject.transform, "Anchor", string.Empty);

            CDefine.ࢨ.x = CDefine.ࢍ.y;
            // The bar scale is half of the leftover extent once the scaled screen is compared with
            // CDefine.ࢍ, so each of the two side bars covers one margin. Only bg03/bg04 are sized
            // here; bg01/bg02 are hidden.
            CDefine.ࢨ.y = (CDefine.ࢍ.y / (float)Screen.height * (float)Screen.width - CDefine.ࢍ.x) * 0.5f;
            CDefine.ࢨ.z = 1f;

            SetLocalScale("resolusion_bg03", CDefine.ࢨ, null);
            SetLocalScale("resolusion_bg04", CDefine.ࢨ, null);

            ActiveUI("resolusion_bg01", false, true);
            ActiveUI("resolusion_bg02", false, true);
        }
        else if (num < num2)
        {
            UIRoot uiroot = (UIRoot)uiRoot.GetComponent(typeof(UIRoot));

            if (uiroot != null)
            {
                // All three root values get the same height, derived from CDefine.ࢍ.x scaled by
                // the screen's height-to-width ratio, so the NGUI root keeps its width fixed on
                // narrow screens.
                uiroot.ald = (uiroot.ale = (uiroot.ࡇ = (int)(CDefine.ࢍ.x / (float)Screen.width * (float)Screen.height)));
            }

            foreach (Camera camera2 in Camera.allCameras)
            {
                if (Camera.main != camera2)
                {
                    continue;
                }

                // The taller case letterboxes vertically. For 1024x768, num=204.8 and num2=256, so
                // each margin is (256-204.8)*0.5/256 = 0.1 and the height becomes 0.8, giving
                // 1024x614.4, which is 5:3.
                camera2.rect = new Rect(camera2.rect.x, (float)Screen.height * ((num2 - num) * 0.5f / num2) / (float)Screen.height + camera2.rect.y * (1f - 2f * ((num2 - num) * 0.5f / num2)), camera2.rect.width, camera2.rect.height * (1f - 2f * ((num2 - num) * 0.5f / num2)));
            }

            GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/UI_resolution"));
            AddDynamicUI(gameObject2.transform, "Anchor", string.Empty);

            CDefine.ࢨ.x = CDefine.ࢍ.x;
            // Same sizing as the wide case with the axes swapped: bg01/bg02 fill the top and
            // bottom margins and bg03/bg04 are hidden.
            CDefine.ࢨ.y = (CDefine.ࢍ.x / (float)Screen.width * (float)Screen.height - CDefine.ࢍ.y) * 0.5f;
            CDefine.ࢨ.z = 1f;

            SetLocalScale("resolusion_bg01", CDefine.ࢨ, null);
            SetLocalScale("resolusion_bg02", CDefine.ࢨ, null);

            ActiveUI("resolusion_bg03", false, true);
            ActiveUI("resolusion_bg04", false, true);
        }
    }

    public void EH_btn_Notice_Open()
    {
        // The notice popup is built only once; later calls just reactivate the web notice.
        if (GetUI("popup_notice(Clone)") == null)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice"));
            AddDynamicUI(gameObject.transform, "Anchor", string.Empty);
            AddPopupUI("popup_notice(Clone)", CChildUI.EChildID.none);
            EditButtonLinkScript("Btt_notice_close", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close", UIButtonMessage.Trigger.OnClick);
        }

        CNoticeControl cNoticeControl = (CNoticeControl)CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        cNoticeControl.ActiveInWebNotice();
    }

    public void EH_btn_Notice_close()
    {
        RemovePopupUI("popup_notice");
        CNoticeControl cNoticeControl2 = (CNoticeControl)CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        cNoticeControl2.DeactivateWebView();
    }

    public void EH_btn_Chat()
    {
        // Toggling off the input also hides the list; toggling on leaves the list as it was.
        ActiveUI("ChatInput", !GetActiveUI("ChatInput"), true);
        if (!GetActiveUI("ChatInput"))
        {
            ActiveUI("ChatTextList", false, true);
        }
    }

    public void PopupDelayDeviceCheck()
    {
        PopupDelayDeviceCheckStop();
        // The coroutine is started by name so the matching StopCoroutine by name can cancel it;
        // stopping first keeps at most one running. The "10" argument is not read by the
        // coroutine.
        StartCoroutine("PopupDelayDeviceCheckCoroutine", "10");
    }

    public void PopupDelayDeviceCheckStop()
    {
        StopCoroutine("PopupDelayDeviceCheckCoroutine");
    }

    public IEnumerator PopupDelayDeviceCheckCoroutine(object param)
    {
        // Destroy is deferred until the end of the frame, so waiting one frame lets the old popup
        // disappear before a new one is built.
        UnityEngine.Object.Destroy(GetUI("popup_set_ok(Clone)"));
        yield return new WaitForEndOfFrame();
        CLanguageControl lang = (CLanguageControl)CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_LANG_CONTROL);
        // Each button label lines up by index with the handler name and with the close handler in
        // the following arrays.
        CSingleton<CGlobalUI>.dzu.NGUIPopupSetOk(lang.GetText(10006109), new string[]
        {
            lang.GetText(10006112),
            lang.GetText(10006113),
            lang.GetText(10003105)
        }, new string[]
        {
            "EH_btn_TryDeviceCheck",
            "EH_btn_LoadFile",
            "EH_btn_SaveFile"
        }, new string[]
        {
            "RemovePopupUI",
            "RemovePopupUI",
            "RemovePopupUI"
        }, this, "popup_set_ok2(Clone)");
        UnityEngine.Object.Destroy(GetUI("Main UI Camera(Clone)"));
    }

    public void EH_btn_TryDeviceCheck()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CState>.dzu.SetTryDeviceCheck(CSingleton<CState>.dzu.GetDeviceCheck(), false, this);
    }

    public void EH_btn_LoadFile()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CFileControl>.dzu.LoadFile(false, null, null);
    }

    public void EH_btn_SaveFile()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CFileControl>.dzu.SaveFile(false, false);
    }

    public void EH_btn_CheckSaveFile()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CFileControl>.dzu.NetworkStateCheckOK();
    }

    public void PopupDelayNetworkStateCheckOK()
    {
        PopupDelayNetworkStateCheckOKStop();
        StartCoroutine("PopupDelayNetworkStateCheckOKCoroutine", "10");
    }

    public void PopupDelayNetworkStateCheckOKStop()
    {
        StopCoroutine("PopupDelayNetworkStateCheckOKCoroutine");
    }

    public IEnumerator PopupDelayNetworkStateCheckOKCoroutine(object param)
    {
        UnityEngine.Object.Destroy(GetUI("popup_set_ok(Clone)"));
        yield return new WaitForEndOfFrame();
        CLanguageControl lang = (CLanguageControl)CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.dzu.NGUIPopupSetOk(lang.GetText(10006109), new string[]
        {
            lang.GetText(10006111),
            lang.GetText(10003105)
        }, new string[]
        {
            "EH_btn_NetworkStateCheckOK",
            "EH_btn_SaveFile"
        }, new string[]
        {
            "RemovePopupUI",
            "RemovePopupUI"
        }, this, "popup_set_ok2(Clone)");
        UnityEngine.Object.Destroy(GetUI("Main UI Camera(Clone)"));
    }

    public void EH_btn_NetworkStateCheckOK()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CFileControl>.dzu.NetworkStateCheckOK();
    }

    private void EH_btn_TrycheckNetworkStateFile()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CFileControl>.dzu.NetworkStateCheckTry();
    }

    private void onCheckNetworkStateFile(string result)
    {
        CLanguageControl lang = (CLanguageControl)CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_LANG_CONTROL);
        EH_btn_popup_empty();

        // An empty result or one containing TYPE_NONE shows the message popup; anything else
        // counts as a passed check.
        if (string.IsNullOrEmpty(result) || result.Contains("TYPE_NONE"))
        {
            CSingleton<CGlobalUI>.dzu.NGUIPopupSetOk(lang.GetText(10006028), null, "RemovePopupUI", this);
        }
        else
        {
            CSingleton<CFileControl>.dzu.NetworkStateCheckOK();
        }
    }

    public void UpdateChatText()
    {
        string text = GetUILabelText("ChatTextListUILabel");

        // The chat list hides once 3 seconds pass after the last shown message; this check runs
        // before the empty-text early return so hiding still happens with no text.
        if (CUI.chatShowTime + 3f < Time.time)
        {
            ActiveUI("ChatTextList", false, true);
        }

        if (text == null || text == string.Empty)
        {
            return;
        }
        if (lastChatText == text)
        {
            return;
        }

        string str = string.Empty;
        // Every chat line is taken to begin with a timestamp as long as the current clock string.
        // The first message strips that prefix from the start.
        if (lastChatText == string.Empty)
        {
            CUI.chatShowTime = Time.time;
            ActiveUI("ChatTextList", true, true);
            int length = CSingleton<CClock>.dzu.GetTimeString().Length;
            str = text.Substring(length, text.Length - length);
        }
        else
        {
            // Later messages are found after the last newline, skipping the same timestamp length.
            // If no newline exists nothing is shown, but the text is still recorded.
            for (int i = text.Length; i > 0; i--)
            {
                if (text[i - 1] == '\n')
                {
                    CUI.chatShowTime = Time.time;
                    ActiveUI("ChatTextList", true, true);
                    int length2 = CSingleton<CClock>.dzu.GetTimeString().Length;
                    str = text.Substring(i + length2, text.Length - (i + length2));
                    break;
                }
            }
        }
        // Stored text is compared on the next call, so identical text does not re-show the list.
        lastChatText = text;
    }

    protected void requestCheckApp()
    {
        // One screen name skips the check entirely.
        if (uiName == CDefine.dai)
        {
            return;
        }
        AndroidManager.ࡈ.requestCheckApp();
    }

    public void onCheckApp(string appInfo)
    {
        if (string.IsNullOrEmpty(appInfo))
        {
            return;
        }
        // The disconnection popup starts before parsing, so even malformed reports still lead to
        // it.
        StartCoroutine(PopupDissconnectionApp(0f));

        // The report is expected as packagename|appname|language; fewer than three fields sends
        // nothing.
        string[] array = appInfo.Split(new char[]
        {
            '|'
        });
        if (array == null)
        {
            return;
        }
        if (array.Length < 3)
        {
            return;
        }

        // The nickname and app name are URL-escaped as UTF-8 before being added to the form.
        string nickname = WWW.EscapeURL(CSingleton<CClient>.dzu.dsv.bap.ࡉ, Encoding.UTF8);

        // check log
        var www = new WWWForm();
        www.AddField("user", CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "ENCRYPTION_KEY_PLACEHOLDER"));
        www.AddField("nickname", nickname);
        www.AddField("packagename", array[0]);
        www.AddField("appname", WWW.EscapeURL(array[1], Encoding.UTF8));
        www.AddField("platform", Application.platform.ToString());
        www.AddField("language", array[2]);
        www.AddField("identifier", "com.example.demonghunter.pay");

        WWW postData = new WWW("http://203.0.113.10/log/logger.php", www);
    }

    public void onCheckEarphoneOn(string state)
    {
        COptionControl copControl = (COptionControl)CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_OPTION_CONTROL);
        copControl.SetEarphone(state);
    }

    public void onCheckRingerModeOn(string mode)
    {
        COptionControl copControl = (COptionControl)CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_OPTION_CONTROL);
        copControl.SetRingerMode(mode);
    }

    protected void OnApplicationPause(bool pauseStatus)
    {
        // Pause counters reset and the next check moves 10 seconds ahead on both pausing and
        // resuming.
        pauseTicks = 0L;
        pauseCount = 0;
        checkTime = Time.time + 10f;

        // The app check runs on both pause and resume; only the session call differs.
        if (pauseStatus)
        {
            IgaworksUnityPluginAOS.Common.endSession();
            requestCheckApp();
        }
        else
        {
            IgaworksUnityPluginAOS.Common.startSession();
            requestCheckApp();
        }
    }
}
