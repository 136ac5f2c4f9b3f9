/*
 * Sends a list of platform friend ids and, on success, passes the whole reply to the friends popup
 * if it is open. Nothing is stored in the global game data, so an absent popup means the reply is
 * used only by the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetFriendsInfoParamInput : WWWParamInput
{
	/// <summary>
	/// Filled by the caller before Req; the server answers for this batch of ids.
	/// </summary>
	public List<string> _idList = new List<string>(); // platform friend ids
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetFriendsInfoParamOutput : WWWParamOutput
{
	public List<GetFriendsInfoData> _dataList = new List<GetFriendsInfoData>();
}

/// <summary>
/// Loads the game data of a batch of platform friends for the friends popup.
/// </summary>
public class WWWGetFriendsInfo : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/getFriendsInfo/";

	public GetFriendsInfoParamInput _inputParam = new GetFriendsInfoParamInput();
	public GetFriendsInfoParamOutput _outputParam = new GetFriendsInfoParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetFriendsInfoParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
		if (popup != null)
		{
			// The popup receives the whole reply object, not just _dataList.
			popup.RecvServerData(_outputParam);
		}

		return _outputParam;
	}
	#endregion
}
