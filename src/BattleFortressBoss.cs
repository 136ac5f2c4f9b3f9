/// <summary>
/// Fortress boss battle that, after base setup, sets the boss's starting hit points from param1 and
/// refuses to start without list data.
/// </summary>
public class BattleFortressBoss : Battle
{
	public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L)
	{
		_battleType = BattleType.Battle_Other_Fortress_Boss;
		if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint))
		{
			return false;
		}
		// Matching by slot gives the first player2 object and its counterpart in
		// _initPlayer2ObjectList the same current hit points, param1 cast to int; at least one
		// player2 object is required.
		foreach (BattleObject initPlayer2Object in _initPlayer2ObjectList)
		{
			if (initPlayer2Object._slot == _player2._battleObjectList[0]._slot)
			{
				_player2._battleObjectList[0]._curHp = (int)param1;
				initPlayer2Object._curHp = (int)param1;
			}
		}
		return true;
	}

	public override bool Start()
	{
		bool flag = base.Start();
		if (_listData.Count < 1)
		{
			return false;
		}
		return flag;
	}
}
