/*
 * Holds mutable game-mode state as public fields: battle flags, the map type kept by SetMapType,
 * and stage and result data. Callers read and write it directly, and nothing here runs on its own,
 * since Init and OnDestroy do nothing.
 */
using UnityEngine;

public class CGameMode
{
    public float fSpeedMode;
    public long l12HoursCountNow;
    public long lNowTimeTick = 0;
    public bool bIsInBattle = false;
    public bool bIsGodMode = false;
    public bool bIsFullCharge = false;
    public bool bIsWeaponNew = false;
    public bool bIsBossBattle = false;
    public bool bIsMovieStart = false;
    public bool bIsDownDuderMode = false;
    public bool bIs12HoursPassed = false;
    public int iBossMonsterWave = 10010;
    public byte bPlayingRating = 1;
    private stMapInfo.e_Type _eMapType;

    public CGameMode()
	{
	}

    public void OnDestroy()
    {
    }

    public void Init()
    {
    }

    /// <summary>
    /// Resets the per-battle flags and returns the rating to its starting 1. Speed, boss wave, the
    /// 12-hours fields, the map type and the stage fields from Round on keep their values.
    /// </summary>
    public void ClearMode()
    {
        bIsInBattle = false;
        bIsBossBattle = false;
        bIsFullCharge = false;
        bIsWeaponNew = false;
        bIsGodMode = false;
        bIsMovieStart = false;
        bPlayingRating = 1;
    }

    public void SetMapType(stMapInfo.e_Type _t, bool bStartCutScene)
    {
        _eMapType = _t;
    }

    /// <summary>
    /// Returns what SetMapType last stored; before any call it is the enum's default value.
    /// </summary>
    public stMapInfo.e_Type GetMapType() { return _eMapType; }

    public int Round;
    public bool IsResultTag;
    public bool m_bIsSuccessStage;
    public bool m_bIsFailStage;
    public bool mbClearTime;
    public int NowMapCode;              // map being played
    public bool IsPlayingStageFirst;
    public float fCheckStageTime;       // Time.time at the stage start
    public int nContinueCount;          // 이어하기 횟수
    public bool bGameWorldBoss;         // 월드 보스전
    public bool bIsAutoFire;            // 자동 사격 사용 가능
}
