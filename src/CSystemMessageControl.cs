/*
 * Queues system messages per E_SYS_MESSAGE kind and runs them each frame: Add wraps text in a
 * CSystemMessage with a unique number, and Update walks the groups, showing new messages, pushing
 * older ones aside, ticking them and dropping finished ones. It also announces an upcoming server
 * check at a countdown rhythm once SetServerCheckTime arms it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSystemMessageControl : CControl
{
	/// <summary>
	/// A struct, but messageList is a reference, so adding to
	/// dicServerMessageGroup[type].messageList changes the stored list without writing the struct
	/// back.
	/// </summary>
	public struct stSystemMessageGroup
	{
		public E_SYS_MESSAGE eType;
		public float process_time_;
		public List<CSystemMessage> messageList;
	}

	/// <summary>
	/// Incremented on every Add and never reset, giving each message a distinct UI name suffix.
	/// </summary>
	public int uniqueInstanceNumber;

	// system message displaying variable section
	private Dictionary<E_SYS_MESSAGE, stSystemMessageGroup> dicServerMessageGroup = new Dictionary<E_SYS_MESSAGE, stSystemMessageGroup>();
	private bool pauseDisplayMessage;
	private bool isServerCheckTime;
	private DateTime serverCheckTime = new DateTime();
	/// <summary>
	/// Starts at float.MinValue so the first countdown check always passes its interval test.
	/// </summary>
	private float checkTime = float.MinValue;
	
	public CSystemMessageControl(EControlID id, float delay)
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
		while( GetLoadFromFileComplete() == false )
		{
			TryLoadFromFile();
			LoadFromFileComplete();
		}
		yield break;
	}

	public override void Update()
	{
		if( pauseDisplayMessage == true )
			return;

		// Only enum values 0 to 3 are visited.
		for( int i=0; i<4; ++i )
		{
			if( dicServerMessageGroup.ContainsKey((E_SYS_MESSAGE)i) == false )
				continue;

			if( dicServerMessageGroup[(E_SYS_MESSAGE)i].messageList.Count == 0 )
				continue;

			// Display & remove messages
			InitMessage((E_SYS_MESSAGE)i);
		}

		UpdateCheckServerTime();
	}

	private void UpdateCheckServerTime()
	{
		if( isServerCheckTime == false )
			return;

		// Seconds remaining, truncated; a past target gives zero or less and nothing is announced.
		long diff = serverCheckTime.Ticks - System.DateTime.Now.Ticks;

		TimeSpan t = new TimeSpan(diff);
		int sec = (int)t.TotalSeconds;

		if( (int)(60) <= sec )
		{
			// Example: 300 s left gives one message with 5 minutes; the modulo test holds for a
			// whole second because sec is truncated.
			if( checkTime + 60f < Time.time && sec % 60 == 0 )
			{
				checkTime = Time.time;
				Add(E_SYS_MESSAGE.dropitem, 5f, "#y" + sec/60 + "#w분 뒤 #y서버 점검#w이 있을 예정입니다."); 
			}
		}
		else if( (int)(10) <= sec )
		{
			if( checkTime + 10f < Time.time && sec % 10 == 0 )
			{
				checkTime = Time.time;
				Add(E_SYS_MESSAGE.dropitem, 5f, "#m" + sec + "#w초 뒤 #y서버 점검#w이 있을 예정입니다."); 
			}
		}
		else if( (int)(1) <= sec )
		{
			if( checkTime + 1f < Time.time )
			{
				checkTime = Time.time;
				Add(E_SYS_MESSAGE.dropitem, 5f, "#r" + sec + "#w초 뒤 #y서버 점검#w이 있을 예정입니다."); 
			}
		}
		else
		{

		}
	}

	public void Add(E_SYS_MESSAGE type, float ltime, string content)
	{
		CSystemMessage message = new CSystemMessage();
		message.content = content;
		message.lifeTime = ltime;
		message.eType = type;
		message.messageNumber = uniqueInstanceNumber;
		message.parentUI = pParent;

		if( dicServerMessageGroup.ContainsKey(type) == false )
		{
			stSystemMessageGroup messageGroup = new stSystemMessageGroup();
			messageGroup.eType = type;
			messageGroup.process_time_ = 0;
			messageGroup.messageList = new List<CSystemMessage>();
			messageGroup.messageList.Add(message);
			dicServerMessageGroup.Add(type, messageGroup);
		}
		else
		{
			dicServerMessageGroup[type].messageList.Add(message);
		}

		uniqueInstanceNumber ++;
	}

	// clear current notice
	public void Clear(E_SYS_MESSAGE type)
	{
		pauseDisplayMessage = true;
		if( dicServerMessageGroup.ContainsKey(type) == true )
		{
			dicServerMessageGroup[type].messageList.Clear();
		}
		pauseDisplayMessage = false;
	}

	public void Clear()
	{
		pauseDisplayMessage = true;
		foreach (E_SYS_MESSAGE type in dicServerMessageGroup.Keys)
		{
			if( dicServerMessageGroup.ContainsKey(type) == true )
			{
				dicServerMessageGroup[type].messageList.Clear();
			}
		}
		pauseDisplayMessage = false;
	}

	private void InitMessage(E_SYS_MESSAGE e)
	{
		int i = 0;
		while( i < dicServerMessageGroup[e].messageList.Count )
		{
			// Remove message
			// 컨트롤 딜레이, 메니저 업데이트 딜레이, UI처리 딜레이가 있으므로, 
			// TOP페이드 처리 과정을 살짝 늦춰주어
			// 실제 보여질 때 이상이 생기지 않도록 한다.
			if( dicServerMessageGroup[e].messageList[i].isRemove == true )
			{
				// Removed entries are dropped one second after removeTime, and i is not advanced
				// because the list shifted down.
				if( Time.time - dicServerMessageGroup[e].messageList[i].removeTime > 1f )
				{
					dicServerMessageGroup[e].messageList[i].OnDestroy();
					dicServerMessageGroup[e].messageList.RemoveAt(i);
					continue;
				}
			}

			// Display messages
			if( dicServerMessageGroup[e].messageList[i].process_time_ == 0f)
			{
				// A new entry first shifts every earlier one in the group; with [A shown, B new],
				// A.UpMessage runs, then B.DisplayMessage.
				for(int j=0; j<i; ++j)
				{
					dicServerMessageGroup[e].messageList[j].UpMessage();
				}
				dicServerMessageGroup[e].messageList[i].DisplayMessage();
			}

			dicServerMessageGroup[e].messageList[i].Update();

			i ++;
		}
	}

	public void SetServerCheckTime(bool isTime, double second)
	{
		isServerCheckTime = isTime;
		// The target is now plus the given seconds; passing false for isTime stops announcements.
		serverCheckTime = System.DateTime.Now;
		serverCheckTime = serverCheckTime.AddSeconds(second);
	}
}
