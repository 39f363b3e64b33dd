using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;

public class CMissileManager : CManager
{
	private GameObject m_ParentMissile;
	private int m_nNewMissileKey;
	private long m_nUserKey;
	private List<CMissile> m_MissileList;
	private Dictionary<int, stMissileInfo> m_MissileData = new Dictionary<int, stMissileInfo>();

	public CMissileManager(EManagerID ID, float fTime) : base(ID, fTime)
	{
		m_MissileList = new List<CMissile>();
	}
	
	public override void OnDestroy()
	{
		ClearMissile();
		m_MissileList = null;
	}
	
	public void ClearMissile()
	{
		CVisualManager VVVMgr = (CVisualManager)Manager(EManagerID.MI_START_INIT);
		
		CMissile pMissile = null;
		for (int ii=0; ii<m_MissileList.Count; ++ii)
		{
			pMissile = m_MissileList[ii];
			if (pMissile == null)
				continue;

			if (VVVMgr != null)
				VVVMgr.DestroyVisual(pMissile.m_ObjectID);
			
			m_MissileList[ii] = null;
		}
		
		m_MissileList.Clear();
	}
	
	public override void Init()
	{
		m_ParentMissile = GameObject.Find("ModelMissile");
		m_nUserKey = CSingleton<CClient>.Instance.eUser.nHashCode;
	}
	
	public override IEnumerator LoadFromFile()
	{
		//경로
		string strPath = CDefine.GetPath_D3DData() + "missile_k.xml";
#if USE_ANDROID_LOCAL_DATA
		WWW www = new WWW(CDefine.s_AndroidPath + CDefine.a_Path + CDefine.ResourceMissilePath);
		yield return www;

		MemoryStream stream = new MemoryStream(CDefine.a_Path.Length + CDefine.ResourceMissilePath.Length);
		stream.Write(www.bytes, 0, www.bytes.Length);
		stream.Position = 0;
		XmlDocument xmlMissile = new XmlDocument();
		xmlMissile.XmlResolver = null;
		xmlMissile.Load(stream);
#else
		XmlDocument xmlMissile = new XmlDocument();
		xmlMissile.XmlResolver = null;
		xmlMissile.Load(strPath);
#endif
		LoadMissileTable(xmlMissile);

		CGameMain gameMain = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
		gameMain.AddManagerLoadComplete();
		yield break;
	}
	
	void LoadMissileTable(XmlDocument xDoc)
	{
		XmlElement xRoot = xDoc.DocumentElement;
		XmlNodeList lxRootNodeList = xRoot.ChildNodes;

		for (int ii=0; ii<lxRootNodeList.Count; ++ii)
		{
			string strName = lxRootNodeList[ii].Name;
            switch (strName)
            {
                case "missile":
                case "user_missile":
                    //recordset
                    {
                        XmlNodeList xRecordsetNodeList = lxRootNodeList[ii].ChildNodes;
                        XmlAttributeCollection xAttCol = null;
                        string strAttr = string.Empty;
                        for (int jj = 0; jj < xRecordsetNodeList.Count; ++jj)
                        {
                            //index가 있는것만 넣도록 하자
                            xAttCol = xRecordsetNodeList[jj].Attributes;

                            strAttr = "index";
                            if (xAttCol[strAttr] == null || xAttCol[strAttr].Value == string.Empty)
                                continue;

                            stMissileInfo missileInfo = new stMissileInfo();

                            strAttr = "index";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_nKey = int.Parse(xAttCol[strAttr].Value);
                            strAttr = "공격방향";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Direction = (stMissileInfo.e_Direction)(byte.Parse(xAttCol[strAttr].Value));
                            strAttr = "타입";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Type = (stMissileInfo.e_Type)(byte.Parse(xAttCol[strAttr].Value));
                            strAttr = "파괴";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Destroy = (stMissileInfo.e_Destroy)(byte.Parse(xAttCol[strAttr].Value));
                            strAttr = "지속";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_KeepType = (stMissileInfo.e_KeepType)(byte.Parse(xAttCol[strAttr].Value));
                            strAttr = "땅볼";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_KeepGroundPosition = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "이름";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_ModelName = xAttCol[strAttr].Value;
                            strAttr = "모델No";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_ModelNo = xAttCol[strAttr].Value;
                            strAttr = "모델Size";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_ModelSize = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "텍스쳐No";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_TextureNo = xAttCol[strAttr].Value;
                            strAttr = "개수";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Count = byte.Parse(xAttCol[strAttr].Value);

                            if (missileInfo.m_Count == 0)
                                missileInfo.m_Count = 1;

                            strAttr = "간격딜레이";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_IntervalDelay = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "간격x";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Interval.x = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "간격y";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Interval.y = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "간격z";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Interval.z = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "목표x";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_TargetPosition.x = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "목표y";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_TargetPosition.y = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "목표z";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_TargetPosition.z = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "공격력계수";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_AtkScale = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "타격범위m";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_HitRange = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "오차범위";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_AccuracyRange = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "투사체속도s";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Speed = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "투사체속도m_s";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_SpeedMeter = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "공격간격";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_IntervalAtk = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "예고";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_WarningTime = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "예고Scale";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_WarningScale = float.Parse(xAttCol[strAttr].Value);

                            if (missileInfo.m_WarningScale == 0)
                                missileInfo.m_WarningScale = 1;

                            strAttr = "Degree";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Degree = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "OffSet";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_OffSet = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "rotationX";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Rotation.x = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "rotationY";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Rotation.y = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "rotationZ";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_Rotation.z = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "이펙트이름";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_EffectName = xAttCol[strAttr].Value;
                            strAttr = "이펙트Size";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_EffectSize = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "발사사운드";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_SoundStart = xAttCol[strAttr].Value;
                            strAttr = "폭발사운드";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_SoundEnd = xAttCol[strAttr].Value;
                            strAttr = "발사위치";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_FirePosition = xAttCol[strAttr].Value;
                            strAttr = "선딜레이";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_StartDelay = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "startX";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_StartPosition.x = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "startY";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_StartPosition.y = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "startZ";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_StartPosition.z = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "shadowScale";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_ShadowScale = float.Parse(xAttCol[strAttr].Value);
                            strAttr = "폭발미사일";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_ExplosionMissile = int.Parse(xAttCol[strAttr].Value);
                            strAttr = "폭발시간";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_ExplosionTime = float.Parse(xAttCol[strAttr].Value);

                            strAttr = "데미지타입";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_damageType = (stMissileInfo.e_damageType)int.Parse(xAttCol[strAttr].Value);

                            strAttr = "원거리근거리";
                            if (xAttCol[strAttr] != null && xAttCol[strAttr].Value != string.Empty)
                                missileInfo.m_fromRange = int.Parse(xAttCol[strAttr].Value) == 1;

                            //등록 & lst에 넣기
                            if (m_MissileData.ContainsKey(missileInfo.m_nKey) == false)
                                m_MissileData.Add(missileInfo.m_nKey, missileInfo);
                            else
                                CDefine.DebugLog("미사일 중복키:" + missileInfo.m_nKey);
                        }
                    }
                    break;
            }
		}

		xDoc.RemoveAll();
		xDoc = null;
	}

