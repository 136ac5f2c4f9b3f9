/// <summary>
/// The sources from which an item can be gained, in the order the drop tool tip lists them.
/// </summary>
public class QuestExploreReward
{
	public enum RewardType
	{
		explore = 1,
		dungeonNormal,
		dungeonClose,
		dungeonExpedition,
		bossHunt,
		production,
		ranking,
		essenceProduction,
		monsterAttackName,
		shop,
		tower,
		tesseract,
		supplySupport,
		quest,
		fort,
		EtEssenceProduction,
		guardPostMonster,
		depositType,
	}
}
