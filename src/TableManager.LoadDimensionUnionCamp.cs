/*
 * Loads a set of design tables from XML into TableManager's dictionaries and lists, one Unity
 * coroutine per table. Each loader fetches a document through LoadXMLTableData, clears its target
 * collection, walks the child nodes of /Root, builds one record per node from its attributes, and
 * stores it by id. All loaders share the _waitFrameCount field and the FRAME_RATE limit: each
 * record adds one, and at the limit the counter is reset and the coroutine waits for the end of
 * the frame, so parsing is spread over several frames. The counter is never reset at the start of
 * a loader, so its count carries over from one table to the next. Some loaders also build reverse
 * indexes from a reward item id to the records that give it, or merge rows that share an id into
 * one parent record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml;
using System.Security.Cryptography;

public partial class TableManager
{
	#region Load Dimension & Dimension Advantage

	/// <summary>
	/// Reads two tables in sequence: dimension rows into _dicDesignDimension and its reward-type
	/// index, then dimensionAdvantage rows into _dicDesignDimensionAdvantage. Both collections for
	/// the first table are cleared before parsing, so a reload replaces rather than appends.
	/// </summary>
	IEnumerator xmlLoadDimension()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dimension");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignDimension.Clear();
		_dicDesignDimensionFromItemIdToDimensionList.Clear();
		
		int monsterID = 0;
		int temp_value = 0;
		foreach (XmlNode node in langNodeList)
		{
			DesignDimension Temp = new DesignDimension();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			
			Temp._type = (DesignDimension.Type) UtilXml.GetAttrVal_I(node, "type");

			Temp._stage = (short) UtilXml.GetAttrVal_I(node, "stage");
			
			// Reads the attributes monster1 through monster5 in order and keeps only ids greater
			// than zero, so unused slots are skipped and the list keeps slot order without gaps.
			for (int i = 1; i <= 5; ++i)
			{
				monsterID = UtilXml.GetAttrVal_I(node, "monster"+i);
				
				if (monsterID > 0)
				{
					Temp._monsterList.Add(monsterID);
				}
			}

			string strId = UtilXml.GetAttrVal_S(node, "skill");
			// RemoveEmptyEntries means an empty skill attribute gives no skills and "3,,5" gives 3
			// and 5; int.Parse throws on any non-numeric entry, which ends the coroutine.
			string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < strIdList.Length; i++)
			{
				temp_value = int.Parse(strIdList[i]);
				Temp._defenseSkillID.Add(temp_value);
			}

			Temp._desc = UtilXml.GetAttrVal_I(node, "description");
			Temp._floorFolder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._floorAtlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._floorImage = UtilXml.GetAttrVal_S(node, "image");
			Temp._firstRewardType = UtilXml.GetAttrVal_I(node, "firstRewardType");
			Temp._firstRewardValue = UtilXml.GetAttrVal_I(node, "firstRewardValue");
			Temp._rewardType = UtilXml.GetAttrVal_I(node, "rewardType");
			Temp._rewardValue = UtilXml.GetAttrVal_I(node, "rewardValue");
			
			// Dictionary.Add throws on a repeated id, so each dimension id must appear once in the
			// table.
			_dicDesignDimension.Add(Temp._id, Temp);

			{
				// 같은 아이템id 별로 묶어줌. 
				Dictionary<int, DesignDimension> dicSameItemID = new Dictionary<int, DesignDimension>();
				// Groups dimensions by _rewardType: a fresh dictionary holding this dimension is
				// filled with those already stored under the same reward type, and then replaces
				// the old entry. For example, rows 1 and 2 both with reward type 7: after row 1
				// the index holds 7 -> {1}; row 2 builds {2}, copies in 1, removes 7, and adds 7
				// -> {2, 1}.
				dicSameItemID.Add(Temp._id, Temp);
				
				Dictionary<int, DesignDimension> temp = null;
				if( _dicDesignDimensionFromItemIdToDimensionList.TryGetValue(Temp._rewardType, out temp) == true )
				{
					foreach(var temp1 in temp)
					{
						if( dicSameItemID.ContainsKey(temp1.Key) == false )
						{
							dicSameItemID.Add(temp1.Key, temp1.Value);
						}
					}
					
					// 이전에 추가 했던 같은 아이템id 별로 묶여져 있던 목록에서 삭제는 하고...
					_dicDesignDimensionFromItemIdToDimensionList.Remove(Temp._rewardType);
				}
				
				_dicDesignDimensionFromItemIdToDimensionList.Add(Temp._rewardType, dicSameItemID);
			}
			
			// Each parsed record counts toward the shared frame budget; once FRAME_RATE records
			// have been handled the coroutine resumes on a later frame.
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
		
		doc = LoadXMLTableData("XML/","dimensionAdvantage");
		rootNode = doc.SelectSingleNode("/Root");
		langNodeList = rootNode.ChildNodes;
		_dicDesignDimensionAdvantage.Clear();
		foreach(XmlNode node in langNodeList)
		{
			DesignDimensionAdvantage Temp = new DesignDimensionAdvantage();
			// The id attribute is stored as _count and also used as the dictionary key.
			Temp._count = UtilXml.GetAttrVal_I(node, "id");
			Temp._skillID = UtilXml.GetAttrVal_I(node, "skill");
			_dicDesignDimensionAdvantage.Add(Temp._count, Temp);
			
			// Keeps the largest _count seen, cast to short, in _lastDiemnsionAdvantageFailCount;
			// this method only raises it and never resets it.
			if(_lastDiemnsionAdvantageFailCount < Temp._count)
			{
				_lastDiemnsionAdvantageFailCount = (short) Temp._count;
			}
			
			
			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	#endregion
		
	/// <summary>
	/// Loads login events into _dicDesignLoginEvent, parsing three timestamps and a per-day reward
	/// table for each row.
	/// </summary>
	IEnumerator xmlLoadLoginEvent()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "loginEvent");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignLoginEvent.Clear();
		
		// Date attributes are split on hyphens into five fields read as year, month, day, hour and
		// minute; seconds are always set to 0. A field count below five throws
		// IndexOutOfRangeException, and impossible values make the DateTime constructor throw.
		char[] dateSplitChar = {'-'};
		
		char[] daySplitChar = {','};
		
		String[] splitString = null;
		String[] splitString2 = null;
		String[] splitString3 = null;
		String tempString = string.Empty;
		
		foreach(XmlNode node in langNodeList)
		{
			DesignLoginEvent Temp = new DesignLoginEvent();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "eventName");
			Temp._desc = UtilXml.GetAttrVal_I(node, "eventDescription");
			Temp._buttonName = UtilXml.GetAttrVal_I(node, "buttonName");
			
			// The same five-field parse is repeated for startDate, endDate and AllEndDate.
			tempString = UtilXml.GetAttrVal_S(node, "startDate");
			splitString = tempString.Split(dateSplitChar);
			
			//  startDate="2016-05-30-01-00"
			Temp._startTime = new DateTime(System.Convert.ToInt32(splitString[0])
			                               , System.Convert.ToInt32(splitString[1])
			                               , System.Convert.ToInt32(splitString[2])
			                               , System.Convert.ToInt32(splitString[3])
			                               , System.Convert.ToInt32(splitString[4])
			                               , 0 );

			tempString = UtilXml.GetAttrVal_S(node, "endDate");
			splitString = tempString.Split(dateSplitChar);

			Temp._endTime = new DateTime(System.Convert.ToInt32(splitString[0])
			                             , System.Convert.ToInt32(splitString[1])
			                             , System.Convert.ToInt32(splitString[2])
			                             , System.Convert.ToInt32(splitString[3])
			                             , System.Convert.ToInt32(splitString[4])
			                             , 0 );

			tempString = UtilXml.GetAttrVal_S(node, "AllEndDate");
			splitString = tempString.Split(dateSplitChar);

			Temp._allEndDate = new DateTime(System.Convert.ToInt32(splitString[0])
			                                , System.Convert.ToInt32(splitString[1])
			                                , System.Convert.ToInt32(splitString[2])
			                                , System.Convert.ToInt32(splitString[3])
			                                , System.Convert.ToInt32(splitString[4])
			                                , 0 );

			Temp._eventDay = UtilXml.GetAttrVal_I(node, "eventDay");
			Temp._eventType = (DesignLoginEvent.EVENT_TYPE) UtilXml.GetAttrVal_I(node, "eventType");

			tempString = UtilXml.GetAttrVal_S(node, "rewardDay");

			// The reward attributes are parallel comma lists: entry i of rewardDay pairs with
			// entry i of eventRewardType and eventRewardValue. The type and value lists must have
			// at least as many entries as the day list, or indexing throws; extra entries in them
			// are ignored. Days are parsed as byte, so only 0 to 255 are accepted.
			if(tempString.Length > 0)
			{
				splitString = tempString.Split(daySplitChar);
			
				tempString = UtilXml.GetAttrVal_S(node, "eventRewardType");
				splitString2 = tempString.Split(daySplitChar);
				
				tempString = UtilXml.GetAttrVal_S(node, "eventRewardValue");
				splitString3 = tempString.Split(daySplitChar);
				
				for(int i=0;i<splitString.Length;++i)
				{
					LoginEventData tmp = new LoginEventData();
					tmp._day = byte.Parse(splitString[i]);
					tmp._rewardType = Int32.Parse(splitString2[i]);
					tmp._rewardValue = Int32.Parse(splitString3[i]);
					// Reward entries are keyed by their day number.
					Temp._rewardData.Add(tmp._day , tmp);
				}
			}

			Temp._successCount = UtilXml.GetAttrVal_I(node, "successCount");
			Temp._successRewardType = UtilXml.GetAttrVal_I(node, "successRewardType");
			Temp._successRewardValue = UtilXml.GetAttrVal_I(node, "successRewardValue");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas= UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			
			_dicDesignLoginEvent.Add(Temp._id, Temp);

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Loads shop rewards into _dicDesignShopMonthly, grouped first by shopId and then by rewardDay
	/// within each shop.
	/// </summary>
	IEnumerator xmlLoadDesignShopReward()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "shopReward");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignShopMonthly.Clear();
		
		char[] daySplitChar = {','};
		
		String[] splitString = null;
		String[] splitString2 = null;
		String tempString2 = string.Empty;

		int tempValue = 0;
		Dictionary<byte, DesignShopMonthly> tempList = null;

		foreach(XmlNode node in langNodeList)
		{
			tempValue = UtilXml.GetAttrVal_I(node, "shopId");
			// The first row for a shopId creates its inner dictionary; later rows for the same
			// shop reuse it.
			if (_dicDesignShopMonthly.TryGetValue(tempValue, out tempList) == false)
			{
				tempList = new Dictionary<byte, DesignShopMonthly>();
				_dicDesignShopMonthly.Add(tempValue, tempList);
			}

			DesignShopMonthly Temp = new DesignShopMonthly();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			// tempValue is copied into _shopID here because the loop below reuses tempValue for
			// item ids.
			Temp._shopID = tempValue;
			Temp._rewardDay = (byte)UtilXml.GetAttrVal_I(node, "rewardDay");

			tempString2 = UtilXml.GetAttrVal_S(node, "rewardItemType");
			
			if(tempString2.Length > 0)
			{
				splitString = tempString2.Split(daySplitChar);
				
				tempString2 = UtilXml.GetAttrVal_S(node, "rewardItemValue");
				splitString2 = tempString2.Split(daySplitChar);
				
				// Entry i of rewardItemType pairs with entry i of rewardItemValue; a repeated item
				// type within one row keeps its first value, so types "5,5" with values "10,20"
				// store 5 -> 10.
				for (int i = 0; i < splitString.Length; ++i)
				{
					tempValue = Int32.Parse(splitString[i]);
					if (Temp._rewardList.ContainsKey(tempValue) == false)
					{
						Temp._rewardList.Add(tempValue, Int32.Parse(splitString2[i]));
					}
				}
			}

			Temp._mailID = UtilXml.GetAttrVal_I(node, "mailId");
			
			// The inner dictionary is keyed by rewardDay, so two rows for the same shop and day
			// make Add throw.
			tempList.Add(Temp._rewardDay, Temp);

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	#region Load Union
	
	/// <summary>
	/// Loads union rows into _dicDesignUnion, one record per id.
	/// </summary>
	IEnumerator xmlLoadDesignUnion()
	{
		XmlDocument doc = LoadXMLTableData("XML/" , "union");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignUnion.Clear();
		
		foreach(XmlNode node in langNodeList)
		{
			DesignUnion Temp = new DesignUnion();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");

			Temp._needCondition = (DesignUnion.Condition) UtilXml.GetAttrVal_I(node, "needCondition");
			Temp._needShowValue = UtilXml.GetAttrVal_I(node, "needShowValue");
			Temp._needValue = UtilXml.GetAttrVal_I(node, "needValue");
			Temp._needConditionDescription = UtilXml.GetAttrVal_I(node, "needConditionDescription");

			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");

			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas= UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");


			Temp._type = UtilXml.GetAttrVal_I(node, "type");

			Temp._folder2 = UtilXml.GetAttrVal_S(node, "folder2");
			Temp._atlas2= UtilXml.GetAttrVal_S(node, "atlas2");
			Temp._image2 = UtilXml.GetAttrVal_S(node, "image2");


			Temp._needConditionTarget = UtilXml.GetAttrVal_I(node, "needConditionTarget");

			// A needConditionTarget of -1 is stored as 0.
			if( Temp._needConditionTarget == -1 )
				Temp._needConditionTarget = 0;

			_dicDesignUnion.Add(Temp._id, Temp);
			
			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Loads union level rows into _dicDesignUnionLevel. Rows that share an id are merged: the
	/// first row creates the record and supplies formatType, functionType, description and
	/// functionCondition, and every row, including the first, adds one DesignInvest keyed by its
	/// level.
	/// </summary>
	IEnumerator xmlLoadDesignUnionLevel()
	{
		XmlDocument doc = LoadXMLTableData("XML/" , "unionLevel");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignUnionLevel.Clear();
		
		foreach(XmlNode node in langNodeList)
		{
			int _id = UtilXml.GetAttrVal_I(node, "id");

			DesignUnionLevel Temp = null;

			if(_dicDesignUnionLevel.TryGetValue(_id ,out Temp) == false)
			{
				Temp = new DesignUnionLevel();
				Temp._id = _id;
				
				Temp._formatType = UtilXml.GetAttrVal_I(node, "formatType");
				Temp._functionType = (DesignUnionLevel.FunctionType) UtilXml.GetAttrVal_I(node, "functionType");
				Temp._description = UtilXml.GetAttrVal_I(node, "description");

				Temp._functionCondition = UtilXml.GetAttrVal_I(node, "functionCondition");

				// Negative functionCondition values are clamped to 0.
				if( Temp._functionCondition < 0 )
					Temp._functionCondition = 0;

				_dicDesignUnionLevel.Add(Temp._id, Temp);
			}

			DesignUnionLevel.DesignInvest designInvest = new DesignUnionLevel.DesignInvest();

			designInvest._level = UtilXml.GetAttrVal_I(node, "level");

			char[] splitChar = { ',' };

			string tempItemType = UtilXml.GetAttrVal_S(node, "needItemType");

			// needItemType and needItemValue are parallel comma lists; an item type with no
			// matching value is stored with count 0. For example, types "3,4" with values "10"
			// give 3 -> 10 and 4 -> 0. Entries are written through the indexer rather than Add.
			if (tempItemType.Length > 0)
			{
				string[] splitString = tempItemType.Split(splitChar);

				string temp = UtilXml.GetAttrVal_S(node, "needItemValue");
				string[] splitString2 = temp.Split(splitChar);

				for (int i = 0; i < splitString.Length; ++i)
				{
					int _a = int.Parse(splitString[i]);
					if (splitString2.Length > i)
					{
						designInvest._needItemList[_a] = int.Parse(splitString2[i]);
					}
					else
					{
						designInvest._needItemList[_a] = 0;
					}
				}
			}

			designInvest._functionValue = UtilXml.GetAttrVal_I(node, "functionValue");
			
			// Levels must be unique within one id, since Add is used on the per-id investment
			// list.
			Temp._InvestList.Add(designInvest._level, designInvest);
			
			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	#endregion


	#region Load Cube

	/// <summary>
	/// Loads cube rows into _dicDesignCube and builds _dicDesignCubeFromItemIdToCubeList, which
	/// maps each fixed reward item id to the cubes that give it.
	/// </summary>
	IEnumerator xmlLoadDesignCube()
	{
		XmlDocument doc = LoadXMLTableData("XML/" , "cube");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignCube.Clear();
		_dicDesignCubeFromItemIdToCubeList.Clear();

		char[] daySplitChar = {','};

		String[] splitString = null;
		String[] splitString2 = null;
		String[] splitString3 = null;
		String tempString = string.Empty;

		foreach(XmlNode node in langNodeList)
		{
			DesignCube Temp = new DesignCube();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");

			Temp._name = UtilXml.GetAttrVal_I(node, "name");

			// The day attribute is cast straight to DayOfWeek, so 0 is Sunday through 6 for
			// Saturday.
			Temp._dayOfWeek = (DayOfWeek) UtilXml.GetAttrVal_I(node, "day");
			
			Temp._level = (short) UtilXml.GetAttrVal_I(node, "level");
			Temp._neddHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._desc = UtilXml.GetAttrVal_I(node, "description");
			
			Temp._monsterID = UtilXml.GetAttrVal_I(node, "monster");
			
			tempString = UtilXml.GetAttrVal_S(node, "rewardItemType");

			// Fixed rewards pair entry i of rewardItemType with entry i of rewardItemValue; this
			// split keeps empty entries, so a trailing comma makes int.Parse throw, and a shorter
			// value list makes indexing throw.
			if(tempString.Length > 0)
			{
				splitString = tempString.Split(daySplitChar);
			
				tempString = UtilXml.GetAttrVal_S(node, "rewardItemValue");
				splitString2 = tempString.Split(daySplitChar);

				for(int i=0;i<splitString.Length;++i)
				{
					Temp._rewardList.Add(Int32.Parse(splitString[i]) , Int32.Parse(splitString2[i]));
				}
			}

			{
				tempString = UtilXml.GetAttrVal_S(node, "randomRewardItemType");
				// Random rewards are read from three parallel lists with empty entries dropped.
				// They are added only when all three lists have the same count; otherwise the cube
				// keeps an empty random list and a _sumSeed of 0. _sumSeed is the total of all
				// seeds, e.g. seeds 10, 30 and 60 give 100.
				splitString = tempString.Split(daySplitChar, StringSplitOptions.RemoveEmptyEntries);
				
				tempString = UtilXml.GetAttrVal_S(node, "randomRewardItemValue");
				splitString2 = tempString.Split(daySplitChar, StringSplitOptions.RemoveEmptyEntries);
				
				tempString = UtilXml.GetAttrVal_S(node, "randomRewardItemSeed");
				splitString3 = tempString.Split(daySplitChar, StringSplitOptions.RemoveEmptyEntries);

				Temp._randomRewardList.Clear();
				Temp._sumSeed = 0;

				if(splitString.Count() == splitString2.Count() && splitString2.Count() == splitString3.Count() )
				{
					for(int i=0;i<splitString.Length;++i)
					{
						DesignCubeRandomReward tempReward = new DesignCubeRandomReward();
						tempReward._itemId = Int32.Parse(splitString[i]);
						tempReward._itemCount = Int32.Parse(splitString2[i]);
						tempReward._seed = Int32.Parse(splitString3[i]);
						Temp._sumSeed += tempReward._seed;
						Temp._randomRewardList.Add(tempReward);
					}
				}
			}
			// DesignCube._cubeMaxLevel is static and only raised here, so it holds the highest
			// cube level loaded and is not lowered by a reload.
			if (DesignCube._cubeMaxLevel < Temp._level)
			{
				DesignCube._cubeMaxLevel = Temp._level;
			}
			
			_dicDesignCube.Add(Temp._id, Temp);

			// A cube is indexed once under each of its fixed reward item ids, using the same
			// rebuild-and-replace steps as the dimension index; cubes with no fixed rewards do not
			// appear in the index.
			foreach(var temp in Temp._rewardList)
			{
				Dictionary<int, DesignCube> dicSameItemID = new Dictionary<int, DesignCube>();
				dicSameItemID.Add(Temp._id, Temp);

				Dictionary<int, DesignCube> temp2 = null;
				if( _dicDesignCubeFromItemIdToCubeList.TryGetValue(temp.Key, out temp2) == true )
				{
					foreach(var temp1 in temp2)
					{
						if( dicSameItemID.ContainsKey(temp1.Key) == false )
						{
							dicSameItemID.Add(temp1.Key, temp1.Value);
						}
					}

					// 이전에 추가 했던 같은 아이템id 별로 묶여져 있던 목록에서 삭제는 하고...
					_dicDesignCubeFromItemIdToCubeList.Remove(temp.Key);
				}

				_dicDesignCubeFromItemIdToCubeList.Add(temp.Key, dicSameItemID);
			}

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	#endregion

	#region Load World Camp

	/// <summary>
	/// Loads world camp rows into _dicDesignWorldCamp, one record per id; a repeated id makes Add
	/// throw.
	/// </summary>
	IEnumerator xmlLoadDesignWorldCamp()
	{
		XmlDocument doc = LoadXMLTableData("XML/" , "worldCamp");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignWorldCamp.Clear();
		
		foreach(XmlNode node in langNodeList)
		{
			DesignWorldCamp Temp = new DesignWorldCamp();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");

			Temp._buildWorldGroup = UtilXml.GetAttrVal_I(node, "buildWorldGroup");
			
			Temp._buildPrice = UtilXml.GetAttrVal_I(node, "buildPrice");
			Temp._lifeTime = UtilXml.GetAttrVal_I(node, "lifeTime");

			Temp._folder = UtilXml.GetAttrVal_S(node , "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node , "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node , "image");

			Temp._needExploreStat = UtilXml.GetAttrVal_I(node, "needExploreStat");
			
			_dicDesignWorldCamp.Add(Temp._id, Temp);
			
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	#endregion

	#region Load World Camp Level

	/// <summary>
	/// Loads world camp level rows into _dicDesignWorldCampLevel. A DesignWorldCampLevel is built
	/// for every row, but only the first one for each id is stored, and every row's Level is added
	/// to that stored record's _levelList under its level number.
	/// </summary>
	IEnumerator xmlLoadDesignWorldCampLevel()
	{
		XmlDocument doc = LoadXMLTableData("XML/" , "worldCampLevel");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignWorldCampLevel.Clear();
		
		foreach(XmlNode node in langNodeList)
		{
			DesignWorldCampLevel Temp = new DesignWorldCampLevel();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");

			int level = UtilXml.GetAttrVal_I(node, "level");

			DesignWorldCampLevel.Level designLevel = new DesignWorldCampLevel.Level();

			designLevel._exploreTime = UtilXml.GetAttrVal_I(node, "exploreTime");

			designLevel._exploreItemCount = UtilXml.GetAttrVal_I(node, "exploreItemCount");

			designLevel._inventory = UtilXml.GetAttrVal_I(node, "inventory");

			char[] splitChar = { ',' };

			string tempItemType = UtilXml.GetAttrVal_S(node, "needItemType");

			// needItemType and needItemValue are parsed as parallel lists; a type with no matching
			// value gets 0.
			if (tempItemType.Length > 0)
			{
				string[] splitString = tempItemType.Split(splitChar);

				string temp = UtilXml.GetAttrVal_S(node, "needItemValue");
				string[] splitString2 = temp.Split(splitChar);

				for (int i = 0; i < splitString.Length; ++i)
				{
					int _a = int.Parse(splitString[i]);
					if (splitString2.Length > i)
					{
						designLevel._needItemList[_a] = int.Parse(splitString2[i]);
					}
					else
					{
						designLevel._needItemList[_a] = 0;
					}
				}
			}

			// This check, rather than TryGetValue, decides whether the new record or an earlier
			// one for the same id receives the level below.
			if (_dicDesignWorldCampLevel.ContainsKey(Temp._id) == false)
			{
				_dicDesignWorldCampLevel.Add(Temp._id, Temp);
			}
			
			// Add on _levelList requires each level to appear once per id.
			_dicDesignWorldCampLevel[Temp._id]._levelList.Add(level , designLevel);
			
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// 원정대 레벨 리스트를 기존 원정대 조합표로 변경할때 사용한다.
	/// </summary>
	IEnumerator xmlLoadDesignWorldCampLevelOld()
	{
		// Reads worldCampLevel_old with the same parsing and id grouping as the loader above, but
		// fills _dicDesignWorldCampLevel_old.
		XmlDocument doc = LoadXMLTableData("XML/" , "worldCampLevel_old");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignWorldCampLevel_old.Clear();
		
		foreach(XmlNode node in langNodeList)
		{
			DesignWorldCampLevel Temp = new DesignWorldCampLevel();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			
			int level = UtilXml.GetAttrVal_I(node, "level");
			
			DesignWorldCampLevel.Level designLevel = new DesignWorldCampLevel.Level();
			
			designLevel._exploreTime = UtilXml.GetAttrVal_I(node, "exploreTime");
			
			designLevel._exploreItemCount = UtilXml.GetAttrVal_I(node, "exploreItemCount");
			
			designLevel._inventory = UtilXml.GetAttrVal_I(node, "inventory");
			
			char[] splitChar = { ',' };
			
			string tempItemType = UtilXml.GetAttrVal_S(node, "needItemType");
			
			if (tempItemType.Length > 0)
			{
				string[] splitString = tempItemType.Split(splitChar);
				
				string temp = UtilXml.GetAttrVal_S(node, "needItemValue");
				string[] splitString2 = temp.Split(splitChar);
				
				for (int i = 0; i < splitString.Length; ++i)
				{
					int _a = int.Parse(splitString[i]);
					if (splitString2.Length > i)
					{
						designLevel._needItemList[_a] = int.Parse(splitString2[i]);
					}
					else
					{
						designLevel._needItemList[_a] = 0;
					}
				}
			}
			
			// As above, only the first record per id is kept and later rows add their levels to
			// it.
			if (_dicDesignWorldCampLevel_old.ContainsKey(Temp._id) == false)
			{
				_dicDesignWorldCampLevel_old.Add(Temp._id, Temp);
			}
			
			_dicDesignWorldCampLevel_old[Temp._id]._levelList.Add(level , designLevel);
			
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	#endregion


	/// <summary>
	/// Loads monster events into _designMonsterEventList in table order; because it is a list,
	/// repeated ids are kept as separate entries.
	/// </summary>
	IEnumerator xmlLoadDesignMonsterEvent()
	{
		Log.Normal("Table Load - xmlLoadDesignMonsterEvent");

		XmlDocument doc = LoadXMLTableData("XML/", "monsterEvent");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_designMonsterEventList.Clear();

		foreach(XmlNode node in langNodeList)
		{
			DesignMonsterEvent Temp = new DesignMonsterEvent();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._eventGroup = UtilXml.GetAttrVal_I(node, "eventGroup");

			string startDate = UtilXml.GetAttrVal_S(node, "startDate");
			// ParseExact with the "yyyyMMdd" pattern needs exactly eight digits; any other text
			// throws FormatException, which ends the coroutine. The null provider selects the
			// current culture.
			Temp._startDate = DateTime.ParseExact(startDate, "yyyyMMdd",null);

			string endDate = UtilXml.GetAttrVal_S(node, "endDate");
			Temp._endDate = DateTime.ParseExact(endDate, "yyyyMMdd", null);

			_designMonsterEventList.Add(Temp);
			
			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Loads monster event group rows into _designMonsterEventGroupList in table order, with no
	/// grouping or duplicate check; _group and _seed are stored as read.
	/// </summary>
	IEnumerator xmlLoadDesignMonsterEventGroup()
	{
		Log.Normal("Table Load - xmlLoadDesignMonsterEventGroup");

		XmlDocument doc = LoadXMLTableData("XML/", "monsterEventGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_designMonsterEventGroupList.Clear();
		foreach(XmlNode node in langNodeList)
		{
			DesignMonsterEventGroup Temp = new DesignMonsterEventGroup();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._group = UtilXml.GetAttrVal_I(node, "group");

			Temp._monsterGrade = (short) UtilXml.GetAttrVal_I(node, "monsterGrade");
			Temp._seed = UtilXml.GetAttrVal_I(node, "seed");
			Temp._monsterId = UtilXml.GetAttrVal_I(node, "monsterId");

			_designMonsterEventGroupList.Add(Temp);
			
			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
