/*
 * Logs in and, on a successful reply, copies the user's profile, currencies, action points with
 * their update times, storage limits and guild from the reply into the shared GameData. It also
 * stores the session's request key on WebConnector and the guest id on Global, then tells
 * LoginManager. The caller fills _inputParam and calls Req, and WWWData posts it and runs Ack with
 * the reply text. On a non-success result LoginManager still hears, with false, and the returned
 * result makes the base request end as failed.
 */
using UnityEngine;

/// <summary>
/// Logs in to the game's server; LoginManager hears how it went.
/// </summary>
public class WWWConnect : WWWData
{
	// base url
	private string _baseURL = "content/user/connect/";

	/// <summary>
	/// Req does not set _userId on this input, so it is sent as the caller left it.
	/// </summary>
	public ConnectParamInput _inputParam = new ConnectParamInput();
	public ConnectParamOutput _outputParam = new ConnectParamOutput();

	public WWWConnect()
	{
	}

	public override void Req()
	{
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		// response data
		_outputParam = JsonUtility.FromJson<ConnectParamOutput>(response);

		// Returning the output with its failed result makes WWWData end the request as
		// RESULT_FAIL, which goes to WebConnector.ReportFail unless a loader runs it.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			LoginManager.Instance.ConnectAck(this, false);
			return _outputParam;
		}

		// The requests that the record's setters send (mission progress) go with the session's key.
		WebConnector.Instance._requestKey = _outputParam._requestKey;
		GameData gameData = Global.Instance._GameData;
		gameData._userId = _outputParam._userId;
		gameData._userName = _outputParam._userName;
		gameData._gold = _outputParam._gold;
		gameData._cash = _outputParam._cash;
		gameData._eventCash = _outputParam._eventCash;
		gameData._honorPoint = _outputParam._honorPoint;
		gameData._maxHonorPoint = _outputParam._maxHonorPoint;
		gameData._industryPoint = _outputParam._industryPoint;
		gameData._maxIndustryPoint = _outputParam._maxIndustryPoint;
		gameData._actionPoint = _outputParam._actionPoint;
		gameData._pvpActionPoint = _outputParam._pvpActionPoint;
		gameData._pvpActionPointUpdateTime = Inventory.ToDateTime(_outputParam._pvpActionPointUpdateTimeDouble);
		gameData._dimensionAP = _outputParam._dimensionAP;
		gameData._dimensionAPUpdateTime = Inventory.ToDateTime(_outputParam._dimensionAPUpdateTimeDouble);
		gameData._auctionActionPoint = _outputParam._auctionActionPoint;
		gameData._auctionActionPointUpdateTime = Inventory.ToDateTime(_outputParam._auctionActionPointUpdateTimeDouble);
		gameData._exploreActionPoint = _outputParam._exploreActionPoint;
		gameData._exploreActionPointUpdateTime = Inventory.ToDateTime(_outputParam._exploreActionPointUpdateTimeDouble);
		gameData._industryActionPoint = _outputParam._industryActionPoint;
		gameData._characterStorageMax = _outputParam._characterStorageMax;
		gameData._monsterStorageMax = _outputParam._monsterStorageMax;
		gameData._itemStorageMax = _outputParam._itemStorageMax;
		gameData._guildId = _outputParam._guildId;
		gameData._guildName = _outputParam._guildName;
		gameData._createTime = Inventory.ToDateTime(_outputParam._createTimeDouble);
		gameData._pvpParty = _outputParam._pvpParty;

		// A missing or empty guest id in the reply leaves the stored Global.GuestID as it was.
		if (!string.IsNullOrEmpty(_outputParam._guestId))
		{
			Global.GuestID = _outputParam._guestId;
		}

		// Called only after GameData and the request key are set, so LoginManager sees the new
		// values.
		LoginManager.Instance.ConnectAck(this, true);

		return _outputParam;
	}
}
