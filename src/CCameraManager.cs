/*
 * Drives the game's main, sub and UI cameras. SetCamera captures their starting poses and the main
 * camera's clip and field-of-view defaults, and LoadFromFile reads boss-appearance camera scripts
 * from an XML file in streaming assets. Each LateUpdate either replays through STDGroup_CM or acts
 * on the current event state. In the boss-appear state it walks timed table rows, moving the main
 * camera between points around the user and boss units and firing each row's motions once; in
 * other states STDGroup_CM places the camera and an optional sine shake is added on top.
 * SelectBossApeear resets the row cursor, timers and UI flags, so it needs to run before each
 * boss-appear state begins. Scratch values pass through the static CDefine._width and
 * CDefine._farClipPlaneHalfPos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class CCameraManager : CManager
{
	/// <summary>
	/// Picks the camera a helper acts on; GetCamera and GetCameraTrans return the UI camera for any
	/// value other than MAIN or SUB.
	/// </summary>
	public enum E_CAMERA
	{
		CAMERA_MAIN,
		CAMERA_SUB,
		CAMERA_UI
	};

	/// <summary>
	/// Only normal changes projector state in IsSkillProjector; the three attack values leave it as
	/// it is.
	/// </summary>
	public enum e_PlayingCameraView
	{
		normal,
		attackReady,
		AttackIdle,
		attackShoot,
	};

	/// <summary>
	/// One boss-appearance scene from the "boss_scene" XML section; startTable and endTable are row
	/// indices into _kBossApperTableTable, and the walk moves up one index per row.
	/// </summary>
	public struct stBossApper
	{
		public int index;
		public int cameraType;
		public string name;
		public float delayTime;
		public int startTable;
		public int endTable;
	}
	
	/// <summary>
	/// One timed camera row from the "table" section: duration is in seconds, the positions are
	/// offsets added to the target units' positions, motion value -1 means no motion, cameraSpeed
	/// scales Time.deltaTime into the lerp factor, inverse places the camera around the end point,
	/// and skip lets any button end the scene.
	/// </summary>
	public struct stBossApperTable
	{
		public int index;
		public float duration;
		public int userMotion;
		public int bossMotion;
		public float distance;
		public string startTarget;
		public Vector3 startPosition;
		public string endTarget;
		public Vector3 endPosition;
		public float cameraSpeed;
		public bool inverse;
		public bool skip;
	}

	/// <summary>
	/// Projector state: _bSkillProjector is the wanted active state, and _kSkillProjectorOffTime is
	/// a Time.time deadline where 0 means no grace window is running.
	/// </summary>
	private Projector _kSkillProjector;
	private float _kSkillProjectorStartTime;
	private float _kSkillProjectorFarClipPlane;
	private bool _bSkillProjector = false;
	private float _kSkillProjectorOffTime;

	private bool _bEnable = true;
	/// <summary>
	/// Poses captured by SetCamera and restored by ResetCamera.
	/// </summary>
	private Vector3 _vCameraMainPos = new Vector3(0,0,0);
	private Quaternion _vCameraMainRot = Quaternion.identity;
	private Vector3 _vCameraSubPos = new Vector3(0,0,0);
	private Quaternion _vCameraSubRot = Quaternion.identity;

	/// <summary>
	/// Shake shape shared by both shake kinds: _fWidthFoWardShakeOption is the peak offset and
	/// _fAccelerateShakeOption the oscillations per second, so the defaults give 20 swings a second
	/// of up to 0.1 units.
	/// </summary>
	private Vector3 _vOriginShakePos;
	private float _fWidthFoWardShakeOption = 0.1f;
	private float _fAccelerateShakeOption = 20.0f;
	
	float _fCameraFov;

	private Camera _mainCamera;
	private Camera _mainSub;
	private Camera _mainUICamera;
	private Transform _CameraMainXform;
	private Transform _CameraSubXform;
	private Transform _mainUICameraXform;

	float _fDefaultNearClip;
	float _fDefaultFarClip;
	float _fDefaultFov;
	/// <summary>
	/// _fShakePower is the up-down shake's length in seconds and _fShakeEndTime the left-right
	/// one's; _vShakeOldVector is the offset applied last frame, taken away before the new one is
	/// added.
	/// </summary>
	private float _fShakePower;
	private float _fShakeStartTime;
	private float _fShakeEndTime;
	private float _fRandomSeed;
	private bool _bShakeUpDown = false;
	private bool _bShakeLeftRight = false;
	private Vector3 _vShakeOldVector = new Vector3(0,0,0);

	/// <summary>
	/// m_fStartCameraTime is the start time of the current row, with 0 meaning the scene has not
	/// begun; m_bIsVisibleUIFlag means this row's motions have already fired; a zero
	/// m_cBeforePlayerPos means no user position is waiting to be restored.
	/// </summary>
	private stBossApper m_stBossApper;
	private float m_fStartCameraTime;
	private bool m_bIsVisibleUI;
	private bool m_bIsVisibleUIFlag;
	private bool m_bSkipFlag;
	private Vector3 m_cBeforePlayerPos = Vector3.zero;
	public float m_fPreventShotTime;
	
	private int m_nCurrentTableIndex;
	/// <summary>
	/// Holds the normal follow camera and replay logic that LateUpdate and the default event branch
	/// call into.
	/// </summary>
	public CSoldierCamera STDGroup_CM = new CSoldierCamera();
	private e_PlayingCameraView m_ePlayingCameraView;
	private Vector3 m_cAutoNodeCameraLookAt;
	private Vector3 m_vCameraStartPos;
	private Vector3 m_vCameraEndPos;
	private Vector3 m_vCameraOffset;
	private ushort m_usCameraFlag;
	/// <summary>
	/// Scenes and rows keyed by their index attribute; on a duplicate the first entry stays and the
	/// key is logged.
	/// </summary>
	private Dictionary<int, stBossApper> _kBossApperTable = new Dictionary<int, stBossApper>();
	private Dictionary<int, stBossApperTable> _kBossApperTableTable = new Dictionary<int, stBossApperTable>();

	public CCameraManager(EManagerID eMyself, float fProcTime)
		: base(eMyself, fProcTime)
	{
	}
	
	public override void OnDestroy()
	{
	}
	
	public override void Init()
	{
		// The three cameras come from the CHierarchy singleton, so it must already hold them when
		// Init runs.
		SetCamera(CSingletonMono<CHierarchy>.Instance.m_MainCamera, CSingletonMono<CHierarchy>.Instance.m_BackCamera, CSingletonMono<CHierarchy>.Instance.m_UICamera);
	}
	
	public override IEnumerator LoadFromFile()
	{
		// The URL is the streaming-assets path plus CGame.ServerFilePostfix, a dot and
		// CGame.FileExtension.
		string gamecameras = "gamecameras";
		gamecameras = CPath.PathForWWW(Application.streamingAssetsPath + "/" + gamecameras);
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, the parser does not fetch external DTDs or entities.
		xmlDoc.XmlResolver = null;

		using (WWW w = new WWW(string.Format("{0}{1}.{2}", gamecameras, CGame.ServerFilePostfix, CGame.FileExtension)))
		{
			// The coroutine pauses here until the download finishes or fails.
			yield return w;

			if (w.error == null)
			{
				xmlDoc.LoadXml(w.text);
				LoadBossApperTable(xmlDoc);
				xmlDoc = null;
			}
			else
			{
				CDefine.DebugLog("gamecameras load error:" + w.error);
			}
		}

		// The load-complete count is raised whether or not the file loaded, so a failed download
		// does not hold up the other managers' loading.
		CGameMain gameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
		gameMain.AddManagerLoadComplete();
	}

	private void LoadBossApperTable(XmlDocument xmlDoc)
	{
		// Only root children named "boss_scene" and "table" are read; other names are passed over,
		// and each entry needs a non-empty index attribute or it is skipped. Missing attributes
		// leave the struct default (0, null, false or a zero vector), and a number that cannot be
		// parsed throws out of the load.
		XmlElement root = xmlDoc.DocumentElement;
		XmlNodeList nodesParent = root.ChildNodes;
		XmlAttributeCollection cAttrCollection = null;
		string kAttrName = string.Empty;

		for(int i=0; i<nodesParent.Count; i++)
		{
			switch(nodesParent[i].Name)
			{
			case "boss_scene":
				XmlNodeList nodeboss_sceneChild = nodesParent[i].ChildNodes;
				cAttrCollection = null;
				kAttrName = string.Empty;
				for(int j=0; j<nodeboss_sceneChild.Count; j++)
				{
					cAttrCollection = nodeboss_sceneChild[j].Attributes;
					
					kAttrName = "index";
					if(cAttrCollection[kAttrName] == null || 
					   cAttrCollection[kAttrName].Value == string.Empty)
					{	continue;		}
					
					stBossApper st = new stBossApper();
					
					kAttrName = "index"; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.index = int.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "name"; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.name = cAttrCollection[kAttrName].Value;   }
					kAttrName = "delayTime"; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.delayTime = float.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "startTable";
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.startTable = int.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "endTable"; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.endTable = int.Parse(cAttrCollection[kAttrName].Value);   }
					
					if(!_kBossApperTable.ContainsKey(st.index))
					{
						_kBossApperTable.Add(st.index, st);
					}
					else
					{
				    	CDefine.DebugLog("m_dicBossApper 중복키:" + st.index);
					}
				}
				break;
			case "table":
				XmlNodeList nodetableChild = nodesParent[i].ChildNodes;
				cAttrCollection = null;
				kAttrName = string.Empty;
				for(int j=0; j<nodetableChild.Count; j++)
				{
					cAttrCollection = nodetableChild[j].Attributes;
					
					kAttrName = "index";
					if(cAttrCollection[kAttrName] == null || 
					   cAttrCollection[kAttrName].Value == string.Empty)
					{	continue;		}
					
					stBossApperTable st = new stBossApperTable();
					
					kAttrName = "index"; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.index = int.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "duration"; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.duration = float.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "userMotion"; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.userMotion = int.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "bossMotion"; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.bossMotion = int.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "distance" ; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.distance = float.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "startTarget";
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.startTarget = cAttrCollection[kAttrName].Value;   }
					kAttrName = "startX" ; 
					// Each axis is read on its own, so startX="1" with startZ="-2" and no startY
					// gives an offset of (1, 0, -2).
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.startPosition.x = float.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "startY" ; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.startPosition.y = float.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "startZ" ; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.startPosition.z = float.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "endTarget";
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.endTarget = cAttrCollection[kAttrName].Value;   }
					kAttrName = "endX" ; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.endPosition.x = float.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "endY" ; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.endPosition.y = float.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "endZ" ; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.endPosition.z = float.Parse(cAttrCollection[kAttrName].Value);   }
					kAttrName = "cameraSpeed" ; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.cameraSpeed = float.Parse(cAttrCollection[kAttrName].Value); }
					kAttrName = "inverse" ; 
					// These flags are parsed as bytes and only "1" is true; "0" or "2" give false,
					// and text outside 0 to 255 throws.
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.inverse = (byte.Parse(cAttrCollection[kAttrName].Value) == 1);}
					kAttrName = "skip" ; 
					if(cAttrCollection[kAttrName] != null && cAttrCollection[kAttrName].Value != string.Empty) {   st.skip = (byte.Parse(cAttrCollection[kAttrName].Value) == 1);}
					
					if(!_kBossApperTableTable.ContainsKey(st.index))
					{
						_kBossApperTableTable.Add(st.index, st);
					}
					else
					{
				    	CDefine.DebugLog("m_dicBossApperTable 중복키:" + st.index);
					}
				}
				break;
			}
		}

		// RemoveAll empties the document object the caller passed in.
		xmlDoc.RemoveAll(); xmlDoc = null;
	}

	public override void Update()
	{
	}
	
	/// <summary>
	/// When true, LateUpdate plays back STDGroup_CM's replay and skips all event-state camera work.
	/// </summary>
	private bool mInputPlayingCameraContorller = false;
	public void SetReplay(bool value)
	{
		// Replay data is cleared on every call, whether replay is being turned on or off.
		STDGroup_CM.ClearReplay();
		mInputPlayingCameraContorller = value;
	}
	
	public void LateUpdate()
	{
		if (mInputPlayingCameraContorller)
		{
			STDGroup_CM.Replay();
		}
		else
		{
		    UpdateEventState();
		}
	}
	
	private void UpdateEventState()
	{
		// Outside the play state the camera is left wholly unchanged.
		if(CSingleton<CState>.Instance.GameState != CState.GAME_STATE.GAME_STATE_PLAY)
		{	return;		}

		CUnitManager cUnitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUIManager cUIMgr = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		switch(CSingleton<CState>.Instance.debug_current_state)
		{
		case CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR:
		{
			// A start time of 0, set by SelectBossApeear, marks the scene's first frame. That
			// frame zeroes the tracking position, hides every UI element except the boss HP bar,
			// and sets m_bIsVisibleUI so the UI is restored once the scene ends.
			if(m_fStartCameraTime == 0.0f)
			{
				STDGroup_CM.m_vTrackingUnitPosition = Vector3.zero;
				STDGroup_CM.m_fFormation_Rotation=Quaternion.identity;
				m_fStartCameraTime = Time.time;
				cUIMgr.m_clUIInfo.HideAll();
				cUIMgr.m_clUIInfo.ActiveUI("play_bossHP(Clone)boss", true);
				m_bIsVisibleUI = true;
				
				CUnit kUserUnit = cUnitMgr.GetUserUnit();
				CUnit kBossUnit = cUnitMgr.GetBossUnit();
				kBossUnit.Idle();
				// For boss cards other than 997 and 2997, the user's old position is saved, the
				// user is moved to a fixed spot facing the boss, and movement input is cleared.
				if(kBossUnit.cardInfo.Card_index != 997 && kBossUnit.cardInfo.Card_index != 2997)
				{
					m_cBeforePlayerPos = kUserUnit.move.curPos;
					kUserUnit.Visual.m_fxTransform.position = new Vector3(0, 1.023399f, 13.68855f);
					kUserUnit.move.curPos = new Vector3(0, 1.023399f, 13.68855f);
					kUserUnit.SetTargetRotation(kUserUnit.move.curPos, kBossUnit.move.curPos);
					kUserUnit.move.keyDir = Vector2.zero;
				}
				kBossUnit.SetTargetRotation(kBossUnit.move.curPos, kUserUnit.move.curPos);
				
				if(kBossUnit.cardInfo.Card_index != 997 && kBossUnit.cardInfo.Card_index != 2997)
				{
					// Random.Range with ints leaves out the upper bound, so the boss's extra yaw
					// is a whole number from -30 to 29 degrees.
					kBossUnit.Visual.m_fxTransform.Rotate(new Vector3(0, UnityEngine.Random.Range(-30, 30), 0));
				}
				
			}
			
			// When the current index has no row, nothing more happens this frame and the index
			// does not move on.
			if(_kBossApperTableTable.ContainsKey(m_nCurrentTableIndex))
			{
				stBossApperTable stTable = _kBossApperTableTable[m_nCurrentTableIndex];
					
				// A row stays active while its time has not run out; for example a row begun at
				// 10.0 s with duration 2.5 runs until 12.5 s, and the first frame after that moves
				// on to the next index.
				if(Time.time < m_fStartCameraTime + stTable.duration)
				{
					// An empty target name means the user, and an unknown name also leaves the
					// user, because both units start out as the user unit.
					string kStartCameraTarget = "user";
					string kEndCameraTarget = "user";
					if(!string.IsNullOrEmpty(stTable.startTarget)){kStartCameraTarget = stTable.startTarget;}
					if(!string.IsNullOrEmpty(stTable.endTarget)){kEndCameraTarget = stTable.endTarget;}
						
					CUnit cStartCameraTarget = cUnitMgr.GetUserUnit();
					CUnit cEndCameraTarget = cStartCameraTarget;
					switch(kStartCameraTarget)
					{
					case "user": cStartCameraTarget = cUnitMgr.GetUserUnit(); break;
					case "boss": cStartCameraTarget = cUnitMgr.GetBossUnit(); break;
					}
					
					switch(kEndCameraTarget)
					{
					case "user" : cEndCameraTarget = cUnitMgr.GetUserUnit(); break;
					case "boss" : cEndCameraTarget = cUnitMgr.GetBossUnit(); break;
					}

					// The camera eases toward its goal, with Time.deltaTime times cameraSpeed as
					// the factor; at 60 fps and speed 3 that is 0.05, so each frame closes 5% of
					// the remaining gap, and Vector3.Lerp and Quaternion.Slerp clamp factors above
					// 1.
					MainCameraBatterViewLerpPosition(stTable.distance, cStartCameraTarget.move.curPos + stTable.startPosition, cEndCameraTarget.move.curPos + stTable.endPosition, Time.deltaTime * stTable.cameraSpeed, Vector3.zero, stTable.inverse);
					
					// Motions, sounds and the end check run once per row, on its first active
					// frame.
					if(!m_bIsVisibleUIFlag)
					{
						m_bIsVisibleUIFlag = true;
						if(stTable.userMotion != -1)
						{
							cUnitMgr.GetUserUnit().SetAnimState(stTable.userMotion, true);
							if(cUnitMgr.GetUserUnit().User.eUserInfo.mainHero.GetLevel() == 1)
							{
								cUnitMgr.GetUserUnit().SetAnimSubState(1);
							}

							CSoundManager cSoundMgr = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
							cSoundMgr.PlayMotionSoundAtState(cUnitMgr.GetUserUnit().characterInfo.Index, (CAnimatorController.e_State)stTable.userMotion);
						}
						if(stTable.bossMotion != -1)
						{
							// bossMotion 0 plays Idle, 1 or 2 plays Walk, and any other value goes
							// straight to SetAnimState; the sound always uses the raw value as the
							// state.
							if(stTable.bossMotion == 0)
							{
								cUnitMgr.GetBossUnit().Idle(false);
							}
							else if(stTable.bossMotion == 1 || stTable.bossMotion == 2)
							{
								cUnitMgr.GetBossUnit().Walk(false);
							}
							else
							{
								cUnitMgr.GetBossUnit().SetAnimState(stTable.bossMotion, true);
							}
							
							CSoundManager cSoundMgr = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
							cSoundMgr.PlayMotionSoundAtState(cUnitMgr.GetBossUnit().cardInfo.Card_index, (CAnimatorController.e_State)stTable.bossMotion);
						}
						
						// When the current row reaches the scene's endTable, the event state
						// changes to playing and the row's duration is passed to the state change
						// timer. A saved user position goes into a CTriggerPosition for the user
						// unit, timed one row duration ahead, and is then cleared so it is used
						// only once.
						if(m_stBossApper.endTable <= m_nCurrentTableIndex)
						{
	                        CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_PLAYING);
							CSingleton<CState>.Instance.AddEventStateChangeTime(stTable.duration, true);
							if(m_cBeforePlayerPos != Vector3.zero)
							{
								CTriggerManager cTriggerMgr = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
								cTriggerMgr.CreateTrigger(new CTriggerPosition(Time.time + stTable.duration, 0.0f, cUnitMgr.GetUserUnit().UnitIndex, m_cBeforePlayerPos));
								m_cBeforePlayerPos = Vector3.zero;
							}
						}
					}
				}
				else
				{
					// An expired row restarts the clock, clears the once-per-row flag and moves to
					// the next index, so row indices must run one after another from startTable.
					m_fStartCameraTime = Time.time;
						
					m_bIsVisibleUIFlag = false;
					m_nCurrentTableIndex ++;
				}
				// Skip is checked every frame of a skippable row, whether or not it has expired;
				// here the saved user position is restored at once rather than through a trigger.
				if(stTable.skip && CSingleton<CInput>.Instance.InputAnyButton == true)
				{
						CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_PLAYING);
						CSingleton<CState>.Instance.AddEventStateChangeTime(0, true);
					if(m_cBeforePlayerPos != Vector3.zero)
					{
						CUnit cUnit = cUnitMgr.GetUserUnit();
						cUnit.Visual.m_fxTransform.position = m_cBeforePlayerPos;
						cUnit.move.curPos = m_cBeforePlayerPos;
						m_cBeforePlayerPos = Vector3.zero;
					}
				}
			}
		}
		break;
		default:
		{
			if(STDGroup_CM.m_vTrackingUnitPosition != Vector3.zero)
			{
				CMapManager cMapManager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
				if(cMapManager.m_stPlayingMapInfo.nIndex == 20117) // 거미나 튜토리얼의 경우 카메라 연출 보기 전에 계속해서 이동하는 문제
				{
					return;
				}
			}

			// After a boss scene, the full UI comes back once; m_bSkipFlag stops this from
			// repeating until SelectBossApeear clears it.
			if(m_bIsVisibleUI && !m_bSkipFlag)
			{
				cUIMgr.m_clUIInfo.ActiveAll();
				m_bSkipFlag = true;
			}
			// STDGroup_CM places the camera first and the shake offset goes on top; if both flags
			// are set, only the up-down shake runs.
			if(_bShakeUpDown)
			{
				STDGroup_CM.LateUpdate();
				UpDownShake();
			}
			else if(_bShakeLeftRight)
			{
				STDGroup_CM.LateUpdate();
				LeftRightShake();
			}
			else
			{					
				STDGroup_CM.LateUpdate();
			}
		}
		break;
		}
	}
	
	public Projector skillProjector
	{
		get{return _kSkillProjector;}
	}
	
	/// <summary>
	/// In the normal view this turns the projector off and opens a one-second grace window, so
	/// leaving an attack view at 50 s returns true until the first call after 51 s clears the
	/// deadline. It also matches the projector object's active state to _bSkillProjector and hides
	/// the aim UI while the projector is on.
	/// </summary>
	private bool IsSkillProjector()
	{
		CUnitManager _unitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		if(_unitMgr == null) { return false; }
		
		bool bProjectorCamera = false;

		switch(m_ePlayingCameraView)
		{
		case e_PlayingCameraView.normal:
			bProjectorCamera = false;
			if(_bSkillProjector)
			{
				_bSkillProjector = false;
				_kSkillProjectorOffTime = Time.time + 1;
			}
			break;
		case e_PlayingCameraView.attackReady:
		case e_PlayingCameraView.AttackIdle:
		case e_PlayingCameraView.attackShoot:
			break;
		}

		if(_kSkillProjector != null)
		{
			if(_kSkillProjector.gameObject.activeInHierarchy != _bSkillProjector)
			{
				_kSkillProjector.gameObject.SetActive(_bSkillProjector);
			}

			CUIManager cUIMgr = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
			cUIMgr.m_clUIInfo.ActiveUI("aim_point", !_bSkillProjector, false);
			cUIMgr.m_clUIInfo.ActiveUI("aim_round", !_bSkillProjector, false);

			if(_kSkillProjectorOffTime != 0f && _kSkillProjectorOffTime < Time.time)
			{
				_kSkillProjectorOffTime = 0f;
			}	
		}		

		return bProjectorCamera || (_kSkillProjectorOffTime != 0f);
	}
	
	// 캐릭터 주변 카메라.
	private void MainCameraBatterView(float distance, Vector3 cStart, Vector3 cTarget, float cameraSpeed, Vector3 offset, bool opposite = false)
	{
		// The angle is 360 minus CDefine.CalDegree for the start and target XZ points, read as
		// degrees. The camera goes `distance` away from the start, or from the target when
		// opposite is set, with cos on x and minus sin on z: an angle of 0 puts it at +distance on
		// x, and 90 at -distance on z. Height comes from start, the position snaps, and the
		// rotation slerps toward the target.
		CDefine._width = 360 - CDefine.CalDegree(cStart.x, cStart.z,cTarget.x,cTarget.z);
		CDefine._farClipPlaneHalfPos = Vector3.zero;

		if(opposite)
		{
			CDefine._farClipPlaneHalfPos.x = distance * Mathf.Cos(CDefine._width * Mathf.Deg2Rad) + cTarget.x;
			CDefine._farClipPlaneHalfPos.z = -(distance * Mathf.Sin(CDefine._width * Mathf.Deg2Rad)) + cTarget.z;
		}
		else
		{
			CDefine._farClipPlaneHalfPos.x = distance * Mathf.Cos(CDefine._width * Mathf.Deg2Rad) + cStart.x;
			CDefine._farClipPlaneHalfPos.z = -(distance * Mathf.Sin(CDefine._width * Mathf.Deg2Rad)) + cStart.z;
		}

		CDefine._farClipPlaneHalfPos.y = cStart.y;
		
		CameraPosition(E_CAMERA.CAMERA_MAIN, CDefine._farClipPlaneHalfPos + offset);
		CameraLookRotation(E_CAMERA.CAMERA_MAIN, cTarget, cameraSpeed);
	}

	private void MainCameraBatterViewLerpPosition(float distance, Vector3 cStart, Vector3 cTarget, float cameraSpeed, Vector3 offset, bool opposite = false)
	{
		// Same placement as MainCameraBatterView, but the position is lerped by cameraSpeed rather
		// than snapped, which lets the boss-scene camera glide between rows.
		CDefine._width = 360 - CDefine.CalDegree(cStart.x, cStart.z,cTarget.x,cTarget.z);
		CDefine._farClipPlaneHalfPos = Vector3.zero;

		if(opposite)
		{
			CDefine._farClipPlaneHalfPos.x = distance * Mathf.Cos(CDefine._width * Mathf.Deg2Rad) + cTarget.x;
			CDefine._farClipPlaneHalfPos.z = -(distance * Mathf.Sin(CDefine._width * Mathf.Deg2Rad)) + cTarget.z;
		}
		else
		{
			CDefine._farClipPlaneHalfPos.x = distance * Mathf.Cos(CDefine._width * Mathf.Deg2Rad) + cStart.x;
			CDefine._farClipPlaneHalfPos.z = -(distance * Mathf.Sin(CDefine._width * Mathf.Deg2Rad)) + cStart.z;
		}
		
		CDefine._farClipPlaneHalfPos.y = cStart.y;
		
		CameraLerpPosition(E_CAMERA.CAMERA_MAIN, CDefine._farClipPlaneHalfPos + offset, cameraSpeed);
		CameraLookRotation(E_CAMERA.CAMERA_MAIN, cTarget, cameraSpeed);
	}

	private void MainCameraBatterView(float distance, Vector3 cStart, Vector3 cTarget, float cameraSpeed, Vector3 pnt, float heightOffset)
	{
		// The look target is raised to at least 1.5 height, the camera always orbits the start
		// point, and heightOffset lifts it. The look direction runs from the point before pnt is
		// added, so pnt moves the camera without changing where it aims.
		if(cTarget.y <= 1.5f)
		{
			cTarget.y = 1.5f;
		}
		CDefine._width = 360 - CDefine.CalDegree(cStart.x, cStart.z,cTarget.x,cTarget.z);
		CDefine._farClipPlaneHalfPos = Vector3.zero;
		CDefine._farClipPlaneHalfPos.x = distance * Mathf.Cos(CDefine._width * Mathf.Deg2Rad) + cStart.x;
		CDefine._farClipPlaneHalfPos.z = -(distance * Mathf.Sin(CDefine._width * Mathf.Deg2Rad)) + cStart.z;
		CDefine._farClipPlaneHalfPos.y = cStart.y + heightOffset;
		
		CameraPosition(E_CAMERA.CAMERA_MAIN, CDefine._farClipPlaneHalfPos + pnt);
		CameraLookRotation(E_CAMERA.CAMERA_MAIN, cTarget, CDefine._farClipPlaneHalfPos, cameraSpeed);
	}

	public void MainCameraBatterView(Vector3 cPos, Vector3 cRot)
	{
		ResetCamera(E_CAMERA.CAMERA_MAIN);
		CameraPosition(E_CAMERA.CAMERA_MAIN, cPos);
		CameraRotation(E_CAMERA.CAMERA_MAIN, cRot);
	}
	
	
	// 게임 시작시 카메라의 위치 및 회전값 저장.
	public void SetCamera(Camera _mainCamera, Camera _subCamera, Camera _UICamera)
	{
		// A null main or sub camera keeps the earlier reference and captured pose. The stored main
		// pose, clip planes and field of view are what ResetCamera and SetDefaultFov bring back
		// later.
		if(_mainCamera != null)
		{
			mainCamera = _mainCamera;
			_CameraMainXform = mainCamera.transform;
			_vCameraMainPos = _CameraMainXform.position;
			_vCameraMainRot = _CameraMainXform.rotation;
			
			_fDefaultNearClip = mainCamera.nearClipPlane;
			_fDefaultFarClip = mainCamera.farClipPlane;
			_fDefaultFov = mainCamera.fieldOfView;
		}
		if(_subCamera != null)
		{
			_mainSub = _subCamera;
			_CameraSubXform = _mainSub.transform;
			_vCameraSubPos = _CameraSubXform.position;
			_vCameraSubRot = _CameraSubXform.rotation;
		}
		
		_mainUICamera = _UICamera;
		if(_UICamera != null)
		{
			_mainUICameraXform = _mainUICamera.transform;	
		}
	}

	public void ResetCamera(E_CAMERA eCamera)
	{
		// Only the main and sub cameras have a saved pose; the UI camera is left as it is.
		if(eCamera == E_CAMERA.CAMERA_MAIN)
		{
			_CameraMainXform.position = _vCameraMainPos;
			_CameraMainXform.rotation = _vCameraMainRot;
		}
		else if (eCamera == E_CAMERA.CAMERA_SUB)
		{
			_CameraSubXform.position = _vCameraSubPos;
			_CameraSubXform.rotation = _vCameraSubRot;
		}
	}

	/// <summary>
	/// The factor is clamped to 0 to 1 by Vector3.Lerp, so 1 or more snaps to the point.
	/// </summary>
	public void CameraLerpPosition(E_CAMERA eCamera, Vector3 pnt, float time)
	{
		GetCameraTrans(eCamera).position = Vector3.Lerp(GetCameraTrans(eCamera).position, pnt, time);
	}

	public void CameraLerpRotation(E_CAMERA eCamera, Vector3 euler, float time)
	{
		// Euler angles are lerped one component at a time, so going from 350 to 10 degrees sweeps
		// back through 180 rather than crossing 0.
		GetCameraTrans(eCamera).eulerAngles = Vector3.Lerp(GetCameraTrans(eCamera).eulerAngles, euler, time);
	}

	public void CameraPosition(E_CAMERA eCamera, Vector3 pnt)
	{
		GetCameraTrans(eCamera).position = pnt;
	}

	public void CameraRotation(E_CAMERA eCamera, Vector3 euler)
	{
		if(eCamera == E_CAMERA.CAMERA_MAIN)
		{
			_CameraMainXform.eulerAngles = euler;
		}
		else if (eCamera == E_CAMERA.CAMERA_SUB)
		{
			_CameraSubXform.eulerAngles = euler;
		}
	}


	public void CameraLookRotation(E_CAMERA eCamera, Vector3 cTarget, float time)
	{
		// Looks from the camera's own current position toward the target.
		CameraLookRotation(eCamera, cTarget, GetCameraTrans(eCamera).position, time);
	}

	public void CameraLookRotation(E_CAMERA eCamera, Vector3 cTarget, Vector3 cTargetPos, float time)
	{
		// The look direction runs from cTargetPos to cTarget, and the rotation moves that fraction
		// of the way each call.
		Quaternion target = Quaternion.LookRotation(cTarget - cTargetPos);
		GetCameraTrans(eCamera).rotation = Quaternion.Slerp(GetCameraTrans(eCamera).rotation, target, time);
	}

	public void CameraRotateAround(E_CAMERA eCamera, Vector3 anchor, float time)
	{
		// The last argument is the yaw in degrees given to Transform.RotateAround about world up
		// through the anchor.
		GetCameraTrans(eCamera).RotateAround(anchor, Vector3.up, time);
	}

	public Camera GetCamera(E_CAMERA eCamera)
	{
		if(eCamera == E_CAMERA.CAMERA_MAIN)
		{
			return mainCamera;
		}
		else if(eCamera == E_CAMERA.CAMERA_SUB)
		{
			return _mainSub;
		}

		return _mainUICamera;
	}
	
	public Transform GetCameraTrans(E_CAMERA eCamera)
	{
		if(eCamera == E_CAMERA.CAMERA_MAIN)
		{
			return _CameraMainXform;
		}
		else if(eCamera == E_CAMERA.CAMERA_SUB)
		{
			return _CameraSubXform;
		}

		return _mainUICameraXform;
	}
	
	public void CameraOn(E_CAMERA eCamera, bool bOn)
	{
		GetCamera(eCamera).gameObject.gameObject.SetActive(bOn);
	}
	
	public void StartUpDownShake(float power)
	{
		_fShakeStartTime = Time.time;
		// Because Time.fixedTime is close to Time.time, the stored length is about `power`
		// seconds; power 0.5 gives a shake of roughly half a second whose size falls off in a
		// straight line.
		_fShakePower = Time.fixedTime - _fShakeStartTime +  power;
		
		_bShakeUpDown = true;
	}
	
	public void StartLeftRightShake(float power)
	{
		_fShakeStartTime = Time.time;
		_fShakeEndTime = Time.fixedTime - _fShakeStartTime +  power;
		_bShakeLeftRight = true;
	}
	
	public void SetShakeOption( float width, float forward)
	{
		// width sets the peak offset and forward sets the oscillations per second, for both shake
		// kinds.
		_fWidthFoWardShakeOption = width;
		_fAccelerateShakeOption = forward;
		
	}
	
	public void SetDefaultFov()
	{
		GetCamera(E_CAMERA.CAMERA_MAIN).fieldOfView = _fDefaultFov;
		GetCamera(E_CAMERA.CAMERA_MAIN).nearClipPlane = _fDefaultNearClip;
		GetCamera(E_CAMERA.CAMERA_MAIN).farClipPlane = _fDefaultFarClip;
	}

	/// <summary>
	/// Presets 0 and 1 mirror each other on x and yaw, and 2 restores the captured pose and lens.
	/// The field of view goes through Camera.main, the camera tagged MainCamera, while the pose
	/// goes to the managed main camera.
	/// </summary>
	public void TestCameraController(int iDir)
	{
		switch(iDir)
		{
		case 0:
			Camera.main.fieldOfView = 8.2f;
			GetCameraTrans(E_CAMERA.CAMERA_MAIN).position = new Vector3(-2.12f, 2.59f, -35.5f);
			GetCameraTrans(E_CAMERA.CAMERA_MAIN).eulerAngles = new Vector3(3.78f, 4.64f, 0 );
			break;
		case 1:
			Camera.main.fieldOfView = 8.2f;
			GetCameraTrans(E_CAMERA.CAMERA_MAIN).position = new Vector3(2.12f, 2.59f, -35.5f);
			GetCameraTrans(E_CAMERA.CAMERA_MAIN).eulerAngles = new Vector3(3.78f, -4.64f, 0 );
			break;
		case 2:
			ResetCamera(E_CAMERA.CAMERA_MAIN);
			SetDefaultFov();
			break;
		}
	}
	
	public void UpDownShake()
	{
		// Worked values with the defaults, a 0.5 s length and seed 0: at t = 0.0125 s the offset
		// is sin(2π·0.25) × 0.1 × (0.5 - 0.0125) / 0.5 ≈ 0.0975, and at t = 0.1 s sin(4π) gives 0.
		// Taking away last frame's offset before adding the new one keeps offsets from piling up.
		CDefine._width = Time.fixedTime - _fShakeStartTime;
		
		if(CDefine._width < _fShakePower) 
		{
			CDefine._farClipPlaneHalfPos = GetCameraTrans(E_CAMERA.CAMERA_MAIN).localPosition;
			CDefine._farClipPlaneHalfPos -= _vShakeOldVector;
			_vShakeOldVector.y  = Mathf.Sin(Mathf.PI*2*(CDefine._width*_fAccelerateShakeOption) + _fRandomSeed) * _fWidthFoWardShakeOption * (_fShakePower - CDefine._width)/_fShakePower;
			
			CDefine._farClipPlaneHalfPos += _vShakeOldVector;
			GetCameraTrans(E_CAMERA.CAMERA_MAIN).localPosition = CDefine._farClipPlaneHalfPos;
		}
		else {
			_bShakeUpDown = false; _vShakeOldVector = Vector3.zero;
		}
	}
	
	
	public void LeftRightShake()
	{
		// Same as UpDownShake, but along local x and timed by _fShakeEndTime.
		CDefine._width = Time.fixedTime - _fShakeStartTime;
		if(CDefine._width < _fShakeEndTime) 
		{
			CDefine._farClipPlaneHalfPos = GetCameraTrans(E_CAMERA.CAMERA_MAIN).localPosition;
			CDefine._farClipPlaneHalfPos -= _vShakeOldVector;
			_vShakeOldVector.x  = Mathf.Sin(Mathf.PI*2*(CDefine._width*_fAccelerateShakeOption) + _fRandomSeed) * _fWidthFoWardShakeOption * (_fShakeEndTime - CDefine._width)/_fShakeEndTime;
			CDefine._farClipPlaneHalfPos += _vShakeOldVector;
			GetCameraTrans(E_CAMERA.CAMERA_MAIN).localPosition = CDefine._farClipPlaneHalfPos;
		}
		else {
			_vShakeOldVector = Vector3.zero; _bShakeLeftRight = false;
		}
	}
	
	public void AnimationPlay(string name)
	{
		// The Animation is found on the main camera's object or any of its children.
		Animation anim = _mainCamera.gameObject.GetComponentInChildren<Animation>();
		anim.Play(name);
	}
	
	public void AnimationStop(string name)
	{
		Animation anim = _mainCamera.gameObject.GetComponentInChildren<Animation>();
		anim.Stop(name);
	}
	
	public bool AnimaitonIsPlaying(string name)
	{
		Animation anim = _mainCamera.gameObject.GetComponentInChildren<Animation>();
		return anim.IsPlaying(name);
	}
	
	public void Convert3Dto2D(Vector3 _3DPos, ref Vector3 _2DPos)
	{
		// The world point goes to screen pixels, then each axis goes through CDefine.CalPercent
		// against the screen size and is scaled and shifted by CDefine's PPI values; the output's
		// z is left unchanged.
		CDefine._farClipPlaneHalfPos = _mainCamera.WorldToScreenPoint(_3DPos);
		_2DPos.x = (CDefine._PPIMultiply.x * CDefine.CalPercent(Screen.width, CDefine._farClipPlaneHalfPos.x)) - CDefine._PPIPlus.x;
		_2DPos.y = (CDefine._PPIMultiply.y * CDefine.CalPercent(Screen.height, CDefine._farClipPlaneHalfPos.y)) - CDefine._PPIPlus.y;
	}

	public void SelectBossApeear(int index)
	{
		// An unknown index leaves the earlier selection and every flag untouched.
		if(_kBossApperTable.ContainsKey(index))
		{
			m_stBossApper = _kBossApperTable[index];
			m_nCurrentTableIndex = m_stBossApper.startTable;
			m_fStartCameraTime = 0;
			m_bIsVisibleUI = false;
			m_bSkipFlag = false;
			m_bIsVisibleUIFlag = false;
		}
	}

	public stBossApper GetBossAppear(int id)
	{
		if(_kBossApperTable.ContainsKey(id))
		{
			return _kBossApperTable[id];
		}

		// A missing id gives a default struct, which reads the same as a scene with index 0 and
		// every field 0 or null.
		return new stBossApper();
	}

	public void SetPlayingCameraView(e_PlayingCameraView e_view)
	{
		// IsSkillProjector reads this view to decide whether to turn the projector off.
		m_ePlayingCameraView = e_view;
	}

	public e_PlayingCameraView GetPlayingCameraView()
	{
		return m_ePlayingCameraView;
	}

	public float cameraFov
	{
		// Only stored here; this class applies it to no camera.
		get{return _fCameraFov;}
		set{_fCameraFov = value;}
	}

	public Camera mainCamera
	{
		get{return _mainCamera;}
		// The setter swaps only the reference; _CameraMainXform and the saved pose stay as
		// SetCamera left them.
		set{_mainCamera = value;}
	}

	public Vector3 cameraMainPos
	{
		// Writing these changes the pose that ResetCamera restores for the main camera.
		get{return _vCameraMainPos;}
		set{_vCameraMainPos = value;}
	}

	public Quaternion cameraMainRot
	{
		get{return _vCameraMainRot;}
		set{_vCameraMainRot = value;}
	}

	public bool isEnable
	{
		get{return _bEnable;}
		set{_bEnable = value;}
	}

	public float AlphaChildTimer = 0f;
}
