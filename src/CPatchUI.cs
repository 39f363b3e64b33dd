/*
 * Runs the startup sequence that ends in the title scene. It sets up the controls and native
 * callbacks, then each frame moves a shared patch state through the logos, the terms agreement,
 * the device checks, the version lookup and the asset-bundle download, and finally loads the title
 * scene. The state lives in the CState singleton: a new state is queued in m_eNewPatchState and
 * becomes current only once m_fSkipLogoTime has passed. Each case runs every frame while its state
 * is current, so polling cases keep running until they queue a successor. Each device check sends
 * one native request and waits for its Android callback to set a receive flag, and the retry
 * buttons clear the try flag so the request goes out again. Popup and button handlers are linked
 * by method-name strings, so renaming a method breaks its link.
 */
using UnityEngine;
using System;

public class CPatchUI : CUI
{

	/// <summary>
	/// Makes sure the version download coroutine starts only once per attempt; it is cleared on
	/// failure or stall so the next frame starts the download again.
	/// </summary>
	private bool isDoneVersionCheck = false; //버전체크했니?
	/// <summary>
	/// Same one-start guard for the patch download coroutine in fileCheck.
	/// </summary>
	private bool isDonePatch = false;
	/// <summary>
	/// Last sampled progress value, compared by the 10-second stall watchdog in versionCheck and
	/// fileCheck.
	/// </summary>
	private float _prevProgress = 0;
	/// <summary>
	/// Time of the last watchdog sample; starting at -10 makes the first check (-10 + 10 &lt;
	/// Time.time) pass on the first polling frame.
	/// </summary>
	private float _prevProgressTime = -10;
	/// <summary>
	/// Last sampled ResourceSwitcher._strId; empty means no sample has been taken yet, so the first
	/// sample can never trigger a restart.
	/// </summary>
	private string _prevLoadingString = string.Empty;

	void OnDestroy()
	{
		baseOnDestroy();
	}

