/*
 * Binds one designed skill to a battle object, builds its fight functions, and decides when the
 * skill fires. init checks the skill's allowed sides, creates one fight function per design entry
 * through the type switch, registers per-slot attack and hit counters on the battle object, and
 * starts the skill through releaseSkill. Each check calls isSkill first: it latches activation
 * from the active conditions, then tests use conditions, cooldown, remaining uses and whether any
 * function finds targets. action then runs the functions that found targets, releases any skills
 * in the reset list, and releases this skill. Skills share the battle object's attack delay, its
 * slot-keyed counters and its previous-enemy streak fields.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 배틀하는 유저사이에서 생성해서 관리중입니다. 스킬을 고유하기 위해서..
/// </summary>
public class BaseBattleSkill{

    #region Enum


    /// <summary>
    /// 스킬이 활성화가 되는 종류입니다..
    /// </summary>
    public enum eSkillActiveType
    {
        /// <summary>
        /// Picks which condition codes isConditionCheck looks at: checkAttack reads codes 0, 1, 6,
        /// 8 and 9; checkHit reads 7; checkHp reads 2 and 3; checkDeathCount reads 4 and 5.
        /// </summary>
        checkAttack = 0,
        checkHit,
        checkHp,
        checkDeathCount,
    }

    /// <summary>
    /// 공격 타입입니다.. (getFightType 값, fightType1~5)
    /// </summary>
    public enum eSkillFightType
    {
        None = 0,
        physical,
        magic,
        remote,
        mind,
        hide,
    }


    #endregion //Enum

    #region Member



    /// <summary>
    /// 활성화 여부입니다..
    /// </summary>
    private bool _isActive;

    /// <summary>
    /// 현재 스킬 슬롯값입니다..
    /// </summary>
    private byte _curSkillSlot;

    /// <summary>
    /// Holds only the functions whose own init succeeded, in design order; isSkill asks each for
    /// targets and action runs them in this order.
    /// </summary>
    protected List<BaseFightFunction> _fightFunctionList = new List<BaseFightFunction>();

    /// <summary>
    /// 스킬 디자인
    /// </summary>
    protected DesignSkill _designSkill;

    /// <summary>
    /// 캐릭터
    /// </summary>
    protected BattleObject _battleObj;

    /// <summary>
    /// 스킬 유지 시간
    /// </summary>
    protected decimal _durationTime;

    /// <summary>
    /// 스킬 횟수
    /// </summary>
    protected short _activeCount;

    /// <summary>
    /// 남은 딜레이 시간
    /// </summary>
    public decimal _delayAmount;

    /// <summary>
    /// Set by isConditionCheck when condition code 1 passes; releaseSkill reads it to reset the
    /// battle object's previous-enemy streak.
    /// </summary>
    public bool _isPrevEnemyAttackCondition;

    /// <summary>
    /// Set when condition code 6 passes; releaseSkill clears it and zeroes this slot's normal
    /// attack count.
    /// </summary>
    public bool _isNormalAttackCondition;

    /// <summary>
    /// Set when condition code 7 passes; releaseSkill clears it and zeroes this slot's normal hit
    /// count.
    /// </summary>
    public bool _isNormalHitCondition;

    #endregion //Member

    #region Constructor


    public BaseBattleSkill()
    {

    }


    #endregion //Constructor

    #region Method

    /// <summary>
    /// 데이터 초기화
    /// </summary>
    /// <param name="battleObj">
    /// 배틀 게임 오브젝트
    /// </param>
    /// <param name="battleType">
    /// 양쪽 어느 진영이냐 
    /// </param>
    /// <param name="designSkill">
    /// 디자인 스킬 
    /// </param>
    /// <param name="skillSlot">
    /// 스킬 슬롯
    /// </param>
    /// <returns></returns>
    public virtual bool init(BattleObject battleObj, Battle.BattleType battleType, DesignSkill designSkill, byte skillSlot)
    {
        // On any rejection the skill fields stay unassigned, so the caller must discard a skill
        // whose init returns false.
        if(battleObj == null)
        {
            return false;
        }

        if(designSkill == null)
        {
            return false;
        }

        // A 0 in the battle type list allows either side; otherwise the side must be listed. For
        // example, a list of {1} with side 2 fails init.
        if (!designSkill._battleTypeList.Contains(0))
        {
            bool isRightType = false;
            foreach (var battleTypeValue in designSkill._battleTypeList)
            {
                if(battleTypeValue == ((byte)battleType))
                {
                    isRightType = true;
                    break;
                }
            }

            if(!isRightType)
            {
                return false;
            }
        }

        List<DesignFightFunction> designFunction = designSkill.getFightFunction();
        foreach (var data in designFunction)
        {
            if(data == null)
            {
                continue;
            }

            BaseFightFunction newFunction = null;
            // A type with no case here leaves newFunction null, so that entry is skipped rather
            // than failing the whole skill.
            switch ((BaseFightFunction.eBattleSkillType)data._type)
            {
                case BaseFightFunction.eBattleSkillType.TargetAttack:         // 타겟 공격
                    newFunction = new FightFunctionTargetAttack();
                    break;
      
                case BaseFightFunction.eBattleSkillType.KnockBack:            // 넉백
                    newFunction = new FightFunctionKnockBack();
                    break;

                case BaseFightFunction.eBattleSkillType.Sturn:                // 스턴
                    newFunction = new FightFunctionSturn();
                    break;

                case BaseFightFunction.eBattleSkillType.Buff:                 // 버프
                    newFunction = new FightFunctionBuff();
                    break;

                case BaseFightFunction.eBattleSkillType.PierceDecrease:       // 관통 감소
                    newFunction = new FightFunctionPierceDecrease();
                    break;

                case BaseFightFunction.eBattleSkillType.Heal:                 // 치유
                    newFunction = new FightFunctionHeal();
                    break;

                case BaseFightFunction.eBattleSkillType.Vampire:              // 흡혈
                    newFunction = new FightFunctionVampire();
                    break;

                case BaseFightFunction.eBattleSkillType.ConsecutiveAttack:    // 연속 공격
                    newFunction = new FightFunctionConsecutiveAttack();
                    break;

                case BaseFightFunction.eBattleSkillType.DeBuff:               // 디버프
                    newFunction = new FightFunctionDeBuff();
                    break;

                case BaseFightFunction.eBattleSkillType.PullEnemy:               // 끌어오기
                    newFunction = new FightFunctionPullEnemy();
                    break;

                case BaseFightFunction.eBattleSkillType.Pull:               // 당기기
                    newFunction = new FightFunctionPull();
                    break;

                case BaseFightFunction.eBattleSkillType.AttackIncrease:               // 공격력 상승
                    newFunction = new FightFunctionAttackIncrease();
                    break;

                case BaseFightFunction.eBattleSkillType.RemoveBuff:               // 버프 삭제
                    newFunction = new FightFunctionRemoveBuff();
                    break;

                case BaseFightFunction.eBattleSkillType.RemoveDebuff:               // 디버프 삭제
                    newFunction = new FightFunctionRemoveDeBuff();
                    break;
                case BaseFightFunction.eBattleSkillType.PercentHeal:               // 퍼센테이지 치료
                    newFunction = new FightFunctionPercentHeal();
                    break;

                case BaseFightFunction.eBattleSkillType.PierceIncrease:               // 관통력 증가
                    newFunction = new FightFunctionPierceIncrease();
                    break;

                case BaseFightFunction.eBattleSkillType.AttackDecrease:               // 공격력 감소
                    newFunction = new FightFunctionAttackDecrease();
                    break;

                case BaseFightFunction.eBattleSkillType.decrease_knockback:               // 넉백감소
                    newFunction = new FightFunctionDecreaseKnockBack();
                    break;

                case BaseFightFunction.eBattleSkillType.decrease_sturn:                         // 스턴 감소
                    newFunction = new FightFunctionDecreaseSturn();
                    break;

                case BaseFightFunction.eBattleSkillType.decrease_enemy_defense:              // 적 방어력 감소
                    newFunction = new FightFunctionEnemyDefense();
                    break;

                case BaseFightFunction.eBattleSkillType.defense_pierce:                    // 방어력 관통
                    newFunction = new FightFunctionDefensePierce();
                    break;

                case BaseFightFunction.eBattleSkillType.decrease_pierce:                      // 관통력 감소(브레이크 패이션)
                    newFunction = new FightFunctionDecreasePierce();
                    break;

                case BaseFightFunction.eBattleSkillType.decrease_enemy_attack_m:                // 적 공격력 감소(도발)
                    newFunction = new FightFunctionDecreaseEnemyAttackM();
                    break;

                case BaseFightFunction.eBattleSkillType.protection:                   // 보호
                    newFunction = new FightFunctionProtection();
                    break;

                case BaseFightFunction.eBattleSkillType.decrease_enemy_attack:      // 적 공격력 감소
                    newFunction = new FightFunctionDecreaseEnemyAttack();
                    break;

                case BaseFightFunction.eBattleSkillType.reflection:                 // 반사
                    newFunction = new FightFunctionReflection();
                    break;

                case BaseFightFunction.eBattleSkillType.protection_count:                 // 보호
                    newFunction = new FightFunctionProtectionCount();
                    break;

                case BaseFightFunction.eBattleSkillType.igonore_knockback:                 // 넉백 무시
                    newFunction = new FightFunctionIgnoreKnockBack();
                    break;

                case BaseFightFunction.eBattleSkillType.ignore_sturn:                 // 스턴 무시
                    newFunction = new FightFunctionIgnoreSturn();
                    break;

                case BaseFightFunction.eBattleSkillType.bleed:                 // 출혈
                    newFunction = new FightFunctionBleed();
                    break;

                case BaseFightFunction.eBattleSkillType.poison:                 // 구속
                    newFunction = new FightFunctionPoison();
                    break;

                case BaseFightFunction.eBattleSkillType.frame:                 // 실명
                    newFunction = new FightFunctionFrame();
                    break;
          }

            // Each function is handed this skill so it can read the design skill when it logs its
            // action.
            if(newFunction != null && newFunction.init(this, battleObj, data))
            {
                _fightFunctionList.Add(newFunction);
            }
        }

        // A skill with no working function is refused, since action could never count a successful
        // step.
        if (_fightFunctionList.Count < 1)
        {
            return false;
        }

        // These must be assigned before releaseSkill, which reads the design skill and the battle
        // object.
        _designSkill = designSkill;
        _battleObj = battleObj;
        _curSkillSlot = skillSlot;

        // Counters are keyed by skill slot and start at zero; condition codes 6 and 7 compare
        // against them, and releaseSkill resets them.
        _battleObj._normalAttackCount.Add(_curSkillSlot, 0);
        _battleObj._normalHitCount.Add(_curSkillSlot, 0);

        // releaseSkill runs here to set the attack delay and clear the flags. Its cooldown is then
        // overwritten with 0 so the skill is ready at once, and its count change is undone by
        // reloading the design count below.
        releaseSkill();
        _delayAmount = 0;

        // A design count of 0 means unlimited; isSkill only enforces the count when the design
        // value is above zero, and releaseCount then keeps it at 9999.
        _activeCount = _designSkill._activeCount;

        return true;
    }

    /// <summary>
    /// 실제 행동을 실행하는 곳입니다.
    /// </summary>
    /// <param name="time">
    /// 현재 시간입니다.
    /// </param>
    /// <returns>
    /// 실행 여부 입니다.
    /// </returns>
    public virtual bool action(decimal time)
    {
        // Counts functions that had targets and whose action reported success; zero means the
        // skill did nothing and nothing is reset.
        byte acitonCount = 0;
        foreach (var function in _fightFunctionList)
        {
            // Depends on the target list filled by getTarget during the preceding isSkill call, so
            // isSkill must run before action in the same step.
            if(!function.isSkillTarget())
            {
                continue;
            }

            if(function.action(time))
            {
                acitonCount++;
            }
        }

        if(acitonCount < 1)
        {
            return false;
        }

        if(_designSkill._attackCountUp)
        {
            _battleObj.increaseAttackCount();
        }

        // Each entry is a design skill index; every other skill on the battle object with that
        // index is released, which restarts its cooldown and uses up one of its counts.
        for (int i = 0; i < _designSkill._resetTargetList.Count; i++)
        {
            int skillTarget = _designSkill._resetTargetList[i];
            // 자신에 인덱스값과 같은 스킬은 가장 후 순위로 처리합니다..
            for (int j = _battleObj._battleSkillList.Count; j > 0; j--)
            {
                BaseBattleSkill checkSkill = _battleObj._battleSkillList[j - 1];
                if (_designSkill._index == checkSkill._designSkill._index)
                {
                    continue;
                }

                if (skillTarget == checkSkill._designSkill._index)
                {
                    checkSkill.releaseSkill();
                }
            }
        }

        releaseSkill();

        return true;
    }
    
    /// <summary>
    /// 액티브 스킬이 될 수 있는지 체크해서 액티브 여부를 설정해줍니다.
    /// </summary>
    /// <param name="type">
    /// 타입입니다.
    /// </param>
    /// <param name="time">
    /// 현재 시간입니다.
    /// </param>
    public void changeActiveState(eSkillActiveType type, decimal time)
    {
        // Activation is latched; nothing in this class sets it back to false.
        if(_isActive)
        {
            return;
        }

        // Passing true selects the active-condition lists and skips the attack-delay gate that
        // applies to use checks.
        if(isConditionCheck(time, type ,true))
        {
            _isActive = true;
        }
    }

    /// <summary>
    /// 스킬을 체크합니다.
    /// </summary>
    /// <param name="type">
    /// 스킬 활성화 타입
    /// </param>
    /// <param name="time">
    /// 지금 시간..
    /// </param>
    /// <returns>
    /// 스킬 사용 가능 여부
    /// </returns>
    public bool isSkill(eSkillActiveType type, decimal time)
    {
        // The order matters: activation latch, use conditions, cooldown, remaining uses, then
        // target search. The search runs last because it fills each function's target list for
        // action.
        changeActiveState(type, time);

        if (!_isActive)
        {
            return false;
        }

        if (!isConditionCheck(time, type, false))
        {
            return false;
        }

        if (!isCoolTime())
        {
            return false;
        }
       
        // For example, with a design count of 3, init sets 3 and each release subtracts one, so
        // after three uses the value is 0 and the skill is blocked.
        if(_designSkill._activeCount > 0 && _activeCount <=0)
        {
            return false;
        }

        byte checkTargetCount = 0;
        // Every function is asked for targets even after one succeeds, so each has a fresh target
        // list before action runs.
        foreach (var function in _fightFunctionList)
        {
            if(function.getTarget(time))
            {
                checkTargetCount++;
            }
        }

        if(checkTargetCount <1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 쿨타임이 끝났는지 여부입니다.
    /// </summary>
    /// <returns></returns>
    public virtual bool isCoolTime()
    {
        // Values at or below 0.1 count as ready, so small leftovers from decreaseDelay steps don't
        // hold the skill back.
        if (_delayAmount > (decimal)0.1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 쿨타임을 감소할때 사용합니다..
    /// </summary>
    /// <param name="timeTerm">
    /// 감소시킬 시간입니다.
    /// </param>
    public virtual void decreaseDelay(decimal timeTerm)
    {
        // Not clamped; the delay can go below zero, and isCoolTime still treats that as ready.
        _delayAmount -= timeTerm;
    }

    /// <summary>
    /// 스킬 조건에 맞는 스킬인지 체크합니다..
    /// </summary>
    /// <param name="time">
    /// 현재 시간입니다..
    /// </param>
    /// <param name="skillActiveType">
    /// 스킬이 암거나 남발하지 못하게 걸러줍니다..
    /// </param>
    /// <param name="isCheckActive">
    /// 활성화 조건을 체크하는지 여부입니다..
    /// </param>
    /// <returns>
    /// 조건 충족 여부입니다..
    /// </returns>
    protected virtual bool isConditionCheck(decimal time, eSkillActiveType skillActiveType, bool isCheckActive)
    {
        // Only use checks on an attack event are gated here: when the design ties the skill to
        // attack speed, the object's attack delay must be at most 0.1.
        if(!isCheckActive)
        {
            if (skillActiveType == eSkillActiveType.checkAttack)
            {
                if (_designSkill._attackSpeedOn)
                {
                    if (_battleObj._attackDelay > (decimal)0.1)
                    {
                        return false;
                    }
                }
            }            
        }

        List<short> conditionList;
        List<float> conditionValueList;
        if (isCheckActive)
        {
             conditionList = _designSkill._activeConditionList;
             conditionValueList = _designSkill._activeConditionValueList;
        }
        else
        {
            conditionList = _designSkill._conditionList;
            conditionValueList = _designSkill._conditionValueList;
        }


        // Conditions are alternatives: the first one met returns true. An empty condition list, or
        // a value list shorter than the condition list at that point, returns false.
        for (int i = 0; i < conditionList.Count; i++)
        {
            if (conditionValueList.Count < (i + 1))
            {
                return false;
            }

            short conditionValue = conditionList[i];
            // The float value becomes decimal; (int) and (byte) casts below truncate it, so 2.9
            // compares as 2.
            decimal checkValue = (decimal)conditionValueList[i];

            if (skillActiveType == eSkillActiveType.checkAttack)
            {

                // Code 0 makes the skill usable on any attack check with no further test.
                if (conditionValue == 0)
                {
                    return true;
                }
                else if (conditionValue == 1)
                {
                    if (_battleObj._prevAttackEnemyCount >= (int)checkValue)
                    {
                        _isPrevEnemyAttackCondition = true;
                        return true;
                    }
                }
                else if(conditionValue == 6)
                {
                    if (_battleObj._normalAttackCount.ContainsKey(_curSkillSlot) && _battleObj._normalAttackCount[_curSkillSlot] >= (int)checkValue)
                    {
                        _isNormalAttackCondition = true;
                        return true;
                    }
                }
                else if (conditionValue == 8)
                {
                    // Scales the HP ratio so full HP is 10000. For example, 50 of 200 gives 0.25 ×
                    // 100000 × 0.1 = 2500. maxHp must be nonzero, since decimal division by zero
                    // throws.
                    decimal hpPer = (((decimal)_battleObj._curHp / (decimal)_battleObj._maxHp) * (decimal)100000) * (decimal)0.1;

                    // Code 8 passes at or below the threshold; code 9 below passes at or above it.
                    if (hpPer <= checkValue)
                    {
                        return true;
                    }
                }
                else if (conditionValue == 9)
                {
                    decimal hpPer = (((decimal)_battleObj._curHp / (decimal)_battleObj._maxHp) * (decimal)100000) * (decimal)0.1;
                    if (hpPer >= checkValue)
                    {
                        return true;
                    }
                }
            }
            else if (skillActiveType == eSkillActiveType.checkHit)
            {
                if(conditionValue == 7)
                {
                    if (_battleObj._normalHitCount.ContainsKey(_curSkillSlot) && _battleObj._normalHitCount[_curSkillSlot] >= (int)checkValue)
                    {
                        _isNormalHitCondition = true;
                        return true;
                    }
                }
            }
            else if (skillActiveType == eSkillActiveType.checkHp)
            {
                if(conditionValue == 2)
                {
                    // Under hit checks, codes 2 and 3 use the same 10000 scale as codes 8 and 9 do
                    // for attack checks.
                    decimal hpPer = (((decimal)_battleObj._curHp / (decimal)_battleObj._maxHp) * (decimal)100000) * (decimal)0.1;

                    if (hpPer <= checkValue)
                    {
                        return true;
                    }
                }
                else if(conditionValue == 3)
                {
                    decimal hpPer = (((decimal)_battleObj._curHp / (decimal)_battleObj._maxHp) * (decimal)100000) * (decimal)0.1;

                    if (hpPer >= checkValue)
                    {
                        return true;                        
                    }
                }
            }
            else if (skillActiveType == eSkillActiveType.checkDeathCount)
            {
                if(conditionValue == 4)
                {
                    // Code 4 compares the owner's checkDeathCount result and code 5 the enemy
                    // player's. The decimal-to-byte cast truncates and throws if the value is
                    // outside 0 to 255.
                    if(_battleObj._player.checkDeathCount(time) >= ((byte)checkValue))
                    {
                       return true;
                    }
                }
                else if(conditionValue == 5)
                {
                    if (_battleObj._player._enemyPlayer.checkDeathCount(time) >= ((byte)checkValue))
                    {
                        return true;
                    }
                }
            }

        }
        return false;
    }

    /// <summary>
    /// 액티브 스킬이 되었을시에 초기화를 시키는 함수 입니다..
    /// </summary>
    protected virtual void releaseSkill()
    {
        // When the design doesn't set _resetAttackSpeed, using the skill restarts the object's
        // attack delay from its attack speed.
        if(!_designSkill._resetAttackSpeed)
        {
            _battleObj._attackDelay = (decimal)_battleObj._data.getAttackSpeed();
        }

        // A design delay of 0.1 or less falls back to attack speed as the cooldown. For example, a
        // delay of 0 with attack speed 1.5 gives a 1.5 cooldown.
        if ((decimal)_designSkill._delay <= (decimal)0.1)
        {
            _delayAmount = (decimal)_battleObj._data.getAttackSpeed();
        }
        else
        {
            _delayAmount = (decimal)_designSkill._delay;
        }

        releaseCount();

        // Resets the tracked enemy slot and streak that condition code 1 compared against; this
        // flag itself is not cleared here.
        if (_isPrevEnemyAttackCondition)
        {
            _battleObj._prevAttackEnemy = 100;
            _battleObj._prevAttackEnemyCount = 0;
        }

        if (_isNormalAttackCondition)
        {
            _isNormalAttackCondition = false;
            // Resets only this skill's slot, so skills in other slots keep their own counts.
            _battleObj._normalAttackCount[_curSkillSlot] = 0;
        }
        if(_isNormalHitCondition)
        {
            _isNormalHitCondition = false;
            _battleObj._normalHitCount[_curSkillSlot] = 0;
        }
    }

    /// <summary>
    /// 카운트 값을 초기화합니다.
    /// </summary>
    protected virtual void releaseCount()
    {
        // For a design count of 0 the count is refilled to 9999 on every release, so it never runs
        // out. Otherwise each release uses up one.
        if(_designSkill._activeCount == 0)
        {
            _activeCount = 9999;
        }
        else
        {
            _activeCount--;
        }
    }


    /// <summary>
    /// Returns the skill's own list, not a copy, so changes by callers affect what isSkill and
    /// action iterate.
    /// </summary>
    public List<BaseFightFunction> getFightFunctionList()
    {
        return _fightFunctionList;
    }

    /// <summary>
    /// 그대로 받을수 있게 넣어줍니다..
    /// </summary>
    /// <returns></returns>
    public DesignSkill getDesignSkill()
    {
        return _designSkill;
    }

    #endregion //Method
}
