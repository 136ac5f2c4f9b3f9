using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle against the owner (or the defenders) of a world's essence.
/// </summary>
public class BattleOccupyEssenceParamInput : BattleSimulationParamInput
{
	public int _essenceUserId;
	public long _worldIdx;
	public int _worldId;
}

/// <summary>
/// The reply carries the essence after the battle (taken over on a win).
/// </summary>
public class BattleOccupyEssenceParamOutput : BattleSimulationParamOutput
{
	public long _worldIdx;
	public int _worldId;
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public List<Essence> _essenceList = new List<Essence>();
}

/// <summary>
/// Sent from the battle popup itself; the reply is fought out in the Battle scene it opens.
/// </summary>
public class WWWBattleOccupyEssence : WWWData
{
	string _baseURL = "content/battle/battleOccupyEssence/";

	public BattleOccupyEssenceParamInput _inputParam = new BattleOccupyEssenceParamInput();
	public BattleOccupyEssenceParamOutput _outputParam = new BattleOccupyEssenceParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_Occupy_Essence;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BattleOccupyEssenceParamOutput>(response);

		// The essence changed or is not yet open to attack: the popup's message closes the battle
		// popups and the essence is fetched again.
		if (_outputParam._result == STATE.STATE_ESSENCE_UPDATE || _outputParam._result == STATE.STATE_ESSENCE_DEFENCE_NOT_YET)
		{
			PopupBattle popupBattle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
			if (null != popupBattle)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, new MsgBox.PopupMessage(popupBattle.OnUpdateEssence));
			}

			WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
			www._inputParam._worldIdx = _inputParam._worldIdx;
			www._inputParam._worldId = _inputParam._worldId;
			www.Req();

			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");

			PopupBattle popupBattle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
			if (null != popupBattle)
			{
				popupBattle._isBattleStart = false;
			}
			return _outputParam;
		}

		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

		foreach (Essence essence in _outputParam._essenceList)
		{
			essence._limitTime = essence._limitTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._limitTimeDouble);
			essence._protectionTime = essence._protectionTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._protectionTimeDouble);
			Global.Instance._GameData._inventory.SetEssence(essence);
		}

		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;
		// The battle loader takes the battle type from this request and sends nothing more.
		Global.Instance._battleWWWData = this;

		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster);

		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOccupy, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.Battle, Define.PopupAnimation.Close);

		// The scene changes after every data update so the Battle scene sees the final state.
		Global.Instance._GameData._isBattlePVE = false;
		SceneDirector.ChangeScene("Battle");

		PopupLevelRanking.ResetUpdateCur();

		return _outputParam;
	}
}
