using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle HUD: holds the stage screen (CGamePlayUI) and puts damage numbers, effects and
/// gauges on it.
/// </summary>
public class CUIManager : CManager
{
	public class cGameText
	{
		public enum e_Type
		{
			none,
			text,
			damage,
			hpbar,
		}
	}

	public CGamePlayUI	m_clUIInfo;

	public CUIManager( EManagerID p_ManagerID, float p_fLoadLagTime ) : base( p_ManagerID, p_fLoadLagTime )
	{
	}

	/// <summary>
	/// The stage screen, which also runs the HUD's coroutines.
	/// </summary>
	public MonoBehaviour Mono { get { return m_clUIInfo; } }

	public override void OnDestroy()
	{
		m_clUIInfo = null;
	}

	public override void Init()
	{
		m_clUIInfo = (CGamePlayUI)GameObject.FindObjectOfType( typeof( CGamePlayUI ) );
		// The battle comments and tutorial steps are shown on the stage screen.
		CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_EVENT_CONTROL ).pParent = m_clUIInfo;
		CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_TUTORIAL_CONTROL ).pParent = m_clUIInfo;
	}

	public override IEnumerator LoadFromFile()
	{
		yield return null;
		CGameMain lpGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		lpGameMain.AddManagerLoadComplete();
	}

	public override void Update()
	{
	}

	CVisualManager VisualManager { get { return (CVisualManager)Manager( EManagerID.MI_START_INIT ); } }

	/// <summary>
	/// Shows an effect at the position, turned by fAngle on y, and hides it after fLifeTime seconds
	/// (0 keeps it). bLoop keeps the effect's particles looping, bUnscaled leaves its scale as
	/// made.
	/// </summary>
	public CVisual AddDamageFX( string strPath, Vector3 vecPosition, float fAngle, float fLifeTime, bool bLoop, bool bUnscaled )
	{
		CVisual visual = VisualManager.AddNotUseVisual( strPath, false, vecPosition, Quaternion.Euler( 0f, fAngle, 0f ) );
		if( visual == null )
			return null;
		if( fLifeTime > 0f && !bLoop )
		{
			CTriggerManager trMgr = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
			trMgr.CreateTrigger( new CTriggerSetUseVisual( Time.time + fLifeTime, 0f, visual.nVisualIndex, false ) );
		}
		return visual;
	}

	/// <summary>
	/// A hit: its effect at the position and, when there is damage, the damage number.
	/// </summary>
	public CVisual AddDamageFX( string strPath, Vector3 vecPosition, float fDamage )
	{
		if( fDamage > 0f )
			AddDamageText( vecPosition, (int)fDamage );
		return AddDamageFX( strPath, vecPosition, 0f, 2f, false, false );
	}

	/// <summary>
	/// A text over the unit's head (or the screen centre without a unit).
	/// </summary>
	public void AddText2DUI( string strPath, CUnit unit, cGameText.e_Type eType, string strText )
	{
		Vector3 vecPosition = ( unit != null && unit.Visual != null ) ? unit.Visual.m_fxTransform.position : Vector3.zero;
		Add3DText( strPath, vecPosition, strText, eType == cGameText.e_Type.damage );
	}

	/// <summary>
	/// A 2D banner on the HUD (stage clear, fail, round) after fDelay seconds.
	/// </summary>
	public void Add2DInGameUI( string strPath, UITweener.Style eStyle, float fDelay = 0f, bool bStay = false )
	{
		m_clUIInfo.StartCoroutine( ShowInGameUI( strPath, eStyle, fDelay, bStay ) );
	}

	IEnumerator ShowInGameUI( string strPath, UITweener.Style eStyle, float fDelay, bool bStay )
	{
		if( fDelay > 0f )
			yield return new WaitForSeconds( fDelay );
		GameObject goUI = (GameObject)Object.Instantiate( ResourceSwitcher.Load( strPath ) );
		m_clUIInfo.AddDynamicUI( goUI.transform, "Anchor", string.Empty );
		// A banner played once goes away after its tween; bStay keeps it.
		if( eStyle == UITweener.Style.Once && !bStay )
		{
			yield return new WaitForSeconds( 3f );
			m_clUIInfo.RemoveDynamicUI( goUI.name );
		}
	}

	/// <summary>
	/// The hero's HP bar and label, less the damage about to be taken.
	/// </summary>
	public void UpdateHPBarLabel( CUnit unit, float fDamage )
	{
		if( unit == null || unit.UnitInfo == null || m_clUIInfo == null )
			return;
		float fHP = Mathf.Max( 0f, unit.UnitInfo.fHp - fDamage );
		float fMaxHP = unit.UnitInfo.fMaxHP;
		m_clUIInfo.EditUISpriteFillAmount( "hp_bar_fill", fMaxHP > 0f ? fHP / fMaxHP : 0f );
		m_clUIInfo.EditUILabelText( "hp_bar_txt", ( (int)fHP ).ToString() + "/" + ( (int)fMaxHP ).ToString() );
		// The potion button (shown while a potion is left) takes a press once the hero is hurt.
		if( unit.UnitType == CUnit.e_UnitType.user )
			m_clUIInfo.SetUIButtonEnabled( "btt_potion", fHP < fMaxHP, true );
	}

	public void UpdateBossHP( CUnit unit, float fDamage )
	{
		if( unit == null || unit.UnitInfo == null || m_clUIInfo == null )
			return;
		float fHP = Mathf.Max( 0f, unit.UnitInfo.fHp - fDamage );
		m_clUIInfo.EditUISpriteFillAmount( "play_bossHP_fill", unit.UnitInfo.fMaxHP > 0f ? fHP / unit.UnitInfo.fMaxHP : 0f );
	}

	/// <summary>
	/// Each skill slot's gauge bar, from the hero's equipped skills.
	/// </summary>
	public void UpdateSkillGageUI( CUnit unit )
	{
		if( unit == null || unit.PlayerUnit == null || m_clUIInfo == null )
			return;
		List<CPlayerInfo.cEquipSkill> listSkill = unit.PlayerUnit.m_listEquipSkill;
		for( int i = 0; i < listSkill.Count; i++ )
		{
			CPlayerInfo.cEquipSkill skill = listSkill[i];
			float fFill = skill.m_fGauge_Max > 0f ? Mathf.Clamp01( skill.m_fGauge_Current / skill.m_fGauge_Max ) : 0f;
			m_clUIInfo.EditUISpriteFillAmount( "skill_bar_fill" + skill.m_bSlotIndex, fFill );
		}
	}

	/// <summary>
	/// The blood overlay shows while the hero is under a third of its HP.
	/// </summary>
	public void UpdateFXBlood( CUnit unit )
	{
		if( unit == null || unit.UnitInfo == null || m_clUIInfo == null )
			return;
		m_clUIInfo.ActiveUI( "fx_blood", unit.UnitInfo.fHp < unit.UnitInfo.fMaxHP / 3f, true );
	}

	public void UpdateComboUI( bool bShow )
	{
		if( m_clUIInfo != null )
			m_clUIInfo.ActiveUI( "combo_set", bShow, true );
	}

	/// <summary>
	/// An effect attached to the unit's bone; returns its visual index.
	/// </summary>
	public short AddHeadFx( CUnit unit, string strPath, string strBone, float fScale, bool bLoop )
	{
		CVisual visual = AddDamageFX( strPath, unit.Visual.m_fxTransform.position, 0f, 0f, bLoop, false );
		if( visual == null )
			return 0;
		VisualManager.SetScale( visual.nVisualIndex, fScale );
		VisualManager.Attach( visual.nVisualIndex, unit.Visual.nVisualIndex, strBone );
		return visual.nVisualIndex;
	}

	public void AddGetItemFx( string strPath, Vector3 vecPosition, float fScale )
	{
		CVisual visual = AddDamageFX( strPath, vecPosition, 0f, 2f, false, false );
		if( visual != null )
			VisualManager.SetScale( visual.nVisualIndex, fScale );
	}

	public void AddStunStar( CUnit unit, string strBone, Vector3 vecPosition, float fScale, string strPath, float fLifeTime )
	{
		CVisual visual = AddDamageFX( strPath, vecPosition, 0f, fLifeTime, false, false );
		if( visual == null )
			return;
		VisualManager.SetScale( visual.nVisualIndex, fScale );
		VisualManager.Attach( visual.nVisualIndex, unit.Visual.nVisualIndex, strBone );
	}

	public void ShootEffect( Vector3 vecPosition )
	{
		AddDamageFX( "Prefabs/FX/FX_shoot", vecPosition, 0f, 1f, false, false );
	}

	/// <summary>
	/// The damage number at the hit point.
	/// </summary>
	public void AddDamageText( Vector3 vecPosition, int iDamage )
	{
		Add3DText( "Prefabs/UI/play_damage", vecPosition, iDamage.ToString(), true );
	}

	public void AddDamage2DUI( string strPath, Vector3 vecPosition, int iDamage, cGameText.e_Type eType )
	{
		Add3DText( strPath, vecPosition, iDamage.ToString(), eType == cGameText.e_Type.damage );
	}

	/// <summary>
	/// A label made from the view at the position, hidden after a second (bFade) or two.
	/// </summary>
	public void Add3DText( string strPath, Vector3 vecPosition, string strText, bool bFade )
	{
		CVisual visual = AddDamageFX( strPath, vecPosition, 0f, bFade ? 1f : 2f, false, false );
		if( visual == null )
			return;
		UILabel label = visual.m_fxRoot.GetComponentInChildren<UILabel>();
		if( label != null )
			label.text = strText;
	}

	/// <summary>
	/// Keeps the shadow under its owner.
	/// </summary>
	public void UpdatePositionToShadow( CVisual shadow, CVisual owner )
	{
		if( shadow == null || owner == null )
			return;
		Vector3 vecPosition = owner.m_fxTransform.position;
		vecPosition.y = shadow.m_fxTransform.position.y;
		shadow.m_fxTransform.position = vecPosition;
	}

	/// <summary>
	/// The round banner in the screen centre, after fDelay seconds.
	/// </summary>
	public IEnumerator SetCenterRoundSet( float fDelay, int iRound )
	{
		yield return new WaitForSeconds( fDelay );
		m_clUIInfo.ActiveUI( "center_round_set", iRound > 0, true );
		if( iRound > 0 )
			m_clUIInfo.EditUILabelText( "center_round_txt", iRound.ToString() );
	}

	public IEnumerator ClearBattleTargetTextList( float fDelay )
	{
		yield return new WaitForSeconds( fDelay );
		m_clUIInfo.ActiveUI( "battle_target_set", false, true );
	}

	public IEnumerator SetBattleTargetTextList( float fDelay )
	{
		yield return new WaitForSeconds( fDelay );
		m_clUIInfo.ActiveUI( "battle_target_set", true, true );
	}

	/// <summary>
	/// A shadow of fScale for a unit, a missile or (both null) an item; the caller moves it.
	/// </summary>
	public CVisual CreateAttachShadow( CUnit unit, CMissile missile, float fScale )
	{
		Vector3 vecPosition = Vector3.zero;
		if( missile != null )
			vecPosition = missile.m_Position;
		else if( unit != null && unit.move != null )
			vecPosition = unit.move.curPos;
		vecPosition.y = 0f;
		CVisual visual = VisualManager.AddNotUseVisual( "Prefabs/FX/FX_shadow", false, vecPosition, Quaternion.identity );
		if( visual != null )
			VisualManager.SetScale( visual.nVisualIndex, fScale );
		return visual;
	}

	/// <summary>
	/// The danger mark on the ground where a monster's missile lands.
	/// </summary>
	public CVisual CreateAttachDangerMark( CUnit unit, CMissile missile )
	{
		Vector3 vecPosition = ( missile != null ) ? missile.m_MoveToPosi : ( unit != null && unit.move != null ? unit.move.curPos : Vector3.zero );
		vecPosition.y = 0f;
		return VisualManager.AddNotUseVisual( "Prefabs/UI/danger_mark", false, vecPosition, Quaternion.identity );
	}

	/// <summary>
	/// Keeps the danger mark on the ground under the missile's target (or the mover's position).
	/// </summary>
	public void UpdatePositionToDangerMark( CVisual mark, CMove move, CVisual owner, CUnit unit, CMissile missile )
	{
		if( mark == null )
			return;
		Vector3 vecPosition = mark.m_fxTransform.position;
		if( missile != null )
			vecPosition = missile.m_MoveToPosi;
		else if( move != null )
			vecPosition = move.curPos;
		vecPosition.y = 0f;
		mark.m_fxTransform.position = vecPosition;
	}
}
