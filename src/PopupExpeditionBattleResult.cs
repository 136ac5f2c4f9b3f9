/*
 * Shows the outcome of an expedition battle. A non-empty reward list in the shared inventory
 * counts as a win, and its items are laid out as cards in a grid before that list is emptied.
 * OnAdsReward later extends the grid after an ad, and OnAgainReward rebuilds it after a repeat
 * run; each repeat lowers the count that keeps the Again button visible. While an ad is pending,
 * the _isAds flag makes Message ignore every button. InitPopup must run first, because the other
 * methods use the grid, prefab and button objects it finds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupExpeditionBattleResult : PopupBase
{
    #region Members07
	private UIGrid _grid;
	private GameObject _prefab;
	private GameObject _ads;
	private GameObject _again;
	/// <summary>
	/// Repeat runs left. It starts at the VISIT_MAXADD config value and is forced to zero below the
	/// quick-visit honor level.
	/// </summary>
	private int _againRemainCount;
    private bool _isWin;
    /// <summary>
    /// Set when an ad is requested. OnAds (result 0), OnAdsReward and OnAdsFail clear it.
    /// </summary>
    private bool _isAds;
    #endregion
    #region Methods06
	public void InitPopup(int addTurn)
	{
		_grid = transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();
		_prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        // Win or loss depends only on whether the inventory reward list has entries. An empty list
        // shows the lose layout with no rewards.
        _isWin = Global.Instance._GameData._inventory._expeditionRewardList.Count > 0;
        int goldCount = 0;
		for(int i = 0; i < Global.Instance._GameData._inventory._expeditionRewardList.Count; i++)
		{
			ExpeditionReward reward = Global.Instance._GameData._inventory._expeditionRewardList[i];
            DesignItem designItem = TableManager.Instance.GetDesignItem(reward._itemId);
			if(designItem == null)
				continue;

			GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefab);
			ItemCard card = obj.GetComponent<ItemCard>();
			Item item = new Item();
			item._designId = reward._itemId;
			item._count = reward._itemCount;
			item._isCondition = true;

			card.setCard(item, BaseCard.CardType.Item_Normal, false, null);
            // goldCount counts rewards with item id 1 and stays at -1 once any other id appears.
            // For ids [1,1] it ends at 2; for [1,5] it ends at -1. A reward skipped for lacking a
            // design entry leaves the count short of the list length.
            if (reward._itemId == 1 && goldCount != -1)
            {
                goldCount++;
            }
            else
            {
                goldCount = -1;
            }
		}

        // Union progress is sent only when every listed reward was item id 1. The win check keeps
        // an empty list (0 == 0) from counting.
        if (_isWin && goldCount == Global.Instance._GameData._inventory._expeditionRewardList.Count)
        {
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Get_Expendition_Gold, 0, 1L, false);
        }

        _grid.Reposition();

        UILabel turnLabel = transform.Find("TurnLabel").GetComponent<UILabel>();
        turnLabel.text = string.Format(TableManager.String(62251), addTurn);

        transform.Find("Reward").gameObject.SetActive(_isWin);
        transform.Find("WinLabel").gameObject.SetActive(_isWin);
        transform.Find("LoseLabel").gameObject.SetActive(!_isWin);

        // The list is emptied once shown, so OnAdsReward sees only entries added to it after this
        // point.
        Global.Instance.GetInventory()._expeditionRewardList.Clear();

		_ads = transform.FindChild("Ads").gameObject;
		if(Global.Instance.GetInventory()._expeditionIsAds)
		{
			_ads.SetActive(true);
		}
		else
		{
			_ads.SetActive(false);
		}

		_again = transform.FindChild("Again").gameObject;
		_againRemainCount = int.Parse(TableManager.GameConfig("VISIT_MAXADD"));
        
        int quickVisitLevel = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_QUICKVISIT"));
        DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		// Below the honor level that opens quick visit, no repeat runs are allowed, whatever the
		// config maximum.
		if(designHonor._index < quickVisitLevel)
		{
			_againRemainCount = 0;
		}

		UpdateRemainCount();
    }

	public void UpdateRemainCount()
	{
		if(1 > _againRemainCount || !_isWin)
		{
			_again.SetActive(false);
		}
		else
		{
			_again.SetActive(true);
		}
	}
    #endregion
    #region Callback05
    public override void Message(UIButton btn)
    {
        // Every button, Close included, is ignored while an ad result is still outstanding.
        if (_isAds)
        {
            return;
        }

        if (btn.gameObject.name.Equals("Close"))
        {
            Global.Instance.GetInventory()._expeditionIsAds = false;
            Tutorial.CheckTutorial(DesignTutorial.Group.ExpeditionReturn, null);
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Ads"))
        {
            _isAds = true;
            AdsIntegration.Instance.Show(AdsIntegration.eType.expedition, OnAds);
        }
        else if (btn.gameObject.name.Equals("Again"))
        {
            if (!_isWin)
            {
                return;
            }
            // The warning popup appears unless the ExpeditionAgainWarning option is 1. Otherwise
            // the repeat request goes out directly.
            bool isShow = Option.GetOption(Option.OptionType.ExpeditionAgainWarning, 0) != 1;

            if (isShow)
            {
                PopupExpeditionAgainWarning popup = PopupManager.Instance.Show<PopupExpeditionAgainWarning>(PopupManager.PopupType.ExpeditionAgainWarning, Define.PopupAnimation.Open, true);
                popup.InitPopup();
            }
            else
            {
                OnExpeditionAgain(btn);
            }
        }
    }
	
	public void OnExpeditionAgain(UIButton btn = null)
	{
		// A repeat needs at least EXPLOREWORLD_NEEDTICKET action points and room in the inventory.
		// If either check fails, a message is shown and nothing is sent.
		if(Global.Instance._GameData._actionPoint < Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")))
		{
			InstanceMsg.Instance.AddMsg(62201, InstanceMsg.Position.Top, 1f);
			return;
		}
		if(Global.Instance._GameData.isItemFull(0))
		{
			InstanceMsg.Instance.AddMsg(53562, InstanceMsg.Position.Top, 1f);
			return;
		}
		PopupFXQuickExpedition popup = PopupManager.Instance.Show<PopupFXQuickExpedition>(PopupManager.PopupType.FX_QuickExpedition, Define.PopupAnimation.None, false);
		popup.InitPopup();
		WWWExpeditionAgain www = WebConnector.Instance.Add<WWWExpeditionAgain>();
        if (null != btn)
        {
            www._reqButton = btn;
        }
		www.Req();
	}

    /// <summary>
    /// Handles the message box shown when OnAds receives 2. It still sends the ad-play request with
    /// type 8, then closes that box.
    /// </summary>
    public void OnAdsNotShow(GameObject popupObj, UIButton btn)
    {
        WWWPlayAds www = WebConnector.Instance.Add<WWWPlayAds>();
        www._inputParam._type = 8;
        www.Req();
        MsgBox.Instance.Close(popupObj);
    }

    public void OnAds(int isShow)
    {
        // A result of 0 clears the pending flag and shows a message. A result of 2 shows a message
        // answered by OnAdsNotShow and leaves _isAds set. Any other value sends the ad-play
        // request with type 8.
        if (isShow == 0)
        {
            _isAds = false;
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
            return;
        }
        else if (isShow == 2)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);
            return;
        }

        WWWPlayAds www = WebConnector.Instance.Add<WWWPlayAds>();
        www._inputParam._type = 8;
        www.Req();
    }

    /// <summary>
    /// Appends the ad bonus cards next to the first rewards, then empties the list and clears both
    /// ad flags. It also shows RewardPlus and hides the Ads button.
    /// </summary>
    public void OnAdsReward()
	{
		for(int i = 0; i < Global.Instance._GameData._inventory._expeditionRewardList.Count; i++)
		{
			ExpeditionReward reward = Global.Instance._GameData._inventory._expeditionRewardList[i];
            DesignItem designItem = TableManager.Instance.GetDesignItem(reward._itemId);
			if(designItem == null)
				continue;

			GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefab);
			ItemCard card = obj.GetComponent<ItemCard>();

			Item item = new Item();
			item._designId = reward._itemId;
			item._count = reward._itemCount;
			item._isCondition = true;

			card.setCard(item, BaseCard.CardType.Item_Normal, false, null);
		}
		_grid.Reposition();

		Global.Instance.GetInventory()._expeditionRewardList.Clear();
		Global.Instance.GetInventory()._expeditionIsAds = false;

		transform.FindChild("RewardPlus").gameObject.SetActive(true);
		_ads.SetActive(false);
        _isAds = false;
	}

    public void OnAdsFail()
    {
        _isAds = false;
    }

	/// <summary>
	/// Replaces every card with the repeat run's rewards, each with a pickup effect attached.
	/// RewardPlus is hidden, and the Ads button follows isAds.
	/// </summary>
	public void OnAgainReward(List<ExpeditionReward> rewardList, bool isAds)
	{
		Util.RemoveChild(_grid.transform, true);
        
        GameObject fxPrefab = ResManager.GetObject("FxData/", "Prefab_Fx_GetItem2");

		for(int i = 0; i < rewardList.Count; i++)
		{
			ExpeditionReward reward = rewardList[i];
			
            DesignItem designItem = TableManager.Instance.GetDesignItem(reward._itemId);
			if(designItem == null)
				continue;

			GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefab);
			ItemCard card = obj.GetComponent<ItemCard>();

			Item item = new Item();
			item._designId = reward._itemId;
			item._count = reward._itemCount;
			item._isCondition = true;

			card.setCard(item, BaseCard.CardType.Item_Normal, false, null);
            NGUITools.AddChild(obj, fxPrefab);
		}
		_grid.Reposition();

		transform.FindChild("RewardPlus").gameObject.SetActive(false);
		if(isAds)
		{
			_ads.SetActive(true);
		}
		else
		{
			_ads.SetActive(false);
		}
		
		// Each repeat uses up one run. At zero, UpdateRemainCount hides Again.
		_againRemainCount--;
		UpdateRemainCount();
	}
    #endregion
}
