/*
 * Skill-upgrade popup for a city's lord. InitPopup shows the lord's spine model, builds a skill
 * card for each entry of the character design's skill list from index 1 on, and selects slot 1.
 * selectSkill looks up the slot's current and next-level skill rows, passes the next level to the
 * consume checker, and refreshes the description, currency labels and card highlights. The
 * SkillEnchant button sends an upgrade request for the selected slot only when a next level exists
 * and the consume check completes.
 */
using UnityEngine;

public class PopupLoadSkillEnchant : PopupBase {
    UILabel _gold;
    UILabel _cash;
    int _cityId;
    private UIGrid _skillGrid;
    /// <summary>
    /// Fetched with the slot's stored level plus one. _nextSkill is the row one level above that,
    /// or null when there is none.
    /// </summary>
    private DesignSkill _currentSkill;
    private DesignSkill _nextSkill;
    private DesignCharacter _designCharacter;
    private CheckConsumeEnchantSkill _checkConsumeScript;
    /// <summary>
    /// Last selected slot; it is sent as _skillSlot in the upgrade request.
    /// </summary>
    private int _currentSlot;
    public void InitPopup(int cityId)
    {
        _cityId = cityId;
        var cityInfo = Global.Instance.GetInventory().GetCityInfo(cityId);
        var lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        _gold = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cash = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        _designCharacter = TableManager.Instance.GetDesignCharacter(lordData._lordId);

        var spinePos = transform.Find("SkillEnchantInfo").Find("TopInfo").FindChild("SpinePosition").gameObject;
        GameObject spineObj = NGUITools.AddChild(spinePos, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        spineObj.name = "CharacterSpine";

        UISprite bg = transform.Find("Background").Find("Img").GetComponent<UISprite>();
        var spine = spineObj.GetComponent<ObjectSpine>();
        spine.Init(_designCharacter._spineFolder, _designCharacter._spineData, ObjectSpine.Animation.idle, bg);
        spine.SetRenderQValue(2);


        _skillGrid = transform.FindChild("SkillEnchantInfo").FindChild("TopInfo").FindChild("SkillPosition").FindChild("Grid").GetComponent<UIGrid>();
        
        // Starting at 1 means entry 0 of _skillList gets no card; slot numbers equal list indexes
        // 1 to Count-1.
        for (int index = 1; index < _designCharacter._skillList.Count; index++)
        {
            GameObject skillCardObject = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
            var skillCard = NGUITools.AddChild(_skillGrid.gameObject, skillCardObject).GetComponent<SkillCard>();
            // Each card is named by its slot number so selectSkillBtn can parse it back and
            // selectSkill can find the card with FindChild.
            skillCard.name = index.ToString();
            
            int level = 0;
            // Slots 1 to 10 map to _skillLevel1 to _skillLevel10; a higher slot keeps level 0.
            if (index == 1) { level = lordData._skillLevel1; }
            else if (index == 2) { level = lordData._skillLevel2; }
            else if (index == 3) { level = lordData._skillLevel3; }
            else if (index == 4) { level = lordData._skillLevel4; }
            else if (index == 5) { level = lordData._skillLevel5; }
            else if (index == 6) { level = lordData._skillLevel6; }
            else if (index == 7) { level = lordData._skillLevel7; }
            else if (index == 8) { level = lordData._skillLevel8; }
            else if (index == 9) { level = lordData._skillLevel9; }
            else if (index == 10) { level = lordData._skillLevel10; }
            DesignSkill skillData = TableManager.Instance.GetSkill(_designCharacter._skillList[index], level + 1);
            skillCard.setCard(skillData, BaseCard.CardType.Skill_Normal, false);
            SceneDirector.BuildButtonMessage(skillCard.gameObject, this, "selectSkillBtn" );
        }
        _checkConsumeScript = transform.FindChild("ConditionInfo").FindChild("TopInfo").FindChild("ConsumeCondition").gameObject.GetComponent<CheckConsumeEnchantSkill>();
        // Must come after _checkConsumeScript is assigned, because selectSkill passes the next
        // skill to it.
        selectSkill(1);
        UpdateTop();
    }

    void selectSkillBtn(UIButton btn)
    {
        // The card names set in InitPopup are slot numbers, which int.Parse turns back into the
        // slot.
        selectSkill(int.Parse(btn.name));
    }

    public void selectSkill(int slot)
    {
        var lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        int level = 0;
        // Uses the same slot-to-level mapping as InitPopup.
        if (slot == 1) { level = lordData._skillLevel1; }
        else if (slot == 2) { level = lordData._skillLevel2; }
        else if (slot == 3) { level = lordData._skillLevel3; }
        else if (slot == 4) { level = lordData._skillLevel4; }
        else if (slot == 5) { level = lordData._skillLevel5; }
        else if (slot == 6) { level = lordData._skillLevel6; }
        else if (slot == 7) { level = lordData._skillLevel7; }
        else if (slot == 8) { level = lordData._skillLevel8; }
        else if (slot == 9) { level = lordData._skillLevel9; }
        else if (slot == 10) { level = lordData._skillLevel10; }
        _currentSkill = TableManager.Instance.GetSkill(_designCharacter._skillList[slot], level + 1);
        // When no row exists, returns with the previous selection, highlights and _currentSlot
        // left unchanged.
        if (_currentSkill == null)
        {
            return;
        }
        // Looks up the next level with the same index. This returns null at the last level, which
        // hides the After label and shows MaxLevel.
        _nextSkill =  TableManager.Instance.GetSkill(_currentSkill._index, _currentSkill._level + 1);
        _checkConsumeScript.init(_nextSkill, this);
        updateSkillDescription();
        UpdateTop();

        for (int index = 1; index < _designCharacter._skillList.Count; index++)
        {
            var skillCard = _skillGrid.transform.FindChild(index.ToString()).GetComponent<SkillCard>();
            if (index == slot)
            {
                // Only the selected card is rebuilt with the current row; all other cards are just
                // deselected.
                skillCard.setCard(_currentSkill, BaseCard.CardType.Skill_Normal, false);
                skillCard.Select(true);
            }
            else
            {
                skillCard.Select(false);
            }
        }
        _currentSlot = slot;
    }

    void updateSkillDescription()
    {
        UILabel skillName = transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("SkillName").GetComponent<UILabel>();
        UILabel skillLevel = transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("SkillLevel").GetComponent<UILabel>();
        UILabel nowSkillLabel = transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("Now").FindChild("SkillLabel").GetComponent<UILabel>();
        UILabel afterSkillLabel = transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("After").FindChild("SkillLabel").GetComponent<UILabel>();
        skillName.text = TableManager.String(_currentSkill._name);
        skillLevel.text = string.Format(TableManager.String(103408), _currentSkill._level);
        nowSkillLabel.text = _currentSkill.FunctionDescription();
        // The After text is set only when a next level exists; otherwise the label is hidden
        // below.
        if (_nextSkill != null)
        {
            afterSkillLabel.text = _nextSkill.FunctionDescription();
        }
        afterSkillLabel.gameObject.SetActive(_nextSkill != null);
        transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("MaxLevel").gameObject.SetActive(_nextSkill == null);
    }

    void UpdateTop()
    {
        _gold.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        // The displayed cash is _cash plus _eventCash. N0 adds group separators, so 1234567 shows
        // as 1,234,567 in a culture that uses commas.
        _cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }

    public override void Message(UIButton btn)
    {
        // 이벤트 처리
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);

            // If the lord info popup is open, its spine object is shown again.
            var popup = PopupManager.Instance.GetPopupScript<PopupLordInfo>(PopupManager.PopupType.LordInfo);
            if (null != popup)
            {
                popup._objectSpine.SetActive(true);
            }
        }
        else
        if (btn.gameObject.name.Equals("SkillEnchant"))
        {
            // At the last level, shows a message and sends nothing.
            if (_nextSkill == null)
            {
                InstanceMsg.Instance.AddMsg(53571, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // Any result other than result_Completed blocks the request.
            if (_checkConsumeScript.check() != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f);
                return;
            }
            var cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);
            var lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

            WWWUpgradeLordSkill wwwSkill = WebConnector.Instance.Add<WWWUpgradeLordSkill>();
            wwwSkill._inputParam._worldId = cityInfo._worldId;
            wwwSkill._inputParam._cityId = cityInfo._cityId;
            wwwSkill._inputParam._lordId = lordData._lordId;
            wwwSkill._inputParam._lordIdx = cityInfo._lordIdx;
            wwwSkill._inputParam._skillSlot = _currentSlot;
            // Sends the current level of the skill, not the next one.
            wwwSkill._inputParam._skillLevel = _currentSkill._level;
            wwwSkill._reqButton = btn;
            wwwSkill.Req();
        }
    }
}
