/*
 * Loads the shop table XML in a coroutine and keeps its rows in memory for lookups. LoadFromFile
 * downloads the file through VersionControl, passes the parsed document to LoadShopTable, and
 * signals completion afterwards. LoadShopTable fills five dictionaries of stShopPrice rows keyed
 * by index, plus per-part lists of equipment gold values. The Get methods read those collections
 * by index or by codeAndroid and return a fresh blank stShopPrice on a miss. ChangeShopGold and
 * ChangeShopEtc overwrite the display fields of a row found by code. Lookups made before loading
 * finishes find empty collections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

/// <summary>
/// Rows are stored as object references because stShopPrice is a class. A row returned by any
/// getter or Dic property is the stored object, so changing its fields changes the table.
/// </summary>
public class CShopControl : CControl {
    /// <summary>
    /// There is one dictionary per section element of the shop XML, keyed by each row's index
    /// attribute. LoadShopTable fills them with Dictionary.Add, so a repeated index within one
    /// section throws ArgumentException and stops the load.
    /// </summary>
    private Dictionary<int, stShopPrice> m_dicLife = new Dictionary<int, stShopPrice>();
    private Dictionary<int, stShopPrice> m_dicGold = new Dictionary<int, stShopPrice>();
    private Dictionary<int, stShopPrice> m_dicCash = new Dictionary<int, stShopPrice>();
    private Dictionary<int, stShopPrice> m_dicGacha = new Dictionary<int, stShopPrice>();
    private Dictionary<int, stShopPrice> m_dicEtc = new Dictionary<int, stShopPrice>();

    /// <summary>
    /// Per-part lists of equip_gold values. Position i of a list holds the value from the i-th kept
    /// equip_gold row that had that part's attribute.
    /// </summary>
    private Dictionary<e_ItemPart, List<int>> m_EquipGold = new Dictionary<e_ItemPart, List<int>>();

    /// <summary>
    /// The five lists are created up front so LoadShopTable can append by key without checking.
    /// Parts not added here, such as helm, ring or earring, have no entry, and GetEquipGold returns
    /// 0 for them.
    /// </summary>
    public CShopControl(EControlID eCtrlID, float fPriority) : base(eCtrlID, fPriority) {
        m_EquipGold.Add(e_ItemPart.weapon, new List<int>());
        m_EquipGold.Add(e_ItemPart.armor, new List<int>());
        m_EquipGold.Add(e_ItemPart.glove, new List<int>());
        m_EquipGold.Add(e_ItemPart.shoes, new List<int>());
        m_EquipGold.Add(e_ItemPart.necklace, new List<int>());
    }

    public override void OnDestroy() {
    }
    public override void Init() {
    }

    /// <summary>
    /// This is a coroutine, so the caller must run it for anything to load. LoadFromFileComplete
    /// runs only after the using block, once the table is fully populated and the request disposed.
    /// An exception during parsing ends the coroutine before completion is signalled.
    /// </summary>
    public override IEnumerator LoadFromFile() {
        TryLoadFromFile();
        string strFile = CDefine.GetTableTextPathFile("shop");
                
        Stream stmEvent;
        
        // GetStreaming's request is disposed at the end of the using block, including when parsing
        // throws.
        using (WWW www = VersionControl.GetStreaming(strFile)) {
            yield return www;

            byte[] byte_arrString = www.bytes;
            // The downloaded bytes are wrapped in a MemoryStream so XmlDocument.Load can read
            // them. The stream is disposed explicitly once parsing is done.
            stmEvent = new MemoryStream(byte_arrString);

            XmlDocument xDocumentEvent = new XmlDocument();
            // With no resolver, XmlDocument does not fetch external DTDs or entities that the file
            // references, so parsing uses only the downloaded bytes.
            xDocumentEvent.XmlResolver = null;
            xDocumentEvent.Load(stmEvent);
                    
            LoadShopTable(xDocumentEvent);
                    
            byte_arrString = null;
            stmEvent.Dispose();
        }
        LoadFromFileComplete();
    }

    /// <summary>
    /// Walks the root's direct children by element name. The gacha, life, gold, cash and etc
    /// sections share one record format and each fills its own dictionary, while equip_gold fills
    /// m_EquipGold. Any other child name, including comment nodes, falls through the switch and is
    /// ignored. A second call adds the rows again and so throws on the first repeated index.
    /// </summary>
    private void LoadShopTable(XmlDocument xmlDocShopTable) {
        XmlElement rootNode = xmlDocShopTable.DocumentElement;
        XmlNodeList listRowElement = rootNode.ChildNodes;

        XmlNodeList listColElement;
        XmlAttributeCollection mapColAttribute;
        string strAttrName;

        for(int iTableCount = 0; iTableCount < listRowElement.Count; ++iTableCount) {
            switch(listRowElement[iTableCount].Name){
                case "gacha":
                case "life":
                case "gold":
                case "cash":
                case "etc":
                    listColElement = listRowElement[iTableCount].ChildNodes;
                    mapColAttribute = null;
                    strAttrName = string.Empty;

                    // Each child of a section is one row. An attribute is assigned only when it is
                    // present and non-empty, so a missing column leaves the stShopPrice default: 0
                    // for the offset numeric properties and null for strings.
                    for(int iRecordCount = 0; iRecordCount < listColElement.Count; ++iRecordCount) {
                        //1.1 공통정보 가져오기
                        mapColAttribute = listColElement[iRecordCount].Attributes;

                        //공통정보가 없으면 건너뛰기
                        strAttrName = "index";
                        // A row with no index, or an empty one, is skipped entirely. Without this
                        // check, every index-less row would be stored under key 0, and the second
                        // such row would throw on Add.
                        if(mapColAttribute[strAttrName] == null || mapColAttribute[strAttrName].Value == string.Empty) {
                            continue;
                        }

                        //1.2 실제 사용데이타 초기화
                        stShopPrice kInfo = new stShopPrice();

                        //공통정보
                        strAttrName = "index";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            // int.Parse throws FormatException on non-numeric text and
                            // OverflowException outside the int range. Either exception aborts the
                            // whole load, as do the other Parse calls below.
                            kInfo.Index = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "character";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.character = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "기타타입";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            // The value is parsed as a byte and cast to the enum, so text outside
                            // 0 to 255 throws. A number in range with no named member is still
                            // stored as that value; for example, 2 gives skin.
                            kInfo.etcType = (stShopPrice.e_EtcType)byte.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "name";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.Name = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "caption";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.Caption = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "captionNaver";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.captionNaver = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "itempack_sprite";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.itempackSprite = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "count";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            // count and the other numeric properties below are written through
                            // setters that add a stored offset, so reading them back returns the
                            // parsed number.
                            kInfo.count = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "bonus";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.bonus = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "bonusNaver";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.bonusNaver = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "presentpoint";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.presentpoint = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "pricepoint";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.pricepoint = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "pricegold";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.pricegold = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "pricecash";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.pricecash = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "pricemoney";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.pricemoney = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "이벤트구분";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            // Follows the same byte-to-enum rule as etcType, here for e_EventType.
                            kInfo.eventType = (e_EventType)byte.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "salepricepoint";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.salepricepoint = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "salepricegold";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.salepricegold = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "salepricecash";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.salepricecash = int.Parse(mapColAttribute[strAttrName].Value);
                        }

                        // Product codes are stored per platform, but the string lookups and the
                        // Change methods in this class match only codeAndroid.
                        strAttrName = "codeiOS";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.codeiOS = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "codeAndroid";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.codeAndroid = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "codeNaver";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.codeNaver = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "codeNaverFree";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.codeNaverFree = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "priceiOS";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.priceiOS = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "priceAndroid";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.priceAndroid = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "priceNaver";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.priceNaver = int.Parse(mapColAttribute[strAttrName].Value);
                        }

                        strAttrName = "IconFile";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.icon_filename = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "option";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.optionString = mapColAttribute[strAttrName].Value;
                        }
                        strAttrName = "maxlevel";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            // short.Parse throws OverflowException for values outside -32768 to
                            // 32767.
                            kInfo.maxlevel = short.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "효과1";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            // float.Parse uses the current culture, so the decimal separator
                            // expected in the file follows the device locale.
                            // CClient makes the invariant culture current before any table loads, so it is a dot.
                            kInfo.effect1 = float.Parse(mapColAttribute[strAttrName].Value);
                        }

                        // Parsed with the same float.Parse rules as effect1.
                        strAttrName = "효과2";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.effect2 = float.Parse(mapColAttribute[strAttrName].Value);
                        }

                        strAttrName = "name_code";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.name_code = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "caption_code";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.caption_code = int.Parse(mapColAttribute[strAttrName].Value);
                        }
                        strAttrName = "option_code";
                        if(mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            kInfo.option_code = int.Parse(mapColAttribute[strAttrName].Value);
                        }

                        // The section name is tested again to pick the destination dictionary. The
                        // outer switch guarantees it is one of these five, so every row that
                        // passes the index check is stored.
                        switch (listRowElement[iTableCount].Name) {
                            case "life":
                                m_dicLife.Add(kInfo.Index, kInfo);
                                break;
                            case "gold":
                                m_dicGold.Add(kInfo.Index, kInfo);
                                break;
                            case "cash":
                                m_dicCash.Add(kInfo.Index, kInfo);
                                break;
                            case "gacha":
                                m_dicGacha.Add(kInfo.Index, kInfo);
                                break;
                            case "etc":
                                m_dicEtc.Add(kInfo.Index, kInfo);
                                break;
                        }                        
                    }
                    break;
                // equip_gold rows carry one gold value for each equipment part per level, rather
                // than shop entries.
                case "equip_gold":
                    listColElement = listRowElement[iTableCount].ChildNodes;
                    mapColAttribute = null;
                    strAttrName = string.Empty;

                    for (int iRecordCount = 0; iRecordCount < listColElement.Count; ++iRecordCount) {
                        //1.1 레벨정보 가져오기
                        mapColAttribute = listColElement[iRecordCount].Attributes;

                        //공통정보가 없으면 건너뛰기
                        strAttrName = "Lv";
                        // A row with no Lv is skipped, but the Lv value itself is never read. A
                        // row's level is therefore its position among the kept rows, not the
                        // number in Lv: rows with Lv 1, 2 and 5 become list indexes 0, 1 and 2.
                        if (mapColAttribute[strAttrName] == null || mapColAttribute[strAttrName].Value == string.Empty) {
                            continue;
                        }

                        //1.3. 장비별 연마 골드 정보
                        strAttrName = "weapon"; //무기
                        // Each part's list grows only when that part's attribute is present. A row
                        // missing one part's value therefore shifts that part's later values down
                        // one index relative to the other parts.
                        if (mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            m_EquipGold[e_ItemPart.weapon].Add(int.Parse(mapColAttribute[strAttrName].Value));
                        }
                        strAttrName = "armor"; //방어구
                        if (mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            m_EquipGold[e_ItemPart.armor].Add(int.Parse(mapColAttribute[strAttrName].Value));
                        }
                        strAttrName = "glove"; //장갑
                        if (mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            m_EquipGold[e_ItemPart.glove].Add(int.Parse(mapColAttribute[strAttrName].Value));
                        }
                        strAttrName = "shoes"; //신발
                        if (mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {
                            m_EquipGold[e_ItemPart.shoes].Add(int.Parse(mapColAttribute[strAttrName].Value));
                        }
                        strAttrName = "amulet"; //목걸이/반지/귀걸이
                        // The amulet column feeds the necklace list.
                        if (mapColAttribute[strAttrName] != null && mapColAttribute[strAttrName].Value != string.Empty) {                            
                            m_EquipGold[e_ItemPart.necklace].Add(int.Parse(mapColAttribute[strAttrName].Value));                            
                        }                        
                    }
                    break;
            }
        }

        // Clears the document's nodes once every row has been copied out. Assigning null clears
        // only the local parameter, not the caller's reference.
        xmlDocShopTable.RemoveAll();
        xmlDocShopTable = null;
    }

    public override void Update() {
    }

    /// <summary>
    /// A missing index returns a newly built blank row rather than null. Callers can read its
    /// fields without a null check, but it is not stored, so changing it has no effect on the
    /// table.
    /// </summary>
    public stShopPrice GetShopLife(int iIndex) {
        if(m_dicLife.ContainsKey(iIndex)) {
            return m_dicLife[iIndex];
        }

        return new stShopPrice();
    }

    public stShopPrice GetShopGold(int iIndex) {
        if(m_dicGold.ContainsKey(iIndex)) {
            return m_dicGold[iIndex];
        }

        return new stShopPrice();
    }

    /// <summary>
    /// A linear scan that matches codeAndroid only. When several rows share a code, the first in
    /// dictionary enumeration order wins, and a null strCode matches rows whose codeAndroid was
    /// never set.
    /// </summary>
    public stShopPrice GetShopGold(string strCode) {
        foreach(int index in m_dicGold.Keys) {
            if(m_dicGold.ContainsKey(index) && m_dicGold[index].codeAndroid == strCode) {
                return m_dicGold[index];
            }
        }

        return new stShopPrice();
    }

    public stShopPrice GetShopCash(int iIndex) {
        if(m_dicCash.ContainsKey(iIndex)) {
            return m_dicCash[iIndex];
        }

        return new stShopPrice();
    }

    /// <summary>
    /// Performs the same code scan as GetShopGold(string), over the cash rows.
    /// </summary>
    public stShopPrice GetShopCash(string strCode)
    {
        foreach (int index in m_dicCash.Keys) {
            if (m_dicCash.ContainsKey(index) && m_dicCash[index].codeAndroid == strCode) {
                return m_dicCash[index];
            }
        }

        return new stShopPrice();
    }

    public stShopPrice GetShopGacha(int iIndex) {
        if(m_dicGacha.ContainsKey(iIndex)) {
            return m_dicGacha[iIndex];
        }

        return new stShopPrice();
    }

    public stShopPrice GetShopEtc(int iIndex) {
        if(m_dicEtc.ContainsKey(iIndex)) {
            return m_dicEtc[iIndex];
        }

        return new stShopPrice();
    }

    /// <summary>
    /// Performs the same code scan as GetShopGold(string), over the etc rows.
    /// </summary>
    public stShopPrice GetShopEtc(string strCode) {
        foreach(int index in m_dicEtc.Keys) {
            if(m_dicEtc.ContainsKey(index) && m_dicEtc[index].codeAndroid == strCode) {
                return m_dicEtc[index];
            }
        }

        return new stShopPrice();
    }

    /// <summary>
    /// iLevelIndex is the zero-based position among kept equip_gold rows. An index at or above
    /// Count, or a part without a list, returns 0. A negative index passes the check, and the list
    /// indexer then throws ArgumentOutOfRangeException.
    /// </summary>
    public int GetEquipGold(e_ItemPart ePart, int iLevelIndex) {
        if (m_EquipGold.ContainsKey(ePart) && iLevelIndex < m_EquipGold[ePart].Count) {
            return m_EquipGold[ePart][iLevelIndex];
        }

        return 0;
    }

    /// <summary>
    /// Finds the gold row whose codeAndroid equals strCode and overwrites its Name, Caption,
    /// icon_file and consume_event with kShopPrice's values. Every other field, including the Index
    /// key, is kept.
    /// </summary>
    public void ChangeShopGold(stShopPrice kShopPrice, string strCode) {
        stShopPrice kStructTemp = new stShopPrice();

        foreach(int index in m_dicGold.Keys) {
            if(m_dicGold.ContainsKey(index) && m_dicGold[index].codeAndroid == strCode) {
                kStructTemp = m_dicGold[index];
                // Breaking out before Remove and Add matters, because changing the dictionary
                // while its key enumeration is active throws InvalidOperationException.
                break;
            }
        }

        // When no row matched, kStructTemp is the blank object with Index 0. Any row stored at key
        // 0 is then removed, and the blank entry carrying the copied fields is added under key 0.
        if(m_dicGold.ContainsKey(kStructTemp.Index)) {
            m_dicGold.Remove(kStructTemp.Index);
        }

        kStructTemp.Name = kShopPrice.Name;
        kStructTemp.Caption = kShopPrice.Caption;
        // Reading kShopPrice.icon_file goes through its getter, so backslashes arrive already
        // replaced and a null becomes an empty string.
        kStructTemp.icon_file = kShopPrice.icon_file;
        kStructTemp.consume_event = kShopPrice.consume_event;

        // Because stShopPrice is a class, the matched row's fields are already changed in place.
        // Remove and Add then put the same object back under the same key.
        m_dicGold.Add(kStructTemp.Index, kStructTemp);
    }

    /// <summary>
    /// Performs the same replace-by-code steps as ChangeShopGold, on the etc rows.
    /// </summary>
    public void ChangeShopEtc(stShopPrice kShopPrice, string strCode) {
        stShopPrice kStructTemp = new stShopPrice();

        foreach(int index in m_dicEtc.Keys) {
            if(m_dicEtc.ContainsKey(index) && m_dicEtc[index].codeAndroid == strCode) {
                kStructTemp = m_dicEtc[index];
                break;
            }
        }

        if(m_dicEtc.ContainsKey(kStructTemp.Index)) {
            m_dicEtc.Remove(kStructTemp.Index);
        }

        kStructTemp.Name = kShopPrice.Name;
        kStructTemp.Caption = kShopPrice.Caption;
        kStructTemp.icon_file = kShopPrice.icon_file;
        kStructTemp.consume_event = kShopPrice.consume_event;

        m_dicEtc.Add(kStructTemp.Index, kStructTemp);
    }

    #region Get & Set
    /// <summary>
    /// Exposes the live dictionary, not a copy, so callers that add or remove entries change what
    /// the getters and code lookups see.
    /// </summary>
    public Dictionary<int, stShopPrice> DicLife {
        get {
            return m_dicLife;
        }
    }

    public Dictionary<int, stShopPrice> DicGold {
        get {
            return m_dicGold;
        }
    }

    public Dictionary<int, stShopPrice> DicCash {
        get {
            return m_dicCash;
        }
    }

    public Dictionary<int, stShopPrice> DicGacha {
        get {
            return m_dicGacha;
        }
    }

    public Dictionary<int, stShopPrice> DicEtc {
        get {
            return m_dicEtc;
        }
    }    
    #endregion
}
