/*
 * Shows the player's item inventory, or a separate clone of it, as a grid of item cards with grade
 * and name sorting, category filters and a button to buy more inventory space. init picks the
 * source list and cell size, runs the base list setup, then builds the sort and filter widget and
 * hands it the list. Every later sort, filter or clone edit goes back through onSortAndFilter,
 * which reloads the items from the inventory, has ItemListSort filter and order them, and rebuilds
 * the grid from the result. In clone mode, item changes go only to _cloneInventory through
 * addCloneItem and delClonetem, and selection release and first-card selection are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemList : ObjectList
{
    protected ItemListSort _SortScript;
    
    /// <summary>
    /// Item indexes left out of the view. They are copied into the sort script on every
    /// onSortAndFilter, so a change here takes effect at the next refresh.
    /// </summary>
    public List<long> _filterIdxList = new List<long>();
    /// <summary>
    /// Must be set before init, because init reads it to decide whether to take a clone of the
    /// inventory. When true, sorting, filtering and the add and remove helpers all work on
    /// _cloneInventory.
    /// </summary>
    public bool _isCloneInventory = false; 
    /// <summary>
    /// Keyed by item index; entries created locally get negative indexes (see addCloneItem).
    /// </summary>
    public Dictionary<long,Item> _cloneInventory = null;
    /// <summary>
    /// When greater than zero, only items of this design id are shown; zero shows every design.
    /// </summary>
    public int _filterItemID = 0;

    public ItemList() : base() { }

    public override void init(BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip = false, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
    {       
        // _viewList has to be filled before base.init and initSort, which read it.
        if (_isCloneInventory)
        {
            _cloneInventory = Global.Instance.GetInventory().getCloneItemInventory();
            _viewList = Global.Instance.GetInventory().getItemList(_cloneInventory);
        }
        else
        {
            _viewList = Global.Instance.GetInventory().getItemList();
        }
        

        // Cell size is set before base.init so the base setup sees it.
        _cellWidth = 105;
        _cellHeight = 105;

        base.init(type, countEachLine, selectedCount, selectDelegate);

        initSort();

        // On the equip and sell selection screens, the inventory extend button is hidden.
        if (type == BaseCard.CardType.Item_EquipIventory_SelectItem || type == BaseCard.CardType.Item_Sell_SelectItem )
            transform.FindChild("TopButton").FindChild("ListCount").FindChild("Extend").gameObject.SetActive(false);

        // Routes clicks on the top button bar to Message, which dispatches by button name.
        SceneDirector.BuildButtonMessage(_TopButtonObj, this, "Message");
    }

    /// <summary>
    /// Instantiates the sort and filter widget under PositionSortSet and fills ItemListSort's
    /// button, sprite and filter arrays by enum index. The child names looked up here must match
    /// the prefab, or Find returns null and the lookups fail.
    /// </summary>
    private void initSort()
    {
        GameObject sortSet = NGUITools.AddChild(_TopButtonObj.transform.Find("PositionSortSet").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemSortSet"));
        sortSet.name = "SortObj";

        UIButton _grade = sortSet.transform.Find("Grade").GetComponent<UIButton>();
        UIButton _name = sortSet.transform.Find("Name").GetComponent<UIButton>();

        UISprite _gradeIcon = sortSet.transform.Find("Grade/Arrow").GetComponent<UISprite>();
        UISprite _nameIcon = sortSet.transform.Find("Name/Arrow").GetComponent<UISprite>();

        _SortScript = sortSet.GetComponent<ItemListSort>();

        GameObject All = sortSet.transform.Find("Filter/All").gameObject;
        GameObject Equip = sortSet.transform.Find("Filter/Equip").gameObject;
        GameObject Ore = sortSet.transform.Find("Filter/Ore").gameObject;
        GameObject Jem = sortSet.transform.Find("Filter/Jem").gameObject;
        GameObject Legacy = sortSet.transform.Find("Filter/Legacy").gameObject;
        GameObject Material = sortSet.transform.Find("Filter/Material").gameObject;
        GameObject Etc = sortSet.transform.Find("Filter/Etc").gameObject;

        _SortScript._SortAscendingBtn[(int)ItemListSort.listSort.grade] = _grade;
        _SortScript._SortAscendingBtn[(int)ItemListSort.listSort.name] = _name;
        _SortScript._SortAscendingSprite[(int)ItemListSort.listSort.grade] = _gradeIcon;
        _SortScript._SortAscendingSprite[(int)ItemListSort.listSort.name] = _nameIcon;
        _SortScript._FilterAscendingObject[(int)ItemListSort.listFilter.All] = All;
        _SortScript._FilterAscendingObject[(int)ItemListSort.listFilter.Equip] = Equip;
        _SortScript._FilterAscendingObject[(int)ItemListSort.listFilter.Ore] = Ore;
        _SortScript._FilterAscendingObject[(int)ItemListSort.listFilter.Jem] = Jem;
        _SortScript._FilterAscendingObject[(int)ItemListSort.listFilter.Legacy] = Legacy;
        _SortScript._FilterAscendingObject[(int)ItemListSort.listFilter.Material] = Material;
        _SortScript._FilterAscendingObject[(int)ItemListSort.listFilter.Etc] = Etc;

        _SortScript._SortList = _viewList;
        // Sort flips the stored direction, so setting true here makes the first grade sort run
        // with true ^ true = false, which is the descending branch of the grade comparison.
        _SortScript._SortAscending[(int)ItemListSort.listSort.grade] = true;
        _SortScript.Sort(ItemListSort.listSort.grade);
        _SortScript.filter(ItemListSort.listFilter.All);

        // listFilter.max keeps the All filter chosen above, and false skips releasing the current
        // selection.
        onSortAndFilter(ItemListSort.listFilter.max, false);
    }

    protected override void loadPrefab()
    {
        _prefabCard = NGUITools.AddChild(gameObject,ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
        _prefabCard.SetActive(false);
    }

    /// <summary>
    /// Rejects a null button, and on the sell selection screen rejects items whose design sale
    /// price is 0; every other card passes.
    /// </summary>
    protected override bool selectValidation(UIButton btn)
    {
        if (null == btn)
            return false;

        BaseCard component = btn.gameObject.GetComponent<BaseCard>();
        if( null != component )
        {
            Item objData = component._data as Item;

            if (null != objData && component.getCardType() == BaseCard.CardType.Item_Sell_SelectItem)
            {
                if (objData.getDesignData()._salePrice == 0)
                    return false;
            }

        }

        return true;
    }

    /// <summary>
    /// Dispatches by the clicked GameObject's name. Sort buttons flip direction on each press, and
    /// filter buttons show a single category. Each branch rebuilds the list, releasing the
    /// selection outside clone mode, and then selects the first card unless in clone mode.
    /// </summary>
    private void Message(UIButton btn)
    {
       if (btn.gameObject.name.Equals("Grade"))    {
            _SortScript.Sort(ItemListSort.listSort.grade);
            onSortAndFilter();

            if (!_isCloneInventory)
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Name"))
        {
            _SortScript.Sort(ItemListSort.listSort.name);
            onSortAndFilter();

            if (!_isCloneInventory)
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("All"))
        {
            _SortScript.filter(ItemListSort.listFilter.All);
            onSortAndFilter();

            if (!_isCloneInventory)
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Equip"))
        {
            _SortScript.filter(ItemListSort.listFilter.Equip);
            onSortAndFilter();

            if (!_isCloneInventory)
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Ore"))
        {
            _SortScript.filter(ItemListSort.listFilter.Ore);
            onSortAndFilter();

            if (!_isCloneInventory)
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Jem"))
        {
            _SortScript.filter(ItemListSort.listFilter.Jem);
            onSortAndFilter();

            if(!_isCloneInventory)
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Legacy"))
        {
            _SortScript.filter(ItemListSort.listFilter.Legacy);
            onSortAndFilter();

            if (!_isCloneInventory)
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Material"))
        {
            _SortScript.filter(ItemListSort.listFilter.Material);
            onSortAndFilter();

            if (!_isCloneInventory)
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Etc"))
        {
            _SortScript.filter(ItemListSort.listFilter.Etc);
            onSortAndFilter();

            if (!_isCloneInventory)
                FirstCardSelect();
        }
        else if (btn.gameObject.name.Equals("Extend"))
        {
            // extendCheck shows its own message box when the cap is reached or cash is short, so
            // nothing more is done here.
            if (extendCheck() == false )
                return;

            // 가격은 상수에서 값을 가져와야한다.
            int extendprice = Convert.ToInt32(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTENDPRICE"));
            PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell,Define.PopupAnimation.Open,true);            
            // The popup gets the same configured price that extendCheck compared against the
            // player's cash.
            popup.InitPopup( PopupBuySell.eType.itemInvenExtend , extendprice , 2 );
        }
    }

    protected override void checkNewMark()
    {
        Global.Instance.GetInventory().checkItemNewMark();
    }

    public override void UpdateInventoryCount()
    {
        // The grid capacity is the larger of the inventory max and the number of items held. For
        // example, with 52 items and a max of 50, all 52 cards are shown while the label reads 52
        // / 50.
        _cardMaxCount = Math.Max((int)Global.Instance._GameData.getItemInventoryMax(), Global.Instance._GameData._inventory.GetItemCount());
        _cardViewMaxCount = Global.Instance._GameData.getItemInventoryMax();

        base.UpdateInventoryCount();
        
        UILabel listCount = _TopButtonObj.transform.Find("ListCount/Label").GetComponent<UILabel>();
        listCount.text = string.Format("{0} / {1}", Global.Instance._GameData._inventory.GetItemCount(), _cardViewMaxCount);
    }

    /// <summary>
    /// Returns false after showing a message when the extension cap is reached or the player can't
    /// pay. The current extension total is _itemStorageMax times ITEMINVENTORY_EXTEND, so 4 × 5 =
    /// 20 against an ITEMINVENTORY_EXTENDMAX of 20 already blocks. int.Parse throws if a config
    /// value is not an integer.
    /// </summary>
    private bool extendCheck()
    {
        int extendTotalCount = Global.Instance._GameData._itemStorageMax * int.Parse(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTEND"));
        int maxCount = int.Parse(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTENDMAX"));

        if ( maxCount <= extendTotalCount)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53514);
            return false;
        }

        int extendprice = Convert.ToInt32(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTENDPRICE"));
        // Regular cash and event cash are pooled for the price check.
        if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < extendprice)
        {
            // Two-button box whose answer arrives in OnNotEnoughCash.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, new MsgBox.PopupMessage(OnNotEnoughCash));

            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Only the Yes button opens the shop on its cash tab; the popup is closed whichever button was
    /// pressed.
    /// </summary>
    public void OnNotEnoughCash(GameObject popupObj, UIButton btn )
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
            SceneDirector.ChangeScene("Shop");
        }
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Adds count of itemData to the clone inventory and does nothing outside clone mode. It first
    /// tries to top up the entry with the same index; if that fails, it inserts a new entry.
    /// </summary>
    public void addCloneItem(Item itemData , int count = 1)
    {
        if (!_isCloneInventory)
            return;

        bool isAdd = false;

        foreach(BaseObject data in _cloneInventory.Values)
        {
            Item item = data as Item;

            if( itemData._idx == item._idx )
            {
                // Merging happens only while the total stays within the design's stack count. For
                // example, with a stack count of 99, 98 already held and count 2, a new entry is
                // created instead.
                if( item.getDesignData()._stackCount >= (item._count + count) )
                {
                    item._count += count;
                    isAdd = true;
                    break;
                }
            }
        }
        
        if (!isAdd)
        {
            Item item = new Item();

            // A new entry keeps the source index when it is nonzero and not yet a key. Otherwise
            // it gets the first unused negative index, for example -3 when -1 and -2 are taken.
            // The search stops at -10000.
            if (itemData._idx != 0 && !_cloneInventory.ContainsKey(itemData._idx))
                item._idx = itemData._idx;
            else
            {
                long createIdx = -1;

                for ( ; createIdx > -10000; createIdx--)
                {
                    if (!_cloneInventory.ContainsKey(createIdx))
                        break;
                }
                
                item._idx = createIdx;
            }

            item._designId = itemData._designId;
            item._count = count;
            item._enchantLevel = itemData._enchantLevel;
            item._magicId = itemData._magicId;
            item._isAttribution = itemData._isAttribution;

            // Dictionary.Add throws if the chosen index is already a key.
            _cloneInventory.Add(item._idx, item);
        }
    }

    /// <summary>
    /// Takes count away from one clone entry: first the entry with the same index, and only if none
    /// matches, the first entry with the same design id. Does nothing outside clone mode.
    /// </summary>
    public void delClonetem(Item itemData, int count = 1)
    {       
        if (!_isCloneInventory)
            return;

        bool isRemove = false;

        // Iterates over a copy of the values, so removing an entry does not break the enumeration.
        foreach (Item data in new List<Item>(_cloneInventory.Values))
        {
            if (itemData._idx == data._idx)
            {
                data._count -= count;

                // An emptied entry is removed, and a negative, locally assigned index on the
                // caller's item is reset to 0, so a later addCloneItem allocates a fresh one.
                // Dropping below zero only logs and leaves the entry in place.
                if (data._count == 0)
                {
                    _cloneInventory.Remove(data._idx);
                    if (itemData._idx < 0)
                        itemData._idx = 0;
                }
                else if (data._count < 0)
                {
                    Log.Normal("err");
                }
                isRemove = true;
                break;
            }
        }

        if (!isRemove)
        {
            // Fallback for items whose index is not in the clone, such as one whose index was
            // reset above. It decrements the first entry with the same design.
            foreach (Item data in new List<Item>(_cloneInventory.Values))
            {
                if (itemData._designId == data._designId)
                {
                    data._count -= count;

                    if (data._count == 0)
                    {
                        _cloneInventory.Remove(data._idx);
                        if (itemData._idx < 0)
                            itemData._idx = 0;
                    }
                    else if (data._count < 0)
                    {
                        Log.Normal("err");
                    }
                    isRemove = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reloads the full item list from the inventory, so filtering always starts from every item.
    /// It then applies type unless type is listFilter.max, filters, sorts and rebuilds the grid
    /// from the result.
    /// </summary>
    public void onSortAndFilter(ItemListSort.listFilter type = ItemListSort.listFilter.max, bool isSelectedRelease = true, bool initPos = true)
    {
        _SortScript._filterIdxList = _filterIdxList;
        _SortScript._filterItemID = _filterItemID;

        if (_isCloneInventory)
            _SortScript._SortList = Global.Instance.GetInventory().getItemList(_cloneInventory);
        else
            _SortScript._SortList = Global.Instance.GetInventory().getItemList();


        if (type != ItemListSort.listFilter.max)
        {
            // Passing true disables the other filter buttons, which locks the view to this
            // category.
            _SortScript.filter(type, true);
        }

        if (!_isCloneInventory && isSelectedRelease)
        {
            // The selection is kept in clone mode or when the caller passes false.
            releaseSeletedCard();
        }

        _SortScript.SortAndFilter();
        _viewList = _SortScript._SortList;

        initList(initPos, false);
    }

    protected override void addComponent(BaseCard card)
    {
    }
}
