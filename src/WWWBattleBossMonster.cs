/*
 * Starts a boss battle. Req picks the battle type from the boss id and sends the request, and Ack
 * handles the reply. The three boss states and any other failure clear the battle popup's start
 * flag, and the first two also refresh the guild tab. On success, Ack logs the outcome to
 * analytics, runs the union checks, and copies currencies and action points into game data. It
 * then stores the reply and this request object in Global, collects union progress in one
 * WWWUnionProgressList request, closes the related popups and switches to the Battle scene.
 */
using UnityEngine;
using System;

public class WWWBattleBossMonster : WWWData
{
	string						_baseURL			= "content/battle/battleBossMonster/";
	
	public BattleBossMonsterParamInput	_inputParam		= new BattleBossMonsterParamInput();
	public BattleBossMonsterParamOutput	_outputParam	= new BattleBossMonsterParamOutput();
	
	public override void Req()
	{
		_inputParam._userId									= Global.Instance._GameData._userId;

		// Boss ids 501 through 600 select Klaudteron, and every other id selects Ashwood. For
		// example, 550 passes both tests and gives Klaudteron. 601 fails the first test and 500
		// fails the second, so both give Ashwood.
		if(601 > _inputParam._bossId &&
			_inputParam._bossId >= 501)
		{
			_inputParam._battleType							= Battle.BattleType.Battle_BossMonster_Klaudteron;
		} // end if
		else
		{
			_inputParam._battleType							= Battle.BattleType.Battle_BossMonster_Ashwood;
		} // end else

		// Both battle requests in this document pass true as the extra getWebFormat argument,
		// which the other requests here leave out.
		_webFormat											= WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BattleBossMonsterParamOutput>(response);
		
		#region response error check
		if(_outputParam._result == STATE.STATE_BOSSMONSTER_ALREADY_KILL)
		{
			// 이미 누군가가 잡았당!
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60410);

			// 전투 종료를 시켜라
			PopupBattle	popupBattle			= PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
			if(null != popupBattle)
			{
				popupBattle._isBattleStart	= false;
			} // end if

			PopupGuild	popupGuild			= PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
			if(null != popupGuild)
			{
				popupGuild.UpdateTab();
			} // end if

			// The result is rewritten to success after the prompt and the guild tab refresh. No
			// rewards or battle data are applied.
			_outputParam._result			= STATE.STATE_SUCCESS;

			return _outputParam;
		} // end if
		else if(_outputParam._result == STATE.STATE_BOSSMONSTER_TIME_END)
		{
			// 시간초과
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60411);
			
			// 전투 종료를 시켜라
			PopupBattle popupBattle			= PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
			if(null != popupBattle)
			{
				popupBattle._isBattleStart	= false;
			} // end if
			
			PopupGuild	popupGuild			= PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
			if(null != popupGuild)
			{
				popupGuild.UpdateTab();
			} // end if
			
			_outputParam._result			= STATE.STATE_SUCCESS;
			
			return _outputParam;
		} // end else if
		else if(_outputParam._result == STATE.STATE_BOSSMONSTER_CALC_NOT_YET)
		{
			// 아직 보상 연산 처리가 되지 않았다 다시 해라고
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60413);
			
			// 전투 종료를 시켜라
			PopupBattle	popupBattle			= PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
			if(null != popupBattle)
			{
				popupBattle._isBattleStart	= false;
			} // end if

			// Unlike the two branches above, this one does not refresh the guild tab.
			_outputParam._result			= STATE.STATE_SUCCESS;

			return _outputParam;
		} // end else if
		else if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			// Generic failures also clear the battle start flag, but keep the failing result.
			Log.Error("response content error");
			
			PopupBattle popupBattle				= PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
			if(null != popupBattle)
			{
				popupBattle._isBattleStart		= false;
			} // end if

			return _outputParam;
		} // end else if couldn't find user or couldn't login
		#endregion

		#region Callback
		// The boss's name from the design table labels the analytics event. A _win of 1 logs a
		// win, 0 logs a draw, and any other value logs a loss.
		DesignMonster									design						= TableManager.Instance.GetMonster(_inputParam._bossId);
		if(1 == _outputParam._win)
		{
			AnalyticsIntegration.Instance.LogRetention("battle_boss_win", TableManager.String(design._name));
		} // end if
		else if(0 == _outputParam._win)
		{
			AnalyticsIntegration.Instance.LogRetention("battle_boss_draw", TableManager.String(design._name));
		} // end else if
		else
		{
			AnalyticsIntegration.Instance.LogRetention("battle_boss_lose", TableManager.String(design._name));
		} // end else if

		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		#endregion

		// 재화 갱신
		Global.Instance._GameData._gold						= _outputParam._gold;
		Global.Instance._GameData._cash						= _outputParam._cash;

		// 이벤트 + 유료 합산이 아닌데 합산 버튼을 누를때가 있다 왜지?? 그래서 코드 추가 함
		Global.Instance._GameData._eventCash				= _outputParam._eventCash;

		Global.Instance._GameData._actionPoint				= _outputParam._actionPoint;

		// The reply, this request object and the boss idx and id are all stored in Global before
		// the scene changes below.
		Global.Instance._battleData							= null;
		Global.Instance._battleData							= _outputParam;
		Global.Instance._battleWWWData						= this;
		Global.Instance._isBossBattle						= true;
		Global.Instance._battleBossIdx						= _outputParam._bossIdx;
		Global.Instance._battleBossId						= _outputParam._bossId;
		// When the final HP is below 1, that is 0 or negative, the boss index and the finder are
		// also recorded.
		if(1 > _outputParam._hp)
		{
			Global.Instance._bossIdx						= _outputParam._bossIdx;
			Global.Instance._finderUserId					= _outputParam._finderUserId;
		} // end if

		#region MISSION
		WWWUnionProgressList www							= WebConnector.Instance.Add<WWWUnionProgressList>();
		if (        1 != _outputParam._win
            &&        0 != _outputParam._win
		    )
		{
			// Only a loss, meaning _win is neither 1 nor 0, reaches this point. The grade is the
			// boss id divided by 100 with integer division. For example, 550 gives 5 and
			// Boss_Lose_Crowd, and 650 gives 6 and Boss_Lose_Ashwood. Any other grade adds no loss
			// condition.
			int		bossGrade		= _outputParam._bossId / 100;
			if (bossGrade == 5)
			{
				www.Add(DesignUnion.Condition.Boss_Lose_Crowd);
			}
			else if(bossGrade == 6)
			{
				www.Add(DesignUnion.Condition.Boss_Lose_Ashwood);
			}
		} // end if

		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster);
		www.Add(DesignUnion.Condition.Battle_Monster);
		#endregion
		
		PopupManager.Instance.Close(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.Guild, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.GuildBossRecord, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.Battle, Define.PopupAnimation.Close);


		#region MISSION
		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Boss);
		www.Add(DesignUnion.Condition.Battle_Boss);
		#endregion

		www.Req();

		// The PVE flag is set before the scene change.
		Global.Instance._GameData._isBattlePVE				= true;
		SceneDirector.ChangeScene("Battle");

		// 랭킹 순위 갱신
		PopupLevelRanking.ResetUpdateCur();
		
		return _outputParam;
	} // end WWWParamOutput Ack(string response)
} // end public class WWWBattleBossMonster : WWWData
