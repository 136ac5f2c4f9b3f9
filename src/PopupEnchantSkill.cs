/*
 * Shows a popup for raising the level of one skill of a character or monster. InitPopup builds the
 * owner's card and five skill slot cards, each named by its slot number, and finds the cost
 * checker, then selects slot 1. selectSkill loads the current skill and its next level, hands the
 * next level to the cost checker, and refreshes labels and slot highlights. It stores
 * _currentSkill, _nextSkill, _possibleEnchant and _currentSlot, which Message reads to build the
 * enchant request. resultCharacter and resultMonster write a returned level into the inventory
 * object, select the slot again and refresh the parent list popup if it is open.
 */
using UnityEngine;

public class PopupEnchantSkill : PopupBase
{
   public enum eType
   {
      character,
      monster,
   }

   /// <summary>
   /// Created in InitPopup for a Character or Monster; selectSkill and Message read the skill owner
   /// from its _data.
   /// </summary>
   private BaseCard _baseCard = null;

   private UIGrid _skillGrid = null;

   private BaseObject _baseObj = null;

   //스킬강화 가능여부
   private bool _possibleEnchant = false;

   //현재 스킬
   private DesignSkill _currentSkill = null;

   //강화 후 스킬
   private DesignSkill _nextSkill = null;

   //비용 확인 스크립트
   private CheckConsumeEnchantSkill _checkConsumeScript = null;

   //현재 선택된 슬롯
   int _currentSlot = 1;

   //슬롯 잠긴 상태시 설명 오브젝트
   private GameObject _skillEnchant = null;

   private GameObject _noEnchant = null;

   /// <summary>
   /// The default of 5 matches the five slots built. Only characters replace it with
   /// getMaxSkillSlot, so monster slots are never shown as prohibited.
   /// </summary>
   int _maxSkillSlot = 5;

   public void InitPopup(BaseObject baseObj)
   {
      _baseObj = baseObj;

      // The two branches differ in card prefab and card type, and only the character branch sets
      // _maxSkillSlot.
      if (baseObj is Character)
      {
         _baseCard = NGUITools.AddChild(transform.FindChild("SkillEnchantInfo").FindChild("TopInfo").FindChild("CardPosition").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard")).GetComponent<BaseCard>();
         (_baseCard as CharacterCard).setCard(baseObj, BaseCard.CardType.Character_Enchant_Selected, false);

         _maxSkillSlot = (baseObj as Character).getMaxSkillSlot();
      }
      else if (baseObj is Monster)
      {
         _baseCard = NGUITools.AddChild(transform.FindChild("SkillEnchantInfo").FindChild("TopInfo").FindChild("CardPosition").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard")).GetComponent<BaseCard>();
         (_baseCard as MonsterCard).setCard(baseObj, BaseCard.CardType.Monster_Enchant_Selected, false);
      }

      _skillGrid = transform.FindChild("SkillEnchantInfo").FindChild("TopInfo").FindChild("SkillPosition").FindChild("Grid").GetComponent<UIGrid>();

      // Five slot cards are built whatever the maximum is. Slot i's GameObject is named i, which
      // selectSkill's FindChild and selectSkillBtn's int.Parse both depend on.
      for (byte i = 1; i <= 5; ++i)
      {
         GameObject skillCard = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
         SkillCard _skillCard = NGUITools.AddChild(_skillGrid.gameObject, skillCard).GetComponent<SkillCard>();
         _skillCard.gameObject.name = i.ToString();

         DesignSkill designSkill = null;

         if (baseObj is Character)
         {
            // The false argument matches selectSkill's lookup of the current skill; the true form
            // is used only to set _possibleEnchant.
            designSkill = (baseObj as Character).getDesignSkill(i, false);
            _skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal);

            // Example: with a maximum of 3, slots 4 and 5 are marked prohibited.
            if (i > _maxSkillSlot)
               _skillCard.setProhibition(true);
         }
         else if (baseObj is Monster)
         {
            designSkill = (baseObj as Monster).getDesignSkill(i);
            _skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal);
         }

         // Clicks on a slot card are routed to selectSkillBtn.
         SceneDirector.BuildButtonMessage(_skillCard.gameObject, this, "selectSkillBtn");
      }

      _checkConsumeScript = transform.FindChild("ConditionInfo").FindChild("TopInfo").FindChild("ConsumeCondition").gameObject.GetComponent<CheckConsumeEnchantSkill>();

      _skillEnchant = transform.Find("SkillEnchant").gameObject;
      _noEnchant = transform.Find("NoEnchant").gameObject;

      // Must run last, because selectSkill and updateSkillDescription use _checkConsumeScript,
      // _skillEnchant and _noEnchant found above.
      selectSkill(1);
   }

