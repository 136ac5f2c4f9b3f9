/*
 * Loads the essences named in _idxList and stores each one in the inventory. It also refreshes the
 * world manager's essence state for the world that holds each essence. When _openPopup is set, it
 * opens a popup per essence. SetEssenceTime turns the reply's millisecond values into DateTime
 * fields and must run before an essence is stored. Req sets the user id, and Ack does the rest on
 * a successful reply.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetEssenceParamInput : WWWParamInput
{
	public bool _openPopup; // 팝업을 열고 받아 오기 위한 입력
	/// <summary>
	/// Req does not fill this; it keeps whatever ids the caller assigned.
	/// </summary>
	public List<long> _idxList = new List<long>();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetEssenceParamOutput : WWWParamOutput
{
	public List<long> _idxList = new List<long>();
	public List<Essence> _essenceList = new List<Essence>();
}

/// <summary>
/// Loads the listed essences (suppliers) into the inventory; with _openPopup the supplier's popup opens.
/// </summary>
public class WWWGetEssence : WWWData
{
	#region [Field]
	private string _baseURL = "content/essence/getEssence/";

	public GetEssenceParamInput _inputParam = new GetEssenceParamInput();
	public GetEssenceParamOutput _outputParam = new GetEssenceParamOutput();
	#endregion

	#region [Method]
	/// <summary>
	/// Makes the essence's times from the milliseconds (since 1970) the reply carries.
	/// </summary>
	public static void SetEssenceTime(Essence essence)
	{
		// A value below 1 gives the default DateTime; any other value counts milliseconds from 1
		// Jan 1970. The two limit and protection times are converted the same way.
		essence._limitTime = essence._limitTimeDouble < 1 ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(essence._limitTimeDouble);
		essence._protectionTime = essence._protectionTimeDouble < 1 ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(essence._protectionTimeDouble);
		// The manager's last produce time is converted only when both an owner and a manager
		// exist.
		if (essence._owner != null && essence._owner._manager != null)
		{
			essence._owner._manager._lastProduceTime = essence._owner._manager._lastProduceTimeDouble < 1 ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(essence._owner._manager._lastProduceTimeDouble);
		}
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetEssenceParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		// Outside the world scene worldManager stays null, and the per-essence state refresh is
		// skipped.
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;

		foreach (Essence essence in _outputParam._essenceList)
		{
			SetEssenceTime(essence);

			// The previous copy is read before SetEssence replaces it, so the popup receives both
			// the old and the new state.
			Essence prevEssence = Global.Instance._GameData._inventory.GetEssence(essence._idx);
			Global.Instance._GameData._inventory.SetEssence(essence);

			// The world is looked up after the essence is stored. It is used both for the state
			// refresh and as the popup's world.
			World prevWorld = Global.Instance._GameData._inventory.GetWorldByEssenceIdx(essence._idx);
			if (worldManager != null && prevWorld != null)
			{
				worldManager.UpdateWorldEssenceState(prevWorld._worldId);
			}

			// The popup opens inside the loop, so a reply with several essences opens one popup
			// per essence.
			if (_inputParam._openPopup)
			{
				// The owner manages the supplier; anyone else sees it to occupy.
				if (essence._owner._userId == Global.Instance._GameData._userId)
				{
					PopupSupplier popup = PopupManager.Instance.Show<PopupSupplier>(PopupManager.PopupType.Supplier);
					popup.InitPopup(essence, prevEssence, prevWorld);
				}
				else
				{
					PopupSupplierOccupy popup = PopupManager.Instance.Show<PopupSupplierOccupy>(PopupManager.PopupType.SupplierOccupy);
					popup.InitPopup(essence, prevEssence, prevWorld);
				}
			}
		}

		return _outputParam;
	}

	/// <summary>
	/// The indicator follows the isCreateIndicator field rather than a fixed value.
	/// </summary>
	public override bool isIndicator()
	{
		return isCreateIndicator;
	}
	#endregion
}
