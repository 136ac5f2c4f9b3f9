/*
 * Fetches the user's ads state and copies its one flag, _isGeneralStoreRefresh, into the shared
 * game data. Req sets the user id and registers Ack, and Ack parses the JSON reply.
 */
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetAdsParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetAdsParamOutput : WWWParamOutput
{
	public bool _isGeneralStoreRefresh;
}

public class WWWGetAds : WWWData
{
	#region [Field]
	private string _baseURL = "content/ads/getAds/";
	
	public GetAdsParamInput _inputParam = new GetAdsParamInput();
	public GetAdsParamOutput _outputParam = new GetAdsParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetAds()
	{
	}
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(
			_baseURL
			, _inputParam
			, new WebConnector.WebResult(Ack)
			);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetAdsParamOutput>(response);
		
		// On a failed result the stored flag keeps its earlier value.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// This is overwritten on every successful reply, so a false in the reply clears an earlier
		// true.
		Global.Instance._GameData._isGeneralStoreRefresh = _outputParam._isGeneralStoreRefresh;

		return _outputParam;
	}
	#endregion
}
