/*
 * Computes a monster's battle stats, its condition penalty and its relations to other monsters,
 * working from table rows rather than from stored stats. Most stat getters read a base value from
 * the cached design row and add enchant and passive-skill values from GetSkill. They then apply
 * summed buff percentages on a 100000 scale, subtract summed debuff percentages capped at 100000,
 * floor the result and pass it through CalcUnionValue. The *Base variants vary: some return the
 * raw table value, and others rerun part of that pipeline without the enchant and union terms. The
 * condition methods turn the first-met time into a day or week index and then shift it by dungeon
 * attribute and squad relations.
 */
using System;

[System.Serializable]
public class Monster : AliveObject
{
	/// <summary>
	/// Key into the monster condition table, read by GetMonsterCondition together with
	/// _firstmetTime.
	/// </summary>
	public int _conditionId = 0;
	/// <summary>
	/// Start point for the day or week count in GetMonsterCondition; it defaults to tick zero until
	/// it is assigned.
	/// </summary>
	public System.DateTime _firstmetTime = new System.DateTime(0);
	public double _firstmetTimeDouble = 0;
	public int _count = 0;
	public bool _isCondition = false;
	public bool _isBlind = false;

	/// <summary>
	/// Cache for getDesignData; it is NonSerialized, so after deserialization it is null and the
	/// row is fetched again on first use.
	/// </summary>
	[System.NonSerialized]
	private DesignMonster _designData = null;

	/// <summary>
	/// When set, CalcUnionValue uses this list in place of the owner-inventory path.
	/// </summary>
	[System.NonSerialized]
	public System.Collections.Generic.List<UnionDataParam> _unionDataList = null;

	public long _hp = 0; // 현재체력

	/// <summary>
	/// Loads the design row lazily. If the table has no row for _designId, the cache stays null and
	/// the lookup repeats on the next call; most getters below dereference the result without a
	/// null check.
	/// </summary>
	public DesignMonster getDesignData()
	{
		if(_designData == null)
		{
			_designData = TableManager.Instance.GetMonster(_designId);
		}

		return _designData;
	}

	public override int getLevel()
	{
		DesignMonster monsterData = getDesignData();
		return monsterData._level;
	}

	public override byte getFightType()
	{
		return getDesignData()._fightType;
	}

	public override int getAttackType()
	{
		return getDesignData()._attackType;
	}

	/// <summary>
	/// Not cached: each call looks the row up again by design id and current enchant level, and it
	/// may return null, which the stat getters check for.
	/// </summary>
	public DesignMonsterEnchant getDesignMonsterEnchant()
	{
		return TableManager.Instance.GetMonsterEnchant(_designId, _enchantLevel);
	}

	/// <summary>
	/// Slot 6 is the base skill at level 1. Slots 1 to 5 use their skill enchant level plus one, so
	/// an enchant level of 0 asks for skill level 1. Any other slot returns null.
	/// </summary>
	public override DesignSkill getDesignSkill(int slot, bool checkGrade = true)
	{
		DesignSkill skill = null;
		if(slot == 6)
		{
			skill = TableManager.Instance.GetLevel1Skill(getDesignData()._baseSkill);
			return skill;
		}
		
		if(slot == 1)
			skill = TableManager.Instance.GetSkill(getDesignData()._skill1, _skill1EnchantLevel + 1);
		else if(slot == 2)
			skill = TableManager.Instance.GetSkill(getDesignData()._skill2, _skill2EnchantLevel + 1);
		else if(slot == 3)
			skill = TableManager.Instance.GetSkill(getDesignData()._skill3, _skill3EnchantLevel + 1);
		else if(slot == 4)
			skill = TableManager.Instance.GetSkill(getDesignData()._skill4, _skill4EnchantLevel + 1);
		else if(slot == 5)
			skill = TableManager.Instance.GetSkill(getDesignData()._skill5, _skill5EnchantLevel + 1);
		
		return skill;
	}

	/// <summary>
	/// Final HP. Example: table hp 1000 with no enchant or skills, one increase_hp_mul buff of
	/// 120000 gives percent 20000 and hp 1200; a decrease_hp_mul debuff of 30000 then gives 1200 -
	/// 360 = 840.
	/// </summary>
	public override int getHp()
	{
		DesignMonster data = getDesignData();
		double hp = data._hp;

		DesignMonsterEnchant enchant = getDesignMonsterEnchant();
		if(enchant != null)
		{
			hp += enchant._plusHp;
		}

		// The stat_hp, stat_battle and stat_all skill functions each add their getValue flatly,
		// before any percentage is applied.
		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.stat_hp, 0);
		foreach(var function in skillList)
		{
			hp += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		foreach(var function in skillList)
		{
			hp += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		foreach(var function in skillList)
		{
			hp += function.getValue();
		}

		// Buff values use 100000 as 100%, so only the part above 100000 counts. Several buffs add
		// their excess together rather than compounding, and negative values are skipped.
		decimal percent = 0;
		foreach(var val in getBuffList(FightFunctionBuff.eType.increase_hp_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}
		if(percent > 0)
			hp = (double)((decimal)hp + (decimal)hp * (percent / 100000));

		// The debuff total is capped at 100000 when applied, so this step can at most bring hp to
		// zero.
		percent = 0;
		foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.decrease_hp_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val);
		}
		if(percent > 0)
			hp = (double)((decimal)hp - (decimal)hp * (Math.Min(100000, percent) / 100000));

		// Math.Floor drops fractions before the int conversion, which throws on values outside the
		// int range.
		int result = System.Convert.ToInt32(Math.Floor(hp));
		// The union adjustment is applied to the already floored integer.
		result = CalcUnionValue(result, DesignUnionLevel.FunctionType.Monster_Attack);
		
		return result;
	}

