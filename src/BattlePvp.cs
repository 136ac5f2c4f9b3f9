/*
 * Three Battle subclasses for player versus player fights; they differ in the battle type they set
 * before the shared base initialization and in how rewards are computed. BattlePvp calculates
 * honor, rank point and ticket rewards for both players after a fight, while the friendship and
 * test variants grant nothing.
 */
using UnityEngine;

public class BattlePvp : Battle
{
	public PvpMatchingInput.eConsumeType _matchingConsumeType;

	public BattlePvp()
	{
	}
	
	public override bool Initialize
	(
		int player1, 
		string player1Name, 
		int player1HonorPoint, 
		int player1MaxHonorPoint, 
		int player1IndustryPoint, 
		int player1MaxIndustryPoint, 
		
		int player2 = 0,
		string player2Name = "",
		int player2HonorPoint = 0,
		int player2MaxHonorPoint = 0,
		int player2IndustryPoint = 0,
		int player2MaxIndustryPoint = 0,

		long param1 = 0,
		long param2 = 0
	)
	{
		// Set before base.Initialize, so the PVP type is already in place when the base setup
		// runs.
		_battleType = BattleType.Battle_PVP;
		
		if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, 
			player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint)){
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Both players must have _enemyPlayer linked, because the rank point calls read each side's
	/// enemy.
	/// </summary>
	public override void CalcBattleReward()
	{
		_player1.getHonorPoint(_battleType);
		_player2.getHonorPoint(_battleType);
		// Each side's change uses its own points against the enemy's and is written straight into
		// that side's reward through ref.
		BattlePlayer.getRankPoint(_player1._win, _player1._curRankPoint, _player1._enemyPlayer._curRankPoint, ref _player1._battleReward._getRankPoint);
		BattlePlayer.getRankPoint(_player2._win, _player2._curRankPoint, _player2._enemyPlayer._curRankPoint, ref _player2._battleReward._getRankPoint);

		bool isAble = true;
		// Matches paid with money grant tickets only when the RANKING_GOLDPLAY_TICKETREWARDFLAG
		// config is the string "1"; other consume types always grant them.
		if (_matchingConsumeType == PvpMatchingInput.eConsumeType.money) {
			if(!TableManager.Instance.GetGameConfig("RANKING_GOLDPLAY_TICKETREWARDFLAG").Equals("1"))
			{
				isAble = false;
			}
		}

		if (isAble) {
			_player1.getExpeditionTicket ();
			_player2.getExpeditionTicket ();
		}

		// Win streak tracking sees only player1's result.
		UnionManager.Instance.CheckPvp_WinCombo(_player1._win == 1);
	}

}

public class BattlePvpFriendShip : Battle
{
	public BattlePvpFriendShip()
	{
	}
	
	public override bool Initialize
	(
		int player1, 
		string player1Name, 
		int player1HonorPoint, 
		int player1MaxHonorPoint, 
		int player1IndustryPoint, 
		int player1MaxIndustryPoint, 
		
		int player2 = 0,
		string player2Name = "",
		int player2HonorPoint = 0,
		int player2MaxHonorPoint = 0,
		int player2IndustryPoint = 0,
		int player2MaxIndustryPoint = 0,

		long param1 = 0,
		long param2 = 0
	)
	{
		_battleType = BattleType.Battle_PVP_FriendShip;
		
		if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, 
			player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint)){
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Friendship matches give no rewards.
	/// </summary>
	public override void CalcBattleReward()
	{
	}
}

public class BattlePvpTest : Battle
{
	public BattlePvpTest()
	{
	}
	
	public override bool Initialize
	(
		int player1, 
		string player1Name, 
		int player1HonorPoint, 
		int player1MaxHonorPoint, 
		int player1IndustryPoint, 
		int player1MaxIndustryPoint, 
		
		int player2 = 0,
		string player2Name = "",
		int player2HonorPoint = 0,
		int player2MaxHonorPoint = 0,
		int player2IndustryPoint = 0,
		int player2MaxIndustryPoint = 0,

		long param1 = 0,
		long param2 = 0
	)
	{
		_battleType = BattleType.Battle_PVP_TEST;
		
		if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, 
			player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint)){
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Test matches give no rewards.
	/// </summary>
	public override void CalcBattleReward()
	{
	}
}
