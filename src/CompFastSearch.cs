/*
 * Lets the player drag a character card over world tiles to send that character exploring.
 * SetupData spawns a spine card and a tooltip under this object, or tears both down when passed a
 * null character. While a card exists, Update moves it with the mouse or first touch and calls
 * GoSearch on release. SelectWorld highlights a world, fills the tooltip with requirements,
 * rewards and rates, and counts unmet unlock conditions into _checkCondition. GoSearch checks that
 * count and other limits, then sends the explore request or asks for confirmation for battle
 * characters.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompFastSearch : MonoBehaviour
{
	void Awake()
	{
		// Each Awake overwrites the static reference, so the last instance to wake is the one
		// stored.
		_instance = this;
	}

    /// <summary>
    /// Static. Update tracks input only while this is non-null, and every GoSearch path clears it,
    /// so each drop is handled once.
    /// </summary>
    public static GameObject _characterCardObj = null;
    public static CompFastSearch _instance = null;
    
    private Character _character = null;
    private CompWorld _selectWorld = null;
    private GameObject _toolTip = null;

    /// <summary>
    /// Set while a battle-character confirmation box is open, so Update stops moving the card or
    /// calling GoSearch. Cleared in callbackBattleCharacterSearch.
    /// </summary>
    private bool _isBattleCharacterCheck = false;

    /// <summary>
    /// Reset and counted in SelectWorld. GoSearch refuses to explore while it is non-zero, and it
    /// is forced to 0 for worlds that are neither missing nor in state 3.
    /// </summary>
    private int _checkCondition = 0;    //충족 실패한 컨디션

	private SelectWorldType _curSelectWorldType = SelectWorldType.None;

    /// <summary>
    /// Each of these templates is captured from its label's initial text the first time it is
    /// needed. After that, the label's text is overwritten with formatted output, so the cached
    /// copy is the only remaining template.
    /// </summary>
    private string _formatConditionCount = string.Empty;
    private string _formatCondition = string.Empty;
    private string _monsterRateFormat = string.Empty;
    private string _dungeonRateFormat = string.Empty;

	void Update()
	{
        if (true == _isBattleCharacterCheck)
            return;

		if(_characterCardObj != null)
		{
			if(Application.isEditor)
			{
				if(Input.GetMouseButton(0))
				{
					UpdatePosition(Input.mousePosition);
				}
                else
                {
                    // The button is released, so the drop is handled. In the editor the mouse
                    // stands in for touch.
                    GoSearch();
                }
			}
			else
			{
                if (Input.touchCount > 0)
				{
					UpdatePosition(Input.GetTouch(0).position);
				}
                else
                {
                    GoSearch();
                }
			}
		}
	}

	void UpdatePosition(Vector3 data)
	{
		// Screen coordinates become world coordinates through the UI camera.
		Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(data);
		pos.z = 0;	//Z축값 가리면 WorldFastSearchTrigger 충돌함수 체크되지 않음
		_characterCardObj.transform.position = pos;	

		if (this._toolTip.activeInHierarchy == true)
		{
			// The tooltip is offset 220 units horizontally and 70 vertically toward the parent's
			// origin. For example, a card at local (-300, 100) puts the tooltip at (-80, 30).
			float x = _characterCardObj.transform.localPosition.x < 0 ? _characterCardObj.transform.localPosition.x + 220.0f : _characterCardObj.transform.localPosition.x - 220.0f;
			float y = _characterCardObj.transform.localPosition.y < 0 ? _characterCardObj.transform.localPosition.y + 70.0f : _characterCardObj.transform.localPosition.y - 70.0f;
            _toolTip.transform.localPosition = new Vector3(x, y, 0.0f);
		}
	}

	public void SetupData(Character data, CharacterCard card)
	{
		_character = data;
		PopupFastSearch popup = PopupManager.Instance.GetPopupScript<PopupFastSearch>(PopupManager.PopupType.FastSearch);
		// A null character means teardown: destroy the card and tooltip, forget the selected world
		// and show the popup again.
		if(_character == null)
		{
			if(_characterCardObj != null)
			{
				Destroy(_characterCardObj);
			}
			_characterCardObj = null;

            if(_toolTip != null)
            {
                Destroy(_toolTip);
            }
            _toolTip = null;
            _selectWorld = null;

			if(popup != null)
			{
				popup.Show(true);
			}
			return;
		}
        
        GameObject prefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        // The card is parented under this object and then moved off screen until the first drag
        // position arrives.
        _characterCardObj = NGUITools.AddChild(this.gameObject, prefab);         // 부모에 연결하지 않으면, 월드 오브젝트가 사라짐
        _characterCardObj.name = "FastSearchCharacterCard";
        _characterCardObj.transform.position = new Vector3(5000f, 5000f, 0.0f);       //Touch한번도 안한 상황에서 CharacterSelect큰화면인 상황에 FastSearch을 실행하면 ObjectSpine이 제대로 출력이 안되는 현상으로 위칙을 화면 밖으로 다시 옮김

        // The collider, Rigidbody and WorldFastSearchTrigger let the card take part in trigger
        // physics. Gravity is disabled and rotation frozen so the body neither falls nor spins
        // while following the pointer.
        BoxCollider collider = _characterCardObj.AddComponent<BoxCollider>();
        collider.size = new Vector3(1f, 1f, 0.0f);
        collider.center = Vector3.zero;

        DesignCharacter designData = data.getDesignData();
        ObjectSpine spine = _characterCardObj.GetComponent<ObjectSpine>();
        spine.Init(designData._spineFolder, designData._spineData, ObjectSpine.Animation.idle, null);
        spine.SetScale(192f);
        spine.SetRenderQValue(4000);

        Rigidbody body = _characterCardObj.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.angularDrag = 0;
        body.freezeRotation = true;

        _characterCardObj.AddComponent<WorldFastSearchTrigger>();


        GameObject tooltipObj = ResManager.GetObject("Prefab/", "Prefab_FastSearchToolTip");
        _toolTip = NGUITools.AddChild(this.gameObject, tooltipObj);
        _toolTip.name = "ToolTip";
        // The tooltip stays hidden until SelectWorld decides to show it for a world.
        _toolTip.SetActive(false);

        if (popup != null)
		{
			// The popup stays hidden while the card is being dragged and reappears on teardown.
			popup.Show(false);
		}
	}

    public void SelectWorld(CompWorld compWorld, SelectWorldType selectWorldType = SelectWorldType.None)
    {
		// The previous world is unhighlighted before the new one replaces it.
		if (_selectWorld != null)
		{
			_selectWorld.SelectFastSearch(false, SelectWorldType.None);
		}

        _selectWorld = compWorld;
		_curSelectWorldType = selectWorldType;
		
		// The tooltip shows only for a non-null world whose ID is not 1 and only when no special
		// select type was passed.
		bool isShowToolTip = (_selectWorld != null) ? true : false;
		if (_selectWorld != null && _selectWorld._worldID == 1)
		{
			isShowToolTip = false;	//마을은 툴팁을 띄우지 않는다
		}

		if(selectWorldType != SelectWorldType.None)
		{
			isShowToolTip = false;
		}
		
		_toolTip.SetActive(isShowToolTip);

		// Without a tooltip the world is still highlighted with its select type; a null compWorld
		// just clears the selection.
		if(isShowToolTip == false)
		{
			if (_selectWorld != null)
			{
				_selectWorld.SelectFastSearch(true, selectWorldType);
			}
			return;
		}

		if(isShowToolTip == true)
		{
			_selectWorld.SelectFastSearch(true, selectWorldType);
			World world = _selectWorld.GetWorld();
			DesignWorld designData = _selectWorld.GetDesignWorld();
			UILabel label = null;

			Util.ActiveChild(_toolTip.transform, false);
			Transform target = null;
			// A world in state 3, or no World record, uses the "None" layout; any other state uses
			// "Normal".
			if(world != null)
			{
				//월드가 Lock 상태 - 3
				if(world._state == 3)
				{
					target = _toolTip.transform.FindChild("None"); //Lock 상태에서는 해당 화면
				}
				else
				{
					target = _toolTip.transform.FindChild("Normal");
				}
			}
			else
			{
				target = _toolTip.transform.FindChild("None");     //월드 정보가 없을때 해당 화면
			}
			target.gameObject.SetActive(true);

			label = target.FindChild("Desc").GetComponent<UILabel>();
			label.text = TableManager.String(designData._name);

			// The turn count is shown only when the character's mobility meets the world's
			// requirement; otherwise the shortfall message replaces it.
			int turn = Global.Instance.GetInventory().GetExploreTurn(_selectWorld._worldID, _character._idx);
			label = target.FindChild("SearchTurn").GetComponent<UILabel>();
			if (_character.getMobility() < designData._needMobilityStat)
			{
				label.text = string.Format(TableManager.String(51266));
			}
			else
			{
                label.text = string.Format(TableManager.String(51105), turn);
            }

			label = target.FindChild("SearchStat").GetComponent<UILabel>();
			label.text = designData._needMobilityStat.ToString();
            // Mobility equal to the requirement counts as enough and stays white.
            if (_character.getMobility() < designData._needMobilityStat)
                label.color = Color.red;
            else
                label.color = Color.white;

			// Each non-zero requirement (honor, intimacy, mobility) adds one, and each one met
			// subtracts one. For example, a world needing honor and mobility where only honor is
			// met gives 2, then 1.
			_checkCondition = 0;

			//Condition Checkout
			if (0 < designData._needHonor)
			{
				_checkCondition++;

			}
			if (0 < designData._needIntimacyType)
			{
				_checkCondition++;	
			}			
			if (0 < designData._needMobilityStat)
			{
				_checkCondition++;
			}

			// The total before subtractions, used as the denominator in the "met / total"
			// condition text.
			int _originalConditionCheck = _checkCondition;

			DesignHonor needHonor = null;
			DesignHonor currentHonor = null;

			string honorText = string.Empty;
			if (0 < designData._needHonor)
			{
				needHonor = TableManager.Instance.GetDesignHonor(designData._needHonor);
				// Honor is always checked against the main honor points here, even in expedition
				// mode.
				currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

				if (currentHonor._index < designData._needHonor)
				{
					// An unmet requirement is wrapped in red colour markup, and the count is not
					// reduced.
					honorText = string.Format("[ff0000]{0} {1}[-]", TableManager.String(needHonor._name), TableManager.String(needHonor._subName));
				}
				else
				{
					honorText = string.Format("{0} {1}", TableManager.String(needHonor._name), TableManager.String(needHonor._subName));
					_checkCondition--;
				}
			}

			string intimacyText = string.Empty;
			if (0 < designData._needIntimacyType)
			{
				World needWorld = Global.Instance.GetInventory().GetWorld(designData._needIntimacyType);
				DesignWorld needDesignWorld = TableManager.Instance.GetWorld(designData._needIntimacyType);

				// The player's intimacy with the required world is turned into an intimacy ID,
				// using 0 intimacy when the player has no World record for it.
				int ConIntimacyID = TableManager.Instance.GetIntimacyID(designData._needIntimacyType, ((needWorld != null) ? needWorld._intimacy : 0));

				// Met when the player's intimacy ID is at least the required value.
				if (designData._needIntimacyValue > ConIntimacyID)
				{
					intimacyText = string.Format("[ff0000]{0}[-]", TableManager.String(needDesignWorld._name) + " " + TableManager.Instance.GetIntimacyString(designData._needIntimacyValue));
				}
				else
				{
					intimacyText = string.Format("{0}", TableManager.String(needDesignWorld._name) + " " + TableManager.Instance.GetIntimacyString(designData._needIntimacyValue));
					_checkCondition--;
				}

			}

			if (0 < designData._needMobilityStat)
			{
				// An equal mobility value counts as met, matching the check in GoSearch.
				if (designData._needMobilityStat <= _character.getMobility())
				{
					_checkCondition--;
				}
			}

			Transform _TransformIntimacy = null;
			_TransformIntimacy = target.FindChild("Intimacy");

			Transform _TransformType = null;
			_TransformType = target.FindChild("Type");

			Transform _TransformResource = null;
			_TransformResource = target.FindChild("Resource");

			Transform _TransformSearchItem = null;
			_TransformSearchItem = target.FindChild("SearchItem");

			Transform _TransformSearchChance = null;
			_TransformSearchChance = target.FindChild("SearchChance");

			Transform _TransformSearchDangerous = null;
			_TransformSearchDangerous = target.FindChild("SearchDangerous");


			// Each section is filled only if the chosen layout has that child, so the None and
			// Normal layouts can show different sections.
			if (null != _TransformIntimacy)
			{
				_TransformIntimacy.gameObject.SetActive(true);

				// Intimacy for the selected world itself, defaulting to 0 when the player has no
				// World record.
				int IntimacyID = TableManager.Instance.GetIntimacyID(designData._index, ((world != null) ? world._intimacy : 0));
				label = _TransformIntimacy.FindChild("Desc").GetComponent<UILabel>();
				label.text = TableManager.Instance.GetIntimacyString(IntimacyID);

				label = _TransformIntimacy.FindChild("Label").GetComponent<UILabel>();
				UISlider slider = _TransformIntimacy.FindChild("Guage").GetComponent<UISlider>();

				TableManager.Instance.ChangeIntimacyValue(designData._index, ((world != null) ? world._intimacy : 0), label, slider);
			}

			if (null != _TransformType)
			{
				DesignWorldType typeData = TableManager.Instance.GetWorldType(designData._type);

				UISprite sprite = target.FindChild("Type").GetComponent<UISprite>();
				sprite.atlas = ResManager.GetAtlas(typeData._folder, typeData._atlas);
				sprite.spriteName = typeData._image;

				label = target.FindChild("Type").FindChild("Label").GetComponent<UILabel>();
				label.text = TableManager.String(typeData._name);
			}

			if (null != _TransformResource)
			{
				int intimacy = ((world != null) ? world._intimacy : 0);

				int exploreTypeId = TableManager.Instance.GetWorldRandomExploreTypeByIndex(designData._index, 5);
				int IntimacyID = TableManager.Instance.GetIntimacyID(designData._index, intimacy);
				List<DesignExplore> designExploreList = TableManager.Instance.GetExploreItemSameType(exploreTypeId, 1);
				
				Transform _Transform = _TransformResource.FindChild("RewardItem").FindChild("ItemSet");
				// The cards in each reward slot are cleared before refilling, so repeated
				// selections don't stack cards.
				for (int i = 0; i < _Transform.childCount; i++)
				{
					Util.RemoveChild(_Transform.GetChild(i));
				}

				int RewardCount = 0;
                GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

				// Entries whose explore intimacy ID is 0 are skipped. Every other entry fills the
				// next ItemSet slot in order.
				foreach (DesignExplore de in designExploreList)
				{
					if (de._exploreIntimacyID == 0)
						continue;

					GameObject cardObj = NGUITools.AddChild(_Transform.GetChild(RewardCount++).gameObject, prefab);
					ItemCard itemCard = cardObj.GetComponent<ItemCard>();
                    
                    Item _item = new Item();
                    _item._designId = de._id;
                    _item._count = de._count;
                    _item._isCondition = true;

					itemCard.setCard(_item, BaseCard.CardType.Item_ExploreReward);

					// A reward needing a higher intimacy ID than the current one is marked with
					// its required level.
					if (IntimacyID < de._exploreIntimacyID)
					{
						itemCard.setIntimacy(de._exploreIntimacyID);
					}
				}
			}

			if (null != _TransformSearchItem)
			{
				int searchCount = Global.Instance.GetInventory().GetExploreSuccessCount(designData._index, _character._idx);

				label = _TransformSearchItem.GetComponent<UILabel>();
				label.text = string.Format(TableManager.String(51268), searchCount);
			}

			if (null != _TransformSearchChance)
			{
				int rate = Global.Instance.GetInventory().GetExploreMonsterRate(designData._index, _character._idx);
                
				label = _TransformSearchChance.GetComponent<UILabel>();
                if (string.IsNullOrEmpty(_monsterRateFormat))
                {
                    _monsterRateFormat = label.text;
                }
                // The rate is divided by 100 before formatting; for example, 1250 is shown as
                // 12.5.
                label.text = string.Format(_monsterRateFormat, rate / 100.0f);
			}

			if (null != _TransformSearchDangerous)
			{
				int rate = Global.Instance.GetInventory().GetExploreDungeonRate(designData._index, _character._idx);

				label = _TransformSearchDangerous.GetComponent<UILabel>();
                if (string.IsNullOrEmpty(_dungeonRateFormat))
                {
                    _dungeonRateFormat = label.text;
                }
                // The same hundredths scaling applies to the dungeon rate.
                label.text = string.Format(_dungeonRateFormat, rate / 100.0f);    
			}
            //월드 정보가 없는 경우
            if (world == null)
            {
                // Intimacy is hidden when the player has no World record, because there is nothing
                // to display.
                if (null != _TransformIntimacy)
                {
                    _TransformIntimacy.gameObject.SetActive(false);
                }
                
				// target now points at the Condition group; later lookups are relative to it.
				target = target.FindChild("Condition");
                label = target.FindChild("Condition").GetComponent<UILabel>();

                if (string.IsNullOrEmpty(_formatConditionCount))
                {
                    _formatConditionCount = label.text;
                }

				// Green when every condition is met, red otherwise. The numbers are met over
				// total; for example, with 2 total and 1 remaining the text reads 1 of 2.
				if (_checkCondition == 0)
				{
					label.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50305),  (_originalConditionCheck - _checkCondition), _originalConditionCheck));
				}
				else
				{
					label.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50306), (_originalConditionCheck - _checkCondition), _originalConditionCheck));
				}

				label = target.FindChild("Honor").GetComponent<UILabel>();
                if (string.IsNullOrEmpty(_formatCondition))
                {
                    _formatCondition = label.text;
                }
                // Cleared, then one line is appended for honor and one for intimacy, joined by a
                // newline. Mobility has no line here since SearchStat already shows it.
                label.text = string.Empty;
				if (0 < designData._needHonor)
				{
                    if (string.IsNullOrEmpty(label.text))
					    label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50302), honorText));
                    else
                        label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50302), honorText));
				}

				if (0 < designData._needIntimacyType)
				{
                    if (string.IsNullOrEmpty(label.text))
					    label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50307), intimacyText));
                    else
                        label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50307), intimacyText));
				}
			}
			else if (world._state == 3)
			{
				// Same condition display as the no-world case, for a world in state 3.
				target = target.FindChild("Condition");
				label = target.FindChild("Condition").GetComponent<UILabel>();

                if (string.IsNullOrEmpty(_formatConditionCount))
                {
                    _formatConditionCount = label.text;
                }

				if(_checkCondition == 0)
				{
					label.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50305), (_originalConditionCheck - _checkCondition), _originalConditionCheck));
				}
				else
				{
					label.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50306), (_originalConditionCheck - _checkCondition), _originalConditionCheck));
				}

                label = target.FindChild("Honor").GetComponent<UILabel>();
                if (string.IsNullOrEmpty(_formatCondition))
                {
                    _formatCondition = label.text;
                }
                label.text = string.Empty;

				if (0 < designData._needHonor)
				{
                    if (string.IsNullOrEmpty(label.text))
                        label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50302), honorText));
                    else
                        label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50302), honorText));
                }

				if (0 < designData._needIntimacyType)
				{
                    if (string.IsNullOrEmpty(label.text))
                        label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50307), intimacyText));
                    else
                        label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50307), intimacyText));
                }
			}
            else
			{
                // For worlds in any other state, unlock conditions no longer apply, so the count
                // is zeroed and GoSearch won't block on it.
                _checkCondition = 0;
            }
        }
    }

    public void GoSearch()
    {
        if (_selectWorld != null)
        {
            // Unhighlighted first, since every path below ends the drag.
            _selectWorld.SelectFastSearch(false, SelectWorldType.None);
        }

        //몬스터의침입 월드, 신규인연월드(캐릭터찾기월드) 발판에 캐릭터 카드 놓을 수 없다는 메세지 출력
        if (_selectWorld != null && SelectWorldType.None != _curSelectWorldType)
		{
			// A special select type never explores. Each type shows its own message, and then the
			// selection and card are torn down.
			if (_curSelectWorldType == SelectWorldType.MonsterDefence)
			{
				InstanceMsg.Instance.AddMsg(53581, InstanceMsg.Position.Top);
            }
			else if (_curSelectWorldType == SelectWorldType.SearchCharacter)
			{
				InstanceMsg.Instance.AddMsg(53506, InstanceMsg.Position.Top);
            }
			else if (_curSelectWorldType == SelectWorldType.Town)
			{				
				InstanceMsg.Instance.AddMsg(53580, InstanceMsg.Position.Top);
            }
			else if (_curSelectWorldType == SelectWorldType.ImPossibleSearchWorld)
			{
				InstanceMsg.Instance.AddMsg(53582, InstanceMsg.Position.Top);
            }
			else if (_curSelectWorldType == SelectWorldType.Camp)
			{
				InstanceMsg.Instance.AddMsg(53634, InstanceMsg.Position.Top);
			}
			else if (_curSelectWorldType == SelectWorldType.Suppressor)
			{
				InstanceMsg.Instance.AddMsg(53711, InstanceMsg.Position.Top);
			}
            _selectWorld = null;
            SetupData(null, null);
            return;
        }

        if (_selectWorld != null && _character != null)
        {
            // A full inventory stops exploration before any other check.
            if (Global.Instance._GameData.isItemFull(0))
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53535), InstanceMsg.Position.Center, 1.0f);
                SetupData(null, null);
                return;
            }


            //탐색시 필수 이동력 충족 못하면 Return
            DesignWorld designData = _selectWorld.GetDesignWorld();
            // Mobility is rechecked at drop time with the same rule as the tooltip.
            if (_character.getMobility() < designData._needMobilityStat)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53542), InstanceMsg.Position.Top, 1.0f);
                SetupData(null, null);
                return;
            }

            //해금조건을 만족하지 못한경우 Return
            if (_checkCondition != 0)
            {
                // Uses the count left by the most recent SelectWorld call.
                InstanceMsg.Instance.AddMsg(TableManager.String(53504), InstanceMsg.Position.Center, 1.0f);
                SetupData(null, null);
                return;
            }

            //자신이 발판(월드)에 올려져있는 캐릭터카드를 선택 했을때 return 
            World _world = _selectWorld.GetWorld();
            // A positive _charIdx means a character already occupies this world.
            if (_world != null && 0 < _world._charIdx)
            {
                InstanceMsg.Instance.AddMsg(53506, InstanceMsg.Position.Top);
                SetupData(null, null);
                return;
            }
            

            //배틀캐릭터가 포함되어 있다면 탐색중인 캐릭터(전투는 하지않음) + 전투를 참여할수없다 라고 알려줌
            string text = string.Empty;
            // The option holds comma-separated character indices. Empty entries are dropped, and
            // long.Parse throws on any non-numeric entry.
            text = Option.GetOption(Option.OptionType.BattleCharList, string.Empty);
            if (string.IsNullOrEmpty(text) == false)
            {
                string[] list = text.Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string val in list)
                {
                    if (long.Parse(val) == _character._idx)
                    {
                        // The card is destroyed and Update paused until the user answers. Teardown
                        // through SetupData is deferred to the message box callback.
                        Destroy(_characterCardObj);
                        _characterCardObj = null;

                        _isBattleCharacterCheck = true;

                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                        return;
                    }
                }

            }

            // The five PvP party slots are checked one by one, with the same confirmation flow as
            // the option list.
            if (Global.Instance._GameData._pvpParty._characterIdx1 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;

                _isBattleCharacterCheck = true;

                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

            if (Global.Instance._GameData._pvpParty._characterIdx2 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;

                _isBattleCharacterCheck = true;

                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

            if (Global.Instance._GameData._pvpParty._characterIdx3 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;

                _isBattleCharacterCheck = true;

                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

            if (Global.Instance._GameData._pvpParty._characterIdx4 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;

                _isBattleCharacterCheck = true;

                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

            if (Global.Instance._GameData._pvpParty._characterIdx5 == _character._idx)
            {
                Destroy(_characterCardObj);
                _characterCardObj = null;

                _isBattleCharacterCheck = true;

                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53005), callbackBattleCharacterSearch);
                return;
            }

			//탐색중인 동료 수가 최대일때 탐색을 진행하면 안된다
			int _curSearchWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
            int _maxSearchWorldcount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
            // No new exploration starts once the number of exploring characters reaches the
            // maximum.
            if (_curSearchWorldCount >= _maxSearchWorldcount)
            {
				InstanceMsg.Instance.AddMsg(TableManager.String(53541), InstanceMsg.Position.Top, 1.0f);
                SetupData(null, null);
                return;
            }

            //Packet to Server
            if (WWWExploreWorld._prevExplore)
            {
                // Shown when the explore request's _prevExplore flag is set; no new request is
                // queued, and teardown follows.
                InstanceMsg.Instance.AddMsg(53586, InstanceMsg.Position.Top);
            }
            else
            {
                WWWExploreWorld www = WebConnector.Instance.Add<WWWExploreWorld>();
                // World index 0 is sent when the player has no World record for the selected
                // world.
                www._inputParam._worldIdx = (_world != null) ? _world._idx : 0;
                www._inputParam._worldId = _selectWorld._worldID;
                www._inputParam._charIdx = _character._idx;
                www._inputParam._charId = _character._designId;
                www._inputParam._isTutorialCheck = true;
                www.Req();
            }
        }
        // Reached after a request, after the _prevExplore message, or when no world or character
        // was selected. Teardown resets the card, tooltip, selection and popup.
        SetupData(null, null);
        return;
    }

    /// <summary>
    /// Passed to SelectWorld by its callers. Any value other than None suppresses the tooltip and
    /// makes GoSearch cancel with a type-specific message.
    /// </summary>
    public enum SelectWorldType
    {
        None = 0,
        MonsterDefence = 1, //몬스터의 침입을 받은 월드
        SearchCharacter = 2,
        //인연치월드 , 5단계이상 해금월드(신규인연월드)
        Town = 3,   //마을
        ImPossibleSearchWorld = 4,  //탐색 불가능한 월드 (동료수 풀등,   5단계 이상 등등일떄 해당 월드 선택시)
		Camp = 5,	//캠프
		Suppressor = 6,	//잉크에 씐 진압해야하는 월드
    }

    private void callbackBattleCharacterSearch(GameObject obj, UIButton btn)
    {
        // Only the "Yes" button sends the explore request. Any other button just cancels. In both
        // cases the pause flag is cleared, state is torn down and the box is closed.
        if (btn.gameObject.name.Equals("Yes"))
        {
            //Packet to Server
            World _world = _selectWorld.GetWorld();

            // The _prevExplore check matches GoSearch and prevents a second request while the flag
            // is set.
            if (WWWExploreWorld._prevExplore)
            {
                InstanceMsg.Instance.AddMsg(53586, InstanceMsg.Position.Top);
            }
            else
            {
                WWWExploreWorld www = WebConnector.Instance.Add<WWWExploreWorld>();
                www._inputParam._worldIdx = (_world != null) ? _world._idx : 0;
                www._inputParam._worldId = _selectWorld._worldID;
                www._inputParam._charIdx = _character._idx;
                www._inputParam._charId = _character._designId;
                www._inputParam._isTutorialCheck = true;
                www.Req();
            }
        }
        _isBattleCharacterCheck = false;
        SetupData(null, null);
        MsgBox.Instance.Close(obj);
    }



}
