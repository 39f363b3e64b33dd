using UnityEngine;
using System;

public class CDefine
{
    #region [* 상수 *]
    public const byte CONST_THREE = 3;
    public const byte CONST_SIX = 6;
    public const byte CONST_HUNDRED = 100;
    public const byte CONST_FIVE = 5;
    public const short CONST_HUNDRED_SHORT = 100;
    public const byte CONST_ONE = 1;
    public const string GOOGLE_API_KEY = "YOUR_GOOGLE_API_KEY";
    public const string GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";
    #endregion

    //###############################################
    #region [* Base info *]
    public static float GRAVITY = 9.8f;
    public static Vector2 m_vUIScreenSize = new Vector2(800, 480);//UNITY UI 마스터 사이즈
    public static Vector2 m_vUIScreenHalfSize = new Vector2((float)m_vUIScreenSize.x * 0.5f, (float)m_vUIScreenSize.y * 0.5f);
    #endregion

    //####################################################

    #region [* 조이스틱 관련 *]
    public static Rect joyBase_rect;
    #endregion

    #region [* 문자열 관련 *]
    public static string MyName;
    public static string GetRestTimeToString;
    public static char m_cTimeDivChar;
    public static string isOtherData;
    #endregion

    #region [* SceneName *]
    public static string SCENENAME_TITLE = "Title";
    public static string SCENENAME_MAIN = "Main";
    public static string SCENENAME_LOADING = "Loading";
    public static string SCENENAME_PATCH = "Patch";
    public static string SCENENAME_GAMEPLAY = "GamePlay";
    public static string SCENENAME_RESULT = "result";
    public static string SCENENAME_SELECTCHAR = "Character";
    public static string SCENENAME_CUTSCENE = "Ending";
    // The one screen name for which CUI.requestCheckApp skips the app check.
    public static string dai = SCENENAME_PATCH;
    // The scene left for the ending (CGlobalUI.m_LoadLevel while it loads), and where the ending goes when it ends
    // (CEndingUI sets it from the first: back there, else Title).
    public static string EEndingScenePrev
    {
        get { return CSingleton<CGlobalUI>.Instance.m_LoadLevel; }
    }
    public static string NextScene = SCENENAME_TITLE;

    public static string Mainloading = string.Empty;
    public static string Subloading = string.Empty;
    #endregion

    #region [* 게임 기본 Define *]

    #region [* 오브젝트들 정보 *]
    public static string m_sLitJson_Path = string.Empty;
    #endregion

    #endregion

    //####################################################

    #region [* 캐쉬된 기본 타입 Class *]
    public static sbyte cValue = 0;
    public static byte btValue = 0;
    public static short sValue = 0;
    public static ushort usValue = 0;
    public static int iValue = 0;
    public static uint iuValue = 0;
    public static long lValue = 0;
    public static ulong lvlValue = 0;
    public static float fValue = 0.0f;
    public static float fGameSpeed = 0.0f;
    public static float fTempValue = 0.0f;
    public static double dValue = 0.0;
    public static decimal demValue = 0;
    public static Vector2 v2Value = Vector2.zero;
    public static Vector2 v2ArgValue = Vector2.zero;
    public static Vector3 vValue = Vector3.zero;
    public static Vector3 vCacheValue = Vector3.zero;
    public static Vector3 vMoveCheckValue = Vector3.zero;
    public static Vector3 vMoveCacheValue = Vector3.zero;
    public static Quaternion qValue = Quaternion.identity;
    public static bool bChecked = true;
    public static bool bIsCharging = false;
    
    #endregion

    #region [* 캐쉬된 Random Class *]
    public static System.Random rndValue = new System.Random();
    public static NavMeshHit navhitValue;
    #endregion

    //####################################################

    #region [* 캐쉬된 Temp Class *]
    public static long TimeStampValue = 0;
    #endregion

    #region [*사운드 관련 define*]

    public static readonly string[] BGM_TITLE = {"BGM_title",};
    public static readonly string[] BGM_GAME =
	{
		"BGM_lobby"
	};
    public static readonly string[] BGM_BATTLE =
    {
        "BGM_result"
    };


    #endregion


    #region [*UI관련 define*]
    public enum eUIMode
    {
        eNone = 0,
        eHome,
        eCharacterHome,
        eClearPage,
        eShop,
        eDraw,
        eFriend,
        eBattle,
        eRanking,
        eSetting,
        eItemGet,
        eItemDetail,
        eCardDetail,
        eCardOpen,
        eStageLobby,
        eReplay,
        eSelectScene,
        eSquad,
    };

