/*
 * Asks the server to rotate a facility on a town slot and, on success, stores the returned town
 * data in the inventory; on failure it only logs the error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacilityRotateParamInput : WWWParamInput
{
	public int _facilityId;
	/// <summary>
	/// Together with _facilityId, identifies which placed facility is turned.
	/// </summary>
	public short _slot;
}

public class FacilityRotateParamOutput : WWWParamOutput
{
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
}

/// <summary>
/// Turns a town facility round (mirrors it) on its slot; the facility comes back.
/// </summary>
public class WWWFacilityRotate : WWWData
{
	private string _baseURL = "content/town/facilityRotate/";

	public FacilityRotateParamInput _inputParam = new FacilityRotateParamInput();
	public FacilityRotateParamOutput _outputParam = new FacilityRotateParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<FacilityRotateParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// No popup or scene is refreshed here; views that read the town from the inventory see the
		// change the next time they draw.
		Global.Instance.GetInventory().SetTown(_outputParam._data);

		return _outputParam;
	}
}
