/*
 * Shared screen behaviour: InitUI, Init3DUI and AddDynamicUI walk a view's object tree and
 * register its components by object name, and almost every other method then finds its target by
 * that name. Each lookup helper stores its hit in a selected* field, so every call overwrites what
 * the previous call found. Timed effects (delayed show or hide, fades, moves, scale pops and
 * counting labels) sit in a dictionary paired with a key list, and UpdateUI advances them and
 * repeats the native app check every 10 seconds. Popup handlers, scene changes, native callbacks
 * and the chat display all work on this shared state, and baseOnDestroy empties it and drops it
 * when the screen goes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class CUI : MonoBehaviour
{
    /// <summary>
    /// Root of the 2D view that InitUI scans. When it is unassigned, InitUI stops after the
    /// scene-wide setup and registers nothing, and ClearParticle does nothing.
    /// </summary>
    public GameObject uiRoot;
    protected AsyncOperation asyncOperation;
    /// <summary>
    /// Time.time at which UpdateUI next calls requestCheckApp. InitUI, OnApplicationPause and every
    /// check push it 10 seconds ahead of the current time.
    /// </summary>
    private float checkTime;
    private int checkCount;
    /// <summary>
    /// OnApplicationPause resets this and pauseTicks to zero on each pause and on each resume.
    /// </summary>
    private int pauseCount;
    private long pauseTicks;
    /// <summary>
    /// Last tick count parsed from a native time report by onCheckTime. A report that does not
    /// parse leaves the earlier value in place.
    /// </summary>
    private long lastTicks;
    /// <summary>
    /// Root of the 3D view that Init3DUI scans. It fills the same name registry as uiRoot, so a
    /// name shared by the two views follows the first-found rule.
    /// </summary>
    public GameObject ui3DRoot;
    /// <summary>
    /// Scratch result of the last SetUI lookup. Every name-based method overwrites it, so it only
    /// holds the right component straight after the SetUI call that filled it.
    /// </summary>
    protected UnityEngine.Component selectedComponent;
    protected UnityEngine.AudioSource selectedAudioSource;
    /// <summary>
    /// Scratch results of the other Set* lookups and of the button-message edits. Each call
    /// overwrites them, just as with selectedComponent.
    /// </summary>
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
    /// <summary>
    /// Static, so one chat timer is shared by every CUI screen. The chat list hides once 3 seconds
    /// have passed since new text was last shown on any of them.
    /// </summary>
    private static float chatShowTime = 0f;
    /// <summary>
    /// Child panels created by AddChildUI, one per ID. Adding an ID again replaces the entry
    /// without destroying the earlier object.
    /// </summary>
    protected Dictionary<CChildUI.EChildID, CChildUI> childUIs = new Dictionary<CChildUI.EChildID, CChildUI>();
    private string lastChatText = string.Empty;
    private Dictionary<string, float> floatValues = new Dictionary<string, float>();
    private string lastText = string.Empty;
    /// <summary>
    /// Name registry that the lookup methods resolve against. It maps an object name to that
    /// object's most specific UI component: a widget type when the object has one, otherwise its
    /// Transform.
    /// </summary>
    protected Dictionary<string, Component> uiComponents = new Dictionary<string, Component>();
    private Dictionary<string, AudioSource> audioSources = new Dictionary<string, AudioSource>();
    private Dictionary<string, UIButton> uiButtons = new Dictionary<string, UIButton>();
    private Dictionary<string, UIJoystick> uiJoysticks = new Dictionary<string, UIJoystick>();
    private Dictionary<string, UIDraggablePanel> uiDraggablePanels = new Dictionary<string, UIDraggablePanel>();
    /// <summary>
    /// Button messages grouped by object name and then by the message's vr value, so one object can
    /// hold one message for each value.
    /// </summary>
    private Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>> uiButtonMessages = new Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>>();
    private Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
    private List<CUI.CAnimationUI> animationUIs = new List<CUI.CAnimationUI>();
    /// <summary>
    /// Queued fades. fadeUIKeys keeps their order and lets the update loops walk the queue and
    /// delete entries without changing a dictionary while enumerating it. The other effect queues
    /// below use the same dictionary-plus-key-list pair.
    /// </summary>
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
    /// <summary>
    /// Position, scale and widget colour that each name had when it was first registered. The
    /// Revert* methods restore values from here.
    /// </summary>
    private Dictionary<string, CUI.COriginalUIInfo> originalUIInfos = new Dictionary<string, CUI.COriginalUIInfo>();
    private List<CUI.cPopupUI> popupUIs = new List<CUI.cPopupUI>();
    /// <summary>
    /// Each InitUI call appends this screen's uiName to this list.
    /// </summary>
    public List<string> lastExecutivedSceneList = new List<string>();
    protected string uiName = string.Empty;
    private StringBuilder stringBuilder = new StringBuilder();
    private string loadingLevel = string.Empty;
    /// <summary>
    /// Values attached to a name and trigger by SetUIData. RemoveUIName drops a name's values
    /// together with its other registrations.
    /// </summary>
    private Dictionary<string, Dictionary<UIButtonMessage.Trigger, object>> uiDatas = new Dictionary<string, Dictionary<UIButtonMessage.Trigger, object>>();

    /// <summary>
    /// Returns null for an ID that was never added or has been destroyed, so callers must check the
    /// result before using it.
    /// </summary>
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

    /// <summary>
    /// Each case creates a new root GameObject named after the child type and attaches that type to
    /// it. The call ends by handing this screen to the child through SetUI. The ID must be one of
    /// the six listed cases, because the last line reads the entry that those cases create.
    /// </summary>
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
        childUIs[childID].SetUI(this);
    }

    /// <summary>
    /// none is ignored outright. For any other ID, the child's GameObject is destroyed (Unity
    /// carries out Destroy at the end of the frame) and the entry is removed. An ID that was never
    /// added only costs a Remove that does nothing.
    /// </summary>
    public void DestroyChildUI(CChildUI.EChildID childID)
    {
        if (childID == CChildUI.EChildID.none)
        {
            return;
        }
        if (childUIs.ContainsKey(childID))
        {
            UnityEngine.Object.Destroy(childUIs[childID].gameObject);
        }
        childUIs.Remove(childID);
    }

    /// <summary>
    /// Empties every registry and effect queue and then sets them to null, so no method that reads
    /// them may run on this screen afterwards. It then clears the resource factory, unloads unused
    /// assets and forces a garbage collection.
    /// </summary>
    protected void baseOnDestroy()
    {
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

        // Assets that nothing references any more are unloaded only after the references above
        // have been cleared, and a full collection follows.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // The analytics session end, the two exitApplication events and the client shutdown run
        // only when this screen's uiName differs from CGlobalUI's m_LoadLevel.
        if (uiName != CSingleton<CGlobalUI>.Instance.m_LoadLevel)
        {
            IgaworksUnityPluginAOS.Common.endSession();
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("exitApplication");
            IgaworksUnityPluginAOS.Adbrix.retention("exitApplication");

            // The second plugin is a singleton instance that may be absent, hence the null check.
            // The first plugin's calls above are static and always made.
            if (CSingletonMono<IgaworksADPluginIOS>.Instance != null)
            {
                CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("exitApplication");
                CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("exitApplication");
            }

            CSingleton<CClient>.Instance.OnDestroy();
        }
    }

    /// <summary>
    /// Fixes the cameras and records the screen name, then registers every component under uiRoot.
    /// It then loads the chat window, hooks the native callbacks and starts the periodic app check.
    /// It must run before any name-based method, because those only find names that are registered.
    /// </summary>
    protected void InitUI()
    {
        // Each camera that is found gets a near clip plane of -10, so objects up to 10 units
        // behind the camera plane are still drawn.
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

        CSingleton<CGlobalUI>.Instance.ࢌ = uiName;
        // The tutorial steps of this screen's scene may run (CTutorialControl.CheckTutorialEvent).
        lastExecutivedSceneList.Add(uiName);
        // The open screen shows the popups that the controls raise (billing, saves, network).
        CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL).pParent = this;

        // Per-parent depth counters for InitUIPosZ, created fresh for this scan, so each parent's
        // widgets start again at z = 0.
        Dictionary<string, float> dictionary = new Dictionary<string, float>();
        // Restores normal time, because every timed effect here advances by Time.deltaTime and
        // would stand still at a time scale of 0.
        Time.timeScale = 1f;
        UITweener.afe = true;

        if (uiRoot == null)
        {
            return;
        }

        // A UIPanel on the root object itself is removed before the scan, so it is never
        // registered.
        UIPanel uipanel = (UIPanel)uiRoot.GetComponent(typeof(UIPanel));
        if (uipanel != null)
        {
            UnityEngine.Object.Destroy(uipanel);
        }

        // Passing true includes inactive objects, so hidden popups and panels are registered as
        // well.
        Component[] components = uiRoot.GetComponentsInChildren(typeof(Component), true);
        for (int r = 0; r < components.Length; r++)
        {
            EditLanguageText(components[r]);
            AddAudioSource(components[r]);
            AddUIButton(components[r]);
            AddUIJoystick(components[r]);
            AddUIDraggablePanel(components[r]);
            AddUIButtonMessage(components[r]);
            // The first object found keeps a name. The one exception is a name held only by a
            // Transform, which a widget of the same name replaces. Example: an object Title with a
            // UILabel ends up registered by its UILabel, whichever of its two components comes
            // first; a second object also named Title is then ignored.
            if (IsUIType(components[r]))
            {
                if (!uiComponents.ContainsKey(components[r].name))
                {
                    uiComponents.Add(components[r].name, components[r]);
                    AddOriginalUIInfo(components[r]);
                    InitUIPosZ(ref dictionary, components[r]);
                }
                else if (uiComponents[components[r].name].GetType() == typeof(Transform))
                {
                    // The Transform's stale record is dropped first, because AddOriginalUIInfo
                    // keeps only the first record for a name.
                    uiComponents.Remove(components[r].name);
                    uiComponents.Add(components[r].name, components[r]);
                    originalUIInfos.Remove(components[r].name);
                    AddOriginalUIInfo(components[r]);
                    InitUIPosZ(ref dictionary, components[r]);
                }
            }

            // Animations use their own first-found-wins map, independent of the widget registry.
            if (IsAnimation(components[r]))
            {
                if (!animations.ContainsKey(components[r].name))
                {
                    animations.Add(components[r].name, (Animation)components[r]);
                }
            }
        }

        // The chat window is attached through AddDynamicUI, so it needs the registry filled above
        // and an object named Anchor.
        LoadChatWindow();

        // The native callbacks are pointed at this screen. Each newly initialised screen replaces
        // the previous screen's handlers.
        AndroidManager.Instance.onCheckAppAction = new Action<string>(onCheckApp);
        AndroidManager.Instance.onCheckTimeAction = new Action<string>(onCheckTime);
        AndroidManager.Instance.netWorkFileAction = new Action<string>(onCheckNetworkStateFile);
        requestCheckApp();

        // The first periodic check comes 10 seconds after InitUI; requestCheckApp above has
        // already run once.
        checkTime = (Time.time + 10f);
    }

    /// <summary>
    /// Registers the 3D view into the name registry, the original-info map and the animation map
    /// only. It skips the language, audio, button, joystick, panel, message and depth handling that
    /// InitUI applies.
    /// </summary>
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

    /// <summary>
    /// Matches the exact type only, so subclasses are skipped. Every AudioSource found gets the FX
    /// option's mute, applied by name to the registered source. With a duplicate name, the earlier
    /// source is muted again and the later one is left unchanged.
    /// </summary>
    private void AddAudioSource(Component component)
    {
        if (component.GetType() == typeof(AudioSource))
        {
            if (!audioSources.ContainsKey(component.name))
            {
                audioSources.Add(component.name, (AudioSource)component);
            }
            COptionControl copControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            SetAudioSourceMute(component.name, !copControl.GetFXSoundOn());
        }
    }

    /// <summary>
    /// Exact-type checks like this one skip subclasses. With a duplicate name, the first button
    /// stays registered.
    /// </summary>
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

    /// <summary>
    /// Messages are grouped by object name and then by vr. A second message with the same name and
    /// the same vr is not registered.
    /// </summary>
    private void AddUIButtonMessage(Component component)
    {
        if (component.GetType() == typeof(UIButtonMessage))
        {
            if (!uiButtonMessages.ContainsKey(component.name))
            {
                Dictionary<UIButtonMessage.Trigger, UIButtonMessage> value = new Dictionary<UIButtonMessage.Trigger, UIButtonMessage>();
                uiButtonMessages.Add(component.name, value);
            }
            if (!uiButtonMessages[component.name].ContainsKey(((UIButtonMessage)component).vr))
            {
                uiButtonMessages[component.name].Add(((UIButtonMessage)component).vr, (UIButtonMessage)component);
            }
        }
    }

    /// <summary>
    /// The keys are copied first because a dictionary cannot be changed while it is being
    /// enumerated. The components are only unregistered, not destroyed. The Clear methods below
    /// follow the same pattern.
    /// </summary>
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

    /// <summary>
    /// Pending delayed show and hide requests are dropped together with their order list, so none
    /// of them will fire.
    /// </summary>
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

    /// <summary>
    /// Stops the queued rotations, moves, pops and fades where they are. Objects keep the position,
    /// scale and alpha from the last update rather than going back to their original values.
    /// </summary>
    public void ClearUIEffect()
    {
        ClearRotatingUI();
        ClearMovingUI();
        ClearImpactUI();
        ClearFadeUI();
    }

    /// <summary>
    /// If the prefab is missing or the instance fails, the screen simply has no chat. Otherwise the
    /// window is attached under Anchor with its list and input hidden, and its chat button toggles
    /// the input.
    /// </summary>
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

    /// <summary>
    /// Compares the screen's shape with 5:3 (width/5 against height/3) and letterboxes the main
    /// camera to that shape. It then adds the bar artwork, scaled to fill the gap.
    /// </summary>
    private void SetSideResolution()
    {
        float num = (float)Screen.width / 5f;
        float num2 = (float)Screen.height / 3f;

        // The screen is wider than 5:3, so the main camera's viewport is narrowed evenly on both
        // sides. Example for 1920x1080: num is 384 and num2 is 360, so the margin is
        // (384-360)*0.5/384 = 0.03125. x becomes 0.03125 + x*0.9375 and the width shrinks to
        // 93.75%, leaving a 3.125% bar on each side.
        if (num > num2)
        {
            foreach (Camera camera in Camera.allCameras)
            {
                // Only the main camera is letterboxed; the other cameras keep their viewports.
                if (Camera.main != camera)
                {
                    continue;
                }

                camera.rect = new Rect((float)Screen.width * ((num - num2) * 0.5f / num) / (float)Screen.width + camera.rect.x * (1f - 2f * ((num - num2) * 0.5f / num)), camera.rect.y, camera.rect.width * (1f - 2f * ((num - num2) * 0.5f / num)), camera.rect.height);
            }

            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/UI_resolution"));
            AddDynamicUI(gameObject.transform, "Anchor", string.Empty);

            // Side-bar scale: as tall as the full UI height and as wide as half the extra width.
            // Example with a UI size of 800x480 on a 1920x1080 screen: 480/1080*1920 = 853.3,
            // minus 800 is 53.3, and half of that gives 26.7 units per bar.
            CDefine.vValue.x = CDefine.m_vUIScreenSize.y;
            CDefine.vValue.y = (CDefine.m_vUIScreenSize.y / (float)Screen.height * (float)Screen.width - CDefine.m_vUIScreenSize.x) * 0.5f;
            CDefine.vValue.z = 1f;

            SetLocalScale("resolusion_bg03", CDefine.vValue, null);
            SetLocalScale("resolusion_bg04", CDefine.vValue, null);

            // The top and bottom bars are not needed in this case, so they are hidden.
            ActiveUI("resolusion_bg01", false, true);
            ActiveUI("resolusion_bg02", false, true);
        }
        else if (num < num2)
        {
            // The screen is taller than 5:3, so the viewport is narrowed vertically instead.
            // Example for 1440x1080: num is 288 and num2 is 360, so the margin is 72*0.5/360 =
            // 0.1, y becomes 0.1 + y*0.8 and the height becomes 80%. A screen of exactly 5:3
            // matches neither branch and nothing changes.
            UIRoot uiroot = (UIRoot)uiRoot.GetComponent(typeof(UIRoot));

            if (uiroot != null)
            {
                // The root's three values all get the UI width scaled to the screen's shape. For
                // example, a UI width of 800 on 1440x1080 gives (int)(800/1440*1080) = 600.
                uiroot.ald = (uiroot.ale = (uiroot.ࡇ = (int)(CDefine.m_vUIScreenSize.x / (float)Screen.width * (float)Screen.height)));
            }

            foreach (Camera camera2 in Camera.allCameras)
            {
                if (Camera.main != camera2)
                {
                    continue;
                }

                camera2.rect = new Rect(camera2.rect.x, (float)Screen.height * ((num2 - num) * 0.5f / num2) / (float)Screen.height + camera2.rect.y * (1f - 2f * ((num2 - num) * 0.5f / num2)), camera2.rect.width, camera2.rect.height * (1f - 2f * ((num2 - num) * 0.5f / num2)));
            }

            GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/UI_resolution"));
            AddDynamicUI(gameObject2.transform, "Anchor", string.Empty);

            // Top and bottom bar scale, mirroring the side case: the full UI width, and half the
            // extra height. With 800x480 on 1440x1080 that is (800/1440*1080 - 480)*0.5 = 60.
            CDefine.vValue.x = CDefine.m_vUIScreenSize.x;
            CDefine.vValue.y = (CDefine.m_vUIScreenSize.x / (float)Screen.width * (float)Screen.height - CDefine.m_vUIScreenSize.y) * 0.5f;
            CDefine.vValue.z = 1f;

            SetLocalScale("resolusion_bg01", CDefine.vValue, null);
            SetLocalScale("resolusion_bg02", CDefine.vValue, null);

            ActiveUI("resolusion_bg03", false, true);
            ActiveUI("resolusion_bg04", false, true);
        }
    }

    /// <summary>
    /// The notice popup is built only once, and it is found by the name Instantiate gives it, with
    /// (Clone) appended. The web notice is opened on every call, whether the popup is new or not.
    /// </summary>
    public void EH_btn_Notice_Open()
    {
        if (GetUI("popup_notice(Clone)") == null)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice"));
            AddDynamicUI(gameObject.transform, "Anchor", string.Empty);
            AddPopupUI("popup_notice(Clone)", CChildUI.EChildID.none);
            EditButtonLinkScript("Btt_notice_close", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close", UIButtonMessage.Trigger.OnClick);
        }

        CNoticeControl cNoticeControl = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        cNoticeControl.ActiveInWebNotice();
    }

    /// <summary>
    /// Closes the popup and hides the notice's web view.
    /// </summary>
    public void EH_btn_Notice_close()
    {
        RemovePopupUI("popup_notice");
        CNoticeControl cNoticeControl2 = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        cNoticeControl2.DeactivateWebView();
    }

    /// <summary>
    /// Toggles the input. Closing the input also hides the message list, while opening it leaves
    /// the list as it was.
    /// </summary>
    public void EH_btn_Chat()
    {
        ActiveUI("ChatInput", !GetActiveUI("ChatInput"), true);
        if (!GetActiveUI("ChatInput"))
        {
            ActiveUI("ChatTextList", false, true);
        }
    }

    /// <summary>
    /// The coroutine is stopped and started by its method name, because StopCoroutine with a string
    /// only stops coroutines started with that same string. This keeps at most one instance
    /// running.
    /// </summary>
    public void PopupDelayDeviceCheck()
    {
        PopupDelayDeviceCheckStop();
        StartCoroutine("PopupDelayDeviceCheckCoroutine", "10");
    }

    public void PopupDelayDeviceCheckStop()
    {
        StopCoroutine("PopupDelayDeviceCheckCoroutine");
    }

    /// <summary>
    /// Any plain OK popup still open is destroyed first. The new popup is built after the end of
    /// the frame, once Unity has carried out that deferred Destroy. The three buttons call the
    /// device check, file load and file save handlers, each paired with RemovePopupUI.
    /// </summary>
    public IEnumerator PopupDelayDeviceCheckCoroutine(object param)
    {
        UnityEngine.Object.Destroy(GetUI("popup_set_ok(Clone)"));
        yield return new WaitForEndOfFrame();
        CLanguageControl lang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(lang.GetText(10006109), new string[]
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
        // The extra UI camera clone is destroyed once the popup exists.
        UnityEngine.Object.Destroy(GetUI("Main UI Camera(Clone)"));
    }

    /// <summary>
    /// Each of these handlers first closes both OK popups through EH_btn_popup_set_ok_OK and then
    /// starts its own action.
    /// </summary>
    public void EH_btn_TryDeviceCheck()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CState>.Instance.SetTryDeviceCheck(CSingleton<CState>.Instance.GetDeviceCheck(), false, this);
    }

    public void EH_btn_LoadFile()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CFileControl>.Instance.LoadFile(false, null, null);
    }

    public void EH_btn_SaveFile()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CFileControl>.Instance.SaveFile(false, false);
    }

    public void EH_btn_CheckSaveFile()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CFileControl>.Instance.NetworkStateCheckOK();
    }

    /// <summary>
    /// Same stop-then-start pattern as PopupDelayDeviceCheck, for a two-button popup that either
    /// confirms the network state or saves the file.
    /// </summary>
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
        CLanguageControl lang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(lang.GetText(10006109), new string[]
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
        CSingleton<CFileControl>.Instance.NetworkStateCheckOK();
    }

    private void EH_btn_TrycheckNetworkStateFile()
    {
        EH_btn_popup_set_ok_OK();
        CSingleton<CFileControl>.Instance.NetworkStateCheckTry();
    }

    /// <summary>
    /// Native report on the network state file, hooked up in InitUI. Any open empty popup is closed
    /// first. An empty result or one containing TYPE_NONE shows a message popup; any other result
    /// confirms the state.
    /// </summary>
    private void onCheckNetworkStateFile(string result)
    {
        CLanguageControl lang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        EH_btn_popup_empty();

        if (string.IsNullOrEmpty(result) || result.Contains("TYPE_NONE"))
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(lang.GetText(10006028), null, "RemovePopupUI", this);
        }
        else
        {
            CSingleton<CFileControl>.Instance.NetworkStateCheckOK();
        }
    }

    /// <summary>
    /// Reads the chat label on each call. It hides the list after 3 seconds without new text and
    /// shows it again when new text arrives.
    /// </summary>
    public void UpdateChatText()
    {
        string text = GetUILabelText("ChatTextListUILabel");

        if (CUI.chatShowTime + 3f < Time.time)
        {
            ActiveUI("ChatTextList", false, true);
        }

        // An empty or missing label has nothing to show. Unchanged text returns early, so it does
        // not restart the 3-second timer.
        if (text == null || text == string.Empty)
        {
            return;
        }
        if (lastChatText == text)
        {
            return;
        }

        string str = string.Empty;
        // For the first text since this screen started, the list opens. Later texts open it again
        // only when a line break is found while scanning back from the end for the last one.
        if (lastChatText == string.Empty)
        {
            CUI.chatShowTime = Time.time;
            ActiveUI("ChatTextList", true, true);
            int length = CSingleton<CClock>.Instance.GetTimeString().Length;
            str = text.Substring(length, text.Length - length);
        }
        else
        {
            for (int i = text.Length; i > 0; i--)
            {
                if (text[i - 1] == '\n')
                {
                    CUI.chatShowTime = Time.time;
                    ActiveUI("ChatTextList", true, true);
                    int length2 = CSingleton<CClock>.Instance.GetTimeString().Length;
                    str = text.Substring(i + length2, text.Length - (i + length2));
                    break;
                }
            }
        }
        // Storing the whole text is what makes the unchanged-text check above work.
        lastChatText = text;
    }

    /// <summary>
    /// The check is not requested on the screen whose uiName equals CDefine.dai. Everywhere else
    /// the native side answers through onCheckApp.
    /// </summary>
    protected void requestCheckApp()
    {
        if (uiName == CDefine.dai)
        {
            return;
        }
        AndroidManager.Instance.requestCheckApp();
    }

    /// <summary>
    /// Native answer to the app check; an empty answer means there is nothing to report. Any other
    /// answer starts the quit popup at once, before its fields are checked, so even a short answer
    /// ends the game. An answer with at least three '|'-separated fields is also posted to the
    /// server's log page.
    /// </summary>
    public void onCheckApp(string appInfo)
    {
        if (string.IsNullOrEmpty(appInfo))
        {
            return;
        }
        StartCoroutine(PopupDissconnectionApp(0f));

        string[] array = appInfo.Split(new char[]
        {
            '|'
        });
        if (array == null)
        {
            return;
        }
        // At least three fields are required, because the first three are read below.
        if (array.Length < 3)
        {
            return;
        }

        // The nickname is URL-escaped as UTF-8 before it goes into the form, and so is the app
        // name. The device identifier is sent encrypted by CEncryptor.
        string nickname = WWW.EscapeURL(CSingleton<CClient>.Instance.eUser.eUserInfo.sName, Encoding.UTF8);

        // check log
        var www = new WWWForm();
        www.AddField("user", CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "ENCRYPTION_KEY_PLACEHOLDER"));
        www.AddField("nickname", nickname);
        www.AddField("packagename", array[0]);
        www.AddField("appname", WWW.EscapeURL(array[1], Encoding.UTF8));
        www.AddField("platform", Application.platform.ToString());
        www.AddField("language", array[2]);
        www.AddField("identifier", "com.example.demonghunter.pay");

        // Creating a WWW object with a form starts the POST to the log page.
        WWW postData = new WWW(CDefine.SERVER_URL + "/log/logger.php", www);
    }

    /// <summary>
    /// These native callbacks are passed straight on to the option control.
    /// </summary>
    public void onCheckEarphoneOn(string state)
    {
        COptionControl copControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        copControl.SetEarphone(state);
    }

    public void onCheckRingerModeOn(string mode)
    {
        COptionControl copControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        copControl.SetRingerMode(mode);
    }

    /// <summary>
    /// Pausing and resuming both reset the pause counters, delay the periodic check by 10 seconds
    /// and request an immediate app check. Pausing ends the analytics session and resuming starts a
    /// new one.
    /// </summary>
    protected void OnApplicationPause(bool pauseStatus)
    {
        pauseTicks = 0L;
        pauseCount = 0;
        checkTime = Time.time + 10f;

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

    // Selects the registered UI component of that name into selectedComponent.
    private bool SetUI(string name)
    {
        selectedComponent = null;
        // TryGetValue leaves selectedComponent null on a miss. A registered entry whose component
        // has been destroyed also fails, because Unity's != treats a destroyed object as null.
        if (name == null || uiComponents == null || !uiComponents.TryGetValue(name, out selectedComponent))
        {
            return false;
        }
        return selectedComponent != null;
    }

    /// <summary>
    /// Same lookup for buttons, returning false for a null name, a miss or a destroyed button.
    /// </summary>
    private bool SetUIButton(string name)
    {
        selectedButton = null;
        if (name == null || !uiButtons.TryGetValue(name, out selectedButton))
        {
            return false;
        }
        return selectedButton != null;
    }

    private bool SetUIJoystick(string name)
    {
        selectedJoystick = null;
        if (name == null || !uiJoysticks.TryGetValue(name, out selectedJoystick))
        {
            return false;
        }
        return selectedJoystick != null;
    }

    private bool SetUIDraggablePanel(string name)
    {
        selectedDraggablePanel = null;
        if (name == null || !uiDraggablePanels.TryGetValue(name, out selectedDraggablePanel))
        {
            return false;
        }
        return selectedDraggablePanel != null;
    }

    /// <summary>
    /// Returns null for an unknown or destroyed name. The component returned is the one chosen at
    /// registration: a widget when the object has one, otherwise its Transform.
    /// </summary>
    public Component GetUI(string name)
    {
        if (!SetUI(name))
        {
            return null;
        }
        return selectedComponent;
    }

    public UIJoystick GetUIJoystick(string name)
    {
        if (!SetUIJoystick(name))
        {
            return null;
        }
        return selectedJoystick;
    }

    // isChildren also switches every object below (callers ask for it); a delay queues the change (with its children) for UpdateUI.
    public void ActiveUI(string name, bool isActive, bool isChildren = false, float delay = 0f)
    {
        // A delayed request replaces any pending one for the same name but keeps that earlier
        // request's place in the order list. The name need not be registered yet, because it is
        // only looked up when the delay runs out.
        if (delay > 0f)
        {
            CUI.CActiveUI activeUI = new CUI.CActiveUI();
            activeUI.delay = delay;
            activeUI.isActive = isActive;
            activeUIs[name] = activeUI;
            if (!activeUIKeys.Contains(name))
            {
                activeUIKeys.Add(name);
            }
            return;
        }
        if (!SetUI(name))
        {
            return;
        }
        // Without children, only this object's flag changes. With children, every descendant's own
        // flag is set too, so showing a parent again also shows children that were hidden on their
        // own earlier.
        if (!isChildren)
        {
            selectedComponent.gameObject.SetActive(isActive);
            return;
        }
        Transform[] transforms = selectedComponent.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < transforms.Length; i++)
        {
            transforms[i].gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Reports the object's own flag (activeSelf), so a child of a hidden parent can still read
    /// true. An unknown name reads false.
    /// </summary>
    public bool GetActiveUI(string name)
    {
        if (!SetUI(name))
        {
            return false;
        }
        return selectedComponent.gameObject.activeSelf;
    }

    /// <summary>
    /// Sets every registered object, nested ones included, one by one; destroyed entries are
    /// skipped by Unity's null check.
    /// </summary>
    public void ActiveAll()
    {
        foreach (KeyValuePair<string, Component> current in uiComponents)
        {
            if (current.Value != null)
            {
                current.Value.gameObject.SetActive(true);
            }
        }
    }

    public void HideAll()
    {
        foreach (KeyValuePair<string, Component> current in uiComponents)
        {
            if (current.Value != null)
            {
                current.Value.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The pop uses the short AddImpactUI form: no delay, 0.5 seconds, power 1 and one pop, so it
    /// shrinks from double size back to normal.
    /// </summary>
    public void ActiveEffect(string name, bool impactality)
    {
        ActiveUI(name, true, true);
        if (impactality)
        {
            AddImpactUI(name, 0f, 0.5f, true, false);
        }
    }

    // Hangs a loaded view under the UI named parentName; every object in it gets addName appended
    // to its name, so several copies of one view can be told apart, and is registered like InitUI.
    public void AddDynamicUI(Transform target, string parentName, string addName = "")
    {
        // The parent is a registered name if there is one, otherwise any active object of that
        // name found by GameObject.Find. If neither exists, the view stays at the scene root.
        Transform parent = null;
        if (SetUI(parentName))
        {
            parent = selectedComponent.transform;
        }
        else if (GameObject.Find(parentName) != null)
        {
            parent = GameObject.Find(parentName).transform;
        }
        // Local position, rotation and scale are saved and reapplied because setting the parent
        // keeps the world values, which would otherwise change the local ones under the new
        // parent.
        Vector3 localPosition = target.localPosition;
        Quaternion localRotation = target.localRotation;
        Vector3 localScale = target.localScale;
        target.parent = parent;
        target.localPosition = localPosition;
        target.localRotation = localRotation;
        target.localScale = localScale;

        // The newest view owns a name: what an older or destroyed object registered under it goes.
        Transform[] transforms = target.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < transforms.Length; i++)
        {
            // Renaming happens before registration, so the suffixed names are the ones that get
            // registered. For example, addName "_2" turns Icon into Icon_2 and leaves an existing
            // Icon untouched.
            transforms[i].name = transforms[i].name + addName;
            if (uiComponents.ContainsKey(transforms[i].name) && (uiComponents[transforms[i].name] == null || uiComponents[transforms[i].name].gameObject != transforms[i].gameObject))
            {
                RemoveUIName(transforms[i].name);
            }
        }

        // A fresh depth map, so the new view's widgets start at z = 0 under each parent.
        Dictionary<string, float> dictionary = new Dictionary<string, float>();
        Component[] components = target.GetComponentsInChildren(typeof(Component), true);
        for (int r = 0; r < components.Length; r++)
        {
            EditLanguageText(components[r]);
            AddAudioSource(components[r]);
            AddUIButton(components[r]);
            AddUIJoystick(components[r]);
            AddUIDraggablePanel(components[r]);
            AddUIButtonMessage(components[r]);
            if (IsUIType(components[r]))
            {
                // A free name or a Transform-only entry is overwritten here. Because the loop
                // above has already cleared names owned by other objects, the view's own widgets
                // take over their names.
                if (!uiComponents.ContainsKey(components[r].name) || uiComponents[components[r].name].GetType() == typeof(Transform))
                {
                    uiComponents[components[r].name] = components[r];
                    originalUIInfos.Remove(components[r].name);
                    AddOriginalUIInfo(components[r]);
                    InitUIPosZ(ref dictionary, components[r]);
                }
            }
            // An animation name that is already taken keeps its earlier entry.
            if (IsAnimation(components[r]) && !animations.ContainsKey(components[r].name))
            {
                animations.Add(components[r].name, (Animation)components[r]);
            }
        }
    }

    /// <summary>
    /// An unknown name does nothing, and a name whose object has been destroyed only loses its
    /// stale entries.
    /// </summary>
    public void RemoveDynamicUI(string name)
    {
        if (!SetUI(name))
        {
            if (uiComponents.ContainsKey(name))
            {
                RemoveUIName(name);
            }
            return;
        }
        GameObject gameObject = selectedComponent.gameObject;
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < transforms.Length; i++)
        {
            // Only names that point into this subtree, or at destroyed objects, are unregistered,
            // so a name another view has taken since stays registered.
            if (uiComponents.ContainsKey(transforms[i].name) && (uiComponents[transforms[i].name] == null || uiComponents[transforms[i].name].gameObject == transforms[i].gameObject))
            {
                RemoveUIName(transforms[i].name);
            }
        }
        // Unity destroys the object at the end of the frame, but its names are already gone, so
        // lookups for them fail at once.
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Drops a name from every lookup map, its saved info and its data. Queued effects for the name
    /// are left alone and end by themselves once their component is destroyed.
    /// </summary>
    private void RemoveUIName(string name)
    {
        uiComponents.Remove(name);
        audioSources.Remove(name);
        uiButtons.Remove(name);
        uiJoysticks.Remove(name);
        uiDraggablePanels.Remove(name);
        uiButtonMessages.Remove(name);
        animations.Remove(name);
        originalUIInfos.Remove(name);
        uiDatas.Remove(name);
    }

    // The button's message for that trigger; a button without one gets one.
    private UIButtonMessage GetUIButtonMessage(string name, UIButtonMessage.Trigger trigger)
    {
        // An existing live message for the trigger is reused. Otherwise a new one is added to the
        // named object, set to the trigger and registered.
        if (uiButtonMessages.ContainsKey(name) && uiButtonMessages[name].ContainsKey(trigger) && uiButtonMessages[name][trigger] != null)
        {
            return uiButtonMessages[name][trigger];
        }
        if (!SetUI(name))
        {
            return null;
        }
        UIButtonMessage message = selectedComponent.gameObject.AddComponent<UIButtonMessage>();
        message.vr = trigger;
        AddUIButtonMessage(message);
        // The message is also assigned directly, because AddUIButtonMessage skips a trigger that
        // is already present, which is the case when the old message was destroyed.
        uiButtonMessages[name][trigger] = message;
        return message;
    }

    /// <summary>
    /// Sets which object receives the button's message. EditButtonLinkFunction sets the method it
    /// calls, and a button needs both.
    /// </summary>
    public void EditButtonLinkScript(string name, MonoBehaviour target, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
    {
        selectedButtonMessage = GetUIButtonMessage(name, trigger);
        if (selectedButtonMessage == null || target == null)
        {
            return;
        }
        selectedButtonMessage.target = target.gameObject;
    }

    public void EditButtonLinkFunction(string name, string function, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
    {
        selectedButtonMessage = GetUIButtonMessage(name, trigger);
        if (selectedButtonMessage == null)
        {
            return;
        }
        selectedButtonMessage.functionName = function;
    }

    // A value carried by a button, read back by its handler from the sender's name.
    public void SetUIData(string name, object data, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
    {
        // A later call for the same name and trigger overwrites the stored value.
        if (!uiDatas.ContainsKey(name))
        {
            uiDatas.Add(name, new Dictionary<UIButtonMessage.Trigger, object>());
        }
        uiDatas[name][trigger] = data;
    }

    /// <summary>
    /// Returns null for a null name or for a name or trigger with no value, so a stored null and a
    /// missing value look the same.
    /// </summary>
    public object GetUIData(string name, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
    {
        if (name == null || !uiDatas.ContainsKey(name) || !uiDatas[name].ContainsKey(trigger))
        {
            return null;
        }
        return uiDatas[name][trigger];
    }

    /// <summary>
    /// Only passes the arguments on in IE_LoadingLevel's order; the caller starts the returned
    /// coroutine.
    /// </summary>
    public IEnumerator LoadScene(string level, float waitSec)
    {
        return IE_LoadingLevel(waitSec, level);
    }

    // Called by every screen each frame: runs the queued UI effects and the periodic app check.
    public void UpdateUI()
    {
        // Each queue advances by Time.deltaTime, so all of these effects freeze while the time
        // scale is 0.
        UpdateActiveUI();
        UpdateFadeUI();
        UpdateMovingUI();
        UpdateImpactUI();
        UpdateEditUILabelTextNumber();

        // The next check is set 10 seconds from now rather than from the old checkTime, so a long
        // frame causes one check, not a burst of them.
        if (Time.time >= checkTime)
        {
            checkTime = Time.time + 10f;
            checkCount++;
            requestCheckApp();
        }
    }

    private void UpdateActiveUI()
    {
        // Due changes run in the order they were asked for, so a later hide of a child wins.
        List<string> keys = new List<string>(activeUIKeys);
        // The keys are copied because due requests are removed from activeUIKeys inside the loop.
        for (int i = 0; i < keys.Count; i++)
        {
            CUI.CActiveUI activeUI = activeUIs[keys[i]];
            // Once the countdown reaches 0 or below, the entry leaves both lists and the change is
            // applied at once by calling ActiveUI with delay 0.
            activeUI.delay -= Time.deltaTime;
            if (activeUI.delay > 0f)
            {
                continue;
            }
            activeUI.isDone = true;
            activeUIs.Remove(keys[i]);
            activeUIKeys.Remove(keys[i]);
            ActiveUI(keys[i], activeUI.isActive, true, 0f);
        }
    }

    /// <summary>
    /// Exact type matches only. Transform is in the list, so every object gets at least a Transform
    /// entry.
    /// </summary>
    private bool IsUIType(Component component)
    {
        Type type = component.GetType();
        return type == typeof(Transform) || type == typeof(UILabel) || type == typeof(UISprite) || type == typeof(UITexture) || type == typeof(UIWidget) || type == typeof(UIPanel) || type == typeof(UIGrid) || type == typeof(UICheckbox) || type == typeof(UISlider);
    }

    private bool IsAnimation(Component component)
    {
        return component.GetType() == typeof(Animation);
    }

    /// <summary>
    /// Keeps the first record for each name; components without a widget record white as their
    /// colour.
    /// </summary>
    private void AddOriginalUIInfo(Component component)
    {
        if (originalUIInfos.ContainsKey(component.name))
        {
            return;
        }
        UIWidget widget = component.GetComponent<UIWidget>();
        originalUIInfos.Add(component.name, new CUI.COriginalUIInfo(component.transform.localPosition, component.transform.localScale, widget != null ? widget.color : Color.white));
    }

    // Widgets under one parent are laid one behind another in the order they are found.
    private void InitUIPosZ(ref Dictionary<string, float> dictionary, Component component)
    {
        // Only widgets that have a parent are placed. Example: three labels under Panel get z 0,
        // -0.01 and -0.02, while a widget under another parent starts again at 0. The counter is
        // keyed by the parent's name, so two parents with the same name share one counter.
        if (!(component is UIWidget) || component.transform.parent == null)
        {
            return;
        }
        string key = component.transform.parent.name;
        float z = 0f;
        dictionary.TryGetValue(key, out z);
        dictionary[key] = z - 0.01f;
        Vector3 position = component.transform.localPosition;
        position.z = z;
        component.transform.localPosition = position;
    }

    /// <summary>
    /// Missing or destroyed sources are skipped.
    /// </summary>
    public void SetAudioSourceMute(string name, bool isMute)
    {
        if (audioSources.ContainsKey(name) && audioSources[name] != null)
        {
            audioSources[name].mute = isMute;
        }
    }

    public void ClearRotatingUI()
    {
        rotatingUIs.Clear();
        rotatingUIKeys.Clear();
    }

    public void ClearMovingUI()
    {
        movingUIs.Clear();
        movingUIKeys.Clear();
    }

    /// <summary>
    /// An object stopped mid-pop keeps its enlarged scale, because its original scale was stored
    /// only in the dropped entry.
    /// </summary>
    public void ClearImpactUI()
    {
        impactUIs.Clear();
        impactUIKeys.Clear();
    }

    public void ClearFadeUI()
    {
        fadeUIs.Clear();
        fadeUIKeys.Clear();
    }

    public void ClearUISpriteFillAmount()
    {
        spriteFillAmounts.Clear();
        spriteFillAmountKeys.Clear();
    }

    public void ClearEditUILabelTextNumber()
    {
        labelTextNumbers.Clear();
        labelTextNumberKeys.Clear();
    }

    public void ClearTexture2D()
    {
        textures.Clear();
    }

    public void ClearOriginalUIInfo()
    {
        originalUIInfos.Clear();
    }

    /// <summary>
    /// Clears the particles of every system under uiRoot, inactive ones included. Systems under
    /// ui3DRoot or in views attached outside uiRoot are not touched.
    /// </summary>
    public void ClearParticle()
    {
        if (uiRoot == null)
        {
            return;
        }
        ParticleSystem[] particles = uiRoot.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Clear();
        }
    }

    /// <summary>
    /// An explicit object takes priority over the name. Otherwise the registered name is used, and
    /// a miss returns null.
    /// </summary>
    private Transform GetUITransform(string name, GameObject obj)
    {
        if (obj != null)
        {
            return obj.transform;
        }
        if (!SetUI(name))
        {
            return null;
        }
        return selectedComponent.transform;
    }

    /// <summary>
    /// obj, when given, is scaled instead of the named UI; a miss does nothing.
    /// </summary>
    public void SetLocalScale(string name, Vector3 scale, GameObject obj)
    {
        Transform transform = GetUITransform(name, obj);
        if (transform != null)
        {
            transform.localScale = scale;
        }
    }

    public void EditScale(string name, Vector3 scale)
    {
        SetLocalScale(name, scale, null);
    }

    /// <summary>
    /// Returns Vector3.zero for an unknown name, which cannot be told apart from an object that
    /// really sits at the origin.
    /// </summary>
    public Vector3 GetLocalPosition(string name)
    {
        if (!SetUI(name))
        {
            return Vector3.zero;
        }
        return selectedComponent.transform.localPosition;
    }

    public void SetLocalPosition(string name, Vector3 position, GameObject obj = null)
    {
        Transform transform = GetUITransform(name, obj);
        if (transform != null)
        {
            transform.localPosition = position;
        }
    }

    /// <summary>
    /// Each object is restored from the record of its own name, so with useSubObject its children
    /// go back too. Names without a record stay where they are, and only position is restored.
    /// </summary>
    public void RevertOriginalPosition(string name, bool useSubObject)
    {
        Transform transform = GetUITransform(name, null);
        if (transform == null)
        {
            return;
        }
        Transform[] transforms = useSubObject ? transform.GetComponentsInChildren<Transform>(true) : new Transform[] { transform };
        for (int i = 0; i < transforms.Length; i++)
        {
            if (originalUIInfos.ContainsKey(transforms[i].name))
            {
                transforms[i].localPosition = originalUIInfos[transforms[i].name].position;
            }
        }
    }

    /// <summary>
    /// Returning an empty array on a miss lets callers loop without a null check. Without
    /// useSubObject, only a widget on the object itself counts.
    /// </summary>
    private UIWidget[] GetUIWidgets(string name, bool useSubObject)
    {
        if (!SetUI(name))
        {
            return new UIWidget[0];
        }
        if (useSubObject)
        {
            return selectedComponent.GetComponentsInChildren<UIWidget>(true);
        }
        UIWidget widget = selectedComponent.GetComponent<UIWidget>();
        return widget != null ? new UIWidget[] { widget } : new UIWidget[0];
    }

    /// <summary>
    /// Children are included unless useSubObject is false.
    /// </summary>
    public void SetColor(string name, Color color, bool useSubObject = true)
    {
        UIWidget[] widgets = GetUIWidgets(name, useSubObject);
        for (int i = 0; i < widgets.Length; i++)
        {
            widgets[i].color = color;
        }
    }

    /// <summary>
    /// Each widget's colour comes from the record of its own name, taken when it was registered.
    /// </summary>
    public void RevertOriginalColor(string name, bool useSubObject)
    {
        UIWidget[] widgets = GetUIWidgets(name, useSubObject);
        for (int i = 0; i < widgets.Length; i++)
        {
            if (originalUIInfos.ContainsKey(widgets[i].name))
            {
                widgets[i].color = originalUIInfos[widgets[i].name].color;
            }
        }
    }

    /// <summary>
    /// Sets the alpha directly, so a running fade on the same UI overwrites it on the next update.
    /// </summary>
    public void SetAlpha(string name, float alpha, bool useSubObject)
    {
        UIWidget[] widgets = GetUIWidgets(name, useSubObject);
        for (int i = 0; i < widgets.Length; i++)
        {
            widgets[i].alpha = alpha;
        }
    }

    public void SetLayer(string name, int layer, bool isChildren, GameObject obj)
    {
        Transform transform = GetUITransform(name, obj);
        if (transform == null)
        {
            return;
        }
        Transform[] transforms = isChildren ? transform.GetComponentsInChildren<Transform>(true) : new Transform[] { transform };
        for (int i = 0; i < transforms.Length; i++)
        {
            transforms[i].gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Always acts on the whole subtree, inactive objects included. It only switches drawing off;
    /// the objects stay active.
    /// </summary>
    public void RendererEnableUI(string name, bool isEnable, GameObject obj)
    {
        Transform transform = GetUITransform(name, obj);
        if (transform == null)
        {
            return;
        }
        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = isEnable;
        }
    }

    // "1234567" -> "1,234,567"; text before the first digit and after a '.' is kept as it is.
    public string InsertComma(string number)
    {
        if (string.IsNullOrEmpty(number))
        {
            return number;
        }
        // Only the first run of digits is grouped. Example "Gold 1234567.89": start is 5 and end
        // is 12, commas go in at 4 and then at 1, giving "Gold 1,234,567.89". A text with no
        // digits comes back unchanged.
        int start = 0;
        while (start < number.Length && !char.IsDigit(number[start]))
        {
            start++;
        }
        int end = start;
        while (end < number.Length && char.IsDigit(number[end]))
        {
            end++;
        }
        string digits = number.Substring(start, end - start);
        // Commas are inserted from the right, stepping back 3 digits each time. The loop stops
        // before index 0, so no leading comma appears ("123" stays as it is).
        for (int i = digits.Length - 3; i > 0; i -= 3)
        {
            digits = digits.Insert(i, ",");
        }
        return number.Substring(0, start) + digits + number.Substring(end);
    }

    // Seconds until the last tween of that view has played.
    public float GetTweenTime(string name)
    {
        if (!SetUI(name))
        {
            return 0f;
        }
        // Takes the largest delay plus duration over every tween in the subtree, inactive ones
        // included. For example, tweens of 0.2+0.5 and 0+0.6 give 0.7. An unknown name gives 0.
        float time = 0f;
        UITweener[] tweeners = selectedComponent.GetComponentsInChildren<UITweener>(true);
        for (int i = 0; i < tweeners.Length; i++)
        {
            time = Mathf.Max(time, tweeners[i].delay + tweeners[i].duration);
        }
        return time;
    }

    public void SetTweenerEnable(string name, bool isEnable)
    {
        if (!SetUI(name))
        {
            return;
        }
        UITweener[] tweeners = selectedComponent.GetComponentsInChildren<UITweener>(true);
        for (int i = 0; i < tweeners.Length; i++)
        {
            tweeners[i].enabled = isEnable;
        }
    }

    // Counts a label from startNumber to endNumber over duration seconds, after delay seconds.
    public void AddEditUILabelTextNumber(string name, float delay, float duration, float startNumber, float endNumber, float currentNumber, string prefix, string suffix)
    {
        // The name must be registered as a UILabel, because the update casts the component to one.
        // A new count replaces a running count on the same name.
        if (!SetUI(name))
        {
            return;
        }
        CUI.CEditUILabelTextNumber labelTextNumber = new CUI.CEditUILabelTextNumber();
        labelTextNumber.component = selectedComponent;
        // A negative start time encodes the delay: the count begins once elapsed reaches 0.
        // currentNumber is overwritten on the first frame the count runs.
        labelTextNumber.elapsed = -delay;
        labelTextNumber.duration = duration;
        labelTextNumber.startNumber = startNumber;
        labelTextNumber.endNumber = endNumber;
        labelTextNumber.currentNumber = currentNumber;
        labelTextNumber.prefix = prefix;
        labelTextNumber.suffix = suffix;
        labelTextNumbers[name] = labelTextNumber;
        if (!labelTextNumberKeys.Contains(name))
        {
            labelTextNumberKeys.Add(name);
        }
    }

    private void UpdateEditUILabelTextNumber()
    {
        // Walks backwards so that RemoveAt does not shift entries still to be visited.
        for (int i = labelTextNumberKeys.Count - 1; i >= 0; i--)
        {
            CUI.CEditUILabelTextNumber labelTextNumber = labelTextNumbers[labelTextNumberKeys[i]];
            labelTextNumber.elapsed += Time.deltaTime;
            if (labelTextNumber.elapsed < 0f)
            {
                continue;
            }
            // Example: counting 0 to 1000 over 2 seconds, at 0.5 seconds the rate is 0.25 and the
            // label shows prefix + 250 + suffix. A duration of 0 jumps straight to the end.
            // Math.Round rounds halves to even, so 2.5 shows as 2.
            float rate = labelTextNumber.duration > 0f ? Mathf.Min(labelTextNumber.elapsed / labelTextNumber.duration, 1f) : 1f;
            labelTextNumber.currentNumber = labelTextNumber.startNumber + (labelTextNumber.endNumber - labelTextNumber.startNumber) * rate;
            if (labelTextNumber.component != null)
            {
                ((UILabel)labelTextNumber.component).text = labelTextNumber.prefix + ((long)Math.Round(labelTextNumber.currentNumber)).ToString() + labelTextNumber.suffix;
            }
            // The final value is written before the entry is removed, so the label ends exactly on
            // endNumber, rounded.
            if (rate >= 1f || labelTextNumber.component == null)
            {
                labelTextNumbers.Remove(labelTextNumberKeys[i]);
                labelTextNumberKeys.RemoveAt(i);
            }
        }
    }

    // Fades every widget of the UI in or out after delay seconds; isActive shows the UI as the fade starts.
    public void AddFadeUI(string name, float delay, float duration, bool isFadeIn = false, bool isActive = false)
    {
        if (!SetUI(name))
        {
            return;
        }
        CUI.CFadeUI fadeUI = new CUI.CFadeUI();
        fadeUI.component = selectedComponent;
        // A negative start time encodes the delay, as it does for the other effects.
        fadeUI.elapsed = -delay;
        fadeUI.duration = duration;
        fadeUI.isFadeIn = isFadeIn;
        fadeUI.isActive = isActive;
        // A second fade of the same UI waits its turn instead of replacing the first.
        string key = fadeUIs.ContainsKey(name) ? name + "~" + fadeUIKeys.Count : name;
        // Example: with three fades already queued, a second fade of Popup is stored under the key
        // Popup~3.
        fadeUIs[key] = fadeUI;
        fadeUIKeys.Add(key);
    }

    /// <summary>
    /// Removes the named fade together with any stacked fades whose keys carry its ~ suffix.
    /// </summary>
    public void DeleteFadeUI(string name)
    {
        for (int i = fadeUIKeys.Count - 1; i >= 0; i--)
        {
            if (fadeUIKeys[i] == name || fadeUIKeys[i].StartsWith(name + "~"))
            {
                fadeUIs.Remove(fadeUIKeys[i]);
                fadeUIKeys.RemoveAt(i);
            }
        }
    }

    private void UpdateFadeUI()
    {
        // Example: a 0.5-second fade-out at 0.2 seconds has rate 0.4 and sets alpha 0.6 on every
        // widget below the UI. Entries still waiting, or whose object is gone, are skipped here.
        for (int i = 0; i < fadeUIKeys.Count; i++)
        {
            CUI.CFadeUI fadeUI = fadeUIs[fadeUIKeys[i]];
            fadeUI.elapsed += Time.deltaTime;
            if (fadeUI.elapsed < 0f || fadeUI.component == null)
            {
                continue;
            }
            // isActive is used up on the first running frame, so the object is shown only once and
            // later hides by other code are not undone.
            if (fadeUI.isActive)
            {
                fadeUI.isActive = false;
                fadeUI.component.gameObject.SetActive(true);
            }
            float rate = fadeUI.duration > 0f ? Mathf.Min(fadeUI.elapsed / fadeUI.duration, 1f) : 1f;
            UIWidget[] widgets = fadeUI.component.GetComponentsInChildren<UIWidget>(true);
            for (int j = 0; j < widgets.Length; j++)
            {
                widgets[j].alpha = fadeUI.isFadeIn ? rate : 1f - rate;
            }
        }
        // Removal runs in a second pass after all alphas are set. Because rate has reached 1 by
        // then, a finished fade leaves alpha at exactly 1 or 0. A faded-out object stays active,
        // just invisible.
        for (int i = fadeUIKeys.Count - 1; i >= 0; i--)
        {
            CUI.CFadeUI fadeUI = fadeUIs[fadeUIKeys[i]];
            if (fadeUI.component == null || fadeUI.elapsed >= fadeUI.duration)
            {
                fadeUIs.Remove(fadeUIKeys[i]);
                fadeUIKeys.RemoveAt(i);
            }
        }
    }

    // Moves the UI by distance toward position (E_TOP_CENTER = up) over duration seconds, after
    // delay seconds; isActive shows the UI as the move starts, isReturn makes a loop go back and forth.
    public void AddMovingUI(string name, float delay, float duration, CUI.E_MOVING_UI_POSITION position, float distance, bool isLoop, bool isActive = false, bool isReturn = false)
    {
        if (!SetUI(name))
        {
            return;
        }
        // Diagonal directions are not normalised: E_TOP_RIGHT with distance 10 moves by (10, 10),
        // about 14.1 units.
        Vector3 direction = Vector3.zero;
        switch (position)
        {
            case CUI.E_MOVING_UI_POSITION.E_TOP_LEFT: direction = new Vector3(-1f, 1f, 0f); break;
            case CUI.E_MOVING_UI_POSITION.E_TOP_CENTER: direction = new Vector3(0f, 1f, 0f); break;
            case CUI.E_MOVING_UI_POSITION.E_TOP_RIGHT: direction = new Vector3(1f, 1f, 0f); break;
            case CUI.E_MOVING_UI_POSITION.E_MID_LEFT: direction = new Vector3(-1f, 0f, 0f); break;
            case CUI.E_MOVING_UI_POSITION.E_MID_RIGHT: direction = new Vector3(1f, 0f, 0f); break;
            case CUI.E_MOVING_UI_POSITION.E_BOT_LEFT: direction = new Vector3(-1f, -1f, 0f); break;
            case CUI.E_MOVING_UI_POSITION.E_BOT_CENTER: direction = new Vector3(0f, -1f, 0f); break;
            case CUI.E_MOVING_UI_POSITION.E_BOT_RIGHT: direction = new Vector3(1f, -1f, 0f); break;
        }
        CUI.CMovingUI movingUI = new CUI.CMovingUI();
        movingUI.component = selectedComponent;
        movingUI.elapsed = -delay;
        movingUI.duration = duration;
        movingUI.speed = distance;
        movingUI.isActive = isActive;
        movingUI.isLoop = isLoop;
        movingUI.isReturn = isReturn;
        movingUI.position = position;
        // The start is the position at the moment of the call, not when the delay ends. A new move
        // replaces one still running on the same name, starting from wherever that move had got
        // to.
        movingUI.startPosition = selectedComponent.transform.localPosition;
        movingUI.endPosition = movingUI.startPosition + direction * distance;
        movingUIs[name] = movingUI;
        if (!movingUIKeys.Contains(name))
        {
            movingUIKeys.Add(name);
        }
    }

    public void DeleteMovingUI(string name)
    {
        movingUIs.Remove(name);
        movingUIKeys.Remove(name);
    }

    private void UpdateMovingUI()
    {
        for (int i = movingUIKeys.Count - 1; i >= 0; i--)
        {
            CUI.CMovingUI movingUI = movingUIs[movingUIKeys[i]];
            movingUI.elapsed += Time.deltaTime;
            if (movingUI.elapsed < 0f)
            {
                continue;
            }
            if (movingUI.component == null)
            {
                movingUIs.Remove(movingUIKeys[i]);
                movingUIKeys.RemoveAt(i);
                continue;
            }
            if (movingUI.isActive)
            {
                movingUI.isActive = false;
                movingUI.component.gameObject.SetActive(true);
            }
            float rate = movingUI.duration > 0f ? Mathf.Min(movingUI.elapsed / movingUI.duration, 1f) : 1f;
            // Example: from (0,0) to (0,20) over 1 second, at 0.25 seconds the position is (0,5).
            movingUI.component.transform.localPosition = rate < 1f ? movingUI.startPosition + (movingUI.endPosition - movingUI.startPosition) * rate : movingUI.endPosition;
            if (rate < 1f)
            {
                continue;
            }
            if (!movingUI.isLoop)
            {
                movingUIs.Remove(movingUIKeys[i]);
                movingUIKeys.RemoveAt(i);
                continue;
            }
            // A loop restarts at 0 and drops any time past the end. With isReturn the two ends
            // swap, so the UI goes back and forth; without it, the next frame starts again from
            // the start position, so the UI jumps back.
            movingUI.elapsed = 0f;
            if (movingUI.isReturn)
            {
                Vector3 start = movingUI.startPosition;
                movingUI.startPosition = movingUI.endPosition;
                movingUI.endPosition = start;
            }
        }
    }

    /// <summary>
    /// Short form with power 1 and a single pop.
    /// </summary>
    public void AddImpactUI(string name, float delay, float duration, bool isActive, bool isReturn)
    {
        AddImpactUI(name, delay, duration, 1f, 1, isActive, isReturn);
    }

    // count pops of the UI's scale over duration seconds, after delay seconds: each pop starts at
    // (1 + power) times the size and shrinks back, or with isReturn grows to it and comes back.
    public void AddImpactUI(string name, float delay, float duration, float power, byte count, bool isActive, bool isReturn)
    {
        if (!SetUI(name))
        {
            return;
        }
        CUI.CImpactUI impactUI = new CUI.CImpactUI();
        impactUI.component = selectedComponent;
        impactUI.elapsed = -delay;
        impactUI.duration = duration;
        impactUI.power = power;
        impactUI.count = count;
        impactUI.isActive = isActive;
        impactUI.isReturn = isReturn;
        // A pop restarted while one is still running keeps the earlier saved scale, so the
        // enlarged in-between scale is not taken as the base.
        impactUI.originalScale = impactUIs.ContainsKey(name) ? impactUIs[name].originalScale : selectedComponent.transform.localScale;
        impactUIs[name] = impactUI;
        if (!impactUIKeys.Contains(name))
        {
            impactUIKeys.Add(name);
        }
    }

    private void UpdateImpactUI()
    {
        for (int i = impactUIKeys.Count - 1; i >= 0; i--)
        {
            CUI.CImpactUI impactUI = impactUIs[impactUIKeys[i]];
            impactUI.elapsed += Time.deltaTime;
            if (impactUI.elapsed < 0f)
            {
                continue;
            }
            if (impactUI.component == null)
            {
                impactUIs.Remove(impactUIKeys[i]);
                impactUIKeys.RemoveAt(i);
                continue;
            }
            if (impactUI.isActive)
            {
                impactUI.isActive = false;
                impactUI.component.gameObject.SetActive(true);
            }
            float rate = impactUI.duration > 0f ? Mathf.Min(impactUI.elapsed / impactUI.duration, 1f) : 1f;
            // The fractional part of rate times count gives the phase within the current pop.
            // Example with count 2, duration 1 and power 0.5, at 0.3 seconds: rate 0.3, phase 0.6,
            // scale 1 + 0.5*0.4 = 1.2. With isReturn it is 1 + 0.5*(1 - |1.2 - 1|) = 1.4. A count
            // of 0 is treated as 1.
            float pop = rate * Mathf.Max((int)impactUI.count, 1);
            pop -= (int)pop;
            float scale = 1f + impactUI.power * (impactUI.isReturn ? 1f - Mathf.Abs(pop * 2f - 1f) : 1f - pop);
            // At the end, the original scale is put back exactly and the entry is removed.
            impactUI.component.transform.localScale = rate < 1f ? impactUI.originalScale * scale : impactUI.originalScale;
            if (rate >= 1f)
            {
                impactUIs.Remove(impactUIKeys[i]);
                impactUIKeys.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The message text is taken by ID from the language control, and the popup's button only
    /// closes it.
    /// </summary>
    public void OpenNeedGoldPopup()
    {
        CLanguageControl lang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(lang.GetText(10006060), null, "RemovePopupUI", this);
    }

    // The common popups CGlobalUI builds: each button closes its own popup.
    public void EH_btn_popup_empty()
    {
        RemovePopupUI("popup_set_empty(Clone)");
        RemoveDynamicUI("popup_set_empty(Clone)");
    }

    /// <summary>
    /// Closes both OK popup variants, so a handler on either one can call it; the device and
    /// network check popups above are built as popup_set_ok2.
    /// </summary>
    public void EH_btn_popup_set_ok_OK()
    {
        RemovePopupUI("popup_set_ok(Clone)");
        RemoveDynamicUI("popup_set_ok(Clone)");
        RemovePopupUI("popup_set_ok2(Clone)");
        RemoveDynamicUI("popup_set_ok2(Clone)");
    }

    public void EH_btn_popup_set_ok_no_OK()
    {
        RemovePopupUI("popup_set_ok_no(Clone)");
        RemoveDynamicUI("popup_set_ok_no(Clone)");
    }

    public void EH_btn_popup_set_ok_no_NO()
    {
        RemovePopupUI("popup_set_ok_no(Clone)");
        RemoveDynamicUI("popup_set_ok_no(Clone)");
    }

    // A failed app, signature or licence check: the player can only quit, and no scene loads meanwhile.
    public IEnumerator PopupDissconnectionApp(float waitSec)
    {
        return IE_PopupApplicationQuit(waitSec);
    }

    /// <summary>
    /// Shows the same quit popup as PopupDissconnectionApp.
    /// </summary>
    public IEnumerator PopupCheckLVLApp(float waitSec)
    {
        return IE_PopupApplicationQuit(waitSec);
    }

    // OK of the quit popups (Patch, Title) and of the popups after which the game cannot go on: the game ends.
    public void EH_btn_Quit_OK()
    {
        Application.Quit();
    }

    /// <summary>
    /// Same effect as EH_btn_Quit_OK, for callers in code.
    /// </summary>
    public void ApplicationQuit()
    {
        Application.Quit();
    }

    // OK of a restart popup (guest logout, a lost connection): the game starts again from its first scene and state.
    public void ReStartGame()
    {
        // Both patch states are set back to the first state before the patch scene loads, so the
        // patch flow starts again from its beginning.
        CSingleton<CState>.Instance.m_ePatchState = CState.E_PATCH_STATE.kakaoLogo;
        CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.kakaoLogo;
        StartCoroutine(LoadScene(CDefine.SCENENAME_PATCH, 0f));
    }

    // Scene changes the screens share.
    public void EH_btn_GoTitle()
    {
        StartCoroutine(LoadScene(CDefine.SCENENAME_TITLE, 0f));
    }

    public void EH_btn_GoMain()
    {
        StartCoroutine(LoadScene(CDefine.SCENENAME_MAIN, 0f));
    }

    public void EH_btn_GoResult()
    {
        StartCoroutine(LoadScene(CDefine.SCENENAME_RESULT, 0f));
    }

    // The native side's time report (ticks) is kept for the next report.
    public void onCheckTime(string result)
    {
        // long.TryParse rejects empty, non-numeric and out-of-range text, in which case lastTicks
        // stays unchanged.
        long ticks;
        if (long.TryParse(result, out ticks))
        {
            lastTicks = ticks;
        }
    }

    // Mutes or unmutes every audio source of this screen (the FX option; COptionControl.SetFX).
    public void SetAllAudioSourceMute(bool isMute)
    {
        // Only sources registered by InitUI or AddDynamicUI are reached; a source created later by
        // other means keeps its own mute setting.
        foreach (AudioSource audioSource in audioSources.Values)
        {
            if (audioSource != null)
            {
                audioSource.mute = isMute;
            }
        }
    }

    // The screen's hero model; a child screen falls back to it for the hero it moves.
    public GameObject m_objCharacter;

    // Every material of the model takes the shader, then the colours and the float the properties name
    // (the character screen greys out the heroes not owned).
    public void ChangeShaderColor(CVisual visual, string strShader, string strProperty, Color color, string strProperty1, Color color1, string strProperty2, float fValue)
    {
        // renderer.materials gives this renderer its own material instances, so other objects
        // sharing those materials keep their look. Inactive children are included.
        foreach (Renderer renderer in visual.m_fxRoot.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material material in renderer.materials)
            {
                material.shader = (Shader)ResourceSwitcher.Load(strShader, typeof(Shader));
                // A property name the shader lacks is skipped, so one call can serve shaders with
                // different sets of properties.
                if (material.HasProperty(strProperty))
                    material.SetColor(strProperty, color);
                if (material.HasProperty(strProperty1))
                    material.SetColor(strProperty1, color1);
                if (material.HasProperty(strProperty2))
                    material.SetFloat(strProperty2, fValue);
            }
        }
    }
}
