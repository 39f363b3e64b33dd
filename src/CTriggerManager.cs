/*
 * Keeps a list of timed CTrigger objects and runs them each frame. A trigger waits until its start
 * time, gets Start once, then Update every frame until its end time passes, when it is removed and
 * OnDestroy is called. Other callers find triggers by exact runtime type and either the id (int
 * overloads) or the entity id (short overloads). They can check, remove, delay or re-time them.
 * Passing a short argument selects the entity-id overload.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CTriggerManager : CManager
{
    /// <summary>
    /// Created in the constructor and set to null in OnDestroy, so no method may be called after
    /// OnDestroy.
    /// </summary>
    private List<CTrigger> m_TriggerList = null;
    private int m_iSceneId = 0;

    public CTriggerManager(EManagerID eManagerID, float fDepth) : base(eManagerID, fDepth)
	{
        m_TriggerList = new List<CTrigger>();
	}

    public override void OnDestroy()
    {
        ClearTrigger();

        m_TriggerList = null;
    }

    /// <summary>
    /// Empties the list without calling OnDestroy on any trigger, unlike the RemoveTrigger methods.
    /// </summary>
    public void ClearTrigger()
    {
        int i = 0;
        int iMax = m_TriggerList.Count;
        for (i = 0; i < iMax; ++i)
            m_TriggerList[i] = null;
        m_TriggerList.Clear();
    }

    public override void Init()
    {

    }

    /// <summary>
    /// Waits one frame, then tells the game main manager that this manager has finished loading.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        yield return null;
        CGameMain manager = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
        manager.AddManagerLoadComplete();
    }

    /// <summary>
    /// The index only moves forward when nothing was removed, because removal shifts the next
    /// trigger into slot i. For example, with start 5 and end 8, the first frame after 5 runs Start
    /// and then Update. The first frame after 8 runs a last Update, then removes the trigger and
    /// calls OnDestroy.
    /// </summary>
    public override void Update()
    {
        CTrigger trigger = null;

        int i = 0;
        while( i < m_TriggerList.Count)
        {
            trigger = m_TriggerList[i];
                        
            // Both comparisons are strict, so a trigger does nothing in a frame whose Time.time
            // equals its start time.
            if( trigger.m_fStartTime < Time.time)
            {
                if(trigger.m_bStarted == false)
                {
                    trigger.Start();
                    trigger.m_bStarted = true;
                }

                trigger.Update();

                if( trigger.m_fEndTime < Time.time)
                {                   
		            m_TriggerList.Remove(trigger);
                    trigger.OnDestroy();
                    trigger = null;
                }
                else
                    ++i;
            }
			else
				++i;
        }
    }

    /// <summary>
    /// Stamps the manager's scene id onto the trigger before queuing it; it does not run until the
    /// next Update.
    /// </summary>
    public void CreateTrigger( CTrigger trigger)
    {
        trigger.m_iSceneID = m_iSceneId;

        m_TriggerList.Add(trigger);
    }

    /// <summary>
    /// Exact type match only: a subclass of type does not count. Compares m_iID.
    /// </summary>
    public bool IsExistTrigger(int iId, Type type)
    {
        bool bExist = false;

        int i = 0;
        int iMax = m_TriggerList.Count;
        for (i = 0; i < iMax; ++i)
        {
            if (m_TriggerList[i].GetType() == type && m_TriggerList[i].m_iID == iId)
            {
                bExist = true;
                break;
            }
        }

        return bExist;
    }

    /// <summary>
    /// Same search as above, but compares m_iEntityID.
    /// </summary>
    public bool IsExistTrigger(short iId, Type type)
    {
        bool bExist = false;

        int i = 0;
        int iMax = m_TriggerList.Count;
        for (i = 0; i < iMax; ++i)
        {
            if (m_TriggerList[i].GetType() == type && m_TriggerList[i].m_iEntityID == iId)
            {
                bExist = true;
                break;
            }
        }

        return bExist;
    }

    /// <summary>
    /// True only if a trigger of exactly CTriggerMove with this id also reports IsStop.
    /// </summary>
    public bool IsExistTriggerStopMove(int iId)
    {
        bool bExist = false;

        int i = 0;
        int iMax = m_TriggerList.Count;
        for (i = 0; i < iMax; ++i)
        {
            if (m_TriggerList[i].GetType() == typeof(CTriggerMove) 
                && m_TriggerList[i].m_iID == iId)
            {
                CTriggerMove oMoveTrigger = (CTriggerMove)m_TriggerList[i];
                if (oMoveTrigger.IsStop())
                {
                    bExist = true;
                    break;
                }
            }
        }

        return bExist;
    }

    public bool IsExistTriggerStopMove(short iId)
    {
        bool bExist = false;

        int i = 0;
        int iMax = m_TriggerList.Count;
        for (i = 0; i < iMax; ++i)
        {
            if (m_TriggerList[i].GetType() == typeof(CTriggerMove)
                && m_TriggerList[i].m_iEntityID == iId)
            {
                CTriggerMove oMoveTrigger = (CTriggerMove)m_TriggerList[i];
                if (oMoveTrigger.IsStop())
                {
                    bExist = true;
                    break;
                }
            }
        }

        return bExist;
    }

    /// <summary>
    /// Restarts the first match from now and keeps its length. For example, start 10 and end 15
    /// called at time 20 become 20 and 25. Its started flag stays set, so Start does not run again.
    /// </summary>
    public void ResetTimeTrigger(int iId, Type type)
    {
        int i = 0;
        int iMax = m_TriggerList.Count;
        for(i=0; i< iMax; ++i)
        {
            if (m_TriggerList[i].GetType() == type && m_TriggerList[i].m_iID == iId)
            {
                float fRestTime = m_TriggerList[i].m_fEndTime - m_TriggerList[i].m_fStartTime;

                m_TriggerList[i].m_fStartTime = Time.time;
                m_TriggerList[i].m_fEndTime = Time.time + fRestTime;

                break;
            }
        }
    }

    /// <summary>
    /// For each rotation trigger with this id, copies its action kind into the shared CDefine
    /// field, whether or not it matches. A trigger whose kind equals sActionKind gets one Update,
    /// then OnDestroy, and is removed.
    /// </summary>
    public void RunByCTriggerImmediateRotation(int iId, string sActionKind)
    {
        CTrigger trigger = null;

        int i = 0;
        while (i < m_TriggerList.Count)
        {
            trigger = m_TriggerList[i];

            if (trigger.GetType() == typeof(CTriggerImmediateRotation))
            {
                if (((CTriggerImmediateRotation)trigger).m_iID == iId)
                {
                    CDefine.m_sQuestCharacterActionKind = ((CTriggerImmediateRotation)trigger).m_sActionKind;
                    if (CDefine.m_sQuestCharacterActionKind == sActionKind)
                    {
                        trigger.Update();

                        trigger.OnDestroy();
                        m_TriggerList.RemoveAt(i);
                        trigger = null;
                    }
                    else
                        ++i;
                }
                else
                    ++i;
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// Removes every trigger of exactly this type, calling OnDestroy on each; i stays put after
    /// RemoveAt.
    /// </summary>
    public void RemoveTrigger(Type type)
    {
        CTrigger trigger = null;

        int i = 0;
        while (i < m_TriggerList.Count)
        {
            trigger = m_TriggerList[i];

            if (trigger.GetType() == type)
            {
                trigger.OnDestroy();
                m_TriggerList.RemoveAt(i);                
                trigger = null;
            }
            else
            {
                ++i;                
            }
        }
    }

    /// <summary>
    /// Removes every trigger whose m_iID matches, of any type.
    /// </summary>
    public void RemoveTrigger(int iId)
    {
        CTrigger trigger = null;

        int i = 0;
        while (i < m_TriggerList.Count)
        {
            trigger = m_TriggerList[i];

            if (trigger.m_iID == iId)
            {
                trigger.OnDestroy();
                m_TriggerList.RemoveAt(i);
                trigger = null;
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// Removes every trigger whose m_iEntityID matches, of any type.
    /// </summary>
    public void RemoveTrigger(short iId)
    {
        CTrigger trigger = null;

        int i = 0;
        while (i < m_TriggerList.Count)
        {
            trigger = m_TriggerList[i];

            if (trigger.m_iEntityID == iId)
            {
                trigger.OnDestroy();
                m_TriggerList.RemoveAt(i);
                trigger = null;
            }
            else
            {
                ++i;
            }
        }
    }

    public void RemoveTrigger(int iId, Type type)
    {
        CTrigger trigger = null;

        int i = 0;
        while (i < m_TriggerList.Count)
        {
            trigger = m_TriggerList[i];

            if (trigger.GetType() == type && trigger.m_iID == iId)
            {
                trigger.OnDestroy();
                m_TriggerList.RemoveAt(i);
                trigger = null;
            }
            else
            {
                ++i;                
            }
        }
    }

    public void RemoveTrigger(short iId, Type type)
    {
        CTrigger trigger = null;

        int i = 0;
        while (i < m_TriggerList.Count)
        {
            trigger = m_TriggerList[i];

            if (trigger.GetType() == type && trigger.m_iEntityID == iId)
            {
                trigger.OnDestroy();
                m_TriggerList.RemoveAt(i);
                trigger = null;
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// Pushes back only the first matching trigger that has not started yet; null slots are
    /// skipped. For example, start 10 and end 15 with 3 seconds become 13 and 18.
    /// </summary>
    public void DelayTriggerBeforeStartDelay(int iId, Type type, float fSeconds)
    {
        CTrigger trigger = null;

        int i = 0;
        int iMax = m_TriggerList.Count;
        for (i = 0; i < iMax; ++i)
        {
            trigger = m_TriggerList[i];
            if (trigger == null)
                continue;

            if (trigger.GetType() == type && trigger.m_iID == iId && trigger.m_bStarted == false)
            {
                trigger.m_fStartTime += fSeconds;
                trigger.m_fEndTime += fSeconds;

                break;
            }
        }
    }

    /// <summary>
    /// Shifts the first match even if it has already started. Update skips it until the new start
    /// time passes, and Start is not called again.
    /// </summary>
    public void DelayTrigger(int iId, Type type, float fSeconds)
    {
        CTrigger trigger = null;

        int i = 0;
        int iMax = m_TriggerList.Count;
        for (i = 0; i < iMax; ++i)
        {
            trigger = m_TriggerList[i];

            if (trigger.GetType() == type && trigger.m_iID == iId)
            {
                trigger.m_fStartTime += fSeconds;
                trigger.m_fEndTime += fSeconds;

                break;
            }
        }
    }

    /// <summary>
    /// Same as above, matching on m_iEntityID.
    /// </summary>
    public void DelayTrigger(short iId, Type type, float fSeconds)
    {
        CTrigger trigger = null;

        int i = 0;
        int iMax = m_TriggerList.Count;
        for (i = 0; i < iMax; ++i)
        {
            trigger = m_TriggerList[i];

            if (trigger.GetType() == type && trigger.m_iEntityID == iId)
            {
                trigger.m_fStartTime += fSeconds;
                trigger.m_fEndTime += fSeconds;

                break;
            }
        }
    }

    /// <summary>
    /// Shifts every trigger except those whose exact type is in exceptionTypes; a null list delays
    /// them all.
    /// </summary>
    public void DelayTriggerAll(float fSeconds, List<Type> exceptionTypes = null)
    {
        CTrigger trigger = null;

        int i = 0;
        int iMax = m_TriggerList.Count;
        for (i = 0; i < iMax; ++i)
        {
            trigger = m_TriggerList[i];

            bool bDelay = true;
            if (exceptionTypes != null)
            {
                foreach(Type type in exceptionTypes)
                {
                    if (trigger.GetType() == type)
                    {
                        bDelay = false;
                        break;
                    }
                }
            }

            if (bDelay)
            {
                trigger.m_fStartTime += fSeconds;
                trigger.m_fEndTime += fSeconds;
            }
        }
    }
}