   private void selectSkillBtn(UIButton btn)
   {
      // The button name is the slot number given in InitPopup, so "3" selects slot 3.
      selectSkill(int.Parse(btn.name));
   }

   private void selectSkill(int slot)
   {
      // An empty slot (null skill) returns at once and leaves the previous selection, state and
      // display unchanged.
      DesignSkill selectedSkill = (_baseCard._data as AliveObject).getDesignSkill(slot, false);

      if(selectedSkill == null)
          return;

      _currentSkill = selectedSkill;
      // True only when the lookup with true also returns a skill; updateSkillDescription uses it
      // to choose between the SkillEnchant and NoEnchant objects.
      _possibleEnchant = ((_baseCard._data as AliveObject).getDesignSkill(slot, true) != null) ? true : false;

      // Example: a level 2 skill looks up level 3 of the same index. Null means the table has no
      // higher level, which shows MaxLevel and makes Message refuse the request.
      _nextSkill = TableManager.Instance.GetSkill(_currentSkill._index, _currentSkill._level + 1);

      _checkConsumeScript.init(_nextSkill, this);

      updateSkillDescription();

      updateCurrency();

      // Re-renders the chosen card with the current skill and highlights it, and clears the
      // highlight on the other four. Prohibition is applied again to the chosen card after
      // setCard, as InitPopup does.
      for (byte i = 1; i <= 5; ++i)
      {         
         SkillCard skillCard = _skillGrid.transform.FindChild(i.ToString()).GetComponent<SkillCard>();
         if (i == slot)
         {
            skillCard.setCard(_currentSkill, BaseCard.CardType.Skill_Normal);
            skillCard.Select(true);

            if (_baseObj is Character && slot > _maxSkillSlot)
               skillCard.setProhibition(true);
         }
         else
            skillCard.Select(false);
      }

      // Updated last; Message sends this slot with the request.
      _currentSlot = slot;
   }

   public void updateCurrency()
   {
      UILabel moneyLabel = transform.FindChild("Money").FindChild("Count").GetComponent<UILabel>();
      UILabel cashLabel = transform.FindChild("Cash").FindChild("Count").GetComponent<UILabel>();

      // Both labels use format string 54411; the cash label shows event cash plus regular cash.
      moneyLabel.text = string.Format(TableManager.String(54411), Global.Instance._GameData._gold);
      cashLabel.text = string.Format(TableManager.String(54411), Global.Instance._GameData._eventCash + Global.Instance._GameData._cash);
   }

   private void updateSkillDescription()
   {
      UILabel skillName = transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("SkillName").GetComponent<UILabel>();
      UILabel skillLevel = transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("SkillLevel").GetComponent<UILabel>();
      UILabel beforeSkillLabel = transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("Now").FindChild("SkillLabel").GetComponent<UILabel>();
      UILabel afterSkillLabel = transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("After").FindChild("SkillLabel").GetComponent<UILabel>();

      skillName.text = TableManager.String(_currentSkill._name);
      skillLevel.text = string.Format(TableManager.String(103408), _currentSkill._level);

      beforeSkillLabel.text = _currentSkill.FunctionDescription();

      if (_nextSkill != null)
         afterSkillLabel.text = _nextSkill.FunctionDescription();

      // With no next level the label is hidden and keeps its old text.
      afterSkillLabel.gameObject.SetActive(_nextSkill != null);

      // 맥스표시
      transform.FindChild("SkillEnchantInfo").FindChild("BottomInfo").FindChild("MaxLevel").gameObject.SetActive(_nextSkill == null);

      // Exactly one of the two objects is shown, depending on _possibleEnchant.
      _skillEnchant.SetActive(_possibleEnchant);
      _noEnchant.SetActive(!_possibleEnchant);
   }
   
