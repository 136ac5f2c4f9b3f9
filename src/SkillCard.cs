/*
 * Skill card built on BaseCard: setCard stores a skill design with no item data, then runs state,
 * main info, sub info and prohibition in that order. Main info draws the icon, background and
 * level sprite under the On child. Sub info first hides every optional child named in
 * eControlChild. Select and setProhibition turn a child back on only when isChildState allows it
 * for the card type.
 */
using UnityEngine;

public class SkillCard : BaseCard {

    public DesignSkill _designSkill;

    public void setCard( DesignSkill designData, CardType type, bool isDetail = false, BaseCardToolTip toolTipScript = null)
    {
        // Passing null keeps _data null, so getState below judges the card only on the skill
        // design.
        base.setCard(null, type, isDetail, toolTipScript);

        _designSkill = designData;


        bool validData = getState();
        setCardState( validData );

        setCardMainInfo();
        setCardSubInfo();
        // This runs last, so the Prohibition child that setCardSubInfo just hid gets an explicit
        // off state for the card types that allow it.
        setProhibition(false);
    }



    protected override void setCardMainInfo()
    {
        if (_designSkill == null)
            return;

        Transform onTr = transform.Find("On");


        UISprite image = onTr.Find("Image").GetComponent<UISprite>();
        UISprite backgroundImage = onTr.Find("background").GetComponent<UISprite>();
        UISprite levelText = onTr.Find("Level").GetComponent<UISprite>();


        DesignSkill basicDesignSkill = null;
        // The icon and background come from the design with level 1 for this _index; when _index
        // is 1, the current design is used directly.
        if( _designSkill._index == 1 )
            basicDesignSkill = _designSkill;
        else
            basicDesignSkill = TableManager.Instance.GetSkill( _designSkill._index, 1 );

        image.atlas = ResManager.GetAtlas(basicDesignSkill._folder, basicDesignSkill._atlas);
        image.spriteName = basicDesignSkill._image;

        backgroundImage.atlas = ResManager.GetAtlas(basicDesignSkill._backFolder, basicDesignSkill._backAtlas);
        backgroundImage.spriteName = basicDesignSkill._backImage;

        // Level 3 gives "skill_Level_03", and two-digit levels such as 12 give "skill_Level_12".
        levelText.spriteName = string.Format( "skill_Level_{0:00}", _designSkill._level );

    }
    

    protected override void setCardSubInfo()
    {
        Transform onTr = transform.Find("On");
        Transform offTr = transform.Find("Off");

        // Walks every enum value from None up to, but not including, Size, using each name as a
        // child name. On is searched first and then Off, and any match is hidden.
        for (eControlChild eChild = 0; eChild < eControlChild.Size; ++eChild)
        {
            Transform pos = onTr.Find(eChild.ToString());
            if (pos == null)
            {
                pos = offTr.Find(eChild.ToString());
            }

            if (null != pos)
            {
                pos.gameObject.SetActive(false);
            }
        }        
    }

    public override bool getState()
    {
        // Without _data, only the design must exist; with _data, its _idx must also be non-zero.
        if (_data == null)
        {
            if (_designSkill == null)
                return false;
        }
        else
        {
            if (_data._idx == 0)
                return false;

            if (_designSkill == null)
                return false;
        }

        return true;
    }

    public override void setProhibition(bool isProhibition, long count = -1)
    {
        // The count argument is ignored.
        if( isChildState(eControlChild.Prohibition))
        {
            setChildProhibition(isProhibition);
        }
    }

    public override void Select(bool isSelect)
    {
        if (isChildState(eControlChild.Select))
        {
            setChildSelect(isSelect);
        }
    }


    void setChildSelect(bool isSelect)
    {
        GameObject select = transform.Find("On").Find("Select").gameObject;

        if (isSelect)
            select.SetActive(true);
        else
            select.SetActive(false);
    }

    void setChildProhibition( bool isProhibition = false )
    {
        GameObject prohibition = transform.Find("On").Find("Prohibition").gameObject;

        if (isProhibition)
            prohibition.SetActive(true);
        else
            prohibition.SetActive(false);
    }


    public void setUse( bool isUse )
    {
        GameObject use = transform.Find("On").Find("Use").gameObject;

        if (isUse)
            use.SetActive(true);
        else
            use.SetActive(false);
    }

    bool isChildState( eControlChild child )
    {
        // Normal and CharacterInfo cards may toggle Prohibition and Select; Lord cards may also
        // toggle Use; any other type toggles nothing.
        switch (_cardType)
        {
            case CardType.Skill_Normal:
            case CardType.Skill_CharacterInfo:
            {
                if (child == eControlChild.Prohibition)
                    return true;

                if (child == eControlChild.Select)
                    return true;
            }
            break;


            case CardType.Skill_Lord:
            {
                if (child == eControlChild.Prohibition)
                    return true;

                if (child == eControlChild.Select)
                    return true;

                if (child == eControlChild.Use)
                    return true;
            }
            break;
        }        
        return false;
    }

    /// <summary>
    /// The names must match child object names under On or Off, and Size must stay last because
    /// setCardSubInfo stops at it.
    /// </summary>
    enum eControlChild
    {
        None=0,
        Prohibition,
        Select,

        Use,

        Size,
    };

}
