/*
 * Holds a set of consume conditions and checks them against the player's gold, cash, currencies
 * and inventory. The conditions are a gold amount, a cash amount and a list of item/count pairs,
 * which subclasses fill in through the protected fields. updateItemCondition then registers the
 * instance in a shared static list, merges duplicate item entries and draws up to six item cards,
 * marking each slot whose requirement is not met. check tests gold, then cash, then every item
 * slot through checkItemSlot, and returns the first shortfall. refreshConsume and
 * refreshMultipleConsume redraw every registered instance and drop destroyed ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 소모 아이템 체크 용도로 상속받을 스크립트.
/// 스크립트로 개별업데이트와 static으로 전체 업데이트 가능
/// 제작 스크립트에서는 제작 가능한지 체크용도로 사용(item_check_condition;0;remove_ing)
/// 제작 스크립트에서는 슬롯체크를 넘어 강제 슬롯 체크도 처리 가능.
/// </summary>
public class CheckConsume : MonoBehaviour
{
    /// <summary>
    /// One required item: its design entry and the count needed for a single craft. checkDuplicate
    /// may add the counts of other entries into _count.
    /// </summary>
    protected class ItemConditionData
    {
        public DesignItem _designItem;
        public long _count;
    }
    /// <summary>
    /// result_Completed means every checked requirement is met. The other values name the kind of
    /// the first shortfall found.
    /// </summary>
    public enum eResult
    {
        result_Completed = 0,
        result_require_Gold,
        result_require_Cash,
        result_require_Item,
        result_Size
    }

    /// <summary>
    /// Every instance that has run updateItemCondition, shared across instances so the static
    /// refresh methods can redraw all of them.
    /// </summary>
    public static List<CheckConsume> _consumeScriptList = new List<CheckConsume>();

    Transform _prefabItemCondition;

    /// <summary>
    /// Zero or less means check applies no gold requirement; the same holds for _cashCondition.
    /// </summary>
    protected long _goldCondition;
    protected int _cashCondition;

    /// <summary>
    /// UI slot i shows element i-1; checkItemSlot and countItemSlot use the same 1-based slot
    /// number to index this list.
    /// </summary>
    protected List<ItemConditionData> _listItemCondition = new List<ItemConditionData>();
    ItemCardDropToolTip _itemDropToolTip;

    /// <summary>
    /// Resets every condition so a subclass can refill them before the next updateItemCondition.
    /// </summary>
    protected virtual void clear()
    {
        _goldCondition = 0;
        _cashCondition = 0;

        _listItemCondition.Clear();
    }
    /// <summary> condition에 따른 UI갱신.</summary>
    protected virtual void updateItemCondition(PopupBase parentPopup, int multipleCount = 1)
    {
        // Registration comes first and adds nothing on repeat calls, so calls made from
        // refreshConsume do not grow the list.
        addCheckConsume(this);

        // refreshConsume passes null, so a tooltip is only made when a popup is given.
        if (null != parentPopup)
        {
            _itemDropToolTip = parentPopup.gameObject.AddComponent<ItemCardDropToolTip>();
            // Adds the popup panel's depth plus 5 to the tooltip's own depth. For example, a
            // tooltip depth of 2 under a panel of depth 10 becomes 17.
            _itemDropToolTip._panelDepth += parentPopup.gameObject.GetComponent<UIPanel>().depth + 5;
        }

        // Merging must come before the slot loop so each design item fills one slot and is
        // compared as a total.
        checkDuplicate();

        // The layout must sit under this object: a child named ItemSet with a UIGrid and slot
        // children named 1 to 6.
        _prefabItemCondition = transform;

        if (null == _prefabItemCondition)
            return;

        Transform itemSet = _prefabItemCondition.Find("ItemSet");
        if (null == itemSet)
            return;

        UIGrid uiGrid = _prefabItemCondition.Find("ItemSet").GetComponent<UIGrid>();

        // Slots use 1-based names. A missing slot is skipped, and a slot without an ItemCard child
        // gets one from the item card prefab.
        for (int i = 1; i <= 6; ++i)
        {
            Transform slot = _prefabItemCondition.Find("ItemSet").Find(i.ToString());
            if (null == slot)
                continue;

            Transform itemCard = slot.transform.Find("ItemCard");
            if (null == itemCard)
            {
                itemCard = NGUITools.AddChild(slot.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard")).transform;
                itemCard.name = "ItemCard";
            }

            ItemCard uiItemCard = itemCard.GetComponent<ItemCard>();

            // Slots past the number of conditions are shown empty.
            if (i > _listItemCondition.Count)
            {
                uiItemCard.setCard(null, BaseCard.CardType.Item_Normal);
            }
            else
            {
                ItemConditionData cd = _listItemCondition[i - 1];

                // Values below 1 are raised to 1. For example, cd._count 3 with multipleCount 4
                // shows 12.
                if ( multipleCount < 1)
                    multipleCount = 1;

                Item item = new Item();
                item._designId = cd._designItem._index;
                item._count = cd._count * multipleCount;
                item._isCondition = true;

                uiItemCard.setCard(item, BaseCard.CardType.Item_Check_Condition, false, _itemDropToolTip);

                // The prohibition mark shows when the need for multipleCount crafts is not met;
                // both branches pass the held count from countItemSlot.
                if (checkItemSlot(i, multipleCount) != eResult.result_Completed)
                {
                    uiItemCard.setProhibition(true, countItemSlot(i));
                }
                else
                {
                    uiItemCard.setProhibition(false, countItemSlot(i));
                }
            }
        }

        // Lays out the grid after the cards have been created or changed.
        uiGrid.Reposition();
    }

    /// <summary>
    /// Folds entries that share a DesignItem into the first of them. For [A:2, B:1, A:3], the first
    /// A's _count becomes 5 in place, and the list ends with one A entry of 5 and one B entry of 1.
    /// </summary>
    private void checkDuplicate()
    {
        if (_listItemCondition.Count < 1)
            return;

        // An entry whose DesignItem is already a key was added into an earlier entry, so it is
        // skipped.
        Dictionary<DesignItem, ItemConditionData> dicCondition = new Dictionary<DesignItem, ItemConditionData>();

        for (int i = 0; i < _listItemCondition.Count; i++)
        {
            ItemConditionData item = _listItemCondition[i];
            if (item == null)
                continue;
            if (dicCondition.ContainsKey(item._designItem))
                continue;

            for (int j = 0; j < _listItemCondition.Count; j++)
            {
                if (i == j)
                    continue;
                if (item._designItem == _listItemCondition[j]._designItem)
                {
                    item._count += _listItemCondition[j]._count;
                }
            }

            dicCondition.Add(item._designItem, item);
        }

        // The list is rebuilt from the dictionary, leaving one entry per distinct DesignItem.
        _listItemCondition.Clear();

        foreach (ItemConditionData item in dicCondition.Values)
        {
            _listItemCondition.Add(item);
        }
    }

    /// <summary>condition이 모두 갖추어졌는가를 체크,강제 슬롯 체크도 가능.</summary>
    public virtual eResult check()
    {
        // The order decides which shortfall is reported: gold first, then cash plus event cash,
        // then slots from 1 upward, all for a single craft.
        if (_goldCondition > 0)
        {
            if (Global.Instance._GameData._gold < _goldCondition)
                return eResult.result_require_Gold;
        }

        if (_cashCondition > 0)
        {
            if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < _cashCondition)
                return eResult.result_require_Cash;
        }


        if ( _listItemCondition.Count > 0 )
        {
            // A slot for gold or cash passes its own result kind through. Any other failure,
            // including a currency shortfall, is reported as result_require_Item.
            for(int i = 1; i <= _listItemCondition.Count; ++i)
            {
                eResult result = checkItemSlot(i);
                if (result == eResult.result_require_Gold || result == eResult.result_require_Cash)
                    return result;
                else if (eResult.result_Completed != result)
                    return eResult.result_require_Item;
            }
        }

        return eResult.result_Completed;
    }
    
    /// <summary>
    /// The need is craftCount times the slot's count; for example, a count of 5 with craftCount 3
    /// needs 15. slot must not exceed the list count, since it indexes _listItemCondition[slot -
    /// 1].
    /// </summary>
    public virtual eResult checkItemSlot(int slot, int craftCount = 1)
    {
        if (slot < 1)
            return eResult.result_require_Item;

        if (craftCount < 1)
            craftCount = 1;

        ItemConditionData cd = _listItemCondition[slot - 1];
        // int times long is computed as long.
        long itemCount = craftCount * cd._count;

        //재화에 만약 item을 추가하었다면 원래 item을 찾는 부분(암호명 SEARCH_ITEM_ID)을 수정 한후
        //그쪽을 참고해서 추가해야한다.
        if (1 == cd._designItem._index)
        {
            // Design index 1 is checked against the gold balance.
            if (Global.Instance._GameData._gold < itemCount)
                return eResult.result_require_Gold;
            return eResult.result_Completed;
        }
        else if (2 == cd._designItem._index)
        {
            // Design index 2 is compared with cash and event cash added together, as in check.
            if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < itemCount)
                return eResult.result_require_Cash;
            return eResult.result_Completed;
        }
        else if (200 < cd._designItem._index && 211 > cd._designItem._index)
        {
            // Indices 201 to 210 map to Currency.eCurrency values 1 to 9 by subtracting 200; for
            // example, 203 reads currency 3.
            if (Global.Instance._GameData._currency.GetCurrency((Currency.eCurrency)(cd._designItem._index - 200)) < itemCount)
                return eResult.result_require_Item;
            return eResult.result_Completed;
        }

        // Sum of _count over the matching inventory items.
        long itemIndex = 0;

        // Each inventory entry is cast with as. Items of design type 1 that
        // checkEquipAttributeState flags are skipped, so they are not counted toward the
        // requirement.
        foreach (BaseObject data in Global.Instance.GetInventory().getItemList())
        {
            //SEARCH_ITEM_ID
            Item item = data as Item;

            if (cd._designItem._index == item._designId)
            {                
                if (1 == item.getDesignData()._type)
                {
                    if (true == checkEquipAttributeState(item) )
                        continue;
                }

                itemIndex += item._count;
            }
        }

        if (itemIndex < itemCount)
            return eResult.result_require_Item;

        return eResult.result_Completed;
    }

    /// <summary>
    /// Flags an item with any enchant level or a magic id. Subclasses can override this to change
    /// which type-1 items checkItemSlot leaves out.
    /// </summary>
    public virtual bool checkEquipAttributeState(Item itemData)
    {
        return (itemData._enchantLevel > 0 || itemData._magicId > 0);
    }

    /// <summary>프로히비션 표시시 보유갯수 표시 필요,따로 함수 구현.</summary>
    public virtual long countItemSlot(int slot)
    { 
        // A slot below 1 gives 0. Otherwise the count comes from GetItemCountNotEnchantMagic for
        // the slot's design index, not from the loop in checkItemSlot.
        if (slot < 1)
            return 0;

        ItemConditionData cd = _listItemCondition[slot - 1];
        long itemList = Global.Instance.GetInventory().GetItemCountNotEnchantMagic(cd._designItem._index);

        return itemList;
    }

    /// <summary>condition조건이 추가될때 callback처럼 사용.</summary>
    public static void addCheckConsume(CheckConsume script)
    {
        // Contains keeps duplicates out. Entries are only removed when a refresh finds them null.
        if (false == _consumeScriptList.Contains(script))
            _consumeScriptList.Add(script);
    }

    /// <summary>refresh되어진 condition을 모두 담은 컨스턴트의 UI갱신.</summary>
    public static void refreshConsume()
    {
        // Iterates over a copy so destroyed entries can be removed during the loop. Unity's
        // overloaded null test is true for destroyed components, and live scripts are redrawn
        // without a popup.
        foreach (CheckConsume script in new List<CheckConsume>(_consumeScriptList))
        {
            if (null != script)
                script.updateItemCondition(null);
            else
                _consumeScriptList.Remove(script);
        }
    }

    public static void refreshMultipleConsume(int multipleCount = 1)
    {
        // Same as refreshConsume, but every card shows and checks counts for multipleCount crafts.
        foreach (CheckConsume script in new List<CheckConsume>(_consumeScriptList))
        {
            if (null != script)
                script.updateItemCondition(null, multipleCount);
            else
                _consumeScriptList.Remove(script);
        }
    }
}
