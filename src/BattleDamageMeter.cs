/*
 * Builds per-slot meter totals for both sides of a battle from its recorded action list, then
 * works out the maxima the meters are scaled against. InitData runs only once. It creates an empty
 * BattleDamageMeterData for each slot, then replays every action. Attack and heal go to the acting
 * object and damage goes to each hit target, in two parallel tallies, one with overkill included
 * and one without. CalcMaxValue must come after InitData, because before that it leaves the max
 * fields untouched. GetData then looks up a slot's totals by side and slot, where player 1 counts
 * as the user.
 */
using System.Collections.Generic;

public class BattleDamageMeter
{
	/// <summary>
	/// Largest single total (attack, damage or heal) on each side including overkill. It is never
	/// below 1 once CalcMaxValue has run, and both sides share one value except in three battle
	/// types.
	/// </summary>
	public int _userMaxValue;
	public int _enemyMaxValue;

	/// <summary>
	/// Same maxima, built from the totals that exclude overkill.
	/// </summary>
	public int _userMaxValueNotOver;
	public int _enemyMaxValueNotOver;

	/// <summary>
	/// Set by the first InitData call, and later calls return at once. Until it is set, every adder
	/// and CalcMaxValue does nothing, and GetData returns null.
	/// </summary>
	private bool _init;
	/// <summary>
	/// Keyed by _slot, so Dictionary.Add throws if two objects on one side share a slot.
	/// </summary>
	private Dictionary<int, BattleDamageMeterData> _userList = new Dictionary<int, BattleDamageMeterData>();
	private Dictionary<int, BattleDamageMeterData> _enemyList = new Dictionary<int, BattleDamageMeterData>();

	public Battle.BattleType _battleType;

	public void InitData(Battle.BattleType battleType, List<BattleObject> initPlayer1ObjectList, List<BattleObject> initPlayer2ObjectList, List<BattleActionFormat> actionFormatList)
	{
		if (_init) return;
		_init = true;

		BattleDamageMeterData data = null;
		BattleObject battleObject = null;
		BattleActionFormat battleActionFormat = null;

		_battleType = battleType;

		// Null entries are skipped, so those slots get no meter and later updates for them are
		// dropped by GetData.
		for(int index = 0; index < initPlayer1ObjectList.Count; index++){
			battleObject = initPlayer1ObjectList[index];
			if (battleObject == null) continue;

			data = new BattleDamageMeterData();
			
			_userList.Add(battleObject._slot, data);
		}

		for(int index = 0; index < initPlayer2ObjectList.Count; index++){
			battleObject = initPlayer2ObjectList[index];
			if (battleObject == null) continue;
			
			data = new BattleDamageMeterData();
			
			_enemyList.Add(battleObject._slot, data);
		}

		for(int index = 0; index < actionFormatList.Count; index++){
			battleActionFormat = actionFormatList[index];
			if (battleActionFormat == null) continue;

			// 動きだけでるもの
			BattleActionFormat.ACTION_TYPE_1 action = (BattleActionFormat.ACTION_TYPE_1)battleActionFormat._type1;
			// Actions of these three types carry no HP change for the meter, so they are skipped
			// entirely.
			if (action == BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_MOVE || 
				action == BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_SIZE || 
				action == BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_NONE) continue;

			int attack = 0;
			int heal = 0;

			int attackNotOver = 0;
			int healNotOver = 0;

			for(int index2 = 0; index2 < battleActionFormat._objectList.Count; index2++){
				battleObject = battleActionFormat._objectList[index2];

				// A positive change on the side opposite the actor counts as damage to that
				// target, recorded at once. It is also added to the actor's running attack:
				// hitting two enemies for 300 and 200 gives them damage 300 and 200 and the actor
				// attack 500.
				if (battleObject._changeHpAmountOver > 0 && battleObject._isPlayer1 != battleActionFormat._actionObject._isPlayer1){
					int data1 = System.Math.Abs(battleObject._changeHpAmountOver);
					Damage(battleObject._isPlayer1, battleObject._slot, data1);
					attack += data1;
				}
				else if (battleObject._changeHpAmountOver < 0 && battleObject._isPlayer1 == battleActionFormat._actionObject._isPlayer1){
					int data2 = System.Math.Abs(battleObject._changeHpAmountOver);
					heal+= data2;
				}

				// オーバーキルしていない値
				if (battleObject._changeHpAmountNotOver > 0 && battleObject._isPlayer1 != battleActionFormat._actionObject._isPlayer1){
					int data3 = System.Math.Abs(battleObject._changeHpAmountNotOver);
					DamageNotOver(battleObject._isPlayer1, battleObject._slot, data3);
					attackNotOver += data3;
				}
				else if (battleObject._changeHpAmountNotOver < 0 && battleObject._isPlayer1 == battleActionFormat._actionObject._isPlayer1){
					int data4 = System.Math.Abs(battleObject._changeHpAmountNotOver);
					healNotOver+= data4;
				}
			}

			// 攻撃側
			Attack(battleActionFormat._actionObject._isPlayer1, battleActionFormat._actionObject._slot, attack);
			Heal(battleActionFormat._actionObject._isPlayer1, battleActionFormat._actionObject._slot, heal);

			// オーバーキルしていない値
			AttackNotOver(battleActionFormat._actionObject._isPlayer1, battleActionFormat._actionObject._slot, attackNotOver);
			HealNotOver(battleActionFormat._actionObject._isPlayer1, battleActionFormat._actionObject._slot, healNotOver);
		}
	}

