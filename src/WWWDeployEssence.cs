/*
 * Sends the manager and defender choice for an essence. On success it turns the reply's
 * epoch-millisecond times into DateTime values and stores the essence. It then closes the two
 * picker popups and refreshes the supplier, character info and world map views that are present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeployEssenceParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public bool _isManager;
	/// <summary>
	/// Both arrays are sized to Essence.DefencerCount, so the same index addresses one defender
	/// slot in each.
	/// </summary>
	public bool[] _isMon = new bool[Essence.DefencerCount];
	public long[] _defSlot = new long[Essence.DefencerCount];
	public long _mngSlot1;
}

public class DeployEssenceParamOutput : WWWParamOutput
{
	public Essence _essence = new Essence();
}

/// <summary>
/// Sets the manager and the defenders of the user's essence; the essence comes back.
/// </summary>
public class WWWDeployEssence : WWWData
{
	private string _baseURL = "content/essence/deployEssence/";

	public DeployEssenceParamInput _inputParam = new DeployEssenceParamInput();
	public DeployEssenceParamOutput _outputParam = new DeployEssenceParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DeployEssenceParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Essence essence = _outputParam._essence;
		// A value under 1 gives default(DateTime), meaning unset. Otherwise it counts milliseconds
		// from the Unix epoch, so 1,000 gives one second past it.
		essence._limitTime = essence._limitTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._limitTimeDouble);
		essence._protectionTime = essence._protectionTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._protectionTimeDouble);
		// The owner or its manager can be absent in the reply, and then the last produce time is
		// left unconverted.
		if (null != essence._owner && null != essence._owner._manager)
		{
			essence._owner._manager._lastProduceTime = essence._owner._manager._lastProduceTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._owner._manager._lastProduceTimeDouble);
		}
		// Stored only after every time field is converted, so readers of the inventory see the
		// DateTime values set.
		Global.Instance.GetInventory().SetEssence(essence);

		PopupManager.Instance.Close(PopupManager.PopupType.SupplierCharacter, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierDefenseParty, Define.PopupAnimation.Close);

		PopupSupplier popupSupplier = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
		if (null != popupSupplier)
		{
			popupSupplier.UpdateInformation();
		}
		PopupCharacterInfo popupCharacter = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacter)
		{
			popupCharacter.UpdateCharacterInfo();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldEssenceState(_inputParam._worldId);
		}

		return _outputParam;
	}
}
