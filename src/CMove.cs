/// <summary>
/// This holds a unit's movement and rotation state. Rotation uses only the y angle, in degrees.
/// </summary>
public class CMove
{
	public UnityEngine.Vector3 m_vec3MoveDelta = UnityEngine.Vector3.zero;
	public UnityEngine.Vector3 m_vec3LerpMoveDestination = UnityEngine.Vector3.zero;   // 실제로 이동 후 얻어진 위치
	public UnityEngine.Vector3 m_vec3TempLerpMovePosition = UnityEngine.Vector3.zero;  // 이동 가능 여부 및  snap으로 위치 조정된 위치
	public UnityEngine.Vector3 m_vec3moveDirection = UnityEngine.Vector3.zero;			// 몬스터가 보는 방향이 아니라 몬스터 이동 방향	
	public UnityEngine.Vector3 m_vec3RealMoveDirection = UnityEngine.Vector3.zero;		// 이동 방향, Slot일 경우 UI에 의한 사용 제어, 몬스터일 경우 이동에 의한 방향		
	public UnityEngine.Vector3 m_vec3Rotate = UnityEngine.Vector3.zero;		// 외부에서 회전 값 조정 변수, y값만 사용
	public UnityEngine.Vector3 m_vec3Scale = UnityEngine.Vector3.one;			// 크기 변경 변수, y 사용안 함			
	public UnityEngine.Vector2 m_vec2CurrentSpeed = UnityEngine.Vector2.zero;	// Transition Speed 용 가속 해주기 위한 이동속도 앞으로, 오른쪽
	public UnityEngine.Vector2 m_vec2MoveToSpeed = UnityEngine.Vector2.zero;		// Transition Move To Speed 용 가속 해주기 위한 타겟까지의 이동속도 앞으로, 오른쪽
	public UnityEngine.Vector3 m_vec3LerpRotate = UnityEngine.Vector3.zero;		// 목표 각도가 갱신 될 때의 각
	public UnityEngine.Vector3 m_vec3RotateDelta = UnityEngine.Vector3.zero;
	public UnityEngine.Vector3 m_vec3LerpTargetRotate = UnityEngine.Vector3.zero;
	public UnityEngine.Vector3 m_vec3targetRotate = UnityEngine.Vector3.zero;      // 이동할 목표 각
	public float m_fCurrentMoveSpeed = 0.0f;			// 현재 속도.. 속력 이므로, 단위는 0.5m/s 의 제곱
	public float m_fMaxMoveSpeed = 0.0f;				// 로우 이동 속도
	public float m_fTargetRotateTimeStart = 0.0f;
	public float m_fTargetRotateTimeEnd = 0.0f;
	public float m_fDeceleration = 0.0f;
	public float m_fRestRatio = 0.0f;
	public bool m_bSpeedChanged = false;				// 가속 정보가 새로 계산 되었음
	public bool m_bLerpMove = false;					// Lerp 로 이동 또는 한 프레임 이동으로 이동
	public bool m_bCantMove = false;					// Wall 등에 때문에 이동이 취소된 경우, UI에서 값을 갖는다. 이동 가능 시간을 충분히 설정해 두어야 함.
	public UnityEngine.Vector3 curPos = UnityEngine.Vector3.zero;				// 유닛의 현재 위치
	public UnityEngine.Vector2 axis = UnityEngine.Vector2.zero;				// 입력 축 (x: 좌우, y: 앞뒤)
	public UnityEngine.Vector2 keyDir = UnityEngine.Vector2.zero;				// 키 입력 방향

	public void Reset()
	{
		this.m_fCurrentMoveSpeed = 0.0f;
		this.m_vec2CurrentSpeed = UnityEngine.Vector2.zero;
		this.m_fTargetRotateTimeStart = 0.0f;
		this.m_fTargetRotateTimeEnd = 0.0f;
		this.m_vec3LerpMoveDestination = UnityEngine.Vector3.zero;
		this.m_vec3TempLerpMovePosition = UnityEngine.Vector3.zero;
		this.m_vec3LerpRotate = UnityEngine.Vector3.zero;
		this.m_vec3LerpTargetRotate = UnityEngine.Vector3.zero;
		this.m_bSpeedChanged = false;
		this.m_bLerpMove = false;
		this.m_bCantMove = false;
		this.m_fDeceleration = 0.0f;
		this.m_fRestRatio = 0.0f;
	}

