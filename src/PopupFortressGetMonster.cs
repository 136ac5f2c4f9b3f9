/*
 * Lists the monsters gained from a fortress as catch-style cards built from the global list, then
 * clears that list so they appear only once. Closing moves on to the next scene effect and closes
 * the popup with no animation.
 */
using UnityEngine;

public class PopupFortressGetMonster : PopupBase
{
    public void InitPopup()
    {
        GameObject itemCardObject = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        MonsterCard itemCard = null;
        DesignMonster designMonster = null;
        UIGrid itemCardGrid = transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();

        foreach (BattleOpenRegionMonsterPramOutPutData data in Global.Instance._GameData._fortressGetMonsterList)
        {
            designMonster = TableManager.Instance.GetMonster(data._monsterId);
            GameObject obj = NGUITools.AddChild(itemCardGrid.gameObject, itemCardObject);
            itemCard = obj.GetComponent<MonsterCard>();
            itemCard.setCard(designMonster, BaseCard.CardType.Monster_Catch, false);
        }

        // Lays out the grid once, after all cards exist.
        itemCardGrid.Reposition();

        Global.Instance._GameData._fortressGetMonsterList.Clear();
    }

    public override void Message(UIButton btn)
    {
        // 이벤트 처리
        if (btn.gameObject.name.Equals("Close"))
        {
            OtherWorldScene.NextShowEffect();
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.None);
        }
    }
}
