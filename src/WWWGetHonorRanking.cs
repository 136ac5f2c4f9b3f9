/*
 * Loads the honor ranking of a given week and hands the list to the ranking popup if it is open.
 * On failure the popup's block is reset, so the popup is not left waiting. The ranking is not
 * stored anywhere else.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetHonorRankingParamInput : WWWParamInput
{
	/// <summary>
	/// The week number of the ranking requested.
	/// </summary>
	public int _weekofyear;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetHonorRankingParamOutput : WWWParamOutput
{
	public List<GetHonorRankingPramOutPutData> _listData = new List<GetHonorRankingPramOutPutData>();
}

[System.Serializable]
public class GetHonorRankingPramOutPutData
{
	/// <summary>
	/// The position in the ranking as the server sends it; the client does not re-sort the list.
	/// </summary>
	public int _rank;
	public int _userId;
	public string _userName;
	public string _guildName;
	public int _honorPoint;
}

/// <summary>
/// Loads the honor ranking of a week.
/// </summary>
public class WWWGetHonorRanking : WWWData
{
	#region [Field]
	private string _baseURL = "content/rank/getHonorRanking/";

	public GetHonorRankingParamInput _inputParam = new GetHonorRankingParamInput();
	public GetHonorRankingParamOutput _outputParam = new GetHonorRankingParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetHonorRankingParamOutput>(response);

		// Looked up before the result check, so both the failure and the success branch can use
		// it.
		PopupLevelRanking popup = PopupManager.Instance.GetPopupScript<PopupLevelRanking>(PopupManager.PopupType.LevelRanking);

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
			// Reached only on success; the popup gets _listData, even if that list is empty.
			popup.UpdateList(_outputParam._listData);
		}

		return _outputParam;
	}
	#endregion
}
