/*
 * Reads the design tables (ranking mode, shop, in-app products, dungeon events, nations, boss
 * monsters, boss fight money, general store, industry, industry promotion and skill effects) from
 * XML into the TableManager's dictionaries, with one iterator coroutine per table. Each coroutine
 * loads its document with LoadXMLTableData, clears its target dictionaries, and builds one record
 * from each child of the Root element. The records are added keyed by a column, or merged under a
 * type in the promotion table. An iterator runs nothing until it is enumerated, so these loaders
 * have effect only when driven, for example by StartCoroutine. They share _waitFrameCount and
 * FRAME_RATE to spread parsing over several frames, and the shop and boss loaders also build
 * reverse indexes from item id to the rows that grant that item.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Xml;

/// <summary>
/// 테이블을 관리하는 클래스 입니다.
/// </summary>
public partial class TableManager
{
	#region XML

	/// <summary>
	/// rankingMode 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignRankingMode()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "rankingMode");

		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignRankingMode.Clear();

		foreach(XmlNode node in langNodeList)
		{
			DesignRankingMode Temp = new DesignRankingMode();
			// The byte cast keeps only the low 8 bits, so ranks must stay in 0–255 to be stored
			// unchanged. For example, 300 would be stored as 44.
			Temp._rank = (byte)UtilXml.GetAttrVal_I(node, "rank");
			Temp._rankName = UtilXml.GetAttrVal_I(node, "rankName");
			Temp._rankAccumulatePoint = UtilXml.GetAttrVal_I(node, "rankAccumulatePoint");
			Temp._rankResetPoint = UtilXml.GetAttrVal_I(node, "rankResetPoint");
			Temp._rankNoPlayerResetPoint = UtilXml.GetAttrVal_I(node, "rankNoPlayerResetPoint");
			Temp._rankNoPlayGameCount = UtilXml.GetAttrVal_I(node, "rankNoPlayGameCount");
			Temp._matchingLevel = UtilXml.GetAttrVal_I(node, "matchingLevel");
			Temp._goldPlayPrice = UtilXml.GetAttrVal_I(node, "goldPlayPrice");
			Temp._winValue = UtilXml.GetAttrVal_F(node, "winValue");
			Temp._loseValue = UtilXml.GetAttrVal_F(node, "loseValue");

			// Dictionary.Add throws ArgumentException on a repeated rank, so every row's rank must
			// be unique.
			_dicDesignRankingMode.Add(Temp._rank, Temp);

			// _waitFrameCount is shared by all loaders and is not reset when a table starts. The
			// yield therefore comes after every FRAME_RATE rows counted across tables, and a table
			// can yield on its first row if the previous one left the counter near the limit.
			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// shop 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignShop()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "shop");

		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignShop.Clear();
		_dicDesignShopFromItemIdToShopList.Clear();

		// Sale dates are written as five hyphen-separated integers: year, month, day, hour and
		// minute. Seconds are always set to 0.
		char[] dateSplitChar = {'-'};
		char[] packageSplitChar = {','};

		string[] splitString = null;
		string[] splitString2 = null;

		string str = string.Empty;
		int informationType = 0;

		foreach (XmlNode node in langNodeList)
		{
			DesignShop Temp = new DesignShop();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._category = (DesignShop.Category)UtilXml.GetAttrVal_I(node, "category");
			Temp._order = UtilXml.GetAttrVal_I(node, "order");

			str = UtilXml.GetAttrVal_S(node, "saleStartDate");
			splitString = str.Split(dateSplitChar);
			// Fewer than five parts throws IndexOutOfRangeException, non-numeric text throws
			// FormatException, and an impossible date throws ArgumentOutOfRangeException. Any of
			// these stops the coroutine partway through the table.
			Temp._startTime = new DateTime(Convert.ToInt32(splitString[0]), Convert.ToInt32(splitString[1]), Convert.ToInt32(splitString[2]), Convert.ToInt32(splitString[3]), Convert.ToInt32(splitString[4]), 0);

			str = UtilXml.GetAttrVal_S(node, "saleEndDate");
			splitString = str.Split(dateSplitChar);
			Temp._endTime = new DateTime(Convert.ToInt32(splitString[0]), Convert.ToInt32(splitString[1]), Convert.ToInt32(splitString[2]), Convert.ToInt32(splitString[3]), Convert.ToInt32(splitString[4]), 0);

			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			Temp._longDescription = UtilXml.GetAttrVal_I(node, "longDescription");
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._limitedType = (DesignShop.LimitedType)UtilXml.GetAttrVal_I(node, "limitedType");
			Temp._limitedCount = UtilXml.GetAttrVal_I(node, "limitedCount");
			Temp._limitedTime = (DesignShop.LimitedTimeType)UtilXml.GetAttrVal_I(node, "limitedTime");
			Temp._refundNotice = UtilXml.GetAttrVal_I(node, "refundNotice");
			Temp._sellType = UtilXml.GetAttrVal_I(node, "sellType");
			Temp._price = UtilXml.GetAttrVal_I(node, "price");
			Temp._itemType = UtilXml.GetAttrVal_I(node, "itemType");
			Temp._itemValue = UtilXml.GetAttrVal_I(node, "itemValue");
			Temp._itemBonusValue = UtilXml.GetAttrVal_I(node, "itemBonusValue");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._label = UtilXml.GetAttrVal_S(node, "label");
			Temp._functionType = (DesignShop.FunctionType)UtilXml.GetAttrVal_I(node, "functionType");
			Temp._functionValue = UtilXml.GetAttrVal_I(node, "functionValue");
			Temp._iosProductId = UtilXml.GetAttrVal_I(node, "iosProductId");
			Temp._androidProductId = UtilXml.GetAttrVal_I(node, "androidProductId");
			Temp._oneStoreProductId = UtilXml.GetAttrVal_I(node, "onestoreProductId");

			// 패키지 아이템
			str = UtilXml.GetAttrVal_S(node, "packageItemType");
			// packageItemType and packageItemValue are parallel comma lists, and the i-th id pairs
			// with the i-th value. For example, "3,7" with "10,20" gives (3,10) and (7,20). A
			// value list shorter than the id list throws IndexOutOfRangeException, and an empty
			// type string means no package.
			if (str.Length > 0)
			{
				splitString = str.Split(packageSplitChar);
				str = UtilXml.GetAttrVal_S(node, "packageItemValue");
				splitString2 = str.Split(packageSplitChar);
				for (int i = 0; i < splitString.Length; ++i)
				{
					DesignShop.PackageData data = new DesignShop.PackageData();
					data._id = int.Parse(splitString[i]);
					data._value = int.Parse(splitString2[i]);
					Temp._packageItem.Add(data);
				}
			}

			// 인포메이션 타입
			informationType = UtilXml.GetAttrVal_I(node, "informationType");
			// Any nonzero informationType counts as true, not just 1.
			Temp._informationType = informationType == 0 ? false : true;

			// The row is added before the duplicate scan below so that the scan can compare it
			// with the shops already loaded. A repeated id throws here.
			_dicDesignShop.Add(Temp._id, Temp);

			// 아이템이 있는 상점들 Create.
			if (0 < Temp._itemType)
			{
				Dictionary<int, DesignShop> dicDesignShopList = null;

				// The inner dictionary is taken out and then re-added under the same key. The net
				// effect is the same as updating it in place, and a new dictionary is made the
				// first time an item type appears.
				if (_dicDesignShopFromItemIdToShopList.ContainsKey(Temp._itemType))
				{
					_dicDesignShopFromItemIdToShopList.TryGetValue(Temp._itemType, out dicDesignShopList);
					_dicDesignShopFromItemIdToShopList.Remove(Temp._itemType);
				}
				else
				{
					dicDesignShopList = new Dictionary<int, DesignShop>();
				}

				// This guard keeps a shop from being listed twice under one item.
				if (false == dicDesignShopList.ContainsKey(Temp._id))
					dicDesignShopList.Add(Temp._id, Temp);

				_dicDesignShopFromItemIdToShopList.Add(Temp._itemType, dicDesignShopList);
			}

			// 패키지아이템에 있는 아이템들 Create.
			foreach(DesignShop.PackageData data in Temp._packageItem)
			{
				// The shop is also indexed under each positive package item id. If a package
				// repeats the shop's own _itemType, the ContainsKey check below stops a second
				// entry.
				if (0 < data._id)
				{
					Dictionary<int, DesignShop> dicDesignShopList = null;

					if (_dicDesignShopFromItemIdToShopList.ContainsKey(data._id))
					{
						_dicDesignShopFromItemIdToShopList.TryGetValue(data._id, out dicDesignShopList);
						_dicDesignShopFromItemIdToShopList.Remove(data._id);
					}
					else
					{
						dicDesignShopList = new Dictionary<int, DesignShop>();
					}

					if (false == dicDesignShopList.ContainsKey(Temp._id))
						dicDesignShopList.Add(Temp._id, Temp);

					_dicDesignShopFromItemIdToShopList.Add(data._id, dicDesignShopList);
				}
			}


			// After each row is added, every pair of shops in the table is compared, so loading n
			// rows costs on the order of n³ comparisons. The row just added is dropped when it
			// matches an earlier shop on a positive product id, and the earlier shop is kept.
			List<int> duplicateList = new List<int>();
			foreach (DesignShop shopTemp in _dicDesignShop.Values)
			{
				foreach (DesignShop shopTemp2 in _dicDesignShop.Values)
				{
					// The second condition limits shopTemp2 to the row just added, so only that
					// row can ever be flagged. For each earlier shop, the OneStore, Android and
					// iOS ids are checked in that order, and the first positive match wins. For
					// example, if shop 1 and new shop 2 share Android id 5, shop 2 is flagged.
					if (shopTemp._id != shopTemp2._id && shopTemp2._id == Temp._id)
					{
						if (0 < shopTemp._oneStoreProductId && shopTemp._oneStoreProductId.Equals(shopTemp2._oneStoreProductId))
						{
							// The same id can be added once per matching earlier shop. The
							// ContainsKey check in the removal loop makes those repeats harmless.
							duplicateList.Add(shopTemp2._id);
						}
						else if (0 < shopTemp._androidProductId && shopTemp._androidProductId.Equals(shopTemp2._androidProductId))
						{
							duplicateList.Add(shopTemp2._id);
						}
						else if (0 < shopTemp._iosProductId && shopTemp._iosProductId.Equals(shopTemp2._iosProductId))
						{
							duplicateList.Add(shopTemp2._id);
						}
					}
				}
			}

			// Removal happens here, after the scan, because removing from a dictionary while
			// enumerating its Values would throw. Entries already added to the item-to-shop lists
			// are removed with it.
			foreach(int index in duplicateList)
			{
				if(true == _dicDesignShop.ContainsKey(index))
				{
					Log.Normal("TableManager::LoadDesignShop() duplicate iapId");
					_dicDesignShop.Remove(index);
					// The removed id is taken out of every item's shop list. A list left with no
					// shops stays in the index as an empty dictionary.
					foreach (Dictionary<int, DesignShop> shopList in _dicDesignShopFromItemIdToShopList.Values)
						shopList.Remove(index);
				}
			}

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// shopIAP 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignShopIAP()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "shopIAP");

		XmlNode rootNode = doc.SelectSingleNode("/Root");

		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignShopIAP.Clear();

		foreach(XmlNode node in langNodeList)
		{
			DesignShopIAP Temp = new DesignShopIAP();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			// The integer marketType is cast straight to the enum with no range check, so unknown
			// values are kept as they are.
			Temp._type = (DesignShopIAP.eMarketType)UtilXml.GetAttrVal_I(node, "marketType");
			Temp._configName = UtilXml.GetAttrVal_S(node, "configName");
			Temp._productValue = UtilXml.GetAttrVal_S(node, "productValue");
			// Prices are stored as raw strings in KRW, USD and JPY, and no parsing or validation
			// is done here.
			Temp._KRW = UtilXml.GetAttrVal_S(node, "krw");
			Temp._USD = UtilXml.GetAttrVal_S(node, "usd");
			Temp._JPY = UtilXml.GetAttrVal_S(node, "jpy");

			_dicDesignShopIAP.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// dungeonEvent 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignDungeonEvent()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dungeonEvent");

		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignDungeonEvent.Clear();

		foreach(XmlNode node in langNodeList)
		{
			DesignDungeonEvent Temp = new DesignDungeonEvent();
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
			// type and dungeonState are truncated to byte, so values above 255 wrap around.
			Temp._type = (byte)UtilXml.GetAttrVal_I(node, "type");
			Temp._dungeonState = (byte)UtilXml.GetAttrVal_I(node, "dungeonState");
			Temp._actionValue = UtilXml.GetAttrVal_I(node, "actionValue");
			Temp._time = UtilXml.GetAttrVal_I(node, "time");

			// The key is the id column, stored in _index. Duplicate ids throw.
			_dicDesignDungeonEvent.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// nation 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignNation()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "nation");

		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignNation.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignNation Temp = new DesignNation();
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");

			// Nation ids must be unique, or Add throws.
			_dicDesignNation.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// bossMonster 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignBossMonster()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "bossMonster");

		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignBossMonster.Clear();
		_dicDesignBossMonsterFromItemIdToBossList.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignBossMonster Temp = new DesignBossMonster();
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			Temp._getMedal1 = UtilXml.GetAttrVal_I(node, "getMedal1");
			Temp._getMedal2 = UtilXml.GetAttrVal_I(node, "getMedal2");
			Temp._getMedal3 = UtilXml.GetAttrVal_I(node, "getMedal3");
			Temp._getMedal = UtilXml.GetAttrVal_I(node, "getMedal");
			Temp._rewardItemCount1 = UtilXml.GetAttrVal_I(node, "rewardItemCount1");
			Temp._rewardItemCount2 = UtilXml.GetAttrVal_I(node, "rewardItemCount2");
			Temp._rewardItemCount3 = UtilXml.GetAttrVal_I(node, "rewardItemCount3");
			Temp._rewardItemCount = UtilXml.GetAttrVal_I(node, "rewardItemCount");
			string strId = UtilXml.GetAttrVal_S(node, "rewardType");
			string strCount = UtilXml.GetAttrVal_S(node, "rewardValue");
			string strValue = UtilXml.GetAttrVal_S(node, "rewardSeed");

			// RemoveEmptyEntries drops blank pieces. For example, "1,,2" gives two ids, and an
			// empty attribute gives an empty array and no rewards.
			string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			string[] strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			string[] strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

			// rewardType, rewardValue and rewardSeed are parallel lists. If their lengths differ
			// after splitting, the whole reward list is skipped without any error, and the boss is
			// still loaded.
			if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length)
			{
				for (int i = 0; i < strIdList.Length; ++i)
				{
					DesignBossReward reward = new DesignBossReward();
					reward._id = int.Parse(strIdList[i]);
					reward._count = int.Parse(strCountList[i]);
					reward._seed = int.Parse(strValueList[i]);

					// For a repeated reward id, the first occurrence wins, and later count and
					// seed values for that id are ignored.
					if (false == Temp._rewardItemList.ContainsKey(reward._id))
						Temp._rewardItemList.Add(reward._id, reward);
				}
			}


			// Duplicate boss ids throw. The boss is added before indexing, so it exists in both
			// maps.
			_dicDesignBossMonster.Add(Temp._index, Temp);

			// 보상이 있는 Boss들을 보스 아이템 아이디로 묶기.
			foreach (KeyValuePair<int, DesignBossReward> pair in Temp._rewardItemList)
			{
				// A fresh dictionary is built with this boss first and the existing entries for
				// the item are copied into it, then it replaces the old entry. For example, if
				// item 7 already maps to boss {1}, boss 4 rewarding item 7 leaves item 7 mapped to
				// {4, 1}.
				Dictionary<int, DesignBossMonster> tempBossList = new Dictionary<int, DesignBossMonster>();
				tempBossList.Add(Temp._index, Temp);

				Dictionary<int, DesignBossMonster> bossList = null;

				if (_dicDesignBossMonsterFromItemIdToBossList.TryGetValue(pair.Key, out bossList))
				{
					foreach (KeyValuePair<int, DesignBossMonster> originPair in bossList)
					{
						if (false == tempBossList.ContainsKey(originPair.Key))
							tempBossList.Add(originPair.Key, originPair.Value);
					}

					// 값 더해줬으므로 제거
					_dicDesignBossMonsterFromItemIdToBossList.Remove(pair.Key);
				}

				_dicDesignBossMonsterFromItemIdToBossList.Add(pair.Key, tempBossList);
			}

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// bossMonsterFightMoney 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignBossMonsterFightMoney()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "bossMonsterFightMoney");

		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignBossMonsterFightMoney.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignBossMonsterFightMoney Temp = new DesignBossMonsterFightMoney();
			Temp._count = UtilXml.GetAttrVal_I(node, "fightCount");
			Temp._multiply = UtilXml.GetAttrVal_I(node, "multiplyVlaue");

			// Tracks the row with the lowest fightCount as first and the row with the highest as
			// last. The comparisons are strict, so on a tie the earlier row is kept.
			if (null == _firstDesignBossMonsterFightMoney)
			{
				_firstDesignBossMonsterFightMoney = Temp;
			}
			else
			{
				if (_firstDesignBossMonsterFightMoney._count > Temp._count)
					_firstDesignBossMonsterFightMoney = Temp;
			}

			if(null == _lastDesignBossMonsterFightMoney)
			{
				_lastDesignBossMonsterFightMoney = Temp;
			}
			else
			{
				if (_lastDesignBossMonsterFightMoney._count < Temp._count)
					_lastDesignBossMonsterFightMoney = Temp;
			}

			// fightCount is the dictionary key, so each count may appear only once.
			_dicDesignBossMonsterFightMoney.Add(Temp._count, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// generalStore 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignGeneralStore()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "generalStore");

		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignGeneralStore.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignGeneralStore Temp = new DesignGeneralStore();
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
			// The cast to short keeps only the low 16 bits, so honor must fit in −32768 to 32767
			// to be stored unchanged.
			Temp._honor = (short)UtilXml.GetAttrVal_I(node, "honor");
			Temp._seed = UtilXml.GetAttrVal_I(node, "seed");
			Temp._itemType = UtilXml.GetAttrVal_I(node, "itemType");
			Temp._itemValue = UtilXml.GetAttrVal_I(node, "itemValue");
			Temp._needItemType = UtilXml.GetAttrVal_I(node, "needItemType");
			Temp._needItemValue = UtilXml.GetAttrVal_I(node, "needItemValue");

			_dicDesignGeneralStore.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// industry 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignIndustry()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "industry");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignIndustry.Clear();

		string str = string.Empty;
		char[] SplitChar = { ',' };
		string[] splitString = null;

		foreach (XmlNode node in langNodeList)
		{
			DesignIndustry Temp = new DesignIndustry();
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._backFolder = UtilXml.GetAttrVal_S(node, "backgroundFolder");
			Temp._backAtlas = UtilXml.GetAttrVal_S(node, "backgroundAtlas");
			Temp._backImage = UtilXml.GetAttrVal_S(node, "backgroundImage");

			str = UtilXml.GetAttrVal_S(node, "openIndustry");
			// openIndustry is an optional comma list of industry ids. An empty string leaves
			// _openIndustryList empty. Empty entries are not removed, so a trailing comma makes
			// int.Parse throw FormatException.
			if (str.Length > 0)
			{
				splitString = str.Split(SplitChar);
				for (int i = 0; i < splitString.Length; ++i)
				{
					Temp._openIndustryList.Add(int.Parse(splitString[i]));
				}
			}


			Temp._needIndustryPoint = UtilXml.GetAttrVal_I(node, "needIndustryPoint");
			Temp._maxLevel = UtilXml.GetAttrVal_I(node, "maxLevel");
			Temp._promotionType = UtilXml.GetAttrVal_I(node, "promotionType");
			Temp._formatType = UtilXml.GetAttrVal_I(node, "formatType");

			// The enum cast accepts any integer without checking it.
			Temp._functionType = (DesignIndustry.FunctionType)UtilXml.GetAttrVal_I(node, "functionType");
			
			str = UtilXml.GetAttrVal_S(node, "functionCondition");
			// functionCondition is parsed the same way as openIndustry, into a list of ints in
			// file order.
			if (str.Length > 0)
			{
				splitString = str.Split(SplitChar);
				for (int i = 0; i < splitString.Length; ++i)
				{
					Temp._functionCondition.Add(int.Parse(splitString[i]));
				}
			}

			Temp._functionValue = UtilXml.GetAttrVal_I(node, "functionValue");
			Temp._functionPlus = UtilXml.GetAttrVal_I(node, "functionPlus");
			Temp._desc = UtilXml.GetAttrVal_I(node, "description");
			Temp._levelDesc = UtilXml.GetAttrVal_I(node, "levelDescription");

			// Industry ids must be unique, or Add throws.
			_dicDesignIndustry.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// industryPromotion 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignIndustryPromotion()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "industryPromotion");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignIndustryPromotion.Clear();

		string str = string.Empty;
		char[] SplitChar = { ',' };
		string[] splitString = null;
		string[] splitString2 = null;
		Dictionary<int, int> itemList = null;

		foreach (XmlNode node in langNodeList)
		{
			// Several rows can share a type. They all fill one DesignIndustryPromotion, which is
			// created the first time the type is seen.
			DesignIndustryPromotion Temp = null;

			int type = UtilXml.GetAttrVal_I(node, "type");
			if (false == _dicDesignIndustryPromotion.TryGetValue(type, out Temp))
			{
				Temp = new DesignIndustryPromotion();
				Temp._type = type;

				_dicDesignIndustryPromotion.Add(Temp._type, Temp);
			}

			// Within a type, rows are grouped by grade. Rows with the same type and grade add
			// their items to the same itemList.
			int level = UtilXml.GetAttrVal_I(node, "grade");
			if (false == Temp._promotionItemList.TryGetValue(level, out itemList))
			{
				itemList = new Dictionary<int, int>();
				Temp._promotionItemList.Add(level, itemList);
			}

			// itemType and itemValue are parallel comma lists forming item id → value pairs. There
			// is no empty check here, so an empty itemType makes int.Parse throw. A repeated item
			// id within one type and grade, even across rows, makes itemList.Add throw.
			str = UtilXml.GetAttrVal_S(node, "itemType");
			splitString = str.Split(SplitChar);
			str = UtilXml.GetAttrVal_S(node, "itemValue");
			splitString2 = str.Split(SplitChar);
			for (int i = 0; i < splitString.Length; ++i)
			{
				itemList.Add(int.Parse(splitString[i]), int.Parse(splitString2[i]));
			}

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// skillEffect 로드
	/// </summary>
	/// <returns></returns>
	IEnumerator xmlLoadDesignSkillEffect()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "skillEffect");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignSkillEffect.Clear();

		string str = string.Empty;
		char[] SplitChar = { ',' };
		string[] splitString = null;
		int fightFunction = 0;

		foreach (XmlNode node in langNodeList)
		{
			DesignSkillEffect Temp = new DesignSkillEffect();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._effectFolder = UtilXml.GetAttrVal_S(node, "effectFolder");
			Temp._effectName = UtilXml.GetAttrVal_S(node, "effectPrefabName");
			Temp._effectTimming = (DesignSkillEffect.EffectTimming)UtilXml.GetAttrVal_I(node, "effectTimming");

			str = UtilXml.GetAttrVal_S(node, "ignoreOtherEffect");
			if (str.Length > 0)
			{
				splitString = str.Split(SplitChar);
				for (int i = 0; i < splitString.Length; ++i)
				{
					fightFunction = int.Parse(splitString[i]);
					// Entries that are zero or negative are skipped. For example, "0" yields an
					// empty ignore list and "0,12" yields [12].
					if(fightFunction > 0)
						Temp._ignoreOtherEffect.Add(fightFunction);
				}
			}

			Temp._position = (DesignSkillEffect.Position)UtilXml.GetAttrVal_I(node, "effectLocation");
			Temp._colorEffect = UtilXml.GetAttrVal_I(node, "colorEffect");
			// Only a scale value of exactly 1 sets _isScale. Any other value, including 2, leaves
			// it false.
			Temp._isScale = (UtilXml.GetAttrVal_I(node, "scale") == 1) ? true : false;
			Temp._soundFolder = UtilXml.GetAttrVal_S(node, "soundFolder");
			Temp._soundName = UtilXml.GetAttrVal_S(node, "soundFileName");

			// Skill effect ids must be unique, or Add throws ArgumentException.
			_dicDesignSkillEffect.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion
}
