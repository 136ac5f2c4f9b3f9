/*
 * Shows a battle stat tooltip for one unit. show(BaseObject) stores the unit, sets the press and
 * move flags, and builds the tooltip through the base class with a 0.1 duration and a prefab
 * loaded once. It then places the tooltip at the mouse or first touch and fills it. updateInfo
 * picks InitCharacter or InitMonster from the runtime type name. Each of those writes eight rows
 * through SetStat, where the bonus is always the current value minus the base value.
 */
using System;
using UnityEngine;

public class PopupBattleStatToolTip : BaseCardToolTip
{
    #region BaseCardToolTip
    public override void show()
    {
        // Reassigned before every base.show call.
        _durationTime = 0.1f;

        // The prefab is loaded on first use and reused afterwards.
        if (_toolTipPrefab == null)
            _toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_BattleStatToolTip");

        base.show();
    }

    public override void updateInfo()
    {
        Transform toolTipInfo = _toolTipObj.transform.Find("Info");

        Transform topLabelTransform = toolTipInfo.FindChild("TopLabel");

        Transform staticLabel = topLabelTransform.FindChild("StaticLabel");

        UILabel descLabel = staticLabel.GetComponent<UILabel>();

        descLabel.text = TableManager.String(52781);

        // The comparison uses the exact runtime type name, so a subclass with a different name
        // matches neither branch and only the header text is updated.
        if(_data.GetType().UnderlyingSystemType.Name.Equals("Character"))
        {
            InitCharacter((object)_data as Character );
        }
        else if(_data.GetType().UnderlyingSystemType.Name.Equals("Monster"))
        {
            InitMonster((object)_data as Monster );
        }

        base.updateInfo();
    }   
    #endregion

    #region Public Methods

    public void show(BaseObject data)
    {
        _data = data;
        _isMove = true;
        _pressState = true;
        show();
        // Set after show(), so _time takes the 0.1 just assigned to _durationTime.
        _time = _durationTime;

        // Outside the editor a touch must be active, because Input.GetTouch(0) throws when
        // touchCount is 0.
        if (Application.isEditor)
            updatePosition(Input.mousePosition);
        else
            updatePosition(Input.GetTouch(0).position);

        updateInfo();
    }
    #endregion

    #region Private Methods
    

    private void InitCharacter(Character character)
    {
        DesignCharacter character_info;
        character_info = TableManager.Instance.GetDesignCharacter(character._designId);
         
        decimal numerator = 0m;
        decimal denominator = 0m;

        // HP
        denominator = (decimal)character.getHpBase();
        // For example, base HP 1000 and current HP 1250 display as "1,000" and "+ 250".
        numerator = (decimal)(character.getHp() - character.getHpBase());
        SetStat(1, TableManager.String(52782), denominator, numerator, 0);

      
        // 공격력
        string attackStatName = string.Empty;
        // An _attackType of 1 picks one label, and any other value picks the other.
        if (character_info._attackType == 1)
            attackStatName = TableManager.String(52783);
        else
            attackStatName = TableManager.String(52793);

        denominator = (decimal)character.getAttackBase();
        numerator = (decimal)(character.getAttack() - character.getAttackBase());
        SetStat(2, attackStatName, denominator, numerator, 0);

      
        // 방어력
        denominator = (decimal)character.getDefenseBase();
        numerator = (decimal)(character.getDefense() - character.getDefenseBase());
        SetStat(3,  TableManager.String(52784), denominator, numerator,0);

      
        // 이동속도
        denominator = (decimal)character.getMoveSpeedBase();
        numerator = (decimal)(character.getMoveSpeed() - character.getMoveSpeedBase());
        // Format 1 shows two decimals, so a move speed of 3.5 displays as "3.50".
        SetStat(4, TableManager.String(52785), denominator, numerator,1);


       
        // 공격속도
        denominator = (decimal)character.getAttackSpeedBase();
        // The current value comes from getAttackSpeed2, which is compared against
        // getAttackSpeedBase.
        numerator = (decimal)(character.getAttackSpeed2() - character.getAttackSpeedBase());
        SetStat(5, TableManager.String(52786), denominator, numerator, 1);


       
       
        // 공격거리
        denominator = (decimal)character.getAttackDistanceBase();
        numerator = (decimal)(character.getAttackDistance() - character.getAttackDistanceBase());
        SetStat(6, TableManager.String(52787), denominator, numerator,0);


     
        // 크리확률
        denominator = (decimal)character.getCriticalChanceBase() / 100.0m;
        // The divisor is 100.0, so a raw 1500 is shown as 15.00%.
        numerator = (decimal)(character.getCriticalChance() - character.getCriticalChanceBase()) / 100.0m;
        SetStat(7, TableManager.String(52788), denominator, numerator,2);


     
        // 크리피해량
        denominator = (decimal)character.getCriticalDamageBase() / 100.0m;
        // Critical damage is also divided by 100 and shown with a percent sign.
        numerator = (decimal)(character.getCriticalDamage() - character.getCriticalDamageBase()) / 100.0m;
        SetStat(8, TableManager.String(52789), denominator, numerator,2);
    }

