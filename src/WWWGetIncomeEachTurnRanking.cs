/*
 * Asks the server for the per-turn income ranking of a week and shows it in the income ranking
 * popup. Req stamps the current user id on the input, builds _webFormat with Ack as its WebResult
 * callback, and then calls the base Req. Ack parses the JSON reply into _outputParam. If the popup
 * is open, Ack either frees it on failure or hands it the list of rows. The row type is shared
 * with the weekly income ranking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetIncomeEachTurnRankingParamInput : WWWParamInput
{
	/// <summary>
	/// Set by the caller before Req; Req fills in only the user id.
	/// </summary>
	public int _weekofyear;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetIncomeEachTurnRankingParamOutput : WWWParamOutput
{
	public List<GetIncomeRankingPramOutPutData> _listData = new List<GetIncomeRankingPramOutPutData>();
}

/// <summary>
/// Loads the ranking of income in one turn for a week.
/// </summary>
public class WWWGetIncomeEachTurnRanking : WWWData
{
	#region [Field]
	private string _baseURL = "content/rank/getIncomeEachTurnRanking/";

	public GetIncomeEachTurnRankingParamInput _inputParam = new GetIncomeEachTurnRankingParamInput();
	public GetIncomeEachTurnRankingParamOutput _outputParam = new GetIncomeEachTurnRankingParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetIncomeEachTurnRankingParamOutput>(response);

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
