/// <summary>
/// Sets up a boss battle in which the opponent id picks the boss type and param1 sets the boss's
/// starting hit points.
/// </summary>
public class BattleBossMonster : Battle
{
	public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L)
	{
		// Ids 501 to 600 inclusive give Klaudteron; any other id, such as 601, gives Ashwood.
		if (player2 >= 501 && player2 <= 600)
		{
			_battleType = BattleType.Battle_BossMonster_Klaudteron;
		}
		else
		{
			_battleType = BattleType.Battle_BossMonster_Ashwood;
		}
		if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint))
		{
			return false;
		}
		// Copies param1, cast to int, into the current hit points of the first player2 object and
		// of each _initPlayer2ObjectList entry with the same slot.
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
		// base.Start always runs first; an empty _listData then forces false.
		bool flag = base.Start();
		if (_listData.Count < 1)
		{
			return false;
		}
		return flag;
	}
}
