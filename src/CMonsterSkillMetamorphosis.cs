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
		this.m_eChangeVisualMotionState = kVisualControl.GetAnimAtString( this.skillInfo.animation );
	}

	public override void Update()
	{
		// Phase 1 requests the skill animation each frame until the monster enters the
		// before-motion state.
		if( false == this.m_bMotionWorked )
		{
			// 애니메이션 실행여부에 따라서 Metamorphosis 액션 시작 여부 결정
			CAnimatorController.e_State kAnimation = this.monster.GetAnimState();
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
			CAnimatorController.e_State kAnimation = this.monster.GetAnimState();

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
			kVisualManager.RendererEnable( this.monster.Visual.nVisualIndex, this.m_bPreVisualHideState );
			kVisualManager.RendererEnable(this.m_VisualPrev.nVisualIndex, false == this.m_bPreVisualHideState);

			this.m_bPreVisualHideState = false == this.m_bPreVisualHideState;
		}
		else if (this.m_bResurrection &&
			UnityEngine.Time.time - this.m_fResurrectTime >= 1.0f)
		{
			// 부활 이펙트 종료
			this.m_bResurrection = false;

			CVisualManager kVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
			kVisualManager.SetUseVisual( this.monster.Visual.nVisualIndex, true );
			kVisualManager.SetUseVisual(this.m_VisualPrev.nVisualIndex, false);

			this.monster.EnableCollision( CCollisionProcess.e_CollisionPart.WEAPON, false, 0 );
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

		this.m_VisualPrev = this.monster.Visual;

		// 기존 비주얼을 숨김 상태로 바꿈.
		kVisualManager.SetUseVisual( this.monster.Visual.nVisualIndex, false );

		// 변경할 몬스터 캐릭터를 Datasheet에서 찾아옴
		stCardInfo kCardInfo = kCardControl.GetCardInfo( this.skillInfo.transformation_target_index );

		// 현재 위치 로테이션값 백업
		UnityEngine.Vector3 vtPos = this.monster.Visual.m_fxRoot.transform.position;
		UnityEngine.Quaternion qtRotate = this.monster.Visual.m_fxRoot.transform.localRotation;	

		// 새로운 Model을 불러오는 경우, 위치 및 각도 조정	
		CVisual kVisual = new CVisual();
		// The model is created with identity rotation. Position, scale and rotation are set after
		// creation.
		kVisual = kVisualManager.AddNotUseVisual( kCardInfo.prefab, true, vtPos, UnityEngine.Quaternion.identity, false );

		// Scale 조정하기
		kVisual.m_fxRoot.transform.localScale = kVisual.m_vecDefaultLocalScale;

		// A card scale of 0 means the original model scale is used.
		if (kCardInfo.model_size != 0.0f)
			kVisual.m_fxRoot.transform.localScale = kVisual.m_vecDefaultLocalScale * kCardInfo.model_size;

		// 보이게 하고 위치 조정
		kVisual.m_fxRoot.transform.position = vtPos;
		// This applies the saved local rotation as a world rotation.
		kVisual.m_fxRoot.transform.rotation = qtRotate;

		// 모니터링 편의를 위한 이름 추가 해 둠!
		kVisual.m_fxRoot.name = this.monster.UnitIndex + " : " + kVisual.m_fxRoot.name;

		// 몬스터 모델을 렌더러에 추가.
		kUnitManager.AddParentModelPlayer( kVisual );

		kVisualManager.SetUseVisual( kVisual.nVisualIndex, false );

		// 변경한 몬스터의 정보들을 저장한다.
		this.monster.Visual = kVisual;

		this.monster.Visual = kVisual;
		this.monster.MonsterUnit.monsterCardInfo = kCardInfo;
		
		kVisualManager.SetUseVisual( kVisual.nVisualIndex, true );
        kVisualManager.RestoreShader(kVisual.nVisualIndex);

		// 애니메이터 변경
		this.monster.AnimatorController = kVisual.m_fxRoot.GetComponentInChildren<CAnimatorController>();

		// NavMeshAgent 변경
		this.monster.NavMeshAgent = kVisual.m_fxRoot.GetComponentInChildren<UnityEngine.NavMeshAgent>();

		// The animator setup and position save are skipped when the new model has no
		// CAnimatorController.
		if( null != this.monster.AnimatorController )
		{
			this.monster.AnimatorController.SetUnit( this.monster );
			this.monster.AnimatorController.SetAnimState( 0, false );

			// 변경한 비주얼의 위치와 회전 정보를 저장해 놓음 .
			this.monster.MonsterUnit.bInit = true;
			this.monster.move.curPos = vtPos;
			this.monster.move.m_vec3Rotate = qtRotate.eulerAngles;

			// 몬스터의 스킬 사용을 준비하는 상태 변이...
			this.monster.AnimatorMonsterStart();
		}

		this.monster.InitCollision();

		// 변경된 몬스터가 스킬을 다시 발동할 수 있도록 추가함.
		CAIManager kAIManager = (CAIManager)Manager( CManager.EManagerID.MI_AI_MANAGER );
		// The passive skills and any change-visual skill are created again for the new form. The
		// skill set is looked up by the unit's m_CardInfo, not by the new card.
		kAIManager.CreateMonsterPassiveSkill(this.monster, false);

		stMonsterSkillSet kSkillSet = kCardControl.GetMonsterSkillSet( this.monster.MonsterUnit.monsterCardInfo.Card_index, 0 );
		if (0 != kSkillSet.create_use_skill)
		{
			kAIManager.CreateMonsterSkill(this.monster, kSkillSet.create_use_skill, true, true, true, false);
		}

		// 부활하는 이펙트를 사용함.
		this.m_bResurrection = true;
		this.m_fResurrectTime = UnityEngine.Time.time;


		// 새로만든 보이지 않는 비주얼
		CVisual kVisualResurrection = kVisualManager.AddNotUseVisual( "Prefabs/FX/Resurrection", false, vtPos, new UnityEngine.Quaternion(), false );
		if( null != kVisualResurrection )
		{
			kVisualManager.Attach( this.monster.Visual.nVisualIndex, kVisualResurrection.nVisualIndex, this.monster.Visual.m_fxRoot.name );
			kVisualManager.AnimationPlay( kVisualResurrection.nVisualIndex, "Resurrection" );
			// The revival effect is hidden again 2 s later. The flicker itself stops after 1 s.
			kTriggerManager.CreateTrigger(new CTriggerSetUseVisual(UnityEngine.Time.time + 2.0f, 0.0f, kVisualResurrection.nVisualIndex, false));
		}
	}
}
