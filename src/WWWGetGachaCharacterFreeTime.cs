/*
 * Asks the server for the player's last free gacha summons and, on success, gives the list to the
 * inventory. Req copies the user id from the global game data, binds Ack as the result callback
 * and sends through base.Req. Ack parses the JSON reply. On any non-success result it logs and
 * returns early; otherwise it passes _listData to AddCharacterGachaFreeTime.
 */
using UnityEngine;

public class WWWGetGachaCharacterFreeTime : WWWData
{
	// base url
	private string _baseURL = "content/character/getGachaCharacterFreeTime/";

	public GetGachaCharacterFreeTimeParamInput _inputParam = new GetGachaCharacterFreeTimeParamInput();
	public GetGachaCharacterFreeTimeParamOutput _outputParam = new GetGachaCharacterFreeTimeParamOutput();

    public WWWGetGachaCharacterFreeTime()
    {
    }

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
		// _webFormat must be built, with Ack bound as its callback, before base.Req sends it.
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		// response data
		_outputParam = JsonUtility.FromJson<GetGachaCharacterFreeTimeParamOutput>(response);

		// On failure the inventory keeps its old data, but the parsed output is still returned so
		// the caller can read _result.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// set gacha free time data
		Global.Instance.GetInventory().AddCharacterGachaFreeTime(_outputParam._listData);

		return _outputParam;
	}
}

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetGachaCharacterFreeTimeParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetGachaCharacterFreeTimeParamOutput : WWWParamOutput
{
	public System.Collections.Generic.List<GetGachaCharacterFreeTimeParamOutputData> _listData = new System.Collections.Generic.List<GetGachaCharacterFreeTimeParamOutputData>();
}

/// <summary>
/// The last free summon of one gacha.
/// </summary>
[System.Serializable]
public class GetGachaCharacterFreeTimeParamOutputData
{
	public int _gachaId;
	public double _buyTime; // ms since 1970, JST
}

