/*
 * Deals one hit to each target and queues one or more debuffs on it, driven by a design value list
 * read in groups of eight. init checks that the list length is a multiple of eight, and action
 * calls getParam to split each group into parallel lists that share one index. A single critical
 * roll covers the whole action, and damage comes from the first group's attack amount.
 * Damage-over-time debuffs take their tick value from that damage. Each debuff becomes a Data
 * record appended to the target's reserve map under its type, and every hit target is copied into
 * the action format with its damage.
 */
using System;
using System.Collections.Generic;

public class FightFunctionDeBuff : BaseFightFunction
{
    /// <summary>
    /// One queued debuff instance on a target: who applied it, which skill, level and fight
    /// function it came from, and its timing and effect values taken from one eight-value group.
    /// </summary>
    public class Data
    {
        public BattleObject _owner = null;
        public int _skillId;
        public byte _skillLevel;
        public int _fightFunctionId;
        public eType _type;
        public byte _overlapType;
        public bool _isRemainTime;
        public decimal _remainTime;
        public bool _isInterval;
        public decimal _interval;
        public decimal _refInterval;
        public decimal _value1;
        public decimal _value2;
    }

    [System.Serializable]
    public enum eType : int
    {
        none = 0,
        attack_speed_mul = 1,
        move_speed_mul = 2,
        attack_mul = 3,
        defense_mul = 4,
        attack_m_mul = 5,
        bleed = 6,
        poison = 7,
        frame = 8,
        attack_distance_mul = 9,
        decrease_heal = 10,
        decrease_protection = 11,
        critical_chance_mul = 12,
        critical_damage_mul = 13,
        decrease_hp_mul = 14,
        OVERRAPED_1 = 1000,
        OVERRAPED_1_attack_speed_mul = 1001,
        OVERRAPED_1_move_speed_mul = 1002,
        OVERRAPED_1_attack_mul = 1003,
        OVERRAPED_1_defense_mul = 1004,
        OVERRAPED_1_attack_m_mul = 1005,
        OVERRAPED_1_attack_distance_mul = 1009,
        OVERRAPED_1_decrease_heal = 1010,
        OVERRAPED_1_decrease_protection = 1011,
        OVERRAPED_1_critical_chance_mul = 1012,
        OVERRAPED_1_critical_damage_mul = 1013,
        OVERRAPED_1_decrease_hp_mul = 1014,
        OVERRAPED_2 = 2000,
        OVERRAPED_2_attack_speed_mul = 2001,
        OVERRAPED_2_move_speed_mul = 2002,
        OVERRAPED_2_attack_mul = 2003,
        OVERRAPED_2_defense_mul = 2004,
        OVERRAPED_2_attack_m_mul = 2005,
        OVERRAPED_2_attack_distance_mul = 2009,
        OVERRAPED_2_decrease_heal = 2010,
        OVERRAPED_2_decrease_protection = 2011,
        OVERRAPED_2_critical_chance_mul = 2012,
        OVERRAPED_2_critical_damage_mul = 2013,
        OVERRAPED_2_decrease_hp_mul = 2014,
        OVERRAPED_3 = 3000,
        OVERRAPED_3_attack_speed_mul = 3001,
        OVERRAPED_3_move_speed_mul = 3002,
        OVERRAPED_3_attack_mul = 3003,
        OVERRAPED_3_defense_mul = 3004,
        OVERRAPED_3_attack_m_mul = 3005,
        OVERRAPED_3_attack_distance_mul = 3009,
        OVERRAPED_3_decrease_heal = 3010,
        OVERRAPED_3_decrease_protection = 3011,
        OVERRAPED_3_critical_chance_mul = 3012,
        OVERRAPED_3_critical_damage_mul = 3013,
        OVERRAPED_3_decrease_hp_mul = 3014,
        OVERRAPED_4 = 4000,
        OVERRAPED_4_attack_speed_mul = 4001,
        OVERRAPED_4_move_speed_mul = 4002,
        OVERRAPED_4_attack_mul = 4003,
        OVERRAPED_4_defense_mul = 4004,
        OVERRAPED_4_attack_m_mul = 4005,
        OVERRAPED_4_attack_distance_mul = 4009,
        OVERRAPED_4_decrease_heal = 4010,
        OVERRAPED_4_decrease_protection = 4011,
        OVERRAPED_4_critical_chance_mul = 4012,
        OVERRAPED_4_critical_damage_mul = 4013,
        OVERRAPED_4_decrease_hp_mul = 4014,
        OVERRAPED_5 = 5000,
        OVERRAPED_5_attack_speed_mul = 5001,
        OVERRAPED_5_move_speed_mul = 5002,
        OVERRAPED_5_attack_mul = 5003,
        OVERRAPED_5_defense_mul = 5004,
        OVERRAPED_5_attack_m_mul = 5005,
        OVERRAPED_5_attack_distance_mul = 5009,
        OVERRAPED_5_decrease_heal = 5010,
        OVERRAPED_5_decrease_protection = 5011,
        OVERRAPED_5_critical_chance_mul = 5012,
        OVERRAPED_5_critical_damage_mul = 5013,
        OVERRAPED_5_decrease_hp_mul = 5014,
        OVERRAPED_6 = 6000,
        OVERRAPED_6_attack_speed_mul = 6001,
        OVERRAPED_6_move_speed_mul = 6002,
        OVERRAPED_6_attack_mul = 6003,
        OVERRAPED_6_defense_mul = 6004,
        OVERRAPED_6_attack_m_mul = 6005,
        OVERRAPED_6_attack_distance_mul = 6009,
        OVERRAPED_6_decrease_heal = 6010,
        OVERRAPED_6_decrease_protection = 6011,
        OVERRAPED_6_critical_chance_mul = 6012,
        OVERRAPED_6_critical_damage_mul = 6013,
        OVERRAPED_6_decrease_hp_mul = 6014,
        size = 6001,
    }

