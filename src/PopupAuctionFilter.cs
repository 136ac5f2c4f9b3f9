/*
 * Lets the player pick an auction category: one of seven main-type tabs, then one type/subtype row
 * inside it, and hands that choice back to the auction popup on OK. InitPopup finds the tab
 * buttons and scroll views, builds every tab's rows once through CreateMainType, then selects the
 * requested main type and subtype. Each row's GameObject name holds its "type,subtype" pair, which
 * Message parses on click and UpdateSubType compares to decide highlighting. UpdateMainType resets
 * the row choice to the All row whenever the tab changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupAuctionFilter : PopupBase 
{
    /// <summary>
    /// Starts at max, which no tab uses, so the first UpdateMainType call from InitPopup gets past
    /// its same-tab check and paints.
    /// </summary>
    private PopupAuctionFilter.eMainType _mainType = PopupAuctionFilter.eMainType.max;
    /// <summary>
    /// These arrays are indexed by eMainType value 0 to 6; index i belongs to button Button{i+1}
    /// and scroll view Tab{i+1}.
    /// </summary>
    private UISprite[] _btnSprite = new UISprite[(int)PopupAuctionFilter.eMainType.max];
    private UIButton[] _btn = new UIButton[(int)PopupAuctionFilter.eMainType.max];

    private UIScrollView[] _scrollview = new UIScrollView[(int)PopupAuctionFilter.eMainType.max];
    private UIGrid[] _grid = new UIGrid[(int)PopupAuctionFilter.eMainType.max];
    private List<GameObject>[] _itemList = new List<GameObject>[(int)PopupAuctionFilter.eMainType.max];
    /// <summary>
    /// Row prefab cloned for every row that CreateMainType adds.
    /// </summary>
    private GameObject _item;

    private int _type;
    private int _subType;

    /// <summary>
    /// Label format with a {0} slot, taken once from the first row's prefab text and reused for
    /// every row label on every tab.
    /// </summary>
    private string strSubTypeFormat = string.Empty;

    /// <summary>
    /// Values 0 to 6 are the tabs in button order; max is the tab count and sizes the arrays.
    /// </summary>
    public enum eMainType
    {
        all = 0,
        equip,
        mineral,
        treasure,
        relic,
        material,
        etc,
        max,
    };

    /// <summary>
    /// mainType must be 0 to 6. Enum.Parse turns the number string into the enum even for values
    /// with no name, and 7 or above would fall outside every array here.
    /// </summary>
    public void InitPopup(byte mainType, int type, int subType)
    {
        _btnSprite[0] = transform.FindChild("Filter1").FindChild("Button1").GetComponent<UISprite>();
        _btnSprite[1] = transform.FindChild("Filter1").FindChild("Button2").GetComponent<UISprite>();
        _btnSprite[2] = transform.FindChild("Filter1").FindChild("Button3").GetComponent<UISprite>();
        _btnSprite[3] = transform.FindChild("Filter1").FindChild("Button4").GetComponent<UISprite>();
        _btnSprite[4] = transform.FindChild("Filter1").FindChild("Button5").GetComponent<UISprite>();
        _btnSprite[5] = transform.FindChild("Filter1").FindChild("Button6").GetComponent<UISprite>();
        _btnSprite[6] = transform.FindChild("Filter1").FindChild("Button7").GetComponent<UISprite>();

        _btn[0] = transform.FindChild("Filter1").FindChild("Button1").GetComponent<UIButton>();
        _btn[1] = transform.FindChild("Filter1").FindChild("Button2").GetComponent<UIButton>();
        _btn[2] = transform.FindChild("Filter1").FindChild("Button3").GetComponent<UIButton>();
        _btn[3] = transform.FindChild("Filter1").FindChild("Button4").GetComponent<UIButton>();
        _btn[4] = transform.FindChild("Filter1").FindChild("Button5").GetComponent<UIButton>();
        _btn[5] = transform.FindChild("Filter1").FindChild("Button6").GetComponent<UIButton>();
        _btn[6] = transform.FindChild("Filter1").FindChild("Button7").GetComponent<UIButton>();

        _item = ResManager.GetObject("Prefab/Object/", "Prefab_AuctionFilterItem");

        // Each tab's scroll view holds a UIGrid child named Position. All rows are built now and
        // stay alive; tabs are only shown or hidden afterwards.
        for (int i = 0; i < (int)PopupAuctionFilter.eMainType.max; ++i)
        {
            _scrollview[i] = transform.FindChild("Filter2").FindChild(string.Format("Tab{0}", i + 1)).GetComponent<UIScrollView>();
            _grid[i] = _scrollview[i].transform.FindChild("Position").GetComponent<UIGrid>();

            _itemList[i] = new List<GameObject>();
            CreateMainType((PopupAuctionFilter.eMainType)i);
        }

        // UpdateMainType resets the type and subtype to the All entry, so the UpdateSubType call
        // that follows must come after it.
        UpdateMainType((PopupAuctionFilter.eMainType)System.Enum.Parse(typeof(PopupAuctionFilter.eMainType), mainType.ToString()));
        UpdateSubType((int)type, (int)subType);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("OK"))
        {
            // The chosen values reach the auction popup only if that popup is open.
            GameObject go = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);

            if (null != go)
            {
                PopupAuction script = go.GetComponent<PopupAuction>();
                script.UpdateFilter((byte)_mainType, _type, _subType);
            }
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Button1"))
        {
            UpdateMainType(PopupAuctionFilter.eMainType.all);
        }
        else if (btn.gameObject.name.Equals("Button2"))
        {
            UpdateMainType(PopupAuctionFilter.eMainType.equip);
        }
        else if (btn.gameObject.name.Equals("Button3"))
        {
            UpdateMainType(PopupAuctionFilter.eMainType.mineral);
        }
        else if (btn.gameObject.name.Equals("Button4"))
        {
            UpdateMainType(PopupAuctionFilter.eMainType.treasure);
        }
        else if (btn.gameObject.name.Equals("Button5"))
        {
            UpdateMainType(PopupAuctionFilter.eMainType.relic);
        }
        else if (btn.gameObject.name.Equals("Button6"))
        {
            UpdateMainType(PopupAuctionFilter.eMainType.material);
        }
        else if (btn.gameObject.name.Equals("Button7"))
        {
            UpdateMainType(PopupAuctionFilter.eMainType.etc);
        }
        else if (btn.transform.parent.parent.name.Equals("Position"))
        {
            string[] str = btn.transform.parent.name.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            int type = int.Parse(str[0]);
            int subtype = int.Parse(str[1]);

            UpdateSubType((int)type, (int)subtype);
        }
    }

    /// <summary>
    /// Returns early on the current tab; otherwise lights the new tab's button, shows only its
    /// scroll view and selects its All row.
    /// </summary>
    public void UpdateMainType(PopupAuctionFilter.eMainType mainType)
    {
        if (_mainType == mainType)
            return;

        _mainType = mainType;
        // Both type and subtype are cleared when the tab changes; the "All" entry is reselected below.
        _type = -1;
        // Because -1 differs from 0, the UpdateSubType(0, 0) call below always gets past its
        // same-selection check and repaints the new tab.
        _subType = -1;

        // sprite
        _btnSprite[(int)eMainType.all].spriteName = (_mainType == PopupAuctionFilter.eMainType.all ? "bigbt01-blue" : "bigbt01-gray");
        _btnSprite[(int)eMainType.equip].spriteName = (_mainType == PopupAuctionFilter.eMainType.equip ? "bigbt01-blue" : "bigbt01-gray");
        _btnSprite[(int)eMainType.mineral].spriteName = (_mainType == PopupAuctionFilter.eMainType.mineral ? "bigbt01-blue" : "bigbt01-gray");
        _btnSprite[(int)eMainType.treasure].spriteName = (_mainType == PopupAuctionFilter.eMainType.treasure ? "bigbt01-blue" : "bigbt01-gray");
        _btnSprite[(int)eMainType.relic].spriteName = (_mainType == PopupAuctionFilter.eMainType.relic ? "bigbt01-blue" : "bigbt01-gray");
        _btnSprite[(int)eMainType.material].spriteName = (_mainType == PopupAuctionFilter.eMainType.material ? "bigbt01-blue" : "bigbt01-gray");
        _btnSprite[(int)eMainType.etc].spriteName = (_mainType == PopupAuctionFilter.eMainType.etc ? "bigbt01-blue" : "bigbt01-gray");

        // button
        _btn[(int)eMainType.all].normalSprite = (_mainType == PopupAuctionFilter.eMainType.all ? "bigbt01-blue" : "bigbt01-gray");
        _btn[(int)eMainType.equip].normalSprite = (_mainType == PopupAuctionFilter.eMainType.equip ? "bigbt01-blue" : "bigbt01-gray");
        _btn[(int)eMainType.mineral].normalSprite = (_mainType == PopupAuctionFilter.eMainType.mineral ? "bigbt01-blue" : "bigbt01-gray");
        _btn[(int)eMainType.treasure].normalSprite = (_mainType == PopupAuctionFilter.eMainType.treasure ? "bigbt01-blue" : "bigbt01-gray");
        _btn[(int)eMainType.relic].normalSprite = (_mainType == PopupAuctionFilter.eMainType.relic ? "bigbt01-blue" : "bigbt01-gray");
        _btn[(int)eMainType.material].normalSprite = (_mainType == PopupAuctionFilter.eMainType.material ? "bigbt01-blue" : "bigbt01-gray");
        _btn[(int)eMainType.etc].normalSprite = (_mainType == PopupAuctionFilter.eMainType.etc ? "bigbt01-blue" : "bigbt01-gray");

        // result
        for (int i = 0; i < (int)PopupAuctionFilter.eMainType.max; ++i)
        {
            // Only the scroll view whose index equals _mainType stays active.
            _scrollview[i].gameObject.SetActive(i == (int)_mainType);
        }

        UpdateSubType(0, 0);
    }

    /// <summary>
    /// Destroys any rows this tab made before, then adds an All row named "0,0" drawn selected, one
    /// row per table entry for this main type, and a final row named "-1,-1" that is hidden.
    /// </summary>
    public void CreateMainType(PopupAuctionFilter.eMainType mainType)
    {
        for (int i = 0; i < _itemList[(int)mainType].Count; ++i)
        {
            Destroy(_itemList[(int)mainType][i]);
        }
        _itemList[(int)mainType].Clear();

        GameObject o;
        Transform t;
        UISprite s;
        UIButton b;
        UILabel l;

        o = NGUITools.AddChild(_grid[(int)mainType].gameObject, _item);
        _itemList[(int)mainType].Add(o);
        o.name = string.Format("0,0");

        t = o.transform.FindChild("Button");
        s = t.GetComponent<UISprite>();
        b = t.GetComponent<UIButton>();
        s.spriteName = "bigbt01-blue";
        b.normalSprite = "bigbt01-blue";

        l = t.FindChild("Label").GetComponent<UILabel>();

        // Only the first row ever created supplies the format, so later rows take the prefab text
        // captured from that first row rather than their own label.
        if (string.IsNullOrEmpty(strSubTypeFormat))
            strSubTypeFormat = l.text;

        l.text = string.Format(strSubTypeFormat, TableManager.String(54201));
        l.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        SceneDirector.BuildButtonMessage(o, this, "Message");

        // The all tab gets no table rows, only the All row and the hidden row.
        if (mainType == PopupAuctionFilter.eMainType.all)
        {
        }
        else
        {
            Dictionary<int, DesignItemType> list = null;
            // If the table has no entry for this main type, list stays null and the foreach below
            // throws, so every tab but all needs an entry.
            TableManager.Instance.GetItemTypeByType().TryGetValue((int)mainType, out list);

            foreach (var type in list)
            {
                o = NGUITools.AddChild(_grid[(int)mainType].gameObject, _item);
                _itemList[(int)mainType].Add(o);
                // Message and UpdateSubType parse this name back into numbers, so it must stay in
                // the "type,subtype" form.
                o.name = string.Format("{0},{1}", type.Value._mainType, type.Value._subType);

                t = o.transform.FindChild("Button");
                s = t.GetComponent<UISprite>();
                b = t.GetComponent<UIButton>();
                s.spriteName = "bigbt01-gray";
                b.normalSprite = "bigbt01-gray";

                l = t.FindChild("Label").GetComponent<UILabel>();
                l.text = string.Format(strSubTypeFormat, TableManager.String(type.Value._subLanguageId));
                l.color = new Color(0.471f, 0.471f, 0.471f, 1.0f);
                SceneDirector.BuildButtonMessage(o, this, "Message");
            }
        }

        o = NGUITools.AddChild(_grid[(int)mainType].gameObject, _item);
        _itemList[(int)mainType].Add(o);
        o.name = string.Format("-1,-1");

        // Reposition and ResetPosition run while the last row is still active; that row is hidden
        // only afterwards.
        _grid[(int)mainType].Reposition();
        _scrollview[(int)mainType].ResetPosition();

        o.SetActive(false);
    }

    /// <summary>
    /// Returns early when the pair is unchanged; otherwise lights each row of the current tab whose
    /// parsed name matches and grays the rest. For example, (0, 0) lights the All row.
    /// </summary>
    public void UpdateSubType(int type, int subType)
    {
        if (_type == type && _subType == subType)
            return;

        _type = type;
        _subType = subType;

        Transform t;
        UISprite s;
        UIButton b;
        UILabel l;

        // Indexes by _mainType, so this must run only after UpdateMainType has set a tab;
        // InitPopup keeps that order.
        foreach (var o in _itemList[(int)_mainType])
        {
            t = o.transform.FindChild("Button");
            s = t.GetComponent<UISprite>();
            b = t.GetComponent<UIButton>();
            l = t.FindChild("Label").GetComponent<UILabel>();

            string[] str = o.name.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            int itemType = int.Parse(str[0]);
            int itemSubType = int.Parse(str[1]);

            if (itemType == type && itemSubType == subType)
            {
                s.spriteName = "bigbt01-blue";
                b.normalSprite = "bigbt01-blue";
                l.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                s.spriteName = "bigbt01-gray";
                b.normalSprite = "bigbt01-gray";
                l.color = new Color(0.471f, 0.471f, 0.471f, 1.0f);
            }
        }
    }
}
