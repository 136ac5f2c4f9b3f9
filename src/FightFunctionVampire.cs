/**
 * FightFunctionVampire.cs
 * </summary>
 */

using UnityEngine;
using System.Collections.Generic;

/**
 * <summary>
 * ヴァンパイア
 * battleObj
 * 	_value[0]: 吸収倍率
 * 	_value[1]: 攻撃力
 * 	_value[2]: 攻撃数
 * </summary>
 */
public class FightFunctionVampire : BaseFightFunction
{
	public FightFunctionVampire() : base()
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
		
		// Absorb is in units of 1/10000. Power and attack count are clamped to at least 0.
		int absorb = (int)_designFightFunction._valueList[0];
		int power = System.Math.Max(0, (int)_designFightFunction._valueList[1]);
		int attackMax = System.Math.Max(0, (int)_designFightFunction._valueList[2]);
		decimal sumHealValue = 0;
		
		bool isCritical = Battle.isCritical(time, this._battleObj);
		if (isCritical)	{ this._format._value2 = 1;	}
		// Heal-reduction debuffs on the attacker are summed and clamped to 0–10000.
		decimal decreaseHeal = 0m;
		foreach (decimal buf in this._battleObj._data.getDeBuffList(FightFunctionDeBuff.eType.decrease_heal))
		{
			decreaseHeal += buf;	// 計算誤差回避
		}
		decreaseHeal = System.Math.Min(10000.0m, decreaseHeal);
		decreaseHeal = System.Math.Max(0.0m, decreaseHeal);
		// Heal-increase buffs are summed without a clamp.
		decimal plusHeal = 0m;
		foreach (decimal buf in this._battleObj._data.getBuffList(FightFunctionBuff.eType.increase_heal))
		{
			plusHeal += buf;	// 計算誤差回避
		}
		for (int i = 0; i < this._targetList.Count; i++)
		{
			// 攻撃
			BattleObject target = this._targetList[i];
			int damage = Battle.getDamage(this._battleObj, target, isCritical, this._baseSkill, this.getDesignFightFunction(), power/10000.0m, this._targetList.Count);
			target.changeHp(-damage, time);
			target.increaseHitCount();
			this._format._objectList.Add(BattleObject.Copy(target, damage));
			
			// ダメージに対して吸収
			decimal h = damage * absorb / 10000.0m;

			if (decreaseHeal > 0)
			{
				h -= (h * decreaseHeal / 10000.0m);	// 減算
			}
			
			if (plusHeal > 0)
			{
				h = h * plusHeal / 10000.0m;	// 増加
			}

			sumHealValue += h;
		}
		
		// The total heal over all targets is rounded up, so 180.4 becomes 181, and stored in
		// _value3.
		this._format._value3 = (int)System.Math.Ceiling(sumHealValue);

		// 回復処理
		this._battleObj.changeHp(this._format._value3, time);
		this._format._actionObject = BattleObject.Copy(this._battleObj);
		// The healed actor snapshot is also listed among the affected objects, as the same
		// instance held in _actionObject.
		this._format._objectList.Add(this._format._actionObject);
		
		// 攻撃数が複数なら、HPの低い味方にも回復処理
		if (attackMax > 1)
		{
			List<BattleObject> playerList = new List<BattleObject>();
			// Candidates are living objects on the actor's side, excluding the actor's own slot.
			foreach (BattleObject battleObj in this._battleObj._player._battleObjectList)
			{
				if (battleObj.isDeath(time) == false  &&  battleObj._slot != _battleObj._slot)
				{
					playerList.Add(battleObj);
				}
			}
			if (playerList.Count > 0)
			{
				// After ordering by BattleObjectSort.SortBySlotHpAsc, the first attackMax - 1
				// allies each get the same _value3 heal, so attackMax 3 heals up to two allies.
				// Each is recorded with a negated amount.
				BattleObjectSort.SortBySlotHpAsc(playerList);
				for (int i = 0; i < (attackMax - 1)  &&  i < playerList.Count; i++)
				{						
					BattleObject targetObj = playerList[i];
					targetObj.changeHp(this._format._value3, time);
					this._format._objectList.Add(BattleObject.Copy(targetObj, -this._format._value3));
				}
			}
		}

		return true;
	}
}
