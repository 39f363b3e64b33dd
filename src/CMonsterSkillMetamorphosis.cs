/// <summary>
/// The monster is swapped for another card's model after the before-motion plays. The old and new
/// models then flicker for 1 s as a revival effect.
/// </summary>
public class CMonsterSkillMetamorphosis : CMonsterSkill
{
	private CVisual m_VisualPrev = new CVisual();
	private CAnimatorController.e_State m_eChangeVisualMotionState;

	private bool m_bMotionWorked = false;
	private bool m_bWorking = false;

	private bool m_bResurrection = false;
	private bool m_bPreVisualHideState = false;
	private float m_fResurrectTime = 0.0f;


	public override void Start()
	{
		CVisualControl kVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
		// This is the animation state that must play before the visual swaps.
		this.m_eChangeVisualMotionState = kVisualControl.GetAnimAtString( this.m_Skill.m_acBeforeVisualMotion );
	}

	public override void Update()
	{
		// Phase 1 requests the skill animation each frame until the monster enters the
		// before-motion state.
		if( false == this.m_bMotionWorked )
		{
			// 애니메이션 실행여부에 따라서 Metamorphosis 액션 시작 여부 결정
			CAnimatorController.e_State kAnimation = this.m_StandMonster.GetAnimState();
			if( kAnimation == this.m_eChangeVisualMotionState )
			{
				this.m_bMotionWorked = true;
			}
			else
			{
				this.SetSkillAnimation();
			}
		}
		else
		{
			CAnimatorController.e_State kAnimation = this.m_StandMonster.GetAnimState();

			// 애니메이션이 바뀌면 바뀐 비주얼을 활성화
			if (kAnimation != this.m_eChangeVisualMotionState &&
				false == this.m_bWorking)
			{
				this.m_bWorking = true;

				this.SetMetamorVisual();
			}
		}

		// 부활 이펙트 시간이 지난 후에는 이펙트 종료 시킴
		if (this.m_bResurrection &&
			UnityEngine.Time.time - this.m_fResurrectTime < 1.0f )
		{
			// 부활 이펙트 실행,

			CVisualManager kVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
			kVisualManager.RendererEnable( this.m_StandMonster.m_uiRendererKey, this.m_bPreVisualHideState );
			kVisualManager.RendererEnable(this.m_VisualPrev.m_uiRendererKey, false == this.m_bPreVisualHideState);

			this.m_bPreVisualHideState = false == this.m_bPreVisualHideState;
		}
		else if (this.m_bResurrection &&
			UnityEngine.Time.time - this.m_fResurrectTime >= 1.0f)
		{
			// 부활 이펙트 종료
			this.m_bResurrection = false;

			CVisualManager kVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
			kVisualManager.SetUseVisual( this.m_StandMonster.m_uiRendererKey, true );
			kVisualManager.SetUseVisual(this.m_VisualPrev.m_uiRendererKey, false);

			this.m_StandMonster.EnableCollision( CCollisionProcess.e_CollisionPart.WEAPON, false, 0 );
			this.OnDestroy();
		}
	}

