/*
 * Drives the title screen: it starts the client, waits in Update until default settings, controls
 * and the save file are loaded, then either asks for a nickname or goes straight to enabling the
 * difficulty buttons. A login button press sets the chosen difficulty, prepares a new account's
 * starting characters, applies a one-time stage result migration, and saves. After the rename
 * path, the opening text scrolls before the main scene loads; otherwise the main scene loads at
 * once. A coroutine compares the app version with the server's, and the Escape key opens or closes
 * a quit popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CTitleUI : CUI {

	private enum E_TITLE_STATE{
		LOADWAIT = 0,
		RENAMEWAIT = 1,
		DISACCOUNTWAIT = 2,
		MAINENTERWAIT = 3,
		COMPLETE = 4,
	};


	/// <summary>
	/// Moves LOADWAIT to RENAMEWAIT or MAINENTERWAIT once loading ends, and load_main_enter sets
	/// COMPLETE, so the load check in Update runs only once.
	/// </summary>
	private E_TITLE_STATE m_state;

	/// <summary>
	/// Set only in change_nickname_ok, so only a player who has just picked a nickname sees the
	/// scrolling opening text.
	/// </summary>
	private bool m_LastLogo = false;
	private bool m_Finish = false;
	/// <summary>
	/// Target local y of "opening_text"; reaching it ends the scroll and starts the main scene
	/// load.
	/// </summary>
	private float m_locate;

	string m_check_nickname = "|";

	void OnDestroy(){

		baseOnDestroy ();

	}

	void Awake(){
		
		// The game state is set before the client is initialised, so the client starts up already
		// in the title state.
		CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATS_TITLE;
		
		CSingleton<CClient>.Instance.Init ();
		InitUI ();
		Init3DUI ();

		CLanguageControl langCon = (CLanguageControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_LANG_CONTROL);

		// An empty popup with localized text stays shown until load_main_enter calls
		// EH_btn_popup_empty.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty (langCon.GetText(10006045), this);
	
	}

	// Use this for initialization
	void Start () {

		// Keeps the screen awake during the wait for loading and the opening scroll.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		EditUILabelText ("txt_Version", SbString ("Ver. ", ResourceSwitcher.GetCurrentVersionName()));
		string AppID = "YOUR_UNITY_ADS_GAME_ID";

		UnityEngine.Advertisements.Advertisement.Initialize(AppID, false);
		
		StartCoroutine(CheckUpdateVersion());
	}

	IEnumerator CheckUpdateVersion()
	{

		WWW www = new WWW(CDefine.SERVER_URL + "/version.pay.html");
		yield return www;

		if ( www.text != null)
		{
			// Each version string must split into exactly three parts. Each part is weighted 100,
			// 10 and 1, so "1.2.3" becomes 123.
			string[] strVersionSplit = ResourceSwitcher.GetCurrentVersionName().Split('.');
			string[] strServerVersionSplit = www.text.Split('.');
			if(strServerVersionSplit.Length == 3 && strVersionSplit.Length == 3)
			{
				
				int serverVersion = int.Parse(strServerVersionSplit[0])*100 +int.Parse(strServerVersionSplit[1])*10 + int.Parse(strServerVersionSplit[2]);
				int currVersion = int.Parse(strVersionSplit[0])*100 +int.Parse(strVersionSplit[1])*10 + int.Parse(strVersionSplit[2]);
				
				// The update button is shown only when the server's number is larger, for example
				// 124 against a current 123.
				ActiveUI("Btt_Update", serverVersion > currVersion,true);
				
			}
		}		

	}

	void EH_btn_GoUpdate()
	{
		Application.OpenURL("market://details?id=com.calmetro.demonghunter.pay");
	}
	
	// Update is called once per frame
	void Update () 
	{

		// 백그라운드 클라이언트 업데이트
		CSingleton<CClient>.Instance.Update();

        UpdateUI();

		// Until the client finishes loading, the state machine, the Escape handling and the
		// opening scroll are all skipped.
		if ( CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete()==false || CSingleton<CClient>.Instance.IsControlLoadComplete() == false)
		{
			return;
		}


		if(m_state == E_TITLE_STATE.LOADWAIT && CSingleton<CFileControl>.Instance.bLoadComplete )
		{
			
			// A player who has never renamed is sent to the nickname popup; change_nickname_ok
			// then continues to load_main_enter.
			if (CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagRename == false)
			{
				m_state = E_TITLE_STATE.RENAMEWAIT;
				
				Nickname_Change("change_nickname_ok");
				
			}
			else {
				
				m_state = E_TITLE_STATE.MAINENTERWAIT;
				
				// 메인 진입

				load_main_enter();
			}
		}


		if ( Input.GetKeyDown (KeyCode.Escape) ) {
			// The first Escape press opens the quit popup and a second one closes it. The quit
			// popup opens only when ExistProcessEscape reports that nothing else took the key.
			if(IsExistPopUIName("popup_quit_Panel(Clone)"))
			{
				RemoveQuitPanel();
				return;
				
			}else if(ExistProcessEscape() == false ){
				 OpenQuit ();
			}

			
		}
		
		if(m_LastLogo && !m_Finish)
		{

			if(GetUI("opening_text") != null)
			{
				// The scroll is finished once the text's y reaches m_locate. Time scale is reset
				// before the fade so the fade and the 4.5 second load delay run at normal speed.
				if(GetUI("opening_text").transform.localPosition.y >= m_locate)
				{
					m_Finish = true;
					Time.timeScale = 1.0f;

					DeleteMovingUI("opening_text");
					AddFadeUI("opening_text", 3.0f, 1.0f, false);
					
					StartCoroutine(LoadScene(CDefine.SCENENAME_MAIN, 4.5f));
					
				}
				
			}

			if(GetUI("opening_text") != null && CSingleton<CInput>.Instance.InputAnyButton && !m_Finish)
			{
				// While the text is still scrolling, any input toggles between 4x and normal
				// speed. Past the target, input finishes the scroll the same way the position
				// check does.
				if(GetUI("opening_text").transform.localPosition.y < m_locate)
				{
					if(Time.timeScale < 4.0f)
					{
						Time.timeScale = 4.0f;
					}else{
						Time.timeScale = 1.0f;
					}
					
				}else{
					m_Finish = true;
					Time.timeScale = 1.0f;
					
					DeleteMovingUI("opening_text");
					AddFadeUI("opening_text", 3.0f, 1.0f, false);
					
					StartCoroutine(LoadScene(CDefine.SCENENAME_MAIN, 4.5f));
					
				}
			}
		}		
	
	}

	
	void EH_btn_Login(object sender){
		
		CGlobalUI.E_DIFFICULT diff = CGlobalUI.E_DIFFICULT.normal;			
		
		// Each difficulty button carries its difficulty as click data from load_main_enter. If
		// there is none, normal is used.
		if(GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick)!= null)
		{			
			diff = (CGlobalUI.E_DIFFICULT)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);			
		}
		// All four play buttons are disabled so that a second press cannot start the login again.
		SetUIButtonEnabled("Btt_play", false, true);
		SetUIButtonEnabled("Btt_hard", false, true);
		SetUIButtonEnabled("Btt_normal", false, true);
		SetUIButtonEnabled("Btt_hell", false, true);
		CSingleton<CGlobalUI>.Instance.m_EMapLevel = diff;
		
		
		// An empty character list marks a new save. The first character is created with true and
		// the others with false, then the save is written once.
		if(CSingleton<CClient>.Instance.eUser.eUserInfo.liCharacter.Count == 0)
		{
			
			CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(0, true);
            // The ad time is set 3 hours earlier (3*60*60*1000 = 10,800,000 ms) and the gold time
            // 10 minutes earlier (600,000 ms).
            CSingleton<CClient>.Instance.eUser.eUserInfo.eAdPossibleTime = System.DateTime.Now.AddMilliseconds(-(3.0 * 60.0 * 60.0 * 1000.0));
            CSingleton<CClient>.Instance.eUser.eUserInfo.m_bAdTimerFisrt = true;
            CSingleton<CClient>.Instance.eUser.eUserInfo.eReceivedGoldTime = System.DateTime.Now.AddMilliseconds(-(60.0 * 10.0 * 1000.0));



            CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(1, false);
			CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(3, false);
			CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(4, false);
			
			CSingleton<CClient>.Instance.eUser.eUserInfo.AddPurchaseSkinIndex(705);
			
			CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(5, false);
			
			CSingleton<CFileControl>.Instance.SaveFile (false, false);
		}
		
		
		// Runs once per save: cleared maps with a result of D or better whose stage index is 2 are
		// reset to F, then the flag is set and saved.
		if(CSingleton<CClient>.Instance.eUser.eUserInfo.m_bExtend_Stage1_01	== false )
		{
			// Keys are gathered first, so MapClearInfo is not changed while the foreach loop
			// enumerates it.
			List<int> lst = new List<int>();
			
			CMapControl mapctrl = (CMapControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_START_INIT);
			
			foreach(int key in mapctrl.MapClearInfo.Keys)
			{
				if (mapctrl.MapClearInfo[key].IsClear)
				{
					if(mapctrl.MapClearInfo[key].result >= CUserInfo.e_MapResult.D)
					{
						var info = mapctrl.GetMapInfo(mapctrl.MapClearInfo[key].MapIndex);
						
						if (info.nStageIndex == 2)
							lst.Add(mapctrl.MapClearInfo[key].MapIndex);
						
					}	
				}								
			}
			
			if ( lst.Count > 0)
			{
				
				for ( int q = 0; q < lst.Count; q++)
				{
					
					if (mapctrl.MapClearInfo.ContainsKey(lst[q]) )
					{
						stClearMapInfo info = mapctrl.MapClearInfo[lst[q]];
						info.result = CUserInfo.e_MapResult.F;
						mapctrl.AddClearMapInfo(info);
					}
				}
			}
			
			CSingleton<CClient>.Instance.eUser.eUserInfo.m_bExtend_Stage1_01	= true;
			
			CSingleton<CFileControl>.Instance.SaveFile (false, false);
			
			
		}		
		
		if (m_LastLogo)
		{
			ActiveUI("Btt_Update", false, true);
			ActiveUI("title_base_set", false, true);
			
			ActiveUI("Btt_play", false, true);		
			
			AddFadeUI("opening_bg", 0.0f, 0.5f, true);
			ActiveUI("opening_text", true, true);

			Time.timeScale = 1.0f;
			
			UILabel label = (UILabel)GetUI("opening_text");
			// The scroll distance is the label height plus half the leftover screen height. For a
			// height of 400 on a 720-high screen, that is 400 + 160 = 560.
			float yPosHight = (label.maxHeight + ( CDefine.m_vUIScreenSize.y - label.maxHeight)/2);
			m_locate = GetLocalPosition("opening_text").y + yPosHight;

			// The scroll speed is 4% of the label height, so with a height of 400 the speed is 16.
			AddMovingUI("opening_text", 1.0f, label.maxHeight * 0.04f, CUI.E_MOVING_UI_POSITION.E_TOP_CENTER, yPosHight, false, true, true);
			
			
		}else{
		
			// Without the opening text, the main scene loads with no delay.
			StartCoroutine(LoadScene(CDefine.SCENENAME_MAIN, 0.0f));
		}
	}
	
	void OpenQuit ()
	{
		IgaworksUnityPluginAOS.Common.endSession();
		
		GameObject obj = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_quit_Panel")) as GameObject ;
		// The current popup count is added as a suffix to the prefab's names, so each button
		// lookup finds the widgets of this popup instance.
		string sCount = PopupUICount().ToString();
		
		AddDynamicUI (obj.transform, "Anchor", sCount);
		AddPopupUI (SbString("popup_quit_Panel(Clone)", sCount), CChildUI.EChildID.none);
		
		EditButtonLinkScript (SbString("Btt_quit_ok", sCount), this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction(SbString("Btt_quit_ok", sCount), "EH_btn_Quit_OK", UIButtonMessage.Trigger.OnClick);
		
		EditButtonLinkScript (SbString("Btt_quit_cancel", sCount), this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction(SbString("Btt_quit_cancel", sCount), "RemoveQuitPanel", UIButtonMessage.Trigger.OnClick);
		
	}
	
	void RemoveQuitPanel (){
		
		// Pairs with endSession in OpenQuit, so the session resumes when the popup is dismissed.
		IgaworksUnityPluginAOS.Common.startSession();
		
		RemovePopupUI("popup_quit_Panel");
		
	}
	
	
	void change_nickname_ok()
	{
		RemoveDynamicUI("popup_set_ok_no(Clone)");

		// The name comes from CDefine.mNickname. bFlagRename is saved as true, so later launches
		// skip the nickname step.
		CSingleton<CClient>.Instance.eUser.eUserInfo.sName = CDefine.mNickname;
		CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagRename = true;

		CSingleton<CFileControl>.Instance.SaveFile (false, false);

		
		m_LastLogo = true;
		m_state = E_TITLE_STATE.MAINENTERWAIT;
		
		// 메인 진입
		load_main_enter();
		
		return;
		
	}
	
	void load_main_enter(){
		EH_btn_popup_empty ();
		
		CMapControl mapCtrl = (CMapControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_START_INIT);
		
		// Stage 10117 being cleared unlocks the hard and normal buttons. Stage 20117 additionally
		// unlocks hell. Otherwise only the single play button appears, set to normal.
		if ( mapCtrl.CheckStageClear(10117) )
		{
			ActiveUI("Btt_hard", true, true);
			SetUIData("Btt_hard", CGlobalUI.E_DIFFICULT.hard, UIButtonMessage.Trigger.OnClick);
			ActiveUI("Btt_normal", true, true);
			SetUIData("Btt_normal", CGlobalUI.E_DIFFICULT.normal, UIButtonMessage.Trigger.OnClick);
			
			if ( mapCtrl.CheckStageClear(20117 ))
			{
				ActiveUI("Btt_hell", true, true);
				SetUIData("Btt_hell", CGlobalUI.E_DIFFICULT.hell, UIButtonMessage.Trigger.OnClick);
				
			}		
			
		}else{
			ActiveUI("Btt_play", true, true);
			SetUIData("Btt_play", CGlobalUI.E_DIFFICULT.normal, UIButtonMessage.Trigger.OnClick);
		}
		
		ActiveUI("txt_state", false, true);
		
		
		m_state = E_TITLE_STATE.COMPLETE;
		
	}
	
	
	void Block_Out()
	{
		
		// Both patch states are reset to the company logo and the logo skip time is zeroed before
		// the patch scene loads.
		CSingleton<CState>.Instance.m_ePatchState = CState.E_PATCH_STATE.companyLogo;
		CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.companyLogo;
		CSingleton<CState>.Instance.m_fSkipLogoTime = 0.0f;
		
		StartCoroutine(LoadScene(CDefine.SCENENAME_PATCH, 0.0f));

	}

}
