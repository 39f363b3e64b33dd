/*
 * Defines map script actions that CGameMain drives through Action(cGameMain). Action tolerates
 * repeated calls, recording startTime only on the first one, and Clear returns an action to its
 * unstarted state. Win, lose and PVP result actions set the stage outcome flags and switch to the
 * result event state. CMapActCreateMonster and CMapActWaveInvoke reserve monsters through
 * CUnitManager on timers: once, at a fixed interval, or after tracked units die; the wave action
 * can end itself by setting isEnd. The other actions remove or add skills to living monsters by
 * card index or stop a wave through CMapManager, and wave start and stop actions fire linked
 * actions by index on their first call.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public abstract class CMapAction
{
	public enum e_Action
	{
		none = 0,

		win,
		lose,
		createMonster,
		destroyMonster,
		waveInvoke,
		waveStop,
		skillMonster,
		pvpResult,
		changeStats,
		bgmOn,
		bgmOff,
		infinityWaveInvoke,
		nextRound = 999,
	}

	public enum e_AndOr
	{
		and = 0,
		or = 1,
	}

	/// <summary>
	/// Defaults to win; every subclass constructor sets its own value.
	/// </summary>
	protected e_Action actionType	= e_Action.win;

	public	 int	 m_iIndex;
	protected bool	 isStarted;
	protected bool	 isRunning		= false;
	public	 bool    m_bIsKeep				= false;
	protected bool	 isChecked		= false;
	protected float	 startTime;
	protected bool	 isEnd			= false;
	public e_AndOr	 m_eAndOr				= e_AndOr.and;

	public List<int> m_lstCondition				= new List<int>();

	public e_Action m_eAction
	{
		get { return actionType; }
		set { actionType = value; }
	}

	/// <summary>
	/// dwb, dwc and dwd expose isStarted, isRunning and isChecked as read-only values.
	/// </summary>
	public bool dwb
	{
		get { return isStarted; }
	}

	public bool dwc
	{
		get { return isRunning; }
	}

	public bool dwd
	{
		get { return isChecked; }
	}

	public bool m_bIsDone
	{
		get { return isEnd; }
		set { isEnd = value; }
	}

	public abstract void Clear();
	public abstract void Action(CGameMain cGameMain);
}

public class CMapActWin : CMapAction
{
	public CMapActWin()
	{
		actionType = e_Action.win;
	}

	/// <summary>
	/// Returns the action to its never-run state, so the next Action call records a new startTime.
	/// </summary>
	public override void Clear()
	{
		isStarted = false;
		startTime = 0;
		isEnd = false;
		isRunning = false;
	}

	public override void Action(CGameMain cGameMain)
	{
		if(!isStarted)
		{
			isStarted = true;
			startTime = cGameMain.GameTime();
		}

		// Every call sets the result flags and requests the result state; isStarted only guards
		// the first startTime.
		CSingleton<CClient>.Instance.m_Game.IsResultTag = true;
		CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage = true;
		CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
		CSingleton<CState>.Instance.AddEventStateChangeTime(1f, true);
	}
}

public class CMapActLose : CMapAction
{
	public CMapActLose()
	{
		actionType = e_Action.lose;
	}

	public override void Clear()
	{
		isStarted = false;
		startTime = 0;
		isEnd = false;
		isRunning = false;
	}

	public override void Action(CGameMain cGameMain)
	{
		if(!isStarted)
		{
			isStarted = true;
			startTime = cGameMain.GameTime();
		}

		// Works the same as CMapActWin but marks the stage as failed.
		CSingleton<CClient>.Instance.m_Game.IsResultTag = true;
		CSingleton<CClient>.Instance.m_Game.m_bIsFailStage = true;
		CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
		CSingleton<CState>.Instance.AddEventStateChangeTime(1f, true);
	}
}

public class CMapActCreateMonster : CMapAction
{
	/// <summary>
	/// regenPow is the delay before the first spawn and regenTime the delay between later spawns.
	/// regenCheckTime is when the current delay began.
	/// </summary>
	private List<int>				monsterCards		= new List<int>();
	private List<string>			monsterRegens		= new List<string>();
	private stMapRegen.e_RegenType	regenType			= stMapRegen.e_RegenType.once;
	private float					regenPow;
	private float					regenTime;
	private float					regenCheckTime;
	private bool					isWaitingRevive;
	private bool					isFirstCreated;
	private int						savedUnitId;
	private float					lastCheckTime;

	public List<int> m_lstTargetMonster
	{
		get { return monsterCards; }
	}

	public List<string> dwf
	{
		get { return monsterRegens; }
	}

	/// <summary>
	/// The card and regen lists are kept by reference, so later changes by the caller show up here.
	/// </summary>
	public CMapActCreateMonster(List<int> _lstMonsterCard, List<string> _lstMonsterRegen, List<int> _lstFixMonsterID, float _fFirstDelayTime, stMapRegen.e_RegenType _eRegenType, float _fRegenPow, float _fRegenTime)
	{
		actionType = e_Action.createMonster;
		monsterCards = _lstMonsterCard;
		monsterRegens = _lstMonsterRegen;
		regenType = _eRegenType;
		regenPow = _fRegenPow;
		regenTime = _fRegenTime;
	}

	public override void Clear()
	{
		isStarted = false;
		startTime = 0f;
		isEnd = false;
		isRunning = false;
		regenCheckTime = 0;
		isWaitingRevive = false;
		isFirstCreated = false;
		savedUnitId = 0;
		lastCheckTime = 0f;
	}

	public override void Action(CGameMain cGameMain)
	{
		if(!isStarted)
		{
			isStarted = true;
			startTime = cGameMain.GameTime();
			isRunning = true;
		}

		// 몬스터 생성 텀 체크.
		if(Time.time < (lastCheckTime + 1f))
			return;
		// The throttle uses Time.time while spawn delays use GameTime. Checks therefore run at
		// most once per second of Time.time, and a delay can end up to a second late.
		lastCheckTime = Time.time;

		bool bCreateStart = false;
		// The first spawn happens at the first check after regenPow has passed since startTime.
		// Example: regenPow 5 with a start at GameTime 10 spawns at the first check after 15, and
		// regenCheckTime restarts there.
		if(!isFirstCreated)
		{
			if(startTime + regenPow < cGameMain.GameTime())
			{
				isFirstCreated = true;
				bCreateStart = true;
				regenCheckTime = cGameMain.GameTime();
			}
		}

		// For waitRevive, once SetSaveUnit has given an id, a missing unit or a dead one with
		// UnitInfo starts a regenTime countdown, and the respawn fires when it ends. savedUnitId 0
		// means nothing is tracked yet.
		if(regenType == stMapRegen.e_RegenType.waitRevive)
		{
			if(savedUnitId != 0)
			{
				if(!isWaitingRevive)
				{
					CUnitManager cUnitManager = (CUnitManager)cGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
					CUnit cUnit = cUnitManager.GetUnit(savedUnitId);

					if(cUnit == null || (cUnit != null && cUnit.UnitInfo != null && cUnit.die))
					{
						isWaitingRevive = true;
						regenCheckTime = cGameMain.GameTime();
					}
				}
			}

			if(isWaitingRevive && regenCheckTime + regenTime < cGameMain.GameTime())
			{
				isWaitingRevive = false;
				bCreateStart = true;
			}
		}

		// For spawn, monsters repeat every regenTime after the first spawn. The first spawn sets
		// regenCheckTime to now, so this cannot fire in the same call.
		if(regenType == stMapRegen.e_RegenType.spawn && isFirstCreated && (regenCheckTime + regenTime < cGameMain.GameTime()))
		{
			regenCheckTime = cGameMain.GameTime();
			bCreateStart = true;
		}

		if(bCreateStart)
		{
			CCardControl cCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);

			// A random card and a random regen name are chosen, and the monster is reserved at the
			// first stMapRegen of that name.
			int randomCardId = CSingleton<CRandomTable>.Instance.GetRandom(15, 0, monsterCards.Count);
			stCardInfo sCardInfo = cCardControl.GetCardInfo(monsterCards[randomCardId]);

			// An unknown card (index 0) returns before anything is reserved; with once, this means
			// no monster is created and isRunning stays true.
			if(sCardInfo.Card_index == 0)
				return;

			CUnitManager cUnitManager = (CUnitManager)cGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			CMapManager cMapManager = (CMapManager)cGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);

			randomCardId = CSingleton<CRandomTable>.Instance.GetRandom(16, 0, monsterRegens.Count);
			List<stMapRegen> lstMapRegen = cMapManager.GetlstMapRegen(monsterRegens[randomCardId], null);

			cUnitManager.ReserveCreateMonster(m_iIndex, 0, sCardInfo.Card_index, lstMapRegen[0].regenId, 0f); 

			// Only once clears isRunning; waitRevive and spawn keep running.
			if(regenType == stMapRegen.e_RegenType.once)
				isRunning = false;
		}
	}

	/// <summary>
	/// Stores the unit id that waitRevive watches for death or removal.
	/// </summary>
	public void SetSaveUnit(int unitId)
	{
		savedUnitId = unitId;
	}
}

public class CMapActDestroyMonster : CMapAction
{
	private List<int> targetCards = new List<int>();
	
	public CMapActDestroyMonster(List<int> lstMonsterCard)
	{
		actionType = e_Action.destroyMonster;
		targetCards = lstMonsterCard;
	}

	public override void Clear()
	{
		isStarted = false;
		startTime = 0f;
		isEnd = false;
		isRunning = false;
	}

	public override void Action(CGameMain cGameMain)
	{
		if(!isStarted)
		{
			isStarted = true;
			startTime = cGameMain.GameTime();
		}

		CUnitManager cUnitManager = (CUnitManager)cGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit cUnit = null;
		// On every call, each living non-user monster whose card index is in targetCards gets ࡍ
		// set, is idled and is scheduled for removal 1.3s later. Its fade-out trigger is scheduled
		// one second before the removal.
		for(int i = 0; i < cUnitManager.UnitList.Count; i++)
		{
			cUnit = cUnitManager.UnitList[i];
			if(cUnit == null)
				continue;
			if(cUnit.UnitType == CUnit.e_UnitType.user)
				continue;
			if(cUnit.MonsterUnit == null)
				continue;
			if(cUnit.die == true)
				continue;

			for(int j = 0; j < targetCards.Count; j++)
			{
				if(cUnit.MonsterUnit.monsterCardInfo.Card_index == targetCards[j])
				{
					cUnit.MonsterUnit.ࡍ = true;

					cUnit.Idle(false);

					float flagTime = 1.3f;
					if(cUnit.UnitType == CUnit.e_UnitType.Object)
						flagTime = 1.3f;

					CTriggerManager cTriggerManager = (CTriggerManager)cGameMain.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

					CTriggerRemoveUnitAddRemoveCount cTriggerRemoveUnitAddRemoveCount = new CTriggerRemoveUnitAddRemoveCount(Time.time + flagTime, 0f, cUnit.UnitIndex);
					cTriggerManager.CreateTrigger(cTriggerRemoveUnitAddRemoveCount);
					
					CTriggerSetSkinnedMeshTextureAlphaFadeOut cTriggerSetSkinnedMeshTextureAlphaFadeOut = new CTriggerSetSkinnedMeshTextureAlphaFadeOut(Time.time + flagTime - 1f, 1f, cUnit.Visual.nVisualIndex, "_Color");
					cTriggerManager.CreateTrigger(cTriggerSetSkinnedMeshTextureAlphaFadeOut);
				}
			}
		}

	}
}

public class CMapActWaveInvoke : CMapAction
{
	/// <summary>
	/// waveId keys into CMapManager.mvWaveInfo and waveCount counts waves spawned so far. waveTime
	/// is the point the next-wave delay counts from; for dieAll and remove it is the earliest spawn
	/// time.
	/// </summary>
	private int			 waveId;
	private ushort		 waveCount;

	private bool		 isWaveStarted;
	/// <summary>
	/// These arrays are allocated when the first wave is armed. usedCards and unitIds have one slot
	/// per m_byRegenCount, and usedRegens has one per regen name.
	/// </summary>
	private bool[]		 usedCards;
	private int[]		 unitIds;
	private bool[]		 usedRegens;	//몹 배치위치를 구하기 위한 배열

	private float		 waveTime;
	private bool		 isReady;
	private float		 lastCheckTime;

	/// <summary>
	/// Indexes of other map actions that this one starts on its first call.
	/// </summary>
	public List<int>	 m_listActionIdx = new List<int>();

	/// <summary>
	/// When set, every spawn uses this regen name instead of the wave's own, and the one-second
	/// throttle is skipped.
	/// </summary>
	public string		 m_sActMapMoveID = string.Empty;
	public bool			 bIsFirstBossWaveInvoke = false;
	public bool			 m_bControlledByDivide = false;

	public int m_iActionWave
	{
		get { return waveId; }
	}

	public CMapActWaveInvoke(int nWaveID)
	{
		actionType = e_Action.waveInvoke;
		waveId = nWaveID;
	}

	public override void Clear()
	{
		isStarted = false;
		startTime = 0f;
		isEnd = false;
		isRunning = false;

		waveCount = 0;

		isWaveStarted = false;
		// The arrays are zeroed, not freed; the next first wave allocates them again at the
		// current sizes.
		if(usedCards != null)
		{
			for(int i = 0; i < usedCards.Length; i++)
				usedCards[i] = false;
		}
		if(unitIds != null)
		{
			for(int i = 0; i < unitIds.Length; i++)
				unitIds[i] = 0;
		}
		if(usedRegens != null)
		{
			for(int i = 0; i < usedRegens.Length; i++)
				usedRegens[i] = false;
		}

		waveTime = 0f;
		isReady = false;
		lastCheckTime = 0f;
	}

	public override void Action(CGameMain cGameMain)
	{
		CMapManager cMapManager = (CMapManager)cGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);

		// An unknown waveId makes the action do nothing, not even its start bookkeeping.
		if(!cMapManager.mvWaveInfo.ContainsKey(waveId))
			return;

		stWaveInfo sStartWaveInfo = cMapManager.mvWaveInfo[waveId];

		if(!isStarted)
		{
			isStarted = true;
			startTime = cGameMain.GameTime();
			isRunning = true;

			// Linked waveInvoke actions run once here, so their startTime matches this one.
			for(int i = 0; i < m_listActionIdx.Count; i++)
			{
				CMapAction cMapAction = cMapManager.GetMapAction(m_listActionIdx[i]);

				if(cMapAction.m_eAction == e_Action.waveInvoke)
					cMapAction.Action(cGameMain);
			}
		}

		// 몬스터 생성 텀 체크.
		if((Time.time < (lastCheckTime + 1f)) && string.IsNullOrEmpty(m_sActMapMoveID))
			return;
		lastCheckTime = Time.time;

		// Arming: the first wave waits m_fFirstRegenTime from startTime, and later waves wait
		// according to m_eRemoveMonster.
		if(!isReady)
		{
			if(!isWaveStarted)
			{
				if(startTime + sStartWaveInfo.m_fFirstRegenTime < cGameMain.GameTime())
				{
					isWaveStarted = true;
					isReady = true;

					usedCards = new bool[sStartWaveInfo.m_byRegenCount];

					unitIds = new int[sStartWaveInfo.m_byRegenCount];
					usedRegens = new bool[sStartWaveInfo.m_lstRegen.Count];

					waveTime = cGameMain.GameTime();
				}
			}
			else
			{
				if(sStartWaveInfo.m_eRemoveMonster == stWaveInfo.e_RemoveMonster.dieAll)
				{
					isReady = true;

					CUnitManager cUnitManager = (CUnitManager)cGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
					CUnit cUnit = null;
					// For dieAll the next wave is only armed when every tracked unit is gone or
					// dead; the delay m_fNextRegenTime then counts from that moment.
					for(ushort i = 0; i < sStartWaveInfo.m_byRegenCount; i++)
					{
						cUnit = cUnitManager.GetUnit(unitIds[i]);
						if (cUnit != null && cUnit.die == false) 
						{
							isReady = false;
							break;
						}
					}

					if (isReady == true) 
						waveTime = cGameMain.GameTime() + sStartWaveInfo.m_fNextRegenTime;
				}
				else if(waveTime + sStartWaveInfo.m_fNextRegenTime < cGameMain.GameTime()) 
				{
					// Modes other than dieAll arm after m_fNextRegenTime from the previous
					// waveTime. The remove mode also fades out and removes every tracked monster
					// and moves the spawn 1.5s later.
					waveTime = cGameMain.GameTime();
					isReady = true;

					CUnitManager cUnitManager = (CUnitManager)cGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
					if(sStartWaveInfo.m_eRemoveMonster == stWaveInfo.e_RemoveMonster.remove)
					{
						for(int i = 0; i < unitIds.Length; i++)
						{
							CUnit cUnit = cUnitManager.GetUnit(unitIds[i]);
							if(cUnit == null)
								continue;
							if(cUnit.UnitType == CUnit.e_UnitType.user)
								continue;
							if(cUnit.MonsterUnit == null)
								continue;

							cUnit.MonsterUnit.ࡍ = true;
							cUnit.Idle(false);

							float flagTime = 1.3f;
							if(cUnit.UnitType == CUnit.e_UnitType.Object)
								flagTime = 1.3f;

							CTriggerManager cTriggerManager = (CTriggerManager)cGameMain.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

							CTriggerRemoveUnitAddRemoveCount cTriggerRemoveUnitAddRemoveCount = new CTriggerRemoveUnitAddRemoveCount(Time.time + flagTime, 0f, cUnit.UnitIndex);
							cTriggerManager.CreateTrigger(cTriggerRemoveUnitAddRemoveCount);

							CTriggerSetSkinnedMeshTextureAlphaFadeOut cTriggerSetSkinnedMeshTextureAlphaFadeOut = new CTriggerSetSkinnedMeshTextureAlphaFadeOut(Time.time + flagTime - 1f, 1f, cUnit.Visual.nVisualIndex, "_Color");
							cTriggerManager.CreateTrigger(cTriggerSetSkinnedMeshTextureAlphaFadeOut);
						}

						// remove ending delay time
						waveTime = cGameMain.GameTime() + 1.5f;
					}
				}
			}
		}

		// The wave spawns at the first check after waveTime. The used marks are reset here, so
		// cards and regens avoid repeats only within one wave.
		if(isReady && waveTime < cGameMain.GameTime())
		{
			// 다음 웨이브 몬스터 러쉬 생성.
			isReady = false;

			for(ushort i = 0; i < sStartWaveInfo.m_byRegenCount; i++)
				usedCards[i] = false;
			for(int i = 0; i < sStartWaveInfo.m_lstRegen.Count; i++)
				usedRegens[i] = false;

			// A wave limit of 0 means endless waves; otherwise the action ends after m_wWaveCount waves.
			if(waveCount < sStartWaveInfo.m_wWaveCount || sStartWaveInfo.m_wWaveCount == 0)
			{
				waveCount++;

				CCardControl cCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
				List<stMapRegen> lstMapRegen = null;
				int randomCardId = 0;
				int randomMapRegenId = 0;
				// Each of the m_byRegenCount slots picks a card and a regen by m_eRandomPlace.
				// locked uses the card at the slot index (or the first card if the list is
				// shorter) and the first free regen. random uses any card and a random free regen.
				for(byte i = 0; i < sStartWaveInfo.m_byRegenCount; i++)
				{
					switch(sStartWaveInfo.m_eRandomPlace)
					{
						case stWaveInfo.e_RandomPlace.locked:
							if(sStartWaveInfo.m_lstMonster.Count <= i)
								randomCardId = sStartWaveInfo.m_lstMonster[0];
							else
								randomCardId = sStartWaveInfo.m_lstMonster[i];

							randomMapRegenId = 0;
							break;

						case stWaveInfo.e_RandomPlace.random:
							randomCardId = sStartWaveInfo.m_lstMonster[CSingleton<CRandomTable>.Instance.GetRandom(17 + i, 0, sStartWaveInfo.m_lstMonster.Count)];
							// The bound Count - i follows the number of regens still free, since
							// one is used per slot.
							randomMapRegenId = CSingleton<CRandomTable>.Instance.GetRandom(18 + i, 0, sStartWaveInfo.m_lstRegen.Count - i);
							break;

						case stWaveInfo.e_RandomPlace.random_place:
							if(sStartWaveInfo.m_bySpin == 1) // 순서대로 반복 생성
							{
								// Cards are drawn without repeats: randomIndex is a rank among
								// unused card slots, and the loop takes the slot with that rank.
								int randomIndex = CSingleton<CRandomTable>.Instance.GetRandom(17 + i, 0, sStartWaveInfo.m_lstMonster.Count - i);

								int freeCardCount = 0;
								for(int k = 0; k < sStartWaveInfo.m_byRegenCount; k++)
								{
									if(usedCards[k] == false)
										freeCardCount++;

									if(randomIndex == freeCardCount - 1)
									{
										usedCards[k]	 = true;
										randomCardId	 = sStartWaveInfo.m_lstMonster[k];
										break;
									}
								}

								if(freeCardCount == 0)
								{
									for(int k = 0; k < sStartWaveInfo.m_byRegenCount; k++)
										usedCards[k] = false;

									for(int k = 0; k < sStartWaveInfo.m_byRegenCount; k++)
									{
										if(usedCards[k] == false)
											freeCardCount++;

										if(randomIndex == freeCardCount - 1)
										{
											usedCards[k]	 = true;
											randomCardId	 = sStartWaveInfo.m_lstMonster[k];
											break;
										}
									}
								}
							}
							else // 한번에 생성
							{
								if(sStartWaveInfo.m_lstMonster.Count <= i)
									randomCardId = sStartWaveInfo.m_lstMonster[0];
								else
									randomCardId = sStartWaveInfo.m_lstMonster[i];
							}

							randomMapRegenId = CSingleton<CRandomTable>.Instance.GetRandom(19 + i, 0, sStartWaveInfo.m_lstRegen.Count - i);
							break;
					}

					stCardInfo sCardInfo = cCardControl.GetCardInfo(randomCardId);

					if(sCardInfo.Card_index == 0)
					{
						// An unknown card stops the remaining slots of this wave; waveCount has
						// already been increased.
						CDefine.DebugLogError("sCardInfo null: " + randomCardId);
						break;
					}

					// Rank selection over unused regens. Example: with usedRegens [true, false,
					// false] and rank 1, k = 1 has rank 0 and k = 2 has rank 1, so regen 2 is
					// used. If none is free, all marks reset and the scan repeats.
					int freeRegenCount = 0;
					for(int k = 0; k < sStartWaveInfo.m_lstRegen.Count; k++)
					{
						if(usedRegens[k] == false)
							freeRegenCount++;
						
						if(randomMapRegenId == freeRegenCount - 1)
						{
							usedRegens[k] = true;
							// m_sActMapMoveID replaces the regen name, but the chosen entry is
							// still marked as used.
							if(!string.IsNullOrEmpty(m_sActMapMoveID))
								lstMapRegen = cMapManager.GetlstMapRegen(m_sActMapMoveID, null);
							else
								lstMapRegen = cMapManager.GetlstMapRegen(sStartWaveInfo.m_lstRegen[k], null);

							break;
						}
					}

					if(freeRegenCount == 0)
					{
						for(int k = 0; k < sStartWaveInfo.m_lstRegen.Count; k++)
							usedRegens[k] = false;

						for(int k = 0; k < sStartWaveInfo.m_lstRegen.Count; k++)
						{
							if(usedRegens[k] == false)
								freeRegenCount++;
							
							if(randomMapRegenId == freeRegenCount - 1)
							{
								usedRegens[k] = true;
								if(!string.IsNullOrEmpty(m_sActMapMoveID))
									lstMapRegen = cMapManager.GetlstMapRegen(m_sActMapMoveID, null);
								else
									lstMapRegen = cMapManager.GetlstMapRegen(sStartWaveInfo.m_lstRegen[k], null);

								break;
							}
						}
					}

					if(lstMapRegen == null)
					{
						CDefine.DebugLogError("lstMapRegen null: " + randomMapRegenId);
						break;
					}

					CUnitManager cUnitManager = (CUnitManager)cGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
					float regenPower = 0.0f; 

					// For 4 slots regenPower is 1, 91, 181 and 271. The +1 keeps slot 0 nonzero,
					// unlike the 0 used when m_bySpin is not 1.
					if(sStartWaveInfo.m_bySpin == 1) // 원꼴로 펼쳐서 생성
					{
						regenPower = (360f * ((float)i / (float)sStartWaveInfo.m_byRegenCount)) + 1; 
					}

					cUnitManager.ReserveCreateMonster(m_iIndex, i, sCardInfo.Card_index, lstMapRegen[0].regenId , regenPower);
				}
			}
			else
			{
				// A limited wave count ends the action once all its waves have spawned; with a
				// count of 0, isEnd is never set here.
				if(0 < sStartWaveInfo.m_wWaveCount)
				{
					isEnd = true;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Records the unit created for a slot and ignores indexes past the array. unitIds exists only
	/// once the first wave has been armed.
	/// </summary>
	public void SetSaveUnit(int unitId, byte index)
	{
		if (index < unitIds.Length)
			unitIds[index] = unitId;
	}

	/// <summary>
	/// deadCount is added to, not reset. Returns false when slot 0 holds no unit or the wave is
	/// unknown; otherwise true only if every slot's unit is missing or dead. Example: 3 slots with
	/// one alive add 2 to deadCount and return false.
	/// </summary>
	public bool CheckMonsterAllDead(CGameMain cGameMain, ref int deadCount) 
	{
		if (unitIds == null || unitIds.Length == 0)
			return false;

		if (unitIds[0] == 0) 
			return false;

		CMapManager cMapManager = (CMapManager)cGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		if(!cMapManager.mvWaveInfo.ContainsKey(waveId))
			return false;

		stWaveInfo sStartWaveInfo = cMapManager.mvWaveInfo[waveId];
		if (sStartWaveInfo.m_byRegenCount == 0)
			return false;
			
		CUnitManager cUnitManager = (CUnitManager)cGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit cUnit = null;
		bool isAlive = false;

		for(ushort i = 0; i < sStartWaveInfo.m_byRegenCount; i++)
		{
			cUnit = cUnitManager.GetUnit(unitIds[i]);
			if (cUnit != null && cUnit.die == false) 
				isAlive = true; 
			else
				deadCount ++;
		}

		if (isAlive)
			return false;

		return true;
	}
}

public class CMapActWaveStop : CMapAction 
{
	private int				waveId;
	public List<int>		m_listStopIdx = new List<int>();

	public CMapActWaveStop(int nWaveID)
	{
		actionType	 = e_Action.waveStop;
		waveId		 = nWaveID;
	}

	public override void Clear()
	{
		isStarted		 = false;
		startTime		 = 0f;
		isEnd			 = false;
		isRunning		 = false;
	}

	public override void Action(CGameMain cGameMain)
	{
		CMapManager cMapManager = (CMapManager)cGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);

		if(!isStarted)
		{
			isStarted	 = true;
			startTime	 = cGameMain.GameTime();

			// Linked waveStop actions run once on the first call, while
			// CMapManager.WaveStop(waveId) runs on every call.
			for(int i = 0; i < m_listStopIdx.Count; i++)
			{
				CMapAction cMapAction = cMapManager.GetMapAction(m_listStopIdx[i]);

				if(cMapAction.m_eAction == e_Action.waveStop)
					cMapAction.Action(cGameMain);
			}
		}

		cMapManager.WaveStop(waveId);
	}
}

public class CMapActSkillMonster : CMapAction
{
	private List<int>			 monsterCards;
	private List<int>			 monsterSkills;

	public CMapActSkillMonster(List<int> lstMonsterCard, List<int> lstMonsterSkill) 
	{
		actionType		 = e_Action.skillMonster;
		monsterCards	 = lstMonsterCard;
		monsterSkills	 = lstMonsterSkill;
	}

	public override void Clear()
	{
		isStarted		 = false;
		startTime		 = 0f;
		isEnd			 = false;
		isRunning		 = false;
	}

	public override void Action(CGameMain cGameMain)
	{
		if(!isStarted)
		{
			isStarted		= true;
			startTime		= cGameMain.GameTime();
		}

		CAIManager cAIManager = (CAIManager)cGameMain.Manager(CManager.EManagerID.MI_AI_MANAGER);

		CUnitManager cUnitManager = (CUnitManager)cGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit cUnit = null;
		for(int i = 0; i < cUnitManager.UnitList.Count; i++)
		{
			cUnit = cUnitManager.UnitList[i];
			if(cUnit == null)
				continue;
			if(cUnit.UnitType == CUnit.e_UnitType.user)
				continue;
			if(cUnit.MonsterUnit == null)
				continue;
			if(cUnit.die == true)
				continue;

			for(int j = 0; j < monsterCards.Count; j++)
			{
				// A card id of 0 matches every monster. Skills are created once per matching
				// entry, so a monster matched by both its own id and 0 gets each skill twice.
				if(cUnit.MonsterUnit.monsterCardInfo.Card_index == monsterCards[j] || monsterCards[j] == 0)
				{
					for(int k = 0; k < monsterSkills.Count; k++)
						cAIManager.CreateMonsterSkill(cUnit, monsterSkills[k], true, true, false, false);
				}
			}
		}
	}
} 

public class CMapActPVPResult : CMapAction 
{ 
	public CMapActPVPResult()
	{
		actionType = e_Action.pvpResult;
	}

	public override void Clear()
	{
		isStarted		 = false;
		startTime		 = 0f;
		isEnd			 = false;
		isRunning		 = false;
	} 

	public override void Action(CGameMain cGameMain)
	{
		if(!isStarted)
		{
			isStarted		 = true;
			startTime		 = cGameMain.GameTime();
		}

		CSingleton<CClient>.Instance.m_Game.IsResultTag = true;

		CUnitManager cUnitManager = (CUnitManager)cGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit cUnit_My = cUnitManager.GetUserUnit();
		CUnit cUnit_Other = cUnitManager.GetOtherUserUnit(CSingleton<CClient>.Instance.eUser.nHashCode);
		// Without an opponent the stage is a success; otherwise the higher HP percentage wins, and
		// equal percentages set neither flag.
		if(cUnit_Other == null)
		{
			CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage = true;
		}
		else
		{
			float my_hpPercent = CDefine.CalPercent(cUnit_My.UnitInfo.fMaxHP, cUnit_My.UnitInfo.fHp);
			float other_hpPercent = CDefine.CalPercent(cUnit_Other.UnitInfo.fMaxHP, cUnit_Other.UnitInfo.fHp);

			if(my_hpPercent > other_hpPercent)
				CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage = true;
			else if(my_hpPercent < other_hpPercent)
				CSingleton<CClient>.Instance.m_Game.m_bIsFailStage = true;
		}

		CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
		CSingleton<CState>.Instance.AddEventStateChangeTime(1f, true);
	}
}
