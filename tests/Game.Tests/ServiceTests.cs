using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Billing behind the store's checks: CUI.BuySuccess gives the product bought and saves it, so a restart still has it.
public class ServiceTests
{
	// A start of the game on this save folder, with the client singletons made anew; the title loads tables and save.
	private static void Start(string strFolder)
	{
		foreach (Type type in typeof(CClient).Assembly.GetTypes())
		{
			if (type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
				typeof(CSingleton<>).MakeGenericType(type).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		CPlayer.Start(strFolder);
		CPlayer.Command("scene Title");
		for (int i = 0; i < 20 && !CSingleton<CClient>.Instance.IsControlLoadComplete(); ++i)
			CPlayer.Command("wait 0.5");
		CPlayer.Command("wait 1");
	}

	[Fact]
	public void BuySuccessGivesPaidGoldAndSavesIt()
	{
		string strFolder = Path.Combine(Path.GetTempPath(), "ServiceTests-" + Guid.NewGuid().ToString("N"));
		Start(strFolder);
		int nPaidGold = CSingleton<CClient>.Instance.eUser.eUserInfo.nPaidGold;

		// Row 301 of the shop table sells 1000 paid gold.
		CShopControl cShop = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice cPrice = cShop.GetShopGold(301);
		Assert.Equal(1000, cPrice.count);
		((CUI)CSceneTable.m_Screen).BuySuccess(cPrice);
		Assert.Equal(nPaidGold + 1000, CSingleton<CClient>.Instance.eUser.eUserInfo.nPaidGold);

		Start(strFolder);
		Assert.Equal(nPaidGold + 1000, CSingleton<CClient>.Instance.eUser.eUserInfo.nPaidGold);
	}
}
