/*
 * Holds the combat state shared by living units: abstract stat getters that subclasses supply,
 * per-world honor levels, and buff and debuff tables keyed by effect type. The query methods skip
 * expired entries and entries still waiting on their interval, choose which entries apply, and
 * return their values along with the owner that applied them. Querying also changes state: it
 * rearms interval timers, and for dodge it rolls the battle random and sets the owner's dodge
 * flag. The decrease methods drain entry values, and the end-list methods remove and return
 * finished entries, which is how drained protections and timed-out effects leave the tables.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AliveObject : BaseObject
{

    public decimal _sizeRatio = 1.0m;

    public byte _skill1EnchantLevel = 0;
    public byte _skill2EnchantLevel = 0;
    public byte _skill3EnchantLevel = 0;
    public byte _skill4EnchantLevel = 0;
    public byte _skill5EnchantLevel = 0;
    public byte _skill6EnchantLevel = 0;
    public byte _skill7EnchantLevel = 0;
    public byte _skill8EnchantLevel = 0;
    public byte _skill9EnchantLevel = 0;
    public byte _skill10EnchantLevel = 0;

    // 0 : 빅토리아, 1 : 아케이탈로스, 2 : 그라나, 3 : 리베루나, 4 : 엘테나모라, 5 : 이온
    public byte _honorVestiture0 = 0;   // 빅토리아
    public byte _honorVestiture1 = 0;
    public byte _honorVestiture2 = 0;
    public byte _honorVestiture3 = 0;
    public byte _honorVestiture4 = 0;
    public byte _honorVestiture5 = 0;

    /// <summary>
    /// Active buffs keyed by effect type; one key can hold several entries from different sources,
    /// and overlap variants sit under their own keys (base type plus an OVERRAPED offset).
    /// NonSerialized keeps Unity from saving these runtime tables with the object.
    /// </summary>
    [System.NonSerialized] public Dictionary<FightFunctionBuff.eType, List<FightFunctionBuff.Data>> _buffList = new Dictionary<FightFunctionBuff.eType, List<FightFunctionBuff.Data>>();
    [System.NonSerialized] public Dictionary<FightFunctionDeBuff.eType, List<FightFunctionDeBuff.Data>> _deBuffList = new Dictionary<FightFunctionDeBuff.eType, List<FightFunctionDeBuff.Data>>();

    /// <summary>
    /// Same shape as the active tables and likewise kept out of serialization.
    /// </summary>
    [System.NonSerialized] public Dictionary<FightFunctionBuff.eType, List<FightFunctionBuff.Data>> _reserveBuffList = new Dictionary<FightFunctionBuff.eType, List<FightFunctionBuff.Data>>();
    [System.NonSerialized] public Dictionary<FightFunctionDeBuff.eType, List<FightFunctionDeBuff.Data>> _reserveDeBuffList = new Dictionary<FightFunctionDeBuff.eType, List<FightFunctionDeBuff.Data>>();

    [System.NonSerialized] public List<int> _additionSkillList = new List<int>();

    public abstract int getLevel();
    public abstract int getHp();
    public abstract int getBattleHp();
    public abstract int getBattleAttack();
    public abstract int getBattleDefense();
    public abstract int getAttack();
    public abstract int getDefense();
    public abstract float getMoveSpeed();
    public abstract float getAttackSpeed();
    public abstract int getAttackDistance();
    public abstract int getCriticalChance();
    public abstract int getCriticalDamage();
    public abstract byte getFightType();				// 공격 타입 변화
    public abstract int getAttackType();

    public abstract int getAvgStatA();
    public abstract int getAvgStatB();
    public abstract int getSumStatA();
    public abstract int getSumStatB();

    public abstract DesignSkill getDesignSkill(int slot, bool checkGrade = true);

    public abstract decimal getItemEnchantTotalValue();
    public abstract decimal getItemSkillTotalValue(DesignSkill.eSkill skillType);

    public abstract int getSize();

    public abstract DesignHonorVestiture GetHonorVestiture(DesignOtherWorld.WorldID world);
    /// <summary>
    /// 월드명예등급 리턴
    /// </summary>
    /// <param name="world"></param>
    /// <returns></returns>
    public byte GetHonorVestitureLevel(DesignOtherWorld.WorldID world)
    {
        // Each world maps to one fixed field, in the order of the index comment above; any world
        // outside these six falls through to 0.
        if (world == DesignOtherWorld.WorldID.Victoria)
        {
            return _honorVestiture0;
        }
        else if (world == DesignOtherWorld.WorldID.Akeatalos)
        {
            return _honorVestiture1;
        }
        else if (world == DesignOtherWorld.WorldID.Grana)
        {
            return _honorVestiture2;
        }
        else if (world == DesignOtherWorld.WorldID.Liveruna)
        {
            return _honorVestiture3;
        }
        else if (world == DesignOtherWorld.WorldID.EledenMora)
        {
            return _honorVestiture4;
        }
        else if (world == DesignOtherWorld.WorldID.Mion)
        {
            return _honorVestiture5;
        }

        return 0;
    }

    public short GetSumHonorVestitureLevel()
    {
        // The byte fields are promoted to int for the addition, so the sum cannot wrap; six levels
        // of at most 255 give at most 1530, which fits in a short.
        return (short)(_honorVestiture0 + _honorVestiture1 + _honorVestiture2 + _honorVestiture3 + _honorVestiture4 + _honorVestiture5);
    }

    /// <summary>
    /// Gathers values for the base type and then for each overlap variant, whose key is the base
    /// type plus an offset stepping from OVERRAPED_1 up to OVERRAPED_6 by 1000. Each key goes
    /// through BuffList on its own, so the result holds at most one value per key. actionObject
    /// starts as the base key's owner and is replaced by the owner from any later variant that
    /// yields one.
    /// </summary>
    public List<decimal> getBuffList(FightFunctionBuff.eType type, out BattleObject actionObject, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        BattleObject buffActionObject = null;

        List<decimal> valueList = new List<decimal>();

        valueList.AddRange(BuffList(type, out actionObject, activeFightFunctionList, slot));
        for (FightFunctionBuff.eType overlapCountType = FightFunctionBuff.eType.OVERRAPED_1; (int)overlapCountType <= (int)FightFunctionBuff.eType.OVERRAPED_6; overlapCountType += 1000)
        {
            // BuffList resets its out parameter to null, so a variant that yields nothing leaves
            // the previously found owner in place.
            valueList.AddRange(BuffList(type + (int)overlapCountType, out buffActionObject, activeFightFunctionList, slot));
            if (null != buffActionObject)
            {
                actionObject = buffActionObject;
            }
        }

        return valueList;
    }

    /// <summary>
    /// Convenience overload for callers that only need the values and not the applying owner.
    /// </summary>
    public List<decimal> getBuffList(FightFunctionBuff.eType type, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        BattleObject actionObject = null;
        return getBuffList(type, out actionObject, activeFightFunctionList, slot);
    }

    /// <summary>
    /// Returns at most one value for a single key. Selection runs in three passes: filter ready
    /// entries, reduce to one winner, then apply the dodge roll. slot 1 reads _value1 and slot 2
    /// reads _value2; any other slot returns an empty list.
    /// </summary>
    public List<decimal> BuffList(FightFunctionBuff.eType type, out BattleObject actionObject, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        List<decimal> valueList = new List<decimal>();
        actionObject = null;

        List<FightFunctionBuff.Data> activeBuffList = new List<FightFunctionBuff.Data>();
        List<FightFunctionBuff.Data> refBuffList = new List<FightFunctionBuff.Data>();

        // When the key is absent, refBuffList stays as the empty list created above, so the loops
        // simply do nothing.
        if (_buffList.ContainsKey(type))
        {
            _buffList.TryGetValue(type, out refBuffList);
        }

        // Never cleared in this method, so the single-winner pass below always runs for buffs.
        bool isIntervalActive = true;   // 주기

        FightFunctionBuff.Data maxBuffValue = null;
        // Iterates over a copy of the stored list.
        foreach (FightFunctionBuff.Data data in new List<FightFunctionBuff.Data>(refBuffList))
        {
            if (data._isRemainTime && data._remainTime <= 0.0m)
            {
                continue;
            }

            // maxBuffValue tracks the strongest unexpired entry, including interval entries still
            // cooling down. Because the comparison is strict, the earlier entry wins a tie.
            if (null == maxBuffValue)
            {
                maxBuffValue = data;
            }
            if (1 == slot)
            {
                if (data._value1 > maxBuffValue._value1)
                {
                    maxBuffValue = data;
                }
            }
            else if (2 == slot)
            {
                if (data._value2 > maxBuffValue._value2)
                {
                    maxBuffValue = data;
                }
            }

            // An interval entry with time left on _refInterval is not ready and is skipped. A
            // ready one is rearmed right here, so it reports at most once per interval, and it is
            // rearmed even if the winner pass below drops it.
            if (data._isInterval)
            {
                if (data._refInterval > 0.0m)
                {
                    continue;
                }
                data._refInterval = data._interval;
            }
            if (1 == slot)
            {
                activeBuffList.Add(data);
            }
            else if (2 == slot)
            {
                activeBuffList.Add(data);
            }
        }

        // Example with slot 1: A is 10 and not interval-based, B is 30 and interval-based. With B
        // ready, the result is [30]. With B cooling, A wins and gives [10]. If a ready interval
        // entry C of 20 sits next to a cooling B of 30, C is the active maximum but not the
        // overall one, so nothing is returned.
        if (isIntervalActive)
        {
            FightFunctionBuff.Data maxData = null;
            foreach (FightFunctionBuff.Data data in activeBuffList)
            {
                if (null == maxData)
                {
                    maxData = data;
                }

                if (1 == slot)
                {
                    if (data._value1 > maxData._value1)
                    {
                        maxData = data;
                    }
                }
                else if (2 == slot)
                {
                    if (data._value2 > maxData._value2)
                    {
                        maxData = data;
                    }
                }
            }

            bool isValid = false;
            if (null != maxData)
            {
                if (maxData._isInterval)
                {
                    // An interval winner counts only if no stronger unexpired entry is waiting on
                    // its own interval.
                    isValid = (maxBuffValue == maxData);
                }
                else
                {
                    isValid = true;
                }
            }
            
            activeBuffList.Clear();

            if (isValid)
            {
                activeBuffList.Add(maxData);
            }
        }

        foreach (FightFunctionBuff.Data data in activeBuffList)
        {
            if (1 == slot)
            {
                bool isValid = false;
                if (type == FightFunctionBuff.eType.dodge || type == FightFunctionBuff.eType.dodge_m)
                {
                    // Dodge entries pass only when the battle random, seeded from the owner's
                    // side, the battle time, the slot and the fight start seed, falls below
                    // _value1. On success the owner's matching dodge flag is set as a side effect.
                    if ((decimal)Battle.getBattleRand(data._owner._isPlayer1, data._owner._player._battle._time, data._owner._slot, data._owner._player._battle._startFightRandomSeed) < data._value1)
                    {
                        isValid = true;
                        if (type == FightFunctionBuff.eType.dodge)
                        {
                            data._owner._isDodge = true;
                        }
                        else
                        {
                            data._owner._isDodge_m = true;
                        }
                    }
                }
                else
                {
                    isValid = true;
                }

                if (isValid)
                {
                    // Records which unit applied the effect and, when the caller passes a list,
                    // the fight function id that fired.
                    actionObject = data._owner;
                    valueList.Add(data._value1);
                    if (null != activeFightFunctionList)
                    {
                        activeFightFunctionList.Add(data._fightFunctionId);
                    }
                }
            }
            else if (2 == slot)
            {
                bool isValid = false;
                // Slot 2 has no dodge roll; every entry that reaches here is accepted.
                isValid = true;
                if (isValid)
                {
                    actionObject = data._owner;
                    valueList.Add(data._value2);
                    if (null != activeFightFunctionList)
                    {
                        activeFightFunctionList.Add(data._fightFunctionId);
                    }
                }
            }
        }

        return valueList;
    }

    /// <summary>
    /// Debuff counterpart of the buff gatherer above: base key first, then each overlap variant,
    /// with the owner taken from the last key that yields one.
    /// </summary>
    public List<decimal> getDeBuffList(FightFunctionDeBuff.eType type, out BattleObject actionObject, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        BattleObject debuffActionObject = null;

        List<decimal> valueList = new List<decimal>();

        valueList.AddRange(DeBuffList(type, out actionObject, activeFightFunctionList, slot));
        for (FightFunctionDeBuff.eType overlapCountType = FightFunctionDeBuff.eType.OVERRAPED_1; (int)overlapCountType <= (int)FightFunctionDeBuff.eType.OVERRAPED_6; overlapCountType += 1000)
        {
            valueList.AddRange(DeBuffList(type + (int)overlapCountType, out debuffActionObject, activeFightFunctionList, slot));
            if (null != debuffActionObject)
            {
                actionObject = debuffActionObject;
            }
        }

        return valueList;
    }

    public List<decimal> getDeBuffList(FightFunctionDeBuff.eType type, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        BattleObject actionObject = null;
        return getDeBuffList(type, out actionObject, activeFightFunctionList, slot);
    }

    /// <summary>
    /// Same filtering and interval rearming as BuffList. The differences are that the listed
    /// damage-over-time types keep every ready entry, and no random roll is made.
    /// </summary>
    public List<decimal> DeBuffList(FightFunctionDeBuff.eType type, out BattleObject actionObject, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        List<decimal> valueList = new List<decimal>();
        actionObject = null;
        List<FightFunctionDeBuff.Data> activeBuffList = new List<FightFunctionDeBuff.Data>();
        List<FightFunctionDeBuff.Data> refBuffList = new List<FightFunctionDeBuff.Data>();

        if (_deBuffList.ContainsKey(type))
        {
            _deBuffList.TryGetValue(type, out refBuffList);
        }

        bool isIntervalActive = true;
        // These types bypass the single-winner pass, so several sources stack. For example, ready
        // poison entries of 5 and 8 give [5, 8], where another type would give [8].
        if (type == FightFunctionDeBuff.eType.bleed || type == FightFunctionDeBuff.eType.poison || type == FightFunctionDeBuff.eType.frame)
        {
            isIntervalActive = false;
        }

        FightFunctionDeBuff.Data maxBuffValue = null;
        foreach (FightFunctionDeBuff.Data data in new List<FightFunctionDeBuff.Data>(refBuffList))
        {
            if (data._isRemainTime && data._remainTime <= 0.0m)
            {
                continue;
            }

            if (null == maxBuffValue)
            {
                maxBuffValue = data;
            }
            if (1 == slot)
            {
                if (data._value1 > maxBuffValue._value1)
                {
                    maxBuffValue = data;
                }
            }
            else if (2 == slot)
            {
                if (data._value2 > maxBuffValue._value2)
                {
                    maxBuffValue = data;
                }
            }

            if (data._isInterval)
            {
                if (data._refInterval > 0.0m)
                {
                    continue;
                }
                data._refInterval = data._interval;
            }
            if (1 == slot)
            {
                activeBuffList.Add(data);
            }
            else if (2 == slot)
            {
                activeBuffList.Add(data);
            }
        }

        if (isIntervalActive)
        {
            FightFunctionDeBuff.Data maxData = null;
            foreach (FightFunctionDeBuff.Data data in activeBuffList)
            {
                if (null == maxData)
                {
                    maxData = data;
                }

                if (1 == slot)
                {
                    if (data._value1 > maxData._value1)
                    {
                        maxData = data;
                    }
                }
                else if (2 == slot)
                {
                    if (data._value2 > maxData._value2)
                    {
                        maxData = data;
                    }
                }
            }

            bool isValid = false;
            if (null != maxData)
            {
                if (maxData._isInterval)
                {
                    isValid = (maxBuffValue == maxData);
                }
                else
                {
                    isValid = true;
                }
            }

            activeBuffList.Clear();

            if (isValid)
            {
                activeBuffList.Add(maxData);
            }
        }

        // When several entries pass, actionObject ends as the owner of the last one.
        foreach (FightFunctionDeBuff.Data data in activeBuffList)
        {
            if (1 == slot)
            {
                valueList.Add(data._value1);
                actionObject = data._owner;
                if (null != activeFightFunctionList)
                {
                    activeFightFunctionList.Add(data._fightFunctionId);
                }
            }
            else if (2 == slot)
            {
                valueList.Add(data._value2);
                actionObject = data._owner;
                if (null != activeFightFunctionList)
                {
                    activeFightFunctionList.Add(data._fightFunctionId);
                }
            }
        }

        return valueList;
    }

    /// <summary>
    /// Spends an amount across this type's entries in list order. Each ready entry absorbs up to
    /// its own value, and the remainder carries on to the next entry. For example, entries of 50
    /// and 30 hit for 60 become 0 and 20. Zero or negative amounts change nothing.
    /// </summary>
    public void decreaseBuffValue(FightFunctionBuff.eType type, decimal value1, decimal value2 = 0)
    {
        List<FightFunctionBuff.Data> refBuffList = new List<FightFunctionBuff.Data>();
        if (_buffList.ContainsKey(type))
        {
            _buffList.TryGetValue(type, out refBuffList);
        }

        foreach (FightFunctionBuff.Data data in new List<FightFunctionBuff.Data>(refBuffList))
        {
            if (data._isRemainTime && data._remainTime <= 0.0m)
            {
                continue;
            }
            // Entries still cooling down on their interval absorb nothing and are passed over.
            if (data._isInterval && data._refInterval > 0.0m)
            {
                continue;
            }


            // _value1 and _value2 are drained independently; once an amount reaches 0, later
            // entries keep that slot intact.
            if (data._value1 > 0 && value1 > 0)
            {
                if (data._value1 >= value1)
                {
                    data._value1 -= value1;
                    value1 = 0;
                }
                else
                {
                    value1 -= data._value1;
                    data._value1 = 0;
                }
            }

            if (data._value2 > 0 && value2 > 0)
            {
                if (data._value2 >= value2)
                {
                    data._value2 -= value2;
                    value2 = 0;
                }
                else
                {
                    value2 -= data._value2;
                    data._value2 = 0;
                }
            }
        }
    }

    /// <summary>
    /// Debuff counterpart of decreaseBuffValue, with the same order, skipping rules and carry-over.
    /// </summary>
    public void decreaseDeBuffValue(FightFunctionDeBuff.eType type, decimal value1, decimal value2 = 0)
    {
        List<FightFunctionDeBuff.Data> refBuffList = new List<FightFunctionDeBuff.Data>();
        if (_deBuffList.ContainsKey(type))
        {
            _deBuffList.TryGetValue(type, out refBuffList);
        }

        foreach (FightFunctionDeBuff.Data data in new List<FightFunctionDeBuff.Data>(refBuffList))
        {
            if (data._isRemainTime && data._remainTime <= 0.0m)
            {
                continue;
            }
            if (data._isInterval && data._refInterval > 0.0m)
            {
                continue;
            }


            if (data._value1 > 0 && value1 > 0)
            {
                if (data._value1 >= value1)
                {
                    data._value1 -= value1;
                    value1 = 0;
                }
                else
                {
                    value1 -= data._value1;
                    data._value1 = 0;
                }
            }

            if (data._value2 > 0 && value2 > 0)
            {
                if (data._value2 >= value2)
                {
                    data._value2 -= value2;
                    value2 = 0;
                }
                else
                {
                    value2 -= data._value2;
                    data._value2 = 0;
                }
            }
        }
    }

    /// <summary>
    /// Removes finished buffs from every list and returns them. A buff is finished when its timed
    /// duration has run out, or when it is a protection type whose _value1 has been drained to 0 or
    /// below, for instance by decreaseBuffValue.
    /// </summary>
    public List<FightFunctionBuff.Data> getBuffEndList()
    {
        List<FightFunctionBuff.Data> valueList = new List<FightFunctionBuff.Data>();

        foreach (List<FightFunctionBuff.Data> refBuffList in _buffList.Values)
        {
            // Empty lists stay in the dictionary under their keys; they are only skipped.
            if (refBuffList.Count < 1)
            {
                continue;
            }

            // Iterates over a copy so entries can be removed from the stored list during the loop.
            foreach (FightFunctionBuff.Data data in new List<FightFunctionBuff.Data>(refBuffList))
            {
                if (data._isRemainTime && data._remainTime <= 0.0m)
                {
                    valueList.Add(data);
                    refBuffList.Remove(data);
                }

                if (data._type == FightFunctionBuff.eType.protection ||
                    data._type == FightFunctionBuff.eType.protection_count)
                {
                    if (data._value1 <= 0.0m)
                    {
                        valueList.Add(data);
                        refBuffList.Remove(data);
                    }    
                }
            }
        }

        return valueList;
    }

    /// <summary>
    /// Debuffs end only when their timed duration runs out; unlike buffs, they have no value-based
    /// ending.
    /// </summary>
    public List<FightFunctionDeBuff.Data> getDeBuffEndList()
    {
        List<FightFunctionDeBuff.Data> valueList = new List<FightFunctionDeBuff.Data>();

        foreach (List<FightFunctionDeBuff.Data> refBuffList in _deBuffList.Values)
        {
            if (refBuffList.Count < 1)
            {
                continue;
            }

            foreach (FightFunctionDeBuff.Data data in new List<FightFunctionDeBuff.Data>(refBuffList))
            {
                if (data._isRemainTime && data._remainTime <= 0.0m)
                {
                    valueList.Add(data);
                    refBuffList.Remove(data);
                }
            }
        }

        return valueList;
    }
}
