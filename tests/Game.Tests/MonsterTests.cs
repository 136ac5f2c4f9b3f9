using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MonsterTests
{
	private static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		T popup = PopupManager.Instance.GetPopupScript<T>(type);
		Assert.True(popup != null, type + " is not open");
		return popup;
	}

	[Fact]
	public void AMissedMonsterIsCaughtThroughAnAd()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();
		int count = inventory.GetMonsterCount();

		// As the catch battle's reply leaves a miss that an ad may recover, back on the world map.
		Global.Instance._GameData._missMonster = true;
		Global.Instance._GameData._missMonsterId = 2003;
		SceneDirector.ChangeScene("World");
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads) != null, 300));
		PopupMonsterGetAds ads = Popup<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads);
		Assert.Equal(0, Global.Instance._GameData._missMonsterId);

		ads.Message(TestGame.Button(ads.gameObject, "OK"));
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<PopupMonsterGet>(PopupManager.PopupType.MonsterGet) != null, 300));

		Assert.Equal(count + 1, inventory.GetMonsterCount());
		Assert.Equal(2003, inventory.GetMonsterData(209)._designId);
		PopupMonsterGet get = Popup<PopupMonsterGet>(PopupManager.PopupType.MonsterGet);
		MonsterCard[] cards = get.transform.Find("GetRoot/Monster").GetComponentsInChildren<MonsterCard>(true);
		Assert.Single(cards);
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads));
		Assert.Empty(EngineLoop.Errors);
	}
}
