/*
 * Loads an encrypted XML map table into a dictionary of stMapInfo keyed by map index, and keeps
 * the player's per-map clear records so it can answer progress questions. LoadFromFile reads and
 * decrypts the file, and LoadMapTable turns each stage row into an entry in mapInfo and records
 * its world index in listZone. Clear records arrive through ResetClearMapInfo followed by
 * AddClearMapInfo, SetClearMap or SaveOpenStage. Queries such as CheckOpenStage, GetLastZoneRound
 * and GetCountClearMap read both dictionaries, so the table should be loaded before they run.
 * OnDestroy empties mapInfo and then sets it to null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;		// Directory fileOpen관련
using System.Xml;

public class CMapControl : CControl {

	/// <summary>
	/// Map table rows, keyed by nIndex; the first row wins when an index repeats.
	/// </summary>
	Dictionary<int, stMapInfo> mapInfo = new Dictionary<int, stMapInfo>();
	/// <summary>
	/// Clear records keyed by MapIndex, holding at most one record per map.
	/// </summary>
	Dictionary<int, stClearMapInfo> mapClearList = new Dictionary<int, stClearMapInfo>();

	/// <summary>
	/// Each distinct world index in the order it first appears in the table, exposed as MapList.
	/// </summary>
	List<ushort> listZone = new List<ushort>();
	public int InfinityReward;

	public CMapControl(CControl.EControlID name, float updateTimer) : base (name, updateTimer)
	{
	}
	
	public override void OnDestroy()
	{
		// mapInfo is null after this, so a later lookup throws unless the MapInfo setter installs
		// a new dictionary first.
		ClearMapInfo ();
		mapInfo = null;
	}

	void ClearMapInfo()
	{
		// The keys are copied out first because removing entries while enumerating Keys would
		// throw.
		List<int> list = new List<int> ();
		foreach ( int idx in mapInfo.Keys)
		{
			list.Add (idx);
		}
		for (int i=0; i<list.Count; i++) {
			mapInfo.Remove (list[i]);
		}
		mapInfo.Clear ();
		list.Clear ();
		list = null;
	}

	public override void Init()
	{
	}
	
	/// <summary>
	/// Does all of its work on the first MoveNext and then ends, so the caller gets no frames in
	/// between.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		TryLoadFromFile();
		string filePath = "maptb_ver01";

		Stream file = null;

		filePath = CGameData.LoadFilderPath + filePath + ".bin";
		// File.Open throws if the file is missing. The whole file is copied into memory because
		// decryption takes a byte array and returns a stream.
		using (Stream tmpFile = File.Open( filePath ,FileMode.Open))
		{ 
			using (MemoryStream memoryStream = new MemoryStream())
			{
				tmpFile.CopyTo(memoryStream);
				byte[] bytes = memoryStream.ToArray();
				tmpFile.Close();
				CSecurityData tmpSecure = new CSecurityData();
				file = tmpSecure.GetFileDecryption(bytes);
			}
		}

		CDefine.DebugLog("LoadMap table: " + filePath);
		XmlDocument doc = new XmlDocument();
		// With no resolver, the parser does not fetch external DTDs or entities that the decrypted
		// XML names.
		doc.XmlResolver = null;
		doc.Load(file);
		LoadMapTable(doc);

		file.Close();
		file.Dispose();
		LoadFromFileComplete();
		yield break;
	}

	static bool TryGetAttribute(XmlAttributeCollection attrs, string key, out string value)
	{
		value = string.Empty;
		if (attrs[key] == null || attrs[key].Value == string.Empty)
			return false;
		value = attrs[key].Value;
		return true;
	}
	
	void LoadMapTable(XmlDocument doc)
	{
		XmlElement root = doc.DocumentElement;
		XmlNodeList nodes = root.ChildNodes;
		// Only root children named "stage" are read; every other element is ignored.
		for ( int i = 0; i < nodes.Count; ++i)
		{
			switch (nodes[i].Name)
			{
			case "stage":
				XmlNodeList rows = nodes[i].ChildNodes;
				for (int j = 0; j < rows.Count; j++)
				{
					XmlAttributeCollection attrs = rows[j].Attributes;
					string value;
					string monsterIndex = string.Empty;

					// A row with no index is skipped entirely. Every other attribute is optional,
					// and a value that is present but not numeric makes Parse throw, which stops
					// the load.
					if (!TryGetAttribute(attrs, "index", out value))
						continue;

					stMapInfo member = new stMapInfo();
					member.listMonsterSprite = new List<string>();
					member.listBGM = new List<string>();
					member.monsterIdx = new List<int>();

					if (TryGetAttribute(attrs, "index", out value))
						member.nIndex = int.Parse(value);
					if (TryGetAttribute(attrs, "이름", out value))
						member.map_name = value;
					if (TryGetAttribute(attrs, "지역번호", out value))
						member.nWorldIndex = ushort.Parse(value);
					if (TryGetAttribute(attrs, "맵번호", out value))
						member.nStageIndex = ushort.Parse(value);
					if (TryGetAttribute(attrs, "조건맵번호", out value))
						member.nNeedIndex = int.Parse(value);
					if (TryGetAttribute(attrs, "맵파일", out value))
						member.prefebname = value;
					if (TryGetAttribute(attrs, "UISprite", out value))
						member.UISpriteAssetBundle = value;
					if (TryGetAttribute(attrs, "Scene", out value))
						member.SceneName = value;
					if (TryGetAttribute(attrs, "타입", out value))
						member.eMapType = (stMapInfo.e_Type)byte.Parse(value);
					if (TryGetAttribute(attrs, "난이도", out value))
						member.m_Difficulty = (CGlobalUI.E_DIFFICULT)byte.Parse(value);
					if (TryGetAttribute(attrs, "최소레벨", out value))
						member.nNeedLevel = short.Parse(value);
					if (TryGetAttribute(attrs, "행동력", out value))
						member.byActionPoint = byte.Parse(value);
					if (TryGetAttribute(attrs, "pointWin", out value))
						member.wPointWin = short.Parse(value);
					if (TryGetAttribute(attrs, "pointLose", out value))
						member.wPointLose = short.Parse(value);
					if (TryGetAttribute(attrs, "pointNeed", out value))
						member.wPointNeed = short.Parse(value);
					if (TryGetAttribute(attrs, "reward_index", out value))
						member.nRewardIndex = int.Parse(value);
					if (TryGetAttribute(attrs, "exp_min", out value))
						member.nExpMin = int.Parse(value);
					if (TryGetAttribute(attrs, "exp_max", out value))
						member.nExpMax = int.Parse(value);
					if (TryGetAttribute(attrs, "gold_min", out value))
						member.nGoldMin = int.Parse(value);
					if (TryGetAttribute(attrs, "gold_max", out value))
						member.nGoldMax = int.Parse(value);
					if (TryGetAttribute(attrs, "first_clear", out value))
						member.nFirstClear = int.Parse(value);
					if (TryGetAttribute(attrs, "startX", out value))
						member.map_start.x = float.Parse(value);
					if (TryGetAttribute(attrs, "startY", out value))
						member.map_start.y = float.Parse(value);
					if (TryGetAttribute(attrs, "startZ", out value))
						member.map_start.z = float.Parse(value);
					if (TryGetAttribute(attrs, "startX2", out value))
						member.stStart2.x = float.Parse(value);
					if (TryGetAttribute(attrs, "startY2", out value))
						member.stStart2.y = float.Parse(value);
					if (TryGetAttribute(attrs, "startZ2", out value))
						member.stStart2.z = float.Parse(value);
					if (TryGetAttribute(attrs, "moveL", out value))
						member.stMoveLen.x = float.Parse(value);
					if (TryGetAttribute(attrs, "moveR", out value))
						member.stMoveLen.y = float.Parse(value);
					if (TryGetAttribute(attrs, "목표", out value))
						member.Mission = value;
					if (TryGetAttribute(attrs, "설명", out value))
						member.Description = value;
					if (TryGetAttribute(attrs, "세부설명", out value))
						member.DetailDesc = value;
					if (TryGetAttribute(attrs, "PVPMaxUser", out value))
						member.byPVPMaxUser = byte.Parse(value);
					if (TryGetAttribute(attrs, "PVPTeamUser", out value))
						member.byPVPTeamUser = byte.Parse(value);
					if (TryGetAttribute(attrs, "MonsterIndex", out value))
						monsterIndex = value;
					if (TryGetAttribute(attrs, "name_code", out value))
						member.nNameCode = int.Parse(value);
					if (TryGetAttribute(attrs, "hunter_rank", out value))
						member.bHunterRank = (byte.Parse(value) == 1);
					if (TryGetAttribute(attrs, "event_monster", out value))
						member.bEventMonster = (byte.Parse(value) == 1);

					// A comma list such as "3,,7," yields 3 and 7, because empty pieces are
					// skipped.
					string [] arryStr = monsterIndex.Split(',');
					
					for (int k=0; k<arryStr.Length; k++)
					{
						if (arryStr[k] != string.Empty)
							member.monsterIdx.Add(int.Parse(arryStr[k]));
					}

					// Reads MonsterSprite1, MonsterSprite2 and so on, stopping at the first
					// missing or empty number. With 1 and 3 present, only 1 is read.
					byte num = 1;
					while (TryGetAttribute(attrs, "MonsterSprite" + num, out value))
					{
						member.listMonsterSprite.Add(value);
						num++;
					}

					num = 1;
					while (TryGetAttribute(attrs, "bgm" + num, out value))
					{
						member.listBGM.Add(value);
						num++;
					}
					
					if (!mapInfo.ContainsKey(member.nIndex))
						mapInfo.Add(member.nIndex, member);
					else
						CDefine.DebugLog("맵 중복키:" + member.nIndex);
					
					// This runs even for a duplicate row that was not added, so its world index is
					// still listed.
					if (!MapList.Contains(member.nWorldIndex))
						MapList.Add(member.nWorldIndex);
				}
				break;
			}
		}
		doc.RemoveAll();
		doc = null;
	}

	public override void Update()
	{
	}

	/// <summary>
	/// An unknown ID returns a fresh stMapInfo instead of throwing. Callers can check whether
	/// nIndex equals ID to tell whether the map exists.
	/// </summary>
	public stMapInfo GetMapInfo(int ID) {
		if (mapInfo.ContainsKey(ID)) {
			return mapInfo[ID];
		}
		return new stMapInfo();
	}

	//맵 리스트 받아오면 초기화 부터.
	public void ResetClearMapInfo() {
		mapClearList.Clear();
	}

	public void AddClearMapInfo(stClearMapInfo cinfo) {
		// The newest record for a map replaces any older one.
		if (mapClearList.ContainsKey(cinfo.MapIndex)) {
			mapClearList.Remove(cinfo.MapIndex);
		}
		mapClearList.Add(cinfo.MapIndex, cinfo);
	}

	public bool IsZoneLastStage(int stageNumber) {
		stMapInfo cur = GetMapInfo(stageNumber);

		// Only type 0 maps can end a zone. Stage 10 in world 1 followed by stage 11 in world 2
		// gives true.
		if (cur.eMapType != 0) return false;
		
		stMapInfo next = GetMapInfo(stageNumber + 1);
		return (cur.nWorldIndex != next.nWorldIndex);
	}

	public void SetClearMap(stClearMapInfo cinfo) {
		AddClearMapInfo(cinfo);
	}

	public int GetInfinityRound() {
		// Gives the RoundCount of the record stored under map index 99, or 0 when there is none.
		if (mapClearList.ContainsKey(99)) {
			return mapClearList[99].RoundCount;
		}
		return 0;
	}

	public List<stClearMapInfo> GetListClearMap() {
		// Returns a new list, so changing it does not affect mapClearList.
		List<stClearMapInfo> ret = new List<stClearMapInfo>();
		foreach (int key in mapClearList.Keys) {
			ret.Add(mapClearList[key]);
		}
		return ret;
	}
	
	public bool CheckStageClear(int MapIndex)
	{
		if (mapClearList.ContainsKey(MapIndex))
			return mapClearList[MapIndex].IsClear;
		
		return false;
	}

	public Dictionary<int, stMapInfo> MapInfo
	{
		get { return mapInfo; }
		set { mapInfo = value;}
	}

	public Dictionary<int, stClearMapInfo> MapClearInfo
	{
		get { return mapClearList; }
	}

	/// <summary>
	/// The parameters are left unchanged when no record has an index above 1. Records {1, 3, 5}
	/// give the round of map 5 and that map's zone and stage. IsClear is not checked.
	/// </summary>
	public void GetLastZoneRound(ref ushort zone, ref ushort stage, ref int round) {
		int realStageNum = 1;
		bool isClear = false;
		foreach (int mapIndex in mapClearList.Keys) {
			if (mapIndex > realStageNum) {
				round = mapClearList [mapIndex].RoundCount;
				realStageNum = mapIndex;
				isClear = true;
			}
		}
		if (isClear) {
			stMapInfo cur = GetMapInfo(realStageNum);
			zone = cur.nWorldIndex;
			stage = cur.nStageIndex;
		}
	}

	public List<ushort> MapList
	{
		get { return listZone; }
	}

	/// <summary>
	/// Returns the IsClear of the prerequisite of the first map found, in dictionary order, that
	/// has a prerequisite above 0, has no record of its own, and whose prerequisite has a record.
	/// It stops there, so an uncleared first match gives false even if another match would give
	/// true.
	/// </summary>
	public bool CheckOpenStage () {
		bool ret = false;
		foreach (int key in mapInfo.Keys) {
			if(mapInfo[key].nNeedIndex > 0) {
				if(!mapClearList.ContainsKey(key)) {
					if(mapClearList.ContainsKey(mapInfo[key].nNeedIndex)) {
						ret = mapClearList[mapInfo[key].nNeedIndex].IsClear;
						break;
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Records the map as opened but not cleared, with round 1 and result F. Because it goes
	/// through AddClearMapInfo, it replaces any existing record, including a cleared one.
	/// </summary>
	public void SaveOpenStage(int idx) {
		stClearMapInfo cinfo = new stClearMapInfo();
		cinfo.MapIndex = idx;
		cinfo.Nick = CSingleton<CClient>.Instance.eUser.eUserInfo.sName;
		cinfo.BestScore = 0;
		cinfo.RoundCount = 1;
		cinfo.IsClear = false;
		cinfo.ClearTime = System.DateTime.Now;
		cinfo.clearPlay = 0;
		cinfo.result = CUserInfo.e_MapResult.F;
		SetClearMap(cinfo);
	}

	public byte GetCountClearMap() {
		// The count starts at 1, so two cleared hunter-rank maps give 3. The nIndex check skips
		// records for maps missing from the table, and the byte wraps to 0 after 255.
		byte cnt = 1;
		foreach(int key in mapClearList.Keys) {
			stMapInfo minfo = GetMapInfo(key);
			if(minfo.nIndex == key && minfo.bHunterRank) {
				if(mapClearList[key].IsClear) {
					cnt++;
				}
			}
		}
		return cnt;
	}
	

	// The map of the stage being played, as the map bundles name it.
	public string CurrentEntryID {
		get { return CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID.ToString(); }
	}

	public string CurrentUniqueID {
		get { return CurrentEntryID; }
	}

	// Null when the map table has no such map.
	public CMapItemBase GetMapItem(string id) {
		int nIndex = 0;
		// Text that is not a number also returns null. For example, "12" gives an item only if map
		// 12 is in the table.
		if (!int.TryParse(id, out nIndex) || GetMapInfo(nIndex).nIndex != nIndex)
			return null;
		CMapItemBase item = new CMapItemBase();
		item.UniqueId = id;
		return item;
	}
}
