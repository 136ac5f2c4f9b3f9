/*
 * Sells protection time for one essence site. InitPopup reads comma-separated minute and price
 * lists from game config, builds five item entries named by their index, and shows how much
 * protection remains. Pressing an entry checks the player's combined cash and that the extended
 * protection still ends before the site's limit, then opens a buy confirmation. The confirmation's
 * callback, Buy, sends the purchase request for the chosen slot.
 */
using System;
using System.Collections.Generic;

public class PopupSupplierShieldShop : PopupBase
{
    UILabel _remainTimeLabel = null;
    /// <summary>
    /// Item objects keyed by slot index 0 to 4, filled once per InitPopup call.
    /// </summary>
    Dictionary<int, UnityEngine.GameObject> _list = new Dictionary<int, UnityEngine.GameObject>();

    // cost
    string[] _strTimeList;
    /// <summary>
    /// Parallel to _strTimeList: index i of each list belongs to slot i, and both need at least
    /// five entries for the item loop.
    /// </summary>
    string[] _strCostList;

    /// <summary>
    /// -1 until an item is pressed; Buy sends whichever slot Message stored last.
    /// </summary>
    int _slot = -1;
    Essence _essence = null;

    public void InitPopup(Essence essence)
    {
        _essence = essence;
        var production = essence.GetDesignEssenceProduction();
        _remainTimeLabel = transform.FindChild("TimeLabel").GetComponent<UILabel>();

        UnityEngine.GameObject itemObj = ResManager.GetObject("Prefab/Object/", "Prefab_SupplierShieldShopItem");
        UIGrid grid = transform.FindChild("ItemPosition").FindChild("Grid").GetComponent<UIGrid>();

        {
            string time = TableManager.Instance.GetGameConfig("ESSENSPRODUCTION_SHIELDITEMTIME");
            string cost = TableManager.Instance.GetGameConfig("ESSENSPRODUCTION_SHIELDITEMPRICE");

            // RemoveEmptyEntries drops blank items, so "30,,60" yields two entries and the later
            // items shift down a slot.
            _strTimeList = time.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            _strCostList = cost.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        }

        DesignItem itemData = TableManager.Instance.GetDesignItem(0);

        for (int i = 0; i < 5; i++)
        {
            var obj = NGUITools.AddChild(grid.gameObject, itemObj);
            // The index is used as the name, and Message parses it back into _slot with
            // Convert.ToInt32.
            obj.name = string.Format("{0}",i);
            var cost = obj.transform.FindChild("Cost").FindChild("Label").GetComponent<UILabel>();
            var time = obj.transform.FindChild("TimeLabel").GetComponent<UILabel>();

            cost.text = _strCostList[i] + "";
            time.text = string.Format(TableManager.String(55510), _strTimeList[i]);

            _list.Add(i, obj);
        }

        SceneDirector.BuildButtonMessage(grid.gameObject, this, "Message");
        UpdateInformation(essence);
    }

    public void UpdateInformation(Essence essence)
    {
        _essence = essence;
        // With an hour or more left, whole hours are shown; under an hour, the minutes part; under
        // a minute, a fixed string; once past, the expired string.
        TimeSpan ts = essence._protectionTime - DateTime.UtcNow.AddHours(9);
        if (ts.TotalMilliseconds < 0)
        {
            _remainTimeLabel.text = TableManager.String(102535);
        }
        else if (ts.TotalHours >= 1)
        {
            _remainTimeLabel.text = string.Format(TableManager.String(102532), (int)ts.TotalHours);
        }
        else if (ts.TotalMinutes >= 1)
        {
            _remainTimeLabel.text = string.Format(TableManager.String(102533), ts.Minutes);
        }
        else
        {
            _remainTimeLabel.text = string.Format(TableManager.String(102534));
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            return;
        }

        // Any button other than No or Close must be named with an integer, or Convert.ToInt32
        // throws FormatException.
        _slot = System.Convert.ToInt32(btn.gameObject.name);
        int cost = System.Convert.ToInt32(_strCostList[_slot]);
        // Regular and event cash are added together, so 300 plus 200 covers a cost of 500.
        if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < cost)
        {
            InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top, 1.0f);
            return;
        }

        int tick = System.Convert.ToInt32(_strTimeList[_slot]);
        // The current protection end plus the chosen minutes plus five more must stay before the
        // limit: protection ending at 10:00 with 60 minutes reaches 11:05, which a limit of 11:00
        // rejects.
        if (_essence._protectionTime.AddMinutes(tick + 5) >= _essence._limitTime)
        {
            InstanceMsg.Instance.AddMsg(102518, InstanceMsg.Position.Top, 1.0f);
            return;
        }

        var buysell = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
        // Buy runs with the name of the button pressed in the confirmation, and only "Ok" sends
        // the request.
        buysell._callBack = Buy;
        buysell.InitPopup(PopupBuySell.eType.SupplierShieldShop, cost, 2);
    }

    public void Buy(string btnName)
    {
        if (btnName.Equals("Ok"))
        {
            World prevWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
            WWWBuyEssenceShieldTime www = WebConnector.Instance.Add<WWWBuyEssenceShieldTime>();
            www._inputParam._worldIdx = prevWorld._idx;
            www._inputParam._worldId = prevWorld._worldId;
            www._inputParam._essenceId = _essence._essenceId;
            www._inputParam._slot = _slot;
            www.Req();		// Post Send
        }
    }
}
