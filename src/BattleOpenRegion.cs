/// <summary>
/// Sets up and starts an open-region battle through the shared Battle steps. Initialize marks the
/// battle type, then hands both players' ids, names and points to base.Initialize and answers its
/// result. Start runs base.Start but answers false whenever the action list _listData is left
/// empty.
/// </summary>
public class BattleOpenRegion : Battle
{
	public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L)
	{
		// Set before base.Initialize; player2 is the world id whose defense monsters fight.
		_battleType = BattleType.Battle_Open_Region;
		if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint))
		{
			return false;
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