	/// <summary>
	/// Same flow as getHp, but without the enchant bonus, the hp debuff and the union adjustment.
	/// </summary>
	public int getHpBase()
	{
		DesignMonster data = getDesignData();
		double hp = data._hp;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.stat_hp, 0);
		foreach(var function in skillList)
		{
			hp += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		foreach(var function in skillList)
		{
			hp += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		foreach(var function in skillList)
		{
			hp += function.getValue();
		}

		decimal percent = 0;
		foreach(var val in getBuffList(FightFunctionBuff.eType.increase_hp_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}
		if(percent > 0)
			hp = (double)((decimal)hp + (decimal)hp * (percent / 100000));
		
		return System.Convert.ToInt32(Math.Floor(hp));
	}

	/// <summary>
	/// 전투용 체력을 구함
	/// </summary>
	/// <returns>The team hp.</returns>
	public override int getBattleHp()
	{
		int result = System.Convert.ToInt32(getHp() * System.Convert.ToDouble(TableManager.Instance.GetGameConfig("HP_BALANCE")));
		return result;
	}

	/// <summary>
	/// An attack type of 1 scales by ATTACK_BALANCE; every other type scales by ATTACKM_BALANCE.
	/// </summary>
	public override int getBattleAttack()
	{
		DesignMonster data = getDesignData();

		int result = 0;
		if(data._attackType == 1)
		{
			result = System.Convert.ToInt32(getAttack() * System.Convert.ToDouble(TableManager.Instance.GetGameConfig("ATTACK_BALANCE")));
		}
		else
		{
			result = System.Convert.ToInt32(getAttack() * System.Convert.ToDouble(TableManager.Instance.GetGameConfig("ATTACKM_BALANCE")));
		}
		
		return result;	
	}

	public override int getBattleDefense()
	{
		int result = System.Convert.ToInt32(getDefense() * System.Convert.ToDouble(TableManager.Instance.GetGameConfig("DEFENSE_BALANCE")));
		return result;
	}

	/// <summary>
	/// Final attack. The stat_battle and stat_all skills add to either attack type; the remaining
	/// terms come from the branch chosen by _attackType (1 or not 1). Example: _attack 100, enchant
	/// +20, attack_sum buff 30, attack_mul buff 150000 gives (150) * 1.5 = 225; an attack_mul
	/// debuff of 20000 then gives 225 - 45 = 180.
	/// </summary>
	public override int getAttack()
	{
		DesignMonster 			data = getDesignData();
		DesignMonsterEnchant 	enchant = getDesignMonsterEnchant();

		double attack = 0;
		float sumBuff = 0;
		decimal percent = 0;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		foreach(var function in skillList)
		{
			attack += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		foreach(var function in skillList)
		{
			attack += function.getValue();
		}

		if(data._attackType == 1) // 물리
		{
			attack += data._attack;

			if(enchant != null)
			{
				attack += enchant._plusAttack;
			}
			
			skillList = GetSkill(this, DesignSkill.eSkill.stat_attack, 0);
			foreach(var function in skillList)
			{
				attack += function.getValue();
			}

			foreach(var val in getBuffList(FightFunctionBuff.eType.attack_sum))
			{
				// Each flat buff value is truncated by the int cast before it is summed.
				sumBuff += (int)val;
			}

			foreach(var val in getBuffList(FightFunctionBuff.eType.attack_mul))
			{
				if(val >= 0)
					percent += Math.Max(0, val - 100000);
			}
		}
		else
		{
			attack += data._attack_m;

			if(enchant != null)
			{
				attack += enchant._plusAttack_m;
			}

			skillList = GetSkill(this, DesignSkill.eSkill.stat_attack_m, 0);
			foreach(var function in skillList)
			{
				attack += function.getValue();
			}

			foreach(var val in getBuffList(FightFunctionBuff.eType.attack_m_sum))
			{
				sumBuff += (int)val;
			}

			foreach(var val in getBuffList(FightFunctionBuff.eType.attack_m_mul))
			{
				if(val >= 0)
					percent += Math.Max(0, val - 100000);
			}
		}

		// Flat buffs are added before the multiplier, so the percentage also scales them.
		attack += sumBuff;
		if(percent > 0)
			attack = (double)((decimal)attack + (decimal)attack * (percent / 100000));

		// The percentage is reset so that buff and debuff totals do not mix.
		percent = 0;

		if(data._attackType == 1) // 물리
		{			
			foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.attack_mul))
			{
				if(val >= 0)
					percent += Math.Max(0, val);
			}
		}
		else
		{
			foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.attack_m_mul))
			{
				if(val >= 0)
					percent += Math.Max(0, val);
			}
		}

		if(percent > 0)
			attack = (double)((decimal)attack - (decimal)attack * (Math.Min(100000, percent) / 100000));

		int result = System.Convert.ToInt32(Math.Floor(attack));
		result = CalcUnionValue(result, DesignUnionLevel.FunctionType.Monster_Attack);
		
