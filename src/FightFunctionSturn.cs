/**
 * FightFunctionSturn.cs
 * </summary>
 */

using UnityEngine;

/**
 * <summary>
 * スタン
 * battleObj
 * 	_value[0]: 移動距離
 * 	_value[1]: ノックバック無効
 * 	_value[2]: スタン値
 * 	_value[3]: 今回の攻撃力
 * </summary>
 */
public class FightFunctionSturn : BaseFightFunction
{
	public FightFunctionSturn() : base()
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
		// The base call runs first. If _format is still null after it, the action reports false
		// and changes nothing.
		base.action(time);
		if (_format == null)
		{
			return false;
		}
		// Distance is rounded up to a whole number, so 2.3 becomes 3. Power is in units of
		// 1/10000, so 15000 becomes a 1.5 multiplier when passed below.
		int move = (int)System.Math.Ceiling((double)_designFightFunction._valueList[0]);
		decimal knockBack = (decimal)_designFightFunction._valueList[1];
		decimal value = (decimal)_designFightFunction._valueList[2];
		decimal power = (decimal)_designFightFunction._valueList[3];
		
		// Knockback is applied to the acting object itself, not to the targets, and before any
		// damage is dealt.
		this._battleObj.addKnockBack(move, knockBack, false);
		// One critical roll covers all targets, and _value2 set to 1 marks it on the format.
		bool isCritical = Battle.isCritical(time, this._battleObj);
		if (isCritical)	{ this._format._value2 = 1;	}
		for (int i = 0; i < this._targetList.Count; i++)
		{
			BattleObject target = this._targetList[i];
			int damage = Battle.getDamage(this._battleObj, target, isCritical, this._baseSkill, this.getDesignFightFunction(), power/10000.0m, this._targetList.Count);
			decimal sturnTimer = value;
			decimal ignoreSturn = 0m;
			// Sums every ignore_sturn buff on the target's action buffs.
			foreach (decimal buf in target._data.getBuffList(FightFunctionBuff.eType.ignore_sturn, target._actionBuffList))
			{
				ignoreSturn += buf;	// 計算誤差回避
			}
			decimal decreaseSturn = 0m;
			foreach (decimal buf in target._data.getBuffList(FightFunctionBuff.eType.decrease_sturn, target._actionBuffList))
			{
				decreaseSturn += buf;	// 計算誤差回避
			}
			// A dodge flag that matches the attacker's attack type (physical or not) counts as
			// full immunity.
			if (_battleObj._data.getAttackType() == PlayerData.eAtackType.physics  &&  target._isDodge 
				|| _battleObj._data.getAttackType() != PlayerData.eAtackType.physics  &&  target._isDodge_m)
			{ ignoreSturn = 1.0m; }
			// 無効化が1つでも有ったら全削除（足せちゃうんで）
			if (ignoreSturn > 0.0m)
			{
				decreaseSturn = 0m;
				sturnTimer = 0m;
			}
			else if (decreaseSturn > 0.0m) // 軽減効果はMin100%
			{
				// Reduction is capped at 10000, which is 100%. For example, a 2.0 stun with a 2500
				// reduction becomes 2.0 - 0.5 = 1.5, and the result never drops below 0.
				decreaseSturn = System.Math.Min(10000.0m, decreaseSturn); // 100%は最大
				sturnTimer -= (value * (decreaseSturn / 10000.0m));
				sturnTimer = System.Math.Max(0.0m, sturnTimer);	// 怖いので念の為
			}
			// Damage lands even when the stun is cancelled, and in that case a stun time of 0 is
			// added.
			target.changeHp(-damage, time);
			target.addSturnTime(sturnTimer);
			target.increaseHitCount();
			this._format._objectList.Add(BattleObject.Copy(target, damage));
		}
		// The actor snapshot is taken after the loop, so it reflects the knockback applied above.
		this._format._actionObject = BattleObject.Copy(this._battleObj);
		return true;
	}
}