	void Awake()
	{
		IgaworksUnityPluginAOS.InitPlugin();
		IgaworksUnityPluginAOS.Common.startApplication();
		IgaworksUnityPluginAOS.Common.setClientRewardEventListener();
		IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener();
		IgaworksUnityPluginAOS.Adpopcorn.setSensorLandscapeEnable(true);
		
		// Marks the game as being in the patch phase before any control is set up.
		CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATE_PATCH;
		ResourceSwitcher.Init();

		// InitUI runs before any ActiveUI call; the title set is hidden here and shown again in
		// Start after the resolution change.
		InitUI();

		ActiveUI("title_base_set", false, true);

		CSingleton<CFileControl>.Instance.LoadAccount();

		// Load Language
		CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
		kLC.pParent = this;
		// The language table loads in a coroutine; the defaultLanguage device step waits for
		// GetLoadFromFileComplete before it uses the table.
		StartCoroutine( kLC.LoadFromFile() );
		
		CShopControl kSC = ( CShopControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SHOP_CONTROL );
		kSC.pParent = this;
		// A restart comes back here with the shop table loaded.
		if( kSC.GetLoadFromFileComplete() == false )
			StartCoroutine( kSC.LoadFromFile() );
		
		// Load Sound
		CSoundControl kAC = ( CSoundControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
		kAC.pParent = this;
		
		COptionControl kOC = ( COptionControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
		kOC.pParent = this;

		// Applies the saved language now; onDefaultLanguage may replace it later with the system
		// language.
		kOC.SetLang();

		// Native callbacks are wired in Awake, so they are in place before Update's deviceCheck
		// step sends any request; each one either sets its step's receive flag or shows a retry
		// popup.
		AndroidManager.Instance.onDefaultLanguageAction     =       onDefaultLanguage;
		AndroidManager.Instance.netWorkPatchAction     =      onCheckNetworkStatePatch;
		AndroidManager.Instance.onCheckVersionAction     =      onCheckVersion;
		AndroidManager.Instance.onCheckSignAction        =      onCheckSign;
		AndroidManager.Instance.onCheckLVLAction         =      onCheckLVL;
		// This callback shares the checkLVL step with onCheckLVL: either one can mark that step as
		// received.
		AndroidManager.Instance.onCheckAuthAction =      onCheckLicenseNaver;
	}

	void Start () 
	{
		IgaworksUnityPluginAOS.Common.startSession();
		// The user id is the device id passed through CEncryptor, the same value sent with
		// license-failure logs.
		IgaworksUnityPluginAOS.Common.setUserId(CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "UserID"));

		// -1 is Unity's never-sleep value, which keeps the screen on while this scene runs.
		Screen.sleepTimeout = -1;
		
		// ratio 계산해서 기본 비율과 다르다면 사이즈 다시 계산.
		float fRatio = (float)Screen.height / (float)Screen.width;
		// Wider screens keep their width and scale the height by the screen-to-UI width ratio; for
		// example, a 1024x768 screen (ratio 0.75) with a 1280x720 UI size gives a scale of 0.8 and
		// a height of 576.
		if (fRatio > 0.6f)
		{
			float fWidh = Screen.width / CDefine.m_vUIScreenSize.x;
			int width = Screen.width;
			int height = (int)(CDefine.m_vUIScreenSize.y * fWidh);
			// The false argument requests windowed mode.
			Screen.SetResolution(width, height, false);
		}
		else if (fRatio < 0.6f)
		{
			// Screens with a ratio below 0.6 keep their height and scale the width by the height
			// ratio; a ratio of exactly 0.6 leaves the resolution unchanged.
			float fHeight = Screen.height / CDefine.m_vUIScreenSize.y;
			int width = (int)(CDefine.m_vUIScreenSize.x * fHeight);
			int height = Screen.height;
			Screen.SetResolution(width, height, false);
		}

		// The title set reappears after 0.1 seconds, while the status and version labels stay
		// hidden until later steps show them.
		ActiveUI("title_base_set", true, true, 0.1f);
		ActiveUI("txt_state", false, false, 0.1f);
		ActiveUI("txt_Version", false, false, 0.1f);

		// Both bars start empty; fileCheck fills them from ResourceSwitcher's progress values.
		EditUISpriteFillAmount("progress_bar", 0.0f);
		EditUISpriteFillAmount("progress_bar_total", 0.0f);
	}

	#region UIControl_Title 오버라이딩 함수

	void Update () 
	{
		// The sound control is driven from this Update every frame.
		CSoundControl kAC = ( CSoundControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
		kAC.Update();

		// UI 업데이트
		UpdateUI();
		
		// A queued state becomes current only once its delay has passed; the delay is then reset
		// to 0, so later transitions that set no delay happen on the next frame.
		if( CSingleton<CState>.Instance.m_ePatchState != CSingleton<CState>.Instance.m_eNewPatchState 
			&& CSingleton<CState>.Instance.m_fSkipLogoTime <= Time.time ) 
		{
			CSingleton<CState>.Instance.m_ePatchState = CSingleton<CState>.Instance.m_eNewPatchState;
			CSingleton<CState>.Instance.m_fSkipLogoTime = 0.0f;
		}
		
		// Cases run only when no transition is pending, and they run again every frame while their
		// state stays current.
		if( CSingleton<CState>.Instance.m_ePatchState == CSingleton<CState>.Instance.m_eNewPatchState )
		{
			switch( CSingleton<CState>.Instance.m_ePatchState )
			{
				case CState.E_PATCH_STATE.kakaoLogo: 
				{
					// Shows the logo now and hides it after 2 seconds, the same delay used for the
					// switch to companyLogo.
					ActiveUI("kakao_logo", true, true);
					ActiveUI("kakao_logo", false, false, 2.0f);
					CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.companyLogo;
					CSingleton<CState>.Instance.m_fSkipLogoTime = Time.time + 2.0f;
					break;
				}
				
				case CState.E_PATCH_STATE.companyLogo: 
				{
					// Fade in for 0.3 s, hold for 1.5 s and fade out for 0.3 s: the title set
					// appears and termsCheck starts 2.1 s later.
					float fFadeIn = 0.3f;
					float fShow = 1.5f;
					float fFadeOut = 0.3f;
					AddFadeUI("company_logo", 0.0f, fFadeIn, true);
					AddFadeUI("company_logo", fFadeIn + fShow, fFadeOut, false, true);
					ActiveUI("title_base_set", true, true, fFadeIn + fShow + fFadeOut);
					CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.termsCheck;
					CSingleton<CState>.Instance.m_fSkipLogoTime = Time.time + fFadeIn + fShow + fFadeOut;
					break;
				}

				case CState.E_PATCH_STATE.termsCheck: 
				{
					// Without a stored agreement, the terms panel is shown and the state parks at
					// max, which has no case in this switch, until EH_btn_AccountOK queues
					// versionCheck.
					if( CSingleton<CGlobalUI>.Instance.bAccountTermAgree == false ) 
					{
						ActiveUI("term_Panel", true, true);
						CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.max;
					}
					else
					{
						CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.versionCheck;
					}
					break;
				}

				case CState.E_PATCH_STATE.deviceCheck:
				{
					// The sub-steps run in the order defaultLanguage, checkNetworkState,
					// checkVersion, initPaymentSystem, checkSign, checkLVL. Each sends its request
					// once, guarded by its try flag, then polls the receive flag that its callback
					// sets.
					switch(CSingleton<CState>.Instance.GetDeviceCheck())
					{
						case CState.e_deviceCheck.defaultLanguage:
							{
								CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
								bool loadSetting = kLC.GetLoadFromFileComplete();
								// Waits for the language table coroutine started in Awake, because
								// onDefaultLanguage maps names through that table.
								if(!loadSetting) break;

								if(!CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.defaultLanguage))
								{
									CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.defaultLanguage, true, this);
									// Once a system language has been applied, the native request
									// is skipped and the step is marked as received directly.
									if(!CSingleton<CGlobalUI>.Instance.bDefaultSystemLanguage)
									{
										AndroidManager.Instance.requestDefaultLanguage();
									}
									else
									{
										CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.defaultLanguage, true, this);
									}
								}
								else
								{
									if(CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.defaultLanguage)){
										CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.checkNetworkState);
									}
								}
							}
							break;
						case CState.e_deviceCheck.checkNetworkState:
							{
								if(!CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.checkNetworkState))
								{
									CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkNetworkState, true, this);
									AndroidManager.Instance.requestCheckNetworkState("Patch");
								}
								else
								{
									if(CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.checkNetworkState))
									{
										CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.checkVersion);
									}
								}
							}
							break;
						case CState.e_deviceCheck.checkVersion:
							{
								if(!CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.checkVersion))
								{
									CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkVersion, true, this);
									AndroidManager.Instance.requestCheckVersion();
								}
								else
								{
									if(CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.checkVersion))
									{
										// The version name is known only after onCheckVersion has
										// stored it.
										ActiveUI("txt_Version", true, true);
										EditUILabelText("txt_Version", "Ver. "+ResourceSwitcher.GetCurrentVersionName());

										CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.initPaymentSystem);
									}
								}
							}
							break;
						case CState.e_deviceCheck.initPaymentSystem:
							{
								if(!CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.initPaymentSystem))
								{
									CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.initPaymentSystem, true, this);
									// Billing initialisation starts once; the step then waits for
									// the initPaymentSystem receive flag.
									BillingManager.Instance.Initialize();
								}
								else
								{
									if(CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.initPaymentSystem))
									{
										CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.checkSign);
									}
								}
							}
							break;
						case CState.e_deviceCheck.checkSign:
							{
								if(!CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.checkSign))
								{
									CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkSign, true, this);
									AndroidManager.Instance.requestCheckSign();
								}
								else
								{
									if(CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.checkSign))
									{
										CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.checkLVL);
									}
								}
							}
							break;
						case CState.e_deviceCheck.checkLVL:
							{
								if(!CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.checkLVL))
								{
									CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkLVL, true, this);
									AndroidManager.Instance.requestCheckLVL();
								}
								else
								{
									if(CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.checkLVL))
									{
										// Every try and receive flag is cleared before leaving
										// this sub-machine, and versionCheck is queued with no
										// delay.
										CSingleton<CState>.Instance.ClearDeviceCheck(this);

										CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.versionCheck;
										CSingleton<CState>.Instance.m_fSkipLogoTime = 0.0f;
									}
								}
							}
							break;
					}
					break;
				}
				
				case CState.E_PATCH_STATE.versionCheck: 
				{
					// Only asset-bundle mode downloads anything; the other modes mark the version
					// check, and later the patch, as done at once.
					if(ResourceSwitcher.eMode.eAssetbundle == ResourceSwitcher.Mode)
					{
						CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );

						// The waiting popup is set again on every frame that this state polls.
						CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty( kLC.GetText( 10006045 ), this );

						if( CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() == true )
						{
							if( isDoneVersionCheck == false )
							{
								isDoneVersionCheck = true;
								// Starts the download once per attempt; isDoneVersionCheck is
								// cleared below to allow a restart.
								StartCoroutine( ResourceSwitcher.DownLoadVersionPathXML() );
							}
							
							if( ResourceSwitcher._bgetVersionComplete == false )
							{
								if( ResourceSwitcher._bgetVersionFailed == true )
								{
									// A reported failure stops every coroutine on this component
									// and clears the guard and the watchdog, so the next frame
									// starts the download again.
									ResourceSwitcher._bgetVersionFailed = false;
									StopAllCoroutines();
									isDoneVersionCheck = false;
									
									ResourceSwitcher._bgetVersionComplete = false;

									_prevProgressTime = -10;
									_prevProgress = 0;
									_prevLoadingString = string.Empty;
								}
								
								// Stall watchdog: every 10 seconds, if the progress value and
								// _strId both match the previous sample, the download is
								// restarted. For example, 0.4 with id A sampled at 30 s and still
								// 0.4 with A at 40.1 s triggers a restart; any change just stores
								// the new sample.
								if( _prevProgressTime + 10.0f < Time.time )
								{
									_prevProgressTime = Time.time;

									if( _prevLoadingString != string.Empty && _prevProgress == ResourceSwitcher.CompletedProccessValue && _prevLoadingString == ResourceSwitcher._strId )
									{
										StopAllCoroutines();
										isDoneVersionCheck = false;
										ResourceSwitcher._bgetVersionComplete = false;

										_prevProgress = 0;
										_prevLoadingString = string.Empty;
									}
									else
									{
										_prevProgress = ResourceSwitcher.CompletedProccessValue;
										_prevLoadingString = ResourceSwitcher._strId;
									}
								}
							}
						}
					}
					else
					{
						isDoneVersionCheck = true;
						ResourceSwitcher._bgetVersionComplete = true;
					}

					// if complete version check
					if ( ResourceSwitcher._bgetVersionComplete == true )
					{
						// Shows the version name again once the version file has arrived.
						EditUILabelText("txt_Version", "Ver. "+ResourceSwitcher.GetCurrentVersionName());

						CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.fileCheck;
						CSingleton<CState>.Instance.m_fSkipLogoTime = 0.0f;
			
						// The watchdog is reset so that fileCheck takes its own first sample.
						_prevProgressTime = -10;
						_prevProgress = 0;
						_prevLoadingString = string.Empty;

						if(ResourceSwitcher.eMode.eAssetbundle == ResourceSwitcher.Mode)
							ActiveUI("progress_bar_set", true, true);

						EditUILabelText("txt_loading", ResourceSwitcher._message);
						// Closes the waiting popup that was set while polling.
						EH_btn_popup_empty();
					}
					break;
				}


				case CState.E_PATCH_STATE.fileCheck: 
				{
					if(ResourceSwitcher.eMode.eAssetbundle == ResourceSwitcher.Mode)
					{
						CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
						
						CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty( kLC.GetText( 10006045 ), this );

						if( CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() == true )
						{
							if( isDonePatch == false )
							{
								isDonePatch = true;
								// Same pattern as versionCheck: one coroutine per attempt,
								// restarted when the failure flag is set or after a 10-second
								// stall.
								StartCoroutine( ResourceSwitcher.DownloadPatch() );
							}
							
							if( ResourceSwitcher._bdoneDownloadPatch == false )
							{
								if( ResourceSwitcher._bPatchFailed == true )
								{
									ResourceSwitcher._bPatchFailed = false;
									StopAllCoroutines();
									isDonePatch = false;
									
									ResourceSwitcher._bdoneDownloadPatch = false;

									
									_prevProgressTime = -10;
									_prevProgress = 0;
									_prevLoadingString = string.Empty;
								}
								
								if( _prevProgressTime + 10.0f < Time.time )
								{
									_prevProgressTime = Time.time;
									
									if( _prevLoadingString != string.Empty && _prevProgress == ResourceSwitcher.CompletedProccessValue&& _prevLoadingString == ResourceSwitcher._strId )
									{
										StopAllCoroutines();
										isDonePatch = false;
										ResourceSwitcher._bdoneDownloadPatch = false;

										_prevProgress = 0;
										_prevLoadingString = string.Empty;
									}
									else
									{
										_prevProgress = ResourceSwitcher.CompletedProccessValue;
										_prevLoadingString = ResourceSwitcher._strId;
									}
								}
							}

							// The bars show current-file and total progress each frame, but only
							// after the default settings have loaded.
							EditUISpriteFillAmount("progress_bar", ResourceSwitcher.CompletedProccessValue);
							EditUISpriteFillAmount("progress_bar_total", ResourceSwitcher.TotalProccessValue);
							EditUILabelText("txt_loading", ResourceSwitcher._message);
						}
					}
					else
					{
						isDonePatch = true;
						ResourceSwitcher._bdoneDownloadPatch = true;

					}
					
					// if complete patch download
					if ( ResourceSwitcher._bdoneDownloadPatch == true )
					{
						// Hides the progress bars before the state moves on to the login step.
						if(ResourceSwitcher.eMode.eAssetbundle == ResourceSwitcher.Mode)
							ActiveUI("progress_bar_set", false, true);

						CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.kakao;
						CSingleton<CState>.Instance.m_fSkipLogoTime = 0.0f;
						
						_prevProgressTime = -10;
						_prevProgress = 0;
						_prevLoadingString = string.Empty;

						EH_btn_popup_empty();
					}
					break;
				}

				case CState.E_PATCH_STATE.kakao:
				{
					CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
					
					CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty( kLC.GetText( 10006045 ), this );

					// Only the Google login type triggers a login call here; other types go
					// straight on to loading the title scene.
					CFileControl.e_LoginType _loginType = CSingleton<CFileControl>.Instance.eLoginType;
					switch( _loginType )
					{
						case CFileControl.e_LoginType.goole:
						{
							EH_btn_Login_GooglePlay( CUI.e_GoogleLogin.patch );
							break;
						}
					}

					// The title scene load starts in the same frame as the login call.
					onFriendsComplete();

					// 다 확인했으면...
					CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.max;
					break;
				}
			}
		}

		if( Input.GetKeyDown( KeyCode.Escape ) == true ) {
			// Back opens the quit popup only for states whose numeric value exceeds 1 and only
			// when ExistProcessEscape returns false.
			if( ( int )CSingleton<CState>.Instance.m_ePatchState > 1 && ExistProcessEscape() == false ) {
				OpenQuitPopup();
			}
		}
	}

	void InitLogin()
	{
		EH_btn_popup_empty();
		ActiveUI("txt_state", false, true);
	}

	void EH_btn_Login_Guest()
	{
		CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
		// OK calls Login_Guest_OK and No calls RemovePopupUI; both are looked up by name on this
		// component.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo( kLC.GetText( 10006030 ), null, "Login_Guest_OK", "RemovePopupUI", this, this, this );
	}

	void Login_Guest_OK()
	{
		RemovePopupUI("popup_set_ok_no(Clone)");
		// The guest choice is stored through SaveAccount before the title scene loads.
		CSingleton<CFileControl>.Instance.eLoginType = CFileControl.e_LoginType.guest;
		CSingleton<CFileControl>.Instance.SaveAccount();

		onFriendsComplete();
	}



	void EH_btn_AccountOK()
	{
		bool bCheck = true;
		// Agreement needs both checkboxes ticked; bCheck is always true, so both sides compare
		// against true.
		CSingleton<CGlobalUI>.Instance.bAccountTermAgree = GetUICheckbox( "terms_Checkbox" ) == true && GetUICheckbox( "users_Checkbox" ) == bCheck;
		
		if( CSingleton<CGlobalUI>.Instance.bAccountTermAgree == true )
		{
			ActiveUI("term_Panel", false, true);
			// The state is parked at max and m_fSkipLogoTime was reset to 0 on entering
			// termsCheck, so queuing versionCheck resumes the machine on the next frame.
			CSingleton<CState>.Instance.m_eNewPatchState = CState.E_PATCH_STATE.versionCheck;
		}
		else
		{
			OpenTermPopup();
		}

		// Saved whether or not the user agreed.
		CSingleton<CFileControl>.Instance.SaveFile(false, false);
	}

	void EH_btn_AccountCancel()
	{
		OpenQuitPopup();
	}
	#endregion	
	#region UIControl_Patch 에서 사용되는 함수

	/// <summary>
	/// Ends the patch scene for the Google, other and guest paths alike: shows the status label and
	/// the waiting popup, then loads the title scene with no delay.
	/// </summary>
	void onFriendsComplete()
	{
		ActiveUI("txt_state", true, true);
		
		CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty( kLC.GetText( 10006045 ), this );

		StartCoroutine( LoadScene( CDefine.SCENENAME_TITLE, 0.0f ) );
	}

	void OpenQuitPopup()
	{
		// The plugin session ends while the quit popup is open, and CloseQuitPopup starts it
		// again.
		IgaworksUnityPluginAOS.Common.endSession();

		ActiveUI("popup_quit_Panel", true, true);
		// Buttons are linked by component and by method-name string, so these strings must match
		// the method names here.
		EditButtonLinkScript("Btt_quit_ok", this, UIButtonMessage.Trigger.OnClick );
		EditButtonLinkFunction("Btt_quit_ok", "EH_btn_Quit_OK", UIButtonMessage.Trigger.OnClick );
		EditButtonLinkScript("Btt_quit_cancel", this, UIButtonMessage.Trigger.OnClick );
		EditButtonLinkFunction("Btt_quit_cancel", "CloseQuitPopup", UIButtonMessage.Trigger.OnClick );
	}
	void CloseQuitPopup()
	{
		IgaworksUnityPluginAOS.Common.startSession();

		ActiveUI("popup_quit_Panel", false, true);
	}

	
	void OpenTermPopup()
	{
		ActiveUI("popup_term_Panel", true, true);
		EditButtonLinkScript("Btt_term_ok", this, UIButtonMessage.Trigger.OnClick );
		EditButtonLinkFunction("Btt_term_ok", "CloseTermPopup", UIButtonMessage.Trigger.OnClick );
	}

	void CloseTermPopup()
	{
		ActiveUI("popup_term_Panel", false, true);
	}
	void onDefaultLanguage(string name)
	{
		CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
		COptionControl kOC = ( COptionControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
		// The native name is mapped through the loaded language table, which is why
		// defaultLanguage waits for that table.
		kOC.Lang = kLC.GetLanguageCode(name);
		kOC.pParent = this;
		kOC.SetLang();

		// Setting this flag lets later passes through defaultLanguage skip the native request.
		CSingleton<CGlobalUI>.Instance.bDefaultSystemLanguage = true;
		CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.defaultLanguage, true, this);
	}

	//Android 
	void onCheckNetworkStatePatch(string isConnect)
	{
		EH_btn_popup_empty();

		// An empty reply, or one containing TYPE_NONE, counts as offline and offers a retry; any
		// other reply completes the step.
		if( string.IsNullOrEmpty(isConnect) || isConnect.Contains("TYPE_NONE") ) {
			CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk( kLC.GetText( 10006028 ), null, "EH_btn_TrycheckNetworkStatePatch", this );
		}else{
			CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkNetworkState, true, this);
		}
	}

	//Android:btn_checkNetworkState
	void EH_btn_TrycheckNetworkStatePatch()
	{
		EH_btn_popup_set_ok_OK();
		// Clearing the try flag makes the next deviceCheck frame send requestCheckNetworkState
		// again.
		CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkNetworkState, false, this);
	}

	//Android
	void onCheckVersion(string isLoaded)
	{
		if( string.IsNullOrEmpty(isLoaded) ) {
			CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk( kLC.GetText( 10006028 ), null, "EH_btn_TrycheckVersion", this );
		}else{
			// Expects exactly four '|' fields, read as package name, version name, version code
			// and address; for example "p|1.2|12|h" stores all four, while three or five fields
			// fall back to the retry popup.
			string[] versionCode = isLoaded.Split('|');
			if(versionCode != null && versionCode.Length == 4)
			{
				ResourceSwitcher.SetPackageName(versionCode[0]);
				ResourceSwitcher.SetCurrentVersionName(versionCode[1]);
				ResourceSwitcher.SetCurrentVersionCode(versionCode[2]);
				ResourceSwitcher.SetAddress(versionCode[3]);

				CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkVersion, true, this);
			}else{
				CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk( kLC.GetText( 10006028 ), null, "EH_btn_TrycheckVersion", this );
			}
		}
	}

	//Android:btn_checkVersion
	void EH_btn_TrycheckVersion()
	{
		EH_btn_popup_set_ok_OK();
		// Clearing the try flag sends requestCheckVersion again on the next frame.
		CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkVersion, false, this);
	}

	//Android
	void onCheckSign(string sign)
	{
		// The received signature is passed through CEncryptor and compared with a fixed expected
		// string. A mismatch logs an error event to both plugins and starts the disconnection
		// popup, leaving the step unreceived.
		if(CEncryptor.EncryptStringToString(sign, "sign") != "WcxWEu9f/PFuMzb5ivJ+qzPVAhIXV7FgR8ZmL7FA/LBQFgH68UEhiJOl9i5wawQ3Iad+cEdCdrDTMLl1EDcVjg==")
		{
			IgaworksUnityPluginAOS.Adbrix.retention("error_onCheckSign");
			CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("error_onCheckSign");

			StartCoroutine( PopupDissconnectionApp(0.0f) );
		}
		else
		{
			CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkSign, true, this);
		}
	}

	//Android
	void onCheckLVL(string lvlResult)
	{
		EH_btn_popup_empty();
		
		// Empty, dontAllow or applicationError replies fail; a failing reply that also contains
		// 291 offers a retry, and the others log an event and show the LVL popup.
		if( string.IsNullOrEmpty(lvlResult) || lvlResult.Contains("dontAllow") || lvlResult.Contains("applicationError") ) {
			if(!string.IsNullOrEmpty(lvlResult) && lvlResult.Contains("291"))
			{
				CLanguageControl kLC = ( CLanguageControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_LANG_CONTROL );
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk( kLC.GetText( 10006028 ), null, "EH_btn_TryCheckLVL", this );
			}else{
				IgaworksUnityPluginAOS.Adbrix.retention("error_onCheckLVL");
				CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("error_onCheckLVL");

				StartCoroutine( PopupCheckLVLApp(0.0f) );
			}

			// Every failure, whether retryable or not, posts the encrypted device id, the raw
			// result and the platform to the server log.
			WWWForm testForm = new WWWForm();
			testForm.AddField("user",CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "UserID"));
			testForm.AddField("result", lvlResult);
			testForm.AddField("platform", Application.platform.ToString());
			testForm.AddField("identifier", "com.calmetro.demonghunter.pay");
			
			WWW testData = new WWW (CDefine.SERVER_URL + "/log/lvl.php", testForm);
		}else{
			// Only a reply that passes all three checks completes the checkLVL step.
			CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkLVL, true, this);
		}
	}
	
	//Android
	void EH_btn_TryCheckLVL()
	{
		EH_btn_popup_set_ok_OK();
		// Clearing the try flag sends requestCheckLVL again on the next frame.
		CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkLVL, false, this);
	}

	//Android
	void onCheckLicenseNaver(string licenseResult)
	{
		EH_btn_popup_empty();
		
		// Empty, default or RETRY replies fail; only RETRY offers a retry, and the rest log an
		// event and reuse the LVL popup.
		if( string.IsNullOrEmpty(licenseResult) || licenseResult.Contains("default") || licenseResult.Contains("RETRY") ) {
			if(!string.IsNullOrEmpty(licenseResult) && licenseResult.Contains("RETRY"))
			{
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("설치 파일 인증에 실패 했습니다.\n다시 시도해 주세요.", null, "EH_btn_TryCheckLVL_NAVER", this );
			}else{
				IgaworksUnityPluginAOS.Adbrix.retention("error_onCheckLicenseNaver");
				CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("error_onCheckLicenseNaver");

				StartCoroutine( PopupCheckLVLApp(0.0f) );
			}

			// Failures are logged to the same server endpoint as in onCheckLVL, with a different
			// identifier field.
			WWWForm testForm = new WWWForm();
			testForm.AddField("user",CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "UserID"));
			testForm.AddField("result", licenseResult);
			testForm.AddField("platform", Application.platform.ToString());
			testForm.AddField("identifier", "com.calmetro.demonghunter.pay_naver");
			
			WWW testData = new WWW (CDefine.SERVER_URL + "/log/lvl.php", testForm);
		}else{
			// Success completes the same checkLVL step that onCheckLVL completes.
			CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkLVL, true, this);
		}
	}
	
	//Android
	void EH_btn_TryCheckLVL_NAVER()
	{
		EH_btn_popup_set_ok_OK();
		// Shares the checkLVL try flag, so this retry sends requestCheckLVL again on the next
		// frame.
		CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkLVL, false, this);
	}
	#endregion
}
