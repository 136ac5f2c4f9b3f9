/*
 * Expires debuffs on each target by reading its _deBuffList map, not the _reserveDeBuffList that
 * the debuff action appends to. Each design value is a debuff type, and none matches every type.
 * Matched entries get a remaining time of 0 with the flag set, and targets with no match are left
 * out of the record.
 */
using System.Collections.Generic;

public class FightFunctionRemoveDeBuff : BaseFightFunction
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

        for (int i = 0; i < _targetList.Count; ++i)
        {
            BattleObject target = _targetList[i];

            List<FightFunctionDeBuff.Data> dataList = new List<FightFunctionDeBuff.Data>();

            for (int j = 0; j < _designFightFunction._valueList.Count; ++j)
            {
                FightFunctionDeBuff.eType eType = (FightFunctionDeBuff.eType)(int)_designFightFunction._valueList[j];

                foreach(KeyValuePair<FightFunctionDeBuff.eType, List<FightFunctionDeBuff.Data>> kvPair in target._data._deBuffList)
                {
                    if (FightFunctionDeBuff.eType.none == eType || eType == kvPair.Key)
                    {
                        dataList.AddRange(kvPair.Value);
                    }
                }
            }

            if (dataList.Count > 0)
            {
                foreach (FightFunctionDeBuff.Data data in dataList)
                {
                    // _isRemainTime is forced to true, so an entry created without a positive
                    // remaining time also gets the zero timer.
                    data._isRemainTime = true;
                    data._remainTime = 0;
                }
                _format._objectList.Add(BattleObject.Copy(target));
            }
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }
}