    /// <summary>
    /// Succeeds only if the base setup succeeds and the value list passes checkValueCount; the
    /// count check is skipped when the base fails.
    /// </summary>
    public override bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        bool ret = base.init(baseSkill, battleObj, designFightFunction);

        if (true == ret)
        {
            ret = this.checkValueCount();
        }

        return ret;
    }

    /// <summary>
    /// Accepts a value list whose length is a multiple of eight, one group per debuff: 16 values
    /// give two debuffs, 12 fail, and an empty list passes. It is virtual alongside getParam, so a
    /// subclass can change the group size and the reading together.
    /// </summary>
    protected virtual bool checkValueCount()
    {
        // 배틀 버프는 8개가 기본
        bool ret = true;
        if(0 != _designFightFunction._valueList.Count % 8)
        {
            ret = false;
        }

        return ret;
    }

    public override bool action(decimal time)
    {
        base.action(time);

        // A null _format after the base action ends this action with false before any target is
        // touched.
        if (null == _format)
        {
            return false;
        }

        List<eType> buffTypeList = new List<eType>();
        List<byte> overlapTypeList = new List<byte>();
        List<decimal> attackAmountList = new List<decimal>();
        List<decimal> dotDamageAmountList = new List<decimal>();
        List<decimal> remainTimeList = new List<decimal>();
        List<decimal> intervalList = new List<decimal>();
        List<decimal> buffValue1List = new List<decimal>();
        List<decimal> buffValue2List = new List<decimal>();

        this.getParam(buffTypeList, overlapTypeList, attackAmountList, dotDamageAmountList, remainTimeList, intervalList, buffValue1List, buffValue2List);

        // Critical is rolled once, so every target in this action shares the outcome; _value2 = 1
        // flags the crit in the recorded format.
        bool isCritical = Battle.isCritical(time, _battleObj);
        if (true == isCritical)
        {
            _format._value2 = 1;
        }

        for (int i = 0; i < _targetList.Count; ++i)
        {
            BattleObject target = _targetList[i];
            decimal protection = 0m;
            // This sums protection from the loop target, so each target uses its own protection
            // total.
            foreach (decimal amount in target._data.getBuffList(FightFunctionBuff.eType.protection_count, target._actionBuffList))
            {
                protection += amount;
            }

            // Only the first group's attack amount sets the hit, scaled so 100000 means 100%: an
            // amount of 150000 passes a multiplier of 1.5. The target count also goes into the
            // damage formula.
            int totalDamage = Battle.getDamage(_battleObj, target, isCritical, _baseSkill, this.getDesignFightFunction(), attackAmountList[0] / 100000m, this._targetList.Count, 0m);
            target.changeHp(-totalDamage, time, false);
            target.increaseHitCount();
            // index walks the parallel lists in step with buffTypeList, so each debuff reads its
            // values from its own group.
            int index = 0;
            foreach (eType buffType in buffTypeList)
            {
                List<Data> buffDataList = null;
                // Each debuff type keys one list in the target's reserve map. The list is created
                // on first use, and further debuffs of the same type are appended rather than
                // merged.
                if (target._data._reserveDeBuffList.ContainsKey(buffType))
                {
                    target._data._reserveDeBuffList.TryGetValue(buffType, out buffDataList);
                }
                else
                {
                    buffDataList = new List<Data>();
                    target._data._reserveDeBuffList.Add(buffType, buffDataList);
                }
                Data buffData = new Data();
                buffData._owner = _battleObj;
                buffData._skillId = this._baseSkill.getDesignSkill()._index;
                buffData._skillLevel = this._baseSkill.getDesignSkill()._level;
                buffData._fightFunctionId = this._designFightFunction._index;
                buffData._type = buffType;
                buffData._overlapType = overlapTypeList[index];
                buffData._remainTime = remainTimeList[index];
                // A remaining time of zero or less leaves _isRemainTime false; _interval and
                // _isInterval below follow the same rule.
                if (buffData._remainTime > 0.0m)
                {
                    buffData._isRemainTime = true;
                }
                buffData._interval = intervalList[index];
                if (buffData._interval > 0.0m)
                {
                    buffData._isInterval = true;
                }
                buffData._refInterval = 0m;
                // For damage-over-time types the tick value is a share of this hit: totalDamage
                // 500 with a dot amount of 20000 gives 500 × 20000 / 100000 = 100. Their
                // _refInterval starts equal to the interval, while other types keep 0 and take
                // _value1 from the group's seventh value.
                if(buffType == eType.bleed || buffType == eType.poison || buffType == eType.frame)
                {
                    buffData._value1 = totalDamage * dotDamageAmountList[index] / 100000m;
                    buffData._refInterval = buffData._interval;
                }
                else
                {
                    buffData._value1 = buffValue1List[index];
                }
                buffData._value2 = buffValue2List[index];

                // A summed protection of 1 or more keeps bleed, poison and frame from being queued
                // on this target, while the hit damage and every other debuff type still apply.
                if(buffType == eType.bleed || buffType == eType.poison || buffType == eType.frame)
                {
                    if(protection < 1.0m)
                    {
                        buffDataList.Add(buffData);
                    }
                }
                else
                {
                    buffDataList.Add(buffData);
                }
                ++index;
            }

            // The target's recorded copy carries the damage dealt; the caster copy is taken once,
            // after all targets are processed.
            _format._objectList.Add(BattleObject.Copy(target, totalDamage));
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }

    /// <summary>
    /// Splits each eight-value group into the parallel lists in this order: type, overlap type,
    /// attack amount, dot damage amount, remain time, interval, value1, value2. The type is cast
    /// through int, and the overlap type is cast to byte.
    /// </summary>
    protected virtual void getParam(List<eType> buffTypeList, List<byte> overlapTypeList, List<decimal> attackAmountList,
        List<decimal> dotDamageAmountList, List<decimal> remainTimeList, List<decimal> intervalList, List<decimal> buffValue1List, List<decimal> buffValue2List)
    {
        for (int i = 0; i < _designFightFunction._valueList.Count; i+=8)
        {
            buffTypeList.Add((eType)(int)_designFightFunction._valueList[i]);
            overlapTypeList.Add((byte)_designFightFunction._valueList[i + 1]);
            attackAmountList.Add((decimal)_designFightFunction._valueList[i + 2]);
            dotDamageAmountList.Add((decimal)_designFightFunction._valueList[i + 3]);
            remainTimeList.Add((decimal)_designFightFunction._valueList[i + 4]);
            intervalList.Add((decimal)_designFightFunction._valueList[i + 5]);
            buffValue1List.Add((decimal)_designFightFunction._valueList[i + 6]);
            buffValue2List.Add((decimal)_designFightFunction._valueList[i + 7]);
        }
    }
}
