/*
 * Requests a camp in a world and, on success, stores the new gold, changed items and the camp. It
 * then closes the camp shop, refreshes that world's camp on the map and plays the build effect
 * with the camp. The camp's end time arrives as epoch milliseconds and is turned into a DateTime
 * before it is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConstructWorldCampParamInput : WWWParamInput
{
	public int _campId;
	public long _worldIdx;
	public int _worldId;
}

public class ConstructWorldCampParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public WorldCamp _camp = new WorldCamp();
}

/// <summary>
/// Builds a camp in a world; the camp comes back.
/// </summary>
public class WWWConstructWorldCamp : WWWData
{
	private string _baseURL = "content/world/constructWorldCamp/";

	public ConstructWorldCampParamInput _inputParam = new ConstructWorldCampParamInput();
	public ConstructWorldCampParamOutput _outputParam = new ConstructWorldCampParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ConstructWorldCampParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		WorldCamp camp = _outputParam._camp;
		// A value under 1 means no end time and gives default(DateTime). Otherwise the number is
		// milliseconds after the Unix epoch, so 3,600,000 gives one hour past it.
		camp._endTime = camp._endTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(camp._endTimeDouble);
		// Converted before SetWorldCamp, so the stored camp already carries _endTime.
		Global.Instance.GetInventory().SetWorldCamp(camp);

		PopupManager.Instance.Close(PopupManager.PopupType.CampShop, Define.PopupAnimation.Close);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldCamp(_inputParam._worldId);
		}

		// The build animation opens the camp info when it ends.
		PopupFXCampConstruct popupFx = PopupManager.Instance.Show<PopupFXCampConstruct>(PopupManager.PopupType.FX_CampConstruct, Define.PopupAnimation.None);
		popupFx.InitPopup(camp);

		return _outputParam;
	}
}
