/*
 * Shows the result of a boss kill: a title chosen by rank, the medals earned, a card for the
 * killed monster and a card for each dropped item. When the inventory is full, the OK button is
 * replaced by an inventory-full section with a button to the item screen. Closing the popup after
 * a boss battle requests that boss's history once, using the boss index and id held in Global.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupGuildBossKill : PopupBase
{
    UIGrid _monCard;
    UIGrid _itemList;
    private int _monsterId;
    private int _getMedal;
    private byte _rank;
    private ItemCardToolTip _itemToolTip;

    public void InitPopup(int monsterId, int getMedal, byte rank, List<ItemReportTownPramOutPutData> resultItemList)
    {
        _monsterId = monsterId;
        _getMedal = getMedal;
        _rank = rank;

        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
        _itemToolTip._panelDepth = _itemToolTip._panelDepth + gameObject.GetComponent<UIPanel>().depth + 5;
 
        UILabel title = transform.FindChild("Label3").GetComponent<UILabel>();
        // Rank 0 and ranks 1, 2 and 3 each have their own title string; any other rank, such as 4,
        // uses a shared one.
        if (_rank == 0)
        {
            title.text = TableManager.String(60482);
        }
        else if (_rank == 1)
        {
            title.text = TableManager.String(60479);
        }
        else if (_rank == 2)
        {
            title.text = TableManager.String(60480);
        }
        else if (_rank == 3)
        {
            title.text = TableManager.String(60481);
        }
        else
        {
            title.text = TableManager.String(60487);
        }

        DesignMonster table = TableManager.Instance.GetMonster(_monsterId);

        title = transform.FindChild("Point").FindChild("Label").GetComponent<UILabel>();
        // The label's design-time text serves as the format template for the medal count.
        title.text = string.Format(title.text, _getMedal);

        _monCard = transform.FindChild("MonsterCard").GetComponent<UIGrid>();
        GameObject monObj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        GameObject obj = NGUITools.AddChild((_monCard.gameObject), monObj);
        MonsterCard card = obj.GetComponent<MonsterCard>();
        card.setCard(table, BaseCard.CardType.Monster_Catch);
        _monCard.enabled = true;

        _itemList = transform.FindChild("ItemSet").GetComponent<UIGrid>();
        GameObject itemObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        foreach (ItemReportTownPramOutPutData data in resultItemList)
        {
            GameObject itemobj = NGUITools.AddChild((_itemList.gameObject), itemObj);
            itemobj.name = string.Format("{0}", data._designId);
            ItemCard card2 = itemobj.GetComponent<ItemCard>();
            Item item = new Item();
            item._designId = data._designId;
            item._count = data._count;
            item._isCondition = true;
            card2.setCard(item, BaseCard.CardType.Item_BossDrop, false, _itemToolTip);
        }
        _itemList.enabled = true;

        // isItemFull decides whether OK or InvenFullRoot is shown; exactly one of them is active.
        bool isFull = Global.Instance._GameData.isItemFull();
        transform.FindChild("OK").gameObject.SetActive(!isFull);
        transform.FindChild("InvenFullRoot").gameObject.SetActive(isFull);
    }
    
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("OK"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            
            // Runs once per battle: the flag and the stored boss index and id are cleared right
            // after the history request is queued. GoInvenBtn clears the flag without requesting
            // history.
            if (Global.Instance._isBossBattle == true)
            {
                Global.Instance._isBossBattle = false;
                WWWGetGuildBossHistory wwwGetGuildBossHistory = WebConnector.Instance.Add<WWWGetGuildBossHistory>();
                wwwGetGuildBossHistory._inputParam._bossIdx = Global.Instance._battleBossIdx;
                wwwGetGuildBossHistory._inputParam._bossId = Global.Instance._battleBossId;
                wwwGetGuildBossHistory.Req();
                Global.Instance._battleBossIdx = 0;
                Global.Instance._battleBossId = 0;
            }
        }
        else if (btn.gameObject.name.Equals("GoInvenBtn"))
        {
            Global.Instance._isBossBattle = false;
            PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
            popup.InitPopup(false);
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
