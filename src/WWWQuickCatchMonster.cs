/*
 * Sends a list of monsters to catch, then applies everything a successful reply returns: honor and
 * industry points, item changes, newly met monsters and updated worlds. After that it redraws the
 * world view and shows the skip-result popup with the whole reply. Ack converts the server's
 * millisecond timestamps into DateTime values before the inventory receives them. A failed result
 * is logged, leaves game data untouched and shows no popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class QuickCatchMonsterParamInput : WWWParamInput
{
	/// <summary>
	/// Req sends this list as the caller filled it, adding only the user id.
	/// </summary>
	public List<QuickCatchMonsterData> _catchMonsterDataList = new List<QuickCatchMonsterData>();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class QuickCatchMonsterParamOutput : WWWParamOutput
{
	public List<QuickCatchMonsterData> _catchMonsterDataList = new List<QuickCatchMonsterData>(); // the monsters caught
	public int _getHonorPoint;
	public int _honorPoint;
	public int _maxHonorPoint;
	public int _industryPoint;
	public int _maxIndustryPoint;
	public List<PresentBook> _presentBookList = new List<PresentBook>();
	public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
	public List<GetWorldPramOutPutData> _worldList = new List<GetWorldPramOutPutData>();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Catches the listed monsters without a battle.
/// </summary>
public class WWWQuickCatchMonster : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/quickCatchMonster/";

	public QuickCatchMonsterParamInput _inputParam = new QuickCatchMonsterParamInput();
	public QuickCatchMonsterParamOutput _outputParam = new QuickCatchMonsterParamOutput();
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
		_outputParam = JsonUtility.FromJson<QuickCatchMonsterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (BattleOpenRegionMonsterPramOutPutData monData in _outputParam._listMonData)
		{
			// A value below 1 means no time and becomes default(DateTime); otherwise it counts
			// milliseconds from 1970-01-01, so 86400000 gives 1970-01-02. This runs before
			// addMonsterListData, so the stored monsters carry the converted time.
			monData._firstmetTime = monData._firstmetTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(monData._firstmetTimeDouble);
		}

		// The old honor points are copied to _prevHonorPoint before being overwritten, so game
		// data keeps both the old and the new value.
		Global.Instance._GameData._prevHonorPoint = Global.Instance._GameData._honorPoint;
		Global.Instance._GameData._honorPoint = _outputParam._honorPoint;
		Global.Instance._GameData._maxHonorPoint = _outputParam._maxHonorPoint;
		Global.Instance._GameData._industryPoint = _outputParam._industryPoint;
		Global.Instance._GameData._maxIndustryPoint = _outputParam._maxIndustryPoint;

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);

		foreach (GetWorldPramOutPutData world in _outputParam._worldList)
		{
			// Each world's three times are converted the same way before SetWorld stores it, and
			// its world id is then removed from _monsterEventList.
			world._findMonsterLimit = world._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(world._findMonsterLimitDouble);
			world._findDungeonLimit = world._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(world._findDungeonLimitDouble);
			world._findEssenceUpdate = world._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(world._findEssenceUpdateDouble);
			Global.Instance._GameData._inventory.SetWorld(world);
			Global.Instance._GameData._monsterEventList.Remove(world._worldId);
		}

		// The world state is redrawn only when the current scene is a WorldScene with a manager;
		// in other scenes the step is skipped.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;
		if (worldManager != null)
		{
			worldManager.UpdateWorldState();
		}

		// Show is used rather than GetPopupScript, so the result popup opens on every successful
		// reply.
		PopupSearchReportSkipResult popup = PopupManager.Instance.Show<PopupSearchReportSkipResult>(PopupManager.PopupType.SearchReportSkipResult);
		popup.InitPopup(_outputParam);

		return _outputParam;
	}
	#endregion
}
