/*
 * Lets the player pick a character to enchant with a scroll item from storage, then hands the
 * choice back to the mail popup. InitPopup builds a CharacterList whose selection callback is
 * SelectCharacter, which stores the chosen character and refreshes the info card and stat preview
 * through UpdateCharacterInfo. The Enchant button needs a selection and a confirmation box. On
 * Yes, GotoEnchant passes the storage entry, the character index and the originating button to
 * PopupMail.checkRequestChoose and closes this popup. InitPopup must run before any button
 * message, since the other methods read the fields it sets.
 */
using UnityEngine;

//----------------------------------------------
// 캐릭터 인챈트할 때 재료로 사용할 카드를 고르도록 하는 팝업
// 팝업을 통해 선택된 카드는 PopupMail에 돌려준다. 
//----------------------------------------------
public class PopupCharacterEnchantItem : PopupBase
{
	////////////////////////////////////////////////////////
	//
	// 멤버변수
	private Storage _storage;
	/// <summary>
	/// Button supplied by the caller, handed back unchanged to PopupMail when the enchant is
	/// confirmed.
	/// </summary>
	private UIButton _btn = null;
	private DesignItem _designItem;  // 팝업을 고르게 된 Item(Scroll) 원본 데이터
	/// <summary>
	/// Set only through the list's selection callback and null until a card is chosen, which is
	/// what the Enchant button checks.
	/// </summary>
	private Character _selectCharacter;
	private CharacterCard _baseCard = null;
	private CharacterList _listScript;
	private Transform _infoForm;
	private Transform _noCharacterForm;
	////////////////////////////////////////////////////////
	// 함수
	public void InitPopup(Storage storage, UIButton btn)
	{
		_storage = storage;
		_btn = btn;

		_designItem = TableManager.Instance.GetDesignItem(storage._itemId);

		// 리스트
		GameObject positionListObj = base.transform.Find("PositionList").gameObject;
		GameObject objectListForm = ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList");
		GameObject objectListObj = NGUITools.AddChild(positionListObj, objectListForm);
		objectListObj.name = "CharacterList";
		_listScript = objectListObj.AddComponent<CharacterList>();
		// SelectCharacter is passed as the tap callback, so each card the player picks in the list
		// reaches this popup through it.
		_listScript.initEnchantItemList(BaseCard.CardType.Character_Inventory_SelectItem, 
										5, 
										1, 
										SelectCharacter,
										false);
		UIPanel panel = base.gameObject.GetComponent<UIPanel>();
		// Adds the popup panel's depth to the list's own depth so the scroll list draws above the
		// popup. For example, popup depth 10 and list depth 2 give 12.
		_listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

		// 카드
		GameObject characterCardObj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		GameObject cardObj = NGUITools.AddChild(base.transform.FindChild("Info").FindChild("PositionCharacterCard").gameObject, characterCardObj);
		_baseCard = cardObj.GetComponent<CharacterCard>();

		_infoForm = base.transform.Find("Info");
		_noCharacterForm = base.transform.Find("NoCharacter");

		// With at least one listed character, the first card is auto-selected after 0.05 * 4 +
		// 0.01 = 0.21 seconds. With none, the info area is hidden and the empty-state form is
		// shown instead.
		if (_listScript.GetViewListCount() > 0)
		{
			// 첫번째 카드 선택
			_listScript.Invoke("FirstCardSelect", (0.05f * 4) + 0.01f); // 포지션 위로 올라가고 그다음에 카드 선택되도록.
			_noCharacterForm.gameObject.SetActive(false);
		}
		else
		{
			_infoForm.gameObject.SetActive(false);
			_noCharacterForm.gameObject.SetActive(true);
		}
	}

	public void SelectCharacter(UIButton btn, BaseObject data)
	{
		// The as cast yields null for any data that is not a Character.
		_selectCharacter = data as Character;
		
		UpdateCharacterInfo();
	}

