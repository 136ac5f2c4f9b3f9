/*
 * Drives the on-screen figure of one battle participant. It binds a BattleObject to this Unity
 * object, places it in a lane slot, and spawns its spine body. It then turns battle actions
 * (normal attacks, skills, moves, jumps and death) into animations, sounds, log lines, floating
 * numbers and particle effects. initialize must run first: it sets _posY, _depth and _spineTarget,
 * initializeBattleData then stores _battleObj and sets the position, and initializeGameObjectData
 * builds the HP bar, _objectSpine and _effectRoot that the later methods use. Movement has two
 * phases: move adds pending time to _remainMoveValue, and movePosition spends it tick by tick.
 * Timed buff effects are shared per name and reference-counted, so CreateSkillEffect and
 * RemoveSkillEffect are meant to be called in pairs for the same fight function.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleGameObject : MonoBehaviour
{
    /// <summary>
    /// Battle data this view reflects; set in initializeBattleData and replaced later only by
    /// setBattleObjectData when a newer refCount arrives.
    /// </summary>
    public BattleObject _battleObj = null;
    /// <summary>
    /// The Body/Shadow sprite; its depth is the unit's draw layer, and InGame effects use it as
    /// their render-queue target.
    /// </summary>
    public UIWidget _spineTarget = null;
    public ObjectSpine _objectSpine = null;
    /// <summary>
    /// Child "EffectRoot", parent of hit, bullet, chain and InGame skill effects; it is pushed
    /// forward on z by the same offset as the spine.
    /// </summary>
    GameObject _effectRoot = null;

    /// <summary>
    /// The bottom UI references below are only touched in death, each behind a null check, so any
    /// of them may be left unassigned.
    /// </summary>
    public UISlider _hpSlider = null;
    public UISprite _bottomImage = null;
    public UISprite _bottomJobMark = null;
    public UISprite _bottomDeathMark = null;
    public UILabel _bottomLevelLabel = null;
    public UILabel _bottomNameLabel = null;

    /// <summary>
    /// Set by death; many visual methods return early once it is true.
    /// </summary>
    public bool _isDeath = false;
    /// <summary>
    /// Movement time still owed to this unit; move adds to it and movePosition subtracts from it
    /// each tick until it reaches zero.
    /// </summary>
    public decimal _remainMoveValue = 0;

    /// <summary>
    /// Copied from design data during setup; normalAttack and skill take their own fightType
    /// argument instead of reading this.
    /// </summary>
    public byte _fightType = 0;
    public float _posY = 0f;
    public int _depth = 0;
    /// <summary>
    /// Effect size from design data, multiplied into the scale of InGame effects flagged _isScale.
    /// </summary>
    float _particleScale = 1.0f;

    /// <summary>
    /// Returns false and hides the object when battleObj is null. _posY, _depth and _spineTarget
    /// are set before the two initializers because both read them.
    /// </summary>
    public bool initialize(BattleObject battleObj, int slot, float posY, int depth, int maxObjectCount)
    {
        if(null == battleObj)
        {
            this.gameObject.SetActive(false);
            return false;
        }
        // Assumes the prefab has a Body child that holds a Shadow sprite.
        _spineTarget = this.transform.FindChild("Body").FindChild("Shadow").GetComponent<UISprite>();

        _posY = posY;
        _depth = depth;

        decimal sizeRatio = battleObj._data._sizeRatio;
        // Uniform x/y scale from the data's size ratio, e.g. 1.5 gives (1.5, 1.5, 1); z stays 1.
        this.transform.localScale = new Vector3((float)sizeRatio, (float)sizeRatio, 1f);
        if (battleObj._data is Monster)
        {
            DesignMonster designMonster = (battleObj._data as Monster).getDesignData();
            // Any boss type overrides the passed depth with a fixed 30.
            if (designMonster._isBoss != DesignMonster.BossType.None)
            {
                _depth = 30;
            }
            if (designMonster._isBoss == DesignMonster.BossType.CubeBoss)
            {
                // CubeBoss units are lowered 30 units; this must happen before initializePosition
                // reads _posY.
                _posY -= 30;
            }
        }
        _spineTarget.depth = _depth;

        // Must come before initializeGameObjectData, which returns at once if _battleObj is still
        // null.
        initializeBattleData(battleObj, slot, maxObjectCount);
        initializeGameObjectData(slot);
        return true;
    }

    void initializeGameObjectData(int slot)
    {
        if(null == _battleObj)
            return;
        
        // The object is named after the data index; death later appends " Death".
        this.gameObject.name = _battleObj._data._idx.ToString();

        Transform hpRoot = transform.FindChild("HP");
        // Player 1 uses the "Hp" bar filling right to left, the other side uses "EnemyHP" filling
        // left to right, so the two sides mirror each other.
        if (_battleObj._isPlayer1)
        {
            _hpSlider = hpRoot.FindChild("Hp").GetComponent<UISlider>();
            _hpSlider.fillDirection = UIProgressBar.FillDirection.RightToLeft;
        }
            
        else
        {
            _hpSlider = hpRoot.FindChild("EnemyHP").GetComponent<UISlider>();
            _hpSlider.fillDirection = UIProgressBar.FillDirection.LeftToRight;
        }
        _hpSlider.gameObject.SetActive(true);
        // Can run only after _hpSlider is assigned above.
        updateHp();

        string spineFolder   = string.Empty;
        string spineFileName = string.Empty;

        // Character and Monster design data supply the same five fields; for any other data type
        // the spine strings stay empty and the scale stays 1.
        if (_battleObj._data is Character)
        {
            DesignCharacter designData = (_battleObj._data as Character).getDesignData();
            spineFolder   = designData._spineFolder;
            spineFileName = designData._spineData;
            _particleScale = designData._effectSize;
            _fightType = designData._fightType;
        }
            
        else if (_battleObj._data is Monster)
        {
            DesignMonster designData = (_battleObj._data as Monster).getDesignData();
            spineFolder   = designData._spineFolder;
            spineFileName = designData._spineData;
            _particleScale = designData._effectSize;
            _fightType = designData._fightType;
        }

        // A single shared spine prefab is instantiated under Body and then loaded with this unit's
        // folder and file, starting on the idle animation.
        GameObject prefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        GameObject unit = NGUITools.AddChild(transform.FindChild("Body").gameObject, prefab);
        _objectSpine = unit.GetComponent<ObjectSpine>();
        _objectSpine.Init(spineFolder, spineFileName, ObjectSpine.Animation.idle, _spineTarget);
        _objectSpine.SetRenderQValue(1);
        // Z offset of -(depth+30), e.g. depth 30 gives -60; _effectRoot below gets the same offset
        // so effects and body stay in the same plane.
        _objectSpine.transform.localPosition = new Vector3(0, 0, -(_depth+30));

        _effectRoot = transform.FindChild("EffectRoot").gameObject;
        _effectRoot.transform.localPosition = new Vector3(0, 0, -(_depth+30));

        // Player 1 is flipped on x so it faces the opposing side, matching its rightward movement
        // in movePosition.
        if (_battleObj._isPlayer1)
        {
            _objectSpine.SetFlipX(true);
        }
    }

    void initializeBattleData(BattleObject battleObj, int slot, int maxObjectCount)
    {
        if(null == battleObj)
            return;

        _battleObj = battleObj;
        _battleObj._curHp = battleObj._curHp;

        // Placed after the assignment because initializePosition reads _battleObj._isPlayer1.
        initializePosition(slot, maxObjectCount);
    }

    void EventState(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name.Equals("attack"))
        {
        }            
    }

    /// <summary>
    /// isOwner true means this unit attacked and false means it was hit. The attacker logs, plays
    /// the attack animation once and a sound chosen by fightType; the target logs, shows a floating
    /// number, spawns a hit particle, flashes red for 0.2 and plays the hit sound.
    /// </summary>
    public void normalAttack(decimal time, bool isOwner, byte fightType, float attackDistance, bool isCritical, float damage = 0)
    {
        if (isOwner)
        {
            // NGUI colour tags colour the logged value red when damage is zero or more and green
            // when negative, e.g. -50 becomes "[66FF00]-50".
            string log_value = (damage >= 0) ? "[FF0000]" + damage.ToString() : "[66FF00]" + damage.ToString();
            // The log fields are side (P1/P2), name, slot, coloured value and an optional critical
            // tag.
            BattleScene._battleLog.setString(_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][NORMAL ATTACK] : [데미지] {3} {4}", new object[] { ((_battleObj._isPlayer1) ? "P1" : "P2"), _battleObj._data.getName(), _battleObj._slot, log_value, (isCritical) ? "[크리티컬] " : string.Empty }));

            _objectSpine.ChangeAnimation(ObjectSpine.Animation.attack, false);
            // fightType 3 adds a bullet stretched over attackDistance with a bow sound; 1 and 2
            // only choose a sound, and any other value plays none.
            if (fightType == 3)//원거리
            {
                CreateBulletAttackEffect(attackDistance);
                SoundManager.Instance.PlaySE(Sound.SE___Battle_AttackBow);
            }
            else if (fightType == 1)
            {
                SoundManager.Instance.PlaySE(Sound.SE___Battle_AttackTanker);
            }
            else if (fightType == 2)
            {
                SoundManager.Instance.PlaySE(Sound.SE___Battle_AttackMelee);
            }
        }
        else
        {
            string log_value = (damage >= 0) ? "[FF0000]" + damage.ToString() : "[66FF00]" + damage.ToString();
            BattleScene._battleLog.setString(_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][NORMAL HIT] : [데미지] {3} {4}", new object[] { ((_battleObj._isPlayer1) ? "P1" : "P2"), _battleObj._data.getName(), _battleObj._slot, log_value, (isCritical) ? "[크리티컬] " : string.Empty }));

            createDamageLabel(isCritical, damage);
            CreateHit();
            _objectSpine.ChangeColor(Color.red, 0.2f);
            SoundManager.Instance.PlaySE(Sound.SE___Battle_Attacked);
        }
    }

    /// <summary>
    /// Returns silently, without logging, when the skill or fight function lookup fails. The caster
    /// applies feature and animation changes, buff speed, heal numbers and SkillUse effects; the
    /// target applies buff speed or a damage number, logs its action buffs, then plays Attack
    /// effects and screen shake.
    /// </summary>
    public void skill(decimal time, bool isOwner, byte fightType, float attackDistance, int skillId, byte skillLevel, int fightFunctionID
                        , bool isCritical, float damage = 0)
    {
        DesignSkill designSkill = TableManager.Instance.GetSkill(skillId, skillLevel);
        if(null == designSkill)
            return;

        DesignFightFunction skillFightFunctioh = TableManager.Instance.GetDesignFightFunction(fightFunctionID);
        if (null == skillFightFunctioh)
            return;

        string skillNameKey = TableManager.String(designSkill._name);

        if (isOwner)
        {
            string log_value = (damage >= 0) ? "[FF0000]" + damage.ToString() : "[66FF00]" + damage.ToString();
            BattleScene._battleLog.setString(_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][SKILL OWNER] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}", new object[] { ((_battleObj._isPlayer1) ? "P1" : "P2"), _battleObj._data.getName(), _battleObj._slot, log_value, (isCritical) ? "[크리티컬] " : string.Empty, skillNameKey, skillFightFunctioh._index })); 

            // Each of the three design strings is applied only when it is non-empty.
            if (designSkill._changeFeature.Length > 0)
                _objectSpine.ChangeFeature(designSkill._changeFeature);
            if (designSkill._changeFeatureAnimation.Length > 0)
                _objectSpine.ChangeFeatureAnimation(designSkill._changeFeatureAnimation);
            // The action animation name is turned into an ObjectSpine.Animation value via
            // Util.FindEnumValue and played once.
            if (designSkill._actionAnimation.Length > 0)
                _objectSpine.ChangeAnimation(Util.FindEnumValue<ObjectSpine.Animation>(designSkill._actionAnimation), false);

            // The buff value list is read in groups of six; only SPEED entries change the run
            // animation speed. The percent is divided by 100 twice, e.g. a stored 5000 gives a
            // time scale of 0.5.
            if (skillFightFunctioh._type == (byte)BaseFightFunction.eBattleSkillType.Buff)
            {
                int valueType   = 0;
                float valueAmmout = 0;
                for (int i = 0; i < skillFightFunctioh._valueList.Count; i+=6)
                {
                    valueType   = (int)skillFightFunctioh._valueList[i+0];

                    // valueList 포멧에서 values[4] 자리가 percent
                    valueAmmout = skillFightFunctioh._valueList[i+4] / 100;;
                    if (valueType == (int)FightValue.FIGHT_VALUE.SPEED)
                        _objectSpine.SetRunAnimationTimeScale(valueAmmout / 100);
                }
            }
            else if(skillFightFunctioh._type == (byte)BaseFightFunction.eBattleSkillType.Heal)
            {
                // Damage is negated so a positive heal amount reaches createDamageLabel as
                // negative and is shown as a heal, e.g. 120 becomes "+120".
                createDamageLabel(isCritical, -damage);
            }
            // attackDistance is forwarded so a bullet effect (id 6) can be sized.
            CreateSkillEffect(DesignSkillEffect.EffectTimming.SkillUse, skillFightFunctioh, null, attackDistance);
        }
        else
        {
            string log_value = (damage >= 0) ? "[FF0000]" + damage.ToString() : "[66FF00]" + damage.ToString();
            BattleScene._battleLog.setString(_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][SKILL HIT] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}", new object[] { ((_battleObj._isPlayer1) ? "P1" : "P2"), _battleObj._data.getName(), _battleObj._slot, log_value, (isCritical) ? "[크리티컬] " : string.Empty, skillNameKey, skillFightFunctioh._index })); 

            // Same six-value scan as the caster branch, so a speed buff also changes the target's
            // run animation speed.
            if (skillFightFunctioh._type == (byte)BaseFightFunction.eBattleSkillType.Buff)
            {
                int valueType   = 0;
                float valueAmmout = 0;
                for (int i = 0; i < skillFightFunctioh._valueList.Count; i+=6)
                {
                    valueType   = (int)skillFightFunctioh._valueList[i+0];

                    // valueList 포멧에서 values[4] 자리가 percent
                    valueAmmout = skillFightFunctioh._valueList[i+4] / 100;;
                    if(valueType == (int)FightValue.FIGHT_VALUE.SPEED)
                        _objectSpine.SetRunAnimationTimeScale(valueAmmout/100);
                }
            }
            else
            {
                // Every non-buff hit on the target, including heals, shows the amount as passed.
                createDamageLabel(isCritical, damage);
            }
                
            DesignFightFunction actionFightFunction = null;
            // Writes one log line per active action buff, showing its fight function type as an
            // eBattleSkillType name.
            foreach (var actionBuffs in _battleObj._actionBuffList)
            {
                actionFightFunction = TableManager.Instance.GetDesignFightFunction(actionBuffs);
                log_value = (damage >= 0) ? "[FF0000]" + damage.ToString() : "[66FF00]" + damage.ToString();
                BattleScene._battleLog.setString(_battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION BUFF] : [[FFFF00]{5}[-]] [데미지] {3} {4}", new object[] { ((_battleObj._isPlayer1) ? "P1" : "P2"), _battleObj._data.getName(), _battleObj._slot, log_value, (isCritical) ? "[크리티컬] " : string.Empty, (BaseFightFunction.eBattleSkillType)actionFightFunction._type }));
            }
            // Passing _actionBuffList makes the Resist effects of those buffs play first and skips
            // Attack effects that ignore their types.
            CreateSkillEffect(DesignSkillEffect.EffectTimming.Attack, skillFightFunctioh, _battleObj._actionBuffList);
            SkillHitShaking(designSkill);
        }
    }

    /// <summary>
    /// Returns at once after death. JUMP starts a tween with val2 in hundredths of a second (e.g.
    /// 150 gives 1.5) and val3 as the owner flag; other types queue run time for movePosition.
    /// </summary>
    public void move(BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2 type, int val1, int val2, int val3, BattleObject battleObj, decimal time)
    {
        if (_isDeath)
            return;

        if (type == BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_JUMP)
        {
            moveJump(val1, val2 / 100.0f, val3, battleObj);
        }            
        else
        {
            if(type == BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_GO)
            {
            }
            else if (type == BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_STOP)
            {
            }
            // The run animation starts only when the current animation's enum value is below 4, so
            // higher-numbered animations are not cut off.
            if ((int)_objectSpine.GetCurrentAnimation() < 4)
            {
                _objectSpine.ChangeAnimation(ObjectSpine.Animation.run, false);
            }
            // Adds the action's duration to the pending movement, e.g. start 2.0 and end 3.5 adds
            // 1.5 to whatever is still owed.
            _remainMoveValue += battleObj._moveEndTime - battleObj._moveStartTime;
        }
    }

    /// <summary>
    /// Shows curHp/maxHp on the slider, e.g. 250 of 1000 gives 0.25; zero or negative HP shows
    /// empty. Skipped after death, when the bar is hidden.
    /// </summary>
    public void updateHp()
    {
        if (_isDeath)
            return;

        if (_battleObj._curHp <= 0)
            _hpSlider.value = 0;
        else
        {
            decimal curValue = (decimal)_battleObj._curHp / (decimal)_battleObj._maxHp;
            _hpSlider.value = (float)curValue;
        }
    }

    /// <summary>
    /// The sign of amount picks the kind: negative is a heal and zero or more is damage; isCritical
    /// picks the critical variant. Amounts that truncate to 0 (e.g. 0.7) show nothing, and nothing
    /// is shown unless the current scene is a BattleScene.
    /// </summary>
    public void createDamageLabel(bool isCritical, float amount)
    {
        if (_isDeath)
            return;

        if ((int)amount == 0)
            return;
        
        BattleScene curScene = SceneDirector.GetCurScene() as BattleScene;
        if (null == curScene)
            return;
        GameObject DamageLabel = null;
        if (amount < 0)
        {
            if (isCritical)
                DamageLabel = NGUITools.AddChild(this.gameObject, curScene._prefabHealCriticalLabel);
            else
                DamageLabel = NGUITools.AddChild(this.gameObject, curScene._prefabHealLabel);
        }
        else
        {
            if (isCritical)
                DamageLabel = NGUITools.AddChild(this.gameObject, curScene._prefabCriticalLabel);
            else
                DamageLabel = NGUITools.AddChild(this.gameObject, curScene._prefabDamageLabel);
        }
        DamageLabel.SetActive(true);
        // The label is first created under this unit, then moved under the scene's label parent.
        // Unity's parent setter keeps world position, so it appears at the unit but does not
        // follow it afterwards.
        DamageLabel.transform.parent = curScene._prefabDamageLabel.transform.parent;
        DamageLabel.name = "DamageLabel";

        UILabel label = DamageLabel.transform.FindChild("Label").GetComponent<UILabel>();
        // Heals show a plus sign with the absolute value, e.g. -120 shows "+120"; damage shows the
        // amount as is.
        if (amount < 0)
            label.text = string.Format("+{0}", Math.Abs(amount));
        else
            label.text = string.Format("{0}", amount);

        // The label's animation sequence is chosen by the same heal or damage and critical split
        // as the prefab.
        AnimationSequence _sequence = DamageLabel.AddComponent<AnimationSequence>();
        if (amount < 0)
            _sequence.PlaySequence((isCritical) ? "Ani_FontCriticalHeal" : "Ani_FontHeal");
        else
            _sequence.PlaySequence((isCritical) ? "Ani_FontCritical" : "Ani_FontDamage");
    }

    /// <summary>
    /// Greys out any assigned bottom UI, hides the HP bar, marks the unit dead, plays the spine
    /// death, enlarges bosses and removes reference-counted buff effects.
    /// </summary>
    public void death()
    {
        if (null != _bottomDeathMark)
            _bottomDeathMark.alpha = 1;

        if(null != _bottomImage)
            _bottomImage.color = Color.gray;

        if (null != _bottomJobMark)
            _bottomJobMark.color = Color.gray;

        if (null != _bottomLevelLabel)
            _bottomLevelLabel.color = Color.gray;

        if (null != _bottomNameLabel)
            _bottomNameLabel.color = Color.gray;

        if (null != _hpSlider)
            _hpSlider.gameObject.SetActive(false);

        _isDeath = true;
        // For example "1203" becomes "1203 Death".
        this.gameObject.name = this.gameObject.name + " Death";

        _objectSpine.SetDeath(_battleObj._isPlayer1);
        if(_battleObj._data is Monster)
        {
            DesignMonster designMonster = (_battleObj._data as Monster).getDesignData();
            if (designMonster._isBoss != DesignMonster.BossType.None)
            {
                // Boss spines are scaled to 3 on x and y on top of the parent's size-ratio scale.
                _objectSpine.transform.localScale = new Vector3(3f, 3f, 1f);
            }
        }
        // Removes only children carrying BattleSkillEffectRef under _effectRoot; effects under the
        // screen roots are not touched.
        HideAllSkillEffectRefEffect();
    }

    /// <summary>
    /// Spends queued movement time one tick at a time. Each step is min(remaining, timeTerm), e.g.
    /// with 0.5 owed and timeTerm 0.2 the unit moves 0.2×speed and 0.3 stays owed. When nothing is
    /// owed it returns to idle if the current animation's enum value is below 4.
    /// </summary>
    public void movePosition(decimal timeTerm)
    {
        if (_isDeath)
            return;

        if (_remainMoveValue <= 0)
        {
            if ((int)_objectSpine.GetCurrentAnimation() < 4)
            {
                _objectSpine.ChangeAnimation(ObjectSpine.Animation.idle, false);
            }
            return;
        }

        decimal targetTime = 0;
        // The strict comparison sends an exact match to the else branch, which spends the same
        // amount.
        if (_remainMoveValue - (timeTerm) > 0)
        {
            targetTime = timeTerm;
        }
        else
        {
            targetTime = _remainMoveValue;
        }

        // Switches to run only when it is not already running and no animation at or above enum
        // value 4 is playing.
        if (((int)_objectSpine.GetCurrentAnimation() < 4 &&
            _objectSpine.GetCurrentAnimation() != ObjectSpine.Animation.run))
        {
            _objectSpine.ChangeAnimation(ObjectSpine.Animation.run, false);
        }

        // Time is used up even when the lane limit below stops the unit from moving.
        _remainMoveValue -= targetTime;
        Vector2 destVec;
        destVec = new Vector2();
        destVec.x = (float)(targetTime * _battleObj._moveSpeed);

        // Player 1 moves toward +x up to Battle._posXMax and the other side toward -x down to
        // Battle._posXMin; the limit is checked against the position before the step.
        if (_battleObj._isPlayer1)
        {
            if (transform.localPosition.x < Battle._posXMax)
                transform.localPosition += new Vector3(destVec.x, 0f, 0f);
        }
        else
        {
            if (transform.localPosition.x > Battle._posXMin)
                transform.localPosition -= new Vector3(destVec.x, 0f, 0f);
        }
    }

    /// <summary>
    /// Tweens from the current x to the x in battleObj._pos, with y fixed to _posY at both ends so
    /// the unit lands back on its lane. Owner flag 1 passes 0.0f and 0 as the fifth and sixth tween
    /// arguments; other values pass 20.0f and 1.
    /// </summary>
    void moveJump(int amount, float jumpTime, int isOwner, BattleObject battleObj)
    {
        Vector3 targetPos = new Vector3((float)battleObj._pos.x, 0.0f, 0.0f);
        targetPos.y = _posY;

        Vector3 startPos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        startPos.y = _posY;

        if (isOwner == 1)
        {
            TweenJump.Begin(gameObject, jumpTime, startPos, targetPos, 0.0f, 0, 0, 0);
        }
        else
        {
            TweenJump.Begin(gameObject, jumpTime, startPos, targetPos, 20.0f, 1, 0, 0);
        }
    }

    /// <summary>
    /// Slot spacing shrinks as the unit count grows: up to 5 units give 50, 6 give 40, 8 give 20,
    /// and 10 or more are held at 5. x is the side edge plus (max(5,count) − priority) × spacing,
    /// e.g. 5 units at priority 1 gives posXMin + 200 for player 1, while the enemy mirrors from
    /// posXMax.
    /// </summary>
    public void initializePosition(int priority, int maxObjectCount)
    {
        int slotCount = 50;
        slotCount -= (10 * (Math.Max(5,maxObjectCount) - 5));
        slotCount = Math.Max(5, slotCount);
        if (_battleObj._isPlayer1)
        {
            transform.localPosition = new Vector3((Battle._posXMin + (((Math.Max(5, maxObjectCount)) - priority) * slotCount)), _posY, 0f);
        }
        else
        {
            transform.localPosition = new Vector3((Battle._posXMax - (((Math.Max(5, maxObjectCount)) - priority) * slotCount)), _posY, 0f);
        }
    }
    
    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so childCount and the indices stay
    /// stable while this loop walks the children.
    /// </summary>
    public void HideAllSkillEffectRefEffect()
    {
        Transform child=null;
        BattleSkillEffectRef effectref = null;
        for (int i = 0; i < _effectRoot.transform.childCount; i++)
        {
            child = _effectRoot.transform.GetChild(i);
            if(null == child)
                continue;
            effectref = child.GetComponent<BattleSkillEffectRef>();
            if (effectref != null)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Clears every child under the effect root via Util.RemoveChild, not only buff effects.
    /// </summary>
    public void RemoveAllTargetEffect()
    {
        Util.RemoveChild(_effectRoot.transform, false);
    }

    /// <summary>
    /// Spawns a hit particle on the effect root; the FxDestroy sequence ends its life.
    /// </summary>
    public void CreateHit()
    {
        if (_isDeath)
            return;

        GameObject hitEffectPrefab = ResManager.GetObject("FxData/", "Prefab_Hit");
        GameObject chitEffect = NGUITools.AddChild(_effectRoot, hitEffectPrefab);
        chitEffect.name = "Hit";

        ParticleSystem[] particles = chitEffect.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            // Stopping before Play restarts each particle system from the beginning, including
            // inactive children found with the true flag.
            particles[i].Stop();
            particles[i].Play();
        }

        AnimationSequence _sequence = chitEffect.AddComponent<AnimationSequence>();
        _sequence.PlaySequence("FxDestroy");
    }

    /// <summary>
    /// Stretches the bullet texture to the attack distance, adjusted by size ratio: distance 200
    /// with ratio 1.5 gives 200 + 200×(1−1.5) = 100, and ratio 0.5 gives 300. The ratio 1.0 case
    /// skips the adjustment.
    /// </summary>
    void CreateBulletAttackEffect(float distance)
    {
        if (_isDeath)
            return;

        float defalutDistance = distance;
        if (_battleObj._data._sizeRatio != 1.0m)
        {
            defalutDistance += (float)((decimal)distance * (1.0m - _battleObj._data._sizeRatio));
        }
        GameObject bulletPrefab = ResManager.GetObject("FxData/", "Prefab_Bullet");
        GameObject bulletRoot = NGUITools.AddChild(_effectRoot, bulletPrefab);
        UITexture bullet = bulletRoot.transform.FindChild("Bullet").GetComponent<UITexture>();
        bullet.SetDimensions((int)defalutDistance, (int)bullet.height);

        AnimationSequence _sequence = bullet.gameObject.AddComponent<AnimationSequence>();
        // Player 1's bullet root is mirrored with a negative x scale; both sides call EndBullet
        // when the sequence finishes.
        if (_battleObj._isPlayer1)
        {
            bulletRoot.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            _sequence.PlaySequence("Bullet_player", EndBullet);
        }
        else
            _sequence.PlaySequence("Bullet_enemy", EndBullet);
    }

    /// <summary>
    /// Attaches a chain effect 50 units above the effect root, linked by BattleChain from form to
    /// this unit over time.
    /// </summary>
    public void CreateChainEffect(Transform form, float time)
    {
        if (_isDeath)
            return;

        GameObject chainPrefab = ResManager.GetObject("FxData/", "Prefab_Chain");
        GameObject _chain = NGUITools.AddChild(_effectRoot, chainPrefab);
        _chain.transform.localPosition = new Vector3(0, 50, 0);

        BattleChain chain = _chain.GetComponent<BattleChain>();
        chain.SetChain(form, this.transform, time);
    }

    /// <summary>
    /// Receives the Bullet child the sequence ran on and destroys its parent, the whole spawned
    /// bullet root.
    /// </summary>
    void EndBullet(GameObject obj)
    {
        Destroy(obj.transform.parent.gameObject);
    }

    /// <summary>
    /// Plays each listed skill effect whose timing matches. When battleSkillTypeList is given, the
    /// Resist effects of those fight functions play first. A Time-timing effect is shared per
    /// name+"Buff" and reference-counted; other timings spawn their own copy that destroys itself
    /// through FxDestroy. Sounds and colour changes follow each matching effect.
    /// </summary>
    public void CreateSkillEffect(DesignSkillEffect.EffectTimming timming, DesignFightFunction designFightFunction, List<int> battleSkillTypeList = null, float attackDistance = 0f)
    {
        if (_isDeath)
            return;

        if (designFightFunction == null)
            return;

        if (designFightFunction._skillEffectList.Count == 0)
            return;

        if (battleSkillTypeList != null)
        {
            DesignFightFunction receiveFightFunction = null;
            foreach (int battleSkillType in battleSkillTypeList)
            {
                receiveFightFunction = TableManager.Instance.GetDesignFightFunction(battleSkillType);
                if (receiveFightFunction == null)
                    continue;
                // The recursive call passes no list and no distance, so it runs exactly one level
                // deep.
                CreateSkillEffect(DesignSkillEffect.EffectTimming.Resist, receiveFightFunction);
            }
        }

        DesignSkillEffect skillEffect = null;
        foreach (int skillEffectID in designFightFunction._skillEffectList)
        {
            // Id 0 entries and ids with no table row are skipped.
            if (skillEffectID == 0)
                continue;

            skillEffect = TableManager.Instance.getSkillEffect(skillEffectID);
            if (skillEffect == null)
                continue;
            if (skillEffect._effectTimming != timming)
                continue;
            // Effect id 6 plays the bullet and its sound instead of a prefab, and skips the ignore
            // check below.
            if (skillEffect._id == 6)
            {
                CreateBulletAttackEffect(attackDistance);
                if (skillEffect._soundName.Length > 0)
                {
                    SoundManager.Instance.PlayBattleSE(skillEffect._soundFolder, skillEffect._soundName);
                }
                continue;
            }

            // An effect is dropped when its _ignoreOtherEffect contains the fight function type of
            // any listed buff.
            if (battleSkillTypeList != null && battleSkillTypeList.Count > 0)
            {
                bool isSkip = false;
                DesignFightFunction receiveFightFunction = null;
                foreach (int battleSkillType in battleSkillTypeList)
                {
                    receiveFightFunction = TableManager.Instance.GetDesignFightFunction(battleSkillType);
                    if (skillEffect._ignoreOtherEffect.Contains(receiveFightFunction._type))
                    {
                        isSkip = true;
                        break;
                    }
                }

                if (isSkip)
                    continue;
            }
            
            GameObject skillEffectPrefab = null;
            if (skillEffect._effectName.Length > 0)
            {
                skillEffectPrefab = ResManager.GetObject(skillEffect._effectFolder, skillEffect._effectName);                
            }
            if (skillEffectPrefab != null)
            {
                GameObject effectRoot = null;
                // A Time effect first looks for an existing instance named effectName+"Buff" under
                // its position's root, so stacking the same buff adds a reference instead of a
                // second copy.
                if (skillEffect._effectTimming == DesignSkillEffect.EffectTimming.Time)
                {
                    Transform effectRootTransform = null;
                    if(skillEffect._position == DesignSkillEffect.Position.InGame)
                        effectRootTransform = _effectRoot.transform.FindChild(skillEffect._effectName + "Buff");
                    else if(skillEffect._position == DesignSkillEffect.Position.Screen)
                        effectRootTransform = BattleScene._effectScreenRoot.transform.FindChild(skillEffect._effectName + "Buff");
                    else if (skillEffect._position == DesignSkillEffect.Position.Screen_Self)
                        effectRootTransform = BattleScene._effectScreenSelfRoot.transform.FindChild(skillEffect._effectName + "Buff");
                    if (effectRootTransform != null)
                    {
                        effectRoot = effectRootTransform.gameObject;
                    }
                }
                // A new instance is made only when none was found; for non-Time timings this is
                // always the case.
                if (effectRoot == null)
                {
                    if (skillEffect._position == DesignSkillEffect.Position.InGame)
                        effectRoot = NGUITools.AddChild(_effectRoot, skillEffectPrefab);
                    else if (skillEffect._position == DesignSkillEffect.Position.Screen)
                        effectRoot = NGUITools.AddChild(BattleScene._effectScreenRoot, skillEffectPrefab);
                    else if (skillEffect._position == DesignSkillEffect.Position.Screen_Self)
                    {
                        effectRoot = NGUITools.AddChild(BattleScene._effectScreenSelfRoot, skillEffectPrefab);
                        // Screen_Self instances take the unit's x but the effect root's y and z.
                        effectRoot.transform.localPosition = new Vector3(transform.localPosition.x, _effectRoot.transform.localPosition.y, _effectRoot.transform.localPosition.z);
                    }
                        

                    // Each RenderQChanger in the new instance gets a TargetRenderQChanger aimed at
                    // this unit's shadow sprite (InGame) or the scene's spine target (Screen
                    // types), with 20 passed as the second argument.
                    RenderQChanger[] renderQChangers = effectRoot.GetComponentsInChildren<RenderQChanger>(true);
                    TargetRenderQChanger targetRenderQChanger = null;
                    foreach (RenderQChanger renderQChanger in renderQChangers)
                    {
                        targetRenderQChanger = renderQChanger.gameObject.GetComponent<TargetRenderQChanger>();
                        if (targetRenderQChanger == null)
                        {
                            targetRenderQChanger = renderQChanger.gameObject.AddComponent<TargetRenderQChanger>();
                        }
                        if (skillEffect._position == DesignSkillEffect.Position.InGame)
                        {
                            targetRenderQChanger.SetTarget(_spineTarget, 20);
                        }
                            
                        else if(skillEffect._position == DesignSkillEffect.Position.Screen || skillEffect._position == DesignSkillEffect.Position.Screen_Self)
                        {
                            targetRenderQChanger.SetTarget(BattleScene._spineTarget, 20);
                        }
                    }

                    effectRoot.name = skillEffect._effectName;
                    if (skillEffect._effectTimming == DesignSkillEffect.EffectTimming.Time)
                    {
                        effectRoot.AddComponent<BattleSkillEffectRef>();
                        // The "Buff" suffix is what the lookups above and in RemoveSkillEffect
                        // search for, and BattleSkillEffectRef lets HideAllSkillEffectRefEffect
                        // find it.
                        effectRoot.name = skillEffect._effectName + "Buff";
                    }

                    if (skillEffect._position == DesignSkillEffect.Position.InGame && skillEffect._isScale)
                    {
                        // Scale is unit scale × _particleScale, e.g. size ratio 1.2 and effect
                        // size 1.5 give 1.8 on x and y; z becomes 1.5.
                        effectRoot.transform.localScale = new Vector3(this.transform.localScale.x * _particleScale, this.transform.localScale.y * _particleScale, this.transform.localScale.z * _particleScale);
                        ParticleScaling particleScaling = effectRoot.AddComponent<ParticleScaling>();
                        particleScaling.SetScale(_particleScale);
                    }
                }               

                // Effects on the non-player-1 side are turned 180° about y so they face the other
                // way.
                if (!_battleObj._isPlayer1)
                    effectRoot.transform.localRotation = Quaternion.Euler(0, 180, 0);

                if (skillEffect._effectTimming == DesignSkillEffect.EffectTimming.Time)
                {
                    // Both new and reused Time instances add a reference here; RemoveSkillEffect
                    // drops one per call.
                    BattleSkillEffectRef skillEffectRef = effectRoot.GetComponent<BattleSkillEffectRef>();
                    if (null != skillEffectRef)
                        skillEffectRef.AddRef();
                }
                else
                {
                    Animation _animation = effectRoot.GetComponent<Animation>();
                    if (null == _animation)
                        _animation = effectRoot.AddComponent<Animation>();

                    // The FxDestroy clip is added only when missing, because the sequence below
                    // plays it by that name.
                    if (_animation.GetClip("FxDestroy") == null)
                    {
                        AnimationClip _clips = ResManager.GetAnimationClip("Common/Animation/", "FxDestroy");
                        _animation.AddClip(_clips, "FxDestroy");
                    }
                     
                    AnimationSequence _sequence = effectRoot.AddComponent<AnimationSequence>();
                    _sequence.PlaySequence("FxDestroy");
                }
            }

            // The sound and colour change run even when no prefab was loaded.
            if (skillEffect._soundName.Length > 0)
            {
                SoundManager.Instance.PlayBattleSE(skillEffect._soundFolder, skillEffect._soundName);
            }

            // Colour code 1 flashes red for 0.2, code 2 turns poison on until RemoveSkillEffect
            // clears it, and code 3 flashes light blue for 0.2.
            if (skillEffect._colorEffect > 0)
            {
                if (skillEffect._colorEffect == 1)
                {
                    _objectSpine.ChangeColor(Color.red, 0.2f);
                }
                else if (skillEffect._colorEffect == 2)
                {
                    _objectSpine.SetPoison(true);
                }
                else if (skillEffect._colorEffect == 3)
                {
                    _objectSpine.ChangeColor(new Color(107f/255f, 227f/255f, 1f), 0.2f);
                }
            }
        }
    }

    /// <summary>
    /// Counterpart to CreateSkillEffect for Time-timing effects only: it finds each shared "Buff"
    /// instance under its position's root, drops one reference, and turns poison off for colour
    /// code 2. Other timings are skipped here because their instances destroy themselves.
    /// </summary>
    public void RemoveSkillEffect(DesignFightFunction designFightFunction)
    {
        if (designFightFunction == null)
            return;

        if (designFightFunction._skillEffectList.Count == 0)
            return;

        DesignSkillEffect skillEffect = null;
        foreach (int skillEffectID in designFightFunction._skillEffectList)
        {
            if (skillEffectID == 0)
                continue;

            skillEffect = TableManager.Instance.getSkillEffect(skillEffectID);
            if (skillEffect == null)
                continue;
            if (skillEffect._effectTimming != DesignSkillEffect.EffectTimming.Time)
                continue;

            Transform effectRootTransform = null;
            if (skillEffect._position == DesignSkillEffect.Position.InGame)
                effectRootTransform = _effectRoot.transform.FindChild(skillEffect._effectName + "Buff");
            else if (skillEffect._position == DesignSkillEffect.Position.Screen)
                effectRootTransform = BattleScene._effectScreenRoot.transform.FindChild(skillEffect._effectName + "Buff");
            else if (skillEffect._position == DesignSkillEffect.Position.Screen_Self)
                effectRootTransform = BattleScene._effectScreenSelfRoot.transform.FindChild(skillEffect._effectName + "Buff");
            if (effectRootTransform != null)
            {
                BattleSkillEffectRef skillEffectRef = effectRootTransform.GetComponent<BattleSkillEffectRef>();
                if (skillEffectRef != null)
                    skillEffectRef.RemoveRef();
            }

            if (skillEffect._colorEffect == 2)
            {
                _objectSpine.SetPoison(false);
            }
        }
    }

    /// <summary>
    /// Shakes the battle screen when a skill hits; levels 1 to 3 pass the increasing pairs (0.2,
    /// 2), (0.5, 5) and (1.0, 10). It does nothing if the scene has no shaker or the skill's level
    /// is None.
    /// </summary>
    void SkillHitShaking(DesignSkill designSkill)
    {
        if (BattleScene._shaking == null)
            return;

        if (designSkill._hitShaking == DesignSkill.HitShaking.None)
            return;

        if(designSkill._hitShaking == DesignSkill.HitShaking.Level_1)
        {
            BattleScene._shaking.StartShaking(0.2f, 2.0f);
        }
        else if(designSkill._hitShaking == DesignSkill.HitShaking.Level_2)
        {
            BattleScene._shaking.StartShaking(0.5f, 5.0f);
        }
        else if (designSkill._hitShaking == DesignSkill.HitShaking.Level_3)
        {
            BattleScene._shaking.StartShaking(1.0f, 10.0f);
        }
    }

    /// <summary>
    /// Static helper that clears character or monster data whose design id is 0.
    /// </summary>
    public static void initDataBattleObject(BattleObject obj)
    {
        if(obj._characterData != null && obj._characterData._designId == 0)
            obj._characterData = null;
        if(obj._monsterData != null && obj._monsterData._designId == 0)
            obj._monsterData = null;
    }

    /// <summary>
    /// Accepts incoming data only when its refCount is strictly higher, e.g. current 7 ignores
    /// another 7 but takes 8, then refreshes the HP bar.
    /// </summary>
    public void setBattleObjectData(BattleObject data)
    {
        if(_battleObj._refCount < data._refCount)
        {
            _battleObj = data;
            updateHp();
        }
    }
    /// <summary>
    /// Builds one warning line from the timing, fight function index, effect id, slot, the unit's
    /// name from the string table, and the effect name.
    /// </summary>
    void LogSkillEffect(DesignSkillEffect.EffectTimming timming, DesignFightFunction designFightFunction, DesignSkillEffect designSkillEffect, List<int> battleSkillTypeList, float attackDistance)
    {
        string logStr = "CreateSkillEffect - ";
        logStr += "timming - " + timming.ToString() + "  ";
        logStr += "fightFuncionID - " + designFightFunction._index + "  ";
        logStr += "skillEffectID - " + designSkillEffect._id + "  ";
        logStr += "slot - " + _battleObj._slot;
        if(_battleObj._data is Character)
        {

            DesignCharacter designChar = (_battleObj._data as Character).getDesignData();
            logStr += "  character " + TableManager.String(designChar._name);
        }
        else if(_battleObj._data is Monster)
        {
            DesignMonster designMonster = (_battleObj._data as Monster).getDesignData();
            logStr += "  monster " + TableManager.String(designMonster._name);
        }
        logStr += "  effect - " + designSkillEffect._effectName;
        Log.Warning(logStr);
    }
}
