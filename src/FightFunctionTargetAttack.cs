/**
 * FightFunctionTargetAttack.cs
 * </summary>
 */

using UnityEngine;

/**
 * <summary>
 * ターゲットのみ攻撃
 * battleObj
 * 	_value[0]: 攻撃力
 * </summary>
 */
public class FightFunctionTargetAttack : BaseFightFunction
{
	public FightFunctionTargetAttack() : base()
	{
	}
	
	/** <summary>
	 * 初期化
	 * </summary>
	 */
	public override bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
	{
		return base.init(baseSkill, battleObj, designFightFunction);
	}
	
	/** <summary>
	 * アクション
	 * </summary>
	 */
	public override bool action(decimal time)
	{
		base.action(time);
		if (_format == null)
		{
			return false;
		}
		// One critical roll is shared by every target and flagged on the format through _value2.
		bool isCritical = Battle.isCritical(time, this._battleObj);
		if (isCritical)	{ this._format._value2 = 1;	}
		for (int i = 0; i < this._targetList.Count; i++)
		{
			BattleObject target = this._targetList[i];
			// Value 0 is in units of 1/10000, so 12000 passes 1.2. The target count is passed as
			// well.
			int damage = Battle.getDamage(this._battleObj, target, isCritical, this._baseSkill, this.getDesignFightFunction(), (decimal)_designFightFunction._valueList[0]/10000.0m, this._targetList.Count);
			target.changeHp(-damage, time);
			target.increaseHitCount();
			// Each target is stored as a copy carrying the damage it took, recorded after its HP
			// changed.
			this._format._objectList.Add(BattleObject.Copy(target, damage));
		}
		// The acting object is snapshotted after all hits are applied.
		this._format._actionObject = BattleObject.Copy(this._battleObj);
		return true;
	}
}
