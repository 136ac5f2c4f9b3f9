using UnityEngine;
using System.Collections.Generic;

using System;
using LitJson;

public class PopupDailyLoginEvent : PopupBase
{
	private DesignLoginEvent _designLoginEvent = null;

	// Scroll View
	private UIScrollView _scrollView = null;
	private UIGrid _grid = null;
	private Dictionary<byte, CompLoginEvent> _compLoginEventData = new Dictionary<byte, CompLoginEvent>();

	public void InitPopup()
	{
		_designLoginEvent = TableManager.Instance.GetLoginEvent(Global.Instance.GetInventory()._loginEventID);
		if(_designLoginEvent == null)
		{
			# if DEBUG_BUILD
			Global.Instance.PrintLogConsole("_designLoginEvent is null !!!!\n selete Login Event is " + Global.Instance.GetInventory()._loginEventID);
			#endif
			Invoke("ClosePopup", 0.2f);
			return;
		}



		UISprite sptBackground = null;
		UILabel label = null;

		sptBackground = this.transform.Find("Background").GetComponent<UISprite>();
		sptBackground.atlas = ResManager.GetAtlas(_designLoginEvent._folder, _designLoginEvent._atlas);
		sptBackground.spriteName = _designLoginEvent._image;
	
		// title
		label = this.transform.Find("Labels").Find("Title").GetComponent<UILabel>();
		label.text = TableManager.String(_designLoginEvent._name);

		//desc
		label = this.transform.Find("Labels").Find("Desc").GetComponent<UILabel>();
		label.text = TableManager.String(_designLoginEvent._desc);

		// EventPeriod!!
		label = this.transform.Find("Labels").Find("Period").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(100701),
		                           _designLoginEvent._startTime.Month, _designLoginEvent._startTime.Day, 
		                           _designLoginEvent._startTime.Hour, _designLoginEvent._startTime.Minute,
		                           _designLoginEvent._endTime.Month, _designLoginEvent._endTime.Day,
		                           _designLoginEvent._endTime.Hour, _designLoginEvent._endTime.Minute);

		// daily
		System.DateTime eventStart = Global.Instance.GetInventory().GetLoginEventStartTime();
		System.DateTime eventEnd = eventStart.AddDays(_designLoginEvent._eventDay);
		label = this.transform.Find("Labels").Find("EventDay").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(100708), 
		                           eventStart.Month, eventStart.Day,
		                           eventStart.Hour, eventStart.Minute,
		                           eventEnd.Month, eventEnd.Day,
		                           eventEnd.Hour, eventEnd.Minute);
		
		//success reward, success reward
		InitSuccessReward();
		
		byte today = Global.Instance.GetInventory().GetLoginEventToday();
		
		// successReward Setting 
		// 7day, 14day, ...
		GameObject itemCardSetPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_DailyLoginEventSet");

		_scrollView = this.transform.Find("RewardList").Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		
		GameObject card = null;
		CompLoginEvent compLoginEvent = null;
		
		//reward List
		foreach(LoginEventData data in _designLoginEvent._rewardData.Values)
		{
			card = NGUITools.AddChild(_grid.gameObject, itemCardSetPrefab);
			card.name = "Day" + data._day;

			compLoginEvent = card.AddComponent<CompLoginEvent>();
			compLoginEvent.InitData(data, today); // check complete Mark

			_compLoginEventData.Add(data._day, compLoginEvent);
		}
		
		_grid.Reposition();
		_scrollView.ResetPosition();

		// focus today
		Invoke("ToDayFocus", 0.3f);

	}

	private void ToDayFocus()
	{
		byte today = Global.Instance.GetInventory().GetLoginEventToday();
		CompLoginEvent compLoginEvent = null;
		_compLoginEventData.TryGetValue(today, out compLoginEvent);
		if(compLoginEvent != null)
		{
			Util.MoveScrollView(_scrollView, compLoginEvent.transform, false, true);
		}
	}

	// successReward Init
	private void InitSuccessReward()
	{
		Transform finalRewardTransform = this.transform.Find("FinalReward");
		
		// Success Count
		UILabel label = finalRewardTransform.Find("Labels").Find("CountLabel").GetComponent<UILabel>();
		label.text = _designLoginEvent._successCount.ToString();
		
		if(_designLoginEvent._successRewardType > 0)
		{
            global::Item item = new global::Item();;
			item._designId = _designLoginEvent._successRewardType;
			item._count = _designLoginEvent._successRewardValue;
			item._isCondition = true;
			
			GameObject itemPrefab = ResManager.GetObject("Prefab/Object/","Prefab_ItemCard");
			GameObject itemPosition = NGUITools.AddChild(finalRewardTransform.Find("ItemPosition").gameObject, itemPrefab);
			ItemCard card = itemPosition.GetComponent<ItemCard>();
			card.setCard(item, BaseCard.CardType.Item_Normal, false);
		}

		// Success Reward Use Check !
		UpdateSuccessReward();
		UpdateSuccessRewardComplete();
	}

	public void UpdateSuccessReward() // Day Reward
	{
		GameObject btnFinalReward = this.transform.Find("FinalReward").Find("GetRewardBtn").gameObject;
		GameObject btnAfterReward = this.transform.Find("FinalReward").Find("AfterRewardBtn").gameObject;
		btnFinalReward.SetActive(false);
		btnAfterReward.SetActive(false);
        // data setting
        if (_designLoginEvent._successRewardType == 0)
			return; // don't have special reward / event.

		GetLoginEventOutPutData data = Global.Instance.GetInventory().GetLoginEventReward(0);
		int successCount = Global.Instance.GetInventory().GetLoginEventSuccessCount();
		if(data != null)
		{
			if(data._checkDayReward) // already daily reward
				btnAfterReward.SetActive(true);
			else if(successCount >= _designLoginEvent._successCount)
				btnFinalReward.SetActive(true);
        }

    }

	public void UpdateSuccessRewardComplete()
	{
		GetLoginEventOutPutData data = Global.Instance.GetInventory().GetLoginEventReward(0);
		GameObject objCheck = this.transform.Find("FinalReward").Find("CompleteMark").gameObject;
		objCheck.SetActive(data != null && data._checkDayReward);
	}


	public void SetLoginEventDataReward(byte day)
	{
		if(day == 0)
		{
			GameObject objCheck = this.transform.Find("FinalReward").Find("CompleteMark").gameObject;
			objCheck.SetActive(true);
			
			Animation anim = objCheck.transform.Find("axis_ani").GetComponent<Animation>();
			anim.Play("Ani_DailyLoginEventStamp");
			
			UpdateSuccessReward();
			
		}
		else
		{
			CompLoginEvent obj = null;
			if(_compLoginEventData.TryGetValue(day, out obj))
			{
				obj.SetReward();

			}

		}
	}

	private void ClosePopup()
	{
		PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			ClosePopup();
		}
		else if(btn.gameObject.name.Equals("GetRewardBtn"))
		{
			WWWLoginEventReward www = WebConnector.Instance.Add<WWWLoginEventReward>();
			www._inputParam._day = 0;
			www.Req();
		}
	}
}
