/*
 * Shows reward items in a grid. On close it refreshes the event box popup, if open, so its opened
 * and cooldown labels update.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupEventBoxReward : PopupBase
{
   public void InitPopup(List<Item> rewardList)
   {
      UIGrid grid = transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();

      GameObject itemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

      foreach (Item item in rewardList)
      {
         DesignItem designItem = TableManager.Instance.GetDesignItem(item._designId);

         // Items whose design id has no table row get no card.
         if (designItem == null)
            continue;

         GameObject itemObject = NGUITools.AddChild(grid.gameObject, itemCard);

         ItemCard itemCardObject = itemObject.GetComponent<ItemCard>();
         itemCardObject.setCard(item, BaseCard.CardType.Item_Normal);
      }

      grid.Reposition();
   }


   public override void Message(UIButton btn)
   {
      // 닫기
      if (btn.gameObject.name.Equals("No") ||
           btn.gameObject.name.Equals("Close"))
      {
         PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
         // Refresh is skipped when no event box popup is found.
         PopupEventBox popup = PopupManager.Instance.GetPopupScript<PopupEventBox>(PopupManager.PopupType.EventBox);
         if (null != popup)
         {
            popup.UpdateBox();
         }
      }
   }
}
