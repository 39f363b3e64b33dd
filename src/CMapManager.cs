/*
 * Loads one map's rule script and wave table from two asset bundles and turns their XML rows into
 * condition objects, action objects, spawn-point chains and wave records. Then, on each Update
 * while the game state is playing, it tests the conditions of the current round and runs the
 * actions they name. Conditions read per-round counters (kills, removals, gathers, points) that
 * other code feeds through the Add methods. NextRound advances the round, clears those counters
 * and resets actions not marked keep. Nothing can fire until LoadFromFile has filled
 * m_dicCondition and m_dicAction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class CMapManager : CManager
{
	public stMapInfo				m_stPlayingMapInfo {get { return m_MapInfo; }}
	/// <summary>
	/// Hands out the same dictionary that LoadWaveTable fills, not a copy, so callers see later
	/// additions and can change it.
	/// </summary>
	public Dictionary<int, stWaveInfo> mvWaveInfo { get { return m_dicWaveInfo; } }
	
	/// <summary>
	/// The map table's row for the playing map. LoadFromFile sets it from the map control, not from
	/// the bundle, and NextRound reads it to detect infinity maps.
	/// </summary>
	stMapInfo						m_MapInfo;
	stMapPageInfo					m_MapPageInfo;

	/// <summary>
	/// Conditions keyed by their index attribute. LoadMapInfo clears and refills it, and when two
	/// rows share an index only the first stays.
	/// </summary>
	Dictionary<int, CMapCondition>	m_dicCondition = new Dictionary<int, CMapCondition>();
    /// <summary>
    /// Actions keyed by their index attribute. Extra wave actions are stored under keys counted
    /// down from int.MaxValue through m_nFirstActionKey.
    /// </summary>
    Dictionary<int, CMapAction>		m_dicAction = new Dictionary<int, CMapAction>();

    /// <summary>
    /// Spawn-point chains keyed by the regenId of each chain's first point. They are built in the
    /// regen section of LoadMapInfo and extended by AddMapRegenList.
    /// </summary>
    Dictionary<string, List<stMapRegen>> m_dicRegen = new Dictionary<string, List<stMapRegen>>();
    /// <summary>
    /// Stays null when Init finds no object named Terrain, and SampleHeight then returns 0.
    /// </summary>
    Terrain							m_tTerrain;
    /// <summary>
    /// Wave records keyed by wave_index. LoadMapInfo does not clear it and LoadWaveTable only adds,
    /// so a repeated index keeps the first record.
    /// </summary>
    Dictionary<int, stWaveInfo>	    m_dicWaveInfo = new Dictionary<int, stWaveInfo>();

    /// <summary>
    /// Background-music names set through SetActionBGM. The list object itself is never replaced;
    /// only its contents change.
    /// </summary>
    List<string>                    m_listActionBGM = new List<string>();

    /// <summary>
    /// The next key tried for an extra wave action. It is not reset on reload, so keys keep
    /// counting down. The first extra action takes int.MaxValue; the next finds that key taken,
    /// steps to int.MaxValue - 1 and takes it.
    /// </summary>
    int                             m_nFirstActionKey = int.MaxValue;
    /// <summary>
    /// The current round, starting at 1. UpdateMapCondition tests only conditions whose round
    /// attribute equals it, except infinity conditions.
    /// </summary>
    int                             m_iRound = 1;
    /// <summary>
    /// The largest round attribute seen in any condition row. It never drops below its start value
    /// of 1 and is never lowered by a reload.
    /// </summary>
    int                             m_iMaxRound = 1;

    /// <summary>
    /// Each counter below is read by its Get method, where key 0 returns the sum of all entries.
    /// All four are emptied by ClearAllCount, LoadMapInfo and NextRound.
    /// </summary>
    Dictionary<int, int>            m_dicKillCount = new Dictionary<int, int>();        // key = cardIndex, 잡은 몹
    Dictionary<int, int>            m_dicRemoveCount = new Dictionary<int, int>();      // key = cardIndex, 소환해제된 몹
    Dictionary<int, int>            m_dicGatherCount = new Dictionary<int, int>();      // key = cardIndex, 채집수
    Dictionary<int, int>            m_dicKillPoint = new Dictionary<int, int>();        // key = session, 잡은 몹 포인트

    /// <summary>
    /// Scratch list returned by CheckedGetlstMapRegen for "player". The same list object is handed
    /// out each time and is cleared and refilled by the next such call.
    /// </summary>
    List<stMapRegen>                m_listMapRegen = new List<stMapRegen>();
    /// <summary>
    /// Scratch spawn point used by GetMapRegen and CheckedGetlstMapRegen for "player" and "self".
    /// Its fields are overwritten by each of those lookups.
    /// </summary>
    stMapRegen                      m_sMapRegen = new stMapRegen();

    public CMapManager(EManagerID eMneegerID, float fUpdateTime) : base(eMneegerID, fUpdateTime) { }
    
	public override void OnDestroy()
    {
	}
    
    /// <summary>
    /// The terrain lookup happens only here, so a terrain added to the scene later is not picked
    /// up.
    /// </summary>
    public override void Init()
    {
        GameObject oTerrain = GameObject.Find("Terrain");
        if(oTerrain != null)
        {
            m_tTerrain = (Terrain)oTerrain.GetComponent(typeof(Terrain));
        }
    }

    /// <summary>
    /// Coroutine that downloads the map-info bundle and then the wave bundle, parses each bundle's
    /// main text asset as XML, and builds the rule and wave data. A missing map item or bundle logs
    /// a message and ends the coroutine before AddManagerLoadComplete is reached.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
    	CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
    	string id = mapControl.CurrentEntryID;
		string uniqueid = mapControl.CurrentUniqueID;
		
		XmlDocument MapInfoXmlDoc=null;
		XmlDocument WaveTableXmlDoc=null;
		
		// An entry id the map control does not know stops the load here. The id is also parsed as
		// an int further down for the map table lookup.
		CMapItemBase item = mapControl.GetMapItem(id);
		if(item == null) {
			CDefine.DebugLog("맵아이템 id="+id);
			yield break;
		}

		{
			// PathDefine supplies a template that string.Format fills with the current MAP_INFO
			// bundle version. The entry id is lowercased, so id "Stage01" asks for "maps_stage01".
			string szFilePath = PathDefine.GetAssetBundlePath("maps_" + id.ToLower(), false);
			szFilePath = string.Format(szFilePath, HNUM.ToNumText(CSingleton<CBundleManager>.Instance.CurrentVersion[ePakFileType.MAP_INFO].Key));

			szFilePath = CPath.PathForWWW(szFilePath);
			WWW bundle = new WWW(szFilePath);
			// Suspends the coroutine until the download finishes; the WWW object is inspected only
			// afterwards.
			yield return bundle;

			if(bundle == null) {
				CDefine.DebugLog( "bundle is null" );
				yield break;
			}
			if(bundle.assetBundle == null) {
				CDefine.DebugLog( "serviceBundle.assetBundle is null" );
				yield break;
			}

			// The bundle's main asset is cast to TextAsset, and its text is the whole map XML.
			TextAsset xml_info = (TextAsset)bundle.assetBundle.mainAsset;

			MapInfoXmlDoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities the text refers
			// to.
			MapInfoXmlDoc.XmlResolver = null;
			MapInfoXmlDoc.LoadXml( xml_info.text );

			// Unload(false) releases the bundle but leaves already loaded assets alone. The XML
			// text is already in the XmlDocument, so nothing below needs the bundle.
			bundle.assetBundle.Unload(false);
			bundle.Dispose();
			bundle = null;
		}
		
		{
			// Same steps as the map-info block, using the "waves_" prefix and the MAP_WAVE version
			// key.
			string szFilePath = PathDefine.GetAssetBundlePath("waves_" + id.ToLower(), false);
			szFilePath = string.Format(szFilePath, HNUM.ToNumText(CSingleton<CBundleManager>.Instance.CurrentVersion[ePakFileType.MAP_WAVE].Key));

			szFilePath = CPath.PathForWWW(szFilePath);
			WWW bundle = new WWW(szFilePath);
			yield return bundle;

			if(bundle == null) {
				CDefine.DebugLog( "bundle is null" );
				yield break;
			}
			if(bundle.assetBundle == null) {
				CDefine.DebugLog( "serviceBundle.assetBundle is null" );
				yield break;
			}

			TextAsset xml_info = (TextAsset)bundle.assetBundle.mainAsset;

			WaveTableXmlDoc = new XmlDocument();
			WaveTableXmlDoc.XmlResolver = null;
			WaveTableXmlDoc.LoadXml( xml_info.text );

			bundle.assetBundle.Unload(false);
			bundle.Dispose();
			bundle = null;
		}
    	
    	// LoadMapInfo walks every remaining root child by name, so the removed node never reaches
    	// its switch.
    	MapInfoXmlDoc.DocumentElement.RemoveChild(MapInfoXmlDoc.DocumentElement.FirstChild);
    	
		// These load methods are not coroutines. They run to completion here, after both bundles
		// have arrived.
		// The playing map's row of the map table (the bundle's own info node is dropped above).
		m_MapInfo = mapControl.GetMapInfo(int.Parse(id));
		// LoadMapInfo first clears conditions, actions, spawn chains and counters, so a second
		// load replaces them instead of merging. The wave table is not cleared.
		LoadMapInfo(MapInfoXmlDoc);
		LoadWaveTable(WaveTableXmlDoc);

		// Completion is reported only after both tables are parsed.
		CGameMain gameMain = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
		gameMain.AddManagerLoadComplete();
    }

	/// <summary>
	/// Reloads only the map-info bundle for the given entry id and rebuilds conditions, actions and
	/// spawn chains from it. m_MapInfo and the wave table are left as they were.
	/// </summary>
	public IEnumerator LoadMapInfo(string id, float gameflowtime)
    {
    	CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
    	// The map control must know this id, because the item's UniqueId is read right away.
    	string uniqueid = mapControl.GetMapItem(id).UniqueId;

        XmlDocument MapInfoXmlDoc = new XmlDocument();
        {
			string szFilePath = PathDefine.GetAssetBundlePath("maps_" + id.ToLower(), false);
			szFilePath = string.Format(szFilePath, HNUM.ToNumText(CSingleton<CBundleManager>.Instance.CurrentVersion[ePakFileType.MAP_INFO].Key));
			
			szFilePath = CPath.PathForWWW(szFilePath);
			WWW bundle = new WWW(szFilePath);
			yield return bundle;
			
			if(bundle == null)
			{
				CDefine.DebugLog( "bundle is null" );
				yield break;
			}
			if(bundle.assetBundle == null)
			{
				CDefine.DebugLog( "serviceBundle.assetBundle is null" );
				yield break;
			}
			
			TextAsset xml_info = (TextAsset)bundle.assetBundle.mainAsset;
			
			MapInfoXmlDoc = new XmlDocument();
			MapInfoXmlDoc.XmlResolver = null;
			MapInfoXmlDoc.LoadXml( xml_info.text );
			
			bundle.assetBundle.Unload(false);
			bundle.Dispose();
			bundle = null;
        }
        
        // Drops the same first root child as LoadFromFile does.
        MapInfoXmlDoc.DocumentElement.RemoveChild(MapInfoXmlDoc.DocumentElement.FirstChild);
        
        LoadMapInfo(MapInfoXmlDoc);
    
        // Evaluates the new rules once as soon as the load ends, so conditions that are already
        // met can fire without waiting for the next Update.
        UpdateMapCondition();
    }
    
    /// <summary>
    /// Resets all four counters. NextRound performs the same clears itself.
    /// </summary>
    public void ClearAllCount()
    {
        m_dicKillCount.Clear();
        m_dicRemoveCount.Clear();
        m_dicGatherCount.Clear();
        m_dicKillPoint.Clear();
    }

    /// <summary>
    /// Parses the map XML. Each root child is handled by its name: "condition", "action" and
    /// "regen" hold one child row per entry, with the data in attributes, and any other name is
    /// skipped. Numeric attributes go through int, byte, short or float Parse, so a malformed value
    /// throws and stops the rest of the load. The document is emptied at the end.
    /// </summary>
    void LoadMapInfo(XmlDocument xmlDoc)
    {
        m_dicCondition.Clear();
        m_dicAction.Clear();
        m_dicRegen.Clear();

        ClearAllCount();

        XmlElement root = xmlDoc.DocumentElement;
        XmlNodeList nodes = root.ChildNodes;

        for (int depth = 0; depth < nodes.Count; depth++)
        {
            string loadType = nodes[depth].Name;
            switch (loadType)
            {
                case "condition":
                    {
                        XmlNodeList subNodes = nodes[depth].ChildNodes;
                        XmlAttributeCollection attr = null;
                        string tempStr = string.Empty;

                        for (int i = 0; i < subNodes.Count; i++)
                        {
                            attr = subNodes[i].Attributes;

                            // 필수 값
                            tempStr = "index";
                            // A row with a missing or empty index is dropped entirely, whatever
                            // else it holds.
                            if (attr[tempStr] == null || attr[tempStr].Value==string.Empty)
                                continue;

                            // 필수 값
                            int iIndex = 0;
                            int iRounds = 0;
                            byte byCondition = 0;
                            float fTime = 0;
                            List<int> lstTarget = null;
                            int iCount = 0;
                            string strRegenPlace = string.Empty;
                            bool bIsSpawn = false;
                            int iItem = 0;
                            int iItemCount = 0;
                            int iAction = 0;
                            string strProgress = string.Empty;
                            int iProgressCode = 0;

                            // Numbered series such as 대상1, 대상2, ... are read until the first
                            // missing or empty attribute, so a gap ends the list. For 대상1=101,
                            // 대상2=102 and no 대상3 the list is [101, 102]. If 대상2 is empty, 대상3 is
                            // never read.
                            byte byTarget = 1;
                            tempStr = "대상" + byTarget;

                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                // When 대상1 is absent, lstTarget stays null, so the condition
                                // constructors receive null rather than an empty list.
                                lstTarget = new List<int>();
                                while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                {
                                    lstTarget.Add(int.Parse(attr[tempStr].Value));
                                    tempStr = "대상" + (++byTarget);
                                }
                            }

                            tempStr = "index";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iIndex = int.Parse(attr[tempStr].Value);

                            tempStr = "round";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                iRounds = int.Parse(attr[tempStr].Value);
                            }

                            tempStr = "condition";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                byCondition = byte.Parse(attr[tempStr].Value);

                            tempStr = "시간";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                fTime = float.Parse(attr[tempStr].Value);

                            tempStr = "마리수";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iCount = int.Parse(attr[tempStr].Value);

                            tempStr = "위치_리젠포인트";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                strRegenPlace = attr[tempStr].Value;

                            tempStr = "유무";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                bIsSpawn = byte.Parse(attr[tempStr].Value)==1;
                            
                            tempStr = "아이템";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iItem = int.Parse(attr[tempStr].Value);
                            
                            tempStr = "개수";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iItemCount = int.Parse(attr[tempStr].Value);

                            tempStr = "액션";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iAction = int.Parse(attr[tempStr].Value);

                            tempStr = "진행도";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                strProgress = attr[tempStr].Value;

                            tempStr = "code_progress";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iProgressCode = int.Parse(attr[tempStr].Value);

                            CMapCondition mp = null;
                            // The condition byte picks the subclass, and each subclass takes only
                            // the attributes it needs. point uses the 개수 value (iItemCount) as its
                            // parameter, and infinity takes none.
                            switch ((CMapCondition.e_Condition)byCondition)
                            {
                                case CMapCondition.e_Condition.none:
                                    mp = new CMapConNone();
                                    break;
                                case CMapCondition.e_Condition.destroy:
                                    mp = new CMapConDestroy(lstTarget, iCount);
                                    break;
                                case CMapCondition.e_Condition.survival:
                                    mp = new CMapConSurvival(lstTarget, iCount);
                                    break;
                                case CMapCondition.e_Condition.time:
                                    mp = new CMapConTime(fTime);
                                    break;
                                case CMapCondition.e_Condition.place:
                                    mp = new CMapConPlace(lstTarget, strRegenPlace, bIsSpawn);
                                    break;
                                case CMapCondition.e_Condition.gatherItem:
                                    mp = new CMapConGatherItem(iItem, iItemCount);
                                    break;
                                case CMapCondition.e_Condition.actionComplete:
                                    mp = new CMapConActionComplete(iAction);
                                    break;
                                case CMapCondition.e_Condition.remove:
                                    mp = new CMapConRemove(lstTarget, iCount);
                                    break;
                                case CMapCondition.e_Condition.point:
                                    mp = new CMapConPoint(iItemCount);
                                    break;
                                case CMapCondition.e_Condition.infinity:
                                    mp = new CMapConInfinityDestroy();
                                    break;
                            }

                            // A duplicate index keeps the first row's object in the dictionary.
                            // The later object is still filled in below but is not stored, and its
                            // round still raises m_iMaxRound.
                            if (!m_dicCondition.ContainsKey(iIndex))
                                m_dicCondition.Add(iIndex, mp);

                            mp.m_iIdx = iIndex;
                            mp.m_iRound = iRounds;
                            // This only raises the maximum: rounds 1, 3, 2 read in that order
                            // leave it at 3.
                            if (m_iMaxRound < iRounds)
                                m_iMaxRound = iRounds;
                            mp.m_Progress = strProgress;
                            mp.m_iProcressCode = iProgressCode;
                            // 액션 입력
                            byTarget = 1;
                            // Indexes of the actions UpdateMapCondition runs, in this order, when
                            // the condition is met. If none are listed, meeting the condition only
                            // sets its executed flag.
                            tempStr = "action" + byTarget;
                            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                mp.mvActionIndex.Add(int.Parse(attr[tempStr].Value));
                                tempStr = "action" + (++byTarget);
                            }

                            // 조건 만족 입력
                            byTarget = 1;
                            // Prerequisite conditions read by FirstCondition. The list stays null
                            // when first_condi1 is absent, which FirstCondition treats as having
                            // no prerequisites.
                            tempStr = "first_condi" + byTarget;
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                mp.m_lstFirstCondi = new List<int>();
                                while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                {
                                    mp.m_lstFirstCondi.Add(int.Parse(attr[tempStr].Value));
                                    tempStr = "first_condi" + (++byTarget);
                                }
                            }
                        }
                        break;
                    }
                case "action":
                    {
                        XmlNodeList subNodes = nodes[depth].ChildNodes;
                        XmlAttributeCollection attr = null;
                        string tempStr = string.Empty;

                        for (int i = 0; i < subNodes.Count; i++)
                        {
                            attr = subNodes[i].Attributes;

                            // 필수 값
                            tempStr = "index";
                            if (attr[tempStr] == null || attr[tempStr].Value==string.Empty)
                                continue;

                            // 필수 값
                            int iIndex = 0;
                            short byAction = 0;
                            // Unlike the condition section, every series list here is allocated up
                            // front, so an absent series gives an empty list, never null.
                            List<int> lstTarget = new List<int>();
                            List<int> lstSkill = new List<int>();
                            List<stMonsterSkill.e_Stats> lstStats = new List<stMonsterSkill.e_Stats>();
                            float fValue = 0;
                            List<string> lstPlace = new List<string>();
                            List<int> lstItem = new List<int>();
                            float fGetSec = 0;
                            stMapRegen.e_RegenType eRegenType = stMapRegen.e_RegenType.reSpawn;
                            float fRegenDelay = 0;
                            float fRegenTime = 0;

                            int iInfinityCount = 0;
                            int iInfinityStart = 0;
                            int iInfinityMult = 0;
                            float fInfinityAttack = 0;
                            float fInfinityHP = 0;
                            List<string> lstChangeBGM = new List<string>();

                            bool bIsKeep = false;
                            List<int> lstWave = new List<int>();

                            CMapAction.e_AndOr byAndOr = CMapAction.e_AndOr.and;

                            // 필수
                            tempStr = "index";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iIndex = int.Parse(attr[tempStr].Value);

                            tempStr = "keep";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                bIsKeep = (byte.Parse(attr[tempStr].Value) == 1) && true;

                            // 필수
                            tempStr = "action";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                byAction = short.Parse(attr[tempStr].Value);

                            tempStr = "수치";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                fValue = float.Parse(attr[tempStr].Value);

                            tempStr = "획득확률";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                fGetSec = float.Parse(attr[tempStr].Value);
                            
                            tempStr = "리젠타입";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                eRegenType = (stMapRegen.e_RegenType)byte.Parse(attr[tempStr].Value);

                            tempStr = "리젠선딜레이";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                fRegenDelay = float.Parse(attr[tempStr].Value);

                            tempStr = "리젠시간";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                fRegenTime = float.Parse(attr[tempStr].Value);
                            
                            tempStr = "infinityCount";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iInfinityCount = int.Parse(attr[tempStr].Value);
                            
                            // Without and_or the action combines its gating conditions with and.
                            tempStr = "and_or";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                byAndOr = (CMapAction.e_AndOr)byte.Parse(attr[tempStr].Value);
                            
                            tempStr = "infinityStart";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iInfinityStart = int.Parse(attr[tempStr].Value);
                            
                            tempStr = "infinityMult";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                iInfinityMult = int.Parse(attr[tempStr].Value);
                            
                            tempStr = "infinityAttack";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                fInfinityAttack = float.Parse(attr[tempStr].Value);
                            
                            tempStr = "infinityHP";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                fInfinityHP = float.Parse(attr[tempStr].Value);


                            // Seven series follow, each read with the same stop-at-first-gap rule:
                            // 대상, 스킬, 스탯, 위치, 아이템, wave and bgm.
                            byte byLoop = 1;
                            tempStr = "대상" + byLoop;
                            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                lstTarget.Add(int.Parse(attr[tempStr].Value));
                                tempStr = "대상" + (++byLoop);
                            }

                            byLoop = 1;
                            tempStr = "스킬" + byLoop;
                            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                lstSkill.Add(int.Parse(attr[tempStr].Value));
                                tempStr = "스킬" + (++byLoop);
                            }

                            byLoop = 1;
                            tempStr = "스탯" + byLoop;
                            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                // 스탯 values are parsed as byte before the enum cast, so only 0 to
                                // 255 are accepted.
                                lstStats.Add((stMonsterSkill.e_Stats)((int)byte.Parse(attr[tempStr].Value)));
                                tempStr = "스탯" + (++byLoop);
                            }

                            byLoop = 1;
                            tempStr = "위치" + byLoop;
                            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                lstPlace.Add(attr[tempStr].Value);
                                tempStr = "위치" + (++byLoop);
                            }

                            byLoop = 1;
                            tempStr = "아이템" + byLoop;
                            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                lstItem.Add(int.Parse(attr[tempStr].Value));
                                tempStr = "아이템" + (++byLoop);
                            }

                            byLoop = 1;
                            tempStr = "wave" + byLoop;
                            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                lstWave.Add(int.Parse(attr[tempStr].Value));
                                tempStr = "wave" + (++byLoop);
                            }

                            byLoop = 1;
                            tempStr = "bgm" + byLoop;
                            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            {
                                lstChangeBGM.Add(attr[tempStr].Value);
                                tempStr = "bgm" + (++byLoop);
                            }
                            CMapAction mp = null;
                            // The action code picks the subclass, and a code with no case leaves
                            // mp null.
                            switch ((CMapAction.e_Action)byAction)
                            {
                                case CMapAction.e_Action.win:
                                    mp = new CMapActWin();
                                    break;
                                case CMapAction.e_Action.lose:
                                    mp = new CMapActLose();
                                    break;
                                case CMapAction.e_Action.createMonster:
                                    mp = new CMapActCreateMonster(lstTarget, lstPlace, lstItem, fGetSec, eRegenType, fRegenDelay, fRegenTime);
                                    break;
                                case CMapAction.e_Action.destroyMonster:
                                    mp = new CMapActDestroyMonster(lstTarget);
                                    break;
                                // The first listed wave becomes this row's own action. Every other
                                // listed wave that differs from the first gets an extra action
                                // under a key from m_nFirstActionKey, and that key is recorded in
                                // m_listActionIdx. For wave1=5, wave2=7, wave3=5, wave4=9, the
                                // row's action invokes wave 5, and on a first load the extra
                                // actions for 7 and 9 take int.MaxValue and int.MaxValue - 1. Only
                                // equality with the first wave is tested, so a second 7 would get
                                // a second extra action.
                                case CMapAction.e_Action.waveInvoke:
                                    {
                                        CMapActWaveInvoke act = new CMapActWaveInvoke(lstWave[0]);
                                        mp = act;

                                        for (int n = 0; n < lstWave.Count; n++)
                                        {
                                            if (lstWave[0] == lstWave[n])
                                                continue;

                                            CMapActWaveInvoke addAct = new CMapActWaveInvoke(lstWave[n]);

                                            CMapManager mapMgr = (CMapManager)Manager(EManagerID.MI_MAP_MANAGER);
                                            // Steps the key down until AddMapAction accepts it.
                                            // The accepted key is left in m_nFirstActionKey, so
                                            // the next extra action starts its search there. Extra
                                            // actions get no condition, keep or and_or settings;
                                            // only the row's own action receives those below.
                                            while (!mapMgr.AddMapAction(m_nFirstActionKey, addAct))
                                            {
                                                m_nFirstActionKey--;
                                            }

                                            act.m_listActionIdx.Add(m_nFirstActionKey);
                                        }

                                        break;
                                    }
                                case CMapAction.e_Action.waveStop:
                                    {
                                        // Same scheme as waveInvoke, except the extra keys are
                                        // recorded in m_listStopIdx.
                                        CMapActWaveStop act = new CMapActWaveStop(lstWave[0]);
                                        mp = act;

                                        for (int n = 0; n < lstWave.Count; n++)
                                        {
                                            if (lstWave[0] == lstWave[n])
                                                continue;

                                            CMapActWaveStop addAct = new CMapActWaveStop(lstWave[n]);

                                            CMapManager mapMgr = (CMapManager)Manager(EManagerID.MI_MAP_MANAGER);
                                            while (!mapMgr.AddMapAction(m_nFirstActionKey, addAct))
                                            {
                                                m_nFirstActionKey--;
                                            }

                                            act.m_listStopIdx.Add(m_nFirstActionKey);
                                        }
                                        break;
                                    }
                                case CMapAction.e_Action.skillMonster:
                                    mp = new CMapActSkillMonster(lstTarget, lstSkill);
                                    break;
                                case CMapAction.e_Action.pvpResult:
                                    mp = new CMapActPVPResult();
                                    break;
                                case CMapAction.e_Action.changeStats:
                                    mp = new CMapActChangeStats(lstTarget, lstStats, fValue);
                                    break;
                                case CMapAction.e_Action.nextRound:
                                    mp = new CMapActNextRound();
                                    break;
                                case CMapAction.e_Action.bgmOn:
                                    mp = new CMapActBGMOn(lstChangeBGM);
                                    break;
                                case CMapAction.e_Action.bgmOff:
                                    mp = new CMapActBGMOff();
                                    break;
                                case CMapAction.e_Action.infinityWaveInvoke:
                                    {
                                        // Only wave1 and wave2 are used, as first and last; a
                                        // missing one stays 0 and wave3 onward is ignored.
                                        // wave1=10, wave2=20 passes 10 and 20, while wave1=10
                                        // alone passes 10 and 0.
                                        int iFirst = 0;
                                        int iLast = 0;
                                        if (0 < lstWave.Count)
                                        {
                                            iFirst = lstWave[0];
                                        }
                                        if (1 < lstWave.Count)
                                        {
                                            iLast = lstWave[1];
                                        }

                                        mp = new CMapActInfinityWaveInvoke(iFirst, iLast, iInfinityCount, iInfinityStart, iInfinityMult, lstChangeBGM, fInfinityAttack, fInfinityHP);
                                        break;
                                    }
                            }

                            // AddMapAction ignores a duplicate index, and the first action with
                            // that index is kept. The attribute setup below still runs on the
                            // discarded object. An unknown action code leaves mp null, and
                            // then no action is added.
                            if (mp != null)
                                AddMapAction(iIndex, mp);

                            // 조건 입력
                            if(mp != null) {
	                            // These writes reach the stored action, because AddMapAction
	                            // stores the same object that mp refers to.
	                            mp.m_eAndOr = byAndOr;
	                            mp.m_bIsKeep = bIsKeep;

	                            byLoop = 1;
                            	// The listed conditions gate the action in UpdateMapCondition once
                            	// there are two or more of them, combined by m_eAndOr.
                            	tempStr = "condition" + byLoop;
                            	while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                            	{
                                	mp.m_lstCondition.Add(int.Parse(attr[tempStr].Value));
                                	tempStr = "condition" + (++byLoop);
                            	}
                        	}
                        }
                        break;
                    }
                case "regen":
                    {
                        XmlNodeList subNodes = nodes[depth].ChildNodes;
                        XmlAttributeCollection attr = null;
                        string tempStr = string.Empty;
                        // All regen rows are collected before any chain is built, so heads are
                        // known before points are appended to them, whatever their order in the
                        // file.
                        List<stMapRegen> lstRegen = new List<stMapRegen>();

                        for (int i = 0; i < subNodes.Count; i++)
                        {
                            attr = subNodes[i].Attributes;

                            // 필수 값
                            tempStr = "index";
                            if (attr[tempStr] == null || attr[tempStr].Value==string.Empty)
                                continue;

                            // A field without an attribute keeps the value a new stMapRegen starts
                            // with.
                            stMapRegen mr = new stMapRegen();

                            tempStr = "index";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.regenId = attr[tempStr].Value;

                            tempStr = "child";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.m_strChildRegen = attr[tempStr].Value;

                            tempStr = "이동AI";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.moveAI = (stMapRegen.e_MoveAI)byte.Parse(attr[tempStr].Value);

                            // pos_x, pos_z and pos_y may each be omitted on their own, and an
                            // omitted axis keeps its starting value.
                            tempStr = "pos_x";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.position.x = float.Parse(attr[tempStr].Value);

                            tempStr = "pos_z";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.position.z = float.Parse(attr[tempStr].Value);

                            tempStr = "pos_y";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.position.y = float.Parse(attr[tempStr].Value);

                            // range
                            tempStr = "범위";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.regenRange = float.Parse(attr[tempStr].Value);
                            
                            tempStr = "배회범위m";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.m_fWanderingRange = float.Parse(attr[tempStr].Value);

                            tempStr = "path_action";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.pathAction = (stMapRegen.e_PathAction)byte.Parse(attr[tempStr].Value);

                            tempStr = "p_action_time";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.actionTime = float.Parse(attr[tempStr].Value);

                            tempStr = "re_target_time";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.m_fReTargetTime = float.Parse(attr[tempStr].Value);

                            tempStr = "path이동AI";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.changeMoveAI = (stMapRegen.e_MoveAI)byte.Parse(attr[tempStr].Value);

                            tempStr = "re_target";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.m_strReTarget = attr[tempStr].Value;

                            tempStr = "skill_index";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.m_iUseSkill = int.Parse(attr[tempStr].Value);

                            tempStr = "rotation_x";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.m_vRotation.x = float.Parse(attr[tempStr].Value);

                            tempStr = "rotation_y";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.m_vRotation.y = float.Parse(attr[tempStr].Value);

                            tempStr = "rotation_z";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.m_vRotation.z = float.Parse(attr[tempStr].Value);
                            
                            tempStr = "regen_effect";
                            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
                                mr.m_sRegenEffect = attr[tempStr].Value;
                            
                            // regenId is non-empty here because rows with an empty index were
                            // skipped above. An id that starts with lowercase 'w' is flagged as a
                            // wave point.
                            if(mr.regenId[0] == 'w') {
                            	mr.m_isWave = true;
                            }
                            
                            lstRegen.Add(mr);
                        }

                        // First pass: a point heads its own chain when its parsed id divided by
                        // 1000 is 0 or less, or when it names a child. Heads are moved into
                        // m_dicRegen under their regenId and removed from lstRegen. i is not
                        // advanced after RemoveAt, because the next point slides into slot i. With
                        // parsed ids 5, 2001 (child 2002) and 2002, points 5 and 2001 become heads
                        // and 2002 stays.
                        for (int i = 0; i < lstRegen.Count; )
                        {
                            int iIndex = CDefine.ParseIntRemoveW(lstRegen[i].regenId);
                            int iChild = CDefine.ParseIntRemoveW(lstRegen[i].m_strChildRegen);
                            
                            if (iIndex/1000<=0 || iChild != 0)
                            {
                                List<stMapRegen> lstMapRegenTemp = new List<stMapRegen>();
                                lstMapRegenTemp.Add(lstRegen[i]);
                                m_dicRegen.Add(lstRegen[i].regenId, lstMapRegenTemp);
                                lstRegen.RemoveAt(i);
                                continue;
                            }

                            i++;
                        }

                        // Second pass: each remaining point is appended to every chain whose head
                        // names it as child, and to every chain whose last point has a parsed id
                        // one lower and the same wave flag. In the example, 2002 joins the 2001
                        // chain through the child link, and a later 2003 would join through the id
                        // step. Points are visited in file order, so the step rule needs the
                        // previous number appended first. A point that matches no chain is
                        // dropped.
                        for (int i = 0; i < lstRegen.Count; i++)
                        {
                            int iIndex = CDefine.ParseIntRemoveW(lstRegen[i].m_strChildRegen);
                            if (iIndex == 0)
                            {
                                foreach (string str in m_dicRegen.Keys)
                                {
                                    bool bIsExcute = false;
                                    List<stMapRegen> lstMapRegenTemp = m_dicRegen[str];

                                    // This is a string comparison, so the head's child text must
                                    // match the point's index text exactly.
                                    if (lstMapRegenTemp[0].m_strChildRegen == lstRegen[i].regenId)
                                        bIsExcute = true;

                                    int iCheckPre = CDefine.ParseIntRemoveW(lstMapRegenTemp[lstMapRegenTemp.Count - 1].regenId);
                                    int iCheckNow = CDefine.ParseIntRemoveW(lstRegen[i].regenId);
                                    
                                    if (iCheckPre == iCheckNow - 1)
                                    {
                                        if (lstMapRegenTemp[lstMapRegenTemp.Count - 1].m_isWave == lstRegen[i].m_isWave)
                                        {
                                            bIsExcute = true;
                                        }
                                    }

                                    if (bIsExcute)
                                        lstMapRegenTemp.Add(lstRegen[i]);
                                }
                            }
                        }

                        break;
                    }
            }
        }

        // RemoveAll empties the caller's document, so it cannot be parsed again afterwards.
        xmlDoc.RemoveAll();
        xmlDoc = null;
    }
    
    /// <summary>
    /// Reads "wave" rows into stWaveInfo records keyed by wave_index and ignores other root
    /// children. Nothing is reset first, so a second call keeps the earlier records and logs each
    /// repeated index.
    /// </summary>
    void LoadWaveTable(XmlDocument xmlDoc)
    {
        XmlElement root = xmlDoc.DocumentElement;
        XmlNodeList nodes = root.ChildNodes;

        for (int depth = 0; depth < nodes.Count; depth++)
        {
        	string type = nodes[depth].Name;
        	switch(type)
        	{
        		case "wave":
        			{
				        XmlNodeList subNodes = nodes[depth].ChildNodes;
				        XmlAttributeCollection attr = null;
				        string tempStr = string.Empty;
				
				        for (int i = 0; i < subNodes.Count; i++)
				        {
				            attr = subNodes[i].Attributes;
				
				            tempStr = "wave_index";
				            if (attr[tempStr] == null || attr[tempStr].Value==string.Empty)
				                continue;
				
				            // 몬스터 웨이브
				            stWaveInfo info = new stWaveInfo();
				            // Both lists are created for every record, so a wave with no regen_ or
				            // mon attributes has empty lists, not null.
				            info.m_lstRegen = new List<string>();
				            info.m_lstMonster = new List<int>();
				
				            tempStr = "wave_index";
				            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty) {
				                info.m_iIndex = int.Parse(attr[tempStr].Value);
				            }
				
				            tempStr = "random_place";
				            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
				                info.m_eRandomPlace = (stWaveInfo.e_RandomPlace)(byte.Parse(attr[tempStr].Value));
				
				            tempStr = "count";
				            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
				                info.m_byRegenCount = byte.Parse(attr[tempStr].Value);
				
				            tempStr = "first_delay";
				            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
				                info.m_fFirstRegenTime = float.Parse(attr[tempStr].Value);
				
				            tempStr = "regen_delay";
				            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
				                info.m_fNextRegenTime = float.Parse(attr[tempStr].Value);
				
				            tempStr = "remove_mon";
				            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
				                info.m_eRemoveMonster = (stWaveInfo.e_RemoveMonster)(byte.Parse(attr[tempStr].Value));
				
				            tempStr = "wave_count";
				            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
				                info.m_wWaveCount = ushort.Parse(attr[tempStr].Value);
				            
				            tempStr = "spin";
				            if (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
				                info.m_bySpin = byte.Parse(attr[tempStr].Value);
				
				            // This series has an underscore (regen_1, regen_2, ...), while the
				            // monster series below has none (mon1, mon2, ...).
				            byte byLoop = 1;
				            tempStr = "regen_" + byLoop;
				            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
				            {
				                info.m_lstRegen.Add(attr[tempStr].Value);
				                tempStr = "regen_" + (++byLoop);
				            }
				
				            byLoop = 1;
				            tempStr = "mon" + byLoop;
				            while (attr[tempStr] != null && attr[tempStr].Value!=string.Empty)
				            {
				                info.m_lstMonster.Add(int.Parse(attr[tempStr].Value));
				                tempStr = "mon" + (++byLoop);
				            }
				
				            // The first record with an index wins, and later duplicates are only
				            // logged.
				            if (!m_dicWaveInfo.ContainsKey(info.m_iIndex))
				            {
				                m_dicWaveInfo.Add(info.m_iIndex, info);
				            }
				            else
				            {
				                CDefine.DebugLog("m_dicWaveInfo 중복:" + info.m_iIndex);
				            }
				        }
				        
				        break;
				    }
			    default:
			    	break;
			}
        }
        
        xmlDoc.RemoveAll();
        xmlDoc = null;
    }

    /// <summary>
    /// Estimates which monster prefabs the round-1 rules can put on the field, and how many at
    /// once. The createMonster and waveInvoke actions of every condition of round 1 or lower are
    /// scanned. dicMonster keeps, per prefab, the largest count any single action or wave needs,
    /// not a sum. Every card index met goes into lstDoneAction, whose skills
    /// CalcCountPreSpawnMonster then searches for further waves, transformations and after-effects.
    /// </summary>
    public void CalcCountPreMonster(ref Dictionary<string, int> dicPreMonster, ref Dictionary<string, int> dicMonster, ref List<int> lstDoneAction)
    {
        List<int> lstPreMonster = new List<int>();
        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);

        CMapAction mapAction = null;
        lstDoneAction.Add(1);

        CMapCondition mapCondition = null;
        foreach (int cond in m_dicCondition.Keys)
        {
            mapCondition = m_dicCondition[cond];
            if (mapCondition == null)
                continue;

            // Round 0 and round 1 conditions are both included; later rounds are not.
            if (mapCondition.m_iRound <= 1) { 
	            // 액션 실행
	            for (int iAction = 0; iAction < mapCondition.mvActionIndex.Count; iAction++)
	            {
	                if (!m_dicAction.ContainsKey(mapCondition.mvActionIndex[iAction]))
	                {
	                    CDefine.DebugLog("error pMapCondition.lstPlayAction[iAction]:" + mapCondition.mvActionIndex[iAction]);
	                    continue;
	                }
	                
	                mapAction = m_dicAction[mapCondition.mvActionIndex[iAction]];
	                
	                if(mapAction == null)
	                	continue;

	                if (mapAction.m_eAction == CMapAction.e_Action.createMonster)
	                {
	                    CMapActCreateMonster cm = (CMapActCreateMonster)mapAction;
	
	                    // Counts targets per prefab within this one action: targets 101, 101 and
	                    // 102 that share one prefab give a count of 3 for it.
	                    Dictionary<string, int> dicTemp = new Dictionary<string, int>();
	                    for (int f = 0; f < cm.m_lstTargetMonster.Count; f++)
	                    {
	                        if (!lstDoneAction.Exists(delegate(int s) { return cm.m_lstTargetMonster[f] == s; }))
	                            lstDoneAction.Add(cm.m_lstTargetMonster[f]);
	
	                        stCardInfo info = cardControl.GetCardInfo(cm.m_lstTargetMonster[f]);
	                        if (!dicTemp.ContainsKey(info.prefab))
	                        {
	                            dicTemp.Add(info.prefab, 1);
	                        }
	                        else
	                        {
	                            dicTemp[info.prefab]++;
	                        }
	                    }
	
	                    // Merges by maximum: if one action needs 2 of a prefab and another needs
	                    // 3, the result is 3, not 5.
	                    foreach (string str in dicTemp.Keys)
	                    {
	                        if (!dicMonster.ContainsKey(str))
	                        {
	                            dicMonster.Add(str, dicTemp[str]);
	                        }
	                        else if (dicMonster[str] < dicTemp[str])
	                        {
	                            dicMonster[str] = dicTemp[str];
	                        }
	                    }
	                }
	                else if (mapAction.m_eAction == CMapAction.e_Action.waveInvoke)
	                {
	                    // Only the wave held in m_iActionWave is counted here. lstPreMonster
	                    // records visited waves, so each wave is counted once.
	                    CMapActWaveInvoke cwi = (CMapActWaveInvoke)mapAction;
	                    CalcCountPreWaveMonster(ref dicMonster, ref lstDoneAction, ref lstPreMonster, cwi.m_iActionWave);
	                }
	            }
            }
        }

        CalcCountPreSpawnMonster(ref dicPreMonster, ref dicMonster, ref lstDoneAction, ref lstPreMonster);
    }

    /// <summary>
    /// Adds one wave's monsters to dicMonster. The wave is marked visited before any other check,
    /// so a missing or empty wave is not looked up again either.
    /// </summary>
    void CalcCountPreWaveMonster(ref Dictionary<string, int> dicMonster, ref List<int> lstDoneAction, ref List<int> lstPreMonster, int iWaveIndex)
    {
        int iWaveIdx = iWaveIndex;

        if (lstPreMonster.Exists(delegate(int i) { return iWaveIdx == i; }))
            return;

        lstPreMonster.Add(iWaveIdx);

        // Nothing is added for a wave index absent from the table, a record with index 0, no
        // monsters, or a regen count of 0.
        if (!m_dicWaveInfo.ContainsKey(iWaveIdx))
            return;

        stWaveInfo info = m_dicWaveInfo[iWaveIdx];

        if (info.m_iIndex == 0)
            return;

        if (info.m_lstMonster == null)
            return;

        if (info.m_lstMonster.Count == 0)
            return;

        if (info.m_byRegenCount == 0)
            return;

        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        // The regen count is split by integer division. A count of 10 over 3 monsters gives 3
        // each. A count of 2 over 3 monsters gives 0 each, which still adds the prefab with a
        // count of 0.
        int iCountPer = info.m_byRegenCount / info.m_lstMonster.Count;

        Dictionary<string, int> dicTemp = new Dictionary<string, int>();
        for (int f = 0; f < info.m_lstMonster.Count; f++)
        {
            if (!lstDoneAction.Exists(delegate(int s) { return info.m_lstMonster[f] == s; }))
                lstDoneAction.Add(info.m_lstMonster[f]);

            stCardInfo cardInfo = cardControl.GetCardInfo(info.m_lstMonster[f]);
            // When two monsters share a prefab, the prefab gets a single share, not two.
            if (!dicTemp.ContainsKey(cardInfo.prefab))
            {
                dicTemp.Add(cardInfo.prefab, iCountPer);
            }
        }

        // Merged by maximum, as in CalcCountPreMonster.
        foreach (string str in dicTemp.Keys)
        {
            if (!dicMonster.ContainsKey(str))
            {
                dicMonster.Add(str, dicTemp[str]);
            }
            else if (dicMonster[str] < dicTemp[str])
            {
                dicMonster[str] = dicTemp[str];
            }
        }
    }

    /// <summary>
    /// Records one preloaded instance for the card that owns the after-effect skill. The count is
    /// set to 1, never summed.
    /// </summary>
    void CalcCountPreAfterEffect(ref Dictionary<string, int> dicPreMonster, ref List<int> lstDoneAction, int iCardInfo)
    {
        int iCard = iCardInfo;        
        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stCardInfo cardInfo = cardControl.GetCardInfo(iCard);

        if (!lstDoneAction.Exists(delegate(int i) { return iCard == i; }))
            lstDoneAction.Add(iCard);

        if (!dicPreMonster.ContainsKey(cardInfo.prefab))
            dicPreMonster.Add(cardInfo.prefab, 1);
        else
            dicPreMonster[cardInfo.prefab] = 1;
    }

    /// <summary>
    /// Adds one instance of the transformation target's prefab per call, so two metamorphosis
    /// skills into the same card count 2.
    /// </summary>
    void CalcCountPreMetaMonster(ref Dictionary<string, int> dicMonster, ref List<int> lstDoneAction, int iCardInfo)
    {
        int iCard = iCardInfo;
        
        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stCardInfo cardInfo = cardControl.GetCardInfo(iCard);

        if (!lstDoneAction.Exists(delegate(int i) { return iCard == i; }))
            lstDoneAction.Add(iCard);

        if (!dicMonster.ContainsKey(cardInfo.prefab))
            dicMonster.Add(cardInfo.prefab, 1);
        else
            dicMonster[cardInfo.prefab]++;
    }

    /// <summary>
    /// Walks the skill sets of every card collected so far. The loop bound comes from a snapshot,
    /// so cards that waves or transformations add during this walk are not scanned themselves. Set
    /// numbers 0 to 98 are read until one has nIndex 0. Each active, hit and HP skill index, plus
    /// the Delay, NextChange and unbeatable skills, goes to CalcCountPreMonsterSkill.
    /// </summary>
    void CalcCountPreSpawnMonster(ref Dictionary<string, int> dicPreMonster, ref Dictionary<string, int> dicMonster, ref List<int> lstDoneAction, ref List<int> lstPreMonster)
    {
        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        List<int> lstTemp = new List<int>();
        for (int i = 0; i < lstDoneAction.Count; i++)
            lstTemp.Add(lstDoneAction[i]);

        for (int i = 0; i < lstTemp.Count; i++)
        {
            stCardInfo cardTest = cardControl.GetCardInfo(lstDoneAction[i]);

            // A Card_index of 0 means the lookup gave no card, and such entries are skipped.
            if (cardTest.Card_index == 0)
                continue;

            for (int n = 0; n < 99; n++)
            {
                stMonsterSkillSet set = cardControl.GetMonsterSkillSet(cardTest.Card_index, n);

                if (set.nIndex == 0)
                    break;

                if(set.ActiveSkills != null)
                {
                    for(int j = 0; j< set.ActiveSkills.Count; j++)
                    {
                        if(set.ActiveSkills[j].indexs != null)
                        {
                            for (int m = 0; m < set.ActiveSkills[j].indexs.Count; m++)
                            {
                                CalcCountPreMonsterSkill(cardTest.Card_index, ref dicPreMonster, ref dicMonster, ref lstDoneAction, ref lstPreMonster, set.ActiveSkills[j].indexs[m]);
                            }
                        }
                    }
                }

                if(set.HitSkills != null)
                {
                    for(int j = 0; j < set.HitSkills.Count; j++)
                    {
                        CalcCountPreMonsterSkill(cardTest.Card_index, ref dicPreMonster, ref dicMonster, ref lstDoneAction, ref lstPreMonster, set.HitSkills[j]);
                    }
                }

                if(set.HPSkills != null)
                {
                    for(int j = 0; j < set.HPSkills.Count; j++)
                    {
                        CalcCountPreMonsterSkill(cardTest.Card_index, ref dicPreMonster, ref dicMonster, ref lstDoneAction, ref lstPreMonster, set.HPSkills[j].index);
                    }
                }

                CalcCountPreMonsterSkill(cardTest.Card_index, ref dicPreMonster, ref dicMonster, ref lstDoneAction, ref lstPreMonster, set.Delay);
                CalcCountPreMonsterSkill(cardTest.Card_index, ref dicPreMonster, ref dicMonster, ref lstDoneAction, ref lstPreMonster, set.NextChange);
                CalcCountPreMonsterSkill(cardTest.Card_index, ref dicPreMonster, ref dicMonster, ref lstDoneAction, ref lstPreMonster, set.unbeatable);

            }
        }
    }

    /// <summary>
    /// Inspects one skill and its direct child only; a grandchild skill is not followed. A skill
    /// whose nCode is 0 ends the check at that level.
    /// </summary>
    void CalcCountPreMonsterSkill(int iCardNum, ref Dictionary<string, int> dicPreMonster, ref Dictionary<string, int> dicMonster, ref List<int> lstDoneAction, ref List<int> lstPreMonster, int iSkillIndex)
    {
        CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
        stMonsterSkill skill = cardControl.GetMonsterSkill(iSkillIndex);

        if (skill.nCode == 0)
            return;

        // waveInvoke skills add their summoned waves, metamorphosis adds its target card, and
        // afterEffectOn marks the owner card iCardNum in dicPreMonster.
        if(skill.Type == stMonsterSkill.e_Type.waveInvoke)
        {
            if (skill.summon_wave_index != null)
            {
                foreach(int wave in skill.summon_wave_index)
                {
                    CalcCountPreWaveMonster(ref dicMonster, ref lstDoneAction, ref lstPreMonster, wave);
                }
            }
        }
        else if(skill.Type == stMonsterSkill.e_Type.metamorphosis)
        {
            CalcCountPreMetaMonster(ref dicMonster, ref lstDoneAction, skill.transformation_target_index);
        }
        else if(skill.Type == stMonsterSkill.e_Type.afterEffectOn)
        {
            CalcCountPreAfterEffect(ref dicPreMonster, ref lstDoneAction, iCardNum);

        }

        // The child gets the same three-way handling as the parent.
        skill = cardControl.GetMonsterSkill(skill.child);
        if (skill.nCode == 0)
            return;

        if (skill.Type == stMonsterSkill.e_Type.waveInvoke)
        {
            if (skill.summon_wave_index != null)
            {
                foreach (int wave in skill.summon_wave_index)
                {
                    CalcCountPreWaveMonster(ref dicMonster, ref lstDoneAction, ref lstPreMonster, wave);
                }
            }
        }
        else if (skill.Type == stMonsterSkill.e_Type.metamorphosis)
        {
            CalcCountPreMetaMonster(ref dicMonster, ref lstDoneAction, skill.transformation_target_index);
        }
        else if (skill.Type == stMonsterSkill.e_Type.afterEffectOn)
        {
            CalcCountPreAfterEffect(ref dicPreMonster, ref lstDoneAction, iCardNum);
        }
    }

    /// <summary>
    /// Preloads dicMonster[prefab] instances of each prefab. It then preloads three effect prefabs
    /// as many times as the largest single count, and finally the dicPreMonster entries. With
    /// dicMonster {A:2, B:4} this makes 6 monster preloads and 12 effect preloads.
    /// </summary>
    public void LoadPreMonster(Dictionary<string, int> dicPreMonster, Dictionary<string, int> dicMonster)
    {
        // The visual manager is looked up under the MI_START_INIT id and cast.
        CVisualManager visMgr = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        GameObject goModelPlayer = GameObject.Find("ModelPlayer");
        int maxCount = 0;
        int i = 0, W = 0;
        // maxCount is raised inside the inner loop, so a prefab with a count of 0 never raises it.
        foreach (string str in dicMonster.Keys)
        {
            for (i = 0; i < dicMonster[str]; i++)
            {
                if (maxCount < dicMonster[str])
                {
                    maxCount = dicMonster[str];
                }
                
                visMgr.PreLoadVisual(str, goModelPlayer, true, false);
            }
        }

        for (W = 0; W < maxCount; W++)
        {
            // 판별하는 적 개수만큼 부활 이팩트를 로드해 둔다
            visMgr.PreLoadVisual("Prefabs/FX/Resurrection", goModelPlayer, false, false);
            visMgr.PreLoadVisual("Prefabs/UI/danger_mark", goModelPlayer, false, false);
            visMgr.PreLoadVisual("Prefabs/UI/danger_mark02", goModelPlayer, false, false);
        }
        
        // dicPreMonster entries are preloaded with the last flag true, unlike the calls above.
        foreach (string str in dicPreMonster.Keys)
        {
            for (i = 0; i < dicPreMonster[str]; i++)
            {
                visMgr.PreLoadVisual(str, goModelPlayer, true, true);
            }
        }
    }

    /// <summary>
    /// The state is checked here and again in UpdateEventState; only the playing state does any
    /// work.
    /// </summary>
    public override void Update()
    {
        if (CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_PLAYING)
            UpdateEventState();
    }

    // 맵 체크
    bool FirstCondition(CMapCondition cond)
    {
        // Returns true when there are no prerequisites. A prerequisite index missing from
        // m_dicCondition, or mapped to null, is ignored. The first prerequisite not yet executed
        // makes the result false: for first_condi 3 and 4, with only 3 executed, the result is
        // false.
        if (cond.m_lstFirstCondi == null)
            return true;

        CMapCondition mapCondition;
        bool bIsFirst = true;
        foreach (int i in cond.m_lstFirstCondi)
        {
            if (m_dicCondition.ContainsKey(i))
            {
                mapCondition = m_dicCondition[i];
                if (mapCondition == null)
                	continue;

                if (!mapCondition.m_bIsExcute)
                {
                    bIsFirst = false;
                    break;
                }
            }
        }

        return bIsFirst;
    }

    /// <summary>
    /// One evaluation pass. A condition is tested only when it belongs to the current round
    /// (infinity conditions in any round), has not fired yet, and its prerequisites have fired.
    /// When Condition returns true, the condition is marked executed, so it fires only once until
    /// something resets the flag. Its actions then run in list order. A final loop reruns keep
    /// actions that are not yet done.
    /// </summary>
    void UpdateMapCondition()
    {
        CGameMain gameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);

        CMapCondition mapCondition = null;
        CMapAction mapAction = null;
        foreach (int key in m_dicCondition.Keys)
        {
            mapCondition = m_dicCondition[key];
            if (mapCondition == null)
                continue;

            // Infinity conditions skip the round filter; all others must match m_iRound exactly.
            if (mapCondition.m_iRound != m_iRound && mapCondition.Condition_ != CMapCondition.e_Condition.infinity)
                continue;

            if (mapCondition.m_bIsExcute)
                continue;

            if (!FirstCondition(mapCondition))
                continue;

			// Condition is asked only after the cheaper filters above have passed.
			if (mapCondition.Condition(gameMain))
            {
                mapCondition.m_bIsExcute = true;

                // An infinity condition creates the final-shoot and next-round triggers instead of
                // running its action list, and stops the scan of further conditions. The keep loop
                // below still runs.
                if (mapCondition.Condition_ == CMapCondition.e_Condition.infinity)
                {
                    PlayFinalShoot();
                    break;
                }
                else
                {
                    foreach (int i in mapCondition.mvActionIndex)
                    {
                        if (m_dicAction.ContainsKey(i))
                        {
                            mapAction = m_dicAction[i];

                            if (mapAction == null)
                                continue;

                            // 2개 이상 조건일 경우 체크
                            bool bAllSucess = true;
                            // With zero or one gating condition, the action runs whenever a
                            // condition that lists it fires.
                            if (2 <= mapAction.m_lstCondition.Count)
                            {
                                CMapCondition temp = null;
                                switch (mapAction.m_eAndOr)
                                {
                                    // And: every listed condition that exists must have fired,
                                    // while an index missing from m_dicCondition does not block.
                                    // For [3, 4] with only 3 fired, the action waits.
                                    case CMapAction.e_AndOr.and:
                                        for (int n = 0; n < mapAction.m_lstCondition.Count; n++)
                                        {
                                            if (m_dicCondition.ContainsKey(mapAction.m_lstCondition[n]))
                                            {
                                                temp = m_dicCondition[mapAction.m_lstCondition[n]];
                                                if (!temp.m_bIsExcute)
                                                {
                                                    bAllSucess = false;
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                    // Or: one existing, fired condition is enough, and missing
                                    // indexes count as not fired. For [3, 4] with only 3 fired,
                                    // the action runs.
                                    case CMapAction.e_AndOr.or:
                                        bool bOrCond = false;
                                        for (int n = 0; n < mapAction.m_lstCondition.Count; n++)
                                        {
                                            if (m_dicCondition.ContainsKey(mapAction.m_lstCondition[n]))
                                            {
                                                temp = m_dicCondition[mapAction.m_lstCondition[n]];
                                                if (temp.m_bIsExcute)
                                                {
                                                    bOrCond = true;
                                                    break;
                                                }
                                            }
                                        }

                                        bAllSucess = bOrCond;
                                        break;
                                }
                            }

                            if (bAllSucess)
                            {
                                // A win first queues a CTriggerFinalShoot built from the current
                                // time and 2.0, then runs the action.
                                if (mapAction.m_eAction == CMapAction.e_Action.win)
                                {
                                    CTriggerManager triggerMgr = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                                    triggerMgr.CreateTrigger(new CTriggerFinalShoot(Time.time, 2.0f));
                                }

                                mapAction.Action(gameMain);

                                // After win, lose or pvpResult the pass ends at once, skipping
                                // later conditions and the keep loop for this update.
                                if (mapAction.m_eAction == CMapAction.e_Action.win
                                    || mapAction.m_eAction == CMapAction.e_Action.lose
                                    || mapAction.m_eAction == CMapAction.e_Action.pvpResult)
                                    return;
                            }
                        }
                    }
                }
            }
        }


        // 조건에 맞지 않았더래도 실행을 해야하는 것들 처리.
        List<int> lstKey = new List<int>();
        // Keys are copied first so that an Action call adding or removing actions does not break
        // the iteration. The ContainsKey check skips keys removed in the meantime.
        foreach (int i in m_dicAction.Keys)
            lstKey.Add(i);

        for (int i = 0; i < lstKey.Count; i++)
        {
            if (m_dicAction.ContainsKey(lstKey[i]))
            {
                mapAction = m_dicAction[lstKey[i]];

                if (mapAction == null)
                    continue;

                // Only actions that are keep, have dwb set and are not done are rerun, on every
                // pass, until m_bIsDone turns true.
                if (!mapAction.m_bIsKeep)
                    continue;

                if (!mapAction.dwb)
                    continue;

                if (mapAction.m_bIsDone)
                    continue;

                mapAction.Action(gameMain);
            }
        }

        lstKey.Clear();
    }


    /// <summary>
    /// 맵 조건 및 액션 처리
    /// </summary>
    void UpdateEventState()
    {
        // Only the playing state evaluates rules; every other listed state does nothing here.
        switch (CSingleton<CState>.Instance.debug_current_state)
        {
            case CState.E_EVENT_STATES.ESTATE_INIT:
                break;
            case CState.E_EVENT_STATES.ESTATE_INTRO:
                break;
            case CState.E_EVENT_STATES.ESTATE_PLAYING:
                UpdateMapCondition();
                break;
            case CState.E_EVENT_STATES.ESTATE_RESULT:
                break;
            case CState.E_EVENT_STATES.ESTATE_CONTINUE:
                break;
            case CState.E_EVENT_STATES.ESTATE_END_GAME:
                break;
        }
    }

    /// <summary>
    /// The first call for a card stores the amount, and later calls add to it. Negative amounts are
    /// added as given.
    /// </summary>
    public void AddKillCount(int iCardIndex, int iAddCount)
    {
        if (!m_dicKillCount.ContainsKey(iCardIndex))
        {
            m_dicKillCount.Add(iCardIndex, iAddCount);
        }
        else
        {
            m_dicKillCount[iCardIndex] += iAddCount;
        }
    }

    /// <summary>
    /// Index 0 asks for the total over all cards. With {101: 3, 102: 2}, GetKillCount(0) is 5,
    /// GetKillCount(101) is 3, and an unseen card gives 0.
    /// </summary>
    public int GetKillCount(int iCardIndex)
    {
        if (iCardIndex == 0)
        {
            int iRetrun = 0;
            foreach (int key in m_dicKillCount.Keys)
            {
                iRetrun += m_dicKillCount[key];
            }

            return iRetrun;
        }

        if (m_dicKillCount.ContainsKey(iCardIndex))
        {
            return m_dicKillCount[iCardIndex];
        }

        return 0;
    }

    /// <summary>
    /// Same accumulation rule as AddKillCount, applied to removed monsters.
    /// </summary>
    public void AddRemoveCount(int iCardIndex, int iAddCount)
    {
        if (!m_dicRemoveCount.ContainsKey(iCardIndex))
        {
            m_dicRemoveCount.Add(iCardIndex, iAddCount);
        }
        else
        {
            m_dicRemoveCount[iCardIndex] += iAddCount;
        }
    }

    /// <summary>
    /// Same lookup rule as GetKillCount: 0 sums all cards, and an unseen card gives 0.
    /// </summary>
    public int GetRemoveCount(int iCardIndex)
    {
        if (iCardIndex == 0)
        {
            int iRetrun = 0;
            foreach (int key in m_dicRemoveCount.Keys)
            {
                iRetrun += m_dicRemoveCount[key];
            }

            return iRetrun;
        }

        if (m_dicRemoveCount.ContainsKey(iCardIndex))
        {
            return m_dicRemoveCount[iCardIndex];
        }

        return 0;
    }

    /// <summary>
    /// Same accumulation rule as AddKillCount, keyed by card index.
    /// </summary>
    public void AddGatherCount(int iCardIndex, int iAddCount)
    {
        if (!m_dicGatherCount.ContainsKey(iCardIndex))
        {
            m_dicGatherCount.Add(iCardIndex, iAddCount);
        }
        else
        {
            m_dicGatherCount[iCardIndex] += iAddCount;
        }
    }

    /// <summary>
    /// Same lookup rule: 0 sums all cards, and an unseen card gives 0.
    /// </summary>
    public int GetGatherCount(int iCardIndex)
    {
        if (iCardIndex == 0)
        {
            int iRetrun = 0;
			
            foreach (int key in m_dicGatherCount.Keys)
            {
                iRetrun += m_dicGatherCount[key];
            }

            return iRetrun;
        }

        if (m_dicGatherCount.ContainsKey(iCardIndex))
        {
            return m_dicGatherCount[iCardIndex];
        }

        return 0;
    }
    
    /// <summary>
    /// Keyed by session instead of card index, with the same accumulation rule.
    /// </summary>
    public void AddKillPoint(int iSession, int iPoint)
    {
        if (!m_dicKillPoint.ContainsKey(iSession))
        {
            m_dicKillPoint.Add(iSession, iPoint);
        }
        else
        {
            m_dicKillPoint[iSession] += iPoint;
        }
    }

    /// <summary>
    /// Session 0 returns the total over all sessions.
    /// </summary>
    public int GetKillPoint(int iSession)
    {
        if (iSession == 0)
        {
            int iRetrun = 0;
            foreach (int key in m_dicKillPoint.Keys)
            {
                iRetrun += m_dicKillPoint[key];
            }

            return iRetrun;
        }

        if (m_dicKillPoint.ContainsKey(iSession))
        {
            return m_dicKillPoint[iSession];
        }

        return 0;
    }

    /// <summary>
    /// Leaves the other three counters untouched, unlike ClearAllCount.
    /// </summary>
    public void ClearKillPoint()
    {
        m_dicKillPoint.Clear();
    }

    /// <summary>
    /// A chain stored under the name wins, even for "player". Otherwise "player" yields a one-point
    /// list at the user unit's current position with moveDown AI, built in the shared scratch
    /// fields. Any other unknown name, or no user unit, gives null.
    /// </summary>
    public List<stMapRegen> CheckedGetlstMapRegen(string strRegen)
    {
        if (m_dicRegen.ContainsKey(strRegen))
            return m_dicRegen[strRegen];
        
        if (strRegen == "player")
        {
            CUnitManager unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            CUnit pUser = unitMgr.GetUserUnit();

            if (pUser != null)
            {
                m_sMapRegen.regenId = "player";
                m_sMapRegen.moveAI = stMapRegen.e_MoveAI.moveDown;
                m_sMapRegen.position = pUser.move.curPos;

                m_listMapRegen.Clear();
                m_listMapRegen.Add(m_sMapRegen);
                return m_listMapRegen;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Resolves a spawn name to a list of points. "0" picks a random chain, and "player" and "self"
    /// build lists at live unit positions. Any other name, or a special case that produced nothing,
    /// falls back to the chain stored under that name, or null.
    /// </summary>
    public List<stMapRegen> GetlstMapRegen(string strRegen, CUnit pUnit = null)
    {
        // The random choice counts only chains whose key contains no lowercase 'w', then walks
        // them in enumeration order to the drawn position. If the draw matches no position, for
        // example when there are no such chains, the code falls through to the lookup of a chain
        // named "0".
        if (strRegen == "0")
        {
            int iCnt = 0;
            foreach (string str in m_dicRegen.Keys)
            {
                if(!str.Contains("w"))
                    iCnt++;
            }

            int iRandom = CSingleton<CRandomTable>.Instance.GetRandom(6, 0, iCnt);

            int iCount = 0;
            foreach (string str in m_dicRegen.Keys)
            {
                if (!str.Contains("w"))
                {
                    if (iCount == iRandom)
                        return m_dicRegen[str];

                    iCount++;
                }
            }

        }
        else if (strRegen == "player")
        {
            // For a unit with its own regen points, each point is copied and only the first copy
            // moves to the user's position, so the chain keeps its shape but starts at the player.
            // A new list is returned here, unlike in CheckedGetlstMapRegen.
            if (pUnit != null && pUnit.MonsterUnit.lstRegen.Count!=0)
            {
                CUnitManager unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit pUser = unitMgr.GetUserUnit();

                if (pUser != null)
                {
                    List<stMapRegen> listMapRegen = new List<stMapRegen>();
                    for (int i = 0; i < pUnit.MonsterUnit.lstRegen.Count; i++)
                    {
                        stMapRegen sMapRegen;
						sMapRegen = new stMapRegen();
						sMapRegen.Copy(pUnit.MonsterUnit.lstRegen[i]);
						if(i == 0) {
							sMapRegen.position = pUser.move.curPos;
						}
						
                        listMapRegen.Add(sMapRegen);
                    }

                    return listMapRegen;
                }
            }
            else
            {
                // Without such a unit the result is one point at the user's position with moveDown
                // AI. With no user unit, both branches fall through to the stored-chain lookup.
                CUnitManager unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit pUser = unitMgr.GetUserUnit();

                if (pUser != null)
                {
                    List<stMapRegen> listMapRegen = new List<stMapRegen>();
                    stMapRegen sMapRegen;
                    sMapRegen = new stMapRegen();
                    sMapRegen.regenId = "player";
                    sMapRegen.moveAI = stMapRegen.e_MoveAI.moveDown;
                    sMapRegen.position = pUser.move.curPos;
                    listMapRegen.Add(sMapRegen);

                    return listMapRegen;
                }
            }
        }
        else if (strRegen == "self" && pUnit != null)
        {
            // "self" copies the unit's first regen point and moves it to the unit's current
            // position, so the unit needs at least one regen point.
            List<stMapRegen> listMapRegen = new List<stMapRegen>();
            stMapRegen sMapRegen;
            sMapRegen = new stMapRegen();
            sMapRegen.Copy(pUnit.MonsterUnit.lstRegen[0]);
            sMapRegen.position = pUnit.move.curPos;
            listMapRegen.Add(sMapRegen);

            return listMapRegen;
        }

        if (m_dicRegen.ContainsKey(strRegen))
            return m_dicRegen[strRegen];

        return null;
    }

    /// <summary>
    /// Single-point version of GetlstMapRegen. The special cases write into the shared m_sMapRegen.
    /// An ordinary name is matched point by point inside every chain, so points in the middle of a
    /// chain are found too. An unknown name returns default(stMapRegen).
    /// </summary>
    public stMapRegen GetMapRegen(string strRegen, CUnit pUnit = null)
    {
        if (strRegen == "0")
        {
            int iCnt = 0;
            foreach (string str in m_dicRegen.Keys)
            {
                if (!str.Contains("w"))
                    iCnt++;
            }

            int iRandom = CSingleton<CRandomTable>.Instance.GetRandom(7, 0, iCnt);

            int iCount = 0;
            foreach (string str in m_dicRegen.Keys)
            {
                if (!str.Contains("w"))
                {
                    // A drawn chain that is empty is not returned. Since iCount then moves past
                    // the drawn value, the search falls through to the per-point lookup of "0".
                    if (iCount == iRandom && 0 < m_dicRegen[str].Count)
                        return m_dicRegen[str][0];

                    iCount++;
                }
            }
        }
        else if (strRegen == "player")
        {
            if (pUnit != null && pUnit.MonsterUnit.lstRegen.Count != 0)
            {
                CUnitManager unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit pUser = unitMgr.GetUserUnit();

                if (pUser != null)
                {
                    m_sMapRegen.Copy(pUnit.MonsterUnit.lstRegen[0]);
                    m_sMapRegen.position = pUser.move.curPos;

                    return m_sMapRegen;
                }
            }
            else
            {
                CUnitManager unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit pUser = unitMgr.GetUserUnit();

                if (pUser != null)
                {
                    m_sMapRegen.regenId = "player";
                    m_sMapRegen.moveAI = stMapRegen.e_MoveAI.moveDown;
                    m_sMapRegen.position = pUser.move.curPos;                    

                    return m_sMapRegen;
                }
            }
        }
        else if (strRegen == "self" && pUnit != null)
        {
            m_sMapRegen.Copy(pUnit.MonsterUnit.lstRegen[0]);
            m_sMapRegen.position = pUnit.move.curPos;

            return m_sMapRegen;
        }

        // Chains are searched in enumeration order, and the first point with that regenId wins,
        // even if the id appears in more than one chain.
        foreach (string str in m_dicRegen.Keys)
        {
            foreach (stMapRegen regen in m_dicRegen[str])
            {
                if (regen.regenId == strRegen)
                    return regen;
            }
        }
        
        return (default(stMapRegen));
    }

    /// <summary>
    /// Returns the first point's id from whichever chain the dictionary enumerates first, or an
    /// empty string when there are no chains.
    /// </summary>
    public string GetFirstRegen()
    {
        foreach (string str in m_dicRegen.Keys)
        {
            foreach (stMapRegen regen in m_dicRegen[str])
            {
                return regen.regenId;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Marks done every waveInvoke action for that wave, including extra actions created for
    /// multi-wave rows. That keeps the keep loop in UpdateMapCondition from rerunning them.
    /// </summary>
    public void WaveStop(int iWaveIndex)
    {
        foreach (int key in m_dicAction.Keys)
        {
            if (m_dicAction[key].m_eAction != CMapAction.e_Action.waveInvoke)
                continue;

            CMapActWaveInvoke act = (CMapActWaveInvoke)m_dicAction[key];
            if (act == null)
                continue;

            if (act.m_iActionWave != iWaveIndex)
                continue;

            act.m_bIsDone = true;
        }
    }

    /// <summary>
    /// An unknown index reads as not complete.
    /// </summary>
    public bool ActionComplete(int iActionIdx)
    {
        if (m_dicAction.ContainsKey(iActionIdx))
            return m_dicAction[iActionIdx].m_bIsDone;

        return false;
    }

    /// <summary>
    /// Returns the conditions with non-empty 진행도 text, in dictionary enumeration order, whatever
    /// their round.
    /// </summary>
    public List<CMapCondition> GetProgress()
    {
        List<CMapCondition> lstCond = new List<CMapCondition>();
        CMapCondition cond = null;

        foreach (int key in m_dicCondition.Keys)
        {
            cond = m_dicCondition[key];
            if (cond == null)
                continue;

            if (cond.m_Progress != null && cond.m_Progress != string.Empty)
                lstCond.Add(cond);
        }

        return lstCond;
    }

    public CMapAction GetMapAction(int nActionIndex)
    {
        if (m_dicAction.ContainsKey(nActionIndex))
            return m_dicAction[nActionIndex];

        return null;
    }

    /// <summary>
    /// Finds the first time condition that triggers a win action and returns its fTime, or 0 when
    /// no such pair exists.
    /// </summary>
    public float TimeAttackTotalTime()
    {
        CMapCondition cond = null;

        foreach (int key in m_dicCondition.Keys)
        {
            cond = m_dicCondition[key];
            if (cond == null)
                continue;

            if (cond.Condition_ == CMapCondition.e_Condition.time)
            {
                CMapConTime mcondTime = (CMapConTime)cond;
                for (int i = 0; i < mcondTime.mvActionIndex.Count; i++)
                {
                    if (!m_dicAction.ContainsKey(mcondTime.mvActionIndex[i]))
                        continue;

                    CMapAction act = m_dicAction[mcondTime.mvActionIndex[i]];
                    if (act == null)
                        continue;

                    if (act.m_eAction == CMapAction.e_Action.win)
                        return mcondTime.fTime;
                }
            }
        }

        return 0.0f;
    }

    /// <summary>
    /// Same search as TimeAttackTotalTime but for destroy conditions. It returns the condition
    /// itself, or null.
    /// </summary>
    public CMapConDestroy IsMapConDestroy()
    {
        CMapCondition cond = null;

        foreach (int key in m_dicCondition.Keys)
        {
            cond = m_dicCondition[key];
            if (cond == null)
                continue;

            if (cond.Condition_ == CMapCondition.e_Condition.destroy)
            {
                CMapConDestroy mcondTime = (CMapConDestroy)cond;
                for (int i = 0; i < mcondTime.mvActionIndex.Count; i++)
                {
                    if (!m_dicAction.ContainsKey(mcondTime.mvActionIndex[i]))
                        continue;

                    CMapAction act = m_dicAction[mcondTime.mvActionIndex[i]];
                    if (act == null)
                        continue;

                    if (act.m_eAction == CMapAction.e_Action.win)
                        return mcondTime;
                }
            }
        }
        
        return null;
    }

    /// <summary>
    /// Same search, returning the Destroy value of the destroy condition that leads to a win, or 0.
    /// </summary>
    public int KillCountMonsterCount()
    {
        CMapCondition cond = null;

        foreach (int key in m_dicCondition.Keys)
        {
            cond = m_dicCondition[key];
            if (cond == null)
                continue;

            if (cond.Condition_ == CMapCondition.e_Condition.destroy)
            {
                CMapConDestroy mcondTime = (CMapConDestroy)cond;
                for (int i = 0; i < mcondTime.mvActionIndex.Count; i++)
                {
                    if (!m_dicAction.ContainsKey(mcondTime.mvActionIndex[i]))
                        continue;

                    CMapAction act = m_dicAction[mcondTime.mvActionIndex[i]];
                    if (act == null)
                        continue;

                    if (act.m_eAction == CMapAction.e_Action.win)
                        return mcondTime.Destroy;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Inserts only under a free key and then stamps that key into the action's m_iIndex. A taken
    /// key returns false and leaves both the dictionary and the action unchanged. LoadMapInfo's
    /// extra-wave key search depends on that false result.
    /// </summary>
    public bool AddMapAction(int iActionIndex, CMapAction pMapAction)
    {
        if (!m_dicAction.ContainsKey(iActionIndex))
        {
            pMapAction.m_iIndex = iActionIndex;
            m_dicAction.Add(iActionIndex, pMapAction);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Terrain.SampleHeight returns a height relative to the terrain's own position, so the
    /// terrain's world y is added. A terrain at y = -10 with a sampled height of 15 gives 5.
    /// Without a terrain the result is 0.
    /// </summary>
    public float SampleHeight(Vector3 vPos)
    {
        if (m_tTerrain == null)
            return 0.0f;

        return (m_tTerrain.gameObject.transform.position.y + m_tTerrain.SampleHeight(vPos));
    }

    public Terrain Terrain
    {
        get { return m_tTerrain; }
    }

    public int GetRound()
    {
        return m_iRound;
    }

    /// <summary>
    /// Cancels reserved monster spawns and removes any pending final-shoot and next-round triggers,
    /// so only one new pair is queued. With Time.time at 100, CTriggerNextRound gets 100 + 2 + 0.5
    /// = 102.5 and nextRound as given.
    /// </summary>
    public void PlayFinalShoot(int nextRound = 0)
    {
        CUnitManager unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        unitMgr.ClearReserveCreateMonster();

        CTriggerManager triggerMgr = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        float fTriggerTime = 2.0f;
        triggerMgr.RemoveTrigger(typeof(CTriggerFinalShoot));
        triggerMgr.RemoveTrigger(typeof(CTriggerNextRound));

        triggerMgr.CreateTrigger(new CTriggerFinalShoot(Time.time, fTriggerTime));
        triggerMgr.CreateTrigger(new CTriggerNextRound(Time.time + fTriggerTime + 0.5f, nextRound));
    }

    Dictionary<int, CMapAction> OrderByDesc(Dictionary<int, CMapAction> dic)
    {
        return OrderBy(dic, true);
    }

    /// <summary>
    ///         Dictionary를 키 순으로 정렬하여 반환합니다.
    /// </summary>
    /// <param name="dic">Key순으로 정렬할 Dictionary</param>
    /// <param name="bDesc">Key를 내림차순으로 정렬할 지의 여부입니다.</param>
    Dictionary<int, CMapAction> OrderBy(Dictionary<int, CMapAction> dic, bool bDesc = false)
    {
        // Returns a new dictionary with the same entries, added in key order sorted by an exchange
        // sort over the key list. Callers walk the result with foreach and act on the first match.
        // Keys {3, 10, 7} with bDesc true are added as 10, 7, 3.
        List<int> lstKey = new List<int>();
        Dictionary<int, CMapAction> dicReturn = new Dictionary<int, CMapAction>();

        foreach (int key in dic.Keys)
            lstKey.Add(key);

        int tempValue = 0;
        for (int i = 0; i < lstKey.Count; i++)
        {
            for (int n = i + 1; n < lstKey.Count; n++)
            {
                if ((!bDesc && lstKey[i] > lstKey[n]) || (bDesc && lstKey[i] < lstKey[n]))
                {
                    tempValue = lstKey[n];
                    lstKey[n] = lstKey[i];
                    lstKey[i] = tempValue;
                }
            }
        }

        for (int i = 0; i < lstKey.Count; i++)
        {
            dicReturn.Add(lstKey[i], dic[lstKey[i]]);
        }

        return dicReturn;
    }    
    /// <summary>
    /// Keeps only the actions of the given type, under their original keys.
    /// </summary>
    Dictionary<int, CMapAction> Select(Dictionary<int, CMapAction> dic, CMapAction.e_Action eAction)
    {
        Dictionary<int, CMapAction> dicReturn = new Dictionary<int, CMapAction>();

        foreach (int key in dic.Keys)
        {
            if (dic[key].m_eAction == eAction)
            {
                dicReturn.Add(key, dic[key]);
            }
        }

        return dicReturn;
    }

    /// <summary>
    /// 한개의 액션 라운드 진행이 끝나면 호출
    /// </summary>
    public void NextRound(int nSetRound = 0)
    {
        // Order of steps: monsters self-destruct, the round moves on, counters are cleared, and
        // time conditions of the new round get game time added. Then non-keep actions are cleared,
        // infinity maps re-arm their infinity condition and start the matching infinity wave, and
        // the UI shows the new round. nSetRound 0 on round 2 gives 3; nSetRound 5 gives 5.
        CUnitManager unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        unitMgr.AllMonsterSelfDestruct();

        if (nSetRound != 0)
            m_iRound = nSetRound;
        else
            m_iRound++;

        m_dicKillCount.Clear();
        m_dicRemoveCount.Clear();
        m_dicGatherCount.Clear();
        m_dicKillPoint.Clear();

        CGameMain gameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);

        CMapCondition mapCondition = null;
        foreach (int key in m_dicCondition.Keys)
        {
            mapCondition = m_dicCondition[key];
            if (mapCondition == null)
                continue;

            // Only time conditions whose round equals the new round are touched.
            if (mapCondition.Condition_ != CMapCondition.e_Condition.time)
                continue;

            // 시간조건일 경우만 처리
            if (mapCondition.m_iRound != m_iRound)
                continue;

            ((CMapConTime)mapCondition).AddGameTime(gameMain);
        }

        // //////////////////////////////////////////////////////////////
        CMapAction mapAction = null;
        foreach (int key in m_dicAction.Keys)
        {
            mapAction = m_dicAction[key];
            if (mapAction == null)
                continue;

            // Keep actions carry their state across rounds.
            if (mapAction.m_bIsKeep)
                continue;

            mapAction.Clear();
        }


        // //////////////////////////////////////////////////////////////
        if (m_MapInfo.eMapType == stMapInfo.e_Type.infinity)
        {
            // Finds the infinity condition and clears its executed flag, so UpdateMapCondition can
            // fire it again this round.
            foreach (int key in m_dicCondition.Keys)
            {
                mapCondition = m_dicCondition[key];
                if (mapCondition == null)
                    continue;

                if (mapCondition.Condition_ != CMapCondition.e_Condition.infinity)
                {
                    continue;
                }
                else
                    break;
            }
            mapCondition.m_bIsExcute = false;

            // Because keys are in descending order, when several infinity actions cover the round,
            // only the one with the highest index runs.
            Dictionary<int, CMapAction> dic = OrderByDesc(Select(m_dicAction, CMapAction.e_Action.infinityWaveInvoke));
            foreach (int key in dic.Keys)
            {
                if (dic.ContainsKey(key))
                {
                    mapAction = dic[key];
                    if (mapAction != null)
                    {
                        CMapActInfinityWaveInvoke inf = (CMapActInfinityWaveInvoke)mapAction;
                        if (inf.IsNowProcess(m_iRound))
                        {
                            mapAction.Action(gameMain);
                            break;
                        }
                    }
                }
            }
        }

        // //////////////////////////////////////////////////////////////
        // 라운드 표시 및 텍스트 표시
        CSingleton<CClient>.Instance.m_Game.Round = m_iRound;
        // The round number has already been copied to the client's game object. The four UI
        // coroutines start on the UI manager's MonoBehaviour and keep running after this method
        // returns.
        CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        pUIManager.Mono.StartCoroutine(pUIManager.SetCenterRoundSet(0.0f, 0));
        pUIManager.Mono.StartCoroutine(pUIManager.SetCenterRoundSet(1.1f, m_iRound));
        pUIManager.Mono.StartCoroutine(pUIManager.ClearBattleTargetTextList(0.0f));
        pUIManager.Mono.StartCoroutine(pUIManager.SetBattleTargetTextList(1.0f));
    }


    /// <summary>
    /// 무한맵에서 선 적용 되어야하는 몬스터의 공력력
    /// </summary>
    /// <returns></returns>
    public float GetInfinityAttack()
    {
        // Uses the infinity action with the highest index whose range covers the current round, as
        // NextRound does.
        CMapAction mapAction = null;
        Dictionary<int, CMapAction> dic = OrderByDesc(Select(m_dicAction, CMapAction.e_Action.infinityWaveInvoke));
        foreach (int key in dic.Keys)
        {
            if (dic.ContainsKey(key))
            {
                mapAction = dic[key];
                if (mapAction != null)
                {
                    CMapActInfinityWaveInvoke inf = (CMapActInfinityWaveInvoke)mapAction;
                    if (inf.IsNowProcess(m_iRound))
                    {
                        return inf.GetInfinityAttack();
                    }
                }
            }
        }

        // Returned when no infinity action covers the current round.
        return 0.02f;
    }

    public float GetInfinityHP()
    {
        // Same selection as GetInfinityAttack, returning the HP value instead.
        CMapAction mapAction = null;
        Dictionary<int, CMapAction> dic = OrderByDesc(Select(m_dicAction, CMapAction.e_Action.infinityWaveInvoke));
        foreach (int key in dic.Keys)
        {
            if (dic.ContainsKey(key))
            {
                mapAction = dic[key];
                if (mapAction != null)
                {
                    CMapActInfinityWaveInvoke inf = (CMapActInfinityWaveInvoke)mapAction;
                    if (inf.IsNowProcess(m_iRound))
                    {
                        return inf.GetInfinityHP();
                    }
                }
            }
        }

        // Returned when no infinity action covers the current round.
        return 0.03f;
    }

    /// <summary>
    /// Clears every action, keep ones included, unlike NextRound.
    /// </summary>
    public void ClearAction()
    {
        CMapAction mapAction = null;
        foreach (int key in m_dicAction.Keys)
        {
            mapAction = m_dicAction[key];
            if (mapAction != null)
            {
                mapAction.Clear();
            }
        }
    }


    /// <summary>
    /// 캐릭터의 HP나 기타 수치 변경 처리
    /// </summary>
    /// <param name="pUnit"></param>
    public void ActiveChangeStats(CUnit pUnit)
    {
        // Applies every keep changeStats action to the given unit through the Action overload that
        // takes a unit. Non-keep changeStats actions are not applied here.
        CMapAction mAct = null;
        foreach (int key in m_dicAction.Keys)
        {
            mAct = m_dicAction[key];
            if(mAct != null && mAct.m_eAction == CMapAction.e_Action.changeStats && mAct.m_bIsKeep)
            {
                CMapActChangeStats change = (CMapActChangeStats)mAct;
                change.Action(pUnit);
            }
        }
    }

    /// <summary>
    /// Returns the internal list itself, so changes made by the caller affect it.
    /// </summary>
    public List<string> GetActionBGM()
    {
        return m_listActionBGM;
    }
    /// <summary>
    /// Copies the given names into the internal list. Passing the list returned by GetActionBGM
    /// empties it, because Clear runs before AddRange.
    /// </summary>
    public void SetActionBGM(List<string> lstBGM)
    {
        m_listActionBGM.Clear();
        m_listActionBGM.AddRange(lstBGM);
    }
    public void ClearActionBGM()
    {
        m_listActionBGM.Clear();
    }

    /// <summary>
    /// Stores the given list itself, not a copy, keyed by its first point's regenId. A name already
    /// present, a null list or an empty list is ignored.
    /// </summary>
    public void AddMapRegenList(List<stMapRegen> lstRegen)
    {
        if (lstRegen == null)
            return;

        if (lstRegen.Count == 0)
            return;

        if (!m_dicRegen.ContainsKey(lstRegen[0].regenId))
        {
            m_dicRegen.Add(lstRegen[0].regenId, lstRegen);
        }
    }

    /// <summary>
    /// The largest round attribute seen across the loaded condition rows.
    /// </summary>
    public int GetMaxRound()
    {
        return m_iMaxRound;
    }
    
    // 현 페이즈가 끝나고 다음 페이즈로 넘어가는 경우가 올바를 경우 True
    public bool PossibleInfinityNextRound(ref int iTotalMonster, ref int iWaveCount)
    {
        // 잡은 몬스터의 수를 체크
        CGameMain gameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
        // Uses the highest-index infinity action that covers the current round. Its wave actions
        // are looked up by key, and each one present must report all monsters dead through
        // CheckMonsterAllDead, which also adds to iTotalMonster. Wave keys with no action are
        // skipped but still counted in iWaveCount.
        Dictionary<int, CMapAction> dic = OrderByDesc(Select(m_dicAction, CMapAction.e_Action.infinityWaveInvoke));

        if (dic == null || dic.Count == 0)
            return false;

        // These are reset only after the empty check, so when no infinity action exists the
        // caller's values are left as they were.
        iTotalMonster = 0;
        iWaveCount = 0;

        foreach (int key in dic.Keys)
        {
            if (dic.ContainsKey(key))
            {
                CMapActInfinityWaveInvoke inf = (CMapActInfinityWaveInvoke)dic[key];
                if (inf.IsNowProcess(m_iRound))
                {
                    bool bIsInfinityClear = true;

                    // A covering action with no wave list gives false, just as having no covering
                    // action does.
                    if (inf.GetWaveInvokeIndex() == null || inf.GetWaveInvokeIndex().Count == 0)
                        return false;
                    
                    iWaveCount = inf.GetWaveInvokeIndex().Count;
                    foreach (int wav in inf.GetWaveInvokeIndex())
                    {
                        if (m_dicAction.ContainsKey(wav))
                        {
                            CMapActWaveInvoke waveInvoke = (CMapActWaveInvoke)m_dicAction[wav];
                            if (!waveInvoke.CheckMonsterAllDead(gameMain, ref iTotalMonster))
                            {
                                bIsInfinityClear = false;
                            }
                        }
                    }
                    // Returns after the first covering action, so lower-index actions are never
                    // checked.
                    return bIsInfinityClear;
                }
            }
        }

        return false;
    }
}
