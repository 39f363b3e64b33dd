using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

public partial struct stCardInfo
{
    public enum e_AttackType    // 공격타입
    {
        NONE,
        HIT, // 근접
        SHOOT, // 원거리
        SCHEDULE,   // 예약 공격
        CIRCLE, // 원형 범위
        RANGE,  // 범위 직사각형
        SELECT, // 타겟 선택
        WRAP,   // 감싸주는
        PENETRATE,  // 관통
        mage,
    }

    public enum e_Grade // 몬스터 카드 등급
    {
        NONE,

        N,
        R,
        SR,
        SSR,
        DEV,

        BEAD,
        BOSS,
    }

    public enum e_ObType
    {
        톨리 = 1,
        모루 = 2,
        스프런 = 3,
        팀장 = 4,
        대장간 = 5,
        알비아스 = 6,
        에린시아 = 7,
        벨랄트 = 8,
        노우르 = 9,
        아리티아 = 10,
        에타르 = 11,
        쿨리안 = 12,
        마을NPC = 13,
        NONE,           // 일반 몬스터 타입
    }

    public enum e_Type          // 몬스터, 카드 타입
    {
        reserved,
        monster,        // 유닛, 정식카드
        mercenary,      // 용병
        Object,     // 예약
        NONE,
    }

    public enum e_AttackAI      // 공격 로직
    {
        NONE,
        ATTACK,
        SUPPORT,

        TANCKER,        // 적 코어 방향으로 이동

        // 아군 유닛의 방어구까지 간다.
        // 아군 방어 유닛 두개가 서있으면 그중앙에서 적유닛을 향해 이동 후 공격 만약 공격 못하면 그대로 멈추덩가..
        DEFENDER,


        HEALER,         // 마을 힐러
        SHOOTER,        // 마을 원거리 유닛
        MAGICIAN,       // 마을 마법사 유닛
    }
    public enum e_QTE
    {
        STUN = 1,
        KNOCKBACK = 2,
        STOP = 3,
    }

    public enum e_Obstacle
    {
        none,
        ground,         // 지형
        flying,         // 하늘
        swimming,       // 수영
    }
    #region 테이블
    public int Card_index;              // 몬스터 노드번호
    public int book_index;              // 도감번호
    public e_Type type;                 // 카드 타입
    public e_AttackType attType;            // 공격타입
    public e_Grade grade;                   // 몬스터 등급
    public e_ObType enName;             // 오브젝트 타입
    public e_ObType enCamp;             // 몬스터 우호
        public string name;                 // 몬스터 텍스트
    public short mon_lev;               // 몬스터 레벨
    public int mon_exp;                 // 몬스터 경험치

    public int mon_get_score;           //잡을시 얻는 점수.
        public string prefab;               // 몬스터 모델 프리펩
    public byte rotate_plus_1;          // 방향 체크 안함
        public float model_size;            // 몬스터 모델 크기
    public float shScale;               // 몬스터 그림자 스케일
    public ushort animNum;              // 몬스터 애니NO
        public float WK_uiSize;             // 약점 UI 좌표
        public string AnotherEffect;        // 죽었을시 이펙트
        public byte rank;                   // 몬스터 랭크
    public float movespeed_m_s;         // 몬스터 이동 속도(스탭당)
    public float multiple_move_speed;   // 몬스터 빨리달리기 속도(스탭당)
    public e_Obstacle obs_move;         // 지형이동체크
    public float def;                            // 방어력
    public float heal;                          // 체력
    public float heal_scale;            // 체력 계수
    public float att;                           // 공격력
    public float att_speed;             // 공격속도(s)
    public float aiSpeed;               // AI 체크 속도(s)
    public e_AttackAI aiType;               // AI 타입
    public int MssileNo;                // 미사일 애니NO
    public e_QTE attType_2;                 // 컷씬 타임 이벤트 종류에 따른 이름..기절 / 넉백 / 스탑
    public float range;                         // 사거리 거리
    public float search_range;          // 타겟팅 범위
    public float hitTime;               // 피격시간
    public ushort link;                 // 미사일 링크
    public float atk_on;                        // 미사일 발사 시점
    public float atk_off;                       // 미사일 발사 종료 시점
    public byte goldProb_rate;          // 골드 확률
    public short goldProb_min;          // 골드 확률 최소
    public short goldProb_max;          // 골드 확률 최대

