/*
 * Fills a book popup that shows one character's details at level 1 and grade 1, all read from the
 * design tables through TableManager. InitPopup must run before any button message, because it
 * stores the design id, creates both tooltip components and keeps the character-info popup whose
 * spine it hides. Message then either closes the popup, showing that spine again first, or
 * rebuilds the same level-1 character to open the battle stat tooltip.
 */
using UnityEngine;

public class PopupBookCharacterDetail : PopupBase
{
    /// <summary>
    /// Kept from InitPopup so Message can show its spine again on close; null if no character-info
    /// popup was found.
    /// </summary>
    PopupCharacterInfo _popupCharacterInfo = null;
    SkillCardToolTip _skillToolTip = null;
    /// <summary>
    /// Saved by InitPopup so Message can rebuild the same level-1, grade-1 character for the battle
    /// stat tooltip.
    /// </summary>
    int _designId = 0;
    /// <summary>
    /// Added to this object by InitPopup; Message uses it when the "On" button is pressed, so it is
    /// null until InitPopup has run.
    /// </summary>
    PopupBattleStatToolTip _battleStatToolTip = null;


	/// <summary>
	/// Looks up the character row, then its job row, then the grade and job-grade rows keyed by
	/// that job's _jobGrade. The job-grade row is read with a second key of 1, matching the
	/// level-1, grade-1 view.
	/// </summary>
	public void InitPopup( int characterID )
	{
        DesignCharacter _designCharacter = TableManager.Instance.GetDesignCharacter( characterID );
        DesignCharacterJob _designCharacterJob = TableManager.Instance.GetDesignCharacterJob( _designCharacter._job );
        DesignCharacterGrade _designCharacterGrade			= TableManager.Instance.GetDesignCharacterGrade( _designCharacterJob._jobGrade );
        DesignCharacterJobGrade _designCharacterJobGrade	= TableManager.Instance.GetDesignCharacterJobGrade(_designCharacterJob._jobGrade, 1);

        UIWidget _objWidget	    = null;
	    UILabel	_txtLabel		= null;
	    UISprite _spriteTemp	= null;
	    
        _designId = characterID;

	    // 상단 정보.
	    Transform _trInfo = this.transform.FindChild("Info");
	    
	    _txtLabel = _trInfo.FindChild("Name").GetComponent<UILabel>();
	    // The grade's _nameLabel goes before the translated name, and the NGUI tag "[-]" ends any
	    // colour that label sets.
	    _txtLabel.text = "LV1. " + string.Format( "{1}{0}[-]", TableManager.String( _designCharacter._name ), _designCharacterGrade._nameLabel );

	    
	    _spriteTemp = _trInfo.FindChild("TopLabel").FindChild("fame_icon").GetComponent<UISprite>();
	    _spriteTemp.atlas = ResManager.GetAtlas( _designCharacterJobGrade._jobGradeFrameFolder, _designCharacterJobGrade._jobGradeFrameAtlas );
	    _spriteTemp.spriteName = _designCharacterJobGrade._jobGradeFrame;

	    _txtLabel = _trInfo.FindChild("TopLabel").FindChild("Job").GetComponent<UILabel>();
	    _txtLabel.text = TableManager.String( _designCharacterJob._name );

	    // 캐릭터 배경.
	    _spriteTemp = this.transform.FindChild("CharacterBack").GetComponent<UISprite>();
	    _spriteTemp.atlas = ResManager.GetAtlas( _designCharacterJobGrade._jobGradeBackgroundFolder, _designCharacterJobGrade._jobGradeBackgroundAtlas );
	    _spriteTemp.spriteName = _designCharacterJobGrade._jobGradeBackground;
	    // Kept so the background sprite can be handed to the spine Init below.
	    _objWidget = _spriteTemp;


	    // 스파인.
        GameObject _DungeonBossObject = NGUITools.AddChild( this.transform.FindChild("SpinePosition").gameObject, ResManager.GetObject( "SpineData/", "Prefab_ObjectSpine" ) );
        _DungeonBossObject.name = "CharacterSpine";
        ObjectSpine _objSpine = _DungeonBossObject.GetComponent<ObjectSpine>();
        _objSpine.Init( _designCharacter._spineFolder, _designCharacter._spineData, ObjectSpine.Animation.victory, _objWidget );
        _objSpine.SetRenderQValue(2);

	    // 능력치.
        Character _Character = new Character();
        _Character._designId = characterID;
        _Character._level = 1;
        _Character._grade = 1;
	    
	    Transform _trStat = _trInfo.FindChild("Stat");

	    UILabel _txtLabelName = null;
	    UILabel _txtStat = null;
	    
	    // 1
	    _txtLabelName = _trStat.FindChild("StatName1").GetComponent<UILabel>();
	    _txtStat = _txtLabelName.transform.FindChild("Stat1").GetComponent<UILabel>();

        // Job type picks which stats fill the three rows: 1 shows HP, attack and defense; 2 shows
        // mobility, luck and search; 3 shows produce, excavate and transport. Any other type
        // leaves the row labels unchanged. "{0:N0}" adds group separators and drops decimals, so
        // 12345 shows as "12,345" under an English culture.
        if( _designCharacterJob._type == 1 ) // 전투.
        {
            _txtLabelName.text = TableManager.String(25004);
		    _txtStat.text = string.Format( "{0:N0}", _Character.getHpBase() );
        }
        else if( _designCharacterJob._type == 2 ) // 건설.
        {
            _txtLabelName.text = TableManager.String(25008);
		    _txtStat.text = string.Format( "{0:N0}", _Character.getMobilityBase() );
        }
        else if( _designCharacterJob._type == 3 ) // 채굴.
        {
            _txtLabelName.text = TableManager.String(25011);
		    _txtStat.text = string.Format( "{0:N0}", _Character.getProduceBase() );
        }

	    // 2
        _txtLabelName = _trStat.FindChild("StatName2").GetComponent<UILabel>();
	    _txtStat = _txtLabelName.transform.FindChild("Stat2").GetComponent<UILabel>();

        if( _designCharacterJob._type == 1 ) // 전투.
        {
		    // Attack type 1 takes the text for key 25005 as the attack row's name; every other
		    // attack type takes 25006.
		    if( _designCharacter._attackType == 1 )
		        _txtLabelName.text = TableManager.String( 25005 );
		    else
			    _txtLabelName.text = TableManager.String( 25006 );

		    _txtStat.text = string.Format( "{0:N0}", _Character.getAttackBase() );
        }
        else if( _designCharacterJob._type == 2 ) // 건설.
        {
            _txtLabelName.text = TableManager.String(25009);
		    _txtStat.text = string.Format( "{0:N0}", _Character.getLuckyBase() );
        }
        else if( _designCharacterJob._type == 3 ) // 채굴.
        {
            _txtLabelName.text = TableManager.String(25012);
		    _txtStat.text = string.Format( "{0:N0}", _Character.getExcavateBase() );
        }

	    // 3
        _txtLabelName = _trStat.FindChild("StatName3").GetComponent<UILabel>();
	    _txtStat = _txtLabelName.transform.FindChild("Stat3").GetComponent<UILabel>();
        if( _designCharacterJob._type == 1 ) // 전투.
        {
            _txtLabelName.text = TableManager.String(25007);
		    _txtStat.text = string.Format( "{0:N0}", _Character.getDefenseBase() );
        }
        else if( _designCharacterJob._type == 2 ) // 건설.
        {
            _txtLabelName.text = TableManager.String(25010);
		    _txtStat.text = string.Format( "{0:N0}", _Character.getSearchBase() );
        }
        else if( _designCharacterJob._type == 3 ) // 채굴.
        {
            _txtLabelName.text = TableManager.String(25013);
		    _txtStat.text = string.Format( "{0:N0}", _Character.getTransportBase() );
        }
	   
        Transform _trStatDetail = _trStat.Find( "StatDetail" );
        // Only battle jobs get the "On" object, whose button Message answers with the battle stat
        // tooltip; all other types show "Off".
        bool isBattle = ( 1 == _designCharacterJob._type );
        _trStatDetail.Find("On").gameObject.SetActive( isBattle );
        _trStatDetail.Find("Off").gameObject.SetActive( !isBattle );

	    // 성장.
        GameObject _objProgressUIPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_BookCharacterPromotionSet");
        UIGrid _gridPromotion = _trInfo.FindChild("PromotionGrid").GetComponent<UIGrid>();
        GameObject _obj = null;
        CheckConsumeCharacterPromotion _consumeCondition = null;
        // Builds one entry per grade from 1 to 7, each named with that grade's coloured name.
        for(int i=1; i <= 7; ++i)
        {
            _obj = NGUITools.AddChild( _gridPromotion.gameObject, _objProgressUIPrefab );
            _obj.name = "Promotion"+ i;
            _txtLabel = _obj.transform.FindChild("Label").GetComponent<UILabel>();

			DesignCharacterGrade _temp				= TableManager.Instance.GetDesignCharacterGrade(i);
            _txtLabel.text = string.Format( "{1}{0}[-]", TableManager.String( _temp._name ), _temp._nameLabel );

            _consumeCondition = _obj.transform.FindChild("ConsumeCondition").GetComponent<CheckConsumeCharacterPromotion>();

            // Grade 1 is the starting grade, so its entry shows the "BaseGrade" marker instead of
            // a promotion cost.
            if( i == 1 ) // 기초 성장은 조건검사 안함.
            {
                _consumeCondition.gameObject.SetActive( false );
                _obj.transform.FindChild("BaseGrade").gameObject.SetActive( true );
                continue;
            }

            // Each entry from grade 2 to 7 reads its promotion row by the character's
            // _promotionType and the target grade i, then passes that row and this popup to init.
            DesignCharacterPromotion _temp2 = TableManager.Instance.GetGradePromotion( _designCharacter._promotionType, i );

            _consumeCondition.init( _temp2, this );
        }
        // Called after all seven entries are added so the grid lays them out.
        _gridPromotion.Reposition();
     
        // 스킬카드
        _skillToolTip = this.gameObject.AddComponent(typeof(SkillCardToolTip)) as SkillCardToolTip;
        UIPanel _skillcardPanel = this.gameObject.GetComponent<UIPanel>();
        // Puts the tooltip one depth above this popup's panel; with a panel depth of 10 it adds 11
        // to _panelDepth.
        _skillToolTip._panelDepth += _skillcardPanel.depth + 1;

        _battleStatToolTip = this.gameObject.AddComponent(typeof(PopupBattleStatToolTip)) as PopupBattleStatToolTip;
        // Adds the panel depth plus 5, so with a panel depth of 10 this tooltip gains 15 and sits
        // above the skill tooltip.
        _battleStatToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth + 5;

        DesignSkill _designSkill = null;
        UIGrid _gridSlot = _trInfo.FindChild("Skill").FindChild("Grid").GetComponent<UIGrid>();
        // Fills five skill slots with the skills that getDesignSkill returns for slots 1 to 5.
        // Every card shares the one _skillToolTip added above.
        for (int i = 1; i <= 5; ++i)
        {
            GameObject _objSkillcardUIPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

            GameObject _objSkillCard = NGUITools.AddChild(_gridSlot.gameObject, _objSkillcardUIPrefab);
            // Names come out as skillCard2 to skillCard6 because the index is offset by one.
            _objSkillCard.name = string.Format("skillCard{0}", i + 1);
            SkillCard _skillIcon = _objSkillCard.GetComponent<SkillCard>();

            _designSkill = _Character.getDesignSkill(i, false);
            _skillIcon.setCard(_designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }
	    
	    // 캐릭터 보기 없애기.
        _popupCharacterInfo = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
        if (_popupCharacterInfo != null)
        {
            _popupCharacterInfo.ShowSpine(false);
        }

        // Reports book-character progress with 1 to the mission tracker and with 0 to the union
        // tracker.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Book_Character, 1);
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Book_Character, 0);
	}

	/// <summary>
	/// Close and Back close the popup, showing the character-info spine again first. "On" builds
	/// the same level-1, grade-1 character from _designId and passes it to the battle stat tooltip.
	/// Other button names do nothing.
	/// </summary>
	public override void Message( UIButton btn )
	{
        if( btn.name.Equals("Close") || btn.name.Equals("Back") )
	    {
            if (_popupCharacterInfo != null)
            {
                _popupCharacterInfo.ShowSpine(true);
            }
		    PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
	    }
        else if (btn.name.Equals("On"))
        {
            Character _Character = new Character();
            _Character._designId = _designId;
            _Character._level = 1;
            _Character._grade = 1;

            _battleStatToolTip.show(_Character);
        }
	}
}
