using System.IO;
using UnityEngine;
using Xunit;

// Billing behind the store's checks: CUI.BuySuccess gives the product bought and saves the user data.
public class ServiceTests
{
	[Fact]
	public void BuySuccessGivesPaidGoldAndSavesIt()
	{
		string strDataPath = Path.Combine(Path.GetTempPath(), "ServiceTests-" + System.Guid.NewGuid().ToString("N"));
		Engine.Reset();
		Application.persistentDataPath = strDataPath;
		Directory.CreateDirectory(strDataPath);

		CUserInfo cUserInfo = CSingleton<CClient>.Instance.eUser.eUserInfo;
		int nPaidGold = cUserInfo.nPaidGold;
		CUI cUI = new GameObject("screen").AddComponent<CUI>();

		// 301 to 306 are the paid-gold rows: count is how much gold the row sells.
		stShopPrice cPrice = new stShopPrice();
		cPrice.Index = 301;
		cPrice.Name = "gold 1000";
		cPrice.count = 1000;
		cUI.BuySuccess(cPrice);

		Assert.Equal(nPaidGold + 1000, cUserInfo.nPaidGold);

		// The save holds it: forget it in memory, then load the save back.
		cUserInfo.nPaidGold = 0;
		new CFileControl().LoadFile();
		Assert.Equal(nPaidGold + 1000, CSingleton<CClient>.Instance.eUser.eUserInfo.nPaidGold);

		Directory.Delete(strDataPath, true);
	}
}
