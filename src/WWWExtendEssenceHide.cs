/*
 * Buys one more hidden defender place for the user's essence. On success it stores the returned
 * gold, converts the essence's two millisecond timestamps to DateTime values, and stores the
 * essence in the inventory. It then refreshes the money display and the supplier popup's blind if
 * that popup is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtendEssenceHideParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public int _essenceId;
}

public class ExtendEssenceHideParamOutput : WWWParamOutput
{
	/// <summary>
	/// The new gold balance after the purchase, which replaces the local one.
	/// </summary>
	public long _gold;
	public Essence _essence = new Essence();
}

/// <summary>
/// Buys one more hidden defender place for the essence of the user; the essence comes back.
/// </summary>
public class WWWExtendEssenceHide : WWWData
{
	private string _baseURL = "content/essence/extendEssenceHide/";

	public ExtendEssenceHideParamInput _inputParam = new ExtendEssenceHideParamInput();
	public ExtendEssenceHideParamOutput _outputParam = new ExtendEssenceHideParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExtendEssenceHideParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;

		Essence essence = _outputParam._essence;
		// A value below 1 becomes the default DateTime (year 1); otherwise it counts as
		// milliseconds since 1970-01-01, so 3600000 gives 1970-01-01 01:00. The same rule applies
		// to _protectionTime.
		essence._limitTime = essence._limitTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._limitTimeDouble);
		essence._protectionTime = essence._protectionTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._protectionTimeDouble);
		// The essence is stored only after both times are filled, so the inventory never holds it
		// with unconverted times.
		Global.Instance.GetInventory().SetEssence(essence);
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupSupplier popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
		if (null != popup)
		{
			// UpdateBlind is called only if the supplier popup is present; otherwise the new place
			// shows up the next time that popup reads the essence.
			popup.UpdateBlind();
		}

		return _outputParam;
	}
}
