/*
 * Lookups into design tables for random boxes, world maps, guard posts, forts, lord levels,
 * monster parties, essence production, dimension events and guild agit colours and facilities,
 * plus conversion between numeric user ids and short user codes. Most single-key getters call
 * TryGetValue and, on a miss, pass the method name and key to NoData and return null. Some getters
 * instead return a fresh empty dictionary. Weighted picks add up the candidates' seeds, draw a
 * number from Util.Next and take the first candidate whose running seed total exceeds it. A user
 * code is the id in a custom base-36 alphabet, padded to five characters and shuffled together
 * with day and millisecond characters, which GetUserIDFromUserCode takes back out by position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;

#region SHOW_CODE
public partial class TableManager {
	#region TableLoadDelegate
	/// <summary>
	/// Matches parameterless methods returning an IEnumerator, the shape Unity runs as coroutines.
	/// </summary>
	public delegate System.Collections.IEnumerator TableLoadDelegate();

	#endregion

	#region	randombox 관련 함수
	/// <summary>
	/// Matches on calendar day only (same Year and DayOfYear), so any time of day on the sale date
	/// counts. The result is keyed by each event's _id, and Dictionary.Add throws if two events
	/// found share an _id.
	/// </summary>
	public Dictionary<int, DesignRandomboxEvent> getBoxEvent(DateTime checkTime)
	{
		Dictionary<int, DesignRandomboxEvent> dic = new Dictionary<int, DesignRandomboxEvent>();
		foreach(KeyValuePair<int, DesignRandomboxEvent> _nowBox in _randomboxEventList)
		{
			if(_nowBox.Value._saleDate.Year == checkTime.Year && _nowBox.Value._saleDate.DayOfYear == checkTime.DayOfYear)
			{
				dic.Add(_nowBox.Value._id,_nowBox.Value);
			}
		}

		return dic;
	}

	/// <summary>
	/// An unknown boxId gives an empty list. Otherwise the box is drawn from _rewardCount times,
	/// and each draw adds at most one item, so repeats of the same item are possible.
	/// </summary>
	public List<Item> getBoxEventReward(int boxId)
    {
		List<Item> res = new List<Item> ();

		if(!_randomboxEventList.ContainsKey(boxId))
			return res;
		DesignRandomboxEvent nowBox;
		_randomboxEventList.TryGetValue (boxId, out nowBox);
		int allSeed = 0;
		foreach(DesignRandomboxEvent.RandomItem _re in nowBox._randomItemList){
			allSeed += _re._seed;
		}
		for(int i = 0 ; i < nowBox._rewardCount ; i ++){
			// Example: with seeds 10, 30 and 60, a draw of 25 passes the running total 10 and
			// stops at 40, so the second item is chosen. A draw at or above the full total adds
			// nothing for that round.
			int rewardPoint = Util.Next(allSeed);
			int per = 0;
			foreach(DesignRandomboxEvent.RandomItem _re in nowBox._randomItemList){
				per += _re._seed;
				if(rewardPoint < per)
				{
					Item nowIte = new Item();
					nowIte._designId = _re._itemId;
					nowIte._count = _re._itemCount;
					nowIte._isCondition = true;
					res.Add(nowIte);
					break;
				}
			}
		}

		return res;
	}

	public DesignRandomboxEvent getBoxEvent(int index)
	{
		DesignRandomboxEvent data = null;

		if(!_randomboxEventList.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		
		return data;
	}
	#endregion


	#region 세계맵
	public DesignOtherWorld getOtherWorld(int id)
	{
		DesignOtherWorld data = null;

		if(!_dicDesignOtherWorldList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		
		return data;
		
	}
	
	public DesignOtherWorldTile getOtherWorldTile(int id)
	{
		DesignOtherWorldTile data = null;

		if(!_dicDesignOtherWorldTileList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		
		return data;
		
	}

	/// <summary>
	/// On a hit the caller receives the list stored in the table itself. On a miss it gets null
	/// rather than an empty list.
	/// </summary>
	public List<DesignOtherWorldTile> getOtherWorldTileList(int worldId)
	{
		List<DesignOtherWorldTile> data = null;

		if(!_dicDesignOtherWorldTileListFromWorldId.TryGetValue(worldId, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, worldId);
		}
		
		return data;
	}

	/// <summary>
	/// Builds a new list, so adding to or removing from it leaves the table untouched. Its order is
	/// the dictionary's enumeration order.
	/// </summary>
	public List<DesignOtherWorld> getOtherWorldList()
	{
		List<DesignOtherWorld> list = new List<DesignOtherWorld>();
		foreach(DesignOtherWorld _nowOtherWorld in _dicDesignOtherWorldList.Values){
			list.Add(_nowOtherWorld);
		}
		return list;
	}
	
	public int getOtherWorldCount()
	{
		return _dicDesignOtherWorldList.Count;
	}
	#endregion 세계맵
	
	#region  운영팀 설계 관련
	public DesignCity getCity(int id)
	{
		DesignCity data = null;

		if(!_designCityList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}

		return data;
	}

	
	public DesignGuardPost getGuardPost(int id)
	{
		DesignGuardPost data = null;

		if(!_designGuardPostList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}

		return data;
	}

	/// <summary>
	/// Follows item id to guard posts, each guard post id to its world tiles, and each tile's
	/// _otherWorldId to its world, collecting that world's _name. An item with no guard posts, or
	/// guard posts with no tiles, yields an empty list.
	/// </summary>
	public List<int> getGuardPostFromItemIdToWorldNameList(int id)
	{
		List<int> worldTileIdList = new List<int> ();
		Dictionary<int, DesignGuardPost> fromItemIdGuardPostDic = null;
		Dictionary<int, DesignOtherWorldTile> fromGuardPostIdOtherWorldDic = null;
		if(_designGuardPostListFromItemIdToGuardPostList.ContainsKey(id)){
			_designGuardPostListFromItemIdToGuardPostList.TryGetValue(id, out fromItemIdGuardPostDic);
			foreach(KeyValuePair<int, DesignGuardPost> _guardPost in fromItemIdGuardPostDic){
				if(_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.ContainsKey(_guardPost.Value._id)){
					_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.TryGetValue(_guardPost.Value._id, out fromGuardPostIdOtherWorldDic);
					foreach(KeyValuePair<int, DesignOtherWorldTile> _nowOtherWorld in fromGuardPostIdOtherWorldDic){
						DesignOtherWorld designOtherWorld = getOtherWorld(_nowOtherWorld.Value._otherWorldId);
						// Several tiles can belong to one world, so names are deduplicated here.
						if(!worldTileIdList.Contains(designOtherWorld._name)){
							worldTileIdList.Add(designOtherWorld._name);
						}
					}
				}
			}
		}
		return worldTileIdList;
	}
	
	/// <summary>
	/// An unknown id returns null without calling NoData. Only a missing level is reported, and the
	/// id, not the level, is passed along.
	/// </summary>
	public DesignGuardPostLevel getGuardPost(int id, short level)
	{
		Dictionary<short, DesignGuardPostLevel> value = null;

		if(!_designGuardPostLevelList.TryGetValue(id, out value))
		{
			return null;
		}

		DesignGuardPostLevel data = null;
		if(!value.TryGetValue(level, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}

		return data;
	}
	
	public DesignGuardPostType getGuardPostType(int id)
	{
		DesignGuardPostType data = null;
		if(!_designGuardPostTypeList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;	
	}
	
	public DesignFort getFort(int id)
	{
		DesignFort data = null;

		if(!_designFortList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}

		return data;
	}
	
	/// <summary>
	/// Never returns null: a miss reports to NoData and then returns a new empty dictionary. The
	/// same holds for the monster-id variant below.
	/// </summary>
	public Dictionary<int, DesignFort> getFortFromItemIdToFortList(int itemId)
	{
		Dictionary<int, DesignFort> data = null;
		
		if(!_designFortFromItemIdToFortList.TryGetValue(itemId, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, itemId);
			data = new Dictionary<int, DesignFort>();
		}
		
		return data;
	}

	public Dictionary<int, DesignFort> getFortFromMonsterIdToFortList(int id)
	{
		Dictionary<int, DesignFort> data = null;

		if(!_designFortFromMonsterIdToFortList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
			data = new Dictionary<int, DesignFort>();
		}

		return data;
	}

	/// <summary>
	/// Two-level lookup: id finds the level table, then level finds the entry inside it. Both
	/// misses report the id, not the level.
	/// </summary>
	public DesignLordLevel.LordData getDesignLordLevel(int id, int level)
	{
		DesignLordLevel designLordLevel;
		if(!_designLordLevelList.TryGetValue(id, out designLordLevel))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
			return null;
		}

		DesignLordLevel.LordData data = null;
		if(!designLordLevel._dataList.TryGetValue(level, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;

	}

	public DesignFort getDesignFort(int id)
	{
		DesignFort data = null;
		
		if(!_designFortList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		
		return data;
	}

	/// <summary>
	/// Collects every party row with a matching _partyId and picks one weighted by _seed.
	/// monsterParty is written only when a pick succeeds.
	/// </summary>
	public bool GetMonsterParty(int partyId, ref DesignMonsterParty monsterParty)
	{
		List<DesignMonsterParty> temp = new List<DesignMonsterParty>(); 
		int totalSeed = 0;
		foreach(DesignMonsterParty _monsterParty in _designMonsterPartyList.Values){
			if(_monsterParty._partyId != partyId)
				continue;
			totalSeed += _monsterParty._seed;
			temp.Add (_monsterParty);
		}
		int point = Util.Next (totalSeed);
		int seed = 0;
		foreach(DesignMonsterParty _temp in temp)
		{
			seed += _temp._seed;
			if(point < seed)
			{
				monsterParty = _temp;	
				break;
			}
		}

		// This tests the ref value itself, so a non-null value passed in and left untouched still
		// yields true.
		return (null != monsterParty);
	}

	public DesignMonsterParty GetMonsterParty(int id)
	{
		DesignMonsterParty data = null;

		if(!_designMonsterPartyList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		
		return data;
	}

	public DesignNewEssenceProduction getNewEssenceProduction(int id)
	{
		DesignNewEssenceProduction data = null;
		
		if(!_dicNewEssenceProduction.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		
		return data;
	}

	public Dictionary<int, DesignNewEssenceProduction> getNewEssenceProductionFromItemIdToNewEssenceProductionList(int itemId)
	{
		Dictionary<int, DesignNewEssenceProduction> data = null;
		
		if(!_dicNewEssenceProductionFromItemIdToNewEssenceProductionList.TryGetValue(itemId, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, itemId);
			data = new Dictionary<int, DesignNewEssenceProduction>();
		}
		
		// Always returns a new dictionary built from the entries sorted by key, so changes made by
		// the caller never reach the table.
		return data.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}
	#endregion

	#region 차원변환기 & 가상계설계 힘하네스
	public DesignDimensionEvent FindDimensionEvent()
	{
		// Event dates are compared directly with UTC shifted forward by nine hours. Both bounds
		// are exclusive, and the first match in enumeration order wins.
		DateTime now = DateTime.UtcNow.AddHours(9);
		foreach(DesignDimensionEvent tempDimension in _dicDesignDimensionEvent.Values)
		{
			if(tempDimension._startDate < now && tempDimension._endDate > now)
			{
				return tempDimension;
			}				
		}
		return null;
	}
	#endregion

	#region 길드
	public DesignAgitColors GetAgitColors(int id) 
	{
		DesignAgitColors data = null;
		
		if(_designAgitColors.TryGetValue(id, out data) == false)
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		
		return data;
	}

	public List<DesignAgitColors> GetAgitColors(DesignAgitColors.Type type)
	{
		List<DesignAgitColors> datas = new List<DesignAgitColors>();

		foreach(DesignAgitColors value in _designAgitColors.Values)
		{
			if(value._type == type)
			{
				datas.Add(value);
			}
		}

		return datas;
	}
	
	public int GetFirstAgitColorsLook()
	{
		return _firstAgitColorLook;
	}

	public int GetFirstAgitColorsPattern()
	{
		return _firstAgitColorPattern;
	}

	public int GetFirstAgitColorsCOA()
	{
		return _firstAgitColorCOA;
	}
    
    /// <summary>
    /// Sets the Look, Pattern and COA child sprites of obj from agit colour entries. Each id of 0
    /// falls back to the matching first-colour value. When no entry is found, that sprite keeps its
    /// current atlas and image.
    /// </summary>
    public void UpdateGuildAgitEmblem(GameObject obj, int look, int pattern, int coa)
    {
        if(obj == null)
		{
			return;
		}
		
		UISprite sprite = null;
		DesignAgitColors data = null;

		data = GetAgitColors(look == 0 ? GetFirstAgitColorsLook() : look);
		sprite = obj.transform.Find("Look").GetComponent<UISprite>();
		if(data != null)
		{
			sprite.atlas = ResManager.GetAtlas(data._folder, data._atlas);
			sprite.spriteName = data._image;
		}
		
		data = GetAgitColors(pattern == 0 ? GetFirstAgitColorsPattern() : pattern);
		sprite = obj.transform.Find("Pattern").GetComponent<UISprite>();
		if(data != null)
		{
			sprite.atlas = ResManager.GetAtlas(data._folder, data._atlas);
			sprite.spriteName = data._image;
		}
		
		data = GetAgitColors(coa == 0 ? GetFirstAgitColorsCOA() : coa);
		sprite = obj.transform.Find("COA").GetComponent<UISprite>();
		if(data != null)
		{
			sprite.atlas = ResManager.GetAtlas(data._folder, data._atlas);
			sprite.spriteName = data._image;
		}
    }
    
	/// <summary>
	/// Returns the table's own dictionary, so any change the caller makes alters the shared data.
	/// </summary>
	public Dictionary<int, DesignAgitFacility> GetAgitFacilityList()
	{
		return _designAgitFacility;
	}

	public DesignAgitFacility GetAgitFacility(int index) 
	{
		DesignAgitFacility data = null;
		
		if(_designAgitFacility.TryGetValue(index, out data) == false)
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		
		return data;
	}
	#endregion
	
	#region 유저코드 생성

	//	1, 유저코드를 36진법의 알파벳과 숫자 조합으로 만듬
	//	2, UID -> 유저코드로 바꾸어주는 작업을 한다.

	private static	string[] _decimal36Table = {"0","A","B","C","D","E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z","1","2","3","4","5","6","7","8","9"};

	/// <summary>
	/// Example: with the padded id "00ABC", day 5 ("E") and 7 milliseconds (read as "70"), the
	/// characters are "G", "C", "A", "0", "E", "0", "B", "0", giving "GCA0E0B0". Days 1 to 31 and
	/// single digits each encode to one character, so the code is always eight long.
	/// </summary>
	public static	string	GetUserCode(int userId, DateTime createTime)
	{
		//기본 유저코드 설정
		string data = EncodeDecimal(userId, 36);
		// Ids shorter than five characters are left-padded with "0", the table's zero digit. For
		// longer encodings only the leading five characters are kept.
		if(data.Length < 5){
			for(int i = 0, padCount = 5 - data.Length; i < padCount; i++){
				data = "0" + data;
			}
		}else if( data.Length > 5 ){
			data = data.Substring(0,5);
		}

		//날짜 설정
		string day = EncodeDecimal(createTime.Day, 36);
		string miliseconds = createTime.Millisecond.ToString();

		// Reduces the milliseconds to two decimal digits: 0 becomes "00", 7 becomes "70", 45 stays
		// "45", and 123 becomes "12".
		if(createTime.Millisecond == 0){
			miliseconds = "00";
		}else if(createTime.Millisecond < 10){
			miliseconds = createTime.Millisecond + "0";
		}else if(createTime.Millisecond < 100){
			miliseconds = createTime.Millisecond.ToString();
		}else{
			miliseconds = createTime.Millisecond.ToString();
			miliseconds = miliseconds.Substring(0, 2);
		}
		
		string milisecond1 = EncodeDecimal(int.Parse(miliseconds.Substring(0,1)), 36);
		string milisecond2 = EncodeDecimal(int.Parse(miliseconds.Substring(1,1)), 36);

		// Layout by position: 0 and 7 hold the millisecond digits, 4 holds the day, and 3, 5, 2, 6
		// and 1 hold id characters 0 to 4.
		string resource = milisecond1 + data.Substring(4, 1) + data.Substring(2, 1) + 
				data.Substring(0, 1) + day + data.Substring(1, 1) + 
				data.Substring(3, 1) + milisecond2;

		return resource;
	}

	/// <summary>
	/// Any input whose length is not 8 returns 0. Only the five id positions are read, so the day
	/// and millisecond characters do not affect the result.
	/// </summary>
	public static	int		GetUserIDFromUserCode(string userCode){

		int nRet = 0;

		//User Code 의 길이
		int length = userCode.Length;
		if(length != 8){
			return 0;
		}

		// Reads positions 3, 5, 2, 6 and 1, which is the inverse of the layout in GetUserCode,
		// rebuilding the five-character id.
		string code = string.Empty;
		code += userCode.Substring(3,1);
		code += userCode.Substring(5,1);
		code += userCode.Substring(2,1);
		code += userCode.Substring(6,1);
		code += userCode.Substring(1,1);

		//userId를 10진수로 변환함
		nRet = DecodeDecimal(code, 36);

		return nRet;

	}

	// 10진수 숫자 엔코딩
	public static	string	EncodeDecimal(int dec, int decimalValue)
	{
		// Bases above 36 return an empty string, since the digit table has 36 entries.
		if(decimalValue > 36)
		{
			return string.Empty;
		}
		
		string data = string.Empty;
		
		int decimalconv = dec;
		
		// Example: 40 in base 36 gives a quotient of 1 and a remainder of 4, so "D" is prepended,
		// then "A", giving "AD".
		if(decimalconv < decimalValue)
		{
			//엔코딩
			data = _decimal36Table[decimalconv];
		}
		else
		{
			while(true)
			{
				//10진 해당값
				int n10 = decimalconv / decimalValue;
				
				//10진 나머지
				int nLast10 = decimalconv % decimalValue;

				//엔코딩
				data = _decimal36Table[nLast10] + data;
				
				// The loop ends once the quotient is a single digit. That digit is always written,
				// so no leading digit is lost.
				if(n10 < decimalValue)
				{
					data = _decimal36Table[n10] + data;
					break;
				}
				decimalconv = n10;
			}
		}
		return data;
	}

	//10진수 해독
	
	public static	int		DecodeDecimal(string code, int decimalValue)
	{
		// Sums each character's digit value times the base raised to its distance from the right
		// end. For example, "AD" gives 1×36 + 4 = 40.
		int nRet = 0;
		
		int length = code.Length-1;
		for(int i = 0; i <= length; i++)
		{
			// Letters are uppercased first, so lowercase codes decode the same way.
			nRet += GetDecodeIndex(char.Parse(code.ToUpper().Substring(i,1))) * (int)Math.Pow(decimalValue, length - i);
		}
		
		return nRet;
	}

	/// <summary>
	/// Inverse of the digit table: '0' is 0, 'A' to 'Z' are 1 to 26, and '1' to '9' are 27 to 35.
	/// </summary>
	public	static int	GetDecodeIndex(char value)
	{
		int data = 0;
		
		if(value == '0')
		{
			data = 0;
		}
		else if(value >= '1' && value <= '9')
		{
			data =  int.Parse(string.Format("{0}", value)) + 26;
		}
		else
		{
			data = value - 'A' + 1;
		}
		
		return data;	
	}
	#endregion
	#region instance_area
	private static TableManager _instance = null;
	#endregion
}
#endregion