	/// <summary>
	/// 몬스터를 부활 시킨다.
	/// </summary>
	private void SetMetamorVisual()
	{
		// Datatable에서 비주얼을 object로 불러온다
		CCardControl kCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		
		CVisualManager kVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
		CUnitManager kUnitManager = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
		CTriggerManager kTriggerManager = (CTriggerManager)Manager( CManager.EManagerID.MI_TRIGGER_MANAGER );

		this.m_VisualPrev = this.m_StandMonster.m_Visual;

		// 기존 비주얼을 숨김 상태로 바꿈.
		kVisualManager.SetUseVisual( this.m_StandMonster.m_uiRendererKey, false );

		// 변경할 몬스터 캐릭터를 Datasheet에서 찾아옴
		stCardInfo kCardInfo = kCardControl.GetCardInfo( this.m_Skill.m_iAfterVisualCardID );

		// 현재 위치 로테이션값 백업
		UnityEngine.Vector3 vtPos = this.m_StandMonster.m_Visual.m_goDummy.transform.position;
		UnityEngine.Quaternion qtRotate = this.m_StandMonster.m_Visual.m_goDummy.transform.localRotation;	

		// 새로운 Model을 불러오는 경우, 위치 및 각도 조정	
		CVisual kVisual = new CVisual();
		// The model is created with identity rotation. Position, scale and rotation are set after
		// creation.
		kVisual = kVisualManager.AddNotUseVisual( kCardInfo.m_szModel, true, vtPos, UnityEngine.Quaternion.identity, false );

		// Scale 조정하기
		kVisual.m_goDummy.transform.localScale = kVisual.m_vtOriginalScale;

		// A card scale of 0 means the original model scale is used.
		if (kCardInfo.m_fScale != 0.0f)
			kVisual.m_goDummy.transform.localScale = kVisual.m_vtOriginalScale * kCardInfo.m_fScale;

		// 보이게 하고 위치 조정
		kVisual.m_goDummy.transform.position = vtPos;
		// This applies the saved local rotation as a world rotation.
		kVisual.m_goDummy.transform.rotation = qtRotate;

		// 모니터링 편의를 위한 이름 추가 해 둠!
		kVisual.m_goRoot.name = this.m_StandMonster.m_uiUnitKey + " : " + kVisual.m_goRoot.name;

		// 몬스터 모델을 렌더러에 추가.
		kUnitManager.AddParentModelPlayer( kVisual );

		kVisualManager.SetUseVisual( kVisual.m_uiRendererKey, false );

		// 변경한 몬스터의 정보들을 저장한다.
		this.m_StandMonster.m_Visual = kVisual;

		this.m_StandMonster.m_uiRendererKey = kVisual.m_uiRendererKey;
		this.m_StandMonster.m_PathActionMonster.m_sCardInfo = kCardInfo;
		
		kVisualManager.SetUseVisual( kVisual.m_uiRendererKey, true );
        kVisualManager.RestoreShader(kVisual.m_uiRendererKey);

		// 애니메이터 변경
		this.m_StandMonster.m_AnimatorController = kVisual.m_goRoot.GetComponentInChildren<CAnimatorController>();

		// NavMeshAgent 변경
		this.m_StandMonster.m_NavMeshAgent = kVisual.m_goRoot.GetComponentInChildren<UnityEngine.NavMeshAgent>();

		// The animator setup and position save are skipped when the new model has no
		// CAnimatorController.
		if( null != this.m_StandMonster.m_AnimatorController )
		{
			this.m_StandMonster.m_AnimatorController.SetUnit( this.m_StandMonster );
			this.m_StandMonster.m_AnimatorController.SetAnimState( 0, false );

			// 변경한 비주얼의 위치와 회전 정보를 저장해 놓음 .
			this.m_StandMonster.m_PathActionMonster.m_bAlreadyPositionSetted = true;
			this.m_StandMonster.m_PathActionMonster.m_vLastPosition = vtPos;
			this.m_StandMonster.m_PathActionMonster.m_vLastRotate = qtRotate.eulerAngles;

			// 몬스터의 스킬 사용을 준비하는 상태 변이...
			this.m_StandMonster.AnimatorMonsterStart();
		}

		this.m_StandMonster.InitCollision();

		// 변경된 몬스터가 스킬을 다시 발동할 수 있도록 추가함.
		CAIManager kAIManager = (CAIManager)Manager( CManager.EManagerID.MI_AI_MANAGER );
		// The passive skills and any change-visual skill are created again for the new form. The
		// skill set is looked up by the unit's m_CardInfo, not by the new card.
		kAIManager.CreateMonsterPassiveSkill(this.m_StandMonster, false);

		stMonsterSkillSet kSkillSet = kCardControl.GetMonsterSkillSet( this.m_StandMonster.m_CardInfo.m_iCardID, this.m_StandMonster.m_PathActionMonster.m_eState );
		if (0 != kSkillSet.m_iChangeVisualSkillID)
		{
			kAIManager.CreateMonsterSkill(this.m_StandMonster, kSkillSet.m_iChangeVisualSkillID, true, true, true, false);
		}

		// 부활하는 이펙트를 사용함.
		this.m_bResurrection = true;
		this.m_fResurrectTime = UnityEngine.Time.time;


		// 새로만든 보이지 않는 비주얼
		CVisual kVisualResurrection = kVisualManager.AddNotUseVisual( "Prefabs/FX/Resurrection", false, vtPos, new UnityEngine.Quaternion(), false );
		if( null != kVisualResurrection )
		{
			kVisualManager.Attach( this.m_StandMonster.m_Visual.m_uiRendererKey, kVisualResurrection.m_uiRendererKey, this.m_StandMonster.m_Visual.m_goRoot.name );
			kVisualManager.AnimationPlay( kVisualResurrection.m_uiRendererKey, "Resurrection" );
			// The revival effect is hidden again 2 s later. The flicker itself stops after 1 s.
			kTriggerManager.CreateTrigger(new CTriggerSetUseVisual(UnityEngine.Time.time + 2.0f, 0.0f, kVisualResurrection.m_uiRendererKey, false));
		}
	}
}
