/*
 * Runs a fixed-step fight between two BattlePlayer sides and records each event into _listData as
 * BattleActionFormat entries. Initialize links both players to this battle, snapshots their
 * starting objects and fixes a random seed. Start then loads the defence tuning values into shared
 * statics, runs Play, calls CalcBattleReward and hands the snapshots and the log to the damage
 * meter. Play advances _time by 0.1 per tick up to 90. On each tick it resets per-tick flags,
 * checks for an end, and then runs the attack, move, damage-over-time, extra-effect and jump/buff
 * phases in that order. The static damage helpers (getDamage, CheckProtection, CalcDamage and the
 * balance terms) read those statics and draw from the seed table through getBattleRand, so
 * loadConfigValue must have run before they are used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class Battle
{
	/// <summary>
	/// Selects the end rules in isBattleEnd and the item-skill bonuses in CalcDamage, and is passed
	/// to each player's initialize, so it must be set before Initialize.
	/// </summary>
	public BattleType _battleType;
    /// <summary>
    /// Current simulation time in seconds. Play resets it to 0 and steps it by _timeTerm. Action
    /// records and random draws are keyed on it.
    /// </summary>
    public decimal _time;
    /// <summary>
    /// When true, Start hands the damage meter the player-2 snapshots as its first side and the
    /// player-1 snapshots as its second.
    /// </summary>
    public bool _order;

	[NonSerialized]
	public int _refCount	= 0;

	/// <summary>
	/// The values are explicit, so the numbering jumps from 17 to 101 for the two boss kinds.
	/// Battle_Size has no explicit value and so follows the last member as 103.
	/// </summary>
	public enum BattleType
	{
		Battle_None 							= 0,
		Battle_PVP								= 1,
		Battle_Occupy_Essence					= 2,
		NOT_USE_Battle_BossMonster				= 3,
		Battle_PVP_FriendShip					= 4,
		Battle_PVP_TEST							= 5,
		Battle_Other_TEST						= 6,
		Battle_Catch_Monster					= 7,
		Battle_Occupy_Dungeon					= 8,
		Battle_Open_Region						= 9,
		Battle_DungeonEventAttacked				= 10,
		Battle_Expedition						= 11,
		Battle_DimensionTower					= 12,
		Battle_DimensionCube					= 13,
		Battle_CoercionCancelOccupyDungeon		= 14,
		Battle_Other_Open_Region				= 15,
		Battle_Other_Fortress					= 16,
		Battle_Other_Fortress_Boss				= 17,
		Battle_BossMonster_Klaudteron			= 101,
		Battle_BossMonster_Ashwood				= 102,
		Battle_Size
	}

	/// <summary>
	/// Log of the whole fight, appended in the order events happen within each tick. Most entries
	/// store the result of BattleObject.Copy rather than the live object.
	/// </summary>
	public List<BattleActionFormat>	_listData 		= new List<BattleActionFormat>();
	/// <summary>
	/// Offset into the fight random table, where -1 means unset. getStartFightRandomSeed only
	/// replaces a negative value, so a seed assigned before Initialize is kept.
	/// </summary>
	public int						_startFightRandomSeed = -1;
	public BattlePlayer				_player1 		= new BattlePlayer();
	public BattlePlayer				_player2 		= new BattlePlayer();

	/// <summary>
	/// Start-of-fight copies of each side's objects, filled by Initialize. They are handed to the
	/// damage meter after Play has changed the live objects.
	/// </summary>
	public List<BattleObject>		_initPlayer1ObjectList 	= new List<BattleObject>();
	public List<BattleObject>		_initPlayer2ObjectList 	= new List<BattleObject>();
	public BattleDamageMeter		_battleDamageMeter 		= new BattleDamageMeter();

	public static int	_posXMax = 1260;
	public static int	_posXMin = 21;
	/// <summary>
	/// With these defaults a fight lasts at most 900 ticks. Decimal adds 0.1 exactly, so _time
	/// reaches 90.0 after 900 steps and isBattleEnd's &gt;= check ends the fight there.
	/// </summary>
	public static decimal	_timeLimit = (decimal)90.0;
	public static decimal	_timeTerm = (decimal)0.1;

	// defence
	private static decimal _defenceMin;
	/// <summary>
	/// These tuning values are zero until loadConfigValue runs. They are static, so every Battle
	/// shares them and each Start overwrites them for all instances.
	/// </summary>
	private static decimal _defenceMax;
	private static decimal _defenceDefaultMin;
	private static decimal _defenceDefaultMax;
	private static decimal _enchantDefenceBalance;
	private static decimal _enchantDefenceGapBalance;
	private static decimal _enchantDefenceMin;
	private static decimal _enchantDefenceMax;
	private static decimal _levelBalance;
	private static decimal _elapseLevelBalance;
	private static decimal _defenceLevelMin;
	private static decimal _defenceLevelMax;
	private static decimal _rangeBalnace;
	private static decimal _curveBalance;
	// defence enchant
	private static decimal _defenceItemEnchantBalance;
	private static decimal _defenceItemEnchantGapBalance;
	private static decimal _defenceItemEnchantMin;
	private static decimal _defenceItemEnchantMax;
	// defence item attribute
	private static decimal _defenceItemAttributeBalance;
	private static decimal _defenceItemAttributeGapBalance;
	private static decimal _defenceItemAttributeMin;
	private static decimal _defenceItemAttributeMax;
	// defence honor
	private static decimal _defenceHonorbalance;
	private static decimal _defenceHonorGapBalance;
	private static decimal _defenceHonorMin;
	private static decimal _defenceHonorMax;

	/// <summary>
	/// Prepares both sides and returns false, skipping all later steps, as soon as either player's
	/// initialize fails. The player-2 arguments default to 0 or empty, and param1 and param2 go
	/// unchanged to both players.
	/// </summary>
	public virtual bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint,
		int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0, long param2 = 0)
	{
		// Player 1 is initialized first and receives _player2 as its enemy while that object has
		// not yet been initialized itself.
		if(!_player1.initialize(_battleType, 1, player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, _player2, param1, param2))
			return false;
		if(!_player2.initialize(_battleType, 2, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint, _player1, param1, param2))
			return false;
		
		// These back references let static helpers such as getDamage reach this battle's time,
		// seed and log through obj._player._battle.
		_player1._battle = this;
		_player2._battle = this;

		// Each snapshot is a BattleObject.Copy with the original's addition skills appended to it,
		// taken before any tick runs.
		foreach(BattleObject obj in _player1._battleObjectList)
		{
			BattleObject copyObj = BattleObject.Copy(obj);
			copyObj._additionSkillList.AddRange(obj._additionSkillList);
			_initPlayer1ObjectList.Add(copyObj);
		}
		foreach(BattleObject obj in _player2._battleObjectList)
		{
			BattleObject copyObj = BattleObject.Copy(obj);
			copyObj._additionSkillList.AddRange(obj._additionSkillList);
			_initPlayer2ObjectList.Add(copyObj);
		}
		
		// Done last, so a seed is only drawn once both players initialized.
		getStartFightRandomSeed(ref _startFightRandomSeed);

		return true;
	}

	/// <summary>
	/// Runs the whole fight synchronously and expects Initialize to have succeeded. If Play returns
	/// false, the reward and meter steps are skipped.
	/// </summary>
	public virtual bool Start()
	{
		// Must precede Play because every damage calculation reads the static tuning values set
		// here.
		loadConfigValue();
		if(!Play())
			return false;
		
		// Runs after Play, when isBattleEnd has already set both sides' _win values.
		CalcBattleReward();
		// The actions' sides are flipped under _order (BattleObject.Copy), so the meter's sides are too.
		_battleDamageMeter.InitData(_battleType, _order ? _initPlayer2ObjectList : _initPlayer1ObjectList, _order ? _initPlayer1ObjectList : _initPlayer2ObjectList, _listData);
		
		return true;
	}

	/// <summary>
	/// The base version only asks player 1 to compute honor points for this battle type; a subclass
	/// can override it.
	/// </summary>
	public virtual void CalcBattleReward()
	{
		_player1.getHonorPoint(_battleType);
	}

	/// <summary>
	/// Main loop. Each phase visits objects interleaved by slot: player 1 slot 0, player 2 slot 0,
	/// player 1 slot 1, and so on. An HP change made by one object is therefore already visible to
	/// the next. The loop leaves through isBattleEnd, which reports an end whenever _time has
	/// reached _timeLimit.
	/// </summary>
	private bool Play()
	{
		// Sized by the longer list, so the shorter side yields null for missing slots and every
		// phase skips those.
		int loopMax = System.Math.Max(_player1._battleObjectList.Count, _player2._battleObjectList.Count);
		
		_time = (decimal)0.0;
		while(_time <= _timeLimit)
		{
			// Clears the previous tick's dodge and hit flags, the action buff list and the
			// per-skill protection record before any phase reads them.
			initRefData(_player1);
			initRefData(_player2);
			
			// Checked before the phases run, so an end seen here reflects the state left by the
			// previous tick.
			if(isBattleEnd())
			{
				for(byte i = 0 ; i < loopMax ; ++i)
				{
					BattleObject obj = null;
					for(byte j = 0 ; j < 2 ; ++j)
					{
						if(j == 0
						&& i < _player1._battleObjectList.Count)
							obj = _player1._battleObjectList[i];
						else if(j == 1
						&& i < _player2._battleObjectList.Count)
							obj = _player2._battleObjectList[i];
						else
							obj = null;
						
						if(obj == null) continue;
						
						// Only living objects that are still walking get a closing stop record
						// (type1 1, type2 2), so the log does not end with an open move.
						// _moveEndTime is set to match.
						if(obj._prevMoveType != BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_GO) continue;
						
						if(obj.isDeath(_time)) continue;
						
						obj._moveEndTime = _time;
						BattleActionFormat format = new BattleActionFormat();
						format._time = _time;
						format._type1 = 1;
						format._type2 = 2;
						format._actionObject = BattleObject.Copy(obj);
						_listData.Add(format);
					}
				}

				break;
			}
			
			// Attack
			for(byte i = 0 ; i < loopMax ; ++i)
			{
				BattleObject obj = null;
				for(byte j = 0 ; j < 2 ; ++j)
				{
					if(j == 0
					&& i < _player1._battleObjectList.Count)
						obj = _player1._battleObjectList[i];
					else if(j == 1
					&& i < _player2._battleObjectList.Count)
						obj = _player2._battleObjectList[i];
					else
						obj = null;
					
					if(obj == null) continue;
					
					// Dead, stunned, knocked-back or pulled objects neither cast nor attack this
					// tick, but their delays still fall in the jump/buff phase.
					if(obj.isDeath(_time)) continue;
					if(obj.isSturn()) continue;
					if(obj.isKnockBack()) continue;
					if(obj.isPull()) continue;
					
					// skill format
					if(!setSkillFormat(obj, _time))
					{
						// attack format
						setAttackFormat(obj, _time);
					}
				}
			}
			
			// Move
			for(byte i = 0 ; i < loopMax ; ++i)
			{
				// The move phase runs after attacks. isMove stops an object while an enemy is in
				// range or one of its skills is ready.
				BattleObject obj = null;
				for(byte j = 0 ; j < 2 ; ++j)
				{
					if(j == 0
					&& i < _player1._battleObjectList.Count)
						obj = _player1._battleObjectList[i];
					else if(j == 1
					&& i < _player2._battleObjectList.Count)
						obj = _player2._battleObjectList[i];
					else
						obj = null;
					
					if(obj == null) continue;
					
					if(obj.isDeath(_time)) continue;
					
					setMoveFormat(obj, _time);
				}
			}
			
			// Dot damage
			for(byte i = 0 ; i < loopMax ; ++i)
			{
				BattleObject obj = null;
				for(byte j = 0 ; j < 2 ; ++j)
				{
					if(j == 0
					&& i < _player1._battleObjectList.Count)
						obj = _player1._battleObjectList[i];
					else if(j == 1
					&& i < _player2._battleObjectList.Count)
						obj = _player2._battleObjectList[i];
					else
						obj = null;
					
					if(obj == null) continue;
					
					if(obj.isDeath(_time)) continue;
					
					// For each living object, damage over time is applied before heal over time.
					obj.checkDotDamage(this);
					obj.checkDotHeal(this);
				}
			}

			// Makes five full passes of checkEtcAttack over living objects in the interleaved
			// order. Each pass sees the HP and state left by the passes before it, and an object
			// that dies in one pass is skipped in the next.
			var ETC_ACTIVE_TYPE_LOOP_COUNT = 5;
			for(byte k = 0; k < ETC_ACTIVE_TYPE_LOOP_COUNT; ++k)
			{
				for(byte i = 0 ; i < loopMax ; ++i)
				{
					BattleObject obj = null;
					for(byte j = 0 ; j < 2 ; ++j)
					{
						if(j == 0
						&& i < _player1._battleObjectList.Count)
							obj = _player1._battleObjectList[i];
						else if(j == 1
						&& i < _player2._battleObjectList.Count)
							obj = _player2._battleObjectList[i];
						else
							obj = null;

						if(obj == null) continue;
						
						if(obj.isDeath(_time)) continue;
						
						obj.checkEtcAttack();
					}
				}
			}
			
			// Jump
			// and Buff
			for(byte i = 0 ; i < loopMax ; ++i)
			{
				BattleObject obj = null;
				for(byte j = 0 ; j < 2 ; ++j)
				{
					if(j == 0
					&& i < _player1._battleObjectList.Count)
						obj = _player1._battleObjectList[i];
					else if(j == 1
					&& i < _player2._battleObjectList.Count)
						obj = _player2._battleObjectList[i];
					else
						obj = null;
					
					if(obj == null) continue;
					
					// This phase has no death check, so pending stuns, pulls, knockbacks and buff
					// starts or ends are still processed and logged for dead objects.
					setJumpFormat(obj, _time);
					
					setBuffFormat(obj, _time);
					
					// Delays fall by one tick's length here, after this tick's attacks and skills
					// have set new delays.
					obj.decreaseDelay(_timeTerm);
				}
			}

			_time += _timeTerm;
		}
		
		return true;
	}
	
	/// <summary>
	/// Sets both _win fields and returns true when the fight is over. The side with more HP, or the
	/// one still standing, gets 1, the other side gets 2, and a draw gives both 0.
	/// </summary>
	private bool isBattleEnd()
	{
		decimal player1HpSum = _player1.getTotalHp();
		decimal player2HpSum = _player2.getTotalHp();
		
		if(_time >= _timeLimit)
		{
			// At time-out in PVP, equal summed HP is a draw.
			if(_battleType == BattleType.Battle_PVP
			&& player1HpSum == player2HpSum)
			{
				_player1._win = 0;
				_player2._win = 0;
			}
			else
			{
				// In the two fortress kinds, player 1 loses at time-out whenever any player-2 HP
				// remains, whatever the HP totals.
				if(_battleType == BattleType.Battle_Other_Fortress
				|| _battleType == BattleType.Battle_Other_Fortress_Boss)
				{
					if(player2HpSum > 0)
					{
						_player1._win = 2;
						_player2._win = 1;
						return true;
					}
				}

				// The else branch sends any remaining tie to player 2: 1200 against 1200 outside
				// PVP sets player 1 to 2 and player 2 to 1.
				if(player1HpSum > player2HpSum)
				{
					_player1._win = 1;
					_player2._win = 2;
				}
				else
				{
					_player1._win = 2;
					_player2._win = 1;
				}
			}
			return true;
		}
		else
		{
			// Before time-out, a fortress kind ends with a player-1 win as soon as player 2 has no
			// HP. This holds even if player 1 is also at 0, because this check comes before the
			// draw check.
			if(_battleType == BattleType.Battle_Other_Fortress
			|| _battleType == BattleType.Battle_Other_Fortress_Boss)
			{
				if(0 >= player2HpSum)
				{
					_player1._win = 1;
					_player2._win = 2;
					return true;
				}
			}

			// Otherwise both sides at 0 or below is a draw, one side at 0 loses, and the fight
			// continues while both sides have HP.
			if(0 >= player1HpSum
			&& 0 >= player2HpSum)
			{
				_player1._win = 0;
				_player2._win = 0;
				return true;
			}
			else if(0 >= player2HpSum)
			{
				_player1._win = 1;
				_player2._win = 2;
				return true;
			}
			else if(0 >= player1HpSum)
			{
				_player2._win = 1;
				_player1._win = 2;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Per-tick reset; null players and null entries are skipped. Clearing
	/// _checkProtectionCountList here limits CheckProtection's per-skill absorption to a single
	/// tick.
	/// </summary>
	private void initRefData(BattlePlayer player)
	{
		if(player == null) return;
		
		foreach(BattleObject obj in player._battleObjectList)
		{
			if(obj == null) continue;
			obj._isDodge = false;
			obj._isDodge_m = false;
			obj._isHitOnTime = false;

			obj._actionBuffList.Clear();
			obj._checkProtectionCountList.Clear();
		}
	}

	/// <summary>
	/// Tries skills from the last in the list to the first and stops at the first one that is ready
	/// for the checkAttack trigger and whose action succeeds. At most one skill fires per object
	/// per tick, and later entries take priority. Returns false when none fires, so Play falls back
	/// to a normal attack.
	/// </summary>
	private bool setSkillFormat(BattleObject obj, decimal time)
	{
		for(int i = obj._battleSkillList.Count;i > 0;--i)
		{
			BaseBattleSkill skill = obj._battleSkillList[i-1];
			if(skill.isSkill(BaseBattleSkill.eSkillActiveType.checkAttack, time)
			&& skill.action(time))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Normal attack. Only the first enemy, in list order, that is inside attack range is hit, and
	/// one record (type1 2, type2 1) is logged only when a hit happened. Returns false when
	/// isAttack is false or no enemy is in range.
	/// </summary>
	private bool setAttackFormat(BattleObject obj, decimal time)
	{
		if(obj.isAttack())
		{
			BattleActionFormat format = new BattleActionFormat();
			format._time = obj._player._battle._time;
			format._actionObject = obj;
			format._type1 = 2;
			format._type2 = 1;
			
			List<BattleObject> hitObjList = obj._player._enemyPlayer._battleObjectList;
			for(int i = 0 ; i < hitObjList.Count; ++i)
			{
				BattleObject hitObj = hitObjList[i];
				if(obj.isAttackBoundary(hitObj, time, false))
				{
					bool isCritical = false;
					// The crit roll uses the attacker's table draw for this tick. The magic
					// variation in getDamage reads the same draw, so the two are linked for a
					// given hit.
					isCritical = Battle.isCritical(time, obj);
					if(isCritical)
						format._value2 = 1;
					
					// A plain attack uses full attack, no skill, no fight function and one target.
					// getDamage may append a reflection record, which then precedes this attack's
					// record in the log.
					int extraDamage = getDamage(obj, hitObj, isCritical, null, null, (decimal)1.0, 1);
					// HP drops immediately, so objects acting later in the same phase see the new
					// value.
					hitObj.changeHp(-extraDamage, time);
					format._objectList.Add(BattleObject.Copy(hitObj, extraDamage));
					
					// Restarts the attack delay from the current attack speed value.
					obj._attackDelay = (decimal)obj._data.getAttackSpeed();
					obj.increaseAttackCount();
					hitObj.increaseHitCount();
					// Counts consecutive hits on the same enemy slot: hitting slots 2, 2 and 3
					// leaves the count at 1, 2 and then 1.
					if(hitObj._slot == obj._prevAttackEnemy)
						++obj._prevAttackEnemyCount;
					else
					{
						obj._prevAttackEnemy = hitObj._slot;
						obj._prevAttackEnemyCount = 1;
					}
					
					break;
				}
			}
			
			// 공격을 했다.
			if(format._objectList.Count > 0)
			{
				// The record's acting object becomes a copy taken after the delay and counters
				// were updated.
				format._actionObject = BattleObject.Copy(obj);
				obj._player._battle._listData.Add(format);
				return true;
			}
			// 공격을 실패했다.
		}
		
		return false;
	}
	
	/// <summary>
	/// Logs move-state changes only. isMove fills _type2 with 1 (go) or 2 (stop). A repeat of the
	/// previous state is ignored, and a change to go only updates state and start time. Only a
	/// change to stop is written to the log.
	/// </summary>
	private bool setMoveFormat(BattleObject obj, decimal time)
	{
		BattleActionFormat format = new BattleActionFormat();
		// move type check
		if(isMove(format, obj, time))
		{
			if((int)obj._prevMoveType == format._type2) return false;	// same this frame type

			// The start and end times bound each walking span; Play's closing records also set the
			// end time.
			if(format._type2 == 1)	obj._moveStartTime = time;
			if(format._type2 == 2)	obj._moveEndTime = time;
			
			obj._prevMoveType = (BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2)format._type2;
			if(format._type2 != 2) return false;						// go, failed

			format._actionObject = BattleObject.Copy(obj);
			_listData.Add(format);
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Applies crowd control queued during the tick. If a pull is queued, it is handled and any
	/// queued knockback is skipped for this tick.
	/// </summary>
	private void setJumpFormat(BattleObject obj, decimal time)
	{
		// sturn calc
		if(obj._remainSturnTime > (decimal)0.0)
		{
			// Stuns do not stack: 0.5 s left and 1.2 s queued gives 1.2 s, while 0.3 s queued
			// keeps 0.5 s.
			obj._sturnTime = System.Math.Max(obj._sturnTime, obj._remainSturnTime);
			obj._remainSturnTime = (decimal)0.0;
		}
		
			// pull
		if(0 < obj._remainPullTime)
		{
			// A pull takes precedence over knockback. When a pull with nonzero distance is
			// applied, the queued knockback distance and time are cleared along with the pull's
			// own queue.
			obj._pullTime = obj._remainPullTime;
			if(0 != obj._pullDistance)
			{
				// jumpPosition's return value replaces the requested distance and is what the
				// record reports in _value1.
				obj._pullDistance = obj.jumpPosition(obj._pullDistance);
				BattleActionFormat format = new BattleActionFormat();
				format._time = _time;
				format._type1 = 1;
				format._type2 = 3;
				// Remaining time is stored in hundredths, so 0.35 s becomes 35. _value3 is 1 when
				// _isKnockBackOwner is set.
				format._value1 = obj._pullDistance;format._value2 = (int)(obj._remainPullTime*100);format._value3 = obj._isKnockBackOwner ? 1 : 0;
				obj._knockBackDistance = 0;obj._remainKnockBackTime = 0;obj._pullDistance = 0;obj._remainPullTime = 0;
				format._actionObject = BattleObject.Copy(obj);
				_listData.Add(format);
			}
		}
		else
		{
			// knockback
			if(0 < obj._remainKnockBackTime)
			{
				// Unlike stuns, knockback time adds up: 0.2 s left plus 0.3 s queued gives 0.5 s.
				// The queued time is only cleared when a knockback distance is also applied.
				obj._knockBackTime += obj._remainKnockBackTime;
			}
			if(0 < obj._knockBackDistance)
			{
				// Knockback passes the negated distance, the opposite sign to the pull above.
				obj._knockBackDistance = obj.jumpPosition(-obj._knockBackDistance);
				BattleActionFormat format = new BattleActionFormat();
				format._time = _time;
				format._type1 = 1;
				format._type2 = 3;
				format._value1 = obj._knockBackDistance;format._value2 = (int)(obj._remainKnockBackTime*100);format._value3 = obj._isKnockBackOwner ? 1 : 0;
				obj._knockBackDistance = 0;obj._remainKnockBackTime = 0;obj._pullDistance = 0;obj._remainPullTime = 0;
				format._actionObject = BattleObject.Copy(obj);
				_listData.Add(format);
			}
		}
	}

	/// <summary>
	/// Start records for a tick are always written before its end records.
	/// </summary>
	private void setBuffFormat(BattleObject obj, decimal time)
	{
		setBuffStartFormat(obj, time);
		setBuffEndFormat(obj, time);
	}

	/// <summary>
	/// Moves each reserved buff and debuff into the active lists and logs a start record for each,
	/// using type1 3 with type2 1 for buffs and type2 3 for debuffs. The loops walk a copy of each
	/// reserve dictionary because entries are removed inside them; removing from the dictionary
	/// being enumerated would throw.
	/// </summary>
	private void setBuffStartFormat(BattleObject obj, decimal time)
	{
		// speed change check
		decimal prevSpeed = (decimal)obj._data.getAttackSpeed();

		// buff reserve put
		foreach(KeyValuePair<FightFunctionBuff.eType, List<FightFunctionBuff.Data>> kValue in new Dictionary<FightFunctionBuff.eType, List<FightFunctionBuff.Data>>(obj._data._reserveBuffList))
		{
			List<FightFunctionBuff.Data> activeList = null;
			if(obj._data._buffList.ContainsKey(kValue.Key))
			{
				obj._data._buffList.TryGetValue(kValue.Key, out activeList);
			}
			else
			{
				activeList = new List<FightFunctionBuff.Data>();
				obj._data._buffList.Add(kValue.Key, activeList);
			}
			List<FightFunctionBuff.Data> dataList = kValue.Value;
			for(int i = 0;i < dataList.Count;++i)
			{
				FightFunctionBuff.Data data = dataList[i];
				activeList.Add(data);
				
				int extraHp = 0;
				if(data._type == FightFunctionBuff.eType.increase_hp_mul)
				{
					// HP-multiplier buffs change max HP, so current HP is rescaled to keep its
					// ratio, capped at full. Example: 500 of 1000 HP with a new max of 1200 gives
					// a ratio of 0.5, so extraHp = ceil(600 - 500) = 100, applied as a heal and
					// reported with the record.
					decimal hpRatio = System.Math.Min((decimal)1.0, ((decimal)obj._curHp/(decimal)obj._maxHp));
					obj._maxHp = obj._data.getBattleHp();
					extraHp = (int)System.Math.Ceiling(hpRatio*(decimal)obj._maxHp-(decimal)obj._curHp);
					obj.changeHp(extraHp, obj._player._battle._time, true);
				}
				BattleActionFormat format = new BattleActionFormat();
				format._time = _time;
				// Start records name the buff's owner as the actor and the buffed object, carrying
				// its HP change, as the target.
				format._type1 = 3;
				format._type2 = 1;
				format._value1 = data._skillId;
				// Buff values are logged as integers in 1/10000 units, truncated, so 0.15 becomes
				// 1500.
				format._value2 = (int)(data._value1*10000);
				format._value3 = (int)(data._value2*10000);
				format._value4 = data._skillLevel;
				format._value5 = data._fightFunctionId;
				format._actionObject = BattleObject.Copy(data._owner);
				format._objectList.Add(BattleObject.Copy(obj, extraHp));
				_listData.Add(format);
			}
			
			// A type is removed from the reserve only after all its entries have been moved.
			obj._data._reserveBuffList.Remove(kValue.Key);
		}
		// buff reserve put
		foreach(KeyValuePair<FightFunctionDeBuff.eType, List<FightFunctionDeBuff.Data>> kValue in new Dictionary<FightFunctionDeBuff.eType, List<FightFunctionDeBuff.Data>>(obj._data._reserveDeBuffList))
		{
			List<FightFunctionDeBuff.Data> activeList = null;
			if(obj._data._deBuffList.ContainsKey(kValue.Key))
			{
				obj._data._deBuffList.TryGetValue(kValue.Key, out activeList);
			}
			else
			{
				activeList = new List<FightFunctionDeBuff.Data>();
				obj._data._deBuffList.Add(kValue.Key, activeList);
			}
			List<FightFunctionDeBuff.Data> dataList = kValue.Value;
			for(int i = 0;i < dataList.Count;++i)
			{
				FightFunctionDeBuff.Data data = dataList[i];
				activeList.Add(data);
				
				int extraHp = 0;
				if(data._type == FightFunctionDeBuff.eType.decrease_hp_mul)
				{
					// decrease_hp_mul gets the same rescale, so a lower max HP gives a negative
					// extraHp. Example: 600 of 1200 with a new max of 1000 gives ceil(500 - 600) =
					// -100.
					decimal hpRatio = System.Math.Min((decimal)1.0, ((decimal)obj._curHp/(decimal)obj._maxHp));
					obj._maxHp = obj._data.getBattleHp();
					extraHp = (int)System.Math.Ceiling(hpRatio*(decimal)obj._maxHp-(decimal)obj._curHp);
					obj.changeHp(extraHp, obj._player._battle._time, true);
				}
				BattleActionFormat format = new BattleActionFormat();
				format._time = _time;
				format._type1 = 3;
				format._type2 = 3;
				format._value1 = data._skillId;
				format._value2 = (int)(data._value1*10000);
				format._value3 = (int)(data._value2*10000);
				format._value4 = data._skillLevel;
				format._value5 = data._fightFunctionId;
				format._actionObject = BattleObject.Copy(data._owner);
				format._objectList.Add(BattleObject.Copy(obj, extraHp));
				_listData.Add(format);
			}
			
			obj._data._reserveDeBuffList.Remove(kValue.Key);
		}

		// speed change
		decimal curSpeed = (decimal)obj._data.getAttackSpeed();
		// Only a drop in the attack speed value rescales pending delays. A previous value of 1.0
		// and a current one of 0.8 give a rate of 0.8, so a 0.5 s attack delay becomes 0.4 s.
		// Skills whose design delay is above zero keep their delay, and a rise in the value leaves
		// all delays unchanged.
		if(prevSpeed-curSpeed > (decimal)0.0)
		{
			decimal changeRate = curSpeed/prevSpeed;
			obj._attackDelay *= changeRate;
			foreach(BaseBattleSkill skill in obj._battleSkillList)
			{
				if((decimal)skill.getDesignSkill()._delay <= (decimal)0.0)
					skill._delayAmount *= changeRate;
			}
		}
	}

	/// <summary>
	/// Logs each entry returned by getBuffEndList (type2 2) and getDeBuffEndList (type2 4). For
	/// HP-multiplier types it rescales HP against the recomputed max, as a start does.
	/// </summary>
	private void setBuffEndFormat(BattleObject obj, decimal time)
	{
		// buff end
		List<FightFunctionBuff.Data> buffEndList = obj._data.getBuffEndList();
		for(int i = 0;i < buffEndList.Count;++i)
		{
			FightFunctionBuff.Data data = buffEndList[i];
			int extraHp = 0;
			if(data._type == FightFunctionBuff.eType.increase_hp_mul)
			{
				decimal hpRatio = System.Math.Min((decimal)1.0, ((decimal)obj._curHp/(decimal)obj._maxHp));
				obj._maxHp = obj._data.getBattleHp();
				extraHp = (int)System.Math.Ceiling(hpRatio*(decimal)obj._maxHp-(decimal)obj._curHp);
				obj.changeHp(extraHp, obj._player._battle._time, true);
			}
			BattleActionFormat format = new BattleActionFormat();
			format._time = _time;
			format._type1 = 3;
			format._type2 = 2;
			format._value1 = data._skillId;
			format._value2 = (int)(data._value1*10000);
			format._value3 = (int)(data._value2*10000);
			format._value4 = data._skillLevel;
			format._value5 = data._fightFunctionId;
			format._actionObject = BattleObject.Copy(data._owner);
			format._objectList.Add(BattleObject.Copy(obj, extraHp));
			_listData.Add(format);
		}
		// buff end
		List<FightFunctionDeBuff.Data> deBuffEndList = obj._data.getDeBuffEndList();
		for(int i = 0;i < deBuffEndList.Count;++i)
		{
			FightFunctionDeBuff.Data data = deBuffEndList[i];
			int extraHp = 0;
			if(data._type == FightFunctionDeBuff.eType.decrease_hp_mul)
			{
				decimal hpRatio = System.Math.Min((decimal)1.0, ((decimal)obj._curHp/(decimal)obj._maxHp));
				obj._maxHp = obj._data.getBattleHp();
				extraHp = (int)System.Math.Ceiling(hpRatio*(decimal)obj._maxHp-(decimal)obj._curHp);
				obj.changeHp(extraHp, obj._player._battle._time, true);
			}
			BattleActionFormat format = new BattleActionFormat();
			format._time = _time;
			format._type1 = 3;
			format._type2 = 4;
			format._value1 = data._skillId;
			format._value2 = (int)(data._value1*10000);
			format._value3 = (int)(data._value2*10000);
			format._value4 = data._skillLevel;
			format._value5 = data._fightFunctionId;
			format._actionObject = BattleObject.Copy(data._owner);
			format._objectList.Add(BattleObject.Copy(obj, extraHp));
			_listData.Add(format);
		}
	}

	/// <summary>
	/// Chooses the move state in format._type2 (1 go, 2 stop) and returns true when one was chosen;
	/// false leaves the state unchanged. _isMoveInvalid makes crowd control produce a single stop
	/// on its first tick. Later ticks under the same crowd control return false, and the flag
	/// clears on the first tick without it.
	/// </summary>
	private bool isMove(BattleActionFormat format, BattleObject obj, decimal time)
	{
		format._type1 = 1;
		
		if(!obj._isMoveInvalid)
		{
			if(obj.isSturn() || obj.isKnockBack() || obj.isPull())
			{
				obj._isMoveInvalid = true;
				format._type2 = 2;
				return 0 != format._type2;
			}
		}
		
		// Dead objects always report stop; with setMoveFormat's same-state check, this logs at
		// most one stop at death.
		if(obj._curHp <= 0)
		{
			format._type2 = 2;				// death, stop
			return 0 != format._type2;
		}
		
		if(obj.isSturn() || obj.isKnockBack() || obj.isPull())
			return false;
		
		obj._isMoveInvalid = false;
		
		if(obj.isMove())
		{
			// Enemies are scanned in list order and the first match decides. An enemy for which
			// isMoveEnemyBoundary holds sets the local isMove flag, which here means stop. An
			// enemy already in attack range, or any ready skill, also means stop. With an empty
			// enemy list nothing is checked and the object moves.
			List<BattleObject> enemyObjList = obj._player._enemyPlayer._battleObjectList;
			bool isMove = false;
			for(int i = 0 ; i < enemyObjList.Count; ++i)
			{
				BattleObject enemyObj = enemyObjList[i];
				if(obj.isMoveEnemyBoundary(enemyObj, time))
				{
					isMove = true;
					break;
				}
				
				// attack auto stop
				if(obj.isAttackBoundary(enemyObj, time, true))
				{
					format._type2 = 2;				// success, stop
					return 0 != format._type2;
				}

				for(int j = obj._battleSkillList.Count;j > 0;--j)
				{
					BaseBattleSkill skill = obj._battleSkillList[j-1];
					if(skill.isSkill(BaseBattleSkill.eSkillActiveType.checkAttack, time))
					{
						format._type2 = 2;				// success, move stop
						return 0 != format._type2;
					}
				}
			}
			
			// Only when nothing stopped the object does it advance by one tick's movement.
			if(!isMove)
			{
				obj.movePosition(_timeTerm);
				format._type2 = 1;			// move
			}
			else
				format._type2 = 2;			// stop
		}
		
		return 0 != format._type2;
	}

	// extra function
	public BattlePlayer getPlayer1()
	{
		return _player1;
	}

	public BattlePlayer getPlayer2()
	{
		return _player2;
	}

	// Util function
	public static int getBattleRand(bool isPlayer1, decimal time = (decimal)0.0, byte slot=0, int startRandom=0)
	{
		// Reads the shared fight random table at index ceil(time*10) plus the seed, with player-2
		// objects using slot+5. Example: time 1.25, seed 400 and player 2 slot 1 give index 413
		// and slot argument 6. The same object at the same tick always gets the same value.
		int startIdx = (int)System.Math.Ceiling(time*(decimal)10.0) + startRandom;
		return TableManager.Instance.GetFightRandomSeed(startIdx, (byte)(slot+(true == isPlayer1 ? 0 : 5)));
	}

	public static decimal getBattleLevelDefense(int hitObjLevel, int attackObjLevel)
	{
		decimal result = (decimal)0.0;
		// This level term is added to the target's defence fraction. With the defaults 5 and 0.02,
		// attacker level 30 against target level 20 gives (6-4)*0.02 = 0.04, well inside the ±0.6
		// clamp.
		result = ((decimal)attackObjLevel/_levelBalance - (decimal)hitObjLevel/_levelBalance)*_elapseLevelBalance;
		result = System.Math.Max(result, _defenceLevelMin);
		result = System.Math.Min(result, _defenceLevelMax);
		return result;
	}

	public static decimal getBattleEnchantLevelDefense(int hitObjEnchantLevel, int attackObjEnchantLevel)
	{
		decimal result = (decimal)0.0;
		// With the default balance of -1 the sign flips, so the result is (hitEnchant -
		// attackEnchant)*0.05. Target enchant 5 against attacker enchant 2 gives 0.15, the default
		// maximum.
		result = ((decimal)attackObjEnchantLevel/_enchantDefenceBalance - (decimal)hitObjEnchantLevel/_enchantDefenceBalance)*_enchantDefenceGapBalance;
		result = System.Math.Max(result, _enchantDefenceMin);
		result = System.Math.Min(result, _enchantDefenceMax);
		return result;
	}

	public static decimal getBattleDefaultDefense(decimal defenseStat)
	{
		decimal result = (decimal)0.0;
		// Curve stat/(stat + range - stat^curve). With the defaults 2500 and 1.05, a stat of 1000
		// gives about 1000/(3500-1412.5) ≈ 0.479. A stat of 3000 gives about 2.93 and is clamped
		// to 0.7. A denominator of 0 or less returns the maximum directly.
		decimal denominator = defenseStat+_rangeBalnace-(decimal)System.Math.Pow((double)defenseStat, (double)_curveBalance);
		result = denominator > 0 ? defenseStat/denominator : _defenceDefaultMax;
		result = System.Math.Max(result, _defenceDefaultMin);
		result = System.Math.Min(result, _defenceDefaultMax);
		return result;
	}

	/// <summary>
	/// Magic defence has no stat term: it is only the level and enchant terms, clamped to
	/// [_defenceMin, _defenceMax], which default to 0.01 and 0.95.
	/// </summary>
	public static decimal getBattleMDefense(BattleObject hitObj, BattleObject attackObj)
	{
		decimal result = (decimal)0.0;
		result = getBattleLevelDefense(hitObj._data.getLevel(),attackObj._data.getLevel()) +
		getBattleEnchantLevelDefense(hitObj._data._enchantLevel, attackObj._data._enchantLevel);
		
		result = System.Math.Max(result, _defenceMin);
		result = System.Math.Min(result, _defenceMax);
		
		return result;
	}

	public static decimal getBattleDefense(BattleObject hitObj, BattleObject attackObj, decimal defenseStat)
	{
		decimal result = (decimal)0.0;
		
		// Physical defence fraction from the stat curve plus the level and enchant terms, then
		// clamped. Example: 0.479 + 0.04 + 0 = 0.519.
		result = getBattleDefaultDefense(defenseStat)+
		getBattleLevelDefense(hitObj._data.getLevel(),attackObj._data.getLevel())+
		getBattleEnchantLevelDefense(hitObj._data._enchantLevel, attackObj._data._enchantLevel);
		
		result = System.Math.Max(result, _defenceMin);
		result = System.Math.Min(result, _defenceMax);
		
		return result;
	}

	public static int getStaticDamage(BattleObject attackObj, BattleObject hitObj, bool isCritical, BaseBattleSkill baseSkill, DesignFightFunction designFightFunction, decimal calcPercent, int targetCount, decimal staticDamage)
	{
		// Same as getDamage but with a fixed amount. A positive staticDamage replaces the computed
		// value near the end of getDamage, but still takes its reductions.
		return getDamage(attackObj, hitObj, isCritical, baseSkill, designFightFunction, calcPercent, targetCount, staticDamage);
	}
	/// <summary>
	/// Computes one hit's damage and can, as a side effect, damage the attacker through reflection
	/// and log that. The order is: attack × calcPercent, crit, per-target split and multi-target
	/// cut, then the physical (attack type 1) or magic branch, then protection, fight-type cuts and
	/// reflection. Buff sums are in 1/10000 units, and each cut is capped at 10000, which is 100%.
	/// </summary>
	public static int getDamage(BattleObject attackObj, BattleObject hitObj, bool isCritical, BaseBattleSkill baseSkill, DesignFightFunction designFightFunction, decimal calcPercent, int targetCount, decimal staticDamage = (decimal)0.0)
	{
		bool isStatic = 0 < staticDamage ? true : false;
		decimal convertValue = 0;
		
		decimal attackAmount = (decimal)attackObj._data.getBattleAttack();
		attackAmount *= calcPercent;
		
		if(isCritical)
		{
			// Critical damage is in 1/10000, so 15000 multiplies attack by 1.5, while a value of
			// 10000 or less leaves it unchanged.
			decimal criticalRatio = (decimal)attackObj._data.getCriticalDamage();
			criticalRatio /= (decimal)10000.0;	// to 10000frac
			if(criticalRatio > (decimal)1.0)
			{
				attackAmount *= criticalRatio;
			}
		}

		if(designFightFunction != null)
		{
			// A dividing fight function gives each target an equal share: 900 attack over 3
			// targets is 300 each.
			if(designFightFunction._isDivide)
				attackAmount /= targetCount;
				
			// process decrease multiple attack
			decimal decreaseRate = 0;
			decimal decreaseRatio = 0;
			// For an N-target function, the target sums each decrease_multiple_Attack_k buff for k
			// from 2 up to N (at most 5), and the largest sum applies. Example: with 3 targets and
			// sums of 1000 and 2500, the cut is 25%.
			if(designFightFunction._targetCount >= 2)
			{
				decreaseRatio = 0;
				List<decimal> valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_multiple_Attack_2, hitObj._actionBuffList);
				foreach(decimal value in valueList)
				{
					decreaseRatio += value;
				}
				decreaseRate = System.Math.Max(decreaseRatio, decreaseRate);
			}
			if(designFightFunction._targetCount >= 3)
			{
				decreaseRatio = 0;
				List<decimal> valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_multiple_Attack_3, hitObj._actionBuffList);
				foreach(decimal value in valueList)
				{
					decreaseRatio += value;
				}
				decreaseRate = System.Math.Max(decreaseRatio, decreaseRate);
			}
			if(designFightFunction._targetCount >= 4)
			{
				decreaseRatio = 0;
				List<decimal> valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_multiple_Attack_4, hitObj._actionBuffList);
				foreach(decimal value in valueList)
				{
					decreaseRatio += value;
				}
				decreaseRate = System.Math.Max(decreaseRatio, decreaseRate);
			}
			if(designFightFunction._targetCount >= 5)
			{
				decreaseRatio = 0;
				List<decimal> valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_multiple_Attack_5, hitObj._actionBuffList);
				foreach(decimal value in valueList)
				{
					decreaseRatio += value;
				}
				decreaseRate = System.Math.Max(decreaseRatio, decreaseRate);
			}
			if(0 < decreaseRate)
			{
				decreaseRate = System.Math.Min((decimal)10000.0, decreaseRate);
				// The subtracted part is truncated to an integer, so 25% of 801 removes 200 rather
				// than 200.25.
				attackAmount -= (int)(attackAmount*(decreaseRate/(decimal)10000.0));
				if(isStatic && 0 < staticDamage)
					staticDamage -= (int)(staticDamage*(decreaseRate/(decimal)10000.0));
			}
		}
		
		// physical
		if(attackObj._data.getAttackType() == 1)
		{
			// Physical branch, taken only for attack type 1.
			decimal buffValue = 0;
			decimal dodgeRate = 0;
			
			// enemy defense down
			List<decimal> valueList = attackObj._data.getBuffList(FightFunctionBuff.eType.decrease_enemy_defense, attackObj._actionBuffList);
			foreach(decimal value in valueList)
			{
				buffValue += value;
			}
			
			// calc deffense
			int defenseStat = hitObj._data.getBattleDefense();
			// The attacker's decrease_enemy_defense buffs lower the target's defence stat, capped
			// at 100%: a stat of 1000 with 3000 (30%) becomes 700.
			if(buffValue > 0)
			{
				buffValue = System.Math.Min((decimal)10000.0, buffValue);	// dont over 100% buff
				defenseStat -= (int)((decimal)defenseStat*(buffValue/(decimal)10000.0));
			}
			
			decimal finalDefense = getBattleDefense(hitObj, attackObj, (decimal)defenseStat);
			decimal enchantBalance = getBattleEnchantBalance(attackObj, hitObj);
			decimal honorBalance = getHonorBalance(attackObj, hitObj);
			
			// CalcDamage applies the defence fraction and the enchant and honor multipliers before
			// the target's own attack-down buffs are considered.
			attackAmount = CalcDamage(attackObj, hitObj, attackAmount, finalDefense, enchantBalance, honorBalance);

			// enemy atk down
			decimal decreaseDamageRatio = 0;
			// The target's decrease_enemy_attack buffs then cut the result, and a positive static
			// amount takes the same truncated cut.
			valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_enemy_attack, hitObj._actionBuffList);
			foreach(decimal value in valueList)
			{
				decreaseDamageRatio += value;
			}

			if(decreaseDamageRatio > 0)
			{
				decreaseDamageRatio = System.Math.Min((decimal)10000.0, decreaseDamageRatio);
				attackAmount -= (int)(attackAmount*(decreaseDamageRatio/(decimal)10000.0));
				if(isStatic && 0 < staticDamage)
					staticDamage -= (int)(staticDamage*(decreaseDamageRatio/(decimal)10000.0));
			}

			// dodge
			valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.dodge, hitObj._actionBuffList);
			foreach(decimal value in valueList)
			{
				dodgeRate += value;
			}
			
			// Any positive dodge sum zeroes the hit outright; there is no chance roll here.
			if(dodgeRate > 0)
			{
				attackAmount = 0;
				if(isStatic && 0 < staticDamage)
					staticDamage = 0;
			}
			
			convertValue = attackAmount;
		}
		// magic
		else
		{
			// Every attack type other than 1 takes this magic branch, which uses the magic defence
			// fraction.
			decimal finalDefense = getBattleMDefense(hitObj, attackObj);
			decimal enchantBalance = getBattleEnchantBalance(attackObj, hitObj);
			decimal honorBalance = getHonorBalance(attackObj, hitObj);
			decimal dodgeRate = 0;
			
			attackAmount = CalcDamage(attackObj, hitObj, attackAmount, finalDefense, enchantBalance, honorBalance);
			
			// enemy matk down
			decimal decreaseDamageRatio = 0;
			List<decimal> valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_enemy_attack_m, hitObj._actionBuffList);
			foreach(decimal value in valueList)
			{
				decreaseDamageRatio += value;
			}
			
			// damage -10% to 10%
			int magicVariation = (int)System.Math.Ceiling((decimal)getBattleRand(attackObj._isPlayer1, attackObj._player._battle._time, attackObj._slot, attackObj._player._battle._startFightRandomSeed)/(decimal)10000.0*(decimal)2000.0);
			// magicVariation is ceil(draw/10000*2000), where 1000 is neutral. A draw of 7500 gives
			// 1500 and removes 5%, and a draw of 2500 gives 500 and adds 5%.
			attackAmount -= attackAmount*(decimal)(magicVariation-1000)/(decimal)10000.0;

			if(decreaseDamageRatio > (decimal)0)
			{
				decreaseDamageRatio = System.Math.Min((decimal)10000.0, decreaseDamageRatio);
				attackAmount -= (int)(attackAmount*(decreaseDamageRatio/(decimal)10000.0));
				if(isStatic && 0 < staticDamage)
					staticDamage -= (int)(staticDamage*(decreaseDamageRatio/(decimal)10000.0));
			}

			// m dodge
			valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.dodge_m, hitObj._actionBuffList);
			foreach(decimal value in valueList)
			{
				dodgeRate += value;
			}
			
			if(dodgeRate > 0)
			{
				attackAmount = 0;
				if(isStatic && 0 < staticDamage)
					staticDamage = 0;
			}
			
			convertValue = attackAmount;
		}

		// A positive static amount replaces the computed value here. It skips calcPercent, crit,
		// the target split, defence and the balances, but has already taken the multi-target,
		// attack-down and dodge cuts.
		if(isStatic)
			convertValue = staticDamage;

		// Protection runs before the fight-type cuts and reflection, so a fully absorbed hit
		// reflects zero damage.
		CheckProtection(hitObj, attackObj, ref convertValue, baseSkill);

		// Fight-type cuts apply only to damage that is left after protection.
		if(0 < convertValue)
		{
			decimal decreasePrProRatio = 0;
			if(attackObj._data.getFightType() == (int)BaseBattleSkill.eSkillFightType.physical)	// physical
			{
				List<decimal> defenceType1List = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType1Attack, hitObj._actionBuffList);
				foreach(decimal value in defenceType1List)
				{
					decreasePrProRatio += value;
				}
			}
			else if(attackObj._data.getFightType() == (int)BaseBattleSkill.eSkillFightType.magic)	// magic
			{
				List<decimal> defenceType2List = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType2Attack, hitObj._actionBuffList);
				foreach(decimal value in defenceType2List)
				{
					decreasePrProRatio += value;
				}
			}
			else if(attackObj._data.getFightType() == (int)BaseBattleSkill.eSkillFightType.remote)	// remote
			{
				List<decimal> defenceType3List = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType3Attack, hitObj._actionBuffList);
				foreach(decimal value in defenceType3List)
				{
					decreasePrProRatio += value;
				}
			}
			else if(attackObj._data.getFightType() == (int)BaseBattleSkill.eSkillFightType.mind)	// mind
			{
				List<decimal> defenceType4List = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType4Attack, hitObj._actionBuffList);
				foreach(decimal value in defenceType4List)
				{
					decreasePrProRatio += value;
				}
			}
			else if(attackObj._data.getFightType() == (int)BaseBattleSkill.eSkillFightType.hide)	// hide
			{
				List<decimal> defenceType5List = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType5Attack, hitObj._actionBuffList);
				foreach(decimal value in defenceType5List)
				{
					decreasePrProRatio += value;
				}
			}
			
			if(decreasePrProRatio > 0)
			{
				decreasePrProRatio = System.Math.Min((decimal)10000.0, decreasePrProRatio);
				// The attacker's fight type selects one decrease_fightTypeN buff, and the result
				// is truncated: 505 with 1000 (10%) becomes 454.
				convertValue = (int)(convertValue-convertValue*(decreasePrProRatio/(decimal)10000.0));
			}
		}
			
		// Horizontal gap between the two objects, compared against the reflection thresholds
		// below.
		decimal convertAmountReflection = (decimal)System.Math.Abs(hitObj._pos.x-attackObj._pos.x);
		decimal reflectionRate = 0;
		
		// Only hits of attack type 1 with physical or magic fight type check the reflection buff.
		// Remote and mind fight types check their own reflection buffs whatever the attack type.
		if(attackObj._data.getAttackType() == 1
		&& (attackObj._data.getFightType() == (int)BaseBattleSkill.eSkillFightType.physical
		|| attackObj._data.getFightType() == (int)BaseBattleSkill.eSkillFightType.magic))	// physical or magic
		{
			BattleObject reflectionObj = null;
			int reflectionCount = 0;
			// Each reflection value is paired with the threshold at the same position in the list
			// read with argument 2, and only the first two pairs can count. Example: values 2000
			// and 1000, thresholds 300 and 100, and a gap of 150 count only the first, giving 20%.
			List<decimal> valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.reflection, out reflectionObj, hitObj._actionBuffList);
			foreach(decimal value in valueList)
			{
				int rareIndex = 0;
				List<decimal> rareRangeList = hitObj._data.getBuffList(FightFunctionBuff.eType.reflection, hitObj._actionBuffList, 2);
				foreach(decimal rareRange in rareRangeList)
				{
					if(reflectionCount == 0 && rareIndex == 0
					|| reflectionCount == 1 && rareIndex == 1)
					{
						if(convertAmountReflection < rareRange)
						{
							reflectionRate += value;
						}
					}
					++rareIndex;
				}
				++reflectionCount;
			}
			if(reflectionRate > 0)
			{
				// Reflected damage is rounded up from the final damage, so 454 at 20% gives
				// ceil(90.8) = 91. It then passes the attacker's protection as a skill-less hit
				// and is logged as type1 2, type2 3, with the object from getBuffList's out
				// argument as the actor.
				decimal reflectionAmount = (int)System.Math.Ceiling(convertValue*reflectionRate/(decimal)10000.0);
				CheckProtection(attackObj, hitObj, ref reflectionAmount);
				attackObj.changeHp(-reflectionAmount, hitObj._player._battle._time);
				BattleActionFormat	format = new BattleActionFormat();
				format._time = hitObj._player._battle._time;
				format._type1 = 2;
				format._type2 = 3;
				format._actionObject = BattleObject.Copy(reflectionObj);
				format._objectList.Add(BattleObject.Copy(attackObj, (int)reflectionAmount));
				format._value1 = 25;
				hitObj._player._battle._listData.Add(format);
			}
		}
		else if(attackObj._data.getFightType() == (int)BaseBattleSkill.eSkillFightType.remote)	// remote
		{
			BattleObject reflectionObj = null;
			int reflectionCount = 0;
			List<decimal> valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_remoteAttack, out reflectionObj, hitObj._actionBuffList);
			foreach(decimal value in valueList)
			{
				int rareIndex = 0;
				List<decimal> rareRangeList = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_remoteAttack, hitObj._actionBuffList, 2);
				foreach(decimal rareRange in rareRangeList)
				{
					if(reflectionCount == 0 && rareIndex == 0
					|| reflectionCount == 1 && rareIndex == 1)
					{
						if(convertAmountReflection < rareRange)
						{
							reflectionRate += value;
						}
					}
					++rareIndex;
				}
				++reflectionCount;
			}
			if(reflectionRate > 0)
			{
				decimal reflectionAmount = (int)System.Math.Ceiling(convertValue*reflectionRate/(decimal)10000.0);
				CheckProtection(attackObj, hitObj, ref reflectionAmount);
				attackObj.changeHp(-reflectionAmount, hitObj._player._battle._time);
				BattleActionFormat	format = new BattleActionFormat();
				format._time = hitObj._player._battle._time;
				format._type1 = 2;
				format._type2 = 3;
				format._actionObject = BattleObject.Copy(reflectionObj);
				format._objectList.Add(BattleObject.Copy(attackObj, (int)reflectionAmount));
				format._value1 = 39;
				hitObj._player._battle._listData.Add(format);
			}
		}
		else if(attackObj._data.getFightType() == (int)BaseBattleSkill.eSkillFightType.mind)	// mind
		{
			BattleObject reflectionObj = null;
			int reflectionCount = 0;
			List<decimal> valueList = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_mAttack, out reflectionObj, hitObj._actionBuffList);
			foreach(decimal value in valueList)
			{
				int rareIndex = 0;
				List<decimal> rareRangeList = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_mAttack, hitObj._actionBuffList, 2);
				foreach(decimal rareRange in rareRangeList)
				{
					if(reflectionCount == 0 && rareIndex == 0
					|| reflectionCount == 1 && rareIndex == 1)
					{
						if(convertAmountReflection < rareRange)
						{
							reflectionRate += value;
						}
					}
					++rareIndex;
				}
				++reflectionCount;
			}
			if(reflectionRate > 0)
			{
				decimal reflectionAmount = (int)System.Math.Ceiling(convertValue*reflectionRate/(decimal)10000.0);
				CheckProtection(attackObj, hitObj, ref reflectionAmount);
				attackObj.changeHp(-reflectionAmount, hitObj._player._battle._time);
				BattleActionFormat	format = new BattleActionFormat();
				format._time = hitObj._player._battle._time;
				format._type1 = 2;
				format._type2 = 3;
				format._actionObject = BattleObject.Copy(reflectionObj);
				format._objectList.Add(BattleObject.Copy(attackObj, (int)reflectionAmount));
				format._value1 = 38;
				hitObj._player._battle._listData.Add(format);
			}
		}
		
		// Convert.ToInt32 rounds to the nearest integer with ties to even, so 12.5 becomes 12 and
		// 13.5 becomes 14.
		return System.Convert.ToInt32(convertValue);
	}
	
	// check protection
	public static void CheckProtection(BattleObject hitObj, BattleObject attackObj, ref decimal totalDamage, BaseBattleSkill baseSkill = null)
	{
		// Lets the target's protection absorb damage in place through the ref argument. A
		// protection_count sum of at least 1 absorbs the whole hit; otherwise protection shield
		// values absorb up to their sum.
		decimal protectionCount = 0;

		// protection
		List<decimal> protectionCountList = hitObj._data.getBuffList(FightFunctionBuff.eType.protection_count, hitObj._actionBuffList);
		foreach(decimal value in protectionCountList)
		{
			protectionCount += value;
		}
		
		bool isFinishedCurrentBuffCount = false;
		List<int> alreadySkillList = null;
		// Key for the per-tick record is the attacker's slot, plus 10000 when attacker and target
		// are on the same side, so an ally and an enemy in the same slot are kept apart.
		int attackerKey = attackObj._slot + (hitObj._isPlayer1 != attackObj._isPlayer1 ? 0 : 10000);
		// A skill already recorded against this target this tick is absorbed again without
		// spending more, even if the count has fallen below 1. This covers the remaining hits of a
		// multi-hit skill.
		if(null != baseSkill
		&& hitObj._checkProtectionCountList.TryGetValue(attackerKey, out alreadySkillList)
		&& alreadySkillList.Contains(baseSkill.getDesignSkill()._index))
		{
			isFinishedCurrentBuffCount = true;
		}
		// Count-based protection is checked first, so while it applies the shield values below are
		// not touched.
		if(protectionCount >= System.Convert.ToDecimal(1.0) || isFinishedCurrentBuffCount)
		{
			if(null != baseSkill)
			{
				if(null != alreadySkillList)
				{
					if(!alreadySkillList.Contains(baseSkill.getDesignSkill()._index))
						alreadySkillList.Add(baseSkill.getDesignSkill()._index);
				}
				else
				{
					alreadySkillList = new List<int>();
					alreadySkillList.Add(baseSkill.getDesignSkill()._index);
					hitObj._checkProtectionCountList.Add(attackerKey, alreadySkillList);
				}
			}
				
			if(!isFinishedCurrentBuffCount)
			{
				// A skill spends its design hit count and a skill-less hit spends 1. Example: with
				// a count of 1 and a 3-hit skill, the first hit asks for a decrease of 3 and
				// registers the skill, and the record absorbs the other hits in that tick.
				decimal buffCountDecreaseAmount = 1;
				if(null != baseSkill)
					buffCountDecreaseAmount = (decimal)baseSkill.getDesignSkill()._hitCount;
				hitObj._data.decreaseBuffValue(FightFunctionBuff.eType.protection_count, buffCountDecreaseAmount);
			}
			// The whole hit is absorbed whether or not a count was spent.
			totalDamage = 0;
		}
		else
		{
			// check protection value
			decimal protectionValueSum = 0;
			List<decimal> protectionValueList = hitObj._data.getBuffList(FightFunctionBuff.eType.protection, hitObj._actionBuffList);
			foreach(decimal value in protectionValueList)
			{
				protectionValueSum += value;
			}
			
			if(protectionValueSum > 0)
			{
				decimal deleteAmount = 0;
				// Shield example: 300 of shield against 500 damage removes 300 of shield and
				// leaves 200 damage. Against 200 damage it removes 200 and leaves 0.
				if(protectionValueSum-totalDamage >= 0)
				{
					deleteAmount = totalDamage;
				}
				else
				{
					deleteAmount = protectionValueSum;
				}
				
				hitObj._data.decreaseBuffValue(FightFunctionBuff.eType.protection, deleteAmount);
				totalDamage = totalDamage - deleteAmount;
			}
		}
	}

	public static bool isCritical(decimal time, BattleObject obj)
	{
		// A crit happens when the attacker's table draw for this tick is below its critical
		// chance.
		return getBattleRand(obj._isPlayer1, time, obj._slot, obj._player._battle._startFightRandomSeed) < obj._data.getCriticalChance();
	}

	public static void getStartFightRandomSeed(ref int seed)
	{
		if(seed < 0)
		{
			// A seed is picked only when none is set, and the bound leaves room for one draw per
			// tick. A table of 5000 entries with the 90 s limit holds back ceil(90*10) = 900,
			// giving a bound of 4100. A table of 900 entries or fewer gives 0.
			int maxRandomSeed = System.Math.Max(0, TableManager.Instance.GetFightRandomSeedTotalCount() - (int)System.Math.Ceiling(_timeLimit * (decimal)10));
			seed = Util.Next(maxRandomSeed);
		}
	}

	public static decimal CalcDamage(BattleObject attackObj, BattleObject defenceObj, decimal attackAmount, decimal defenceValue, decimal enchantBalance, decimal honorBalance)
	{
		decimal damage = (decimal)0.0;
		decimal addValue = (decimal)0.0;
		decimal minusValue = (decimal)0.0;

		// Base damage is attack minus the defence fraction, times the enchant and honor
		// multipliers. Example: 1000 attack, 0.519 defence, 1.05 enchant and 1.0 honor give 481 ×
		// 1.05 = 505.05.
		damage = ((attackAmount - attackAmount*defenceValue)*enchantBalance*honorBalance);

		decimal attackValue = (decimal)0.0;
		decimal defenceMinusValue = (decimal)0.0;

		// Only dimension tower, dimension cube and the two boss kinds read item-skill bonuses; any
		// other kind returns the base damage floored at 0.
		switch(attackObj._player._battle._battleType)
		{
			case Battle.BattleType.Battle_DimensionTower:
				{
					attackValue = attackObj._data.getItemSkillTotalValue(DesignSkill.eSkill.dimension_attack);
					defenceMinusValue = defenceObj._data.getItemSkillTotalValue(DesignSkill.eSkill.dimension_defense);
				}
				break;

			case Battle.BattleType.Battle_DimensionCube:
				{
					attackValue = attackObj._data.getItemSkillTotalValue(DesignSkill.eSkill.dimensionCube_attack);
					defenceMinusValue = defenceObj._data.getItemSkillTotalValue(DesignSkill.eSkill.dimensionCube_defense);
				}
				break;

			case Battle.BattleType.Battle_BossMonster_Klaudteron:
			case Battle.BattleType.Battle_BossMonster_Ashwood:
				{
					attackValue = attackObj._data.getItemSkillTotalValue(DesignSkill.eSkill.worldboss_attack);
					defenceMinusValue = defenceObj._data.getItemSkillTotalValue(DesignSkill.eSkill.worldboss_defense);
				}
				break;
		}

		if(attackValue > (decimal)0.0)
		{
			addValue = damage * (attackValue / (decimal)10000.0);
			addValue = System.Math.Max((decimal)0.0, addValue);
		}
		
		if(defenceMinusValue > (decimal)0.0)
		{
			minusValue = damage * (defenceMinusValue / (decimal)10000.0);
			minusValue = System.Math.Max((decimal)0.0, minusValue);
		}

		// Both bonuses are fractions of the base damage in 1/10000 units. With attack 2000 and
		// defence 500, 505.05 + 101.01 - 25.2525 = 580.8075, and the result is never below 0.
		damage = damage + addValue - minusValue;
		damage = System.Math.Max((decimal)0.0, damage);

		return damage;
	}

	/// <summary>
	/// Multiplier of 1 + the item enchant term (±0.15 by default) + the five attribute terms, which
	/// are summed and then clamped (±0.1 by default). With default limits it lies between 0.75 and
	/// 1.25.
	/// </summary>
	public static decimal getBattleEnchantBalance(BattleObject attackObj, BattleObject defenceObj)
	{
		decimal resultEnchantBalance = (decimal)0.0;
		decimal defenceAttributeBalance = (decimal)0.0;

		resultEnchantBalance = GetEnchantValue(attackObj, defenceObj);
		defenceAttributeBalance += GetAttributeValue(DesignSkill.eSkill.attribute_red, attackObj, defenceObj);
		defenceAttributeBalance += GetAttributeValue(DesignSkill.eSkill.attribute_blue, attackObj, defenceObj);
		defenceAttributeBalance += GetAttributeValue(DesignSkill.eSkill.attribute_green, attackObj, defenceObj);
		defenceAttributeBalance += GetAttributeValue(DesignSkill.eSkill.attribute_white, attackObj, defenceObj);
		defenceAttributeBalance += GetAttributeValue(DesignSkill.eSkill.attribute_black, attackObj, defenceObj);

		defenceAttributeBalance = System.Math.Min(defenceAttributeBalance, _defenceItemAttributeMax);
		defenceAttributeBalance = System.Math.Max(defenceAttributeBalance, _defenceItemAttributeMin);
		return (decimal)1.0 + resultEnchantBalance + defenceAttributeBalance;
	}

	public static decimal GetEnchantValue(BattleObject attackObj, BattleObject defenceObj)
	{
		decimal value = (decimal)0.0;
		// With the defaults this is (attack total - defence total)*0.03, so enchant totals of 20
		// and 15 give 0.15, already at the cap.
		value = (attackObj._data.getItemEnchantTotalValue()/_defenceItemEnchantBalance - defenceObj._data.getItemEnchantTotalValue()/_defenceItemEnchantBalance)*_defenceItemEnchantGapBalance;
		value = System.Math.Min(value, _defenceItemEnchantMax);
		value = System.Math.Max(value, _defenceItemEnchantMin);
		return value;
	}

	public static decimal GetAttributeValue(DesignSkill.eSkill attributeSkill, BattleObject attackObj, BattleObject defenceObj)
	{
		decimal value = (decimal)0.0;
		// Not clamped here; the caller clamps the sum over all five attributes. With the defaults
		// each attribute gives (attack - defence)*0.02.
		value = (attackObj._data.getItemSkillTotalValue(attributeSkill)/_defenceItemAttributeBalance - defenceObj._data.getItemSkillTotalValue(attributeSkill)/_defenceItemAttributeBalance)*_defenceItemAttributeGapBalance;
		return value;
	}

	public static decimal getHonorBalance(BattleObject attackobj, BattleObject defenceObj)
	{
		decimal result = (decimal)0.0;

		// Sums the honor gap over every world id from Default up to but not including Size, then
		// clamps. The multiplier returned is 1 + that sum.
		for(DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; worldId < DesignOtherWorld.WorldID.Size; ++worldId)
		{
			result += GetHonorValue(worldId, attackobj._data, defenceObj._data);
		}

		result = System.Math.Min(result, _defenceHonorMax);
		result = System.Math.Max(result, _defenceHonorMin);

		return (decimal)1.0 + result;
	}

	public static decimal GetHonorValue(DesignOtherWorld.WorldID world, AliveObject attackobj, AliveObject defenceObj)
	{
		decimal value = (decimal)0.0;
		byte attackHonor = 0;
		byte defenceHonor = 0;

		// A side with no honor vestiture for a world counts as honor 0. Example: honors 3 and 1
		// with the default gap of 0.03 give 0.06.
		DesignHonorVestiture attackHonorVestitureData = attackobj.GetHonorVestiture(world);
		DesignHonorVestiture defenceHonorVestitureData = defenceObj.GetHonorVestiture(world);
		if(attackHonorVestitureData != null)
			attackHonor = attackHonorVestitureData._honor;

		if(defenceHonorVestitureData != null)
			defenceHonor = defenceHonorVestitureData._honor;

		value = (attackHonor / _defenceHonorbalance - defenceHonor / _defenceHonorbalance) * _defenceHonorGapBalance;

		return value;
	}


	/// <summary>
	/// Resets every tuning static to its built-in default, then overrides each one from the game
	/// config table when its key exists. Values are parsed with the invariant culture, so they need
	/// a dot as decimal separator. An unparsable value makes decimal.Parse throw FormatException,
	/// which stops Start.
	/// </summary>
	private void loadConfigValue()
	{
		_defenceMin = (decimal)0.01;
		_defenceMax = (decimal)0.95;
		_defenceDefaultMin = (decimal)0.01;
		_defenceDefaultMax = (decimal)0.7;
		_levelBalance = (decimal)5.0;
		_elapseLevelBalance = (decimal)0.02;
		_defenceLevelMin = (decimal)-0.6;
		_defenceLevelMax = (decimal)0.6;
		_rangeBalnace = (decimal)2500.0;
		_curveBalance = (decimal)1.05;

		_enchantDefenceBalance = (decimal)-1;
		_enchantDefenceGapBalance = (decimal)0.05;
		_enchantDefenceMin = (decimal)-0.15;
		_enchantDefenceMax = (decimal)0.15;

		_defenceItemEnchantBalance = (decimal)1;
		_defenceItemEnchantGapBalance = (decimal)0.03;
		_defenceItemEnchantMin = (decimal)-0.15;
		_defenceItemEnchantMax = (decimal)0.15;

		_defenceItemAttributeBalance = (decimal)1;
		_defenceItemAttributeGapBalance = (decimal)0.02;
		_defenceItemAttributeMin = (decimal)-0.1;
		_defenceItemAttributeMax = (decimal)0.1;

		_defenceHonorbalance = (decimal)1.0;
		_defenceHonorGapBalance = (decimal)0.03;
		_defenceHonorMin = (decimal)-0.15;
		_defenceHonorMax = (decimal)0.15;

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_MIN"))
		{
			_defenceMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_MIN"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_MAX"))
		{
			_defenceMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_MAX"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_DEFAULTMIN"))
		{
			_defenceDefaultMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_DEFAULTMIN"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_DEFAULTMAX"))
		{
			_defenceDefaultMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_DEFAULTMAX"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_LEVELBALANCE"))
		{
			_levelBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_LEVELBALANCE"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_GAPBALANCE"))
		{
			_elapseLevelBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_GAPBALANCE"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_LEVELMIN"))
		{
			_defenceLevelMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_LEVELMIN"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_LEVELMAX"))
		{
			_defenceLevelMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_LEVELMAX"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_RANGEBALANCE"))
		{
			_rangeBalnace = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_RANGEBALANCE"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_CURVEBALANCE"))
		{
			_curveBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_CURVEBALANCE"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTBALANCE"))
		{
			_enchantDefenceBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTBALANCE"), CultureInfo.InvariantCulture);
		}
		
		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTGAPBALANCE"))
		{
			_enchantDefenceGapBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTGAPBALANCE"), CultureInfo.InvariantCulture);
		}
		
		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTMIN"))
		{
			_enchantDefenceMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTMIN"), CultureInfo.InvariantCulture);
		}
		
		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTMAX"))
		{
			_enchantDefenceMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTMAX"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTBALANCE"))
		{
			_defenceItemEnchantBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTBALANCE"), CultureInfo.InvariantCulture);
		}
		
		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTGAPBALANCE"))
		{
			_defenceItemEnchantGapBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTGAPBALANCE"), CultureInfo.InvariantCulture);
		}
		
		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTMIN"))
		{
			_defenceItemEnchantMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTMIN"), CultureInfo.InvariantCulture);
		}
		
		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTMAX"))
		{
			_defenceItemEnchantMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTMAX"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEBALANCE"))
		{
			_defenceItemAttributeBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEBALANCE"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEGAPBALANCE"))
		{
			_defenceItemAttributeGapBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEGAPBALANCE"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEMIN"))
		{
			_defenceItemAttributeMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEMIN"), CultureInfo.InvariantCulture);
		}
		
		if(null != TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEMAX"))
		{
			_defenceItemAttributeMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEMAX"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_HONORBALANCE"))
		{
			_defenceHonorbalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_HONORBALANCE"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_HONORGAPBALANCE"))
		{
			_defenceHonorGapBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_HONORGAPBALANCE"), CultureInfo.InvariantCulture);
		}

		if(null != TableManager.Instance.GetGameConfig("DEFENCE_HONORMIN"))
		{
			_defenceHonorMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_HONORMIN"), CultureInfo.InvariantCulture);
		}
		
		if(null != TableManager.Instance.GetGameConfig("DEFENCE_HONORMAX"))
		{
			_defenceHonorMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_HONORMAX"), CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Only the two test kinds report false; every other value, including any outside the enum,
	/// reports true.
	/// </summary>
	public static bool isServerBattle(Battle.BattleType type)
	{
		switch(type)
		{
		case Battle.BattleType.Battle_PVP_TEST:
		case Battle.BattleType.Battle_Other_TEST:
			return false;
		}
		
		return true;
	}
}
