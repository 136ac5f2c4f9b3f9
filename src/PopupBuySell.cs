/*
 * Confirmation popup for buying, selling and extending. InitPopup stores the action type and
 * price, shows the message whose string id equals the enum value, picks a currency sprite from a
 * resource id, and writes either the price or, for auction selling, an action-point text. On "Ok",
 * Message routes the stored type to the popup or web request that performs the action, checks gold
 * or cash first for some types, and then closes. An optional _callBack receives every button name
 * before this handling.
 */
using UnityEngine;

public class PopupBuySell : PopupBase
{
    /// <summary>
    /// Each value doubles as the string-table id of the confirmation message, so a new entry needs
    /// a matching string id. SupplierShieldShop has no Ok branch, so confirming it only closes the
    /// popup.
    /// </summary>
    public enum eType : int
    {
        none = 0,
        monsterSell = 52736,
        characterInvenExtend = 53511,
        monsterInvenExtend = 53512,
        itemInvenExtend = 53513,

        auctionBuy = 54501,
        auctionBuyBUY = 54455,
        auctionSell = 54506,
        auctionSellBUY = 54460,
        goldMatching = 58507,
        useCashExplore = 66502,
        battleBossMonster = 60261,
        pubRefresh = 53559,
        extendEssenceHide = 102653,
        itemSell = 52815,
        negotiationCancelOccupyDungeon = 52208,
        calmdownWorldBoss = 53671,
        SupplierShieldShop = 53702,
        OpenEventBoxCash = 53724,
    }

    private eType _buySellType = eType.none;
    /// <summary>
    /// Kept so the Ok branches can compare it with the player's gold or cash.
    /// </summary>
    private long _price = 0;

    /// <summary>
    /// Called with the name of every pressed button, including "No" and "Close", before the popup
    /// handles it.
    /// </summary>
    public delegate void CallBack(string btnName);
    public CallBack _callBack = null;

    public void InitPopup(eType type, long price, int itemId)
    {
        _buySellType = type;
        _price = price;

        UILabel message = transform.FindChild("Label").GetComponent<UILabel>();
        message.text = TableManager.String((int)_buySellType);

        UISprite sprite = transform.FindChild("Price").GetComponent<UISprite>();
        //itemId 가 DesignItem 의 ID 라면 수학적으로 표현할 수 없으므로 꼭 itemId 는 DesignResource 에 정의된 Id 여야 합니다.
        if (itemId == 1)
        {
            sprite.spriteName = "resourceicon-gold";
        }
        else if (itemId == 2 || itemId == 9)
        {
            sprite.spriteName = "resourceicon-gem";
        }
        else if (itemId == 207)//207 명예
        {
            sprite.spriteName = "resourceicon-mh-p";
        }
        else if (200 < itemId && 211 > itemId)
        {
            if (itemId - 200 == 1)
            {
                sprite.spriteName = "gem-red";
            }
            else if (itemId - 200 == 2)
            {
                sprite.spriteName = "gem-green";
            }
            else if (itemId - 200 == 3)
            {
                sprite.spriteName = "gem-crom";
            }
            else if (itemId - 200 == 4)
            {
                sprite.spriteName = "gem-purple";
            }
            else if (itemId - 200 == 5)
            {
                sprite.spriteName = "gem-blue";
            }
        }
        else
        {
            // Any other id closes the popup right away, and the return skips the price label.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            return;
        }

        message = transform.FindChild("Price").FindChild("Label2").GetComponent<UILabel>();

        // For the two auction-sell types, an action point below 1 shows the price; otherwise
        // string 54413 is formatted with the points, for example 3.
        if (type == eType.auctionSellBUY || type == eType.auctionSell)
        {
            short tempAuctionActionPoint = Global.Instance._GameData._auctionActionPoint;
            if (1 > tempAuctionActionPoint)
            {
                message.text = string.Format("{0:N0}", _price);
            }
            else
            {
                message.text = string.Format(TableManager.String(54413), tempAuctionActionPoint);
            }
        }
        else
        {
            message.text = string.Format("{0:N0}", _price);
        }
        
    }

