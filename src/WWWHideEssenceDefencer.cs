/*
 * Sends a world index, world id and slot to hide or show a supplier defender, and on success
 * refreshes the essence from the reply. WWWGetEssence.SetEssenceTime prepares the essence's times,
 * the essence is stored in the inventory, and the supplier popup, if open, updates its blind. A
 * non-success result is logged and nothing is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class HideEssenceDefencerParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public byte _slot;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class HideEssenceDefencerParamOutput : WWWParamOutput
{
	public int _worldId;
	public Essence _essence = new Essence();
}

/// <summary>
/// Hides or shows a defender of the user's supplier.
/// </summary>
public class WWWHideEssenceDefencer : WWWData
{
	#region [Field]
	private string _baseURL = "content/essence/hideEssenceDefencer/";

	public HideEssenceDefencerParamInput _inputParam = new HideEssenceDefencerParamInput();
	public HideEssenceDefencerParamOutput _outputParam = new HideEssenceDefencerParamOutput();
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<HideEssenceDefencerParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The times are set before the essence is stored, so the inventory receives an essence
		// whose times already come from this reply.
		WWWGetEssence.SetEssenceTime(_outputParam._essence);
		Global.Instance._GameData._inventory.SetEssence(_outputParam._essence);

		// The popup is updated last, after the inventory holds the new essence.
		PopupSupplier popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
		if (popup != null)
		{
			popup.UpdateBlind();
		}

		return _outputParam;
	}
	#endregion
}