   public override void Message(UIButton btn)
   {
      if (btn.gameObject.name.Equals("Close"))
      {
         PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
      }
      else if (btn.gameObject.name.Equals("SkillEnchant"))
      {
         // The max level check comes before the cost check, so a maxed skill reports 53571 and
         // never reaches the cost check.
         if(_nextSkill == null)
         {
            InstanceMsg.Instance.AddMsg(53571, InstanceMsg.Position.Top);
            return;
         }

         if (_checkConsumeScript.check() != CheckConsume.eResult.result_Completed)
         {
            InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center);
            return;
         }
        
         // The branch follows the runtime type of the card data. Both requests send the owner
         // index, the selected slot and the current level, not the next level.
         if (_baseCard._data is Character)
         {
            WWWEnchantCharacterSkill www = WebConnector.Instance.Add<WWWEnchantCharacterSkill>();
            www._inputParam._index = _baseCard._data._idx;
            www._inputParam._skillSlot = _currentSlot;
            www._inputParam._skillLevel = _currentSkill._level;
            www._reqButton = btn;
            www.Req();
         }
         else if (_baseCard._data is Monster)
         {
            WWWEnchantMonsterSkill www = WebConnector.Instance.Add<WWWEnchantMonsterSkill>();
            www._inputParam._index = _baseCard._data._idx;
            www._inputParam._skillSlot = _currentSlot;
            www._inputParam._skillLevel = _currentSkill._level;
            www._reqButton = btn;
            www.Req();
         }
      }
   }

   public void resultCharacter(long idx, int slot, int level)
   {
      // The owner is taken from the inventory by idx. A slot outside 1 to 5 changes no level, and
      // level is cast to byte.
      Character character = Global.Instance._GameData._inventory.GetCharacterData(idx);

      if (slot == 1) character._skill1EnchantLevel = (byte)level;
      else if (slot == 2) character._skill2EnchantLevel = (byte)level;
      else if (slot == 3) character._skill3EnchantLevel = (byte)level;
      else if (slot == 4) character._skill4EnchantLevel = (byte)level;
      else if (slot == 5) character._skill5EnchantLevel = (byte)level;

      // Selecting the slot again reloads the current and next skill from the updated level and
      // refreshes the cost, labels and highlight.
      selectSkill(slot);

      // 캐릭터 정보 팝업을 위한 처리
      PopupCharacterInfo parentPopup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);

      // When the character info popup is open, its list is re-sorted and its info view refreshed
      // so the new level shows there.
      if (null != parentPopup)
      {
         (parentPopup.getCharacterList() as CharacterList).onSortAndFilter(CharacterListSort.listFilter.max, false, false);
         parentPopup.UpdateCharacterInfo(0);
      }
   }

   public void resultMonster(long idx, int slot, int level)
   {
      Monster monster = Global.Instance._GameData._inventory.GetMonsterData(idx);

      if (slot == 1) monster._skill1EnchantLevel = (byte)level;
      else if (slot == 2) monster._skill2EnchantLevel = (byte)level;
      else if (slot == 3) monster._skill3EnchantLevel = (byte)level;
      else if (slot == 4) monster._skill4EnchantLevel = (byte)level;
      else if (slot == 5) monster._skill5EnchantLevel = (byte)level;

      selectSkill(slot);

      // The monster popup is refreshed the same way when open.
      PopupMonster parentPopup = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);

      if (null != parentPopup)
      {
         parentPopup.getMonsterList().onSortAndFilter(MonsterListSort.listFilter.max, false, false);

         parentPopup.UpdateSelectMonster();
      }
   }
}
