/*
 * Requests the user's world list from the server and, once the response arrives, fans out
 * follow-up requests. Req stamps the user id on the input and hands the input and the Ack callback
 * to WebConnector before base.Req runs. Ack parses the JSON and requests camp info for each world
 * that has a positive camp id. It then stores the list in the inventory and requests essences for
 * whatever essence indices the stored worlds report.
 */
using UnityEngine;
using System.Collections.Generic;

public class WWWGetWorld : WWWData
{
	#region Fields

	private string						_baseURL = "content/world/getWorld/";
	public GetWorldParamInput			_inputParam = new GetWorldParamInput();
	public GetWorldParamOutput			_outputParam = new GetWorldParamOutput();

	#endregion
	#region PUBLIC
	/**
	 * - world의 정보를 서버에 요청하기 위한 함수
	 */
	public override void Req()
	{
		// Set before getWebFormat so the input passed to it carries the current user's id.
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	/**
	 * - 응답 결과를 처리
	 */
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetWorldParamOutput>(response);

		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
		//정보 확인
		foreach (GetWorldPramOutPutData worldData in _outputParam._listData)
		{
			// A camp id of 0 or less sends no camp request for that world. For example, a list
			// with camp ids 0, 3 and 5 queues two WWWGetInfoWorldCamp requests.
			if (0 < worldData._campId)
			{
				WWWGetInfoWorldCamp webGetInfoWorldCamp = WebConnector.Instance.Add<WWWGetInfoWorldCamp> ();
				webGetInfoWorldCamp._inputParam._worldId = worldData._worldId;
				webGetInfoWorldCamp._inputParam._campIdx = worldData._campId;
				webGetInfoWorldCamp.Req ();
			}
		}

		// Must run before GetEssenceIdxListFromWorld, which reads the inventory's worlds rather
		// than this response.
		Global.Instance._GameData._inventory.setWorldListData(_outputParam._listData);

		List<long> essenceList = Global.Instance.GetInventory().GetEssenceIdxListFromWorld();
		// An empty list sends nothing. Otherwise one request covers every index, with its popup
		// turned off and its loading indicator on.
		if (0 < essenceList.Count)
		{
			WWWGetEssence webGetEssence = WebConnector.Instance.Add<WWWGetEssence> ();
			webGetEssence._inputParam._idxList = essenceList;	
			webGetEssence._inputParam._openPopup = false;
			webGetEssence.isCreateIndicator = true;
			webGetEssence.Req ();
		}
		return _outputParam;
	}
	#endregion
}

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetWorldParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetWorldParamOutput : WWWParamOutput
{
	public List<GetWorldPramOutPutData> _listData = new List<GetWorldPramOutPutData>();
}

/// <summary>
/// A world of the user. The System.DateTime fields are made from the *Double ones (ms since 1970) by the request that reads them.
/// </summary>
[System.Serializable]
public class GetWorldPramOutPutData
{
	public long _idx;
	public int _worldId;
	public byte _state;
	public int _charId;
	public long _charIdx;
	public long _dungeonIdx;
	public long _totalTurn;
	public short _shortenTurn;
	public int _intimacy;
	public int _campId;
	public long _suppressorIdx;
	public byte _stabilityLevel;
	public int _stabilityPoint;
	public long _findBossMonsterIdx;
	public int _findMonsterId;
	public System.DateTime _findMonsterLimit;
	public double _findMonsterLimitDouble;
	public int _findDungeonId;
	public System.DateTime _findDungeonLimit;
	public double _findDungeonLimitDouble;
	public long _findEssenceIdx;
	public int _findEssenceLastOwner;
	public System.DateTime _findEssenceUpdate;
	public double _findEssenceUpdateDouble;
}