	public void CalcMaxValue()
	{
		CalcMaxValueOver();
		CalcMaxValueNotOver();
	}
	/// <summary>
	/// メインで使うオーバーキルした値の最大値を計算する
	/// </summary>
	private void CalcMaxValueOver()
	{
		// Per side, the maximum runs over every slot's attack, damage and heal. If that comes to
		// zero, for example when no slot has any totals, the result is raised to 1.
		if (!_init) return;

		// ユーザーの最大値
		_userMaxValue = 0;
		foreach(BattleDamageMeterData data in _userList.Values){
			if (_userMaxValue <= data._attack){ _userMaxValue = data._attack; }
			if (_userMaxValue <= data._damage){ _userMaxValue = data._damage; }
			if (_userMaxValue <= data._heal) { _userMaxValue = data._heal; }
		}
		// もし0なら1にする
		if (_userMaxValue == 0) {_userMaxValue = 1;}
		
		// おナカーの最大値
		_enemyMaxValue = 0;
		foreach(BattleDamageMeterData data in _enemyList.Values){
			if (_enemyMaxValue <= data._attack){ _enemyMaxValue = data._attack; }
			if (_enemyMaxValue <= data._damage){ _enemyMaxValue = data._damage; }
			if (_enemyMaxValue <= data._heal) { _enemyMaxValue = data._heal; }
		}
		// もし0なら1にする
		if (_enemyMaxValue == 0) { _enemyMaxValue = 1;}

		// クラウトロン
		if (_battleType != Battle.BattleType.Battle_BossMonster_Klaudteron &&
			_battleType != Battle.BattleType.Battle_BossMonster_Ashwood &&
			_battleType != Battle.BattleType.Battle_DimensionCube)
		{
			// Outside the three listed battle types, both sides end with the larger maximum: user
			// 500 and enemy 1200 make both 1200.
			_userMaxValue = System.Math.Max(_userMaxValue, _enemyMaxValue);
			_enemyMaxValue = System.Math.Max(_userMaxValue, _enemyMaxValue);
		}
	}
	/// <summary>
	/// オーバーキルしていない値の最大値を計算する
	/// </summary>
	private void CalcMaxValueNotOver()
	{
		// Mirrors CalcMaxValueOver, using the totals that exclude overkill.
		if (!_init) return;
		
		// ユーザーの最大値
		_userMaxValueNotOver = 0;
		foreach(BattleDamageMeterData data in _userList.Values){
			if (_userMaxValueNotOver <= data._attackNotOver){ _userMaxValueNotOver = data._attackNotOver; }
			if (_userMaxValueNotOver <= data._damageNotOver){ _userMaxValueNotOver = data._damageNotOver; }
			if (_userMaxValueNotOver <= data._healNotOver) { _userMaxValueNotOver = data._healNotOver; }
		}
		// もし0なら1にする
		if (_userMaxValueNotOver == 0) {_userMaxValueNotOver = 1;}
		
		// おナカーの最大値
		_enemyMaxValueNotOver = 0;
		foreach(BattleDamageMeterData data in _enemyList.Values){
			if (_enemyMaxValueNotOver <= data._attackNotOver){ _enemyMaxValueNotOver = data._attackNotOver; }
			if (_enemyMaxValueNotOver <= data._damageNotOver){ _enemyMaxValueNotOver = data._damageNotOver; }
			if (_enemyMaxValueNotOver <= data._healNotOver) { _enemyMaxValueNotOver = data._healNotOver; }
		}
		// もし0なら1にする
		if (_enemyMaxValueNotOver == 0) { _enemyMaxValueNotOver = 1;}
		
		// クラウトロン
		if (_battleType != Battle.BattleType.Battle_BossMonster_Klaudteron &&
			_battleType != Battle.BattleType.Battle_BossMonster_Ashwood &&
			_battleType != Battle.BattleType.Battle_DimensionCube)
		{
			_userMaxValueNotOver = System.Math.Max(_userMaxValueNotOver, _enemyMaxValueNotOver);
			_enemyMaxValueNotOver = System.Math.Max(_userMaxValueNotOver, _enemyMaxValueNotOver);
		}
	}
	
