/*
 * Shows the fortress battle rewards stored in the global game data as item cards, each with a
 * get-item effect attached. It then empties that list so the rewards appear only once. Closing
 * clears the stored neutralization ID, moves on to the next scene effect, and closes the popup.
 */
using UnityEngine;

public class PopupFortressBattleReward : PopupBase
{
    public void InitPopup()
    {
        GameObject effectItemCard = ResManager.GetObject("FxData/", "Prefab_Fx_GetItem");
        GameObject itemCardObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        UIGrid itemCardGrid = transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();
        GameObject obj = null;
        ItemCard itemCard = null;

        foreach( FortressReward data in Global.Instance._GameData._fortressRewardList )
        {
            obj = NGUITools.AddChild(itemCardGrid.gameObject, itemCardObject);
            itemCard = obj.GetComponent<ItemCard>();
            Item item = new Item();
            item._designId = data._itemId;
            item._count = data._itemCount;
            item._isCondition = true;
            itemCard.setCard(item, BaseCard.CardType.Item_Normal, false);
            NGUITools.AddChild(obj, effectItemCard);
        }
        
        // The RewardPlus marker appears only for more than three rewards. The count is read before
        // the Clear below empties the list.
        if (Global.Instance._GameData._fortressRewardList.Count > 3)
        {
            transform.Find("RewardPlus").gameObject.SetActive(true);
        }

        Global.Instance._GameData._fortressRewardList.Clear();
    }
    
    public override void Message(UIButton btn)
    {
        // 이벤트 처리
        if (btn.gameObject.name.Equals("Close"))
        {
            Global.Instance._GameData._fortressNeutralizationID = 0;
            OtherWorldScene.NextShowEffect();
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
        }
    }
}
