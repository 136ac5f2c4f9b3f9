/*
 * Builds an item tooltip. It fills labels with the item's name, grade, type, auction status and
 * inventory count, and writes a scrollable list of places the item can come from, looked up in the
 * design tables for each reward type from 1 to 18. Each source line is put into one of three
 * lists, list1, list2 or list3, which are joined in that order; lines the player can follow carry
 * NGUI-style [url=type,id] markup. A click on such a link reaches moveUrl through TextLink, which
 * parses "type,id" and opens the matching popup or scene. The AuctionBuy button is bound to
 * Message, which requests an auction price for the item's design id. While an expedition is
 * active, both Message and moveUrl do nothing.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// Works only when _cardData._data is an Item; for any other card data, Message and updateInfo
/// return without touching the tooltip.
/// </summary>
public class ItemCardDropToolTip : BaseCardToolTip
{
	public int	_addScrollViewDepth;
	/// <summary>
	/// Holds the InvenInfo label's template text, captured on the first updateInfo. Later calls
	/// format from this saved template; formatting from the label's current text would reuse an
	/// already-filled string that no longer has the {0} slot.
	/// </summary>
	private string _invenInfoFormat = string.Empty;

    public ItemCardDropToolTip() { }

    public override void show()
    {
		// Set on every show, before base.show runs, so the base call sees this value.
		_durationTime = 0.1f;

        // The prefab is loaded only on the first show. Later shows take the else branch, which
        // uses the _toolTipObj from an earlier show and scrolls the source list back to its start.
        if (_toolTipPrefab == null)
        {
            _toolTipPrefab = (GameObject)ResManager.GetObject("Prefab/", "Prefab_ItemDropToolTip");
		}
        else
        {
			_toolTipObj.transform.Find("Info").Find("ScrollView").GetComponent<UIScrollView>().ResetPosition();
        }
        
        base.show();
	}

	/// <summary>
	/// Click handler that updateInfo binds to the AuctionBuy button through
	/// SceneDirector.BuildButtonMessage. Any button with another name is ignored.
	/// </summary>
	public void Message(UIButton btn)
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
			return ;

		if (btn.gameObject.name.Equals("AuctionBuy"))
		{
			Log.Normal("AuctionBuy");

			if (this._cardData._data is Item == false)
				return;

			Item targetItem = this._cardData._data as Item;
			var itemDesignInfo = targetItem.getDesignData();
			if (itemDesignInfo == null)
				return; 

			// If the item's auction type is prohibition or onlySellProhibit, or the item is marked
			// _isAttribution, the handler shows one-button message 54512 and sends no request.
			if(itemDesignInfo._banAuction == (int)DesignItem.AuctionType.prohibition
				|| itemDesignInfo._banAuction == (int)DesignItem.AuctionType.onlySellProhibit
				|| targetItem._isAttribution == true)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54512);
				return;
			}

			// Nothing is sent when no item type row exists for this type and detail type pair.
			var designItemType = TableManager.Instance.GetDesignItemType(itemDesignInfo._type, itemDesignInfo._detailType);
			if (designItemType == null)
			{
				return ;
			}

			// Only the design id and the type fields carry item data in this request; the item
			// index, enchant level and magic id are sent as 0. The clicked button is stored on the
			// request before Req is called, and forceBlock(true) runs after the request is queued.
			WWWGetAuctionPrice wwwGetAuctionPrice = WebConnector.Instance.Add<WWWGetAuctionPrice>();
			wwwGetAuctionPrice._inputParam._BUY = true;
            wwwGetAuctionPrice._inputParam._itemIdx = 0;
			wwwGetAuctionPrice._inputParam._itemId = targetItem._designId;
            wwwGetAuctionPrice._inputParam._mainType = (byte)itemDesignInfo._type;
            wwwGetAuctionPrice._inputParam._type = itemDesignInfo._type;
			wwwGetAuctionPrice._inputParam._subType = itemDesignInfo._detailType;
            wwwGetAuctionPrice._inputParam._enchantLevel = 0;
            wwwGetAuctionPrice._inputParam._magicId = 0;
			wwwGetAuctionPrice._reqButton = btn;
			wwwGetAuctionPrice.Req();
			forceBlock(true);
		}
	}

    /// <summary>
    /// Rebuilds every label and the whole source list on each call, then hands off to
    /// base.updateInfo. It returns early, with nothing changed, if the card is not an Item or has
    /// no design data.
    /// </summary>
    public override void updateInfo()
    {
		if (this._cardData._data is Item == false)
			return ;

		var item = this._cardData._data as Item;
		var itemInfo = item.getDesignData();
		if (itemInfo == null)
			return ;

		var labelAuction = _toolTipObj.transform.FindChild("Info").FindChild("Auction").GetComponent<UILabel>();
		var labelAuctionInfo = _toolTipObj.transform.FindChild("Info").FindChild("AuctionInfo").GetComponent<UILabel>();
		var groupAuctionButton = _toolTipObj.transform.FindChild("Info").FindChild("AuctionBuy").GetComponent<UIButton>();
		
		// The header reads 52555 when the item is prohibited or marked _isAttribution, and 54461
		// otherwise. An onlySellProhibit item that is not attributed therefore still gets 54461.
		if (itemInfo._banAuction == (int)DesignItem.AuctionType.prohibition || this._cardData._data is Item && (this._cardData._data as Item)._isAttribution == true)
		{
			labelAuction.text = TableManager.String(52555);
		}
		else
		{
			labelAuction.text = TableManager.String(54461);
		}

		// The buy button is shown only for the alloyEnchant and allOk auction types. For every
		// other type it is hidden, and the AuctionInfo line appears only for onlySellProhibit on
		// an unattributed item. Example: onlySellProhibit with _isAttribution false gives header
		// 54461, no button, and info text 52607.
		if (itemInfo._banAuction == (int)DesignItem.AuctionType.alloyEnchant || itemInfo._banAuction == (int)DesignItem.AuctionType.allOk)
		{
			groupAuctionButton.gameObject.SetActive(true);
			labelAuctionInfo.gameObject.SetActive(false);
		}
		else
		{
			groupAuctionButton.gameObject.SetActive(false);

			if (itemInfo._banAuction == (int)DesignItem.AuctionType.onlySellProhibit && this._cardData._data is Item && (this._cardData._data as Item)._isAttribution == false)
			{
				labelAuctionInfo.gameObject.SetActive(true);
				labelAuctionInfo.text = TableManager.String(52607);
			}
			else
			{
				labelAuctionInfo.gameObject.SetActive(false);
			}
		}

		// The button is bound to Message on every update, even while it is hidden.
		SceneDirector.BuildButtonMessage(groupAuctionButton.gameObject, this, "Message");



		var itemGradeInfo = TableManager.Instance.GetDesignItemGrade(itemInfo._grade);
		var itemTypeInfo = TableManager.Instance.GetDesignItemType(itemInfo._type, itemInfo._detailType);

		var labelName = _toolTipObj.transform.Find("Info").Find("Name").GetComponent<UILabel>();
		var labelGrade = _toolTipObj.transform.Find("Info").Find("Grade").GetComponent<UILabel>();
		var labelMainType = _toolTipObj.transform.Find("Info").Find("MainType").GetComponent<UILabel>();
		var labelSubType = _toolTipObj.transform.Find("Info").Find("SubType").GetComponent<UILabel>();

		labelName.text = TableManager.String(itemInfo._name);
		labelGrade.text = TableManager.String(itemGradeInfo._name);
		labelMainType.text = TableManager.String(itemTypeInfo._mainLanguageId);
		labelSubType.text = TableManager.String(itemTypeInfo._subLanguageId);

		UILabel invenInfo = _toolTipObj.transform.FindChild("Info").FindChild("InvenInfo").GetComponent<UILabel>();
		// The template is captured only once, and only while the cache is still empty.
		if (string.IsNullOrEmpty(_invenInfoFormat)) _invenInfoFormat = invenInfo.text;
		invenInfo.text = string.Format(_invenInfoFormat, Global.Instance.GetInventory().GetItemCount(itemInfo._index));

		UIScrollView scrollView = _toolTipObj.transform.Find("Info").Find("ScrollView").GetComponent<UIScrollView>();
		// Sets the scroll panel's depth 10 above the tooltip's _panelDepth, so the list draws over
		// the tooltip's own panel.
		scrollView.panel.depth = _panelDepth + 10;

		UILabel label = scrollView.transform.Find("Label").GetComponent<UILabel>();
		// Lets the label's collider follow the size of its text, so clicks on link text lower in a
		// long list still reach TextLink.
		label.autoResizeBoxCollider = true;

		// The label lives on between updates, so an existing TextLink is reused instead of adding
		// a second one. Its callback is assigned again each time.
		TextLink textLink = label.gameObject.GetComponent<TextLink>();
		if (null == textLink)
		{
			textLink = label.gameObject.AddComponent<TextLink>();
		}
		textLink._callback = moveUrl;

		// Three output buckets, joined in order list1, list2, list3. The shared tail of most
		// branches sends an entry to list1 when isOpen is set, to list2 when only isIgnore is set,
		// and to list3 otherwise. The ranking, shop, tower and tesseract branches add to list2 or
		// list3 directly, without a template.
		List<string> list1 = new List<string>();
		List<string> list2 = new List<string>();
		List<string> list3 = new List<string>();

		bool isOpen = false;

		// When a source table lists as many worlds or dungeons as exist in total, the branch
		// writes one "all" entry (62598 for worlds, 62599 for dungeons) and breaks after the first
		// item.
		var allDungeonCount = TableManager.Instance.GetDungeonCount();
		var allWorldCount = TableManager.Instance.GetWorldCount();

		// State shared by every branch. Each entry resets it before use, so no value carries over
		// from the previous entry or type.
		bool isIgnore = false;
		int langData = 0;
		string target = string.Empty;

		// The loop runs i from 1 to 18 and compares it with RewardType values; a value that
		// matches no branch adds nothing. Each link writes i as its type, and moveUrl switches on
		// that same number. Within a bucket, entries appear in the order of i.
		for (int i = 1; i <= 18; i++)
		{
			if (i == (int)QuestExploreReward.RewardType.explore)
			{
			var dicWorldList1 = TableManager.Instance.GetExploreItemFromItemIdToWorldList(itemInfo._index);
			foreach (var item1 in dicWorldList1)
			{
				langData = 62501;
				isOpen = false;
				isIgnore = false;
				target = string.Empty;
				// When the item comes from every world, the entry is 62598 with no flags set, so
				// it lands in list3.
				if (dicWorldList1.Count == allWorldCount)
				{
					target = TableManager.String(62598);
				}
				else
				{
					// Otherwise every world entry becomes a link and isIgnore is set, so it
					// reaches at least list2. A known world with _charIdx above 0 adds suffix
					// 62600; failing that, a camp adds 62597; failing both, the suffix is empty.
					// Either a known world or a camp also switches the template to 62521 and sends
					// the entry to list1. Example: a world with _charIdx 0 and no camp goes to
					// list1 with an empty suffix, while a key with neither a world nor a camp goes
					// to list2 under 62501.
					bool isTown = false;
					bool isCamp = false;

					World world = Global.Instance._GameData._inventory.GetWorld(item1.Key);
					if (world != null && 0 < world._charIdx)
					{
						isTown = true;
					}

					WorldCamp targetCamp = Global.Instance.GetInventory().GetWorldCamp(item1.Key);
					if (targetCamp != null)
					{
						isCamp = true;
					}

					isIgnore = true;
					if (isTown)
					{
						target = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}", i, item1.Key, TableManager.String(item1.Value._name), TableManager.String(62600));
					}
					else if (isCamp)
					{
						target = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}", i, item1.Key, TableManager.String(item1.Value._name), TableManager.String(62597));
					}
					else
					{
						target = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}", i, item1.Key, TableManager.String(item1.Value._name), string.Empty);
					}

					if (world != null)
					{
						langData = 62521;
						isOpen = true;
					}

					if (targetCamp != null)
					{
						langData = 62521;
						isOpen = true;
					}
				}
					
				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));

				if (dicWorldList1.Count == allWorldCount)
				{
					break;
				}
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.dungeonNormal || i == (int)QuestExploreReward.RewardType.dungeonClose)
			{
			// resource
			Dictionary<int, DesignDungeon> dicDungeonList1 = null;
			
			// For dungeonNormal, the resource list and the relic list are merged, and keys already
			// added are skipped, so a dungeon found in both appears once with its resource entry.
			// dungeonClose uses its single table as it is.
			if (i == (int)QuestExploreReward.RewardType.dungeonNormal)
			{
				dicDungeonList1 = new Dictionary<int, DesignDungeon>();

				Dictionary<int, DesignDungeon> dicDungeonListTmp = null;
				dicDungeonListTmp = TableManager.Instance.GetResourceTypeFromItemIdToDungeonList(itemInfo._index);
				foreach (KeyValuePair<int, DesignDungeon> item1 in dicDungeonListTmp)
				{
					if (dicDungeonList1.ContainsKey(item1.Key) == true)
						continue;

					dicDungeonList1.Add(item1.Key, item1.Value);
				}

				dicDungeonListTmp = TableManager.Instance.GetRelicTypeFromItemIdToDungeonList(itemInfo._index);
				foreach (KeyValuePair<int, DesignDungeon> item1 in dicDungeonListTmp)
				{
					if (dicDungeonList1.ContainsKey(item1.Key) == true)
						continue;
					
					dicDungeonList1.Add(item1.Key, item1.Value);
				}
			}
			else if (i == (int)QuestExploreReward.RewardType.dungeonClose)
			{
				dicDungeonList1 = TableManager.Instance.GetDungeonCloseFromItemIdToDungeonList(itemInfo._index);
			}
			
			foreach (KeyValuePair<int, DesignDungeon> item1 in dicDungeonList1)
			{
				isOpen = false;
				isIgnore = false;
				target = string.Empty;

				if (i == (int)QuestExploreReward.RewardType.dungeonNormal)
				{
					langData = 62502;
				}
				else if (i == (int)QuestExploreReward.RewardType.dungeonClose)
				{
					langData = 62506;
				}

				// When every dungeon is listed, the entry is the single 62599 line in list3, and
				// the loop then breaks.
				if (dicDungeonList1.Count == allDungeonCount)
				{
					target = TableManager.String(62599);
				}
				else
				{
					// A dungeon the player owns switches to template 62522 or 62526 and goes to
					// list1. Normal dungeons are always links; close dungeons are links only when
					// owned. So an unowned normal dungeon is a link in list3, and an unowned close
					// dungeon is plain text in list3.
					Dungeon dungeon = Global.Instance.GetInventory().GetDungeonByDesignId(item1.Key);
					if (dungeon != null)
					{
						isIgnore = true;
						if (i == (int)QuestExploreReward.RewardType.dungeonNormal)
						{
							langData = 62522;
						}
						else if (i == (int)QuestExploreReward.RewardType.dungeonClose)
						{
							langData = 62526;
						}
						isOpen = true;
					}
						
					if ((i == (int)QuestExploreReward.RewardType.dungeonNormal) || isIgnore == true)
					{
						target = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, item1.Key, TableManager.String(item1.Value._name));
					}
					else
					{
						target = TableManager.String(item1.Value._name);
					}
				}

				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));

				if (dicDungeonList1.Count == allDungeonCount)
				{
					break;
				}
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.dungeonExpedition)
			{
			// Expedition dungeons are never links and always go to list3, using the same
			// all-dungeons shortcut as the other dungeon types.
			var dic = TableManager.Instance.GetDungeonExpeditionFromItemIdToDungeonList(itemInfo._index);

			foreach (var item1 in dic)
			{
				langData = 62503;
				isOpen = false;
				isIgnore = false;
				target = string.Empty;

				if (dic.Count == allDungeonCount)
				{
					target = TableManager.String(62599);
				}
				else
				{
					target = TableManager.String(item1.Value._name);
				}

				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));

				if (dic.Count == allDungeonCount)
				{
					break;
				}
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.bossHunt)
			{
			// Boss ids with no monster row are skipped. The rest go to list3 as plain names under
			// 62504.
			var dic3 = TableManager.Instance.getBossMonsterFromItemIdToBossList(itemInfo._index);

			foreach(var item3 in dic3)
			{
				langData = 62504;
				isOpen = false;
				isIgnore = false;
				target = string.Empty;

				var monster = TableManager.Instance.GetMonster(item3.Key);
				if (monster == null)
					continue;

				target = TableManager.String(monster._name);

				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.production)
			{
			var dic5 = TableManager.Instance.GetProductionFromItemIdToFacilityList(itemInfo._index);

			foreach(KeyValuePair<int, DesignFacility> item5 in dic5)
			{
				langData = 62505;
				isOpen = false;
				isIgnore = false;
				target = string.Empty;

				// A facility counts as built when the town entry's _idx is above 0. It then
				// becomes a 62525 link in list1; otherwise it is a plain 62505 name in list3.
				Town town = Global.Instance.GetInventory().GetTownFacility(item5.Key);
				if (0 < town._idx)
				{
					isIgnore = true;
				}
				
				if (isIgnore == true)
				{
					langData = 62525;
					target = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, item5.Key, TableManager.String(item5.Value._name));
					isOpen = true;
				}
				else
				{
					target = TableManager.String(item5.Value._name);
				}

				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.ranking)
			{
			// However many ranking rows exist, only the first one is used. It adds one link with
			// id 0 and text 62507 to list2, without any template around it; moveUrl ignores the id
			// for this type.
			var dic7 = TableManager.Instance.getRankRewardFromItemIdToRankingRewardList(itemInfo._index);

			foreach(KeyValuePair<int, DesignRankingReward> item7 in dic7)
			{
				isOpen = false;
				isIgnore = false;
				target = string.Empty;

				target += string.Format("[u][url={0},{1}]{2}[/url][/u]", i, 0, TableManager.String(62507));
				list2.Add(target);

				break;
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.essenceProduction)
			{
			// Removes repeats by display name. A name is skipped when any earlier kept name
			// contains it, not only when the two are equal. An essence the player owns becomes a
			// 62528 link keyed by the essence design id in list1; the others are plain 62508 lines
			// in list3.
			var dic8 = TableManager.Instance.getEssenceProductionFromItemIdToEssenceProductionList(itemInfo._index);
			var listTmpName = new List<string>();
			bool isContain = false;
			string nameTmp =string.Empty;

			foreach(KeyValuePair<int, DesignEssenceProduction> item8 in dic8)
			{
				nameTmp = TableManager.String(item8.Value._name);
				isContain = false;
				foreach(string contain in listTmpName)
				{
					if (contain.Contains(nameTmp) == true)
					{
						isContain = true;
						break;
					}
				}
				
				if (isContain == true)
					continue;

				listTmpName.Add(nameTmp);

				langData = 62508;
				isOpen = false;
				isIgnore = false;
				target = nameTmp;

				if (Global.Instance.GetInventory().GetEssenceByDesignId(item8.Value._id) != null)
				{
					langData = 62528;
					isOpen = true;
					target = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, item8.Value._id, nameTmp);
				}
				
				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));
			}			
			}
			else if (i == (int)QuestExploreReward.RewardType.monsterAttackName)
			{
			// Plain 62509 lines in list3, one per monster row.
			var dic9 = TableManager.Instance.GetMonsterFromItemIdToMonsterList(itemInfo._index);

			foreach(KeyValuePair<int, DesignMonster> item9 in dic9)
			{
				langData = 62509;
				isOpen = false;
				isIgnore = false;
				target = TableManager.String(item9.Value._name);

				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.shop)
			{
			var dic10 = TableManager.Instance.getShopFromItemIdToShopList(itemInfo._index);

			// Only the first shop row is used. Its category is written as the link id, which
			// moveUrl turns into a shop tab.
			if (0 < dic10.Count)
			{
				DesignShop designShop = null;
				foreach(KeyValuePair<int, DesignShop> item10 in dic10)
				{
					designShop = item10.Value;
					break;
				}

				if (designShop != null)
				{
					isOpen = false;
					isIgnore = false;

					target = string.Format("[u][url={0},{1}]{2}[/url][/u]", (byte)i, (long)designShop._category, TableManager.String(62530));
					list2.Add(target);
				}
			}
			}		
			else if (i == (int)QuestExploreReward.RewardType.tower)
			{
			// dimension 
			int menuOpenDimension = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_DIMENSION"));
			// The tower is open when the index of the player's honor row, looked up from the honor
			// points, is at least the MENUOPEN_DIMENSION config value.
			DesignHonor selHonorInfo = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

			var listByItemId = TableManager.Instance.getDimensionFromItemIdToDimensionList(itemInfo._index);
			foreach (KeyValuePair<int, DesignDimension> dimensionPair in listByItemId)
			{
				DesignDimension designDimensionInfo = dimensionPair.Value;

				isOpen = false;
				isIgnore = false;
				
				target = string.Empty;

				string dimensionName = string.Empty;
				// Type dm1 is named 64301. Any other type is named only when it matches the
				// current dimension event id; entries with no name are skipped.
				if (designDimensionInfo._type == DesignDimension.Type.dm1)
				{
					dimensionName = TableManager.String(64301);
				}
				else
				{
					var eventInfo = TableManager.Instance.FindDimensionEvent();
					if (eventInfo != null && (int)designDimensionInfo._type == eventInfo._eventID)
					{
						dimensionName = TableManager.String(eventInfo._name);
					}
				}

				if (string.IsNullOrEmpty(dimensionName))
					continue;

				if (menuOpenDimension <= selHonorInfo._index)
				{
					isIgnore = true;
				}

				// Open towers become 62532 links (name and stage) in list2. Closed ones are plain
				// 62531 text in list3.
				if (isIgnore == true)
				{
					target = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, designDimensionInfo._id, string.Format(TableManager.String(62532), dimensionName, designDimensionInfo._stage));
				}
				else
				{
					target = string.Format(TableManager.String(62531), dimensionName, designDimensionInfo._stage);
				}

				if (isIgnore == true)
					list2.Add(target);
				else
					list3.Add(target);
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.tesseract)
			{
			// cube
			int menuOpenCube = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CUBE"));
			// Uses the same honor rule with MENUOPEN_CUBE. The break means at most one entry is
			// added, however many cube rows match; it is a link with id 0 in list2 when open, or
			// plain 62533 text in list3 when closed.
			DesignHonor selHonorInfo = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			var listByItemId = TableManager.Instance.getCubeFromItemIdToCubeList(itemInfo._index);
			foreach(var designCubeInfo in listByItemId)
			{
				isOpen = false;
				isIgnore = false;

				target = string.Empty;
				
				if (menuOpenCube <= selHonorInfo._index)
				{
					isIgnore = true;
				}

				if (isIgnore == true)
				{
					target = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, 0, TableManager.String(62534));
				}
				else
				{
					target = TableManager.String(62533);
				}

				if (isIgnore == true)
					list2.Add(target);
				else
					list3.Add(target);

				break;
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.supplySupport)
			{
				// supplySupport and quest never add entries.
				continue;
			}
			else if (i == (int)QuestExploreReward.RewardType.quest)
			{
				continue;
			}
			else if (i == (int)QuestExploreReward.RewardType.fort)
			{
			// Collapses forts to the worlds they belong to, so each world appears once. Each world
			// becomes a plain 62535 line in list3.
			var dicWorldList15 = new Dictionary<int, DesignOtherWorld>();
			var dic15 = TableManager.Instance.getFortFromItemIdToFortList(itemInfo._index);
			foreach (KeyValuePair<int, DesignFort> item15 in dic15)
			{
				if (dicWorldList15.ContainsKey(item15.Value._worldId) == true)
					continue;

				var otherWorldInfo = TableManager.Instance.getOtherWorld(item15.Value._worldId);
				dicWorldList15.Add((int)otherWorldInfo._id, otherWorldInfo);
			}

			foreach (KeyValuePair<int, DesignOtherWorld> item1 in dicWorldList15)
			{
				langData = 62535;
				isOpen = false;
				isIgnore = false;

				target = TableManager.String(item1.Value._name);

				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.EtEssenceProduction)
			{
			// Uses the same contains-based name check as essenceProduction, but the entries are
			// never links and always go to list3 under 62539.
			var dic16 = TableManager.Instance.getNewEssenceProductionFromItemIdToNewEssenceProductionList(itemInfo._index);
			var listTmpName16 = new List<string>();
			bool isContain = false;
			string nameTmp =string.Empty;

			foreach (KeyValuePair<int, DesignNewEssenceProduction> item16 in dic16)
			{
				nameTmp = TableManager.String(item16.Value._name);
				isContain = false;
				foreach (string contain in listTmpName16)
				{
					if (contain.Contains(nameTmp) == true)
					{
						isContain = true;
						break;
					}
				}
				
				if (isContain == true)
					continue;

				listTmpName16.Add(nameTmp);

				langData = 62539;
				isOpen = false;
				isIgnore = false;
				target = nameTmp;
				
				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));
			}			
			}
			else if (i == (int)QuestExploreReward.RewardType.guardPostMonster)
			{
			// Each value is a string table id for a world name. It is wrapped in 62510 and added
			// to list3.
			var dic17 = TableManager.Instance.getGuardPostFromItemIdToWorldNameList(itemInfo._index);

			foreach (int item17 in dic17)
			{
				langData = 62510;
				isOpen = false;
				isIgnore = false;

				target = TableManager.String(item17);

				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));
			}
			}
			else if (i == (int)QuestExploreReward.RewardType.depositType)
			{
			var dic18 = TableManager.Instance.GetFacilityFromItemIdToFacilityList(itemInfo._index);

			foreach(KeyValuePair<int, DesignFacility> item18 in dic18)
			{
				langData = 62540;
				isOpen = false;
				isIgnore = false;
				target = TableManager.String(item18.Value._name);

				// Only outside an expedition can a built facility (_idx above 0) become a 62541
				// link keyed by the facility index in list1. Otherwise the entry is a plain 62540
				// name in list3.
				Town town = Global.Instance.GetInventory().GetTownFacility(item18.Value._index);
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false)
				{
					if (0 < town._idx)
					{
						langData = 62541;
						isOpen = true;
						target = string.Format("[u][url={0},{1}]{2}[/url][/u]", i, item18.Value._index, target);
					}
				}

				if (isOpen == true)
					list1.Add(string.Format(TableManager.String(langData), target));
				else if(isIgnore == true)
					list2.Add(string.Format(TableManager.String(langData), target));
				else
					list3.Add(string.Format(TableManager.String(langData), target));
			}
			}
		}

		// append
		string totalString = string.Empty;
		// Every line, including the last, ends with a newline.
		foreach (string line in list1)
		{
			totalString += line + "\n";
		}
		foreach (string line in list2)
		{
			totalString += line + "\n";
		}
		foreach (string line in list3)
		{
			totalString += line + "\n";
		}

		label.text = totalString;
		
		// Called after the text is replaced, so the list opens at the top rather than at an offset
		// left by the old content.
		scrollView.ResetPosition();

		// Scrolling turns on only when there are 8 or more lines across all three lists. For
		// example, 3 + 2 + 2 = 7 lines leaves scrolling off.
		if (8 <= ((list1.Count + list2.Count + list3.Count)))
		{
			scrollView.enabled = true;
		}
		else
		{
			scrollView.enabled = false;
		}

		// Runs last, after all the labels are filled.
		base.updateInfo();
	}
	
	/// <summary>
	/// TextLink callback for the markup built in updateInfo. It expects "type,id" with both parts
	/// numeric; byte.Parse and long.Parse throw on anything else. A missing id leaves designId at
	/// 0. Example: "5,120" gives type 5 and designId 120.
	/// </summary>
	void moveUrl(string url)
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
			return ;

		if (null == url)
		{
			return ;
		}

		if (url.Length < 1)
			return ;

		string[] splitData = url.Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
		byte type = 0;
		long designId = 0;
		for (int i = 0 ; i < splitData.Length ; ++i)
		{
			if (i == 0)
			{
				type = byte.Parse(splitData[0]);
			}
			else if (i == 1)
			{
				designId = long.Parse(splitData[1]);
			}
		}

		// Opens the search popup at the world's index, but only when the world row exists.
		if (type == (int)QuestExploreReward.RewardType.explore)
		{
			DesignWorld designWorldInfo = TableManager.Instance.GetWorld((int)designId);
			if (designWorldInfo != null)
			{
				PopupSearch popupSearch = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
				popupSearch.InitPopup(designWorldInfo._index);
			}
		}
		else if (type == (int)QuestExploreReward.RewardType.dungeonNormal || type == (int)QuestExploreReward.RewardType.dungeonClose)
		{
			// An owned dungeon opens its live popup on the Production tab, using the instance
			// _idx. An unowned one opens the book popup by design id. Only Normal, Special and
			// Fortress types open anything.
			Dungeon dungeon = Global.Instance.GetInventory().GetDungeonByDesignId((int)designId);
			DesignDungeon designDungeonInfo = TableManager.Instance.GetDungeon((int)designId);

			if (dungeon != null)
			{
				if (designDungeonInfo._type == DesignDungeon.Type.Normal || designDungeonInfo._type == DesignDungeon.Type.Special)
				{
					PopupDungeon popupDungeen = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
					popupDungeen.InitPopup(dungeon._idx, false, PopupDungeon.Tab.Production);
				}
				else if (designDungeonInfo._type == DesignDungeon.Type.Fortress)
				{
					PopupDungeonFortress popupDungeon = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
					popupDungeon.InitPopup(dungeon._idx, false, PopupDungeonFortress.Tab.Production);
				}
			}
			else
			{
				if (designDungeonInfo._type == DesignDungeon.Type.Normal || designDungeonInfo._type == DesignDungeon.Type.Special)
				{
					PopupBookDungeon popupDungeon = PopupManager.Instance.Show<PopupBookDungeon>(PopupManager.PopupType.BookDungeon, Define.PopupAnimation.Open, true);
					popupDungeon.InitPopup((int)designId, false);
				}
				else if (designDungeonInfo._type == DesignDungeon.Type.Fortress)
				{
					PopupBookFortress popupDungeon = PopupManager.Instance.Show<PopupBookFortress>(PopupManager.PopupType.BookFortress, Define.PopupAnimation.Open, true);
					popupDungeon.InitPopup((int)designId, false);
				}
			}
		}
		else if (type == (int)QuestExploreReward.RewardType.production)
		{
			// The current item's design index goes to the facility popups, or 0 when the card is
			// not an Item. Alien facilities use PopupFacility2, Factory facilities use
			// PopupAlchemy (without the item), and every other type uses PopupFacility.
			int selItemDesignId = 0;
			if (this._cardData._data is Item)
			{
				DesignItem selItemDesignInfo = (this._cardData._data as Item).getDesignData();
				if (selItemDesignInfo != null)
					selItemDesignId = selItemDesignInfo._index;
			}

			DesignFacility designFacilityInfo = TableManager.Instance.GetFacility((int)designId);
			if (designFacilityInfo._type == (int)DesignFacility.TownFacilityType.Alien)
			{
				PopupFacility2 popupAlien = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
				popupAlien.InitPopup((int)designId, selItemDesignId);
			}
			else if (designFacilityInfo._type == (int)DesignFacility.TownFacilityType.Factory)
			{
				PopupAlchemy popupAlchemy = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
				popupAlchemy.InitPopup((int)designId);
			}
			else
			{
				PopupFacility popupFacility = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
				popupFacility.InitPopup((int)designId, selItemDesignId);
			}
		}
		else if (type == (int)QuestExploreReward.RewardType.ranking)
		{
			PopupPvp popupPvp = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
			popupPvp.InitPopup();
		}
		else if (type == (int)QuestExploreReward.RewardType.essenceProduction)
		{
			// Only an owned essence sends a WWWGetEssence request, with its instance index and
			// _openPopup set; otherwise nothing happens.
			Essence hasEssence = Global.Instance.GetInventory().GetEssenceByDesignId((int)designId);
			if (hasEssence != null)
			{
				var packet = WebConnector.Instance.Add<WWWGetEssence>();
				packet._inputParam._idxList.Add(hasEssence._idx);
				packet._inputParam._openPopup = true;
				packet.isCreateIndicator = true;
				packet.Req();
			}
		}
		else if (type == (int)QuestExploreReward.RewardType.shop)
		{
			// The tab is stored in game data before the Shop scene loads.
			Global.Instance._GameData._initShopTab = (PopupShop.Tab)(int)designId;

			SceneDirector.ChangeScene("Shop");
		}
		else if (type == 0)
		{
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene("Town");
		}
		else if (type == (int)QuestExploreReward.RewardType.tower)
		{
			DesignDimension dimensionInfo = TableManager.Instance.GetDimension((int)designId);
			// The last floor is reset to 0 and the dimension type stored before the DimensionTower
			// scene loads.
			Global.Instance._GameData._lastDimensionFloor = 0;
			Global.Instance._GameData._curDimensionType = dimensionInfo._type;

			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene("DimensionTower");
		}
		else if (type == (int)QuestExploreReward.RewardType.tesseract)
		{
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene("DimensionCube");
		}
		else if (type == (int)QuestExploreReward.RewardType.depositType)
		{
			// The id here is the facility index written by the depositType branch, which only
			// builds links for facilities with a town entry.
			Town town = Global.Instance.GetInventory().GetTownFacility((int)designId);

			PopupFacilityInfoSpecial popupSpecial = PopupManager.Instance.Show<PopupFacilityInfoSpecial>(PopupManager.PopupType.FacilityInfo_Special, Define.PopupAnimation.Open, true);
			popupSpecial.InitPopup(town._facilityId, town._slot);
		}
        
		// Runs after every link type, including ones no branch matched, whenever an Auction popup
		// is present.
		PopupAuction popupAuction = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
        if (null != popupAuction)
        {
            popupAuction.UpdateInformation(0, null, 1);
        }
	}
}
