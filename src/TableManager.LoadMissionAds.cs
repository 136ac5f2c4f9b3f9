/*
 * Loads game design tables from XML files into lookup dictionaries owned by the partial
 * TableManager. Each loader is a coroutine that gets a document from LoadXMLTableData, walks the
 * children of /Root, clears its target dictionaries, and builds one record per node from
 * attributes read through UtilXml. It then files the record under one or more keys, often in
 * nested dictionaries. The loaders share _waitFrameCount and yield to the end of the frame once it
 * reaches FRAME_RATE, so parsing is spread over frames. xmlLoadDesignMissionList attaches each
 * mission to the group GetMissionGroup returns, so groups must already be loaded when it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TableManager {
	/// <summary>
	/// Builds _dicDesignTutorial as tutorialGroup → step → record, so a step can be found within
	/// its group. A repeated step inside one group makes the inner Add throw, which ends the
	/// coroutine and leaves the rows before it stored.
	/// </summary>
	IEnumerator xmlLoadDesignTutorial() {
		System.Xml.XmlDocument doc = LoadXMLTableData("XML/", "tutorial");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		// Clearing first makes a second run replace the table rather than add to it; a leftover
		// key would otherwise make Add throw.
		_dicDesignTutorial.Clear();
		
		// Reused across rows; TryGetValue overwrites it each time, so it never keeps a stale group
		// from the previous row.
		Dictionary<int, DesignTutorial> list = null;
		foreach ( System.Xml.XmlNode node in langNodeList ) {
			DesignTutorial Temp 				= new DesignTutorial();
			
			Temp._group 						= UtilXml.GetAttrVal_I(node, "tutorialGroup");
			Temp._step 							= UtilXml.GetAttrVal_I(node, "step");
			Temp._descLocation 					= (DesignTutorial.DescLocation)UtilXml.GetAttrVal_I(node, "descLocation");
			Temp._languageID					= UtilXml.GetAttrVal_I(node, "languageID");
			Temp._characterPosition				= (DesignTutorial.CharacterPosition)UtilXml.GetAttrVal_I(node, "descCharacterLocation");
			Temp._characterScale				= UtilXml.GetAttrVal_F(node, "descCharacterSize");
			Temp._spineFolder					= UtilXml.GetAttrVal_S(node, "spineFolder");
			Temp._spineData						= UtilXml.GetAttrVal_S(node, "spineData");
			Temp._spineAnimation				= UtilXml.GetAttrVal_S(node, "spineAnimation");
			Temp._characterImage				= UtilXml.GetAttrVal_S(node, "descCharacterImage");
			Temp._animation						= UtilXml.GetAttrVal_S(node, "animation");
			Temp._characterSkin					= UtilXml.GetAttrVal_S(node, "characterSkin");
			Temp._prefab						= UtilXml.GetAttrVal_S(node, "prefab");
			// Only an attribute value of exactly 1 gives true; 0, 2 or any other number gives
			// false. The same rule holds for every flag in this file.
			Temp._isBackground					= UtilXml.GetAttrVal_I(node, "background") == 1 ? true : false;
			Temp._isTouchScreen					= UtilXml.GetAttrVal_I(node, "touchScreen") == 1 ? true : false;
			Temp._isSkip						= UtilXml.GetAttrVal_I(node, "skip") == 1 ? true : false;
			Temp._rewardID						= UtilXml.GetAttrVal_I(node, "rewardID");
			Temp._rewardValue					= UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._name							= UtilXml.GetAttrVal_I(node, "name");
			
			// Example: rows (group 3, step 1) and (group 3, step 2) create the inner map for group
			// 3 once, then give it keys 1 and 2.
			if(!_dicDesignTutorial.TryGetValue(Temp._group, out list))
			{
				list = new Dictionary<int, DesignTutorial>();
				_dicDesignTutorial.Add(Temp._group, list);
			}
			list.Add(Temp._step,Temp);
			
			// The counter is shared by all loaders and only reset when it reaches FRAME_RATE. A
			// loader can therefore yield after fewer of its own rows when the previous loader left
			// a remainder.
			_waitFrameCount ++;
			
			if(_waitFrameCount >= FRAME_RATE ) {
				_waitFrameCount = 0;
				// Suspends until the current frame has rendered, so one long table does not stall
				// a single frame.
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// Builds the flat map _dicDesignGuide keyed by id. A repeated id makes Add throw and ends this
	/// load.
	/// </summary>
	IEnumerator xmlLoadDesignGuide() {
		System.Xml.XmlDocument doc = LoadXMLTableData("XML/", "guide");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignGuide.Clear();
		
		foreach ( System.Xml.XmlNode node in langNodeList ) {
			DesignGuide Temp 					= new DesignGuide();
			
			Temp._id 							= UtilXml.GetAttrVal_I(node, "id");
			Temp._type							= (DesignGuide.GuideType)UtilXml.GetAttrVal_I(node, "type");
			Temp._title							= UtilXml.GetAttrVal_I(node, "title");
			Temp._msg							= UtilXml.GetAttrVal_I(node, "msg");
			Temp._popup							= UtilXml.GetAttrVal_S(node, "popup");
			Temp._rewardType					= UtilXml.GetAttrVal_I(node, "rewardType");
			Temp._rewardCount					= UtilXml.GetAttrVal_I(node, "rewardValue");
			
			_dicDesignGuide.Add(Temp._id ,Temp);
			
			_waitFrameCount ++;
			
			if(_waitFrameCount >= FRAME_RATE ) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// Builds _dicDesignMissionGroup keyed by id, parsing optional start and end dates. Each
	/// group's mission lists start empty here and are filled later by xmlLoadDesignMissionList.
	/// </summary>
	IEnumerator xmlLoadDesignMission() {
		System.Xml.XmlDocument doc = LoadXMLTableData("XML/", "mission");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignMissionGroup.Clear();
		
		// Dates are five dash-separated numbers read in DateTime order: year, month, day, hour,
		// minute. Seconds are always 0.
		char[] dateSplitChar = new char[] {'-'};
		string[] splitString = null;
		string strTemp = string.Empty;
		
		foreach ( System.Xml.XmlNode node in langNodeList ) {
			DesignMissionGroup Temp 			= new DesignMissionGroup();
			
			Temp._id 							= UtilXml.GetAttrVal_I(node, "id");
			Temp._type							= (DesignMissionGroup.MissionType)UtilXml.GetAttrVal_I(node, "type");
			Temp._name							= UtilXml.GetAttrVal_I(node, "name");
			Temp._isDailyMission				= UtilXml.GetAttrVal_I(node, "dailyMission") == 1 ? true : false;
			
			strTemp = UtilXml.GetAttrVal_S(node, "startDate");
			// An empty attribute skips parsing and leaves _startTime at the record's default.
			// Fewer than five parts throws IndexOutOfRangeException; a non-number or an invalid
			// calendar value throws from Convert or DateTime.
			if(strTemp.Length > 0)
			{
				splitString = strTemp.Split(dateSplitChar);
				Temp._startTime 				= new System.DateTime(System.Convert.ToInt32(splitString[0]), System.Convert.ToInt32(splitString[1]), System.Convert.ToInt32(splitString[2]), System.Convert.ToInt32(splitString[3]), System.Convert.ToInt32(splitString[4]), 0);
			}
			strTemp = UtilXml.GetAttrVal_S(node, "endDate");
			if(strTemp.Length > 0)
			{
				splitString = strTemp.Split(dateSplitChar);
				Temp._endTime 					= new System.DateTime(System.Convert.ToInt32(splitString[0]), System.Convert.ToInt32(splitString[1]), System.Convert.ToInt32(splitString[2]), System.Convert.ToInt32(splitString[3]), System.Convert.ToInt32(splitString[4]), 0);
			}
			// Only 1 turns the flag on; the flag is stored whether or not the dates were given.
			Temp._isDateShow					= UtilXml.GetAttrVal_I(node, "dateOn") == 1 ? true : false;
			Temp._title							= UtilXml.GetAttrVal_I(node, "title");
			Temp._desc							= UtilXml.GetAttrVal_I(node, "description");
			Temp._rewardID						= UtilXml.GetAttrVal_I(node, "rewardId");
			Temp._rewardValue					= UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._buttonFolder					= UtilXml.GetAttrVal_S(node, "buttonFolder");
			Temp._buttonAtlas					= UtilXml.GetAttrVal_S(node, "buttonAtlas");
			Temp._buttonImage					= UtilXml.GetAttrVal_S(node, "buttonImage");
			Temp._needMissionComplete			= UtilXml.GetAttrVal_I(node, "needMissionComplete");
			// Starts at 1; xmlLoadDesignMissionList raises it to the highest step it sees for
			// daily groups only.
			Temp._lastStep						= 1;
			
			_dicDesignMissionGroup.Add(Temp._id, Temp);

			_waitFrameCount ++;
			
			if(_waitFrameCount >= FRAME_RATE ) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// Builds _dicDesignMission keyed by id. It also links each mission into its group's
	/// _designMissionList by id and into _designStepMissionList by step.
	/// </summary>
	IEnumerator xmlLoadDesignMissionList(){
		System.Xml.XmlDocument doc = LoadXMLTableData("XML/", "missionList");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignMission.Clear();
		
		// Both are reused per row; GetMissionGroup and TryGetValue reassign them before each use.
		DesignMissionGroup designMissionGroup = null;
		List<DesignMission> designMissionList = null;
		
		foreach ( System.Xml.XmlNode node in langNodeList ) {
			DesignMission Temp 					= new DesignMission();
			
			Temp._id 							= UtilXml.GetAttrVal_I(node, "id");
			Temp._missionGroupID				= UtilXml.GetAttrVal_I(node, "groupId");
			Temp._step							= UtilXml.GetAttrVal_I(node, "stepGroup");
			Temp._desc							= UtilXml.GetAttrVal_I(node, "description");
			Temp._missionCondition				= (DesignMission.Condition)UtilXml.GetAttrVal_I(node, "missionCondition");
			Temp._missionValue					= UtilXml.GetAttrVal_I(node, "missionValue");
			Temp._rewardID						= UtilXml.GetAttrVal_I(node, "rewardId");
			Temp._rewardValue					= UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._linkType						= (DesignMission.LinkType)UtilXml.GetAttrVal_I(node, "linkType");
			Temp._linkValue						= UtilXml.GetAttrVal_S(node, "linkValue");
			
			// A null group means the mission is linked to nothing and only reaches
			// _dicDesignMission below.
			designMissionGroup = GetMissionGroup(Temp._missionGroupID);
			if(designMissionGroup != null)
			{
				// Keeps the largest step for daily groups. Example: steps arriving as 1, 3, 2
				// leave _lastStep at 3, and a group whose rows all have step 0 keeps 1.
				if(designMissionGroup._isDailyMission == true && designMissionGroup._lastStep < Temp._step) { 
					designMissionGroup._lastStep		= Temp._step; 
				}
				// Adding by mission id throws if two rows share an id in the same group.
				designMissionGroup._designMissionList.Add(Temp._id, Temp);
				
				// Non-daily groups put every mission in one bucket under key 1, whatever its
				// stepGroup. Daily groups bucket by step; two daily missions with step 2 share the
				// list under key 2, kept in file order.
				int missionStep = Temp._step;
				if(designMissionGroup._isDailyMission == false) { missionStep = 1; }
				if(!designMissionGroup._designStepMissionList.TryGetValue(missionStep, out designMissionList))
				{
					designMissionList = new List<DesignMission>();
					designMissionGroup._designStepMissionList.Add(missionStep, designMissionList);
				}
				designMissionList.Add(Temp);
			}
			
			// Runs even when no group was found, so every mission is reachable by id here.
			_dicDesignMission.Add(Temp._id, Temp);
			
			_waitFrameCount ++;
			
			if(_waitFrameCount >= FRAME_RATE ) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// Builds three views of the scenario table. _dicDesignScenario maps scenarioGroup → step →
	/// record. The two world maps go from worldID to the distinct scenario groups seen, in
	/// first-seen order.
	/// </summary>
	IEnumerator xmlLoadDesignScenario() {
		System.Xml.XmlDocument doc = LoadXMLTableData("XML/", "scenario");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignScenario.Clear();
		// All three dictionaries are cleared together because they index the same rows; clearing
		// only some would mix old and new groups.
		_dicDesignScenarioWorld.Clear();
		_dicDesignScenarioOtherWorld.Clear();
		
		List<int> worldList = null;
		Dictionary<int, DesignScenario> list = null;
		foreach ( System.Xml.XmlNode node in langNodeList ) {
			DesignScenario Temp 				= new DesignScenario();

			Temp._group 						= UtilXml.GetAttrVal_I(node, "scenarioGroup");
			Temp._type							= (DesignScenario.Type)UtilXml.GetAttrVal_I(node, "type");
			Temp._worldNumber					= UtilXml.GetAttrVal_I(node, "worldNumber");
			Temp._worldID						= UtilXml.GetAttrVal_I(node, "worldID");
			Temp._intimacyValue					= UtilXml.GetAttrVal_I(node, "IntimacyValue");
			Temp._step							= UtilXml.GetAttrVal_I(node, "step");
			Temp._descLocation					= (DesignScenario.DescLocation)UtilXml.GetAttrVal_I(node, "descLocation");
			Temp._languageID					= UtilXml.GetAttrVal_I(node, "languageID");
			Temp._characterPosition				= (DesignScenario.CharacterPosition)UtilXml.GetAttrVal_I(node, "descCharacterLocation");
			Temp._characterScale				= UtilXml.GetAttrVal_F(node, "descCharacterSize");
			// Only a size of exactly 1.0 becomes 1.2; every other value, 0 included, is kept. The
			// tutorial loader has no such substitution.
			if(Temp._characterScale == 1.0f) { Temp._characterScale = 1.2f; }
			Temp._spineFolder					= UtilXml.GetAttrVal_S(node, "spineFolder");
			Temp._spineData						= UtilXml.GetAttrVal_S(node, "spineData");
			Temp._spineAnimation				= UtilXml.GetAttrVal_S(node, "spineAnimation");
			Temp._characterImage				= UtilXml.GetAttrVal_S(node, "descCharacterImage");
			Temp._animation						= UtilXml.GetAttrVal_S(node, "animation");
			Temp._prefab						= UtilXml.GetAttrVal_S(node, "prefab");
			Temp._isBackground					= UtilXml.GetAttrVal_I(node, "background") == 1 ? true : false;
			Temp._isTouchScreen					= UtilXml.GetAttrVal_I(node, "touchScreen") == 1 ? true : false;
			Temp._isSkip						= UtilXml.GetAttrVal_I(node, "skip") == 1 ? true : false;
			Temp._rewardID						= UtilXml.GetAttrVal_I(node, "rewardID");
			Temp._rewardValue					= UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._name							= UtilXml.GetAttrVal_I(node, "name");
			
			if(!_dicDesignScenario.TryGetValue(Temp._group, out list))
			{
				list = new Dictionary<int, DesignScenario>();
				_dicDesignScenario.Add(Temp._group, list);
			}
			// A repeated step within one scenario group makes Add throw and ends the load.
			list.Add(Temp._step,Temp);
			
			// worldNumber 0 files the group under _dicDesignScenarioWorld; any other value,
			// negatives too, files it under _dicDesignScenarioOtherWorld. Both are keyed by
			// worldID.
			if(Temp._worldNumber == 0) {
				if(!_dicDesignScenarioWorld.TryGetValue(Temp._worldID, out worldList))
				{
					worldList = new List<int>();
					_dicDesignScenarioWorld.Add(Temp._worldID, worldList);
				}
			}
			else {
				if(!_dicDesignScenarioOtherWorld.TryGetValue(Temp._worldID, out worldList))
				{
					worldList = new List<int>();
					_dicDesignScenarioOtherWorld.Add(Temp._worldID, worldList);
				}
			}
			// A group has one row per step, so without this check its id would appear once per
			// step. Example: group 5 with steps 1 and 2 in worldID 2 yields the list [5], not [5,
			// 5].
			if(!worldList.Contains(Temp._group)) { worldList.Add(Temp._group); }
			
			_waitFrameCount ++;
			
			if(_waitFrameCount >= FRAME_RATE ) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	/// <summary>
	/// Builds _dicDesignEssenceProduction keyed by id, and a second index from ItemType → name →
	/// record.
	/// </summary>
	IEnumerator xmlLoadDesignEssenceProduction() {
		System.Xml.XmlDocument doc = LoadXMLTableData("XML/", "essenceProduction");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignEssenceProduction.Clear();
		_dicDesignEssenceProductionFromItemIdToEssenceProductionList.Clear();
		
		foreach ( System.Xml.XmlNode node in langNodeList ) {
			DesignEssenceProduction Temp 		= new DesignEssenceProduction();

			Temp._id 							= UtilXml.GetAttrVal_I(node, "id");
			Temp._name							= UtilXml.GetAttrVal_I(node, "name");
			Temp._essenceProductionType			= UtilXml.GetAttrVal_I(node, "essenceProductionType");
			Temp._fuelPenalty					= UtilXml.GetAttrVal_I(node, "fuelPenalty");
			Temp._type							= UtilXml.GetAttrVal_I(node, "type");
			Temp._level							= UtilXml.GetAttrVal_I(node, "level");
			Temp._maxShare						= UtilXml.GetAttrVal_I(node, "maxShare");
			Temp._maxCurrentShare				= UtilXml.GetAttrVal_I(node, "maxCurrentShare");
			Temp._lifeTime						= UtilXml.GetAttrVal_I(node, "lifeTime");
			Temp._itemType						= UtilXml.GetAttrVal_I(node, "ItemType");
			Temp._itemValue						= UtilXml.GetAttrVal_I(node, "ItemValue");
			Temp._needHonor						= UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._maxHonor						= UtilXml.GetAttrVal_I(node, "maxHonor");
			Temp._needSearch					= UtilXml.GetAttrVal_I(node, "needSearch");
			Temp._seed							= UtilXml.GetAttrVal_I(node, "seed");
			
			string strId						= UtilXml.GetAttrVal_S(node, "defenseMonster");
			// Comma-separated id lists; RemoveEmptyEntries makes an empty attribute give no ids
			// and "1,,2" give 1 and 2. A part that is not an integer makes int.Parse throw.
			string[] strIdList					= strId.Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			for(int i = 0; i < strIdList.Length; i++) {
				int id							= int.Parse(strIdList[i]);
				Temp._defenseMonsterList.Add(id);
			}
	
			strId								= UtilXml.GetAttrVal_S(node, "skill");
			strIdList							= strId.Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			for(int i = 0; i < strIdList.Length; i++) {
				int id							= int.Parse(strIdList[i]);
				Temp._buffSkillList.Add(id);
			}

			strId								= UtilXml.GetAttrVal_S(node, "hiddenExtendPrice");
			strIdList							= strId.Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			for(int i = 0; i < strIdList.Length; i++) {
				int id							= int.Parse(strIdList[i]);
				Temp._hiddenExtendPrice.Add(id);
			}
			
			Temp._needItemType					= UtilXml.GetAttrVal_I(node, "needItemType");
			Temp._needItemValue					= UtilXml.GetAttrVal_I(node, "needItemValue");
			Temp._shareDescription				= UtilXml.GetAttrVal_I(node, "shareDescription");
			Temp._shileTimeMinutes				= UtilXml.GetAttrVal_I(node, "shieldTime");
			
			// A repeated id keeps the first record here and is skipped without throwing, yet the
			// later row still enters the ItemType index below.
			if(!_dicDesignEssenceProduction.ContainsKey(Temp._id)){
				_dicDesignEssenceProduction.Add(Temp._id,Temp);
			}

			Dictionary<int, DesignEssenceProduction> sublist = null;
			// The sublist is taken out and added back under the same key; the net content is one
			// sublist per ItemType holding every name seen.
			if (_dicDesignEssenceProductionFromItemIdToEssenceProductionList.TryGetValue(Temp._itemType, out sublist))
			{
				_dicDesignEssenceProductionFromItemIdToEssenceProductionList.Remove (Temp._itemType);
			}
			else
			{
				sublist = new Dictionary<int, DesignEssenceProduction> ();
			}
			// Example: rows with ItemType 7 and names 100 and 101 give [7] = {100, 101}. A
			// repeated name in the same ItemType keeps the first row.
			if(!sublist.ContainsKey(Temp._name)){
				sublist.Add (Temp._name,Temp);
			}
			_dicDesignEssenceProductionFromItemIdToEssenceProductionList.Add (Temp._itemType, sublist);
			
			_waitFrameCount ++;
			
			if(_waitFrameCount >= FRAME_RATE ) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	/// <summary>
	/// Builds _dicDesignCharacterEnchant as characterId → grade → record. A repeated grade for one
	/// character makes Add throw.
	/// </summary>
	IEnumerator xmlLoadDesignDesignCharacterEnchant() {
		System.Xml.XmlDocument doc = LoadXMLTableData("XML/", "characterEnchant");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignCharacterEnchant.Clear();
		
		Dictionary<byte, DesignCharacterEnchant> list = null;
		foreach ( System.Xml.XmlNode node in langNodeList ) {
			DesignCharacterEnchant Temp 		= new DesignCharacterEnchant();
			
			Temp._characterId 					= UtilXml.GetAttrVal_I(node, "characterId");
			// Grade is narrowed to byte, so only 0 to 255 keep their value; the cast keeps the low
			// 8 bits, turning 256 into 0.
			Temp._grade 						= (byte)UtilXml.GetAttrVal_I(node, "grade");
			Temp._needCharacterGrade			= UtilXml.GetAttrVal_I(node, "needCharacterGrade");
			Temp._plusHp						= UtilXml.GetAttrVal_I(node, "plusHp");
			Temp._plusAttack					= UtilXml.GetAttrVal_I(node, "plusAttack");
			Temp._plusAttack_m					= UtilXml.GetAttrVal_I(node, "plusAttack_m");
			Temp._plusDefense					= UtilXml.GetAttrVal_I(node, "plusDefense");
			Temp._plusMobility					= UtilXml.GetAttrVal_I(node, "plusMobility");
			Temp._plusLucky						= UtilXml.GetAttrVal_I(node, "plusLucky");
			Temp._plusSearch					= UtilXml.GetAttrVal_I(node, "plusSearch");
			Temp._plusProduce					= UtilXml.GetAttrVal_I(node, "plusProduce");
			Temp._plusExcavate					= UtilXml.GetAttrVal_I(node, "plusExcavate");
			Temp._plusTransport					= UtilXml.GetAttrVal_I(node, "plusTransport");
			
			
			string strNeedItemType				= UtilXml.GetAttrVal_S(node, "needItemType");
			string[] strNeedItemTypeList		= strNeedItemType.Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			string strNeedItemValue				= UtilXml.GetAttrVal_S(node, "needItemValue");
			string[] strNeedItemValueList		= strNeedItemValue.Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			
			// Types and counts are paired by position and are read only when both lists have the
			// same length. Example: "3,4" with "10,20" gives types [3, 4] and counts [10, 20].
			// "3,4" with "10" adds neither.
			for(int i = 0; i < strNeedItemTypeList.Length && strNeedItemValueList.Length == strNeedItemTypeList.Length ; i++) {
				int needItemType				= int.Parse(strNeedItemTypeList[i]);
				Temp._needItemTypeList.Add(needItemType);
				
				int needItemCount				= int.Parse(strNeedItemValueList[i]);
				Temp._needItemValueList.Add(needItemCount);
			}
			
			if(!_dicDesignCharacterEnchant.TryGetValue(Temp._characterId, out list))
			{
				list = new Dictionary<byte, DesignCharacterEnchant>();
				_dicDesignCharacterEnchant.Add(Temp._characterId, list);
			}
			list.Add(Temp._grade,Temp);
			
			_waitFrameCount ++;
			
			if(_waitFrameCount >= FRAME_RATE ) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// Same layout as the character enchant loader, but keyed by monsterId, with fewer stat fields
	/// and the same length check for needed items.
	/// </summary>
	IEnumerator xmlLoadDesignDesignMonsterEnchant() {
		System.Xml.XmlDocument doc = LoadXMLTableData("XML/", "monsterEnchant");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicDesignMonsterEnchant.Clear();
		
		Dictionary<byte, DesignMonsterEnchant> list = null;
		foreach ( System.Xml.XmlNode node in langNodeList ) {
			DesignMonsterEnchant Temp 		= new DesignMonsterEnchant();
			
			Temp._monsterId 				= UtilXml.GetAttrVal_I(node, "monsterId");
			// Same byte narrowing as character grades; a repeated grade for one monster throws on
			// the inner Add.
			Temp._grade 					= (byte)UtilXml.GetAttrVal_I(node, "grade");
			Temp._plusHp					= UtilXml.GetAttrVal_I(node, "plusHp");
			Temp._plusAttack				= UtilXml.GetAttrVal_I(node, "plusAttack");
			Temp._plusAttack_m				= UtilXml.GetAttrVal_I(node, "plusAttack_m");
			Temp._plusDefense				= UtilXml.GetAttrVal_I(node, "plusDefense");
			
			string strNeedItemType			= UtilXml.GetAttrVal_S(node, "needItemType");
			string[] strNeedItemTypeList	= strNeedItemType.Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			string strNeedItemValue			= UtilXml.GetAttrVal_S(node, "needItemValue");
			string[] strNeedItemValueList	= strNeedItemValue.Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			
			for(int i = 0; i < strNeedItemTypeList.Length && strNeedItemValueList.Length == strNeedItemTypeList.Length ; i++) {
				int needItemType			= int.Parse(strNeedItemTypeList[i]);
				Temp._needItemTypeList.Add(needItemType);
				
				int needItemCount			= int.Parse(strNeedItemValueList[i]);
				Temp._needItemValueList.Add(needItemCount);
			}
			
			if(!_dicDesignMonsterEnchant.TryGetValue(Temp._monsterId, out list))
			{
				list = new Dictionary<byte, DesignMonsterEnchant>();
				_dicDesignMonsterEnchant.Add(Temp._monsterId, list);
			}
			list.Add(Temp._grade,Temp);
			
			_waitFrameCount ++;
			
			if(_waitFrameCount >= FRAME_RATE ) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Builds _dicAds keyed by the ad name string. A repeated name makes Add throw and ends the
	/// load.
	/// </summary>
	IEnumerator xmlLoadAds() {

		System.Xml.XmlDocument doc = LoadXMLTableData ("XML/", "ads");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode ("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicAds.Clear ();
		
		foreach (System.Xml.XmlNode node in langNodeList) {
			DesignAds Temp = new DesignAds ();
			Temp._name = UtilXml.GetAttrVal_S (node, "name");
			Temp._order = UtilXml.GetAttrVal_I (node, "order");
			Temp._countPerDay = UtilXml.GetAttrVal_I (node, "countperday");
			_dicAds.Add (Temp._name, Temp);
			
			_waitFrameCount++;
			
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame ();
			}

		}
	}

	/// <summary>
	/// Builds _dicAdsZone as a four-level map: adsName → platform → type → number → record.
	/// </summary>
	IEnumerator xmlLoadAdsZone() {
		
		System.Xml.XmlDocument doc = LoadXMLTableData ("XML/", "adsZone");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode ("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicAdsZone.Clear ();
		foreach (System.Xml.XmlNode node in langNodeList) {
			DesignAdsZone Temp = new DesignAdsZone ();
			
			Temp._adsName = UtilXml.GetAttrVal_S (node, "adsName");
			Temp._platform = UtilXml.GetAttrVal_S (node, "platform");
			Temp._type = UtilXml.GetAttrVal_I (node, "type");
			Temp._number = UtilXml.GetAttrVal_I (node, "number");
			Temp._name = UtilXml.GetAttrVal_S (node, "name");
			
			Dictionary<string, Dictionary<int, Dictionary<int, DesignAdsZone>>> sublist1 = null;
			// Each level is removed and added back after the inner levels are updated. A miss sets
			// the out variable to null, so a new dictionary is made for it.
			if (_dicAdsZone.TryGetValue (Temp._adsName, out sublist1)) {
				_dicAdsZone.Remove (Temp._adsName);
			} else {
				sublist1 = new Dictionary<string, Dictionary<int, Dictionary<int, DesignAdsZone>>> ();
			}
			
			
			Dictionary<int, Dictionary<int, DesignAdsZone>> sublist2 = new Dictionary<int, Dictionary<int, DesignAdsZone>> ();
			if (sublist1.TryGetValue (Temp._platform, out sublist2)) {
				sublist1.Remove (Temp._platform);
			} else {
				sublist2 = new Dictionary<int, Dictionary<int, DesignAdsZone>> ();
			}
			
			
			Dictionary<int, DesignAdsZone> sublist3 = new Dictionary<int, DesignAdsZone> ();
			if (sublist2.TryGetValue (Temp._type, out sublist3)) {
				sublist2.Remove (Temp._type);
			} else {
				sublist3 = new Dictionary<int, DesignAdsZone> ();
			}
			// Example: two rows sharing adsName, platform and type with numbers 1 and 2 end as two
			// entries in one innermost dictionary. A repeated number keeps the first row and does
			// not throw.
			if(!sublist3.ContainsKey(Temp._number)){
				sublist3.Add (Temp._number, Temp);
			}
			sublist2.Add (Temp._type, sublist3);
			sublist1.Add (Temp._platform, sublist2);
			
			
			_dicAdsZone.Add (Temp._adsName, sublist1);
			
			_waitFrameCount++;
			
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame ();
			}

		}
	}

	/// <summary>
	/// Builds _dicAchievement from type, level, identifier and goal attributes.
	/// </summary>
	IEnumerator xmlLoadAchievement() {
		System.Xml.XmlDocument doc = LoadXMLTableData ("XML/", "achievement");
		System.Xml.XmlNode rootNode = doc.SelectSingleNode ("/Root");
		System.Xml.XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicAchievement.Clear ();
		foreach (System.Xml.XmlNode node in langNodeList) {
			DesignAchievement Temp = new DesignAchievement ();
			
			Temp._type = (DesignAchievement.eAchievementType)UtilXml.GetAttrVal_I (node, "type");
			// Level is narrowed to short, so values outside -32768 to 32767 wrap.
			Temp._level = (short)UtilXml.GetAttrVal_I (node, "level");
			Temp._identifier = UtilXml.GetAttrVal_S (node, "identifier");
			Temp._goal = UtilXml.GetAttrVal_I (node, "goal");
			// The key is _globalID, which this loop does not read from the node, so its value
			// comes from DesignAchievement. Two records with the same value make Add throw.
			_dicAchievement.Add (Temp._globalID, Temp);
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame ();
			}
				
		}
	}
}
