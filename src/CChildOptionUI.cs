/*
 * Builds and runs the options popup. Start creates the popup from a prefab if the parent does not
 * already hold it, and wires each button to a handler by name through m_Parent. It then ticks the
 * checkbox groups and flag sprite to match the values stored in the option control singleton. A
 * click goes to a per-group handler that runs the EH_btn_radio coroutine to keep one box on per
 * group. The same handler passes the clicked object's name to EH_btn_option_value, which writes
 * the matching setting, applies it and saves the account. Language choice uses a second popup
 * whose buttons carry an E_LANG value, and the logout and restore buttons call into the file,
 * billing and global UI singletons.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class CChildOptionUI : CChildUI 
{
	private void OnDestroy ()
	{
	}

	private void Awake ()
	{
	}

	/// <summary>
	/// Runs once, before the first frame this component updates. The popup is looked up by its
	/// clone name first, so a popup the parent already holds is reused rather than instantiated and
	/// registered a second time.
	/// </summary>
	private void Start ()
	{
		if (null == m_Parent.GetUI ("demong_option_set(Clone)"))
		{
			GameObject prefab = (GameObject)GameObject.Instantiate (ResourceSwitcher.Load ("Prefabs/demong_ui/demong_option_set"));
			m_Parent.AddDynamicUI (prefab.transform, "Anchor", "");
			m_Parent.AddPopupUI (prefab.name, CChildUI.EChildID.option);
		}

		// Each button needs two calls: one sets the object that receives the click, and one sets
		// the method name invoked on it. The close button targets m_Parent's RemovePopupUI; every
		// other button here targets this component, so each method name must exist on this class.
		m_Parent.EditButtonLinkScript ("Btt_close", m_Parent, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript ("BGM_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("BGM_Checkbox01", "EH_btn_option_bgm", UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkScript ("BGM_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("BGM_Checkbox02", "EH_btn_option_bgm", UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript ("event_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("event_Checkbox01", "EH_btn_option_event", UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkScript ("event_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("event_Checkbox02", "EH_btn_option_event", UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript ("FXS_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("FXS_Checkbox01", "EH_btn_option_fsx", UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkScript ("FXS_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("FXS_Checkbox02", "EH_btn_option_fsx", UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript ("graphic_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("graphic_Checkbox01", "EH_btn_option_graphic", UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkScript ("graphic_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("graphic_Checkbox02", "EH_btn_option_graphic", UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkScript ("graphic_Checkbox03", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("graphic_Checkbox03", "EH_btn_option_graphic", UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript ("control_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("control_Checkbox01", "EH_btn_option_control", UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkScript ("control_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("control_Checkbox02", "EH_btn_option_control", UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript ("Vibration_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("Vibration_Checkbox01", "EH_btn_option_vibration", UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkScript ("Vibration_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("Vibration_Checkbox02", "EH_btn_option_vibration", UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript ("Btt_langage", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("Btt_langage", "EH_btn_popup_lang", UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript ("Btt_coupon", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("Btt_coupon", "EH_btn_Coupon", UIButtonMessage.Trigger.OnClick);

		//구글 로그아웃 
		m_Parent.EditButtonLinkScript ("Btt_google_logout", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("Btt_google_logout", "EH_btn_Logout_GooglePlay", UIButtonMessage.Trigger.OnClick);

		//게스트 로그아웃
		m_Parent.EditButtonLinkScript ("Btt_guest_logout", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("Btt_guest_logout", "EH_btn_Logout_Guest", UIButtonMessage.Trigger.OnClick);

		//restore
		m_Parent.EditButtonLinkScript ("Btt_restore", this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction ("Btt_restore", "EH_btn_RestorePurChases", UIButtonMessage.Trigger.OnClick);

		// Restores the saved choices into the checkbox groups. Each group is named by a prefix
		// plus a count, and each member's name is that prefix followed by an index from 1
		// (graphic_Checkbox0 with 3 covers graphic_Checkbox01 to 03). The coroutine only ticks the
		// stored box when no box of its group is on after the delay, and clears the rest only when
		// the stored box is already on.
		COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_OPTION_CONTROL);

		switch (OptionControl.Grahpic) {
		case COptionControl.E_GRAPHIC.GRAPHIC_HIGH: 
			StartCoroutine (EH_btn_radio ("graphic_Checkbox01", "graphic_Checkbox0", 3, 0.02f)); break;
		case COptionControl.E_GRAPHIC.GRAPHIC_NORMAL: 
			StartCoroutine (EH_btn_radio ("graphic_Checkbox02", "graphic_Checkbox0", 3, 0.02f)); break;
		case COptionControl.E_GRAPHIC.GRAPHIC_LOW: 
			StartCoroutine (EH_btn_radio ("graphic_Checkbox03", "graphic_Checkbox0", 3, 0.02f)); break;
		}

		if (OptionControl.Sound == COptionControl.E_SOUND.SOUND_ON) {
			StartCoroutine (EH_btn_radio ("BGM_Checkbox01", "BGM_Checkbox0", 2, 0.02f));
		} else {
			StartCoroutine (EH_btn_radio ("BGM_Checkbox02", "BGM_Checkbox0", 2, 0.02f));
		}

		if (OptionControl.FX == COptionControl.E_FX.FX_ON) {
			StartCoroutine (EH_btn_radio ("FXS_Checkbox01", "FXS_Checkbox0", 2, 0.02f));
		} else {
			StartCoroutine (EH_btn_radio ("FXS_Checkbox02", "FXS_Checkbox0", 2, 0.02f));
		}

		if (OptionControl.Alarm == COptionControl.E_ALARM.ALARM_ON) {
			StartCoroutine (EH_btn_radio ("event_Checkbox01", "event_Checkbox0", 2, 0.02f));
		} else {
			StartCoroutine (EH_btn_radio ("event_Checkbox02", "event_Checkbox0", 2, 0.02f));
		}

		if (OptionControl.Control == COptionControl.E_CONTROL.CONTROL_FIX) {
			StartCoroutine (EH_btn_radio ("control_Checkbox01", "control_Checkbox0", 2, 0.02f));
		} else {
			StartCoroutine (EH_btn_radio ("control_Checkbox02", "control_Checkbox0", 2, 0.02f));
		}

		if (OptionControl.Vibrate == COptionControl.E_VIBRATE.VIBRATE_ON) {
			StartCoroutine (EH_btn_radio ("Vibration_Checkbox01", "Vibration_Checkbox0", 2, 0.02f));
		} else {
			StartCoroutine (EH_btn_radio ("Vibration_Checkbox02", "Vibration_Checkbox0", 2, 0.02f));
		}

		// This sprite mapping must match the one in EH_btn_option_value, so that the flag shown at
		// open time is the same one shown after a change. A language value not listed here leaves
		// the prefab's sprite unchanged.
		switch (OptionControl.Lang) {
		case COptionControl.E_LANG.LANG_KOR : 
			m_Parent.EditUISprite ("flag", "flag_kor");
			break;
		case COptionControl.E_LANG.LANG_ENG : 
			m_Parent.EditUISprite ("flag", "flag_USA");
			break;
		case COptionControl.E_LANG.LANG_JAP : 
			m_Parent.EditUISprite ("flag", "flag_jpn");
			break;
		case COptionControl.E_LANG.LANG_CHI : 
			m_Parent.EditUISprite ("flag", "flag_CHN");
			break;
		case COptionControl.E_LANG.LANG_THA : 
			m_Parent.EditUISprite ("flag", "back_pause");
			break;
		case COptionControl.E_LANG.LANG_FRA : 
			m_Parent.EditUISprite ("flag", "back_arrow");
			break;			
		case COptionControl.E_LANG.LANG_RUS : 
			m_Parent.EditUISprite ("flag", "comment_box");
			break;			
		case COptionControl.E_LANG.LANG_GER : 
			m_Parent.EditUISprite ("flag", "icon_googleplus");
			break;
		}

		m_Parent.EditUILabelText ("txt_version", ResourceSwitcher.GetCurrentVersionName () );

		// The Google logout button and icon are always shown and the game center icon is always
		// hidden, whatever login type is stored.
		m_Parent.ActiveUI ("Btt_google_logout", true, true);
		SetTextGoogleLogin ();
		m_Parent.ActiveUI ("icon_google", true, true);
		m_Parent.ActiveUI ("icon_gamecenter", false, true);
	}

	/// <summary>
	/// Picks the login label text from the stored login type: the goole type gets one text id, and
	/// any other type, including none, gets the other.
	/// </summary>
	public void SetTextGoogleLogin()
	{
		CLanguageControl LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_LANG_CONTROL);
		if( CSingleton<CFileControl>.Instance.eLoginType == CFileControl.e_LoginType.goole )
		{
			m_Parent.EditUILabelText ("Label_login_google", LanguageControl.GetText (10000103));
		}
		else
		{
			m_Parent.EditUILabelText ("Label_login_google", LanguageControl.GetText (10000286));
		}
	}

	/// <summary>
	/// Always returns false for the escape request, whatever the popup's state.
	/// </summary>
	public override bool Escape()
	{
		return false;
	}

	private void Update()
	{
	}

	/// <summary>
	/// Enforces one box on per group. It waits f seconds and then reads the clicked box (name). If
	/// that box is on, it turns off every other member of the group "tage" 1..n. It then counts the
	/// members that are still on, and if the count is 0 it turns the clicked box back on, so a
	/// group can never end up empty. Example: the graphic group with n = 3 and graphic_Checkbox02
	/// on clears 01 and 03, giving a count of 1. If a click turned 02 off while 01 and 03 were
	/// already off, the count is 0 and 02 is set on again.
	/// </summary>
	IEnumerator EH_btn_radio( string name, string tage, short n, float f)
	{
		// The state is read after this delay rather than at the moment of the click. By then the
		// read reflects whatever the checkbox did with the click in the meantime.
		yield return new WaitForSeconds (f);

		bool res = m_Parent.GetUICheckbox (name);
		short OnCount = 0;
		for( int i = 1; i <= n; ++i )
		{
			// Builds the member name from the prefix and the index. It is compared with the
			// clicked name so that the clicked box itself is never cleared.
			string str2 = m_Parent.SbString (tage, i);
			if( res && name != str2)
			{
				m_Parent.SetUICheckbox (str2, false);
			}

			if( m_Parent.GetUICheckbox (str2) )
			{
				OnCount++;
			}
			// The tween time is set on every member on every run, whether or not its state
			// changed.
			m_Parent.SetUICheckboxTweenTime (str2, 0.2f);
		}

		if (OnCount == 0) {
			m_Parent.SetUICheckbox (name, true);
		}
	}

	/// <summary>
	/// Maps a checkbox name to one option value, applies it where a Set method exists, and then
	/// saves. The language cases are also reached through EH_btn_option_lang with synthetic names.
	/// A name that matches no case changes nothing, yet the account is still saved, because the
	/// save call sits after the switch.
	/// </summary>
	private void EH_btn_option_value( string dataname )
	{
		COptionControl OptionControl = (COptionControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_OPTION_CONTROL);
		
		switch (dataname)
		{
		case "graphic_Checkbox01":      
			OptionControl.Grahpic = COptionControl.E_GRAPHIC.GRAPHIC_HIGH;
			OptionControl.SetGraphic ();
			break;
		case "graphic_Checkbox02":
			OptionControl.Grahpic = COptionControl.E_GRAPHIC.GRAPHIC_NORMAL;
			OptionControl.SetGraphic ();break;
		case "graphic_Checkbox03":
			OptionControl.Grahpic = COptionControl.E_GRAPHIC.GRAPHIC_LOW;
			OptionControl.SetGraphic ();break;
		case "BGM_Checkbox01":
			OptionControl.Sound = COptionControl.E_SOUND.SOUND_ON;
			OptionControl.SetSound ();break;			
		case "BGM_Checkbox02":
			OptionControl.Sound = COptionControl.E_SOUND.SOUND_OFF;
			OptionControl.SetSound ();break;			
		case "FXS_Checkbox01":
			OptionControl.FX = COptionControl.E_FX.FX_ON;
			((AndroidManager)AndroidManager.Instance).requestSetFX( OptionControl.FX == COptionControl.E_FX.FX_ON ? "true" : "false" );
			OptionControl.SetFX ();break;			
		case "FXS_Checkbox02":
			OptionControl.FX = COptionControl.E_FX.FX_OFF;
			((AndroidManager)AndroidManager.Instance).requestSetFX( OptionControl.FX == COptionControl.E_FX.FX_ON ? "true" : "false" );
			OptionControl.SetFX ();break;			
		case "event_Checkbox01":
			OptionControl.Alarm = COptionControl.E_ALARM.ALARM_ON;
			OptionControl.SetAlarm ();break;
		case "event_Checkbox02":
			OptionControl.Alarm = COptionControl.E_ALARM.ALARM_OFF;
			OptionControl.SetAlarm ();break;
		case "Lang_Checkbox01":
			// Language cases act only when the language actually changes, so choosing the current
			// language neither swaps the flag nor calls SetLang. The account is still saved after
			// the switch.
			if (OptionControl.Lang != COptionControl.E_LANG.LANG_KOR) {
				OptionControl.Lang = COptionControl.E_LANG.LANG_KOR;
				m_Parent.EditUISprite ("flag", "flag_kor");
				OptionControl.SetLang ();
			}
			break;
		case "Lang_Checkbox02":
			if (OptionControl.Lang != COptionControl.E_LANG.LANG_ENG) {
				OptionControl.Lang = COptionControl.E_LANG.LANG_ENG;
				m_Parent.EditUISprite ("flag", "flag_USA");
				OptionControl.SetLang ();
			}
			break;
		case "Lang_Checkbox03":
			if (OptionControl.Lang != COptionControl.E_LANG.LANG_JAP) {
				OptionControl.Lang = COptionControl.E_LANG.LANG_JAP;
				m_Parent.EditUISprite ("flag", "flag_jpn");
				OptionControl.SetLang ();
			}
			break;
		case "Lang_Checkbox04":
			if (OptionControl.Lang != COptionControl.E_LANG.LANG_CHI) {
				OptionControl.Lang = COptionControl.E_LANG.LANG_CHI;
				m_Parent.EditUISprite ("flag", "flag_CHN");
				OptionControl.SetLang ();
			}
			break;
		case "Lang_Checkbox05":
			if (OptionControl.Lang != COptionControl.E_LANG.LANG_THA) {
				OptionControl.Lang = COptionControl.E_LANG.LANG_THA;
				m_Parent.EditUISprite ("flag", "back_pause");
				OptionControl.SetLang ();
			}	
			break;
		case "Lang_Checkbox06":
			if (OptionControl.Lang != COptionControl.E_LANG.LANG_FRA) {
				OptionControl.Lang = COptionControl.E_LANG.LANG_FRA;
				m_Parent.EditUISprite ("flag", "back_arrow");
				OptionControl.SetLang ();
			}
			break;				
		case "Lang_Checkbox07":
			if (OptionControl.Lang != COptionControl.E_LANG.LANG_RUS) {
				OptionControl.Lang = COptionControl.E_LANG.LANG_RUS;
				m_Parent.EditUISprite ("flag", "comment_box");
				OptionControl.SetLang ();
			}
			break;				
		case "Lang_Checkbox08":
			if (OptionControl.Lang != COptionControl.E_LANG.LANG_GER) {
				OptionControl.Lang = COptionControl.E_LANG.LANG_GER;
				m_Parent.EditUISprite ("flag", "icon_googleplus");
				OptionControl.SetLang ();
			}
			break;	
		// The control and vibration cases only store the value; no Set call follows. Anything that
		// reads these values picks up the change from the option control or from the saved
		// account.
		case "control_Checkbox01":
			OptionControl.Control = COptionControl.E_CONTROL.CONTROL_FIX;
			break;
		case "control_Checkbox02":
			OptionControl.Control = COptionControl.E_CONTROL.CONTROL_FREE;
			break;
		case "Vibration_Checkbox01":
			OptionControl.Vibrate = COptionControl.E_VIBRATE.VIBRATE_ON;
			break;
		case "Vibration_Checkbox02":
			OptionControl.Vibrate = COptionControl.E_VIBRATE.VIBRATE_OFF;
			break;
		}

		// Runs for every name, so each click on any option is saved immediately.
		CSingleton<CFileControl>.Instance.SaveAccount ();
	}

	/// <summary>
	/// The handler receives the clicked GameObject as param, and its name selects both the group
	/// member and the setting. The setting is written at once, before the coroutine's delay. So the
	/// stored value follows the clicked box even when that box is already on.
	/// </summary>
	private void EH_btn_option_graphic( System.Object param )
	{
		StartCoroutine (EH_btn_radio(((GameObject)param).name, "graphic_Checkbox0", 3, 0.02f));
		EH_btn_option_value( ((GameObject)param).name );
	}

	private void EH_btn_option_bgm( System.Object param )
	{
		StartCoroutine (EH_btn_radio(((GameObject)param).name, "BGM_Checkbox0", 2, 0.02f));
		EH_btn_option_value( ((GameObject)param).name );
	}

	private void EH_btn_option_fsx( System.Object param )
	{
		StartCoroutine (EH_btn_radio(((GameObject)param).name, "FXS_Checkbox0", 2, 0.02f));
		EH_btn_option_value( ((GameObject)param).name );
	}

	private void EH_btn_option_event( System.Object param )
	{
		// This group and the ones below use a 0.2 second delay, while the graphic, BGM and FX
		// groups use 0.02.
		StartCoroutine (EH_btn_radio(((GameObject)param).name, "event_Checkbox0", 2, 0.2f));
		EH_btn_option_value( ((GameObject)param).name );
	}

	private void EH_btn_option_battle( System.Object param )
	{
		StartCoroutine (EH_btn_radio(((GameObject)param).name, "invite_Checkbox0", 2, 0.2f));
		EH_btn_option_value( ((GameObject)param).name );
	}

	private void EH_btn_option_control( System.Object param )
	{
		StartCoroutine (EH_btn_radio(((GameObject)param).name, "control_Checkbox0", 2, 0.2f));
		EH_btn_option_value( ((GameObject)param).name );
	}

	private void EH_btn_option_vibration( System.Object param )
	{
		StartCoroutine (EH_btn_radio(((GameObject)param).name, "Vibration_Checkbox0", 2, 0.2f));
		EH_btn_option_value( ((GameObject)param).name );
	}

	/// <summary>
	/// Builds the language picker. Every call instantiates a new flag prefab, and no lookup for an
	/// existing one is made first. The "_lang" suffix is appended to each button name and to the
	/// popup name. This is why the popup is later removed as "demong_Flag_set(Clone)_lang".
	/// </summary>
	private void EH_btn_popup_lang()
	{
		GameObject prefab = (GameObject)GameObject.Instantiate (ResourceSwitcher.Load ("Prefabs/demong_ui/demong_Flag_set"));

		string XXXskname = "_lang";
		m_Parent.AddDynamicUI (prefab.transform, "Anchor", XXXskname);
		m_Parent.AddPopupUI (m_Parent.SbString ("demong_Flag_set(Clone)", XXXskname), CChildUI.EChildID.none);


		m_Parent.EditButtonLinkScript (m_Parent.SbString("Btt_langage_kor", XXXskname), this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction (m_Parent.SbString("Btt_langage_kor", XXXskname), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
		// Each flag button stores its E_LANG value as UI data. EH_btn_option_lang reads that value
		// back from the clicked object's name, instead of parsing the name itself.
		m_Parent.SetUIData (m_Parent.SbString("Btt_langage_kor", XXXskname), COptionControl.E_LANG.LANG_KOR, UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript (m_Parent.SbString("Btt_langage_JPN", XXXskname), this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction (m_Parent.SbString("Btt_langage_JPN", XXXskname), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
		m_Parent.SetUIData (m_Parent.SbString("Btt_langage_JPN", XXXskname), COptionControl.E_LANG.LANG_JAP, UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript (m_Parent.SbString("Btt_langage_USA", XXXskname), this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction (m_Parent.SbString("Btt_langage_USA", XXXskname), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
		m_Parent.SetUIData (m_Parent.SbString("Btt_langage_USA", XXXskname), COptionControl.E_LANG.LANG_ENG, UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript (m_Parent.SbString("Btt_langage_chi", XXXskname), this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction (m_Parent.SbString("Btt_langage_chi", XXXskname), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
		m_Parent.SetUIData (m_Parent.SbString("Btt_langage_chi", XXXskname), COptionControl.E_LANG.LANG_CHI, UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript (m_Parent.SbString("Btt_langage_tha", XXXskname), this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction (m_Parent.SbString("Btt_langage_tha", XXXskname), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
		m_Parent.SetUIData (m_Parent.SbString("Btt_langage_tha", XXXskname), COptionControl.E_LANG.LANG_THA, UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript (m_Parent.SbString("Btt_langage_fra", XXXskname), this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction (m_Parent.SbString("Btt_langage_fra", XXXskname), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
		m_Parent.SetUIData (m_Parent.SbString("Btt_langage_fra", XXXskname), COptionControl.E_LANG.LANG_FRA, UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript (m_Parent.SbString("Btt_langage_rus", XXXskname), this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction (m_Parent.SbString("Btt_langage_rus", XXXskname), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
		m_Parent.SetUIData (m_Parent.SbString("Btt_langage_rus", XXXskname), COptionControl.E_LANG.LANG_RUS, UIButtonMessage.Trigger.OnClick);

		m_Parent.EditButtonLinkScript (m_Parent.SbString("Btt_langage_ger", XXXskname), this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction (m_Parent.SbString("Btt_langage_ger", XXXskname), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
		m_Parent.SetUIData (m_Parent.SbString("Btt_langage_ger", XXXskname), COptionControl.E_LANG.LANG_GER, UIButtonMessage.Trigger.OnClick);

		// This close button targets the private RemovePopupUI of this class, which removes only
		// the language popup. The options popup's own close button targets m_Parent.
		m_Parent.EditButtonLinkScript (m_Parent.SbString("Btt_close", XXXskname), this, UIButtonMessage.Trigger.OnClick);
		m_Parent.EditButtonLinkFunction (m_Parent.SbString("Btt_close", XXXskname), "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
	}

	/// <summary>
	/// A button with no stored data returns early, and the language popup is left open. Otherwise
	/// the stored value is mapped to the matching Lang_Checkbox name, so that EH_btn_option_value
	/// sets the language, swaps the flag and saves. After that the popup is closed.
	/// </summary>
	private void EH_btn_option_lang( System.Object param )
	{
		if (m_Parent.GetUIData (((GameObject)param).name, UIButtonMessage.Trigger.OnClick) == null) {
			return;
		}
		// The data is unboxed through int before the cast to E_LANG. A value outside the listed
		// cases falls through the switch and only closes the popup.
		COptionControl.E_LANG m_LangId = (COptionControl.E_LANG)(int)m_Parent.GetUIData (((GameObject)param).name, UIButtonMessage.Trigger.OnClick);

		switch (m_LangId) {
		case COptionControl.E_LANG.LANG_KOR : 
			EH_btn_option_value( "Lang_Checkbox01" ); break;
		case COptionControl.E_LANG.LANG_ENG : 
			EH_btn_option_value( "Lang_Checkbox02" ); break;
		case COptionControl.E_LANG.LANG_JAP : 
			EH_btn_option_value( "Lang_Checkbox03" ); break;
		case COptionControl.E_LANG.LANG_CHI : 
			EH_btn_option_value( "Lang_Checkbox04" ); break;
		case COptionControl.E_LANG.LANG_THA : 
			EH_btn_option_value( "Lang_Checkbox05" ); break;
		case COptionControl.E_LANG.LANG_FRA : 
			EH_btn_option_value( "Lang_Checkbox06" ); break;
		case COptionControl.E_LANG.LANG_RUS : 
			EH_btn_option_value( "Lang_Checkbox07" ); break;
		case COptionControl.E_LANG.LANG_GER : 
			EH_btn_option_value( "Lang_Checkbox08" ); break;
		}

		m_Parent.RemovePopupUI ("demong_Flag_set(Clone)_lang");
	}

	private void RemovePopupUI()
	{
		m_Parent.RemovePopupUI ("demong_Flag_set(Clone)_lang");
	}

	//쿠폰 
	void EH_btn_Coupon()
	{
		// Opens the coupon dialog through the IGAWorks plugin, passing true.
		IgaworksUnityPluginAOS.Coupon.showCouponDialog(true);
	}

	//구글 로그아웃
	void EH_btn_Logout_GooglePlay()
	{
		// Stops if the parent's Google Play login handler returns false for the option context.
		// Only when it returns true is a confirmation popup shown.
		if( false == m_Parent.EH_btn_Login_GooglePlay( CUI.e_GoogleLogin.option) )
		{
			return;
		}

		CLanguageControl LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_LANG_CONTROL);
		// The popup gets the confirmation text, with onLogoutGoogle below as its confirm handler
		// and RemovePopupUI as its cancel handler. This component and m_Parent are passed as the
		// objects those names are invoked on.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo (LanguageControl.GetText (10006023), null, "onLogoutGoogle", "RemovePopupUI", this, m_Parent, m_Parent);
	}

	/// <summary>
	/// Shows the same confirmation as the Google logout, with onLogoutGuest as the handler. No
	/// login check runs first.
	/// </summary>
	private void EH_btn_Logout_Guest()
	{
		CLanguageControl LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo (LanguageControl.GetText (10006023), null, "onLogoutGuest", "RemovePopupUI", this, m_Parent, m_Parent);
	}

	void onLogoutGoogle()
	{
		// The whole Google logout is left to the file control singleton. Unlike onLogoutGuest,
		// this method does not itself close the confirmation popup.
		CSingleton<CFileControl>.Instance.onLogoutGoogle ();
	}

	void onLogoutGuest()
	{
		// Closes the confirmation popup by its clone name, then clears the login type and saves.
		// The Kakao flag and the user info are reset only after that save.
		m_Parent.RemovePopupUI ("popup_set_ok_no(Clone)");
		CSingleton<CFileControl>.Instance.eLoginType = CFileControl.e_LoginType.none;
		CSingleton<CFileControl>.Instance.SaveAccount ();

		CSingleton<CFileControl>.Instance.m_b_kakaoLogin = false;
		CSingleton<CClient>.Instance.eUser.eUserInfo.AdminReset ();

		CLanguageControl LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_LANG_CONTROL);
		// The final popup names kakaoLogout and ReStartGame, with m_Parent as the object passed
		// for them. Acknowledging it leads to whatever ReStartGame on the parent does.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk (LanguageControl.GetText (10006024), "kakaoLogout", "ReStartGame", m_Parent);
	}

	void EH_btn_RestorePurChases()
	{
		// Starts a purchase check on the billing singleton, passing a fresh Guid on every click.
		BillingManager.Instance.CheckPurchase (System.Guid.NewGuid ());
	}
}
