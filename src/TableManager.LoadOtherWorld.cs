/*
 * Coroutines that fill TableManager's lookup tables from XML design data: random-box events, other
 * worlds and their tiles, cities, lord levels, guard posts, guard post levels and types, and
 * forts. Each loader gets a document from LoadXMLTableData, walks the children of /Root, clears
 * its target collections, builds one record per child from attributes and files it by id; the
 * tile, guard post and fort loaders also fill reverse indexes. List attributes are comma-separated
 * and read with int.Parse, so a non-numeric entry throws FormatException and ends that coroutine.
 * All loaders share _waitFrameCount and yield a WaitForEndOfFrame whenever it reaches FRAME_RATE,
 * spreading parsing over several frames. Worlds must load before tiles: xmlLoadOtherWorldTile
 * writes city ids into the world records, and xmlLoadOtherWorld replaces those records with new
 * ones whose _cityID is 0.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class TableManager
{
	#region xmlLoadRandomboxEvent
	/// <summary>
	/// Builds one DesignRandomboxEvent per child of /Root and files it in _randomboxEventList by
	/// _id. An event is stored only if both its need-item list and its random-item list end up
	/// non-empty.
	/// </summary>
	IEnumerator xmlLoadRandomboxEvent()
	{
		Log.Normal( "Table Load - xmlLoadRandomboxEvent" );
		XmlDocument doc = LoadXMLTableData( "XML/", "randomboxEvent" );
		XmlNode rootNode = doc.SelectSingleNode( "/Root" );
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_randomboxEventList.Clear();
		foreach ( XmlNode node in langNodeList )
		{
			DesignRandomboxEvent Temp = new DesignRandomboxEvent();
			Temp._id = UtilXml.GetAttrVal_I( node, "id" );
			string strValue = UtilXml.GetAttrVal_S( node, "saleDate" );
			// saleDate is read as fixed-width digits: characters 0 to 3 give the year, 4 and 5 the
			// month, 6 and 7 the day, at midnight. A string shorter than eight characters makes
			// Substring throw, and any characters after the eighth are ignored.
			Temp._saleDate = new DateTime( int.Parse( strValue.Substring( 0, 4 ) ),
											int.Parse( strValue.Substring( 4, 2 ) ),
											int.Parse( strValue.Substring( 6, 2 ) ), 0, 0, 0 );
			Temp._coolTime = UtilXml.GetAttrVal_I( node, "cooltime" );
			Temp._folder = UtilXml.GetAttrVal_S( node, "folder" );
			Temp._atlas = UtilXml.GetAttrVal_S( node, "atlas" );
			Temp._image = UtilXml.GetAttrVal_S( node, "image" );
			string strId = UtilXml.GetAttrVal_S( node, "needItemType" );
			strValue = UtilXml.GetAttrVal_S( node, "needItemValue" );
			// Need items are two parallel comma lists, item type and amount, paired by position.
			// RemoveEmptyEntries turns "1,,2" into two entries. If the two counts differ, no pair
			// is added, the need list stays empty and the event is dropped at the filter below.
			string[] strIdList = strId.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] strValueList = strValue.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			if ( strIdList.Length == strValueList.Length )
			{
				for ( int nLoop = 0; nLoop < strIdList.Length; nLoop++ )
				{
					Temp._needItemList.Add( int.Parse( strIdList[nLoop] ), int.Parse( strValueList[nLoop] ) );
				}
			}
			Temp._rewardCount = UtilXml.GetAttrVal_I( node, "rewardCount" );
			strId = UtilXml.GetAttrVal_S( node, "randomItemType" );
			strValue = UtilXml.GetAttrVal_S( node, "randomItemValue" );
			string strSeed = UtilXml.GetAttrVal_S( node, "randomItemSeed" );
			strIdList = strId.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			strValueList = strValue.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] strSeedList = strSeed.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			// All three random-item lists must have the same count, or no random item is added.
			// For example, types "5,6", values "1,2" and seeds "70,30" give two entries: (5, 1,
			// 70) and (6, 2, 30).
			if ( strIdList.Length == strValueList.Length && strIdList.Length == strSeedList.Length )
			{
				for ( int nLoop = 0; nLoop < strIdList.Length; nLoop++ )
				{
					DesignRandomboxEvent.RandomItem Item = new DesignRandomboxEvent.RandomItem();
					Item._itemId = int.Parse( strIdList[nLoop] );
					Item._itemCount = int.Parse( strValueList[nLoop] );
					Item._seed = int.Parse( strSeedList[nLoop] );
					Temp._randomItemList.Add( Item );
				}
			}
			Temp._openMoonstone = UtilXml.GetAttrVal_I( node, "openMoonstone" );

			// This filter drops events whose lists were left empty, whether by blank attributes or
			// by mismatched list lengths above.
			if ( 0 < Temp._needItemList.Count && 0 < Temp._randomItemList.Count )
				_randomboxEventList.Add( Temp._id, Temp );

			// _waitFrameCount is a field shared by every loader, and none of them resets it on
			// entry. A partial count left by one loader carries into the next, so yields fall
			// every FRAME_RATE records counted across loaders.
			_waitFrameCount++;
			if ( _waitFrameCount >= FRAME_RATE )
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}

	}
	#endregion

	#region xmlLoadOtherWorld
	/// <summary>
	/// Builds one DesignOtherWorld per child, with id and type cast straight from integers to their
	/// enums and no range check. The record is keyed by its id cast back to int.
	/// </summary>
	IEnumerator xmlLoadOtherWorld()
	{
		Log.Normal( "Table Load - xmlLoadOtherWorld" );
		XmlDocument doc = LoadXMLTableData( "XML/", "otherWorld" );
		XmlNode rootNode = doc.SelectSingleNode( "/Root" );
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignOtherWorldList.Clear();
		foreach ( XmlNode node in langNodeList )
		{
			DesignOtherWorld Temp = new DesignOtherWorld();
			Temp._id = (DesignOtherWorld.WorldID)UtilXml.GetAttrVal_I( node, "id" );
			Temp._type = (DesignOtherWorld.Type)UtilXml.GetAttrVal_I( node, "type" );
			Temp._name = UtilXml.GetAttrVal_I( node, "name" );
			Temp._nationName = UtilXml.GetAttrVal_I( node, "nationName" );
			Temp._needHonor = UtilXml.GetAttrVal_I( node, "needHonor" );
			// The "lord" attribute is read into _loadId.
			Temp._loadId = UtilXml.GetAttrVal_I( node, "lord" );
			Temp._folder = UtilXml.GetAttrVal_S( node, "folder" );
			Temp._atlas = UtilXml.GetAttrVal_S( node, "atlas" );
			Temp._image = UtilXml.GetAttrVal_S( node, "image" );
			Temp._prefabFolder = UtilXml.GetAttrVal_S( node, "prefabFolder" );
			Temp._prefabName = UtilXml.GetAttrVal_S( node, "prefab" );
			Temp._turnAnimation = UtilXml.GetAttrVal_S( node, "turnAnimation" );
			// _cityID is not in this XML. It starts at 0 here and is set later by
			// xmlLoadOtherWorldTile from the world's City tile. Reloading worlds after tiles
			// leaves it at 0.
			Temp._cityID = 0;

			_dicDesignOtherWorldList.Add( (int)Temp._id, Temp );

			_waitFrameCount++;
			if ( _waitFrameCount >= FRAME_RATE )
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region xmlLoadOtherWorldTile
	/// <summary>
	/// Builds the tile table keyed by tileId and two indexes: world id to the list of its tiles,
	/// and guard post id to that guard post's tiles keyed by tile id. It also copies city ids into
	/// the already loaded world records.
	/// </summary>
	IEnumerator xmlLoadOtherWorldTile()
	{
		XmlDocument doc = LoadXMLTableData( "XML/", "otherWorldTile" );
		XmlNode rootNode = doc.SelectSingleNode( "/Root" );
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignOtherWorldTileList.Clear();
		_dicDesignOtherWorldTileListFromWorldId.Clear();
		_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.Clear();

		foreach ( XmlNode node in langNodeList )
		{
			DesignOtherWorldTile Temp = new DesignOtherWorldTile();
			Temp._id = UtilXml.GetAttrVal_I( node, "tileId" );
			Temp._otherWorldId = UtilXml.GetAttrVal_I( node, "worldId" );
			Temp._name = UtilXml.GetAttrVal_I( node, "name" );
			Temp._tileType = (DesignOtherWorldTile.TileType)UtilXml.GetAttrVal_I( node, "tileType" );
			Temp._tileValue = UtilXml.GetAttrVal_I( node, "tileTypeValue" );
			Temp._type = UtilXml.GetAttrVal_I( node, "type" );
			string strId = UtilXml.GetAttrVal_S( node, "defenseMonster" );
			// An empty defenseMonster attribute leaves _defenseMonsterList empty. Otherwise each
			// comma entry is parsed as one monster id.
			if ( 0 < strId.Length )
			{
				string[] strIdList = strId.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
				for ( int nLoop = 0; nLoop < strIdList.Length; ++nLoop )
				{
					Temp._defenseMonsterList.Add( int.Parse( strIdList[nLoop] ) );
				}
			}
			
			_dicDesignOtherWorldTileList.Add( Temp._id, Temp );

			// For a City tile, tileTypeValue is the city id, written into the owning world found
			// by getOtherWorld. If a world has several City tiles, the last one read wins. A tile
			// whose world is not found changes nothing.
			if ( Temp._tileType == DesignOtherWorldTile.TileType.City )
			{
				DesignOtherWorld Temp2 = getOtherWorld( Temp._otherWorldId );
				if ( Temp2 != null )
					Temp2._cityID = Temp._tileValue;
			}

			// The world's existing list is taken out and re-added with the new tile appended. It
			// is the same list object, so the net effect is an append, and each world's tiles stay
			// in XML order.
			List<DesignOtherWorldTile> sublist;
			if ( _dicDesignOtherWorldTileListFromWorldId.ContainsKey( Temp._otherWorldId ) )
			{
				_dicDesignOtherWorldTileListFromWorldId.TryGetValue( Temp._otherWorldId, out sublist );
				_dicDesignOtherWorldTileListFromWorldId.Remove( Temp._otherWorldId );
			}
			else
			{
				sublist = new List<DesignOtherWorldTile>();
			}
			sublist.Add( Temp );
			_dicDesignOtherWorldTileListFromWorldId.Add( Temp._otherWorldId, sublist );

			// For a GuardPost tile, tileTypeValue is the guard post id used as the outer key. A
			// repeated tile id under the same guard post keeps the first tile and skips the later
			// one.
			if ( Temp._tileType == DesignOtherWorldTile.TileType.GuardPost )
			{
				Dictionary<int, DesignOtherWorldTile> sublist2;
				if ( _dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.ContainsKey( Temp._tileValue ) )
				{
					_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.TryGetValue( Temp._tileValue, out sublist2 );
				}
				else
				{
					sublist2 = new Dictionary<int, DesignOtherWorldTile>();
					_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.Add( Temp._tileValue, sublist2 );
				}

				if ( !sublist2.ContainsKey( Temp._id ) )
				{
					sublist2.Add( Temp._id, Temp );
				}
			}

			_waitFrameCount++;
			if ( _waitFrameCount >= FRAME_RATE )
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region xmlLoadDesignCity
	/// <summary>
	/// Copies each city row into a DesignCity keyed by cityId. All fields are direct attribute
	/// reads with no lists or cross-table links.
	/// </summary>
	IEnumerator xmlLoadDesignCity()
	{
		XmlDocument doc = LoadXMLTableData( "XML/", "city" );
		XmlNode rootNode = doc.SelectSingleNode( "/Root" );
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designCityList.Clear();
		foreach ( XmlNode node in langNodeList )
		{
			DesignCity Temp = new DesignCity();
			Temp._cityId = UtilXml.GetAttrVal_I( node, "cityId" );
			Temp._lordId = UtilXml.GetAttrVal_I( node, "lordId" );
			Temp._registrationId = UtilXml.GetAttrVal_I( node, "registrationId" );
			Temp._tradeId = UtilXml.GetAttrVal_I( node, "tradeId" );
			Temp._folder = UtilXml.GetAttrVal_S( node, "folder" );
			Temp._atlas = UtilXml.GetAttrVal_S( node, "atlas" );
			Temp._image = UtilXml.GetAttrVal_S( node, "image" );
			Temp._nationFolder = UtilXml.GetAttrVal_S( node, "nationFolder" );
			Temp._nationAtlas = UtilXml.GetAttrVal_S( node, "nationAtlas" );
			Temp._nationImage = UtilXml.GetAttrVal_S( node, "nationImage" );
			Temp._popupbackPrefab = UtilXml.GetAttrVal_S( node, "popupbackPrefab" );
			
			_designCityList.Add( Temp._cityId, Temp );

			_waitFrameCount++;
			if ( _waitFrameCount >= FRAME_RATE )
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region xmlLoadDesignLordLevel
	/// <summary>
	/// Groups rows by lordId. The first row for a lord creates its DesignLordLevel, and every row,
	/// including the first, adds one LordData stored under its "level" attribute through the
	/// _dataList indexer.
	/// </summary>
	IEnumerator xmlLoadDesignLordLevel()
	{
		XmlDocument doc = LoadXMLTableData( "XML/", "lordLevel" );
		XmlNode rootNode = doc.SelectSingleNode( "/Root" );
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designLordLevelList.Clear();
		foreach ( XmlNode node in langNodeList )
		{
			int lordId = UtilXml.GetAttrVal_I( node, "lordId" );
			DesignLordLevel Temp = null;
			if ( !_designLordLevelList.TryGetValue( lordId, out Temp ) )
			{
				Temp = new DesignLordLevel();
				Temp._lordId = lordId;
				_designLordLevelList.Add( Temp._lordId, Temp );
			}

			DesignLordLevel.LordData Temp2 = new DesignLordLevel.LordData();
			// The short casts use the default unchecked context, so an attribute outside the short
			// range wraps instead of failing. For example, 40000 becomes -25536.
			Temp2._needGuardPost = (short)UtilXml.GetAttrVal_I( node, "needGuardPost" );
			string strNeedItemType = UtilXml.GetAttrVal_S( node, "needItemType" );
			string strNeedItemValue = UtilXml.GetAttrVal_S( node, "needItemValue" );
			string[] strNeedItemTypeList = strNeedItemType.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] strNeedItemValueList = strNeedItemValue.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			// Pairs are matched by index over the type list. Extra values are ignored, and fewer
			// values than types throw IndexOutOfRangeException. Entries are written through the
			// indexer, not Add.
			for ( int i = 0; i < strNeedItemTypeList.Length; ++i )
			{
				int itemType = int.Parse( strNeedItemTypeList[i] );
				int itemValue = int.Parse( strNeedItemValueList[i] );
				Temp2._needItemList[itemType] = itemValue;
			}
			// The needHp, needAttack, needAttack_m and needDefense attributes are read into the
			// _plus fields.
			Temp2._plusHp = (short)UtilXml.GetAttrVal_I( node, "needHp" );
			Temp2._plusAttack = (short)UtilXml.GetAttrVal_I( node, "needAttack" );
			Temp2._plusAttack_m = (short)UtilXml.GetAttrVal_I( node, "needAttack_m" );
			Temp2._plusDefense = (short)UtilXml.GetAttrVal_I( node, "needDefense" );
			int level = UtilXml.GetAttrVal_I( node, "level" );
			Temp._dataList[level] = Temp2;

			_waitFrameCount++;
			if ( _waitFrameCount >= FRAME_RATE )
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region xmlLoadDesignGuardPost
	/// <summary>
	/// Builds one DesignGuardPost per row, with several comma lists of ints and two weighted pick
	/// tables (forts and essence production), each with a seed sum. Each guard post is also indexed
	/// by its reward item type.
	/// </summary>
	IEnumerator xmlLoadDesignGuardPost()
	{
		XmlDocument doc = LoadXMLTableData( "XML/", "guardPost" );
		XmlNode rootNode = doc.SelectSingleNode( "/Root" );
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designGuardPostList.Clear();
		_designGuardPostListFromItemIdToGuardPostList.Clear();
		Dictionary<int, DesignGuardPost> sublist = null;
		foreach ( XmlNode node in langNodeList )
		{
			DesignGuardPost Temp = new DesignGuardPost();
			Temp._id = UtilXml.GetAttrVal_I( node, "id" );
			Temp._name = UtilXml.GetAttrVal_I( node, "name" );
			Temp._guardPostType = UtilXml.GetAttrVal_I( node, "guardPostType" );
			string strTemp = UtilXml.GetAttrVal_S( node, "groupTile" );
			string[] strTempList = strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			foreach ( string str in strTempList )
			{
				Temp._groupTileList.Add( int.Parse( str ) );
			}

			strTemp = UtilXml.GetAttrVal_S( node, "exploreTile" );
			strTempList = strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			foreach ( string str in strTempList )
			{
				Temp._exploreTileList.Add( int.Parse( str ) );
			}

			Temp._needExplorePoint = UtilXml.GetAttrVal_I( node, "needExplorePoint" );
			Temp._needExploreStat = UtilXml.GetAttrVal_I( node, "needExploreStat" );
			Temp._rewardItemType = UtilXml.GetAttrVal_I( node, "rewardItemType" );
			Temp._rewardItemValue = UtilXml.GetAttrVal_I( node, "rewardItemValue" );
			Temp._rewardMax = UtilXml.GetAttrVal_I( node, "rewardMax" );
			Temp._exploreCountMax = UtilXml.GetAttrVal_I( node, "exploreCountMax" );
			Temp._exploreStat = UtilXml.GetAttrVal_I( node, "exploreStat" );
			strTemp = UtilXml.GetAttrVal_S( node, "exploreBonusJob" );
			strTempList = strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			foreach ( string str in strTempList )
			{
				Temp._exploreBonusJob.Add( int.Parse( str ) );
			}

			Temp._tileOpenStat = UtilXml.GetAttrVal_I( node, "tileOpenStat" );
			strTemp = UtilXml.GetAttrVal_S( node, "openTile" );
			strTempList = strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			foreach ( string str in strTempList )
			{
				Temp._openTile.Add( int.Parse( str ) );
			}

			Temp._exploreFortStat = UtilXml.GetAttrVal_I( node, "exploreFortStat" );
			strTemp = UtilXml.GetAttrVal_S( node, "exploreFort" );
			strTempList = strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			foreach ( string str in strTempList )
			{
				Temp._exploreFort.Add( int.Parse( str ) );
			}

			strTemp = UtilXml.GetAttrVal_S( node, "exploreFortSeed" );
			strTempList = strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			// The seed sum is the total weight of the fort table. For example, forts "10,20" with
			// seeds "3,1" give a sum of 4, so fort 10 holds 3 of the 4 weight. If the fort and
			// seed counts differ, both lists are cleared and the sum is reset to 0.
			Temp._exploreFortSeedSum = 0;
			foreach ( string str in strTempList )
			{
				Temp._exploreFortSeed.Add( int.Parse( str ) );
				Temp._exploreFortSeedSum += int.Parse( str );
			}
			if ( Temp._exploreFort.Count != Temp._exploreFortSeed.Count )
			{
				Temp._exploreFort.Clear();
				Temp._exploreFortSeed.Clear();
				Temp._exploreFortSeedSum = 0;
			}

			Temp._exploreEssensProductionStat = UtilXml.GetAttrVal_I( node, "exploreEssensProductionStat" );
			strTemp = UtilXml.GetAttrVal_S( node, "exploreEssensProduction" );
			strTempList = strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			foreach ( string str in strTempList )
			{
				Temp._exploreEssensProduction.Add( int.Parse( str ) );
			}

			strTemp = UtilXml.GetAttrVal_S( node, "exploreEssensProductionSeed" );
			strTempList = strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			// Same pairing as the fort table. Mismatched counts clear both essence lists and set
			// _exploreEssenceSeedSum to 0.
			foreach ( string str in strTempList )
			{
				Temp._exploreEssensProductionSeed.Add( int.Parse( str ) );
				Temp._exploreEssenceSeedSum += int.Parse( str );
			}
			if ( Temp._exploreEssensProduction.Count != Temp._exploreEssensProductionSeed.Count )
			{
				Temp._exploreEssensProduction.Clear();
				Temp._exploreEssensProductionSeed.Clear();
				Temp._exploreEssenceSeedSum = 0;
			}

			Temp._folder = UtilXml.GetAttrVal_S( node, "folder" );
			Temp._atlas = UtilXml.GetAttrVal_S( node, "atlas" );
			Temp._image = UtilXml.GetAttrVal_S( node, "image" );
			
			_designGuardPostList.Add( Temp._id, Temp );

			// sublist is declared outside the loop but reassigned for every row before use. A
			// guard post is added only once per reward item type, and posts with no rewardItemType
			// attribute are grouped under whatever value GetAttrVal_I returns for it.
			if ( _designGuardPostListFromItemIdToGuardPostList.ContainsKey( Temp._rewardItemType ) )
			{
				_designGuardPostListFromItemIdToGuardPostList.TryGetValue( Temp._rewardItemType, out sublist );
			}
			else
			{
				sublist = new Dictionary<int, DesignGuardPost>();
				_designGuardPostListFromItemIdToGuardPostList.Add( Temp._rewardItemType, sublist );
			}

			if ( !sublist.ContainsKey( Temp._id ) )
			{
				sublist.Add( Temp._id, Temp );
			}

			_waitFrameCount++;
			if ( _waitFrameCount >= FRAME_RATE )
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region xmlLoadDesignGuardPostLevel
	/// <summary>
	/// Groups levels by guard post id, then by the short "level" value. The inner map is a
	/// Dictionary, so a second row with the same guard post and level makes Add throw
	/// ArgumentException and stops the load.
	/// </summary>
	IEnumerator xmlLoadDesignGuardPostLevel()
	{
		XmlDocument doc = LoadXMLTableData( "XML/", "guardPostLevel" );
		XmlNode rootNode = doc.SelectSingleNode( "/Root" );
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designGuardPostLevelList.Clear();
		foreach ( XmlNode node in langNodeList )
		{
			DesignGuardPostLevel Temp = new DesignGuardPostLevel();
			Temp._guardPostId = UtilXml.GetAttrVal_I( node, "guardPostId" );
			Temp._level = (short)UtilXml.GetAttrVal_I( node, "level" );
			Temp._explorePoint = UtilXml.GetAttrVal_I( node, "explorePoint" );
			string strNeedItemType = UtilXml.GetAttrVal_S( node, "needItemType" );
			string strNeedItemValue = UtilXml.GetAttrVal_S( node, "needItemValue" );
			string[] strNeedItemTypeList = strNeedItemType.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] strNeedItemValueList = strNeedItemValue.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			// Need items are paired by index over the type list, so a shorter value list throws
			// before the row is stored.
			for ( int i = 0; i < strNeedItemTypeList.Length; ++i )
			{
				int itemType = int.Parse( strNeedItemTypeList[i] );
				int itemValue = int.Parse( strNeedItemValueList[i] );
				Temp._needItemList.Add( itemType, itemValue );
			}
			
			Dictionary<short, DesignGuardPostLevel> list = null;
			if ( !_designGuardPostLevelList.TryGetValue( Temp._guardPostId, out list ) )
			{
				list = new Dictionary<short, DesignGuardPostLevel>();
				_designGuardPostLevelList.Add( Temp._guardPostId, list );
			}

			list.Add( Temp._level, Temp );

			_waitFrameCount++;
			if ( _waitFrameCount >= FRAME_RATE )
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region xmlLoadDesignGuardPostType
	/// <summary>
	/// Copies each guard post type row into a DesignGuardPostType keyed by its id, with
	/// guardPostType cast to short.
	/// </summary>
	IEnumerator xmlLoadDesignGuardPostType()
	{
		XmlDocument doc = LoadXMLTableData( "XML/", "guardPostType" );
		XmlNode rootNode = doc.SelectSingleNode( "/Root" );
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designGuardPostTypeList.Clear();
		foreach ( XmlNode node in langNodeList )
		{
			DesignGuardPostType Temp = new DesignGuardPostType();
			Temp._id = UtilXml.GetAttrVal_I( node, "id" ); 
			Temp._type = (short)UtilXml.GetAttrVal_I( node, "guardPostType" );
			Temp._name = UtilXml.GetAttrVal_I( node, "name" );
			
			_designGuardPostTypeList.Add( Temp._id, Temp );

			_waitFrameCount++;
			if ( _waitFrameCount >= FRAME_RATE )
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region xmlLoadDesignFort
	/// <summary>
	/// Builds one DesignFort per row: a monster list, monster weights with their sum, and reward
	/// and boss-reward lists with weights. It also fills two indexes: item id to forts, from both
	/// reward kinds, and monster id to forts.
	/// </summary>
	IEnumerator xmlLoadDesignFort()
	{
		XmlDocument doc = LoadXMLTableData( "XML/", "fort" );
		XmlNode rootNode = doc.SelectSingleNode( "/Root" );
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designFortList.Clear();
		_designFortFromItemIdToFortList.Clear();
		_designFortFromMonsterIdToFortList.Clear();
		Dictionary<int, DesignFort> sublist = null;
		foreach ( XmlNode node in langNodeList )
		{
			DesignFort Temp = new DesignFort();
			Temp._id = UtilXml.GetAttrVal_I( node, "id" );
			Temp._name = UtilXml.GetAttrVal_I( node, "name" );
			Temp._stage = UtilXml.GetAttrVal_I( node, "stage" );

			string strMonster = UtilXml.GetAttrVal_S( node, "monster" );
			string[] strMonsterList = strMonster.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			Temp._monster.Clear();
			foreach ( string str in strMonsterList )
			{
				if ( 0 < str.Length )
				{
					Temp._monster.Add( int.Parse( str ) );
				}
			}

			strMonster = UtilXml.GetAttrVal_S( node, "rewardMonsterSeed" );
			strMonsterList = strMonster.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			Temp._monsterSeed.Clear();
			// _monsterSeedSum is the total of the monster weights. Seeds "2,3,5" give a sum of 10.
			// This list is not checked against the monster list's length.
			Temp._monsterSeedSum = 0;
			foreach ( string str in strMonsterList )
			{
				if ( 0 < str.Length )
				{
					Temp._monsterSeed.Add( int.Parse( str ) );
					Temp._monsterSeedSum += int.Parse( str );
				}
			}

			Temp._monsterParty = UtilXml.GetAttrVal_I( node, "monsterParty" );
			Temp._boss = UtilXml.GetAttrVal_I( node, "boss" );
			Temp._bossPercentage = UtilXml.GetAttrVal_I( node, "bossPercentage" );

			string[] rewardItemType = UtilXml.GetAttrVal_S( node, "rewardItemType" ).Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] rewardItemValue = UtilXml.GetAttrVal_S( node, "rewardItemValue" ).Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] rewardItemSeed = UtilXml.GetAttrVal_S( node, "rewardItemSeed" ).Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			// Reward lists are paired by index over the type list. Types "7,8", values "1,2" and
			// seeds "50,50" give (7, 1, 50) and (8, 2, 50), and a shorter value or seed list
			// throws here.
			for ( int i = 0; i < rewardItemType.Length; ++i )
			{
				DesignFort.RewardItemData item = new DesignFort.RewardItemData();
				item._rewardItemType = int.Parse( rewardItemType[i] );
				item._rewardItemValue = int.Parse( rewardItemValue[i] );
				item._rewardItemSeed = int.Parse( rewardItemSeed[i] );
				Temp._rewardItemList.Add( item );
			}

			string[] bossRewardType = UtilXml.GetAttrVal_S( node, "bossRewardType" ).Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] bossRewardValue = UtilXml.GetAttrVal_S( node, "bossRewardValue" ).Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] bossRewardSeed = UtilXml.GetAttrVal_S( node, "bossRewardSeed" ).Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			// Indexed by the type count. A shorter bossRewardValue or bossRewardSeed list throws.
			for ( int i = 0; i < bossRewardType.Length; ++i )
			{
				DesignFort.BossRewardData item = new DesignFort.BossRewardData();
				item._bossRewardType = int.Parse( bossRewardType[i] );
				item._bossRewardValue = int.Parse( bossRewardValue[i] );
				item._bossRewardSeed = int.Parse( bossRewardSeed[i] );
				Temp._bossRewardList.Add( item );
			}

			Temp._timeLimit = UtilXml.GetAttrVal_I( node, "timeLimit" );
			
			Temp._folder = UtilXml.GetAttrVal_S( node, "folder" );
			Temp._atlas = UtilXml.GetAttrVal_S( node, "atlas" );
			Temp._image = UtilXml.GetAttrVal_S( node, "image" );
			
			Temp._worldId = UtilXml.GetAttrVal_I( node, "worldId" );
			
			_designFortList.Add( Temp._id, Temp );

			// For each reward type, a fresh map is built holding this fort plus every fort already
			// filed under that type, and it replaces the old entry. The result is the same as
			// adding to the existing set. If one fort repeats a type, the second pass finds it
			// already present.
			foreach ( DesignFort.RewardItemData item in Temp._rewardItemList )
			{
				Dictionary<int, DesignFort> fortList = new Dictionary<int, DesignFort>();
				fortList.Add( Temp._id, Temp );
				Dictionary<int, DesignFort> fortList2 = null;
				if ( _designFortFromItemIdToFortList.TryGetValue( item._rewardItemType, out fortList2 ) )
				{
					foreach ( KeyValuePair<int, DesignFort> kvp in fortList2 )
					{
						if ( !fortList.ContainsKey( kvp.Key ) )
						{
							fortList.Add( kvp.Key, kvp.Value );
						}
					}

					_designFortFromItemIdToFortList.Remove( item._rewardItemType );
				}

				_designFortFromItemIdToFortList.Add( item._rewardItemType, fortList );
			}

			// Boss reward types go into the same item index as normal rewards, so a lookup by item
			// id finds a fort whichever of the two lists names the item.
			foreach ( DesignFort.BossRewardData item in Temp._bossRewardList )
			{
				Dictionary<int, DesignFort> fortList = new Dictionary<int, DesignFort>();
				fortList.Add( Temp._id, Temp );
				Dictionary<int, DesignFort> fortList2 = null;
				if ( _designFortFromItemIdToFortList.TryGetValue( item._bossRewardType, out fortList2 ) )
				{
					foreach ( KeyValuePair<int, DesignFort> kvp in fortList2 )
					{
						if ( !fortList.ContainsKey( kvp.Key ) )
						{
							fortList.Add( kvp.Key, kvp.Value );
						}
					}

					_designFortFromItemIdToFortList.Remove( item._bossRewardType );
				}

				_designFortFromItemIdToFortList.Add( item._bossRewardType, fortList );
			}

			// Each monster id maps to the forts that list it. A monster repeated within one fort
			// is filed only once thanks to the ContainsKey check.
			foreach ( int monsterId in Temp._monster )
			{
				if ( _designFortFromMonsterIdToFortList.ContainsKey( monsterId ) )
				{
					_designFortFromMonsterIdToFortList.TryGetValue( monsterId, out sublist );
				}
				else
				{
					sublist = new Dictionary<int, DesignFort>();
					_designFortFromMonsterIdToFortList.Add( monsterId, sublist );
				}

				if ( !sublist.ContainsKey( Temp._id ) )
				{
					sublist.Add( Temp._id, Temp );
				}
			}

			_waitFrameCount++;
			if ( _waitFrameCount >= FRAME_RATE )
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion
}