    public static readonly Color UI_COLOR_ALPHA0 = new Color(1, 1, 1, 0);
    #endregion

    /// <summary>
    /// These are randomized once, when the class is first touched, and stay fixed for the session.
    /// The upper bounds of Next are exclusive, so time is 2..16.
    /// </summary>
    public static byte m_bypercentTime = (byte)rndValue.Next(2, 17);
    public static int m_ipercentPower = rndValue.Next(1257, 9672);
    public static float m_fpercentspeed = rndValue.Next(13, 141);

    public static string m_sMeasureFail = string.Empty;

    /// <summary>
    /// The result is capped at 1 but not floored at 0, so a negative input gives a negative ratio.
    /// A zero total gives 0 instead of dividing. The total comes first, as every caller gives it: part / total.
    /// </summary>
    public static float CalPercent(float _TotalNum, float _fNum)
    {
        if (_TotalNum == 0.0f)
            return 0;
        
        float fPer = _fNum / _TotalNum;

        if (fPer > 1.0f)
            fPer = 1.0f;

        return fPer;
    }

    /// <summary>
    /// UI coordinates have their origin at the centre of the 800x480 master size. On a 1600-wide
    /// screen, UI x=0 maps to 1600/800*400 = 800. The result is the shared vValue, so copy it
    /// before the next call.
    /// </summary>
    public static Vector3 ConvertPosUItoScreen(Vector3 _vPos)//유아이 포지션을 스크린 좌표로 변환하기
    {
        vValue.x = ((float)Screen.width / (float)m_vUIScreenSize.x) * (_vPos.x + m_vUIScreenHalfSize.x);
        vValue.y = (float)Screen.height / (float)m_vUIScreenSize.y * (_vPos.y + m_vUIScreenHalfSize.y);
        vValue.z = 0;
        return vValue;
    }

    /// <summary>
    /// This is the inverse of ConvertPosUItoScreen and writes into the same shared vValue. Screen
    /// centre maps to UI (0,0).
    /// </summary>
    public static Vector3 ConvertPosScreenToUI(Vector3 vScreenPos)//스크린 포지션을 UI좌표로 변환하기
    {
        vValue.x = (float)vScreenPos.x / (float)Screen.width * (float)m_vUIScreenSize.x - m_vUIScreenHalfSize.x;
        vValue.y = (float)vScreenPos.y / (float)Screen.height * (float)m_vUIScreenSize.y - m_vUIScreenHalfSize.y;
        vValue.z = 0;
        return vValue;
    }

    /// <summary>
    /// A single leading 'w' is stripped, so "w120" becomes 120. Null or empty gives 0, and other
    /// non-numeric text throws from Int32.Parse.
    /// </summary>
    public static int ParseIntRemoveW(string _strRemoveWString)
    {
        if (_strRemoveWString == null)
            return 0;

        if (_strRemoveWString == string.Empty)
            return 0;

        if (_strRemoveWString[0] == 'w')
            return Int32.Parse(_strRemoveWString.Substring(1, _strRemoveWString.Length - 1));
        return Int32.Parse(_strRemoveWString);
    }

	/// <summary>
	/// 남은 시간 출력
	/// </summary>
	/// <param name="end">종료 시각</param>
	/// <returns>남은시간</returns>
    public static string RestTimeToText(DateTime end)
    {
        // Only the largest one or two units are shown. For example, 1 day 0 h 30 min prints "1일",
        // and 3 h 20 min prints "3시간". An end time in the past yields negative numbers.
        TimeSpan _ts = end - DateTime.Now;
        if (_ts.Days == 0)
        {
            if (_ts.Hours == 0)
            {
                return _ts.Minutes + "분";
            }
            else
            {
                return _ts.Hours + "시간";
            }
        }
        else
        {
            if (_ts.Hours == 0)
            {
                return _ts.Days + "일";
            }
            else
            {
                return _ts.Days + "일" + _ts.Hours + "시간";
            }
        }
    }

    public static float CalDegree(float myX, float myZ, float enemyX, float enemyZ)
    {
        // Atan2 gives (-180, 180]. Adding 180 shifts the result into (0, 360], measured in the X/Z
        // plane.
        return Mathf.Atan2(enemyZ - myZ, enemyX - myX) * Mathf.Rad2Deg + 180;
    }

    /// <summary>
    /// This expects an angle in [0, 360) and returns its opposite in the same range. For example,
    /// 90 becomes 270 and 200 becomes 20.
    /// </summary>
    public static float InverseDegree(float deltaDegree) //  × -1하는 대신 이거 사용
    {
        if (0f <= deltaDegree && deltaDegree < 180f)
        {
            return deltaDegree + 180f;
        }
        else
        {
            return deltaDegree - 180f;
        }
    }