	public void InitSpeed()
	{
		this.m_fCurrentMoveSpeed = 0.0f;
		this.m_vec2CurrentSpeed = UnityEngine.Vector2.zero;
	}
	/// <summary>
	/// This sets up a timed turn from the current y angle to targetRot.y over the span from start
	/// to end, going the shorter way.
	/// </summary>
	public void TargetRotation(float start, float end, UnityEngine.Vector3 targetRot)
	{
		// 2010.3.8 강제로 값을 범위 내로 조정, 0 ~ 359 까지 는 기본 조건, 360 은 잠시 계산할 동안만 다뤄짐
		// 기본 조건에서 벗어난 잘못된 값이 들어오는 경우가 있으므로, 강제로 보정해 놓는다.
		// 그럼에도 값이 들어오는 이유는 3dsmax 버그로 보여짐..
		if( this.m_vec3Rotate.y < 0.0f )
			this.m_vec3Rotate.y = 360.0f - UnityEngine.Mathf.Abs( this.m_vec3Rotate.y % 360.0f );
		else if ( this.m_vec3Rotate.y > 360.0f )
			this.m_vec3Rotate.y = this.m_vec3Rotate.y % 360.0f;

		// 목표 각도가 같으면 아무 효력없음.
		if( this.m_vec3Rotate.y == targetRot.y ) return;

		// 회전 방향을 조정
		if( this.m_vec3Rotate.y < targetRot.y )
		{
			// When the gap is over 180 degrees, 360 is added to the smaller side so the lerp takes
			// the short path. For example, 10 to 350 becomes 370 to 350, a turn of 20 degrees.
			if( 180.0f < ( targetRot.y - this.m_vec3Rotate.y ) )
				this.m_vec3Rotate.y += 360.0f;
		}
		else
		{
			if( 180.0f < ( this.m_vec3Rotate.y - targetRot.y ) )
				targetRot.y += 360.0f;
		}

		// 한바퀴 돌릴 시간을 조정
		this.m_fTargetRotateTimeStart = start;
		this.m_fTargetRotateTimeEnd = end;
		this.m_vec3LerpRotate = this.m_vec3Rotate;
		this.m_vec3LerpTargetRotate = targetRot;
	}

	public void TargetRotation()
	{
		// A start time of 0 means no turn is active. The angle is lerped by the elapsed fraction
		// of the time span.
		if (0.0f != this.m_fTargetRotateTimeStart && this.m_fTargetRotateTimeStart < UnityEngine.Time.time)
		{
			//현재 각도 갱신
			float fRatio = CDefine.CalPercent( this.m_fTargetRotateTimeEnd - this.m_fTargetRotateTimeStart, UnityEngine.Time.time - this.m_fTargetRotateTimeStart );

			if( this.m_vec3LerpRotate.y < this.m_vec3LerpTargetRotate.y )
				this.m_vec3Rotate.y = this.m_vec3LerpRotate.y + ( this.m_vec3LerpTargetRotate.y - this.m_vec3LerpRotate.y ) * fRatio;
			else
				this.m_vec3Rotate.y = this.m_vec3LerpRotate.y - ( this.m_vec3LerpRotate.y - this.m_vec3LerpTargetRotate.y ) * fRatio;

			// Once the end time has passed, the turn state is cleared. The angle may be left above
			// 360 until the next TargetRotation call folds it back.
			if( this.m_fTargetRotateTimeEnd < UnityEngine.Time.time)
			{
				// 맞는 시간을 지나면, 초기로 설정
				this.m_fTargetRotateTimeStart = 0.0f;
				this.m_fTargetRotateTimeEnd = 0.0f;
				this.m_vec3LerpRotate = UnityEngine.Vector3.zero;
				this.m_vec3LerpTargetRotate = UnityEngine.Vector3.zero;
			}
		}      
	}

	/// <summary>
	/// Speed, destinations and deceleration are cleared, but rotation state is left as it is.
	/// </summary>
	public void Stop()
	{
		this.m_fCurrentMoveSpeed = 0.0f;
		this.m_vec2CurrentSpeed = UnityEngine.Vector2.zero;
		this.m_vec3LerpMoveDestination = UnityEngine.Vector3.zero;
		this.m_vec3TempLerpMovePosition = UnityEngine.Vector3.zero;
		this.m_fDeceleration = 0.0f;
	}

	public UnityEngine.Vector3 m_BeforePosition = UnityEngine.Vector3.zero;		// 지난 프레임의 위치 (미사일)
}
