/*
 * Fetches the close-ads entries of dungeons and stores them in _dungeonAdsList, keyed by world id.
 * Req sets the user id and registers Ack, which parses the JSON reply and rebuilds the stored
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetDungeonCloseAdsParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetDungeonCloseAdsParamOutput : WWWParamOutput
{
	public List<DungeonCloseAdsData> _closeAdsList = new List<DungeonCloseAdsData>();
}

[System.SerializableAttribute]
public class DungeonCloseAdsData
{
	public int _worldId;
	public long _closeAdsIdx;
}

public class WWWGetDungeonCloseAds : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/getDungeonCloseAds/";
	
	public GetDungeonCloseAdsParamInput _inputParam = new GetDungeonCloseAdsParamInput();
	public GetDungeonCloseAdsParamOutput _outputParam = new GetDungeonCloseAdsParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetDungeonCloseAds()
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
		_outputParam = JsonUtility.FromJson<GetDungeonCloseAdsParamOutput>(response);
		
		// The stored entries are cleared and rebuilt from whatever _closeAdsList the reply holds,
		// whatever its _result is.
		Global.Instance._GameData._dungeonAdsList.Clear();
		foreach( DungeonCloseAdsData data in _outputParam._closeAdsList)
		{
			// Assigning through the indexer lets a repeated world id overwrite the earlier one. If
			// world 2 comes with 10 and then 11, 11 is stored.
			Global.Instance._GameData._dungeonAdsList[data._worldId] = data._closeAdsIdx;
		}


		return _outputParam;
	}
	#endregion
}
