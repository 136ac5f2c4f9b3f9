/*
 * A popup for choosing up to five defenders of an essence from two switchable bottom lists, one of
 * characters and one of monsters, that share the selection list _selectList. InitPopup builds both
 * lists, leaving the monster list hidden, then loads the saved defenders and draws five slots
 * through refreshPvpParty. Toggling a card in either list reaches SelectCard or SelectMonsterCard,
 * and tapping a filled slot unselects it; each path ends in updateCharacter, which sorts the
 * selection with characters first and rebuilds the grid. BattleStart saves through
 * OnDefencerChange, which puts characters in the front slots and monsters in the back slots of a
 * deploy request. With fewer than four chosen, it asks for confirmation first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 에센스 방어 파티 팝업
/// </summary>
public class PopupSupplierDefenseParty : PopupBase
{
    /// <summary>
    /// Mixed characters and monsters, capped at five by the select handlers and re-sorted on every
    /// redraw; slot card names are indices into this list.
    /// </summary>
    List<BaseObject> _selectList = new List<BaseObject>();
    UIGrid _grid;
    GameObject _prefabCard;
    GameObject _prefabMonsterCard;
    ObjectListBottom _characterList;
    ObjectListBottom _monsterList;
    CharacterCardToolTip _characterToolTip;
    MonsterCardToolTip _monsterToolTip;

    public Essence _essence;
    /// <summary>
    /// When true, closing asks for confirmation, and a confirmed close also runs the FirstEssence
    /// tutorial check.
    /// </summary>
    public bool _isOccupy;
    /// <summary>
    /// Button that started a save, kept across the confirmation box so the request can reference
    /// it; it is cleared after each save attempt.
    /// </summary>
    UIButton _btnSave;
    /// <summary>
    /// Read from config in InitPopup; it is shown in the description and passed to the monster list
    /// in place of the 5 used for characters.
    /// </summary>
    int _monsterMaxCount = 1;

    public void InitPopup(Essence essence, bool isOccupy)
    {
        _essence = essence;
        _isOccupy = isOccupy;

        DesignEssenceProduction deportData = _essence.GetDesignEssenceProduction();

        // int.Parse throws if the config value is not an integer.
        _monsterMaxCount = int.Parse(TableManager.GameConfig("ESSENCE_DEFENSEMONSTER"));

        Transform informationTransform = transform.FindChild("Information");
        informationTransform.FindChild("Name").GetComponent<UILabel>().text = string.Format(TableManager.String(102303), TableManager.String(deportData._name));
        informationTransform.FindChild("Desc").GetComponent<UILabel>().text = string.Format(TableManager.String(102304), _monsterMaxCount);


        _prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

        _characterToolTip = this.gameObject.AddComponent<CharacterCardToolTip>();


        //보유 캐릭터
        {
            GameObject obj = NGUITools.AddChild(transform.FindChild("ObjectList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
            _characterList = obj.GetComponent<ObjectListBottom>();
            _characterList._toolTipScript = _characterToolTip;
            // The character list starts visible, and its toggle button shows only "Monster";
            // Message uses that name to swap to the other list.
            _characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 5, SelectCard, Inventory.CharacterListSort.Attack, true, 0, _essence._idx);

            _characterList.transform.Find("Button").gameObject.SetActive(true);
            _characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
            _characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(true);
            SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");
        }

        _monsterToolTip = this.gameObject.AddComponent<MonsterCardToolTip>();
        {
            GameObject obj = NGUITools.AddChild(transform.FindChild("ObjectList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
            _monsterList = obj.GetComponent<ObjectListBottom>();
            _monsterList._toolTipScript = _monsterToolTip;
            // The monster list is set up like the character list but starts hidden, and its toggle
            // button shows "Character".
            _monsterList.init(BaseCard.CardType.Monster_Battle_Ready, _monsterMaxCount, SelectMonsterCard, Inventory.CharacterListSort.Attack, true, 0, _essence._idx);
            _monsterList.gameObject.SetActive(false);
            _monsterList.transform.Find("Button").gameObject.SetActive(true);
            _monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
            _monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(true);
            SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");
        }


        // Both lists sit one level above the popup panel.
        _characterList.ChangeDepth(GetComponent<UIPanel>().depth + 1);
        _monsterList.ChangeDepth(GetComponent<UIPanel>().depth + 1);


        _grid = transform.Find("Character").Find("Grid").GetComponent<UIGrid>();

        // 파견 파티 선택
        refreshPvpParty();

        // 에센스 방어 튜토리얼
        Tutorial.CheckTutorial(DesignTutorial.Group.EssenceDefense);
	}

    /// <summary>
    /// Reloads the saved defenders into _selectList and the lists, then redraws the slots; it needs
    /// both lists and the grid from InitPopup.
    /// </summary>
    public void refreshPvpParty()
    {
        getPvpParty();
        updateCharacter();
    }

    void getPvpParty()
    {
        // Without both lists there is nothing to mark, so loading is skipped.
        if (null == _characterList || null == _monsterList) return;

        _selectList.Clear();
        
        foreach (EssenceDefencer defencerinfo in _essence._owner._defencer)
        {                
            // Slot values below 1 mean an empty slot.
            if(1 > defencerinfo._defSlot) continue;

            BaseObject charinfo = null;
            if (defencerinfo._isMon)
                charinfo = Global.Instance._GameData._inventory.GetMonsterData(defencerinfo._defSlot);
            else
                charinfo = Global.Instance._GameData._inventory.GetCharacterData(defencerinfo._defSlot);

            // Defenders no longer found in the inventory are dropped instead of added as null.
            if (null != charinfo)
                _selectList.Add(charinfo);
        }

        // Each loaded defender is marked in the list of its own kind.
        foreach (BaseObject baseObject in _selectList)
        {
            if (baseObject is Character)
                _characterList.Select(baseObject._idx);
            else if (baseObject is Monster)
                _monsterList.Select(baseObject._idx);
        }
    }

    /// <summary>
    /// Rebuilds the grid from scratch. Five empty character placeholders come first, then the
    /// sorted selection fills them: characters reuse placeholder i. Each monster destroys one
    /// placeholder counted back from the end (4, then 3) and appends a monster card named with its
    /// index, so the grid keeps five children. With three characters and two monsters, the last two
    /// placeholders become monster cards.
    /// </summary>
    void updateCharacter()
    {
        // remove
        Util.RemoveChild(_grid.transform); // 없는 객체도 하나씩 지우자.
        
        // 정렬 먼저
        _selectList.Sort(SortByAvgStatA); // 내림차 순

        // add
        for(int i=0; i<5; ++i)
        {
            GameObject cardObj = NGUITools.AddChild(_grid.gameObject, _prefabCard);
            cardObj.name = i.ToString();
            BaseCard baseCardScript = cardObj.GetComponent<CharacterCard>();
            baseCardScript.setCard(null, BaseCard.CardType.Character_Battle_Selected);
        }

        int monsterCount = 0;
        for(int i=0; i<5; ++i)
        {
            BaseObject data = (_selectList.Count > i) ? (_selectList[i]) : (null);
            GameObject cardObj = _grid.GetChild(i).gameObject;
            BaseCard baseCardScript = null;
            if(data is Character)
            {
                cardObj.name = i.ToString();
                baseCardScript = cardObj.GetComponent<CharacterCard>();
                baseCardScript.setCard(data, BaseCard.CardType.Character_Battle_Selected);

                SceneDirector.BuildButtonMessage(cardObj, this, "UnSelectCard");
            }
            else if (data is Monster)
            {
                // DestroyImmediate removes the placeholder before the monster card is added, so
                // the child count is back to five when the next index is read.
                GameObject.DestroyImmediate(_grid.GetChild(4 - monsterCount).gameObject);
                cardObj = NGUITools.AddChild(_grid.gameObject, _prefabMonsterCard);
                cardObj.name = i.ToString();
                baseCardScript = cardObj.GetComponent<MonsterCard>();
                baseCardScript.setCard(data, BaseCard.CardType.Monster_BattleScene);

                SceneDirector.BuildButtonMessage(cardObj, this, "UnSelectMonsterCard");

                ++monsterCount;
                
            }
            
        }

        _grid.Reposition();
    }

    #region Character
    /// <summary>
    /// Character list callback. Selecting when five are already chosen shows message 53526 and
    /// unselects the card in the list again; deselecting removes the object by reference. Both
    /// paths redraw.
    /// </summary>
    public void SelectCard(BaseObject data, bool isSelect)
    {
        if (isSelect)
        {
            if (_selectList.Count >= 5)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1.0f);
                _characterList.UnSelect(data._idx);
            }
            else
            {
                _selectList.Add(data);
            }
        }
        else
        {            
            _selectList.Remove(data);
        }

        updateCharacter();
    }

    /// <summary>
    /// The slot name is its index in _selectList. Taps are ignored while the list animates, and on
    /// empty placeholders, whose index is at or past the count.
    /// </summary>
    void UnSelectCard(UIButton btn)
    {
        if (_characterList.IsCardAnimation()) return;

        int index = int.Parse(btn.gameObject.name);

        if (index >= _selectList.Count) return;

        BaseObject data = _selectList[index];

        _characterList.UnSelect(_selectList[index]._idx);
        
        SelectCard(data, false); // 리스트에서 삭제

    }
    #endregion

    #region Monster
    /// <summary>
    /// Monster counterpart of SelectCard, sharing the same five-slot cap across both kinds.
    /// </summary>
    public void SelectMonsterCard(BaseObject data, bool isSelect)
    {
        if (isSelect)
        {
            if (_selectList.Count >= 5)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1.0f);
                _monsterList.UnSelect(data._idx);
            }
            else
            {
                _selectList.Add(data);
            }
        }
        else
        {
            _selectList.Remove(data);
        }

        updateCharacter();
    }

    /// <summary>
    /// Same as UnSelectCard, but it unselects in the monster list.
    /// </summary>
    void UnSelectMonsterCard(UIButton btn)
    {
        if (_monsterList.IsCardAnimation()) return;

        int index = int.Parse(btn.gameObject.name);

        if (index >= _selectList.Count) return;

        BaseObject data = _selectList[index];

        _monsterList.UnSelect(_selectList[index]._idx);

        SelectMonsterCard(data, false); // 리스트에서 삭제
    }
    #endregion
    /// <summary>
    /// Dispatches by button name: close, switch lists, or save.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            if(_isOccupy)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102306, callBackClose);
            }
            else
            {
                PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            }
           
        }
        else if (btn.gameObject.name.Equals("Character") || btn.gameObject.name.Equals("Monster"))
        {
            // Swaps which list is visible and restarts the card animation of the one shown.
            if(_monsterList.gameObject.activeInHierarchy)
            {
                _monsterList.gameObject.SetActive(false);
                _characterList.gameObject.SetActive(true);
                _characterList.StartCardAnimation();
            }
            else
            {
                _characterList.gameObject.SetActive(false);
                _monsterList.gameObject.SetActive(true);
                _monsterList.StartCardAnimation();
            }
        }
        else if (btn.gameObject.name.Equals("BattleStart"))
        {
            _btnSave = btn;
            // With fewer than four defenders, confirmation 102306 is asked before saving;
            // otherwise it saves at once.
            if(4 > _selectList.Count)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102306, callBackSave);
            }
            else
            {
                this.OnDefencerChange();
            }                              
        }
    }

    /// <summary>
    /// Message-box callback for a missing world: closes all supplier popup types, then the box.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        // 모든 창 닫고
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierDefenseParty, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierCharacter, Define.PopupAnimation.Close);

        // msgbox 닫고
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Fills the five request slots from _selectList, which must already list characters before
    /// monsters, as updateCharacter's sort leaves it. Characters take slots from 0; at the first
    /// monster, the index jumps to 5 minus the monster count so monsters fill the last slots, and
    /// the slots between are cleared. Two characters and one monster give characters in 0 and 1,
    /// monCount 3 − 2 = 1, the monster in 4, and 2 and 3 emptied. With only monsters, say two, they
    /// land in 3 and 4, and 0–2 are emptied.
    /// </summary>
    void OnDefencerChange()
    {
        World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
        if (null == world)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
            return;
        }

        // save
        WWWDeployEssence www = WebConnector.Instance.Add<WWWDeployEssence>();
        www._inputParam._worldIdx = world._idx;
        www._inputParam._worldId = world._worldId;
        www._inputParam._isManager = false;

        // 슬롯에 맞지 않게 보낼 경우 몬스터를 힐 수 있다
        // _selectlist 에 캐릭터, 몬스터 중복이 있을 수 없으므로
        int charEndPos = -1;
        int monStartPos = -1;
        int index = 0;
        foreach(BaseObject baseObj in _selectList)
        {
            // 5명 넘어가면 없는 거임
            if (index >= 5) break;
            if (baseObj is Character)
            {
                www._inputParam._isMon[index] = false;                
                charEndPos = index;
            }   
            else if(baseObj is Monster)
            {
                if(monStartPos == -1)
                {
                    monStartPos = index;
                    int loopSize = charEndPos + 1;
                    int monCount = _selectList.Count - (charEndPos == -1 ? 0 : loopSize);                    
                    index = 5 - monCount;
                }
                www._inputParam._isMon[index] = true;
            }
            www._inputParam._defSlot[index] = baseObj._idx;
            ++index;
        }

        // char - mon 사이더 빈 곳 갱신. 가운데가 빌 수도 있음
        index = charEndPos == -1 ? 0 : charEndPos + 1;
        // With no monsters the clearing runs to slot 5, and with an empty selection all five slots
        // become empty character slots.
        while (index < (monStartPos == -1 ? 5 : monStartPos))
        {
            www._inputParam._isMon[index] = false;
            www._inputParam._defSlot[index] = 0;
            ++index;
        }

        // The manager slot is sent unchanged, so this request alters only defenders.
        www._inputParam._mngSlot1 = _essence._owner._manager._mngSlot1;        
        if(null != _btnSave)
            www._reqButton = _btnSave;

        www.Req();

        _btnSave = null;
    }

    //네트웍 처리 부분. 
    void callBackSave(GameObject obj, UIButton btn)
    {
        // Saves only on Yes; either way the held button is dropped and the box closed.
        if (btn.gameObject.name.Equals("Yes"))
        {
            this.OnDefencerChange();            
        }

        _btnSave = null;
        MsgBox.Instance.Close(obj);
    }

    void callBackClose(GameObject obj, UIButton btn)
    {
        // Closes the popup only on Yes and then checks the FirstEssence tutorial.
        if (btn.gameObject.name.Equals("Yes"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            Tutorial.CheckTutorial(DesignTutorial.Group.FirstEssence);
        }

        MsgBox.Instance.Close(obj);
    }

    //순서 정해주기(전투력순)
    int SortByAvgStatA(BaseObject a, BaseObject b) // 캐릭터 우선, 평균지수 내림차 순, 캐릭터 번호 역순
    {
        // Comparator: false sorts before true, so characters come before monsters; ties go by
        // getAvgStatA descending, then by _designId descending.
        int order = 0;

        order = (a is Monster).CompareTo(b is Monster);
        if (order == 0)
        {
            order = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
        }

        if (order == 0) // 캐릭터 번호 역순 정렬
        {
            order = (b as AliveObject)._designId.CompareTo((a as AliveObject)._designId);
        }

        return order;
    }
}
