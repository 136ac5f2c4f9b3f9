/*
 * Shows the player's monster inventory in two modes. In info mode, picking one card in the left
 * list fills the right panel with stats, traits, skills, location and a spine model. In sell mode,
 * several cards are picked, echoed in a row grid and priced as a total. InitPopup builds the child
 * objects once and ends with OnSellBack, which enters info mode; the "Sell" button enters sell
 * mode, and "Close", "Exit" or "Back" leave it. The list's selection callback SelectMonster
 * branches on _isSell, Message dispatches each button by its GameObject name, and the location
 * label's TextLink sends "type,idx" strings to moveUrl, which opens the matching popup or scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopupMonster : PopupBase {

    /// <summary>
    /// Inventory list on the left. Its selected dictionary is the shared source for the info panel,
    /// the sell row, the sell price and the sell request.
    /// </summary>
    MonsterList		_listScript;
    /// <summary>
    /// Monster whose details fill the right panel. When it is null, UpdateSelectMonster blanks the
    /// panel and hides the spine card.
    /// </summary>
    Monster			_infoMonster;
    /// <summary>
    /// Spine model shown on the right. It is created inactive and turned on only when a monster is
    /// shown.
    /// </summary>
    ObjectSpine		_InfoCard;
    Transform   _TopLabelSet;
    Transform	_Info;
    Transform	_listSell;
    /// <summary>
    /// The "Sell" button. It is hidden while sell mode is active and shown again by OnSellBack.
    /// </summary>
    Transform	_btnSell;
    SkillCardToolTip _skillToolTip;
    PopupBattleStatToolTip _battleStatToolTip;
    /// <summary>
    /// The five skill card slots created in InitPopup. Slot i shows the monster's skill at index i
    /// + 1.
    /// </summary>
    List<SkillCard> _skillList = new List<SkillCard>();
    public bool _isEssenceChange = false;   // 에센스 변경되었나?

    /// <summary>
    /// True while sell mode is active. It changes what SelectMonster does, what Close or Exit do,
    /// and which deploy skip value ListSwitch passes to the list.
    /// </summary>
    bool _isSell = false;
    /// <summary>
    /// Rebuilt from the list's selection on each initSellList call, and read by position in
    /// UpdateSellList.
    /// </summary>
    List<Monster> _sellList = new List<Monster>();
    /// <summary>
    /// Also used as the list's maximum selection count in sell mode. It is divided by 3 to get the
    /// number of sell rows, so 6 gives 2 rows of 3 cards.
    /// </summary>
    int _sellCount = 6;        // 판매리스트 개수 기본 6마리.

	/// <summary>
	/// Must run once before any other method, because every field it assigns is used without null
	/// checks elsewhere. It builds the left list, the right spine card, a three-card sell row
	/// template and five skill cards, then raises panel depths. It ends by blanking the info panel
	/// and entering info mode through OnSellBack.
	/// </summary>
	public void InitPopup() {
        //left
        GameObject objects = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        objects.name = "prefab_List";

        //right
        GameObject popupPrefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        GameObject popupObject = NGUITools.AddChild(transform.Find("Prefab_Info").Find("PositionMonsterCard").gameObject, popupPrefab);
        popupObject.SetActive(false);
        _InfoCard = popupObject.GetComponent<ObjectSpine>();
        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
        // 리스트 설정.
        _listScript = objects.AddComponent<MonsterList>();
		// SelectMonster is registered as the list's select callback, so every pick in the list
		// goes through it.
		_listScript.init(BaseCard.CardType.Monster_Inventory_SelectItem, 5, 1,
            new ObjectList.selectDelegate(SelectMonster), false, 0, 0, 0, 0);
        _listScript._isCheckNewMark = true;   // 신규 마크 표시하도록.
        _battleStatToolTip = gameObject.AddComponent<PopupBattleStatToolTip>();
        // The stat tooltip is drawn 5 above this popup's panel depth, added on top of its own
        // starting value.
        _battleStatToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
        _Info = transform.Find ("Prefab_Info");
        _TopLabelSet = _Info.Find ("TopLabel");
        _listSell = transform.Find ("Prefab_SellList");
        // Sorting is turned off for the sell list's own MonsterList component.
        MonsterList sell = _listSell.GetComponent<MonsterList>();
        sell.SetIsSort(false);
        _btnSell = transform.Find ("Sell");
            
        GameObject listRow = _listSell.Find("Row").gameObject;
        popupPrefab = ResManager.GetObject ("Prefab/Object/", "Prefab_MonsterCard");
        // Builds one row of three cards, which acts as the template that Util.SetupWrapContentItem
        // repeats; UpdateSellList reads exactly three children per row. Each card gets a
        // UIDragScrollView so that dragging on a card still moves the scroll view. Each card also
        // sends its click to SelectSellMonster.
        for( int i = 0 ; i < 3 ; ++i ) {
            GameObject item = NGUITools.AddChild (listRow, popupPrefab);
            item.SetActive (true);
            UIDragScrollView dsv = item.GetComponent<UIDragScrollView>();
            if ( dsv == null ) {
                item.AddComponent<UIDragScrollView>();
            }
            SceneDirector.BuildButtonMessage (item, this, "SelectSellMonster");
        }
        UIGrid grid = listRow.GetComponent<UIGrid>();
        // Lays out the three new cards in the row's grid.
        grid.Reposition ();

        // 스킬 테이블.
        UIGrid skillGrid = _Info.Find("Skill").Find("Grid").GetComponent<UIGrid>();
        // Exactly five slots, matching the five skill indices that UpdateSelectMonster reads.
        for (int i = 0; i < 5; ++i) {
            GameObject item = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            item.name = string.Format("skillCard{0}", i + 1);
            SkillCard card = item.GetComponent<SkillCard>();
            _skillList.Add(card);
        }

        UIPanel thisPanel = gameObject.GetComponent<UIPanel>();
        // The list's scroll panel is pushed above this popup by adding this popup's depth to its
        // own depth. The next line reads that already raised depth for the skill tooltip, so these
        // two lines must stay in this order.
        _listScript.getScrollView().panel.depth = thisPanel.depth + _listScript.getScrollView().panel.depth;
        _skillToolTip._panelDepth += _listScript.getScrollView().panel.depth;
		// _infoMonster is still null at this point, so this call only blanks the right panel and
		// attaches the location link.
		UpdateSelectMonster();

        OnSellBack();

        // OnSellBack does not touch this flag, so it is reset here once initialisation has
        // finished.
        _isEssenceChange = false;
    }

	/// <summary>
	/// In sell mode the data argument is ignored, and the sell row is rebuilt from the list's whole
	/// selection. In info mode, data that is not a Monster becomes null and the panel is blanked.
	/// </summary>
	public void SelectMonster(UIButton btn, BaseObject data) {
        if ( _isSell ) {
            initSellList ();
        }
        else {
            _infoMonster = data as Monster;
            UpdateSelectMonster();
        }
	}

    /// <summary>
    /// Link callback for the location label. The url is split on commas with empty parts dropped:
    /// the first part is the type and the second is the index. For example, "2,15" gives type 2 and
    /// idx 15 and opens dungeon 15. A missing second part leaves idx at 0, parts after the second
    /// are ignored, and text that is not a number, or a type above 255, throws from Parse.
    /// </summary>
    private void moveUrl(string url)
    {
        if (null == url)
            return;

        if (url.Length < 1)
            return;

        string[] splite = url.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        byte type = 0;
        int idx = 0;
        for (int i = 0; i < splite.Length; ++i)
        {
            if (i == 0)
                type = byte.Parse(splite[0]);
            else if (i == 1)
                idx = int.Parse(splite[1]);
        }

        // Nothing opens when the world table has no row for idx.
        if (type == 1)  // 모험지 이동
        {
            DesignWorld worldData = TableManager.Instance.GetWorld(idx);
            if (null != worldData)
            {
                PopupSearch search = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
                search.InitPopup(worldData._index);
            }
        }
        else if (type == 2 || type == 6) // 던젼 이동
        {
            // Only Normal or Special dungeons and Fortress dungeons open a popup. Any other
            // dungeon type does nothing.
            Dungeon data = Global.Instance.GetInventory().GetDungeon(idx);
            DesignDungeon designData = data.GetDesignDungeon(); 
            if (designData._type == DesignDungeon.Type.Normal || designData._type == DesignDungeon.Type.Special) {
                PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx, false, PopupDungeon.Tab.State);
            } else if (designData._type == DesignDungeon.Type.Fortress) {
                PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx, false, PopupDungeonFortress.Tab.State);
            }
        }
        else if (type == 5)   // 시설이동
        {
            DesignFacility designData = TableManager.Instance.GetFacility(idx);
            // Facility types Alien (11) and Factory (8) have their own popups. Every other type opens the
            // general facility popup.
            if (designData._type == (int)DesignFacility.TownFacilityType.Alien) {
                PopupFacility2 popup = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx, 0);
            }
            else if (designData._type == (int)DesignFacility.TownFacilityType.Factory) {
                PopupAlchemy popup = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx);
            }
            else {
                PopupFacility popup = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx, 0);
            }

        }
        else if (type == 7) // pvp 이동
        {
            PopupPvp popup = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (type == 8)   // 에센스 생산이동
        {
            // Clears _isEssenceChange, then requests the essence data for idx with _openPopup set
            // and a loading indicator shown.
            _isEssenceChange = false;
            WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
            www._inputParam._idxList.Add((idx));
            www._inputParam._openPopup = true;
            www.isCreateIndicator = true;
            www.Req();
        }
        else if (type == 10)  // 샵 이동
        {
            // idx is cast to a PopupShop.Tab and stored in game data before the scene change, so
            // the shop scene can read which tab to start on.
            Global.Instance._GameData._initShopTab = (PopupShop.Tab)idx;
            SceneDirector.ChangeScene("Shop");
        }
        else if (type == 0)  // 타워 이동
        {
            // A fade loading type is set before each scene change in this method, except the shop
            // change.
            SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
            SceneDirector.ChangeScene("Town");

        }
        else if (type == 11)  // 차원 탑 이동
        {
            // Resets the last dimension floor to 0 and stores the dimension type from the table
            // before loading the tower scene.
            DesignDimension designData = TableManager.Instance.GetDimension(idx);
            Global.Instance._GameData._lastDimensionFloor = 0;
            Global.Instance._GameData._curDimensionType = designData._type;
            SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
            SceneDirector.ChangeScene("DimensionTower");
        }
        else if (type == 12)   // 정육면체 이동
        {
            SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
            SceneDirector.ChangeScene("DimensionCube");
        }
        else if (type == 13)   // 불가사리 이동
        {
        }
    }
    
    // 몬스터 선택.
    public void UpdateSelectMonster()
    {
        // The TextLink is added the first time this runs, and its callback is set only at that
        // moment. Later calls reuse the same component.
        TextLink link = _TopLabelSet.Find("Location").gameObject.GetComponent<TextLink>();
        if (null == link) {
            link = _TopLabelSet.Find("Location").gameObject.AddComponent<TextLink>();
            link._callback = moveUrl;
        }

        // This branch hides or clears every field the filled branch writes, so no value from a
        // previous monster stays on screen.
        if( _infoMonster == null ) {
            _InfoCard.gameObject.SetActive (false);
            _TopLabelSet.Find ("Name").GetComponent<UILabel>().text = string.Empty;
            _TopLabelSet.Find ("Grade").GetComponent<UILabel>().text = string.Empty;
            _TopLabelSet.Find ("Ing").gameObject.SetActive (false);
            _TopLabelSet.Find ("Location").GetComponent<UILabel>().text = string.Empty;
            _TopLabelSet.Find ("Clear").gameObject.SetActive (false);

            Transform stat = _TopLabelSet.parent.Find ("Stat");
            stat.FindChild ("StatName1").gameObject.SetActive(false);
            stat.FindChild ("StatName2").gameObject.SetActive(false);
            stat.FindChild ("StatName3").gameObject.SetActive(false);

            _TopLabelSet.Find ("Attr").Find("Icon").gameObject.SetActive (false);
            _TopLabelSet.Find ("Cond").Find("Icon").gameObject.SetActive (false);

            _TopLabelSet.Find ("Enchant2Label").GetComponent<UILabel>().text = string.Empty;

            Transform feature = _TopLabelSet.parent.Find("Feature");
            feature.Find("Stat1").gameObject.SetActive(false);
            feature.Find("Stat2").gameObject.SetActive(false);
            foreach(SkillCard card in _skillList) {
                card.gameObject.SetActive(false);
            }
            return;
        }
        else {
            // 몬스터의 정보를 입력한다.
            DesignMonster monsterDesign = TableManager.Instance.GetMonster(_infoMonster._designId);
            DesignMonsterGrade gradeDesign = TableManager.Instance.GetMonsterGrade(monsterDesign._grade);
            DesignMonsterNature natureDesign = TableManager.Instance.GetMonsterNature(monsterDesign._nature);
            DesignMonsterSize sizeDesign = TableManager.Instance.GetMonsterSize(monsterDesign._size);
            DesignMonsterType typeDesign = TableManager.Instance.GetMonsterType(monsterDesign._type);
            DesignAttribute attrDesign = TableManager.Instance.GetAttribute(monsterDesign._attribute);
            DesignCamp campDesign = TableManager.Instance.GetCamp(monsterDesign._camp);
            // The condition value is computed from the monster's condition id and first met time.
            // It selects the penalty row whose image becomes the condition icon.
            int condition = Monster.GetMonsterCondition(_infoMonster._conditionId, _infoMonster._firstmetTime);
            DesignMonsterConditionPenalty penalty = TableManager.Instance.GetMonsterConditionPenalty(condition);

            UILabel name = _TopLabelSet.Find ("Name").GetComponent<UILabel>();
            name.text = string.Format ("LV.{0} {1}", monsterDesign._level, TableManager.String(monsterDesign._name));
            _TopLabelSet.Find ("Grade").GetComponent<UILabel>().text = string.Format ("{0}", TableManager.String (gradeDesign._name));

            _TopLabelSet.Find ("Attr").Find("Icon").GetComponent<UISprite>().spriteName = attrDesign._image;
            _TopLabelSet.Find ("Attr").Find("Icon").gameObject.SetActive (true);

            _TopLabelSet.Find ("Cond").Find("Icon").GetComponent<UISprite>().spriteName = penalty._image;
            _TopLabelSet.Find ("Cond").Find("Icon").gameObject.SetActive (true);

            // Location, Ing and Clear are reset here first. They are turned back on below only if
            // the monster is found in a dungeon or an essence.
            _TopLabelSet.Find ("Ing").gameObject.SetActive (false);
            _TopLabelSet.Find ("Location").GetComponent<UILabel>().text = string.Empty;
            _TopLabelSet.Find ("Clear").gameObject.SetActive (false);
            _TopLabelSet.Find ("Enchant2Label").GetComponent<UILabel>().text = string.Format("+{0}", _infoMonster._enchantLevel);

            Transform stat = _TopLabelSet.parent.Find ("Stat");
            stat.FindChild ("StatName1").gameObject.SetActive(true);
            stat.FindChild ("StatName2").gameObject.SetActive(true);
            stat.FindChild ("StatName3").gameObject.SetActive(true);

            UILabel statName1 = null;
            UILabel statValue1 = null;
            statName1 = stat.FindChild ("StatName1").GetComponent<UILabel>();
            statName1.gameObject.SetActive (true);
            statValue1 = statName1.transform.FindChild ("Stat1").GetComponent<UILabel>();

            statName1.text = TableManager.String (25004);
            // Each stat row shows the base value, and shows a "+ diff" label only when the current
            // value is above the base. For example, base HP 1200 with getHp 1500 gives "1,200" and
            // "+ 300". A current value equal to or below the base hides the plus label. N0 adds
            // group separators.
            statValue1.text = string.Format ("{0:N0}", _infoMonster.getHpBase ());

            // + 증가값 있는지 표시.
            UILabel plus = statName1.transform.FindChild ("PlusStat1").GetComponent<UILabel>();
            int temp = _infoMonster.getHp () - _infoMonster.getHpBase ();
            if (0 < temp) {
                plus.text = string.Format ("+ {0:N0}", temp);
                plus.gameObject.SetActive (true);
            } else {
                plus.gameObject.SetActive (false);
            }

            statName1 = stat.FindChild ("StatName2").GetComponent<UILabel>();
            statName1.gameObject.SetActive (true);
            statValue1 = statName1.transform.FindChild ("Stat2").GetComponent<UILabel>();
            // An attack type of 1 selects one name string for the attack row; any other value
            // selects the other.
            if (monsterDesign._attackType == 1) {
                statName1.text = TableManager.String (25005);
            } else {
                statName1.text = TableManager.String (25006);
            }
            plus = statName1.transform.FindChild ("PlusStat2").GetComponent<UILabel>();
            statValue1.text = string.Format ("{0:N0}", _infoMonster.getAttackBase ());
            temp = _infoMonster.getAttack () - _infoMonster.getAttackBase ();
            if (0 < temp) {
                plus.text = string.Format ("+ {0:N0}", temp);
                plus.gameObject.SetActive (true);
            } 
            else {
                plus.gameObject.SetActive (false);
            }

            statName1 = stat.FindChild ("StatName3").GetComponent<UILabel>();
            statName1.gameObject.SetActive (true);
            statValue1 = statName1.transform.FindChild ("Stat3").GetComponent<UILabel>();
            statName1.text = TableManager.String (25007);
            plus = statName1.transform.FindChild ("PlusStat3").GetComponent<UILabel>();
            statValue1.text = string.Format ("{0:N0}", _infoMonster.getDefenseBase ());
            temp = _infoMonster.getDefense () - _infoMonster.getDefenseBase ();
            if (0 < temp) {
                plus.text = string.Format ("+ {0:N0}", temp);
                plus.gameObject.SetActive (true);
            } 
            else {
                plus.gameObject.SetActive (false);
            }

            // 능력 설정.
            Transform feature = _TopLabelSet.parent.Find("Feature");
            feature.Find("Stat1").gameObject.SetActive(true);
            feature.Find("Stat2").gameObject.SetActive(true);

            feature.Find("Stat1").Find ("LeftLabel").GetComponent<UILabel>().text = string.Format ("{0}",
                TableManager.String (natureDesign._name));
            feature.Find("Stat1").Find ("RightLabel").GetComponent<UILabel>().text = string.Format ("{0}",
                TableManager.String (sizeDesign._name));

            feature.Find("Stat2").Find ("LeftLabel").GetComponent<UILabel>().text = string.Format ("{0}",
                TableManager.String (typeDesign._name));
            feature.Find ("Stat2").Find ("RightLabel").GetComponent<UILabel>().text = string.Format ("{0}",
                TableManager.String (campDesign._name));

            // The dungeon is checked first, and the essence only when there is no dungeon. If
            // neither is found, the location stays empty with Ing and Clear hidden.
            Dungeon mDungeon = Global.Instance.GetInventory().getMonsterDungeon(_infoMonster._idx);
            if(mDungeon != null){
                DesignDungeon dDungeon = mDungeon.GetDesignDungeon();
                _TopLabelSet.Find ("Ing").gameObject.SetActive (true);
                // The text uses NGUI underline and url markup. The url holds "type,idx", which
                // moveUrl parses when the label is clicked.
                _TopLabelSet.Find ("Location").GetComponent<UILabel>().text = string.Format("[u][url={0},{1}]{2}[/url][/u]", (int)(TextLink.urlType.DUNGEON), mDungeon._idx, TableManager.String(dDungeon._name));
                _TopLabelSet.Find ("Clear").gameObject.SetActive (true);
            } else {
                Essence e = Global.Instance.GetInventory().getMonsterEssence (_infoMonster._idx);
                if (e != null) {
                    DesignEssenceProduction eDesign = e.GetDesignEssenceProduction();
                    _TopLabelSet.Find ("Ing").gameObject.SetActive (true);
                    _TopLabelSet.Find ("Location").GetComponent<UILabel> ().text = string.Format ("[u][url={0},{1}]{2}[/url][/u]", (int)(TextLink.urlType.ESSENCE), e._idx, TableManager.String (eDesign._name));
                    _TopLabelSet.Find ("Clear").gameObject.SetActive (true);
                }
            }

            // 스킬 세팅.
            int i = 0;
            foreach(SkillCard card in _skillList) {
                DesignSkill skill = null;
                if (i == 0) {
                    skill = _infoMonster.getDesignSkill(1);
                } else if (i == 1) {
                    skill = _infoMonster.getDesignSkill(2);
                } else if (i == 2) {
                    skill = _infoMonster.getDesignSkill(3);
                } else if (i == 3) {
                    skill = _infoMonster.getDesignSkill(4);
                } else if (i == 4) {
                    skill = _infoMonster.getDesignSkill(5);
                }
                if (skill == null) {
                    card.gameObject.SetActive(false);
                } else {
                    card.gameObject.SetActive(true);
                    card.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
                }
                ++i;
            }

            // The spine card is shown and initialised last, with the victory animation and the
            // name label passed in.
            _InfoCard.gameObject.SetActive(true);
            _InfoCard.Init(monsterDesign._spineFolder, monsterDesign._spineData, ObjectSpine.Animation.victory, name);
            _InfoCard.SetRenderQValue(1);
        }
    }
    public void ShowSpine(bool isShow) {
        _InfoCard.gameObject.SetActive (isShow);
    }
    public MonsterList getMonsterList() {
        return _listScript;
    }

	/// <summary>
	/// Tells the list whether to skip deployed monsters, based on the current _isSell value, then
	/// re-sorts and filters the list and refreshes the right panel. Callers set _isSell before
	/// calling it.
	/// </summary>
	public void ListSwitch() {
        if( _isSell ) {
            _listScript.SetIsDeploySkip(true);
        }
        else
        {
            _listScript.SetIsDeploySkip(false);
        }
		_listScript.onSortAndFilter (MonsterListSort.listFilter.max, false, true);
        UpdateSelectMonster();
	}

    public bool isSell() {
        return _isSell;
    }
	/// <summary>
	/// 메세지 수신 버튼에 따른 메세지 수신 처리
	/// </summary>
	/// <param name="btn">Button.</param>
	public override void Message(UIButton btn) {
		// In sell mode, Close and Exit only return to info mode. The popup itself closes only from
		// info mode.
		if (btn.gameObject.name.Equals ("Close") || btn.gameObject.name.Equals ("Exit")) {
            if ( _isSell ) {
                OnSellBack();
            }
            else {
                PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            }
        }
		else if( btn.gameObject.name.Equals( "SellNow" ) ) {
            // The total price is computed the same way as in initSellList: each monster's sale
            // price goes through CalcIndustryValue, and monsters with no design row are skipped.
            // With nothing selected, a message is shown instead of the confirm popup.
            if(_listScript.GetSelectedDictionary().Count > 0) {
                int price = 0;
                foreach( BaseObject o in _listScript.GetSelectedDictionary().Values.ToList() ) {
                    DesignMonster design = TableManager.Instance.GetMonster( o._designId );
                    if(design == null )
                        continue;

                    price += Global.Instance.GetInventory ().CalcIndustryValue (design._salePrice, DesignIndustry.FunctionType.Monster_Sell);
                }
                PopupBuySell popupwindow = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
                popupwindow.InitPopup(PopupBuySell.eType.monsterSell, price, 204);
            }
            else {
                InstanceMsg.Instance.AddMsg( TableManager.String(52735),InstanceMsg.Position.Center, 1.0f);
            }
        }
        else if( btn.gameObject.name.Equals( "SkillEnchant" ) ) {
            // Skill enchanting needs both the spine card and a selected monster, and returns
            // silently without either.
            if(_InfoCard == null )
                return;

            if( _infoMonster == null )
                return;

            PopupEnchantSkill popupwindow = PopupManager.Instance.Show<PopupEnchantSkill>(PopupManager.PopupType.EnchantSkill, Define.PopupAnimation.Open, true);
            popupwindow.InitPopup( _infoMonster );
        }
		else if( btn.gameObject.name.Equals( "Enchant" ) ) {
			if(_InfoCard == null )
				return;

			if( _infoMonster == null )
				return;

            // When isNextEnchant is false, a top message is shown instead of the enchant popup.
            if(_infoMonster.isNextEnchant())
            {
                PopupEnchant popupwindow = PopupManager.Instance.Show<PopupEnchant>(PopupManager.PopupType.Enchant, Define.PopupAnimation.Open, true);
                popupwindow.InitPopup(_infoMonster);
            }
            else
            {
                InstanceMsg.Instance.AddMsg(53567, InstanceMsg.Position.Top, 1.0f);
            }
		}
		else if( btn.gameObject.name.Equals( "Sell" ) ) {
            // Entering sell mode clears the selection and raises the maximum selection count to
            // _sellCount before changing the card type and re-listing. initSellList then shows an
            // empty row and "0/6". The info panel and the BookInfo, SkillEnchant and Enchant
            // buttons are hidden.
            _btnSell.gameObject.SetActive (false);
            _isSell = true;
            _listScript.UpdateSeletedCardState(false);
            _listScript.GetSelectedDictionary().Clear();
            _listScript.setSelectedCount(_sellCount);
            _listScript.ChangeCardType(BaseCard.CardType.Monster_Inventory_SelectItem_Condition);
            ListSwitch();
            _Info.gameObject.SetActive (false);
            _listSell.gameObject.SetActive (true);
            transform.FindChild("BookInfo").gameObject.SetActive(false);
            transform.FindChild("SkillEnchant").gameObject.SetActive(false);
            transform.FindChild("Enchant").gameObject.SetActive(false);
            initSellList();
        }
        else if( btn.gameObject.name.Equals( "Back" ) ) {
            OnSellBack();
        }
        else if( btn.gameObject.name.Equals( "Clear" ) ) {
			// Removes the selected monster from where it is deployed by sending the dungeon or
			// essence deployment again with this monster's slot cleared.
			if(_infoMonster != null)
			{
				Dungeon dungeon = Global.Instance._GameData._inventory.getMonsterDungeon(_infoMonster._idx);
				if(dungeon != null)
				{
                    // During the dungeon's event time the request is skipped and a message is
                    // shown instead.
                    bool isPopEvent = true;
					if(Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(dungeon._idx))
					{
						DungeonEvent evt = Global.Instance._GameData._inventory._dicDungeonEvent[dungeon._idx];
                        if(evt.isEventTime(true)) {
							InstanceMsg.Instance.AddMsg(TableManager.String(53545), InstanceMsg.Position.Center, 1.0f);
                            isPopEvent = false;
						}
                    }

                    if (isPopEvent == true)
                    {
                        WWWDeployDungeon www = WebConnector.Instance.Add<WWWDeployDungeon>();
                        www._inputParam._dungeonIdx = dungeon._idx;
                        www._inputParam._dungeonId = dungeon._dungeonId;
                        // Each monster slot keeps its value unless it holds this monster, in which
                        // case it becomes 0. For example, slots 101, 205 and 0 with monster 205
                        // are sent as 101, 0 and 0. The character slot is passed through
                        // unchanged.
                        www._inputParam._monSlot1 = (_infoMonster._idx == dungeon._monSlot1) ? 0 : dungeon._monSlot1;
                        www._inputParam._monSlot2 = (_infoMonster._idx == dungeon._monSlot2) ? 0 : dungeon._monSlot2;
                        www._inputParam._monSlot3 = (_infoMonster._idx == dungeon._monSlot3) ? 0 : dungeon._monSlot3;
                        www._inputParam._charSlot1 = dungeon._charSlot1;
                        www._reqButton = btn;
                        www.Req();
                        InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(52741), _infoMonster.getName()),
                            InstanceMsg.Position.Center, 1.0f);
                    }
				} else {
                    // The essence lookup here goes through the monster essence call, as
                    // UpdateSelectMonster does.
                    Essence essence = Global.Instance.GetInventory().getMonsterEssence (_infoMonster._idx); 
					if (essence != null) {
                        DesignEssenceProduction eDesign = essence.GetDesignEssenceProduction();
                        World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(essence._idx);
                        // With no world for the essence, a message box is shown, the list is
                        // reinitialised, the panel is refreshed and no request is sent.
                        if (null == world) {
                            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307);
                            getMonsterList().initList();
                            UpdateSelectMonster();
                            return;
                        }
                        // Set before the request is sent.
                        _isEssenceChange = true;
                        WWWDeployEssence www = WebConnector.Instance.Add<WWWDeployEssence>();
                        www._inputParam._worldIdx = world._idx;
                        www._inputParam._worldId = world._worldId;
                        // True when this monster is in the essence's manager slot. The manager
                        // slot itself is still sent unchanged below.
                        www._inputParam._isManager = essence._owner._manager._mngSlot1 == _infoMonster._idx;
                        // Copies the defenders by position, and stops after five. The entry
                        // holding this monster becomes isMon false with slot 0; every other entry
                        // is copied as it is.
                        int i = 0;
                        foreach (EssenceDefencer defenser in essence._owner._defencer) {
                            // 에센스 리스트의 최대값을 보장한다.
                            if (5 <= i) {
                                break;
                            }
                            if (defenser._isMon && defenser._defSlot == _infoMonster._idx) {
                                www._inputParam._isMon[i] = false;
                                www._inputParam._defSlot[i] = 0L;
                            } else {
                                www._inputParam._isMon[i] = defenser._isMon;
                                www._inputParam._defSlot[i] = defenser._defSlot;
                            }
                            i++;
                        }
                        www._inputParam._mngSlot1 = essence._owner._manager._mngSlot1;
                        www._reqButton = btn;
                        www.Req();
                        InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(52741),
                            TableManager.String(eDesign._name)), InstanceMsg.Position.Center, 1.0f);
                    }
                    else {
                        // When the monster is in neither a dungeon nor an essence, the list is
                        // reinitialised and the panel refreshed, with no request sent.
                        getMonsterList().initList();
                        UpdateSelectMonster();
                    }
				}
			}
		}
        else if( btn.gameObject.name.Equals( "BookInfo" ) ) {
			if(_infoMonster != null) 
			{
				PopupBookMonsterDetail popup = PopupManager.Instance.Show<PopupBookMonsterDetail>(PopupManager.PopupType.BookMonsterDetail, Define.PopupAnimation.Open, true);
				popup.InitPopup( _infoMonster._designId );
			}
        }
        else if( btn.gameObject.name.Equals( "On" ) ) {
            // Passes _infoMonster exactly as it is, which is null when nothing is selected.
            _battleStatToolTip.show( _infoMonster );
        }
	}

    /// <summary>
    /// Rebuilds _sellList and the total price from the list's current selection. Null entries and
    /// entries with no design row are skipped, so the count label can be below the selection size.
    /// The label reads "count/_sellCount", for example "4/6" for four monsters. It then sets up
    /// _sellCount / 3 wrap rows filled by UpdateSellList, and disables scrolling.
    /// </summary>
    public void initSellList() {
        int price = 0;
        _sellList.Clear ();
        foreach( BaseObject o in _listScript.GetSelectedDictionary().Values.ToList() ) {
            if (o == null) {
                continue;
            }
            DesignMonster design = TableManager.Instance.GetMonster( o._designId );
            if(design == null )
                continue;

            price += Global.Instance.GetInventory().CalcIndustryValue (design._salePrice, DesignIndustry.FunctionType.Monster_Sell);

            // An entry that is not a Monster is added as null, and its slot then shows an empty
            // card.
            _sellList.Add (o as Monster);
        }

        _listSell.Find ("TopLabel").Find ("ListCount").Find("Label").GetComponent<UILabel> ().text = string.Format ("{0}/{1}",
            _sellList.Count, _sellCount);
        _listSell.Find ("TopLabel").Find ("Price").Find("Label").GetComponent<UILabel> ().text = string.Format ("{0:N0}", 
            price);

        int createCount = _sellCount / 3;

        UIScrollView scrollView = _listSell.Find ("ScrollView").GetComponent<UIScrollView> ();
        Util.SetupWrapContentItem (scrollView, _listSell.Find("Row").gameObject, createCount, UpdateSellList);
        scrollView.enabled = false;
    }

    /// <summary>
    /// Wrap content can pass a negative realIndex, so Abs turns it into a row number r, and row r
    /// covers list entries 3r to 3r + 2. For example, realIndex -1 gives row 1, which covers
    /// entries 3, 4 and 5. With four monsters listed, entry 3 is shown and entries 4 and 5 get null
    /// cards. Children are renamed to their absolute entry index.
    /// </summary>
    void UpdateSellList(GameObject obj, int wrapIndex, int realIndex) {
        int cur = System.Math.Abs (realIndex);
        int data = cur * 3;
        obj.name = cur.ToString();

        Transform child = null;
        for (int i = 0; i < 3; ++i) {
            child = obj.transform.GetChild(i);
            child.name = System.Convert.ToString (data + i);

            MonsterCard card = child.GetComponent<MonsterCard> ();
            Monster monster = null;
            if ((data + i) < _sellList.Count) {
                monster = _sellList [data + i];
            }
            card.setCard (monster, BaseCard.CardType.Monster_Sell_Selected);
        }
    }

    /// <summary>
    /// Clicking a filled card in the sell row acts on the same monster in the main list. If its idx
    /// is still in the selected dictionary after SelectListFromObjectIdx, it is released. Clicks on
    /// empty cards are ignored.
    /// </summary>
    void SelectSellMonster(UIButton btn)
    {
        MonsterCard card = btn.GetComponent<MonsterCard> ();
        if (null != card && card._data != null)
        {
            _listScript.SelectListFromObjectIdx (card._data._idx);
            if (card._data != null && _listScript.GetSelectedDictionary ().ContainsKey (card._data._idx))
            {
                _listScript.releaseSeletedCard (card._data._idx);
            }
        }
    }

    /// <summary>
    /// Passes the selected monsters to CheckDeleteObject with OnSellConfirm as the callback.
    /// Nothing is sent until that callback reports true.
    /// </summary>
    public void OnSell() {
        CheckDeleteObject.Check (_listScript.GetSelectedDictionary ().Values.ToList(), null, OnSellConfirm);
    }

    public void OnSellConfirm(bool result) {
        if (result) {
            WWWSellMonster www = WebConnector.Instance.Add<WWWSellMonster> ();
            // Sends the selected dictionary's keys, which are the monster idx values used
            // elsewhere in this class.
            www._inputParam._listData.AddRange (_listScript.GetSelectedDictionary ().Keys);
            www.Req ();
        }
    }

    /// <summary>
    /// Enters info mode, and is also the initial setup called from InitPopup. It clears the
    /// selected monster and the selection and sets the maximum selection count to 1 before
    /// restoring the card type. ListSwitch then sees _isSell as false and blanks the right panel.
    /// It also destroys the sell row's children under ScrollView/Col.
    /// </summary>
    public void OnSellBack() {
        _isSell = false;

        _infoMonster = null;
        _listScript.setSelectedCount(1);
        _listScript.UpdateSeletedCardState(false);
        _listScript.GetSelectedDictionary().Clear();
        _listScript.ChangeCardType(BaseCard.CardType.Monster_Inventory_SelectItem);
        ListSwitch();

        NGUITools.DestroyChildren(_listSell.Find ("ScrollView").Find("Col"));

        _Info.gameObject.SetActive (true);
        _listSell.gameObject.SetActive (false);
        _btnSell.gameObject.SetActive (true);
        transform.FindChild("BookInfo").gameObject.SetActive(true);
        transform.FindChild("SkillEnchant").gameObject.SetActive(true);
        transform.FindChild("Enchant").gameObject.SetActive(true);

        // The branch on whether the inventory returns any monster overrides the button states set
        // just above. With none, only NoMonster is shown. Otherwise everything is shown, and
        // Unity's Invoke calls the list component's FirstCardSelect by name after 0.21 seconds.
        if (1 > Global.Instance.GetInventory().getMonsterList(Inventory.MonsterListSort.None, 1, 1, false).Count)
        {
            transform.FindChild("NoMonster").gameObject.SetActive(true);
            transform.FindChild("Prefab_Info").gameObject.SetActive(false);
            transform.FindChild("Sell").gameObject.SetActive(false);
            transform.FindChild("BookInfo").gameObject.SetActive(false);
            transform.FindChild("SkillEnchant").gameObject.SetActive(false);
            transform.FindChild("Enchant").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("NoMonster").gameObject.SetActive(false);
            transform.FindChild("Prefab_Info").gameObject.SetActive(true);
            transform.FindChild("Sell").gameObject.SetActive(true);
            transform.FindChild("BookInfo").gameObject.SetActive(true);
            transform.FindChild("SkillEnchant").gameObject.SetActive(true);
            transform.FindChild("Enchant").gameObject.SetActive(true);
            _listScript.Invoke("FirstCardSelect", 0.21f);
        }
    }

}
