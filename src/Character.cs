/*
 * Computes a character's effective stats from three sources: its static design row, its own
 * progression state (level, grade, enchant levels, honor vestitures, equipped items) and the
 * battle buffs and debuffs active on it. Each full stat getter follows the same path. It starts
 * from the design row that getDesignData fetches and caches, then adds growth or lord-level
 * values, promotion, enchant, vestiture and skill-function bonuses. Non-lords then get industry
 * and union adjustments, and ratio buffs and debuffs on a 100,000 scale are applied last. The
 * static GetSkill helpers collect the matching skill functions from skill slots, extra skills and
 * item slots, and those values feed the sums. Copy and the getNext*Character methods build preview
 * copies with one progression value raised, and the isNext* checks decide whether that step
 * exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marked serializable so the public progression fields can be stored. The design row and the
/// industry and union lists are NonSerialized: they come back null after loading and are fetched
/// again or replaced by the global fallbacks.
/// </summary>
[System.Serializable]
public class Character : AliveObject
{
    /// <summary>
    /// Five equipment slots. Each starts as an empty Item rather than null, so it is always counted
    /// by the item loops below unless something assigns null to it. GetSkillByItem and the item
    /// total methods still check each slot for null before adding it.
    /// </summary>
    public Item _itemSlot1 = new Item();
    public Item _itemSlot2 = new Item();
    public Item _itemSlot3 = new Item();
    public Item _itemSlot4 = new Item();
    public Item _itemSlot5 = new Item();

    /// <summary>
    /// When set, this list supplies the industry bonuses used by CalcIndustryValue. When null, only
    /// a character that the global inventory reports as owned gets industry bonuses, taken from
    /// that inventory; any other character keeps unmodified values.
    /// </summary>
    [NonSerialized]
    public List<GetIndustryPramOutPutData> _industryDataList = null;

    /// <summary>
    /// Works like the industry list, but for union bonuses applied through CalcUnionValue.
    /// </summary>
    [NonSerialized]
    public List<UnionDataParam> _unionDataList = null;

    /// <summary>
    /// Grade selects the grade table row (max level, item slot count, skill slot count) and,
    /// together with the design's promotion type, the promotion row. A grade of 0 makes isNextLevel
    /// and isNextGrade return false.
    /// </summary>
    public int _grade = 0;
    /// <summary>
    /// Drives the per-level growth terms, which count from level 2 upward. A level of 0 makes
    /// isNextLevel and isNextGrade return false.
    /// </summary>
    public int _level = 0;
    /// <summary>
    /// Lazily filled by getDesignData. Because it is NonSerialized, it is null after
    /// deserialization until the first lookup.
    /// </summary>
    [NonSerialized]
    private DesignCharacter _designData = null;

    public bool _isLock;
    public bool _isCondition;
    public bool _isBlind;

    public DateTime _waitBattleTime;

    /// <summary>
    /// Filled by SetActiveSkillList with exactly five entries. Each entry is a skill slot number
    /// from 1 to 10, or 0 when the requested skill matched neither position for that slot.
    /// </summary>
    public List<int> _lordActiveSkillSlot = new List<int>();

    /// <summary>
    /// Looks the row up by _designId on the first call and reuses it afterwards. The cache is never
    /// reset, so changing _designId later keeps returning the earlier row. A null lookup result is
    /// not cached, so it is retried on every call.
    /// </summary>
    public DesignCharacter getDesignData()
    {
        if (_designData == null)
        {
            _designData = TableManager.Instance.GetDesignCharacter(_designId);
        }
        return _designData;
    }

    public override int getLevel()
    {
        return _level;
    }

    /// <summary>
    /// Returns the design value unchanged. The stat getters below test the same _fightType codes (1
    /// to 5) to pick union bonuses.
    /// </summary>
    public override byte getFightType()
    {
        return getDesignData()._fightType;
    }

    public override int getAttackType()
    {
        return getDesignData()._attackType;
    }

    /// <summary>
    /// Besides answering the question, this call fills the design cache. getMaxSkillSlot depends on
    /// that before it reads _designData directly.
    /// </summary>
    public bool isLord()
    {
        DesignCharacter design = getDesignData();
        return design._isLord;
    }

    /// <summary>
    /// Fetches the enchant row for this design at the current _enchantLevel. Callers treat a null
    /// row as "no enchant bonus" and skip it.
    /// </summary>
    public DesignCharacterEnchant getDesignCharacterEnchant()
    {
        return TableManager.Instance.GetCharacterEnchant(_designId, _enchantLevel);
    }

    /// <summary>
    /// Maps a slot number to a skill row. Slots 1 to 10 use the design's _skill1.._skill10 ids,
    /// looked up at that skill's enchant level plus one. The base skill lives at slot 11 for lords
    /// and slot 6 for everyone else. It is returned before the grade check, so it is available at
    /// any grade. Any other slot number yields null.
    /// </summary>
    public override DesignSkill getDesignSkill(int slot, bool checkGrade = true)
    {
        DesignSkill design = null;

        // Normal Character's 7th skill, Lord Character's 12th skill
        if (isLord())
        {
            if (slot == 11)
            {
                design = TableManager.Instance.GetLevel1Skill(getDesignData()._baseSkill);
                return design;
            }
        }
        else
        {
            // For non-lords, slot 6 always returns here, so the _skill6 branch further down is
            // reached only by lords.
            if (slot == 6)
            {
                design = TableManager.Instance.GetLevel1Skill(getDesignData()._baseSkill);
                return design;
            }
        }

        // Skipping the check (checkGrade false) lets callers read skills beyond the unlocked
        // count. Example: a grade whose _skillSlot is 3 returns null for slot 4 when the check is
        // on.
        if (checkGrade)
        {
            if (slot > getMaxSkillSlot()) { return null; }
        }

        if (slot == 1)
        {
            // Adding one turns the stored enchant count into the level passed to the table lookup:
            // enchant 0 fetches level 1, and enchant 2 fetches level 3.
            design = TableManager.Instance.GetSkill(getDesignData()._skill1, _skill1EnchantLevel + 1);
        }
        else if (slot == 2)
        {
            design = TableManager.Instance.GetSkill(getDesignData()._skill2, _skill2EnchantLevel + 1);
        }
        else if (slot == 3)
        {
            design = TableManager.Instance.GetSkill(getDesignData()._skill3, _skill3EnchantLevel + 1);
        }
        else if (slot == 4)
        {
            design = TableManager.Instance.GetSkill(getDesignData()._skill4, _skill4EnchantLevel + 1);
        }
        else if (slot == 5)
        {
            design = TableManager.Instance.GetSkill(getDesignData()._skill5, _skill5EnchantLevel + 1);
        }
        else if (slot == 6)
        {
            design = TableManager.Instance.GetSkill(getDesignData()._skill6, _skill6EnchantLevel + 1);
        }
        else if (slot == 7)
        {
            design = TableManager.Instance.GetSkill(getDesignData()._skill7, _skill7EnchantLevel + 1);
        }
        else if (slot == 8)
        {
            design = TableManager.Instance.GetSkill(getDesignData()._skill8, _skill8EnchantLevel + 1);
        }
        else if (slot == 9)
        {
            design = TableManager.Instance.GetSkill(getDesignData()._skill9, _skill9EnchantLevel + 1);
        }
        else if (slot == 10)
        {
            design = TableManager.Instance.GetSkill(getDesignData()._skill10, _skill10EnchantLevel + 1);
        }

        // Stays null when no branch matched, for example slot 0 or a slot above 11.
        return design;
    }

    /// <summary>
    /// Resolves the job row from the design's _job id.
    /// </summary>
    public DesignCharacterJob getDesignCharacterJob()
    {
        DesignCharacter character = getDesignData();
        return TableManager.Instance.GetDesignCharacterJob(character._job);
    }

    /// <summary>
    /// Order of steps: base HP, growth or lord level, promotion, enchant, each world's vestiture,
    /// then flat skill and item functions. After that come industry and union (non-lords only), the
    /// multiplicative buff and the multiplicative debuff. Because the ratios come last, they scale
    /// every earlier addition.
    /// </summary>
    public override int getHp()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._hp;

        // Non-lords gain growth per level above 1. For example, level 10 with growth 5 adds 45,
        // while level 0 or 1 adds nothing because of Math.Max. Lords read a flat bonus from the
        // lord level table instead, keyed by design index and level.
        if (character._isLord == false)
        {
            val += character.getGrowHp() * Math.Max(0, (_level - 1));
        }
        else
        {
            DesignLordLevel.LordData lordInfo = TableManager.Instance.getDesignLordLevel(character._index, _level);
            val += lordInfo._plusHp;
        }

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusHp;
        }

        // enchant addition
        DesignCharacterEnchant enchant = getDesignCharacterEnchant();
        // A null row means this enchant level has no table entry, so nothing is added.
        if (enchant != null)
        {
            val += enchant._plusHp;
        }

        // Honor vestiture addition
        for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
        {
            // Visits every world id from Default up to, but not including, Max. A world with no
            // matching vestiture row contributes nothing.
            DesignHonorVestiture vestiture = GetHonorVestiture(world);
            if (vestiture != null)
            {
                val += vestiture._plusHp;
            }
        }

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // a + hp
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_hp, 0);
        // GetSkill returns functions from the character's skills and extra skills followed by its
        // items, and each one is added as a flat HP amount. The stat_battle and stat_all groups
        // below also feed attack and defense, and stat_all also feeds the explore and deploy
        // stats.
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + battle
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + all
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // industry
        if (character._isLord == false)
        {
            // Industry and union apply only to non-lords. Each call first truncates val to int, so
            // any fraction from growth is dropped before the next step. The general
            // Character_Attack function runs first, then the job-specific one, which passes the
            // design's _job as its condition.
            val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Attack);
            val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Job, character._job);

            // union addition
            if (character._fightType == 1)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Guardman_Hp);
            }
            else if (character._fightType == 2)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Sowrdman_Hp);
            }
            else if (character._fightType == 4)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Mage_Hp);
            }
            else if (character._fightType == 5)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Healer_Hp);
            }
        }

        // buff addition
        decimal ratioAmount = 0;		// 100,000 standard
        List<decimal> buffs = getBuffList(FightFunctionBuff.eType.increase_hp_mul);
        // Each buff value is a ratio where 100000 means unchanged, and only the part above 100000
        // is summed. For example, buffs of 120000 and 110000 add 20000 + 10000 = 30000, and val is
        // then raised by 30%. A value at or below 100000 adds nothing.
        foreach (decimal f in buffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, (f - 100000));
            }
        }

        if (ratioAmount > 0)
        {
            // Done in decimal and converted back to double. With val 1000 and ratioAmount 30000,
            // this gives 1000 + 1000 × 0.3 = 1300.
            val = (double)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        // debuff subtraction
        ratioAmount = 0;		// 100,000 standard
        List<decimal> debuffs = getDeBuffList(FightFunctionDeBuff.eType.decrease_hp_mul);
        // Unlike buffs, a debuff value is itself the reduction on the same 100,000 scale, and all
        // debuffs of this type are summed.
        foreach (decimal f in debuffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, f);
            }
        }

        if (ratioAmount > 0)
        {
            // The summed reduction is capped at 100000, so HP can drop to zero but not below. For
            // example, debuffs of 80000 and 50000 give 130000, which is capped to a 100% cut;
            // 30000 and 20000 give a 50% cut.
            val = (double)((decimal)val - ((decimal)val * (Math.Min(100000, ratioAmount) / 100000)));
        }

        // Floors before converting, so 1299.9 becomes 1299.
        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Base HP covers only base value, growth or lord level, and promotion. It leaves out enchant,
    /// vestiture, skill and item functions, industry, union, buffs and debuffs.
    /// </summary>
    public int getHpBase()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._hp;

        if (character._isLord == false)
        {
            val += character.getGrowHp() * Math.Max(0, (_level - 1));
        }
        else
        {
            DesignLordLevel.LordData lordInfo = TableManager.Instance.getDesignLordLevel(character._index, _level);
            val += lordInfo._plusHp;
        }

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusHp;
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    public override int getBattleHp()
    {
        // Scales the full HP by the HP_BALANCE config value. Convert.ToInt32 on a double rounds to
        // the nearest integer, with ties going to the even number, instead of flooring. For
        // example, 1000 × 1.0005 = 1000.5 becomes 1000.
        int result = Convert.ToInt32(getHp() * Convert.ToDouble(TableManager.Instance.GetGameConfig("HP_BALANCE")));

        return result;
    }

    public override int getBattleAttack()
    {
        DesignCharacter character = getDesignData();
        int result = 0;
        // Attack type 1 uses ATTACK_BALANCE and every other type uses ATTACKM_BALANCE. This
        // matches the physical/magic split inside getAttack.
        if (character._attackType == 1)
        {
            result = Convert.ToInt32(getAttack() * Convert.ToDouble(TableManager.Instance.GetGameConfig("ATTACK_BALANCE")));
        }
        else
        {
            result = Convert.ToInt32(getAttack() * Convert.ToDouble(TableManager.Instance.GetGameConfig("ATTACKM_BALANCE")));
        }

        return result;
    }

    public override int getBattleDefense()
    {
        // Same rounding as getBattleHp, with DEFENSE_BALANCE as the scale.
        int result = Convert.ToInt32(getDefense() * Convert.ToDouble(TableManager.Instance.GetGameConfig("DEFENSE_BALANCE")));

        return result;
    }

    /// <summary>
    /// Returns physical or magic attack depending on the design's _attackType. Order of steps:
    /// battle and all skill functions, then the type-specific base, growth, promotion, enchant,
    /// vestiture, skill functions and buffs. After that come the flat buff sum, the ratio buff,
    /// industry and union (non-lords only), and finally the debuff cut.
    /// </summary>
    public override int getAttack()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();
        DesignCharacterEnchant enchant = getDesignCharacterEnchant();

        double val = 0;
        float byAmount = 0;
        decimal ratioAmount = 0;		// 100,000 standard

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // a + battle
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
        // These generic skill bonuses are added before the type branch, so they count for both
        // physical and magic attackers.
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + all
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // Type 1 reads the physical fields, stat_attack skills and attack_sum/attack_mul buffs.
        // Any other value takes the else branch with the _m fields, stat_attack_m skills and the
        // attack_m buff types.
        if (character._attackType == 1)
        {
            val += character._attack;
            if (character._isLord == false)
            {
                val += character.getGrowAttack() * Math.Max(0, (_level - 1));
            }
            else
            {
                DesignLordLevel.LordData lordInfo = TableManager.Instance.getDesignLordLevel(character._index, _level);
                val += lordInfo._plusAttack;
            }

            // promotion +type addition
            if (promotion != null)
            {
                val += promotion._plusAttack;
            }

            // enchant addition
            if (enchant != null)
            {
                val += enchant._plusAttack;
            }

            // Honor vestiture addition
            for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
            {
                DesignHonorVestiture vestiture = GetHonorVestiture(world);
                if (vestiture != null)
                {
                    val += vestiture._plusAttack;
                }
            }

            // a + attack
            skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_attack, 0);
            foreach (DesignSkillFunction skillFunction in skillFunctions)
            {
                val += skillFunction.getValue();
            }

            // buff
            List<decimal> buffs = getBuffList(FightFunctionBuff.eType.attack_sum);
            foreach (decimal f in buffs)
            {
                // Each flat buff is truncated to an int before it is summed, so 10.7 adds 10. The
                // total is added once, after the branch.
                byAmount += (int)f;
            }

            buffs = getBuffList(FightFunctionBuff.eType.attack_mul);
            foreach (decimal f in buffs)
            {
                if (f >= 0)		// 음수 무시
                {
                    ratioAmount += Math.Max(0, (f - 100000));
                }
            }
        }
        else
        {
            val += character._attack_m;
            if (character._isLord == false)
            {
                val += character.getGrowAttack_m() * Math.Max(0, (_level - 1));
            }
            else
            {
                DesignLordLevel.LordData lordInfo = TableManager.Instance.getDesignLordLevel(character._index, _level);
                val += lordInfo._plusAttack_m;
            }

            // promotion +type addition
            if (promotion != null)
            {
                val += promotion._plusAttack_m;
            }

            // enchant addition
            if (enchant != null)
            {
                val += enchant._plusAttack_m;
            }

            // Honor vestiture addition
            for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
            {
                DesignHonorVestiture vestiture = GetHonorVestiture(world);
                if (vestiture != null)
                {
                    val += vestiture._plusAttack_m;
                }
            }

            // a + attackm
            skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_attack_m, 0);
            foreach (DesignSkillFunction skillFunction in skillFunctions)
            {
                val += skillFunction.getValue();
            }

            // buff
            List<decimal> buffs = getBuffList(FightFunctionBuff.eType.attack_m_sum);
            foreach (decimal f in buffs)
            {
                byAmount += (int)f;
            }

            buffs = getBuffList(FightFunctionBuff.eType.attack_m_mul);
            foreach (decimal f in buffs)
            {
                if (f >= 0)		// 음수 무시
                {
                    ratioAmount += Math.Max(0, (f - 100000));
                }
            }
        }

        // The flat buff total is added before the ratio step, so the ratio also scales it. For
        // example, val 100 with a flat buff of 20 and a ratio of 150000 gives 120 × 1.5 = 180.
        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (double)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        // industry
        if (character._isLord == false)
        {
            // Industry and union come after the ratio buffs but before the debuff cut, and lords
            // skip both.
            val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Attack);
            val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Job, character._job);

            // union addition
            if (character._fightType == 2)
            {
               // Attack union bonuses exist for fight types 2 to 5. Type 1 gets none.
               val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Sowrdman_Attack);
            }
            else if (character._fightType == 3)
            {
               val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Archer_Attack);
            }
            else if (character._fightType == 4)
            {
               val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Mage_Attack);
            }
            else if (character._fightType == 5)
            {
               val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Healer_Attack);
            }
        }

        // debuff subtraction
        ratioAmount = 0;		// 100,000 standard
        // The debuff type follows the same attack-type split as the buffs above.
        if (character._attackType == 1)
        {
            List<decimal> debuffs_m = getDeBuffList(FightFunctionDeBuff.eType.attack_mul);
            foreach (decimal f in debuffs_m)
            {
                if (f >= 0)		// 음수 무시
                {
                    ratioAmount += Math.Max(0, f);
                }
            }
        }
        else
        {
            List<decimal> debuffs_m = getDeBuffList(FightFunctionDeBuff.eType.attack_m_mul);
            foreach (decimal f in debuffs_m)
            {
                if (f >= 0)		// 음수 무시
                {
                    ratioAmount += Math.Max(0, f);
                }
            }
        }

        if (ratioAmount > 0)
        {
            // The debuff cut is capped at 100%. For example, val 180 with a 25000 debuff becomes
            // 180 − 45 = 135.
            val = (double)((decimal)val - ((decimal)val * (Math.Min(100000, ratioAmount) / 100000)));
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Covers base attack, growth or lord level, and promotion for the character's attack type,
    /// then applies attack debuffs. Enchant, vestiture, skill functions, buffs, industry and union
    /// are left out.
    /// </summary>
    public int getAttackBase()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = 0;
        float byAmount = 0;
        decimal ratioAmount = 0;		// 100,000 standard

        if (character._attackType == 1)
        {
            val += character._attack;
            if (character._isLord == false)
            {
                val += character.getGrowAttack() * Math.Max(0, (_level - 1));
            }
            else
            {
                DesignLordLevel.LordData lordInfo = TableManager.Instance.getDesignLordLevel(character._index, _level);
                val += lordInfo._plusAttack;
            }

            // promotion +type addition
            if (promotion != null)
            {
                val += promotion._plusAttack;
            }
        }
        else
        {
            val += character._attack_m;
            if (character._isLord == false)
            {
                val += character.getGrowAttack_m() * Math.Max(0, (_level - 1));
            }
            else
            {
                DesignLordLevel.LordData lordInfo = TableManager.Instance.getDesignLordLevel(character._index, _level);
                val += lordInfo._plusAttack_m;
            }

            // promotion +type addition
            if (promotion != null)
            {
                val += promotion._plusAttack_m;
            }
        }
        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (double)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        // debuff subtraction
        ratioAmount = 0;		// 100,000 standard
        // Debuffs still apply to this base value, so it can fall while the character is debuffed.
        if (character._attackType == 1)
        {
            List<decimal> debuffs_m = getDeBuffList(FightFunctionDeBuff.eType.attack_mul);
            foreach (decimal f in debuffs_m)
            {
                if (f >= 0)		// 음수 무시
                {
                    ratioAmount += Math.Max(0, f);
                }
            }
        }
        else
        {
            List<decimal> debuffs_m = getDeBuffList(FightFunctionDeBuff.eType.attack_m_mul);
            foreach (decimal f in debuffs_m)
            {
                if (f >= 0)		// 음수 무시
                {
                    ratioAmount += Math.Max(0, f);
                }
            }
        }

        if (ratioAmount > 0)
        {
            val = (double)((decimal)val - ((decimal)val * (Math.Min(100000, ratioAmount) / 100000)));
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Order of steps: base defense, growth or lord level, promotion, enchant, vestiture, flat
    /// skill functions, flat and ratio defense buffs, industry and union (non-lords only), and the
    /// debuff cut last.
    /// </summary>
    public override int getDefense()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._defense;

        if (character._isLord == false)
        {
            val += character.getGrowDefense() * Math.Max(0, (_level - 1));
        }
        else
        {
            DesignLordLevel.LordData lordInfo = TableManager.Instance.getDesignLordLevel(character._index, _level);
            val += lordInfo._plusDefense;
        }

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusDefense;
        }

        // enchant addition
        DesignCharacterEnchant enchant = getDesignCharacterEnchant();
        if (enchant != null)
        {
            val += enchant._plusDefense;
        }

        // Honor vestiture addition
        for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
        {
            DesignHonorVestiture vestiture = GetHonorVestiture(world);
            if (vestiture != null)
            {
                val += vestiture._plusDefense;
            }
        }

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // a + defense
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_defense, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + battle
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + all
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // buff addition
        float byAmount = 0;

        // Flat defense buffs are truncated to int each, summed and added before the ratio. Ratio
        // buffs count only their part above 100000.
        List<decimal> buffs = getBuffList(FightFunctionBuff.eType.defense_sum);
        foreach (decimal f in buffs)
        {
            byAmount += (int)f;
        }

        decimal ratioAmount = 0;		// 100,000 standard
        buffs = getBuffList(FightFunctionBuff.eType.defense_mul);
        foreach (decimal f in buffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, (f - 100000));
            }
        }

        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (double)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        // industry
        if (character._isLord == false)
        {
            // Uses the same Character_Attack industry function as HP and attack, followed by the
            // job-specific one.
            val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Attack);
            val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Job, character._job);

            // union addition
            if (character._fightType == 1)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Guardman_Defence);
            }
            else if (character._fightType == 2)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Sowrdman_Defence);
            }
        }

        // debuff subtraction
        ratioAmount = 0;		// 100,000 standard
        List<decimal> debuffs = getDeBuffList(FightFunctionDeBuff.eType.defense_mul);
        foreach (decimal f in debuffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, f);
            }
        }

        if (ratioAmount > 0)
        {
            val = (double)((decimal)val - ((decimal)val * (Math.Min(100000, ratioAmount) / 100000)));
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Adds base, growth or lord level and promotion, then applies defense buffs and debuffs.
    /// Enchant, vestiture, skill functions, industry and union are left out. Unlike getHpBase, the
    /// result therefore moves with active defense buffs and debuffs.
    /// </summary>
    public int getDefenseBase()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._defense;

        if (character._isLord == false)
        {
            val += character.getGrowDefense() * Math.Max(0, (_level - 1));
        }
        else
        {
            DesignLordLevel.LordData lordInfo = TableManager.Instance.getDesignLordLevel(character._index, _level);
            val += lordInfo._plusDefense;
        }

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusDefense;
        }
        // buff addition
        float byAmount = 0;

        List<decimal> buffs = getBuffList(FightFunctionBuff.eType.defense_sum);
        foreach (decimal f in buffs)
        {
            byAmount += (int)f;
        }

        decimal ratioAmount = 0;		// 100,000 standard
        buffs = getBuffList(FightFunctionBuff.eType.defense_mul);
        foreach (decimal f in buffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, (f - 100000));
            }
        }

        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (double)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        // debuff subtraction
        ratioAmount = 0;		// 100,000 standard
        List<decimal> debuffs = getDeBuffList(FightFunctionDeBuff.eType.defense_mul);
        foreach (decimal f in debuffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, f);
            }
        }

        if (ratioAmount > 0)
        {
            val = (double)((decimal)val - ((decimal)val * (Math.Min(100000, ratioAmount) / 100000)));
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Move speed stays a float throughout: design value, then skill and buff ratios, flat buffs,
    /// the debuff cut reduced by debuff resistance, then the guardman union bonus. The result is
    /// clamped to zero or more.
    /// </summary>
    public override float getMoveSpeed()
    {
        DesignCharacter character = getDesignData();

        float val = character._moveSpeed;
        float byAmount = 0;
        decimal ratioAmount = 0;		// 100,000 standard

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // battle_move speed_ratio
        skillFunctions = GetSkill(this, DesignSkill.eSkill.battle_stat_move_speed_ratio, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            // Reads the raw _value rather than getValue, counting only the part above 100000. For
            // example, 130000 adds 30000, which is +30%, to the same pool as the ratio buffs.
            ratioAmount += Math.Max(0, (decimal)skillFunction._value - 100000);
        }

        List<decimal> buffs = getBuffList(FightFunctionBuff.eType.move_speed_sum);
        foreach (decimal f in buffs)
        {
            byAmount += (int)f;
        }

        buffs = getBuffList(FightFunctionBuff.eType.move_speed_mul);
        foreach (decimal f in buffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, (f - 100000));
            }
        }

        // Flat buffs go in before the ratio, so the ratio scales them as well.
        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (float)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        // debuff subtraction
        decimal M_ratioAmount = 0;		// 100,000 standard
        List<decimal> debuffs = getDeBuffList(FightFunctionDeBuff.eType.move_speed_mul);
        foreach (decimal f in debuffs)
        {
            if (f >= 0)		// 음수 무시
            {
                M_ratioAmount += Math.Max(0, f);
            }
        }

        decimal M_ratioAmount2 = 0;
        // Debuff-resistance buffs of this type are summed separately, with no 100000 offset.
        List<decimal> buffs2 = getBuffList(FightFunctionBuff.eType.decrease_move_speed_debuff);
        foreach (decimal f in buffs2)
        {
            if (f >= 0)
            {
                M_ratioAmount2 += Math.Max(0, f);
            }
        }

        if (M_ratioAmount2 > 0)
        {
            // Resistance is capped at 100% and shrinks the summed slow proportionally. For
            // example, a slow of 40000 with resistance 50000 leaves 40000 − 20000 = 20000, a 20%
            // slowdown; resistance of 100000 or more removes the slow entirely.
            M_ratioAmount2 = Math.Min(100000, M_ratioAmount2);
            M_ratioAmount = M_ratioAmount - (M_ratioAmount * (M_ratioAmount2 / 100000));
        }

        if (M_ratioAmount > 0)
        {
            // The remaining slow is capped at 100%, so speed can reach zero but not go negative
            // from this step.
            val = (float)((decimal)val - ((decimal)val * (Math.Min(100000, M_ratioAmount) / 100000)));
        }

        if (character._isLord == false)
        {
            // Only non-lords of fight type 1 get a union move bonus. That call truncates val to
            // int, while every other character keeps its fractional speed.
            if (character._fightType == 1)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Guardman_Move);
            }
        }

        return Math.Max(0, val);
    }

    /// <summary>
    /// Returns the raw design speed clamped to zero or more, with no bonuses or modifiers.
    /// </summary>
    public float getMoveSpeedBase()
    {
        DesignCharacter character = getDesignData();

        float val = character._moveSpeed;

        return Math.Max(0, val);
    }

    /// <summary>
    /// Modifies the design attack speed value the same way getMoveSpeed modifies move speed (skill
    /// and buff ratios, flat buffs, the debuff reduced by resistance), without union. It then
    /// returns the reciprocal, so a larger modified value gives a smaller result.
    /// </summary>
    public override float getAttackSpeed()
    {
        DesignCharacter character = getDesignData();

        float val = character._attackSpeed;
        float byAmount = 0;
        decimal ratioAmount = 0;		// 100,000 standard

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // battle_attack speed_ratio
        skillFunctions = GetSkill(this, DesignSkill.eSkill.battle_stat_attack_speed_ratio, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            ratioAmount += Math.Max(0, (decimal)skillFunction._value - 100000);
        }

        List<decimal> buffs = getBuffList(FightFunctionBuff.eType.attack_speed_sum);
        foreach (decimal f in buffs)
        {
            byAmount += (int)f;
        }

        buffs = getBuffList(FightFunctionBuff.eType.attack_speed_mul);
        foreach (decimal f in buffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, (f - 100000));
            }
        }

        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (float)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        // debuff subtraction
        decimal M_ratioAmount = 0;		// 100,000 standard
        List<decimal> debuffs = getDeBuffList(FightFunctionDeBuff.eType.attack_speed_mul);
        foreach (decimal f in debuffs)
        {
            if (f >= 0)		// 음수 무시
            {
                M_ratioAmount += Math.Max(0, f);
            }
        }

        decimal M_ratioAmount2 = 0;
        List<decimal> buffs2 = getBuffList(FightFunctionBuff.eType.decrease_attack_speed_debuff);
        foreach (decimal f in buffs2)
        {
            if (f >= 0)
            {
                M_ratioAmount2 += Math.Max(0, f);
            }
        }

        if (M_ratioAmount2 > 0)
        {
            M_ratioAmount2 = Math.Min(100000, M_ratioAmount2);
            M_ratioAmount = M_ratioAmount - (M_ratioAmount * (M_ratioAmount2 / 100000));
        }

        if (M_ratioAmount > 0)
        {
            val = (float)((decimal)val - ((decimal)val * (Math.Min(100000, M_ratioAmount) / 100000)));
        }

        float result = 0;
        // Any value at or below 0.01 returns a fixed 10000 instead of dividing. Otherwise the
        // result is 1 / val; for example, 2.0 gives 0.5 and 0.5 gives 2.
        if (val <= 0.01f)
        {
            result = 10000;
        }
        else
        {
            result = Math.Max(0, (1f / val) * 1);
        }
        

        return result;
    }

    /// <summary>
    /// Returns the raw design value, not inverted. Compare it with getAttackSpeed2, not with
    /// getAttackSpeed.
    /// </summary>
    public float getAttackSpeedBase()
    {
        DesignCharacter character = getDesignData();

        float val = character._attackSpeed;

        return val;
    }

    /// <summary>
    /// Repeats getAttackSpeed's modification steps but returns the modified value itself, without
    /// the reciprocal or the 0.01 guard, so it is on the same scale as getAttackSpeedBase.
    /// </summary>
    public float getAttackSpeed2()
    {
        DesignCharacter character = getDesignData();
        float val = character._attackSpeed;

        float byAmount = 0;
        decimal ratioAmount = 0;		// 100,000 standard

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // battle_attack speed_ratio
        skillFunctions = GetSkill(this, DesignSkill.eSkill.battle_stat_attack_speed_ratio, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            ratioAmount += Math.Max(0, (decimal)skillFunction._value - 100000);
        }

        List<decimal> buffs = getBuffList(FightFunctionBuff.eType.attack_speed_sum);
        foreach (decimal f in buffs)
        {
            byAmount += (int)f;
        }

        buffs = getBuffList(FightFunctionBuff.eType.attack_speed_mul);
        foreach (decimal f in buffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, (f - 100000));
            }
        }

        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (float)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        // debuff subtraction
        decimal M_ratioAmount = 0;		// 100,000 standard
        List<decimal> debuffs = getDeBuffList(FightFunctionDeBuff.eType.attack_speed_mul);
        foreach (decimal f in debuffs)
        {
            if (f >= 0)		// 음수 무시
            {
                M_ratioAmount += Math.Max(0, f);
            }
        }

        decimal M_ratioAmount2 = 0;
        List<decimal> buffs2 = getBuffList(FightFunctionBuff.eType.decrease_attack_speed_debuff);
        foreach (decimal f in buffs2)
        {
            if (f >= 0)
            {
                M_ratioAmount2 += Math.Max(0, f);
            }
        }

        if (M_ratioAmount2 > 0)
        {
            M_ratioAmount2 = Math.Min(100000, M_ratioAmount2);
            M_ratioAmount = M_ratioAmount - (M_ratioAmount * (M_ratioAmount2 / 100000));
        }

        if (M_ratioAmount > 0)
        {
            val = (float)((decimal)val - ((decimal)val * (Math.Min(100000, M_ratioAmount) / 100000)));
        }

        return val;
    }

    /// <summary>
    /// Range uses the same skill-ratio, flat-buff, ratio-buff and debuff pattern, but it has no
    /// debuff resistance, no union bonus and no lord handling. The result is floored to an int.
    /// </summary>
    public override int getAttackDistance()
    {
        DesignCharacter character = getDesignData();

        float val = character._attackDistance;
        float byAmount = 0;
        decimal ratioAmount = 0;		// 100,000 standard

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // battle_attack distance_ratio
        skillFunctions = GetSkill(this, DesignSkill.eSkill.battle_stat_attack_distance_ratio, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            ratioAmount += Math.Max(0, (decimal)skillFunction._value - 100000);
        }

        List<decimal> buffs = getBuffList(FightFunctionBuff.eType.attack_distance_sum);
        foreach (decimal f in buffs)
        {
            byAmount += (int)f;
        }

        buffs = getBuffList(FightFunctionBuff.eType.attack_distance_mul);
        foreach (decimal f in buffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, (f - 100000));
            }
        }

        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (float)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        // debuff subtraction
        decimal M_ratioAmount = 0;		// 100,000 standard
        List<decimal> debuffs = getDeBuffList(FightFunctionDeBuff.eType.attack_distance_mul);
        foreach (decimal f in debuffs)
        {
            if (f >= 0)		// 음수 무시
            {
                M_ratioAmount += Math.Max(0, f);
            }
        }

        if (M_ratioAmount > 0)
        {
            val = (float)((decimal)val - ((decimal)val * (Math.Min(100000, M_ratioAmount) / 100000)));
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Floors the raw design range and applies nothing else.
    /// </summary>
    public int getAttackDistanceBase()
    {
        DesignCharacter character = getDesignData();

        float val = character._attackDistance;

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Pattern: skill ratio and buff ratio pooled above 100000, flat buffs, union for archers (type
    /// 3) and healers (type 5) for non-lords only, then the debuff cut capped at 100%. The result
    /// is floored.
    /// </summary>
    public override int getCriticalChance()
    {
        DesignCharacter character = getDesignData();

        float val = character._criticalChance;
        float byAmount = 0;
        decimal ratioAmount = 0;		// 100,000 standard

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // battle_critical chance_ratio
        skillFunctions = GetSkill(this, DesignSkill.eSkill.battle_stat_critical_chance_ratio, 0);
        foreach(DesignSkillFunction skillFunction in skillFunctions)
        {
            ratioAmount += Math.Max(0, (decimal)skillFunction._value - 100000);
        }

        List<decimal> buffs = getBuffList(FightFunctionBuff.eType.critical_chance_sum);
        foreach (decimal f in buffs)
        {
            byAmount += (int)f;
        }

        buffs = getBuffList(FightFunctionBuff.eType.critical_chance_mul);
        foreach (decimal f in buffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, (f - 100000));
            }
        }

        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (float)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        if (character._isLord == false)
        {
            if (character._fightType == 3)
            {
                // CalcUnionValue takes an int, so this truncates the fractional chance before
                // applying the union bonus.
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Archer_Critical_Percent);
            }
            else if (character._fightType == 5)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Healer_Critical_Percent);
            }
        }

        // debuff subtraction
        ratioAmount = 0;		// 100,000 standard
        List<decimal> debuffs = getDeBuffList(FightFunctionDeBuff.eType.critical_chance_mul);
        foreach (decimal f in debuffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, f);
            }
        }

        if (ratioAmount > 0)
        {
            val = (float)((decimal)val - ((decimal)val * (Math.Min(100000, ratioAmount) / 100000)));
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    public int getCriticalChanceBase()
    {
        DesignCharacter character = getDesignData();

        float val = character._criticalChance;

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Same pipeline as critical chance. The union bonuses here go to archers (type 3) and mages
    /// (type 4).
    /// </summary>
    public override int getCriticalDamage()
    {
        DesignCharacter character = getDesignData();

        float val = character._criticalDamage;
        float byAmount = 0;
        decimal ratioAmount = 0;		// 100,000 standard

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // battle_critical damage_ratio
        skillFunctions = GetSkill(this, DesignSkill.eSkill.battle_stat_critical_damage_ratio, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            ratioAmount += Math.Max(0, (decimal)skillFunction._value - 100000);
        }

        List<decimal> buffs = getBuffList(FightFunctionBuff.eType.critical_damage_sum);
        foreach (decimal f in buffs)
        {
            byAmount += (int)f;
        }

        buffs = getBuffList(FightFunctionBuff.eType.critical_damage_mul);
        foreach (decimal f in buffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, (f - 100000));
            }
        }

        val += byAmount;

        // ratio add
        if (ratioAmount > 0)
        {
            val = (float)((decimal)val + ((decimal)val * (ratioAmount / 100000)));
        }

        if (character._isLord == false)
        {
            if (character._fightType == 3)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Archer_Critical_Damage);
            }
            else if (character._fightType == 4)
            {
                val = CalcUnionValue((int)val, DesignUnionLevel.FunctionType.Mage_Critical_Damage);
            }
        }

        // debuff subtraction
        ratioAmount = 0;		// 100,000 standard
        List<decimal> debuffs = getDeBuffList(FightFunctionDeBuff.eType.critical_damage_mul);
        foreach (decimal f in debuffs)
        {
            if (f >= 0)		// 음수 무시
            {
                ratioAmount += Math.Max(0, f);
            }
        }

        if (ratioAmount > 0)
        {
            val = (float)((decimal)val - ((decimal)val * (Math.Min(100000, ratioAmount) / 100000)));
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    public int getCriticalDamageBase()
    {
        DesignCharacter character = getDesignData();

        float val = character._criticalDamage;

        return Convert.ToInt32(Math.Floor(val));
    }

    public override string getName()
    {
        DesignCharacter character = getDesignData();

        return TableManager.String(character._name);
    }

    /// <summary>
    /// Multiplies in decimal by _sizeRatio, and the int cast truncates. For example, 150 × 1.25 =
    /// 187.5 becomes 187.
    /// </summary>
    public override int getSize()
    {
        DesignCharacter character = getDesignData();

        return (int)((decimal)character._characterSize * _sizeRatio);
    }

    /// <summary>
    /// Unlike the combat stats, this always uses the growth formula, even for lords, and has no
    /// buffs, debuffs or union. It sums base and growth, promotion, enchant, vestiture and the
    /// stat_mobility, stat_explore and stat_all functions.
    /// </summary>
    public int getMobility()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._mobility + character.getGrowMobility() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusMobility;
        }

        // enchant addition
        DesignCharacterEnchant enchant = getDesignCharacterEnchant();
        if (enchant != null)
        {
            val += enchant._plusMobility;
        }

        // Honor vestiture addition
        for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
        {
            DesignHonorVestiture vestiture = GetHonorVestiture(world);
            if (vestiture != null)
            {
                val += vestiture._plusMobility;
            }
        }

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // a + mobility
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_mobility, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + explore
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_explore, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + all
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // Industry applies to lords too here, since there is no lord check. getSearch and getLucky
        // share the Character_Search function, followed by the job-specific one.
        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Search);
        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Job, character._job);

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Covers base, growth and promotion only.
    /// </summary>
    public int getMobilityBase()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._mobility + character.getGrowMobility() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusMobility;
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Built like getMobility, with stat_search plus the shared explore and all groups, and
    /// Character_Search industry.
    /// </summary>
    public int getSearch()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._search + character.getGrowSearch() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusSearch;
        }

        // enchant addition
        DesignCharacterEnchant enchant = getDesignCharacterEnchant();
        if (enchant != null)
        {
            val += enchant._plusSearch;
        }

        // Honor vestiture addition
        for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
        {
            DesignHonorVestiture vestiture = GetHonorVestiture(world);
            if (vestiture != null)
            {
                val += vestiture._plusSearch;
            }
        }

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // a + search
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_search, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + explore
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_explore, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + all
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Search);
        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Job, character._job);

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Covers base, growth and promotion only.
    /// </summary>
    public int getSearchBase()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._search + character.getGrowSearch() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusSearch;
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Built like getMobility, with stat_lucky plus the explore and all groups.
    /// </summary>
    public int getLucky()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._lucky + character.getGrowLucky() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusLucky;
        }

        // enchant addition
        DesignCharacterEnchant enchant = getDesignCharacterEnchant();
        if (enchant != null)
        {
            val += enchant._plusLucky;
        }

        // Honor vestiture addition
        for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
        {
            DesignHonorVestiture vestiture = GetHonorVestiture(world);
            if (vestiture != null)
            {
                val += vestiture._plusLucky;
            }
        }

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // a + lucky
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_lucky, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + explore
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_explore, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + all
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Search);
        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Job, character._job);

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Covers base, growth and promotion only.
    /// </summary>
    public int getLuckyBase()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._lucky + character.getGrowLucky() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusLucky;
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Built like getMobility, with stat_produce plus the stat_deploy group it shares with excavate
    /// and transport. It uses the Character_Management industry function.
    /// </summary>
    public int getProduce()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._produce + character.getGrowProduce() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusProduce;
        }

        // enchant addition
        DesignCharacterEnchant enchant = getDesignCharacterEnchant();
        if (enchant != null)
        {
            val += enchant._plusProduce;
        }

        // Honor vestiture addition
        for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
        {
            DesignHonorVestiture vestiture = GetHonorVestiture(world);
            if (vestiture != null)
            {
                val += vestiture._plusProduce;
            }
        }

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // a + produce
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_produce, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + deploy
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_deploy, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + all
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // getExcavate and getTransport share Character_Management, followed by the job-specific
        // industry function.
        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Management);
        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Job, character._job);

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Covers base, growth and promotion only.
    /// </summary>
    public int getProduceBase()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._produce + character.getGrowProduce() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusProduce;
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Same structure as getProduce, with stat_excavate in place of stat_produce.
    /// </summary>
    public int getExcavate()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._excavate + character.getGrowExcavate() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusExcavate;
        }

        // enchant addition
        DesignCharacterEnchant enchant = getDesignCharacterEnchant();
        if (enchant != null)
        {
            val += enchant._plusExcavate;
        }

        // Honor vestiture addition
        for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
        {
            DesignHonorVestiture vestiture = GetHonorVestiture(world);
            if (vestiture != null)
            {
                val += vestiture._plusExcavate;
            }
        }

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // a + excavate
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_excavate, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + deploy
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_deploy, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + all
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Management);
        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Job, character._job);

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Covers base, growth and promotion only.
    /// </summary>
    public int getExcavateBase()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._excavate + character.getGrowExcavate() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusExcavate;
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Same structure as getProduce, with stat_transport in place of stat_produce.
    /// </summary>
    public int getTransport()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._transport + character.getGrowTransport() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusTransport;
        }

        // enchant addition
        DesignCharacterEnchant enchant = getDesignCharacterEnchant();
        if (enchant != null)
        {
            val += enchant._plusTransport;
        }

        // Honor vestiture addition
        for (DesignOtherWorld.WorldID world = DesignOtherWorld.WorldID.Default; world < DesignOtherWorld.WorldID.Max; ++world)
        {
            DesignHonorVestiture vestiture = GetHonorVestiture(world);
            if (vestiture != null)
            {
                val += vestiture._plusTransport;
            }
        }

        // skill addition
        List<DesignSkillFunction> skillFunctions = null;

        // a + transport
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_transport, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + deploy
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_deploy, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        // a + all
        skillFunctions = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        foreach (DesignSkillFunction skillFunction in skillFunctions)
        {
            val += skillFunction.getValue();
        }

        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Management);
        val = CalcIndustryValue((int)val, DesignIndustry.FunctionType.Character_Job, character._job);

        return Convert.ToInt32(Math.Floor(val));
    }

    /// <summary>
    /// Covers base, growth and promotion only.
    /// </summary>
    public int getTransportBase()
    {
        DesignCharacter character = getDesignData();
        DesignCharacterPromotion promotion = getGradePromotion();

        double val = character._transport + character.getGrowTransport() * Math.Max(0, (_level - 1));

        // promotion +type addition
        if (promotion != null)
        {
            val += promotion._plusTransport;
        }

        return Convert.ToInt32(Math.Floor(val));
    }

    public override int getAvgStatA()
    {
        // Each getter runs its full pipeline. The int sum is divided as a float and floored: 100 +
        // 101 + 102 gives 101, and 100 + 100 + 101 gives 100.33, which floors to 100.
        float val = (getHp() + getAttack() + getDefense()) / 3f;

        return Convert.ToInt32(Math.Floor(val));
    }

    public override int getAvgStatB()
    {
        // Averages mobility, search and lucky the same way, with the same floor.
        float val = (getMobility() + getSearch() + getLucky()) / 3f;

        return Convert.ToInt32(Math.Floor(val));
    }

    public int getAvgStatC()
    {
        // Averages produce, excavate and transport the same way, with the same floor.
        float val = (getProduce() + getExcavate() + getTransport()) / 3f;

        return Convert.ToInt32(Math.Floor(val));
    }

    public override int getSumStatA()
    {
        // Sums the three full combat stats without averaging. Each call repeats that stat's
        // lookups.
        return (getHp() + getAttack() + getDefense());
    }

    public override int getSumStatB()
    {
        return (getMobility() + getSearch() + getLucky());
    }

    public int getSumStatC()
    {
        return (getProduce() + getExcavate() + getTransport());
    }

    public Character Copy()
    {
        // The copy takes the identity, progression, lock flag, skill enchant levels and vestiture
        // indices. _designData is the same reference, so the copy needs no new lookup. Fields not
        // named here, such as _isCondition, _isBlind, _waitBattleTime, the industry and union
        // lists and _lordActiveSkillSlot, keep their initial values in the copy.
        Character character = new Character()
        {
            _idx = _idx,
            _designId = _designId,
            _designData = _designData,
            _grade = _grade,
            _level = _level,
            _enchantLevel = _enchantLevel,			//강화수치 인듯
            _itemSlot1 = _itemSlot1.Copy(),			
            _itemSlot2 = _itemSlot2.Copy(),
            _itemSlot3 = _itemSlot3.Copy(),
            _itemSlot4 = _itemSlot4.Copy(),
            _itemSlot5 = _itemSlot5.Copy(),
            _isLock = _isLock,
            _skill1EnchantLevel = _skill1EnchantLevel,
            _skill2EnchantLevel = _skill2EnchantLevel,
            _skill3EnchantLevel = _skill3EnchantLevel,
            _skill4EnchantLevel = _skill4EnchantLevel,
            _skill5EnchantLevel = _skill5EnchantLevel,
            _skill6EnchantLevel = _skill6EnchantLevel,
            _skill7EnchantLevel = _skill7EnchantLevel,
            _skill8EnchantLevel = _skill8EnchantLevel,
            _skill9EnchantLevel = _skill9EnchantLevel,
            _skill10EnchantLevel = _skill10EnchantLevel,
            _honorVestiture0 = _honorVestiture0,
            _honorVestiture1 = _honorVestiture1,
            _honorVestiture2 = _honorVestiture2,
            _honorVestiture3 = _honorVestiture3,
            _honorVestiture4 = _honorVestiture4,
            _honorVestiture5 = _honorVestiture5,
        };
        // Item.Copy is called on every slot, so a slot set to null would throw a
        // NullReferenceException above.
        return character;
    }

    /// <summary>
    /// Returns a copy one level higher so the stat getters can compute next-level values without
    /// changing this character. It returns null when isNextLevel says no further level exists, and
    /// the new level is also capped at the table's global maximum.
    /// </summary>
    public Character getNextLevelCharacter()
    {
        if (isNextLevel() == false)
        {
            return null;
        }

        Character character = Copy();
        character._level = Math.Min(TableManager.Instance.GetDesignCharacterMaxLevel(), (character._level + 1));

        return character;
    }

    /// <summary>
    /// Returns a copy one grade higher, or null when no next grade row exists. The new grade is
    /// capped at the table's maximum grade.
    /// </summary>
    public Character getNextGradeCharacter()
    {
        if (isNextGrade() == false)
        {
            return null;
        }

        Character character = Copy();
        character._grade = Math.Min(TableManager.Instance.GetDesignCharacterMaxGrade(), (character._grade + 1));

        return character;
    }

    public Character getNextEnchantCharacter()
    {
        if (isNextEnchant() == false)
        {
            return null;
        }

        Character character = Copy();
        // Caps the new level at this design's maximum enchant before casting to byte, so the copy
        // never exceeds the design's limit.
        character._enchantLevel = (byte)(Math.Min(TableManager.Instance.GetDesignCharacterMaxEnchant(_designId), (character._enchantLevel + 1)));

        return character;
    }

    /// <summary>
    /// A level or grade of 0 answers false before any lookup. Otherwise the answer is true only
    /// while level + 1 is within the current grade's _maxLevel; for example, level 29 under a max
    /// of 30 is true, and level 30 is false.
    /// </summary>
    public bool isNextLevel()
    {
        if (_level == 0 || _grade == 0)
        {
            return false;
        }

        DesignCharacterGrade characterGrade = TableManager.Instance.GetDesignCharacterGrade(_grade);
        if ((_level + 1) > characterGrade._maxLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only checks that a row for grade + 1 exists. It does not require the current grade's level
    /// cap to be reached.
    /// </summary>
    public bool isNextGrade()
    {
        if (_level == 0 || _grade == 0)
        {
            return false;
        }

        DesignCharacterGrade characterGrade = TableManager.Instance.GetDesignCharacterGrade(_grade + 1);
        if (characterGrade == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Design ids below 1 never enchant. Otherwise the answer depends only on whether the table has
    /// a row for the next enchant level.
    /// </summary>
    public override bool isNextEnchant()
    {
        if (_designId < 1) { return false; }
        DesignCharacterEnchant enchant = TableManager.Instance.GetCharacterEnchant(_designId, (_enchantLevel + 1));
        if (enchant == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The price depends on the job grade of the design's job and the current level, not on the
    /// character grade.
    /// </summary>
    public int getUpgradePrice()
    {
        DesignCharacter character = getDesignData();
        int jobGrade = TableManager.Instance.GetDesignCharacterJob(character._job)._jobGrade;

        return TableManager.Instance.GetUpgradePrice(jobGrade, this._level);
    }

    /// <summary>
    /// The promotion row is keyed by the design's promotion type and the current grade. It can be
    /// null, and every caller skips it in that case.
    /// </summary>
    public DesignCharacterPromotion getGradePromotion()
    {
        DesignCharacterPromotion promotion = null;
        DesignCharacter character = getDesignData();

        promotion = TableManager.Instance.GetGradePromotion(character._promotionType, _grade);

        return promotion;
    }

    /// <summary>
    /// Reads the level cap from the current grade's row.
    /// </summary>
    public int getMaxLevel()
    {
        DesignCharacterGrade characterGrade = TableManager.Instance.GetDesignCharacterGrade(_grade);
        return characterGrade._maxLevel;
    }

    /// <summary>
    /// Reads the number of usable item slots from the current grade's row.
    /// </summary>
    public int getMaxItemSlot()
    {
        DesignCharacterGrade characterGrade = TableManager.Instance.GetDesignCharacterGrade(_grade);
        return characterGrade._itemSlot;
    }

    /// <summary>
    /// Lords get every skill in the design list. Count − 1 gives the highest usable slot index: a
    /// list of 12 entries yields 11, which is also the lord's base skill slot. The isLord call
    /// fills _designData before it is read here.
    /// </summary>
    public int getMaxSkillSlot()
    {
        // Lord Character can use all skill anyway !
        if (isLord() == true)
        {
            return (_designData._skillList.Count - 1);
        }

        // Non-lords are limited by the grade row's _skillSlot count.
        DesignCharacterGrade characterGrade = TableManager.Instance.GetDesignCharacterGrade(_grade);
        return characterGrade._skillSlot;
    }

    /// <summary>
    /// Looks for industry bonuses in a fixed order: the attached list first, then the global
    /// inventory when it owns this character's _idx, otherwise none. A character outside the
    /// player's inventory with no attached list therefore gets its value back unchanged.
    /// </summary>
    public int CalcIndustryValue(int value, DesignIndustry.FunctionType functionType, int condition = 0)
    {
        if (_industryDataList != null)
        {
            return GetIndustryController.CalcIndustryValue(_industryDataList, value, functionType, condition);
        }
        else if (Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_idx) != null)
        {
            return Global.Instance.GetInventory().CalcIndustryValue(value, functionType, condition);
        }
        return value;
    }

    /// <summary>
    /// Follows the same fallback order as CalcIndustryValue, but for union bonuses. The owned case
    /// uses UnionManager's own state rather than a passed list.
    /// </summary>
    public int CalcUnionValue(int value, DesignUnionLevel.FunctionType functionType, int condition = 0)
    {
        if (_unionDataList != null)
        {
            return UnionManager.CalcUnionValue(_unionDataList, value, functionType, condition);
        }
        else if (Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_idx) != null)
        {
            return UnionManager.CalcUnionValue(value, functionType, condition);
        }
        return value;
    }

    /// <summary>
    /// Reads skill functions for a design at its starting state. It builds a temporary grade 1,
    /// level 1 character with every enchant level at 0, so skills come out at level 1 and only
    /// grade-1 slots are read. Items are not included.
    /// </summary>
    public static List<DesignSkillFunction> GetSkill(DesignCharacter character, DesignSkill.eSkill type, int condition)
    {
        return GetSkillByObject(new Character()
        {
            _designId = character._index,
            _grade = 1,
            _level = 1,
            _enchantLevel = 0,
            _skill1EnchantLevel = 0,
            _skill2EnchantLevel = 0,
            _skill3EnchantLevel = 0,
            _skill4EnchantLevel = 0,
            _skill5EnchantLevel = 0,
            _skill6EnchantLevel = 0,
            _skill7EnchantLevel = 0,
            _skill8EnchantLevel = 0,
            _skill9EnchantLevel = 0,
            _skill10EnchantLevel = 0
        }, type, condition);
    }

    /// <summary>
    /// Collects skill and extra-skill functions first, then item functions. Both helpers return new
    /// lists, so appending here changes nothing that the character holds.
    /// </summary>
    public static List<DesignSkillFunction> GetSkill(Character character, DesignSkill.eSkill type, int condition)
    {
        List<DesignSkillFunction> list = GetSkillByObject(character, type, condition);
        list.AddRange(GetSkillByItem(character, type, condition));

        return list;
    }

    /// <summary>
    /// Like GetSkill, but item functions are left out.
    /// </summary>
    public static List<DesignSkillFunction> GetSkillExceptItem(Character character, DesignSkill.eSkill type, int condition)
    {
        return GetSkillByObject(character, type, condition);
    }

    /// <summary>
    /// Returns an empty list when the design or grade row is missing.
    /// </summary>
    public static List<DesignSkillFunction> GetSkillByObject(Character character, DesignSkill.eSkill type, int condition)
    {
        List<DesignSkillFunction> list = new List<DesignSkillFunction>();

        DesignCharacter characterData = character.getDesignData();
        if (characterData == null) { return list; }

        DesignCharacterGrade gradeData = TableManager.Instance.GetDesignCharacterGrade(character._grade);
        if (gradeData == null) { return list; }

        // Iterates up to the grade row's _skillSlot even for lords, and getDesignSkill still
        // applies its grade check. For a non-lord whose grade allows 6 or more slots, slot 6
        // returns the base skill.
        for (int slot = 1; slot <= gradeData._skillSlot; ++slot)
        {
            int newSlot = slot;
            DesignSkill design = character.getDesignSkill(newSlot);
            if (design == null) { continue; }

            // At most one function is taken per skill: the first that matches the type and
            // condition.
            foreach (DesignSkillFunction function in design._functionList)
            {
                if ((int)type != function._type) { continue; }
                // A function with condition 0 matches any caller. A positive condition must equal
                // the caller's value. Every stat getter in this class passes 0, so only
                // condition-0 functions count there.
                if(0 < function._condition)
                {
                    if (condition != function._condition) { continue; }
                }

                list.Add(function);
                break;
            }

        }

        // Extra skills are always read at level 1, whatever the character's enchant levels are.
        for (int i = 0; i < character._additionSkillList.Count; ++i)
        {
            int index = character._additionSkillList[i];

            DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(index);
            if (designSkill == null) { continue; }

            foreach (DesignSkillFunction function in designSkill._functionList)
            {
                if ((int)type != function._type) { continue; }
                if (0 < function._condition)
                {
                    if (condition != function._condition) { continue; }
                }

                list.Add(function);
                break;
            }
        }

        return list;
    }

    /// <summary>
    /// Adds up to one base-or-enchant function per item, plus every matching magic function on that
    /// item. Empty default items simply match nothing when their design lookup returns null.
    /// </summary>
    public static List<DesignSkillFunction> GetSkillByItem(Character character, DesignSkill.eSkill type, int condition)
    {
        List<DesignSkillFunction> list = new List<DesignSkillFunction>();

        List<Item> items = new List<Item>();
        if (character._itemSlot1 != null) items.Add(character._itemSlot1);
        if (character._itemSlot2 != null) items.Add(character._itemSlot2);
        if (character._itemSlot3 != null) items.Add(character._itemSlot3);
        if (character._itemSlot4 != null) items.Add(character._itemSlot4);
        if (character._itemSlot5 != null) items.Add(character._itemSlot5);

        DesignItem design = null;
        foreach (Item item in items)
        {
            if (item == null) { continue; }

            // normal + magic

            // normal
            if (item._enchantLevel == 0)
            {
                design = TableManager.Instance.GetDesignItem(item._designId);
                if (design != null)
                {
                    foreach (DesignSkillFunction function in design._functionList)
                    {
                        if ((int)type != function._type) { continue; }
                        if (0 < function._condition)
                        {
                            if (condition != function._condition) { continue; }
                        }

                        list.Add(function);
                        break;
                    }
                }
            }
            // enchant
            else
            {
                DesignItemEnchant enchant = TableManager.Instance.GetItemEnchant(item._designId, item._enchantLevel);
                if (enchant != null)
                {
                    foreach (DesignSkillFunction function in enchant._functionList)
                    {
                        if ((int)type != function._type) { continue; }
                        if (0 < function._condition)
                        {
                            if (condition != function._condition) { continue; }
                        }

                        list.Add(function);
                        break;
                    }
                }
            }

            // magic
            if (item._magicId == 0) { continue; }

            // A magic id of 0 means no magic, and the loop moves on to the next item.
            DesignItemMagic magic = TableManager.Instance.GetItemMagic(item._magicId);
            if (magic == null) { continue; }

            // Unlike the other sources, this loop has no break, so every matching magic function
            // is added.
            foreach (DesignSkillFunction function in magic._functionList)
            {
                if ((int)type != function._type) { continue; }
                if (0 < function._condition)
                {
                    if (condition != function._condition) { continue; }
                }

                list.Add(function);
            }
        }

        return list;
    }

    /// <summary>
    /// Sums the enchant levels of all non-null slots, including empty default items. An empty slot
    /// adds whatever enchant level its default Item carries.
    /// </summary>
    public override decimal getItemEnchantTotalValue()
    {
        decimal result = 0;

        List<Item> items = new List<Item>();
        if (_itemSlot1 != null) items.Add(_itemSlot1);
        if (_itemSlot2 != null) items.Add(_itemSlot2);
        if (_itemSlot3 != null) items.Add(_itemSlot3);
        if (_itemSlot4 != null) items.Add(_itemSlot4);
        if (_itemSlot5 != null) items.Add(_itemSlot5);

        foreach (Item item in items)
        {
            result += item._enchantLevel;
        }

        return result;
    }

    /// <summary>
    /// Considers only magic functions on items that have both a design id and a magic id of 1 or
    /// more. The base and enchant rows are ignored.
    /// </summary>
    public override decimal getItemSkillTotalValue(DesignSkill.eSkill skillType)
    {
        decimal result = 0;

        List<Item> items = new List<Item>();
        if (_itemSlot1 != null) items.Add(_itemSlot1);
        if (_itemSlot2 != null) items.Add(_itemSlot2);
        if (_itemSlot3 != null) items.Add(_itemSlot3);
        if (_itemSlot4 != null) items.Add(_itemSlot4);
        if (_itemSlot5 != null) items.Add(_itemSlot5);

        foreach (Item item in items)
        {
            if (item._designId < 1) { continue; }
            if (item._magicId < 1) { continue; }

            DesignItemMagic magicData = TableManager.Instance.GetItemMagic(item._magicId);
            if (magicData == null) { continue; }

            foreach (DesignSkillFunction function in magicData._functionList)
            {
                if (function._type.Equals((int)skillType))
                {
                    if (skillType == DesignSkill.eSkill.dimension_attack || skillType == DesignSkill.eSkill.dimensionCube_attack || skillType == DesignSkill.eSkill.worldboss_attack)
                    {
                        // For attack-type skills, only the excess over 100000 counts: 115000 adds
                        // 15000, and 95000 adds 0.
                        result += Math.Max(100000, (decimal)function._value) - 100000;
                    }
                    else if(skillType == DesignSkill.eSkill.dimension_defense || skillType == DesignSkill.eSkill.dimensionCube_defense || skillType == DesignSkill.eSkill.worldboss_defense)
                    {
                        // For defense-type skills, only the shortfall below 100000 counts: 90000
                        // adds 10000, and 105000 adds 0.
                        result += 100000 - Math.Min(100000, (decimal)function._value);
                    }
                    else
                    {
                        // Every other skill type adds its raw value.
                        result += (decimal)function._value;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Rebuilds the lord active slots from a list of chosen skill ids. Entry i of the list (i from
    /// 0 to 4) is matched against design positions i+1 and i+6. The list needs at least 5 entries
    /// and the design list at least 11 entries, otherwise indexing throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void SetActiveSkillList(List<int> activeSkiiList)
    {
        _lordActiveSkillSlot.Clear();

        DesignCharacter characterData = getDesignData();

        // slot은 1~5 사이
        for (int slot = 1; slot <= 5; ++slot)
        {
            // normal
            if(characterData._skillList[slot] == activeSkiiList[slot-1])
            {
                _lordActiveSkillSlot.Add(slot);
            } // pro
            else if(characterData._skillList[slot+5] == activeSkiiList[slot-1])
            {
                _lordActiveSkillSlot.Add(slot + 5);
            }
            else
            {
                // A 0 keeps the list at five entries when the id matches neither position.
                _lordActiveSkillSlot.Add(0);
            }
        }
    }

    // world별 Honor vestiture 찾기
    public override DesignHonorVestiture GetHonorVestiture(DesignOtherWorld.WorldID world)
    {
        // Maps the world to its stored vestiture index. Worlds not listed here keep index 0. The
        // table lookup combines the world, the design's vestiture type and that index, and a null
        // result means no bonus for that world.
        DesignHonorVestiture honorVestiture = null;
        byte selectVestitureIndex = 0;

        // get index
        if (world == DesignOtherWorld.WorldID.Default)
            selectVestitureIndex = _honorVestiture0;
        else if (world == DesignOtherWorld.WorldID.Akeatalos)
            selectVestitureIndex = _honorVestiture1;
        else if (world == DesignOtherWorld.WorldID.Grana)
            selectVestitureIndex = _honorVestiture2;
        else if (world == DesignOtherWorld.WorldID.Liveruna)
            selectVestitureIndex = _honorVestiture3;
        else if (world == DesignOtherWorld.WorldID.EledenMora)
            selectVestitureIndex = _honorVestiture4;
        else if (world == DesignOtherWorld.WorldID.Mion)
            selectVestitureIndex = _honorVestiture5;

        honorVestiture = TableManager.Instance.GetDesignHonorVestiture(world, getDesignData()._honorVestitureType, selectVestitureIndex);

        return honorVestiture;
    }
}
