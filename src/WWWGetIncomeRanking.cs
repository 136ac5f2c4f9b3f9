/*
 * Asks the server for the income ranking of a week and passes the rows to the income ranking
 * popup. Req sets the user id, builds _webFormat with Ack as the callback, and calls the base Req.
 * Ack parses the JSON reply and, if the popup is open, calls ResetBlock on failure or UpdateList
 * on success. GetIncomeRankingPramOutPutData, declared here, is also the row type of the per-turn
 * ranking reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetIncomeRankingParamInput : WWWParamInput
{
	public int _weekofyear;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetIncomeRankingParamOutput : WWWParamOutput
{
	public List<GetIncomeRankingPramOutPutData> _listData = new List<GetIncomeRankingPramOutPutData>();
}

/// <summary>
/// Serializable so JsonUtility can fill the list elements; each element is one ranked user.
/// </summary>
[System.Serializable]
public class GetIncomeRankingPramOutPutData
{
	public int _rank;
	public int _userId;
	public string _userName;
	public string _guildName;
	/// <summary>
	/// A long, so profits beyond the int range still fit.
	/// </summary>
	public long _profit;
}

/// <summary>
/// Loads the income ranking of a week.
/// </summary>
public class WWWGetIncomeRanking : WWWData
{
	#region [Field]
	private string _baseURL = "content/rank/getIncomeRanking/";

	public GetIncomeRankingParamInput _inputParam = new GetIncomeRankingParamInput();
	public GetIncomeRankingParamOutput _outputParam = new GetIncomeRankingParamOutput();
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetIncomeRankingParamOutput>(response);

		PopupIncomeRanking popup = PopupManager.Instance.GetPopupScript<PopupIncomeRanking>(PopupManager.PopupType.IncomeRanking);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			// The popup waits for this reply; a failure frees it.
			if (popup != null)
			{
				popup.ResetBlock();
			}
			Log.Error("response content error");
			return _outputParam;
		}

		if (popup != null)
		{
			popup.UpdateList(_outputParam._listData);
		}

		return _outputParam;
	}
	#endregion
}
