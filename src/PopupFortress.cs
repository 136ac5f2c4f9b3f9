/*
 * Popup for one fortress, looked up by index from the inventory. InitPopup loads the fortress data
 * and its design row, then fills the icon, the monster and reward card grids, the stage markers
 * and the remaining-time label. Update refreshes the time label at most every ten seconds. Buttons
 * close the popup, ask for confirmation before sending a cancel request, or open the boss or
 * normal battle popup. The occupy and cancel paths both first remove the fortress from the
 * inventory and close if its time limit has passed.
 */
using System;
using UnityEngine;

public class PopupFortress : PopupBase
{
    /// <summary>
    /// Snapshot taken in InitPopup; Message and OnFortressCancel re-read the fortress by _fortIdx
    /// instead of using it.
    /// </summary>
    FortressData _fortressData;
    DesignFort _designFort;
    UILabel _limitTimeLabel;
    private long _fortIdx;
    private int _fortId;
    /// <summary>
    /// Whole second of the last time-label refresh; -1 until the first refresh.
    /// </summary>
    private int _prevSeconds = -1;

    void Update()
    {
        // Ten-second throttle. With _prevSeconds at 20, the label refreshes again once the
        // truncated time reaches 30.
        if (_prevSeconds == -1 || 10 <= (int)Math.Truncate(Time.time) - _prevSeconds)
        {
            _prevSeconds = (int)Math.Truncate(Time.time);
        }
        else
        {
            return;
        }

        UpdateLimitTime();
    }

    public void InitPopup( long fortIdx )
    {
        _fortIdx = fortIdx;
        _fortressData = Global.Instance.GetInventory().GetFortress(_fortIdx);
        _fortId = _fortressData._fortId;

        _designFort = TableManager.Instance.getFort(_fortId);

        // Fetched before UpdateLimitTime is called, since that method returns early while this
        // label is null.
        _limitTimeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        {
            UISprite icon = transform.Find("FortressIcon").GetComponent<UISprite>();
            icon.atlas = ResManager.GetAtlas(_designFort._folder, _designFort._atlas);
            icon.spriteName = _designFort._image;
        }

        // These add card children without clearing the grids, so each call appends to what is
        // already there.
        UpdateMonsterList();
        UpdateRewardList();

        UpdateStage();
        UpdateLimitTime();

        Tutorial.CheckTutorial(DesignTutorial.Group.FirstFortress, null);
    }

	public void UpdateStage()
    {
        // 배틀 진행에 대한 상태값
        int state = _fortressData._stageLevel;

        Transform group = transform.Find("Stage");
        {
            // Expects exactly five children named Stage1 to Stage5 under Stage.
            for (int index = 0; index < 5; index++)
            {
                Transform stage = group.Find("Stage" + (index + 1));

                // A stage counts as cleared when its number is below _stageLevel. For example,
                // _stageLevel 3 shows AfterClear on Stage1 and Stage2 and BeforeClear on Stage3 to
                // Stage5.
                bool beforeState = (index + 1 < state) ? false : true;
                stage.Find("BeforeClear").gameObject.SetActive(beforeState);
                stage.Find("AfterClear").gameObject.SetActive(!beforeState);

                // Only the first _designFort._stage slots stay active; a value of 3 hides Stage4
                // and Stage5.
                if (index < _designFort._stage)
                {
                    stage.gameObject.SetActive(true);
                }
                else
                {
                    stage.gameObject.SetActive(false);
                }
            }
        }
    }

    public void UpdateMonsterList()
    {        
        GameObject itemCardObject = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        UIGrid itemCardGrid = transform.Find("Monster").Find("MonsterCard").GetComponent<UIGrid>();

        foreach( int monsterID in _designFort._monster )
        {                        
            // Adds one card per monster ID in the design, and Reposition then lays the grid out.
            var obj = NGUITools.AddChild(itemCardGrid.gameObject, itemCardObject);
            var designItem = TableManager.Instance.GetMonster(monsterID);
            var itemCard = obj.GetComponent<MonsterCard>();
			itemCard.setCard(designItem, BaseCard.CardType.Monster_Normal, false);
        }

        itemCardGrid.Reposition();
    }