    //item 보물상자획득
    public int code_name;               // 통합아이템.csv 타입
    public bool noBomb;                 // 자폭 코드 확인

    public Dictionary<string, List<string>> _TEX_Param; // 텍스쳐 파라미터
    #endregion
}

public class CCardControl : CControl
{
    private Dictionary<int, stCardInfo> _DIC_Card_table = new Dictionary<int, stCardInfo>();

    private Dictionary<int, stMonsterSkill> _DIC_MonsterSkillTable = new Dictionary<int, stMonsterSkill>();

    private Dictionary<int, Dictionary<int, stMonsterSkillSet>> _DIC_MonsterSkillSetTable = new Dictionary<int, Dictionary<int, stMonsterSkillSet>>();

	public CCardControl(CControl.EControlID _uiID, float _uiDepth) : base(_uiID, _uiDepth)
	{
	}

    /// <summary>
    /// 이 컨트롤이 있는 UI 가 제거 될 경우 호출 됨
    /// 모든 컨트롤이 공유인 경우는 게임 종료시 한번만 불리겠지?
    /// </summary>
    public override void	OnDestroy()
	{
        ClearCardInfo();
        _DIC_Card_table = null;
	}

    private void ClearCardInfo()
    {
        List<int> li_Key = new List<int>();

        foreach (int key in _DIC_Card_table.Keys)
        {
            li_Key.Add(key);
        }

        for (int i = 0; i < li_Key.Count; i++)
        {
            _DIC_Card_table.Remove(li_Key[i]);
        }

        _DIC_Card_table.Clear();
        li_Key.Clear();
        li_Key = null;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void	Init()
	{

	}

    public override IEnumerator LoadFromFile()
    {
        TryLoadFromFile();
        XmlDocument _XmlDoc = new XmlDocument();
        _XmlDoc.XmlResolver = null;

        string path = XmlHelper.LOCAL_PATH + XmlHelper.MAP + ".xml";

        string isFilename = "";

        
#if UNITY_IOS || UNITY_ANDROID

        {
        isFilename = Application.persistentDataPath + "/" + path;

        if (!System.IO.File.Exists(isFilename))     // 없으면 apk에서 가져온다.
        {
            isFilename = Application.streamingAssetsPath + "/" + path;
        }
    }
#else
        {
        isFilename = Application.streamingAssetsPath + "/" + path;
    }
#endif
        CDefine.PercentDataPath = isFilename;

        using (WWW www = new WWW(isFilename))
        {
            while (!www.isDone)
                yield return new WaitForSeconds(0.1f);


            if (www.error != null || www.text == "NoData")
            {
                yield break;
            }

            Stream _StreamResource = null;

            if(www.bytes[0] == 0x78 && www.bytes[1] == 0xDA)
            {
                Stream _StreamFile = new MemoryStream();
                _StreamFile.Write(www.bytes, 0, www.bytes.Length);
                _StreamFile.Position = 0;

                Stream _StreamZip = new InflaterInputStream(_StreamFile);
                _StreamResource = new MemoryStream();
                int _nSize = 2048;
                byte[] _byteZip = new byte[_nSize];
                while (true)
                {
                    _nSize = _StreamZip.Read(_byteZip, 0, _nSize);
                    if (_nSize > 0)
                    {
                        _StreamResource.Write(_byteZip, 0, _nSize);
                    }
                    else
                    {
                        break;
                    }
                }
                _StreamFile = null;
                _StreamZip = null;

                _XmlDoc.LoadXml(System.Text.Encoding.UTF8.GetString(((MemoryStream)_StreamResource).ToArray()));
            }
            else
            {
                _XmlDoc.Load(new MemoryStream(www.bytes));
            }
        
            if (_XmlDoc != null)
                LoadCardTable(_XmlDoc);
        }
        LoadFromFileComplete();

        yield return null;
    }

    private void	LoadCardTable(XmlDocument _XmlDoc)
    {
        XmlElement _xmlRoot = _XmlDoc.DocumentElement;
        XmlNodeList _InfoList = _xmlRoot.ChildNodes;

        for (int j = 0; j < _InfoList.Count; j++)
        {
            switch (_InfoList[j].Name)
            {
                case "monster":
                case "mercenary":
                case "object":
                    {
                        XmlNodeList _ItemList = _InfoList[j].ChildNodes;

                        XmlAttributeCollection _Att = null;
                        string _string = string.Empty;
                        for (int i = 0; i < _ItemList.Count; i++)
                        {
                            _Att = _ItemList[i].Attributes;
                            _string = "인덱스";
                            if (_Att[_string] == null || _Att[_string].Value == string.Empty) continue;

                            stCardInfo _info = new stCardInfo();

                            _string = "인덱스";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.Card_index = int.Parse(_Att[_string].Value);

                            _string = "도감인덱스";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.book_index = int.Parse(_Att[_string].Value);

                            _string = "타입";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attType = (stCardInfo.e_AttackType)byte.Parse(_Att[_string].Value);

                            _string = "등급";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.grade = (stCardInfo.e_Grade)byte.Parse(_Att[_string].Value);

                            _string = "Ob타입";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.enName = (stCardInfo.e_ObType)byte.Parse(_Att[_string].Value);

                            _string = "우호";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.enCamp = (stCardInfo.e_ObType)byte.Parse(_Att[_string].Value);

                            _string = "이름";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.name = _Att[_string].Value;

                            _string = "레벨";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.mon_lev = short.Parse(_Att[_string].Value);

                            _string = "경험치";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.mon_exp = int.Parse(_Att[_string].Value);

                            _string = "점수";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.mon_get_score = int.Parse(_Att[_string].Value);

                            _string = "모델No";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.prefab = _Att[_string].Value;

                            _string = "방향검사안함";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.rotate_plus_1 = byte.Parse(_Att[_string].Value);

                            _string = "모델Size";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.model_size = float.Parse(_Att[_string].Value);

                            _string = "shadowScale";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.shScale = float.Parse(_Att[_string].Value);

                            _string = "애니No";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.animNum = ushort.Parse(_Att[_string].Value);

                            _string = "약점uiSize";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.WK_uiSize = float.Parse(_Att[_string].Value);

                            _string = "사망이펙트";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.AnotherEffect = _Att[_string].Value;

                            _string = "랭크";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.rank = byte.Parse(_Att[_string].Value);

                            _string = "이동속도m_s";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.movespeed_m_s = float.Parse(_Att[_string].Value);

                            _string = "뛰기속도m_s";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.multiple_move_speed = float.Parse(_Att[_string].Value);

                            _string = "장애물";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.obs_move = (stCardInfo.e_Obstacle)byte.Parse(_Att[_string].Value);

                            _string = "방어력";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.def = float.Parse(_Att[_string].Value);

                            _string = "체력";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.heal = float.Parse(_Att[_string].Value);

                            _string = "체력계수";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.heal_scale = float.Parse(_Att[_string].Value);

                            _string = "공격력";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.att = float.Parse(_Att[_string].Value);

                            _string = "공격속도s";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.att_speed = float.Parse(_Att[_string].Value);

                            _string = "AI체크타임s";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.aiSpeed = float.Parse(_Att[_string].Value);

                            _string = "공격AI";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.aiType = (stCardInfo.e_AttackAI)byte.Parse(_Att[_string].Value);

                            _string = "미사일Index";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.MssileNo = int.Parse(_Att[_string].Value);

                            _string = "퀵타임이벤트";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attType_2 = (stCardInfo.e_QTE)byte.Parse(_Att[_string].Value);

                            _string = "사정거리m";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.range = float.Parse(_Att[_string].Value);

                            _string = "탐색범위m";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.search_range = float.Parse(_Att[_string].Value);

                            _string = "피격시간";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.hitTime = float.Parse(_Att[_string].Value);

                            _string = "링크";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.link = ushort.Parse(_Att[_string].Value);

                            _string = "공격판정시작";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.atk_on = float.Parse(_Att[_string].Value);

                            _string = "공격판정끝";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.atk_off = float.Parse(_Att[_string].Value);

                            _string = "골드확률";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.goldProb_rate = byte.Parse(_Att[_string].Value);

                            _string = "골드min";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.goldProb_min = short.Parse(_Att[_string].Value);

                            _string = "골드max";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.goldProb_max = short.Parse(_Att[_string].Value);

                            _string = "code_name";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.code_name = int.Parse(_Att[_string].Value);

                            _string = "자폭안함";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.noBomb = byte.Parse(_Att[_string].Value) == 1;

                            // 텍스쳐 교체 파라미터
                            byte no = 1;
                            _string = "텍스쳐Part" + no;
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                            {
                                _info._TEX_Param = new Dictionary<string, List<string>>();
                                while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                {
                                    string partName = _Att[_string].Value;
                                    _info._TEX_Param.Add(partName, new List<string>());

                                    byte a = 1;
                                    _string = "텍스쳐Part" + no + "No" + a;
                                    while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                    {
                                        _info._TEX_Param[partName].Add(_Att[_string].Value);
                                        _string = "텍스쳐Part" + no + "No" + ++a;
                                    }

                                    _string = "텍스쳐Part" + ++no;
                                }
                            }

                            switch (_InfoList[j].Name)
                            {
                                case "monster":
                                    _info.type = stCardInfo.e_Type.monster;
                                    break;

                                case "mercenary":
                                    _info.type = stCardInfo.e_Type.mercenary;
                                    break;

                                case "object":
                                    _info.type = stCardInfo.e_Type.Object;
                                    break;
                            }

                            if (_DIC_Card_table.ContainsKey(_info.Card_index) == false)
                                _DIC_Card_table.Add(_info.Card_index, _info);
                            else
                                CDefine.DebugLog("Error 카드 중복키:" + _info.Card_index);
                        }
                    }
                    break;

                case "mon_skill":
                    {
                        XmlNodeList _ItemList = _InfoList[j].ChildNodes;

                        XmlAttributeCollection _Att = null;
                        string _string = string.Empty;
                        for (int i = 0; i < _ItemList.Count; i++)
                        {
                            _Att = _ItemList[i].Attributes;
                            _string = "skill_index";
                            if (_Att[_string] == null || _Att[_string].Value == string.Empty) continue;

                            stMonsterSkill _info = new stMonsterSkill();

                            _string = "skill_index";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.nCode = int.Parse(_Att[_string].Value);

                            _string = "type";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.Type = (stMonsterSkill.e_Type)(int.Parse(_Att[_string].Value));

                            _string = "child";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.child = int.Parse(_Att[_string].Value);

                            _string = "name";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.name = _Att[_string].Value;

                            _string = "comment";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.comment = _Att[_string].Value;

                            _string = "time";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.time = float.Parse(_Att[_string].Value);

                            _string = "jump_height";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.jump = float.Parse(_Att[_string].Value);

                            _string = "jump_camera";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.jump_camera = byte.Parse(_Att[_string].Value);

                            _string = "jump_attck";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.jump_attck = byte.Parse(_Att[_string].Value);

                            _string = "damage_per";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.power = float.Parse(_Att[_string].Value);

                            _string = "효과종류";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.option = (stMonsterSkill.e_Option)(byte.Parse(_Att[_string].Value));

                            _string = "효과시간";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.exp = float.Parse(_Att[_string].Value);

                            _string = "속성효과";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.effect_state = float.Parse(_Att[_string].Value);

                            _string = "regen_index";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.regen_index = _Att[_string].Value;

                            _string = "미사일발사수";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.count = byte.Parse(_Att[_string].Value);

                            _string = "스킬후딜레이";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.skill_delay = float.Parse(_Att[_string].Value);

                            _string = "애니메이션";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.animation = _Att[_string].Value;

                            _string = "애니_속도";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.animation_speed = float.Parse(_Att[_string].Value);

                            _string = "공격판정시작";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.atk_on = float.Parse(_Att[_string].Value);

                            _string = "공격판정끝";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.atk_off = float.Parse(_Att[_string].Value);

                            _string = "사정거리on";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.range_on = byte.Parse(_Att[_string].Value);

                            _string = "사거리까지";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.range_to = byte.Parse(_Att[_string].Value);

                            _string = "돌진유도";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.charge_time = byte.Parse(_Att[_string].Value);

                            _string = "돌진타입";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.charge_type = byte.Parse(_Att[_string].Value);

                            _string = "돌진m";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.range_power = float.Parse(_Att[_string].Value);

                            _string = "슈퍼아머";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.superArmor = byte.Parse(_Att[_string].Value);

                            _string = "링크_범위";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.link_range = float.Parse(_Att[_string].Value);

                            _string = "링크_선딜레이";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.start_delay = float.Parse(_Att[_string].Value);

                            _string = "수치";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.value = float.Parse(_Att[_string].Value);

                            _string = "이동AI";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.MoveType = (stMapRegen.e_MoveAI)(byte.Parse(_Att[_string].Value));

                            _string = "배회범위";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.eMoveAI_range = float.Parse(_Att[_string].Value);

                            _string = "변신모델인덱스";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.transformation_target_index = int.Parse(_Att[_string].Value);

                            // wave_index
                            byte no = 1;
                            _string = "summon_wave_index" + no;
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                            {
                                _info.summon_wave_index = new List<int>();
                                while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                {
                                    _info.summon_wave_index.Add(int.Parse(_Att[_string].Value));
                                    _string = "summon_wave_index" + ++no;
                                }
                            }

                            // card__index
                            no = 1;
                            _string = "미사일Index" + no;
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                            {
                                _info.card_index = new List<int>();
                                while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                {
                                    _info.card_index.Add(int.Parse(_Att[_string].Value));
                                    _string = "미사일Index" + ++no;
                                }
                            }

                            // 헤엄(스톤)
                            no = 1;
                            _string = "헤엄y" + no;
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                            {
                                _info.swimming_stoneY = new List<float>();
                                while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                {
                                    _info.swimming_stoneY.Add(float.Parse(_Att[_string].Value));
                                    _string = "헤엄y" + ++no;
                                }
                            }

                            // 스탯(스톤)
                            no = 1;
                            _string = "스탯" + no;
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                            {
                                _info.eStats = new List<stMonsterSkill.e_Stats>();
                                while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                {
                                    _info.eStats.Add((stMonsterSkill.e_Stats)(int)(byte.Parse(_Att[_string].Value)));
                                    _string = "스탯" + ++no;
                                }
                            }
                            _DIC_MonsterSkillTable.Add(_info.nCode, _info);
                        }

                        stMonsterSkill _info2 = new stMonsterSkill();
                        _info2.nCode = int.MaxValue;
                        _info2.Type = stMonsterSkill.e_Type.delay;
                        _DIC_MonsterSkillTable.Add(_info2.nCode, _info2);
                    }
                    break;

                case "skill_set":
                    {
                        XmlNodeList _ItemList = _InfoList[j].ChildNodes;

                        XmlAttributeCollection _Att = null;
                        string _string = string.Empty;
                        for (int i = 0; i < _ItemList.Count; i++)
                        {
                            _Att = _ItemList[i].Attributes;
                            _string = "mon_index";
                            if (_Att[_string] == null || _Att[_string].Value == string.Empty) continue;

                            stMonsterSkillSet _info = new stMonsterSkillSet();
                            _info.attackHitEvent = new stHittedSkill[3];
                            _info.passive_skill_index = new List<int>();
                            _info.ActiveSkills = new List<stMonsterSkillSet.stActive>();

                            _string = "mon_index";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.nIndex = int.Parse(_Att[_string].Value);

                            _string = "page";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.nDifficulty = int.Parse(_Att[_string].Value);

                            _string = "create_use_skill";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.create_use_skill = int.Parse(_Att[_string].Value);

                            _string = "hit_use_skill";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.hit_use_skill = int.Parse(_Att[_string].Value);

                            _string = "die_use_skill";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.die_use_skill = int.Parse(_Att[_string].Value);

                            _string = "normal_att_use_skill";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attackHitEvent[2].use_skill = int.Parse(_Att[_string].Value);

                            _string = "normal_att_count";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attackHitEvent[2].hitted_count = int.Parse(_Att[_string].Value);

                            _string = "normal_att_per";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attackHitEvent[2].hitted_per = float.Parse(_Att[_string].Value);

                            _string = "skill_att_use_skill";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attackHitEvent[0].use_skill = int.Parse(_Att[_string].Value);

                            _string = "skill_att_count";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attackHitEvent[0].hitted_count = int.Parse(_Att[_string].Value);

                            _string = "skill_att_per";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attackHitEvent[0].hitted_per = float.Parse(_Att[_string].Value);

                            _string = "weak_att_use_skill";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attackHitEvent[1].use_skill = int.Parse(_Att[_string].Value);

                            _string = "weak_att_count";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attackHitEvent[1].hitted_count = int.Parse(_Att[_string].Value);

                            _string = "weak_att_per";
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                _info.attackHitEvent[1].hitted_per = float.Parse(_Att[_string].Value);

                            byte no = 1;
                            _string = "time_skill" + no;
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                            {
                                _info.TimeSkills = new List<stMonsterSkillSet.stTimeSkill>();
                                while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                {
                                    _info.TimeSkills.Add(new stMonsterSkillSet.stTimeSkill(int.Parse(_Att[_string].Value), float.Parse(_Att["time" + no].Value)));
                                    _string = "time_skill" + ++no;
                                }
                            }

                            no = 1;
                            _string = "passive_" + no;
                            while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                            {
                                _info.passive_skill_index.Add(int.Parse(_Att[_string].Value));
                                _string = "passive_" + ++no;
                            }

                            no = 1;
                            _string = "set_cycle_" + no;
                            while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                            {
                                stMonsterSkillSet.stActive active = new stMonsterSkillSet.stActive();
                                active.indexs = new List<int>();
                                active.time = float.Parse(_Att[_string].Value);

                                byte a = 1;
                                string str = "skill_" + no + a;
                                while (_Att[str] != null && _Att[str].Value != string.Empty)
                                {
                                    active.indexs.Add(int.Parse(_Att[str].Value));
                                    str = "skill_" + no + ++a;
                                }

                                _info.ActiveSkills.Add(active);

                                _string = "set_cycle_" + ++no;
                            }

                            no = 1;
                            _string = "hp_skill" + no;
                            if (_Att[_string] != null && _Att[_string].Value != string.Empty)
                            {
                                _info.HPSkills = new List<stMonsterSkillSet.stHPSkill>();
                                while (_Att[_string] != null && _Att[_string].Value != string.Empty)
                                {
                                    _info.HPSkills.Add(new stMonsterSkillSet.stHPSkill(int.Parse(_Att[_string].Value), float.Parse(_Att["hp" + no].Value)));
                                    _string = "hp_skill" + ++no;
                                }
                            }

                            if (!_DIC_MonsterSkillSetTable.ContainsKey(_info.nIndex))
                            {
                                Dictionary<int, stMonsterSkillSet> dic = new Dictionary<int, stMonsterSkillSet>();
                                dic.Add(_info.nDifficulty, _info);
                                _DIC_MonsterSkillSetTable.Add(_info.nIndex, dic);
                            }
                            else
                            {
                                _DIC_MonsterSkillSetTable[_info.nIndex].Add(_info.nDifficulty, _info);
                            }
                        }
                    }
               
                    break;
            }
        }

        _XmlDoc.RemoveAll();
        _XmlDoc = null;
    }

    public override void	Update()
	{
		
	}

    public stCardInfo GetCardInfo(int index)
    {
        if (_DIC_Card_table.ContainsKey(index) == true)
        {
            return _DIC_Card_table[index];
        }
        else
            return new stCardInfo();
    }

    private Dictionary<int, stCardInfo> OrderByDesc(Dictionary<int, stCardInfo> _dic)
    {
        return OrderBy(_dic, true);
    }

    private Dictionary<int, stCardInfo> OrderBy(Dictionary<int, stCardInfo> _dic, bool _bDesc = false)
    {
        List<int> li_Key = new List<int>();
        Dictionary<int, stCardInfo> data = new Dictionary<int, stCardInfo>();

        foreach (int key in _dic.Keys)
        {
            li_Key.Add(key);
        }

        int swap = 0;
        for (int i = 0; i < li_Key.Count; i++)
        {
            for (int j = i + 1; j < li_Key.Count; j++)
            {
                if ((!_bDesc && li_Key[i] > li_Key[j]) || (_bDesc && li_Key[i] < li_Key[j]))
                {
                    swap = li_Key[j];
                    li_Key[j] = li_Key[i];
                    li_Key[i] = swap;
                }
            }
        }

        for(int i = 0; i < li_Key.Count; i++)
        {
            data.Add(li_Key[i], _dic[li_Key[i]]);
        }

        return data;
    }

    public stCardInfo GetFirstCardInfo()
    {

        _DIC_Card_table = OrderBy(_DIC_Card_table);

        foreach(int key in _DIC_Card_table.Keys)
        {
            if (key == 1) continue;
            return _DIC_Card_table[key];
        }

        return new stCardInfo();
    }

    public stCardInfo GetLastCardInfo()
    {
        _DIC_Card_table =  OrderByDesc(_DIC_Card_table);

        foreach (int key in _DIC_Card_table.Keys)
        {
            return _DIC_Card_table[key];
        }

        return new stCardInfo();
    }

    public Dictionary<int, stCardInfo> CARD_DATA
    {
        get { return _DIC_Card_table;}
        set { _DIC_Card_table = value;}
    }

    public stMonsterSkill GetMonsterSkill(int _index)
    {
        if(_DIC_MonsterSkillTable.ContainsKey(_index) == true)
        {
            return _DIC_MonsterSkillTable[_index];
        }
        return new stMonsterSkill();
    }

    public stMonsterSkill GetMonsterSkill(stMonsterSkill.e_Type _type)
    {
        foreach (int key in _DIC_MonsterSkillTable.Keys)
        {
            if (_DIC_MonsterSkillTable.ContainsKey(key))
            {
                stMonsterSkill info = _DIC_MonsterSkillTable[key];
                if (info.Type == _type)
                {
                    return _DIC_MonsterSkillTable[key];
                }
            }
        }
        return new stMonsterSkill();
    }

    public stMonsterSkillSet GetMonsterSkillSet(int _mon_skillset_index,int _page)
    {
        if (_DIC_MonsterSkillSetTable.ContainsKey(_mon_skillset_index) && _DIC_MonsterSkillSetTable[_mon_skillset_index].ContainsKey(_page))
        {
            return _DIC_MonsterSkillSetTable[_mon_skillset_index][_page];
        }
        return new stMonsterSkillSet();
    }

    public Dictionary<int, Dictionary<int, stMonsterSkillSet>> GetSkillSetTable
    {
        get { return _DIC_MonsterSkillSetTable; }
    }

    public void FillCard(byte _uiInven, stCardInfo _info, CMonsterInfo _pOut)
    {
        CDefine.CreateGUID(ref _pOut._Id, _uiInven);

        _pOut.monsterCardInfo = _info;
    }
}
