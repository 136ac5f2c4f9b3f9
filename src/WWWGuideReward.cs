/*
 * Claims the reward for a guide. Ack overwrites gold, cash, event cash and action point with the
 * server's values, records the guide as done and refreshes the money display. For a reward item of
 * type 99, it also opens the mail popup with the reward count placed according to the item's
 * detail type.
 */
using UnityEngine;

public class GuideRewardParamInput : WWWParamInput
{
	public int _guideID;
}

public class GuideRewardParamOutput : WWWParamOutput
{
	public int _guideID;
	public long _gold;
	public int _cash;
	public int _eventCash;
	public short _actionPoint;
}

public class WWWGuideReward : WWWData
{
	#region Fields

	private string						_baseURL = "content/account/guideReward/";
	public GuideRewardParamInput		_inputParam = new GuideRewardParamInput();
	public GuideRewardParamOutput		_outputParam = new GuideRewardParamOutput();

	#endregion
	#region PUBLIC
	/**
	 * - 가이드 보상을 서버에 요청한다.
	 */
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	/**
	 * - 응답 결과를 처리
	 */
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GuideRewardParamOutput>(response);

		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Assigned rather than added, so each field takes the server's value exactly as sent.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance.GetInventory().AddGuide(_outputParam._guideID);
		SceneDirector.Instance.UpdateMoneyInfo();

		DesignGuide _guideTable = TableManager.Instance.getGuide(_outputParam._guideID);
		DesignItem _rewardItem = TableManager.Instance.GetDesignItem(_guideTable._rewardType);
		if (_rewardItem._type == 99)
		{
			PopupMailGet _mailPopup = PopupManager.Instance.Show<PopupMailGet>(PopupManager.PopupType.MailGet, Define.PopupAnimation.Open, true);
			// Detail types 1, 2 and 3 put the reward count in the second, third or fourth
			// argument. Any other detail type leaves the opened popup without an InitPopup call.
			if (_rewardItem._detailType == 1)
			{
				_mailPopup.InitPopup(null, _guideTable._rewardCount, 0, 0, 0);
			}
			else if (_rewardItem._detailType == 2)
			{
				_mailPopup.InitPopup(null, 0, _guideTable._rewardCount, 0, 0);
			}
			else if (_rewardItem._detailType == 3)
			{
				_mailPopup.InitPopup(null, 0, 0, _guideTable._rewardCount, 0);
			}
		}

		return _outputParam;
	}
	#endregion
}
