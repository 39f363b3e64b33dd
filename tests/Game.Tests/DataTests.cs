using System.Collections;
using UnityEngine;
using Xunit;

// The shipped tables (src/StreamingAssets) read through the controls that own them: the encrypted
// language and map tables, and the plain shop table.
public class DataTests
{
	// Runs a control's load to its end, the way CClient's loader does, one step per frame.
	private static void Load(CControl cControl)
	{
		cControl.Init();
		IEnumerator load = cControl.LoadFromFile();
		while (load.MoveNext())
		{
		}
		Assert.True(cControl.GetTryLoadFromFile());
		Assert.True(cControl.GetLoadFromFileComplete());
	}

	[Fact]
	public void LanguageTableGivesKoreanAndEnglishTexts()
	{
		Engine.Reset();
		CLanguageControl cLanguage = new CLanguageControl(CControl.EControlID.CI_LANG_CONTROL, 0f);
		Load(cLanguage);

		cLanguage.SetDefaultLang(COptionControl.E_LANG.LANG_KOR);
		Assert.Equal("궁수", cLanguage.GetText(10000024));
		cLanguage.SetDefaultLang(COptionControl.E_LANG.LANG_ENG);
		Assert.Equal("Archer", cLanguage.GetText(10000024));
		Assert.Equal(string.Empty, cLanguage.GetText(1));
		Assert.Equal(COptionControl.E_LANG.LANG_KOR, cLanguage.GetLanguageCode("ko"));
	}

	[Fact]
	public void ShopTableGivesPaidGoldRowsAndEquipmentCosts()
	{
		Engine.Reset();
		CShopControl cShop = new CShopControl(CControl.EControlID.CI_SHOP_CONTROL, 0f);
		Load(cShop);

		stShopPrice cGold = cShop.GetShopGold(301);
		Assert.Equal(301, cGold.Index);
		Assert.Equal(1000, cGold.count);
		Assert.Equal("gold_301", cGold.codeAndroid);
		Assert.Same(cGold, cShop.GetShopGold("gold_301"));

		// Gacha rows are keyed (character + 1) * 100 + part; the weapon of the second hero.
		stShopPrice cWeapon = cShop.GetShopGacha(201);
		Assert.Equal(1, cWeapon.character);
		Assert.Equal(10, cWeapon.maxlevel);
		Assert.Equal(5f, cWeapon.effect1, 3);

		Assert.Equal(200, cShop.GetEquipGold(e_ItemPart.weapon, 1));
		Assert.Equal(0, cShop.GetShopEtc(999).Index);
	}

	[Fact]
	public void MapTableGivesTheStagesOfBothAreas()
	{
		Engine.Reset();
		CMapControl cMap = new CMapControl(CControl.EControlID.CI_MAP_CONTROL, 0f);
		Load(cMap);

		stMapInfo cFirst = cMap.GetMapInfo(10110);
		Assert.Equal(10110, cFirst.nIndex);
		Assert.Equal(1, cFirst.nWorldIndex);
		Assert.Equal(0, cFirst.nStageIndex);
		Assert.Equal(new int[] { 1001, 1002 }, cFirst.monsterIdx.ToArray());
		Assert.Equal("GamePlay", cFirst.SceneName);

		stMapInfo cSecond = cMap.GetMapInfo(10111);
		Assert.Equal(10110, cSecond.nNeedIndex);
		Assert.True(cMap.IsZoneLastStage(10111));
		Assert.False(cMap.IsZoneLastStage(10110));
		// The lobby's members' stage, the normal end (its own scene) and the hard end, the second area.
		Assert.Equal(2, cMap.GetMapInfo(100).nStageIndex);
		Assert.Equal("GamePlay02", cMap.GetMapInfo(10117).SceneName);
		Assert.Equal(CGlobalUI.E_DIFFICULT.hard, cMap.GetMapInfo(20117).m_Difficulty);
		Assert.Equal(new ushort[] { 1, 2 }, cMap.MapList.ToArray());
	}
}
