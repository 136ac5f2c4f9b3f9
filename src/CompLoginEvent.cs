/*
 * Shows one day of a daily login event. InitData stores the day's data, adds a reward item card
 * under ItemPosition, shows either the Today or the NotToday label set with the day number, and
 * then sets the reward buttons and the stamp. UpdataData and UpdateComplete both read the day's
 * reward status from the inventory. SetReward plays the stamp animation after a claim and
 * refreshes the buttons. Clicking GetRewardBtn sends a reward request for this day.
 */
using UnityEngine;

public class CompLoginEvent : MonoBehaviour 
{
    private LoginEventData _loginEventData;

	public void InitData(LoginEventData loginEventData, byte toDay)
    {
        _loginEventData = loginEventData;

        // Message acts only on the button named GetRewardBtn.
        SceneDirector.BuildButtonMessage(gameObject, this, "Message");

        Item item = new Item();
        item._designId = loginEventData._rewardType;
        item._count = loginEventData._rewardValue;
        item._isCondition = true;

        GameObject _itemObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        GameObject obj = NGUITools.AddChild(transform.Find("ItemPosition").gameObject, _itemObj);
        ItemCard ItemCard = obj.GetComponent<ItemCard>();

        ItemCard.setCard(item);

        GameObject dayLabelNotTodayObj = transform.Find("NotToday").gameObject;
        // Exactly one of NotToday and Today is active: NotToday when toDay differs from this
        // entry's day, Today when they match. Both get the same day number.
        dayLabelNotTodayObj.SetActive(toDay != loginEventData._day ? true : false);

        UILabel dayLabel = dayLabelNotTodayObj.transform.Find("Labels").Find("CountLabel").GetComponent<UILabel>();
        dayLabel.text = loginEventData._day.ToString();

        GameObject dayLabelTodayObj = transform.Find("Today").gameObject;
        dayLabelTodayObj.SetActive(toDay == loginEventData._day ? true : false);

        dayLabel = dayLabelTodayObj.transform.Find("Labels").Find("CountLabel").GetComponent<UILabel>();
        dayLabel.text = loginEventData._day.ToString();

        UpdataData();
        UpdateComplete();
	}

	public void UpdataData()
    {
        GameObject getRewardBtnObj = transform.Find("GetRewardBtn").gameObject;
        GameObject afetrRewardBtnObj = transform.Find("AfterRewardBtn").gameObject;
        // Both buttons start hidden, so with no status from the inventory neither button shows. A
        // claimed day shows AfterRewardBtn, and an unclaimed day shows GetRewardBtn only when
        // _checkDay is set.
        getRewardBtnObj.SetActive(false);
        afetrRewardBtnObj.SetActive(false);

        GetLoginEventOutPutData getLoginEventOutPutData = Global.Instance.GetInventory().GetLoginEventReward(_loginEventData._day);
        if (getLoginEventOutPutData != null)
        {
            if (getLoginEventOutPutData._checkDayReward)
            {
                afetrRewardBtnObj.SetActive(true);
            }
            else
            {
                if (getLoginEventOutPutData._checkDay)
                {
                    getRewardBtnObj.SetActive(true);
                }
            }
        }
	}

    void UpdateComplete()
    {
        GetLoginEventOutPutData getLoginEventOutPutData = Global.Instance.GetInventory().GetLoginEventReward(_loginEventData._day);

        GameObject completeMark = transform.Find("CompleteMark").gameObject;
        if (getLoginEventOutPutData != null)
        {
            // The stamp mirrors the claimed flag and stays hidden when the inventory has no status
            // for this day.
            completeMark.SetActive(getLoginEventOutPutData._checkDayReward);
        }
        else
        {
            completeMark.SetActive(false);
        }
    }

    public void SetReward()
    {
        GameObject comp = transform.Find("CompleteMark").gameObject;
        // The stamp is shown here directly instead of through UpdateComplete, and the buttons are
        // then refreshed from the inventory status.
        comp.SetActive(true);

        Animation anim1 = comp.transform.Find("axis_ani").GetComponent< Animation>();
        anim1.Play("Ani_DailyLoginEventStamp");

        UpdataData();
    }

    public void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("GetRewardBtn"))
        {
            // Only the request is sent here; the display is not changed by this handler.
            WWWLoginEventReward login = WebConnector.Instance.Add<WWWLoginEventReward>();
            login._inputParam._day = _loginEventData._day;
            login.Req();
        }
    }
}
