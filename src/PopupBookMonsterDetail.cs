/*
 * Fills the monster book detail popup for one design id. InitPopup builds a bare Monster with only
 * its design id and _isCondition set, reads its design row and the related lookup tables, and
 * writes the results into named children under "Info": name, grade, attribute, up to five skill
 * cards, three stats, four feature names, likes, dislikes and visitors. It also spawns a Spine
 * preview under "SpinePosition", hides the spine of an open PopupMonster and reports book-viewing
 * progress. Message handles the close, drop-info and stat buttons. ShowSpine lets the drop popup
 * bring the hidden preview back. InitPopup must run before Message or ShowSpine, because it sets
 * _selectedId, _SpinePosition and both tooltips.
 */
using System;
using UnityEngine;

/// <summary>
/// 몬스터 상세 정보
/// </summary>
public class PopupBookMonsterDetail : PopupBase
{
    /// <summary>
    /// Design id kept from InitPopup so the drop button and the stat tooltip can rebuild data for
    /// the same monster later.
    /// </summary>
    private int _selectedId;
    /// <summary>
    /// Parent of the spawned Spine object; Message hides it while the drop popup is open, and
    /// ShowSpine shows it again.
    /// </summary>
    private GameObject _SpinePosition;
    private SkillCardToolTip _skillToolTip;
    /// <summary>
    /// Looked up once in InitPopup so closing can restore its spine; stays null when GetPopupScript
    /// finds no monster popup.
    /// </summary>
    private PopupMonster _popupMonster;
    private PopupBattleStatToolTip _battleStatToolTip;

    /// <summary>
    /// Card instances in grid order, so list index i is filled from design skill slot i + 1.
    /// </summary>
    System.Collections.Generic.List<SkillCard> _skillList = new System.Collections.Generic.List<SkillCard>();

    public void InitPopup(int monsterId)
    {
        _selectedId = monsterId;
        // A fresh Monster carrying only the design id and _isCondition. Both getDesignData here
        // and getHp, getAttack and getDefense below read from this bare object, so the stats shown
        // are whatever it reports.
        Monster _mon = new Monster();
        _mon._designId = monsterId;
        _mon._isCondition = true;
        DesignMonster monster = _mon.getDesignData();

        // Every lookup uses an id from the design row, and each result is later dereferenced
        // (_name, _image) without a null check, so each id must exist in its table.
        DesignMonsterGrade grade = TableManager.Instance.GetMonsterGrade(monster._grade);
        DesignMonsterNature nature = TableManager.Instance.GetMonsterNature(monster._nature);
        DesignMonsterSize size = TableManager.Instance.GetMonsterSize(monster._size);
        DesignMonsterType type = TableManager.Instance.GetMonsterType(monster._type);
        DesignAttribute attribute = TableManager.Instance.GetAttribute(monster._attribute);
        DesignCamp camp = TableManager.Instance.GetCamp(monster._camp);

        Transform info = transform.FindChild("Info");

        //type
        UILabel typeName = info.FindChild("Name").GetComponent<UILabel>();
        // Level and localized name share one label; for example, level 5 gives "LV.5 " followed by
        // the name.
        typeName.text = string.Format("LV.{0} {1}", monster._level, TableManager.String(monster._name));

        // 몬스터 그림
        _SpinePosition = transform.FindChild("SpinePosition").gameObject;

        // Each call instantiates a new Spine prefab under SpinePosition and a new set of skill
        // cards below, so every InitPopup call adds children rather than replacing them.
        GameObject objPrefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        GameObject monsterObject = NGUITools.AddChild(_SpinePosition, objPrefab);
        monsterObject.name = "SpineMonster";
        ObjectSpine spine = monsterObject.GetComponent<ObjectSpine>();
        spine.gameObject.SetActive(true);
        // The preview plays the victory animation from the folder and data named in the design
        // row.
        spine.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.victory, typeName);
        spine.SetRenderQValue(1);

        //grade
        Transform topLabel = info.FindChild("TopLabel");
        UILabel gradeLabel = topLabel.FindChild("Grade").GetComponent<UILabel>();
        gradeLabel.text = string.Format("{0}", TableManager.String(grade._name));

        //attribute
        UISprite attributeImage = topLabel.FindChild("Attr").FindChild("Icon").GetComponent<UISprite>();
        attributeImage.spriteName = attribute._image;

        // 스킬
        UIGrid grid = info.FindChild("Skill").FindChild("Grid").GetComponent<UIGrid>();
        // Five blank cards are always created, whatever the monster has; the loop after the
        // tooltip setup hides the ones with no skill.
        for (int i = 0; i < 5; i++)
        {
            // 깡통 스킬 카드 묻여두기.
            GameObject insObj = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            insObj.name = string.Format("skillCard{0}", i + 1);

            SkillCard card = insObj.GetComponent<SkillCard>();
            _skillList.Add(card);
        }

        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
        //panel
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // The tooltip is added to this popup, and += raises its existing depth by this panel's
        // depth so it draws above the popup.
        _skillToolTip._panelDepth += panel.depth;

