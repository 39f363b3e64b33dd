/*
 * Holds per-account player state. CUser pairs an id and an address with a CUserInfo created in its
 * constructor. CUserInfo keeps flags, counters, owned characters, stage choices, consumables,
 * purchase receipts and ad timers. NewCharacter and AddCharacter add a class only when it is not
 * owned yet, and ChangeCharacter points mainHero at the chosen list entry, which most hero methods
 * here forward to. Numeric counters are stored with CDefine.nStaticValue added and subtracted
 * again on read. AdminReset returns much of this to defaults and also resets related state in
 * CGlobalUI and the map control.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary> 유저 정보 클래스 </summary>
public class CUser
{
    public long nHashCode;          // 고유 아이디
    public CUserInfo eUserInfo;     // 유저 정보

    /// <summary>
    /// Both start empty rather than null.
    /// </summary>
    public string sID = string.Empty;
    public string sIP = string.Empty;

    public CUser()
    {
        // eUserInfo exists as soon as a CUser does, so readers such as the '@n' code in
        // CMessageProcess can reach eUserInfo.sName straight away.
        eUserInfo = new CUserInfo();
    }

    //-------------------------------------------------------------------------------------------------------
    // 파괴자
    public void OnDestroy()
    {
    }
}

/// <summary> 유저 정보 클래스 </summary>
public class CUserInfo
{
    /// <summary>
    /// Grades in rising order from F = 0 to SS = 6; max is 7, the number of grades.
    /// </summary>
    public enum e_MapResult { F = 0, D, C, B, A, S, SS, max }

    public bool bGod;           // 무적 상태
    public bool bCheat;         // 치트라면
    public bool bBlocking;      // 블락됫음
    public bool bTutorial;      // 튜토리얼 중
    public bool bForbidden;     // 금지된 지역
    public bool bTicket;        // 티켓
    public bool bLoading;       // 로딩 플레그
    public bool bLobbyStart;    // 로비시작 했다고 정변 전송(매칭이나 이딴거 무시)

    public bool isLogInOk;          // 서버 접속 했는지 여부

    public byte byVehicleOnRide;    // 골드 로드 하여 탑승중인 탈것

    public bool bIsClearTutorial;   // 튜토리얼 완료 여부

    public int nPlayerIndex;        // 내 인덱스 번호

    public int nCharacterNo;    // 현재 캐릭
    public byte byDifficulty;      // 마지막 난이도
    public int nSoundOption;    // 사운드 옵션

    /// <summary>
    /// Stamped with the construction time; GetRemineReceivedGoldTime and GetRemineAdPossibleOnTime
    /// count from these.
    /// </summary>
    public DateTime eRemainQuestTime = DateTime.Now;
    public DateTime eReceivedGoldTime = DateTime.Now;
    public DateTime eAdPossibleTime = DateTime.Now; //AD버튼을 다시 누르기까지의 시간

    /// <summary>
    /// Maps a world index to the last chosen stage value; see SetLastSelectMap and
    /// GetLastSelectMap.
    /// </summary>
    private Dictionary<ushort, int> dicLastSelectMap = new Dictionary<ushort, int>();

    public System.Collections.Generic.List<int> liSkillBook = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> liSkillBattleCombat = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> liSkillPassive = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Maps an item id to the count held; CheckPotion reads it, UsePotion decrements it, and
    /// dicItemConsumeStorage1 exposes it.
    /// </summary>
    private Dictionary<int, int> dicItemConsumeStorage = new Dictionary<int, int>();

    /// <summary>
    /// Each counter holds its value plus CDefine.nStaticValue (nStaticValueByte for VIP). Starting
    /// at the offset itself makes every matching property read 0 on a new object.
    /// </summary>
    private int m_nGold = CDefine.nStaticValue;
    private int m_nPaidGold = CDefine.nStaticValue;
    private byte m_nVip = CDefine.nStaticValueByte;
    private int m_nHpLimit = CDefine.nStaticValue;
    private int m_nMaxHp = CDefine.nStaticValue;
    private int m_nLevel = CDefine.nStaticValue;
    private int m_nPlaySec = CDefine.nStaticValue;
    private int m_nExperience = CDefine.nStaticValue;

    public string sName = "이름없음";

    public bool bGamble;
    public bool bTimer;
    public byte nPorgressNotify;     // 하루 퀘스트 갯수 확인할때 표시 여부
    public bool bIsVibration;       // 진동

    public CInput.e_JoypadType eJoypadType = CInput.e_JoypadType.F;

    public System.Collections.Generic.List<CCharacter> liCharacter = new System.Collections.Generic.List<CCharacter>();
    public System.Collections.Generic.List<int> liInventory = new System.Collections.Generic.List<int>();

    /// <summary>
    /// Starts as a standalone CCharacter that is not in liCharacter. ChangeCharacter replaces it
    /// with the list entry of the chosen class, and the forwarding methods act on whichever object
    /// it holds.
    /// </summary>
    public CCharacter mainHero = new CCharacter();

    public System.Collections.Generic.List<cAdpopcornInfo> m_lAdInfo = new System.Collections.Generic.List<cAdpopcornInfo>();

    // 계정 플래그 / 알림 (saved in mainData)
    public bool bEventSkinUpdateComplete;
    public bool bExpUp;
    public bool bGoldUp;
    public bool bFlagReview;
    public bool bFlagRename;
    public bool m_bExtend_Stage1_01;    // stage 2 grades moved to the extended stages once
    public bool bFlagAdmob;         // 광고 제거
    public bool bFlagSpecial;
    public bool bOnAlarmGoogle;     // 새 업적/순위 알림
    public bool bOnAlarmAchieve;
    public bool bOnAlarmLeaderBoard;
    public bool bResetRelic;
    public int iKillBoxCount;       // 누적 상자 파괴 수
    public int iKillMonsterCount;   // 누적 몬스터 처치 수
    public bool bbn;                // 이벤트 골드 받음
    public bool bbd;                // 시간 골드 보상 대기

    public List<int> listTutorial = new List<int>();            // 완료한 튜토리얼
    public List<int> listRewardNoSkillUp = new List<int>();     // 노스킬 보상 받은 맵
    public List<int> listRewardNoHit = new List<int>();         // 노히트 보상 받은 맵
    public List<int> listRewardNoDotge = new List<int>();       // 노회피 보상 받은 맵

    /// <summary>
    /// Kept private and exposed through the properties near the end. Receipts may repeat, while
    /// AddPurchaseSkinIndex keeps skin indexes unique.
    /// </summary>
    private System.Collections.Generic.List<string> liPurchaseInfo = new System.Collections.Generic.List<string>();      // 구매 정보
    private System.Collections.Generic.List<int> liPurchaseSkinIndex = new System.Collections.Generic.List<int>();      // 각 캐릭터 구매한 스킨 인덱스
    private List<string> liiOSPurchaseInfo = new List<string>();

    //-------------------------------------------------------------------------------------------------------
    // 파괴자
    public void OnDestroy()
    {
        // After this, liCharacter is null, so any later character lookup on this object throws.
        ClearCharacter();
        liCharacter = null;
    }

    //-------------------------------------------------------------------------------------------------------
    public void ClearCharacter()
    {
        // Only empties liCharacter; mainHero is not touched and still refers to the character it
        // held.
        CCharacter eCharacter = null;
        for (int i = 0; i < liCharacter.Count; i++)
        {
            eCharacter = liCharacter[i];
            if (eCharacter != null)
            {
                eCharacter = null;
            }
        }

        liCharacter.Clear();
    }

    //-------------------------------------------------------------------------------------------------------
    // 캐릭터 스킬 초기화
    public void ResetSkill(int nCharacter)
    {
        // Resets skills on the first owned character of that class; if none matches, nothing
        // happens.
        foreach (CCharacter eIter in liCharacter)
        {
            if (eIter.characterClass == nCharacter)
            {
                eIter.ResetSkill();
                break;
            }
        }
    }

    //-------------------------------------------------------------------------------------------------------
    // 초기화
    public void Init()
    {
    }

    //-------------------------------------------------------------------------------------------------------
    // 레벨업 스테이터스 포인트 리셋
    public void ResetStatsPoint()
    {
        // This and the thin wrappers below forward to mainHero, so they act on the current hero
        // only.
        mainHero.ResetStatsPoint();
    }

    //-------------------------------------------------------------------------------------------------------
    public CPlayerInfo GetMainPlayer()
    {
        return mainHero.GetMainPlayer();
    }

    //-------------------------------------------------------------------------------------------------------
    public CPlayerInfo GetPlayer(int index)
    {
        return mainHero.GetPlayer(index);
    }

    //-------------------------------------------------------------------------------------------------------
    // 다시 셋팅해라.....
    public void AdminReset()
    {
        // Values go through the properties so the stored fields get their offset. VIP and level
        // come back as 1, not the 0 of a new object. dicLastSelectMap, the iOS receipts, mainHero,
        // the account flags, the kill counts and nContinuePrice are left as they are.
        nGold = 0;
        nPaidGold = 0;
        nVip = 1;
        nHpLimit = 0;
        byMaxHp = 0;
        nLevel = 1;
        nPlaySec = 0;
        nExperience = 0;
        liSkillBook.Clear();
        liSkillBattleCombat.Clear();
        liSkillPassive.Clear();
        dicItemConsumeStorage.Clear();

        sName = string.Empty;

        bGod = false;
        bCheat = false;
        bBlocking = false;
        bTutorial = false;
        bForbidden = false;
        bLoading = false;
        bLobbyStart = false;
        isLogInOk = false;
        bIsClearTutorial = false;

        nPorgressNotify = 0;
        eRemainQuestTime = System.DateTime.Now;
        eReceivedGoldTime = System.DateTime.Now;
        bGamble = false;
        bTimer = false;
        eAdPossibleTime = System.DateTime.Now;
        bIsVibration = false;
        nSoundOption = 0;

        eJoypadType = CInput.e_JoypadType.F;

        liInventory.Clear();

        nCharacterNo = 0;
        byDifficulty = 0;
        nPlayerIndex = 0;
        byVehicleOnRide = 0;

        // Characters are dropped, but mainHero is not reassigned.
        ClearCharacter();

        m_lAdInfo.Clear();

        liPurchaseInfo.Clear();
        liPurchaseSkinIndex.Clear();
        listTutorial.Clear();
        listRewardNoSkillUp.Clear();
        listRewardNoHit.Clear();
        listRewardNoDotge.Clear();

        bTicket = false;

        // UI state held in the CGlobalUI singleton is reset too. liBoss gets a new list rather
        // than being cleared, so any holder of the old list still sees its contents.
        CSingleton<CGlobalUI>.Instance.bFind = false;
        CSingleton<CGlobalUI>.Instance.nFindCount = 0;
        CSingleton<CGlobalUI>.Instance.bShowWhiteWindow = false;
        CSingleton<CGlobalUI>.Instance.stLastDifficulty = string.Empty;
        CSingleton<CGlobalUI>.Instance.stLastChapter = string.Empty;
        CSingleton<CGlobalUI>.Instance.nBossIndex = 0;

        CSingleton<CGlobalUI>.Instance.liBoss = new List<string>();

        CSingleton<CGlobalUI>.Instance.fOtherJoyAngleEuler = 0f;

        CSingleton<CGlobalUI>.Instance.eShopTab = CGlobalUI.e_ShopTab.none;

        CSingleton<CGlobalUI>.Instance.bIsOnOvering = false;

        // The map control is looked up by CI_START_INIT and cast to CMapControl before its clear
        // info is reset.
        CMapControl Control = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        Control.ResetClearMapInfo();
    }

    //-------------------------------------------------------------------------------------------------------
    // 캐릭터 인벤토리 수 세팅하기 
    public void SetMaxInvenSize(short invenNum)
    {
        mainHero.SetMaxInvenSize(invenNum);
    }
    //-------------------------------------------------------------------------------------------------------
    // 캐릭터 인벤토리 수 늘리기 
    public void AddMaxInvenSize(short invenNum)
    {
        mainHero.AddMaxInvenSize(invenNum);
    }

    //-------------------------------------------------------------------------------------------------------
    //캐릭터 레벨 겟
    public byte GetLevel(int index = 0)
    {
        return mainHero.GetLevel(index);
    }

    //-------------------------------------------------------------------------------------------------------
    // 새로운 케릭터를 생성하자
    public void NewCharacter(int nIndex, bool bIsCoreSelected = false)
    {
        // Does nothing if the class is already owned. Otherwise it builds a character at level 0
        // with 30 inventory slots and default skills and stats. When bIsCoreSelected is true,
        // AddCharacter then makes it mainHero.
        if (CheckCharacter(nIndex) == false) // 해당 케릭터가 없으면
        {
            CCharacter eCharacter = new CCharacter();
            eCharacter.characterClass = nIndex;
            eCharacter.exp = 0;
            eCharacter.btClassId = 0;
            eCharacter.bCore = bIsCoreSelected;
            eCharacter.level = 0;
            eCharacter.plusLevel = 0;
            eCharacter.maxInvenSize = 30;
            eCharacter.SetDefaultSkillLevel();
            eCharacter.ResetStatsPoint();
            AddCharacter(eCharacter);   // 추가해 준다.
        }
    }

    //-------------------------------------------------------------------------------------------------------
    // 캐릭터 정보를 추가하자 
    public void AddCharacter(CCharacter eCharacter)
    {
        // A new class gets a fresh CPlayerInfo and is appended, and if it is marked bCore it
        // becomes mainHero. An owned class is replaced through UpdateCharacter.
        if (CheckCharacter(eCharacter.characterClass) == false) // 해당 케릭터가 없으면
        {
            CPlayerInfo eNewPlayerInfo = new CPlayerInfo();
            eNewPlayerInfo.Init();
            eCharacter.myPlayer = eNewPlayerInfo;
            liCharacter.Add(eCharacter);    // 추가해 준다.
            if (eCharacter.bCore == true)
            {
                ChangeCharacter(eCharacter.characterClass, eCharacter.btClassId);
            }
        }
        else
        {
            UpdateCharacter(eCharacter);
        }
    }

    //-------------------------------------------------------------------------------------------------------
    // 캐릭터 변경 하자 
    public void ChangeCharacter(int nCharacter, byte btClassId)
    {
        // Does nothing unless the class is owned. Otherwise the matching entry becomes mainHero
        // with bCore set and every other entry loses bCore. btClassId is stored both on the entry
        // and in byDifficulty, and the new hero's stat points are reset.
        if (CheckCharacter(nCharacter) == true) // 해당 케릭터가 있으면
        {
            for (int i = 0; i < liCharacter.Count; ++i)
            {
                if (liCharacter[i].characterClass == nCharacter)
                {
                    mainHero = liCharacter[i];
                    nCharacterNo = nCharacter;
                    byDifficulty = btClassId;
                    liCharacter[i].bCore = true;
                    liCharacter[i].btClassId = btClassId;
                }
                else
                {
                    liCharacter[i].bCore = false;
                }
            }
            // The hero in play gets its stats from its level, upgrades and relics.
            mainHero.ResetStatsPoint();
        }
    }

    //-------------------------------------------------------------------------------------------------------
    // 캐릭터 정보를 업데이트 하자 
    public void UpdateCharacter(CCharacter characterInfo)
    {
        // The stored entry of that class is removed and the given object, with a fresh
        // CPlayerInfo, is appended in its place. It therefore moves to the end of the list, which
        // changes the index GetCharacterSelected looks at. If no entry matched, it is simply
        // added.
        CCharacter eCharacter = GetCharacter(characterInfo.characterClass);
        liCharacter.Remove(eCharacter);
        CPlayerInfo eNewPlayerInfo = new CPlayerInfo();
        eNewPlayerInfo.Init();
        characterInfo.myPlayer = eNewPlayerInfo;
        liCharacter.Add(characterInfo); // 추가해 준다.

        if (characterInfo.bCore == true)
        {
            ChangeCharacter(characterInfo.characterClass, characterInfo.btClassId);
        }
    }

    //-------------------------------------------------------------------------------------------------------
    // 캐릭터 정보를 가져오자 
    public CCharacter GetCharacter(int nIndex)
    {
        // Returns the first character of that class, or null.
        foreach (CCharacter eIter in liCharacter)
        {
            if (eIter.characterClass == nIndex)
            {
                return eIter;
            }
        }

        return null;
    }

    //-------------------------------------------------------------------------------------------------------
    // 지정 캐릭터 정보 가져오자
    public CCharacter GetCharacterSelected()
    {
        // Looks only at position nPlayerIndex. It returns that entry only if its class equals
        // nCharacterNo and it is marked bCore; otherwise it returns null.
        if (liCharacter.Count > nPlayerIndex)
        {
            if (liCharacter[nPlayerIndex].characterClass == nCharacterNo && liCharacter[nPlayerIndex].bCore == true)
            {
                return liCharacter[nPlayerIndex];
            }
        }
        return null;
    }

    //-------------------------------------------------------------------------------------------------------
    // 캐릭터 있는지 없는지 확인
    public bool CheckCharacter(int nNumber)
    {
        // Linear search by characterClass; the add methods use it to avoid adding a class twice.
        for (int i = 0; i < liCharacter.Count; ++i)
        {
            if (liCharacter[i].characterClass == nNumber)
            {
                return true;
            }
        }
        return false;
    }

    //-------------------------------------------------------------------------------------------------------
    // 캐릭터 스킬 오션 레벨 셋팅한다
    public void SetSkillOptionLevel(int nCharacter, int skillID, byte Level)
    {
        // Sets SkillOpts[skillID] on the first character of that class only.
        foreach (CCharacter eIter in liCharacter)
        {
            if (nCharacter == eIter.characterClass)
            {
                eIter.SkillOpts[skillID] = Level;
                break;
            }
        }
    }

    //-------------------------------------------------------------------------------------------------------
    // 헌터 스킬 골드 
    public void AddSkillGold(byte btGold)
    {
        mainHero.AddSkillGold(btGold);
    }

    //-------------------------------------------------------------------------------------------------------
    // 헌침 상태 정보 셋팅
    public bool AddHunterInfo(stCardInfo sMonCardInfo)
    {
        // The account's bTutorial and bCheat flags go along with the card.
        return mainHero.AddHunterInfo(sMonCardInfo, bTutorial, bCheat);
    }

    //-------------------------------------------------------------------------------------------------------
    // 헌터 경험치 초기화 
    public void ResetExperience()
    {
        mainHero.ResetExperience();
    }

    //-------------------------------------------------------------------------------------------------------
    // 헌터 경험치 가져오기
    public int GetHunterExp()
    {
        return mainHero.GetHunterExp();
    }

    //-------------------------------------------------------------------------------------------------------
    // 헌터 골드 추가
    public void AddHunterGold(int nGold)
    {
        // bTutorial is passed along with the amount.
        mainHero.AddHunterGold(nGold, bTutorial);
    }

    //-------------------------------------------------------------------------------------------------------
    public int GetPrevHunterGold()
    {
        return mainHero.GetPrevHunterGold();
    }

    //-------------------------------------------------------------------------------------------------------
    public int GetHunterGold()
    {
        return mainHero.GetHunterGold();
    }

    //-------------------------------------------------------------------------------------------------------
    public byte GetPlusLevel()
    {
        return mainHero.GetPlusLevel();
    }

    //-------------------------------------------------------------------------------------------------------
    public Dictionary<int, int> GetHuntMonster()
    {
        return mainHero.GetHuntMonster();
    }

    //-------------------------------------------------------------------------------------------------------
    // 레벨업 했냐 했어...
    public bool CheckLevelUp()
    {
        // Reads the hero's levelup flag directly; ResultLevelUp goes through the hero's own method
        // instead.
        return mainHero.levelup;
    }

    //-------------------------------------------------------------------------------------------------------
    // 레벨업 했어 훗... 그 레벨을 받아가~ 훗... 알아들었나? 응~
    public bool ResultLevelUp()
    {
        return mainHero.ResultLevelUp();
    }

    //-------------------------------------------------------------------------------------------------------
    // 승급표 갯수를 올린다.
    public void SetUpgradeItem(int nCharacter, int nID, byte nLevel)
    {
        // Applies to every entry of that class, with no early stop.
        foreach (CCharacter eIter in liCharacter)
        {
            if (nCharacter == eIter.characterClass)
            {
                eIter.SetUpgradeItem(nID, nLevel);
            }
        }
    }

    //-------------------------------------------------------------------------------------------------------
    // 승급표 갯수를 올린다.
    public void SetUpgradeItem(int nPrice, bool bUsedPaidGold = true)
    {
        // This overload works on mainHero with a price rather than on a chosen character.
        mainHero.SetUpgradeItem(nPrice, bUsedPaidGold);
    }

    //-------------------------------------------------------------------------------------------------------
    // 승급표 레벨?
    public byte GetUpgradeLevel(int nID)
    {
        return mainHero.GetUpgradeLevel(nID);
    }

    //-------------------------------------------------------------------------------------------------------
    // Hp 로그
    public void SetHpLog()
    {
        mainHero.SetHpLog();
    }

    //-------------------------------------------------------------------------------------------------------
    // 헌터 랭킹을 셋팅한다
    public void SetHunterRank() 
    {
        mainHero.SetHunterRank();
    }

    //-------------------------------------------------------------------------------------------------------
    // 현재 착용한 statue
    public void SetStatue(ushort statue)
    {
        mainHero.SetStatue(statue);
    }

    //-------------------------------------------------------------------------------------------------------
    // 현재 착용한 statue
    public ushort GetStatue(int characterID)
    {
        // Returns 0 when the class is not owned.
        foreach (CCharacter eIter in liCharacter)
        {
            if (characterID == eIter.characterClass)
            {
                return eIter.statue;
            }
        }
        return 0;
    }

    /**
    * @brief 패시브 스킬 추가하기
    */
    public bool AddSkillPassive(int id)
    {
        return mainHero.AddSkillPassive(id);
    }

    /// <summary>
    /// Inserts the world or overwrites its stored value.
    /// </summary>
    public void SetLastSelectMap(ushort nWorldIndex, int nStageIndex)
    {
        if (dicLastSelectMap.ContainsKey(nWorldIndex))
        {
            dicLastSelectMap[nWorldIndex] = nStageIndex;
        }
        else
        {
            dicLastSelectMap.Add(nWorldIndex, nStageIndex);
        }
    }

    /// <summary>
    /// Stores the map's nIndex under its nWorldIndex, not nStageIndex.
    /// </summary>
    public void SetLastSelectMap(stMapInfo stInfo)
    {
        if (dicLastSelectMap.ContainsKey(stInfo.nWorldIndex))
        {
            dicLastSelectMap[stInfo.nWorldIndex] = stInfo.nIndex;
        }
        else
        {
            dicLastSelectMap.Add(stInfo.nWorldIndex, stInfo.nIndex);
        }
    }

    public Dictionary<ushort, int> liLastSelectMap { get { return dicLastSelectMap; } }

    /// <summary>
    /// Returns 0 for a world that has no stored choice.
    /// </summary>
    public int GetLastSelectMap(ushort nWorldIndex)
    {
        if (dicLastSelectMap.ContainsKey(nWorldIndex))
        {
            return dicLastSelectMap[nWorldIndex];
        }
        return 0;
    }

    /// <summary>
    /// True only for a known id whose count is above 0.
    /// </summary>
    public bool CheckPotion(int nID)
    {
        if (dicItemConsumeStorage.ContainsKey(nID))
        {
            return dicItemConsumeStorage[nID] > 0;
        }

        return false;
    }

    /// <summary>
    /// Unknown ids are ignored. There is no lower bound here, so a count of 0 would become -1;
    /// CheckPotion is what reports it as empty.
    /// </summary>
    public void UsePotion(int nID)
    {
        if (dicItemConsumeStorage.ContainsKey(nID))
        {
            dicItemConsumeStorage[nID]--;
        }
    }

    #region Getter & Setter

    // 헌터 정보
    public int nGold
    {
        // For example, nGold = 120 stores nStaticValue + 120 and reads back 120.
        get { return m_nGold - CDefine.nStaticValue; }
        set { m_nGold = CDefine.nStaticValue + value; }
    }

    public int nPaidGold
    {
        get { return m_nPaidGold - CDefine.nStaticValue; }
        set { m_nPaidGold = CDefine.nStaticValue + value; }
    }

    public byte nVip
    {
        // Byte casts wrap modulo 256, so the value read back matches the value set even when the
        // stored sum passes 255.
        get { return (byte)(m_nVip - CDefine.nStaticValueByte); }
        set { m_nVip = (byte)(CDefine.nStaticValueByte + value); }
    }

    public int nHpLimit
    {
        get { return m_nHpLimit - CDefine.nStaticValue; }
        set { m_nHpLimit = CDefine.nStaticValue + value; }
    }

    public int byMaxHp
    {
        get { return m_nMaxHp - CDefine.nStaticValue; }
        set { m_nMaxHp = CDefine.nStaticValue + value; }
    }

    public int nLevel
    {
        get { return m_nLevel - CDefine.nStaticValue; }
        set { m_nLevel = CDefine.nStaticValue + value; }
    }

    public int nPlaySec
    {
        get { return m_nPlaySec - CDefine.nStaticValue; }
        set { m_nPlaySec = CDefine.nStaticValue + value; }
    }

    public int nExperience
    {
        get { return m_nExperience - CDefine.nStaticValue; }
        set { m_nExperience = CDefine.nStaticValue + value; }
    }

    /// <summary>
    /// Returns the live dictionary, so changes made through it affect CheckPotion and UsePotion.
    /// </summary>
    public Dictionary<int, int> dicItemConsumeStorage1
    {
        get { return dicItemConsumeStorage; }
    }

    //-------------------------------------------------------------------------------------------------------
    // 다음 보상까지의 남은 시간
    public long GetRemineReceivedGoldTime()
    {
        // 10800000 ms is 3 hours after eReceivedGoldTime. The result is negative once that moment
        // has passed.
        DateTime eDate = eReceivedGoldTime.AddMilliseconds(10800000d);
        TimeSpan timeOffset = eDate - System.DateTime.Now;
        return (long)timeOffset.TotalMilliseconds;
    }

    // 다음 AD버튼을 누르기 까지의 남은 시간
    public long GetRemineAdPossibleOnTime()
    {
        // 600000 ms is 10 minutes after eAdPossibleTime; the result is negative once that has
        // passed.
        DateTime eDate = eAdPossibleTime.AddMilliseconds(600000d);
        TimeSpan timeOffset = eDate - System.DateTime.Now;
        return (long)timeOffset.TotalMilliseconds;
    }

    // 구매한 정보 리스트
    public System.Collections.Generic.List<string> uPurchaseData_List1
    {
        get { return liPurchaseInfo; }
    }

    // 구매한 스킨 모음 
    public System.Collections.Generic.List<int> uPurchaseSkinData_List1
    {
        get { return liPurchaseSkinIndex; }
    }

    // 구매한 정보 넣기 
    public void AddPurchaseInfo(string Receipt)
    {
        // Appends without checking for duplicates.
        liPurchaseInfo.Add(Receipt);
    }

    // 구매한 정보 리스트 중 구매Id 갖고 있는지 확인 
    public bool ExistPurchaseInfo(string uPurchaseData)
    {
        // Exact string comparison against each stored receipt.
        for (int i = 0; i < liPurchaseInfo.Count; ++i)
        {
            if (liPurchaseInfo[i] == uPurchaseData)
            {
                return true;
            }
        }

        return false;
    }

    // 구매한 정보 넣기 
    public void AddPurchaseSkinIndex(int invenIndex)
    {
        // Adds the index only if it is not already present.
        int CheckIndex = invenIndex;
        if (!liPurchaseSkinIndex.Exists((uPurchaseSkinData) => CheckIndex == uPurchaseSkinData))
        {
            liPurchaseSkinIndex.Add(CheckIndex);
        }
    }

    // 구매 인덱스 정보 리스트 중 갖고 있는지 확인 
    public bool ExistPurchaseSkinIndex(int invenIndex)
    {
        for (int i = 0; i < liPurchaseSkinIndex.Count; ++i)
        {
            if (liPurchaseSkinIndex[i] == invenIndex)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// iOS코드 관련
    /// </summary>
    public List<string> liIOSPurchaseInfo
    {
        get { return liiOSPurchaseInfo; }
    }

    public void AddiOSPurchaseInfo(string Receipt)
    {
        // iOS receipts go to a separate list; duplicates are allowed.
        liiOSPurchaseInfo.Add(Receipt);
    }

    public bool ExistiOSPurchaseInfo(string uPurchaseData)
    {
        for (int i = 0; i < liiOSPurchaseInfo.Count; ++i)
        {
            if (liiOSPurchaseInfo[i] == uPurchaseData)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    public bool m_bAdTimerFisrt;        // the result screen may offer the gold ad

    // 업적 보고 여부
    public bool m_bIsFulfilledAchievement;
    public bool m_bIsSendAchievement;

    public int nContinuePrice;          // 이어하기 가격
}

// 광고 정보 파일 
public class cAdpopcornInfo
{
    /// <summary>
    /// Every field defaults to false or an empty string, never null.
    /// </summary>
    public bool open = false;
    public bool reward = false;
    public string reward_key = string.Empty;
    public string name = string.Empty;
    public string unique_key = string.Empty;

    private int m_CheckSum = CDefine.nStaticValue;
    /// <summary>
    /// Same offset scheme as the counters in CUserInfo: it stores value plus CDefine.nStaticValue
    /// and reads back the value.
    /// </summary>
    public int checksum { get { return m_CheckSum - CDefine.nStaticValue; } set { m_CheckSum = CDefine.nStaticValue + value; } }

    public string num = string.Empty;
    public string file = string.Empty;
    public string filemd5 = string.Empty;
    public string price = string.Empty;

    // 애드팝콘 보상 (saved in listAdpopcorn)
    public bool bIsSuccess;
    public string strMessage = string.Empty;
    public string strItemKey = string.Empty;
    public string strItemName = string.Empty;
    public int iRewardQuantity;
    public string strCampaignTitle = string.Empty;
    public string strCampaignKey = string.Empty;
    public string strCV = string.Empty;
    public string strRTID = string.Empty;
    public bool bReceived;

    public cAdpopcornInfo()
    {

    }
}