		return result;
	}

	/// <summary>
	/// Same flow as getAttack without the enchant additions and the union adjustment; debuffs still
	/// apply.
	/// </summary>
	public int getAttackBase()
	{
		DesignMonster 			data = getDesignData();

		double attack = 0;
		float sumBuff = 0;
		decimal percent = 0;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		foreach(var function in skillList)
		{
			attack += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		foreach(var function in skillList)
		{
			attack += function.getValue();
		}

		if(data._attackType == 1) // 물리
		{
			attack += data._attack;

			skillList = GetSkill(this, DesignSkill.eSkill.stat_attack, 0);
			foreach(var function in skillList)
			{
				attack += function.getValue();
			}

			foreach(var val in getBuffList(FightFunctionBuff.eType.attack_sum))
			{
				sumBuff += (int)val;
			}

			foreach(var val in getBuffList(FightFunctionBuff.eType.attack_mul))
			{
				if(val >= 0)
					percent += Math.Max(0, val - 100000);
			}
		}
		else
		{
			attack += data._attack_m;

			skillList = GetSkill(this, DesignSkill.eSkill.stat_attack_m, 0);
			foreach(var function in skillList)
			{
				attack += function.getValue();
			}

			foreach(var val in getBuffList(FightFunctionBuff.eType.attack_m_sum))
			{
				sumBuff += (int)val;
			}

			foreach(var val in getBuffList(FightFunctionBuff.eType.attack_m_mul))
			{
				if(val >= 0)
					percent += Math.Max(0, val - 100000);
			}
		}

		attack += sumBuff;
		if(percent > 0)
			attack = (double)((decimal)attack + (decimal)attack * (percent / 100000));

		percent = 0;

		if(data._attackType == 1) // 물리
		{			
			foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.attack_mul))
			{
				if(val >= 0)
					percent += Math.Max(0, val);
			}
		}
		else
		{
			foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.attack_m_mul))
			{
				if(val >= 0)
					percent += Math.Max(0, val);
			}
		}

		if(percent > 0)
			attack = (double)((decimal)attack - (decimal)attack * (Math.Min(100000, percent) / 100000));
		
		return System.Convert.ToInt32(Math.Floor(attack));
	}

	/// <summary>
	/// Final defense, built in the same order as getAttack: table value, enchant, the stat_defense,
	/// stat_battle and stat_all skills, flat buff, buff percentage, capped debuff percentage,
	/// floor, then union.
	/// </summary>
	public override int getDefense()
	{
		DesignMonster 			data = getDesignData();
		DesignMonsterEnchant 	enchant = getDesignMonsterEnchant();

		double def = data._defense;

		if(enchant != null)
		{
			def += enchant._plusDefense;
		}

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.stat_defense, 0);
		foreach(var function in skillList)
		{
			def += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		foreach(var function in skillList)
		{
			def += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		foreach(var function in skillList)
		{
			def += function.getValue();
		}

		float sumBuff = 0;
		foreach(var val in getBuffList(FightFunctionBuff.eType.defense_sum))
		{
			sumBuff += (int)val;
		}

		decimal percent = 0;
		foreach(var val in getBuffList(FightFunctionBuff.eType.defense_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}
		
		// The flat sum is added before the multiplier, as in the attack calculation.
		def += sumBuff;
		if(percent > 0)
			def = (double)((decimal)def + (decimal)def * (percent / 100000));
		
		percent = 0;
		foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.defense_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val);
		}

		if(percent > 0)
			def = (double)((decimal)def - (decimal)def * (Math.Min(100000, percent) / 100000));
		
		int result = System.Convert.ToInt32(Math.Floor(def));
		result = CalcUnionValue(result, DesignUnionLevel.FunctionType.Monster_Attack);
		
		return result;
	}

	/// <summary>
	/// getDefense without the enchant bonus and the union adjustment; buffs and debuffs still
	/// apply.
	/// </summary>
	public int getDefenseBase()
	{
		DesignMonster 			data = getDesignData();

		double def = data._defense;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.stat_defense, 0);
		foreach(var function in skillList)
		{
			def += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		foreach(var function in skillList)
		{
			def += function.getValue();
		}

		skillList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		foreach(var function in skillList)
		{
			def += function.getValue();
		}

		float sumBuff = 0;
		foreach(var val in getBuffList(FightFunctionBuff.eType.defense_sum))
		{
			sumBuff += (int)val;
		}

		decimal percent = 0;
		foreach(var val in getBuffList(FightFunctionBuff.eType.defense_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}
		
		def += sumBuff;
		if(percent > 0)
			def = (double)((decimal)def + (decimal)def * (percent / 100000));
		
		percent = 0;
		foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.defense_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val);
		}

		if(percent > 0)
			def = (double)((decimal)def - (decimal)def * (Math.Min(100000, percent) / 100000));
		
		return System.Convert.ToInt32(Math.Floor(def));
	}

	/// <summary>
	/// Unlike the integer stats, the skill ratio functions read the raw _value and contribute only
	/// the excess over 100000, added into the same percentage as the buffs. The debuff total is
	/// then reduced proportionally by the decrease_move_speed_debuff resist before it is applied.
	/// </summary>
	public override float getMoveSpeed()
	{
		DesignMonster data = getDesignData();

		float result = data._moveSpeed;

		float sumBuff = 0;
		decimal percent = 0;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		// Example: a skill _value of 110000 adds 10000, meaning +10%.
		skillList = GetSkill(this, DesignSkill.eSkill.battle_stat_move_speed_ratio, 0);
		foreach(var function in skillList)
		{
			percent += Math.Max(0, (decimal)function._value - 100000);
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.move_speed_sum))
		{
			sumBuff += (int)val;
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.move_speed_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}

		result += sumBuff;
		if(percent > 0)
			result = (float)((decimal)result + (decimal)result * (percent / 100000));

		// 디버프물
		percent = 0;
		foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.move_speed_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val);
		}
		
		// 디버프 방어력: 100000이면 효과 없음
		decimal resist = 0;
		// Example: a debuff total of 40000 and a resist of 50000 leave 40000 - 20000 = 20000, so
		// speed becomes 80% of the buffed value.
		foreach(var val in getBuffList(FightFunctionBuff.eType.decrease_move_speed_debuff))
		{
			if(val >= 0)
				resist += Math.Max(0, val);
		}
		
		if(resist > 0)
		{
			// A resist at or above 100000 cancels the debuff completely.
			resist = Math.Min(100000, resist);
			percent -= percent * (resist / 100000);
		}

		if(percent > 0)
			result = (float)((decimal)result - (decimal)result * (Math.Min(100000, percent) / 100000));

		// Clamped so that a negative flat buff cannot produce a negative speed.
		return Math.Max(0, result);
	}

	/// <summary>
	/// Raw table speed with no buffs, clamped at zero.
	/// </summary>
	public float getMoveSpeedBase()
	{
		DesignMonster data = getDesignData();

		float result = data._moveSpeed;

		return Math.Max(0, result);
	}

	/// <summary>
	/// Returns the interval between attacks (1 / rate), not the rate. Example: a final rate of 2
	/// gives 0.5. A rate of 0.01 or less gives 10000, which avoids dividing by zero or a negative.
	/// </summary>
	public override float getAttackSpeed()
	{
		DesignMonster data = getDesignData();

		float result = data._attackSpeed;

		float sumBuff = 0;
		decimal percent = 0;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.battle_stat_attack_speed_ratio, 0);
		foreach(var function in skillList)
		{
			percent += Math.Max(0, (decimal)function._value - 100000);
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.attack_speed_sum))
		{
			sumBuff += (int)val;
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.attack_speed_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}

		result += sumBuff;
		if(percent > 0)
			result = (float)((decimal)result + (decimal)result * (percent / 100000));

		// 디버프물
		percent = 0;
		foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.attack_speed_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val);
		}
		
		// 디버프 방어력: 100000이면 효과 없음
		decimal resist = 0;
		foreach(var val in getBuffList(FightFunctionBuff.eType.decrease_attack_speed_debuff))
		{
			if(val >= 0)
				resist += Math.Max(0, val);
		}
		
		if(resist > 0)
		{
			resist = Math.Min(100000, resist);
			percent -= percent * (resist / 100000);
		}

		if(percent > 0)
			result = (float)((decimal)result - (decimal)result * (Math.Min(100000, percent) / 100000));

		float bulletTerm = 0;
		if(result <= 0.01f)
		{
			bulletTerm = 10000.0f;
		}
		else
		{
			bulletTerm = Math.Max(0, (1.0f / result));
		}
		
		return bulletTerm;
	}

	/// <summary>
	/// Same calculation as getAttackSpeed, but it returns the adjusted rate itself, with no
	/// inversion and no clamp.
	/// </summary>
	public float getAttackSpeed2()
	{
		DesignMonster data = getDesignData();

		float result = data._attackSpeed;

		float sumBuff = 0;
		decimal percent = 0;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.battle_stat_attack_speed_ratio, 0);
		foreach(var function in skillList)
		{
			percent += Math.Max(0, (decimal)function._value - 100000);
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.attack_speed_sum))
		{
			sumBuff += (int)val;
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.attack_speed_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}

		result += sumBuff;
		if(percent > 0)
			result = (float)((decimal)result + (decimal)result * (percent / 100000));

		// 디버프물
		percent = 0;
		foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.attack_speed_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val);
		}
		
		// 디버프 방어력: 100000이면 효과 없음
		decimal resist = 0;
		foreach(var val in getBuffList(FightFunctionBuff.eType.decrease_attack_speed_debuff))
		{
			if(val >= 0)
				resist += Math.Max(0, val);
		}
		
		if(resist > 0)
		{
			resist = Math.Min(100000, resist);
			percent -= percent * (resist / 100000);
		}

		if(percent > 0)
			result = (float)((decimal)result - (decimal)result * (Math.Min(100000, percent) / 100000));
		
		return result;
	}

	/// <summary>
	/// Raw table attack speed, not inverted.
	/// </summary>
	public float getAttackSpeedBase()
	{
		DesignMonster data = getDesignData();
		
		float result = data._attackSpeed;
		
		return result;
	}

	/// <summary>
	/// Same pipeline as the other ratio stats, but with no debuff resist step; the result is
	/// floored to an int.
	/// </summary>
	public override int getAttackDistance()
	{
		DesignMonster data = getDesignData();
		
		float result = data._attackDistance;
		
		float sumBuff = 0;
		decimal percent = 0;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.battle_stat_attack_distance_ratio, 0);
		foreach(var function in skillList)
		{
			percent += Math.Max(0, (decimal)function._value - 100000);
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.attack_distance_sum))
		{
			sumBuff += (int)val;
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.attack_distance_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}

		result += sumBuff;
		if(percent > 0)
			result = (float)((decimal)result + (decimal)result * (percent / 100000));
		
		percent = 0;
		foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.attack_distance_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val);
		}
		
		if(percent > 0)
			result = (float)((decimal)result - (decimal)result * (Math.Min(100000, percent) / 100000));
		
		return System.Convert.ToInt32(Math.Floor(result));
	}

	/// <summary>
	/// Table distance floored, with no skills or buffs.
	/// </summary>
	public int getAttackDistanceBase()
	{
		DesignMonster data = getDesignData();

		float result = data._attackDistance;
		
		return System.Convert.ToInt32(Math.Floor(result));
	}

	/// <summary>
	/// Same pipeline as getAttackDistance, applied to critical chance; no resist step and no union
	/// adjustment.
	/// </summary>
	public override int getCriticalChance()
	{
		DesignMonster data = getDesignData();
		
		float result = data._criticalChance;
		
		float sumBuff = 0;
		decimal percent = 0;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.battle_stat_critical_chance_ratio, 0);
		foreach(var function in skillList)
		{
			percent += Math.Max(0, (decimal)function._value - 100000);
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.critical_chance_sum))
		{
			sumBuff += (int)val;
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.critical_chance_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}

		result += sumBuff;
		if(percent > 0)
			result = (float)((decimal)result + (decimal)result * (percent / 100000));

		// 디버프물
		percent = 0;
		foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.critical_chance_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val);
		}
		
		if(percent > 0)
			result = (float)((decimal)result - (decimal)result * (Math.Min(100000, percent) / 100000));
		
		return System.Convert.ToInt32(Math.Floor(result));
	}

	/// <summary>
	/// Table critical chance floored, with no skills or buffs.
	/// </summary>
	public int getCriticalChanceBase()
	{
		DesignMonster data = getDesignData();

		float result = data._criticalChance;
		
		return System.Convert.ToInt32(Math.Floor(result));
	}

	/// <summary>
	/// Same pipeline as getCriticalChance, applied to critical damage.
	/// </summary>
	public override int getCriticalDamage()
	{
		DesignMonster data = getDesignData();
		
		float result = data._criticalDamage;
		
		float sumBuff = 0;
		decimal percent = 0;

		System.Collections.Generic.List<DesignSkillFunction> skillList = null;
		
		skillList = GetSkill(this, DesignSkill.eSkill.battle_stat_critical_damage_ratio, 0);
		foreach(var function in skillList)
		{
			percent += Math.Max(0, (decimal)function._value - 100000);
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.critical_damage_sum))
		{
			sumBuff += (int)val;
		}

		foreach(var val in getBuffList(FightFunctionBuff.eType.critical_damage_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val - 100000);
		}

		result += sumBuff;
		if(percent > 0)
			result = (float)((decimal)result + (decimal)result * (percent / 100000));

		// 디버프물
		percent = 0;
		foreach(var val in getDeBuffList(FightFunctionDeBuff.eType.critical_damage_mul))
		{
			if(val >= 0)
				percent += Math.Max(0, val);
		}
		
		if(percent > 0)
			result = (float)((decimal)result - (decimal)result * (Math.Min(100000, percent) / 100000));
		
		return System.Convert.ToInt32(Math.Floor(result));
	}

	/// <summary>
	/// Table critical damage floored, with no skills or buffs.
	/// </summary>
	public int getCriticalDamageBase()
	{
		DesignMonster data = getDesignData();

		float result = data._criticalDamage;
		
		return System.Convert.ToInt32(Math.Floor(result));
	}

	/// <summary>
	/// Floor of the mean of the final HP, attack and defense. Example: 300 + 150 + 90 = 540, which
	/// gives 180.
	/// </summary>
	public override int getAvgStatA()
	{
		float result = (getHp() + getAttack() + getDefense()) / 3f;

		return System.Convert.ToInt32(Math.Floor(result));
	}

	/// <summary>
	/// Returns the table's _maxAdventurerValue, as getSumStatB also does.
	/// </summary>
	public override int getAvgStatB()
	{
		DesignMonster data = getDesignData();

		int result = 0;
		result = data._maxAdventurerValue;

		return result;
	}

	/// <summary>
	/// Integer sum of the three final stats, each already including union adjustments.
	/// </summary>
	public override int getSumStatA()
	{
		return getHp() + getAttack() + getDefense();
	}

	public override int getSumStatB()
	{
		DesignMonster data = getDesignData();
		
		int result = 0;
		result = data._maxAdventurerValue;
		
		return result;
	}

	public override string getName()
	{
		DesignMonster data = getDesignData();
		return TableManager.String(data._name);
	}

	/// <summary>
	/// Table size times _sizeRatio in decimal, truncated toward zero by the int cast.
	/// </summary>
	public override int getSize()
	{
		DesignMonster data = getDesignData();
		return (int)((decimal)data._monsterSize * _sizeRatio);
	}

	/// <summary>
	/// Picks a condition value from the row's _day array. int.Parse throws if a config value is not
	/// an integer. With term type 1 the index is whole days since first met; with type 2 it is
	/// weeks. Either count is taken modulo 14, and any other term type uses index 0. Example: 20
	/// days gives index 6.
	/// </summary>
	public static int GetMonsterCondition(int conditionId, System.DateTime firstmetTime)
	{
		DesignMonsterCondition data = TableManager.Instance.GetMonsterCondition(conditionId);

		int termtype = int.Parse(TableManager.GameConfig("MONSTER_CONDITIONTERM"));
		int changeDay = int.Parse(TableManager.GameConfig("MONSTER_CONDITIONCHANGEDAY"));
		int changeTime = int.Parse(TableManager.GameConfig("MONSTER_CONDITIONCHANGETIME"));

		int dayIndex = 0;
		if(termtype == 1)
		{
			// Only the current time is shifted nine hours from UTC; firstmetTime is truncated as
			// stored.
			System.DateTime sve = System.DateTime.UtcNow.AddHours(9);

			// Truncating both times at changeTime makes the day count step at that hour, not at
			// midnight.
			System.DateTime now = Util.gettimeoftruncate(sve, changeTime);
			System.DateTime first = Util.gettimeoftruncate(firstmetTime, changeTime);
			int days = (now - first).Days;
			dayIndex = days % 14;
		}
		else if(termtype == 2)
		{
			// 요일전환
			int now = Util.getweekofyear(changeTime, changeDay);
			int first = Util.getweekofyear(firstmetTime, changeTime, changeDay);
			int week = now - first;
			dayIndex = week % 14;
		}

		return data._day[dayIndex];
	}

	/// <summary>
	/// Uses the raw condition value, with no dungeon or relation modifiers and no clamping.
	/// </summary>
	public DesignMonsterConditionPenalty GetDesignMonsterConditionPenalty()
	{
		int condition = GetMonsterCondition(_conditionId, _firstmetTime);
		return TableManager.Instance.GetMonsterConditionPenalty(condition);
	}
	
	/// <summary>
	/// Condition penalty for a dungeon run. Example: a base condition of 3, matching the dungeon
	/// attribute, gives 4; relation values of +2 give 6, which is clamped to 5.
	/// </summary>
	public DesignMonsterConditionPenalty GetDesignMonsterConditionPenalty( Dungeon dungeon )
	{
		// 던전속성 보너스 체크	-------------------------------------------------
		DesignDungeon	designDungeon = dungeon.GetDesignDungeon();
		DesignMonster 	designMonster = getDesignData();
		int 			conditionIndex = Monster.GetMonsterCondition(_conditionId, _firstmetTime);
		// An attribute equal to the dungeon's raises the condition by one.
		if ( designDungeon._attribute == designMonster._attribute )
		{
			// +보너스
			conditionIndex++;
		}
		
		// 상성속성 체크-----------------------------------------------------------
		DesignAttribute designAttribute = TableManager.Instance.GetAttribute(designDungeon._attribute);
		// A monster whose attribute is the dungeon attribute's _winAttribute loses one; both
		// adjustments can apply at once.
		if(designAttribute._winAttribute == designMonster._attribute)
		{
			// db속성이 상성속성이다.
			conditionIndex--;
		}
		
		//2016_01_29 지시사항 반영
		//관계도 조정치 추가
		//설정된 던젼 출전 몬스터와 던전에 전투에 임하는 본인 몬스터들간의 관계도 체크
		System.Collections.Generic.List<long> dungeonEntryMon = new System.Collections.Generic.List<long>();
		// The candidates are the dungeon's three entry slots.
		dungeonEntryMon.Add(dungeon._monSlot1);
		dungeonEntryMon.Add(dungeon._monSlot2);
		dungeonEntryMon.Add(dungeon._monSlot3);
		
		int monsterRelationCondition = 0;	//던젼 출전 몬스터 리스트	
		foreach( var itemMonster in dungeonEntryMon )
		{
			//나와 상대가 같은 경우 해당 아이템 처리 하지 않고 넘어가도 됨
			if( itemMonster == this._idx)
			{
				// Skips this monster itself so it does not count a relation with itself.
				continue ; 
			}
			//idx로 몬스터 조회
			Monster MonsterData = Global.Instance.GetInventory().GetMonsterData( itemMonster );
			//없으면 넘어가도 됨
			if( MonsterData == null )
			{
				// Slot ids not found in the inventory contribute nothing.
				continue ;
			}
			//조회한 몬스터를 인자로 하여 CheckMonsterRelationCondition 확인
			int rel = CheckMonsterRelationCondition( MonsterData._designId );
			DesignMonsterConditionFeedback itemCondition = TableManager.Instance.GetMonsterConditionFeedback( rel );
			
			// 관계도 조정치 
			monsterRelationCondition += itemCondition._value;
		}
		
		// +관계도값
		conditionIndex += monsterRelationCondition;
		
		// 범위
		conditionIndex = System.Math.Max(1, conditionIndex);
		conditionIndex = System.Math.Min(5, conditionIndex);
		
		return TableManager.Instance.GetMonsterConditionPenalty( conditionIndex );
	}
	
	// 구조변경 - 던전 스쿼드
	public DesignMonsterConditionPenalty GetDesignMonsterConditionPenalty( Dungeon dungeon, System.Collections.Generic.List<long> monList )
	{
		// 던전속성 보너스 체크	-------------------------------------------------
		DesignDungeon	designDungeon = dungeon.GetDesignDungeon();
		DesignMonster 	designMonster = getDesignData();
		int 			conditionIndex = Monster.GetMonsterCondition(_conditionId, _firstmetTime);
		if ( designDungeon._attribute == designMonster._attribute )
		{
			// +보너스
			conditionIndex++;
		}
		
		// 상성속성 체크-----------------------------------------------------------
		DesignAttribute designAttribute = TableManager.Instance.GetAttribute(designDungeon._attribute);
		if(designAttribute._winAttribute == designMonster._attribute)
		{
			// db속성이 상성속성이다.
			conditionIndex--;
		}
		
		//2016_01_29 지시사항 반영
		//관계도 조정치 추가
		//설정된 던젼 출전 몬스터와 던전에 전투에 임하는 본인 몬스터들간의 관계도 체크
		//그 리스트에서 idx값으로 해당 몬스터를 찾아, 전투스쿼드편성에 덧셈
		int monsterRelationCondition = 0;	//던젼 출전 몬스터 리스트	
		foreach( var itemMonster in monList )
		{
			//나와 상대가 같은 경우 해당 아이템 처리 하지 않고 넘어가도 됨
			if( itemMonster == this._idx)
			{
				continue ; 
			}
			//idx로 몬스터 조회
			Monster MonsterData = Global.Instance.GetInventory().GetMonsterData( itemMonster );
			//없으면 넘어가도 됨
			if( MonsterData == null )
			{
				continue ;
			}
			//조회한 몬스터를 인자로 하여 CheckMonsterRelationCondition 확인
			int rel = CheckMonsterRelationCondition( MonsterData._designId );
			DesignMonsterConditionFeedback itemCondition = TableManager.Instance.GetMonsterConditionFeedback( rel );
			
			// 관계도 조정치 
			monsterRelationCondition += itemCondition._value;
		}
		
		// +관계도값
		conditionIndex += monsterRelationCondition;
		
		// 범위
		conditionIndex = System.Math.Max(1, conditionIndex);
		conditionIndex = System.Math.Min(5, conditionIndex);
		
		return TableManager.Instance.GetMonsterConditionPenalty( conditionIndex );		
	}
	
	/// <summary>
	/// Returns the image of the feedback row chosen by the relation score with the given design id.
	/// </summary>
	public string CheckMonsterRelationConditionToArrow( int monsterId )
	{
		//condition으로 treatmentdescription 접근
		int type = 0;	
		type = CheckMonsterRelationCondition( monsterId );
		DesignMonsterConditionFeedback data = TableManager.Instance.GetMonsterConditionFeedback( type );
		return data._image;
	}
	
	/// <summary>
	/// Compares this monster's like and dislike entries against the other monster's design row.
	/// Each entry key selects a field: 1 attribute, 2 grade, 3 size, 4 type, 5 nature, 6 camp, 7
	/// index. Each match adds one point, and other keys are ignored. The result is likes minus
	/// dislikes and can be negative. Example: likes matching attribute and grade and a dislike
	/// matching camp give 1.
	/// </summary>
	public int CheckMonsterRelationCondition(int monsterID)
	{
		int condition = 0;	//호감
		int like = 0; 		//호감도 포인트
		int dislike =0; 	//비호감도 포인트
		
		DesignMonster monsterData = getDesignData();
		// The other monster's row is looked up by design id and used without a null check.
		DesignMonster monsterData2 = TableManager.Instance.GetMonster( monsterID );
		foreach( System.Collections.Generic.KeyValuePair<int, int> item in monsterData._likeList )
		{
			switch( item.Key )
			{
			case 1:
				//속성체크
				if( item.Value == monsterData2._attribute )
				{
					// 속성이 호감에 해당될경우
					like = like + 1;
				}
				break;
			case 2:
				//등급체크
				if( item.Value == monsterData2._grade )
				{
					// 등급이 호감에 해당될경우
					like = like + 1;
				}
				break;
			case 3:
				//크기체크
				if( item.Value == monsterData2._size )
				{
					// 크기가 호감에 해당될경우
					like = like + 1;
				}
				break;
			case 4:
				//타입체크
				if( item.Value == monsterData2._type )
				{
					// 타입이 호감에 해당될경우
					like = like + 1;
				}
				break;
			case 5:
				//성격체크
				if( item.Value == monsterData2._nature )
				{
					// 성격이 호감에 해당될경우
					like = like + 1;
				}
				break;
			case 6:
				//진영체크
				if( item.Value == monsterData2._camp )
				{
					// 진영이 호감에 해당될경우
					like = like + 1;
				}
				break;
			case 7:
				//종족체크
				if( item.Value == monsterData2._index )
				{
					// 종족이 호감에 해당될경우
					like = like + 1;
				}
				break;
			default:
				break;
			}
		}
		foreach( System.Collections.Generic.KeyValuePair<int, int> item in monsterData._dislikeList )
		{
			switch( item.Key )
			{
			case 1:
				//속성체크
				if( item.Value == monsterData2._attribute )
				{
					// 속성이 비호감에 해당될경우
					dislike = dislike + 1;
				}
				break;
			case 2:
				//등급체크
				if( item.Value == monsterData2._grade )
				{
					// 등급이 비호감에 해당될경우
					dislike = dislike + 1;
				}
				break;
			case 3:
				//크기체크
				if( item.Value == monsterData2._size )
				{
					// 크기가 비호감에 해당될경우
					dislike = dislike + 1;
				}
				break;
			case 4:
				//타입체크
				if( item.Value == monsterData2._type )
				{
					// 타입이 비호감에 해당될경우
					dislike = dislike + 1;
				}
				break;
			case 5:
				//성격체크
				if( item.Value == monsterData2._nature )
				{
					// 성격이 비호감에 해당될경우
					dislike = dislike + 1;
				}
				break;
			case 6:
				//진영체크
				if( item.Value == monsterData2._camp )
				{
					// 진영이 비호감에 해당될경우
					dislike = dislike + 1;
				}
				break;
			case 7:
				//종족체크
				if( item.Value == monsterData2._index )
				{
					// 종족이 비호감에 해당될경우
					dislike = dislike + 1;
				}
				break;
			default:
				break;
			}
		}
		
		int result = like - dislike;
		
		condition = result;
		
		return condition;
	}

	/// <summary>
	/// Prefers _unionDataList when it is set. Otherwise it applies global union values only if the
	/// owner inventory holds this _idx, and failing both it returns value unchanged.
	/// </summary>
	public int CalcUnionValue(int value, DesignUnionLevel.FunctionType functionType, int condition = 0)
	{
		if(_unionDataList != null )
		{
			return UnionManager.CalcUnionValue(_unionDataList, value, functionType, condition);
		}
		else if (Global.Instance.GetInventory().GetMonsterDataOnlyOwner(_idx) != null )
		{
			return UnionManager.CalcUnionValue(value, functionType, condition);
		}
		return value;
	}

	public static System.Collections.Generic.List<DesignSkillFunction> GetSkill(Monster monster, DesignSkill.eSkill type, int condition)
	{
		return GetSkillByObject(monster, type, condition);
	}

	/// <summary>
	/// Builds a throwaway Monster with every enchant level at 0, so slots 1 to 5 read skill level
	/// 1.
	/// </summary>
	public static System.Collections.Generic.List<DesignSkillFunction> GetSkill(int monId, DesignSkill.eSkill type, int condition)
	{
		return GetSkillByObject(new Monster()
		                        {
									_designId = monId,
									_enchantLevel = 0,
									_skill1EnchantLevel = 0,
									_skill2EnchantLevel = 0,
									_skill3EnchantLevel = 0,
									_skill4EnchantLevel = 0,
									_skill5EnchantLevel = 0,
						 			}, 
		                        type, condition);
	}

	/// <summary>
	/// Returns a new list, empty when the design row is missing. For slots 1 to 6, then for each
	/// companion skill at level 1, at most the first function matching the type is added. A
	/// function with _condition 0 matches any condition; a positive one must equal the condition
	/// argument, and every caller here passes 0.
	/// </summary>
	public static System.Collections.Generic.List<DesignSkillFunction> GetSkillByObject(Monster monster, DesignSkill.eSkill type, int condition)
	{
		System.Collections.Generic.List<DesignSkillFunction> result = new System.Collections.Generic.List<DesignSkillFunction>();
		
		DesignMonster data = monster.getDesignData();
		
		if(data == null)
			return result;
		
		DesignSkill skill = null;
		
		// 해당 몬스터의 스킬 6개.
		for(int i = 1; i <= 6; ++i)
		{
			skill = monster.getDesignSkill(i);
			if(skill == null)
				continue;
			
			foreach(var function in skill._functionList)
			{
				if((int)type != function._type)
					continue;
				if(0 < function._condition && condition != function._condition)
					continue;
				
				result.Add(function);
				
				// 1개까지만 존재하므로 바로 빠져나옴.
				break;
			}
		}
		
		// 동료스킬
		for(int i = 0; i < monster._additionSkillList.Count; ++i)
		{
			int skillId = monster._additionSkillList[i];

			skill = TableManager.Instance.GetLevel1Skill(skillId);
			
			if(skill == null)
				continue;
			
			foreach(var function in skill._functionList)
			{
				if((int)type != function._type)
					continue;
				if(0 < function._condition && condition != function._condition)
					continue;
				
				result.Add(function);
				
				// 1개까지만 존재하므로 바로 빠져나옴.
				break;
			}
		}
		
		return result;
	}

	/// <summary>
	/// Copies only the listed fields; _isCondition, _isBlind, _hp and _unionDataList are left at
	/// their defaults, and the design cache is refilled lazily.
	/// </summary>
	public Monster Copy()
	{
		Monster copyData = new Monster(){
			_idx = _idx, 
			_designId = _designId, 
			_enchantLevel = _enchantLevel,
			_conditionId = _conditionId,
			_firstmetTime = _firstmetTime,
			_firstmetTimeDouble = _firstmetTimeDouble,
			_count = _count,
			_skill1EnchantLevel = _skill1EnchantLevel,
			_skill2EnchantLevel = _skill2EnchantLevel,
			_skill3EnchantLevel = _skill3EnchantLevel,
			_skill4EnchantLevel = _skill4EnchantLevel,
			_skill5EnchantLevel = _skill5EnchantLevel
		};
		
		return copyData;
	}

	/// <summary>
	/// Returns null when no next enchant row exists. Otherwise it returns a copy whose enchant
	/// level is raised by one but capped at the table maximum, so the original is left unchanged.
	/// </summary>
	public Monster getNextEnchantMonster()
	{
		if(isNextEnchant() == false)
			return null;

		Monster data = Copy();
		
		data._enchantLevel = (byte)System.Math.Min(TableManager.Instance.GetDesignMonsterMaxEnchant(_designId), data._enchantLevel + 1);
		
		return data;
	}

	/// <summary>
	/// True only for a positive design id that has an enchant row at the current level plus one.
	/// </summary>
	public override bool isNextEnchant()
	{
		if(_designId < 1)
			return false;
		
		DesignMonsterEnchant data = TableManager.Instance.GetMonsterEnchant(_designId, _enchantLevel + 1);
		
		if(data == null)
			return false;
		
		return true;
	}

	/// <summary>
	/// A monster contributes no item enchant value, so this returns zero.
	/// </summary>
	public override decimal getItemEnchantTotalValue()
	{
		decimal returnValue = 0.0m;
		return returnValue;
	}

	/// <summary>
	/// Returns zero for every skill type.
	/// </summary>
	public override decimal getItemSkillTotalValue(DesignSkill.eSkill skillType)
	{
		decimal returnValue = 0.0m;
		return returnValue;
	}

	/// <summary>
	/// Returns null for every world.
	/// </summary>
	public override DesignHonorVestiture GetHonorVestiture(DesignOtherWorld.WorldID world)
	{
		return null;
	}
}
