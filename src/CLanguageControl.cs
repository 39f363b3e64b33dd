/*
 * Downloads and decrypts a language table, then builds two lookups: string codes mapped to
 * language values, and text for each language keyed by numeric code. GetText answers only from the
 * current default language, which SetDefaultLang changes. SetDefaultLang also records whether the
 * change crossed into or out of LANG_THA, and CheckFontSwitch reports that flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

public class CLanguageControl : CControl
{
    private CSecurityData m_Encrypt = new CSecurityData();
    private Dictionary<string, COptionControl.E_LANG> m_LangCodeTable = new Dictionary<string, COptionControl.E_LANG>();

    private Dictionary<COptionControl.E_LANG, Dictionary<int, string>> m_TextList = new Dictionary<COptionControl.E_LANG, Dictionary<int, string>>();

    private COptionControl.E_LANG m_DefaultLang = COptionControl.E_LANG.LANG_KOR;

    private bool m_isSwitch = false;
    public CLanguageControl(EControlID param, float masterVoluem) : base( param, masterVoluem )
    {

    }

    
    public override void OnDestroy()
    {
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Follows the same download, decrypt and parse steps as the item loader, ending in
    /// LoadLanguageTable.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        TryLoadFromFile();
        string filepath = string.Format("{0}{1}", RequestFromServer.GetServerURL(), Common.FILE_LANGUAGE);
        string pFile = string.Format("{0}{1}", RequestFromServer.GetServerURL(), Common.EXT_FILE_LANGUAGE);
        
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.XmlResolver = null;

        using ( WWW www = new WWW(filepath) )
        {
            yield return www;

            System.IO.Stream rStream = new System.IO.MemoryStream(www.bytes);
            System.IO.Stream wStream = new System.IO.MemoryStream();

            m_Encrypt.DecryptFile(rStream, wStream);
            wStream.Seek(0, System.IO.SeekOrigin.Begin);
            
            xmldoc.Load(wStream);

            LoadLanguageTable( xmldoc );
        }
        LoadFromFileComplete();
    }

    
    /// <summary>
    /// A child named code fills the language-code table. Any other child is treated as a text
    /// section for the language its name selects.
    /// </summary>
    private void LoadLanguageTable( XmlDocument md )
    {
        XmlElement rootNode = md.DocumentElement;
        XmlNodeList cNodes = rootNode.ChildNodes;

        for ( int _i = 0; _i < cNodes.Count; _i++ )
        {

            switch ( cNodes[_i].Name )
            {
                case "code":
                {
                    string code = string.Empty;
                    XmlNodeList tNodes = cNodes[_i].ChildNodes;
                    XmlAttributeCollection tAtt = null;

                    string name = string.Empty;

                    for ( int n = 0; n < tNodes.Count; n++ )
                    {
                        tAtt = tNodes[n].Attributes;

                        name = "code";
                        if ( tAtt[name] == null || tAtt[name].Value == string.Empty ) continue;

                        // A row without a language value maps its code to LANG_ENG. A repeated
                        // code keeps its first mapping.
                        COptionControl.E_LANG lang = COptionControl.E_LANG.LANG_ENG;

                        name = "code"; if ( tAtt[name] != null && tAtt[name].Value != string.Empty ) code = tAtt[name].Value;
                        name = "language"; if ( tAtt[name] != null && tAtt[name].Value != string.Empty ) lang = (COptionControl.E_LANG)byte.Parse( tAtt[name].Value );

                        if ( !m_LangCodeTable.ContainsKey( code ) )
                        {
                            m_LangCodeTable.Add( code, lang );
                        }
                    }
                }
                break;

                default:
                {
                    int index = 0;
                    string text_eng = string.Empty;
                    COptionControl.E_LANG lang = COptionControl.E_LANG.LANG_ENG;

                    // A section name outside this list leaves lang at LANG_ENG. Its texts are then
                    // filed as English, unless an English section was stored first.
                    switch ( cNodes[_i].Name )
                    {
                        case "eng": lang = COptionControl.E_LANG.LANG_ENG; break;
                        case "kor": lang = COptionControl.E_LANG.LANG_KOR; break;
                        case "jap": lang = COptionControl.E_LANG.LANG_JAP; break;
                        case "chi": lang = COptionControl.E_LANG.LANG_CHI; break;
                        case "tha": lang = COptionControl.E_LANG.LANG_THA; break;
                        case "fra": lang = COptionControl.E_LANG.LANG_FRA; break;
                        case "rus": lang = COptionControl.E_LANG.LANG_RUS; break;
                        case "ger": lang = COptionControl.E_LANG.LANG_GER; break;
                    }

                    Dictionary<int, string> list = new Dictionary<int, string>();

                    XmlNodeList tNodes = cNodes[_i].ChildNodes;
                    XmlAttributeCollection tAtt = null;
                    string name = string.Empty;

                    for ( int n = 0; n < tNodes.Count; n++ )
                    {
                        tAtt = tNodes[n].Attributes;
                        
                        name = "code";
                        if ( tAtt[name] == null || tAtt[name].Value == string.Empty ) continue;

                        name = "code"; if ( tAtt[name] != null && tAtt[name].Value != string.Empty ) index = int.Parse( tAtt[name].Value );
                        name = "text"; if ( tAtt[name] != null && tAtt[name].Value != string.Empty ) text_eng = tAtt[name].Value;

                        // Within a section, a repeated numeric code keeps its first text.
                        if ( !list.ContainsKey(index) )
                        {
                            list.Add( index, text_eng );
                        }
                    }

                    // Only the first section for a language is kept. A later section for the same
                    // language is discarded whole, not merged.
                    if ( !m_TextList.ContainsKey( lang ) )
                    {
                        m_TextList.Add( lang, list );
                    }
                }
                break;
            }
        }
    }

    public override void Update()
    {
    }


    public void SetDefaultLang( COptionControl.E_LANG code )
    {
        // True only when the change crosses the LANG_THA boundary. KOR to THA or THA to ENG gives
        // true; THA to THA or ENG to KOR gives false. Each call overwrites the flag, so it
        // reflects only the latest change.
        m_isSwitch = ( code == COptionControl.E_LANG.LANG_THA && m_DefaultLang != COptionControl.E_LANG.LANG_THA ) || ( code != COptionControl.E_LANG.LANG_THA && m_DefaultLang == COptionControl.E_LANG.LANG_THA );
        m_DefaultLang = code;
    }
    public COptionControl.E_LANG GetDefaultLang()
    {
        return m_DefaultLang;
    }
    public string GetText( int code )
    {
        // Returns empty text when the language has no section or the code is absent. There is no
        // fallback to another language.
        if ( m_TextList.ContainsKey(m_DefaultLang) && m_TextList[m_DefaultLang].ContainsKey(code) )
        {
            return m_TextList[m_DefaultLang][code];
        }
        return string.Empty;
    }
    public COptionControl.E_LANG GetLanguageCode( string code )
    {
        // Unknown codes fall back to LANG_ENG.
        if ( m_LangCodeTable.ContainsKey( code ) ) return m_LangCodeTable[code];
        return COptionControl.E_LANG.LANG_ENG;
    }

    public bool CheckFontSwitch()
    {
        return m_isSwitch;
    }
}
