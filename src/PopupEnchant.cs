/*
 * Lets the player enchant a character or monster by using up one material object. InitPopup picks
 * one of two forms from the base object's runtime type, places the base card and an empty material
 * card, and builds a list of possible materials whose picks come back through SelectObject. It
 * also fills in the cost of the next enchant level, the player's currencies, and a
 * before-and-after stat preview. Pressing Enchant checks that a material is chosen and the cost
 * can be paid, passes the material to CheckDeleteObject for confirmation, and OnSellConfirm then
 * sends the enchant request.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupEnchant : PopupBase 
{
    /// <summary>
    /// Set from the base object's runtime type in InitPopup, and used everywhere else to choose
    /// between the character and monster variants.
    /// </summary>
    public enum eType
    {
        character,
        monster,
    }

    private eType _type;
    /// <summary>
    /// Its _data is the object being enchanted; it is set in InitPopup and not reassigned by this
    /// class.
    /// </summary>
    private BaseCard _baseCard;
    /// <summary>
    /// _data is null until a material is picked, and goes back to null when the same material is
    /// picked again.
    /// </summary>
    private BaseCard _materialCard;
    /// <summary>
    /// Preview of the base object at the next enchant level, used only for the stat differences in
    /// setEnchantResult.
    /// </summary>
    private BaseObject _afterObject;
    /// <summary>
    /// The CharacterEnchant or MonsterEnchant child, whichever matches _type. The cost, description
    /// and NoData widgets are looked up under it.
    /// </summary>
    private Transform _enchantForm;

    /// <summary>
    /// Holds either a CharacterList or a MonsterList, created in setObjectList.
    /// </summary>
    private ObjectList _listScript;

    public PopupEnchant() { }

    /// <summary>
    /// Expects a Character or a Monster; the whole popup is built around that choice.
    /// </summary>
    public void InitPopup(BaseObject baseObj)
    {
        // 강화되는 베이스 모습
        GameObject originalCharacterCard = null;
        if (baseObj is Character)
        {
            _type = eType.character;
            //Prefab_CharacterCard
            originalCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
            _enchantForm = transform.FindChild("CharacterEnchant");
            // Computed once here, so the preview always shows one level above the level the popup
            // opened with.
            _afterObject = (baseObj as Character).getNextEnchantCharacter();
        }
        else if (baseObj is Monster)
        {
            _type = eType.monster;
            //Prefab_MonsterCard
            originalCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
            _enchantForm = transform.FindChild("MonsterEnchant");
            _afterObject = (baseObj as Monster).getNextEnchantMonster();
        }

        // The base and material cards use the same prefab. The base card goes in the first
        // position and the material card in the second, where clicks reach SelectCardObject.
        _baseCard = NGUITools.AddChild(transform.FindChild("Info").FindChild("PositionCharacterCard1").gameObject, originalCharacterCard).GetComponent<BaseCard>();
        _baseCard._data = baseObj;

        _materialCard = NGUITools.AddChild(transform.FindChild("Info").FindChild("PositionCharacterCard2").gameObject, originalCharacterCard).GetComponent<BaseCard>();
        SceneDirector.BuildButtonMessage(_materialCard.gameObject, this, "SelectCardObject");

        // Only the form that matches the type is visible.
        transform.FindChild("CharacterEnchant").gameObject.SetActive(_type == eType.character);
        transform.FindChild("MonsterEnchant").gameObject.SetActive(_type == eType.monster);

        // setObjectList must run before the NoData check below, which reads _listScript.
        // updateMaterialObject hides the material card because it is still empty.
        setObjectList();
        setRequireList();
        setCurrency();
        setEnchantResult();
        updateBaseObject();
        updateMaterialObject();

        // With nothing to pick from, the list is hidden and the form's NoData notice is shown
        // instead.
        if (_listScript.GetViewListCount() < 1)
        {
            _enchantForm.FindChild("NoData").gameObject.SetActive(true);
            transform.FindChild("PositionList").gameObject.SetActive(false);
        }
    }

    // 선택 리스트 설정 
    private void setObjectList()
    {
        GameObject listObj = NGUITools.AddChild( transform.FindChild("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList") );

        if (_type == eType.character)
        {
            // The list component is added at runtime to the created list prefab, and picks are
            // reported through SelectObject.
            _listScript = listObj.AddComponent<CharacterList>();
            (_listScript as CharacterList).initEnchantList((_baseCard._data as Character), BaseCard.CardType.Character_Enchant_SelectItem, 5, 1, SelectObject);
        }
        else if (_type == eType.monster)
        {
            _listScript = listObj.AddComponent<MonsterList>();
            (_listScript as MonsterList).initEnchantList((_baseCard._data as Monster), BaseCard.CardType.Monster_Enchant_SelectItem, 5, 1, SelectObject);
        }

        // Adds this popup's panel depth to the list panel's own depth, so the list keeps its
        // relative depth inside this popup instead of an absolute value.
        _listScript.getScrollView().panel.depth = gameObject.GetComponent<UIPanel>().depth + _listScript.getScrollView().panel.depth;
        _listScript.transform.FindChild("TopButton").gameObject.SetActive(false);
    }

    // 요구목록을 설정 한다.
    private void setRequireList()
    {
        // Costs come from the enchant table row for the next level (current level + 1), as two
        // parallel lists of item type and amount.
        List<int> needItemType      = new List<int>();
        List<int> needItemValue     = new List<int>();

        if (_baseCard._data is Character)
        {
            DesignCharacterEnchant designEnchant    = TableManager.Instance.GetCharacterEnchant(_baseCard._data._designId, _baseCard._data._enchantLevel + 1);
            // The character row also names the grade that the next level requires, which is shown
            // in the form's description.
            byte grade          = (byte)designEnchant._needCharacterGrade;
            needItemType        = designEnchant._needItemTypeList;
            needItemValue       = designEnchant._needItemValueList;

            // 강화시 요구 클래스 수정.
            UILabel descLabel   = _enchantForm.FindChild("DescLabel").GetComponent<UILabel>();
            DesignCharacterGrade designCharGrade = TableManager.Instance.GetDesignCharacterGrade(grade);
            descLabel.text      = string.Format(TableManager.String(103008), _baseCard._data._enchantLevel + 1, TableManager.String(designCharGrade._name) );
        }
        else if (_baseCard._data is Monster)
        {
            DesignMonsterEnchant designEnchant = TableManager.Instance.GetMonsterEnchant(_baseCard._data._designId, _baseCard._data._enchantLevel + 1);
            needItemType        = designEnchant._needItemTypeList;
            needItemValue       = designEnchant._needItemValueList;
        }

        UILabel essence     = _enchantForm.FindChild("BottomInfo").FindChild("Essence").GetComponent<UILabel>();
        UISprite essenceIcon = _enchantForm.FindChild("BottomInfo").FindChild("Essence").FindChild("Icon").GetComponent<UISprite>();

        UISprite golderIcon = _enchantForm.FindChild("BottomInfo").FindChild("Gold").FindChild("Icon").GetComponent<UISprite>();
        UILabel gold        = _enchantForm.FindChild("BottomInfo").FindChild("Gold").GetComponent<UILabel>();

        // Both cost labels start hidden and are shown only for a type that appears in the list, so
        // a row with no costs shows neither.
        essence.gameObject.SetActive(false);
        gold.gameObject.SetActive(false);

        for (int _i = 0; _i < needItemType.Count; _i++)
        {
            int itemType    = needItemType[_i];

            // Type 1 is gold. Any other type is an essence whose currency id is the type minus
            // 200; for example, type 202 becomes currency value 2.
            if (itemType == 1)
            {
                gold.gameObject.SetActive(true);
                gold.text       = string.Format(TableManager.String(54411), needItemValue[_i]);
                golderIcon.spriteName   = "resourceicon-gold";
                continue;
            }
            else
            {
                // All non-gold entries share one label and icon, so when a row lists several
                // essences only the last one is shown.
                essence.gameObject.SetActive(true);
                essence.text    = string.Format(TableManager.String(103207), needItemValue[_i]);
                essenceIcon.spriteName  = string.Format(Currency.GetCurrencySpriteName((Currency.eCurrency)(needItemType[_i] - 200)));
            
            }
        }
    }

    // 강화되는 결과를 보여준다.
    private void setEnchantResult()
    {
        UILabel enchantGrade            = transform.FindChild("Info").FindChild("TopInfo").FindChild("EnchantGrade").GetComponent<UILabel>();
        UILabel statTitle               = _enchantForm.FindChild("MiddleInfo").FindChild("StatLabel").GetComponent<UILabel>();
        UILabel statValue               = _enchantForm.FindChild("MiddleInfo").FindChild("StatLabel").FindChild("Stat").GetComponent<UILabel>();
        UILabel statDetail              = _enchantForm.FindChild("MiddleInfo").FindChild("StatDetail").FindChild("Label").GetComponent<UILabel>();

        // before is the current object and after is the next-level preview; every number shown is
        // after minus before.
        AliveObject before              = _baseCard._data as AliveObject;
        AliveObject after               = _afterObject as AliveObject;

        // Characters show one of three stat groups, chosen by job type. Monsters always show the
        // combat group.
        if (_type == eType.character)
        {
            // 캐릭이 출력해야하는 내용
            DesignCharacterJob designCharJob    = TableManager.Instance.GetDesignCharacterJob((_baseCard._data as Character).getDesignData()._job);

            // 전투
            if (designCharJob._type == (byte)Character.eBaseType.charPhy)
            {
                statTitle.text  = TableManager.String(52692);
                // The headline value is the sum of the three differences. Example: HP 100 to 120,
                // attack 20 to 25 and defense 10 to 12 give a total of 27, with details 20, 5 and
                // 2.
                statValue.text  = string.Format(TableManager.String(52695), (after.getHp() + after.getAttack() + after.getDefense()) - (before.getHp() + before.getAttack() + before.getDefense()));

                // 근거리
                if (after.getAttackType() == (byte)Util.eAttackType.Melee)
                    statDetail.text = string.Format(TableManager.String(103013), (after.getHp() - before.getHp()), (after.getAttack() - before.getAttack()), (after.getDefense() - before.getDefense()));
                // 원거리
                else
                    statDetail.text = string.Format(TableManager.String(103014), (after.getHp() - before.getHp()), (after.getAttack() - before.getAttack()), (after.getDefense() - before.getDefense()));
            }
            // 이동
            else if (designCharJob._type == (byte)Character.eBaseType.charDex)
            {
                // Movement jobs compare mobility, luck and search in the same way as combat.
                statTitle.text  = TableManager.String(52693);
                statValue.text  = string.Format(TableManager.String(52695), ((after as Character).getMobility() + (after as Character).getLucky() + (after as Character).getSearch()) - ((before as Character).getMobility() + (before as Character).getLucky() + (before as Character).getSearch()));
                statDetail.text = string.Format(TableManager.String(103015), 
                                    ((after as Character).getMobility()     - (before as Character).getMobility()), 
                                    ((after as Character).getLucky()        - (before as Character).getLucky()), 
                                    ((after as Character).getSearch()       - (before as Character).getSearch())
                                 );
            }
            // 생산
            else if (designCharJob._type == (byte)Character.eBaseType.charLucky)
            {
                // Production jobs compare produce, excavate and transport.
                statTitle.text  = TableManager.String(52694);
                statValue.text  = string.Format(TableManager.String(52695), ((after as Character).getProduce() + (after as Character).getExcavate() + (after as Character).getTransport()) - ((before as Character).getProduce() + (before as Character).getExcavate() + (before as Character).getTransport()));
                statDetail.text = string.Format(TableManager.String(103016),
                                    ((after as Character).getProduce()      - (before as Character).getProduce()),
                                    ((after as Character).getExcavate()     - (before as Character).getExcavate()),
                                    ((after as Character).getTransport()    - (before as Character).getTransport())
                                 );
            }
        }
        // 몬스터 출력해야하는 내용
        else if (_type == eType.monster)
        {
            statTitle.text  = TableManager.String(52692);
            statValue.text  = string.Format(TableManager.String(52695), (after.getHp() + after.getAttack() + after.getDefense()) - (before.getHp() + before.getAttack() + before.getDefense()));

            // 근거리
            if (after.getAttackType() == (byte)Util.eAttackType.Melee)
                statDetail.text = string.Format(TableManager.String(103013), (after.getHp() - before.getHp()), (after.getAttack() - before.getAttack()), (after.getDefense() - before.getDefense()));
            // 원거리
            else
                statDetail.text = string.Format(TableManager.String(103014), (after.getHp() - before.getHp()), (after.getAttack() - before.getAttack()), (after.getDefense() - before.getDefense()));
        }

        // Shows the level the enchant will reach.
        enchantGrade.text = string.Format(TableManager.String(103007), before._enchantLevel + 1);
    }

    // 베이스 카드 정보 갱신.
    private void updateBaseObject()
    {
        // Redrawn after every material change; the card type marks it as the selected base.
        if (_type == eType.character)
        {
            _baseCard.setCard(_baseCard._data, BaseCard.CardType.Character_Enchant_Selected, false);
        }
        else if (_type == eType.monster)
        {
            _baseCard.setCard(_baseCard._data, BaseCard.CardType.Monster_Enchant_Selected, false);
        }
    }

    // 재료로 사용 되는 것이 선택 됐을 때
    private void updateMaterialObject()
    {
        // An empty material slot is hidden instead of being drawn empty.
        if (_materialCard._data == null)
        {
            _materialCard.gameObject.SetActive(false);
            return;
        }
        else
            _materialCard.gameObject.SetActive(true);

        if (_type == eType.character)
        {
            _materialCard.setCard(_materialCard._data, BaseCard.CardType.Character_Enchant_Selected, false);
        }
        else if (_type == eType.monster)
        {
            _materialCard.setCard(_materialCard._data, BaseCard.CardType.Monster_Enchant_Selected, false);
        }
    }

    // 카드를 선택하고.. 선택 된 카드를 다시 선택 할 시에
    void SelectCardObject(UIButton btn)
    {
        // Clicking the material card passes its object back to the list. It first selects it by
        // index, then releases it if the list reports it as selected.
        BaseCard card = btn.GetComponent<BaseCard>();

        if (null != card && card._data != null)
        {
            _listScript.SelectListFromObjectIdx(card._data._idx);

            if (card._data != null && _listScript.GetSelectedDictionary().ContainsKey(card._data._idx))
                _listScript.releaseSeletedCard(card._data._idx);
        }
    }

    /// <summary>
    /// List callback: picking the current material again clears it, and picking anything else
    /// replaces it, so at most one material is held.
    /// </summary>
    void SelectObject(UIButton btn, BaseObject data)
    {
        // 기존 재료가 있다면 제거
        if (_materialCard._data == data)
            _materialCard._data = null;
        // 기존 재료와 다른 것이 선택 되었을 경우
        else
            _materialCard._data = data;

        updateBaseObject();
        updateMaterialObject();
    }

    /// <summary>
    /// Fills the currency labels of both forms whatever _type is, since both form objects exist in
    /// the popup.
    /// </summary>
    void setCurrency()
    {
        UILabel essence1    = transform.FindChild("CharacterEnchant").FindChild("Essence1").FindChild("Count").GetComponent<UILabel>();
        UILabel essence2    = transform.FindChild("CharacterEnchant").FindChild("Essence2").FindChild("Count").GetComponent<UILabel>();
        UILabel essence3    = transform.FindChild("CharacterEnchant").FindChild("Essence3").FindChild("Count").GetComponent<UILabel>();
        UILabel gold        = transform.FindChild("CharacterEnchant").FindChild("Gold").FindChild("Count").GetComponent<UILabel>();

        UILabel essence4    = transform.FindChild("MonsterEnchant").FindChild("Essence4").FindChild("Count").GetComponent<UILabel>();
        UILabel monsterGold = transform.FindChild("MonsterEnchant").FindChild("Gold").FindChild("Count").GetComponent<UILabel>();

        essence1.text       = string.Format(TableManager.String(103201), Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence1));
        essence2.text       = string.Format(TableManager.String(103202), Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence2));
        essence3.text       = string.Format(TableManager.String(103203), Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence3));
        essence4.text       = string.Format(TableManager.String(103204), Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence4));

        // N0 formats with group separators and no decimals, for example 1234567 as 1,234,567 under
        // an English culture.
        gold.text           = string.Format("{0:N0}", Global.Instance._GameData._gold);
        monsterGold.text    = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Enchant"))
        {
            // Refuses to go on without a material or when either object's index is below 1, and
            // shows a message that depends on the type.
            if (_materialCard._data == null || _baseCard._data._idx < 1 || _materialCard._data._idx < 1)
            {
                if (_baseCard._data is Character)
                    InstanceMsg.Instance.AddMsg(53568, InstanceMsg.Position.Top);
                else if (_baseCard._data is Monster)
                    InstanceMsg.Instance.AddMsg(53579, InstanceMsg.Position.Top);

                return;
            }

            if (_materialCard._data != null)
            {
                // Costs are read again from the same next-level table row used by setRequireList
                // and checked one by one. The first shortfall shows its message and stops.
                List<int> needItemType      = new List<int>();
                List<int> needItemValue     = new List<int>();

                if (_baseCard._data is Character)
                {
                    DesignCharacterEnchant designEnchant = TableManager.Instance.GetCharacterEnchant(_baseCard._data._designId, _baseCard._data._enchantLevel + 1);
                    needItemType        = designEnchant._needItemTypeList;
                    needItemValue       = designEnchant._needItemValueList;
                }
                else
                {
                    DesignMonsterEnchant designEnchant = TableManager.Instance.GetMonsterEnchant(_baseCard._data._designId, _baseCard._data._enchantLevel + 1);
                    needItemType        = designEnchant._needItemTypeList;
                    needItemValue       = designEnchant._needItemValueList;
                }

                for (int i = 0; i < needItemType.Count; i++)
                {
                    int itemType        = needItemType[i];

                    // Gold is checked against the gold total, and other types against the currency
                    // they map to (type minus 200).
                    if (itemType == 1)
                    {
                        if (Global.Instance._GameData._gold < needItemValue[i])
                        {
                            InstanceMsg.Instance.AddMsg(53551, InstanceMsg.Position.Top);
                            return;
                        }
                    }
                    else
                    {
                        if (Global.Instance._GameData._currency.GetCurrency((Currency.eCurrency)(needItemType[i] - 200)) < needItemValue[i])
                        {
                            InstanceMsg.Instance.AddMsg(53569, InstanceMsg.Position.Top);
                            return;
                        }
                    }
                }

                // The material is the only object to be consumed. CheckDeleteObject gets it
                // together with the base object and reports the answer to OnSellConfirm.
                List<BaseObject> removeItemList = new List<BaseObject>();
                removeItemList.Add(_materialCard._data);

                CheckDeleteObject.Check(removeItemList, _baseCard._data, OnSellConfirm);
            }
        }
    }

    /// <summary>
    /// Acts only on a true result; false leaves everything unchanged. The request carries the base
    /// and material indices, and the Enchant button is passed to the request object.
    /// </summary>
    public void OnSellConfirm(bool result)
    {
        if (result)
        {
            if (_baseCard._data is Character)
            {
                WWWEnchantCharacter www     = WebConnector.Instance.Add<WWWEnchantCharacter>();
                www._inputParam._baseIdx    = _baseCard._data._idx;
                www._inputParam._materialIdx = _materialCard._data._idx;
                www._reqButton              = transform.FindChild("Enchant").GetComponent<UIButton>();
                www.Req();
            }
            else if (_baseCard._data is Monster)
            {
                WWWEnchantMonster www       = WebConnector.Instance.Add<WWWEnchantMonster>();
                www._inputParam._baseIdx    = _baseCard._data._idx;
                www._inputParam._materialIdx = _materialCard._data._idx;
                www._reqButton              = transform.FindChild("Enchant").GetComponent<UIButton>();
                www.Req();
            }
        }
    }

    /// <summary>
    /// Maps an essence item type to a string id. Types 201 to 204 give 103201 to 103204, the same
    /// ids setCurrency uses for essence1 to essence4, and any other type gives 103205.
    /// </summary>
    private int getEseenseLangId(int itemId)
    {
        int LangId  = 0;
        itemId      -= 200;

        if (itemId == 1)
            LangId  = 103201;
        else if (itemId == 2)
            LangId  = 103202;
        else if (itemId == 3)
            LangId  = 103203;
        else if (itemId == 4)
            LangId  = 103204;
        else
            LangId  = 103205;

        return (LangId);
    }
}
