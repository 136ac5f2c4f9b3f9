using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스킬에 담겨있는 내용입니다..
/// </summary>
/// <remarks>
/// 주의 사항 : 
/// 1) 상속을 받으면 반드시 init를 호출해주셔야 합니다.
/// </remarks>
public class BaseFightFunction {

    /// <summary>
    /// 배틀액션 포맷입니다..
    /// </summary>
    protected BattleActionFormat _format;

    /// <summary>
    /// 스킬입니다..
    /// </summary>
    protected BaseBattleSkill _baseSkill;

    /// <summary>
    /// 디자인 Fight 함수 입니다. 안에서 반지름이나, 데미지 비율등 텍스트로 되어 있는 데이터들이
    /// 있으니 잘 파악 해주세요..
    /// </summary>
    protected DesignFightFunction _designFightFunction;

    /// <summary>
    /// 배틀 오브젝트..
    /// </summary>
    protected BattleObject _battleObj;

    /// <summary>
    /// 타겟 오브젝트 입니다..
    /// </summary>
    protected BattleObject _targetObject;

    /// <summary>
    /// 스킬 타겟리스트입니다.. 메인 타겟이 제 1순위로 들어갑니다..
    /// </summary>
    protected List<BattleObject> _targetList = new List<BattleObject>();

    #region Enum


    /// <summary>
    /// 스킬 타입입니다..
    /// </summary>
    public enum eBattleSkillType
    {
        None = 0,
        TargetAttack,       //1. 타겟 공격
        KnockBack,          //2. 넉백
        Sturn,              //3. 스턴
        Buff,               //4. 버프
        PierceDecrease,     //5. 관통력 감소
        Heal,               //6. 회복
        Vampire,            //7. 흡혈
        ConsecutiveAttack,  //8. 연속 공격
        DeBuff,             //9. 디버프
        Provoke,            //10. 도발
        PullEnemy,          //11. 끌어오기
        Pull,               //12. 당기기
        AttackIncrease,     // 13. 공격력 증가
        RemoveBuff,         // 14. 버프 삭제
        RemoveDebuff,       // 15. 디버프 삭제
        PercentHeal,        // 16. 체력 비례 회복
        PierceIncrease,     // 17. 관통력 증가
        AttackDecrease,     // 18. 공격력 감소
        decrease_knockback = 101,   // 넉백 감소
        decrease_sturn,             // 스턴 감소
        decrease_enemy_defense,     // 적 방어력 감소
        defense_pierce,             // 방어력 관통
        decrease_pierce,            // 관통력 감소 (브레이크 패이션)
        decrease_enemy_attack_m,    // 적 공격력 감소 - MELEE(도발)
        protection,                 // 보호
        decrease_enemy_attack,      // 적 공격력 감소
        reflection,                 // 반사
        protection_count,           // 보호 - count used.
        igonore_knockback,            // 넉백 무시
        ignore_sturn,                // 스턴 무시
        bleed = 201,                 // 출혈
        poison,                      // 구속
        frame,                       // 실명
        Size,
    }

    #endregion //Enum


    #region Constructor



    public BaseFightFunction()
    {

    }

    #endregion //Constructor

    #region Method


    /// <summary>
    /// 초기화 함수 입니다.
    /// </summary>
    /// <param name="baseSkill">
    /// 베이스 스킬
    /// </param>
    /// <param name="battleObj">
    /// 배틀 오브젝트 바로바로 넣으세요..
    /// </param>
    /// <param name="designFightFunction">
    /// 다자인 FightFunction 거기서 레벨가서 값 받으세요..
    /// </param>
    /// <returns></returns>
    public virtual bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        if(baseSkill == null)
        {
            return false;
        }

        if(battleObj == null)
        {
            return false;
        }

        if(designFightFunction == null)
        {
            return false;
        }

        _baseSkill = baseSkill;
        _battleObj = battleObj;
        _designFightFunction = designFightFunction;

