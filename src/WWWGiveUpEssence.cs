/*
 * Gives up an essence held in a world. On success Ack removes the essence for the returned world
 * id from the inventory and refreshes the search report if it is open. It then closes the three
 * supplier popups.
 */
using UnityEngine;

public class GiveUpEssenceParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	/// <summary>
	/// Sent to the server with the world idx and id; Ack does not read it back.
	/// </summary>
	public bool _isEssenceOwner;
}

public class GiveUpEssenceParamOutput : WWWParamOutput
{
	public long _worldIdx;
	public int _worldId;
}

public class WWWGiveUpEssence : WWWData
{
	#region Fields

	private string						_baseURL = "content/essence/giveUpEssence/";
	public GiveUpEssenceParamInput		_inputParam = new GiveUpEssenceParamInput();
	public GiveUpEssenceParamOutput		_outputParam = new GiveUpEssenceParamOutput();
	#endregion
	#region PUBLIC
	/**
	 * - world의 정보를 서버에 요청하기 위한 함수
	 */
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	/**
	 * - 응답 결과를 처리
	 */
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GiveUpEssenceParamOutput>(response);

		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().RemoveEssence(_outputParam._worldId);

		PopupSearchReport _searchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		if (null != _searchReport)
		{
			_searchReport.UpdateReportState();
		}

		// All three supplier popup types are closed, whichever of them is actually open.
		PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOccupy, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);

		return _outputParam;
	}
	#endregion
}
