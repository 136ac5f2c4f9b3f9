/*
 * Loads the battle record of one guild boss and shows it. Req fills only the user id, so the
 * caller sets _bossIdx and _bossId. Ack parses the reply and stops on failure. If the guild popup
 * is open, it gets the result through OnGetGuildBossHistory. Otherwise a boss record popup is
 * opened and set up with it. The output holds the boss state and the player's own standing. Each
 * list entry holds one player's rank, honor points, name and a lineup of five characters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildBossHistoryParamInput : WWWParamInput
{
	public long _bossIdx;
	public int _bossId;
}

public class GetGuildBossHistoryParamOutput : WWWParamOutput
{
	public long _bossIdx;
	public int _bossId;
	public int _finder;
	public long _hp;
	public long _sumHelpHp;
	public bool _existMyRecord;
	public bool _alreadyBattle;
	public short _myHelpCount;
	public List<GetGuildBossHistoryPramOutPutData> _list = new List<GetGuildBossHistoryPramOutPutData>();
}

[System.Serializable]
public class GetGuildBossHistoryPramOutPutData
{
	public byte _rank;
	public int _honorPoint;
	public string _userName;
	public long _helpHp;

	public long _idx;
	public long _bossIdx;
	public int _guildId;
	public int _userId;
	public int _battlePoint;
	/// <summary>
	/// Each of the five character slots (_1 to _5) is a separate set of id, grade, level and
	/// enchant-level fields rather than a list. JsonUtility matches JSON keys by field name, so
	/// these names must stay as they are.
	/// </summary>
	public int _charId1;
	public int _charGrade1;
	public int _charLv1;
	public byte _charEnchantLevel1;
	public int _charId2;
	public int _charGrade2;
	public int _charLv2;
	public byte _charEnchantLevel2;
	public int _charId3;
	public int _charGrade3;
	public int _charLv3;
	public byte _charEnchantLevel3;
	public int _charId4;
	public int _charGrade4;
	public int _charLv4;
	public byte _charEnchantLevel4;
	public int _charId5;
	public int _charGrade5;
	public int _charLv5;
	public byte _charEnchantLevel5;
	/// <summary>
	/// There are six values (0 to 5) for each character slot (_1 to _5), which gives 30 fields. As
	/// with the fields above, a renamed field would no longer be filled from the JSON.
	/// </summary>
	public byte _charHonorVesiture0_1;
	public byte _charHonorVesiture1_1;
	public byte _charHonorVesiture2_1;
	public byte _charHonorVesiture3_1;
	public byte _charHonorVesiture4_1;
	public byte _charHonorVesiture5_1;
	public byte _charHonorVesiture0_2;
	public byte _charHonorVesiture1_2;
	public byte _charHonorVesiture2_2;
	public byte _charHonorVesiture3_2;
	public byte _charHonorVesiture4_2;
	public byte _charHonorVesiture5_2;
	public byte _charHonorVesiture0_3;
	public byte _charHonorVesiture1_3;
	public byte _charHonorVesiture2_3;
	public byte _charHonorVesiture3_3;
	public byte _charHonorVesiture4_3;
	public byte _charHonorVesiture5_3;
	public byte _charHonorVesiture0_4;
	public byte _charHonorVesiture1_4;
	public byte _charHonorVesiture2_4;
	public byte _charHonorVesiture3_4;
	public byte _charHonorVesiture4_4;
	public byte _charHonorVesiture5_4;
	public byte _charHonorVesiture0_5;
	public byte _charHonorVesiture1_5;
	public byte _charHonorVesiture2_5;
	public byte _charHonorVesiture3_5;
	public byte _charHonorVesiture4_5;
	public byte _charHonorVesiture5_5;
}

public class WWWGetGuildBossHistory : WWWData
{
	// base url
	private string _baseURL = "content/guild/getGuildBossHistory/";

	public GetGuildBossHistoryParamInput _inputParam = new GetGuildBossHistoryParamInput();
	public GetGuildBossHistoryParamOutput _outputParam = new GetGuildBossHistoryParamOutput();

    public WWWGetGuildBossHistory()
    {
    }

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		// response data
		_outputParam = JsonUtility.FromJson<GetGuildBossHistoryParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The open guild popup comes first; the record popup opens only when no guild popup script
		// is found.
		PopupGuild bossHistory = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
		if (null != bossHistory)
		{
			bossHistory.OnGetGuildBossHistory(_outputParam);
		}
		else
		{
			PopupGuildBossRecord objPopup = PopupManager.Instance.Show<PopupGuildBossRecord>(PopupManager.PopupType.GuildBossRecord, Define.PopupAnimation.Open, true);
			objPopup.InitPopup(_outputParam);
		}

		return _outputParam;
	}
}