	void AddPreMissileCount(ref Dictionary<string, int> dicMissile, string strName, int nCount)
	{
		if( string.IsNullOrEmpty(strName) )
			return;

		if( !dicMissile.ContainsKey(strName) )
		{
            if (nCount == 0) dicMissile.Add(strName, 1);
            else        dicMissile.Add(strName, nCount);
		}
		else
		{
			//기존 값보다 크면 큰 값을 넣는다.
			if( dicMissile[strName] < nCount )
				dicMissile[strName] = nCount;
		}
	}

	void AddPreSoundCount(ref Dictionary<string, int> dicSound, string strSound, int nCount)
	{
		if( string.IsNullOrEmpty(strSound) )
			return;

		if( !dicSound.ContainsKey(strSound) )
		{
            if (nCount == 0)   dicSound.Add(strSound, 1);
			else			dicSound.Add(strSound, nCount);
		}
		else
		{
			//기존 값보다 크면 큰 값을 넣는다.
			if( dicSound[strSound] < nCount )
				dicSound[strSound] = nCount;
		}
	}

	public void CalcCountPreMissile(ref Dictionary<string, int> dicMissile, ref Dictionary<string, int> dicSound, List<int> cardList)
	{
		CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
		CUserControl userControl = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);
		CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
		CCharacterControl characterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);

		foreach (long nUserKey in userControl.m_UserMap.Keys)
		{
			CUser user = userControl.m_UserMap[nUserKey];
			if (user == null)
				continue;
			
			stMissileInfo missileInfo = GetMissileInfo(10001);
			AddPreMissileCount(ref dicMissile, missileInfo.m_ModelNo, missileInfo.m_Count);
			AddPreMissileCount(ref dicMissile, missileInfo.m_EffectName, 1);
			AddPreSoundCount(ref dicSound, missileInfo.m_SoundStart, 1);
			AddPreSoundCount(ref dicSound, missileInfo.m_SoundEnd, 1);

			//대기사운드
			stCharacterInfo characterInfo = characterControl.GetCharacterInfo(CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo);
			stSoundTable soundTable = soundControl.GetSoundTable(characterInfo.Index);
			foreach(string strKey in soundTable.dicSNDfile.Keys)
				AddPreSoundCount(ref dicSound, soundTable.dicSNDfile[strKey], 1);

			for (byte nCard = 0; nCard < characterInfo.SkillActives.Count; ++nCard)
			{
				stSkillInfo skillInfo = skillControl.GetSkillInfo(characterInfo.SkillActives[nCard]); //사용할 카드 id
				//카드별 자료
				missileInfo = GetMissileInfo(skillInfo.nMissileIndex);
				AddPreMissileCount(ref dicMissile, skillInfo.strStartEffect, 1);
				AddPreMissileCount(ref dicMissile, skillInfo.strArrowEffect, 1);
				AddPreMissileCount(ref dicMissile, missileInfo.m_ModelNo, missileInfo.m_Count);
				AddPreMissileCount(ref dicMissile, missileInfo.m_EffectName, 1);
				AddPreSoundCount(ref dicSound, skillInfo.strStartSound, 1);
				AddPreSoundCount(ref dicSound, missileInfo.m_SoundStart, 1);
				AddPreSoundCount(ref dicSound, missileInfo.m_SoundEnd, 1);
			}
		}

		for (int ii = 0; ii < cardList.Count; ++ii)
		{
			stCardInfo cardInfo = cardControl.GetCardInfo(cardList[ii]);
			if (cardInfo.Card_index == 0)
				continue;

			//몬스터 사운드를 참조할경우
			stSoundTable monsterSound = soundControl.GetSoundTable(cardInfo.Card_index);
			if (monsterSound.iID == 0)
				continue;

			foreach (string strKey in monsterSound.dicSNDfile.Keys)
				AddPreSoundCount(ref dicSound, monsterSound.dicSNDfile[strKey], 1);

			stMissileInfo cardMissile = GetMissileInfo(cardInfo.MssileNo);
			AddPreMissileCount(ref dicMissile, cardMissile.m_ModelNo, cardMissile.m_Count);
			AddPreMissileCount(ref dicMissile, cardMissile.m_EffectName, 1);
			AddPreSoundCount(ref dicSound, cardMissile.m_SoundStart, 1);
			AddPreSoundCount(ref dicSound, cardMissile.m_SoundEnd, 1);
			
			for (int nSkill = 0; nSkill < 99; ++nSkill)
			{
				stMonsterSkillSet skillSet = cardControl.GetMonsterSkillSet(cardInfo.Card_index, nSkill);
				if (skillSet.nIndex == 0)
					break;

                if (skillSet.ActiveSkills != null)
                {
                    for (int ll = 0; ll < skillSet.ActiveSkills.Count; ll++)
                    {
                        if (skillSet.ActiveSkills[ll].indexs != null)
                        {
                            for (int i = 0; i < skillSet.ActiveSkills[ll].indexs.Count; i++)
                            {
                                CalcCountPreMonsterSkill(ref dicMissile, ref dicSound, skillSet.ActiveSkills[ll].indexs[i]);
                            }
                        }
                    }
                }

				if (skillSet.HPSkills != null)
				{
					for (int jj = 0; jj < skillSet.HPSkills.Count; ++jj)
						CalcCountPreMonsterSkill(ref dicMissile, ref dicSound, skillSet.HPSkills[jj].index);
				}

				if (skillSet.TimeSkills != null)
				{
					for (int kk = 0; kk < skillSet.TimeSkills.Count; ++kk)
						CalcCountPreMonsterSkill(ref dicMissile, ref dicSound, skillSet.TimeSkills[kk].count);
				}

				CalcCountPreMonsterSkill(ref dicMissile, ref dicSound, skillSet.NextChange);
				CalcCountPreMonsterSkill(ref dicMissile, ref dicSound, skillSet.Delay);
				CalcCountPreMonsterSkill(ref dicMissile, ref dicSound, skillSet.unbeatable);
			}
		}
	}

	void CalcCountPreMonsterSkill(ref Dictionary<string, int> dicMissile, ref Dictionary<string, int> dicSound, int nMonsterSkillKey)
	{
		CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
		
		//몬스터 스킬
		stMonsterSkill monsterSkill = cardControl.GetMonsterSkill(nMonsterSkillKey);
		if (monsterSkill.nCode == 0)
			return;
		
		stMissileInfo missileInfo;
		if (monsterSkill.Type == stMonsterSkill.e_Type.throwStone && monsterSkill.card_index != null)
		{
			for (int ii = 0; ii < monsterSkill.card_index.Count; ++ii)
			{
				missileInfo = GetMissileInfo(monsterSkill.card_index[ii]);
				AddPreMissileCount(ref dicMissile, missileInfo.m_ModelNo, missileInfo.m_Count);
				AddPreMissileCount(ref dicMissile, missileInfo.m_EffectName, 1);
				AddPreSoundCount(ref dicSound, missileInfo.m_SoundStart, 1);
				AddPreSoundCount(ref dicSound, missileInfo.m_SoundEnd, 1);
			}
		}

		//체력별
		monsterSkill = cardControl.GetMonsterSkill(monsterSkill.child);
		if (monsterSkill.nCode == 0)
			return;

		if (monsterSkill.Type == stMonsterSkill.e_Type.throwStone && monsterSkill.card_index != null)
		{
			for (int ii = 0; ii < monsterSkill.card_index.Count; ++ii)
			{
				missileInfo = GetMissileInfo(monsterSkill.card_index[ii]);
				AddPreMissileCount(ref dicMissile, missileInfo.m_ModelNo, missileInfo.m_Count);
				AddPreMissileCount(ref dicMissile, missileInfo.m_EffectName, 1);
				AddPreSoundCount(ref dicSound, missileInfo.m_SoundStart, 1);
				AddPreSoundCount(ref dicSound, missileInfo.m_SoundEnd, 1);
			}
		}
	}

	public void LoadPreMissile(Dictionary<string, int> dicMissile)
	{
		CVisualManager VVVMgr = (CVisualManager)Manager(EManagerID.MI_START_INIT);
		
		foreach (string strName in dicMissile.Keys)
		{
			for (int ii = 0; ii < dicMissile[strName]; ++ii)
				VVVMgr.PreLoadVisual(strName, m_ParentMissile, false, false);
		}
	}
	
	public stMissileInfo GetMissileInfo(int nKey)
	{
		if (m_MissileData.ContainsKey(nKey) == true)
			return m_MissileData[nKey];
		
		return new stMissileInfo();
	}

	//캐릭터 별로 미사일 출발 위치가 틀리기 때문에 캐릭터 별로 상대적 좌표 계산
	public Vector3 CalcRelativeLocation(Vector3 vPosition, float fDegree, Vector3 vRelative)
	{
		float fRadian = -(fDegree * Mathf.PI / 180.0f);
		Vector2 vPlane = new Vector2(vRelative.x, vRelative.z);
		fRadian += Mathf.Atan2(vPlane.y, vPlane.x);

		Vector3 vResult = vPosition;
		vResult.x = vResult.x + Mathf.Cos(fRadian) * (vPlane.magnitude);
		vResult.y = vResult.y + vRelative.y;
		vResult.z = vResult.z + Mathf.Sin(fRadian) * (vPlane.magnitude);

		return vResult;
	}

	public override void Update()
	{
		COptionControl optionControl	= (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

		CVisualManager VVVMgr		= (CVisualManager)Manager(EManagerID.MI_START_INIT);
		CSoundManager SSSMgr		= (CSoundManager)Manager(EManagerID.MI_SOUND_MANAGER);

		CMissile pMissile = null;
        int a = 0;

        while (a < m_MissileList.Count)
        {
            pMissile = m_MissileList[a];
            if (pMissile == null)
		    {
			    m_MissileList.RemoveAt(a);
                continue;
		    }

		    //경고지정
		    if (pMissile.m_IsUseWarning && pMissile.m_WarningStartTime < Time.time)
		    {
			    pMissile.m_IsUseWarning = false;

			    //경고 생성
                if (pMissile.m_missileInfo.m_Type == stMissileInfo.e_Type.trajectory)
			    {
				    CDefine.vValue = pMissile.m_MoveToPosi;
				    CDefine.vValue.y = 0;
				    CTriggerManager TTTMgr = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
				    TTTMgr.CreateTrigger(new CTriggerWarningTime(pMissile.m_pUnit.UnitIndex, //unitKey
														pMissile.m_Key, //key
														pMissile.m_WarningStartTime, //발동
														0, //발동 인터벌
														"Prefabs/FX/Fx_warning",
														CDefine.vValue, //경고장소
														pMissile.m_missileInfo.m_WarningScale, //경고크기
														pMissile.m_FlyTime + pMissile.m_missileInfo.m_WarningTime+0.1f, //지속시간
														false,
														true));
			    }
			    else
			    {
				    CDefine.vValue = pMissile.m_MoveToPosi;
				    CDefine.vValue.y = 0;
				    CTriggerManager TTTMgr = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
				    TTTMgr.CreateTrigger(new CTriggerWarningTime(pMissile.m_pUnit.UnitIndex, //unitKey
														pMissile.m_Key, //key
														pMissile.m_WarningStartTime, //발동
														0, //발동 인터벌
														"Prefabs/FX/Fx_warning",
														CDefine.vValue, //경고장소
														pMissile.m_missileInfo.m_WarningScale, //경고크기
														pMissile.m_missileInfo.m_WarningTime+0.1f, //지속시간
														false,
														true));
			    }
            }

		    //launch가 되었으면...
		    if (pMissile.m_LaunchStartTime < Time.time)
		    {
			    //발사된 시점에만 초기화
			    if (pMissile.m_IsLaunch == false)
			    {
				    pMissile.m_pVisual.m_fxRoot.SetActive(true);
				    VVVMgr.SetParticleScale(pMissile.m_ObjectID, pMissile.m_missileInfo.m_ModelSize);
				    if (optionControl.Grahpic == COptionControl.E_GRAPHIC.GRAPHIC_LOW)
					    VVVMgr.SetLowGraphicParticle(pMissile.m_ObjectID);

				    //궤적시에는 all collider false
				    if (pMissile.m_missileInfo.m_Type == stMissileInfo.e_Type.trajectory)
					    pMissile.EnableAllCollision(false);
				    else
					    pMissile.EnableAllCollision(true);

				    if (pMissile.m_pShadow != null)
				    {
					    pMissile.m_pShadow.m_fxRoot.SetActive(true);
				    }

                    if (pMissile.m_pVisual.m_fxRoot.name.Contains("FX_Tentacle_02") || pMissile.m_pVisual.m_fxRoot.name.Contains("FX_Tentacle_03"))
                    {
                        VVVMgr.AnimationPlay(pMissile.m_pVisual.nVisualIndex, "Tentacle_up02");
                        for (int i = 0; i < pMissile.m_FlyTime * 5; i++)
                        {
                            VVVMgr.AnimationPlayQueued(pMissile.m_pVisual.nVisualIndex, "Tentacle_idle02");
                        }
                    }
                    else if (pMissile.m_pVisual.m_fxRoot.name.Contains("FX_Tentacle"))
                    {
                        VVVMgr.AnimationPlay(pMissile.m_pVisual.nVisualIndex, "Tentacle_up");
                        for (int i = 0; i < pMissile.m_FlyTime * 5; i++)
                        {
                            VVVMgr.AnimationPlayQueued(pMissile.m_pVisual.nVisualIndex, "Tentacle_idle");
                        }
                    }

				    SSSMgr.AddPlay(pMissile.m_SoundName);
				    pMissile.m_IsLaunch = true;

				    if (pMissile.m_StartPosition != Vector3.zero &&
					    pMissile.m_missileInfo.m_FirePosition != "local_position" &&
					    pMissile.m_missileInfo.m_FirePosition != "world_position")
				    {
					    //캐릭터 기준의 상대 위치로 발사위치 잡음
					    pMissile.CalcTime(CalcRelativeLocation(pMissile.m_pUnit.move.curPos, pMissile.m_pUnit.move.m_vec3Rotate.y, pMissile.m_StartPosition));
				    }
				    else if (pMissile.m_TargetPosition != Vector3.zero &&
					    pMissile.m_missileInfo.m_FirePosition != "local_position" &&
					    pMissile.m_missileInfo.m_FirePosition != "world_position")
				    {
					    pMissile.CalcTime(pMissile.m_TargetPosition);
				    }
			    }
		    }
		    else
		    {
			    a++;
			    continue;
		    }

		    //궤적 로직인 경우
		    if (pMissile.m_IsWidthEnableCollision == false)
		    {
			    if (pMissile.m_missileInfo.m_Type == stMissileInfo.e_Type.trajectory &&
				    pMissile.m_LaunchStartTime + (pMissile.m_FlyTime * 0.5f) <= Time.time)
			    {
				    pMissile.EnableAllCollision(true);
				    pMissile.m_IsWidthEnableCollision = true;
			    }
		    }

		    pMissile.m_fTime = (pMissile.m_FlyTime <= 0 ? 0 : ((Time.time - pMissile.m_LaunchStartTime) / (pMissile.m_FlyTime)));

		    pMissile.Update();
		    pMissile.UpdateGround();
		    pMissile.UpdateRotation();

		    //지속적으로 충돌 갱신
		    if (pMissile.m_missileInfo.m_IntervalAtk != 0)
		    {
			    if (pMissile.m_missileInfo.m_IntervalAtk < Time.time - pMissile.m_LastCreateTime)
			    {
				    pMissile.m_LastCreateTime = Time.time;
				    pMissile.EnableAllCollision(true);
			    }
		    }

		    //명중도착 || 폭발시간 있을 경우 폭발시간 체크
		    if ((pMissile.m_IsUseForceHitOrEnd == false && pMissile.m_EndTime < Time.time) ||
			    (pMissile.m_missileInfo.m_ExplosionTime != 0 &&
			    pMissile.m_LaunchStartTime + pMissile.m_missileInfo.m_ExplosionTime < Time.time))
		    {
			    if (pMissile.m_MissileAlertEffect != null)
					VVVMgr.SetUseVisual(pMissile.m_MissileAlertEffect.nVisualIndex, false);

			    if (pMissile.m_pShadow != null)
					VVVMgr.SetUseVisual(pMissile.m_pShadow.nVisualIndex, false);

			    //오브젝트 삭제 & 미사일 폭발 존재유무
			    VVVMgr.SetUseVisual(pMissile.m_ObjectID, false);
			    LaunchExplosion(pMissile);
			
			    //완전 삭제
			    m_MissileList.RemoveAt(a);
			    pMissile = null;

			    continue;
		    }
            a++;
        }

		UpdateEventState();
	}

	private void LaunchExplosion(CMissile pMissile)
	{
		if (pMissile.m_missileInfo.m_ExplosionMissile == 0)
			return;
		
		stMissileInfo mMissileInfo = GetMissileInfo(pMissile.m_missileInfo.m_ExplosionMissile);

		if (mMissileInfo.m_nKey == 0)
			return;
		
		for (byte ii = 0; ii < mMissileInfo.m_Count; ++ii)
		{
			int nOrder = ii;
			if (ii % 2 == 0)
			{
				nOrder = nOrder / 2 * -1;
			}
			else
			{
				nOrder = (nOrder/2)+1;
			}

			Vector3 vInterval = mMissileInfo.m_Interval;
			vInterval = vInterval * (float)nOrder;

			CreateMissile(pMissile.m_pUnit, pMissile.m_move.curPos, mMissileInfo.m_nKey, mMissileInfo.m_SoundStart, pMissile.m_nIndex,
				Time.time + mMissileInfo.m_StartDelay + (ii * mMissileInfo.m_IntervalDelay),
				mMissileInfo.m_FirePosition,
				mMissileInfo.m_StartPosition, Vector3.zero, CUnit.e_UnitType.user, vInterval, false);
		}
	}

	private void UpdateEventState()
	{
		switch (CSingleton<CState>.Instance.debug_current_state)
		{
		case CState.E_EVENT_STATES.ESTATE_INIT:
			break;
		case CState.E_EVENT_STATES.ESTATE_INTRO:
			break;
		case CState.E_EVENT_STATES.ESTATE_PLAYING:
		case CState.E_EVENT_STATES.ESTATE_RESULT:
		case CState.E_EVENT_STATES.ESTATE_END_GAME:
			UpdatePosition();
			break;
		}
	}

	public void CreateMissile(CUnit pUnit, Vector3 vDestPosition, int nMissileKey, string strSoundName, int nIndex, float fLaunchTime, string strPositionType = "", Vector3 vStartPosition = new Vector3(), 
		Vector3 vTargetPosition = new Vector3(), CUnit.e_UnitType eUnitType = default(CUnit.e_UnitType), Vector3 vInterval = new Vector3(), bool bOption = false, int nTargetIndex = 0)
	{
		if (pUnit == null)
			return;
        if (pUnit.AnimatorController == null)
            return;
        if (pUnit.move == null)
			return;
			
		CSingleton<CRandomTable>.Instance.CreateSeed();
		
		//정보를 얻는다...
		stMissileInfo missileInfo = GetMissileInfo(nMissileKey);
		if (missileInfo.m_nKey == 0)
			return;

		//공격자방향
		Vector3 fromPosition = new Vector3(pUnit.move.curPos.x, pUnit.move.curPos.y + 0.5f, pUnit.move.curPos.z);

		if (!string.IsNullOrEmpty(strPositionType))
		{
			switch (strPositionType)
			{
				case "local_position":
					{
						CUnitManager uumgr = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
						fromPosition = uumgr.GetUserUnit().move.curPos + vStartPosition;
					}
					break;
				case "world_position":
					{
						fromPosition = missileInfo.m_StartPosition;
					}
					break;
				default:
					if (pUnit.Visual.m_dicSocket.ContainsKey(strPositionType))
					{
						fromPosition = pUnit.Visual.m_dicSocket[strPositionType].position;
					}
					break;
			}
		}

		//각도...
		Vector3 moveToPosition = Vector3.zero;
		switch (missileInfo.m_Direction)
		{
			case stMissileInfo.e_Direction.player:
			{
				moveToPosition = vDestPosition;
				moveToPosition.y += 0.5f;

				float fDegree = 360f - CDefine.CalDegree(fromPosition.x, fromPosition.z, vDestPosition.x, vDestPosition.z);
				float fRadian = fDegree * Mathf.Deg2Rad;
				
				if (missileInfo.m_Type == stMissileInfo.e_Type.straight || missileInfo.m_Type == stMissileInfo.e_Type.guided)
				{
					//0(앞), 1(뒤)
					if (pUnit.UnitType != 0)
					{
						moveToPosition.x = moveToPosition.x - (15 * Mathf.Cos(fRadian));
						moveToPosition.z = moveToPosition.z + (15 * Mathf.Sin(fRadian));
					}
				}

				//목표좌표가 있거나 사거리가 있다면...
				if (vInterval.x != 0 || missileInfo.m_TargetPosition != Vector3.zero)
				{
					float fDistance = Vector3.Distance(fromPosition, moveToPosition);
					CDefine.fTempValue = 360 - CDefine.CalDegree(fromPosition.x, fromPosition.z, moveToPosition.x, moveToPosition.z) + vInterval.x;
					CDefine.vValue = moveToPosition;
					CDefine.vValue.x = (-(fDistance + missileInfo.m_TargetPosition.x) * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad)) + fromPosition.x;
					CDefine.vValue.z = ((fDistance + missileInfo.m_TargetPosition.x) * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad)) + fromPosition.z;
					moveToPosition = CDefine.vValue;
				}
			}
				break;
			case stMissileInfo.e_Direction.front:
			{
				moveToPosition = fromPosition;
				moveToPosition.z = vDestPosition.z;
				moveToPosition.y = vDestPosition.y + 0.5f;

				if (missileInfo.m_Type == stMissileInfo.e_Type.straight ||
                    missileInfo.m_Type == stMissileInfo.e_Type.guided)
				{
					//0(앞), 1(뒤)
					if (pUnit.UnitType != 0)
					{
                        moveToPosition.z = moveToPosition.z - pUnit.GetRadius();
					}   
				}

				//타겟위치가 테이블로 들어있으면...
				if (missileInfo.m_TargetPosition != Vector3.zero)
					moveToPosition += missileInfo.m_TargetPosition;
			}
				break;
			case stMissileInfo.e_Direction.target:
			{
				moveToPosition = vDestPosition;
				
				if (pUnit.UnitType != 0 && missileInfo.m_TargetPosition != Vector3.zero)
					moveToPosition = missileInfo.m_TargetPosition;

				//사거리가 있다면...
				if (vInterval.x != 0)
				{
					float fDistance = Vector3.Distance(fromPosition, moveToPosition);
					CDefine.fTempValue = 360 - CDefine.CalDegree(fromPosition.x, fromPosition.z, moveToPosition.x, moveToPosition.z) + vInterval.x;
					CDefine.vValue = moveToPosition;
					CDefine.vValue.x = (-fDistance * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad)) + fromPosition.x;
					CDefine.vValue.z = (fDistance * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad)) + fromPosition.z;
					moveToPosition = CDefine.vValue;
				}

				if (pUnit.UnitType != 0)
					pUnit.MonsterUnit.m_vTarget_pos = moveToPosition;
			}
				break;
			case stMissileInfo.e_Direction.selfPosition:
			{
				if (strPositionType != "local_position" && strPositionType != "world_position")
				{
					fromPosition = pUnit.move.curPos;
					moveToPosition = pUnit.move.curPos;
				}
				else
				{
					float flocalFix = pUnit.move.curPos.x;
					fromPosition.x = flocalFix;
					moveToPosition.x = flocalFix;
					flocalFix = pUnit.move.curPos.z;
					fromPosition.z = flocalFix;
					moveToPosition.z = flocalFix;
					moveToPosition.y = pUnit.move.curPos.y;
				}

				if (vInterval.x != 0 || missileInfo.m_TargetPosition != Vector3.zero)
				{
					CDefine.fTempValue = 360 - CDefine.CalDegree(pUnit.move.curPos.x, pUnit.move.curPos.z, vDestPosition.x, vDestPosition.z) + vInterval.x;
					moveToPosition.y += missileInfo.m_TargetPosition.y;
					fromPosition.y += missileInfo.m_TargetPosition.y;
					moveToPosition.x = (-missileInfo.m_TargetPosition.x * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad)) + pUnit.move.curPos.x;
					moveToPosition.z = (missileInfo.m_TargetPosition.x * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad)) + pUnit.move.curPos.z;
					if (missileInfo.m_Type == stMissileInfo.e_Type.straight)
					{
						fromPosition.x = moveToPosition.x;
						fromPosition.z = moveToPosition.z;
					}
				}
			}
				break;
			case stMissileInfo.e_Direction.targetPosition:
			{
				if (strPositionType != "local_position" && strPositionType != "world_position")
				{
					fromPosition = vDestPosition;
					moveToPosition = vDestPosition;
				}
				else
				{
					float flocalFix = vDestPosition.x;
					fromPosition.x = flocalFix;
					moveToPosition.x = flocalFix;
					flocalFix = vDestPosition.z;
					fromPosition.z = flocalFix;
					moveToPosition.z = flocalFix;
					moveToPosition.y = vDestPosition.y;
				}

				if (vInterval.x != 0 || missileInfo.m_TargetPosition != Vector3.zero)
				{
					CDefine.fTempValue = 360 - CDefine.CalDegree(vDestPosition.x, vDestPosition.z, pUnit.move.curPos.x, pUnit.move.curPos.z) + vInterval.x;
					moveToPosition.y += missileInfo.m_TargetPosition.y;
					fromPosition.y += missileInfo.m_TargetPosition.y;
					moveToPosition.x = (-missileInfo.m_TargetPosition.x * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad)) + vDestPosition.x;
					moveToPosition.z = ((missileInfo.m_TargetPosition.x * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad)) + vDestPosition.z);
					if (missileInfo.m_Type == stMissileInfo.e_Type.straight)
					{
						fromPosition.x = moveToPosition.x;
						fromPosition.z = moveToPosition.z;
					}
				}
			}
			break;
		}

		//땅볼 거리 보정
		if (missileInfo.m_KeepType == stMissileInfo.e_KeepType.ground)
		{
			float fDistance = Vector3.Distance(fromPosition, moveToPosition);
			CDefine.fTempValue = 360 - CDefine.CalDegree(fromPosition.x, fromPosition.z, moveToPosition.x, moveToPosition.z);
			CDefine.vValue = Vector3.zero;
			CDefine.vValue.x = (-(fDistance * missileInfo.m_KeepGroundPosition) * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad)) + fromPosition.x;
			CDefine.vValue.z = ((fDistance * missileInfo.m_KeepGroundPosition) * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad)) + fromPosition.z;
			moveToPosition = CDefine.vValue;
		}

		if (missileInfo.m_Type == stMissileInfo.e_Type.straight || missileInfo.m_Type == stMissileInfo.e_Type.guided)
		{
			if (strPositionType != "local_position" && strPositionType != "world_position")
			{
				moveToPosition.y = fromPosition.y;
			}
		}
		CMissile pMissile = null;

		switch (missileInfo.m_Type)
		{
			case stMissileInfo.e_Type.straight:
			{
				pMissile = CreateMissile(missileInfo, new CMissileStraight());
				break;
			}
			case stMissileInfo.e_Type.trajectory:
			{
				//창조 > 목표설정 > Init > Start
				pMissile = CreateMissile(missileInfo, new CMissileTrajectory(missileInfo.m_Degree, missileInfo.m_OffSet));
				break;
			}
			case stMissileInfo.e_Type.bezier:
			{
				pMissile = CreateMissile(missileInfo, new CMissileBezier(missileInfo.m_OffSet));
				break;
			}
			case stMissileInfo.e_Type.bezierTrajectory:
			{
				pMissile = CreateMissile(missileInfo, new CMissileBezierTrajectory(missileInfo.m_Degree));
				break;
			}
			case stMissileInfo.e_Type.cluster:
			{
				pMissile = CreateMissile(missileInfo, new CMissileCluster(missileInfo.m_OffSet));
				break;
			}
			case stMissileInfo.e_Type.spriral:
			{
				pMissile = CreateMissile(missileInfo, new CMissileSpriral(missileInfo.m_OffSet));
				break;
			}
			case stMissileInfo.e_Type.arrowShower:
			{
				pMissile = CreateMissile(missileInfo, new CMissileArrowShower(missileInfo.m_OffSet));
				break;
			}
			case stMissileInfo.e_Type.boomerang:
			{
				pMissile = CreateMissile(missileInfo, new CMissileBoomerang(missileInfo.m_OffSet));
				break;
			}
			case stMissileInfo.e_Type.guided:
			{
				CUnitManager uUVMgr = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
				int sIndex = uUVMgr.GetUserUnit().UnitIndex;

				//몬스터 미사일의 경우...(몬스터의 경우 코드에서 별도 타겟지정...)
				if (pUnit.UnitType == 0)
				{
					if (nTargetIndex != 0)
						sIndex = nTargetIndex;
					else
					{
						CUnit nMntIndex = uUVMgr.SearchToNearestEnemy(pUnit, false, true);
						if (nMntIndex != null)
							sIndex = nMntIndex.UnitIndex;
						else
							sIndex = 0;
					}
				}

				pMissile = CreateMissile(missileInfo, new CMissileGuid(missileInfo.m_Degree, sIndex));
				break;
			}
			case stMissileInfo.e_Type.follow:
			{
				if (missileInfo.m_Direction == stMissileInfo.e_Direction.selfPosition)
					pMissile = CreateMissile(missileInfo, new CMissileFollow(pUnit.UnitIndex));
				else
				{
					CUnitManager uUVMgr = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
					pMissile = CreateMissile(missileInfo, new CMissileFollow(uUVMgr.GetUserUnit().UnitIndex));
				}
				break;
			}
			case stMissileInfo.e_Type.turnguided:
			{
				pMissile = CreateMissile(missileInfo, new CMissileTurnGuidUnit(missileInfo.m_Degree, pUnit.UnitIndex, missileInfo.m_TargetPosition.x));
				break;
			}
		}
		//이동 미사일의 시작과 끝점 지정
		if (pMissile != null)
		{
			pMissile.m_pUnit = pUnit;
			pMissile.m_LaunchStartTime = fLaunchTime == 0 ? Time.time : fLaunchTime;
			pMissile.m_Index = nMissileKey;
			pMissile.m_SoundName = strSoundName;
			pMissile.m_PositionType = strPositionType;
			pMissile.m_StartPosition = vStartPosition;
			pMissile.m_TargetPosition = vTargetPosition;
			pMissile.m_nIndex = nIndex;
			pMissile.m_Position = fromPosition;
			pMissile.m_MoveToPosi = moveToPosition;
			pMissile.m_IsUseWarning = false;
			pMissile.m_fLength = Vector3.Distance(pMissile.m_Position, pMissile.m_MoveToPosi);

			pMissile.m_missileInfo = missileInfo;
			pMissile.m_move = new CMove();
			pMissile.m_MDInfo.m_vTargetPos = missileInfo.m_EffectName;
			pMissile.m_MDInfo.m_fDamage = missileInfo.m_AtkScale;
			pMissile.m_MDInfo.m_iHitSoundIndex = missileInfo.m_SoundEnd;
			pMissile.m_MDInfo.m_eDestroyType = missileInfo.m_Destroy;
			pMissile.m_MDInfo.m_strObjectName = missileInfo.m_ModelName;
			pMissile.m_MDInfo.m_eDamageType = missileInfo.m_damageType;
			if (pMissile.m_missileInfo.m_Speed == 0 && pMissile.m_missileInfo.m_SpeedMeter == 0)
				pMissile.m_FlyTime = 1;
			else
			{
				if (pMissile.m_missileInfo.m_Speed != 0)
					pMissile.m_FlyTime = pMissile.m_missileInfo.m_Speed;
				else
					pMissile.m_FlyTime = (pMissile.m_fLength / pMissile.m_missileInfo.m_SpeedMeter);
			}
			
			//명중사거리
			if (pMissile.m_missileInfo.m_AccuracyRange != 0)
			{
				moveToPosition = pMissile.m_MoveToPosi;
				float fDistance = Vector3.Distance(pMissile.m_Position, pMissile.m_MoveToPosi);
				float fRandomX = CSingleton<CRandomTable>.Instance.GetRandom(8, -pMissile.m_missileInfo.m_AccuracyRange, pMissile.m_missileInfo.m_AccuracyRange);
				float fRandomZ = CSingleton<CRandomTable>.Instance.GetRandom(9, -pMissile.m_missileInfo.m_AccuracyRange, pMissile.m_missileInfo.m_AccuracyRange);
				moveToPosition.x += fRandomX;
				moveToPosition.z += fRandomZ;
				pMissile.m_MoveToPosi = moveToPosition;
				
				//타깃위치에 표시가 될 경우...
				if (missileInfo.m_Direction == stMissileInfo.e_Direction.target ||
					missileInfo.m_Direction == stMissileInfo.e_Direction.selfPosition ||
					missileInfo.m_Direction == stMissileInfo.e_Direction.targetPosition)
				{
					fromPosition = pMissile.m_Position;
					fromPosition.x += fRandomX;
					fromPosition.z += fRandomZ;
					pMissile.m_Position = fromPosition;
					pMissile.m_move.curPos = fromPosition;
				}

				//직선의 경우 이동거리 고정...
				if (missileInfo.m_Type == stMissileInfo.e_Type.straight)
					pMissile.m_fLength = fDistance;
				else
					pMissile.m_fLength = Vector3.Distance(pMissile.m_Position, pMissile.m_MoveToPosi);
			}

			fromPosition = pMissile.m_Position;
			moveToPosition = pMissile.m_MoveToPosi;
			CDefine.IsNanFloat(ref fromPosition.x);
			CDefine.IsNanFloat(ref fromPosition.y);
			CDefine.IsNanFloat(ref fromPosition.z);
			CDefine.IsNanFloat(ref moveToPosition.x);
			CDefine.IsNanFloat(ref moveToPosition.y);
			CDefine.IsNanFloat(ref moveToPosition.z);

			pMissile.m_Position = fromPosition;
			pMissile.m_move.curPos = fromPosition;
			pMissile.m_MoveToPosi = moveToPosition;
			
			//위험영역지정
			float fWarningStartTime = 0;
			if (missileInfo.m_WarningTime != 0)
			{
				pMissile.m_IsUseWarning = true;
				fWarningStartTime = fLaunchTime == 0 ? Time.time : fLaunchTime;
			}
			pMissile.m_WarningStartTime = fWarningStartTime;

			//명중도착
			pMissile.m_EndTime = pMissile.m_LaunchStartTime + pMissile.m_FlyTime;

			if (pMissile.m_missileInfo.m_KeepType == stMissileInfo.e_KeepType.keep2x) //타격후 판정 시간 2배(회오리)
			{
				pMissile.m_EndTime += pMissile.m_FlyTime;
			}
			else if (missileInfo.m_KeepType == stMissileInfo.e_KeepType.ground)	//거리 보정
			{
				pMissile.m_EndTime += pMissile.m_FlyTime*(1/missileInfo.m_KeepGroundPosition);
			}

			pMissile.m_fSpeed = pMissile.m_fLength / pMissile.m_FlyTime;

			//공격방향과 상태방향에 따라 바라보는 방향을 수정...
			if (pUnit.UnitType != 0 && fromPosition == pMissile.m_MoveToPosi)
			{
				pMissile.m_IsNonRotation = true;
				moveToPosition.y += 0.01f;
				pMissile.m_MoveToPosi = moveToPosition;
				pMissile.m_fSpeed = 0.01f;
			}

			//경고 시간
			if (missileInfo.m_WarningTime != 0)
			{
				pMissile.m_LaunchStartTime += missileInfo.m_WarningTime;
				pMissile.m_EndTime += missileInfo.m_WarningTime;
			}

			//폭발 시간체크
			if (missileInfo.m_ExplosionTime != 0)
			{
				if (pMissile.m_EndTime < Time.time + missileInfo.m_ExplosionTime)
					pMissile.m_EndTime = Time.time + missileInfo.m_ExplosionTime;
			}
			
			CCollisionProcess[] pCollisionProcess;

            CVisualManager VVVMgr = (CVisualManager)Manager(EManagerID.MI_START_INIT);
			pMissile.m_pVisual = VVVMgr.AddNotUseVisual(pMissile.m_missileInfo.m_ModelNo, false, new Vector3(), new Quaternion(), false);

			//그림자 미사일
            if (missileInfo.m_ShadowScale > 0)
            {
                CUIManager uuumgr = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
                pMissile.m_pShadow = uuumgr.CreateAttachShadow(null, pMissile, missileInfo.m_ShadowScale);
                pMissile.m_pShadow.m_fxRoot.SetActive(false);
            }

            pMissile.m_pVisual.m_fxRoot.SetActive(false);
			pMissile.m_ObjectID = pMissile.m_pVisual.nVisualIndex;
			pMissile.m_pVisual.m_fxTransform.parent = m_ParentMissile.transform;
			pCollisionProcess = pMissile.m_pVisual.m_fxRoot.GetComponentsInChildren<CCollisionProcess>(true);
			for (int ii = 0; ii < pCollisionProcess.Length; ++ii)
			{
				pCollisionProcess[ii].SetUnit(pMissile.m_pUnit);
				pCollisionProcess[ii].SetMissile(pMissile);
				pMissile.AddCollisionProcess(pCollisionProcess[ii]);
			}
			pMissile.EnableAllCollision(false); //기본값은 false이고 미사일에 의해 set적용
			pMissile.m_pVisual.m_fxTransform.position = pMissile.m_Position;
			pMissile.m_pVisual.m_fxTransform.localScale = pMissile.m_pVisual.m_vecDefaultLocalScale;

			if (pMissile.m_missileInfo.m_ModelSize != 0)
				pMissile.m_pVisual.m_fxTransform.localScale = (pMissile.m_pVisual.m_vecDefaultLocalScale) * (pMissile.m_missileInfo.m_ModelSize);

			//몬스터가 쓰는 경우
			if (pUnit.UnitType != 0)
			{
				CUIManager UIIMgr = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
				pMissile.m_MissileAlertEffect = UIIMgr.CreateAttachDangerMark(null, pMissile);
			}

			if (!pMissile.m_IsNonRotation && pMissile.m_Position != Vector3.zero && pMissile.m_MoveToPosi != Vector3.zero && (pMissile.m_MoveToPosi - pMissile.m_Position) != Vector3.zero)
			{
				pMissile.m_move.m_vec3Rotate = Quaternion.LookRotation(pMissile.m_MoveToPosi - pMissile.m_Position).eulerAngles;
				VVVMgr.ResetRotation(pMissile.m_ObjectID);
				VVVMgr.SetRotation(pMissile.m_ObjectID, pMissile.m_move.m_vec3Rotate);
			}
		}
	}

	private CMissile CreateMissile(stMissileInfo missileInfo, CMissile missile)
	{
		for (int ii=0; ii<m_MissileList.Count; ++ii)
		{
			if (object.Equals(missile, m_MissileList[ii]) == true)
			{
				return null;
			}
		}
		
        missile.m_Key = m_nNewMissileKey++;
        missile.m_nUserKey = m_nUserKey;
		m_MissileList.Add(missile);
		
		return missile;
	}

	public CMissile GetMissile(int nKey)
	{
		for (int ii=0; ii<m_MissileList.Count; ++ii)
		{
			if (m_MissileList[ii].m_Key == nKey)
				return m_MissileList[ii];
		}
		
		return null;
	}

	public void RemoveMissile(int nKey)
	{
		CVisualManager VVVMgr = (CVisualManager)Manager(EManagerID.MI_START_INIT);
		
		CMissile pMissile = null;
		for (int ii = 0; ii < m_MissileList.Count; ++ii)
		{
			pMissile = m_MissileList[ii];
			if (pMissile == null)
				continue;
			
			if (pMissile.m_Key == nKey)
			{
				if (pMissile.m_MissileAlertEffect != null)
					VVVMgr.SetUseVisual(pMissile.m_MissileAlertEffect.nVisualIndex, false);

				if (pMissile.m_pShadow != null)
					VVVMgr.SetUseVisual(pMissile.m_pShadow.nVisualIndex, false);

				VVVMgr.SetUseVisual(pMissile.m_ObjectID, false);

				LaunchExplosion(pMissile);
				m_MissileList.RemoveAt(ii);
				pMissile = null;
				break;
			}
		}
	}

	//미사일 관련
	public void RemoveMissile(int nKey, System.Type missileType)
	{
		CVisualManager VVVMgr = (CVisualManager)Manager(EManagerID.MI_START_INIT);
		
		CMissile pMissile = null;
		for (int ii = 0; ii < m_MissileList.Count; ++ii)
		{
			pMissile = m_MissileList[ii];
			if (pMissile == null)
				continue;
			
			if (pMissile.GetType() == missileType && pMissile.m_Key == nKey)
			{
				if (pMissile.m_MissileAlertEffect != null)
					VVVMgr.SetUseVisual(pMissile.m_MissileAlertEffect.nVisualIndex, false);
				
				if (pMissile.m_pShadow != null)
					VVVMgr.SetUseVisual(pMissile.m_pShadow.nVisualIndex, false);
				
				VVVMgr.SetUseVisual(pMissile.m_ObjectID, false);
				
				m_MissileList.RemoveAt(ii);
				pMissile = null;
				break;
			}
		}
	}

	//캐스팅 취소에 따른 미사일을 제거함...
	public void RemoveMissileBeforeStartDelay(CUnit pUnit)
	{
		CVisualManager VVVMgr = (CVisualManager)Manager(EManagerID.MI_START_INIT);
		
		CMissile pMissile = null;
        int a = 0;
        while (a < m_MissileList.Count)
        {
            pMissile = m_MissileList[a];
            if (pMissile == null)
            {
                m_MissileList.RemoveAt(a);
                continue;
            }

            if (pMissile.m_pUnit.UnitIndex == pUnit.UnitIndex)
            {
                //발사전 여부
                if ((pMissile.m_WarningStartTime == 0 && Time.time < pMissile.m_LaunchStartTime) ||
                    (pMissile.m_WarningStartTime != 0 && Time.time < pMissile.m_WarningStartTime))
                {
                    if (pMissile.m_MissileAlertEffect != null)
                        VVVMgr.SetUseVisual(pMissile.m_MissileAlertEffect.nVisualIndex, false);

                    if (pMissile.m_pShadow != null)
                        VVVMgr.SetUseVisual(pMissile.m_pShadow.nVisualIndex, false);

                    VVVMgr.SetUseVisual(pMissile.m_ObjectID, false);

                    m_MissileList.RemoveAt(a);
				    pMissile = null;
				    continue;
			    }
		    }

            a++;
		}
	}

	//타겟이 따라가는 미사일 모두 제거
	public void RemoveMissileBeforeStartDelayAndFollowTarget(CUnit pUnit)
	{
		CVisualManager VVVMgr = (CVisualManager)Manager(EManagerID.MI_START_INIT);
		
		CMissile pMissile = null;
        int a = 0;
        while (a < m_MissileList.Count)
        {
            pMissile = m_MissileList[a];
            if (pMissile == null)
            {
                m_MissileList.RemoveAt(a);
                continue;
            }
            
            if (pMissile.m_pUnit.UnitIndex == pUnit.UnitIndex)
            {
                //발사전 여부
                if ((pMissile.m_WarningStartTime == 0 && Time.time < pMissile.m_LaunchStartTime) ||
                    (pMissile.m_WarningStartTime != 0 && Time.time < pMissile.m_WarningStartTime) ||
                    (pMissile.m_missileInfo.m_Type == stMissileInfo.e_Type.follow &&
                    pMissile.m_missileInfo.m_Direction == stMissileInfo.e_Direction.selfPosition))
                {
                    if (pMissile.m_MissileAlertEffect != null)
                        VVVMgr.SetUseVisual(pMissile.m_MissileAlertEffect.nVisualIndex, false);

                    if (pMissile.m_pShadow != null)
                        VVVMgr.SetUseVisual(pMissile.m_pShadow.nVisualIndex, false);

                    VVVMgr.SetUseVisual(pMissile.m_ObjectID, false);

                    m_MissileList.RemoveAt(a);
				    pMissile = null;
				    continue;
				}
			}

            a++;
		}
	}

	//몬스터 관련...
	public void DelayMissile(int nKey, float fTime)
	{
		CMissile pMissile = null;
		for (int ii = 0; ii < m_MissileList.Count; ++ii)
		{
			pMissile = m_MissileList[ii];
			if (pMissile == null)
				continue;

			//유저의 미사일을 찾는다
			if (pMissile.m_pUnit == null)
				continue;

			if (pMissile.m_pUnit.UnitIndex == nKey)
			{
				if ((pMissile.m_WarningStartTime == 0 && Time.time < pMissile.m_LaunchStartTime) ||
					(pMissile.m_WarningStartTime != 0 && Time.time < pMissile.m_WarningStartTime))
				{
					pMissile.m_LaunchStartTime += fTime;
					pMissile.m_EndTime += fTime;
					if (pMissile.m_missileInfo.m_WarningTime != 0)
						pMissile.m_WarningStartTime += fTime;
				}
			}
		}
	}

	private void UpdatePosition()
	{
		CVisualManager VVVMgr = (CVisualManager)Manager(EManagerID.MI_START_INIT);
        CUIManager UIIMgr = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);

		CMissile missile = null;
		for (int ii = 0; ii < m_MissileList.Count; ++ii)
		{
			missile = m_MissileList[ii];
            if (missile == null)
                continue;
            if (missile.m_pVisual == null)
                continue;

            missile.m_move.TargetRotation();
			if (missile.m_move.curPos - missile.m_move.m_BeforePosition == Vector3.zero)
			{
				//자신의 캐릭터의 경우 바인딩 되어짐...
				if (missile.m_pUnit.AnimatorController != null && missile.m_pUnit.UnitType == CUnit.e_UnitType.user)
					if (!string.IsNullOrEmpty(missile.m_PositionType) && missile.m_PositionType != "local_position" && missile.m_PositionType != "world_position")
					{
						if (missile.m_missileInfo.m_Direction != stMissileInfo.e_Direction.selfPosition)
						{
							if (missile.m_missileInfo.m_Direction != stMissileInfo.e_Direction.targetPosition)
							{
								missile.m_move.curPos = VVVMgr.GetPositionBip(missile.m_pUnit.Visual.nVisualIndex, missile.m_PositionType);
								missile.m_move.m_vec3Rotate = VVVMgr.GetRotationBip(missile.m_pUnit.Visual.nVisualIndex, missile.m_PositionType);
								missile.CalcTime(missile.m_move.curPos);
							}
						}
					}
			}

            if (CDefine.IsNanFloat(ref missile.m_move.curPos.x))
                missile.m_move.curPos.x = missile.m_move.m_BeforePosition.x;
            if (CDefine.IsNanFloat(ref missile.m_move.curPos.y))
                missile.m_move.curPos.y = missile.m_move.m_BeforePosition.y;
            if (CDefine.IsNanFloat(ref missile.m_move.curPos.z))
                missile.m_move.curPos.z = missile.m_move.m_BeforePosition.z;

			VVVMgr.SetPosition(missile.m_ObjectID, missile.m_move.curPos);
			VVVMgr.ResetRotation(missile.m_ObjectID);
            VVVMgr.SetRotation(missile.m_ObjectID, missile.m_move.m_vec3Rotate);

            UIIMgr.UpdatePositionToDangerMark(missile.m_MissileAlertEffect, missile.m_move, missile.m_pVisual, null, missile);
            UIIMgr.UpdatePositionToShadow(missile.m_pShadow, missile.m_pVisual);

            missile.m_move.m_BeforePosition = missile.m_move.curPos;
		}
	}
}
