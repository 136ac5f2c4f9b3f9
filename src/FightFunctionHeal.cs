/*
 * Heals each unit in the caster's player's battle object list by a share of the caster's attack.
 * For each target it adjusts the heal down by the target's heal-reduction debuffs and scales it by
 * the caster's heal-increase buffs, then records the target with the negated heal amount.
 */
using System;
using System.Collections.Generic;

public class FightFunctionHeal : BaseFightFunction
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

        // The base heal is the first design value over 100000 times the caster's attack, truncated
        // to whole points: 50000 with an attack of 300 gives 150.
        decimal heal_point = (int)((decimal)_designFightFunction._valueList[0] / 100000m * (decimal)_battleObj._data.getBattleAttack());

        if(true == isCritical)
        {
            decimal criticalRate = (decimal)_battleObj._data.getCriticalDamage();
            criticalRate /= 100000m;

            // A critical heal is multiplied by the caster's critical damage rate only when that
            // rate exceeds 1.0, so a crit never shrinks the heal.
            if(criticalRate > 1.0m)
            {
                heal_point *= criticalRate;
            }

            _format._value2 = 1;
        }

        int hitCount = 0;

        for (int i = 0; i < _targetList.Count; ++i)
        {
            BattleObject target = _targetList[i];

            decimal healPoint = heal_point;

            decimal deBuffHealSum = 0m;
            foreach (decimal amount in target._data.getDeBuffList(FightFunctionDeBuff.eType.decrease_heal, null))
            {
                deBuffHealSum += amount;
            }

            // Heal reduction on the target is clamped to 0–100000, so at most it cancels the heal
            // entirely.
            deBuffHealSum = Math.Min(100000.0m, deBuffHealSum);
            deBuffHealSum = Math.Max(0, deBuffHealSum);

            decimal buffHealSum = 0m;
            foreach (decimal amount in _battleObj._data.getBuffList(FightFunctionBuff.eType.increase_heal, null))
            {
                buffHealSum += amount;
            }

            if(deBuffHealSum > 0)
            {
                healPoint = healPoint - (healPoint * deBuffHealSum / 100000.0m);
            }

            // A positive heal-increase sum on the caster multiplies the heal by sum/100000, so
            // 120000 gives 1.2 times.
            if(buffHealSum > 0)
            {
                healPoint = healPoint * buffHealSum / 100000.0m;
            }

            // Rounded up, so 97.2 becomes 98.
            int heal = (int)Math.Ceiling(healPoint);

            target.changeHp(heal, time, false);

            _format._objectList.Add(BattleObject.Copy(target, -heal));
            // With a single-target design, the caster counts consecutive uses on the same slot and
            // restarts the count at 1 when the slot changes.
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
