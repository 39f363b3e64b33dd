/*
 * Downloads and decrypts the loading table and collects three separate lists: text strings,
 * numeric text codes and background names. Each Get method picks a random entry from one list. A
 * text and a code fetched together therefore need not come from the same row.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;
using System;

public class CLoadingControl : CControl
{
    private CSecurityData m_Encrypt = new CSecurityData();
    private List<string> m_LoadingText = new List<string>();
    private List<int> m_LoadingCode = new List<int>();
    private List<string> m_LoadingBG = new List<string>();

    public CLoadingControl(EControlID param, float masterVoluem) : base( param, masterVoluem )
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
        string filepath = string.Format("{0}{1}", RequestFromServer.GetServerURL(), Common.FILE_LOADING);
        string pFile = string.Format("{0}{1}", RequestFromServer.GetServerURL(), Common.EXT_FILE_LOADING);
        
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

            LoadItem( xmldoc );
        }
        LoadFromFileComplete();
    }


    /// <summary>
    /// Every section's rows are visited, and the section name decides which list a row feeds. Rows
    /// in sections other than loading and bg are ignored.
    /// </summary>
    private void LoadItem( XmlDocument md )
    {
        XmlElement rootNode = md.DocumentElement;
        XmlNodeList cNodes = rootNode.ChildNodes;

        for ( int _i = 0; _i < cNodes.Count; _i++ )
        {
            XmlNodeList tNodes = cNodes[_i].ChildNodes;
            XmlAttributeCollection tAtt = null;
            string name = string.Empty;
            
            for ( int n = 0; n < tNodes.Count; n++ )
            {
                tAtt = tNodes[n].Attributes;

                switch ( cNodes[_i].Name )
                {
                    case "loading": 
                    {
                        string loading_text = string.Empty;
                        int index = 0;
                        
                        name = "index";
                        // This break leaves only the switch, which skips a row without an index;
                        // the loop goes on to the next row.
                        if ( tAtt[name] == null || tAtt[name].Value == string.Empty ) break;
                        
                        name = "loading_text"; if ( tAtt[name] != null && tAtt[name].Value != string.Empty ) loading_text = tAtt[name].Value;
                        // Text and code are added separately, so a row may add one without the
                        // other and the two lists' positions can drift apart. Only codes above
                        // zero are kept.
                        if ( loading_text != string.Empty ) m_LoadingText.Add( loading_text );

                        name = "code_loading"; if ( tAtt[name] != null && tAtt[name].Value != string.Empty ) index = int.Parse( tAtt[name].Value );
                        if ( index > 0) m_LoadingCode.Add( index );
                    }
                    break;

                    case "bg":
                    {
                        string bg = string.Empty;
                        
                        name = "index";
                        if ( tAtt[name] == null || tAtt[name].Value == string.Empty ) break;

                        name = "bg"; if ( tAtt[name] != null && tAtt[name].Value != string.Empty ) bg = tAtt[name].Value;
                        if ( bg != string.Empty ) m_LoadingBG.Add( bg );
                    }
                    break;
                }
            }
        }

        md.RemoveAll();
        md = null;
    }

    public override void Update()
    {
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so with 3 entries the index is 0,
    /// 1 or 2. Callers need at least one entry: with an empty list the index stays 0 and the lookup
    /// throws.
    /// </summary>
    public string GetLoadingText()
    {
        int rand = 0;

        if ( m_LoadingText.Count > 0 ) rand = UnityEngine.Random.Range( 0, m_LoadingText.Count );

        return m_LoadingText[rand];
    }

    public int GetLoadingCode()
    {
        int rand = 0;

        if ( m_LoadingCode.Count > 0 ) rand = UnityEngine.Random.Range( 0, m_LoadingCode.Count );

        return m_LoadingCode[rand];
    }

    /// <summary>
    /// Uses the same random pick and needs the same non-empty list, here over background names.
    /// </summary>
    public string GetLoadingBG()
    {
        int rand = 0;
        if ( m_LoadingBG.Count > 0 ) rand = UnityEngine.Random.Range( 0, m_LoadingBG.Count );

        return m_LoadingBG[rand];
    }
}
