/*
 * Persists the player's progress and account settings as XML, encrypted into files under the app's
 * persistent data path, and mirrors the progress save to a Google Play Games cloud slot. SaveFile
 * serializes user, character, map and purchase state, and LoadFile rebuilds that state from a
 * local file, a cloud byte buffer or an already parsed document. SaveAccount and LoadAccount do
 * the same for the login type and options. Cloud work is a chain: LoadFromCloud or SaveToCloud
 * records the pending action in eFileMenu and asks for a network check, and NetworkStateCheckOK
 * then calls the library, whose OnStateLoaded, OnStateSaved and OnStateConflict callbacks come
 * back to this object. eLoadCloudSaveType tells OnStateLoaded whether a buffer is a slot preview,
 * a full load or a read-back check after saving, and m_iSaveID ties each upload to its
 * verification.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Acts as its own listener for cloud state results, which is why it passes this to LoadState and
/// UpdateState. Its fields carry the state of the cloud flow in progress from the request to the
/// callback.
/// </summary>
public class CFileControl : GooglePlayGames.BasicApi.OnStateLoadedListener
{
    /// <summary>
    /// Stored in the account file as its byte value, so reordering the members changes what
    /// existing files mean. A new instance starts as guest, and onLogoutGoogle sets none.
    /// </summary>
    public enum e_LoginType
    {
        none,
        goole,
        guest,
    }

    /// <summary>
    /// Records which screen asked for the slot preview. CompletePreShowCloudData branches on it,
    /// though both branches make the same call.
    /// </summary>
    public enum e_PreShowDataUI
    {
        save,
        load,
    }
    /// <summary>
    /// One entry per cloud slot read during a preview or confirmed after a save. dtSaveTime starts
    /// at creation time and is overwritten with the save time read from the slot. UserID stays
    /// empty when the slot has none.
    /// </summary>
    public class cCloudData
    {
        public int iSaveID;
        public DateTime dtSaveTime = DateTime.Now;
        public string UserID = string.Empty;
    }

    /// <summary>
    /// Selects how OnStateLoaded treats the next buffer. preShowData collects slot summaries,
    /// loadData applies the save to the game, and checkData verifies an upload by its iSaveID. The
    /// field's default is preShowData, the first member.
    /// </summary>
    public enum e_CloudLoadType
    {
        preShowData,
        loadData,
        checkData,
    }

    /// <summary>
    /// Which cloud action the network check resumes. NetworkStateCheckTry and NetworkStateCheckOK
    /// both branch on it.
    /// </summary>
    enum e_FileMenu
    {
        load,
        save,
    }

    #region Variables ==============================================================================
    /// <summary>
    /// Version read from the last loaded save. LoadFile compares it with m_iProgramVersion and
    /// stops applying user data when the two differ.
    /// </summary>
    int m_iVersion;
    public int iVersion { get { return m_iVersion; } set { m_iVersion = value; } }
    /// <summary>
    /// Version this build writes into every save. LoadFile restores user data only from files
    /// carrying the same number.
    /// </summary>
    int m_iProgramVersion;
    public int iProgramVersion { get { return m_iProgramVersion; } set { m_iProgramVersion = value; } }
    /// <summary>
    /// Set once a load attempt has finished, including when there is no local file or the version
    /// differs. While it is true, a non-cloud LoadFile returns at once; cloud loads ignore it.
    /// </summary>
    bool m_bLoad;
    public bool bLoadComplete { get { return m_bLoad; } set { m_bLoad = value; } }
    /// <summary>
    /// Persisted by SaveAccount and restored by LoadAccount as a byte.
    /// </summary>
    e_LoginType m_eLoginType = e_LoginType.guest;
    public e_LoginType eLoginType { get { return m_eLoginType; } set { m_eLoginType = value; } }
    /// <summary>
    /// Raised when a slot preview ends, whether or not the slot held data; onLogoutGoogle clears
    /// it.
    /// </summary>
    bool m_bConflictResolve = false;
    public bool bConflictResolve { get { return m_bConflictResolve; } set { m_bConflictResolve = value; } }
    /// <summary>
    /// Whether the latest SaveFile uploaded to the cloud. OnStateSaved starts the read-back check
    /// only when it is true.
    /// </summary>
    bool m_bSaveToCloud = true;
    /// <summary>
    /// True when the latest SaveFile was an automatic cloud save, in which case CompleteCloudSave
    /// skips its success popup. Explicit and forced saves set it to false.
    /// </summary>
    bool m_bSave = true;
    /// <summary>
    /// Number of slots a preview walks through, starting at slot 0. With the default of 1, only
    /// slot 0 is read.
    /// </summary>
    public int iMaxLoadType = 1;
    /// <summary>
    /// Slot summaries, filled in slot order by the preview and updated by checkData. GetCloudData
    /// hands out this same list.
    /// </summary>
    List<cCloudData> m_listCloudData = new List<cCloudData>();
    e_PreShowDataUI ePreShowDataUI = e_PreShowDataUI.load;
    e_CloudLoadType eLoadCloudSaveType;

    /// <summary>
    /// Copy of the last payload given to SaveToCloud. A retry through SaveToCloud(null) uploads it
    /// again.
    /// </summary>
    byte[] byData;
    e_FileMenu eFileMenu;
    /// <summary>
    /// Cloud slot used by both LoadState and UpdateState. The preview advances it by one for each
    /// slot read.
    /// </summary>
    int m_iSelectCloudSlot;
    /// <summary>
    /// Counter written as iSaveID into each save. SaveFile increments it first, LoadFile restores
    /// it, and checkData compares a slot's iSaveID against it.
    /// </summary>
    int m_iSaveID;
    /// <summary>
    /// Map from root element name to the case that parses it in LoadFile. It is static, built on
    /// first use and shared by all instances.
    /// </summary>
    static Dictionary<string, int> dictXmlNodeID;
    #endregion======================================================================================

    /// <summary>
    /// Shows a text popup, records a load as pending and requests a network check tagged File. The
    /// LoadState call itself is made in NetworkStateCheckOK, using m_iSelectCloudSlot and
    /// eLoadCloudSaveType as they stand at that moment.
    /// </summary>
    void LoadFromCloud() {
        // The language control supplies both the localized text and pParent, the UI object that
        // owns the popups.
        CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(cLanguageContorl.GetText((int)e_localize_common.str010045_save_is_loaded), cLanguageContorl.pParent);

        // Set before the request, because the methods that handle the check's outcome read it to
        // choose the load branch.
        eFileMenu = e_FileMenu.load;
        AndroidManager.Instance.requestCheckNetworkState("File");
    }

    /// <summary>
    /// Shows the same popup as a load, keeps a copy of the payload and requests a network check.
    /// UpdateState is issued later from NetworkStateCheckOK.
    /// </summary>
    void SaveToCloud(byte[] a_byData) {
        CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(cLanguageContorl.GetText((int)e_localize_common.str010045_save_is_loaded), cLanguageContorl.pParent);

        // Null means a retry, and byData keeps the copy from the previous call. Array.Resize
        // allocates the buffer when byData is still null, and the copy means later changes to the
        // caller's array do not reach the upload.
        if (a_byData != null) {
            Array.Resize<byte>(ref byData, a_byData.Length);
            System.Buffer.BlockCopy(a_byData, 0, byData, 0, a_byData.Length);
        }
        eFileMenu = e_FileMenu.save;
        AndroidManager.Instance.requestCheckNetworkState("File");
    }

    /// <summary>
    /// Repeats the pending cloud action after a failed network check. A save retry passes null, so
    /// the buffered payload is reused.
    /// </summary>
    public void NetworkStateCheckTry() {
        switch (eFileMenu) {
            case e_FileMenu.load:
                LoadFromCloud();
                break;
            case e_FileMenu.save:
                SaveToCloud(null);
                break;
        }
    }

    /// <summary>
    /// Runs the pending cloud call once the network check has succeeded.
    /// PopupDelayNetworkStateCheckOK is paired with PopupDelayNetworkStateCheckOKStop, which each
    /// of the three cloud callbacks calls on entry.
    /// </summary>
    public void NetworkStateCheckOK() {
        CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(cLanguageContorl.GetText((int)e_localize_common.str010045_save_is_loaded), cLanguageContorl.pParent);
        cLanguageContorl.pParent.PopupDelayNetworkStateCheckOK();

        // A load reads slot m_iSelectCloudSlot and a save writes byData to that same slot, with
        // this object passed as the listener for the result.
        switch (eFileMenu) {
            case e_FileMenu.load:
                ((PlayGamesPlatform)Social.Active).LoadState(m_iSelectCloudSlot, this);
                break;
            case e_FileMenu.save:
                // When the user is not signed in, nothing is sent and the popup set above stays. A
                // missing payload only closes the popup.
                if (Social.localUser.authenticated) {
                    if (byData != null) {
                        ((PlayGamesPlatform)Social.Active).UpdateState(m_iSelectCloudSlot, byData, this);
                    } else {
                        cLanguageContorl.pParent.EH_btn_popup_empty();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles the outcome of LoadState. eLoadCloudSaveType, set before the request, decides
    /// whether the buffer becomes a preview entry, the running game state or a check of the last
    /// upload. The waiting popup and its delay are closed before any branch runs.
    /// </summary>
    public void OnStateLoaded(bool _success, int _sid, byte[] _buf) {
        CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        cLanguageContorl.pParent.EH_btn_popup_empty();
        cLanguageContorl.pParent.PopupDelayNetworkStateCheckOKStop();

        switch (eLoadCloudSaveType) {
            // Preview: a successful read with no data counts as an empty slot, so the preview ends
            // at once and no entry is added.
            case e_CloudLoadType.preShowData:
                if (_success) {
                    if (_buf == null) {
                        m_bConflictResolve = true;
                        CompletePreShowCloudData();
                        return;
                    }
                    // The buffer is first tried as plain XML, which is the form SaveFile uploads.
                    // Bytes that do not parse are decrypted with the key built from the save file
                    // name and parsed again. An exception from that second load propagates to the
                    // caller.
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, external references in the document are not fetched.
                    xmlDoc.XmlResolver = null;
                    try {
                        xmlDoc.Load(new MemoryStream(_buf));
                    } catch (Exception) {
                        string filePath = "save" + (byte)e_FileName.hero + ".lkt";
                        Stream s = new MemoryStream(CEncryptor.DecryptByteToByte(_buf, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(filePath)));
                        xmlDoc.RemoveAll();
                        xmlDoc.Load(s);
                    }

                    string strkey = string.Empty;

                    // The header attributes are found by position: the root child at
                    // e_XMLFileType.FileType, then its child at e_XMLHeroNode.Version. The element
                    // order SaveFile writes is therefore part of the format.
                    XmlElement xeRoot = xmlDoc.DocumentElement;
                    XmlNodeList xnRootList = xeRoot.ChildNodes;
                    XmlNodeList xnRootChildList = xnRootList[(int)e_XMLFileType.FileType].ChildNodes;
                    XmlAttributeCollection xacMainValue = xnRootChildList[(int)e_XMLHeroNode.Version].Attributes;

                    cCloudData pCloudData = new cCloudData();

                    pCloudData.iSaveID = _sid;
                    // A slot without dtSaveTime falls back to the current time. A stored value
                    // must match yyMMddHHmmss, or ParseExact throws.
                    string strTime = System.DateTime.Now.ToString("yyMMddHHmmss");
                    strkey = "dtSaveTime";
                    if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                        strTime = xacMainValue[strkey].Value;
                    }
                    pCloudData.dtSaveTime = DateTime.ParseExact(strTime, "yyMMddHHmmss", null);

                    strkey = "UserID";
                    if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                        pCloudData.UserID = xacMainValue[strkey].Value;
                    }

                    // Example with the default iMaxLoadType of 1: slot 0 is added, the slot index
                    // becomes 1, the test 1 < 1 fails, and the preview completes after one slot. A
                    // larger limit reloads through LoadFromCloud for each following slot.
                    m_listCloudData.Add(pCloudData);
                    ++m_iSelectCloudSlot;

                    if (m_iSelectCloudSlot < iMaxLoadType) {
                        eLoadCloudSaveType = e_CloudLoadType.preShowData;
                        LoadFromCloud();
                    } else {
                        m_bConflictResolve = true;
                        CompletePreShowCloudData();
                    }
                } else {
                    // A failed read shows the failure popup and keeps the list collected so far.
                    // CompletePreShowCloudData is not called in that case.
                    CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageContorl.GetText((int)e_localize_common.str010028_fail_save_load_from_cloud), null, "RemovePopupUI", cLanguageContorl.pParent);
                    Debug.LogWarning("Failed to load from cloud. Network problems?");
                }
                break;
            // Full load: a successful read with no data only marks loading as finished and leaves
            // the game state unchanged.
            case e_CloudLoadType.loadData:
                if (_success) {
                    if (_buf == null) {
                        m_bLoad = true;
                        return;
                    }
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    try {
                        xmlDoc.Load(new MemoryStream(_buf));
                    } catch (Exception) {
                        string filePath = "save" + (byte)e_FileName.hero + ".lkt";
                        Stream s = new MemoryStream(CEncryptor.DecryptByteToByte(_buf, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(filePath)));
                        xmlDoc.RemoveAll();
                        xmlDoc.Load(s);
                    }
                    // The parsed document is applied as a cloud load, which skips the device and
                    // package checks. CompleteCloudLoad then writes it to the local file.
                    LoadFile(true, null, xmlDoc);
                    CompleteCloudLoad();
                } else {
                    // A failed full load leaves the game state as it was and only shows the
                    // failure popup.
                    CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageContorl.GetText((int)e_localize_common.str010028_fail_save_load_from_cloud), null, "RemovePopupUI", cLanguageContorl.pParent);
                    Debug.LogWarning("Failed to load from cloud. Network problems?");
                }
                break;
            // Read-back after OnStateSaved: the slot's iSaveID has to equal the m_iSaveID that
            // SaveFile just wrote.
            case e_CloudLoadType.checkData:
                if (_success) {
                    if (_buf != null) {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        try {
                            xmlDoc.Load(new MemoryStream(_buf));
                        } catch (Exception) {
                            string filePath = "save" + (byte)e_FileName.hero + ".lkt";
                            Stream s = new MemoryStream(CEncryptor.DecryptByteToByte(_buf, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(filePath)));
                            xmlDoc.RemoveAll();
                            xmlDoc.Load(s);
                        }

                        string strkey = string.Empty;

                        XmlElement xeRoot = xmlDoc.DocumentElement;
                        XmlNodeList xnRootList = xeRoot.ChildNodes;
                        XmlNodeList xnRootChildList = xnRootList[(int)e_XMLFileType.FileType].ChildNodes;
                        XmlAttributeCollection xacMainValue = xnRootChildList[(int)e_XMLHeroNode.Version].Attributes;

                        // A slot without iSaveID reads as 0. That counts as a mismatch unless
                        // m_iSaveID is also 0.
                        int iTempVer = 0;
                        strkey = "iSaveID";
                        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                            iTempVer = int.Parse(xacMainValue[strkey].Value);
                        }

                        // On a mismatch the pending action becomes save again, so
                        // NetworkStateCheckTry would re-upload byData. An empty or failed read
                        // below does the same.
                        if (m_iSaveID != iTempVer) {
                            eFileMenu = e_FileMenu.save;
                            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageContorl.GetText((int)e_localize_common.str010028_fail_save_load_from_cloud), null, "RemovePopupUI", cLanguageContorl.pParent);
                        } else {
                            string strTime = System.DateTime.Now.ToString("yyMMddHHmmss");
                            strkey = "dtSaveTime";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                strTime = xacMainValue[strkey].Value;
                            }

                            // _sid is used as a list index here, which relies on entries sitting
                            // at positions equal to their slot numbers, as the preview fills them
                            // from slot 0. A slot past the end of the list gets a new entry
                            // instead.
                            if (_sid < m_listCloudData.Count) {
                                m_listCloudData[_sid].dtSaveTime = DateTime.ParseExact(strTime, "yyMMddHHmmss", null);
                            } else {
                                cCloudData pCloudData = new cCloudData();
                                pCloudData.iSaveID = _sid;

                                pCloudData.dtSaveTime = DateTime.ParseExact(strTime, "yyMMddHHmmss", null);

                                strkey = "UserID";
                                if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                    pCloudData.UserID = xacMainValue[strkey].Value;
                                }

                                m_listCloudData.Add(pCloudData);
                            }

                            // CompleteCloudSave uses m_bSave to decide whether the user sees a
                            // success popup.
                            CompleteCloudSave();
                        }
                    } else {
                        eFileMenu = e_FileMenu.save;
                        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageContorl.GetText((int)e_localize_common.str010028_fail_save_load_from_cloud), null, "RemovePopupUI", cLanguageContorl.pParent);
                    }
                } else {
                    eFileMenu = e_FileMenu.save;
                    CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageContorl.GetText((int)e_localize_common.str010028_fail_save_load_from_cloud), null, "RemovePopupUI", cLanguageContorl.pParent);
                    Debug.LogWarning("Failed to load from cloud. Network problems?");
                }
                break;
        }
    }

    /// <summary>
    /// Handles a disagreement between the local and server copies of a slot by returning one of the
    /// two buffers. Both are decrypted and their dtSaveTime values compared, and the chosen side is
    /// also loaded into the game as a cloud load.
    /// </summary>
    public byte[] OnStateConflict(int _sid, byte[] local, byte[] server) {
        CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        cLanguageContorl.pParent.EH_btn_popup_empty();
        cLanguageContorl.pParent.PopupDelayNetworkStateCheckOKStop();

        // A null side keeps DateTime's default value, and a side without dtSaveTime takes the
        // current time.
        DateTime dtLocalTime = new DateTime();
        if (local != null) {
            // The file name only supplies the tail of the decryption key.
            string filePath = "save" + (byte)e_FileName.hero + ".lkt";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            Stream s = new MemoryStream(CEncryptor.DecryptByteToByte(local, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(filePath)));
            xmlDoc.Load(s);

            string strkey = string.Empty;

            XmlElement xeRoot = xmlDoc.DocumentElement;
            XmlNodeList xnRootList = xeRoot.ChildNodes;
            XmlNodeList xnRootChildList = xnRootList[(int)e_XMLFileType.FileType].ChildNodes;
            XmlAttributeCollection xacMainValue = xnRootChildList[(int)e_XMLHeroNode.Version].Attributes;

            string strTime = System.DateTime.Now.ToString("yyMMddHHmmss");
            strkey = "dtSaveTime";
            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                strTime = xacMainValue[strkey].Value;
            }
            dtLocalTime = DateTime.ParseExact(strTime, "yyMMddHHmmss", null);
        }

        DateTime dtServerTime = new DateTime();
        if (server != null) {
            string filePath = "save" + (byte)e_FileName.hero + ".lkt";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            Stream s = new MemoryStream(CEncryptor.DecryptByteToByte(server, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(filePath)));
            xmlDoc.Load(s);

            string strkey = string.Empty;

            XmlElement xeRoot = xmlDoc.DocumentElement;
            XmlNodeList xnRootList = xeRoot.ChildNodes;
            XmlNodeList xnRootChildList = xnRootList[(int)e_XMLFileType.FileType].ChildNodes;
            XmlAttributeCollection xacMainValue = xnRootChildList[(int)e_XMLHeroNode.Version].Attributes;

            string strTime = System.DateTime.Now.ToString("yyMMddHHmmss");
            strkey = "dtSaveTime";
            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                strTime = xacMainValue[strkey].Value;
            }
            dtServerTime = DateTime.ParseExact(strTime, "yyMMddHHmmss", null);
        }

        // Both times are compared as the number spelled by their yyMMddHHmmss digits, and on equal
        // values the server copy wins because of <=. Example: a local copy saved two minutes
        // before the server copy gives the smaller number, so the server bytes are loaded and
        // returned.
        if (long.Parse(dtLocalTime.ToString("yyMMddHHmmss")) <= long.Parse(dtServerTime.ToString("yyMMddHHmmss"))) {
            // A null winner is returned as null, and nothing is loaded.
            if (server != null) {
                LoadFile(true, server, null);
            }
            return server;
        } else {
            if (local != null) {
                LoadFile(true, local, null);
            }
            return local;
        }
    }

    /// <summary>
    /// Handles the outcome of UpdateState. After a successful cloud save the slot is read back
    /// straight away, with no new network check, so that OnStateLoaded can verify the upload in
    /// checkData mode.
    /// </summary>
    public void OnStateSaved(bool _success, int _slot) {
        CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        cLanguageContorl.pParent.EH_btn_popup_empty();
        cLanguageContorl.pParent.PopupDelayNetworkStateCheckOKStop();

        // A failed save shows the failure popup, and no read-back starts.
        if (!_success) {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageContorl.GetText((int)e_localize_common.str010028_fail_save_load_from_cloud), null, "RemovePopupUI", cLanguageContorl.pParent);
            Debug.LogWarning("Failed to save state to the cloud.");
        } else if (m_bSaveToCloud) {
            eLoadCloudSaveType = e_CloudLoadType.checkData;
            eFileMenu = e_FileMenu.load;

            NetworkStateCheckOK();
        }
    }

    #region Save / Load =============================================================================
    /// <summary>
    /// Writes the login type, agreement and UI flags, and the option settings as attributes of
    /// root/login/save, then encrypts the XML text into account.lkt. The key ends with that file
    /// name, which matches what LoadAccount builds.
    /// </summary>
    public void SaveAccount() {
        XmlDocument xmlDoc = new XmlDocument();
        XmlDeclaration xmlDec = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
        xmlDoc.AppendChild(xmlDec);

        XmlElement xeRoot = xmlDoc.CreateElement("root");
        XmlElement xeL = xmlDoc.CreateElement("login");
        XmlElement xeS = xmlDoc.CreateElement("save");
        // Enums are stored as byte values and booleans as bool.ToString text, which LoadAccount
        // reads back with byte.Parse and bool.Parse.
        xeS.SetAttribute("LoginType", ((byte)eLoginType).ToString());

        CGlobalUI pCGlobalUI = CSingleton<CGlobalUI>.Instance;
        xeS.SetAttribute("AccountTerm", pCGlobalUI.bAccountTermAgree.ToString());
        xeS.SetAttribute("DefaultLanguage", pCGlobalUI.bDefaultSystemLanguage.ToString());
        xeS.SetAttribute("bRefreshHunterRank", pCGlobalUI.bRefreshHunterRank.ToString());
        xeS.SetAttribute("bShowAttentionPanel", pCGlobalUI.bShowAttentionPanel.ToString());
        xeS.SetAttribute("bCloudAutoSave", pCGlobalUI.bCloudAutoSave.ToString());
        xeS.SetAttribute("strSavedGoogleAssetBundleVersionCode", pCGlobalUI.strSavedGoogleAssetBundleVersionCode);

        COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        xeS.SetAttribute("language", ((byte)cOptionControl.Lang).ToString());
        xeS.SetAttribute("graphic", ((byte)cOptionControl.Grahpic).ToString());
        xeS.SetAttribute("bgm", ((byte)cOptionControl.Sound).ToString());
        xeS.SetAttribute("fsx", ((byte)cOptionControl.FX).ToString());
        xeS.SetAttribute("event", ((byte)cOptionControl.Alarm).ToString());
        xeS.SetAttribute("control", ((byte)cOptionControl.Control).ToString());
        xeS.SetAttribute("eVibrate", ((byte)cOptionControl.Vibrate).ToString());

        xeL.AppendChild(xeS);
        xeRoot.AppendChild(xeL);
        xmlDoc.AppendChild(xeRoot);

        string fileName = "account.xml";
        string filePath = Application.persistentDataPath + "/" + fileName;

        string enc = Application.persistentDataPath + "/account.lkt";

        // Only the encrypted file is written. Encoding.Default turns the XML text into the bytes
        // that get encrypted.
        CEncryptor.EncryptByteToFile(System.Text.Encoding.Default.GetBytes(xmlDoc.OuterXml), enc, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(enc));

        /// Memory Release
        xmlDoc.RemoveAll();
        xmlDoc = null;

    }

    /// <summary>
    /// Restores account settings and options from account.lkt. A missing file is first created from
    /// the current values through SaveAccount, so a first run keeps the defaults. Each attribute is
    /// applied only when present and non-empty; the others keep their current values.
    /// </summary>
    public void LoadAccount() {
        string fileName = "account.lkt";
        string filePath = Application.persistentDataPath + "/" + fileName;

        if (!File.Exists(filePath)) {
            SaveAccount();
            return;
        }

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        // The key is built from the same prefix and file name that SaveAccount used. Decryption
        // and parse failures are not caught here.
        Stream s = new MemoryStream(CEncryptor.DecryptFileToByte(filePath, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(fileName)));
        xmlDoc.Load(s);

        string strkey = string.Empty;

        XmlElement xeRoot = xmlDoc.DocumentElement;
        XmlNodeList xnRootList = xeRoot.ChildNodes;
        // Uses the same positional lookup as the save file, so e_XMLFileType.FileType and
        // e_XMLHeroNode.Version have to reach login and save in this document.
        XmlNodeList xnRootChildList = xnRootList[(int)e_XMLFileType.FileType].ChildNodes;

        XmlAttributeCollection xacMainValue = xnRootChildList[(int)e_XMLHeroNode.Version].Attributes;
        strkey = "LoginType";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            m_eLoginType = (e_LoginType)(byte.Parse(xacMainValue[strkey].Value));
        }

        strkey = "AccountTerm";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.bAccountTermAgree = bool.Parse(xacMainValue[strkey].Value);
        }

        strkey = "DefaultLanguage";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.bDefaultSystemLanguage = bool.Parse(xacMainValue[strkey].Value);
        }

        strkey = "bRefreshHunterRank";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.bRefreshHunterRank = bool.Parse(xacMainValue[strkey].Value);
        }

        strkey = "bShowAttentionPanel";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.bShowAttentionPanel = bool.Parse(xacMainValue[strkey].Value);
        }

        strkey = "bCloudAutoSave";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.bCloudAutoSave = bool.Parse(xacMainValue[strkey].Value);
        }

        strkey = "strSavedGoogleAssetBundleVersionCode";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.strSavedGoogleAssetBundleVersionCode = xacMainValue[strkey].Value;
        }

        COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

        // The options come from the same element as the account flags above.
        XmlAttributeCollection xacOption = xnRootChildList[(int)e_XMLHeroNode.Version].Attributes;
        strkey = "language";
        if (xacOption[strkey] != null && xacOption[strkey].Value != string.Empty) {
            cOptionControl.Lang = (COptionControl.E_LANG)(byte.Parse(xacOption[strkey].Value));
        }
        strkey = "graphic";
        if (xacOption[strkey] != null && xacOption[strkey].Value != string.Empty) {
            cOptionControl.Grahpic = (COptionControl.E_GRAPHIC)(byte.Parse(xacOption[strkey].Value));
        }
        strkey = "bgm";
        if (xacOption[strkey] != null && xacOption[strkey].Value != string.Empty) {
            cOptionControl.Sound = (COptionControl.E_SOUND)(byte.Parse(xacOption[strkey].Value));
        }
        strkey = "fsx";
        if (xacOption[strkey] != null && xacOption[strkey].Value != string.Empty) {
            cOptionControl.FX = (COptionControl.E_FX)(byte.Parse(xacOption[strkey].Value));
        }
        strkey = "event";
        if (xacOption[strkey] != null && xacOption[strkey].Value != string.Empty) {
            cOptionControl.Alarm = (COptionControl.E_ALARM)(byte.Parse(xacOption[strkey].Value));
        }
        strkey = "control";
        if (xacOption[strkey] != null && xacOption[strkey].Value != string.Empty) {
            cOptionControl.Control = (COptionControl.E_CONTROL)(byte.Parse(xacOption[strkey].Value));
        }
        strkey = "eVibrate";
        if (xacOption[strkey] != null && xacOption[strkey].Value != string.Empty) {
            cOptionControl.Vibrate = (COptionControl.E_VIBRATE)(byte.Parse(xacOption[strkey].Value));
        }

        // The stored option values take effect only once these apply calls run, which happens
        // after every field has been set.
        cOptionControl.SetGraphic();
        cOptionControl.SetSound();
        cOptionControl.SetFX();
        cOptionControl.SetLang();

        /// Memory Release
        xmlDoc.RemoveAll();
        xmlDoc = null;
    }

    /// <summary>
    /// Rebuilds game state from a save document taken from one of three sources: the local link
    /// file (_bCloud false), a parsed cloud document (_xmlSrc) or encrypted cloud bytes (_byData).
    /// With _bCloud true and both sources null, it starts a cloud load and returns, and the data
    /// later arrives through OnStateLoaded. The header is read first, local files have to pass the
    /// device and package checks, and user data is applied only when the file version equals
    /// m_iProgramVersion.
    /// </summary>
    public void LoadFile(bool _bCloud = false, byte[] _byData = null, XmlDocument _xmlSrc = null) {
        // Local loading happens at most once, because later local calls return while m_bLoad is
        // set. Cloud calls always go on, so a chosen slot can replace the current state.
        if (m_bLoad && !_bCloud) {
            return;
        }

        XmlDocument xmlDoc;

        if (!_bCloud)
        {
            // SaveFile writes this file with a key that ends in the same file name, so the two
            // names have to stay in step.
            string fileName = "link" + (byte)e_FileName.hero + ".lkt";
            string filePath = Application.persistentDataPath + "/" + fileName;

            // Having no local save yet counts as a finished load with default state.
            if (!File.Exists(filePath)) {
                m_bLoad = true;
                return;
            }

            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            Stream s = new MemoryStream(CEncryptor.DecryptFileToByte(filePath, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(fileName)));
            xmlDoc.Load(s);

            m_bLoad = true;
        } else {
            if (_xmlSrc != null) {
                xmlDoc = _xmlSrc;
                m_bLoad = true;
            } else {
                if (_byData == null) {
                    LoadFromCloud();
                    return;
                }
                // Cloud bytes are decrypted with a key ending in the save file name, not the link
                // file name.
                string filePath = "save" + (byte)e_FileName.hero + ".lkt";
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                Stream s = new MemoryStream(CEncryptor.DecryptByteToByte(_byData, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(filePath)));
                xmlDoc.Load(s);

                m_bLoad = true;
            }
        }

        string strkey = string.Empty;

        XmlElement xeRoot = xmlDoc.DocumentElement;
        XmlNodeList xnRootList = xeRoot.ChildNodes;
        XmlNodeList xnRootChildList = xnRootList[(int)e_XMLFileType.FileType].ChildNodes;

        XmlAttributeCollection xacMainValue = xnRootChildList[(int)e_XMLHeroNode.Version].Attributes;

        // Only local files are bound to this device and build. UserID has to decrypt under its key
        // to this device's identifier, and packageName has to decrypt to the expected package
        // string. Cloud data skips this check.
        if (!_bCloud) {
            #region UserID/PackageName =======================
            bool bSecurity = true;

            string strUserID = string.Empty;
            string strPackageName = string.Empty;

            strkey = "UserID";
            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                strUserID = xacMainValue[strkey].Value;
            }
            strkey = "packageName";
            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                strPackageName = xacMainValue[strkey].Value;
            }

            try {
                if (string.IsNullOrEmpty(strUserID) || CEncryptor.DecryptStringToString(strUserID, "UserID") != SystemInfo.deviceUniqueIdentifier) {
                    bSecurity = false;
                }
            } catch (System.Security.Cryptography.CryptographicException) {
                // A UserID not written under the UserID key is no id of this device either.
                bSecurity = false;
            }

            if (string.IsNullOrEmpty(strPackageName) || CEncryptor.DecryptStringToString(strPackageName, "packageName") != "com.calmetro.demonghunter.pay") {
                bSecurity = false;
            }

            // A failed check shows a popup whose button handler is ApplicationQuit and returns
            // before any header value is read, leaving m_bLoad true.
            if (!bSecurity) {
                CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageContorl.GetText((int)e_localize_common.str000285_exception_app), null, "ApplicationQuit", cLanguageContorl.pParent);
                return;
            }
            #endregion ======================================
        }

        #region Version/Game Time/Zone/Map/Diffculty/System Year/Month Left =============================
        // These header values are applied even when the version check below stops the load.
        strkey = "version";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            m_iVersion = int.Parse(xacMainValue[strkey].Value);
        }
        strkey = "dPlayTime";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.dPlayTime = double.Parse(xacMainValue[strkey].Value);
        }
        strkey = "SelectZone";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.m_eNowArea = ushort.Parse(xacMainValue[strkey].Value);
        }
        strkey = "SelectMap";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID = int.Parse(xacMainValue[strkey].Value);
        }
        strkey = "SelectDifficult";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            CSingleton<CGlobalUI>.Instance.m_EMapLevel = (CGlobalUI.E_DIFFICULT)(byte.Parse(xacMainValue[strkey].Value));
        }
        string strLoginTime = string.Empty;
        strkey = "LoginTime";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            strLoginTime = xacMainValue[strkey].Value;
        }
        // Compares the current yyMMdd number with the stored LoginTime number. Example: a
        // difference of 3 gives 3/7 = 0, so the flag is true; a difference of 10 gives 1, so it is
        // false. Without LoginTime the flag is true.
        CSingleton<CGlobalUI>.Instance.bBGMMute = string.IsNullOrEmpty(strLoginTime) ? true : (int.Parse(DateTime.Now.ToString("yyMMdd")) - int.Parse(strLoginTime)) / 7 < 1;
        #endregion ======================================================================================

        // Restored before the version check, so the next SaveFile continues the counter from the
        // loaded save.
        strkey = "iSaveID";
        if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
            m_iSaveID = int.Parse(xacMainValue[strkey].Value);
        }

        // A save from a different program version keeps only the header values read above, and
        // none of the user data sections are applied.
        if (m_iVersion != m_iProgramVersion) {
            m_bLoad = true;
            return;
        }

        // Runs once before the sections are parsed, so the list sections below add to whatever
        // state remains after this reset.
        CSingleton<CClient>.Instance.eUser.eUserInfo.AdminReset();

        // Root children are dispatched by tag name, so section order does not matter here. The
        // hero header and unknown tags are not in the map and are skipped.
        for (int i = 0; i < xnRootList.Count; i++) {
            string tagName = xnRootList[i].Name;
            // Capacity 13 matches the thirteen tags added below.
            if (dictXmlNodeID == null) {
                Dictionary<string, int> dict = new Dictionary<string, int>(13);

                dict.Add("mainData", 0);
                dict.Add("listCharacter", 1);
                dict.Add("shopUpgrade", 2);
                dict.Add("listClearMap", 3);
                dict.Add("listTutorial", 4);
                dict.Add("listAdpopcorn", 5);
                dict.Add("listPurchase", 6);
                dict.Add("listiOSPurchase", 7);
                dict.Add("noskill", 8);
                dict.Add("nohit", 9);
                dict.Add("nodotge", 10);
                dict.Add("lastselectmaps", 11);
                dict.Add("lstPurchaseSkinIndex", 12);
                dictXmlNodeID = dict;
            }

            int iMenuIdx;
            if (dictXmlNodeID.TryGetValue(tagName, out iMenuIdx)) {
                switch (iMenuIdx) {
                    case 0:
                        // Every mainValue child is applied in turn, so when there are several,
                        // later ones overwrite earlier ones. SaveFile writes one.
                        XmlNodeList xnMainValueList = xnRootList[i].ChildNodes;

                        CUserInfo pCMainUserInfo = CSingleton<CClient>.Instance.eUser.eUserInfo;

                        xacMainValue = null;

                        for (int j = 0; j < xnMainValueList.Count; j++) {
                            xacMainValue = xnMainValueList[j].Attributes;

                            strkey = "strName";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.sName = xacMainValue[strkey].Value;
                            }

                            strkey = "iCash";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.nPaidGold = int.Parse(xacMainValue[strkey].Value);
                            }
                            strkey = "iGold";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.nGold = int.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "bEventSkinUpdateComplete";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bEventSkinUpdateComplete = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bExpUp";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bExpUp = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bGoldUp";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bGoldUp = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bFlagReview";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bFlagReview = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bFlagRename";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bFlagRename = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bExtend_Stage1_01";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.m_bExtend_Stage1_01 = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bFlagAdmob";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bFlagAdmob = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bFlagSpecial";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bFlagSpecial = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }

                            strkey = "bOnAlarmGoogle";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bOnAlarmGoogle = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bOnAlarmAchieve";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bOnAlarmAchieve = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bOnAlarmLeaderBoard";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bOnAlarmLeaderBoard = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }

                            strkey = "iKillBoxCount";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.iKillBoxCount = int.Parse(xacMainValue[strkey].Value);
                            }
                            strkey = "iKillMonsterCount";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.iKillMonsterCount = int.Parse(xacMainValue[strkey].Value);
                            }

                            // Missing timestamps default to now. Stored ones have to match
                            // yyMMddHHmmss, or ParseExact throws.
                            string strTime = System.DateTime.Now.ToString("yyMMddHHmmss");
                            strkey = "dtReceivedGoldTime";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                strTime = xacMainValue[strkey].Value;
                            }
                            pCMainUserInfo.eReceivedGoldTime = DateTime.ParseExact(strTime, "yyMMddHHmmss", null);

                            strTime = System.DateTime.Now.ToString("yyMMddHHmmss");
                            strkey = "dtAdPossibleOnTime";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                strTime = xacMainValue[strkey].Value;
                            }
                            pCMainUserInfo.eAdPossibleTime = DateTime.ParseExact(strTime, "yyMMddHHmmss", null); ;

                            strkey = "bResetRelic";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCMainUserInfo.bResetRelic = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                            strkey = "bEventGold";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                // The bEventGold attribute is stored in bbn, the same field
                                // SaveFile writes under that name.
                                pCMainUserInfo.bbn = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }
                        }

                        break;
                    case 1:
                        // Each characterValue becomes a new CCharacter that is added to the user.
                        // Missing attributes keep the CCharacter defaults.
                        XmlNodeList xnCharInfoList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        CCharacterControl pCCharControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);

                        CCharacter pCCharacter;

                        for (int j = 0; j < xnCharInfoList.Count; j++) {
                            pCCharacter = new CCharacter();

                            xacMainValue = xnCharInfoList[j].Attributes;

                            strkey = "iCharacterIndex";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.characterClass = int.Parse(xacMainValue[strkey].Value);
                            }
                            strkey = "iExperience";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.exp = int.Parse(xacMainValue[strkey].Value);
                            }
                            strkey = "btSkillPoint";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.TotalSkillPoint = byte.Parse(xacMainValue[strkey].Value);
                            }
                            strkey = "btUseSkillPoint";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.usedSkillPoint = byte.Parse(xacMainValue[strkey].Value);
                            }
                            strkey = "sMaxInvenSize";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.maxInvenSize = short.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "bSelected";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.bCore = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }

                            strkey = "btHunterRank";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.rank = byte.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "bOnAlarmMissionMark";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.bOnAlarmMissionMark = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }

                            strkey = "usStatue";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.statue = ushort.Parse(xacMainValue[strkey].Value);
                            }


                            strkey = "btSkin";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCCharacter.btClassId = byte.Parse(xacMainValue[strkey].Value);
                            }

                            // Skill levels are stored by position: btSkillLevel followed by k
                            // belongs to the k-th active skill of this class, the same order
                            // SaveFile writes. An absent level is set to 0.
                            stCharacterInfo pCharInfo = pCCharControl.GetCharacterInfo(pCCharacter.characterClass);

                            for (int k = 0; k < pCharInfo.SkillActives.Count; k++) {
                                byte btLevel = 0;
                                strkey = "btSkillLevel" + k;
                                if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                    btLevel = byte.Parse(xacMainValue[strkey].Value);
                                }

                                pCCharacter.SetSkillLevel(pCharInfo.SkillActives[k], btLevel);
                            }

                            // Passives are read from iSkillPassive1 through iSkillPassive3. A
                            // missing attribute or an index of 0 adds nothing.
                            for (byte k = 1; k < 4; ++k) {
                                int iIdx = 0;
                                strkey = "iSkillPassive" + k;
                                if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty)
                                    iIdx = int.Parse(xacMainValue[strkey].Value);

                                if (iIdx != 0)
                                    pCCharacter.AddSkillPassive(iIdx);
                            }

                            // A stored rank of 0 is raised to 1.
                            if (pCCharacter.rank == 0) {
                                pCCharacter.rank = 1;
                            }

                            CSingleton<CClient>.Instance.eUser.eUserInfo.AddCharacter(pCCharacter);
                        }
                        break;
                    case 2:
                        // Each shopItem sets one upgrade level. Character, index and level fall
                        // back to 0 when absent.
                        XmlNodeList xnUpgradeList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        int iCharID = 0;
                        int iIndex = 0;
                        byte btLevel2 = 0;

                        for (int j = 0; j < xnUpgradeList.Count; j++) {
                            xacMainValue = xnUpgradeList[j].Attributes;

                            iCharID = 0;
                            iIndex = 0;
                            btLevel2 = 0;

                            strkey = "iCharacter";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                iCharID = int.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "iIndex";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                iIndex = int.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "btLevel";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                btLevel2 = byte.Parse(xacMainValue[strkey].Value);
                            }

                            CSingleton<CClient>.Instance.eUser.eUserInfo.SetUpgradeItem(iCharID, iIndex, btLevel2);
                        }
                        break;
                    //Clear Map
                    case 3:
                        XmlNodeList xnClearMapList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        for (int j = 0; j < xnClearMapList.Count; j++) {
                            xacMainValue = xnClearMapList[j].Attributes;

                            stClearMapInfo stClearMap = new stClearMapInfo();

                            // Starting at long.MaxValue means a record without lClearTime holds
                            // the largest possible time.
                            stClearMap.fClearTime = long.MaxValue;

                            strkey = "iMapIndex";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                stClearMap.MapIndex = int.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "iCharacter";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                stClearMap.iCharacter = int.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "btClearRank";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                stClearMap.result = (CUserInfo.e_MapResult)(byte.Parse(xacMainValue[strkey].Value));
                            }
                            strkey = "iClearCount";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                stClearMap.clearPlay = int.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "iScore";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                stClearMap.BestScore = int.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "btMaxRound";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                stClearMap.RoundCount = int.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "bMapClear";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                stClearMap.IsClear = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }

                            strkey = "lClearTime";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                stClearMap.fClearTime = long.Parse(xacMainValue[strkey].Value);
                            }

                            // The map control is looked up with the CI_START_INIT id, the same id
                            // SaveFile uses to read the clear list.
                            CMapControl pCMapContorl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

                            pCMapContorl.SetClearMap(stClearMap);
                        }

                        break;
                    //Tutorial
                    case 4:
                        XmlNodeList xnTutoriaList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        // Tutorial indices are appended with no duplicate check.
                        for (int j = 0; j < xnTutoriaList.Count; j++) {
                            xacMainValue = xnTutoriaList[j].Attributes;

                            strkey = "iIndex";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial.Add(int.Parse(xacMainValue[strkey].Value));
                            }
                        }
                        break;
                    //Ad
                    case 5:
                        XmlNodeList xnAdpopcornList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        for (int j = 0; j < xnAdpopcornList.Count; j++) {
                            xacMainValue = xnAdpopcornList[j].Attributes;

                            // Each entry becomes a new cAdpopcornInfo, and missing strings keep
                            // that object's defaults.
                            cAdpopcornInfo pCAdInfo = new cAdpopcornInfo();

                            strkey = "bIsSuccess";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.bIsSuccess = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }

                            strkey = "strMessage";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.strMessage = xacMainValue[strkey].Value;
                            }

                            strkey = "strItemKey";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.strItemKey = xacMainValue[strkey].Value;
                            }

                            strkey = "strItemName";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.strItemName = xacMainValue[strkey].Value;
                            }

                            strkey = "iRewardQuantity";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.iRewardQuantity = int.Parse(xacMainValue[strkey].Value);
                            }

                            strkey = "strCampaignTitle";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.strCampaignTitle = xacMainValue[strkey].Value;
                            }

                            strkey = "strCampaignKey";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.strCampaignKey = xacMainValue[strkey].Value;
                            }

                            strkey = "strCV";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.strCV = xacMainValue[strkey].Value;
                            }

                            strkey = "strRTID";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.strRTID = xacMainValue[strkey].Value;
                            }

                            strkey = "bReceived";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                pCAdInfo.bReceived = byte.Parse(xacMainValue[strkey].Value) == 1;
                            }

                            CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Add(pCAdInfo);
                        }
                        break;
                    //Purchase
                    case 6:
                        XmlNodeList xnPurchaseList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        for (int j = 0; j < xnPurchaseList.Count; j++) {
                            xacMainValue = xnPurchaseList[j].Attributes;

                            // An entry without orderId is still added, as an empty string.
                            strkey = "orderId";
                            string strPurchase = string.Empty;
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                strPurchase = xacMainValue[strkey].Value;
                            }

                            CSingleton<CClient>.Instance.eUser.eUserInfo.AddPurchaseInfo(strPurchase);
                        }
                        break;
                    //iOSPurchase
                    case 7:
                        XmlNodeList xnIOSPurchaseList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        for (int j = 0; j < xnIOSPurchaseList.Count; j++) {
                            xacMainValue = xnIOSPurchaseList[j].Attributes;

                            // As with orders, an entry without the attribute is added as an empty
                            // string.
                            strkey = "iOSPurchaseInfo";
                            string strPurchase = string.Empty;
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                strPurchase = xacMainValue[strkey].Value;
                            }

                            CSingleton<CClient>.Instance.eUser.eUserInfo.AddiOSPurchaseInfo(strPurchase);
                        }
                        break;
                    case 8:
                        XmlNodeList xnNoSkillInfoList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        for (int j = 0; j < xnNoSkillInfoList.Count; j++) {
                            xacMainValue = xnNoSkillInfoList[j].Attributes;

                            int id = 0;
                            strkey = "noskill";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                id = int.Parse(xacMainValue[strkey].Value);
                            }

                            // An id is added only when not yet present, so repeated entries in the
                            // file collapse into one. A missing attribute yields id 0, which is
                            // added like any other id.
                            if (!CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoSkillUp.Exists(x => id == x))
                                CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoSkillUp.Add(id);
                        }
                        break;
                    case 9:
                        XmlNodeList xnNoHitInfoList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        for (int j = 0; j < xnNoHitInfoList.Count; j++) {
                            xacMainValue = xnNoHitInfoList[j].Attributes;

                            int id = 0;
                            strkey = "nohit";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                id = int.Parse(xacMainValue[strkey].Value);
                            }

                            // Same duplicate rule as the no-skill list.
                            if (!CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoHit.Exists(x => id == x))
                                CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoHit.Add(id);
                        }
                        break;
                    case 10:
                        XmlNodeList xnNoDotgeInfoList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        for (int j = 0; j < xnNoDotgeInfoList.Count; j++) {
                            xacMainValue = xnNoDotgeInfoList[j].Attributes;

                            int id = 0;
                            strkey = "nodotge";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                id = int.Parse(xacMainValue[strkey].Value);
                            }

                            // Same duplicate rule as the no-skill list.
                            if (!CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoDotge.Exists(x => id == x))
                                CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoDotge.Add(id);
                        }
                        break;
                    case 11:
                        XmlNodeList xnLastSelectMaps = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        for (int j = 0; j < xnLastSelectMaps.Count; j++) {
                            xacMainValue = xnLastSelectMaps[j].Attributes;

                            // A missing zone or map index defaults to 0 before SetLastSelectMap is
                            // called.
                            ushort zone = 0;
                            int index = 0;
                            strkey = "zone";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                zone = ushort.Parse(xacMainValue[strkey].Value);
                            }
                            strkey = "mapindex";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                index = int.Parse(xacMainValue[strkey].Value);
                            }

                            CSingleton<CClient>.Instance.eUser.eUserInfo.SetLastSelectMap(zone, index); ;
                        }
                        break;
                    case 12:
                        XmlNodeList xnPurchaseSkinIndexList = xnRootList[i].ChildNodes;

                        xacMainValue = null;

                        int iDxTemp;

                        for (int j = 0; j < xnPurchaseSkinIndexList.Count; j++) {
                            xacMainValue = xnPurchaseSkinIndexList[j].Attributes;

                            // A missing iPurchaseSkinIndex is added as 0.
                            iDxTemp = 0;
                            strkey = "iPurchaseSkinIndex";
                            if (xacMainValue[strkey] != null && xacMainValue[strkey].Value != string.Empty) {
                                iDxTemp = int.Parse(xacMainValue[strkey].Value);
                            }

                            CSingleton<CClient>.Instance.eUser.eUserInfo.AddPurchaseSkinIndex(iDxTemp);
                        }
                        break;
                }
            }
        }

        /// Memory Release
        xmlDoc.RemoveAll();
        xmlDoc = null;
    }

    /// <summary>
    /// Serializes the whole game state to XML and encrypts it into the local link file. When cloud
    /// saving applies, it also hands the unencrypted bytes to SaveToCloud. Explicit cloud saves and
    /// forced saves clear m_bSave; otherwise the save goes to the cloud automatically when the user
    /// is signed in and auto save is on. It does nothing when there is no user.
    /// </summary>
    public void SaveFile(bool _bSaveToCloudSave = false, bool _bSaveForcing = false) {
        if (CSingleton<CClient>.Instance.eUser == null || CSingleton<CClient>.Instance.eUser.eUserInfo == null) {
            return;
        }

        // Examples: (false, false) while signed in with auto save on gives m_bSave true and an
        // upload. (true, false) gives m_bSave false and an upload. (false, true), as used by
        // CompleteCloudLoad, gives m_bSave false and no upload.
        if (!_bSaveToCloudSave && !_bSaveForcing) {
            m_bSave = (Social.localUser.authenticated && CSingleton<CGlobalUI>.Instance.bCloudAutoSave);

            if (m_bSave)
                _bSaveToCloudSave = m_bSave;
        } else {
            m_bSave = false;
        }


        // Keeps the final decision for OnStateSaved, which runs later.
        m_bSaveToCloud = _bSaveToCloudSave;

        XmlDocument xmlDoc = new XmlDocument();
        XmlDeclaration xmlDec = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
        xmlDoc.AppendChild(xmlDec);

        XmlElement xeRoot = xmlDoc.CreateElement("root");

        XmlElement xeH = xmlDoc.CreateElement("hero");
        XmlElement xe = xmlDoc.CreateElement("save");

        // The device identifier and package string are encrypted under their own keys, and
        // LoadFile decrypts them with the same keys before it accepts a local file.
        xe.SetAttribute("UserID", CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "UserID"));
        xe.SetAttribute("packageName", CEncryptor.EncryptStringToString("com.calmetro.demonghunter.pay", "packageName"));
        // Writes the program version rather than the loaded one, so every save carries this
        // build's number.
        xe.SetAttribute("version", m_iProgramVersion.ToString());
        xe.SetAttribute("dPlayTime", CSingleton<CGlobalUI>.Instance.dPlayTime.ToString());
        xe.SetAttribute("SelectZone", CSingleton<CGlobalUI>.Instance.m_eNowArea.ToString());
        xe.SetAttribute("SelectMap", CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID.ToString());
        xe.SetAttribute("SelectDifficult", ((byte)CSingleton<CGlobalUI>.Instance.m_EMapLevel).ToString());
        xe.SetAttribute("LoginTime", DateTime.Now.ToString("yyMMdd"));

        xe.SetAttribute("dtSaveTime", DateTime.Now.ToString("yyMMddHHmmss"));
        // Incremented before writing, so each save gets a new iSaveID that the checkData read-back
        // compares against. Example: a counter of 4 becomes 5, and the slot has to read back 5.
        ++m_iSaveID;
        xe.SetAttribute("iSaveID", m_iSaveID.ToString());

        // The header is appended before every other section, and readers find it by position, so
        // this append order is part of the format.
        xeH.AppendChild(xe);
        xeRoot.AppendChild(xeH);

        // Main Data
        xeH = xmlDoc.CreateElement("mainData");
        xe = xmlDoc.CreateElement("mainValue");
        xe.SetAttribute("strName", CSingleton<CClient>.Instance.eUser.eUserInfo.sName);
        xe.SetAttribute("iCash", CSingleton<CClient>.Instance.eUser.eUserInfo.nPaidGold.ToString());
        xe.SetAttribute("iGold", CSingleton<CClient>.Instance.eUser.eUserInfo.nGold.ToString());
        xe.SetAttribute("bEventSkinUpdateComplete", CSingleton<CClient>.Instance.eUser.eUserInfo.bEventSkinUpdateComplete ? "1" : "0");
        xe.SetAttribute("bExpUp", CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp ? "1" : "0");
        xe.SetAttribute("bGoldUp", CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp ? "1" : "0");
        xe.SetAttribute("bFlagReview", CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagReview ? "1" : "0");
        xe.SetAttribute("bFlagRename", CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagRename ? "1" : "0");
        xe.SetAttribute("bExtend_Stage1_01", CSingleton<CClient>.Instance.eUser.eUserInfo.m_bExtend_Stage1_01 ? "1" : "0");
        xe.SetAttribute("bFlagAdmob", CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob ? "1" : "0");
        xe.SetAttribute("bFlagSpecial", CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagSpecial ? "1" : "0");
        xe.SetAttribute("bOnAlarmGoogle", CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle ? "1" : "0");
        xe.SetAttribute("bOnAlarmAchieve", CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmAchieve ? "1" : "0");
        xe.SetAttribute("bOnAlarmLeaderBoard", CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmLeaderBoard ? "1" : "0");

        xe.SetAttribute("iKillBoxCount", CSingleton<CClient>.Instance.eUser.eUserInfo.iKillBoxCount.ToString());
        xe.SetAttribute("iKillMonsterCount", CSingleton<CClient>.Instance.eUser.eUserInfo.iKillMonsterCount.ToString());
        // Dates are written as yyMMddHHmmss, the pattern LoadFile parses with ParseExact.
        xe.SetAttribute("dtReceivedGoldTime", CSingleton<CClient>.Instance.eUser.eUserInfo.eReceivedGoldTime.ToString("yyMMddHHmmss"));
        xe.SetAttribute("dtAdPossibleOnTime", CSingleton<CClient>.Instance.eUser.eUserInfo.eAdPossibleTime.ToString("yyMMddHHmmss"));
        xe.SetAttribute("bResetRelic", CSingleton<CClient>.Instance.eUser.eUserInfo.bResetRelic ? "1" : "0");
        xe.SetAttribute("bEventGold", CSingleton<CClient>.Instance.eUser.eUserInfo.bbn ? "1" : "0");

        xeH.AppendChild(xe);
        xeRoot.AppendChild(xeH);

        // Supplies each class's active skill list, so skill levels are written in a fixed order.
        CCharacterControl pCCharControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);

        xeH = xmlDoc.CreateElement("listCharacter");

        List<CCharacter> listCharacter = CSingleton<CClient>.Instance.eUser.eUserInfo.liCharacter;

        foreach (CCharacter pCCharInfo in listCharacter) {
            xe = xmlDoc.CreateElement("characterValue");

            xe.SetAttribute("iCharacterIndex", pCCharInfo.characterClass.ToString());
            xe.SetAttribute("iExperience", pCCharInfo.exp.ToString());
            xe.SetAttribute("btSkillPoint", pCCharInfo.TotalSkillPoint.ToString());
            xe.SetAttribute("btUseSkillPoint", pCCharInfo.usedSkillPoint.ToString());
            xe.SetAttribute("sMaxInvenSize", pCCharInfo.maxInvenSize.ToString());
            xe.SetAttribute("btHunterRank", pCCharInfo.rank.ToString());
            xe.SetAttribute("bOnAlarmMissionMark", pCCharInfo.bOnAlarmMissionMark ? "1" : "0");
            xe.SetAttribute("bSelected", pCCharInfo.bCore ? "1" : "0");
            xe.SetAttribute("usStatue", pCCharInfo.statue.ToString());
            xe.SetAttribute("btSkin", pCCharInfo.btClassId.ToString());

            stCharacterInfo pCharInfo = pCCharControl.GetCharacterInfo(pCCharInfo.characterClass);

            // Writes one btSkillLevel attribute per active skill of the class, in SkillActives
            // order. A skill with no entry in SkillLevel is written as 0.
            for (int i = 0; i < pCharInfo.SkillActives.Count; i++) {
                byte btLevel = 0;
                if (pCCharInfo.SkillLevel.ContainsKey(pCharInfo.SkillActives[i])) {
                    btLevel = pCCharInfo.SkillLevel[pCharInfo.SkillActives[i]];
                }

                xe.SetAttribute("btSkillLevel" + i, btLevel.ToString());
            }

            // Passives are numbered from 1 in list order, and LoadFile reads back the first three.
            for (byte i = 0; i < pCCharInfo.skillPassives.Count; ++i) {
                xe.SetAttribute("iSkillPassive" + (i+1), pCCharInfo.skillPassives[i].skill_index.ToString());
            }

            xeH.AppendChild(xe);
        }
        xeRoot.AppendChild(xeH);

        // Writes one shopItem per upgrade of every character, tagged with the owning class so
        // LoadFile can route it back.
        xeH = xmlDoc.CreateElement("shopUpgrade");

        foreach (CCharacter pCCharInfo in listCharacter) {
            foreach (CCharacter.stItemUpgrade stUpgrade in pCCharInfo.ItemUpgradeList) {
                xe = xmlDoc.CreateElement("shopItem");
                xe.SetAttribute("iCharacter", pCCharInfo.characterClass.ToString());
                xe.SetAttribute("iIndex", stUpgrade.itemIndex.ToString());
                xe.SetAttribute("btLevel", stUpgrade.upgradeLevel.ToString());
                xeH.AppendChild(xe);
            }
        }
        xeRoot.AppendChild(xeH);

        // Clear Map List
        CMapControl pCMapContorl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

        xeH = xmlDoc.CreateElement("listClearMap");

        List<stClearMapInfo> cList = pCMapContorl.GetListClearMap();

        // An empty list still produces its section element, because the append below is outside
        // the check.
        if (cList.Count > 0) {
            foreach (stClearMapInfo stClearMap in cList) {
                xe = xmlDoc.CreateElement("clearMap");

                xe.SetAttribute("iMapIndex", stClearMap.MapIndex.ToString());
                xe.SetAttribute("iCharacter", stClearMap.iCharacter.ToString());
                xe.SetAttribute("btClearRank", ((byte)stClearMap.result).ToString());
                xe.SetAttribute("iClearCount", stClearMap.clearPlay.ToString());
                xe.SetAttribute("iScore", stClearMap.BestScore.ToString());
                xe.SetAttribute("btMaxRound", stClearMap.RoundCount.ToString());
                xe.SetAttribute("bMapClear", stClearMap.IsClear ? "1" : "0");
                xe.SetAttribute("lClearTime", stClearMap.fClearTime.ToString());

                xeH.AppendChild(xe);
            }
        }
        xeRoot.AppendChild(xeH);

        // Tutorial
        xeH = xmlDoc.CreateElement("listTutorial");

        for (int i = 0; i < CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial.Count; ++i) {
            xe = xmlDoc.CreateElement("clear");
            xe.SetAttribute("iIndex", CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial[i].ToString());
            xeH.AppendChild(xe);
        }
        xeRoot.AppendChild(xeH);

        // Ad
        xeH = xmlDoc.CreateElement("listAdpopcorn");

        // Ad records are written attribute for attribute with the names case 5 of LoadFile reads.
        if (CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo.Count > 0) {
            foreach (cAdpopcornInfo pAdInfo in CSingleton<CClient>.Instance.eUser.eUserInfo.m_lAdInfo) {
                xe = xmlDoc.CreateElement("Adpopcorn");

                xe.SetAttribute("bIsSuccess", pAdInfo.bIsSuccess ? "1" : "0");
                xe.SetAttribute("strMessage", pAdInfo.strMessage.ToString());
                xe.SetAttribute("strItemKey", pAdInfo.strItemKey);
                xe.SetAttribute("strItemName", pAdInfo.strItemName);
                xe.SetAttribute("iRewardQuantity", pAdInfo.iRewardQuantity.ToString());
                xe.SetAttribute("strCampaignTitle", pAdInfo.strCampaignTitle);
                xe.SetAttribute("strCampaignKey", pAdInfo.strCampaignKey);
                xe.SetAttribute("strCV", pAdInfo.strCV);
                xe.SetAttribute("strRTID", pAdInfo.strRTID);
                xe.SetAttribute("bReceived", pAdInfo.bReceived ? "1" : "0");

                xeH.AppendChild(xe);
            }
        }

        xeRoot.AppendChild(xeH);

        // listPurchase
        xeH = xmlDoc.CreateElement("listPurchase");

        // Order ids use the same element and attribute name, and case 6 of LoadFile reads them
        // back.
        if (CSingleton<CClient>.Instance.eUser.eUserInfo.uPurchaseData_List1.Count > 0) {
            foreach (string strPurchaseInfo in CSingleton<CClient>.Instance.eUser.eUserInfo.uPurchaseData_List1) {
                xe = xmlDoc.CreateElement("orderId");
                xe.SetAttribute("orderId", strPurchaseInfo);
                xeH.AppendChild(xe);
            }
        }

        xeRoot.AppendChild(xeH);

        // listiOSPurchase
        xeH = xmlDoc.CreateElement("listiOSPurchase");

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.liIOSPurchaseInfo.Count > 0) {
            foreach (string strPurchaseInfo in CSingleton<CClient>.Instance.eUser.eUserInfo.liIOSPurchaseInfo) {
                xe = xmlDoc.CreateElement("iOSPurchaseInfo");
                xe.SetAttribute("iOSPurchaseInfo", strPurchaseInfo);
                xeH.AppendChild(xe);
            }
        }

        xeRoot.AppendChild(xeH);

        // The three reward id lists follow one pattern, with section, element and attribute all
        // sharing the same tag.
        xeH = xmlDoc.CreateElement("noskill");

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoSkillUp.Count > 0) {
            foreach (int id in CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoSkillUp) {
                xe = xmlDoc.CreateElement("noskill");
                xe.SetAttribute("noskill", id.ToString());
                xeH.AppendChild(xe);
            }
        }

        xeRoot.AppendChild(xeH);

        xeH = xmlDoc.CreateElement("nohit");

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoHit.Count > 0) {
            foreach (int id in CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoHit) {
                xe = xmlDoc.CreateElement("nohit");
                xe.SetAttribute("nohit", id.ToString());
                xeH.AppendChild(xe);
            }
        }

        xeRoot.AppendChild(xeH);

        xeH = xmlDoc.CreateElement("nodotge");

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoDotge.Count > 0) {
            foreach (int id in CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoDotge) {
                xe = xmlDoc.CreateElement("nodotge");
                xe.SetAttribute("nodotge", id.ToString());
                xeH.AppendChild(xe);
            }
        }

        xeRoot.AppendChild(xeH);

        xeH = xmlDoc.CreateElement("lastselectmaps");

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.liLastSelectMap.Count > 0) {
            // Writes one element per zone key with that zone's last selected map index. LoadFile
            // restores them through SetLastSelectMap.
            foreach (ushort zone in CSingleton<CClient>.Instance.eUser.eUserInfo.liLastSelectMap.Keys) {
                xe = xmlDoc.CreateElement("lastselectmaps");
                xe.SetAttribute("zone", zone.ToString());
                xe.SetAttribute("mapindex", CSingleton<CClient>.Instance.eUser.eUserInfo.liLastSelectMap[zone].ToString());
                xeH.AppendChild(xe);
            }
        }

        xeRoot.AppendChild(xeH);

        xeH = xmlDoc.CreateElement("lstPurchaseSkinIndex");

        // Skin purchase indices, read back by case 12 of LoadFile through AddPurchaseSkinIndex.
        if (CSingleton<CClient>.Instance.eUser.eUserInfo.uPurchaseSkinData_List1.Count > 0) {
            foreach (int id in CSingleton<CClient>.Instance.eUser.eUserInfo.uPurchaseSkinData_List1) {
                xe = xmlDoc.CreateElement("lstPurchaseSkinIndex");
                xe.SetAttribute("iPurchaseSkinIndex", id.ToString());
                xeH.AppendChild(xe);
            }
        }

        xeRoot.AppendChild(xeH);

        // The root is attached only after all sections are built, so OuterXml below contains the
        // declaration and the full tree.
        xmlDoc.AppendChild(xeRoot);

        string fileName = "save" + (byte)e_FileName.hero + ".xml";
        string orgFile = Application.persistentDataPath + "/" + fileName;

        string enc = Application.persistentDataPath + "/link" + (byte)e_FileName.hero + ".lkt";

        // The local file is written on every call, even when the save also goes to the cloud. Its
        // key ends with the link file name.
        CEncryptor.EncryptByteToFile(System.Text.Encoding.Default.GetBytes(xmlDoc.OuterXml), enc, "SAVE_ENCRYPTION_KEY" + Path.GetFileName(enc));

        if (m_bSaveToCloud) {
            orgFile = Application.persistentDataPath + "/" + fileName;

            enc = Application.persistentDataPath + "/save" + (byte)e_FileName.hero + ".lkt";

            // The cloud copy is the plain XML bytes, which is why readers try plain XML before
            // decrypting.
            SaveToCloud(System.Text.Encoding.Default.GetBytes(xmlDoc.OuterXml));
        }

        /// Memory Release
        xmlDoc.RemoveAll();
        xmlDoc = null;
    }


    #endregion ======================================================================================

    /// <summary>
    /// Signs out of the play service when signed in and closes the ok/no popup. It then resets the
    /// login state and the collected slot list and writes the account file, so the next start sees
    /// login type none. The option panel label is refreshed when that UI exists.
    /// </summary>
    public void onLogoutGoogle() {
        if (Social.localUser.authenticated) {
            ((PlayGamesPlatform)Social.Active).SignOut();
        }

        CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        cLanguageContorl.pParent.RemovePopupUI("popup_set_ok_no(Clone)");

        eLoginType = e_LoginType.none;
        bConflictResolve = false;

        m_listCloudData.Clear();

        SaveAccount();

        if (CSingletonMono<CChildOptionUI>.Instance != null) {
            CSingletonMono<CChildOptionUI>.Instance.SetTextGoogleLogin();
        }
    }

    /// <summary>
    /// Reports a finished cloud save, reached from checkData after a matching read-back. Automatic
    /// saves, marked by m_bSave, end silently; others show the success popup and reopen the cloud
    /// UI when the main UI exists.
    /// </summary>
    public void CompleteCloudSave() {
        if (m_bSave) {
            return;
        }
        CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageContorl.GetText((int)e_localize_common.str000283_save_complete), null, "RemovePopupUI", cLanguageContorl.pParent);

        if (CSingletonMono<CMainUI>.Instance != null) {
            CSingletonMono<CMainUI>.Instance.EH_btn_Cloud(null);
        }
    }

    /// <summary>
    /// Stores freshly loaded cloud data as a forced local save, which does not upload again and
    /// advances m_iSaveID by one. It then shows a popup whose button handler is EH_btn_GoTitle.
    /// </summary>
    public void CompleteCloudLoad() {
        SaveFile(false, true);

        CLanguageControl cLanguageContorl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageContorl.GetText((int)e_localize_common.str000284_load_complete), null, "EH_btn_GoTitle", cLanguageContorl.pParent);
    }

    /// <summary>
    /// Starts reading cloud slot summaries from slot 0 into a cleared list. OnStateLoaded continues
    /// slot by slot and calls CompletePreShowCloudData at the end.
    /// </summary>
    public void StartPreShowCloudData(e_PreShowDataUI _edatashowui) {
        ePreShowDataUI = _edatashowui;

        m_listCloudData.Clear();
        m_iSelectCloudSlot = 0;

        eLoadCloudSaveType = e_CloudLoadType.preShowData;

        LoadFromCloud();
    }

    /// <summary>
    /// Only sets state for a full load. A following LoadFromCloud, called directly or through
    /// LoadFile(true), reads this slot.
    /// </summary>
    public void SetCloudSelectSlot(int _iSelectSlot) {
        m_iSelectCloudSlot = _iSelectSlot;
        eLoadCloudSaveType = e_CloudLoadType.loadData;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see later preview and check updates.
    /// </summary>
    public List<cCloudData> GetCloudData() {
        return m_listCloudData;
    }

    /// <summary>
    /// Reopens the cloud UI when the main UI exists. The same call is made for both save and load
    /// previews.
    /// </summary>
    public void CompletePreShowCloudData() {
        switch (ePreShowDataUI) {
            case e_PreShowDataUI.save:
                if (CSingletonMono<CMainUI>.Instance != null) {
                    CSingletonMono<CMainUI>.Instance.EH_btn_Cloud(null);
                }
                break;
            case e_PreShowDataUI.load:
                if (CSingletonMono<CMainUI>.Instance != null) {
                    CSingletonMono<CMainUI>.Instance.EH_btn_Cloud(null);
                }
                break;
        }
    }

    public bool m_b_kakaoLogin;
}
