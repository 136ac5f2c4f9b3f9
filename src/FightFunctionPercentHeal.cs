/*
 * Tops each target up to a design fraction of its maximum HP and heals nothing when the target is
 * already at or above that fraction. Each target is recorded with the negated heal.
 */
using System;
using System.Collections.Generic;

public class FightFunctionPercentHeal : BaseFightFunction
{
    public override bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        return base.init(baseSkill, battleObj, designFightFunction);
    }

    public override bool action(decimal time)
    {
        base.action(time);

        if (null == _format)
        {
            return false;
        }

        int hitCount = 0;
        for (int i = 0; i < _targetList.Count; ++i)
        {
            BattleObject target = _targetList[i];
            decimal heal_point = 0.0m;
            decimal currentHpRate = (decimal)target._curHp / (decimal)target._maxHp;
            decimal value0 = (decimal)_designFightFunction._valueList[0] / 100000m;
            // With a value of 50000 (half), a target at 300 of 1000 HP gets 500 − 300 = 200. A
            // target at 600 gets 0 but is still passed to changeHp and recorded.
            if (currentHpRate < value0)
            {
                heal_point = Math.Max(0.0m, (decimal)target._maxHp * value0 - (decimal)target._curHp);
            }

            int heal = (int)Math.Ceiling(heal_point);

            target.changeHp(heal, time, false);

            _format._objectList.Add(BattleObject.Copy(target, -heal));
            // Single-target designs count consecutive heals on the same slot in the caster's
            // previous-target fields.
            if (this._designFightFunction._targetCount == 1)
            {
                if (target._slot == _battleObj._prevAttackEnemy)
                {
                    ++_battleObj._prevAttackEnemyCount;
                }
                else
                {
                    _battleObj._prevAttackEnemy = target._slot;
                    _battleObj._prevAttackEnemyCount = 1;
                }
            }

            ++hitCount;
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }

    protected override List<BattleObject> getSkillTargetList()
    {
        return _battleObj._player._battleObjectList;
    }
}
