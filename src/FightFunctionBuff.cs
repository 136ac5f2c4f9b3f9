/*
 * Applies buffs from a skill's fight function by turning its flat value list into buff records and
 * storing them on each target. init checks that the value list splits into groups of six, getParam
 * splits those groups into six parallel lists, and action walks every target and every group. For
 * each target and group it builds one Data record and appends it to the target's _reserveBuffList
 * under the buff type. Protection and heal-over-time amounts are derived from the caster's attack,
 * then scaled by the target's matching debuffs and the caster's matching buffs; other values are
 * stored as given. A snapshot of each target, then of the caster, is written into _format.
 */
using System.Collections.Generic;

public class FightFunctionBuff : BaseFightFunction
{
    /// <summary>
    /// Buff kinds, read from the first value of each six-value group. Base kinds sit below 1000.
    /// Each OVERRAPED_n_X member equals n*1000 plus the value of X; for example, attack_mul is 3
    /// and OVERRAPED_2_attack_mul is 2003. The OVERRAPED blocks leave out protection, reflection,
    /// protection_count, the two refelection kinds and dotHeal.
    /// </summary>
    [System.Serializable]
    public enum eType
    {
        none = 0,
        attack_speed_mul,
        move_speed_mul,
        attack_mul,
        defense_mul,
        attack_distance_mul,
        critical_chance_mul,
        critical_damage_mul,
        attack_speed_sum,
        move_speed_sum,
        attack_sum,
        defense_sum,
        attack_distance_sum,
        critical_chance_sum,
        critical_damage_sum,
        /// <summary>
        /// The explicit 15 continues straight on from critical_damage_sum = 14, so the count is
        /// unbroken; the members after it run up to decrease_frame = 30.
        /// </summary>
        decrease_knockback = 15,
        decrease_sturn,
        decrease_enemy_defense,
        defense_pierce,
        decrease_pierce,
        decrease_enemy_attack_m,
        protection,
        attack_m_mul,
        attack_m_sum,
        decrease_enemy_attack,
        reflection,
        protection_count,
        increase_hp_mul,
        decrease_bleed,
        decrease_poison,
        decrease_frame,
        /// <summary>
        /// Jumps to 33, leaving 31 and 32 unused; the members that follow run up to dodge_m = 50.
        /// </summary>
        decrease_fightType1Attack = 33,
        decrease_fightType2Attack,
        decrease_fightType3Attack,
        decrease_fightType4Attack,
        decrease_fightType5Attack,
        refelection_mAttack,
        refelection_remoteAttack,
        dotHeal,
        increase_heal,
        increase_protection,
        decrease_move_speed_debuff,
        decrease_attack_speed_debuff,
        decrease_multiple_Attack_2,
        decrease_multiple_Attack_3,
        decrease_multiple_Attack_4,
        decrease_multiple_Attack_5,
        dodge,
        dodge_m,
        /// <summary>
        /// These two are 900 and 901, set apart from the other base kinds; each OVERRAPED block
        /// repeats them at n*1000 + 900.
        /// </summary>
        ignore_knockback = 900,
        ignore_sturn,
        OVERRAPED_1_attack_speed_mul = 1000 + 1,
        OVERRAPED_1_move_speed_mul,
        OVERRAPED_1_attack_mul,
        OVERRAPED_1_defense_mul,
        OVERRAPED_1_attack_distance_mul,
        OVERRAPED_1_critical_chance_mul,
        OVERRAPED_1_critical_damage_mul,
        OVERRAPED_1_attack_speed_sum,
        OVERRAPED_1_move_speed_sum,
        OVERRAPED_1_attack_sum,
        OVERRAPED_1_defense_sum,
        OVERRAPED_1_attack_distance_sum,
        OVERRAPED_1_critical_chance_sum,
        OVERRAPED_1_critical_damage_sum,
        OVERRAPED_1_decrease_knockback,
        OVERRAPED_1_decrease_sturn,
        OVERRAPED_1_decrease_enemy_defense,
        OVERRAPED_1_defense_pierce,
        OVERRAPED_1_decrease_pierce,
        OVERRAPED_1_decrease_enemy_attack_m,
        /// <summary>
        /// Jumps to 1022 so the offset still matches attack_m_mul = 22, because protection (21) has
        /// no OVERRAPED form.
        /// </summary>
        OVERRAPED_1_attack_m_mul = 1000 + 22,
        OVERRAPED_1_attack_m_sum,
        OVERRAPED_1_decrease_enemy_attack,
        /// <summary>
        /// Skips 1025 and 1026 to stay in line with increase_hp_mul = 27.
        /// </summary>
        OVERRAPED_1_increase_hp_mul = 1000 + 27,
        OVERRAPED_1_decrease_bleed,
        OVERRAPED_1_decrease_poison,
        OVERRAPED_1_decrease_frame,
        OVERRAPED_1_decrease_fightType1Attack = 1000 + 33,
        OVERRAPED_1_decrease_fightType2Attack,
        OVERRAPED_1_decrease_fightType3Attack,
        OVERRAPED_1_decrease_fightType4Attack,
        OVERRAPED_1_decrease_fightType5Attack,
        /// <summary>
        /// Skips 1038 to 1040, so OVERRAPED_1_increase_heal = 1041 lines up with increase_heal =
        /// 41.
        /// </summary>
        OVERRAPED_1_increase_heal = 1000 + 41,
        OVERRAPED_1_increase_protection,
        OVERRAPED_1_decrease_move_speed_debuff,
        OVERRAPED_1_decrease_attack_speed_debuff,
        OVERRAPED_1_decrease_multiple_Attack_2,
        OVERRAPED_1_decrease_multiple_Attack_3,
        OVERRAPED_1_decrease_multiple_Attack_4,
        OVERRAPED_1_decrease_multiple_Attack_5,
        OVERRAPED_1_dodge,
        OVERRAPED_1_dodge_m,
        OVERRAPED_1_ignore_knockback = 1900,
        OVERRAPED_1_ignore_sturn,
        OVERRAPED_2_attack_speed_mul = 2000 + 1,
        OVERRAPED_2_move_speed_mul,
        OVERRAPED_2_attack_mul,
        OVERRAPED_2_defense_mul,
        OVERRAPED_2_attack_distance_mul,
        OVERRAPED_2_critical_chance_mul,
        OVERRAPED_2_critical_damage_mul,
        OVERRAPED_2_attack_speed_sum,
        OVERRAPED_2_move_speed_sum,
        OVERRAPED_2_attack_sum,
        OVERRAPED_2_defense_sum,
        OVERRAPED_2_attack_distance_sum,
        OVERRAPED_2_critical_chance_sum,
        OVERRAPED_2_critical_damage_sum,
        OVERRAPED_2_decrease_knockback,
        OVERRAPED_2_decrease_sturn,
        OVERRAPED_2_decrease_enemy_defense,
        OVERRAPED_2_defense_pierce,
        OVERRAPED_2_decrease_pierce,
        OVERRAPED_2_decrease_enemy_attack_m,
        OVERRAPED_2_attack_m_mul = 2000 + 22,
        OVERRAPED_2_attack_m_sum,
        OVERRAPED_2_decrease_enemy_attack,
        OVERRAPED_2_increase_hp_mul = 2000 + 27,
        OVERRAPED_2_decrease_bleed,
        OVERRAPED_2_decrease_poison,
        OVERRAPED_2_decrease_frame,
        OVERRAPED_2_decrease_fightType1Attack = 2000 + 33,
        OVERRAPED_2_decrease_fightType2Attack,
        OVERRAPED_2_decrease_fightType3Attack,
        OVERRAPED_2_decrease_fightType4Attack,
        OVERRAPED_2_decrease_fightType5Attack,
        OVERRAPED_2_increase_heal = 2000 + 41,
        OVERRAPED_2_increase_protection,
        OVERRAPED_2_decrease_move_speed_debuff,
        OVERRAPED_2_decrease_attack_speed_debuff,
        OVERRAPED_2_decrease_multiple_Attack_2,
        OVERRAPED_2_decrease_multiple_Attack_3,
        OVERRAPED_2_decrease_multiple_Attack_4,
        OVERRAPED_2_decrease_multiple_Attack_5,
        OVERRAPED_2_dodge,
        OVERRAPED_2_dodge_m,
        OVERRAPED_2_ignore_knockback = 2900,
        OVERRAPED_2_ignore_sturn,
        OVERRAPED_3_attack_speed_mul = 3000 + 1,
        OVERRAPED_3_move_speed_mul,
        OVERRAPED_3_attack_mul,
        OVERRAPED_3_defense_mul,
        OVERRAPED_3_attack_distance_mul,
        OVERRAPED_3_critical_chance_mul,
        OVERRAPED_3_critical_damage_mul,
        OVERRAPED_3_attack_speed_sum,
        OVERRAPED_3_move_speed_sum,
        OVERRAPED_3_attack_sum,
        OVERRAPED_3_defense_sum,
        OVERRAPED_3_attack_distance_sum,
        OVERRAPED_3_critical_chance_sum,
        OVERRAPED_3_critical_damage_sum,
        OVERRAPED_3_decrease_knockback,
        OVERRAPED_3_decrease_sturn,
        OVERRAPED_3_decrease_enemy_defense,
        OVERRAPED_3_defense_pierce,
        OVERRAPED_3_decrease_pierce,
        OVERRAPED_3_decrease_enemy_attack_m,
        OVERRAPED_3_attack_m_mul = 3000 + 22,
        OVERRAPED_3_attack_m_sum,
        OVERRAPED_3_decrease_enemy_attack,
        OVERRAPED_3_increase_hp_mul = 3000 + 27,
        OVERRAPED_3_decrease_bleed,
        OVERRAPED_3_decrease_poison,
        OVERRAPED_3_decrease_frame,
        OVERRAPED_3_decrease_fightType1Attack = 3000 + 33,
        OVERRAPED_3_decrease_fightType2Attack,
        OVERRAPED_3_decrease_fightType3Attack,
        OVERRAPED_3_decrease_fightType4Attack,
        OVERRAPED_3_decrease_fightType5Attack,
        OVERRAPED_3_increase_heal = 3000 + 41,
        OVERRAPED_3_increase_protection,
        OVERRAPED_3_decrease_move_speed_debuff,
        OVERRAPED_3_decrease_attack_speed_debuff,
        OVERRAPED_3_decrease_multiple_Attack_2,
        OVERRAPED_3_decrease_multiple_Attack_3,
        OVERRAPED_3_decrease_multiple_Attack_4,
        OVERRAPED_3_decrease_multiple_Attack_5,
        OVERRAPED_3_dodge,
        OVERRAPED_3_dodge_m,
        OVERRAPED_3_ignore_knockback = 3900,
        OVERRAPED_3_ignore_sturn,
        OVERRAPED_4_attack_speed_mul = 4000 + 1,
        OVERRAPED_4_move_speed_mul,
        OVERRAPED_4_attack_mul,
        OVERRAPED_4_defense_mul,
        OVERRAPED_4_attack_distance_mul,
        OVERRAPED_4_critical_chance_mul,
        OVERRAPED_4_critical_damage_mul,
        OVERRAPED_4_attack_speed_sum,
        OVERRAPED_4_move_speed_sum,
        OVERRAPED_4_attack_sum,
        OVERRAPED_4_defense_sum,
        OVERRAPED_4_attack_distance_sum,
        OVERRAPED_4_critical_chance_sum,
        OVERRAPED_4_critical_damage_sum,
        OVERRAPED_4_decrease_knockback,
        OVERRAPED_4_decrease_sturn,
        OVERRAPED_4_decrease_enemy_defense,
        OVERRAPED_4_defense_pierce,
        OVERRAPED_4_decrease_pierce,
        OVERRAPED_4_decrease_enemy_attack_m,
        OVERRAPED_4_attack_m_mul = 4000 + 22,
        OVERRAPED_4_attack_m_sum,
        OVERRAPED_4_decrease_enemy_attack,
        OVERRAPED_4_increase_hp_mul = 4000 + 27,
        OVERRAPED_4_decrease_bleed,
        OVERRAPED_4_decrease_poison,
        OVERRAPED_4_decrease_frame,
        OVERRAPED_4_decrease_fightType1Attack = 4000 + 33,
        OVERRAPED_4_decrease_fightType2Attack,
        OVERRAPED_4_decrease_fightType3Attack,
        OVERRAPED_4_decrease_fightType4Attack,
        OVERRAPED_4_decrease_fightType5Attack,
        OVERRAPED_4_increase_heal = 4000 + 41,
        OVERRAPED_4_increase_protection,
        OVERRAPED_4_decrease_move_speed_debuff,
        OVERRAPED_4_decrease_attack_speed_debuff,
        OVERRAPED_4_decrease_multiple_Attack_2,
        OVERRAPED_4_decrease_multiple_Attack_3,
        OVERRAPED_4_decrease_multiple_Attack_4,
        OVERRAPED_4_decrease_multiple_Attack_5,
        OVERRAPED_4_dodge,
        OVERRAPED_4_dodge_m,
        OVERRAPED_4_ignore_knockback = 4900,
        OVERRAPED_4_ignore_sturn,
        OVERRAPED_5_attack_speed_mul = 5000 + 1,
        OVERRAPED_5_move_speed_mul,
        OVERRAPED_5_attack_mul,
        OVERRAPED_5_defense_mul,
        OVERRAPED_5_attack_distance_mul,
        OVERRAPED_5_critical_chance_mul,
        OVERRAPED_5_critical_damage_mul,
        OVERRAPED_5_attack_speed_sum,
        OVERRAPED_5_move_speed_sum,
        OVERRAPED_5_attack_sum,
        OVERRAPED_5_defense_sum,
        OVERRAPED_5_attack_distance_sum,
        OVERRAPED_5_critical_chance_sum,
        OVERRAPED_5_critical_damage_sum,
        OVERRAPED_5_decrease_knockback,
        OVERRAPED_5_decrease_sturn,
        OVERRAPED_5_decrease_enemy_defense,
        OVERRAPED_5_defense_pierce,
        OVERRAPED_5_decrease_pierce,
        OVERRAPED_5_decrease_enemy_attack_m,
        OVERRAPED_5_attack_m_mul = 5000 + 22,
        OVERRAPED_5_attack_m_sum,
        OVERRAPED_5_decrease_enemy_attack,
        OVERRAPED_5_increase_hp_mul = 5000 + 27,
        OVERRAPED_5_decrease_bleed,
        OVERRAPED_5_decrease_poison,
        OVERRAPED_5_decrease_frame,
        OVERRAPED_5_decrease_fightType1Attack = 5000 + 33,
        OVERRAPED_5_decrease_fightType2Attack,
        OVERRAPED_5_decrease_fightType3Attack,
        OVERRAPED_5_decrease_fightType4Attack,
        OVERRAPED_5_decrease_fightType5Attack,
        OVERRAPED_5_increase_heal = 5000 + 41,
        OVERRAPED_5_increase_protection,
        OVERRAPED_5_decrease_move_speed_debuff,
        OVERRAPED_5_decrease_attack_speed_debuff,
        OVERRAPED_5_decrease_multiple_Attack_2,
        OVERRAPED_5_decrease_multiple_Attack_3,
        OVERRAPED_5_decrease_multiple_Attack_4,
        OVERRAPED_5_decrease_multiple_Attack_5,
        OVERRAPED_5_dodge,
        OVERRAPED_5_dodge_m,
        OVERRAPED_5_ignore_knockback = 5900,
        OVERRAPED_5_ignore_sturn,
        OVERRAPED_6_attack_speed_mul = 6000 + 1,
        OVERRAPED_6_move_speed_mul,
        OVERRAPED_6_attack_mul,
        OVERRAPED_6_defense_mul,
        OVERRAPED_6_attack_distance_mul,
        OVERRAPED_6_critical_chance_mul,
        OVERRAPED_6_critical_damage_mul,
        OVERRAPED_6_attack_speed_sum,
        OVERRAPED_6_move_speed_sum,
        OVERRAPED_6_attack_sum,
        OVERRAPED_6_defense_sum,
        OVERRAPED_6_attack_distance_sum,
        OVERRAPED_6_critical_chance_sum,
        OVERRAPED_6_critical_damage_sum,
        OVERRAPED_6_decrease_knockback,
        OVERRAPED_6_decrease_sturn,
        OVERRAPED_6_decrease_enemy_defense,
        OVERRAPED_6_defense_pierce,
        OVERRAPED_6_decrease_pierce,
        OVERRAPED_6_decrease_enemy_attack_m,
        OVERRAPED_6_attack_m_mul = 6000 + 22,
        OVERRAPED_6_attack_m_sum,
        OVERRAPED_6_decrease_enemy_attack,
        OVERRAPED_6_increase_hp_mul = 6000 + 27,
        OVERRAPED_6_decrease_bleed,
        OVERRAPED_6_decrease_poison,
        OVERRAPED_6_decrease_frame,
        OVERRAPED_6_decrease_fightType1Attack = 6000 + 33,
        OVERRAPED_6_decrease_fightType2Attack,
        OVERRAPED_6_decrease_fightType3Attack,
        OVERRAPED_6_decrease_fightType4Attack,
        OVERRAPED_6_decrease_fightType5Attack,
        OVERRAPED_6_increase_heal = 6000 + 41,
        OVERRAPED_6_increase_protection,
        OVERRAPED_6_decrease_move_speed_debuff,
        OVERRAPED_6_decrease_attack_speed_debuff,
        OVERRAPED_6_decrease_multiple_Attack_2,
        OVERRAPED_6_decrease_multiple_Attack_3,
        OVERRAPED_6_decrease_multiple_Attack_4,
        OVERRAPED_6_decrease_multiple_Attack_5,
        OVERRAPED_6_dodge,
        OVERRAPED_6_dodge_m,
        OVERRAPED_6_ignore_knockback = 6900,
        OVERRAPED_6_ignore_sturn,
        /// <summary>
        /// The block bases n*1000 are declared after the blocks. Their values are explicit, so
        /// where they sit in the list does not shift the members above; size follows OVERRAPED_6
        /// and so takes 6001.
        /// </summary>
        OVERRAPED_1 = 1000,
        OVERRAPED_2 = 2000,
        OVERRAPED_3 = 3000,
        OVERRAPED_4 = 4000,
        OVERRAPED_5 = 5000,
        OVERRAPED_6 = 6000,
        size,
    }

