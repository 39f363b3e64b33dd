/*
 * Drives a one-time tutorial sequence read from the "tutorial" table. CheckTutorialEvent picks the
 * first uncompleted entry whose scene and child UI match the parent, and ActiveTutorialEvent
 * either shows its prefab at once or sets checkEvent so Update waits for a gameplay condition.
 * NextTutorialEvent ends the current entry, which removes the prefab, restores time scale, records
 * completion in the user's listTutorial, saves, and checks for the next entry. loadTutorialNumber,
 * checkEvent and preTutorialTime carry the active entry between these calls.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Cryptography;

public class CTutorialControl : CControl
{
	private Dictionary<int, stTutorial> dicTutorial = new Dictionary<int, stTutorial>();
	/// <summary>
	/// Index of the tutorial entry last activated; EndTutorialEvent and LoadTutorialPrefab read its
	/// row.
	/// </summary>
	private int loadTutorialNumber;
	private float preTutorialTime;
	/// <summary>
	/// Condition Update is waiting for; none means nothing is polled.
	/// </summary>
	private eTutorialEvent checkEvent;

	public CTutorialControl(EControlID id, float delay)
		: base( id, delay )
	{


	}

	public override void OnDestroy()
	{

	}

	public override void Init()
	{
	}

	public override IEnumerator LoadFromFile()
	{
		return LoadStreamingTable("tutorial", LoadTutorialTable);
	}

	private void LoadTutorialTable(XmlDocument document)
	{
		XmlElement root = document.DocumentElement;
		XmlNodeList childListLv1 = root.ChildNodes;	
		for(int i=0; i<childListLv1.Count; ++i)
        {
			XmlNodeList childListLv2;
            XmlAttributeCollection atts;
			string tmpStr;
			int tmpInt;

            switch(childListLv1[i].Name)
            {
                case "tutorial":

			    	childListLv2 = childListLv1[i].ChildNodes;
					
					// Rows without an index are skipped; a repeated index makes Dictionary.Add
					// throw, and a non-numeric number field makes int.Parse throw.
					for(tmpInt=0; tmpInt<childListLv2.Count; ++tmpInt)
					{
						atts = childListLv2[tmpInt].Attributes;

						tmpStr = "index";
						if(atts[tmpStr] == null || atts[tmpStr].Value == string.Empty)
							continue;

						stTutorial tutorial = new stTutorial();

						tmpStr = "index";
						if(atts[tmpStr] != null && atts[tmpStr].Value != string.Empty)		
							tutorial.index = int.Parse(atts[tmpStr].Value);	
						tmpStr = "scene";
						if(atts[tmpStr] != null && atts[tmpStr].Value != string.Empty)		
							tutorial.scene = atts[tmpStr].Value;
						tmpStr = "child";
						if(atts[tmpStr] != null && atts[tmpStr].Value != string.Empty)		
							tutorial.child = (CChildUI.EChildID)(int.Parse(atts[tmpStr].Value));
						tmpStr = "prefab";
						if(atts[tmpStr] != null && atts[tmpStr].Value != string.Empty)		
							tutorial.prefab = atts[tmpStr].Value;
						tmpStr = "lines";
						if(atts[tmpStr] != null && atts[tmpStr].Value != string.Empty)		
							tutorial.lines = int.Parse(atts[tmpStr].Value);
						tmpStr = "event";
						if(atts[tmpStr] != null && atts[tmpStr].Value != string.Empty)		
							tutorial.eevent = (eTutorialEvent)(int.Parse(atts[tmpStr].Value));
						tmpStr = "root";
						if(atts[tmpStr] != null && atts[tmpStr].Value != string.Empty)		
							tutorial.root = atts[tmpStr].Value;
						tmpStr = "button";
						if(atts[tmpStr] != null && atts[tmpStr].Value != string.Empty)		
							tutorial.button = atts[tmpStr].Value;

						dicTutorial.Add(tutorial.index, tutorial);
					}
               	    break;
               	default:
					break;
            }
		}

		document.RemoveAll();
		document = null;
	}

	public override void Update()
	{
		switch(checkEvent)
		{
			case eTutorialEvent.explain_skill:
			{
				CUnitManager pUnitMgr;
				pUnitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
				if (pUnitMgr == null)
					return;
				// The first equipped skill whose gauge is full clears checkEvent before showing
				// the prefab, so this fires once.
				for (byte i = 0; i < pUnitMgr.GetUserUnit().PlayerUnit.m_listEquipSkill.Count; ++i)
				{
					CPlayerInfo.cEquipSkill skill = pUnitMgr.GetUserUnit().PlayerUnit.m_listEquipSkill[i];
					if (skill != null && skill.m_fGauge_Max <= skill.m_fGauge_Current)
					{
						checkEvent = eTutorialEvent.none;
						proc_explain_skill();
						break;
					}
				}
				break;
			}
			case eTutorialEvent.explain_evade:
			{
				CUnitManager pUnitMgr;
				pUnitMgr = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
				if (pUnitMgr == null)
					return;
				if (pUnitMgr.GetUserUnit() == null)
					return; 
				CPlayerInfo pInfo = pUnitMgr.GetUserUnit().PlayerUnit;
				if (pInfo == null)
					return;
				// Fires once the two roll counts differ, showing the prefab after a 0.2 s wait.
				if (pInfo.rollMaxCount != pInfo.elapsedRollCount)
				{
					checkEvent = eTutorialEvent.none;

					pParent.StartCoroutine(proc_explain_evade(0.2f));
				}
				break;
			}
		}
	}

	// Check tutorial event
	public void CheckTutorialEvent()
	{
		checkEvent = eTutorialEvent.none;

		// Returns when the count of completed indices equals the number of table entries.
		if (dicTutorial.Count == CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial.Count)
			return;

		foreach (int index in dicTutorial.Keys)
		{
			if( pParent.lastExecutivedSceneList.Contains(dicTutorial[index].scene) == false)
				continue;

			// A child value of 0 means the entry has no child UI requirement.
			if(dicTutorial[index].child != 0 && pParent.GetChildUI(dicTutorial[index].child) == false)
				continue;

			bool bHas = false;
			for(int i=0; i<CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial.Count; ++i)
			{
				if(CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial[i] == index)
				{
					bHas = true;
					break;
				}
			}
			
			if(!bHas)
			{
				// Only the first matching uncompleted entry in dictionary enumeration is started.
				ActiveTutorialEvent(index);

				break;
			}
		}
	}

	public void NextTutorialEvent()
	{
		// 보안처리를 한다
		if( CSingleton<CClock>.Instance.ProcessTime() - preTutorialTime <= 1f )
			return;

		EndTutorialEvent();
	}

	private void EndTutorialEvent()
	{
		// Remove
		if( !string.IsNullOrEmpty(dicTutorial[loadTutorialNumber].prefab) )
		{
			// The clone name is the last path segment plus "(Clone)"; "Prefabs/UI/tut_a" gives
			// "tut_a(Clone)".
			string[] pre_path = dicTutorial[loadTutorialNumber].prefab.Split(new char[] {'/'} );
			string prefabName = pre_path[pre_path.Length - 1] + "(Clone)";

			if( pParent.GetUI(prefabName) )
				pParent.RemoveDynamicUI(prefabName);
		}

		if( dicTutorial[loadTutorialNumber].eevent == eTutorialEvent.explain_move ||
		    dicTutorial[loadTutorialNumber].eevent == eTutorialEvent.explain_skill ||
		    dicTutorial[loadTutorialNumber].eevent == eTutorialEvent.explain_evade )
		{
			// Undoes the zero time scale set when these events were shown.
			Time.timeScale = 1f;
		}

		// 튜토리얼 이벤트의 마지막 후
		SaveTutorialEvent();
		// May start another entry and reassign loadTutorialNumber, so the following test reads
		// that new entry's event, or the finished one if none started.
		CheckTutorialEvent();

		if( dicTutorial[loadTutorialNumber].eevent == eTutorialEvent.explain_start &&
		    CSingletonMono<CMainUI>.Instance != null )
		{
			CSingletonMono<CMainUI>.Instance.ShowAttentionPanel();
		}
	}

	public bool CheckDoneTutorial(eTutorialEvent eEvent)
	{
		foreach (int index in dicTutorial.Keys)
		{
			if(dicTutorial.ContainsKey(index))
			{
				stTutorial tutorial = dicTutorial[index];

				// Only the first entry with this event is checked; later entries sharing it are
				// ignored.
				if (tutorial.eevent == eEvent)
				{
					for(int i=0; i<CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial.Count; ++i)
					{
						if(CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial[i] == index)
						{
							return true;
						}
					}
					break;
				}
			}
		}

		return false;
	}

	[DebuggerHidden]
	private IEnumerator RemoveTutorialPrefab(float f, string prefabName) 
	{ 
		// Removes the named UI object after waiting f seconds.
		yield return new WaitForSeconds(f);
		pParent.RemoveDynamicUI(prefabName);
	}

	private void SaveTutorialEvent()
	{
		checkEvent = eTutorialEvent.none;

		bool hasIt = false;
		for(int i=0; i<CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial.Count; ++i)
		{
			if(CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial[i] == loadTutorialNumber)
			{
				hasIt = true;
				break;
			}
		}

		// Saves only when the index is new, so repeated calls do not save again.
		if (!hasIt)
		{
			CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial.Add(loadTutorialNumber);
			CSingleton<CFileControl>.Instance.SaveFile(false, false);
		}
	}

	private void ActiveTutorialEvent(int number)
	{
		loadTutorialNumber = number;

		switch(dicTutorial[number].eevent)
		{
			case eTutorialEvent.explain_main:
			{
				LoadTutorialPrefab();
				break;
			}
			case eTutorialEvent.explain_start:
			{
				LoadTutorialPrefab();
				break;
			}
			case eTutorialEvent.explain_shop:
			{
				// If the gold condition fails nothing is shown, though loadTutorialNumber already
				// points at this entry.
				if (CSingleton<CClient>.Instance.eUser.eUserInfo.nPaidGold > 50)
				{
					LoadTutorialPrefab();
				}
				break;
			}
			case eTutorialEvent.explain_move:
			{
				LoadTutorialPrefab();
				Time.timeScale = 0f;
				break;
			}
			case eTutorialEvent.explain_skill:
			{
				checkEvent = eTutorialEvent.explain_skill;
				break;
			}
			case eTutorialEvent.explain_evade:
			{
				checkEvent = eTutorialEvent.explain_evade;
				break;
			}
		}

		// A start entry counts as completed as soon as it is activated.
		if(dicTutorial[number].eevent == eTutorialEvent.explain_start)
			SaveTutorialEvent();
	}

	private void LoadTutorialPrefab()
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load( dicTutorial[loadTutorialNumber].prefab ));
		pParent.AddDynamicUI(obj.transform, dicTutorial[loadTutorialNumber].root, string.Empty);

		if(!string.IsNullOrEmpty(dicTutorial[loadTutorialNumber].button))
		{
			// Clicks on the named button are routed to the parent's "tutorial_touch" function.
			pParent.EditButtonLinkScript(dicTutorial[loadTutorialNumber].button, pParent, UIButtonMessage.Trigger.OnClick);
			pParent.EditButtonLinkFunction(dicTutorial[loadTutorialNumber].button, "tutorial_touch", UIButtonMessage.Trigger.OnClick);
		}
		
		// Start of the one-second window NextTutorialEvent enforces.
		preTutorialTime = CSingleton<CClock>.Instance.ProcessTime();
	}

	private void proc_explain_skill()
	{
		LoadTutorialPrefab();
		Time.timeScale = 0f;
	}

	[DebuggerHidden]
	private IEnumerator proc_explain_evade(float wait) 
	{
		yield return new WaitForSeconds(wait);

		LoadTutorialPrefab();
		Time.timeScale = 0f;
	}

	private CManager Manager(CManager.EManagerID managerID)
	{
		// Returns null outside gameplay, which makes Update return early for the polled events.
		if (CSingletonMono<CGamePlay>.Instance == null)
			return null;

		return CSingletonMono<CGamePlay>.Instance.Manager(managerID);
	}
}
