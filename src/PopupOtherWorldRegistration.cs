/*
 * Lets the player choose which characters are registered to a city's other-world facility, up to
 * the supply count of the facility's current level. InitPopup loads the registration and builds a
 * picker list. Clicks in the picker go through SelectCard and clicks on slots go through
 * UnSelectCard; each edits _selectList and redraws the slot grid. On close, _selectList is
 * compared with the saved registration, a deploy request is sent only when they differ, and the
 * town popup is told to show its spine again. Upgrade opens the upgrade popup when a next facility
 * level exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupOtherWorldRegistration : PopupBase
{
    private CharacterCardToolTip _characterToolTip;

    private UIScrollView _effectScrollView;
    private Transform _formDeployTab;
    private ObjectListBottom _characterList;

    private long _registrationIdx;
    public int _cityId;
    private CharacterRegistrationData _registrationData;

    public List<BaseObject> _selectList = new List<BaseObject>();

    /// <summary>
    /// The picker is created and filled from the saved registration only on the first call. Later
    /// calls re-init the existing list and keep the current _selectList. Both paths pass
    /// facility._supply[0] as the list's count.
    /// </summary>
    public void InitPopup(int cityId)
    {
        _cityId = cityId;
        CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);

        _registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
        _registrationIdx = cityInfo._registrationIdx;

        _characterToolTip = this.gameObject.AddComponent<CharacterCardToolTip>();

        _formDeployTab = this.transform.FindChild("CharaterRoot");

        DesignFacilityLevel facility = TableManager.Instance.GetFacilityLevel(_registrationData._registrationId, _registrationData._level);

        if ( null == _characterList )
        {
            GameObject itemList = NGUITools.AddChild(_formDeployTab.FindChild("Prefab_CharacterListBot").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
            _characterList = itemList.GetComponent<ObjectListBottom>();
            _characterList._toolTipScript = _characterToolTip;
            _characterList.init(BaseCard.CardType.Character_Registration_SelectItem, facility._supply[0], SelectCard, Inventory.CharacterListSort.Attack, false, 0L, 0L, 0L, 0L);

            int depth = this.transform.GetComponent<UIPanel>().depth + 1;
            // When a scroll view is set, it supplies the depth instead of the popup panel plus
            // one.
            if (null != _effectScrollView)
                depth = _effectScrollView.panel.depth;

            _characterList.ChangeDepth(depth);

            UpdateRegistration();
        }
        else
        {
            _characterList.init(BaseCard.CardType.Character_Registration_SelectItem, facility._supply[0], SelectCard, Inventory.CharacterListSort.Attack, false, 0L, 0L, 0L, 0L);
        }

        UpdateCharacterList();
    }

    /// <summary>
    /// Rebuilds _selectList from the saved registration, skipping id 0 entries, and marks each
    /// character as selected in the picker. The ids are copied into a separate list before the
    /// loop.
    /// </summary>
    public void UpdateRegistration()
    {
        _selectList.Clear();

        List<long> characterList = new List<long>();
        foreach (long characterIdx in _registrationData._characterList)
        {
            characterList.Add(characterIdx);
        }

        foreach (long characterIdx in characterList)
        {
            if (0 == characterIdx)
                continue;

            _selectList.Add(Global.Instance.GetInventory().GetCharacterData(characterIdx));
            _characterList.Select(characterIdx);
        }
    }

    /// <summary>
    /// Re-reads the registration data, then draws one filled card per selected character, named
    /// with its index for UnSelectCard, and adds empty cards up to facility._supply[0]. For
    /// example, supply 5 with 2 selected gives cards "0" and "1" plus three empty ones. If the
    /// selection exceeds the supply, no empty cards are added.
    /// </summary>
    public void UpdateCharacterList()
    {
        UIGrid grid = _formDeployTab.FindChild("CharacterSet").GetComponent<UIGrid>();
        Util.RemoveChild(grid.transform, true);

        _registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;

        DesignFacilityLevel facility = TableManager.Instance.GetFacilityLevel(_registrationData._registrationId, _registrationData._level);

        GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

        GameObject obj = null;
        Character characterData = null;
        CharacterCard card = null;

        int i = 0;
        foreach (BaseObject data in _selectList)
        {
            characterData = data as Character;
            obj = NGUITools.AddChild(grid.gameObject, cardPrefab);
            obj.name = i.ToString();
            card = obj.GetComponent<CharacterCard>();


            // A character without a wait-battle entry gets a default DateTime, which lies in the
            // past, so UnSelectCard lets it be removed.
            WaitBattleTimeData waitData = Global.Instance.GetInventory().GetWaitBattleTime(characterData._idx);
            if (waitData != null)
            {
                characterData._waitBattleTime = waitData._limitTime;
            }
            else
            {
                characterData._waitBattleTime = new System.DateTime();
            }

            card.setCard(characterData, BaseCard.CardType.Character_Registration_SelectItem, false);
            SceneDirector.BuildButtonMessage(obj, this, "UnSelectCard");

            i++;
        }

        for (int j = i; j < facility._supply[0]; j++)
        {
            obj = NGUITools.AddChild(grid.gameObject, cardPrefab);
            card = obj.GetComponent<CharacterCard>();
            card.setCard(null, BaseCard.CardType.Character_Registration_Selected, false);
        }

        grid.Reposition();

        _characterList.SetMaxCount(facility._supply[0]);
    }
    
    /// <summary>
    /// Picker callback: adds or removes the entry without checking the count, then redraws.
    /// </summary>
    public void SelectCard(BaseObject data, bool isSelect)
    {
        if (isSelect)
        {
            _selectList.Add(data);
        }
        else
        {
            _selectList.Remove(data);
        }

        UpdateCharacterList();
    }

    /// <summary>
    /// Removal is refused during an expedition, while the picker animates, for indices past the end
    /// of the list, and while the character's wait time still lies ahead.
    /// </summary>
    private void UnSelectCard(UIButton btn)
    {
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            // 촉탁을 보내는 중에는 편성 할 수 없습니다.
            InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top);
            return;
        }

        if (null == _characterList)
            return;

        if (_characterList.IsCardAnimation())
            return;

        int tmpInema = int.Parse(btn.gameObject.name);
        if (tmpInema >= _selectList.Count)
            return;

        BaseObject tempData = _selectList[tmpInema];
        Character tempCharacter = tempData as Character;

        // Wait times are compared against current UTC shifted by nine hours. For example, a wait
        // time 30 minutes past that clock leaves 1800 seconds and blocks removal.
        System.TimeSpan sp = tempCharacter._waitBattleTime - System.DateTime.UtcNow.AddHours(9);
        if (0 < sp.TotalSeconds)
        {
            InstanceMsg.Instance.AddMsg(TableManager.String(53683), InstanceMsg.Position.Center);
            return;
        }

        _characterList.UnSelect(_selectList[tmpInema]._idx);
        SelectCard(tempData, false);
    }
    
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            // isCheck ends true only if every selected index appears in the saved list and the two
            // counts match. An empty selection leaves it false, so the request is sent even when
            // both lists are empty. Zero entries in the saved list also make the counts differ.
            List<long> characterList = _registrationData._characterList;
            bool isCheck = false;

            foreach (BaseObject obj in _selectList)
            {
                
                foreach ( long tempIdx in characterList)
                {
                    isCheck = false;
                    if ( obj._idx == tempIdx )
                    {
                        isCheck = true;
                        break;
                    }
                }

                if ( !isCheck )
                {
                    break;
                }
            }

            if ( _selectList.Count != characterList.Count )
            {
                isCheck = false;
            }

            if ( !isCheck )
            {
                WWWDeployRegistration req = WebConnector.Instance.Add<WWWDeployRegistration>();
                req._inputParam._worldId = Global.Instance._GameData._otherWorldID;
                req._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
                req._inputParam._registrationIdx = _registrationIdx;
                req._inputParam._registrationId = _registrationData._registrationId;

                foreach (BaseObject obj in _selectList)
                {
                    req._inputParam._characterList.Add(obj._idx);
                }
                // The request is sent with Req before the popup closes, carrying the whole
                // _selectList as the new registration.
                req.Req();
            }

            DesignCity city = TableManager.Instance.getCity(_cityId);
            // The city's back-popup name is parsed as a PopupType. When it resolves to an open
            // PopupOtherWorldTown, that popup's spine is shown again.
            PopupManager.PopupType type = Util.FindEnumValue<PopupManager.PopupType>(city._popupbackPrefab);
            
            if (type != PopupManager.PopupType.None)
            {
                PopupOtherWorldTown otherPopup = PopupManager.Instance.GetPopupScript<PopupOtherWorldTown>(type);
                if (otherPopup != null)
                    otherPopup.ShowSpine();
            }
            
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Upgrade"))
		{
            CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
            // Looks up the facility row for level + 1; if there is none, the upgrade is blocked
            // and a message shows instead of the upgrade popup.
            DesignFacilityLevel facility = TableManager.Instance.GetFacilityLevel(registrationData._registrationId, (short)(registrationData._level + 1));
            if (null == facility)
            {
                // 메시지 : 더이상 레벨업할 수 없습니다.
                InstanceMsg.Instance.AddMsg(53684, InstanceMsg.Position.Top);
                return;
            }

			PopupOtherWorldRegistrationUpgrade popup = PopupManager.Instance.Show<PopupOtherWorldRegistrationUpgrade>(PopupManager.PopupType.OtherWorldRegistrationUpgrade, Define.PopupAnimation.Open, true);
			popup.InitPopup(_cityId);
		}
    }
}
