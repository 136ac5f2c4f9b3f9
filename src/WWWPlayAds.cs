/*
 * Reports a watched ad to the server, applies its bonus and tells the popup that played it. Req
 * stamps the user id and builds the web format with Ack as its callback. Ack parses the reply and
 * merges items only on success. It then branches on the sent ad type: pub list, caught monsters,
 * world after a battle, expedition rewards or dungeon negotiation. Each branch updates game data
 * on success and calls the open popup's success or failure hook; any other type only merges items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class PlayAdsParamInput : WWWParamInput
{
	public byte _type; // 5 pub, 6 missed monster, 7 battle result, 8 expedition, 9 dungeon negotiation
	public long _dungeonIdx; // type 9: the ad entry of the world
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class PlayAdsParamOutput : WWWParamOutput
{
	public byte _type;
	public List<Item> _itemList = new List<Item>();
	public List<GetPubPramOutPutData> _pubList = new List<GetPubPramOutPutData>();
	public double _nextPubUpdateDouble;
	public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
	public GetWorldPramOutPutData _world = new GetWorldPramOutPutData();
	public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();
}

/// <summary>
/// Reports a watched ad and takes its bonus; the popup that played it is told.
/// </summary>
public class WWWPlayAds : WWWData
{
	#region [Field]
	private string _baseURL = "content/ads/playAds/";

	public PlayAdsParamInput _inputParam = new PlayAdsParamInput();
	public PlayAdsParamOutput _outputParam = new PlayAdsParamOutput();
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
		_outputParam = JsonUtility.FromJson<PlayAdsParamOutput>(response);

		// Unlike the other requests, Ack does not return on failure, so the popup for the ad type
		// still gets its fail call.
		bool isSuccess = _outputParam._result == STATE.STATE_SUCCESS;
		if (isSuccess == false)
		{
			Log.Error("response content error");
		}
		else
		{
			Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		}

		// Each ad kind tells the popup that played it; a failure frees the popup's ad button.
		if (_inputParam._type == 5)
		{
			PopupPub popup = PopupManager.Instance.GetPopupScript<PopupPub>(PopupManager.PopupType.Pub);
			if (isSuccess)
			{
				// Milliseconds since 1970-01-01 become a DateTime; a value below 1 means no time
				// and gives the default DateTime.
				DateTime nextUpdate = _outputParam._nextPubUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._nextPubUpdateDouble);
				Global.Instance._GameData._inventory.setPubListData(_outputParam._pubList, nextUpdate);
			}
			if (popup != null)
			{
				if (isSuccess)
					popup.OnAdsRefresh();
				else
					popup.OnAdsFail();
			}
		}
		else if (_inputParam._type == 6)
		{
			// The popup is fetched before the data changes; the data update runs even when the
			// popup is closed.
			PopupMonsterGetAds popup = PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads);
			if (isSuccess)
			{
				foreach (BattleOpenRegionMonsterPramOutPutData monData in _outputParam._listMonData)
				{
					// Each monster's first-met time is converted before the list is stored, so the
					// inventory receives DateTimes.
					monData._firstmetTime = monData._firstmetTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(monData._firstmetTimeDouble);
				}
				Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);

				// The caught monsters are what the get popup shows next (OnAdsGet queues it).
				Global.Instance._GameData._getMonsterIDList.Clear();
				foreach (BattleOpenRegionMonsterPramOutPutData monData in _outputParam._listMonData)
				{
					Global.Instance._GameData._getMonsterIDList.Add(monData._monsterId);
				}
				Global.Instance._GameData._getMonsterType = PopupMonsterGet.eType.CatchMonster;
			}
			if (popup != null)
			{
				if (isSuccess)
					popup.OnAdsGet();
				else
					popup.OnAdsFail();
			}
		}
		else if (_inputParam._type == 7)
		{
			PopupBattleResult popup = PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult);
			// A reply world id of 0 means no world came back, so the stored world is left alone.
			if (isSuccess && 0 < _outputParam._world._worldId)
			{
				GetWorldPramOutPutData world = _outputParam._world;
				world._findMonsterLimit = world._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(world._findMonsterLimitDouble);
				world._findDungeonLimit = world._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(world._findDungeonLimitDouble);
				world._findEssenceUpdate = world._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(world._findEssenceUpdateDouble);
				// The three time fields are converted the same way as in the negotiation reply
				// before SetWorld stores the world.
				Global.Instance._GameData._inventory.SetWorld(world);
			}
			if (popup != null)
			{
				if (isSuccess)
					popup.OnAdsIntimacy();
				else
					popup.OnAdsFail();
			}
		}
		else if (_inputParam._type == 8)
		{
			PopupExpeditionBattleResult popup = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);
			if (isSuccess)
			{
				// The expedition reward list is replaced by the reply's list, not appended to.
				Global.Instance._GameData._inventory._expeditionRewardList.Clear();
				Global.Instance._GameData._inventory._expeditionRewardList.AddRange(_outputParam._rewardList);
			}
			if (popup != null)
			{
				if (isSuccess)
					popup.OnAdsReward();
				else
					popup.OnAdsFail();
			}
		}
		else if (_inputParam._type == 9)
		{
			// For type 9 nothing is stored here. If the dungeon destroy popup is closed, a
			// successful ad leads to no negotiation from this method.
			PopupDungeonDestroy popup = PopupManager.Instance.GetPopupScript<PopupDungeonDestroy>(PopupManager.PopupType.DungeonDestroy);
			if (popup != null)
			{
				if (isSuccess)
				{
					// The ad is watched: the negotiation goes on with the ad bonus.
					popup.OnAdsNegotiate();
					popup.SendNegotiationCancelOccupyDungeon();
				}
				else
				{
					popup.OnAdsFail();
				}
			}
		}

		// The money display refreshes after every branch on success, even when only items changed.
		if (isSuccess)
		{
			SceneDirector.Instance.UpdateMoneyInfo();
		}
		return _outputParam;
	}
	#endregion
}
