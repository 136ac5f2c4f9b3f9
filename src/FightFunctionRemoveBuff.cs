/*
 * Expires buffs on each target. Each design value names a buff type, and the value for none
 * selects every type. Matching entries are not taken out of the target's buff lists but given a
 * remaining time of 0, and only targets with at least one match are recorded.
 */
using System.Collections.Generic;

public class FightFunctionRemoveBuff : BaseFightFunction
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

        for(int i = 0; i < _targetList.Count; ++i)
        {
            BattleObject target = _targetList[i];

            List<FightFunctionBuff.Data> dataList = new List<FightFunctionBuff.Data>();

            for (int j = 0; j < _designFightFunction._valueList.Count; ++j)
            {
                FightFunctionBuff.eType eType = (FightFunctionBuff.eType)(int)_designFightFunction._valueList[j];
                // If none and a specific type are both listed, that type's entries are collected
                // twice, and zeroing them twice has the same effect as once.
                foreach (KeyValuePair<FightFunctionBuff.eType, List<FightFunctionBuff.Data>> kvPair in target._data._buffList)
                {
                    if(FightFunctionBuff.eType.none == eType || eType == kvPair.Key)
                    {
                        dataList.AddRange(kvPair.Value);
                    }
                }
            }

            if(dataList.Count > 0)
            {
                foreach(FightFunctionBuff.Data data in dataList)
                {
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