	/// <summary>
	/// Returns null before InitData has run or for a slot with no entry. isUser true reads the
	/// player-1 table.
	/// </summary>
	public BattleDamageMeterData GetData(bool isUser, int slot)
	{
		if (!_init) return null;

		BattleDamageMeterData data = null;

		if (isUser == true){
			_userList.TryGetValue(slot, out data);
		}else{
			_enemyList.TryGetValue(slot, out data);
		}

		return data;
	}

	/// <summary>
	/// Adds value to the slot's attack total. Zero values, unknown slots and calls made before
	/// InitData are ignored, and the other five adders follow the same pattern.
	/// </summary>
	public void Attack(bool isUser, int slot, int value)
	{
		if (!_init) return;
		if (value == 0) return;

		BattleDamageMeterData data = GetData(isUser, slot);

		if (data == null) return;

		data._attack += value;
	}

	public void Damage(bool isUser, int slot, int value)
	{
		if (!_init) return;
		if (value == 0) return;
		
		BattleDamageMeterData data = GetData(isUser, slot);
		
		if (data == null) return;
		
		data._damage += value;
	}

	public void Heal(bool isUser, int slot, int value)
	{
		if (!_init) return;
		if (value == 0) return;
		
		BattleDamageMeterData data = GetData(isUser, slot);
		
		if (data == null) return;
		
		data._heal += value;
	}

	// オーバーキルしていない値
	public void AttackNotOver(bool isUser, int slot, int value)
	{
		if (!_init) return;
		if (value == 0) return;
		
		BattleDamageMeterData data = GetData(isUser, slot);
		
		if (data == null) return;
		
		data._attackNotOver += value;
	}
	
	public void DamageNotOver(bool isUser, int slot, int value)
	{
		if (!_init) return;
		if (value == 0) return;
		
		BattleDamageMeterData data = GetData(isUser, slot);
		
		if (data == null) return;
		
		data._damageNotOver += value;
	}
	
	public void HealNotOver(bool isUser, int slot, int value)
	{
		if (!_init) return;
		if (value == 0) return;
		
		BattleDamageMeterData data = GetData(isUser, slot);
		
		if (data == null) return;
		
		data._healNotOver += value;
	}
}
