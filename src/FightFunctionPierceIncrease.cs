/*
 * Carries one damage value through the target list in order and grows it by the first design value
 * after each hit. The damage is computed once against the primary target and scaled by the second
 * design value, or by 100000 (100%) when that value is absent. Each target's pierce-defense buff
 * can end the chain at that target.
 */
using System;

public class FightFunctionPierceIncrease : BaseFightFunction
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

        bool isCritical = Battle.isCritical(time, _battleObj);
        if (true == isCritical)
        {
            _format._value2 = 1;
        }

        decimal amount = _designFightFunction._valueList.Count > 1 ? (decimal)_designFightFunction._valueList[1] : 100000m;

        // The base damage sees only _targetObject; each listed target affects only the static
        // damage step below.
        int damage = Battle.getDamage(_battleObj, _targetObject, isCritical, _baseSkill, this.getDesignFightFunction(), amount / 100000m, this._targetList.Count, 0m);

        for (int i = 0; i < _targetList.Count; ++i)
        {
            BattleObject target = _targetList[i];

            decimal dodge_c = 0m;
            decimal decrease_c = 0m;

            foreach (decimal buffAmount in target._data.getBuffList(FightFunctionBuff.eType.defense_pierce, target._actionBuffList))
            {
                dodge_c += buffAmount;
            }

            // A roll above the capped pierce-defense sum clears the stop; otherwise this target is
            // hit and the chain ends after it.
            if (dodge_c > 0)
            {
                dodge_c = Math.Min(100000.0m, dodge_c);
                if ((decimal)Battle.getBattleRand(target._isPlayer1, time, target._slot, target._player._battle._startFightRandomSeed) > dodge_c)
                {
                    dodge_c = 0;
                }
            }

            if (i >= 1)
            {
                foreach (decimal buffAmount in target._data.getBuffList(FightFunctionBuff.eType.decrease_pierce, target._actionBuffList))
                {
                    decrease_c += buffAmount;
                }
            }

            // Pierce reduction applies only from the second target on, and it stays in the carried
            // damage for every later target.
            if (decrease_c > 0)
            {
                decrease_c = Math.Min(100000.0m, decrease_c);

                damage -= (int)Math.Ceiling(damage * (decrease_c / 100000m));
            }

            int totalDamage = Battle.getStaticDamage(_battleObj, target, isCritical, _baseSkill, this.getDesignFightFunction(), 1.0m, this._targetList.Count, damage);

            target.changeHp(-totalDamage, time, false);
            target.increaseHitCount();
            _format._objectList.Add(BattleObject.Copy(target, totalDamage));
            // Growth after each hit: 1000 with a first value of 20000 becomes 1000 + 200 = 1200,
            // then 1440, with each increase rounded up.
            damage = damage + (int)Math.Ceiling((decimal)_designFightFunction._valueList[0] / 100000m * (decimal)damage);

            //관통 가능 확률
            if (dodge_c > 0)
            {
                break;
            }
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }
}
