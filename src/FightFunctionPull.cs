/// <summary>
/// Does nothing: init and action both return false, so this function never sets up or acts.
/// </summary>
public class FightFunctionPull : BaseFightFunction
{
    public override bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        return false;
    }

    public override bool action(decimal time)
    {
        return false;
    }
}