    /// <summary>
    /// Segment intersection in 2D. Vector3.zero means parallel, coincident or no hit, so a real hit
    /// at the origin looks the same. The 2D y is placed into z.
    /// </summary>
    public static Vector3 GetInterSectPoint(Vector2 p0_1, Vector2 p1_1, Vector2 p0_2, Vector2 p1_2)
    {
        double denominator = (p1_2.y - p0_2.y) * (p1_1.x - p0_1.x) - (p1_2.x - p0_2.x) * (p1_1.y - p0_1.y);
        if (denominator == 0)
            return Vector3.zero; // 두 선분이 평형  

        double ua = (p1_2.x - p0_2.x) * (p0_1.y - p0_2.y) - (p1_2.y - p0_2.y) * (p0_1.x - p0_2.x);
        double ub = (p1_1.x - p0_1.x) * (p0_1.y - p0_2.y) - (p1_1.y - p0_1.y) * (p0_1.x - p0_2.x);

        if (ua == 0 && ub == 0) // 두 선분이 일치  
            return Vector3.zero;

        double ta = ua / denominator;
        double tb = ub / denominator;

        // ta and tb are the fractions along each segment. Outside [0,1] the lines cross beyond a
        // segment's ends.
        if (ta < 0 || ta > 1 || tb < 0 || tb > 1)
            return Vector3.zero; // 두 선분이 만나지 않음  

        Vector3 vCachePoint = Vector3.zero;
        vCachePoint.x = (float)(p0_1.x + ta * (p1_1.x - p0_1.x));
        vCachePoint.z = (float)(p0_1.y + ta * (p1_1.y - p0_1.y));
        return vCachePoint;
    }

    public static bool IsSame2D(Vector3 _vParrentPosition, Vector3 _vMyPosition)
    {
        // The parameters are copies, so zeroing y here does not affect the caller's vectors. The
        // comparison uses Unity's approximate Vector3 equality.
        _vParrentPosition.y = _vMyPosition.y = 0.0f;
        return (_vParrentPosition == _vMyPosition);
    }

    public static float GetDistance2D(Vector3 _a, Vector3 _b)
    {
        _a.y = 0.0f;
        _b.y = 0.0f;
        return Vector3.Distance(_a, _b);
    }

    public static Vector3 GetRotation2D(Vector3 _vPosition, Vector3 _vTargetPosition)
    {
        _vPosition.y = _vTargetPosition.y = 0.0f;
        // Equal positions would give a zero look direction, so zero rotation is returned instead.
        if (_vTargetPosition == _vPosition) return Vector3.zero;
        return Quaternion.LookRotation(_vTargetPosition - _vPosition).eulerAngles;
    }

    /// <summary>
    /// Rotates around the Y axis in the X/Z plane, and the y of the result is always 0. For
    /// example, 90 degrees turns (1,0,0) into (0,0,1).
    /// </summary>
    public static Vector3 RotateVector(float degree, Vector3 _v)
    {
        float fAngle = 0;

        fAngle = Mathf.Sin(degree * Mathf.Deg2Rad);
        float fCos = Mathf.Cos(degree * Mathf.Deg2Rad);
        Vector3 vRotated = Vector3.zero;
        vRotated.x = fCos * _v.x - fAngle * _v.z;
        vRotated.y = 0.0f;
        vRotated.z = fAngle * _v.x + fCos * _v.z;

        return vRotated;
    }

    /// <summary>
    /// A NaN is replaced with 0 in place, and true reports that the replacement happened.
    /// </summary>
    public static bool IsNanFloat(ref float _f)
    {
        if (float.IsNaN(_f))
        {
            _f = 0;
            return true;
        }
        return false;
    }

    public static bool IsInfinity(Vector3 _vValue)
    {
        if (Mathf.Abs(_vValue.x) == float.PositiveInfinity || Mathf.Abs(_vValue.y) == float.PositiveInfinity || Mathf.Abs(_vValue.z) == float.PositiveInfinity)
            return true;

        return false;
    }

    /// <summary>
    /// This assumes 30 frames per second, so 45 frames becomes 1.5 seconds.
    /// </summary>
    public static float FrameToTime(float fFrame)
    {
        return (fFrame / 30f);
    }

