using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base class for controls that load asynchronously. Each one registers its load attempt and its
/// completion with CClient exactly once.
/// </summary>
public abstract class CControl : CPeriodUpdate
{
    public enum EControlID
    {
        CI_START_INIT = 0,
        /// <summary>
        /// CI_MAP_CONTROL shares value 0 with CI_START_INIT, so the values after it run 1 through
        /// CI_MAX-1 and CI_MAX gives the count.
        /// </summary>
        CI_MAP_CONTROL = CI_START_INIT,

        CI_UNIT_CONTROL,            // Player, Monster, Boss : 캐릭터 변수 모두 모아놨다.
        CI_SHOP_CONTROL,
        CI_VISUAL_CONTROL,
        CI_SOUND_CONTROL,
        CI_LANG_CONTROL,
        CI_EVENT_CONTROL,          // 이벤트 콘트롤
        CI_OPTION_CONTROL,         // 옵션 콘트롤
        CI_SKILL_CONTROL,          // 인게임 스킬
        CI_CARD_CONTROL,           // 카드 업그레이드 
        CI_USER_CONTROL,           // 유저정보 및 캐릭터 정보
        CI_SYSTEM_MESSAGE_CONTROL, // 안내 메시지
        CI_LOADING_CONTROL,        // 로딩화면(url을 통해 image부착)
        CI_NOTICE_CONTROL,
        CI_CHARACTER_CONTROL,
        CI_ACHIEVE_CONTROL,
        CI_ITEM_CONTROL,
        CI_TUTORIAL_CONTROL,
        CI_MAX,
    };

    CUI m_cParent;
    EControlID m_eID;
    Dictionary<EControlID, CControl> m_dicControl;
    protected bool m_bTryLoadFromFile = false;
    protected bool m_bLoadFromFileComplete = false;

    public CControl(EControlID id, float fTime) : base(fTime)
    {
        m_eID = id;
    }
    
    //  p-u-b-l-i-c               m-e-t-h-o-d-s
    public CUI pParent { set { m_cParent = value; } get { return m_cParent; } } // parent
    public Dictionary<EControlID, CControl> dicControl { set { m_dicControl = value; } get { return m_dicControl; } } //control container
    public EControlID cID { set { m_eID = value; } get { return m_eID; } } // my id

    public abstract void OnDestroy();

    public abstract void Init();

    /// <summary>
    /// Returns null for an unregistered ID. dicControl must be assigned before calling, or the
    /// lookup throws.
    /// </summary>
    public CControl Control(EControlID eID)
    {
        if (m_dicControl.ContainsKey(eID) == true)
            return m_dicControl[eID];

        return null;
    }

    public abstract void Update();

    /// <summary>
    /// 파일로부터 데이터를 얻어옴.
    /// 시간이 걸리는 작업.
    /// 비동기.
    /// </summary>
    public abstract IEnumerator LoadFromFile();

    public bool GetTryLoadFromFile() {
        return m_bTryLoadFromFile;
    }

    public bool GetLoadFromFileComplete() {
        return m_bLoadFromFileComplete;
    }

    /// <summary>
    /// The flag guard means repeated calls count once, which keeps CClient's attempt total matched
    /// to the number of controls.
    /// </summary>
    protected void TryLoadFromFile() { // 로드 카운트 증가 딱 한번만
        if(m_bTryLoadFromFile) {
            return;
        }
        m_bTryLoadFromFile = true;
        CSingleton<CClient>.Instance.AddTryControlLoad();
    }

    /// <summary>
    /// Guarded the same way, so completion counts once per control even when the method is called
    /// more than once.
    /// </summary>
    protected void LoadFromFileComplete() { // 로드 카운트 증가 완료 딱 한번만
        if(m_bLoadFromFileComplete) {
            return;
        }
        m_bLoadFromFileComplete = true;
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    /// <summary>
    /// LoadFromFile for a plain table under StreamingAssets (as CShopControl reads "shop"): the
    /// parsed document goes to its reader, between the two load counts.
    /// </summary>
    protected IEnumerator LoadStreamingTable(string strTable, System.Action<System.Xml.XmlDocument> loadTable) {
        TryLoadFromFile();
        using (WWW www = VersionControl.GetStreaming(CDefine.GetTableTextPathFile(strTable))) {
            yield return www;

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.Load(new System.IO.MemoryStream(www.bytes));
            loadTable(doc);
        }
        LoadFromFileComplete();
    }
}
