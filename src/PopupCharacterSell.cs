/*
 * Lets the player pick up to six characters from a scrolling list, mirrors the picks into six
 * material cards, totals the red, green and white items the sale would return, and sends a sell
 * request after confirmation. InitPopup builds the list and a two-by-three card grid by filling
 * one row with three cards and cloning it, and registers the cards in grid order so slot i shows
 * selection i. Selection changes flow through SelectCharacter to UpdateSelectCharacter and
 * UpdateMaterialInfo. Selling runs from SellNow, optionally through the equipped-item warning
 * handled by OnReallySell, to PopupCharacterSellConfirm, then to OnSell, CheckDeleteObject and
 * OnSellConfirm, which sends WWWSellCharacter. Every pass over the cards skips slots with null
 * data, an idx below 1 or getState false.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupCharacterSell : PopupBase
{
    /// <summary>
    /// Number of material slots: two rows of three cards. It is also passed to CharacterList.init.
    /// </summary>
    private const int _materialMaxCount = 6;

    private CharacterList _listScript;
    private UILabel _listCountLabel;

    private UILabel _getRedLabel;
    private UILabel _getGreenLabel;
    private UILabel _getWhiteLabel;

    private int _materialCount;
    private int _getRed;
    private int _getGreen;
    private int _getWhite;

    public bool _isEssenceChange;

    List<CharacterCard> _listMaterialCard = new List<CharacterCard>();

    /// <summary>
    /// Each format template is taken from its label's text on the first InitPopup. Later updates
    /// format from the template rather than from text that already holds a number, and a second
    /// InitPopup does not overwrite it.
    /// </summary>
    private string _formatGetRed = string.Empty;
    private string _formatGetGreen = string.Empty;
    private string _formatGetWhite = string.Empty;

    public void InitPopup()
    {
        GameObject change = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        change.name = "CharacterList";

        Transform details = transform.FindChild("SellList");

        _listCountLabel = details.FindChild("ListCount").FindChild("Label").GetComponent<UILabel>();

        Transform priceInfo = details.FindChild("Price");

        _getRedLabel = priceInfo.FindChild("Red").FindChild("Count").GetComponent<UILabel>();
        if (string.IsNullOrEmpty(_formatGetRed))
            _formatGetRed = _getRedLabel.text;
        _getGreenLabel = priceInfo.FindChild("Green").FindChild("Count").GetComponent<UILabel>();
        if (string.IsNullOrEmpty(_formatGetGreen))
            _formatGetGreen = _getGreenLabel.text;
        _getWhiteLabel = priceInfo.FindChild("White").FindChild("Count").GetComponent<UILabel>();
        if (string.IsNullOrEmpty(_formatGetWhite))
            _formatGetWhite = _getWhiteLabel.text;

        GameObject objGridCol = details.FindChild("MaterialSet").FindChild("GridCol").gameObject;
        GameObject objGridRow = objGridCol.transform.FindChild("GridRow").gameObject;
        GameObject tempGridRow = null;

        GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

        // Fills the template row with three cards before it is cloned.
        for (int i = 0; i < 3; i++)
        {
            GameObject objAfterCard = NGUITools.AddChild(objGridRow, cardPrefab);
            CharacterCard objCard = objAfterCard.GetComponent<CharacterCard>();
        }

        // Cloning the filled row gives a second row with its own three cards; the scale is copied
        // so the clone matches the template row.
        tempGridRow = NGUITools.AddChild(objGridCol, objGridRow);
        tempGridRow.transform.localScale = objGridRow.transform.localScale;

        UIGrid newUIGrid = objGridRow.GetComponent<UIGrid>();
        UIGrid tempUIGrid = tempGridRow.GetComponent<UIGrid>();
        // Rows are laid out first, then the column, so the column places rows whose contents are
        // already arranged.
        newUIGrid.Reposition();
        tempUIGrid.Reposition();

        UIGrid uiCol = objGridCol.GetComponent<UIGrid>();
        uiCol.Reposition();

        // Clicks on the grid's card buttons reach Message, which deselects the clicked character.
        SceneDirector.BuildButtonMessage(uiCol.gameObject, this, "Message");

        // The first row is registered before the clone, which fixes slots 0–2 as the first row and
        // 3–5 as the second.
        setMaterialCard(newUIGrid);
        setMaterialCard(tempUIGrid);

        _listScript = change.AddComponent<CharacterList>();
        _listScript.init(BaseCard.CardType.Character_Sell_SelectItem, 5, _materialMaxCount, SelectCharacter);
        _listScript._isCheckNewMark = true;

        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        // Offsets the list panel's depth by this popup's panel depth, so the list stacks relative
        // to the popup rather than at an absolute depth.
        _listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

        UpdateMaterialInfo();
    }

    /// <summary>
    /// Appends the CharacterCard of every child in grid order, so child order decides the slot
    /// index.
    /// </summary>
    public void setMaterialCard(UIGrid grid)
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            CharacterCard objCard = grid.transform.GetChild(i).GetComponent<CharacterCard>();
                _listMaterialCard.Add(objCard);
        }
    }
    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        UpdateSelectCharacter();
        UpdateMaterialInfo();
    }

    /// <summary>
    /// Clears each slot, then fills it from the selection at the same index. The as cast yields
    /// null for anything that is not a Character, so slots past the last selection get null data.
    /// _listMaterialCard needs at least _materialMaxCount entries.
    /// </summary>
    void UpdateSelectCharacter()
    {
        for (int i = 0; i < _materialMaxCount; i++)
        {
            CharacterCard character = _listMaterialCard[i];
            character._data = null;
            Character data = _listScript.GetSelectedDataFromIndex(i) as Character;
            character.setCard(data, BaseCard.CardType.Character_Combine_Seleted);
        }
    }

    /// <summary>
    /// Counts the sellable cards and sums each card's sale value from its recruit row, looked up by
    /// design id and grade. The sale item type picks red, green or white; any other type adds
    /// nothing. The industry bonus is applied once to each total, not per card. For example, two
    /// cards worth 50 red and one worth 30 green give red 100 and green 30 before
    /// CalcIndustryValue.
    /// </summary>
    public void UpdateMaterialInfo()
    {
        _materialCount = 0;

        _getRed = 0;
        _getGreen = 0;
        _getWhite = 0;

        foreach (CharacterCard _card in _listMaterialCard)
        {
            if (_card._data == null || 1 > _card._data._idx)
                continue;
            if (_card.getState() == false)
                continue;

            Character target = _card._data as Character;
            _materialCount++;

            DesignCharacterRecruit recruitData = TableManager.Instance.GetCharacterRecruit(target._designId, (byte)target._grade);

            int saleType = recruitData._saleItemType;
            long saleValue = recruitData._saleItemValue;

            switch(saleType)
            {
                case (int)Item.eCATEGORY.ITEM_RED:
                    _getRed += (int)saleValue;
                    break;
                case (int)Item.eCATEGORY.ITEM_GREEN:
                    _getGreen += (int)saleValue;
                    break;
                case (int)Item.eCATEGORY.ITEM_WHITE:
                    _getWhite += (int)saleValue;
                    break;
            }
        }

        _getRed = Global.Instance.GetInventory().CalcIndustryValue(_getRed, DesignIndustry.FunctionType.Character_Sell);
        _getGreen = Global.Instance.GetInventory().CalcIndustryValue(_getGreen, DesignIndustry.FunctionType.Character_Sell);
        _getWhite = Global.Instance.GetInventory().CalcIndustryValue(_getWhite, DesignIndustry.FunctionType.Character_Sell);

        // These totals and _materialCount are the figures later passed to the confirm popup.
        _listCountLabel.text = string.Format(TableManager.String(103053), _materialCount);
        _getRedLabel.text = string.Format(_formatGetRed, _getRed);
        _getGreenLabel.text = string.Format(_formatGetGreen, _getGreen);
        _getWhiteLabel.text = string.Format(_formatGetWhite, _getWhite);
    }

    public CharacterList getCharacterList()
    {
        return _listScript;
    }

    /// <summary>
    /// Empties both the card data and the list's selected dictionary, then redraws so slots and
    /// totals read zero.
    /// </summary>
    public void ClearMaterialList()
    {
        foreach (CharacterCard _card in _listMaterialCard)
        {
            _card._data = null;
        }

        _listScript.GetSelectedDictionary().Clear();

        UpdateSelectCharacter();
        UpdateMaterialInfo();
    }

    /// <summary>
    /// Callback for the two-button equipped-item warning. On Yes, it re-checks that no selected
    /// character is deployed, exploring, registered or in the sanctum before opening the confirm
    /// popup. The message box is closed on every path, including the early return.
    /// </summary>
    public void OnReallySell(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            foreach (CharacterCard _card in _listMaterialCard)
            {
                if (_card._data == null || 1 > _card._data._idx)
                    continue;
                if (_card.getState() == false)
                    continue;

                if (Global.Instance.GetInventory().isCharacterDeploy(_card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterExplore(_card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterRegistration(_card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterSanctum(_card._data._idx))
                {
                    MsgBox.Instance.Close(popupObj);
                    InstanceMsg.Instance.AddMsg(TableManager.String(53524), InstanceMsg.Position.Center);
                    return;
                }
            }

            PopupCharacterSellConfirm popupScript = PopupManager.Instance.Show<PopupCharacterSellConfirm>(PopupManager.PopupType.CharacterSellConfirm, Define.PopupAnimation.Open, true);
            popupScript.InitPopup(_materialCount, _getRed, _getGreen, _getWhite);
        }

        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Clicking a filled material card first deselects that character in the list, then the
    /// button-name dispatch below runs.
    /// </summary>
    public override void Message(UIButton btn)
    {
        CharacterCard card = btn.GetComponent<CharacterCard>();
        if (null != card && card._data != null)
        {
            long idx = card._data._idx;
            _listScript.SelectListFromObjectIdx(idx);
            if (card._data != null && _listScript.GetSelectedDictionary().ContainsKey(idx) == true)
            {
                _listScript.releaseSeletedCard(idx);
            }
        }

        if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Exit"))
        {
            PopupCharacterInfo popupScript = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
            if (popupScript != null)
            {
                popupScript.ShowSpine(true);
                popupScript.UpdateCharacterList();
            }
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("SellNow"))
        {
            // Set when any selected character holds an item in one of its five slots (design id
            // above 0). That case routes through the warning box instead of straight to
            // confirmation.
            bool bSellCheck = false;

            foreach (CharacterCard _card in _listMaterialCard)
            {
                if (_card._data == null || 1 > _card._data._idx)
                    continue;
                if (_card.getState() == false)
                    continue;

                // A character that is deployed, exploring, registered or in the sanctum blocks the
                // whole sale.
                if (Global.Instance.GetInventory().isCharacterDeploy(_card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterExplore(_card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterRegistration(_card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterSanctum(_card._data._idx))
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53524), InstanceMsg.Position.Center);
                    return;
                }

                Character character = _card._data as Character;
                if (!bSellCheck && character._itemSlot1 != null && character._itemSlot1._designId > 0) bSellCheck = true;
                if (!bSellCheck && character._itemSlot2 != null && character._itemSlot2._designId > 0) bSellCheck = true;
                if (!bSellCheck && character._itemSlot3 != null && character._itemSlot3._designId > 0) bSellCheck = true;
                if (!bSellCheck && character._itemSlot4 != null && character._itemSlot4._designId > 0) bSellCheck = true;
                if (!bSellCheck && character._itemSlot5 != null && character._itemSlot5._designId > 0) bSellCheck = true;
            }

            if (!bSellCheck)
            {
                PopupCharacterSellConfirm popupScript = PopupManager.Instance.Show<PopupCharacterSellConfirm>(PopupManager.PopupType.CharacterSellConfirm, Define.PopupAnimation.Open, true);
                popupScript.InitPopup(_materialCount, _getRed, _getGreen, _getWhite);
            }
            else
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53540, OnReallySell);
            }
        }
    }

    /// <summary>
    /// Gathers the data of every sellable card and hands it to CheckDeleteObject, which reports
    /// through OnSellConfirm.
    /// </summary>
    public void OnSell()
    {
        List<BaseObject> objectList = new List<BaseObject>();
        foreach (CharacterCard _card in _listMaterialCard)
        {
            if (_card._data == null || 1 > _card._data._idx)
                continue;
            if (_card.getState() == false)
                continue;

            objectList.Add(_card._data);
        }

        CheckDeleteObject.Check(objectList, null, OnSellConfirm);
    }

    /// <summary>
    /// Only on a true result, builds a sell request holding the user id and each sellable card's
    /// idx, then sends it.
    /// </summary>
    public void OnSellConfirm(bool result)
    {
        if (result)
        {
            WWWSellCharacter www = WebConnector.Instance.Add<WWWSellCharacter>();
            www._inputParam._userId = Global.Instance._GameData._userId;

            foreach (CharacterCard _card in _listMaterialCard)
            {
                if (_card._data == null || 1 > _card._data._idx)
                    continue;
                if (_card.getState() == false)
                    continue;

                www._inputParam._idxList.Add(_card._data._idx);
            }

            www.Req();
        }
    }
}