        return true;
    }


    /// <summary>
    /// 스킬 사용을 배틀 기록에 남깁니다..
    /// </summary>
    /// <param name="time">현재 시간</param>
    /// <returns>유무</returns>
    public virtual bool action(decimal time)
    {
        _format = new BattleActionFormat();
        _format._time = _battleObj._player._battle._time;
        _format._type1 = (byte)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK;
        _format._type2 = (byte)BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_SKILL;
        _format._value1 = (short)_baseSkill.getDesignSkill()._index;           // 스킬 번호.
        _format._value2 = (short)_designFightFunction._index;                  // 스킬쪽 스킬 함수 번호
        _format._value4 = (byte)_baseSkill.getDesignSkill()._level;            // 스킬 레벨..
        _format._value5 = (byte)_designFightFunction._index;                  // 스킬쪽 스킬 함수 번호

        _battleObj._player._battle._listData.Add(_format);
        // The previous-target streak is updated from the targets chosen in getTarget, so getTarget
        // must run before action.
        addEnemyAttackCount();

        return true;
    }

    /// <summary>
    /// 타겟리스트를 받는 함수입니다.. 타입에 따라서 거르는 것을 바꾸고 싶으신가요 
    /// 그럼 이 부분을 변경해주시면 될 거 같습니다..  반지름 내 타입이라면 거기서 걸러주고 있습니다..
    /// </summary>
    /// <param name="time">
    /// 현재 시간
    /// </param>
    /// <returns></returns>
    public virtual bool getTarget(decimal time)
    {
        // The list is cleared first, so isSkillTarget reports false when no target is found.
        _targetList.Clear();


        List<BattleObject> skillTargetList = new List<BattleObject>();

        // This is the enemy side's live list, which gets sorted in place. It is put back to slot
        // order on both return paths below, but not on the Self path, where it is never sorted.
        skillTargetList = getSkillTargetList();

        // 본인 자신을 타깃으로 스킬을 쓰는 경우가 잇습니다.
        if (_designFightFunction._targetPriorityList.Contains((byte)BattleTargetPriority.Self))
        {
            // When the priority list contains Self, the owner is the only target, even if it is
            // dead. Filter, range and count are not checked.
            _targetList.Add(_battleObj);
            _targetObject = _targetList[0];
            return true;
        }


        BattleObjectSort.SortByPriority(skillTargetList, _designFightFunction, _battleObj._isPlayer1, time);
        getTargetList(skillTargetList, time);

        if(_targetList.Count < 1)
        {
            BattleObjectSort.SortBySlotAsc(skillTargetList);
            return false;
        }

        _targetObject = _targetList[0];


        // 반경 타겟이라면 넣어주는 과정을 다시 한번 거쳐줍니다.
        if (_designFightFunction._rangeType != (byte)BattleRangeType.Self)
        {
            _targetList.Clear();
            _targetList.Add(_targetObject);
            getTargetList(skillTargetList, time, true);
        }

        BattleObjectSort.SortBySlotAsc(skillTargetList);

        return true;
    }

    protected void getTargetList(List<BattleObject> skillTargetList, decimal time, bool isCheckRangeBoundary = false)
    {
        for (int i = 0; i < skillTargetList.Count; i++)
        {
            BattleObject target = skillTargetList[i];
            if(target.isDeath(time))
            {
                continue;
            }

            // 메인 타겟을 찾고, 그 메인 타겟 기준으로 반경을 체크해야될 때
            if (!isCheckRangeBoundary && _designFightFunction._rangeType != (byte)BattleRangeType.Self && _targetList.Count > 0)
            {
                break;
            }

            AliveObject data = target._data;
            if(data == null)
            {
                continue;
            }

            // The count check happens before the new unit is added. With _targetCount at 0 or
            // below, no limit ever applies.
            if (_designFightFunction._targetCount > 0 && _targetList.Count == _designFightFunction._targetCount)
            {
                break;
            }

            // An empty filter list, or one that contains 0, lets every fight type through.
            if (_designFightFunction._targetFilterList.Count > 0
                && !_designFightFunction._targetFilterList.Contains(0)
                && !_designFightFunction._targetFilterList.Contains(data.getFightType()))
            {
               continue;
            }
            
            // Range Boudnary Check를 하는 경우는 (미리 선정해둔 타겟 반경 범위에 드는지 체크를 해야할때!!!!)
            if (!isCheckRangeBoundary)
            {
                if (!_designFightFunction._isAttackDistance)
                {
                    _targetList.Add(target);
                }
                else if (_battleObj.isAttackBoundary(target, time))
                {
                    _targetList.Add(target);
                }
            }
            else
            {
                // The main target is already first in the list. Skipping it here stops it from
                // being added twice.
                if (_targetObject == target)
                {
                    continue;
                }

                // enemy 진영일경우만 무조건 반전. (flip left & right)
                byte rangeType = _designFightFunction._rangeType;
                // For the player2 side, left and right are swapped, so an area skill covers the
                // same side as seen from the caster.
                if (!_battleObj._isPlayer1)
                {
                    if (rangeType == (byte)BattleRangeType.EnemyRight)
                    {
                        rangeType = (byte)BattleRangeType.EnemyLeft;
                    }
                    else if (rangeType == (byte)BattleRangeType.EnemyLeft)
                    {
                        rangeType = (byte)BattleRangeType.EnemyRight;
                    }
                }

                if (_targetObject.isRangeSkillBoundary(target, rangeType, _designFightFunction._range, time))
                {
                    _targetList.Add(target);
                }
            }
        }

    }

    /// <summary>
    /// 스킬 타겟 리스트를 받는 곳입니다. 
    /// </summary>
    /// <returns></returns>
    protected virtual List<BattleObject> getSkillTargetList()
    {
        return _battleObj._player._enemyPlayer._battleObjectList;
    }

    /// <summary>
    /// 스킬의 타겟이 있는가에 대하여 말해줍니다.
    /// </summary>
    /// <returns>입력해주신 타겟이 있어 스킬을 씁니다.</returns>
    public bool isSkillTarget()
    {
        return _targetList.Count > 0;
    }

    /// <summary>
    /// 이전 공격대상으로 부터 적카운트를 증가시킵니다.
    /// </summary>
    protected virtual void addEnemyAttackCount()
    {
        // 대상이 적으로 공격하였나 체크!
        if (_targetList.Count < 1)
        {
            return;
        }
        // Skills aimed at allies, including self skills, leave the streak alone.
        if (_battleObj._isPlayer1 == _targetList[0]._isPlayer1)
        {
            return;
        }

        // Hitting one enemy again extends the streak. A new enemy restarts it at 1. Hitting
        // several enemies clears it to slot 0 and count 0.
        if (_targetList.Count == 1)
        {
            if (_battleObj._prevAttackEnemy == _targetList[0]._slot)
            {
                _battleObj._prevAttackEnemyCount++;
            }
            else
            {
                _battleObj._prevAttackEnemy = _targetList[0]._slot;
                _battleObj._prevAttackEnemyCount = 1;
            }
        }
        else
        {
            _battleObj._prevAttackEnemy = 0;
            _battleObj._prevAttackEnemyCount = 0;
        }
    }

    /// <summary>
    /// 디자인 값을 그대로 리턴해줍니다.
    /// </summary>
    /// <returns></returns>
    public DesignFightFunction getDesignFightFunction()
    {
        return _designFightFunction;
    }

    #endregion //Method
}
