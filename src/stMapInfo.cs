using UnityEngine;
using System.Collections.Generic;

// 맵 정보 파일
public class stMapInfo
{
    public int nIndex;              // 맵 고유번호
    public string tagFile;          // 사용자 정의 태그 파일

    public ushort nWorldIndex;      // 월드 인덱스
    public ushort nStageIndex;      // 스테이지 인덱스
    public int loadingIndex;        // 로딩 이미지 리스트 인덱스 번호
    public string bgmFile;          // 배경음 파일 이름

    public string prefebname;       // 맵파일 이름
    public string prefebPath;

    public enum e_Type
    {
        normal,
        infinity                    // 무한모드 처리
    }

    public e_Type eMapType;

    /// <summary>
    /// Limits and timers for the stage.
    /// </summary>
    public short nMonPopParam;      // 몬스터 나오는 제한 갯수
    public byte monPopTime;         // 몬스터 나오는 시간 제한
    public short nLimit_GateOpen;   // 관문 제한 갯수
    public short limit_TalkPopup;   // 대화창 제한 시간
    public short fTimeLimit;        // 맵 제한 시간

    public int nEntrancePos;        // 시작 포탈 위치 랜덤
    public string map_path;         // 스테이지 path 
    public Vector3 map_start;       // 시작 위치 
    public Vector3 map_size;        // 맵 사이즈 
    public Vector2 pFixedRander;    // 포탈에 고정할 위치 

    public string entrance_text;    // 특별한 스테이지 출입구 텍스트 
    public string map_name;         // 맵 타이틀 이름 

    public List<string> mapString;      // 스테이지에 나타나는 대화 string table

    public List<string> missionString;  // 미션 string table

    public byte crystal;            // 수집할 크리스탈
    public byte gem;                // 수집할 잼

    public CGlobalUI.E_DIFFICULT m_Difficulty;   // 난이도 종류
    public List<int> m_DifficultyStageNum;      // 난이도에 해당하는 숫자 

    public int nNeedLevel;                  // 입장 레벨 
    /// <summary>
    /// Defaults to false.
    /// </summary>
    public bool bPreviewditor = false;    // 에디터에서만 미리보기 모드 

    public bool bClear;                     // 클리어 한거 체크 

    /// <summary>
    /// Columns of the stage table (maptb_ver01) that the fields above do not hold.
    /// </summary>
    public int nNeedIndex;                  // 조건맵번호
    public string UISpriteAssetBundle;
    public string SceneName;
    public byte byActionPoint;              // 행동력
    public short wPointWin;
    public short wPointLose;
    public short wPointNeed;
    public int nRewardIndex;
    public int nExpMin;
    public int nExpMax;
    public int nGoldMin;
    public int nGoldMax;
    public int nFirstClear;
    public Vector3 stStart2;                // 두번째 시작 위치
    public Vector2 stMoveLen;               // moveL, moveR
    public string Mission;                  // 목표
    public string Description;              // 설명
    public string DetailDesc;               // 세부설명
    public byte byPVPMaxUser;
    public byte byPVPTeamUser;
    public int nNameCode;
    public bool bHunterRank;
    public bool bEventMonster;
    public List<int> monsterIdx;
    public List<string> listMonsterSprite;
    public List<string> listBGM;

    /// <summary>
    /// These counters are kept offset by CDefine.nStaticValue; use only the properties ending in 1,
    /// which read 0 when new.
    /// </summary>
    private int nCompleteCount = CDefine.nStaticValue;
    private int nClearCount = CDefine.nStaticValue;
    private int nPlayCount = CDefine.nStaticValue;
    private int nBestScore = CDefine.nStaticValue;
    private int nRewardCount = CDefine.nStaticValue;

    public void OnDestroy()
    {
    }

    public void Init()
    {
    }

    // 튜토리얼 스테이지 체크
    public bool IsTutorial()
    {
        // Only world 1, stage 0 counts as the tutorial.
        return nWorldIndex == 1 && nStageIndex == 0;
    }

    public int nCompleteCount1 { get { return nCompleteCount - CDefine.nStaticValue; } set { nCompleteCount = CDefine.nStaticValue + value; } }
    public int nClearCount1 { get { return nClearCount - CDefine.nStaticValue; } set { nClearCount = CDefine.nStaticValue + value; } }
    public int nPlayCount1 { get { return nPlayCount - CDefine.nStaticValue; } set { nPlayCount = CDefine.nStaticValue + value; } }
    public int nBestScore1 { get { return nBestScore - CDefine.nStaticValue; } set { nBestScore = CDefine.nStaticValue + value; } }
    public int nRewardCount1 { get { return nRewardCount - CDefine.nStaticValue; } set { nRewardCount = CDefine.nStaticValue + value; } }
    public ushort m_usVideoAdID;             // copied to CDefine.g_nCurrentMapSkinID when the stage starts
}
