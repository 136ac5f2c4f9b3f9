/*
 * Sends the fuel items chosen for a world's essence to the server and applies the reply to local
 * game state. Req adds the current user id to the request and registers Ack with WebConnector as
 * the response handler. Ack parses the JSON into _outputParam and branches on _result. The two
 * essence states, and the case where the essence belongs to another user, all show the same
 * message box and queue a WWWUpdateEssence request for the same world. When the current user owns
 * the essence, Ack writes the new material and produce time into the cached essence and refreshes
 * the world view and the supplier popups. OnUpdateEssence is the message box callback that closes
 * the supplier popups.
 */
using UnityEngine;
using System;

public class WWWAddEssenceFuel : WWWData
{
	string					_baseURL = "content/essence/addEssenceFuel/";
	public AddEssenceFuelParamInput		_inputParam = new AddEssenceFuelParamInput();
	public AddEssenceFuelParamOutput	_outputParam = new AddEssenceFuelParamOutput();

	public override void Req()
	{
		_inputParam._userId	= Global.Instance._GameData._userId;

		_webFormat		= WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<AddEssenceFuelParamOutput>(response);
		
		#region response error check
		// Both essence-state branches work the same way: prompt the user, request a fresh essence
		// for the world, and rewrite _result to STATE_SUCCESS before returning. None of the
		// reply's items or essence fields are applied on these paths.
		if(_outputParam._result == WWWData.STATE.STATE_ESSENCE_UPDATE)
		{
			// 본질 정보 변경 체크
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, new MsgBox.PopupMessage(OnUpdateEssence));

			WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
			www._inputParam._worldIdx = _outputParam._worldIdx;
			www._inputParam._worldId = _outputParam._worldId;
			www.Req();

			_outputParam._result = STATE.STATE_SUCCESS;

			return _outputParam;
		} // end if
		else if(_outputParam._result == WWWData.STATE.STATE_ESSENCE_DEFENCE_NOT_YET)
		{
			// 수호자의 허락을 받지 않았을 때
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, new MsgBox.PopupMessage(OnUpdateEssence));

			WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
			www._inputParam._worldIdx = _outputParam._worldIdx;
			www._inputParam._worldId = _outputParam._worldId;
			www.Req();

			_outputParam._result = STATE.STATE_SUCCESS;

			return _outputParam;
		} // end else if
		else if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			// Every other non-success state is only logged, so the local inventory and essence
			// stay unchanged.
			Log.Error("response content error");
			return _outputParam;
		} // end else if couldn't find user or couldn't login
		#endregion

		#region CALLBACK
		// The server sends the produce time as milliseconds since the Unix epoch, and the base
		// DateTime is built with an unspecified kind, so no time-zone conversion happens. Any
		// value below 1, including 0, becomes DateTime's default value instead. For example,
		// 86400000 ms becomes exactly one day after the epoch.
		_outputParam._lastProduceTime	= (1d > _outputParam._lastProduceTimeDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._lastProduceTimeDouble);
		#endregion


		// Items are replaced before the world and essence lookups, so this change is kept even on
		// the other-owner path below.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);
		
		World world																					= Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
		// The essence is reached through the world's _findEssenceIdx, so the world must already be
		// in the local inventory. The ownership test that follows compares the owner's user id
		// with the current user.
		Essence essence																				= Global.Instance.GetInventory().GetEssence(world._findEssenceIdx);

		if(Global.Instance._GameData._userId == essence._owner._userId)
		{
			// 정보 갱신
			essence._owner._manager._setMaterial													= _outputParam._setMaterial;
			essence._owner._manager._lastProduceTime												= _outputParam._lastProduceTime;
			essence._owner._manager._lastProduceTimeDouble											= _outputParam._lastProduceTimeDouble;
			// The changed manager fields only reach the inventory through this SetEssence call.
			Global.Instance.GetInventory().SetEssence(essence);

			// 씬 아이위 갱신
			if(SceneDirector.GetLastScene().Equals("World"))
			{
				// The world view is refreshed only when the last scene is "World" and the current
				// scene is a WorldScene that has a manager.
				WorldScene worldScene																= SceneDirector.GetCurScene() as WorldScene;
				if(null != worldScene)
				{
					WorldManager worldManager														= worldScene.GetWorldManager();
					if(null != worldManager)
					{
						worldManager.UpdateWorldEssenceState(world._worldId);
					} // end if
				} // end if
			} // end if

			// Both supplier popup variants are refreshed if they are open, and then the fuel popup
			// is closed.
			PopupSupplier popupSupplier																= PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
			if(null != popupSupplier)
			{
				popupSupplier.UpdateFuel();
			} // end if

			PopupSupplierOld popupSupplierOld														= PopupManager.Instance.GetPopupScript<PopupSupplierOld>(PopupManager.PopupType.SupplierOld);
			if(null != popupSupplierOld)
			{
				popupSupplierOld.UpdateFuel();
			} // end if

			PopupManager.Instance.Close(PopupManager.PopupType.SupplierFuel, Define.PopupAnimation.Close);
		} // end if
		else
		{
			// 다른 사람이라면 본질을 갱신하라
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, new MsgBox.PopupMessage(OnUpdateEssence));
			
			// On this path the reply's material and produce time are discarded. Only the item
			// change made above has been applied.
			WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
			www._inputParam._worldIdx = _outputParam._worldIdx;
			www._inputParam._worldId = _outputParam._worldId;
			www.Req();
		} // end else

		return _outputParam;
	} // end WWWParamOutput Ack(string response)

	/// <summary>
	/// This callback is shared by all three prompt paths in Ack. It closes each of the three
	/// supplier popup types, then the message box itself.
	/// </summary>
	public void OnUpdateEssence(GameObject popupObj, UIButton btn)
	{
		PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierFuel, Define.PopupAnimation.Close);

		MsgBox.Instance.Close(popupObj);
	} // end public void OnUpdateEssence(GameObject popupObj)
} // end public class WWWAddEssenceFuel : WWWData

/// <summary>
/// Request for fuelling the essence of a world with the listed inventory items.
/// </summary>
public class AddEssenceFuelParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public int _essenceId;
	public System.Collections.Generic.List<Item> _listData = new System.Collections.Generic.List<Item>(); // the fuel items
}