    public static byte[] writeStringBytes(string str, System.IO.FileStream aFile)
    {
        // UTF8Encoding(true) emits a BOM only through GetPreamble, so GetBytes writes no BOM here.
        byte[] data_ = (new System.Text.UTF8Encoding(true)).GetBytes(str);

        aFile.Write(data_, 0, data_.Length);
        return data_;
    }
    //23.456f -> (1f) -> 23.4f;
    public static float FloorPoint(float f, float num)
    {
        // This truncates toward zero. For example, 23.456 with 1 gives 234/10 = 23.4, and -23.456
        // gives -23.4. The product must fit in int.
        float Temp;
        Temp = (float)Math.Pow(10.0, num);
        return ((int)(f * Temp) / Temp);
    }

    //반올림
    public static double ToHalfAdjust(double value, int digits)
    {
        // This rounds half away from zero. For example, 2.345 at 2 digits gives floor(235.0)/100 =
        // 2.35, and -2.345 gives -2.35.
        double baseValue = Math.Pow(10, digits);
        double ret = 0.0;

        if (value > 0)
        {
            ret = (Math.Floor(value * baseValue + 0.5)) / baseValue;
        }
        else
        {
            ret = (Math.Ceiling(value * baseValue - 0.5)) / baseValue;
        }

        return ret;
    }

    //올림
    public static double ToRoundUp(double value, int digits)
    {
        // This rounds away from zero. For example, 1.231 at 2 digits gives 1.24, and -1.231 gives
        // -1.24.
        double baseValue = Math.Pow(10, digits);
        double ret = 0.0;

        if (value > 0)
        {
            ret = (Math.Ceiling(value*baseValue))/ baseValue;
        }
        else
        {
            ret = (Math.Floor(value*baseValue)) / baseValue;
        }

        return ret;
    }

    //버림
    public static double ToRoundDown(double value, int digits)
    {
        // This rounds toward zero. For example, 1.239 at 2 digits gives 1.23, and -1.239 gives
        // -1.23.
        double baseValue = Math.Pow(10, digits);
        double ret = 0.0;

        if (value > 0)
        {
            ret = (Math.Floor(value * baseValue)) / baseValue;
        }
        else
        {
            ret = (Math.Ceiling(value * baseValue)) / baseValue;
        }

        return ret;
    }

    public static void Log(string str)
    {
        System.IO.FileStream fileStream = new System.IO.FileStream(@"d:\text.txt", System.IO.FileMode.Append);
        fileStream.Seek(fileStream.Length, System.IO.SeekOrigin.Begin);
        writeStringBytes(str, fileStream);
        writeStringBytes("\r\n", fileStream);
        fileStream.Flush();
        fileStream.Close();
    }

    /// <summary>
    /// Decimal layout is networkID, YY, MM, DD, hh, mm, ss, then a 5-digit counter. For example, ID
    /// 3 at 24-05-07 10:20:30 with counter 12 gives 324050710203000012.
    /// </summary>
    public static void CreateGUID(ref long _lnum, int _networkID)
        {
            DateTime now = DateTime.Now;
            _lnum = 0;
            // The literal is long, so the multiplication is done in 64 bits. A networkID of 92 or
            // more exceeds long.MaxValue.
            _lnum = _lnum + _networkID * 100000000000000000;
            _lnum = _lnum + now.Year % 100 * 1000000000000000;
            _lnum = _lnum + now.Month * 10000000000000;
            _lnum = _lnum + now.Day * 100000000000;
            _lnum = _lnum + now.Hour * 1000000000L;
            _lnum = _lnum + now.Minute * 10000000;
            _lnum = _lnum + now.Second * 100000;
            _lnum = _lnum + TimeStampValue++;
            // The counter wraps after 99998, so the IDs generated within one second stay unique
            // only up to that many.
            if (TimeStampValue >= 99999)
            {
                TimeStampValue = 0;
            }
        }


    #region [* 디버그 로그 *]

    //################### 일반 로그 #####################
    public static void DebugLog(object message)
    {
    }
    public static void DebugLog(object message, UnityEngine.Object context)
    {
    }
    //################### 경고 로그 #####################
    public static void DebugLogWarning(object message)
    {
    }
    public static void DebugLogWarning(object message, UnityEngine.Object context)
    {
    }
    //################### 에러 로그 #####################
    public static void DebugLogError(object message)
    {
    }
    public static void DebugLogError(object message, UnityEngine.Object context)
    {
    }
    //################### 오류 로그 #####################
    public static void DebugLogException(Exception exception)
    {
    }
    public static void DebugLogException(Exception exception, UnityEngine.Object context)
    {
    }
    #endregion

