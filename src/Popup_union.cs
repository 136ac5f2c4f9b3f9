/*
 * Three NGUI popups for unions. PopupUnion lists established unions as cards. PopupUnionMake lists
 * the unions from GetShownUnionList with progress bars and establish buttons. PopupUnionDetail
 * shows one union's condition, effects and level-up costs. PopupUnion's MakeUnion button opens
 * PopupUnionMake, and cards in either list open PopupUnionDetail; InitPopup is called right after
 * PopupManager.Show each time. All three read union state from the UnionManager singleton,
 * currency from Global game data, and design rows and texts from TableManager by union id. Cards
 * are named after their union id, and the click handlers get the id back by parsing that name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup that shows the player's established unions as cards in a scroll grid, along with gold and
/// cash totals. InitPopup must run first, because it resolves the child references and loads the
/// card prefab that UpdateUnionList and AddItem rely on.
/// </summary>
public class PopupUnion : PopupBase {
    private UIScrollView _scrollView;
    private UILabel _countLabel;
    private UILabel _money;
    private UILabel _cash;
    private UIGrid _grid;
    private GameObject _prefabUnionSet;

    /// <summary>
    /// Children are found by fixed hierarchy names. Find returns null for a missing child, so the
    /// chained GetComponent call would then throw. Static labels get their text from TableManager
    /// by numeric id.
    /// </summary>
    public void InitPopup() {
        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        _money = transform.Find("Money").FindChild("Count").GetComponent<UILabel>();
        _cash = transform.Find("Cash").FindChild("Count").GetComponent<UILabel>();
        _prefabUnionSet = ResManager.GetObject("Prefab/Object/", "Prefab_UnionSet");
        _countLabel = transform.Find("UinonCountLabel").GetComponent<UILabel>();
        Transform title = transform.Find("Title");
        UILabel titleLabel = title.FindChild("Label").GetComponent<UILabel>();
        UILabel descLabel = title.FindChild("Desc").GetComponent<UILabel>();
        titleLabel.text = TableManager.String(90201);
        descLabel.text = TableManager.String(90202);
        Transform makeUnion = transform.Find("MakeUnion");
        UILabel makeUnionLabel = makeUnion.FindChild("Label").GetComponent<UILabel>();
        makeUnionLabel.text = TableManager.String(90204);
        UILabel noUnionDesc = transform.Find("NoUnion").FindChild("Desc").GetComponent<UILabel>();
        noUnionDesc.text = TableManager.String(90205);

        // The list is filled before UnionManager.UpdateState is called, so the first render uses
        // the manager's state as it stood when the popup opened.
        UpdateUnionList();
        UnionManager.Instance.UpdateState();
    }

    /// <summary>
    /// Can be called again after InitPopup to refresh the currency labels and the cards. The null
    /// checks guard only the two currency labels; _grid and _countLabel must already be set.
    /// </summary>
    public void UpdateUnionList() {
        if (null != _money) {
            _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        }

        if (null != _cash) {
            // Displayed cash is the sum of regular and event cash, formatted with N0 group
            // separators. For example, 1200 plus 300 shows as 1,500 under an en-US culture.
            _cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
        }

        List<UnionDataParam> unions = UnionManager.Instance.GetEstablishedUnionList();
        Transform make_union = transform.Find("MakeUnion").FindChild("New");
        GameObject no_union = transform.Find("NoUnion").gameObject;
		// The New marker under MakeUnion is shown only when at least one union can currently be
		// established.
		make_union.gameObject.SetActive( UnionManager.Instance.GetCanEstablishUnionList().Count > 0 );
        // The count text is a format string from the table, with the number of established unions
        // as argument {0}.
        _countLabel.text = string.Format(TableManager.String(90203), unions.Count);
        if (unions.Count == 0) {
            no_union.SetActive(true);
        } else {
            no_union.SetActive(false);
            Util.RemoveChild(_grid.transform, true); 
            foreach (UnionDataParam union in unions) {
                // Cards are looked up by child name, which AddItem sets to the union id. A
                // matching card is refreshed in place, and a missing one is created.
                Transform ob = _grid.transform.FindChild("" + union._unionId);
                if (null == ob) {
                    AddItem(union);
                } else {
                    UpdateItem(ob.gameObject, union);
                }
            }
            // Reposition lays out the grid again after cards have been added or changed.
            _grid.Reposition();
        }
    }

    /// <summary>
    /// Builds one card from the prefab under the grid, filling icon, tab, name and level from the
    /// DesignUnion and DesignUnionLevel rows for the union id. Returns null for a null union.
    /// </summary>
    private GameObject AddItem(UnionDataParam union) {
        if (union == null) {
            return null;
        }

        GameObject set = NGUITools.AddChild(_grid.gameObject, _prefabUnionSet);
        UISprite unionMark = set.transform.Find("UnionMark").GetComponent<UISprite>();
        UISprite tab = set.transform.Find("Tab").GetComponent<UISprite>();
        UILabel name = set.transform.Find("Name").GetComponent<UILabel>();
        UILabel lv = set.transform.Find("LV").GetComponent<UILabel>();

        DesignUnion unionTable = TableManager.Instance.GetDesignUnion(union._unionId);
        DesignUnionLevel unionRequire = TableManager.Instance.GetDesignUnionLevel(union._unionId);
        unionMark.atlas = ResManager.GetAtlas(unionTable._folder, unionTable._atlas);
        unionMark.spriteName = unionTable._image;
        tab.atlas = ResManager.GetAtlas(unionTable._folder2, unionTable._atlas2);
        tab.spriteName = unionTable._image2;
        tab.gameObject.SetActive(true);
        name.text = TableManager.String(unionTable._name);
        // Level text is the current level over the number of investment entries; level 2 with five
        // entries shows 2/5.
        lv.text = string.Format("{0}/{1}", union._level, unionRequire._InvestList.Count);
        // The card name carries the union id so that SelectUnionCard can parse it back with
        // int.Parse.
        set.name = "" + union._unionId;

        DesignUnionLevel.DesignInvest have = new DesignUnionLevel.DesignInvest();
        // _InvestList is keyed by level. If there is an entry for the next level, the LevelUp
        // marker is shown when the inventory covers its items. If there is none, the Max marker is
        // shown. For example, level 5 with keys 1 to 5 looks up key 6, finds nothing and shows
        // Max.
        if (unionRequire._InvestList.TryGetValue(union._level + 1, out have)) {
            if (CanUpgrade(have)) {
                Transform levelUp = set.transform.Find("LevelUp");
                levelUp.gameObject.SetActive(true);
            }
        } else {
            Transform max = set.transform.Find("Max");
            max.gameObject.SetActive(true);
        }
        // The handler is given by name as a string, so SelectUnionCard must keep this exact name
        // and its UIButton parameter.
        SceneDirector.BuildButtonMessage(set, this, "SelectUnionCard");
        return set;
    }

    /// <summary>
    /// Refreshes an existing card with the same data as AddItem, but leaves the tab sprite alone.
    /// Unlike AddItem, it sets the LevelUp marker both on and off from CanUpgrade. Returns null if
    /// either argument is null.
    /// </summary>
    private GameObject UpdateItem(GameObject unionItem, UnionDataParam union) {
        if (union == null || null == unionItem) {
            return null;
        }

        UISprite unionMark = unionItem.transform.Find("UnionMark").GetComponent<UISprite>();
        UILabel name = unionItem.transform.Find("Name").GetComponent<UILabel>();
        UILabel lv = unionItem.transform.Find("LV").GetComponent<UILabel>();

        DesignUnion unionTable = TableManager.Instance.GetDesignUnion(union._unionId);
        DesignUnionLevel unionRequire = TableManager.Instance.GetDesignUnionLevel(union._unionId);
        unionMark.atlas = ResManager.GetAtlas(unionTable._folder, unionTable._atlas);
        unionMark.spriteName = unionTable._image;
        name.text = TableManager.String(unionTable._name);
        lv.text = string.Format("{0}/{1}", union._level, unionRequire._InvestList.Count);

        DesignUnionLevel.DesignInvest have = new DesignUnionLevel.DesignInvest();
        if (unionRequire._InvestList.TryGetValue(union._level + 1, out have)) {
            Transform levelUp = unionItem.transform.Find("LevelUp");
            levelUp.gameObject.SetActive(CanUpgrade(have));
        } else {
            Transform max = unionItem.transform.Find("Max");
            max.gameObject.SetActive(true);
        }

        return unionItem;
    }

    /// <summary>
    /// Routes clicks by GameObject name. Close closes this popup, and MakeUnion opens the establish
    /// popup and initialises it at once; other names are ignored.
    /// </summary>
    public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        } else if (btn.gameObject.name.Equals("MakeUnion")) {
            PopupUnionMake popup = PopupManager.Instance.Show<PopupUnionMake>(PopupManager.PopupType.UnionMake, Define.PopupAnimation.Open, true);
            popup.InitPopup(); 
        }
    }

    /// <summary>
    /// Parses the union id from the clicked card's name and opens the detail popup for it. If
    /// UnionManager has no union with that id, nothing opens.
    /// </summary>
    private void SelectUnionCard(UIButton btn) {
        int unionId = int.Parse(btn.transform.name);
        UnionDataParam union = UnionManager.Instance.GetUnion(unionId);
        if (union == null) {
            return;
        }

        PopupUnionDetail popup = PopupManager.Instance.Show<PopupUnionDetail>(PopupManager.PopupType.UnionDetail, Define.PopupAnimation.Open, true);
        popup.InitPopup(union); 
    }

    /// <summary>
    /// True only when every entry of _needItemList (item id to needed count) is held in at least
    /// that amount. Needing 3 of an item while holding 2 returns false at that first shortfall. An
    /// empty requirement list returns true.
    /// </summary>
    private bool CanUpgrade(DesignUnionLevel.DesignInvest invest) {
        foreach (KeyValuePair<int, int> elem in invest._needItemList) {
            long count = Global.Instance.GetInventory().GetItemCount(elem.Key);
            if (count < elem.Value) {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// Detail popup for one union, opened from both list popups. It shows a BeforeMake panel with the
/// establish condition and benefit, or an AfterMake panel with current and next effects, level-up
/// costs and a LevelUp button. When no next level exists, the AfterMake panel switches to a
/// MaxLevel panel.
/// </summary>
public class PopupUnionDetail : PopupBase {
    private UILabel _nameLabel;
    private UILabel _descLabel;
    private UISprite _iconSprite;
    private UILabel _levelLabel;
    private UILabel _nowLevelDescLabel;
    private UILabel _nextLevelDescLabel;
    /// <summary>
    /// Holds the union last passed to UpdateUnionDetail; Message uses its id for the invest
    /// request.
    /// </summary>
    private UnionDataParam _union;
    private CheckConsumeUnionLevelUp _checkConsumeScript;
    private Transform afterMake;
    private Transform beforeMake;

    /// <summary>
    /// Caches the panel labels and the CheckConsumeUnionLevelUp component, sets the static texts,
    /// then renders the union. It must run before UpdateUnionDetail, which depends on these fields.
    /// </summary>
    public void InitPopup(UnionDataParam union) {
        _union = union;
        Transform topInfo = transform.Find("UnionInfo");
        _nameLabel = topInfo.FindChild("Name").GetComponent<UILabel>();
        _descLabel = topInfo.FindChild("Desc").GetComponent<UILabel>();
        _iconSprite = topInfo.FindChild("UnionIcon").GetComponent<UISprite>();

        afterMake = transform.Find("AfterMake");
        beforeMake = transform.Find("BeforeMake");

        _levelLabel = afterMake.FindChild("Level").GetComponent<UILabel>();
        _nowLevelDescLabel = afterMake.FindChild("LevelDesc").FindChild("Now").GetComponent<UILabel>();
        _nextLevelDescLabel = afterMake.FindChild("LevelDesc").FindChild("Next").GetComponent<UILabel>();
        _checkConsumeScript = afterMake.transform.Find("ItemPosition").GetComponent<CheckConsumeUnionLevelUp>();

        UILabel title = transform.FindChild("Title").FindChild("Label").GetComponent<UILabel>();
        title.text = TableManager.String(90301);

        UILabel staticLevelDesc = afterMake.FindChild("LevelDesc").FindChild("StaticLabel").GetComponent<UILabel>();
        staticLevelDesc.text = TableManager.String(90303);
        UILabel staticLastPrice = afterMake.FindChild("ItemPosition").FindChild("StaticLabel").GetComponent<UILabel>();
        staticLastPrice.text = TableManager.String(90304);
        UILabel levelUpLabel = afterMake.FindChild("LevelUp").FindChild("Label").GetComponent<UILabel>();
        levelUpLabel.text = TableManager.String(90305);

        UILabel staticConditionLabel = beforeMake.FindChild("Condition").FindChild("StaticLabel").GetComponent<UILabel>();
        staticConditionLabel.text = TableManager.String(90306);
        UILabel staticBenefitLabel = beforeMake.FindChild("Benefit").FindChild("StaticLabel").GetComponent<UILabel>();
        staticBenefitLabel.text = TableManager.String(90303);

        Transform maxLevel = afterMake.transform.Find("MaxLevel");
        UILabel staticMaxLevel = maxLevel.FindChild("Center_Desc").GetComponent<UILabel>();
        staticMaxLevel.text = TableManager.String(90307);

        UpdateUnionDetail(union);
    }

    /// <summary>
    /// Replaces _union, so later LevelUp clicks act on the union passed here. Which panel is shown
    /// depends on _isEstablished.
    /// </summary>
    public void UpdateUnionDetail(UnionDataParam union) {
        _union = union;

        DesignUnionLevel unionRequire = TableManager.Instance.GetDesignUnionLevel(union._unionId);
        DesignUnion unionTable = TableManager.Instance.GetDesignUnion(union._unionId);
        _iconSprite.atlas = ResManager.GetAtlas(unionTable._folder, unionTable._atlas);
        _iconSprite.spriteName = unionTable._image;
        _nameLabel.text = TableManager.String(unionTable._name);
        _descLabel.text = TableManager.String(unionTable._description);

        if (!union._isEstablished) {
            beforeMake.gameObject.SetActive(true);
            afterMake.gameObject.SetActive(false);

            UILabel conditionLabel = beforeMake.Find("Condition").FindChild("ConditionLabel").GetComponent<UILabel>();
            UILabel benefitLabel = beforeMake.Find("Benefit").FindChild("BenefitLabel").GetComponent<UILabel>();

            conditionLabel.text = UnionManager.Instance.GetConditionDescription(unionTable);
            DesignUnionLevel.DesignInvest invest = unionRequire._InvestList[1];
            // Benefit text is a table format string with the function value at the union's current
            // level as {0}. Search_Time adds the world type name as {1}. Monster_Grade_Catch
            // divides the value by 100 as a decimal, so 250 shows as 2.5.
            if (unionRequire._functionType == DesignUnionLevel.FunctionType.Search_Time) {
                benefitLabel.text = string.Format(TableManager.String(unionRequire._description), UnionManager.GetFunctionValue(unionRequire, union._level, true), GetWorldTypeName(unionRequire._functionCondition));
            } else if (unionRequire._functionType == DesignUnionLevel.FunctionType.Monster_Grade_Catch) {
                benefitLabel.text = string.Format(TableManager.String(unionRequire._description), (UnionManager.GetFunctionValue(unionRequire, union._level, true) / 100.0m));
            } else {
                benefitLabel.text = string.Format(TableManager.String(unionRequire._description), UnionManager.GetFunctionValue(unionRequire, union._level, true));
            }
        } else {
            beforeMake.gameObject.SetActive(false);
            afterMake.gameObject.SetActive(true);

            // Both the shown level and the cap are one less than the stored level and the entry
            // count; stored level 3 with five entries passes 2 and 4 to the format string.
            _levelLabel.text = string.Format(TableManager.String(90302), union._level - 1, unionRequire._InvestList.Count - 1);

            // Indexing _InvestList with the current level throws KeyNotFoundException if that key
            // is absent, so an established union's level must have an entry.
            DesignUnionLevel.DesignInvest invest = unionRequire._InvestList[union._level];
            // If a next-level entry exists, the current and next effects are shown and the consume
            // check is prepared for that level. Otherwise the cost area, the button and the level
            // description are hidden, and only the MaxLevel panel with the current effect is
            // shown.
            if (unionRequire._InvestList.ContainsKey(union._level + 1)) {
                if (unionRequire._functionType == DesignUnionLevel.FunctionType.Search_Time) {
					_nowLevelDescLabel.text = string.Format(TableManager.String(unionRequire._description), UnionManager.GetFunctionValue(unionRequire, union._level, true), GetWorldTypeName(unionRequire._functionCondition));
					_nextLevelDescLabel.text = string.Format(TableManager.String(unionRequire._description), UnionManager.GetFunctionValue(unionRequire, union._level + 1, true), GetWorldTypeName(unionRequire._functionCondition));
				} else if (unionRequire._functionType == DesignUnionLevel.FunctionType.Monster_Grade_Catch) {
                    _nowLevelDescLabel.text = string.Format(TableManager.String(unionRequire._description), (UnionManager.GetFunctionValue(unionRequire, union._level, true) / 100.0m));
                    _nextLevelDescLabel.text = string.Format(TableManager.String(unionRequire._description), (UnionManager.GetFunctionValue(unionRequire, union._level + 1, true) / 100.0m), GetWorldTypeName(unionRequire._functionCondition));
                } else {
                    _nowLevelDescLabel.text = string.Format(TableManager.String(unionRequire._description), UnionManager.GetFunctionValue(unionRequire, union._level, true));
                    _nextLevelDescLabel.text = string.Format(TableManager.String(unionRequire._description), UnionManager.GetFunctionValue(unionRequire, union._level + 1, true));
                }
                // The consume script gets the level table, the target level and this popup;
                // Message later asks it whether the level-up may proceed.
                _checkConsumeScript.init(unionRequire, union._level + 1/*nextLevel*/, this);
            } else {
                afterMake.transform.Find("ItemPosition").gameObject.SetActive(false);
                afterMake.transform.Find("LevelUp").gameObject.SetActive(false);
                afterMake.transform.Find("LevelDesc").gameObject.SetActive(false);
                Transform maxLevel = afterMake.transform.Find("MaxLevel");
                maxLevel.gameObject.SetActive(true);
                UILabel maxLabel = maxLevel.FindChild("Now").GetComponent<UILabel>();
                if (unionRequire._functionType == DesignUnionLevel.FunctionType.Search_Time) {
					maxLabel.text = string.Format(TableManager.String(unionRequire._description), UnionManager.GetFunctionValue(unionRequire, union._level, true), GetWorldTypeName(unionRequire._functionCondition));
				} else if (unionRequire._functionType == DesignUnionLevel.FunctionType.Monster_Grade_Catch) {
                    maxLabel.text = string.Format(TableManager.String(unionRequire._description), (UnionManager.GetFunctionValue(unionRequire, union._level, true) / 100.0m));
                } else {
                    maxLabel.text = string.Format(TableManager.String(unionRequire._description), UnionManager.GetFunctionValue(unionRequire, union._level, true));
                }
            }
        }
    }

    /// <summary>
    /// Routes clicks by button name; any name other than Close and LevelUp is ignored.
    /// </summary>
    public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        } else if (btn.gameObject.name.Equals("LevelUp")) {
            // The investment request is sent only when the consume check reports result_Completed.
            // Otherwise a short centred message is shown and nothing is sent.
            if (_checkConsumeScript.check() != CheckConsume.eResult.result_Completed) {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1f);
				return;
            }
            UnionManager.Instance.ReqInvest(_union._unionId, btn);
        }
    }

    /// <summary>
    /// Looks up the world type row for a group id for the Search_Time texts and returns its name
    /// text. Returns an empty string when the table has no such row.
    /// </summary>
    private string GetWorldTypeName(int groupId) {
        DesignWorldType WorldType = TableManager.Instance.GetWorldType(groupId);
        if (WorldType == null) {
            return string.Empty;

        }
        return TableManager.String(WorldType._name);
    }
}

