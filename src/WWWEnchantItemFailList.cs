/*
 * Reloads the failed-enchant list. Req sends just the user id, and Ack rebuilds the game data
 * dictionary, keyed by item index, from the reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnchantItemFailListParamInput : WWWParamInput
{
}

public class EnchantItemFailListParamOutput : WWWParamOutput
{
	public List<EnchantItemFailListPramOutPutData> _listData = new List<EnchantItemFailListPramOutPutData>();
}

/// <summary>
/// Loads the items whose enchant failed (kept for a later retry), by item.
/// </summary>
public class WWWEnchantItemFailList : WWWData
{
	private string _baseURL = "content/item/enchantItemFailList/";

	public EnchantItemFailListParamInput _inputParam = new EnchantItemFailListParamInput();
	public EnchantItemFailListParamOutput _outputParam = new EnchantItemFailListParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<EnchantItemFailListParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Cleared first so entries absent from the reply drop out; a failed reply returns earlier
		// and keeps the old list.
		Global.Instance._GameData._enchantItemFailList.Clear();
		foreach (EnchantItemFailListPramOutPutData data in _outputParam._listData)
		{
			// Indexer assignment, so a duplicate item index keeps the later entry instead of
			// throwing.
			Global.Instance._GameData._enchantItemFailList[data._itemIdx] = data;
		}

		return _outputParam;
	}
}
