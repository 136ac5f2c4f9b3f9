/*
 * Reads design tables from XML (honor ranks, honor points, intimacy, explore items, monsters,
 * dungeons and special dungeons, items and item enchants) into TableManager's lookup collections.
 * Each loader is a coroutine that clears its own collections, then turns each child of the Root
 * element into one design record and files it under one or more keys. Every loader increments the
 * shared _waitFrameCount field and yields WaitForEndOfFrame once it reaches FRAME_RATE, so loading
 * is spread across frames. The four explore loaders read _dicDesignWorldFromExploreType, so that
 * map must already be filled when they run, or they build no world lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using GameDefine;

public partial class TableManager
{
	/// <summary>
	/// Builds _dicDesignHonor keyed by "id"; a repeated id makes Dictionary.Add throw, which ends
	/// the coroutine partway through the table.
	/// </summary>
	private IEnumerator xmlLoadDesignHonor()
	{
		XmlDocument doc = LoadXMLTableData ("XML/", "honor");
		// SelectSingleNode returns null when the document has no Root element, and the ChildNodes
		// read below would then throw a NullReferenceException.
		XmlNode rootNode = doc.SelectSingleNode ("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
				
		// Clearing first lets the table be reloaded without stale ranks or duplicate-key failures
		// from an earlier load.
		_dicDesignHonor.Clear ();

		// Holds the previous row's point threshold; it starts at 0, so the first rank's _prevPoint
		// is 0.
		int prevPoint = 0;
		foreach(XmlNode node in langNodeList){

			DesignHonor Temp = new DesignHonor ();

			Temp._index = UtilXml.GetAttrVal_I( node, "id" );
			Temp._point = UtilXml.GetAttrVal_I( node, "point" );
			Temp._honorLevel = (byte)UtilXml.GetAttrVal_I( node, "honorLevel" );
			Temp._subHonorLevel = (byte)UtilXml.GetAttrVal_I( node, "subHonorLevel" );
			// _name and _subName are read as integers, not text.
			Temp._name = UtilXml.GetAttrVal_I( node, "name" );
			Temp._subName = UtilXml.GetAttrVal_I( node, "subName" );
			Temp._honorVestiture = UtilXml.GetAttrVal_I( node, "honorVestiture" );

			string strId = UtilXml.GetAttrVal_S( node, "rewardItemType" );
			string strCount = UtilXml.GetAttrVal_S( node, "rewardItemValue" );
			// RemoveEmptyEntries drops empty pieces, so "101,,102" gives two ids and an empty
			// attribute gives an empty array.
			string[] strIdList = strId.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			string[] strCountList = strCount.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			// The types and values are paired by position; if the two lists differ in length, the
			// row silently gets no rewards at all.
			if(strIdList.Length == strCountList.Length){
				for(int i=0;i<strIdList.Length;i++){
					int itemID = int.Parse(strIdList[i]);
					int itemCount = int.Parse(strCountList[i]);

					int item_count = 0;
					// A repeated item id adds its counts together: types "101,102,101" with values
					// "5,3,2" give {101: 7, 102: 3}. int.Parse throws on any non-numeric piece.
					if(Temp._rewardItemList.ContainsKey(itemID)){
						Temp._rewardItemList.TryGetValue(itemID, out item_count);
						Temp._rewardItemList.Remove(itemID);
					}
					Temp._rewardItemList.Add(itemID,item_count+itemCount);
				}
			}

			Temp._folder = UtilXml.GetAttrVal_S( node, "folder" );
			Temp._atlas = UtilXml.GetAttrVal_S( node, "atlas" );
			Temp._image = UtilXml.GetAttrVal_S( node, "image" );

			Temp._getIndustryPoint = UtilXml.GetAttrVal_I( node, "getIndustryPoint" );
			Temp._worldExplorePrice = UtilXml.GetAttrVal_I( node, "worldExplorePrice" );

			strId = UtilXml.GetAttrVal_S( node, "worldExploreDownPoint" );
			strCount = UtilXml.GetAttrVal_S( node, "worldExploreUpPoint" );
			// Down and up points are stored as two parallel lists, so index i of
			// _worldExploreDownPoint pairs with index i of _worldExploreUpPoint.
			strIdList = strId.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			strCountList = strCount.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			// A length mismatch leaves both lists empty, which keeps them aligned.
			if(strIdList.Length == strCountList.Length){
				for(int i=0;i<strIdList.Length;i++){
					int itemID = int.Parse(strIdList[i]);
					int itemCount = int.Parse(strCountList[i]);

					Temp._worldExploreDownPoint.Add(itemID);
					Temp._worldExploreUpPoint.Add(itemCount);
				}
			}

			Temp._maxExplore = UtilXml.GetAttrVal_I( node, "maxExplore" );
			Temp._maxDungeon = UtilXml.GetAttrVal_I( node, "maxDungeon" );
			Temp._maxEssence = UtilXml.GetAttrVal_I( node, "maxEssenceProduction" );
		
			Temp._cardFolder = UtilXml.GetAttrVal_S( node, "cardFolder" );
			Temp._cardAtlas = UtilXml.GetAttrVal_S( node, "cardAtlas" );
			Temp._cardImage = UtilXml.GetAttrVal_S( node, "cardImage" );
			
			Temp._backFolder = UtilXml.GetAttrVal_S( node, "backFolder" );
			Temp._backAtlas = UtilXml.GetAttrVal_S( node, "backAtlas" );
			Temp._backImage = UtilXml.GetAttrVal_S( node, "backImage" );
		
			Temp._maxCamp = (short)UtilXml.GetAttrVal_I( node, "maxCamp" );

			// Chains each rank to the one before it in file order: points 100 then 250 give
			// _prevPoint values of 0 and 100. This only makes sense if the rows are listed in
			// ascending point order.
			Temp._prevPoint = prevPoint;
			prevPoint = Temp._point;

			_dicDesignHonor.Add( Temp._index, Temp );

			// _waitFrameCount is a shared field that is not reset when a loader starts, so the
			// first pause in this table can come after fewer than FRAME_RATE rows.
			_waitFrameCount++;

			// After every FRAME_RATE rows, the coroutine waits for the end of the frame and then
			// continues with the next row.
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;			
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Fills _dicDesignHonorPoint keyed by "id". Each row is a point gap range (min, max) with a
	/// type and the points it grants. A duplicate id throws.
	/// </summary>
	private IEnumerator xmlLoadDesignHonorPoint()
	{
		XmlDocument doc = LoadXMLTableData ("XML/", "honorPoint");
		XmlNode rootNode = doc.SelectSingleNode ("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignHonorPoint.Clear ();
		
		foreach(XmlNode node in langNodeList){
			
			DesignHonorPoint Temp = new DesignHonorPoint ();

			Temp._index = UtilXml.GetAttrVal_I( node, "id" );
			Temp._type = UtilXml.GetAttrVal_I( node, "type" );
			Temp._pointGapMin = UtilXml.GetAttrVal_I( node, "pointGapMin" );
			Temp._pointGapMax = UtilXml.GetAttrVal_I( node, "pointGapMax" );
			Temp._getPoint = UtilXml.GetAttrVal_I( node, "getPoint" );
			
			_dicDesignHonorPoint.Add( Temp._index, Temp );
			
			_waitFrameCount++;
			
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;			
				yield return new WaitForEndOfFrame();
			}
		}
	}


	/// <summary>
	/// Fills _dicDesignIntimacy with an id and an integer name per row. A duplicate id throws.
	/// </summary>
	private IEnumerator xmlLoadDesignIntimacy()
	{
		XmlDocument doc = LoadXMLTableData ("XML/", "intimacy");
		XmlNode rootNode = doc.SelectSingleNode ("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignIntimacy.Clear ();
		
		foreach(XmlNode node in langNodeList){
			
			DesignIntimacy Temp = new DesignIntimacy ();

			Temp._id = UtilXml.GetAttrVal_I( node, "id" );
			Temp._name = UtilXml.GetAttrVal_I( node, "name" );
			
			_dicDesignIntimacy.Add( Temp._id, Temp );
			
			_waitFrameCount++;
			
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;			
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Appends every explore-item row to _dicDesignExploreItem. For rows with eventType 1, it also
	/// builds _dicDesignExploreItemFromItemIdToWorldList, which maps each item id to the union of
	/// worlds for every explore type that offers that item.
	/// </summary>
	private IEnumerator xmlLoadDesignExploreItem()
	{
		XmlDocument doc = LoadXMLTableData ("XML/", "exploreItem");
		XmlNode rootNode = doc.SelectSingleNode ("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignExploreItem.Clear ();
		// Both collections are cleared together, because the id-to-world map is rebuilt only from
		// rows read in this same pass.
		_dicDesignExploreItemFromItemIdToWorldList.Clear ();

		foreach(XmlNode node in langNodeList){
			
			DesignExplore Temp = new DesignExplore ();
		
			Temp._type = UtilXml.GetAttrVal_I( node, "type" );
			Temp._eventType = UtilXml.GetAttrVal_I( node, "eventType" );
			Temp._id = UtilXml.GetAttrVal_I( node, "itemId" );
			Temp._count = UtilXml.GetAttrVal_I( node, "count" );
			
			// The "isExplore" attribute is stored as an intimacy id rather than as a flag.
			Temp._exploreIntimacyID = UtilXml.GetAttrVal_I( node, "isExplore" );
			Temp._seedCamp = UtilXml.GetAttrVal_I( node, "seedCamp" );
			// _seedList gets ten entries in fixed order: seed1 to seed5 at indexes 0 to 4, then
			// seedS1 to seedS5 at indexes 5 to 9. Missing attributes still take up their slots.
			for(int i=1;i<=5;i++){
				int rate = UtilXml.GetAttrVal_I( node, string.Format("seed{0}",i));
				Temp._seedList.Add(rate);
			}
			for(int i=1;i<=5;i++){
				int rate = UtilXml.GetAttrVal_I( node, string.Format("seedS{0}",i));
				Temp._seedList.Add(rate);
			}		

			// Added without a key, so rows that share an item id or type are all kept.
			_dicDesignExploreItem.Add(Temp);		
			// Only eventType 1 rows feed the world index, and only when their type has an entry in
			// _dicDesignWorldFromExploreType. Rows with other event types are stored above but
			// cannot be looked up by id here.
			if(Temp._eventType == 1){
				Dictionary<int, DesignWorld> worldList = null;
				if(_dicDesignWorldFromExploreType.TryGetValue(Temp._type, out worldList))
				{
					// A fresh dictionary is built, so the world map shared with
					// _dicDesignWorldFromExploreType is copied rather than changed by the merge
					// below.
					Dictionary<int, DesignWorld> Temp2 = new Dictionary<int, DesignWorld>();
					foreach(KeyValuePair<int,DesignWorld> item in worldList){
						if(!Temp2.ContainsKey(item.Key)){
							Temp2.Add(item.Key, item.Value);
						}
					}

					Dictionary<int, DesignWorld> worldList2 = null;
					// Merges in worlds collected for the same item id from earlier rows. If item
					// 500 appears under type 2 (worlds 1, 2) and type 3 (worlds 2, 7), it ends
					// with worlds 1, 2 and 7. On a key clash, the entry already in Temp2 (the
					// current type's world) is kept.
					if(_dicDesignExploreItemFromItemIdToWorldList.TryGetValue(Temp._id, out worldList2))
					{
						foreach(KeyValuePair<int,DesignWorld> item in worldList2){
							if(!Temp2.ContainsKey(item.Key)){
								Temp2.Add(item.Key, item.Value);
							}
						}
						// The old entry is removed so the Add below cannot throw on an existing
						// key; together they replace it with the merged map.
						_dicDesignExploreItemFromItemIdToWorldList.Remove(Temp._id);
					}

					_dicDesignExploreItemFromItemIdToWorldList.Add(Temp._id, Temp2);
				}
			}

			_waitFrameCount++;
			
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;			
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// Builds the monster version of the explore table, using the same steps as the explore-item
	/// loader. The id comes from "monsterId", and the row reads "timeLimit" in place of count and
	/// seed camp.
	/// </summary>
	private IEnumerator xmlLoadDesignExploreMonster()
	{
		XmlDocument doc = LoadXMLTableData ("XML/", "exploreMonster");
		XmlNode rootNode = doc.SelectSingleNode ("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignExploreMonster.Clear ();
		_dicDesignExploreMonsterFromMonsterIdToWorldList.Clear ();

		foreach(XmlNode node in langNodeList){
			
			DesignExplore Temp = new DesignExplore ();
			
			Temp._type = UtilXml.GetAttrVal_I( node, "type" );
			Temp._eventType = UtilXml.GetAttrVal_I( node, "eventType" );
			Temp._id = UtilXml.GetAttrVal_I( node, "monsterId" );
			Temp._timeLimit = UtilXml.GetAttrVal_I( node, "timeLimit" );

			Temp._exploreIntimacyID = UtilXml.GetAttrVal_I( node, "isExplore" );
			// Uses the same ten-slot seed layout as the other explore loaders: seed1 to seed5,
			// then seedS1 to seedS5.
			for(int i=1;i<=5;i++){
				int rate = UtilXml.GetAttrVal_I( node, string.Format("seed{0}",i));
				Temp._seedList.Add(rate);
			}
			for(int i=1;i<=5;i++){
				int rate = UtilXml.GetAttrVal_I( node, string.Format("seedS{0}",i));
				Temp._seedList.Add(rate);
			}
			
			_dicDesignExploreMonster.Add(Temp);		
			// Builds _dicDesignExploreMonsterFromMonsterIdToWorldList as the union of worlds
			// across every eventType 1 row for each monster id, keeping the first world stored
			// under a given key.
			if(Temp._eventType == 1){
				Dictionary<int, DesignWorld> worldList = null;
				if(_dicDesignWorldFromExploreType.TryGetValue(Temp._type, out worldList))
				{
					Dictionary<int, DesignWorld> Temp2 = new Dictionary<int, DesignWorld>();
					foreach(KeyValuePair<int,DesignWorld> item in worldList){
						if(!Temp2.ContainsKey(item.Key)){
							Temp2.Add(item.Key, item.Value);
						}
					}

					Dictionary<int, DesignWorld> worldList2 = null;
					if(_dicDesignExploreMonsterFromMonsterIdToWorldList.TryGetValue(Temp._id, out worldList2))
					{
						foreach(KeyValuePair<int,DesignWorld> item in worldList2){
							if(!Temp2.ContainsKey(item.Key)){
								Temp2.Add(item.Key, item.Value);
							}
						}
						_dicDesignExploreMonsterFromMonsterIdToWorldList.Remove(Temp._id);
					}
					
					_dicDesignExploreMonsterFromMonsterIdToWorldList.Add(Temp._id, Temp2);
				}
			}

			_waitFrameCount++;
			
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;			
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Builds the dungeon explore table keyed by "dungeonId", using the same merge as the monster
	/// loader. Its collections are separate from those of the special-dungeon loader below.
	/// </summary>
	private IEnumerator xmlLoadDesignExploreDungeon()
	{
		XmlDocument doc = LoadXMLTableData ("XML/", "exploreDungeon");
		XmlNode rootNode = doc.SelectSingleNode ("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignExploreDungeon.Clear ();
		_dicDesignExploreDungeonFromDungeonIdToWorldList.Clear ();

		foreach(XmlNode node in langNodeList){
			
			DesignExplore Temp = new DesignExplore ();
			
			Temp._type = UtilXml.GetAttrVal_I( node, "type" );
			Temp._eventType = UtilXml.GetAttrVal_I( node, "eventType" );
			Temp._id = UtilXml.GetAttrVal_I( node, "dungeonId" );
			Temp._timeLimit = UtilXml.GetAttrVal_I( node, "timeLimit" );
			
			Temp._exploreIntimacyID = UtilXml.GetAttrVal_I( node, "isExplore" );
			for(int i=1;i<=5;i++){
				int rate = UtilXml.GetAttrVal_I( node, string.Format("seed{0}",i));
				Temp._seedList.Add(rate);
			}
			for(int i=1;i<=5;i++){
				int rate = UtilXml.GetAttrVal_I( node, string.Format("seedS{0}",i));
				Temp._seedList.Add(rate);
			}	
						
			_dicDesignExploreDungeon.Add(Temp);		
			// The world index is filled only from eventType 1 rows whose type exists in
			// _dicDesignWorldFromExploreType, and each id's worlds are merged across rows.
			if(Temp._eventType == 1){
				Dictionary<int, DesignWorld> worldList = null;
				if(_dicDesignWorldFromExploreType.TryGetValue(Temp._type, out worldList))
				{
					Dictionary<int, DesignWorld> Temp2 = new Dictionary<int, DesignWorld>();
					foreach(KeyValuePair<int,DesignWorld> item in worldList){
						if(!Temp2.ContainsKey(item.Key)){
							Temp2.Add(item.Key, item.Value);
						}
					}

					Dictionary<int, DesignWorld> worldList2 = null;
					if(_dicDesignExploreDungeonFromDungeonIdToWorldList.TryGetValue(Temp._id, out worldList2))
					{
						foreach(KeyValuePair<int,DesignWorld> item in worldList2){
							if(!Temp2.ContainsKey(item.Key)){
								Temp2.Add(item.Key, item.Value);
							}
						}
						_dicDesignExploreDungeonFromDungeonIdToWorldList.Remove(Temp._id);
					}
					
					_dicDesignExploreDungeonFromDungeonIdToWorldList.Add(Temp._id, Temp2);
				}
			}

			_waitFrameCount++;
			
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;			
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Reads exploreSpecialDungeon with the same layout as the dungeon table, but files it in its
	/// own pair of collections, so a dungeon id can appear in both without conflict.
	/// </summary>
	private IEnumerator xmlLoadDesignExploreSpecialDungeon()
	{
		XmlDocument doc = LoadXMLTableData ("XML/", "exploreSpecialDungeon");
		XmlNode rootNode = doc.SelectSingleNode ("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignExploreSpecialDungeon.Clear ();
		_dicDesignExploreSpecialDungeonFromDungeonIdToWorldList.Clear ();

		foreach(XmlNode node in langNodeList){
			
			DesignExplore Temp = new DesignExplore ();
			
			Temp._type = UtilXml.GetAttrVal_I( node, "type" );
			Temp._eventType = UtilXml.GetAttrVal_I( node, "eventType" );
			Temp._id = UtilXml.GetAttrVal_I( node, "dungeonId" );
			Temp._timeLimit = UtilXml.GetAttrVal_I( node, "timeLimit" );
			
			Temp._exploreIntimacyID = UtilXml.GetAttrVal_I( node, "isExplore" );
			for(int i=1;i<=5;i++){
				int rate = UtilXml.GetAttrVal_I( node, string.Format("seed{0}",i));
				Temp._seedList.Add(rate);
			}
			for(int i=1;i<=5;i++){
				int rate = UtilXml.GetAttrVal_I( node, string.Format("seedS{0}",i));
				Temp._seedList.Add(rate);
			}	
						
			_dicDesignExploreSpecialDungeon.Add(Temp);		
			// Uses the same union-of-worlds merge per dungeon id as the other explore loaders.
			if(Temp._eventType == 1){
				Dictionary<int, DesignWorld> worldList = null;
				if(_dicDesignWorldFromExploreType.TryGetValue(Temp._type, out worldList))
				{
					Dictionary<int, DesignWorld> Temp2 = new Dictionary<int, DesignWorld>();
					foreach(KeyValuePair<int,DesignWorld> item in worldList){
						if(!Temp2.ContainsKey(item.Key)){
							Temp2.Add(item.Key, item.Value);
						}
					}

					Dictionary<int, DesignWorld> worldList2 = null;
					if(_dicDesignExploreSpecialDungeonFromDungeonIdToWorldList.TryGetValue(Temp._id, out worldList2))
					{
						foreach(KeyValuePair<int,DesignWorld> item in worldList2){
							if(!Temp2.ContainsKey(item.Key)){
								Temp2.Add(item.Key, item.Value);
							}
						}
						_dicDesignExploreSpecialDungeonFromDungeonIdToWorldList.Remove(Temp._id);
					}
					
					_dicDesignExploreSpecialDungeonFromDungeonIdToWorldList.Add(Temp._id, Temp2);
				}
			}

			_waitFrameCount++;
			
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;			
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Fills four item indexes from one pass: _dicDesignItem by id, _lstDesignItem for album items,
	/// _dicDesignItemByName for a range of ids, and _dicDesignItemFromDetailType nested by type and
	/// then detail type.
	/// </summary>
	private IEnumerator xmlLoadDesignItem()
	{
		XmlDocument doc = LoadXMLTableData ("XML/", "item");
		XmlNode rootNode = doc.SelectSingleNode ("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignItem.Clear ();
		_lstDesignItem.Clear ();
		_dicDesignItemByName.Clear ();
		_dicDesignItemFromDetailType.Clear ();

		// Declared once outside the loop but reset to 0 before each pair, so no count carries over
		// between rows.
		int item_count = 0;
		foreach(XmlNode node in langNodeList){

			DesignItem Temp = new DesignItem ();

			Temp._index = UtilXml.GetAttrVal_I( node, "id" );
			Temp._name = UtilXml.GetAttrVal_I( node, "name" );
			Temp._grade = UtilXml.GetAttrVal_I( node, "grade" );
			Temp._type = UtilXml.GetAttrVal_I( node, "type" );
			Temp._detailType = UtilXml.GetAttrVal_I( node, "detailType" );
			Temp._folder = UtilXml.GetAttrVal_S( node, "folder" );
			Temp._atlas = UtilXml.GetAttrVal_S( node, "atlas" );
			Temp._image = UtilXml.GetAttrVal_S( node, "image" );
			Temp._salePrice = UtilXml.GetAttrVal_I( node, "salePrice" );
			Temp._banAuction = UtilXml.GetAttrVal_I( node, "banAuction" );
			Temp._auctionValue = UtilXml.GetAttrVal_I( node, "auctionValue" );
			Temp._auctionValueMin = UtilXml.GetAttrVal_I( node, "auctionValueMin" );
			Temp._auctionValueMax = UtilXml.GetAttrVal_I( node, "auctionValueMax" );
			Temp._stackCount = UtilXml.GetAttrVal_I( node, "stackCount" );
			// The integer is cast straight to the functionType enum. A value with no named member
			// is still stored as that number.
			Temp._useFunctionType = (DesignItem.functionType)UtilXml.GetAttrVal_I( node, "useFunctionType" );
			Temp._useFunctionValue = UtilXml.GetAttrVal_I( node, "useFunctionValue" );
			Temp._useFunctionCondition = UtilXml.GetAttrVal_I( node, "useFunctionCondition" );
			// Only the value 1 marks an album item; 0, a missing attribute or any other number
			// gives false.
			Temp._isAlbum = UtilXml.GetAttrVal_I( node, "isAlbum" )==1 ? true : false;
			string strValue = UtilXml.GetAttrVal_S( node, "characterFunctionType" );
			string strId = UtilXml.GetAttrVal_S( node, "characterFunctionCondition" );
			string strCount = UtilXml.GetAttrVal_S( node, "characterFunctionValue" );
			string[] strValueList = strValue.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			string[] strIdList = strId.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			string[] strCountList = strCount.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			// The three function lists must have the same length; otherwise the item gets no
			// functions. The condition list comes from characterFunctionCondition and the value
			// list from characterFunctionValue.
			if(strIdList.Length == strCountList.Length && strCountList.Length==strValueList.Length){
				for(int i=0;i<strIdList.Length;i++){
					DesignSkillFunction function = new DesignSkillFunction();
					function._type = int.Parse(strValueList[i]);
					function._condition = int.Parse(strIdList[i]);
					function._value = int.Parse(strCountList[i]);
					Temp._functionList.Add(function);
				}
			}
			// Functions are ordered by _type. List.Sort is not stable, so the relative order of
			// entries with equal types may not follow the XML.
			Temp._functionList.Sort(delegate(DesignSkillFunction x, DesignSkillFunction y)
			                        {
				return x._type.CompareTo(y._type);
			});
			
			Temp._description = UtilXml.GetAttrVal_I( node, "description" );
			strId = UtilXml.GetAttrVal_S( node, "needOptionPlusItemType" );
			strCount = UtilXml.GetAttrVal_S( node, "needOptionPlusItemValue" );
			strIdList = strId.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			strCountList = strCount.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			// Required items are merged by id in the same way as honor rewards, with repeated ids
			// adding their counts.
			if(strIdList.Length == strCountList.Length){
				for(int i=0;i<strIdList.Length;i++){
					int itemID = int.Parse(strIdList[i]);
					int itemCount = int.Parse(strCountList[i]);
					
					item_count = 0;
					if(Temp._needOptionPlusItemList.ContainsKey(itemID)){
						Temp._needOptionPlusItemList.TryGetValue(itemID, out item_count);
						Temp._needOptionPlusItemList.Remove(itemID);
					}
					Temp._needOptionPlusItemList.Add(itemID,item_count+itemCount);
				}
			}

			_dicDesignItem.Add( Temp._index, Temp );
			if (Temp._isAlbum) {
				_lstDesignItem.Add(Temp);
			}
			
            // Items whose id is 100000 or less, or greater than 300000, enter the name index. Ids
            // from 100001 to 300000 are skipped, so 150000 is left out while 100000 and 300001 are
            // included.
            if(100000 >= Temp._index || 300000 < Temp._index)
            {
                // The key is String(Temp._name); the first item with a given key keeps the slot.
                if (_dicDesignItemByName.ContainsKey(String(Temp._name)) == false)
                {
                    _dicDesignItemByName.Add(String(Temp._name), Temp);
                }
                else
                {
                    // Later items with the same key are not indexed and are passed to SameData
                    // with this method's name and the integer name.
                    SameData(System.Reflection.MethodInfo.GetCurrentMethod().Name, Temp._name);
                }
            }

			// Finds or creates the inner map for this item's type, then the list for its detail
			// type, so each item lands in _dicDesignItemFromDetailType[type][detailType] in file
			// order.
			Dictionary<int,List<DesignItem>> list1 = null;
			if(_dicDesignItemFromDetailType.ContainsKey(Temp._type)){
				list1 = null;
				_dicDesignItemFromDetailType.TryGetValue(Temp._type,out list1);
			}else{
				list1 = new Dictionary<int,List<DesignItem>>();
				_dicDesignItemFromDetailType.Add(Temp._type,list1);
			}
			List<DesignItem> list2 = null;
			if(list1.ContainsKey(Temp._detailType)){
				list2 = null;
				list1.TryGetValue(Temp._detailType,out list2);
			}else{
				list2 = new List<DesignItem>();
				list1.Add(Temp._detailType,list2);
			}
			list2.Add(Temp);
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;			
				yield return new WaitForEndOfFrame();
			}
		}
	}
	/// <summary>
	/// Builds _dicDesignItemEnchant, which maps an item id to a map from enchant level to that
	/// level's data, and _maxItemEnchantLevel, the highest level seen for each item id.
	/// </summary>
	private IEnumerator xmlLoadDesignItemEnchant()
	{
		XmlDocument doc = LoadXMLTableData ("XML/", "itemEnchant");
		XmlNode rootNode = doc.SelectSingleNode ("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignItemEnchant.Clear();
		_maxItemEnchantLevel.Clear();

		Dictionary<byte, DesignItemEnchant> list = null;

		// item_count and maxLevel are reset inside the loop before use, so no value carries over
		// between rows.
		int item_count = 0;
		byte maxLevel = 0;
		foreach(XmlNode node in langNodeList){
			DesignItemEnchant Temp = new DesignItemEnchant();
			Temp._itemId = UtilXml.GetAttrVal_I(node, "itemId");
			// The cast to byte keeps only the low eight bits, so a level of 256 would be stored as
			// 0.
			Temp._enchantLevel = (byte)UtilXml.GetAttrVal_I(node, "enchantLevel");
			Temp._successRate = (short)UtilXml.GetAttrVal_I(node, "successRate");
			Temp._auctionValue = UtilXml.GetAttrVal_L(node, "auctionValue");
			Temp._auctionMin = UtilXml.GetAttrVal_L(node, "auctionMin");
			Temp._auctionMax = UtilXml.GetAttrVal_L(node, "auctionMax");

			// These attributes begin with a capital C, unlike the lowercase ones read by the item
			// loader.
			string strValue = UtilXml.GetAttrVal_S(node, "CharacterFunctionType");
			string strId = UtilXml.GetAttrVal_S(node, "CharacterFunctionCondition");
			string strCount = UtilXml.GetAttrVal_S(node, "CharacterFunctionValue");
			string[] strValueList = strValue.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			string[] strIdList = strId.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			string[] strCountList = strCount.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			if(strIdList.Length == strCountList.Length && strCountList.Length==strValueList.Length){
				for(int i=0;i<strIdList.Length;i++){
					DesignSkillFunction function = new DesignSkillFunction();
					function._type = int.Parse(strValueList[i]);
					function._condition = int.Parse(strIdList[i]);
					function._value = int.Parse(strCountList[i]);
					Temp._functionList.Add(function);
				}
			}
			Temp._functionList.Sort(delegate(DesignSkillFunction x, DesignSkillFunction y)
			                        {
				return x._type.CompareTo(y._type);
			});

			strId = UtilXml.GetAttrVal_S( node, "needItemType" );
			strCount = UtilXml.GetAttrVal_S( node, "needItemValue" );
			strIdList = strId.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			strCountList = strCount.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
			// Required materials are merged by item id, with repeated ids adding their counts.
			if(strIdList.Length == strCountList.Length){
				for(int i=0;i<strIdList.Length;i++){
					int itemID = int.Parse(strIdList[i]);
					int itemCount = int.Parse(strCountList[i]);
					
					item_count = 0;
					if(Temp._needItemList.ContainsKey(itemID)){
						Temp._needItemList.TryGetValue(itemID, out item_count);
						Temp._needItemList.Remove(itemID);
					}
					Temp._needItemList.Add(itemID,item_count+itemCount);
				}
			}

			// Creates the per-item level map the first time an item id appears. A second row with
			// the same item and level makes the Add below throw.
			if(!_dicDesignItemEnchant.TryGetValue(Temp._itemId, out list)){
				list = new Dictionary<byte, DesignItemEnchant>();
				_dicDesignItemEnchant.Add(Temp._itemId, list);
			}
			list.Add(Temp._enchantLevel, Temp);

			// Keeps the running maximum per item: levels read in the order 3, 1, 5 store 3, then
			// 3, then 5. Remove followed by Add replaces the stored value.
			maxLevel = 0;
			if(_maxItemEnchantLevel.ContainsKey(Temp._itemId)){
				_maxItemEnchantLevel.TryGetValue(Temp._itemId, out maxLevel);
				_maxItemEnchantLevel.Remove(Temp._itemId);
			}
			if(maxLevel < Temp._enchantLevel){
				maxLevel = Temp._enchantLevel;
			}
			_maxItemEnchantLevel.Add(Temp._itemId, maxLevel);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;			
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