    /// <summary>
    /// One buff instance held by a target. It records who cast it, which skill, level and fight
    /// function produced it, and the six configured values after action has converted them.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// The caster that created the buff, not the target that holds it.
        /// </summary>
        public BattleObject _owner;
        public int _skillId;
        public byte _skillLevel;
        public int _fightFunctionId;

        public eType _type;
        public byte _overlapType;
        /// <summary>
        /// Set true only when _remainTime is above zero; a zero or negative duration leaves it
        /// false.
        /// </summary>
        public bool _isRemainTime;
        public decimal _remainTime;
        /// <summary>
        /// Set true only when _interval is above zero.
        /// </summary>
        public bool _isInterval;
        public decimal _interval;
        /// <summary>
        /// Set to 0 by action each time a record is made.
        /// </summary>
        public decimal _refInterval;
        /// <summary>
        /// For protection and dotHeal this is an amount computed from the caster's attack; for
        /// every other kind it is the raw fifth value of the group.
        /// </summary>
        public decimal _value1;
        public decimal _value2;
    }

    /// <summary>
    /// Runs the base setup first and checks the value list only when that succeeded, so a base
    /// failure is returned unchanged.
    /// </summary>
    public override bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        bool isSuccess = base.init(baseSkill, battleObj, designFightFunction);

        if (isSuccess)
        {
            isSuccess = checkValueCount();
        }

        return isSuccess;
    }

    /// <summary>
    /// Requires the value list length to be a multiple of six, because getParam reads six entries
    /// per buff. An empty list passes and yields no buffs.
    /// </summary>
    protected virtual bool checkValueCount()
    {
        bool isSuccess = true;

        if(_designFightFunction._valueList.Count % 6 != 0)
        {
            isSuccess = false;
        }

        return isSuccess;
    }

    /// <summary>
    /// Builds and stores buff records for every current target. Returns false only when _format is
    /// null after the base action.
    /// </summary>
    public override bool action(decimal time)
    {
        base.action(time);

        // With _format null the method stops before touching any target, so no buff is stored.
        if (_format == null)
            return false;

        // Six parallel lists with one entry per six-value group, filled in group order by
        // getParam.
        List<eType> buffTypeList = new List<eType>();
        List<byte> overlapTypeList = new List<byte>();
        List<decimal> remainTimeList = new List<decimal>();
        List<decimal> intervalList = new List<decimal>();
        List<decimal> value1List = new List<decimal>();
        List<decimal> value2List = new List<decimal>();
        getParam(buffTypeList, overlapTypeList, remainTimeList, intervalList, value1List, value2List);

        for (int i = 0; i < _targetList.Count; i++)
        {
            BattleObject target = _targetList[i];

            // index moves through the parallel lists in step with the foreach over buffTypeList,
            // so entry k of every list belongs to the same group; it restarts at 0 for each
            // target.
            int index = 0;

            foreach (eType buffType in buffTypeList)
            {
                List<Data> dataList = null;

                // Records are grouped by buff type. An existing list is appended to, so repeated
                // casts stack entries instead of replacing earlier ones.
                if (target._data._reserveBuffList.ContainsKey(buffType))
                {
                    target._data._reserveBuffList.TryGetValue(buffType, out dataList);
                }
                else
                {
                    dataList = new List<Data>();

                    target._data._reserveBuffList.Add(buffType, dataList);
                }

                // A new record is made for each target and group, so targets never share a Data
                // instance.
                Data data = new Data();
                data._owner = _battleObj;
                data._skillId = _baseSkill.getDesignSkill()._index;
                data._skillLevel = _baseSkill.getDesignSkill()._level;
                data._fightFunctionId = _designFightFunction._index;

                //--------------------------------------------------//
                data._type = buffTypeList[index];
                data._overlapType = overlapTypeList[index];
                data._remainTime = remainTimeList[index];
                if(data._remainTime > 0.0m)
                {
                    data._isRemainTime = true;
                }
                data._interval = intervalList[index];
                if (data._interval > 0.0m)
                {
                    data._isInterval = true;
                }
                data._refInterval = 0;

                // Protection amount: the fifth value is a ratio in ten-thousandths of the caster's
                // battle attack, cut to a whole number by the int cast. Example: 5000 with attack
                // 333 gives 0.5 * 333 = 166.5, which is stored as 166.
                if(data._type == eType.protection)
                {
                    decimal value_base = (int)(value1List[index] / 10000.0m * _battleObj._data.getBattleAttack());

                    data._value1 = value_base;

                    //DeBuff
                    decimal deBuff = 0.0m;
                    // Sums the target's decrease_protection debuffs and clamps the total to
                    // 0..10000, so the cut never exceeds the full amount and never becomes a gain.
                    // Example: a total of 2500 turns 166 into 166 - 41.5 = 124.5, and this result
                    // is not truncated.
                    foreach (decimal deBuffValue in target._data.getDeBuffList(FightFunctionDeBuff.eType.decrease_protection))
                    {
                        deBuff += deBuffValue;
                    }
                    deBuff = System.Math.Min(10000.0m, deBuff);
                    deBuff = System.Math.Max(0.0m, deBuff);

                    if (deBuff > 0.0m)
                    {
                        data._value1 = value_base - (value_base * deBuff / 10000.0m);
                    }

                    //Buff
                    decimal buff = 0.0m;
                    // Sums the caster's own increase_protection buffs, read from _battleObj and
                    // not from the target. A positive total multiplies the current amount by
                    // total/10000: 12000 turns 124.5 into 149.4, and a total below 10000 lowers
                    // it. A zero total leaves the amount unchanged, and Max keeps it from going
                    // negative.
                    foreach (decimal buffValue in _battleObj._data.getBuffList(eType.increase_protection))
                    {
                        buff += buffValue;
                    }

                    if (buff > 0.0m)
                    {
                        data._value1 = System.Math.Max(0.0m, (data._value1 * buff / 10000.0m));
                    }
                }
                else if(data._type == eType.dotHeal)
                {
                    decimal value_base = (int)(value1List[index] / 10000.0m * _battleObj._data.getBattleAttack());

                    data._value1 = value_base;

                    //DeBuff
                    decimal deBuff = 0.0m;
                    foreach (decimal deBuffValue in target._data.getDeBuffList(FightFunctionDeBuff.eType.decrease_heal))
                    {
                        deBuff += deBuffValue;
                    }
                    deBuff = System.Math.Min(10000.0m, deBuff);
                    deBuff = System.Math.Max(0.0m, deBuff);

                    if (deBuff > 0.0m)
                    {
                        data._value1 = value_base - (value_base * deBuff / 10000.0m);
                    }

                    //Buff
                    decimal buff = 0.0m;
                    foreach (decimal buffValue in _battleObj._data.getBuffList(eType.increase_heal))
                    {
                        buff += buffValue;
                    }

                    if (buff > 0.0m)
                    {
                        data._value1 = System.Math.Max(0.0m, (data._value1 * buff / 10000.0m));
                    }
                }
                else
                {
                    // All other kinds keep the configured fifth value unchanged.
                    data._value1 = value1List[index];
                }
                data._value2 = value2List[index];

                //--------------------------------------------------//

                dataList.Add(data);

                index++;
            }

            // Takes one snapshot per target, after all of that target's records are added, with 0
            // as the second argument.
            _format._objectList.Add(BattleObject.Copy(target, 0));
        }
        
        // The caster's snapshot is set once, after every target is done.
        _format._actionObject = BattleObject.Copy(_battleObj, 0);

        return true;
    }

    /// <summary>
    /// Splits the value list into six-value groups, read in order as buff type, overlap type,
    /// duration, interval, value1 and value2. It relies on the multiple-of-six check in init;
    /// without it, i + 5 could index past the end.
    /// </summary>
    protected virtual void getParam(List<eType> buffTypeList, List<byte> overlapTypeList, List<decimal> remainTimeList, List<decimal> intervalList, List<decimal> buffValue1List, List<decimal> buffValue2List)
    {
        for (int i = 0; i < _designFightFunction._valueList.Count; i += 6)
        {
            buffTypeList.Add((eType)_designFightFunction._valueList[i]);
            overlapTypeList.Add((byte)_designFightFunction._valueList[i + 1]);
            remainTimeList.Add((decimal)_designFightFunction._valueList[i + 2]);
            intervalList.Add((decimal)_designFightFunction._valueList[i + 3]);
            buffValue1List.Add((decimal)_designFightFunction._valueList[i + 4]);
            buffValue2List.Add((decimal)_designFightFunction._valueList[i + 5]);
        }
    }

    /// <summary>
    /// Overrides the base target source with the battle object list of the caster's own player.
    /// </summary>
    protected override List<BattleObject> getSkillTargetList()
    {
        return _battleObj._player._battleObjectList;
    }
}
