/*
 * Shows the outcome of one exploration and decides what happens when the player leaves it.
 * InitPopup must run first. It fills the character card, the turn and success counts, the monster
 * and danger rates, an optional first-discovery cash reward and the reward item cards. If the
 * inventory is full, it swaps Close and Retry for a warning. It also stores the find ids from
 * before the exploration. ClosePopup compares those ids with the world's current ones to open at
 * most one follow-up for a new dungeon, monster or essence. On Retry it runs its checks and sends
 * a new explore request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PopupSearchResult : PopupBase
{
	public PopupSearchResult()
	{
		
	}


	/// <summary>
	/// These fields are set by InitPopup only so that ClosePopup can later detect new finds and
	/// rebuild a retry request for the same world and character.
	/// </summary>
	int _worldID;
	long _characterIdx;
	int _characterID;
	/// <summary>
	/// A zero in any _beforeFind value means nothing of that kind was found before. ClosePopup
	/// treats a zero here, together with a positive current world id, as a new discovery.
	/// </summary>
	int _beforeFindDungeonId;
	int _beforeFindMonsterId;
	long _beforeFindEssenceIdx;
	World _prevWorld;
	World _world;


	//--------------------------------------------------------------------------------
	public void InitPopup(int worldID, long charIdx, int charID, List<ItemReportTownPramOutPutData> itemList, int beforeFindDungeonId, int beforeFindMonsterId, long beforeFindEssenceIdx, bool isFirstExplore, World prevWorld)
	{
		_worldID = worldID;
		_characterIdx = charIdx;
		_characterID = charID;
		_beforeFindDungeonId = beforeFindDungeonId;
		_beforeFindMonsterId = beforeFindMonsterId;
		_beforeFindEssenceIdx = beforeFindEssenceIdx;
		_prevWorld = prevWorld;

		_world = Global.Instance.GetInventory().GetWorld(worldID);
		// If the world is missing or charIdx is zero, the fields are stored but no card, label,
		// reward or sound is set up, so the popup keeps its prefab defaults.
		if(null == _world)
		{
			return;
		}
		if(0 == charIdx)
		{
			return;
		}

		UILabel label = null;

		// 캐릭터
		GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		GameObject cardObj = NGUITools.AddChild(base.transform.FindChild("Character").gameObject, cardPrefab);
		Character character = Global.Instance.GetInventory().GetCharacterData(charIdx);
		CharacterCard charCard = cardObj.GetComponent<CharacterCard>();
		charCard.setCard(character, BaseCard.CardType.Character_Search_Result);

		// 탐색수
		int exploreTurn = Global.Instance.GetInventory().GetExploreTurn(worldID, charIdx);
		label = base.transform.FindChild("SearchTurn").GetComponent<UILabel>();
		// The label's existing text is used as the format template, so the prefab text must
		// contain a {0} placeholder. SearchItem instead takes its template from the string table.
		label.text = string.Format(label.text, exploreTurn);

		// 탐색아이템
		int itemCount = Global.Instance.GetInventory().GetExploreSuccessCount(worldID, charIdx);
		label = base.transform.FindChild("SearchItem").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(51268), itemCount);

		// 몬스터 발견확률
		int findMonsterRate = Global.Instance.GetInventory().GetExploreMonsterRate(worldID, charIdx, _prevWorld);
		label = base.transform.FindChild("SearchChance").GetComponent<UILabel>();
		// The integer rate is divided by 100 before display, so a stored 2550 is shown as 25.5.
		label.text = string.Format(label.text, findMonsterRate / 100.0f);

		// 지역 위험도 확률
		int findDangerousRate = Global.Instance.GetInventory().GetExploreDungeonRate(worldID, charIdx, _prevWorld);
		label = base.transform.FindChild("SearchDangerous").GetComponent<UILabel>();
		label.text = string.Format(label.text, findDangerousRate / 100.0f);

		// 첫 발견 보상 계산
		int cashReward = 0;
		// Key 2 is the design id that PopupSearchSpeedUp uses for its cash card. Its value is read
		// as the cash amount given on first discovery, and it stays 0 when absent.
		if(_world.GetDesignWorld()._rewardItemList.ContainsKey(2))
		{
			_world.GetDesignWorld()._rewardItemList.TryGetValue(2, out cashReward);
		}

		// 첫 발견보상
		if(isFirstExplore && 0 < cashReward)
		{
			// The reward panel is only switched on here and never off, so its hidden state relies
			// on the prefab default.
			GameObject firstrewardView = base.transform.FindChild("FirstSearchReward").gameObject;
			firstrewardView.SetActive(true);
			label = firstrewardView.transform.FindChild("Label").GetComponent<UILabel>();
			label.text = string.Format(label.text, cashReward);
		}

		// 보상아이템
		Transform itemSet = base.transform.FindChild("RewardItem").FindChild("ItemSet");
		// Reward cards go into slots Position1 to Position10 in list order, one card per slot.
		List<Transform> posList = new List<Transform>();
		posList.Add(itemSet.FindChild("Position1"));
		posList.Add(itemSet.FindChild("Position2"));
		posList.Add(itemSet.FindChild("Position3"));
		posList.Add(itemSet.FindChild("Position4"));
		posList.Add(itemSet.FindChild("Position5"));
		posList.Add(itemSet.FindChild("Position6"));
		posList.Add(itemSet.FindChild("Position7"));
		posList.Add(itemSet.FindChild("Position8"));
		posList.Add(itemSet.FindChild("Position9"));
		posList.Add(itemSet.FindChild("Position10"));
		int index = 0;
		GameObject itemCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		foreach(ItemReportTownPramOutPutData data in itemList)
		{
			GameObject itemCardObj = NGUITools.AddChild(posList[index++].gameObject, itemCardPrefab);
			ItemCard itemCard = itemCardObj.GetComponent<ItemCard>();
			// Each report entry becomes a fresh Item for display only, carrying the design id,
			// count and rumor flag into an Item_Explore card.
			Item itemData = new Item();
			itemData._designId = data._designId;
			itemData._count = data._count;
			itemData._isCondition = true;
			itemData._isRumor = data._isRumor;
			itemCard.setCard(itemData, BaseCard.CardType.Item_Explore);
		}

		// 인벤토리 용량 초과시 버튼 숨기기
		int capacity = Global.Instance._GameData.getItemInventoryMax();
		int itemCount2 = Global.Instance._GameData._inventory.GetItemCount();
		// Once the item count reaches capacity, for example 200 of 200, Close and Retry are hidden
		// and the warning shows both numbers.
		if(capacity <= itemCount2)
		{
			base.transform.FindChild("Close").gameObject.SetActive(false);
			base.transform.FindChild("Retry").gameObject.SetActive(false);

			label = base.transform.FindChild("Warning").FindChild("Label").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(52540), itemCount2, capacity);
			base.transform.FindChild("Warning").gameObject.SetActive(true);
		}
		else
		{
			base.transform.FindChild("Warning").gameObject.SetActive(false);
		}

		SoundManager.Instance.PlaySE(Sound.SE___UI_Reward);
	}


	//--------------------------------------------------------------------------------
	void ClosePopup(bool isRetry)
	{
		// The scene check gates only the dungeon popups and the non-boss monster popup. Mission
		// and union progress, boss requests and essence requests are sent in any scene.
		bool isWorldScene = (SceneDirector.GetCurScene() as WorldScene) != null;

		bool isClosePopup = false;
		// Only the first new discovery is handled, in the order dungeon, monster, essence.
		// isClosePopup becomes true only when none of them is new.
		if(0 == _beforeFindDungeonId && 0 < _world._findDungeonId)
		{
			// The limit is compared against UTC plus nine hours. With a limit of 10:00 and a
			// shifted now of 09:59, 60000 ms remain and the dungeon is handled. A limit already
			// passed skips it with no popup and no progress event.
			TimeSpan findDungeonRemainTime = _world._findDungeonLimit - System.DateTime.UtcNow.AddHours(9);
			if(0 < findDungeonRemainTime.TotalMilliseconds)
			{
				if(isWorldScene)
				{
					DesignDungeon data = TableManager.Instance.GetDungeon(_world._findDungeonId);
					// Normal and Special dungeons open the occupy popup, and Special adds an
					// effect popup on top. Fortress opens its own occupy popup. Any other type
					// opens nothing but still reports progress.
					if(DesignDungeon.Type.Normal == data._type || DesignDungeon.Type.Special == data._type)
					{
						PopupDungeonOccupy popup = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy);
						popup.InitPopup(_world._worldId, _world._findDungeonId);

						if(DesignDungeon.Type.Special == data._type)
						{
							PopupFXSpecialDungeon effect = PopupManager.Instance.Show<PopupFXSpecialDungeon>(PopupManager.PopupType.FX_Special_Dungeon);
							effect.InitPopup(_world._findDungeonId);
						}
					}
					else if(DesignDungeon.Type.Fortress == data._type)
					{
						PopupDungeonFortressOccupy popup = PopupManager.Instance.Show<PopupDungeonFortressOccupy>(PopupManager.PopupType.DungeonFortressOccupy);
						popup.InitPopup(_world._worldId, _world._findDungeonId);
					}
				}

				// 미션 연동 이벤트
				WWWMissionProgress.SendProgress(DesignMission.Condition.Find_Dungeon, 1);
				// 유니온 연동 이벤트
				UnionManager.Instance.SendProgress(DesignUnion.Condition.Find_Dungeon, 0, 1);
			}
		}
		else if(0 == _beforeFindMonsterId && 0 < _world._findMonsterId)
		{
			TimeSpan findMonsterRemainTime = _world._findMonsterLimit - System.DateTime.UtcNow.AddHours(9);
			if(0 < findMonsterRemainTime.TotalMilliseconds)
			{
				DesignMonster monsterData = TableManager.Instance.GetMonster(_world._findMonsterId);
				if(null != monsterData)
				{
					// A boss triggers a world-boss info request and progress events. A non-boss
					// monster only opens its popup when in the world scene, and it sends no
					// progress.
					if(0 != monsterData._isBoss)
					{
						// 보스 몬스터 정보 요청
						WWWGetWorldBoss www = WebConnector.Instance.Add<WWWGetWorldBoss>();
						www._inputParam._worldIdx = _world._idx;
						www._inputParam._worldId = _world._worldId;
						www._inputParam._reqType = 0;
						www.isCreateIndicator = true;
						www.Req();

						// 미션 연동 이벤트
						WWWMissionProgress.SendProgress(DesignMission.Condition.Find_Boss_Monster, 1);
						// 유니온 연동 이벤트
						UnionManager.Instance.SendProgress(DesignUnion.Condition.Find_Boss_Monster, 0, 1);
					}
					else
					{
						if(isWorldScene)
						{
							PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster);
							popup.InitPopup(_world);
						}
					}
				}
			}
		}
		else if(0 == _beforeFindEssenceIdx && 0 < _world._findEssenceIdx)
		{
			// The essence request is sent with _openPopup set, so the response side is asked to
			// show the essence.
			WWWGetEssence _www = WebConnector.Instance.Add<WWWGetEssence>();
			_www._inputParam._idxList.Add(_world._findEssenceIdx);
			_www._inputParam._openPopup = true;
			_www.isCreateIndicator = true;
			_www.Req();

			// 미션 연동 이벤트
			WWWMissionProgress.SendProgress(DesignMission.Condition.Find_Essence, 1);
		}
		else
		{
			isClosePopup = true;
		}

		// When nothing new was found, the world manager's OpenEffect runs after 0.2 seconds.
		if(isClosePopup)
		{
			WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;
			if(null != curScene)
			{
				curScene.GetWorldManager().Invoke("OpenEffect", 0.2f);
			}
		}

		// 재도전
		if(isRetry)
		{
			// Retry checks stop at the first failure; a full inventory returns before the final
			// Close, leaving this popup open so the message stays in context.
			if(Global.Instance._GameData.isItemFull()) // 아이템 수량 최대치 체크
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(52740), InstanceMsg.Position.Top);
				return;
			}

			// 최대 탐색 개수 체크
			int haveSearchCount = Global.Instance.GetInventory().GetSearchWorldCount();
			int maxSearchCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
			// This failure and the mobility failure both show a message and close the popup
			// without sending an explore request.
			if(haveSearchCount >= maxSearchCount) // 보유가능한 탐색지역보다 이상
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53541), InstanceMsg.Position.Top);
				PopupManager.Instance.Close(base.gameObject);
				return;
			}

			// 필요 기동력 체크
			World world = Global.Instance.GetInventory().GetWorld(_worldID);
			DesignWorld worldData = world.GetDesignWorld();
			Character character = Global.Instance.GetInventory().GetCharacterData(_characterIdx);
			// For example, a world needing 30 mobility rejects a character with 25.
			if(character.getMobility() < worldData._needMobilityStat) // 기동력 스탯 부족
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53542), InstanceMsg.Position.Top);
				PopupManager.Instance.Close(base.gameObject);
				return;
			}

			// While the static _prevExplore flag is set, only a message is shown instead of a
			// second request. The popup still closes below.
			if(WWWExploreWorld._prevExplore)
			{
				InstanceMsg.Instance.AddMsg(53586, InstanceMsg.Position.Top);
			}
			else
			{
				WWWExploreWorld _www = WebConnector.Instance.Add<WWWExploreWorld>();
				_www._inputParam._worldIdx = _world != null ? _world._idx : 0;
				_www._inputParam._worldId = _worldID;
				_www._inputParam._charIdx = _characterIdx;
				_www._inputParam._charId = _characterID;
				_www.Req();
			}
		}

		// Reached after a normal close and after any retry path that did not return early.
		PopupManager.Instance.Close(base.gameObject);
	}

	#region MESSAGE
	//--------------------------------------------------------------------------------
	public override void Message(UIButton btn)
	{
		// Buttons are told apart by GameObject name. GoInvenBtn opens the item info popup and then
		// runs the normal close, so discovery handling still happens.
		if(btn.gameObject.name.Equals("Close"))
		{
			this.ClosePopup(false);
		}
		else if(btn.gameObject.name.Equals("Retry"))
		{
			this.ClosePopup(true);
		}
		else if(btn.gameObject.name.Equals("GoInvenBtn"))
		{
			PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
			popup.InitPopup(false);
			this.ClosePopup(false);
		}
	}
	//--------------------------------------------------------------------------------
	#endregion MESSAGE
}
