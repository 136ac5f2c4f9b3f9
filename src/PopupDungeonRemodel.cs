/*
 * Lets the player pick another dungeon to turn an owned dungeon into, or browse dungeons from the
 * book when no owned dungeon is given. Either public InitPopup overload sets _dungeon and
 * _designDungeon and then calls the shared protected InitPopup, which wires the DungeonRemodel
 * list so each pick calls back into DungeonSelect. DungeonSelect replaces _designDungeon with the
 * picked design and redraws the info, gauges, production tab and conditions, leaving
 * _checkCondition as the number unmet. Message's Change button checks that count and more before
 * sending the change request, and RemodelSuccess then refreshes the open dungeon popup and this
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonRemodel : PopupBase
{
	/// <summary>
	/// _dungeon is the owned dungeon, or null in book mode; _designDungeon starts as its design but
	/// DungeonSelect overwrites it with the picked design.
	/// </summary>
	Dungeon			_dungeon = null;
	DesignDungeon	_designDungeon = null;

	/// <summary>
	/// Design id of the current pick; values below 1 mean nothing is selected.
	/// </summary>
	int		_selectDungeonID = 0;
	
	private Transform	_unSelect = null;
	private Transform	_disable = null;
	private Transform	_selectForm = null;
	/// <summary>
	/// This and the two condition format fields are copied from the labels' original text on first
	/// use, because each label's text is then overwritten with the formatted result.
	/// </summary>
	private string		_formatLevel = string.Empty;

	/// <summary>
	/// Starts at Size, which DungeonSelect maps to Resource so the first pick opens on the resource
	/// tab.
	/// </summary>
	private PopupDungeonManage.Production	_curProduction = PopupDungeonManage.Production.Size;
	private string	_formatCondition = string.Empty;
	private string	_formatConditionCount = string.Empty;
	/// <summary>
	/// Unmet condition count for the current pick; it is also 0 before any pick.
	/// </summary>
	private int		_checkCondition = 0;

	DungeonRemodel				_dungeonRemodel = null;
	CheckConsumeDungeonRemodel	_checkConsumeScript = null;

	private GameObject _findInfo = null;
	/// <summary>
	/// Set by the dungeon-id overload; enables the discovery-reward check in DungeonSelect.
	/// </summary>
	private bool isBook = false;
	
	/// <summary>
	/// Shared setup that expects the caller to have set _designDungeon, and _dungeon if any. The
	/// last SetDungeonType argument is true when there is no owned dungeon. All three detail roots
	/// start hidden until a pick arrives.
	/// </summary>
	protected void InitPopup()
	{
		_unSelect = transform.FindChild("UnSelectRoot");
		_disable = transform.FindChild("DisableRoot");
		_selectForm = transform.FindChild("SelectRoot");

		
		_dungeonRemodel = transform.FindChild("DungeonList").FindChild("ScrollView").FindChild("Grid").GetComponent<DungeonRemodel>();
		_dungeonRemodel.SetDungeonType(_designDungeon._index, _designDungeon._dungeonType, new DungeonRemodel.RemodelSelect(DungeonSelect), (null == _dungeon));


		_checkConsumeScript = _selectForm.Find ("Resource").Find("CheckConsume").GetComponent<CheckConsumeDungeonRemodel> ();
				
		_disable.gameObject.SetActive (false);
		_unSelect.gameObject.SetActive (false);
		_selectForm.gameObject.SetActive (false);

		_findInfo = transform.FindChild ("FindInfo").gameObject;
	}
	
	/// <summary>
	/// Owned-dungeon entry; the dungeon must be in the inventory, since its design is read at once.
	/// </summary>
	public void InitPopup(long dungeonIdx)
	{
		_dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
		_designDungeon = _dungeon.GetDesignDungeon();
		InitPopup ();
	}
	
	/// <summary>
	/// Book entry: no owned dungeon, and the level-up info and Change buttons are hidden in favour
	/// of Back.
	/// </summary>
	public void InitPopup(int dungeonId)
	{
		isBook = true;

		_dungeon = null;
		_designDungeon = TableManager.Instance.GetDungeon(dungeonId);
		InitPopup ();
		transform.FindChild ("LevelUpInfo").gameObject.SetActive (false);
		transform.FindChild ("Change").gameObject.SetActive (false);
		transform.FindChild ("Back").gameObject.SetActive (true);
	}
	
	
	/// <summary>
	/// Reloads the owned dungeon after a change and points the list at its new id before refreshing
	/// it.
	/// </summary>
	public void ResetDungeon(long dungeonIdx)
	{
		_dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx); 
		_designDungeon = _dungeon.GetDesignDungeon();
		
		_dungeonRemodel._curDungeonId = _dungeon._dungeonId;
		_dungeonRemodel.ResetDungeon();
	}
	
	/// <summary>
	/// Callback from DungeonRemodel when the player picks an entry.
	/// </summary>
	public void DungeonSelect(int dungeonID)
	{
		_selectDungeonID = dungeonID;

		// Ids of 0 or less show the no-selection panel and hide the details.
		if(1 > _selectDungeonID)
		{
			_disable.gameObject.SetActive(false);
			_unSelect.gameObject.SetActive(true);
			_selectForm.gameObject.SetActive(false);
			
			return;
		}
		
		
		_designDungeon = TableManager.Instance.GetDungeon(_selectDungeonID);
		DesignDungeonGrade designDungeonGrade = _designDungeon.GetDesignDungeonGrade();
		
		_unSelect.gameObject.SetActive(false);
		_selectForm.gameObject.SetActive(true);

		UISprite sprite = null;
		UILabel  label  = null;
		// 기본 정보
		// 정보창
		Transform info = _selectForm.FindChild("Infomation");
		// 아이콘
		sprite = info.FindChild("Icon").GetComponent<UISprite>();
		_designDungeon.SetDungeonIcon(sprite);
		// 레벨
		label = info.FindChild("Level").GetComponent<UILabel>();
		if(string.IsNullOrEmpty(_formatLevel))
		{
			_formatLevel = label.text;
		}
		
		// The level shows the owned extend only when the pick is the dungeon already owned: owned
		// extend 2 of max 5 fills the format with 2 and 5, and any other pick gives 0 and 5.
		if(null == _dungeon || _dungeon._dungeonId != _selectDungeonID)
		{
			label.text = string.Format(_formatLevel, 0, designDungeonGrade._maxExtend);
		}
		else
		{
			label.text = string.Format(_formatLevel, _dungeon._extend.ToString (), designDungeonGrade._maxExtend);
		}
		
		// 이름
		label = info.FindChild("Name").GetComponent<UILabel>();
		label.text = TableManager.String(_designDungeon._name);
		// 계급
		label = info.FindChild("Grade").GetComponent<UILabel>();
		label.text = TableManager.String(designDungeonGrade._name);
		// 속성
		sprite = info.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		sprite.spriteName = _designDungeon.GetAttributeSpriteName();
		
		// 그래프
		info = _selectForm.FindChild("Graph");

		int dungeonExp = 0;
		// The gauges use the owned extend only for the dungeon the player already has; other
		// choices and the book view use 0.
		if(null == _dungeon || _dungeon._dungeonId != _selectDungeonID)
		{
			dungeonExp = 0;
		}
		else
		{
			dungeonExp = _dungeon._extend;
		}
		
		StarGauge starGauge = info.FindChild("Size").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Size, dungeonExp
						   , designDungeonGrade._maxExtend				// 최대 진화 수치
						   , _designDungeon._size						// 등급 수치
						   , _designDungeon._growSize					// 수치
						   );
		starGauge = info.FindChild("Style").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Style, dungeonExp
						   , designDungeonGrade._maxExtend				// 최대 진화 수치
						   , _designDungeon._style						// 등급 수치
						   , _designDungeon._growStyle					// 수치
						   );
		starGauge = info.FindChild("Resource").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Resource, dungeonExp
						   , designDungeonGrade._maxExtend				// 최대 진화 수치
						   , _designDungeon._resource					// 등급 수치
						   , _designDungeon._growResource				// 수치
						   );
		starGauge = info.FindChild("Relic").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Relic, dungeonExp
						   , designDungeonGrade._maxExtend				// 최대 진화 수치
						   , _designDungeon._relic						// 등급 수치
						   , _designDungeon._growRelic					// 수치
						   );
		
		// 생산물
		info = _selectForm.FindChild("Production");
		DesignResourceType resourceType = TableManager.Instance.GetResourceType(_designDungeon._resourceType);
		label = info.FindChild("Resource").GetComponent<UILabel>();
		label.text = TableManager.String(resourceType._name);

		DesignRelicType relicType = TableManager.Instance.GetRelicType(_designDungeon._relicType);
		label = info.FindChild("Relic").GetComponent<UILabel>();
		label.text = TableManager.String(relicType._name);
		// Keeps the tab the player last chose; only the initial Size value becomes Resource.
		ChangeProduction((PopupDungeonManage.Production.Size == _curProduction) ? PopupDungeonManage.Production.Resource : _curProduction);

		info = _selectForm.FindChild("Condition");

		// _checkCondition starts as the number of required conditions and drops by one for each
		// one met, so totalCount minus it is the met count. With honor and industry both required
		// and only honor met, it ends at 1 and the label shows 1 of 2 in red.
		_checkCondition = 0;
		if(0 < _designDungeon._needHonor)
		{
			_checkCondition++;
		}
		if(0 < _designDungeon._needIndustryType)
		{
			_checkCondition++;
		}

		int totalCount = _checkCondition;

		// 요구 작위
		DesignHonor designHonor = null;
		DesignHonor curDesignHonor = null;
		string conditionHonorText = string.Empty;
		if(0 < _designDungeon._needHonor)
		{
			designHonor = TableManager.Instance.GetDesignHonor(_designDungeon._needHonor);
			curDesignHonor = TableManager.Instance.GetDesignHonorByPoint (Global.Instance._GameData._honorPoint);
			
			// Honor is met when the rank found from the player's honor points has an index at
			// least the required one; unmet text is wrapped in NGUI red color tags.
			if(curDesignHonor._index < _designDungeon._needHonor)
			{
				conditionHonorText = string.Format("[ff0000]{0} {1}[-]", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
			}
			else
			{
				conditionHonorText = string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
				_checkCondition--;
			}
			
		}

		// 요구 산업계
		string conditionIndustryText = string.Empty;
		if(0 < _designDungeon._needIndustryType)
		{
			Industry curIndustry = Global.Instance.GetInventory().GetIndustry(_designDungeon._needIndustryType);
			DesignIndustry designIndustry = TableManager.Instance.getIndustry(_designDungeon._needIndustryType);
			// Industry is met only when the player owns it, it is enabled and its level reaches
			// the required value.
			if((null != curIndustry) && curIndustry._isEnable && (_designDungeon._needIndustryValue <= curIndustry._level))
			{
				conditionIndustryText = string.Format(TableManager.String(52079), TableManager.String(designIndustry._name), _designDungeon._needIndustryValue);
				_checkCondition--;
			}
			else
			{
				conditionIndustryText = string.Format("[ff0000]{0}[-]", string.Format(TableManager.String(52079), TableManager.String(designIndustry._name), _designDungeon._needIndustryValue));
			}
		}

		// 만족 조건 수
		label = info.FindChild("ConditionCount").GetComponent<UILabel>();
		if(string.IsNullOrEmpty(_formatConditionCount))
		{
			_formatConditionCount = label.text;
		}
		
		// With no required conditions both counts are 0, so the label shows the met string in
		// green with 0 of 0.
		if(0 == _checkCondition)
		{
			label.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50305), totalCount - _checkCondition, totalCount));
		}
		else
		{
			label.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50306), totalCount - _checkCondition, totalCount));
		}

		// 조건이 되는 내용
		label = info.FindChild("ConditionList").GetComponent<UILabel>();
		if(string.IsNullOrEmpty(_formatCondition))
		{
			_formatCondition = label.text;
		}
		
		// Conditions are joined one per line, honor first; with none required the list stays
		// empty.
		label.text = string.Empty;
		if(0 < _designDungeon._needHonor)
		{
			label.text = string.Format("{0}", string.Format (_formatCondition, TableManager.String(50302), conditionHonorText));
		}
		if(0 < _designDungeon._needIndustryType)
		{
			if(string.IsNullOrEmpty(label.text))
			{
				label.text = string.Format("{0}", conditionIndustryText );
			}
			else
			{
				label.text = string.Format("{0}\n{1}", label.text, conditionIndustryText );
			}
		}

		// 소모품
		_checkConsumeScript.init (_designDungeon, this);





		// 특수던전 발견보상 보여주기
		if( isBook )
		{
			// Book mode only: FindInfo is shown when some world lists this dungeon for
			// exploration.
			Dictionary<int, DesignWorld> dic = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(_selectDungeonID);
			if(null != dic && 0 < dic.Count)
			{
				_findInfo.SetActive(true);
			}
			else
			{
				_findInfo.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Reads _dungeon._idx, so it relies on the owned-dungeon entry. If the dungeon popup is open,
	/// it is reinitialised on its State tab with its own list flag before this list is reset.
	/// </summary>
	public void RemodelSuccess()
	{
		GameObject dungeonPopupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.Dungeon);
		if(null != dungeonPopupObj)
		{
			PopupDungeon popup = dungeonPopupObj.GetComponent<PopupDungeon>();
			popup.InitPopup(_dungeon._idx, popup._isOpenDungeonList, PopupDungeon.Tab.State);
		}

		ResetDungeon(_dungeon._idx);
	}

	
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals ("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Change"))
		{
			// Checks run in order: unmet conditions, no pick, same as owned, not in the owned
			// design's remodel list, then consumables; the first failure shows a message and
			// nothing is sent.
			if(0 != _checkCondition)
			{
				// 조건 미충족
				InstanceMsg.Instance.AddMsg(TableManager.String(53516), InstanceMsg.Position.Center);		// 던전 탈바꿈 조건이 충족되지 않았습니다.
			}
			else
			{
				// _checkCondition is also 0 before any pick, so this no-selection check is still
				// reached.
				if(0 == _selectDungeonID)
				{
					// 선택된 탈바꿈할 대상 없음
					InstanceMsg.Instance.AddMsg("No Select", InstanceMsg.Position.Center);
					return;
				}
				
				if(_selectDungeonID == _dungeon._dungeonId)
				{
					// 제자리 탈바꿈은 안됨
					InstanceMsg.Instance.AddMsg(TableManager.String (53518), InstanceMsg.Position.Center);
					return;
				}

				// Uses the owned dungeon's design, not _designDungeon, which by now holds the
				// picked target.
				DesignDungeon remodelDestDesignDungeon = _dungeon.GetDesignDungeon();
				if(!remodelDestDesignDungeon._canRemodelingDungeonIdList.Contains(_selectDungeonID))
				{
					InstanceMsg.Instance.AddMsg(53517, InstanceMsg.Position.Top);
					return;
				}

				
				CheckConsume.eResult eRes = _checkConsumeScript.check ();
				if(CheckConsume.eResult.result_Completed != eRes )
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String (53503));			// 재화가 부족합니다.
					return;
				}
				
				// 던전 탈바꿈
				WWWChangeDungeon www = WebConnector.Instance.Add<WWWChangeDungeon>();
				// The request carries the owned dungeon's idx and current id plus the target id,
				// and the pressed button is handed to it as well.
				www._inputParam._dungeonIdx			= _dungeon._idx;
				www._inputParam._dungeonId			= _dungeon._dungeonId;
				www._inputParam._changeDungeonId	= _selectDungeonID;
				www._reqButton						= btn;
				www.Req();				
			}
		}
		else if (btn.gameObject.name.Equals ("Resource"))
		{
			ChangeProduction(PopupDungeonManage.Production.Resource);
		}
		else if (btn.gameObject.name.Equals ("Relic"))
		{
			ChangeProduction(PopupDungeonManage.Production.Relic);
		}
		else if (btn.gameObject.name.Equals ("Back"))
		{
			PopupManager.Instance.Close (gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("LevelUpInfo"))
		{
			PopupBookDungeonLevelUp popup = PopupManager.Instance.Show<PopupBookDungeonLevelUp>(PopupManager.PopupType.BookDungeonLevelUp, Define.PopupAnimation.Open, true);
			popup.InitPopup(_designDungeon._index);
		}
		else if(btn.gameObject.name.Equals("FindInfo"))
		{
			// Same world lookup as the book check in DungeonSelect, keyed by the current design
			// index; the drop popup opens only when the lookup is non-empty.
			Dictionary<int, DesignWorld> dic = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(_designDungeon._index);
			if(null != dic && 0 < dic.Count)
			{
				PopupBookDungeonDrop popup = PopupManager.Instance.Show<PopupBookDungeonDrop>(PopupManager.PopupType.BookDungeonDrop, Define.PopupAnimation.Open, true);
				popup.InitPopup(_designDungeon._index);
			}
		}
	}
	
	/// <summary>
	/// Has no same-tab early return, so each call rebuilds the slots. _curProduction is stored
	/// before the null check, so a tab pressed with nothing selected is remembered for the next
	/// pick.
	/// </summary>
	private void ChangeProduction(PopupDungeonManage.Production production)
	{
		_curProduction = production;
		
		// Looks up the picked design by _selectDungeonID and returns early when the lookup gives
		// null.
		DesignDungeon designDungeon = TableManager.Instance.GetDungeon (_selectDungeonID);
		if(null == designDungeon)
		{
			return;
		}
		
		Transform itemRoot = _selectForm.FindChild("ResourceInfo").FindChild("Production");
		for(int i=0; i<itemRoot.childCount; i++)
		{
			Util.RemoveChild(itemRoot.GetChild(i), true);
		}
		
		int	itemStat			= 0;
		int	dungeonStat			= 0;
		
		Transform slot			= null;
		
		UIButton	 button		= null;

		GameObject prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		if(PopupDungeonManage.Production.Resource == _curProduction)
		{
			button = _selectForm.FindChild("ResourceInfo").FindChild("Resource").GetComponent<UIButton>();
			button.normalSprite = "smalltab-yellow";
			button = _selectForm.FindChild("ResourceInfo").FindChild("Relic").GetComponent<UIButton>();
			button.normalSprite = "smalltab-gray";
			
			// 지금 표시하고 있는 던전
			DesignResourceType resourceType = TableManager.Instance.GetResourceType (designDungeon._resourceType);
			itemStat = designDungeon._resource;
			// 최대 확장 던전
			DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
			// Full-extension value, base plus maxExtend times grow: base 4, maxExtend 3 and
			// growResource 1 give 7, so entries with stat up to 7 get a card, and those above 4
			// are also marked with prohibition.
			dungeonStat = designDungeon._resource + dungeonGrade._maxExtend * designDungeon._growResource;
			
			for(int i = 0; i < resourceType._resourceList.Count; ++i)
			{
				slot = itemRoot.FindChild ("Slot" + (i + 1));
				GameObject cardObject = NGUITools.AddChild (slot.gameObject, prefabItemCard);
				ItemCard itemCard = cardObject.GetComponent<ItemCard>();
				
				Item itemData = new Item();
				itemData._designId = resourceType._resourceList[i]._itemId;
				itemData._count = resourceType._resourceList[i]._itemCount;
				itemData._isCondition = true;
		
				if(resourceType._resourceList[i]._stat <= dungeonStat)
				{
					// Cards here use the reward type without the drop tooltip or level-up flag;
					// entries beyond full extension get an empty card.
					itemCard.setCard(itemData, BaseCard.CardType.Item_Reward);
					if(resourceType._resourceList[i]._stat > itemStat)
					{
						itemCard.setProhibition(true, -1);
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Reward);
				}
			}
		}
		else if(PopupDungeonManage.Production.Relic == _curProduction)
		{
			button = _selectForm.FindChild("ResourceInfo").FindChild("Resource").GetComponent<UIButton>();
			button.normalSprite = "smalltab-gray";
			button = _selectForm.FindChild("ResourceInfo").FindChild("Relic").GetComponent<UIButton>();
			button.normalSprite = "smalltab-yellow";
			
			// 지금 표시하고 있는 던전
			DesignRelicType relicType = TableManager.Instance.GetRelicType (designDungeon._relicType);
			itemStat = designDungeon._relic;
			// 최대 확장 던전
			DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
			
			// Same rule for relics, using the relic base and growRelic.
			dungeonStat = designDungeon._relic + dungeonGrade._maxExtend * designDungeon._growRelic;
			
			for(int i = 0; i < relicType._relicList.Count; ++i)
			{
				slot = itemRoot.FindChild ("Slot" + (i + 1));
				GameObject cardObject = NGUITools.AddChild (slot.gameObject, prefabItemCard);
				ItemCard itemCard = cardObject.GetComponent<ItemCard>();
				
				Item itemData = new Item();
				itemData._designId = relicType._relicList[i]._itemId;
				itemData._count = relicType._relicList[i]._itemCount;
				itemData._isCondition = true;
				
				if(relicType._relicList[i]._stat <= dungeonStat)
				{
					itemCard.setCard(itemData, BaseCard.CardType.Item_Reward);
					if(relicType._relicList[i]._stat > itemStat)
					{
						itemCard.setProhibition(true, -1);
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Reward);
				}

			}
			
		}
	}
}
