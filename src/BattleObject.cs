/*
 * Represents one combatant, a Character or a Monster, on a one-dimensional battlefield where only
 * the x position matters. initialize builds the skill list and starting hp, and initializePosition
 * places the object near its own side's edge. Each tick, decreaseDelay counts the timers down, and
 * the check methods and changeHp apply hits, heals and damage over time. The boundary methods
 * compare x intervals built from position, size and reach. Copy takes snapshots that are stored in
 * BattleActionFormat records in battle._listData; each snapshot takes a number from the shared
 * battle._refCount and clears the owner's per-hit hp counters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BattleObject
{
    /// <summary>
    /// Set from priority in initializePosition; the lower the slot, the farther from its own edge
    /// the object starts.
    /// </summary>
    public byte				_slot;
    /// <summary>
    /// Sets the facing direction: player 1 moves and attacks toward +x, player 2 toward -x.
    /// </summary>
    public bool				_isPlayer1 = true;
    /// <summary>
    /// Only x changes in practice; every move adds 0 to y.
    /// </summary>
    public DecimalVector2	_pos;
			public BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2	_prevMoveType;		// 이전 이동 타입 
			public decimal			_moveStartTime;
			public decimal			_moveEndTime;
    [System.NonSerialized]
    public decimal			_deathTime;
    public int				_maxHp;
    public int				_curHp;
    /// <summary>
    /// A value of -1 means unset; any value above -1 replaces full hp as the starting hp in
    /// initialize.
    /// </summary>
    public int				_realHp		   = -1;
    /// <summary>
    /// Only Copy sets this, with the signed amount of the recorded action: positive for damage over
    /// time, negative for healing.
    /// </summary>
    public int				_changeHpAmount;
			/// <summary>
			/// Both are filled by changeHp: Over holds the raw negated amount including overkill,
			/// and NotOver holds the hp actually lost, counting from zero. Copy clears both on the
			/// owner after copying them.
			/// </summary>
			public int				_changeHpAmountOver;
			public int				_changeHpAmountNotOver;
    [System.NonSerialized]
    public decimal          _remainKnockBackTime;
    [System.NonSerialized]
    public decimal          _knockBackTime;
    [System.NonSerialized]
    public int				_knockBackDistance;
    [System.NonSerialized]
    public bool				_isKnockBackOwner;
    [System.NonSerialized]
    public decimal          _remainPullTime;
    [System.NonSerialized]
    public decimal          _pullTime;
    [System.NonSerialized]
    public int				_pullDistance;
    [System.NonSerialized]
    public decimal          _remainSturnTime;
    [System.NonSerialized]
    public decimal          _sturnTime;
    public decimal			_moveSpeed;
    [System.NonSerialized]
    public bool				_isMoveInvalid;
    [System.NonSerialized]
    public decimal			_positionDelay;
    [System.NonSerialized]
    public decimal			_attackDelay;
    [System.NonSerialized]
    public byte				_prevAttackEnemy;				// 다음번 공격이 실행 될 때 이전 공격했던 대상
    [System.NonSerialized]
    public int				_prevAttackEnemyCount;			// 이전 공격이 실행 되었을 경우 과거에 공격했던 소대원의 수
    [System.NonSerialized]
    public bool				_isHitOnTime;
    [System.NonSerialized]
    public bool				_isDodge;
    [System.NonSerialized]
    public bool				_isDodge_m;

    [System.NonSerialized]
    public BattlePlayer		_player;

    public Character		_characterData;					// 캐릭터 데이터
    public Monster			_monsterData;
    public List<int>		_actionBuffList = new List<int>();
    public List<int>		_additionSkillList = new List<int>();
    [System.NonSerialized]
    public Dictionary<int, List<int>> _checkProtectionCountList = new Dictionary<int, List<int>>();
    [System.NonSerialized]
    public Dictionary<int,int>			_normalAttackCount = new Dictionary<int,int>();
    [System.NonSerialized]
    public Dictionary<int,int>			_normalHitCount = new Dictionary<int,int>();

    /// <summary>
    /// Copy gives each snapshot the next value of the battle-wide counter, so snapshots are
    /// numbered in creation order.
    /// </summary>
    public int			_refCount;											// 특정 상황에서 Battle.cs이 언제 처리가 끝나는지 판단하기 위해
    [System.NonSerialized]
    public List<BaseBattleSkill> _battleSkillList = new List<BaseBattleSkill>();

    /// <summary>
    /// If both backing fields are set, the getter returns the Character. The setter fills only the
    /// field that matches the value's runtime type and never clears the other one; a null value
    /// changes nothing.
    /// </summary>
    public AliveObject _data
    {
        get
        {
            if(_characterData != null )
            { return _characterData;         }

            if (_monsterData != null)
            { return _monsterData;           }

            return null;
        }
        set
        {
            if (value is Character)
                _characterData = value as Character;

            if (value is Monster)
                _monsterData = value as Monster;
        }
    }

    /// <summary>
    /// _data must be assigned and player must be non-null. The skill list is built first, and then
    /// the player's addition skill ids are added to this object's own list. Hp starts at
    /// getBattleHp, and both current and max take that value, unless _realHp overrides the current
    /// hp.
    /// </summary>
    public void initialize(Battle.BattleType battleType,BattlePlayer player)
    {
			
        initializeSkill(battleType,player._additionSkillList);
        _additionSkillList.AddRange(player._additionSkillList);			// 추가 기술 이펙트해서 넣어주기 위해
        _curHp = _data.getBattleHp();
        _maxHp = _curHp;
        _player = player;

        if (_realHp > -1)
        { _curHp = _realHp; }

        _attackDelay	= (decimal)_data.getAttackSpeed();
    }

    /// <summary>
    /// Spacing is 50 minus 10 for each object beyond 5, with a floor of 5: 5 objects give 50, 7
    /// give 30, and 10 give 0, raised to 5. With 5 objects, player 1 slot 1 sits at _posXMin + 4*50
    /// = +200 and slot 5 at _posXMin; player 2 mirrors this from _posXMax. A player value other
    /// than 1 or 2 leaves _isPlayer1 at its current value.
    /// </summary>
    public void initializePosition(int player,byte priority,int maxObjectCount)
    {
        _slot = priority;

        if ( player == 1) { _isPlayer1 = true;  }
        else if ( player == 2) { _isPlayer1 = false; }

        int distance = 50;
        distance -= 10 * (Mathf.Max(5,maxObjectCount) - 5);

        distance = Mathf.Max(5,distance);

        if ( _isPlayer1 )
        { _pos.x = Battle._posXMin + (Mathf.Max(5, maxObjectCount) - _slot) * distance; }
        else
        { _pos.x = Battle._posXMax - (Mathf.Max(5, maxObjectCount) - _slot) * distance; }
    }

    /// <summary>
    /// Keys run in order. Keys 1 to 5 hold the five basic skills; a lord takes them from
    /// _lordActiveSkillSlot[0..4]. The unique or special skill comes next (design slot 11 for a
    /// lord, 6 otherwise), followed by addition skills. Because keys are sequential, Dictionary.Add
    /// never sees a duplicate.
    /// </summary>
    void initializeSkill(Battle.BattleType battleType,List<int> additionSkillList)
    {
        Dictionary <int,DesignSkill> skillDic = new Dictionary<int, DesignSkill>();
        int skillCount = 0;

        // 잡일 스킬
        for (int i = 1; i <= 5; ++i) 
        {
            skillCount += 1;
            DesignSkill skill = null;

            // For a lord, skillCount - 1 turns keys 1..5 into _lordActiveSkillSlot indices 0..4.
            if (_data is Character && (_data as Character).isLord())
            { skill = (_data as Character).getDesignSkill((_data as Character)._lordActiveSkillSlot[skillCount - 1]); }	// 영주일 경우에는 선택된 잡일 스킬
            else
            { skill = _data.getDesignSkill(skillCount); }

            // A null skill still takes its key, so keys 1 to 5 always stay matched to slots 1 to
            // 5.
            skillDic.Add(skillCount, skill);
        }

        // 고유, 스페셜 스킬
        DesignSkill characterSkill = null;
        
        if (_data is Character)
        {
            // 영주일 경우에는 선택된 스페셜 스킬
            if ((_data as Character).isLord())
            { characterSkill = (_data as Character).getDesignSkill(11); }
            else
            { characterSkill = _data.getDesignSkill(6); }
        
        }
        else
        { characterSkill = _data.getDesignSkill(6); }

        // The key grows only when a special skill exists; without one, addition skills start at
        // key 6.
        if (characterSkill != null) { skillDic.Add(++skillCount, characterSkill); ; }

        // 추가스킬처리 (영주만 이벤트에서 얻을수 있다)
        foreach(int id in additionSkillList)
        {
            skillCount += 1;
            DesignSkill skill = TableManager.Instance.GetLevel1Skill(id);
            skillDic.Add(skillCount, skill);
            // Addition skill ids are also recorded on the shared data object, beside the object's
            // own list that initialize fills.
            _data._additionSkillList.Add(id);
        }

        // 스킬 처리
        foreach (KeyValuePair<int, DesignSkill> item in skillDic)
        {
            // Skills that are missing, have no fight functions, or fail init are left out, so
            // _battleSkillList can have fewer entries than skillDic.
            if (item.Value == null)
            { continue; }

            List<DesignFightFunction> fightFunctionList = item.Value.getFightFunction();

            if (fightFunctionList.Count < 1)
            { continue; }

            BaseBattleSkill skill = new BaseBattleSkill();

            // The dictionary key is passed on as a byte, which tells the skill which slot it came
            // from.
            if (skill.init(this,battleType,item.Value,(byte)item.Key) == true)
            {
                _battleSkillList.Add(skill);
            }
        }
    }

    // 데이터 복사
    public static     BattleObject Copy(BattleObject owner, int changeHpAmount = 0)
    {
        BattleObject    copy = new BattleObject();
        copy._player = owner._player;

		copy._isPlayer1				= !owner._player._battle._order ? owner._isPlayer1 : !owner._isPlayer1;
        copy._slot = owner._slot;
        copy._pos = owner._pos;
		copy._prevMoveType			= owner._prevMoveType;
		copy._moveStartTime			= owner._moveStartTime;
		copy._moveEndTime			= owner._moveEndTime;
        copy._maxHp = owner._maxHp;
        copy._curHp = owner._curHp;
        copy._changeHpAmount = changeHpAmount;
		copy._changeHpAmountOver		= owner._changeHpAmountOver;
		copy._changeHpAmountNotOver		= owner._changeHpAmountNotOver;
        // The move speed is captured from the data at copy time; movePosition itself reads
        // getMoveSpeed directly.
        copy._moveSpeed = (decimal)owner._data.getMoveSpeed();
		copy._refCount = ++owner._player._battle._refCount;
        copy._actionBuffList.AddRange(owner._actionBuffList);
        copy._realHp = owner._realHp;
        copy._data = owner._data;
        
		owner._changeHpAmountOver		= 0;
		owner._changeHpAmountNotOver	= 0;

        return copy;
    }

    /// <summary>
    /// The attacker's interval is its body plus attack distance in the facing direction. Example:
    /// player 1 at x=100 with size 20 and reach 30 covers [90,140]; a target at 145 with size 10
    /// covers [140,150], and the first test passes because touching edges count. A dead target
    /// never qualifies, and one being knocked back or pulled qualifies only when isMoveCheck is
    /// true.
    /// </summary>
    public bool isAttackBoundary(BattleObject enemyObj, decimal time,bool isMoveCheck = false)
    {
        if (enemyObj.isDeath(time) == true)
        { return false; }

        if (isMoveCheck == false)
        {
            if (enemyObj.isKnockBack() == true)
            { return false; }

            if (enemyObj.isPull() == true)
            { return false; }
        }

        decimal objStartPos = 0.0m;
        decimal objEndPos = 0.0m;

        decimal targetStartPos = enemyObj._pos.x - (decimal)enemyObj._data.getSize() / 2.0m;
        decimal targetEndPos = enemyObj._pos.x + (decimal)enemyObj._data.getSize() / 2.0m;

		if (_isPlayer1 )
		{
			objStartPos	= _pos.x - (decimal)_data.getSize() / 2.0m;
			objEndPos	= _pos.x + (decimal)_data.getSize() / 2.0m + (decimal)_data.getAttackDistance();
		}
		else
		{
			objStartPos = _pos.x - (decimal)_data.getSize() / 2.0m - (decimal)_data.getAttackDistance();
			objEndPos	= _pos.x + (decimal)_data.getSize() / 2.0m;
		}

        // The four tests accept the target's start edge inside the interval, its end edge inside
        // the interval, full containment of the target, or the interval lying inside the target.
        if (objStartPos <= targetStartPos && objEndPos >= targetStartPos) { return true; }
        if (objEndPos >= targetEndPos && objStartPos <= targetEndPos) { return true; }

        if (objStartPos <= targetStartPos && objEndPos >= targetEndPos) { return true; }

        if (objStartPos >= targetStartPos && objEndPos <= targetEndPos) { return true; }

        return false;
    }

    /// <summary>
    /// rangeType 1 is centred on x with total width range. Type 2 reaches range toward -x and half
    /// the body toward +x, and type 3 is the mirror image; these directions do not depend on the
    /// side. Any other type leaves the interval at [0,0]. Example: type 1 at x=100 with range 40
    /// covers [80,120]; a target at 125 with size 20 has its start at 115, inside that interval, so
    /// the result is true.
    /// </summary>
    public bool isRangeSkillBoundary(BattleObject enemyObj, byte rangeType, int range, decimal time)
    {
        if (enemyObj.isDeath(time) == true)
        { return false; }

        decimal objStartPos = 0.0m;
        decimal objEndPos = 0.0m;

        decimal targetStartPos = enemyObj._pos.x - (decimal)enemyObj._data.getSize() / 2.0m;
        decimal targetEndPos = enemyObj._pos.x + (decimal)enemyObj._data.getSize() / 2.0m;
		if ( rangeType == 1 )
		{
			objStartPos	= _pos.x - (decimal)range / 2.0m;
			objEndPos	= _pos.x + (decimal)range / 2.0m;
		}
		else if ( rangeType == 2 )
		{
			objStartPos	= _pos.x - (decimal)range;
			objEndPos	= _pos.x + (decimal)_data.getSize()  / 2.0m ;
		}
		else if ( rangeType == 3 )
		{
			objStartPos	= _pos.x - (decimal)_data.getSize()  / 2.0m ;
			objEndPos	= _pos.x + (decimal)range;
		}

        if (objStartPos <= targetStartPos && objEndPos >= targetStartPos) { return true; }
        if (objStartPos <= targetEndPos && objEndPos >= targetEndPos) { return true; }

        // This centre test also catches a target wider than the whole interval, whose two edges
        // both fall outside it.
        if (objStartPos <= enemyObj._pos.x && objEndPos >= enemyObj._pos.x) { return true; }

        return false;
    }

    /// <summary>
    /// Returns true once this object's front edge has reached or passed the near edge of obj, which
    /// is the point where moving forward should stop. Example: player 1 at 100 with size 20 has its
    /// front at 110; obj at 118 with size 16 has its near edge at 110, so the result is true.
    /// </summary>
    public bool isMoveEnemyBoundary(BattleObject obj, decimal time)
    {
        decimal objWidth = (decimal)obj._data.getSize();

        if (obj.isDeath(time) == true)
        { return false; }

        if (_isPlayer1 == true)
        {
            decimal pos1X = _pos.x + (decimal)_data.getSize() / 2.0m;
            decimal pos2X = obj._pos.x - (decimal)objWidth / 2.0m;

            if (pos1X >= pos2X) { return true; }
        }
        else
        {
            decimal pos1X = _pos.x - (decimal)_data.getSize() / 2.0m;
            decimal pos2X = obj._pos.x + (decimal)objWidth / 2.0m;

            if (pos1X <= pos2X) { return true; }
        }

        return false;
    }

    /// <summary>
    /// Positive amounts heal and negative amounts damage. Math.Ceiling rounds toward +x, so -12.5
    /// becomes -12 and 7.2 becomes 8. Hp is capped at getBattleHp but has no lower bound. Example:
    /// hp 10 taking -25 ends at -15, with Over 25 and NotOver 10. When isChangeMaxHp is true, both
    /// counters stay 0. Returns the new hp.
    /// </summary>
    public decimal changeHp(decimal amount, decimal time, bool isChangeMaxHp = false)
    {
		_changeHpAmountOver		= 0;
		_changeHpAmountNotOver	= 0;
		int		prvHp			= _curHp;
		
        amount = Math.Ceiling(amount);
        _curHp += (int)amount;
        _curHp = Mathf.Min(_data.getBattleHp(), _curHp);

		if ( !isChangeMaxHp )
		{
			_changeHpAmountOver			= -(int)amount;
			_changeHpAmountNotOver		= Mathf.Max(0,prvHp) - Mathf.Max(0,_curHp);
		}

        // Only the first drop to 0 or below records a time; later hits on a dead object keep the
        // earlier time.
        if (_curHp <= 0 && _deathTime <= 0.0m)
        { _deathTime = time; }

        if (_curHp > 0)
        { _deathTime = 0.0m; }

        return (decimal)_curHp;
    }

    /// <summary>
    /// Stuns do not stack; the longer of the current and the new duration is kept.
    /// </summary>
    public void addSturnTime(decimal amount)
    {
        _remainSturnTime = Math.Max(_remainSturnTime, amount);
    }

    /// <summary>
    /// A new knockback is taken only when none is pending (distance ≤ 0) or when it reaches
    /// farther. The duration keeps the longer value. The owner flag is updated only when the stored
    /// distance equals the new one, and it is false for enemy-caused knockbacks.
    /// </summary>
    public void addKnockBack(int distance, decimal time, bool isEnemy)
    {
        if (_knockBackDistance <= 0.0m || (_knockBackDistance > 0.0m && _knockBackDistance < distance))
        {
            _knockBackDistance = Mathf.Max(_knockBackDistance, distance);

            _remainKnockBackTime = Math.Max(_remainKnockBackTime, time);

            if (_knockBackDistance == distance)
            {
                if (isEnemy == true)
                { _isKnockBackOwner = false; }
                else
                { _isKnockBackOwner = true; }
            }
        }
    }

    /// <summary>
    /// Uses the same gate as addKnockBack. The stored distance is at least 1, so an accepted pull
    /// of 0 or less still counts as pending afterwards.
    /// </summary>
    public void addPull(int distance, decimal time)
    {
        if (_pullDistance <= 0.0m || (_pullDistance > 0.0m && _pullDistance < distance))
        {
            _pullDistance = Mathf.Max(1, distance);

            _remainPullTime = Math.Max(_remainPullTime, time);
        }
    }

    /// <summary>
    /// Moves forward by time × move speed with no clamp. Example: 0.5 time units at speed 80 moves
    /// 40 toward the enemy side.
    /// </summary>
    public void movePosition(decimal timeTerm)
    {
        DecimalVector2 moveAmount = new DecimalVector2();
        moveAmount.x = timeTerm * (decimal)_data.getMoveSpeed();
        moveAmount.y = 0.0m;

        if (_isPlayer1 == true)
        {
            _pos.x += moveAmount.x;
            _pos.y += moveAmount.y;
        }
        else
        {
            _pos.x -= moveAmount.x;
            _pos.y += moveAmount.y;
        }
    }

    /// <summary>
    /// A positive distance moves forward and a negative one moves backward. The distance is
    /// shortened so the body edge stops at the field bound, and the distance actually used is
    /// returned. Example: if _posXMax were 1200, player 1 at 1150 with size 40 has its front at
    /// 1170, so a jump of 50 is cut to 30. The int casts truncate fractions.
    /// </summary>
    public int jumpPosition(int distance)
    {
        int jumpDistance = distance;

        if (_isPlayer1 == true)
        {
            if (distance > 0)
            {
                if (_pos.x + (decimal)_data.getSize() / 2.0m + (decimal)jumpDistance >=  Battle._posXMax)
                { jumpDistance = Battle._posXMax - (int)(_pos.x + (decimal)_data.getSize() / 2.0m); }
            }
            else
            {
                if (_pos.x - (decimal)_data.getSize() / 2.0m + (decimal)jumpDistance <= Battle._posXMin)
                { jumpDistance = -((int)(_pos.x - (decimal)_data.getSize() / 2.0m - Battle._posXMin)); }
            }
        }
        else
        {
            if (distance > 0)
            {
                if (_pos.x - (decimal)_data.getSize() / 2.0m - (decimal)jumpDistance <= Battle._posXMin)
                { jumpDistance = (int)(_pos.x - (decimal)_data.getSize() / 2.0m - Battle._posXMin); }
            }
            else
            {
                if (_pos.x + (decimal)_data.getSize() / 2.0m - (decimal)jumpDistance >=  Battle._posXMax)
                {
                    jumpDistance = -(Battle._posXMax - (int)(_pos.x + (decimal)_data.getSize() / 2.0m )); 
                }
            }
        }

        // The int overload used here adds its own fixed clamp of 1280 or 1, separate from the
        // Battle bounds.
        movePosition((int)jumpDistance);
        return jumpDistance;
    }

    /// <summary>
    /// Player 1 is capped at 1280 and player 2 is floored at 1; only the side moving toward that
    /// bound is clamped.
    /// </summary>
    public void movePosition(int distance)
    {
        DecimalVector2 moveAmount = new DecimalVector2();
        moveAmount.x = distance;
        moveAmount.y = 0.0m;

        if (_isPlayer1 == true)
        {
            _pos.x += moveAmount.x;
            _pos.y += moveAmount.y;
            
			_pos.x = Math.Min(1280m, _pos.x);
        }
        else
        {
            _pos.x -= moveAmount.x;
            _pos.y += moveAmount.y;
            
			_pos.x = Math.Max(1m, _pos.x);
        }
    }

    /// <summary>
    /// Runs once per tick: every timer is counted down first, then each skill's own delays, from
    /// the last skill to the first.
    /// </summary>
    public void decreaseDelay(decimal timeTerm)
    {
        decreasePositionDelay(timeTerm);
        decreaseAttackDelay(timeTerm);
        decreaseSturnDelay(timeTerm);
        decreaseKnockBackDelay(timeTerm);
        decreasePullDelay(timeTerm);
        decreaseBuffTime(timeTerm);

        for (int i = _battleSkillList.Count; i > 0; --i)
        {
            BaseBattleSkill skill = _battleSkillList[i - 1];
            skill.decreaseDelay(timeTerm);
        }
    }

    /// <summary>
    /// Each of these countdowns is floored at 0, so an overshooting timeTerm never leaves a
    /// negative delay.
    /// </summary>
    public void decreasePositionDelay(decimal timeTerm)
    {
        _positionDelay -= timeTerm;
        _positionDelay = Math.Max(0.0m, _positionDelay);
    }

    public void decreaseAttackDelay(decimal timeTerm)
    {
        _attackDelay -= timeTerm;
        _attackDelay = Math.Max(0.0m, _attackDelay);
    }

    /// <summary>
    /// This counts down _sturnTime, the value isSturn reads, not _remainSturnTime, which
    /// addSturnTime sets.
    /// </summary>
    public void decreaseSturnDelay(decimal timeTerm)
    {
        _sturnTime -= timeTerm;
        _sturnTime = Math.Max(0.0m, _sturnTime);
    }

    public void decreaseKnockBackDelay(decimal timeTerm)
    {
        _knockBackTime -= timeTerm;
        _knockBackTime = Math.Max(0.0m, _knockBackTime);
    }

    public void decreasePullDelay(decimal timeTerm)
    {
        _pullTime -= timeTerm;
        _pullTime = Math.Max(0.0m, _pullTime);
    }

    /// <summary>
    /// Unlike the delays above, buff times are not floored at 0 and can go negative. Only entries
    /// with the matching flag count down, and expired entries stay in the lists.
    /// </summary>
    public void decreaseBuffTime(decimal timeTerm)
    {
        foreach (KeyValuePair<FightFunctionBuff.eType, List<FightFunctionBuff.Data>> pair in _data._buffList)
        {
            foreach (FightFunctionBuff.Data data in pair.Value)
            {
                if (data._isRemainTime == true)
                { data._remainTime -= timeTerm; }

                if (data._isInterval == true)
                { data._refInterval -= timeTerm; }
            }
        }

        foreach (KeyValuePair<FightFunctionDeBuff.eType, List<FightFunctionDeBuff.Data>> pair in _data._deBuffList)
        {
            foreach (FightFunctionDeBuff.Data data in pair.Value)
            {
                if (data._isRemainTime == true)
                { data._remainTime -= timeTerm; }

                if (data._isInterval == true)
                { data._refInterval -= timeTerm; }
            }
        }
    }

    public bool isAttack()
    {
        if (_attackDelay > 0.0m) { return false; }

        return true;
    }

    public bool isMove()
    {
        if (_positionDelay > 0.0m) { return false; }

        return true;
    }

    /// <summary>
    /// An object is reported dead only when the query time is strictly after its recorded death
    /// time. Example: hp reaches 0 at 3.0, so isDeath(3.0) is false while isDeath(3.1) is true if
    /// hp is still ≤ 0. This lets actions at the same moment still treat it as alive.
    /// </summary>
    public bool isDeath(decimal time)
    {
        if (_deathTime >= time) { return false; }

        if (_curHp <= 0) { return true; }

        return false;
    }

    public bool isSturn()
    {
        if (_sturnTime > 0.0m) { return true; }

        return false;
    }

    public bool isKnockBack()
    {
        if (_knockBackTime > 0.0m) { return true; }

        return false;
    }

    public bool isPull()
    {
        if (_pullTime > 0.0m) { return true; }

        return false;
    }

    /// <summary>
    /// Runs three passes over the skills at the current battle time, in this order: hit-triggered
    /// skills, only when a hit was flagged; hp-threshold skills; and death-count skills. A later
    /// pass sees any hp change made by an earlier one.
    /// </summary>
    public void checkEtcAttack()
    {
        // 피격 당했을 경우
        if (_isHitOnTime)
        {
            for (int i = _battleSkillList.Count; i > 0; --i)
            {
                BaseBattleSkill skill = _battleSkillList[i - 1];

                if (skill.isSkill(BaseBattleSkill.eSkillActiveType.checkHit, _player._battle._time))
                {
                    skill.action(_player._battle._time);
                }
            }
        }
        
        // 체크을 한번 해주고 나서 특정 hp에 대해서 판단
        BattleActionFormat data = new BattleActionFormat();
        data._time = _player._battle._time;
        for (int i = _battleSkillList.Count; i > 0; --i)
        {
            BaseBattleSkill skill = _battleSkillList[i - 1];

            if (skill.isSkill(BaseBattleSkill.eSkillActiveType.checkHp, _player._battle._time))
            {
                skill.action(_player._battle._time);
            }
        }

        for (int i = _battleSkillList.Count; i > 0; --i)
        {
            BaseBattleSkill skill = _battleSkillList[i - 1];

            if (skill.isSkill(BaseBattleSkill.eSkillActiveType.checkDeathCount, _player._battle._time))
            {
                skill.action(_player._battle._time);
            }
        }  
    }

    /// <summary>
    /// Negative dotHeal values are ignored. The total is rounded up and applied through changeHp,
    /// which caps hp at getBattleHp. The heal is then recorded as a type 2/3 action with a snapshot
    /// of the buff owner as the actor and a snapshot of this object as the target, carrying the
    /// negative amount.
    /// </summary>
    public void checkDotHeal(Battle battle)
    {
        decimal damage = 0;

        BattleObject buffOwner;

        foreach (decimal value in _data.getBuffList(FightFunctionBuff.eType.dotHeal, out buffOwner))
        {
            if (value >= 0)
            { damage += Math.Max(0, value); }
        }

        if (damage > 0)
        {
            int heel = (int)Math.Ceiling(damage);

            if (heel != 0)
            {
                changeHp(heel, _player._battle._time);

                BattleActionFormat newAction = new BattleActionFormat();
                newAction._time = _player._battle._time;
                newAction._type1 = 2;
                newAction._type2 = 3;
                newAction._actionObject = BattleObject.Copy(buffOwner);
                newAction._objectList.Add(BattleObject.Copy(this, -heel));
                newAction._value1 = 40;
                battle._listData.Add(newAction);
            }
        }
    }

    /// <summary>
    /// Processes each debuff type from bleed to frame, by enum order and inclusive of both ends.
    /// Each type's total is rounded up, protection absorbs part of it, and the type-specific
    /// percent reduction is applied. Example: 25 damage with 10 protection leaves 15; a reduction
    /// of 2500 (a quarter of 10000) gives 15 − 3.75 = 11.25, which Convert.ToInt32 rounds to 11.
    /// </summary>
    public void checkDotDamage(Battle battle)
    {
        for (FightFunctionDeBuff.eType type = FightFunctionDeBuff.eType.bleed; type <= FightFunctionDeBuff.eType.frame; type++)
        {
            decimal damage = 0;

            BattleObject deBuffOwner;

            foreach (decimal value in _data.getDeBuffList(type, out deBuffOwner))
            {
                if (value >= 0)
                { damage += Math.Max(0, value); }
            }

            if (damage > 0)
            {
                int damageInt = (int)Math.Ceiling(damage);

                decimal protectionDamage = 0;

                foreach (decimal val in _data.getBuffList(FightFunctionBuff.eType.protection, _actionBuffList))
                {
                    protectionDamage += val;
                }

                if (protectionDamage > 0)
                {
                    decimal decreaseDamage = 0;
                    // Absorbs min(protection, damage) and consumes that much of the protection
                    // buff through decreaseBuffValue.
                    if (protectionDamage - damageInt >= 0)
                    { decreaseDamage = damageInt; }
                    else
                    { decreaseDamage = protectionDamage; }

                    _data.decreaseBuffValue(FightFunctionBuff.eType.protection, decreaseDamage, 0);

                    damageInt = Convert.ToInt32(damageInt - decreaseDamage);
                }

                decimal decreaseDamagePercentMax = 0;

                if (type == FightFunctionDeBuff.eType.bleed)
                {
                    foreach (decimal decreaseDamagePercentValue in _data.getBuffList(FightFunctionBuff.eType.decrease_bleed, _actionBuffList))
                    {
                        decreaseDamagePercentMax += decreaseDamagePercentValue;
                    }
                }
                else if (type == FightFunctionDeBuff.eType.poison)
                {
                    foreach (decimal decreaseDamagePercentValue in _data.getBuffList(FightFunctionBuff.eType.decrease_poison, _actionBuffList))
                    {
                        decreaseDamagePercentMax += decreaseDamagePercentValue;
                    }
                }
                else if (type == FightFunctionDeBuff.eType.frame)
                {
                    foreach (decimal decreaseDamagePercentValue in _data.getBuffList(FightFunctionBuff.eType.decrease_frame, _actionBuffList))
                    {
                        decreaseDamagePercentMax += decreaseDamagePercentValue;
                    }
                }

                if (decreaseDamagePercentMax > 0)
                {
                    // Percent values are in units of 1/10000, and the sum is capped at 10000 so
                    // the damage cannot become negative.
                    decreaseDamagePercentMax = Math.Min(10000m, decreaseDamagePercentMax);
                    damageInt = Mathf.Max(0, Convert.ToInt32(damageInt - (damageInt * (decreaseDamagePercentMax / 10000.0m))));
                }

                if (damageInt != 0)
                {
                    changeHp(-damageInt, _player._battle._time);

                    BattleActionFormat newAction = new BattleActionFormat();
                    newAction._time = _player._battle._time;
                    newAction._type1 = 2;
                    newAction._type2 = 4;
                    // The type2 4 record carries the debuff type in _value1 and the damage
                    // actually dealt after absorption and reduction.
                    newAction._actionObject = BattleObject.Copy(deBuffOwner);
                    newAction._objectList.Add(BattleObject.Copy(this, damageInt));
                    newAction._value1 = (int)type;
                    battle._listData.Add(newAction);
                }
            }
        }
    }

    /// <summary>
    /// The loop enumerates a copy, so writing to the original map leaves the enumeration intact;
    /// each existing counter goes up by exactly one.
    /// </summary>
    public void increaseAttackCount()
    {
        foreach (KeyValuePair<int, int> pair in new Dictionary<int, int>(_normalAttackCount))
        {
            ++_normalAttackCount[pair.Key];
        }
    }

    /// <summary>
    /// Besides advancing the hit counters, this marks the object as hit so the next checkEtcAttack
    /// runs hit-triggered skills.
    /// </summary>
    public void increaseHitCount()
    {
        _isHitOnTime = true;

        foreach (KeyValuePair<int, int> pair in new Dictionary<int, int>(_normalHitCount))
        {
            ++_normalHitCount[pair.Key];
        }
    }
}
