/*
 * Shows a boss monster's reward items as item cards in a scrolling grid, read from the boss table
 * entry for the given monster id. It closes on the No or Close button.
 */
using UnityEngine;
using System;

public class PopupGuildBossDropInfo : PopupBase
{
    private ItemCardToolTip _itemToolTip;

    public void InitPopup(int monsterId)
    {
        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
        // The tooltip's panel depth is raised by this popup's panel depth plus 5, placing it above
        // this popup's panel.
        _itemToolTip._panelDepth = _itemToolTip._panelDepth + gameObject.GetComponent<UIPanel>().depth + 5;

        DesignBossMonster table = TableManager.Instance.getBossMonster(monsterId);

        UIScrollView scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        UIGrid itemList = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        GameObject itemObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        // Each reward entry's key is the item design id, and its value carries the count.
        foreach(var item in table._rewardItemList)
        {

            GameObject obj = NGUITools.AddChild((itemList.gameObject), itemObj);
            ItemCard card = obj.GetComponent<ItemCard>();
            Item item2 = new Item();
            item2._designId = item.Key;
            item2._count = item.Value._count;
            item2._isCondition = true;
            card.setCard(item2, BaseCard.CardType.Item_BossDrop, false, _itemToolTip);
        }
        itemList.Reposition();
        scrollView.ResetPosition();
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
