/// <summary>
/// Deals one combined multi-hit attack to every target; the first value gives the hit count and the
/// second the per-hit ratio in ten-thousandths. A single critical roll covers all targets and hits,
/// and a critical is flagged in _format._value2. Each target's hits are summed and applied as one
/// HP change and one hit count increase.
/// </summary>
public class FightFunctionConsecutiveAttack : BaseFightFunction
{
    public override bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        return base.init(baseSkill, battleObj, designFightFunction);
    }

    public override bool action(decimal time)
    {
        base.action(time);

        if (_format == null)
            return false;

        int iteration = (int)_designFightFunction._valueList[0];
        decimal percent = (decimal)_designFightFunction._valueList[1];

        bool isCritical = Battle.isCritical(time, _battleObj);
        if(isCritical)
        {
            _format._value2 = 1;
        }

        for (int i = 0; i < _targetList.Count; i++)
        {
            BattleObject target = _targetList[i];

            int damage = 0;
            // With a hit count of zero or less, the loop is skipped and the target takes 0 damage.
            for (int index = 0; index < iteration; index++)
            {
                damage += Battle.getDamage(_battleObj, target, isCritical, _baseSkill, this.getDesignFightFunction(), percent / 10000.0m, _targetList.Count, 0.0m);
            }

            target.changeHp(-damage, time, false);
            target.increaseHitCount();

            _format._objectList.Add(BattleObject.Copy(target, damage));
        }

        _format._value3 = iteration;
        _format._actionObject = BattleObject.Copy(_battleObj, 0);

        return true;
    }
}
