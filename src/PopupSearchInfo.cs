/*
 * Shows one world that a character is searching: a character card, the world name, the success
 * count, the monster and dungeon rates, the turns left and the cash cost to finish those turns.
 * InitPopup must run first, because it sets _world and the labels that UpdateUseCash, Message and
 * OnUseCash read. UpdateUseCash fetches the world from the inventory again and recomputes the
 * turns left, so Finish and OnUseCash call it before they check turns. Finish opens a buy/sell
 * popup with the shown cost, OnUseCash checks turns, item space and cash and then sends a
 * cash-paid explore result request, and Cancel asks for confirmation before it sends a cancel
 * request.
 */
using UnityEngine;

public class PopupSearchInfo : PopupBase
{
    private World _world;
    private UILabel _leftTurn;
    private UILabel _useCash;

    /// <summary>
    /// Keeps the Cost label's original prefab text the first time UpdateUseCash runs, because later
    /// calls overwrite that label with a number and the format would otherwise be lost.
    /// </summary>
    private string _useCashFormat = string.Empty;

    public void InitPopup(int worldID)
    {
        _world = Global.Instance.GetInventory().GetWorld(worldID);
        // When the world is missing or has no character, the method returns before _leftTurn is
        // found, so every later UpdateUseCash call returns at once.
        if (null == _world) return;

        DesignWorld designWorld = _world.GetDesignWorld();

        if (0 == _world._charIdx) return;

        UILabel name = null;

        // Character
        GameObject charCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        GameObject charCard = NGUITools.AddChild(transform.FindChild("Character").gameObject, charCardPrefab);
        Character character = Global.Instance.GetInventory().GetCharacterData(_world._charIdx);
        CharacterCard charCardData = charCard.GetComponent<CharacterCard>();

        charCardData.setCard(character, BaseCard.CardType.Character_Search_Information);

        //WorldName
        name = transform.FindChild("WorldName").GetComponent<UILabel>();
        name.text = TableManager.String(designWorld._name);

        _leftTurn = transform.FindChild("SearchTurn").GetComponent<UILabel>();

        _useCash = transform.FindChild("Finish").FindChild("Cost").GetComponent<UILabel>();

        UpdateUseCash();

        int exploreCount = Global.Instance.GetInventory().GetExploreSuccessCount(designWorld._index, character._idx);
        name = transform.FindChild("SearchItem").GetComponent<UILabel>();
        name.text = string.Format(TableManager.String(51268), exploreCount);

        int exploreMonster = Global.Instance.GetInventory().GetExploreMonsterRate(designWorld._index, character._idx);
        name = transform.FindChild("SearchChance").GetComponent<UILabel>();
        // The SearchChance label's own prefab text is the format string, and the rate is divided
        // by 100, so a stored 1250 shows as 12.5.
        name.text = string.Format(name.text, exploreMonster/100.0f);

        int exploreDungeon = Global.Instance.GetInventory().GetExploreDungeonRate(designWorld._index, character._idx);
        name = transform.FindChild("SearchDangerous").GetComponent<UILabel>();
        name.text = string.Format(name.text, exploreDungeon / 100.0f);
    }

