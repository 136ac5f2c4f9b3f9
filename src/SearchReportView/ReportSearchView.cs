/*
 * Builds the search tab of the search report: a scroll grid holds one hidden row per world, filled
 * from the stored search reports. Each row shows the searching character, the found items and any
 * dungeon, monster or essence card, and tapping one of those cards opens follow-up content. Init
 * picks the row keys from the stored reports when any exist, and otherwise from the inventory's
 * search-complete worlds. Refresh rebuilds the rows from the reports, fills each one through
 * AddReportResultItem and may open the greeting reward popup. The card handlers climb from the
 * tapped button to its row, map the row back to a world with FindWorld, record that world in the
 * data manager's _selectedId, and then open a popup or send a web request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SearchReportView
{
    class ReportSearchView : ReportView
    {
        private GameObject _prefabReportItem;
        private GameObject _prefabCharacterCard;
        private GameObject _prefabItemCard;
        private GameObject _prefabDungeonCard;
        private GameObject _prefabMonsterCard;
        private UIScrollView _scrollView;
        private UIGrid _grid;

        private List<World> _reportWorld;
        /// <summary>
        /// Row objects keyed by world ID. FindWorld searches the values to turn a tapped row back
        /// into a world.
        /// </summary>
        private Dictionary<int, GameObject> _reportObjectList = new Dictionary<int, GameObject>();

        public override void Init(string name, Transform tap, Transform root, PopupBase parentForm)
        {
            base.Init(name, tap, root, parentForm);

            _prefabReportItem = ResManager.GetObject("Prefab/Object/", "Prefab_SearchReportItem");
            _prefabCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
            _prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            _prefabDungeonCard = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");
            _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

            _scrollView = root.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

            _reportWorld = Global.Instance.GetInventory().GetSearchCompleteWorldList();

            // Dictionary.Add throws on a repeated key, so the world IDs from either source must be
            // distinct.
            if ( Global.Instance._searchReportDataManager.Count > 0 )
            {
                var iter = Global.Instance._searchReportDataManager._searchReportDataList;
                foreach( var element in iter )
                {
                    GameObject reportItem = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                    reportItem.name = "World " + element.Key + " Report";
                    // Rows start hidden; AddReportResultItem turns on only those that have a
                    // matching report.
                    reportItem.SetActive(false);

                    _reportObjectList.Add(element.Key, reportItem);
                }
            }
            else
            {
                foreach (World world in _reportWorld)
                {
                    GameObject reportItem = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                    reportItem.name = "World " + world._worldId + " Report";
                    reportItem.SetActive(false);

                    _reportObjectList.Add(world._worldId, reportItem);
                }
            }
        }

        public override void Refresh()
        {
            // With no search reports, the rows from Init stay as built, and the greeting reward
            // check below is skipped as well.
            if (Global.Instance._searchReportDataManager.Count == 0)
                return;

            // The lookup and the grid's children are reset together, so FindWorld and
            // AddReportResultItem only ever see the freshly built rows.
            _reportObjectList.Clear();
            Util.RemoveChild(_grid.transform, true);

            var iter = Global.Instance._searchReportDataManager._searchReportDataList;
            foreach (var element in iter)
            {
                GameObject reportItem = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                reportItem.name = "World " + element.Key + " Report";
                reportItem.SetActive(false);

                _reportObjectList.Add(element.Key, reportItem);
            }

            SearchReportDataManager _searchReportDataManager = Global.Instance._searchReportDataManager;
            var iter2 = _searchReportDataManager._searchReportDataList;
            foreach ( var element in iter2 )
            {
                SearchReportData searchReportData = element.Value;

                GameObject reportItem = AddReportResultItem(searchReportData);
                if (null == reportItem)
                    continue;

                // A non-null result means this world's row was rebuilt, so a world picked earlier
                // through a card handler is set back to 0 here.
                if (_searchReportDataManager._selectedId == element.Key)
                    _searchReportDataManager._selectedId = 0;
            }

            _grid.Reposition();


            List<Item> itemList = _searchReportDataManager.LoadGreetingRewardItem(); // CS_Search : 새롭게 로긴했을때 아이템 가지고 왔는지 확인.
            // The greeting popup opens only when the data manager returns a list; null means there
            // is nothing to show.
            if (null != itemList)
            {
                PopupSearchReportGreeting popupSearchReportGreeting = PopupManager.Instance.Show<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting, Define.PopupAnimation.Open, true);
                popupSearchReportGreeting.InitPopup(itemList);
            }
        }

        public GameObject AddReportResultItem(SearchReportData searchReportData)
        {
            UILabel label = null;
            UISprite sprite = null;


            GameObject reportObj = null;
            ResultExploreWorldParamOutput reportData = searchReportData._output;
            // The row is found by the report's own _output._worldId. A report without a row
            // returns null and leaves nothing visible.
            if (false == _reportObjectList.TryGetValue(reportData._worldId, out reportObj))
                return null;


            DesignWorld worldDesign = TableManager.Instance.GetWorld(reportData._worldId);
            reportObj.SetActive(true);


            label = reportObj.transform.Find("LocationLabel").GetComponent<UILabel>();
            label.text = TableManager.String(worldDesign._name);


            GameObject pos = reportObj.transform.Find("CharacterPosition").gameObject;

            GameObject card = NGUITools.AddChild(pos, _prefabCharacterCard);

            // The character is looked up in the inventory by _charIdx when the row is drawn; it is
            // not taken from the report.
            Character characterData = Global.Instance.GetInventory().GetCharacterData(reportData._charIdx);
            CharacterCard characterCard = card.GetComponent<CharacterCard>();
            characterCard.setCard(characterData, BaseCard.CardType.Character_Search_Result);



            UIGrid itemGrid = reportObj.transform.Find("ItemPosition").Find("Grid").GetComponent<UIGrid>();

            foreach (ItemReportTownPramOutPutData temp in reportData._resultItemList)
            {
                GameObject itemCard = NGUITools.AddChild(itemGrid.gameObject, _prefabItemCard);

                ItemCard card2 = itemCard.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = temp._designId;
                item._count = temp._count;
                item._isCondition = true;
                // Each found item becomes a new Item with _isCondition true; only the design ID,
                // count and rumor flag come from the report.
                item._isRumor = temp._isRumor;

                card2.setCard(item, BaseCard.CardType.Item_Explore);
            }
            itemGrid.Reposition();



            World world = Global.Instance.GetInventory().GetWorld(reportData._worldId);
            // A dungeon card needs both a dungeon on the inventory world and the report's
            // _findDungeon flag; either one alone shows nothing.
            if (world._findDungeonId > 0 && searchReportData._findDungeon)
            {
                pos = reportObj.transform.Find("DungeonPosition").gameObject;
                card = NGUITools.AddChild(pos, _prefabDungeonCard);
                // The string names the SelectDungeonCard handler in this class, so renaming that
                // method means changing this literal too.
                SceneDirector.BuildButtonMessage(card, this, "SelectDungeonCard");

                DesignDungeon design = TableManager.Instance.GetDungeon(world._findDungeonId);
                sprite = card.transform.FindChild("Icon").GetComponent<UISprite>();
                sprite.atlas = ResManager.GetAtlas(design._folder, design._atlas);
                sprite.spriteName = design._image;
                // The icon is kept here before sprite is reused for the grade, so the special FX
                // below can still target it.
                UISprite iconUI = sprite; // For FX Render Q

                sprite = card.transform.FindChild("Grade").GetComponent<UISprite>();
                // Grade 1 hides the grade sprite; any other grade loads its art from the dungeon
                // grade table.
                if (design._dungeonGrade == 1)  // 일반 등급
                    sprite.enabled = false;
                else
                {
                    sprite.enabled = true;

                    DesignDungeonGrade gradeDesign = TableManager.Instance.GetDungeonGrade(design._dungeonGrade);
                    sprite.atlas = ResManager.GetAtlas(gradeDesign._folder, gradeDesign._atlas);
                    sprite.spriteName = gradeDesign._image;
                }

                label = card.transform.FindChild("Name").GetComponent<UILabel>();
                label.text = TableManager.String(design._name);


                card.transform.FindChild("Select").gameObject.SetActive(false);

                // 신규 던전이면 FX
                if (design._type == DesignDungeon.Type.Special)
                {
                    // Special dungeons get an FX object, and all of its TargetRenderQChanger
                    // children are pointed at the icon sprite saved above.
                    GameObject fx = NGUITools.AddChild(card, ResManager.GetObject("FxData/", "Prefab_Special_Dungeon"));

                    var fxRENDER = fx.GetComponentsInChildren<TargetRenderQChanger>();
                    for (int i = 0; i < fxRENDER.Length; ++i)
                        fxRENDER[i].SetTarget(iconUI, 1);
                }
            }

            // The same double condition as the dungeon: a monster on the inventory world and the
            // report's _findMonster flag.
            if (world._findMonsterId > 0 && searchReportData._findMonster)
            {
                pos = reportObj.transform.Find("MonsterPosotion").gameObject;
                card = NGUITools.AddChild(pos, _prefabMonsterCard);
                SceneDirector.BuildButtonMessage(card, this, "SelectMonsterCard");

                DesignMonster design = TableManager.Instance.GetMonster(world._findMonsterId);

                MonsterCard monsterCard = card.GetComponent<MonsterCard>();
                Monster monster = new Monster();
                monster._designId = reportData._data._findMonsterId;
                monster._isCondition = true;
                
                monsterCard.setCard(monster, BaseCard.CardType.Monster_Catch);
                monsterCard.setChildSkipBattle();

                MonsterEventData monsterEvent = null;
                // When the game data holds an event for this world and its event group exists in
                // the table, the card is marked with that event.
                if (Global.Instance._GameData.GetEventMonsterData(world._worldId, out monsterEvent))
                {
                    DesignMonsterEventGroup monsterEventGroup = null;
                    if (TableManager.Instance.GetMonsterEventGroup(monsterEvent._eventId, ref monsterEventGroup) == true)
                    {
                        monsterCard.SetMonsterEvent(monsterEventGroup, true);
                    }
                }
            }

            // Essence output needs the world's essence index, the report's _findEssence flag and a
            // production design for _essenceId.
            if (world._findEssenceIdx > 0 && searchReportData._findEssence)
            {
                DesignEssenceProduction essenceProduction = TableManager.Instance.getEssenceProduction(reportData._essenceId);
                // An essence result takes over the dungeon slot. Its children are removed first,
                // so a dungeon card drawn above for the same world is replaced.
                if (essenceProduction != null)
                {
                    Util.RemoveChild(reportObj.transform.Find("DungeonPosition"), true); // 던전자리에 정령 출력

                    GameObject essenceCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_EssenceCard");
                    pos = reportObj.transform.Find("DungeonPosition").gameObject;
                    card = NGUITools.AddChild(pos, essenceCardPrefab);
                    SceneDirector.BuildButtonMessage(card, this, "SelectEssenceCard");

                    essenceProduction.UpdateIcon(card.transform.Find("Supplier"));
                    label = card.transform.Find("Name").GetComponent<UILabel>();
                    label.text = TableManager.String(essenceProduction._name);
                }
            }


            // Returning the row lets Refresh tell which worlds were drawn.
            return reportObj;
        }

        /// <summary>
        /// Reverse lookup from a row object to its world: a linear scan of _reportObjectList by
        /// reference, then an inventory lookup. Returns null when the row is not in the list or the
        /// inventory has no such world. A key of 0 counts as not found, so a world with ID 0 cannot
        /// be resolved here.
        /// </summary>
        private World FindWorld(GameObject reportObj)
        {
            var iter = _reportObjectList;
            int worldId = 0;
            foreach ( var element in iter )
            {
                if (element.Value == reportObj)
                {
                    worldId = element.Key;
                    break;
                }
            }

            if (worldId == 0)
                return null;

            World world = Global.Instance.GetInventory().GetWorld(worldId);  
            if (null == world) 
                return null;

            return world;
        }   // private World FindWorld(GameObject reportObj)

        private void SelectMonsterCard(UIButton btn)
        {
            // While an expedition is active, message 60484 is shown at the top and the tap does
            // nothing.
            if(Global.Instance._GameData._expeditionInfo._isExpedition)
            {
                InstanceMsg.Instance.AddMsg( 60484, InstanceMsg.Position.Top, 1f );
                return;
            }

            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
                return;

            // Two parents up from the card is the row: card, then the MonsterPosotion slot, then
            // the row, matching how AddReportResultItem placed it.
            World world = FindWorld(btn.transform.parent.parent.gameObject);
            if (null == world) 
                return;

            if (0 == world._findMonsterId)
                return;




            // Recorded before the popup or request, so that Refresh can clear it once this world's
            // row is rebuilt.
            Global.Instance._searchReportDataManager._selectedId = world._worldId;
            DesignMonster design = TableManager.Instance.GetMonster(world._findMonsterId);
            // Any non-zero _isBoss sends a world boss request with the BATTLE type and a loading
            // indicator; other monsters open the find-monster popup for this world.
            if (design._isBoss != 0)
            {
                WWWGetWorldBoss wwwGetWorldBoss = WebConnector.Instance.Add<WWWGetWorldBoss>();
                wwwGetWorldBoss._inputParam._worldIdx = world._idx;
                wwwGetWorldBoss._inputParam._worldId = world._worldId;
                wwwGetWorldBoss._inputParam._reqType = Define.WWWMonsterStateType.BATTLE;
                wwwGetWorldBoss.isCreateIndicator = true;
                wwwGetWorldBoss.Req();
            }
            else
            {
                PopupFindMonster popupFindMonster = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
                popupFindMonster.InitPopup(world, null);    // world 기준으로 특정한 몬스터
            }
        }

        private void SelectDungeonCard(UIButton btn)
        {
            // 공격대 중이면 불가능.
            if (Global.Instance._GameData._expeditionInfo._isExpedition)
            {
                InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1f);
                return;
            }

            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
                return;

            // Card, then the DungeonPosition slot, then the row, as placed by AddReportResultItem.
            World world = FindWorld(btn.transform.parent.parent.gameObject);
            if (null == world)
                return;

            if (0 == world._findDungeonId)   // 던전도 없다면
                return;

            // _selectedId is set even when the dungeon type below matches no branch, and in that
            // case nothing opens.
            Global.Instance._searchReportDataManager._selectedId = world._worldId;
            DesignDungeon dungeonDesign = TableManager.Instance.GetDungeon(world._findDungeonId);

            // Normal and Special dungeons share the occupy popup, and Fortress uses its own.
            if ( dungeonDesign._type == DesignDungeon.Type.Normal || dungeonDesign._type == DesignDungeon.Type.Special)
            {
                PopupDungeonOccupy popupDungeonOccupy = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Open, true);
                popupDungeonOccupy.InitPopup(world._worldId, world._findDungeonId);
            }
            else if(dungeonDesign._type == DesignDungeon.Type.Fortress)
            {
                PopupDungeonFortressOccupy popupDungeonOccupy = PopupManager.Instance.Show<PopupDungeonFortressOccupy>(PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Open, true);
                popupDungeonOccupy.InitPopup(world._worldId, world._findDungeonId);
            }
        }

        private void SelectEssenceCard(UIButton btn) // 정령 카드 선택
        {
            if (Global.Instance._GameData._expeditionInfo._isExpedition)
            {
                InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1f);
                return;
            }

            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
                return;

            // This climbs one level more than the other handlers. The essence card is also placed
            // directly under DungeonPosition, so the row is only reached if the tapped button sits
            // one level below the card root.
            World world = FindWorld(btn.transform.parent.parent.parent.gameObject);
            if (null == world)
                return;

            if (world._findEssenceIdx == 0)
                return;

            Global.Instance._searchReportDataManager._selectedId = world._worldId;

            // The essence is requested by its inventory index in a one-element list, with the
            // popup flag set and the tapped button handed to the request.
            WWWGetEssence wwwGetEssence = WebConnector.Instance.Add<WWWGetEssence>();
            wwwGetEssence._inputParam._idxList.Add(world._findEssenceIdx);
            wwwGetEssence._inputParam._openPopup = true;
            wwwGetEssence._reqButton = btn;
            wwwGetEssence.isCreateIndicator = true;
            wwwGetEssence.Req();
        } // private void SelectEssenceCard(UIButton btn)
    }
}
