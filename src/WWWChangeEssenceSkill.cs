/*
 * Sends the request to change an essence's skill and applies the returned gold and essence. Before
 * storing the essence, Ack converts its limit time, its protection time and its owner's manager's
 * last produce time from milliseconds to DateTime. It then closes the supplier-buff popup and
 * refreshes the supplier popup's skill view. A failed result only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeEssenceSkillParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public int _essenceId;
	public int _defSkill;
}

public class ChangeEssenceSkillParamOutput : WWWParamOutput
{
	public long _gold;
	public Essence _essence = new Essence();
}

/// <summary>
/// Changes the defence skill of the user's essence; the essence comes back and the supplier popup
/// shows it.
/// </summary>
public class WWWChangeEssenceSkill : WWWData
{
	private string _baseURL = "content/essence/changeEssenceSkill/";

	public ChangeEssenceSkillParamInput _inputParam = new ChangeEssenceSkillParamInput();
	public ChangeEssenceSkillParamOutput _outputParam = new ChangeEssenceSkillParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeEssenceSkillParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;

		Essence essence = _outputParam._essence;
		// Each time below 1 becomes default(DateTime); otherwise it is milliseconds after the Unix
		// epoch, so 1000 means one second after it.
		essence._limitTime = essence._limitTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._limitTimeDouble);
		essence._protectionTime = essence._protectionTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._protectionTimeDouble);
		// The owner and its manager may be absent in the reply, so the produce time is converted
		// only when both exist. Otherwise it is left as parsed.
		if (null != essence._owner && null != essence._owner._manager)
		{
			essence._owner._manager._lastProduceTime = essence._owner._manager._lastProduceTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._owner._manager._lastProduceTimeDouble);
		}
		Global.Instance.GetInventory().SetEssence(essence);

		PopupManager.Instance.Close(PopupManager.PopupType.SupplierBuff, Define.PopupAnimation.Close);
		PopupSupplier popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
		if (null != popup)
		{
			popup.UpdateSkill();
		}

		return _outputParam;
	}
}
