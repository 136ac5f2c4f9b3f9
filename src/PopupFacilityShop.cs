/*
 * Runs a facility shop popup with three tabs of buildable facilities, a detail panel for the
 * selected one and a Construct button. InitPopup stores the target slot, binds the currency labels
 * and the consume checker, and opens the Profit tab. UpdateTab toggles the tab art and calls
 * UpdateList, which rebuilds the active tab's grid of cards keyed by facility id in _list and
 * selects the first card. OnSelect moves the highlight and calls UpdateInformation to fill the
 * panel for the current tab. Message routes the buttons, including the card icons wired up in
 * UpdateList, and Construct runs the build checks in order before either sending a build request
 * or handing placement to the town scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PopupFacilityShop : PopupBase
{
    /// <summary>
    /// Current tab; UpdateList, UpdateInformation and Message all branch on it, and UpdateTab is
    /// the method that sets it.
    /// </summary>
    private DesignFacility.BuildType _tab;

    /// <summary>
    /// Maps a facility id to its shop card in the current grid; it is rebuilt on every UpdateList
    /// and used by OnSelect to find the cards to highlight.
    /// </summary>
    private Dictionary<int, GameObject> _list = new Dictionary<int, GameObject>();
    /// <summary>
    /// Target slot, or -1 when none was given; Construct sends a build request only for a real
    /// slot, and otherwise switches the town scene into build selection.
    /// </summary>
    private short _slot = -1;

    /// <summary>
    /// Format templates are captured from the designer text of the first label that uses them, then
    /// reused, because each label's text is overwritten with the formatted value.
    /// </summary>
    private string _costFormat = string.Empty;
    private string _profitFormat = string.Empty;

    /// <summary>
    /// Checker in the special panel's cost area; UpdateInformation initializes it for the selected
    /// design and Message calls its check before a special build.
    /// </summary>
    private CheckConsumeFacilityShop _checkConsume = null;

    private UILabel _moneyLabel = null;
    private UILabel _cashLabel = null;

    /// <summary>
    /// Id of the highlighted facility; it stays 0 until the first selection.
    /// </summary>
    private int _selectedId = 0;

    public PopupFacilityShop()
    {

    }

    public void InitPopup(short slot = -1)
    {
        _slot = slot;

        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();

        // The currency labels must be bound above before this call fills them.
        UpdateMoneyInfo();

        _checkConsume = transform.Find("SpecialFacilityInfo").Find("Cost").Find("ConsumeCondition").GetComponent<CheckConsumeFacilityShop>();

        UpdateTab(DesignFacility.BuildType.Profit);
    }

    public void UpdateMoneyInfo()
    {
        _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        // Cash shows paid and event cash summed; the N0 format adds thousands separators and drops
        // decimals.
        _cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }

    public void UpdateTab(DesignFacility.BuildType tab)
    {
        _tab = tab;

        // Each tab has On and Off children, and exactly one of each pair is active, matching _tab.
        transform.FindChild("TabNormal").FindChild("On").gameObject.SetActive(_tab == DesignFacility.BuildType.Profit);
        transform.FindChild("TabNormal").FindChild("Off").gameObject.SetActive(!(_tab == DesignFacility.BuildType.Profit));

        transform.FindChild("TabSpecial").FindChild("On").gameObject.SetActive(_tab == DesignFacility.BuildType.Special);
        transform.FindChild("TabSpecial").FindChild("Off").gameObject.SetActive(!(_tab == DesignFacility.BuildType.Special));

        transform.FindChild("TabEtc").FindChild("On").gameObject.SetActive(_tab == DesignFacility.BuildType.Etc);
        transform.FindChild("TabEtc").FindChild("Off").gameObject.SetActive(!(_tab == DesignFacility.BuildType.Etc));


        UpdateList();
    }

    public void UpdateList()
    {
        UIScrollView scrollView = null;
        UIGrid grid = null;

        Transform NormalList = transform.FindChild("NormalList");
        Transform SpecialList = transform.FindChild("SpecialList");
        Transform EtcList = transform.FindChild("EtcList");

        if (_tab == DesignFacility.BuildType.Profit)
        {
            // Picks the scroll view under the list object that belongs to the current tab; the
            // grid inside it receives the cards.
            scrollView = NormalList.FindChild("ScrollView").GetComponent<UIScrollView>();
        }
        else if (_tab == DesignFacility.BuildType.Special)
        {
            scrollView = SpecialList.FindChild("ScrollView").GetComponent<UIScrollView>();
        }
        else if (_tab == DesignFacility.BuildType.Etc)
        {
            scrollView = EtcList.FindChild("ScrollView").GetComponent<UIScrollView>();
        }

        grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();

        Util.RemoveChild(grid.transform, true);

        // _list is cleared together with the grid rebuild, so it holds only the cards of the
        // current tab.
        _list.Clear();

        Dictionary<int, DesignFacility> list = TableManager.Instance.GetFacilityList(_tab);

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityShopCard");
        GameObject facilityCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityCard");
        foreach (var item in list)
        {
            // EventRoot designs get no card in any tab.
            if (item.Value._buildType == DesignFacility.BuildType.EventRoot)
            {
                continue;
            }
            GameObject obj = NGUITools.AddChild(grid.gameObject, prefab);
            // Cards are named by facility id; OnFirstSelect and Message parse these names back
            // into ids, so the names must stay numeric.
            _list.Add(item.Key, obj);
            obj.name = item.Key.ToString();

            #region 시설 제한
            // Shows the built count against the per-facility cap, tagged red once the count
            // reaches the maximum: 2 built of 2 allowed is red, 1 of 2 is not.
            int count = Global.Instance.GetInventory().GetTownCount(item.Value._index);
            int max = item.Value._canMaxBuild;

            string str = string.Format(TableManager.String(65513), count, max);
            UILabel label = obj.transform.FindChild("Count").GetComponent<UILabel>();
            label.text = string.Format("[{0}]{1}[-]", count < max ? "13AE06FF" : "FF0000FF", str);
            #endregion

            #region 건설 비용
            label = obj.transform.FindChild("Cost").GetComponent<UILabel>();

            // The cost template comes from the first card's Cost label; the detail panels share
            // the same _costFormat, so they are formatted with this template as well.
            if(string.IsNullOrEmpty(_costFormat))
                _costFormat = label.text;

            int money = 0;
            // The price entry keyed 1 in _buildItemPrice is displayed here and compared with gold
            // in Message; a missing entry shows 0.
            item.Value._buildItemPrice.TryGetValue(1, out money);
            label.text = string.Format(_costFormat, money);
            #endregion

            #region 이미지 및 이름
            Transform IconPosition = obj.transform.FindChild("IconPosition");
            GameObject facilityCardObj = NGUITools.AddChild(IconPosition.gameObject, facilityCardPrefab);
            facilityCardObj.name = "Icon";
            UISprite icon = facilityCardObj.transform.FindChild("Icon").GetComponent<UISprite>();
            icon.atlas = ResManager.GetAtlas(item.Value._folder, item.Value._atlas);
            icon.spriteName = item.Value._image;
            label = facilityCardObj.transform.FindChild("Name").GetComponent<UILabel>();
            label.text = TableManager.String(item.Value._name);

            // The facility card's collider is given a fixed centre and size here, which sets the
            // area its UIButton reacts to.
            BoxCollider bc = facilityCardObj.transform.GetComponent<BoxCollider>();
            bc.center = new Vector3(0, -33, -10);
            bc.size = new Vector3(200, 285, 0);
            #endregion

            #region 기존 누르는방식에서 버튼 변경 --
            UIButton uiButton = facilityCardObj.GetComponent<UIButton>();

            if (null != uiButton)
            {
                // Clicks are routed to Message with the button as argument; Message recognizes
                // them because the button's parent is IconPosition, and it reads the facility id
                // from the grandparent, the card named above.
                EventDelegate del = new EventDelegate();
                del.Set(this, "Message");
                del.parameters[0] = Util.MakeParameter(uiButton, typeof(UIButton));
                uiButton.onClick.Add(del);
            }
            #endregion

            // diable marks a card whose required town grade is above the current town's grade; it
            // only toggles the card's Diable overlay and does not block selection.
            bool diable = false;

            //시설 건설 조건 레벨
            if (!diable && 0 < item.Value._needTownGrade)
            {
                // The current town's design row comes from GetTownState(true)._townId;
                // _needTownGrade is itself a town id whose _grade is compared against it.
                DesignTown TownNow = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);
                DesignTown tableCond = TableManager.Instance.GetTown(item.Value._needTownGrade);

                if (TownNow._grade < tableCond._grade)
                {
                    diable = true;
                }
            }

            obj.transform.FindChild("Diable").gameObject.SetActive(diable);


            //특수시설이면 On, Off 표시 추가
            if (_tab == DesignFacility.BuildType.Special)
            {
                // Special cards also show an on or off label from the static
                // PopupTownStatInfo._town, so that must be populated before this tab is opened.
                label = obj.transform.Find("SpecialFacilityOnOffLabel").Find("Label").GetComponent<UILabel>();
                label.transform.parent.gameObject.SetActive(true);
                label.text = PopupTownStatInfo._town.IsActiveFacilitySpecial(item.Value) ? TableManager.String(65523) : TableManager.String(65524);
            }
        }

        grid.enabled = true;
        // With fewer than 11 cards scrolling is switched off; 11 or more enable the scroll view.
        if (_list.Count < 11)
        {
            scrollView.enabled = false;
        }
        else
        {
            scrollView.enabled = true;
        }

        // Only the list object of the active tab stays visible.
        NormalList.gameObject.SetActive(_tab == DesignFacility.BuildType.Profit);
        SpecialList.gameObject.SetActive(_tab == DesignFacility.BuildType.Special);
        EtcList.gameObject.SetActive(_tab == DesignFacility.BuildType.Etc);

        // Every rebuild resets the selection to the first card, or does nothing when the tab is
        // empty.
        OnFirstSelect();
    }

    public void OnSelect(int index)
    {
        // Ids without a card in the current grid are ignored, so a stale id leaves the selection
        // unchanged.
        if (!_list.ContainsKey(index))
        {
            return;
        }

        GameObject obj = null;
        // Turns off the previous highlight if that card is still in _list, then lights up the new
        // one.
        if (_list.TryGetValue(_selectedId, out obj))
        {
            obj.transform.FindChild("Select").gameObject.SetActive(false);
        }

        _selectedId = index;

        if (_list.TryGetValue(_selectedId, out obj))
        {
            obj.transform.FindChild("Select").gameObject.SetActive(true);
        }

        UpdateInformation();
    }

    public void OnFirstSelect()
    {
        if (_list.Count < 1)
        {
            return;
        }

        // Takes the first card in the dictionary's enumeration order and parses its name, which
        // UpdateList set to the facility id.
        int id = int.Parse(_list.Values.ToList<GameObject>()[0].name);
        OnSelect(id);
    }

    public void UpdateInformation()
    {
        DesignFacility data = TableManager.Instance.GetFacility(_selectedId);
        if (data == null)
        {
            return;
        }

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        ItemCard rewardItemCard = null;

        Transform FacilityInfo = transform.FindChild("FacilityInfo");
        Transform SpecialFacilityInfo = transform.FindChild("SpecialFacilityInfo");
        Transform EtcFacilityInfo = transform.FindChild("EtcFacilityInfo");

        // Only the panel matching _tab is shown, and only that panel is filled below.
        FacilityInfo.gameObject.SetActive(_tab == DesignFacility.BuildType.Profit);
        SpecialFacilityInfo.gameObject.SetActive(_tab == DesignFacility.BuildType.Special);
        EtcFacilityInfo.gameObject.SetActive(_tab == DesignFacility.BuildType.Etc);


        #region 시설 건설 조건
        // condition collects requirement lines separated by newlines; any requirement that is not
        // met is wrapped in a red colour tag.
        string condition = string.Empty;

        //시설 갯수제한
        int count = Global.Instance.GetInventory().GetTownCount(data._index);
        int max = data._canMaxBuild;
        string str = string.Format(TableManager.String(65508), count, max);

        if (false == string.IsNullOrEmpty(condition))
        {
            condition = string.Format("{0}\n", condition);
        }
        // The cap line turns red once the count has reached the maximum, matching the list card.
        if (count < max)
        {
            condition = string.Format("{0}{1}: {2}", condition, TableManager.String(65507), str);
        }
        else
        {
            condition = string.Format("{0}{1}: [FF0000FF]{2}[-]", condition, TableManager.String(65507), str);
        }

        //시설 건설 조건 레벨
        if (0 < data._needTownGrade)
        {
            // The town-grade line names the required town and turns red when the current town's
            // grade is below it.
            DesignTown TownNow = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);
            DesignTown tableCond = TableManager.Instance.GetTown(data._needTownGrade);

            if (false == string.IsNullOrEmpty(condition))
            {
                condition = string.Format("{0}\n", condition);
            }

            if (TownNow._grade >= tableCond._grade)
            {
                condition = string.Format("{0}{1}: {2}", condition, TableManager.String(65509), TableManager.String(tableCond._name));
            }
            else
            {
                condition = string.Format("{0}{1}: [FF0000FF]{2}[-]", condition, TableManager.String(65509), TableManager.String(tableCond._name));
            }
        }

        //시설 건설 조건. 직업
        if (0 < data._needIndustry)
        {
            // The industry line counts as met only when the inventory has that industry and it is
            // enabled; a missing entry shows red.
            Industry industry = Global.Instance.GetInventory().GetIndustry(data._needIndustry);
            DesignIndustry tableName = TableManager.Instance.getIndustry(data._needIndustry);
            if (false == string.IsNullOrEmpty(condition))
            {
                condition = string.Format("{0}\n", condition);
            }
            if (null != industry && industry._isEnable)
            {
                condition = string.Format("{0}{1}: {2}", condition, TableManager.String(65511), TableManager.String(tableName._name));
            }
            else
            {
                condition = string.Format("{0}{1}: [FF0000FF]{2}[-]", condition, TableManager.String(65511), TableManager.String(tableName._name));
            }
        }
        #endregion

        if (_tab == DesignFacility.BuildType.Profit)
        {
            #region 시설 설명
            UILabel desc = FacilityInfo.Find("Name").Find("Label").GetComponent<UILabel>();
            desc.text = TableManager.String(data._name);

            desc = FacilityInfo.Find("FacilityDesc").GetComponent<UILabel>();
            desc.text = TableManager.String(data._description);
            #endregion

            #region 시설 건설 비용
            desc = FacilityInfo.Find("Cost").Find("Cost").GetComponent<UILabel>();

            if (string.IsNullOrEmpty(_costFormat))
                _costFormat = desc.text;

            int money = 0;
            data._buildItemPrice.TryGetValue(1, out money);
            desc.text = string.Format(_costFormat, money);
            #endregion

            #region 시설 생산량
            // Profit is _getMoney divided in double by the REPORT_GOLDBALANCE config value, so 250
            // over 100 shows 2.5 through the captured template; the config value must parse as an
            // integer or int.Parse throws.
            desc = FacilityInfo.Find("Profit").Find("Profit").GetComponent<UILabel>();

            if (string.IsNullOrEmpty(_profitFormat))
                _profitFormat = desc.text;

            //리포트 기준에 맞춰서 계산해서 보여주기
            desc.text = string.Format(_profitFormat, (double)data._getMoney / int.Parse(TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE")));
            #endregion

            #region 시설 건설 조건
            desc = FacilityInfo.FindChild("Condition").FindChild("Condition").GetComponent<UILabel>();
            desc.text = condition;
            #endregion
        }
        else if (_tab == DesignFacility.BuildType.Special)
        {
            #region 이름
            UILabel label = SpecialFacilityInfo.Find("Name").Find("Label").GetComponent<UILabel>();
            label.text = TableManager.String(data._name);
            #endregion


            #region 효과
            Transform rewardEffect = SpecialFacilityInfo.Find("RewardEffectFacility");
            Transform rewardItem = SpecialFacilityInfo.Find("RewardItemFacility");

            
            // Same reward split as in PopupFacilityInfoSpecial: a turn count of 0 shows the level
            // 1 skill effect, and a positive one shows the turn label and reward item card.
            rewardEffect.gameObject.SetActive(data._rewardTurn == 0 ? true : false);
            rewardItem.gameObject.SetActive(data._rewardTurn > 0 ? true : false);

            if (data._rewardTurn == 0)
            {
                label = rewardEffect.Find("Label").GetComponent<UILabel>();
                DesignSkill lv1Skill = TableManager.Instance.GetLevel1Skill(data._skillId);
                if (lv1Skill != null)
                {
                    label.text = lv1Skill.getFunctionDescription();
                }
            }
            else
            {
                label = rewardItem.Find("TurnLabel").GetComponent<UILabel>();
                label.text = string.Format(TableManager.String(51105), data._rewardTurn);

                Transform itemCardPosition = rewardItem.Find("ItemCardPosition");

                Util.RemoveChild(itemCardPosition, true);


                Item item = new Item();
                item._designId = data._rewardItemType;
                item._count = data._rewardItemValue;
                item._isCondition = true;


                rewardItemCard = NGUITools.AddChild(itemCardPosition.gameObject, prefab).GetComponent<ItemCard>();
                rewardItemCard.setCard(item, BaseCard.CardType.Item_Normal);
            }
            #endregion


            #region 여행자
            //방문여행자 연출 조건
            label = SpecialFacilityInfo.Find("VisitorCondition").Find("VisiorCoditionLabel").GetComponent<UILabel>();

            string strvisitor = string.Empty;
            string strvisitorone = string.Empty;
            int demend = 0;
            PopupTownStatInfo.Adventurer adventurer = null;
            DesignAdventurer data2 = null;
            // Builds one line per required adventurer in the form name: demand/required, joined by
            // newlines; demand is 0 when the town has no entry for that adventurer.
            foreach (KeyValuePair<int, int> data3 in data._needAdventurer)
            {
                demend = 0;
                data2 = TableManager.Instance.GetAdventurer(data3.Key);
                if (PopupTownStatInfo._town._adventurer.TryGetValue(data3.Key, out adventurer))
                {
                    demend = adventurer._demand;
                }

                strvisitorone =
                string.Format(
                "{0}: {1}/{2}",
                TableManager.String(data2._name),
                demend,
                data3.Value
                );

                if (strvisitor.Length > 0)
                {
                    strvisitor = string.Format("{0}\n{1}",
                                                strvisitor,
                                                strvisitorone);
                }
                else
                {
                    strvisitor = strvisitorone;
                }
            }
            label.text = strvisitor;
            #endregion


            //시설 건설 조건
            label = SpecialFacilityInfo.Find("Condition").Find("Condition").GetComponent<UILabel>();
            label.text = condition;

            // The consume checker receives this design and popup, so the check() call in Message
            // judges the currently selected facility.
            _checkConsume.init(data, this);
        }
        else if (_tab == DesignFacility.BuildType.Etc)
        {
            #region 시설 설명
            UILabel desc = EtcFacilityInfo.Find("Name").Find("Label").GetComponent<UILabel>();
            desc.text = TableManager.String(data._name);

            desc = EtcFacilityInfo.Find("FacilityDesc").GetComponent<UILabel>();
            desc.text = TableManager.String(data._description);
            #endregion

            #region 시설 건설 비용
            desc = EtcFacilityInfo.Find("Cost").Find("Cost").GetComponent<UILabel>();

            if (string.IsNullOrEmpty(_costFormat))
                _costFormat = desc.text;

            int money = 0;
            data._buildItemPrice.TryGetValue(1, out money);
            desc.text = string.Format(_costFormat, money);
            #endregion

            #region 시설 건설 조건
            desc = EtcFacilityInfo.FindChild("Condition").FindChild("Condition").GetComponent<UILabel>();
            desc.text = condition;
            #endregion
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Construct"))
        {
            //마을 레벨 체크
            DesignTown town = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);
            // Construct runs its checks in this order and stops at the first failure with a top
            // message: total facilities against the town's _maxFacility, missing design,
            // per-facility cap, town grade, industry, then cost.
            int totalcount = Global.Instance.GetInventory().GetTownCount();
            if (totalcount >= town._maxFacility)
            {
                InstanceMsg.Instance.AddMsg(53623, InstanceMsg.Position.Top, 1f);
                return;
            }



            DesignFacility data = TableManager.Instance.GetFacility(_selectedId);
            if (data == null)
            {
                InstanceMsg.Instance.AddMsg(53552, InstanceMsg.Position.Top, 1f);
                return;
            }


            // 건설갯수제한이 넘었는지
            int count = Global.Instance.GetInventory().GetTownCount(data._index);
            int max = data._canMaxBuild;
            if (max <= count)
            {
                InstanceMsg.Instance.AddMsg(53548, InstanceMsg.Position.Top, 1f);
                return;
            }



            //건설 조건. 레벨
            if (0 < data._needTownGrade)
            {
                // Compares against the current town design fetched above, the same grade test that
                // UpdateInformation shows in red.
                DesignTown needtown = TableManager.Instance.GetTown(data._needTownGrade);
                //마을 레벨<시설건설준비중인 레벨
                if (town._grade < needtown._grade)
                {
                    InstanceMsg.Instance.AddMsg(53549, InstanceMsg.Position.Top, 1f);
                    return;
                }
            }



            //건설 조건. 직업
            if (0 < data._needIndustry)
            {
                Industry industry = Global.Instance.GetInventory().GetIndustry(data._needIndustry);
                //null 이거나 직업목록에서 없으면
                if (industry == null || industry._isEnable == false)
                {
                    InstanceMsg.Instance.AddMsg(53550, InstanceMsg.Position.Top, 1f);
                    return;
                }

            }


            //특수시설일경우 건설 조건체크가 하나 더있음.
            if (_tab == DesignFacility.BuildType.Special)
            {
                // Special facilities are judged by _checkConsume instead of the gold price, while
                // the other tabs only compare the key-1 price with gold.
                CheckConsume.eResult result = _checkConsume.check();
                if(result != CheckConsume.eResult.result_Completed)
                {
                    InstanceMsg.Instance.AddMsg(53690, InstanceMsg.Position.Top, 1f);
                    return;
                }
            }
            else
            {
                int money = 0;
                data._buildItemPrice.TryGetValue(1, out money);
                if (money > Global.Instance._GameData._gold)
                {
                    InstanceMsg.Instance.AddMsg(53551, InstanceMsg.Position.Top, 1f);
                    return;
                }
            }


            // With a slot, a level 1 build request with idx 0 is sent for that slot and facility;
            // without one, the current scene, when it is a TownScene, enters build selection with
            // the chosen id.
            if (_slot != -1)
            {
                WWWBuildFacility www = WebConnector.Instance.Add<WWWBuildFacility>();
                www._inputParam._data._idx = 0;
                www._inputParam._data._slot = _slot;
                www._inputParam._data._facilityId = _selectedId;
                www._inputParam._data._level = 1;
                www.Req();
            }
            else
            {
                TownScene scene = SceneDirector.GetCurScene() as TownScene;
                if (scene != null)
                {
                    scene.SetSelectMode(TownScene.SelectMode.BuildSelect, _selectedId);
                }
            }

            // The popup closes after either path, including when the current scene is not a
            // TownScene.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.transform.parent.name.Equals("IconPosition"))
        {
            // The grandparent is the shop card, whose name is the facility id set in UpdateList.
            int index = int.Parse(btn.transform.parent.parent.name);

            OnSelect(index);
        }
        else if (btn.transform.parent.name.Equals("TabNormal"))
        {
            // Tab buttons are recognized by their parent object's name, and each one rebuilds the
            // list for its tab.
            UpdateTab(DesignFacility.BuildType.Profit);
        }
        else if (btn.transform.parent.name.Equals("TabSpecial"))
        {
            UpdateTab(DesignFacility.BuildType.Special);
        }
        else if (btn.transform.parent.name.Equals("TabEtc"))
        {
            UpdateTab(DesignFacility.BuildType.Etc);
        }
    }
}
