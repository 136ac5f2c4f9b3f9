/*
 * Finds the frontmost living unit in the caster's player's battle object list. It then pulls each
 * target whose near edge lies beyond that unit's front edge, by the gap between the two edges.
 * Edges are the position plus size/20 for player one and the position minus size/20 otherwise.
 */
using System;

public class FightFunctionPullEnemy : BaseFightFunction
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

        int estimateDistance = 0;

        bool isCritical = Battle.isCritical(time, _battleObj);
        if (true == isCritical)
        {
            _format._value2 = 1;
        }

        // The search starts from the caster, so the caster's own edge is the front when no living
        // unit lies further forward.
        BattleObject topEnemy = _battleObj;

        foreach (BattleObject enemy in _battleObj._player._battleObjectList)
        {
            if (true == enemy.isDeath(time))
            {
                continue;
            }

            if (true == _battleObj._isPlayer1)
            {
                // For player one the front is the largest right edge: position 10 with size 40
                // gives 10 + 2 = 12.
                if ((topEnemy._pos.x + (decimal)topEnemy._data.getSize() / 20) < (enemy._pos.x + (decimal)enemy._data.getSize() / 20))
                {
                    topEnemy = enemy;
                }
            }
            else
            {
                if ((topEnemy._pos.x - (decimal)topEnemy._data.getSize() / 20) > (enemy._pos.x - (decimal)enemy._data.getSize() / 20))
                {
                    topEnemy = enemy;
                }
            }
        }

        for (int i = 0; i < _targetList.Count; ++i)
        {
            BattleObject target = _targetList[i];

            bool isPull = false;

            if (true == _battleObj._isPlayer1)
            {
                // Only a target whose near edge is past the front is pulled. For player one, a
                // target at position 20 with size 20 has a near edge of 19, so the gap is
                // |ceil(12) − ceil(19)| = 7.
                if ((topEnemy._pos.x + (decimal)topEnemy._data.getSize() / 20) < (target._pos.x - (decimal)target._data.getSize() / 20))
                {
                    decimal distance_1 = Math.Ceiling((topEnemy._pos.x + (decimal)topEnemy._data.getSize() / 20));
                    decimal distance_2 = Math.Ceiling((target._pos.x - (decimal)target._data.getSize() / 20));
                    estimateDistance = (int)Math.Max(0, Math.Abs((distance_1 - distance_2)));
                    isPull = true;
                }
            }
            else
            {
                if ((target._pos.x + (decimal)target._data.getSize() / 20) < (topEnemy._pos.x - (decimal)topEnemy._data.getSize() / 20))
                {
                    decimal distance_1 = Math.Ceiling((topEnemy._pos.x - (decimal)topEnemy._data.getSize() / 20));
                    decimal distance_2 = Math.Ceiling((target._pos.x + (decimal)target._data.getSize() / 20));
                    estimateDistance = (int)Math.Max(0, Math.Abs((distance_1 - distance_2)));
                    isPull = true;
                }
            }

            // Every target gets a hit count, but only pulled targets are recorded, each pulled by
            // the computed distance with a second argument of 0.5.
            target.increaseHitCount();

            if (true == isPull)
            {
                target.addPull(estimateDistance, 0.5m);
                _format._objectList.Add(BattleObject.Copy(target));
            }
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }
}
