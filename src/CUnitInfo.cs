using UnityEngine;

public class CUnitInfo
{
    public long nHashCode;          // 고유 아이디

    public bool bInit;              // 초기화
    public bool bLookat;            // 바라봄
    public bool bGround_Next;       // 다음 땅을 갱신함
    public bool bGround;            // 땅인지
    public bool bIsJump;            // 점프중

    public int nLayer;              // 쌓여있는 Layer
    public int nHitEnable;          // 히트 성공여부
    public float nMaxDistance;      // 현재 이동한 거리
    public float nTotalMaxDistance; // 전체 이동 거리

    /// <summary>
    /// Each value is kept offset by CDefine.fStaticValue; read and write it only through the
    /// property below.
    /// </summary>
    private float nSpeed_X = CDefine.fStaticValue;             // 순수 속도 변화치
    private float nSpeed_Y = CDefine.fStaticValue;            // 순수 속도 변화치
    private float nForce_X = CDefine.fStaticValue;            // 순수 속도 변화치
    private float nForce_Y = CDefine.fStaticValue;            // 순수 속도 변화치

    private float nHpRatioLast = CDefine.fStaticValue;       // 버프 유지 리미트 유닛인 경우 초기 HP 비율 

    public float fHp                    // HP
    {
        // The offset is taken off on read, so a new instance reads 0.
        get { return nSpeed_X - CDefine.fStaticValue; }
        set { nSpeed_X = CDefine.fStaticValue + value; }
    }
    public float fAps                   // 공격 속도
    {
        get { return nSpeed_Y - CDefine.fStaticValue; }
        set { nSpeed_Y = CDefine.fStaticValue + value; }
    }
    public float fMsp_X                    // 이동 속도
    {
        get { return nForce_X - CDefine.fStaticValue; }
        set { nForce_X = CDefine.fStaticValue + value; }
    }
    public float fMsp_Y                    // 이동 속도
    {
        get { return nForce_Y - CDefine.fStaticValue; }
        set { nForce_Y = CDefine.fStaticValue + value; }
    }
    public float fHpRatioLast             // 버프 유지 리미트 유닛인 경우 초기 HP 비율 
    {
        get { return nHpRatioLast - CDefine.fStaticValue; }
        set { nHpRatioLast = CDefine.fStaticValue + value; }
    }

    public CUnitInfo()
    {

    }

    //-------------------------------------------------------------------------------------------------------
    // 파괴자
    public void OnDestroy()
    {
    }

    //-------------------------------------------------------------------------------------------------------
    // 초기화
    public void Init()
    {
    }

    //-------------------------------------------------------------------------------------------------------
    // 해당 버리는 유저 정보 복사 가져오기
    public CUnitInfo CloneUnitInfo()
    {
        // Always returns null.
        return null;
    }

    public float fMaxHP;                // 최대 HP
    public float AttackPoint;           // 공격력
    public float fDefence;              // 방어력
    public bool bHit;                   // 피격중
    public bool isForseState;           // 강제 상태중
    public bool bLimitActive;           // 행동 제한중
    public bool IsLodState;             // LOD 상태
    public bool m_bDeactivateCollider;  // 충돌체 끔
    public float AnimSpeed;             // 애니 속도 덮어쓰기 (0: 동작이 정함)
    public float InvincibleTime;        // 무적 끝 시간
    public bool MotionStop;             // 동작 정지중
}