    public override void Message(UIButton btn)
    {
        if( _callBack != null )
        {
            _callBack(btn.name);
        }

        // "Ok" runs the branch for the stored type, and in every case the popup closes at the end.
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Ok"))
        {
            if (_buySellType == eType.monsterSell)
            {
                // Each hand-off looks up its target popup; if it is not open, nothing happens, but
                // the popup still closes.
                GameObject monsterPopup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Monster);
                if (null != monsterPopup)
                {
                    PopupMonster popupMonster = monsterPopup.GetComponent<PopupMonster>();
                    popupMonster.OnSell();
                }
            }
            else if (_buySellType == eType.characterInvenExtend)
            {
                WWWExtendCharacterStorage www = WebConnector.Instance.Add<WWWExtendCharacterStorage>();
                www.Req();
            }
            else if (_buySellType == eType.monsterInvenExtend)
            {
                WWWExtendMonsterStorage www = WebConnector.Instance.Add<WWWExtendMonsterStorage>();
                www.Req();
            }
            else if (_buySellType == eType.itemInvenExtend)
            {
                WWWExtendItemStorage www = WebConnector.Instance.Add<WWWExtendItemStorage>();
                www.Req();
            }
            else if (_buySellType == eType.auctionBuy || _buySellType == eType.auctionBuyBUY)
            {
                GameObject auctionPopup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);
                if (null != auctionPopup)
                {
                    PopupAuction popupAuction = auctionPopup.GetComponent<PopupAuction>();
                    popupAuction.OnBuy();
                }
            }
            else if (_buySellType == eType.auctionSell || _buySellType == eType.auctionSellBUY)
            {
                GameObject auctionSellPopup = PopupManager.Instance.GetPopup(PopupManager.PopupType.AuctionSell);
                if (null != auctionSellPopup)
                {
                    PopupAuctionSell popupAuctionSell = auctionSellPopup.GetComponent<PopupAuctionSell>();
                    popupAuctionSell.OnSell();
                }
            }
            else if (_buySellType == eType.goldMatching)
            {
                // Using >= lets an exact amount of gold pay; if gold is short, message 58508 is
                // shown and the popup still closes.
                if (Global.Instance._GameData._gold >= _price)
                {
                    PopupPvpSearching popupPvpSearching = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true);
                    popupPvpSearching.InitPopup(PopupPvpReady.eMatchType.pvp, PvpMatchingInput.eConsumeType.money, (int)_price);
                }
                else
                {
                    InstanceMsg.Instance.AddMsg(58508, InstanceMsg.Position.Center, 1.0f);
                }
                
            }
            else if (_buySellType == eType.battleBossMonster)
            {
                if (Global.Instance._GameData._gold >= _price)
                {
                    PopupBattle popup = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
                    if (null != popup)
                    {
                        // The start flag and party are saved before the request is built. The
                        // selected list is split by runtime type into character and monster index
                        // lists, and any other BaseObject is left out.
                        popup._isBattleStart = true;
                        popup.SaveParty();
                        WWWBattleBossMonster www = WebConnector.Instance.Add<WWWBattleBossMonster>();
                        www._inputParam._bossIdx = popup.getBossIdx();
                        www._inputParam._bossId = popup.getBossId();
						www._inputParam._finderUserId = popup.getFindUserId();
                        foreach (BaseObject obj in popup.getSelectList())
                        {
                            if (obj is Character)
                            {
                                www._inputParam._charIdxList.Add(obj._idx);
                            }
                            else if (obj is Monster)
                            {
                                www._inputParam._monIdxList.Add(obj._idx);
                            }
                        }
                        www.Req();
                    }
                }
                else
                {
                    InstanceMsg.Instance.AddMsg(58508, InstanceMsg.Position.Center, 1.0f);
                }
            }
            else if (_buySellType == eType.useCashExplore)
            {
                PopupSearchInfo search = PopupManager.Instance.GetPopupScript<PopupSearchInfo>(PopupManager.PopupType.SearchInfo);
                if (null != search)
                {
                    search.OnUseCash();
                }
            }
            else if (_buySellType == eType.pubRefresh)
            {
                PopupPub popup = PopupManager.Instance.GetPopupScript<PopupPub>(PopupManager.PopupType.Pub);
                if (null != popup)
                {
                    popup.OnUseCash();
                }
            }
            else if (_buySellType == eType.extendEssenceHide)
            {
                if (Global.Instance._GameData._gold >= _price)
                {
                    PopupSupplier _popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
                    if (null != _popup)
                    {
                        _popup.SendExtendHide();
                    }
                }
                else
                {
                    InstanceMsg.Instance.AddMsg(58508, InstanceMsg.Position.Center, 1.0f);
                }                
            }
            else if (_buySellType == eType.itemSell)
            {
                PopupItemSell _popup = PopupManager.Instance.GetPopupScript<PopupItemSell>(PopupManager.PopupType.ItemSell);
                if (_popup != null)
                {
					_popup.onSell();
                }
            }
            else if (_buySellType == eType.negotiationCancelOccupyDungeon)
            {
                PopupDungeonDestroy _popup = PopupManager.Instance.GetPopupScript<PopupDungeonDestroy>(PopupManager.PopupType.DungeonDestroy);
                if (null != _popup)
                {
                    _popup.SendNegotiationCancelOccupyDungeon();
                }
            }
            else if (_buySellType == eType.calmdownWorldBoss)
            {
                // Same gold rule written the other way round: gold below the price shows string
                // 60412 instead of giving up.
                if (Global.Instance._GameData._gold < _price)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(60412), InstanceMsg.Position.Center, 1.0f);
                }
                else
                {
                    PopupFindMonster _popup = PopupManager.Instance.GetPopupScript<PopupFindMonster>(PopupManager.PopupType.FindMonster);
                    if (null != _popup)
                    {
                        _popup.OnGiveUp();
                    }
                }                
            }
            else if (_buySellType == eType.OpenEventBoxCash)
            {
                // Cash and event cash count together; 30 plus 25 is 55, which covers a price of
                // 50.
                if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < _price)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(60412), InstanceMsg.Position.Center, 1.0f);
                }
                else
                {
                    PopupEventBox _popup = PopupManager.Instance.GetPopupScript<PopupEventBox>(PopupManager.PopupType.EventBox);
                    if (null != _popup)
                    {
                        _popup.OpenCash();
                    }
                }
            }

            // Closes after every Ok, whichever branch ran and whether or not it succeeded.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
