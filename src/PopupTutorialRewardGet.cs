/*
 * Shows one reward card: InitPopup places an item card under ItemPosition for either the given
 * item or a currency amount, and the Close button dismisses the popup.
 */
using UnityEngine;

public class PopupTutorialRewardGet : PopupBase
{

	public PopupTutorialRewardGet() { }

	//아이템 정보 초기화하기
	public void InitPopup( Item recvItem, long gold = 0L, int cash = 0, int ap = 0, int pvpAp = 0 )
	{
		GameObject displayGO = NGUITools.AddChild( transform.Find( "ItemPosition" ).gameObject, ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" ) );
		ItemCard displayCard = displayGO.GetComponent<ItemCard>();

		// Checked in the order gold, cash, ap, pvpAp; the first positive amount replaces recvItem
		// with a new item of design id 1 to 4, and later amounts are ignored.
		if ( gold > 0L )
		{
			recvItem = new Item();
			recvItem._designId	= 1;
			recvItem._count		= gold;
			recvItem._isCondition = true;
		}
		else if ( cash > 0 )
		{
			recvItem = new Item();
			recvItem._designId		= 2;
			recvItem._count			= cash;
			recvItem._isCondition	= true;
		}
		else if ( ap > 0 )
		{
			recvItem = new Item();
			recvItem._designId		= 3;
			recvItem._count			= ap;
			recvItem._isCondition	= true;
		}
		else if ( pvpAp > 0 )
		{
			recvItem = new Item();
			recvItem._designId		= 4;
			recvItem._count			= pvpAp;
			recvItem._isCondition	= true;
		}

		// With no positive amount, the passed item is shown unchanged.
		displayCard.setCard(recvItem, BaseCard.CardType.Item_Normal, false, null);
	}

    /// <summary>
    /// 버튼 입력
    /// </summary>
    /// <param name="btn"></param>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
