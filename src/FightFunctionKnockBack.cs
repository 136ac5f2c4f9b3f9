/*
 * Pushes the caster back, then damages each target and knocks it back by an amount that the
 * target's buffs or a matching dodge state can cancel or reduce. value0 and value1 drive the
 * caster's knockback, value2 and value3 each target's knockback, and amount scales the damage.
 */
using System;

public class FightFunctionKnockBack : BaseFightFunction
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

        // The integer knockback values are rounded up from the design list, so 2.1 becomes 3.
        int value0 = (int)Math.Ceiling((double)_designFightFunction._valueList[0]);
        decimal value1 = (decimal)_designFightFunction._valueList[1];
        int value2 = (int)Math.Ceiling((double)_designFightFunction._valueList[2]);
        decimal value3 = (decimal)_designFightFunction._valueList[3];
        decimal amount = (decimal)_designFightFunction._valueList[4];

        _battleObj.addKnockBack(value0, value1, false);

        bool isCritical = Battle.isCritical(time, _battleObj);

        if (true == isCritical)
        {
            _format._value2 = 1;
        }

        for (int i = 0; i < _targetList.Count; ++i)
        {
            BattleObject target = _targetList[i];

            int damage = Battle.getDamage(_battleObj, target, isCritical, _baseSkill, this.getDesignFightFunction(), amount / 100000m, this._targetList.Count, 0m);
            int totalDamage = damage;
            target.changeHp(-totalDamage, time, false);

            int estimateValue0 = value2;
            decimal estimateValue1 = value3;

            decimal ignoreResist = 0m;
            foreach (decimal buffAmount in target._data.getBuffList(FightFunctionBuff.eType.ignore_knockback, target._actionBuffList))
            {
                ignoreResist += buffAmount;
            }

            decimal decreaseResist = 0m;
            foreach (decimal buffAmount in target._data.getBuffList(FightFunctionBuff.eType.decrease_knockback, target._actionBuffList))
            {
                decreaseResist += buffAmount;
            }

            // A target dodge flag that matches the caster's attack type acts like an
            // ignore-knockback buff: type 1 checks _isDodge, and any other type checks _isDodge_m.
            if(this._battleObj._data.getAttackType() == 1 && true == target._isDodge)
            {
                ignoreResist = 1.0m;
            }

            if (this._battleObj._data.getAttackType() != 1 && true == target._isDodge_m)
            {
                ignoreResist = 1.0m;
            }

            // Any positive ignore amount cancels the knockback fully and takes priority over a
            // decrease buff.
            if (ignoreResist > 0.0m)
            {
                estimateValue0 = 0;
                estimateValue1 = 0m;
            }
            else if (decreaseResist > 0.0m)
            {
                // The decrease is capped at 100000 (full), and the reduction of the integer value
                // rounds up. Distance 10 with 30000 loses 3 and becomes 7, distance 1 with 10000
                // loses ceil(0.1) = 1 and becomes 0, and a second value of 2.0 becomes 1.4.
                decreaseResist = Math.Min(100000.0m, decreaseResist);
                estimateValue0 -= (int)Math.Ceiling(estimateValue0 * (decreaseResist / 100000m));
                estimateValue1 -= estimateValue1 * (decreaseResist / 100000m);
                estimateValue0 = Math.Max(0, estimateValue0);
                estimateValue1 = Math.Max(0, estimateValue1);
            }
            // Knockback is applied after the damage, and the target's recorded copy holds the
            // damage dealt.
            target.addKnockBack(estimateValue0 , estimateValue1, true);
            target.increaseHitCount();

            _format._objectList.Add(BattleObject.Copy(target, totalDamage));
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }
}