/// <summary>
/// Popup that lists the unions from GetShownUnionList, each with icon, condition, progress bar, an
/// Info button and an establish button. Cards are rebuilt from scratch on every UpdatePopup.
/// </summary>
public class PopupUnionMake : PopupBase {
    private UIScrollView _scrollView;
    private UILabel _money;
    private UILabel _cash;
    private UIGrid _grid;
    private GameObject _prefabUnionMakeSet;
    private Transform _noMakeUnion;

    /// <summary>
    /// Resolves children and static texts and fills the list. It then clears the game data's
    /// _isEstablishUnion flag and, if the current scene is a WorldScene, calls its CheckNewUnion.
    /// The flag is cleared before that call runs.
    /// </summary>
    public void InitPopup() {

        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        _money = transform.Find("Money").FindChild("Count").GetComponent<UILabel>();
        _cash = transform.Find("Cash").FindChild("Count").GetComponent<UILabel>();
        _prefabUnionMakeSet = ResManager.GetObject("Prefab/Object/", "Prefab_UnionMakeSet");
        _noMakeUnion = transform.Find("NoMakeUnion");

        UILabel noMakeUnionDesc = _noMakeUnion.FindChild("Desc").GetComponent<UILabel>();
        noMakeUnionDesc.text = TableManager.String(90211);

        Transform subTitle = transform.Find("SubTitle");
        UILabel nameLabel = subTitle.FindChild("Name").GetComponent<UILabel>();
        UILabel conditionLabel = subTitle.FindChild("Condition").GetComponent<UILabel>();
        UILabel countLabel = subTitle.FindChild("Count").GetComponent<UILabel>();
        nameLabel.text = TableManager.String(90208);
        conditionLabel.text = TableManager.String(90209);
        countLabel.text = TableManager.String(90210);

        UILabel title = transform.Find("Title").FindChild("Label").GetComponent<UILabel>();
        title.text = TableManager.String(90207);

        UpdatePopup();
        Global.Instance._GameData._isEstablishUnion = false;
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null) {
            worldScene.CheckNewUnion();
        }
    }

    /// <summary>
    /// Builds the grid from GetShownUnionList. With no unions, it shows the NoMakeUnion panel and
    /// returns before Reposition.
    /// </summary>
    public void UpdatePopup() {
        if (null != _money) {
            _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        }

        if (null != _cash) {
            _cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
        }

        Util.RemoveChild(_grid.transform, true);
        List<UnionDataParam> shownUnions = UnionManager.Instance.GetShownUnionList();

        if (shownUnions.Count == 0) {
            _noMakeUnion.gameObject.SetActive(true);
            return;
        }
        foreach (UnionDataParam union in shownUnions) {
            AddItem(union);
        }
        _grid.Reposition();
    }

    /// <summary>
    /// Every card's Info button opens the details. The establish button gets the SelectEstablish
    /// handler only when CanEstablishUnion is true, and otherwise the NotOpen overlay is shown over
    /// it.
    /// </summary>
    private GameObject AddItem(UnionDataParam union) {
        if (union == null) {
            return null;
        }

        GameObject unionGo = NGUITools.AddChild(_grid.gameObject, _prefabUnionMakeSet);

        UIButton makeUnion = unionGo.transform.Find("MakeUnion").GetComponent<UIButton>();
        UIButton info = unionGo.transform.Find("Info").GetComponent<UIButton>();
        UILabel infoLabel = info.transform.FindChild("Label").GetComponent<UILabel>();
        infoLabel.text = TableManager.String(90212);
        UILabel establishLabel = makeUnion.transform.FindChild("Label").GetComponent<UILabel>();
        establishLabel.text = TableManager.String(90213);
        UISprite unionIcon = unionGo.transform.Find("UnionIcon").GetComponent<UISprite>();
        UILabel unionName = unionGo.transform.Find("NameLabel").GetComponent<UILabel>();
        UILabel unionCondition = unionGo.transform.Find("ConditionLabel").GetComponent<UILabel>();
        UISlider unionProgress = unionGo.transform.Find("Progress").GetComponent<UISlider>();
        // The progress bar value comes straight from UnionManager; NGUI slider values run from 0
        // to 1.
        unionProgress.value = UnionManager.Instance.GetUnionProgress(union._unionId);
        UILabel unionProgressLabel = unionGo.transform.Find("ProgressLabel").GetComponent<UILabel>();

        DesignUnion unionTable = TableManager.Instance.GetDesignUnion(union._unionId);
        unionIcon.atlas = ResManager.GetAtlas(unionTable._folder, unionTable._atlas);
        unionIcon.spriteName = unionTable._image;
        unionName.text = TableManager.String(unionTable._name);

        unionCondition.text = UnionManager.Instance.GetConditionDescription(unionTable);

        unionProgressLabel.text = UnionManager.Instance.GetProgressText(union);
        // The card is named by union id because SelectDetailInfo and SelectEstablish parse the id
        // from their button's parent, which is this card.
        unionGo.name = "" + union._unionId;
        SceneDirector.BuildButtonMessage(info.gameObject, this, "SelectDetailInfo");

        bool isReady = UnionManager.Instance.CanEstablishUnion(union);
        if (isReady) {
            SceneDirector.BuildButtonMessage(makeUnion.gameObject, this, "SelectEstablish");
        }
        unionGo.transform.Find("NotOpen").gameObject.SetActive(!isReady);
        UILabel notOpenLabel = unionGo.transform.Find("NotOpen").Find("Label").GetComponent<UILabel>();
        notOpenLabel.text = TableManager.String(90213);

        return unionGo;
    }

    /// <summary>
    /// Only Close is handled here; the card buttons use the string-named handlers set up in
    /// AddItem.
    /// </summary>
    public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }

    /// <summary>
    /// Reaches the card through the Info button's parent, parses its id and opens the detail popup.
    /// If the union is missing, that is logged and nothing opens.
    /// </summary>
    void SelectDetailInfo(UIButton btn) {
        Transform unionTransform = btn.gameObject.transform.parent;
        int unionId = int.Parse(unionTransform.name);
        UnionDataParam union = UnionManager.Instance.GetUnion(unionId);
        if (union == null) {
            Log.Normal("Not Found Union Class");
            return;
        }
        PopupUnionDetail popup = PopupManager.Instance.Show<PopupUnionDetail>(PopupManager.PopupType.UnionDetail, Define.PopupAnimation.Open, true);
        popup.InitPopup(union);  
    }

    /// <summary>
    /// Sends the establish request for the card's union id with no button attached. int.Parse
    /// throws if the parent's name is not a number.
    /// </summary>
    void SelectEstablish(UIButton btn) {
        Transform unionTransform = btn.gameObject.transform.parent;
        int unionId = int.Parse(unionTransform.name);
        UnionManager.Instance.ReqEstablish(unionId, null);      
    }
}
