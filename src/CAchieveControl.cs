using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The Play Games achievement and leaderboard ids, by kind, character and value (level, stage...),
/// from the "achieve" table. A combination with no row has no id (empty string).
/// </summary>
public class CAchieveControl : CControl
{
	private Dictionary<string, string> m_dicAchieveID = new Dictionary<string, string>();
	private Dictionary<string, string> m_dicRankingID = new Dictionary<string, string>();

	public CAchieveControl(EControlID eID, float fTime) : base(eID, fTime)
	{
	}

	public override void OnDestroy()
	{
		m_dicAchieveID.Clear();
		m_dicRankingID.Clear();
	}

	public override void Init()
	{
	}

	public override void Update()
	{
	}

	/// <summary>
	/// Rows: &lt;achieve|ranking type="" character="" value="" id=""/&gt; under the root.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		return LoadStreamingTable("achieve", LoadAchieveTable);
	}

	private void LoadAchieveTable(XmlDocument xmlDoc)
	{
		XmlNodeList listRow = xmlDoc.DocumentElement.ChildNodes;
		for (int i = 0; i < listRow.Count; i++)
		{
			XmlAttributeCollection attr = listRow[i].Attributes;
			if (attr == null || attr["type"] == null || attr["id"] == null)
				continue;

			string strKey = MakeKey(attr["type"].Value, attr["character"] != null ? byte.Parse(attr["character"].Value) : (byte)0, attr["value"] != null ? int.Parse(attr["value"].Value) : 0);
			switch (listRow[i].Name)
			{
				case "achieve":
					m_dicAchieveID[strKey] = attr["id"].Value;
					break;
				case "ranking":
					m_dicRankingID[strKey] = attr["id"].Value;
					break;
			}
		}
	}

	private static string MakeKey(string strType, byte byCharacter, int iValue)
	{
		return strType + "_" + byCharacter + "_" + iValue;
	}

	public string GetAchieveID(stAchieve.e_Type eType, byte byCharacter, int iValue)
	{
		string strID;
		if (m_dicAchieveID.TryGetValue(MakeKey(eType.ToString(), byCharacter, iValue), out strID))
			return strID;
		return string.Empty;
	}

	public string GetRankingID(stRanking.e_Type eType, byte byCharacter, int iValue)
	{
		string strID;
		if (m_dicRankingID.TryGetValue(MakeKey(eType.ToString(), byCharacter, iValue), out strID))
			return strID;
		return string.Empty;
	}

	/// <summary>
	/// The upgrade achievement of an equipment part.
	/// </summary>
	public stAchieve.e_Type ItemPartToAchieveType(e_ItemPart ePart)
	{
		switch (ePart)
		{
			case e_ItemPart.armor:
				return stAchieve.e_Type.upgradeArmor;
			case e_ItemPart.glove:
				return stAchieve.e_Type.upgradeGlove;
			case e_ItemPart.shoes:
				return stAchieve.e_Type.upgradeShoes;
			case e_ItemPart.necklace:
				return stAchieve.e_Type.upgradeNecklace;
			default:
				return stAchieve.e_Type.upgradeWeapon;
		}
	}

	/// <summary>
	/// Once signed in, reports the level achievements the current character has reached, so those
	/// earned while signed out count too.
	/// </summary>
	public void RefreshAchieve()
	{
		if (Social.localUser.authenticated == false)
			return;

		CUserInfo cUserInfo = CSingleton<CClient>.Instance.eUser.eUserInfo;
		byte byCharacter = (byte)cUserInfo.nCharacterNo;
		int iLevel = cUserInfo.mainHero.GetLevel();
		for (int i = 1; i <= iLevel; i++)
		{
			string strID = GetAchieveID(stAchieve.e_Type.level, byCharacter, i);
			if (string.IsNullOrEmpty(strID))
				continue;

			Social.ReportProgress(strID, 100.0, delegate(bool bSuccess) { });
		}
	}
}