    public void UpdateUseCash()
    {
        // _leftTurn is set only once InitPopup gets past its early returns.
        if (null == _leftTurn)
            return;

        // Fetches the world again by its id so that turn values include any speed-up done since
        // the popup opened.
        _world = Global.Instance.GetInventory().GetWorld(_world._worldId);

        int allAddTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
        // Turns left are the world's total turn plus the added explore turns, minus the shortened
        // turns and the scheduler's current total turn, with a floor of 0; for example 100 + 20 −
        // 10 − 90 = 20.
        int leftTurn = (int)(_world._totalTurn + allAddTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn);

        leftTurn = System.Math.Max(0, leftTurn);

        _leftTurn.text = string.Format(TableManager.String(51270), leftTurn, allAddTurn);


        // The turns that one unit of cash buys come from the EXPLORE_COMPLETEPRICE config value,
        // adjusted by the union's Search_Finish_Cost function.
        int COMPLETEPRICE = UnionManager.CalcUnionValue(
                int.Parse(TableManager.Instance.GetGameConfig("EXPLORE_COMPLETEPRICE")),
                DesignUnionLevel.FunctionType.Search_Finish_Cost, 0);

        // The cost rounds up: 20 turns at a price of 6 gives ceiling(3.33) = 4, and 0 turns costs
        // 0.
        int useCash = (int)System.Math.Ceiling(leftTurn / (COMPLETEPRICE*1.0));

        if (string.IsNullOrEmpty(_useCashFormat))
        {
            _useCashFormat = _useCash.text;
        }

        _useCash.text = string.Format(_useCashFormat, useCash);
     }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Cancel"))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53677), OnSearchCancel);
        }
        else if (btn.gameObject.name.Equals("Finish"))
        {
            UpdateUseCash();

            int allAddTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
            int leftTurn = (int)(_world._totalTurn + allAddTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn);

            leftTurn = System.Math.Max(0, leftTurn);

            // 더이상 줄일수 없다.
            if (1 > leftTurn)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53558), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            if (Global.Instance._GameData.isItemFull())
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53520), InstanceMsg.Position.Center, 1.0f);
                return;
            }

			PopupBuySell popupBuySell = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
            // The cost is read back from the Cost label with commas removed, so "1,200" becomes
            // 1200; the label must hold only the formatted number.
            popupBuySell.InitPopup(PopupBuySell.eType.useCashExplore, long.Parse(_useCash.text.Replace(",", string.Empty)), (int)FinanceManager.FinanceType.Expolore);
        }
        else if (btn.gameObject.name.Equals("Speed"))
        {
            PopupSearchSpeedUp popupSearchSpeedUp = PopupManager.Instance.Show<PopupSearchSpeedUp>(PopupManager.PopupType.SearchSpeedUp, Define.PopupAnimation.Open);
            popupSearchSpeedUp.InitPopup(_world._worldId);
        }
    }

    public void OnUseCash()
    {
        UpdateUseCash();

        int allAddTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
        int leftTurn = (int)(_world._totalTurn + allAddTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn);

        leftTurn = System.Math.Max(0, leftTurn);

        // 더이상 줄일수 없다.
        if (1 > leftTurn)
        {
            InstanceMsg.Instance.AddMsg(TableManager.String(53558), InstanceMsg.Position.Center, 1.0f);
            return;
        }

        if (Global.Instance._GameData.isItemFull())
        {
            InstanceMsg.Instance.AddMsg(TableManager.String(53520), InstanceMsg.Position.Center, 1.0f);
            return;
        }

        // The cost is compared with cash and event cash added together; if it is short, the player
        // is offered the shop through OnNotEnoughCash.
        if (int.Parse(_useCash.text.Replace(",", string.Empty)) > (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, OnNotEnoughCash);
            return;
        }

        WWWResultExploreWorld www = WebConnector.Instance.Add<WWWResultExploreWorld>();
        www._inputParam._worldIdx = _world._idx;
        www._inputParam._worldId = _world._worldId;
        www._inputParam._charIdx = _world._charIdx;
        www._inputParam._charId = _world._charId;
        // These two flags mark the result as paid with cash rather than with explore action
        // points.
        www._inputParam._useCash = true;
        www._inputParam._useExploreAP = false;
        www.Req();
    }

    public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
    {
        if (btn.name.Equals("Yes"))
        {
            // Sets the shop's first tab to cash before the scene changes; the message box is
            // closed on either answer.
            Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
            SceneDirector.ChangeScene("Shop");
        }

        MsgBox.Instance.Close(popupObj);
    }

    void OnSearchCancel(GameObject popupObj, UIButton btn)
    {
        if (btn.name.Equals("Yes"))
        {
            WWWCancelExploreWorld www = WebConnector.Instance.Add<WWWCancelExploreWorld>();
            www._inputParam._worldIdx = _world._idx;
            www._inputParam._worldId = _world._worldId;
            www._inputParam._charIdx = _world._charIdx;
            www._inputParam._charId = _world._charId;
            www.Req();

            // The popup closes right after the cancel request is sent, without waiting for its
            // response.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }

        MsgBox.Instance.Close(popupObj);
    }
}
