/*
 * Filters and orders a list of items for ItemList, and keeps the sort buttons, direction arrows
 * and filter toggles in step with the chosen mode. ItemList fills the UI arrays and _SortList,
 * then calls Sort or filter and SortAndFilter. SortAndFilter replaces _SortList with the filtered,
 * sorted copy, so the caller must reload _SortList before each pass or the filters narrow an
 * already filtered list. Each sort mode keeps its own direction, indexed by listSort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemListSort : MonoBehaviour
{
    /// <summary>
    /// These arrays are indexed by listSort or listFilter values, so their sizes must equal each
    /// enum's max.
    /// </summary>
    public UIButton[] _SortAscendingBtn = new UIButton[2];
    public UISprite[] _SortAscendingSprite = new UISprite[2];
    public GameObject[] _FilterAscendingObject = new GameObject[7];

    public enum listSort : int { grade = 0, name, max };
    public enum listFilter : int { All = 0, Equip, Ore, Jem, Legacy, Material, Etc, max};

    public listSort _Sort;
    public listFilter _Filter;
    public List<BaseObject> _SortList;

    /// <summary>
    /// Direction per sort mode; true selects the ascending comparison for grade or name.
    /// </summary>
    public bool[] _SortAscending = new bool[2];
    public bool[] _FilterAscendingBool = new bool[7];

    public List<long> _filterIdxList = new List<long>();
    public int _filterItemID = 0;

    public void changeUI()
    {
        for (listSort loop = listSort.grade; loop < listSort.max; loop++)
        {
            // The arrow shows tri-up for ascending; the active sort button is drawn yellow and the
            // other gray.
            _SortAscendingSprite[(int)loop].spriteName = (_SortAscending[(int)loop] == true) ? "tri-up" : "tri";

            if(_Sort == loop)
            {
                _SortAscendingBtn[(int)loop].normalSprite = "subbt01-yellow";
                _SortAscendingBtn[(int)loop].hoverSprite = "subbt01-yellow";
                _SortAscendingBtn[(int)loop].pressedSprite = "subbt01-yellow";
            }
            else
            {
                _SortAscendingBtn[(int)loop].normalSprite = "subbt01-gray";
                _SortAscendingBtn[(int)loop].hoverSprite = "subbt01-gray";
                _SortAscendingBtn[(int)loop].pressedSprite = "subbt01-gray";
            }
        }
    }

    public void Sort(listSort mode)
    {
        _Sort = mode;
        // Flips the chosen mode's direction on every call, so pressing the same button twice
        // restores the order. Switching to the other mode also flips that mode's stored direction.
        _SortAscending[(int)_Sort] ^= true;

        SortAndFilter();
        changeUI();
    }

    public void SortAndFilter()
    {
        List<BaseObject> sortList = new List<BaseObject>();

        // With a category filter, an item is kept when its design _type equals the index of an
        // active flag, so Equip through Etc (1 to 6) must match the design type numbers. Each
        // entry is cast to Item, so the list may hold only items.
        if (!_FilterAscendingBool[(int)listFilter.All])
        {
            foreach (Item item in _SortList)
            {
                for (int loop = 1; loop < _FilterAscendingBool.Count(); loop++)
                {
                    if (_FilterAscendingBool[loop])
                    {
                        if (loop == item.getDesignData()._type)
                        {
                            // Items whose index is in _filterIdxList are dropped, and a positive
                            // _filterItemID keeps only that design.
                            if (_filterIdxList.Count > 0 && _filterIdxList.Contains(item._idx))
                                continue;

                            if (_filterItemID > 0 && _filterItemID != item._designId)
                                continue;

                            sortList.Add(item);
                        }                        
                    }
                }
            }
        }
        else
        {
            foreach (Item item in _SortList)
            {
                if (_filterIdxList.Count > 0 && _filterIdxList.Contains(item._idx))
                    continue;
                
                if (_filterItemID > 0 && _filterItemID != item._designId)
                    continue;

                sortList.Add(item);
            }
        }

        // Both chains put new items first, then the chosen key, then the other key, then enchant
        // level descending, with design id and index as the final tie-breaks.
        if (_Sort == listSort.grade)
        {
            sortList.Sort(SortByGrade);
        }
        else if (_Sort == listSort.name)
        {
            sortList.Sort(SortByName);
        }

        _SortList = sortList;
    }

    private int SortByGrade(BaseObject a, BaseObject b)
    {
        int value = 0;
        value = SortByNewMark(a, b, false);

        if (value == 0)
            value = SortByGrade(a, b, false);

        if (value == 0)
            value = SortByName(a, b, false);

        if (value == 0)
            value = SortByEnchant(a, b, true);
            
        return value;
    }

    private int SortByName(BaseObject a, BaseObject b)
    {
        int value = 0;
        value = SortByNewMark(a, b, false);

        if (value == 0)
            value = SortByName(a, b, false);

        if (value == 0)
            value = SortByGrade(a, b, false);

        if (value == 0)
            value = SortByEnchant(a, b, true);

        return value;
    }

    private int SortByNewMark(BaseObject a, BaseObject b, bool _isLast)
    {
        int value = 0;
        // true orders before false, so new items come first.
        value = b._isNew.CompareTo(a._isNew);

        if (value == 0 && _isLast)
        {
            value = a._designId.CompareTo(b._designId);

            if (value == 0)
            {
                value = (b as Item)._count.CompareTo((a as Item)._count);

                if (value == 0)
                    value = a._idx.CompareTo(b._idx);
            }
        }

        return value;
    }

    private int SortByGrade(BaseObject a, BaseObject b, bool _isLast)
    {
        int value = 0;

        if (_SortAscending[(int)listSort.grade])
        {
            value = (a as Item).getDesignData()._grade.CompareTo((b as Item).getDesignData()._grade);
        }
        else
        {
            value = (b as Item).getDesignData()._grade.CompareTo((a as Item).getDesignData()._grade);
        }

        if (value == 0 && _isLast)
        {
            value = (b as Item)._count.CompareTo((a as Item)._count);

            if (value == 0)
                value = a._idx.CompareTo(b._idx);
        }

        return value;
    }

    private int SortByName(BaseObject a, BaseObject b, bool _isLast)
    {
        int value = 0;

        if (_SortAscending[(int)listSort.name])
        {
            // Compares the display strings from the string table rather than the raw name ids.
            value = TableManager.String((a as Item).getDesignData()._name).CompareTo(TableManager.String((b as Item).getDesignData()._name));
        }
        else
        {
            value = TableManager.String((b as Item).getDesignData()._name).CompareTo(TableManager.String((a as Item).getDesignData()._name));
        }

        if (value == 0 && _isLast)
        {
            value = (b as Item)._count.CompareTo((a as Item)._count);

            if (value == 0)
                value = a._idx.CompareTo(b._idx);
        }

        return value;
    }
    
    private int SortByEnchant(BaseObject a, BaseObject b, bool _isLast)
    {
        int value = 0;
        value =  b._enchantLevel.CompareTo(a._enchantLevel);

        if (value == 0 && _isLast)
        { 
            // Tie-breaks that make two entries compare equal only if their index also matches.
            value = a._designId.CompareTo(b._designId);

            if (value == 0)
                value = a._idx.CompareTo(b._idx);
        }

        return value;
    }

    /// <summary>
    /// Turns on exactly mode's flag and its On child, and switches every other filter to Off. With
    /// disableFlag, the other filter buttons are disabled, and nothing here enables them again.
    /// </summary>
    public void filter(listFilter mode, bool disableFlag = false)
    {
        _Filter = mode;

        for (int loop = 0; loop < _FilterAscendingBool.Count(); loop++)
        {
            if (mode == (listFilter)loop)
            {
                _FilterAscendingBool[loop] = true;
                GameObject obj = _FilterAscendingObject[loop];

                obj.transform.Find("On").gameObject.SetActive(true);
                obj.transform.Find("Off").gameObject.SetActive(false);  
            }
            else
            {
                _FilterAscendingBool[loop] = false;
                GameObject obj = _FilterAscendingObject[loop];

                obj.transform.Find("On").gameObject.SetActive(false);
                obj.transform.Find("Off").gameObject.SetActive(true);

                if (disableFlag)
                {
                    UIButton button = obj.GetComponent<UIButton>();
                    button.enabled = false;
                }
            }
        }
    }
}