	/// <summary>
	/// Shows the selected card and previews the gain from the next enchant level, computed as the
	/// character from getNextEnchantCharacter minus the current one. Which three stats are used
	/// depends on the job type. A job type other than Battle, Explorer or Support leaves the labels
	/// as they were.
	/// </summary>
	public void UpdateCharacterInfo()
	{
		_baseCard.setCard(_selectCharacter, BaseCard.CardType.Character_Enchant_Selected);

		// 강화 후 스테이터스
		Character parentEnchantCharacter = _selectCharacter.getNextEnchantCharacter();

		// 강화 결과의 스텟을 출력한다.
		Transform middleInfo = _infoForm.FindChild("MiddleInfo");
		UILabel statLabel = middleInfo.FindChild("StatLabel").GetComponent<UILabel>();
		UILabel statValue = middleInfo.FindChild("StatLabel").FindChild("Stat").GetComponent<UILabel>();
		UILabel desc = middleInfo.FindChild("StatDetail").FindChild("Label").GetComponent<UILabel>();
		DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(_selectCharacter.getDesignData()._job);
		if (job._type == (int)Define.CharacterJobType.Battle)
		{
			statLabel.text = TableManager.String(StringIndex.CharacterBattleStatus);
			// Total gain is the sum of the three next-level stats minus the sum of the current
			// ones. Next HP 120, attack 30, defense 20 against current 100, 25, 15 gives 170 - 140
			// = 30.
			statValue.text = string.Format(TableManager.String(StringIndex.CharacterEnchantPlus) , parentEnchantCharacter.getHp() + parentEnchantCharacter.getAttack() + parentEnchantCharacter.getDefense() -
																								(_selectCharacter.getHp() + _selectCharacter.getAttack() + _selectCharacter.getDefense()));

			// Magic attackers get their own description template. The three arguments are the
			// per-stat gains, e.g. 20, 5 and 5 for the numbers above.
			desc.text = string.Format(parentEnchantCharacter.getAttackType() == (int)Define.CharacterAttackType.Magic ? TableManager.String(StringIndex.CharacterEnchantBattleDescMagic) : TableManager.String(StringIndex.CharacterEnchantBattleDesc),
										parentEnchantCharacter.getHp() - _selectCharacter.getHp(),
										parentEnchantCharacter.getAttack() - _selectCharacter.getAttack(),
										parentEnchantCharacter.getDefense() - _selectCharacter.getDefense() );
		}
		else if (job._type == (int)Define.CharacterJobType.Explorer)
		{
			statLabel.text = TableManager.String(StringIndex.CharacterExplorerStatus);
			// Same sum-minus-sum gain as the battle branch, taken over mobility, luck and search.
			statValue.text = string.Format(TableManager.String(StringIndex.CharacterEnchantPlus), parentEnchantCharacter.getMobility() + parentEnchantCharacter.getLucky() + parentEnchantCharacter.getSearch() -
																								(_selectCharacter.getMobility() + _selectCharacter.getLucky() + _selectCharacter.getSearch()));

			desc.text = string.Format(TableManager.String(StringIndex.CharacterEnchantExplorerDesc),
										parentEnchantCharacter.getMobility() - _selectCharacter.getMobility(),
										parentEnchantCharacter.getLucky() - _selectCharacter.getLucky(),
										parentEnchantCharacter.getSearch() - _selectCharacter.getSearch() );
		}
		else if (job._type == (int)Define.CharacterJobType.Support)
		{
			statLabel.text = TableManager.String(StringIndex.CharacterSupportStatus);
			// Same sum-minus-sum gain, taken over produce, excavate and transport.
			statValue.text = string.Format(TableManager.String(StringIndex.CharacterEnchantPlus), parentEnchantCharacter.getProduce() + parentEnchantCharacter.getExcavate() + parentEnchantCharacter.getTransport() -
																								(_selectCharacter.getProduce() + _selectCharacter.getExcavate() + _selectCharacter.getTransport()));

			desc.text = string.Format(TableManager.String(StringIndex.CharacterEnchantSupportDesc),
										parentEnchantCharacter.getProduce() - _selectCharacter.getProduce(),
										parentEnchantCharacter.getExcavate() - _selectCharacter.getExcavate(),
										parentEnchantCharacter.getTransport() - _selectCharacter.getTransport() );
		}
	}

	/// <summary>
	/// Dispatches on the button's GameObject name. Names other than Close and Enchant do nothing.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Enchant"))
		{
			if (_selectCharacter == null)
			{
				// 선택된 녀석이 없다.
				InstanceMsg.Instance.AddMsg(StringIndex.CardSelectedNo, InstanceMsg.Position.Top);
				return;
			}
			// The enchant is not started here. GotoEnchant runs when the confirmation box is
			// answered.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, StringIndex.InventoryCharacterEnchant, GotoEnchant);
		}
	}

	public void GotoEnchant(GameObject popupObj, UIButton btn)
	{
		// Only Yes forwards the choice. Any other answer just closes the box below.
		if (btn.gameObject.name.Equals("Yes"))
		{
			// 캐릭터 강화 시작
			PopupMail popup = PopupManager.Instance.GetPopupScript<PopupMail>(PopupManager.PopupType.Mail);
			// If the mail popup is not open, the choice is dropped but this popup still closes.
			if (popup != null)
			{
				popup.checkRequestChoose(_storage, _selectCharacter._idx, _btn);
			}

			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}

		// Runs for every answer, so the confirmation box never stays open.
		MsgBox.Instance.Close(popupObj);
	}

}
