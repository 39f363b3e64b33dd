/*
 * Shows timed on-screen system messages of four kinds and takes them away again, each message
 * driving its own UI object through the parent CUI. DisplayMessage creates the object and stamps
 * process_time_, and Update, called every frame, starts removal once lifeTime has passed.
 * UpMessage shifts an already shown message by 17 units when a newer one in the same group
 * appears. Object names are built from the clone name plus messageNumber for the item kinds, or a
 * fixed "0" suffix for notification and quest messages, so at most one of each of those two can
 * exist at once.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class CSystemMessage 
{
	/// <summary>
	/// Set once when removal starts and never cleared; the owning control drops the message one
	/// second after removeTime.
	/// </summary>
	public bool		   isRemove;
	public string      content;              // 출력할 문장
	public float	   lifeTime;
	/// <summary>
	/// Stays 0 until DisplayMessage runs; the control treats 0 as "not yet shown".
	/// </summary>
	public float	   process_time_;             // 출력할 시간 (초)
	/// <summary>
	/// Only the dropitem and getItem branches set this, so for notification and questitem it stays
	/// 0 and the control drops them as soon as Time.time exceeds one second.
	/// </summary>
	public float       removeTime;
	public int		   messageNumber;
	public CUI		   parentUI;
	private Vector3    tempPosition;		 // 위치 정보
	/// <summary>
	/// Target position recorded by the last UpMessage; Vector3.zero means no shift has been
	/// recorded yet.
	/// </summary>
	private Vector3	   upMessageOffset;

	public E_SYS_MESSAGE eType;

    // 클래스 생성자.
    public CSystemMessage()
    {
		tempPosition        = Vector3.zero;
		upMessageOffset		= Vector3.zero;
    }

	public void Update()
	{
		switch(eType)
		{
			case E_SYS_MESSAGE.dropitem:
			{
				// Example: shown at Time.time 10 with lifeTime 5, removal starts on the first
				// frame after 15; the coroutine removes the object at about 15.4.
				if( Time.time - process_time_ > lifeTime )
				{
					if( isRemove == false )
					{
						isRemove = true;
						removeTime = Time.time;
						parentUI.AddFadeUI("ui_item_message(Clone)" + messageNumber, 0f, 0.3f, false);
						parentUI.StartCoroutine(RemoveMessage(0.4f));
					}
				}
				// Second path in case the object is still active 0.5 s after removal began.
				if( isRemove == true && Time.time - removeTime > 0.5f && parentUI.GetActiveUI("ui_item_message(Clone)" + messageNumber) == true )
				{
					parentUI.RemoveDynamicUI("ui_item_message(Clone)" + messageNumber);
				}
				break;
			}
			case E_SYS_MESSAGE.notification:
			{
				if( Time.time - process_time_ > lifeTime )
				{
					if( isRemove == false )
					{
						isRemove = true;
						parentUI.AddMovingUI("ui_noti_message(Clone)0", 0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_TOP_CENTER, 40f, false);
						parentUI.StartCoroutine(RemoveMessage(0.5f));
					}
				}
				break;
			}
			case E_SYS_MESSAGE.questitem:
			{
				if( Time.time - process_time_ > lifeTime )
				{
					if( isRemove == false )
					{
						isRemove = true;
						parentUI.StartCoroutine(RemoveMessage(0f));
					}
				}
				break;
			}
			case E_SYS_MESSAGE.getItem:
			{
				if( Time.time - process_time_ > lifeTime )
				{
					if( isRemove == false )
					{
						isRemove = true;
						removeTime = Time.time;
						parentUI.AddFadeUI("ui_item_message2(Clone)" + messageNumber, 0f, 0.3f, false);
						parentUI.StartCoroutine(RemoveMessage(0.4f));
					}
				}
				if( isRemove == true && Time.time - removeTime > 0.5f && parentUI.GetActiveUI("ui_item_message2(Clone)" + messageNumber) == true )
				{
					parentUI.RemoveDynamicUI("ui_item_message2(Clone)" + messageNumber);
				}
				break;
			}
		}
	}

	public void OnDestroy()
	{

	}

	public void UpMessage()
	{
		switch(eType)
		{
			case E_SYS_MESSAGE.dropitem:
			{
				// If the previous shift has not reached its recorded target, the running move and
				// fade are cancelled and the object is snapped there, so shifts do not stack on a
				// half-moved position.
				if( upMessageOffset != Vector3.zero && upMessageOffset != parentUI.GetLocalPosition("ui_item_message(Clone)" + messageNumber))
				{
					parentUI.DeleteMovingUI("ui_item_message(Clone)" + messageNumber);
					parentUI.DeleteFadeUI("ui_item_message(Clone)" + messageNumber);
					parentUI.SetLocalPosition("ui_item_message(Clone)" + messageNumber, upMessageOffset);
				}

				Component component = parentUI.GetUI("ui_item_message(Clone)" + messageNumber);
				if(component != null)
				{
					Component[] allComponentsInChildren = component.GetComponentsInChildren<Component>(true);
					if (allComponentsInChildren != null) 
					{
			        	for (int j = 0; j < allComponentsInChildren.Length; j++ )
						{
							// Exact type match, so components of types derived from UILabel keep
							// their alpha.
							if( allComponentsInChildren[j].GetType() == typeof(UILabel) )
							{
								Color color = ((UILabel)allComponentsInChildren[j]).color;
								color.a = 1f;
								((UILabel)allComponentsInChildren[j]).color = color;
							}
						}
					}
				}

				parentUI.AddMovingUI("ui_item_message(Clone)" + messageNumber, 0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_BOT_CENTER, 17f, false);
				// Position is read just after the move is registered; the target stored is that
				// position minus 17 on y (plus 17 for getItem, which moves by -17).
				tempPosition = parentUI.GetLocalPosition("ui_item_message(Clone)" + messageNumber);
				upMessageOffset = tempPosition;
				upMessageOffset.y -= 17f;
				break;
			}
			case E_SYS_MESSAGE.notification:
			{
				break;
			}
			case E_SYS_MESSAGE.questitem:
			{
				break;
			}
			case E_SYS_MESSAGE.getItem:
			{
				if( upMessageOffset != Vector3.zero && upMessageOffset != parentUI.GetLocalPosition("ui_item_message2(Clone)" + messageNumber))
				{
					parentUI.DeleteMovingUI("ui_item_message2(Clone)" + messageNumber);
					parentUI.DeleteFadeUI("ui_item_message2(Clone)" + messageNumber);
					parentUI.SetLocalPosition("ui_item_message2(Clone)" + messageNumber, upMessageOffset);
				}
				
				Component component = parentUI.GetUI("ui_item_message2(Clone)" + messageNumber);
				if(component != null)
				{
					Component[] allComponentsInChildren = component.GetComponentsInChildren<Component>(true);
					if (allComponentsInChildren != null) 
					{
						for (int j = 0; j < allComponentsInChildren.Length; j++ )
						{
							if( allComponentsInChildren[j].GetType() == typeof(UILabel) )
							{
								Color color = ((UILabel)allComponentsInChildren[j]).color;
								color.a = 1f;
								((UILabel)allComponentsInChildren[j]).color = color;
							}
						}
					}
				}
				
				parentUI.AddMovingUI("ui_item_message2(Clone)" + messageNumber, 0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_BOT_CENTER, -17f, false);
				tempPosition = parentUI.GetLocalPosition("ui_item_message2(Clone)" + messageNumber);
				upMessageOffset = tempPosition;
				upMessageOffset.y += 17f;
				break;
			}
		}
	}

	[DebuggerHidden]
	private IEnumerator RemoveMessage(float f) 
	{ 
		// With a zero wait the removal still happens no earlier than the next frame.
		yield return new WaitForSeconds(f);

		switch(eType)
		{
			case E_SYS_MESSAGE.dropitem:
			{
				parentUI.RemoveDynamicUI("ui_item_message(Clone)" + messageNumber);
				break;
			}
			case E_SYS_MESSAGE.notification:
			{
				parentUI.RemoveDynamicUI("ui_noti_message(Clone)0");
				break;
			}
			case E_SYS_MESSAGE.questitem:
			{
				parentUI.RemoveDynamicUI("ui_quest_message(Clone)0");
				break;
			}
			case E_SYS_MESSAGE.getItem:
			{
				parentUI.RemoveDynamicUI("ui_item_message2(Clone)" + messageNumber);
				break;
			}
		}
	}

	public void DisplayMessage()
	{
		// Also what makes this message's process_time_ nonzero, so the control never displays it
		// twice.
		process_time_ = Time.time;

		switch(eType)
		{
			case E_SYS_MESSAGE.dropitem:
			{
				GameObject obj = (GameObject)Object.Instantiate(ResourceSwitcher.Load( "Prefabs/UI/ui_item_message" ));
				parentUI.AddDynamicUI(obj.transform, "Anchor", messageNumber.ToString());
				parentUI.EditUILabelTextMessageProcess("ItemUILabel" + messageNumber, content, 0f);
				parentUI.AddFadeUI("ui_item_message(Clone)" + messageNumber, 0f, 0.3f, true);
				break;
			}
			case E_SYS_MESSAGE.notification:
			{
				// A second notification while one is active creates no object, yet its timer still
				// runs and its removal later removes the shared "0" object.
				if( parentUI.GetActiveUI("ui_noti_message(Clone)0") == false )
				{
					GameObject obj = (GameObject)Object.Instantiate(ResourceSwitcher.Load( "Prefabs/UI/ui_noti_message" ));
					parentUI.AddDynamicUI(obj.transform, "Anchor", "0");
					parentUI.EditUILabelTextMessageProcess("NotiUILabel0", content, 0f);
					parentUI.AddMovingUI("ui_noti_message(Clone)0", 0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_BOT_CENTER, 40f, false);
				}

				break;
			}
			case E_SYS_MESSAGE.questitem:
			{
				if( parentUI.GetActiveUI("ui_quest_message(Clone)0") == false )
				{
					GameObject obj = (GameObject)Object.Instantiate(ResourceSwitcher.Load( "Prefabs/UI/ui_quest_message" ));
					parentUI.AddDynamicUI(obj.transform, "Anchor", "0");
					// Pushes the message toward the camera past open popups; with 2 popups z
					// becomes -600.
					parentUI.SetLocalPosition(obj.name, new Vector3(0, 0, -((parentUI.PopupUICount() + 1) * 200)));
					parentUI.EditUILabelTextMessageProcess("ItemUILabel0", content, 0f);
				}
				break;
			}
			case E_SYS_MESSAGE.getItem:
			{
				GameObject obj = (GameObject)Object.Instantiate(ResourceSwitcher.Load( "Prefabs/UI/ui_item_message2" ));
				parentUI.AddDynamicUI(obj.transform, "Anchor", messageNumber.ToString());
				parentUI.SetLocalPosition(obj.name, new Vector3(0, 0, -((parentUI.PopupUICount() + 1) * 200)));
				// Shares the "ItemUILabel" prefix with dropitem, so a label is found only through
				// its unique messageNumber.
				parentUI.EditUILabelTextMessageProcess("ItemUILabel" + messageNumber, content, 0f);
				parentUI.AddFadeUI("ui_item_message2(Clone)" + messageNumber, 0f, 0.3f, true);
				break;
			}
		}
	}
}
