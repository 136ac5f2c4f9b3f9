/*
 * Data-only record of a character's design values: base stats, per-level growth ints, attack
 * settings, ten numbered skill fields with a separate skill list, flags, and sprite and Spine
 * asset fields. Ten getGrow methods each expose one _grow field as a double, so callers read
 * growth through them rather than from the raw ints. The class holds no state beyond its fields
 * and does no lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacter
{
	public string			_atlas;
	public int			_attack;
	public int			_attack_m;
	public int			_attackDistance;
	public float			_attackSpeed;
	public int			_attackType;
	public int			_baseSkill;
	public int			_body;
	public int			_characterSize;
	public int			_criticalChance;
	public int			_criticalDamage;
	public int			_defense;
	public float			_effectSize;
	public int			_excavate;
	public byte			_fightType;
	public string			_folder;
	/// <summary>
	/// The _grow fields below are raw table ints; read them through the matching getGrow method to
	/// get the per-level value.
	/// </summary>
	public int			_growAttack;
	public int			_growAttack_m;
	public int			_growDefense;
	public int			_growExcavate;
	public int			_growHp;
	public int			_growLucky;
	public int			_growMobility;
	public int			_growProduce;
	public int			_growSearch;
	public int			_growTransport;
	public int			_hair;
	public byte			_honorVestitureType;
	public int			_hp;
	public string			_image;
	public int			_index;
	public bool			_isAlbum;
	public bool			_isLord;
	public int			_job;
	public int			_lucky;
	public int			_mobility;
	public int			_moveSpeed;
	public int			_name;
	public int			_order;
	public int			_produce;
	public int			_promotionType;
	public int			_search;
	public int			_skill1;
	public int			_skill10;
	public int			_skill2;
	public int			_skill3;
	public int			_skill4;
	public int			_skill5;
	public int			_skill6;
	public int			_skill7;
	public int			_skill8;
	public int			_skill9;
	/// <summary>
	/// Created empty with the object; this class does not fill it from _skill1 to _skill10.
	/// </summary>
	public List<int>			_skillList = new List<int>();
	public string			_spineData;
	public string			_spineFolder;
	public int			_transport;
	public int			_weapon;

	// Growth per level; the table keeps it in hundredths (250 is 2.5 a level).
	public double getGrowHp()
	{
		// Dividing by 100.0, not 100, makes this floating-point division; integer division would
		// drop the fraction, turning 250 into 2.
		return _growHp / 100.0;
	}

	public double getGrowAttack()
	{
		// The same scaling applies here, and a negative stored value gives a negative growth.
		return _growAttack / 100.0;
	}

	public double getGrowAttack_m()
	{
		return _growAttack_m / 100.0;
	}

	public double getGrowDefense()
	{
		return _growDefense / 100.0;
	}

	public double getGrowMobility()
	{
		return _growMobility / 100.0;
	}

	public double getGrowLucky()
	{
		return _growLucky / 100.0;
	}

	public double getGrowSearch()
	{
		return _growSearch / 100.0;
	}

	public double getGrowProduce()
	{
		return _growProduce / 100.0;
	}

	public double getGrowExcavate()
	{
		return _growExcavate / 100.0;
	}

	public double getGrowTransport()
	{
		return _growTransport / 100.0;
	}
}
