/*
 * Keeps the match kind, the way it was paid and the opponent from the search, and shows the
 * opponent's name and rank point. Battle builds the party from the PVP party's five character
 * slots and its first monster slot. It then fills the request for a ranked or a friendly battle
 * and stores that request in Global before switching to the Battle scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The PVP ready screen: the opponent found, and "Battle" fights it with the party saved for PVP.
/// eMatchType names the kinds of match: ranked PVP, a friend's or a guild member's friendly match.
/// </summary>
public class PopupPvpReady : PopupBase
{
	public enum eMatchType
	{
		pvp,
		friend,
		guild_friendShip,
	}

	private eMatchType _matchType;
	private PvpMatchingInput.eConsumeType _consumeType;
	private PvpMatchingOutput _enemy;

	public void InitPopup(eMatchType matchType, PvpMatchingInput.eConsumeType consumeType, PvpMatchingOutput enemy)
	{
		_matchType = matchType;
		_consumeType = consumeType;
		_enemy = enemy;

		transform.Find("Enemy/Name").GetComponent<UILabel>().text = enemy._enemyUserName;
		transform.Find("Enemy/RankPoint").GetComponent<UILabel>().text = string.Format("{0:N0}", enemy._enemyRankPoint);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Battle"))
		{
			StartBattle();
		}
		else
		{
			base.Message(btn);
		}
	}

	private void StartBattle()
	{
		PvpParty party = Global.Instance._GameData._pvpParty;
		List<long> charIdxList = new List<long>();
		foreach (long idx in new long[] { party._characterIdx1, party._characterIdx2, party._characterIdx3, party._characterIdx4, party._characterIdx5 })
		{
			// Slots of 0 or below are skipped; slots 7, 0, 9, 0, 0 give two characters.
			if (idx > 0)
				charIdxList.Add(idx);
		}

		// Without a party saved for PVP nothing is fought.
		if (charIdxList.Count < 1 && party._monsterIdx1 < 1)
		{
			InstanceMsg.Instance.AddMsg(TableManager.String(53515), InstanceMsg.Position.Center, 1.0f);
			return;
		}

		BattleSimulationParamInput param;
		// Only ranked PVP sends the consume type; friend and guild friendly matches both use the
		// friendship request.
		if (_matchType == eMatchType.pvp)
		{
			WWWBattlePvp battle = WebConnector.Instance.Add<WWWBattlePvp>();
			battle._inputParam._enemyUserId = _enemy._enemyUserId;
			battle._inputParam._matchingConsumeType = _consumeType;
			param = battle._inputParam;
			Global.Instance._battleWWWData = battle;
		}
		else
		{
			WWWBattlePvpFriendShip battle = WebConnector.Instance.Add<WWWBattlePvpFriendShip>();
			battle._inputParam._enemyUserId = _enemy._enemyUserId;
			param = battle._inputParam;
			Global.Instance._battleWWWData = battle;
		}
		// Both requests are filled through the shared BattleSimulationParamInput, so the lists are
		// added once after the branch.
		param._charIdxList.AddRange(charIdxList);
		if (party._monsterIdx1 > 0)
			param._monIdxList.Add(party._monsterIdx1);

		Global.Instance._GameData._isBattlePVE = false;
		SceneDirector.ChangeScene("Battle");
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}
}
