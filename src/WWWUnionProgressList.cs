/*
 * Batches progress of union conditions and reports them in one request. Callers queue entries with
 * Add, then call Req, which fills the user id and sends the whole _listData. Ack passes each union
 * in the reply to UnionManager. isIndicator returns false for this request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UnionProgressListParamInput : WWWParamInput
{
	public List<UnionProgressPramInputData> _listData = new List<UnionProgressPramInputData>();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UnionProgressListParamOutput : WWWParamOutput
{
	public List<UnionDataParam> _listData = new List<UnionDataParam>(); // the unions changed
}

[System.Serializable]
public class UnionProgressPramInputData
{
	public int _condition; // DesignUnion.Condition
	public long _idx; // the condition's target, 0 for none
	public long _count;
}

/// <summary>
/// Reports progress of union conditions.
/// </summary>
public class WWWUnionProgressList : WWWData
{
	#region [Field]
	private string _baseURL = "content/union/unionProgressList/";

	public UnionProgressListParamInput _inputParam = new UnionProgressListParamInput();
	public UnionProgressListParamOutput _outputParam = new UnionProgressListParamOutput();
	#endregion

	#region [Method]
	/// <summary>
	/// Queues one progress entry; Req sends them all.
	/// </summary>
	public void Add(DesignUnion.Condition condition, long idx = 0, long count = 1)
	{
		// Each call appends a new entry, so the same condition added twice is sent as two entries,
		// not merged. For example, Add(c) alone queues {condition c, idx 0, count 1}.
		UnionProgressPramInputData data = new UnionProgressPramInputData();
		data._condition = (int)condition;
		data._idx = idx;
		data._count = count;
		_inputParam._listData.Add(data);
	}

	/// <summary>
	/// Entries stay in _listData after Req, so calling Req again on the same object sends them
	/// again.
	/// </summary>
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<UnionProgressListParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// An empty reply list updates nothing; each union is passed on as it came.
		foreach (UnionDataParam union in _outputParam._listData)
		{
			UnionManager.Instance.UpdateUnion(union);
		}

		return _outputParam;
	}

	// Progress is reported in the background.
	public override bool isIndicator()
	{
		return false;
	}
	#endregion
}
