/*
 * Loads game design tables from XML files into TableManager dictionaries: character promotion,
 * upgrade prices, schedule seasons, worlds, world types and groups, character, monster and item
 * gacha, and character recruitment. Each loader is a coroutine that reads one named table, treats
 * every child of /Root as a row, clears its target collection, fills one design object per row and
 * stores it. All loaders share _waitFrameCount and yield a WaitForEndOfFrame after every
 * FRAME_RATE rows, so a long load is spread over frames. None of them does any work until its
 * enumerator is stepped, as by Unity's coroutine runner.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 테이블 데이터를 관리하는 클래스
/// </summary>
public partial class TableManager
{
	// Design 크리쳐 Promotion 테이블
	private IEnumerator xmlLoadDesignCharacterPromotion()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterPromotion");
		// SelectSingleNode returns null when the document has no Root element, and the next line
		// would then throw a NullReferenceException.
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		// Clearing first makes a second run replace the table instead of appending to it; without
		// it, every Add below would throw on the keys left from the earlier load.
		_dicDesignCharacterPromotion.Clear();

        int nRow = 0;
		foreach (XmlNode node in langNodeList)
		{
            DesignCharacterPromotion Temp = new DesignCharacterPromotion();

            // The key is the row's 1-based position, not an attribute, so the first row gets 1 and
            // the second gets 2. Reordering rows in the XML changes which record each key points
            // to.
            Temp._index = ++nRow;
            Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			Temp._price = UtilXml.GetAttrVal_I(node, "price");
			Temp._item1= UtilXml.GetAttrVal_I(node, "item1");
			Temp._item2 = UtilXml.GetAttrVal_I(node, "item2");
			Temp._item3 = UtilXml.GetAttrVal_I(node, "item3");
			Temp._item4 = UtilXml.GetAttrVal_I(node, "item4");
			Temp._item5 = UtilXml.GetAttrVal_I(node, "item5");
			Temp._item6 = UtilXml.GetAttrVal_I(node, "item6");
			Temp._itemCount1 = UtilXml.GetAttrVal_I(node, "itemCount1");
			Temp._itemCount2 = UtilXml.GetAttrVal_I(node, "itemCount2");
			Temp._itemCount3 = UtilXml.GetAttrVal_I(node, "itemCount3");
			Temp._itemCount4 = UtilXml.GetAttrVal_I(node, "itemCount4");
			Temp._itemCount5 = UtilXml.GetAttrVal_I(node, "itemCount5");
			Temp._itemCount6 = UtilXml.GetAttrVal_I(node, "itemCount6");
			Temp._plusHp = UtilXml.GetAttrVal_I(node, "plusHp");
			Temp._plusAttack = UtilXml.GetAttrVal_I(node, "plusAttack");
			Temp._plusAttack_m = UtilXml.GetAttrVal_I(node, "plusAttack_m");
			Temp._plusDefense = UtilXml.GetAttrVal_I(node, "plusDefense");
			Temp._plusMobility = UtilXml.GetAttrVal_I(node, "plusMobility");
			Temp._plusLucky = UtilXml.GetAttrVal_I(node, "plusLucky");
			Temp._plusSearch = UtilXml.GetAttrVal_I(node, "plusSearch");
			Temp._plusProduce = UtilXml.GetAttrVal_I(node, "plusProduce");
			Temp._plusExcavate = UtilXml.GetAttrVal_I(node, "plusExcavate");
			Temp._plusTransport = UtilXml.GetAttrVal_I(node, "plusTransport");

			// Keys come from the row counter and so are unique; Add cannot collide here.
			_dicDesignCharacterPromotion.Add(Temp._index, Temp);

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            // The counter is not reset when a loader starts, so the rhythm carries across loaders
            // run one after another. If FRAME_RATE were 10, a 25-row table would yield after rows
            // 10 and 20 and leave 5 counted, and the next loader would yield after its fifth row.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                // Resuming after the end of the frame lets the frame, including any progress
                // display, render before loading goes on.
                yield return new WaitForEndOfFrame();
            }
		}
	}

	// Design 크리쳐 Upgrade 테이블
	private IEnumerator xmlLoadDesignCharacterUpgradePrice()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterUpgradePrice");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignCharacterUpgradePrice.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignCharacterUpgradePrice Temp = new DesignCharacterUpgradePrice();

			// Rows are keyed by their id attribute. A repeated id makes Add throw an
			// ArgumentException, which ends the coroutine with the dictionary only partly filled.
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
			Temp._jobGrade = UtilXml.GetAttrVal_I(node, "jobGrade");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			Temp._upgradePrice = UtilXml.GetAttrVal_I(node, "upgradePrice");

			_dicDesignCharacterUpgradePrice.Add(Temp._index, Temp);

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}

	// 탐색시간 설계 시즌
	private IEnumerator xmlLoadDesignScheduleSeason()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "scheduleSeason");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignScheduleSeason.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignScheduleSeason Temp = new DesignScheduleSeason();

			// Rows are keyed by id; a repeated id throws on Add below, as in the other id-keyed
			// loaders.
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._iconFolder = UtilXml.GetAttrVal_S(node, "iconFolder");
			Temp._iconAtlas = UtilXml.GetAttrVal_S(node, "iconAtlas");
			Temp._icon = UtilXml.GetAttrVal_S(node, "icon");
			Temp._iconShadow = UtilXml.GetAttrVal_S(node, "iconShadow");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._turnGauge = UtilXml.GetAttrVal_S(node, "turnGauge");
			Temp._monthGauge = UtilXml.GetAttrVal_S(node, "monthGauge");

			_dicDesignScheduleSeason.Add(Temp._index, Temp);

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}

	// Design 탐험 세계
	private IEnumerator xmlLoadDesignWorld()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "world");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignWorld.Clear();
		// The three world collections are cleared and rebuilt together so they hold the same rows:
		// by id, as lists by group, and by randomExploreType.
		_dicDesignWorldSameGroup.Clear();

		// 탐험 세계 ID 목록을 탐험 타입별로 맵핑한다
		_dicDesignWorldFromExploreType.Clear();

		// These scratch variables are shared by every row. value is set back to 0 before each
		// merge, so a count cannot carry over from an earlier row.
		int tempData = 0;
		int value = 0;
		Dictionary<int, DesignWorld> subList = null;
		foreach (XmlNode node in langNodeList)
		{
			DesignWorld Temp = new DesignWorld();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			Temp._type = (short)UtilXml.GetAttrVal_I(node, "type");
			Temp._group = (short)UtilXml.GetAttrVal_I(node, "group");
			Temp._imgae = UtilXml.GetAttrVal_S(node, "image");
			Temp._extent = UtilXml.GetAttrVal_I(node, "extent");
			Temp._rugged = UtilXml.GetAttrVal_I(node, "rugged");
			Temp._dangerous = UtilXml.GetAttrVal_I(node, "dangerous");

			Temp._extentValue = UtilXml.GetAttrVal_I(node, "extentValue");
			Temp._ruggedValue = UtilXml.GetAttrVal_I(node, "ruggedValue");
			Temp._dangerousValue = UtilXml.GetAttrVal_I(node, "dangerousValue");

			for (int i = 0; i < 5; i++)
			{
				// The attribute names are zero-padded to two digits, openArea01 to openArea05.
				// Only positive values are kept, so openArea01=3, openArea02=0, openArea03=7 gives
				// the list [3, 7] and the gap closes up.
				tempData = UtilXml.GetAttrVal_I(node, string.Format("openArea{0:00}", i + 1));
				if (tempData > 0)
				{
					Temp._openAreaList.Add(tempData);
				}
			}
			for (int i = 0; i < 5; i++)
			{
				// Unlike openArea, these names have no padding: defenseMonster1 to
				// defenseMonster5, again keeping only positive values.
				tempData = UtilXml.GetAttrVal_I(node, string.Format("defenseMonster{0}", i + 1));
				if (tempData > 0)
				{
					Temp._defenseMonsterList.Add(tempData);
				}
			}

			string strId = UtilXml.GetAttrVal_S(node, "buffSkill");
			// RemoveEmptyEntries drops empty pieces, so "12,,15," yields [12, 15]. A piece that is
			// not an integer makes int.Parse throw a FormatException and stops the load.
			string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < strIdList.Length; i++)
			{
				Temp._buffSkillList.Add(int.Parse(strIdList[i]));
			}

			strId = UtilXml.GetAttrVal_S(node, "needFightItemType");
			string strCount = UtilXml.GetAttrVal_S(node, "needFightItemValue");
			strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			string[] strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			// Ids and counts are parallel lists paired by position. They are used only when both
			// have the same number of entries. Otherwise the whole list is left empty without any
			// error; for example, type "5,8" with value "10" adds nothing.
			if (strIdList.Length == strCountList.Length)
			{
				for (int i = 0; i < strIdList.Length; i++)
				{
					int key = int.Parse(strIdList[i]);
					int tempItemCount = int.Parse(strCountList[i]);
					value = 0;
					// A repeated id has its counts added together. Type "5,8,5" with value
					// "10,2,3" gives {5: 13, 8: 2}.
					if (Temp._needFightItemList.ContainsKey(key))
					{
						Temp._needFightItemList.TryGetValue(key, out value);
						Temp._needFightItemList.Remove(key);
					}
					Temp._needFightItemList.Add(key, value + tempItemCount);
				}
			}

			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._needIntimacyType = UtilXml.GetAttrVal_I(node, "needIntimacyType");
			Temp._needIntimacyValue = UtilXml.GetAttrVal_I(node, "needIntimacyValue");
			Temp._needExplorePoint = UtilXml.GetAttrVal_I(node, "needExplorePoint");
			Temp._needIntimacyPoint1 = UtilXml.GetAttrVal_I(node, "needIntimacyPoint1");
			Temp._needIntimacyPoint2 = UtilXml.GetAttrVal_I(node, "needIntimacyPoint2");
			Temp._needIntimacyPoint3 = UtilXml.GetAttrVal_I(node, "needIntimacyPoint3");
			Temp._needIntimacyPoint4 = UtilXml.GetAttrVal_I(node, "needIntimacyPoint4");

			Temp._randomExploreType = UtilXml.GetAttrVal_I(node, "randomExploreType");

			// Same parallel-list merge as above for the explore cost items: mismatched lengths
			// leave the list empty, and repeated ids are summed.
			strId = UtilXml.GetAttrVal_S(node, "exploreNeedItemType");
			strCount = UtilXml.GetAttrVal_S(node, "exploreNeedItemValue");
			strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			if (strIdList.Length == strCountList.Length)
			{
				for (int i = 0; i < strIdList.Length; i++)
				{
					int key = int.Parse(strIdList[i]);
					int tempItemCount = int.Parse(strCountList[i]);
					value = 0;
					if (Temp._exploreNeedItemList.ContainsKey(key))
					{
						Temp._exploreNeedItemList.TryGetValue(key, out value);
						Temp._exploreNeedItemList.Remove(key);
					}
					Temp._exploreNeedItemList.Add(key, value + tempItemCount);
				}
			}

			// Same parallel-list merge for reward items.
			strId = UtilXml.GetAttrVal_S(node, "rewardItemType");
			strCount = UtilXml.GetAttrVal_S(node, "rewardItemValue");
			strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			if (strIdList.Length == strCountList.Length)
			{
				for (int i = 0; i < strIdList.Length; i++)
				{
					int key = int.Parse(strIdList[i]);
					int tempItemCount = int.Parse(strCountList[i]);
					value = 0;
					if (Temp._rewardItemList.ContainsKey(key))
					{
						Temp._rewardItemList.TryGetValue(key, out value);
						Temp._rewardItemList.Remove(key);
					}
					Temp._rewardItemList.Add(key, value + tempItemCount);
				}
			}

			Temp._exploreMinTurn = UtilXml.GetAttrVal_I(node, "exploreMinTurn");

			Temp._needMobilityStat = UtilXml.GetAttrVal_I(node, "needMobilityStat");
			string needSuppressorValue = UtilXml.GetAttrVal_S(node, "needSuppressorValue");
			if (needSuppressorValue.Length > 0)
			{
				// Values are appended in order and duplicates are kept, because the target is a
				// list and not a map.
				string[] temp = needSuppressorValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string str in temp)
				{
					Temp._needSuppressorValueList.Add(int.Parse(str));
				}
			}
			Temp._needProduce = UtilXml.GetAttrVal_I(node, "needProduce");
			Temp._needTransport = UtilXml.GetAttrVal_I(node, "needTransport");
			Temp._needExcavate = UtilXml.GetAttrVal_I(node, "needExcavate");
			Temp._recommendItem = UtilXml.GetAttrVal_I(node, "recommendItem");

			// 제압기 건설 아이템 가격
			Temp._suppressorBuildPrice = UtilXml.GetAttrVal_I(node, "suppressorBuildPrice");

			// _dicDesignWorld is keyed by id, so a repeated id throws here before the row reaches
			// the group or explore-type maps.
			_dicDesignWorld.Add(Temp._index, Temp);
			List<DesignWorld> subGroupList = null;
			// The first world seen for a group creates that group's list. Later ones are appended,
			// so each list keeps XML row order.
			if (_dicDesignWorldSameGroup.TryGetValue(Temp._group, out subGroupList))
			{
				subGroupList.Add(Temp);
			}
			else
			{
				subGroupList = new List<DesignWorld>();
				subGroupList.Add(Temp);
				_dicDesignWorldSameGroup.Add(Temp._group, subGroupList);
			}
			// Worlds that share a randomExploreType are collected in an inner dictionary keyed by
			// world id. That includes every world whose randomExploreType is 0.
			if (_dicDesignWorldFromExploreType.ContainsKey(Temp._randomExploreType))
			{
				subList = null;
				_dicDesignWorldFromExploreType.TryGetValue(Temp._randomExploreType, out subList);
				if (!subList.ContainsKey(Temp._index))
				{
					subList.Add(Temp._index, Temp);
				}
			}
			else
			{
				subList = new Dictionary<int, DesignWorld>();
				subList.Add(Temp._index, Temp);
				_dicDesignWorldFromExploreType.Add(Temp._randomExploreType, subList);
			}

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	// Design 탐험 세계 타입
	private IEnumerator xmlLoadDesignWorldType()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "worldType");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignWorldType.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignWorldType Temp = new DesignWorldType();

			// This table is keyed by its type attribute, not by an id, so two rows with the same
			// type throw on Add.
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._explorePenalty = UtilXml.GetAttrVal_I(node, "explorePenalty");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");

			_dicDesignWorldType.Add(Temp._type, Temp);

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	// Design 탐험 세계 그룹
	private IEnumerator xmlLoadDesignWorldGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "worldGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignWorldGroup.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignWorldGroup Temp = new DesignWorldGroup();

			// The key is read from the worldGroup attribute and cast to short, matching the short
			// _group of DesignWorld. Values outside the short range wrap around: 40000 becomes
			// 40000 - 65536 = -25536.
			Temp._group = (short)UtilXml.GetAttrVal_I(node, "worldGroup");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");

			_dicDesignWorldGroup.Add(Temp._group, Temp);

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	// 캐쉬샵 - 크리쳐 Gacha
	private IEnumerator xmlLoadDesignCharacterGacha()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterGachaList");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignCharacterGacha.Clear();

		// These variables are reused for every row. Dates are five dash-separated numbers: year,
		// month, day, hour and minute. Seconds are always 0.
		char[] dateSplitChar = new char[] { '-' };
		string[] dateString = null;
		string str = string.Empty;

		foreach (XmlNode node in langNodeList)
		{
			DesignCharacterGacha Temp = new DesignCharacterGacha();

			Temp._index = UtilXml.GetAttrVal_I(node, "id");
			str = UtilXml.GetAttrVal_S(node, "saleStartDate");
			dateString = str.Split(dateSplitChar);
			// Fewer than five parts throws IndexOutOfRangeException. An out-of-range part, such as
			// month 13, makes the DateTime constructor throw ArgumentOutOfRangeException. Parts
			// after the fifth are ignored, and the result has an unspecified DateTimeKind.
			Temp._startTime = new DateTime(
				Convert.ToInt32(dateString[0]),
				Convert.ToInt32(dateString[1]),
				Convert.ToInt32(dateString[2]),
				Convert.ToInt32(dateString[3]),
				Convert.ToInt32(dateString[4]),
				0);
			// The end date uses the same five-part format and fails in the same ways.
			str = UtilXml.GetAttrVal_S(node, "saleEndDate");
			dateString = str.Split(dateSplitChar);
			Temp._endTime = new DateTime(
				Convert.ToInt32(dateString[0]),
				Convert.ToInt32(dateString[1]),
				Convert.ToInt32(dateString[2]),
				Convert.ToInt32(dateString[3]),
				Convert.ToInt32(dateString[4]),
				0);
			Temp._order = UtilXml.GetAttrVal_I(node, "order");
			Temp._saleType = UtilXml.GetAttrVal_I(node, "saleType");
			Temp._price = UtilXml.GetAttrVal_I(node, "price");
			Temp._freeSaleCoolTime = UtilXml.GetAttrVal_I(node, "freeSaleCoolTime");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			Temp._longDescription = UtilXml.GetAttrVal_I(node, "longDescription");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._gachaGroupId = UtilXml.GetAttrVal_I(node, "gachaGroupId");
			Temp._gachaCount = UtilXml.GetAttrVal_I(node, "gachaCount");
			Temp._lastGachaGroupId = UtilXml.GetAttrVal_I(node, "lastGachaGroupId");

			// Keyed by id; a repeated id throws on Add.
			_dicDesignCharacterGacha.Add(Temp._index, Temp);

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	// 캐쉬샵 - 크리쳐 Gacha(팩) Group
	private IEnumerator xmlLoadDesignCharacterGachaGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterGachaGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignCharacterGachaGroup.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignCharacterGachaGroup Temp = new DesignCharacterGachaGroup();

			// groupId is not unique: many rows share a group, so the dictionary maps each group to
			// a list of rows.
			Temp._groupId = UtilXml.GetAttrVal_I(node, "groupId");
			Temp._characterId = UtilXml.GetAttrVal_I(node, "characterId");
			Temp._characterSeed = UtilXml.GetAttrVal_I(node, "characterSeed");

			// Reads grade1, grade2 and so on into _grade, keyed by that 1-based number. It stops
			// at the first number for which the out overload returns false. If that happens at
			// grade2, grade3 is never read even when present.
			int i = 1;
			int tempInt = 0;
			while (true)
			{
				if (false == UtilXml.GetAttrVal_I(node, string.Format("grade{0}", i), out tempInt))
				{
					break;
				}
				Temp._grade.Add(i, tempInt);
				i++;
			}

			List<DesignCharacterGachaGroup> subList = null;
			// Rows are gathered per groupId in XML order, creating the list the first time a group
			// appears.
			if (_dicDesignCharacterGachaGroup.TryGetValue(Temp._groupId, out subList))
			{
				subList.Add(Temp);
			}
			else
			{
				subList = new List<DesignCharacterGachaGroup>();
				subList.Add(Temp);
				_dicDesignCharacterGachaGroup.Add(Temp._groupId, subList);
			}

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	// 캐쉬샵 - 몬스터 Gacha Group (PVP 몬스터)
	private IEnumerator xmlLoadDesignMonsterGachaGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterGachaGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignMonsterGachaGroup.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignMonsterGachaGroup Temp = new DesignMonsterGachaGroup();

			Temp._groupId = UtilXml.GetAttrVal_I(node, "groupId");
			Temp._monsterId = UtilXml.GetAttrVal_I(node, "monsterId");
			Temp._monsterSeed = UtilXml.GetAttrVal_I(node, "monsterSeed");

			List<DesignMonsterGachaGroup> subList = null;
			// Same per-group grouping written more compactly: an empty list is registered on first
			// sight of a group, and the row is then always appended to it.
			if (!_dicDesignMonsterGachaGroup.TryGetValue(Temp._groupId, out subList))
			{
				subList = new List<DesignMonsterGachaGroup>();
				_dicDesignMonsterGachaGroup.Add(Temp._groupId, subList);
			}
			subList.Add(Temp);

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	// 캐쉬샵 - 아이템 Gacha Group (아이템 팩)
	private IEnumerator xmlLoadDesignItemGachaGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "itemGachaGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignItemGachaGroup.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignItemGachaGroup Temp = new DesignItemGachaGroup();

			Temp._groupId = UtilXml.GetAttrVal_I(node, "groupId");
			Temp._itemId = UtilXml.GetAttrVal_I(node, "itemId");
			Temp._itemSeed = UtilXml.GetAttrVal_I(node, "itemSeed");

			List<DesignItemGachaGroup> subList = null;
			// Same grouping as the monster table: one list per groupId, in XML row order.
			if (!_dicDesignItemGachaGroup.TryGetValue(Temp._groupId, out subList))
			{
				subList = new List<DesignItemGachaGroup>();
				_dicDesignItemGachaGroup.Add(Temp._groupId, subList);
			}
			subList.Add(Temp);

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	// Design 크리쳐 Recruit 영입 테이블
	private IEnumerator xmlLoadDesignCharacterRecruit()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterRecruit");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignCharacterRecruit.Clear();
		// Shared scratch for the item merge and set back to 0 before each pair.
		int value = 0;

		foreach (XmlNode node in langNodeList)
		{
			DesignCharacterRecruit Temp = new DesignCharacterRecruit();

			// Keyed by id; a repeated id throws on Add below.
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
			Temp._charId = UtilXml.GetAttrVal_I(node, "characterID");
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			
			// 영입 필요 아이템과 수량을 찾아서 저장해 둔다
			string strId = UtilXml.GetAttrVal_S(node, "recruitItemType");
			string strCount = UtilXml.GetAttrVal_S(node, "recruitItemValue");
			string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			string[] strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			// Parallel-list merge: ids and counts are paired only when the counts match, repeated
			// ids are summed, and a length mismatch leaves _recruitItemList empty.
			if (strIdList.Length == strCountList.Length)
			{
				for (int i = 0; i < strIdList.Length; i++)
				{
					int key = int.Parse(strIdList[i]);
					int tempItemCount = int.Parse(strCountList[i]);
					value = 0;
					if (Temp._recruitItemList.ContainsKey(key))
					{
						Temp._recruitItemList.TryGetValue(key, out value);
						Temp._recruitItemList.Remove(key);
					}
					Temp._recruitItemList.Add(key, value + tempItemCount);
				}
			}

			Temp._saleItemType = UtilXml.GetAttrVal_I(node, "saleItemType");
			// This value is read with the _L variant into a long, unlike the int fields read
			// elsewhere in these loaders.
			Temp._saleItemValue = UtilXml.GetAttrVal_L(node, "saleItemValue");
			_dicDesignCharacterRecruit.Add(Temp._index, Temp);

            // 대량으로 데이타를 읽는경우 중간에 쉬면서 로딩을 해줘야한다.
            // Scene 전환시 프로그래스바가 끊기는 현상 해결
            _waitFrameCount++;
            // Same shared frame-spreading counter as the other loaders.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
}
