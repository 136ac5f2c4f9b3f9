/*
 * Fetches the player's guide ids and adds each one to the inventory through AddGuide. Req sends
 * the user id with Ack as callback. On a failed reply Ack logs and leaves the inventory unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetGuideParamInput : WWWParamInput
{
	public int _guideID;
}

public class GetGuideParamOutput : WWWParamOutput
{
	public List<int> _guideList = new List<int>();
}

public class WWWGetGuide : WWWData
{
	// base url
	private string _baseURL = "content/account/getGuide/";

	public GetGuideParamInput _inputParam = new GetGuideParamInput();
	public GetGuideParamOutput _outputParam = new GetGuideParamOutput();

    public WWWGetGuide()
    {
    }

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
        base.Req();
    }

   	public WWWParamOutput Ack(string response)
    {
		// response data
		_outputParam = JsonUtility.FromJson<GetGuideParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Ids are added one at a time in list order; an empty list adds nothing.
		foreach (int d in _outputParam._guideList)
		{
			Global.Instance.GetInventory().AddGuide(d);
		}

		return _outputParam;
	}
}