        _battleStatToolTip = gameObject.AddComponent<PopupBattleStatToolTip>();
        // The stat tooltip gets the panel depth plus 5 on top of its own value; with panel depth
        // 20, it rises by 25.
        _battleStatToolTip._panelDepth += (gameObject.GetComponent<UIPanel>().depth + 5);

        int index = 0;
        foreach (SkillCard item in _skillList)
        {
            DesignSkill skill = null;
            // The card index selects the design skill slot. When GetLevel1Skill returns null, the
            // card is hidden; otherwise it is shown as a normal skill card tied to the skill
            // tooltip.
            if (index == 0) skill = TableManager.Instance.GetLevel1Skill(monster._skill1);
            else if (index == 1) skill = TableManager.Instance.GetLevel1Skill(monster._skill2);
            else if (index == 2) skill = TableManager.Instance.GetLevel1Skill(monster._skill3);
            else if (index == 3) skill = TableManager.Instance.GetLevel1Skill(monster._skill4);
            else if (index == 4) skill = TableManager.Instance.GetLevel1Skill(monster._skill5);

            if (skill == null)
            {
                item.gameObject.SetActive(false);
            }
            else
            {
                item.gameObject.SetActive(true);
                item.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
            }
            index++;
        }

        // status
        Transform stat = info.FindChild("Stat");
        // All three stat rows are forced active before they are filled, so they show whatever
        // state the prefab left them in.
        stat.FindChild("StatName1").gameObject.SetActive(true);
        stat.FindChild("StatName2").gameObject.SetActive(true);
        stat.FindChild("StatName3").gameObject.SetActive(true);

        UILabel statName = null;
        UILabel statValue = null;

        Transform tr = null;
        tr = stat.FindChild("StatName1");
        statName = tr.GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statValue = statName.transform.FindChild("Stat1").GetComponent<UILabel>();
        statName.text = TableManager.String(25004);
        // N0 prints the whole number with group separators and no decimals, for example 12345 as
        // "12,345" under a comma culture.
        statValue.text = string.Format("{0:N0}", _mon.getHp());

        tr = stat.FindChild("StatName2");
        statName = tr.GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statValue = statName.transform.FindChild("Stat2").GetComponent<UILabel>();

        // Only the row's caption depends on _attackType: 1 picks one string, and any other value
        // picks the other. The number is always getAttack.
        if (monster._attackType == 1) statName.text = TableManager.String(25005);
        else statName.text = TableManager.String(25006);
        statValue.text = string.Format("{0:N0}", _mon.getAttack());

        tr = stat.FindChild("StatName3");
        statName = tr.GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statValue = statName.transform.FindChild("Stat3").GetComponent<UILabel>();

        statName.text = TableManager.String(25007);
        statValue.text = string.Format("{0:N0}", _mon.getDefense());

        // Feature
        Transform feature = info.FindChild("Feature");
        feature.Find("Stat1").gameObject.SetActive(true);
        feature.Find("Stat2").gameObject.SetActive(true);