    public void UpdateRewardList()
    {

        GameObject itemCardObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        UIGrid itemCardGrid = transform.Find("Reward").Find("ItemCard").GetComponent<UIGrid>();

        foreach (DesignFort.RewardItemData data in _designFort._rewardItemList)
        {
            var obj = NGUITools.AddChild(itemCardGrid.gameObject, itemCardObject);
            // Each reward entry's _rewardItemType is used as the design item ID for its card.
            var designItem = TableManager.Instance.GetDesignItem(data._rewardItemType);
            var itemCard = obj.GetComponent<ItemCard>();
            itemCard.setCard(designItem, BaseCard.CardType.Monster_Normal, false);
        }

        itemCardGrid.Reposition();
    }

    private void UpdateLimitTime()
    {
        if (_limitTimeLabel == null) return;

        // Reads _fortRemain from the snapshot taken in InitPopup.
        TimeSpan remain = _fortressData._fortRemain;

        // Shows the largest non-zero unit. For example, 2h 30m uses the hours string with 2, 0h
        // 45m uses the minutes string with 45, and less than a minute uses the fixed string.
        if (remain.Hours > 0)
        {
            _limitTimeLabel.text = string.Format(TableManager.String(106211), remain.Hours);
        }
        else if (0 < remain.Minutes)
        {
            _limitTimeLabel.text = string.Format(TableManager.String(106212), remain.Minutes);
        }
        else
        {
            _limitTimeLabel.text = TableManager.String(106213);
        }
    }

    public override void Message(UIButton btn)
    {
        // 이벤트 처리
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
        }
        else
        if (btn.gameObject.name.Equals("Cancel"))
        {
            // Two-button confirmation box; OnFortressCancel handles the answer.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 106210, OnFortressCancel);
        }
        else
        if (btn.gameObject.name.Equals("Occupy"))
        {
            FortressData fortressData = Global.Instance.GetInventory().GetFortress(_fortIdx);

            // Compares the time limit with UTC now plus nine hours. At or past that point, the
            // fortress is removed from the inventory and the popup closes without starting a
            // battle.
            if (fortressData._timeLimit <= System.DateTime.UtcNow.AddHours(9))
            {
                Global.Instance.GetInventory().RemoveFortress(_fortIdx);
                PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
                return;
            }

            _fortId = fortressData._fortId;

            //보스인지 아닌지 체크
            if (fortressData._isBoss)
            {
                // Boss fortresses open the boss battle popup and all others open the normal one;
                // both receive the fortress tile ID.
                PopupOtherWorldBattleBoss popup = PopupManager.Instance.Show<PopupOtherWorldBattleBoss>(PopupManager.PopupType.OtherWorldBattle_Boss, Define.PopupAnimation.Open);

                popup.InitPopup(Battle.BattleType.Battle_Other_Fortress_Boss, fortressData._tileId, null);
            }
            else
            {
                PopupOtherWorldBattle popup = PopupManager.Instance.Show<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle, Define.PopupAnimation.Open);

                popup.InitPopup(Battle.BattleType.Battle_Other_Fortress, fortressData._tileId, null);
            }
		}
    }


	/// <summary>
	/// Callback for the cancel confirmation. Any button other than Yes only closes the box.
	/// </summary>
	public void OnFortressCancel( GameObject popupObj, UIButton btn )
	{
		if( btn.gameObject.name.Equals( "Yes" ) )
		{
            FortressData fortressData = Global.Instance.GetInventory().GetFortress(_fortIdx);
            // Same expiry check as Occupy. An expired fortress is removed locally and no server
            // request is sent.
            if (fortressData._timeLimit <= System.DateTime.UtcNow.AddHours(9))
            {
                Global.Instance.GetInventory().RemoveFortress(_fortIdx);
                MsgBox.Instance.Close(popupObj);
                return;
            }
            _fortId = fortressData._fortId;

            // The request carries the world, city, tile and fortress IDs and indexes, plus the
            // pressed button.
            WWWCancelFortress wwwCancelFortress = WebConnector.Instance.Add<WWWCancelFortress>();
            wwwCancelFortress._inputParam._worldId = fortressData._worldId;
            wwwCancelFortress._inputParam._cityId = fortressData._cityId;
            wwwCancelFortress._inputParam._tileIdx = fortressData._tileIdx;
            wwwCancelFortress._inputParam._tileId = fortressData._tileId;
            wwwCancelFortress._inputParam._fortressIdx = fortressData._fortIdx;
            wwwCancelFortress._inputParam._fortressId = fortressData._fortId;
            wwwCancelFortress._reqButton = btn;
            wwwCancelFortress.Req();

		}

		// Closes the box after a Yes that sent the request, and after any other button.
		MsgBox.Instance.Close( popupObj );
	}
}
