/// <summary>
/// Other-world test battle: both sides are set up by the caller and no rewards are given.
/// </summary>
public class BattleOtherTest : Battle
{
	public BattleOtherTest()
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
		_battleType = BattleType.Battle_Other_TEST;

		if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint,
			player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint)){
			return false;
		}

		return true;
	}

	public override void CalcBattleReward()
	{
	}
}