        // Row Stat1 pairs nature with size, and row Stat2 pairs type with camp.
        feature.Find("Stat1").Find("LeftLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(nature._name));
        feature.Find("Stat1").Find("RightLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(size._name));

        feature.Find("Stat2").Find("LeftLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(type._name));
        feature.Find("Stat2").Find("RightLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(camp._name));

        // Like
        Transform like = info.FindChild("Like");

        int count = 0;
        // Each like entry is a pair: the Key (1 to 7) chooses which table resolves the Value id. A
        // Key outside 1 to 7 leaves both strings empty but still uses up a label slot.
        foreach (var pair in monster._likeList)
        {
            string type2 = string.Empty;
            string value2 = string.Empty;

            switch (pair.Key)
            {
                case 1:
                    {
                        type2 = TableManager.String(63706); // 속성
                        DesignAttribute data = TableManager.Instance.GetAttribute(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 2:
                    {
                        type2 = TableManager.String(63707);  // 등급
                        DesignMonsterGrade data = TableManager.Instance.GetMonsterGrade(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 3:
                    {
                        type2 = TableManager.String(52726); // 크기
                        DesignMonsterSize data = TableManager.Instance.GetMonsterSize(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 4:
                    {
                        type2 = TableManager.String(52727); // 타입
                        DesignMonsterType data = TableManager.Instance.GetMonsterType(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 5:
                    {
                        type2 = TableManager.String(52725); // 성격
                        DesignMonsterNature data = TableManager.Instance.GetMonsterNature(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 6:
                    {
                        type2 = TableManager.String(52728);  // 세력
                        DesignCamp data = TableManager.Instance.GetCamp(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;

                case 7:
                    {
                        type2 = TableManager.String(63708); // 몬스터    
                        DesignMonster data = TableManager.Instance.GetMonster(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
            }
            // The type label gets a trailing space, which separates it from the value label next
            // to it.
            like.FindChild(string.Format("LikeType{0}", count + 1)).GetComponent<UILabel>().text = string.Format("{0} ", type2);
            like.FindChild(string.Format("LikeValue{0}", count + 1)).GetComponent<UILabel>().text = string.Format("{0}", value2);
            count++;
        }
        // Slots after the last entry are hidden, and the loop assumes two slots: one like hides
        // LikeType2 and LikeValue2, and none hides both pairs. Filled slots are not reactivated
        // here.
        for (int i = count; i < 2; i++)
        {
            like.FindChild(string.Format("LikeType{0}", i + 1)).gameObject.SetActive(false);
            like.FindChild(string.Format("LikeValue{0}", i + 1)).gameObject.SetActive(false);
        }

        // DisLike
        Transform disLike = info.FindChild("DisLike");
        // Same Key-to-table mapping as likes, written to children with the Dislike prefix.
        count = 0;
        foreach (var pair in monster._dislikeList)
        {
            string type2 = string.Empty;
            string value2 = string.Empty;

            switch (pair.Key)
            {
                case 1:
                    {
                        type2 = TableManager.String(63706); // 속성
                        DesignAttribute data = TableManager.Instance.GetAttribute(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 2:
                    {
                        type2 = TableManager.String(63707);  // 등급
                        DesignMonsterGrade data = TableManager.Instance.GetMonsterGrade(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 3:
                    {
                        type2 = TableManager.String(52726); // 크기
                        DesignMonsterSize data = TableManager.Instance.GetMonsterSize(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 4:
                    {
                        type2 = TableManager.String(52727); // 타입
                        DesignMonsterType data = TableManager.Instance.GetMonsterType(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 5:
                    {
                        type2 = TableManager.String(52725); // 성격
                        DesignMonsterNature data = TableManager.Instance.GetMonsterNature(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
                case 6:
                    {
                        type2 = TableManager.String(52728);  // 세력
                        DesignCamp data = TableManager.Instance.GetCamp(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;

                case 7:
                    {
                        type2 = TableManager.String(63708); // 몬스터    
                        DesignMonster data = TableManager.Instance.GetMonster(pair.Value);
                        value2 = TableManager.String(data._name);
                    }
                    break;
            }
            disLike.FindChild(string.Format("DislikeType{0}", count + 1)).GetComponent<UILabel>().text = string.Format("{0} ", type2);
            disLike.FindChild(string.Format("DislikeValue{0}", count + 1)).GetComponent<UILabel>().text = string.Format("{0}", value2);
            count++;
        }
        for (int i = count; i < 2; i++)
        {
            disLike.FindChild(string.Format("DislikeType{0}", i + 1)).gameObject.SetActive(false);
            disLike.FindChild(string.Format("DislikeValue{0}", i + 1)).gameObject.SetActive(false);
        }

        //Visitor
        Transform visitor = info.FindChild("Visitor").FindChild("Grid");
        count = 0;
        // Only each adventurer pair's Key is used, to look up a name; up to six Visitor slots
        // exist, and the unused ones are hidden.
        foreach (var pair in monster._adventurerList)
        {
            visitor.FindChild(string.Format("Visitor{0}", count + 1)).FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(TableManager.Instance.GetAdventurer(pair.Key)._name));
            count++;
        }
        for (int i = count; i < 6; i++)
        {
            visitor.FindChild(string.Format("Visitor{0}", i + 1)).gameObject.SetActive(false);
        }

        // The monster popup's spine is hidden while this popup is open; Message turns it back on
        // when this popup closes.
        _popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
        if (_popupMonster != null)
        {
        _popupMonster.ShowSpine(false);
        }
        // Progress is sent on every InitPopup call, once for the mission condition and once for
        // the union condition.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Book_Monster, 1, false);
        //조우일지 몬스터 조사
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Book_Monster,0, 1, false);   
       
    }

    /// <summary>
    /// Dispatches on the button GameObject's name; any name not listed here does nothing.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            // Before closing, the book list popup's spine and the monster popup's spine are
            // reshown, whichever of them exist.
            PopupBookMonster book = PopupManager.Instance.GetPopupScript<PopupBookMonster>(PopupManager.PopupType.BookMonster);
            if (null != book)
            {
                book.ShowSpine();
            }

            if (_popupMonster != null)
            {
                _popupMonster.ShowSpine(true);
            }
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("DropInfoBtn"))
        {
            // Hides this preview while the drop popup sits on top; the drop popup calls ShowSpine
            // when it closes.
            _SpinePosition.SetActive(false);
            PopupBookMonsterDrop popup = PopupManager.Instance.Show<PopupBookMonsterDrop>(PopupManager.PopupType.BookMonsterDrop, Define.PopupAnimation.Open, true);
            popup.InitPopup(_selectedId);
        }
		else if(btn.gameObject.name.Equals("On"))
		{
			// Rebuilds the same bare Monster as InitPopup, so the tooltip shows the same stats as
			// the Stat rows.
			Monster _mon = new Monster();
			_mon._designId = _selectedId;
			_mon._isCondition = true;
			
			_battleStatToolTip.show(_mon);
		}
    }



    /// <summary>
    /// Called by PopupBookMonsterDrop on close to reveal the preview that the drop button hid.
    /// </summary>
    public void ShowSpine()
    {
        _SpinePosition.SetActive(true);
    }

}
