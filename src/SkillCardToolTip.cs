/*
 * Skill tooltip: show loads the tooltip prefab once and sets a 0.1 duration, and updateInfo fills
 * the name and description from the card's skill design.
 */
using UnityEngine;

public class SkillCardToolTip : BaseCardToolTip
{
    public override void show()
    {
        _durationTime = 0.1f;

        if (null == _toolTipPrefab )
            _toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_SkillToolTip");
        base.show();
    }

    public override void updateInfo()
    {
        SkillCard card = _cardData as SkillCard;
        if (null == card)
            return;

        DesignSkill skill = card._designSkill;
        if (skill == null)
            return;

        UILabel label;


        label = _toolTipObj.transform.Find("Info").Find("Name").GetComponent<UILabel>();
        // Level 3 shows as "LV.3 " followed by the skill's table name.
        label.text = string.Format("LV.{0} {1}", skill._level, TableManager.String(skill._name));

        label = _toolTipObj.transform.Find("Info").Find("DescLabel").GetComponent<UILabel>();
        label.text = skill.FunctionDescription();



        base.updateInfo();
    }
}