    // Nickname popup: the name being confirmed, and the handler its OK button calls (empty: NicknameChangeResult).
    public static string mNickname = string.Empty;
    public static string mProcFunction = string.Empty;
    // The stage scene the Loading screen loads: the current map's (its row's Scene); the lobby while no map is chosen.
    public static string m_szLevelName
    {
        get { return ((CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT)).GetMapInfo(CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID).SceneName ?? SCENENAME_MAIN; }
    }

    // The folder of the battle tables (missile_k.xml), with its trailing slash.
    public static string GetPath_D3DData()
    {
        return Application.streamingAssetsPath + "/";
    }

    // A collider's state; only none is used (CItem picks items up on none).
    public enum e_STATE_COLLISION
    {
        none,
    }

    // Layers of the lobby character: on the stage layer in the lobby, on its own layer while mission select shows it.
    public enum E_STAGE_LAYER
    {
        UNIT = 8,
    }

    public enum E_UNIT_LAYER
    {
        UNIT_LOBBY = 9,
    }

    // Written when a stage starts (stMapInfo.m_usVideoAdID of the chosen map).
    public static ushort g_nCurrentMapSkinID = 0;

    #region [* 보호 값 *]
    // The offsets the protected counters are kept at (stored = offset + value), the values
    // randomized above: fixed for the session, so a memory scan does not find the plain value.
    public static int nStaticValue = m_ipercentPower;
    public static byte nStaticValueByte = m_bypercentTime;
    public static float fStaticValue = m_fpercentspeed;
    public static int cDefineNumber1 = m_ipercentPower;
    public static float cDefineFloat1 = m_fpercentspeed;
    public static int NOT_USE_CODE = m_ipercentPower;
    public static float NOT_USE_FLOAT_ZERO = m_fpercentspeed;
    public static int EXP_GAP_VALUE = m_ipercentPower;
    public static float FLOAT_GAP_VALUE = m_fpercentspeed;
    public static byte DEFAULT_VALUE = m_bypercentTime;
    #endregion

    // A table's file under StreamingAssets (VersionControl.GetStreaming reads it), e.g. "shop" -> "shop.xml".
    public static string GetTableTextPathFile(string strTableName)
    {
        return strTableName + ".xml";
    }

    // The game server (version file, logs): the environment variable GAME_SERVER_URL, read once;
    // no trailing slash.
    public static readonly string SERVER_URL = (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8000").TrimEnd('/');

    // Tables (P-data): the comment table's last "type" column, text parsing of the character
    // table, and the card table's path as last read.
    public static string s_TYPE = string.Empty;
    public static bool bUtilDataUse = false;
    public static string PercentDataPath = string.Empty;
    // Lobby motion picks (CVisualControl), seeded so runs repeat.
    public static System.Random m_random = new System.Random(0);

    // BGM rotations (CSoundControl plays each list in turn).
    public static string[] loginBGMTitle = { "BGM_title_01" };
    public static string[] mainBGMTitle = { "BGM_main_01", "BGM_main_02" };
    public static string[] resultBGMTitle = { "BGM_result_01" };
    // The game states CSoundControl picks its BGM by (compared with (int)CState.GameState).
    public const CState.GAME_STATE LOGIN_STATE = CState.GAME_STATE.GAME_STATE_PATCH;
    public const CState.GAME_STATE DUNGEON_SELECT_STATE = CState.GAME_STATE.GAME_STATS_TITLE;
    public const CState.GAME_STATE SLOT_STATE = CState.GAME_STATE.GAME_STATS_TITLE;
    public const CState.GAME_STATE GAMEPLAY_STATE = CState.GAME_STATE.GAME_STATE_PLAY;

    #region [* 전투 공용 값 *]
    // The move stick as the battle screen reads it each frame, and its angle (degrees).
    public static Vector2 JOYSTICK_VALUE = Vector2.zero;
    public static float STICK_DEGREE = 0.0f;
    // The action kind the last immediate-rotation trigger asked for.
    public static string m_sQuestCharacterActionKind = string.Empty;
    // Scratch values of the battle code (camera, animation, visuals, spawning).
    public static float _width = 0.0f;
    public static Vector3 _farClipPlaneHalfPos = Vector3.zero;
    public static float m_fTempDegree = 0.0f;
    public static Vector3 v3TempScale = Vector3.one;
    public static Vector3 m_vecTempPos = Vector3.zero;
    public static Vector3 m_vSpawnSuccessPosition = Vector3.zero;
    public static string strCommonText = string.Empty;
    public static NavMeshHit TempNavHit;
    #endregion

    // 화면 % 좌표를 UI 좌표로 바꾸는 배율과 보정값
    public static Vector2 _PPIMultiply = new Vector2(1f, 1f);
    public static Vector2 _PPIPlus = Vector2.zero;
}
