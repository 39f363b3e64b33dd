/*
 * Loads notice and event data, caches their pictures and builds the popups that show them, with a
 * separate embedded web view on the side. RequestEvent parses a JSON event list into m_WebEvent
 * and hands each banner to DownloadNoticeTexture. That method looks first in the in-memory
 * m_TextureList, then in a folder under the persistent data path, and only then starts
 * DownloadNoticeImage on the parent to fetch, cache and write the picture to disk. m_TextureList
 * is the shared state: the popup builders read textures from it and set none for a picture that is
 * not there yet. ActiveNoticeList, ActiveEventList, ActiveNotice and ActiveEvent only set flags
 * and an index, while the Show methods build UI through pParent and the web view methods drive
 * WebMediator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System.IO;

public class CNoticeControl : CControl
{
    public struct stWebNotice // NoticeBoardList
    {
        public string strTitle; // 제목
        public string strDateTime; // 생성시간
        public string strInfo; // 내용
        public string strDate; // 작성 날짜
        public List<stNoticeImage> strImageInfo; // 이미지 정보
    }

    public struct stNoticeImage
    {
        public string strImageURL; // 이미지주소
        public string strName; // 파일 이름
    }

    public struct stWebEvent // EventJsonInfo
    {
        public string strTitle; //eventTitle
        public string strStartDate; // eventSDate
        public string strEndDate; // eventEDate
        public string strSummaryTxt; // eventSummary
        public string strImageName; // Image 이름
    }

    /// <summary>
    /// Ends with a slash, so a file name such as "banner_01.png" is appended directly to form the
    /// disk cache path.
    /// </summary>
    protected readonly static string strNoticeImagePath = Application.persistentDataPath + "/image_notice/";  //저장경로

    private string m_strNotiURL;

    public List<stWebNotice> m_WebNotice = new List<stWebNotice>(); // 공지사항
    public bool m_bSetWebNotice = false; // 공지 게시판에 관한 정보 처리
    public bool m_bActiveNoticeList = false; // 공지 게시판 처리 Flag
    public bool m_bActiveNotice = false; // 공지 메세지 처리 Flag
    /// <summary>
    /// ActiveNotice and ActiveEvent both write this index, so the later call wins.
    /// </summary>
    public int m_iActiveIndex; // 공지 사항 메세지 Index

    public bool m_bSetEvent = false; // 이벤트에 관한 정보 처리
    public bool m_bActiveEvent = false; // 이벤트 메세지 처리 Flag
    public bool m_bActiveEventList = false; // 이벤트 리스트 Flag

    /// <summary>
    /// Textures are keyed by the image file name without its extension. A URL ending in
    /// "banner_01.png" is stored under "banner_01" but saved on disk as "banner_01.png". Textures
    /// enter from the disk cache or a finished download and are read by the popup builders.
    /// </summary>
    private Dictionary<string, Texture2D> m_TextureList = new Dictionary<string, Texture2D>();

    public List<stWebEvent> m_WebEvent = new List<stWebEvent>(); // 진행중인 이벤트 정보
    public bool m_bWebView;

    public CNoticeControl(CControl.EControlID _eControlID, float _fPriority)
: base(_eControlID, _fPriority)
    {
    }
    public override void OnDestroy()
    {

    }

    public override void Init()
    {
    }


    /// <summary>
    /// Tries a load, waits one frame, then tries again only if the base class still reports it
    /// incomplete, and marks it complete after that second try whatever its result.
    /// </summary>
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



    /// <summary>
    /// The top margin is an integer fraction of the screen, so a height of 1080 gives 98 pixels,
    /// with 5 on the other sides.
    /// </summary>
    public void ActivateWebView(String strURL)
    {
        WebMediator.LoadUrl(strURL);
        WebMediator.SetMargin(5, Screen.height/11, 5, 5);
    }

    public void ShowWebView()
    {
        WebMediator.Show();
    }

    /// <summary>
    /// Removes the popup before hiding the view. Loading a blank page drops the previous page, so
    /// it does not show again the next time the view is opened.
    /// </summary>
    public void DeactivateWebView()
    {
        pParent.RemovePopupUI("popup_notice");
        WebMediator.Hide();
        WebMediator.LoadUrl("about:blank");
    }

    private void ProcessMessages()
    {
        WebMediator.PollMessage();
    }

    public void init()
    {
        WebMediator.Install();
    }

    public void ActiveNoticeList()
    {
        m_bActiveNoticeList = true;
    }

    public void ActiveEventList()
    {
        m_bActiveEventList = true;
    }

    public void ActiveNotice(int _index = 0)
    {
        m_bActiveNotice = true;
        m_iActiveIndex = _index;
    }

    public void ActiveEvent(int _iActiveEvent = 0)
    {
        m_bActiveEvent = true;
        m_iActiveIndex = _iActiveEvent;
    }

    public void ActiveInWebNotice()
    {
        ActivateWebView("https://game.nanoo.so/DemongHunter");
        ShowWebView();
    }

    /// <summary>
    /// Each half runs only while its flag is false. RequestEvent sets m_bSetEvent only after a
    /// successful response, so a failed request leaves the flag false and a later call will ask
    /// again.
    /// </summary>
    public void SetNoticeData()
    {
        if (false == m_bSetWebNotice)
            SetWebNotice();

        if (false == m_bSetEvent)
            SetWebEvent();
    }

    private void SetWebNotice() // NoticeBoardList Setting
    {
    }

    private void SetWebEvent()
    {
    }

    /// <summary>
    /// The caller creates the WWW request; this must run as a coroutine because it yields until the
    /// response arrives.
    /// </summary>
    private IEnumerator RequestEvent(WWW _www)
    {
        yield return _www;
        // On error nothing changes, including the old event list and the flag.
        if (null == _www.error)
        {
            m_WebEvent.Clear();

            JSONNode json = SimpleJSON.JSON.Parse(_www.text);
            // The loop count comes from "listCnt" rather than from the length of "eventList", so
            // the two must agree.
            int iCount = int.Parse(json["listCnt"]);
            if (iCount > 0)
            {
                for (int i = 0; i < iCount; i++)
                {
                    stWebEvent stInfo = new stWebEvent();
                    stInfo.strTitle = json["eventList"][i]["eventTitle"];
                    stInfo.strStartDate = json["eventList"][i]["eventSDate"];
                    stInfo.strEndDate = json["eventList"][i]["eventEDate"];
                    stInfo.strSummaryTxt = json["eventList"][i]["eventSummary"];

                    string strimageURL = json["eventList"][i]["eventBanner"];
                    stNoticeImage stImageInfo = new stNoticeImage();
                    stImageInfo.strImageURL = strimageURL;
                    // The banner's file name without extension becomes both the texture key and
                    // the event's image name, which is how ShowEventPopup finds the picture later.
                    stImageInfo.strName = Path.GetFileNameWithoutExtension(stImageInfo.strImageURL);
                    DownloadNoticeTexture(stImageInfo.strName, stImageInfo.strImageURL);
                    stInfo.strImageName = stImageInfo.strName;

                    m_WebEvent.Add(stInfo);
                }
            }

            m_bSetEvent = true;
        }
    }

    /// <summary>
    /// Empty arguments or a missing parent return without doing anything. A texture already in
    /// memory is simply pushed into the UI element named by the key.
    /// </summary>
    public void DownloadNoticeTexture(String _strKey, String _strURL)
    {
        if (string.IsNullOrEmpty(_strKey)) return;
        if (string.IsNullOrEmpty(_strURL)) return;

        if (null == pParent) return;

        if (m_TextureList.ContainsKey(_strKey)) // 해당 키와 일치하는 텍스쳐 존재여부 확인
        {
            pParent.EditUITexture(_strKey, m_TextureList[_strKey]);
            return;
        }

        // The disk file keeps its extension, unlike the key.
        string strName = Path.GetFileName(_strURL); // URL 값(파일 명칭 포함) 가져오기

        if (File.Exists(strNoticeImagePath + strName))
        {
            byte[] aPic = File.ReadAllBytes(strNoticeImagePath + strName);
            // Loads the bytes once to learn the picture's size, then creates a texture of that
            // size and loads it again.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(aPic);
            texture = new Texture2D(texture.width, texture.height);
            texture.LoadImage(aPic);

            m_TextureList.Add(_strKey, texture);
            pParent.EditUITexture(_strKey, m_TextureList[_strKey]);
            return;
        }

        // Runs on the parent because this class starts no coroutines of its own. Until the
        // download finishes, the key is absent from m_TextureList.
        pParent.StartCoroutine(DownloadNoticeImage(_strKey, _strURL));
    }

    private IEnumerator DownloadNoticeImage(String _strKey, String _strURL)
    {
        string strName = Path.GetFileName(_strURL);

        WWW www = null;
        try
        {
            www = new WWW(_strURL);
            yield return www;
            // A failed download is neither shown nor cached.
            if (null != www.error)
                yield break;

            // LoadImage replaces the size and format from the bytes, so the texture created here
            // only needs to be a valid one.
            Texture2D tex = new Texture2D(www.texture.width, www.texture.height, TextureFormat.ARGB32, false);
            tex.LoadImage(www.bytes);

            // The texture is cached and shown before the bytes are written, so it appears even if
            // writing the file fails.
            m_TextureList.Add(_strKey, tex);
            pParent.EditUITexture(_strKey, m_TextureList[_strKey]);

            // Saved under the URL's full file name so the File.Exists check in
            // DownloadNoticeTexture finds it on the next run.
            FileStream fs = new FileStream(strNoticeImagePath + strName, FileMode.OpenOrCreate, FileAccess.Write); // FileStream 객체 생성    
            fs.Write(www.bytes, 0, www.bytes.Length); // 해당 경로 파일 쓰기
            fs.Close();
        }
        finally
        {
            // This finally block also runs after the yield break on error, so the request is
            // disposed on every path.
            if (www != null)
                www.Dispose();
        }
    }

    /// <summary>
    /// The close button and frame are always built. The contents appear only when the index is
    /// below the number of notices.
    /// </summary>
    public void ShowNoticePopup(int _iIndex = 0)
    {
        GameObject resourceNotice = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice"));
        pParent.AddDynamicUI(resourceNotice.transform, "Anchor");
        pParent.AddPopupUI("popup_notice(Clone)", CChildUI.EChildID.none);
        pParent.EditButtonLinkScript("Btt_notice_close", pParent, UIButtonMessage.Trigger.OnClick);
        pParent.EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close", UIButtonMessage.Trigger.OnClick);

        // ScrollView를 통해 팝업 구성
        if (_iIndex < m_WebNotice.Count)
        {
            GameObject resourceNoticeContents = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_title_element"));
            pParent.AddDynamicUI(resourceNoticeContents.transform, "notice_item_element", "");
            pParent.EditUILabelText("txt_notice_title", m_WebNotice[_iIndex].strTitle);
            pParent.EditUILabelText("txt_notice_date", m_WebNotice[_iIndex].strDate);

            pParent.EditUILabelText("txt_ok_detail", "목록보기");
            pParent.EditButtonLinkFunction("Btt_ok_detail", "EH_btn_Notice", UIButtonMessage.Trigger.OnClick);
            pParent.EditButtonLinkScript("Btt_ok_detail", pParent, UIButtonMessage.Trigger.OnClick);
            pParent.SetLocalPosition("notice_title_element(Clone)", new Vector3(-3f, 147f, 3f), null);


            GameObject resourceNoticeContents2 = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_txt"));
            pParent.AddDynamicUI(resourceNoticeContents2.transform, "notice_item_element", "content");
            pParent.EditUILabelText("notice_txt(Clone)content", m_WebNotice[_iIndex].strInfo);
            pParent.EditScale("notice_txt(Clone)content", new Vector3(16, 16));

            pParent.SetLocalPosition("notice_txt(Clone)content", new Vector3(-338f, 107f, 0), null);

            // The running height starts below the text label, with 50 units of padding, and grows
            // with each picture placed.
            float fLabelHeight = pParent.GetUILabelHeight("notice_txt(Clone)content");
            fLabelHeight += 50.0f;

            // A picture not yet in m_TextureList still gets its prefab but no texture, position or
            // height, so it adds nothing to the layout.
            for (int i = 0; i < m_WebNotice[_iIndex].strImageInfo.Count; i++)
            {
                GameObject resourceNoticePic = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_pic"));
                pParent.AddDynamicUI(resourceNoticePic.transform, "notice_item_element", i.ToString());
                if (m_TextureList.ContainsKey(m_WebNotice[_iIndex].strImageInfo[i].strName))
                {
                    Texture2D texture = m_TextureList[m_WebNotice[_iIndex].strImageInfo[i].strName];
                    pParent.EditUITexture("notice_pic(Clone)" + i, texture);
                    pParent.EditScale("notice_pic(Clone)" + i, new Vector3(texture.width, texture.height, 0));
                    // Each picture is centred half its height below the running height. With a
                    // label height of 200 and a picture 100 high, the height becomes 250, the
                    // picture sits at 147 - (250 + 50) = -153, and the height then becomes 360.
                    // The half height uses integer division, so 101 gives 50.
                    pParent.SetLocalPosition("notice_pic(Clone)" + i, new Vector3(-3.0f, 147f - (fLabelHeight + (texture.height / 2)), 0), null);
                    fLabelHeight += (texture.height + 10);
                }
            }

            GameObject collider = pParent.GetUI("notice_item_element").gameObject;
            BoxCollider boxCollider = (BoxCollider)collider.GetComponent(typeof(BoxCollider));
            // The collider is stretched to the full content height and centred half of it below
            // the top, so 360 gives a centre of -180. This lets the whole column be dragged.
            boxCollider.size = new Vector3(boxCollider.size.x, fLabelHeight, -2f);
            boxCollider.center = new Vector3(boxCollider.center.x, -(fLabelHeight / 2f), boxCollider.center.z);
        }

        pParent.SetUIGridRepositionNow("notice_grid", true);
    }

    private void ShowNoticeListPopup()
    {
        GameObject resourceNoticeList = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice_list"));
        pParent.AddDynamicUI(resourceNoticeList.transform, "Anchor");
        pParent.AddPopupUI("popup_notice_list(Clone)", CChildUI.EChildID.none);

        pParent.EditButtonLinkScript("Btt_notice_close", pParent, UIButtonMessage.Trigger.OnClick);
        pParent.EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close", UIButtonMessage.Trigger.OnClick);


        // Each row's element names get the row index as a suffix, so the first row's title label
        // is "txt_notice_title0".
        for (int i = 0; i < m_WebNotice.Count; i++)
        {
            GameObject resourceNoticeList2 = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_title_element"));
            pParent.AddDynamicUI(resourceNoticeList2.transform, "notice_grid", i.ToString());
            pParent.EditUILabelText("txt_notice_title" + i, m_WebNotice[i].strTitle);
            pParent.EditUILabelText("txt_notice_date" + i, m_WebNotice[i].strDate);
            pParent.EditButtonLinkFunction("Btt_ok_detail" + i, "EH_btn_Detail", UIButtonMessage.Trigger.OnClick);
            pParent.EditButtonLinkScript("Btt_ok_detail" + i, pParent, UIButtonMessage.Trigger.OnClick);
            // Attaches the row index to the detail button, linking the click to the notice in that
            // position of m_WebNotice.
            pParent.SetUIData("Btt_ok_detail" + i, i, UIButtonMessage.Trigger.OnClick);
        }

        pParent.SetUIGridRepositionNow("notice_grid", true);
    }

    /// <summary>
    /// An index at or past the end of the event list shows no popup at all.
    /// </summary>
    public void ShowEventPopup(int _iIndex = 0)
    {
        // 이벤트 텍스처 출력
        if (_iIndex < m_WebEvent.Count)
        {
            GameObject resourceNoticeList = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice_list"));
            pParent.AddDynamicUI(resourceNoticeList.transform, "Anchor");
            // Instantiate adds "(Clone)" to the name, so this registers the same popup name that
            // ShowNoticeListPopup uses.
            pParent.AddPopupUI(resourceNoticeList.transform.name, CChildUI.EChildID.none);
            pParent.EditButtonLinkScript("Btt_event_close", pParent, UIButtonMessage.Trigger.OnClick);
            pParent.EditButtonLinkFunction("Btt_event_close", "EH_btn_Event_close", UIButtonMessage.Trigger.OnClick);

            // A banner that has not finished downloading, or an event without one, leaves the
            // popup without its picture.
            if (m_TextureList.ContainsKey(m_WebEvent[_iIndex].strImageName))
            {
                Texture2D texture = m_TextureList[m_WebEvent[_iIndex].strImageName];
                pParent.EditUITexture("popup_bg_event", texture);
            }
        }
    }
}
