using UnityEngine;
using Xunit;

// Issue 5, through the engine loop: a screen (a CUI) hangs a view in with AddDynamicUI, links a button with
// EditButtonLinkScript/EditButtonLinkFunction and gives it data with SetUIData; the button is clicked as NGUI's
// UICamera does, its handler runs, reads the data back and changes a label.
public class UITests
{
	public class CTestUI : CUI
	{
		public int m_iClickCount;
		public int m_iOkCount;

		void EH_btn_Ok()
		{
			m_iOkCount++;
			RemovePopupUI();
		}

		void EH_btn_Test(object sender)
		{
			m_iClickCount++;
			string strName = ((GameObject)sender).name;
			EditUILabelText("txt_popup_set_ok_contents1", "clicked " + strName + " " + GetUIData(strName));
		}
	}

	[Fact]
	public void LinkedButtonRunsItsHandlerWhichChangesALabel()
	{
		Engine.Reset();
		new GameObject("Anchor");
		CTestUI ui = new GameObject("CTestUI").AddComponent<CTestUI>();
		Engine.Run(0.1f);

		GameObject goView = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok"));
		ui.AddDynamicUI(goView.transform, "Anchor", "1");
		Assert.True(ui.GetActiveUI("popup_set_ok(Clone)1"));
		Assert.Equal(string.Empty, ui.GetUILabelText("txt_popup_set_ok_contents1"));

		ui.EditButtonLinkScript("Btt_popup_set_ok1", ui, UIButtonMessage.Trigger.OnClick);
		ui.EditButtonLinkFunction("Btt_popup_set_ok1", "EH_btn_Test", UIButtonMessage.Trigger.OnClick);
		ui.SetUIData("Btt_popup_set_ok1", 7, UIButtonMessage.Trigger.OnClick);
		Engine.Run(0.1f);

		GameObject goButton = GameObject.Find("Btt_popup_set_ok1");
		goButton.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		goButton.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		goButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Frame();

		Assert.Equal(1, ui.m_iClickCount);
		Assert.Equal("clicked Btt_popup_set_ok1 7", ui.GetUILabelText("txt_popup_set_ok_contents1"));
		Assert.Equal("clicked Btt_popup_set_ok1 7", ((UILabel)GameObject.Find("txt_popup_set_ok_contents1").GetComponent(typeof(UILabel))).text);

		// Removed, the view is gone by the end of the frame and its names are free again.
		ui.RemoveDynamicUI("popup_set_ok(Clone)1");
		Engine.Frame();
		Assert.Null(ui.GetUI("Btt_popup_set_ok1"));
		Assert.True(GameObject.Find("Btt_popup_set_ok1") == null);
	}

	[Fact]
	public void GlobalPopupShowsItsTextAndItsOkRunsTheNamedHandler()
	{
		Engine.Reset();
		new GameObject("Anchor");
		CTestUI ui = new GameObject("CTestUI").AddComponent<CTestUI>();
		Engine.Run(0.1f);

		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("saved", null, "EH_btn_Ok", ui);
		Engine.Frame();
		Assert.True(ui.GetActiveUI("popup_set_ok(Clone)"));
		Assert.Equal("saved", ui.GetUILabelText("txt_popup_set_ok_contents"));

		GameObject.Find("Btt_popup_set_ok").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Frame();
		Assert.Equal(1, ui.m_iOkCount);
		Assert.Equal(0, ui.m_iClickCount);
		Assert.True(GameObject.Find("popup_set_ok(Clone)") == null);
	}
}
