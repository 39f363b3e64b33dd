/*
 * Downloads an encrypted item table from the server, decrypts it into XML and fills three lookups:
 * drop rows keyed by index, relics keyed by index and then by grade, and potions keyed by index.
 * LoadFromFile is a coroutine, and the query methods only read the dictionaries that LoadItemTable
 * fills, so they see data only after it finishes. Each drop row stores a running probability total
 * built in load order. GetRandDropItem walks these totals as adjacent bands on a roll from 0 to
 * 999. Lookups that find nothing return a newly constructed, unfilled item instead of null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;
using System;

public class CItemControl : CControl
{
    private CSecurityData m_Encrypt = new CSecurityData();

    private Dictionary<int, stDropItem> m_DropItem = new Dictionary<int, stDropItem>();
    public Dictionary<int, Dictionary<byte, stRelic>> getRelicTable { get { return m_RelicItem; } }

    /// <summary>
    /// Outer key is the relic index and inner key is its grade. getRelicTable returns this same
    /// dictionary object.
    /// </summary>
    private Dictionary<int, Dictionary<byte, stRelic>> m_RelicItem = new Dictionary<int, Dictionary<byte, stRelic>>();
    private Dictionary<int, stPotion> m_PotionItem = new Dictionary<int, stPotion>();

    /// <summary>
    /// Running total of each drop row's probability times ten, floored. Nothing in this class
    /// resets it, so a second load continues from the previous sum.
    /// </summary>
    private int m_DropSum = 0;

    public CItemControl(EControlID param, float masterVoluem) : base( param, masterVoluem )
    {

    }

    
    public override void OnDestroy()
    {
    }

    public override void Init()
    {
    }

    /// <summary>
    /// The caller must keep iterating this coroutine so the download can finish. After the yield,
    /// it decrypts the bytes, parses the XML and hands it to LoadItemTable.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        TryLoadFromFile();
        string filepath = string.Format("{0}{1}", RequestFromServer.GetServerURL(), Common.FILE_ITEM);
        string pFile = string.Format("{0}{1}", RequestFromServer.GetServerURL(), Common.EXT_FILE_ITEM);
        
        XmlDocument xmldoc = new XmlDocument();
        // With no resolver, Load fetches no external DTDs or entities that the downloaded XML
        // refers to.
        xmldoc.XmlResolver = null;

        using ( WWW www = new WWW(filepath) )
        {
            yield return www;

            System.IO.Stream rStream = new System.IO.MemoryStream(www.bytes);
            System.IO.Stream wStream = new System.IO.MemoryStream();

            m_Encrypt.DecryptFile(rStream, wStream);
            // Rewinds the decrypted stream so Load reads from its first byte, not from wherever
            // writing left the position.
            wStream.Seek(0, System.IO.SeekOrigin.Begin);
            
            xmldoc.Load(wStream);

            LoadItemTable( xmldoc );
        }
        LoadFromFileComplete();
    }

    /// <summary>
    /// Dispatches on each child element of the root: dropitem, relic and potion sections are read
    /// row by row, and children with any other name are ignored. A row missing a required key is
    /// skipped. Other keys keep the unfilled value when they are absent or empty. A present value
    /// that does not parse throws and stops the load.
    /// </summary>
    private void LoadItemTable( XmlDocument md )
    {
        XmlElement rootNode = md.DocumentElement;
        XmlNodeList cNodes = rootNode.ChildNodes;

        for ( int _i = 0; _i < cNodes.Count; _i++ )
        {

            switch ( cNodes[_i].Name )
            {
                case "dropitem":
                {
                    XmlAttributeCollection attrTable = null;
                    XmlNodeList tNodes = cNodes[_i].ChildNodes;
                    string name = string.Empty;

                    for ( int n = 0; n < tNodes.Count; n++ )
                    {
                        attrTable = tNodes[n].Attributes;

                        name = "인덱스";
                        // A drop row needs both the key read into Index and the probability key.
                        // Without either, the row is skipped before anything is parsed.
                        if ( attrTable[name] == null || attrTable[name].Value == string.Empty ) continue;

                        name = "확률";
                        if ( attrTable[name] == null || attrTable[name].Value == string.Empty ) continue;

                        stDropItem info = new stDropItem();

                        name = "인덱스"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Index = int.Parse( attrTable[name].Value );
                        name = "몬스터인덱스"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.MonsterIndex = int.Parse( attrTable[name].Value );
                        name = "드랍조건"; if(attrTable[name] != null && attrTable[name].Value != string.Empty) info.Condition = (CItem.e_DropCondition)byte.Parse( attrTable[name].Value );
                        name = "기능"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Type = (CItem.e_ItemType)int.Parse( attrTable[name].Value );
                        name = "모델No"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.ModelName = attrTable[name].Value;
                        name = "모델Size"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.ModelScale = float.Parse( attrTable[name].Value );
                        name = "shadowScale"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.ShadowScale = float.Parse( attrTable[name].Value );
                        name = "장비번호"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Value1 = int.Parse( attrTable[name].Value );
                        name = "피버타임"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Value2 = float.Parse( attrTable[name].Value );
                        name = "회복량"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Value3 = float.Parse( attrTable[name].Value );
                        name = "회복시간"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.DurationTime = float.Parse( attrTable[name].Value );

                        name = "확률";
                        float prob = float.Parse( attrTable[name].Value );
                        // Stores the cumulative upper bound, not the row's own chance. With rows
                        // of 2.5 and 10, Probability becomes 25 and then 125, which gives the
                        // bands 0–24 and 25–124 out of 1000. Anything below a tenth is floored
                        // away, so 0.05 adds nothing.
                        m_DropSum += Mathf.FloorToInt( prob * 10 );
                        info.Probability = m_DropSum;

                        // Add throws on a repeated index, which ends the load. The relic and
                        // potion sections instead keep the first row.
                        m_DropItem.Add( info.Index, info );
                    }
                        
                }

                break;

                case "relic":
                {
                    XmlAttributeCollection attrTable = null;
                    XmlNodeList tNodes = cNodes[_i].ChildNodes;
                    string name = string.Empty;

                    for ( int n = 0; n < tNodes.Count; n++ )
                    {
                        attrTable = tNodes[n].Attributes;

                        name = "index";
                        if ( attrTable[name] == null || attrTable[name].Value == string.Empty ) continue;

                        name = "등급";
                        if ( attrTable[name] == null || attrTable[name].Value == string.Empty ) continue;

                        stRelic info = new stRelic();

                        name = "index"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Index = int.Parse( attrTable[name].Value );
                        name = "등급"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Grade = byte.Parse( attrTable[name].Value );
                        name = "itemname"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Name = attrTable[name].Value;
                        name = "타입"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Type = (CItem.e_RelicType)byte.Parse( attrTable[name].Value );
                        name = "value1"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Value1 = float.Parse( attrTable[name].Value );
                        name = "iconFile"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.IconFile = attrTable[name].Value;
                        name = "namecode"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.NameCode = int.Parse( attrTable[name].Value );
                        name = "stroption"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.OptionText = attrTable[name].Value;
                        name = "optioncode"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.OptionCode = int.Parse( attrTable[name].Value );


                        // Rows that share an index are grouped into one grade map. A repeated pair
                        // of index and grade keeps the first row and drops later ones.
                        if ( !m_RelicItem.ContainsKey( info.Index ) )
                        {
                            m_RelicItem.Add( info.Index, new Dictionary<byte, stRelic>() );
                        }

                        if ( !m_RelicItem[info.Index].ContainsKey( info.Grade ) )
                        {
                            m_RelicItem[info.Index].Add( info.Grade, info );
                        }
                    }

                }
                break;

                case "potion":
                {
                    XmlAttributeCollection attrTable = null;
                    XmlNodeList tNodes = cNodes[_i].ChildNodes;
                    string name = string.Empty;

                    for ( int n = 0; n < tNodes.Count; n++ )
                    {
                        attrTable = tNodes[n].Attributes;

                        name = "index";
                        // A potion needs only its index. A repeated index keeps the first row.
                        if ( attrTable[name] == null || attrTable[name].Value == string.Empty ) continue;

                        stPotion info = new stPotion();

                        name = "index"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Index = int.Parse( attrTable[name].Value );
                        name = "type"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Type = (CItem.e_PotionType)byte.Parse( attrTable[name].Value );
                        name = "value"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Value1 = float.Parse( attrTable[name].Value );
                        name = "time"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.Time = float.Parse( attrTable[name].Value );
                        name = "itemcode"; if ( attrTable[name] != null && attrTable[name].Value != string.Empty ) info.NameCode = int.Parse( attrTable[name].Value );

                        if ( !m_PotionItem.ContainsKey( info.Index ) )
                        {
                            m_PotionItem.Add( info.Index, info );
                        }
                    }

                }

                break;





            }
        }


        // Clears the parsed document once its data has been copied into the dictionaries.
        md.RemoveAll();
        md = null;
    }

    public override void Update()
    {
    }

    /// <summary>
    /// Reports whether any row could drop for this monster and condition, ignoring probability. A
    /// MonsterIndex of 0 means the row applies to every monster; otherwise it must equal
    /// monsterIndex. The search stops at the first row whose condition matches.
    /// </summary>
    public bool CheckDropItem( int monsterIndex, CItem.e_DropCondition dropCondition )
    {
        bool isDrop = false;
        foreach ( int index in m_DropItem.Keys )
        {
            if ( m_DropItem[index].MonsterIndex != 0 )
            {
                if ( m_DropItem[index].MonsterIndex != monsterIndex ) continue;
            }

            if ( m_DropItem[index].Condition == dropCondition )
            {
                isDrop = true;
                break;
            }
        }

        return isDrop;
    }
    /// <summary>
    /// Rolls once and returns the row whose band holds the roll, if that row applies to this
    /// monster and condition. If the roll lands in a row that does not apply, the result is
    /// unfilled, so rows that don't apply still take their share of the odds. The bands only line
    /// up if the keys enumerate in the order the rows were added.
    /// </summary>
    public stDropItem GetRandDropItem( int monsterIndex, CItem.e_DropCondition dropCondition )
    {
        int rand = UnityEngine.Random.Range(0, 1000);
        int bandStart = 0;

        foreach ( int index in m_DropItem.Keys )
        {
            // A roll below this row's band fell in an earlier row's band, which did not match.
            if ( rand < bandStart ) break;
            // Take rows with totals 100, 150 and 350, and a roll of 120. The first row fails
            // because 100 is not above 120. The second sets bandStart to 150 and is returned if it
            // matches. If it does not match, the third row breaks out because 120 is below 150.
            bandStart = m_DropItem[index].Probability;
            if ( m_DropItem[index].MonsterIndex != 0 )
            {
                if ( m_DropItem[index].MonsterIndex != monsterIndex ) continue;
            }

            if ( m_DropItem[index].Condition == dropCondition )
            {
                if ( m_DropItem[index].Probability > rand )
                {
                    return m_DropItem[index];
                }
            }
        }

        return new stDropItem();
    }

    /// <summary>
    /// Returns the first row of the given type in key enumeration order, or an unfilled stDropItem
    /// when no row has that type.
    /// </summary>
    public stDropItem GetTypeItem(CItem.e_ItemType _type)
    {
        foreach (int index in m_DropItem.Keys)
        {
            if (m_DropItem[index].Type == _type)
            {
                return m_DropItem[index];
            }
        }
        return new stDropItem();
    }

    /// <summary>
    /// A missing index gives a newly constructed, unfilled stPotion.
    /// </summary>
    public stPotion GetPotionInfo( int index )
    {
        if ( m_PotionItem.ContainsKey( index ) ) return m_PotionItem[index];
        return new stPotion();
    }

}