    private void InitMonster(Monster monster)
    {
        DesignMonster monster_info;
        // Only _attackType is read from the monster's design data.
        monster_info = TableManager.Instance.GetMonster(monster._designId);

        decimal denominator = 0;
        // HP
        denominator = (decimal)monster.getHpBase();
        decimal numerator = (decimal)(monster.getHp() - monster.getHpBase());
        SetStat(1,  TableManager.String(52782), denominator, numerator, 0);


        // 공격력
        string attackStatName = string.Empty;
        if (monster_info._attackType == 1)
            attackStatName = TableManager.String(52783);
        else
            attackStatName = TableManager.String(52793);

        denominator = (decimal)monster.getAttackBase();
        numerator = (decimal)(monster.getAttack() - monster.getAttackBase());
        SetStat(2, attackStatName, denominator, numerator, 0);


        // 방어력
        denominator = (decimal)monster.getDefenseBase();
        numerator = (decimal)(monster.getDefense() - monster.getDefenseBase());
        SetStat(3, TableManager.String(52784), denominator, numerator, 0);


        // 이동속도
        SetStat(4, TableManager.String(52785), new decimal(monster.getMoveSpeedBase()), new decimal(monster.getMoveSpeed() - monster.getMoveSpeedBase()), 1);



        // 공격속도
        SetStat(5, TableManager.String(52786), new decimal(monster.getAttackSpeedBase()), new decimal(monster.getAttackSpeed2() - monster.getAttackSpeedBase()), 1);



        // 공격거리
        denominator = (decimal)monster.getAttackDistanceBase();
        numerator = (decimal)(monster.getAttackDistance() - monster.getAttackDistanceBase());
        SetStat(6, TableManager.String(52787), denominator, numerator, 0);
        



        // 크리확률
        denominator = (decimal)monster.getCriticalChanceBase() / 100.0m;
        numerator = (decimal)(monster.getCriticalChance() - monster.getCriticalChanceBase()) / 100.0m;
        SetStat(7, TableManager.String(52788), denominator, numerator,2);



        // 크리피해량
        denominator = (decimal)monster.getCriticalDamageBase() / 100.0m;
        numerator = (decimal)(monster.getCriticalDamage() - monster.getCriticalDamageBase()) / 100.0m;
        SetStat(8, TableManager.String(52789), denominator, numerator,2);  
    }

    /// <summary>
    /// Set basic stat to Tooltip sprite.
    /// </summary>    
    /// <param name="statNumber">Stat number. <Stat1 ~ 8></param>
    /// <param name="name">Name.</param>
    /// <param name="statBase">statBase.</param>
    /// <param name="statPlus">statPlus.</param>
	/// <param name="formatType">Determine a way of expressing value. 0 = "##,##,###", "+ ###,###", 1 = "##.##", "+##.##", 2= "##.##%", "+ ##.##%"</param>    
    private void  SetStat(int statNumber, string name, decimal statBase, decimal statPlus, int formatType = 0)
    {
        // Each stat row lives at Info/Stat/StatName{n}, with Stat{n} and PlusStat{n} as children.
        Transform toolTipInfo = _toolTipObj.transform.Find("Info");

        Transform statRoot = toolTipInfo.Find("Stat");

        Transform stat = statRoot.FindChild("StatName" + statNumber);              

        // If no row exists for this number, the call does nothing, so stat numbers without a
        // matching child are skipped silently.
        if (null == stat)
        {
            return;
        }

        UILabel statName = stat.GetComponent<UILabel>();        
        UILabel statBaseLabel = stat.Find("Stat" + statNumber).GetComponent<UILabel>();
        UILabel addedStatLabel = stat.Find("PlusStat" + statNumber).GetComponent<UILabel>();

		string numberFormat = string.Empty;
		string plusNumberFormat = string.Empty;
		// A formatType other than 0, 1 or 2 leaves both formats empty, and string.Format then
		// returns an empty string, which blanks both value labels.
		switch(formatType)
		{
		case 0:
			numberFormat = "{0:N0}";
			plusNumberFormat = "+ {0:N0}";
			break;
		case 1:
			numberFormat = "{0:F2}";
			plusNumberFormat = "+ {0:F2}";
			break;
		case 2:
			// F2 does not multiply by 100 the way the P specifier does, which is why callers
			// divide the raw values by 100 first.
			numberFormat = "{0:F2}%";
			plusNumberFormat = "+ {0:F2}%";
			break;
		}

        if (null != statName)
        {
            statName.text = name;
        }

        if (null != statBaseLabel)
        {
            statBaseLabel.text = string.Format(numberFormat, statBase);
        }

        if (null != addedStatLabel)
        {
            addedStatLabel.text = string.Format(plusNumberFormat, statPlus);
        }
    }
    #endregion

    #region Private Fields
    /// <summary>
    /// Character card data
    /// <remarks>꼭 Character 아니여도 됨 할 수 있도록</remarks>
    /// </summary>
    private BaseObject _data = null;
    #endregion
}
