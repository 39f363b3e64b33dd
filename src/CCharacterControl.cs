/*
 * Defines the data shapes for monster skills (per-monster skill sets, one skill's parameters, and
 * the numbered enums for skill type, status option and stat), plus CCharacterControl, which holds
 * the player character table. LoadFromFile runs as a coroutine: it registers a load attempt with
 * CClient, downloads the character XML, hands the parsed document to LoadPlayerTable, then
 * registers completion. LoadPlayerTable fills m_stCharacterInfo, keyed by character index, in two
 * passes: character rows first, then per-level status rows attached to those characters. The
 * getters only read that dictionary, so they return loaded data only after the coroutine has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Groups one monster's skills by what triggers them: elapsed time, being hit, active timing, and
/// HP thresholds.
/// </summary>
public struct stMonsterSkillSet
{
    public int nIndex;                          // 몬스터 Code
    public int nDifficulty;                     // 몬스터 난이도
    public List<stTimeSkill> TimeSkills;              // 시간이 지나면 스킬트리거 발동
    public List<int> HitSkills;                       // 공격을 당하면 스킬발동
    public List<stActive> ActiveSkills;               // 액티브스킬
    public List<stHPSkill> HPSkills;                  // 체력이 n% 되면 발동하는 스킬(보스)
    public int Delay;                           // 딜레이 스킬
    public int NextChange;                           // 다음스킬실행
    public int unbeatable;
    public stHittedSkill[] attackHitEvent;
    public int create_use_skill;
    public int hit_use_skill;
    public int die_use_skill;
    public List<int> passive_skill_index;



    /// <summary>
    /// Elements of TimeSkills; the constructor sets both fields at once.
    /// </summary>
    public struct stTimeSkill
    {
        public int count;
        public float time;

        public stTimeSkill(int c, float t)
        {
            count = c;
            time = t;
        }
    }

    /// <summary>
    /// Elements of HPSkills; the constructor sets the index and value together.
    /// </summary>
    public struct stHPSkill
    {
        public int index;
        public float value;

        public stHPSkill(int i, float v)
        {
            index = i;
            value = v;
        }
    }

    /// <summary>
    /// Elements of ActiveSkills; indexs starts null in a default value, so it must be assigned
    /// before anything is added.
    /// </summary>
    public struct stActive
    {
        public float time;
        public List<int> indexs;
    }
}

/// <summary>
/// Flat record of one monster skill's parameters; most fields only matter for particular Type
/// values, as the field comments for rush, timedelay and link show.
/// </summary>
public struct stMonsterSkill
{
    public int nCode;                        // 스킬코드
    public e_Type Type;                      // 스킬종류 e_Type
    public int index;
    public string name;
    public string model;
    public float time;                       // 스킬용 시간
    public float range;                      // 스킬사용범위
    public byte count;                       // 스킬을 사용하는 횟수
    public byte frequency;                   // 스킬사용 빈도
    public float phrase;                     // 여러 페이즈가 돌아갈 때 다음 페이즈로 넘어갈 확률
    public e_Option option;                  // 동시에 일으키는 상태이상 옵션
    public float exp;                        // 상태이상 지속시간
    public float time2;                      // 상태이상 사용 쿨타임
    public List<int> skillIndex;                   // 약간 일반화 되지 않았음(스킬이 어떤 타입인지와 관련있음
    public string effect;
    public byte soundcode;
    public List<int> objindex;
    public float objperstart;
    public string ability;
    public float abilitytime;
    public float thrust;                     // 타입 rush의 밀어내기 세기
    public float jump;                       // 타입 rush의 jump높이
    public byte bLType;                      // e_LindType 링크의 종류
    public byte zone;                        // e_ZoneType 공격타입
    public byte atype;                       // 애니메이션
    public byte times;                       // 공격 횟수
    public float power;                      // 공격력 비율1.0이면 100%
    public byte halt;
    public float hitDelayTime;               // 공격타입 timedelay에서 hit가 나오기까지의 시간
    public float lockTime;                   // 특이하게 한가지 경우에서만 쓰임 0이상이면 움직일 수 없고 리턴
    public List<float> tValues;
    public List<e_Stats> eStats;
    public float eTime;
    public stMapRegen.e_MoveAI MoveType;    // r_MoveAI(이동패턴)
    public float moveValue;
    public int colorIndex;                   // 색상 변경
    public int child;
    public string comment;
    public byte jump_camera;
    public byte jump_attck;
    public float effect_state;               // 속성효과
    public string regen_index;
    public float skill_delay;                // 스킬후딜레이
    public string animation;
    public float animation_speed;
    public float atk_on;                     // 공격판정시작
    public float atk_off;                    // 공격판정끝
    public byte range_on;
    public byte range_to;
    public byte charge_time;                 // 돌진유도
    public byte charge_type;                 // 돌진타입
    public float range_power;                // 돌진m
    public byte superArmor;
    public float link_range;
    public float start_delay;                // 링크_선딜레이
    public float value;                      // 수치
    public float eMoveAI_range;              // 배회범위
    public int transformation_target_index;  // 변신모델인덱스
    public List<int> summon_wave_index;
    public List<int> card_index;             // 미사일Index
    public List<float> swimming_stoneY;      // 헤엄y

    /// <summary>
    /// 몬스터 스킬
    /// </summary>
    public static bool IsDontMoveSkill(e_Type i)
    {
        // Returns true for exactly sixteen types, from rush through moveRandom as listed; every
        // other member, including none, swim, superArmor, nextChange and delay, falls through to
        // false. For example, jump (12) returns true and swim (11) returns false.
        if (i == e_Type.rush || i == e_Type.waveInvoke || i == e_Type.rushEndDisappear || i == e_Type.attackEscapeAndDisappear
            || i == e_Type.rushAttackEndDisappear || i == e_Type.throwStone || i == e_Type.move || i == e_Type.groggy
            || i == e_Type.escapeAndDisappear || i == e_Type.rushReturn || i == e_Type.teleport || i == e_Type.stunFall
            || i == e_Type.defence || i == e_Type.jump || i == e_Type.rushAction || i == e_Type.moveRandom)
            return true;
        return false;
    }

    /// <summary>
    /// Each member has an explicit number, so casting a stored integer lands on the matching
    /// member; 0 to 61 form one run, and nextChange (999) and delay (9999) sit far outside it.
    /// </summary>
    public enum e_Type
    {
        none = 0,
        walkRunChange = 1,                      // 2, 3(recovHp, recvTime)
        walkRunChangeRandom = 2,                 // 2, 3(이동스킬index, 전투스킬index)
        rush = 3,                                // 돌진
        rushEndDisappear = 4,                  // 돌진후 사라지기
        rushAttackEndDisappear = 5,               // 돌진공격 후 사라지기
        throwStone = 6,                              // 돌던지기
        waveInvoke = 7,                            // 지진소환
        waveStop = 8,                              // 소환한 지진 끄기
        move = 9,                                   // 0은 아이들, 1은 전투대기(종료시까지), 2는 특정시간(duration)만큼만
        rushReturn = 10,                            // 찌르고 돌아오기
        swim = 11,                                  // 수영상태 실행
        jump = 12,                                  // 점프(0, 높이)
        teleport = 13,                              // 플레이어 발 밑으로 순간이동
        stunFall = 14,                              // 플레이어 공격 실패 시 기절
        defence = 15,                               // 전면 방어
        superArmor = 16,                      // 슈퍼아머
        run = 17,                                   // 강제 달리기    
        walk = 18,                                  // 강제 걷기
        normalAttackImmune = 19,                    // 일반공격타입 무력화(방어 효과)
        attackEscapeAndDisappear = 20,              // 치기
        superArmorWeekPoint = 21,             // 슈퍼아머/ 약점은 피해가 들어감
        selfDestruct = 22,                          // 폭탄을 이용한 자폭
        explosion = 23,                          // 폭발물
        attackPlayer = 24,                         // 공격타겟 플레이어
        attackObject = 25,                         // 공격타겟 폭발물
        attackAnything = 26,                       // 공격타겟 랜덤
        groggy = 27,                               // 특정 조건 달성 시 다운
        escapeAndDisappear = 28,                   // 단순 도망치기 후 사라지기
        questTarget = 29,                          // 퀘스트 타겟
        damagePercentImmune = 30,                      // 데미지 퍼센트 면역(0은 끝.1은시작,2는시작과끝)
        linkImmune = 31,                           // 링크 면역(0~2 index)
        knuckbackImmune = 32,                      // 넉백 면역(0은 끝.1은시작,2는시작과끝)
        optionImmune = 33,                         // 옵션 면역(0은 끝.1은시작,2는시작과끝)
        stunOptionImmune = 34,                     // 기절 옵션 면역(0은 끝.1은시작,2는시작과끝)
        unbeatableOn = 35,                         // 무적패턴on 대상체력과 퍼센트로 계산
        unbeatableOff = 36,                        // 무적패턴off 대상체력과 퍼센트로 계산 
        onlyWeakpointDamageOn = 37,                // 약점만 피해를 입을 수 있음(onlyWeekpoint)추가정보 체력값 넣지 않음
        onlyWeakpointDamageOff = 38,               // 약점에 피해를 입을 수 없음(onlyWeekpoint)추가정보 체력값 넣지 않음
        rushAction = 39,                           // 러시궤도, 공격,궤도 공격, 궤도
        changeStats = 40,                          // 능력치변경
        whiteTarget = 41,                          // 대상으로 돌진                     
        redTarget = 42,                            // 대상이동봉쇄                     
        clearQuestTarget = 43,                     // 퀘스트타겟 초기화, 변신종류에 따른 초기화    
        moveRandom = 44,                           // 패턴값에 따른 움직임
        hitKnuckBack = 45,                         // 타격시 플레이어 넉백
        impregnable = 46,                          // 무적모드(on/off)
        divide = 47,                               // 분신술
        changeMoveAI = 48,                         // 이동패턴 변경
        movePoisonOn = 49,                         // 이동패턴 지역 독성 on
        movePoisonOff = 50,                        // 이동패턴 지역 독성 off
        metamorphosis = 51,                        // 변신
        unbeatableKey = 52,                        // 무적 조건 체크
        afterEffectOn = 53,                        // 잔상 on
        afterEffectOff = 54,                       // 잔상 off
        unbeatableMarkOn = 55,                     // 무적 표식 on
        unbeatableMarkOff = 56,                    // 무적 표식 off
        vampiricOn = 57,                           // 흡혈 상태(준비로 변경)
        vampiricOff = 58,                          // 흡혈 대기
        superArmorRange = 59,                      // 슈퍼아머모드+범위+기절on
        autoTargetFalse = 60,                      // 자동 타겟 무력화
        pullImmune = 61,                                    // 잡아당기기면역 parameter.pull_immune.time parameter.pull_immune.pull_rate 

        nextChange = 999,
        delay = 9999
    }

    /// <summary>
    /// Explicit values 0 to 9; none means the skill applies no status effect.
    /// </summary>
    public enum e_Option
    {
        none = 0,
        stune = 1,                               // 기절
        freeze = 2,                              // 빙결
        electricShock = 3,                       // 감전
        slow = 4,                                // 둔화
        dotDamage = 5,                           // 도트뎀
        chaos = 6,                               // 혼란
        restraint = 7,                           // 속박
        knockBack = 8,                           // 넉백
        restraint_violet = 9,                    // 속박(보라색 자기장)
    }

    /// <summary>
    /// Stat kinds used by the eStats list of a skill; none is 0.
    /// </summary>
    public enum e_Stats
    {
        none = 0,
        attack = 1,
        defence = 2,
        maxHP = 3,
        speedMS = 4,
        runSpeedMS = 5,
    }
}

/// <summary>
/// Loads and serves the character table; entries exist only after LoadFromFile has run
/// LoadPlayerTable.
/// </summary>
public class CCharacterControl : CControl
{
    /// <summary>
    /// Keyed by the row's index attribute; filled only by LoadPlayerTable, and a repeated index
    /// makes Dictionary.Add throw.
    /// </summary>
    Dictionary<int, stCharacterInfo> m_stCharacterInfo = new Dictionary<int, stCharacterInfo>();
    public CCharacterControl(EControlID ID, float fTime) : base(ID, fTime) { }
    public override void OnDestroy()
    {
    }

    /// <summary>
    /// Nothing to prepare here; all state comes from LoadFromFile.
    /// </summary>
    public override void Init()
    {
    }
    

    /// <summary>
    /// Coroutine; CClient's try and complete counters bracket the download so the client can tell
    /// when every control has finished loading.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        // Called before the first yield so the attempt is counted as soon as the coroutine starts;
        // the base flag keeps a rerun from counting it twice.
        TryLoadFromFile();
        //기다림 필요한 부분
        //=========== URL ===========
        string inTableURL = CGameData.GetUrl(@"Data\character");
        //===========================

        //=========== TABLE ===========
        string inTableData = string.Empty;
        // The using block disposes the WWW once the table has been parsed, so the parse must
        // happen inside it.
        using (WWW loadingTableWWW = new WWW(inTableURL))
        {
            // Suspends the coroutine until the download finishes or fails.
            yield return loadingTableWWW;
            // A non-null error means no usable data was received.
            if (loadingTableWWW.error != null)
            {
                CSingleton<CDebug>.Instance.LogError(string.Concat("TABLE로드 실패 : ", loadingTableWWW.url));
                // Leaving here skips LoadFromFileComplete, so this control never adds to the
                // completion count and the character map stays empty.
                yield break;
            }

            XmlDocument myXmlDocument = new XmlDocument();
            // When bUtilDataUse is false the response is parsed as text; otherwise its raw bytes
            // are read through a stream.
            if (CDefine.bUtilDataUse == false)
            {
                inTableData = loadingTableWWW.text;
                myXmlDocument.LoadXml(inTableData);
            }
                //유틸 데이타
            else
            {
                // Wraps the downloaded byte array so XmlDocument.Load can read it as a stream.
                Stream inResourceStream = new MemoryStream(loadingTableWWW.bytes);
                myXmlDocument.Load(inResourceStream);
                inResourceStream.Close();
            }
            

            // Runs synchronously; every character is in the map before completion is reported
            // below.
            LoadPlayerTable(myXmlDocument);
        }
        LoadFromFileComplete();
        //===========================
    }
    
    /// <summary>
    /// Two full passes over the root's child elements: the first builds one entry per character
    /// row, the second attaches level stats to entries that already exist, so stats never arrive
    /// before their character.
    /// </summary>
    void LoadPlayerTable(XmlDocument doc)
    {
        XmlElement RootElement = doc.DocumentElement;
        XmlNodeList NodeBase = RootElement.ChildNodes;
        string strName = string.Empty;

        //기본 시트 로딩
        
        for (int nCount = 0; nCount < NodeBase.Count; ++nCount)
        {
            string strSheetName = NodeBase[nCount].Name;
            // Sheets are chosen by element name; any element not named here is ignored in this
            // pass.
            switch (strSheetName)
            {
                case "character":
                    {
                        XmlNodeList SheetCard = NodeBase[nCount].ChildNodes;
                        XmlAttributeCollection attribute = null;

                        for (int nLoop = 0; nLoop < SheetCard.Count; ++nLoop)
                        {
                            // XmlAttributeCollection returns null for a missing name, which is why
                            // each read checks for null before using Value.
                            attribute = SheetCard[nLoop].Attributes;

                            //자료가 비여있으면 처리하지않는다.
                            strName = "index";
                            // Rows with no index or an empty index are skipped entirely, so blank
                            // spreadsheet rows add no entry.
                            if (attribute[strName] == null ||
                                attribute[strName].Value == string.Empty)
                                continue;

                            // Every collection is created per row, so the loops below and the
                            // second pass's mObjStatus.Add always have a list or dictionary to
                            // append to.
                            stCharacterInfo tmpCard = new stCharacterInfo();
                            tmpCard.SkillActives = new System.Collections.Generic.List<int>();
                            tmpCard.SkillPassives = new System.Collections.Generic.List<int>();
                            tmpCard.StatueTextures = new System.Collections.Generic.List<string>();
                            tmpCard.mObjStatus = new System.Collections.Generic.Dictionary<byte, stStatus>();
                            tmpCard.m_ModelNames = new System.Collections.Generic.List<string>();
                            tmpCard.ShopSkinIndexs = new List<int>();
                            tmpCard.SkinIndexs = new List<int>();

                            strName = "index";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.Index = int.Parse(attribute[strName].Value);

                            strName = "name";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.Name = attribute[strName].Value;

                            strName = "타입";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.AttackType = (stCardInfo.e_AttackType)byte.Parse(attribute[strName].Value);

                            strName = "공격판정시작";
                            // float.Parse uses the current culture, so on a locale with a comma
                            // decimal separator a value like "0.5" fails to parse.
                            // CClient makes the invariant culture current before any table loads.
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.talentStart = float.Parse(attribute[strName].Value);

                            strName = "공격판정끝";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.talentEnd = float.Parse(attribute[strName].Value);

                            strName = "name_code";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.NameCode = int.Parse(attribute[strName].Value);

                            strName = "shadowScale";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.ShadowScale = float.Parse(attribute[strName].Value);

                            strName = "condition";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.nCondition = int.Parse(attribute[strName].Value);

                            strName = "event";
                            // Only the exact value 1 gives true; 0, 2 or any other number gives
                            // false.
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.bEvent = byte.Parse(attribute[strName].Value) == 1;

                            strName = "message";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.strMessageIndex = int.Parse(attribute[strName].Value);

                            strName = "gettype";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.eGetType = (stCardInfo.e_GetType)byte.Parse(attribute[strName].Value);

                            strName = "shopIndex";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.nShop = int.Parse(attribute[strName].Value);

                            strName = "unlockInfo";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.m_iUnlockInfoID = int.Parse(attribute[strName].Value);

                            //구매코드
                            strName = "buy_code";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.nBuyCode = int.Parse(attribute[strName].Value);

                            strName = "difficulty";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.Difficulty = byte.Parse(attribute[strName].Value);

                            strName = "statue";
                            // Same rule as event: only 1 sets bStatue.
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.bStatue = byte.Parse(attribute[strName].Value) == 1;

                            strName = "chargecount";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.Charge = byte.Parse(attribute[strName].Value);

                            strName = "chargecool";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.ChargeCool = float.Parse(attribute[strName].Value);

                            strName = "missile";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                tmpCard.nMissileEffect = int.Parse(attribute[strName].Value);


                            // Numbered attribute series are read until the first missing or empty
                            // number, so with strModel1, strModel2 and strModel4 present, only the
                            // first two names are kept.
                            byte modelnameIndex = 1;
                            strName = "strModel" + modelnameIndex;
                            while (attribute[strName] != null && attribute[strName].Value != string.Empty)
                            {
                                tmpCard.m_ModelNames.Add(attribute[strName].Value);

                                ++modelnameIndex;
                                strName = "strModel" + modelnameIndex;
                            }

                            //shop skin model code
                            tmpCard.ShopSkinIndexs.Add(0); // skip default model code
                            // A 0 at position 0 keeps m_rlistSkinUnlockInfoID aligned with
                            // ShopSkinIndexs, since slot 0 of both is the default model.
                            tmpCard.m_rlistSkinUnlockInfoID.Add(0);
                            // Numbering starts at 2 because slot 0 is the placeholder, so
                            // shopSkinN lands at list position N-1; for example, shopSkin2 is at
                            // position 1.
                            modelnameIndex = 2;
                            strName = "shopSkin" + modelnameIndex;
                            while (attribute[strName] != null && attribute[strName].Value != string.Empty)
                            {
                                tmpCard.ShopSkinIndexs.Add(int.Parse(attribute[strName].Value));
                                // The skin's question text, at the same position as its shop index (0 when none).
                                strName = "skinUnlockInfo" + modelnameIndex;
                                tmpCard.m_rlistSkinUnlockInfoID.Add(attribute[strName] != null && attribute[strName].Value != string.Empty ? int.Parse(attribute[strName].Value) : 0);

                                ++modelnameIndex;
                                strName = "shopSkin" + modelnameIndex;
                            }

                            //skin model code
                            tmpCard.SkinIndexs.Add(0); //skip default model code
                            // Same layout as the shop skins: skinCode2 goes to position 1 after
                            // the placeholder 0, and reading stops at the first gap.
                            modelnameIndex = 2;
                            strName = "skinCode" + modelnameIndex;
                            while (attribute[strName] != null && attribute[strName].Value != string.Empty)
                            {
                                tmpCard.SkinIndexs.Add(int.Parse(attribute[strName].Value));

                                ++modelnameIndex;
                                strName = "skinCode" + modelnameIndex;
                            }

                            // Active skill indices start at SkillActive1, with no placeholder
                            // slot, so SkillActive1 is at position 0.
                            modelnameIndex = 1; //>> 액티브 인덱스
                            strName = "SkillActive" + modelnameIndex;
                            while (attribute[strName] != null && attribute[strName].Value != string.Empty)
                            {
                                tmpCard.SkillActives.Add(int.Parse(attribute[strName].Value));

                                ++modelnameIndex;
                                strName = "SkillActive" + modelnameIndex;
                            }

                            modelnameIndex = 1; //>> 패시브 인덱스
                            strName = "SkillPassive" + modelnameIndex;
                            while (attribute[strName] != null && attribute[strName].Value != string.Empty)
                            {
                                tmpCard.SkillPassives.Add(int.Parse(attribute[strName].Value));

                                ++modelnameIndex;
                                strName = "SkillPassive" + modelnameIndex;
                            }

                            // Portrait texture names are kept as strings; reading stops at the
                            // first missing or empty number.
                            modelnameIndex = 1; //>> 초상화 인덱스
                            strName = "texture_statue_" + modelnameIndex;
                            while (attribute[strName] != null && attribute[strName].Value != string.Empty)
                            {
                                tmpCard.StatueTextures.Add(attribute[strName].Value);

                                ++modelnameIndex;
                                strName = "texture_statue_" +modelnameIndex;
                            }

                            // Dictionary.Add throws ArgumentException if two rows share an index,
                            // which ends the whole table load at that row.
                            m_stCharacterInfo.Add(tmpCard.Index, tmpCard);
                        }
                        break;
                    }
            }
        }

        // Runs only after the whole character sheet is loaded, so status rows find their
        // characters wherever the cha_ sheets sit in the document.
        for (int inCount = 0; inCount < NodeBase.Count; ++inCount)
        {
            string strSheetName = NodeBase[inCount].Name;
            switch (strSheetName)
            {
                // The six status sheets are handled the same way; their rows all go into the same
                // per-character dictionaries.
                case "cha_00":
                case "cha_01":
                case "cha_02":
                case "cha_03":
                case "cha_04":
                case "cha_05":
                    {
                        XmlNodeList SheetStatus = NodeBase[inCount].ChildNodes;
                        XmlAttributeCollection attribute = null;
                        for (int inLoop = 0; inLoop < SheetStatus.Count; ++inLoop)
                        {
                            attribute = SheetStatus[inLoop].Attributes;

                            strName = "Character";
                            // Rows without a Character value are skipped, since they could not be
                            // matched to an entry.
                            if (attribute[strName] == null ||
                                attribute[strName].Value == string.Empty)
                                continue;

                            stStatus TmpStatus = new stStatus();

                            strName = "Character";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.Character = int.Parse(attribute[strName].Value);

                            strName = "Level";
                            // Level becomes the key in mObjStatus, so it is limited to 0 to 255 by
                            // byte.Parse.
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.Level = byte.Parse(attribute[strName].Value);

                            strName = "체력";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.MaxHP = float.Parse(attribute[strName].Value);

                            strName = "공격력";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.BasicAttack = float.Parse(attribute[strName].Value);

                            strName = "방어력";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.BasicDefense = float.Parse(attribute[strName].Value);

                            strName = "공격속도";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.Attackspeed = float.Parse(attribute[strName].Value);

                            strName = "이동속도";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.Movespeed = float.Parse(attribute[strName].Value);

                            strName = "치명타율";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.Criticalrate = float.Parse(attribute[strName].Value);

                            strName = "피하기거리";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.dodge_dist = float.Parse(attribute[strName].Value);

                            strName = "피하기쿨타임";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.dodge_cool = float.Parse(attribute[strName].Value);

                            strName = "탐색범위";
                            if (attribute[strName] != null && attribute[strName].Value != string.Empty)
                                TmpStatus.Findrange = float.Parse(attribute[strName].Value);

                            // Status rows for a character index missing from the character sheet
                            // are dropped without any message.
                            if (m_stCharacterInfo.ContainsKey(TmpStatus.Character) == true)
                                m_stCharacterInfo[TmpStatus.Character].mObjStatus.Add(TmpStatus.Level, TmpStatus);
                        }
                        
                        break;
                    }
            }
        }

        // Empties the parsed document once both passes are done; the caller's XmlDocument is left
        // with no nodes.
        doc.RemoveAll();
        doc = null;
    }

    public override void Update()
    {
    }

    public int GetCharacterCount()
    {
        // 0 until LoadPlayerTable has run, and it stays 0 after a failed download.
        return m_stCharacterInfo.Count;
    }

    /// <summary>
    /// A lookup miss returns a newly constructed stCharacterInfo rather than null, and none of the
    /// collections LoadPlayerTable creates are set on it.
    /// </summary>
    public stCharacterInfo GetCharacterInfo(int nIndex)
    {
        // nIndex : 캐릭터index
        if (m_stCharacterInfo.ContainsKey(nIndex) == true)
            return m_stCharacterInfo[nIndex];

        return new stCharacterInfo();
    }

    public stCharacterInfo GetCharacterInfoByShopCharacter(int ShopCode ) {
        // Linear scan in Dictionary enumeration order, which is not guaranteed, so if several
        // characters share one shopIndex, any one of them may be returned.
        foreach (int characterkey in m_stCharacterInfo.Keys) {
            if(m_stCharacterInfo.ContainsKey(characterkey)) {
                stCharacterInfo tempCharacterInfo = m_stCharacterInfo[characterkey];
                if(tempCharacterInfo.nShop == ShopCode)
                {
                    return m_stCharacterInfo[characterkey];
                }
            }
        }
        // No match gives the same newly constructed value as a miss in GetCharacterInfo.
        return new stCharacterInfo();
    }

    /// <summary>
    /// Searches every character's ShopSkinIndexs for ShopCode; SkinIndex is the list position, so a
    /// match on shopSkin2 gives SkinIndex 1. If nothing matches, both ref arguments keep the values
    /// the caller passed in.
    /// </summary>
    public void GetCharacterIndexAndSkinIndexByShopCharacter(int ShopCode, ref int CharacterIndex , ref byte SkinIndex)
    {
        foreach (int characterkey in m_stCharacterInfo.Keys)
        {
            if (m_stCharacterInfo.ContainsKey(characterkey))
            {
                for (int i = 0; i < m_stCharacterInfo[characterkey].ShopSkinIndexs.Count; ++i)
                {
                    if (ShopCode == m_stCharacterInfo[characterkey].ShopSkinIndexs[i])
                    {
                        CharacterIndex = characterkey;
                        SkinIndex = (byte)i;
                        // This break leaves only the inner loop; the outer loop keeps scanning, so
                        // a match in a later character overwrites the results. ShopCode 0 matches
                        // the placeholder at slot 0 of every character.
                        break;
                    }
                }
            }
        }
    }

    //======================NETWORK=================================
    //카드 채우기
    public void FillCard(byte code, stCharacterInfo Info, CPlayerInfo obj)
    {
        // CreateGUID writes obj.nHashCode through the ref argument using code; the character info
        // is then attached to the same player object.
        CDefine.CreateGUID(ref obj.nHashCode, code);
        obj.m_stCI = Info;
    }

    /// <summary>
    /// Private to this class; the members take the implicit values 0, 1 and 2.
    /// </summary>
    enum GETTYPE
    {
        NONE,
        PRICE,
        GOLD,
    }
}
