/*
 * Combines several owned characters of one job grade into a new character. A CharacterList shows
 * owned characters; each pick goes through SelectCharacter, which checks the pick against the job
 * grade and recipe slot count of the materials already placed. Eight material slots mirror the
 * list's selection. The Combine button then passes several checks before the request is sent:
 * combineCheck, an optional equipment warning, a confirmation box, a deployment check in
 * OnCombine, and CheckDeleteObject before OnSellConfirm sends WWWCombineCharacter. The first
 * filled slot decides the job grade, and that grade decides the recipe.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupCharacterCombine : PopupBase
{
	CharacterList							_listScript = null;
	CharacterCardToolTip					_characterToolTip = null;

	/// <summary>
	/// Material slot cards in layout order, the first row's four then the cloned row's four. Index
	/// i mirrors the list's i-th selected entry.
	/// </summary>
	List<CharacterCard>						_listMaterialCard = new List<CharacterCard>();
	const int								_materialMaxCount = 8;

	public void InitPopup()
	{
		_characterToolTip = base.gameObject.AddComponent<CharacterCardToolTip>();

		GameObject listObj = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
		listObj.name = "CharacterList";

		GameObject materialGird = transform.Find("Material").Find("MaterialSet").Find("GridCol").gameObject;
		GameObject materialGridRow = materialGird.transform.Find("GridRow").gameObject;
		GameObject materialGirdRow_2 = null;

		GameObject characterCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		// _materialMaxCount (8) × 0.5005 = 4.004, which truncates to 4 cards in the first row. That row is then
		// cloned, giving 8 slots to match _materialMaxCount.
		int loopCount = (int)System.Math.Truncate(_materialMaxCount * 0.5005);
		for(int i = 0; i < loopCount; ++i)
		{
			NGUITools.AddChild(materialGridRow, characterCardPrefab);
		}
		// The clone copies the first row together with its four cards, which gives the second row
		// without adding cards again.
		materialGirdRow_2 = NGUITools.AddChild(materialGird, materialGridRow);
		materialGirdRow_2.transform.localScale = materialGridRow.transform.localScale;

		UIGrid materialUI_1 = materialGridRow.GetComponent<UIGrid>();
		UIGrid materialUI_2 = materialGirdRow_2.GetComponent<UIGrid>();
		materialUI_1.Reposition();
		materialUI_2.Reposition();

		UIGrid materialParent = materialGird.GetComponent<UIGrid>();
		materialParent.Reposition();

		// Clicks on material slots reach Message, which finds their CharacterCard and deselects
		// that character.
		SceneDirector.BuildButtonMessage(materialParent.gameObject, this, "Message");

		// setMaterialCard must run after both rows exist so _listMaterialCard holds all eight
		// slots in order.
		setMaterialCard(materialUI_1);
		setMaterialCard(materialUI_2);

		_listScript = listObj.AddComponent<CharacterList>();
		_listScript._toolTipScript = _characterToolTip;
		_listScript.init(BaseCard.CardType.Character_Combine_SelectItem, 
		                 5, _materialMaxCount, 
		                 SelectCharacter, true);

		UIPanel popupPanel = base.gameObject.GetComponent<UIPanel>();
		// The list's scroll panel depth is shifted by the popup's depth, and the tooltip is raised
		// by that result so it draws above the list.
		_listScript.getScrollView().panel.depth = popupPanel.depth + _listScript.getScrollView().panel.depth;
		_listScript._toolTipScript._panelDepth += _listScript.getScrollView().panel.depth;

		UpdateMaterialInfo();
	}

	public void setMaterialCard(UIGrid grid)
	{
		foreach(UnityEngine.Transform child in grid.transform)
		{
			CharacterCard script = child.GetComponent<CharacterCard>();
			_listMaterialCard.Add(script);
		}
	}

	/// <summary>
	/// Selection callback from the list. It validates the pick against the materials already placed
	/// and undoes it by releasing the card when it is rejected.
	/// </summary>
	public void SelectCharacter(UIButton btn, BaseObject data)
	{
		Character character = data as Character;
		DesignCharacterJob designJob = character.getDesignCharacterJob();

		bool isCancle = false;
		int materialJobGrade = getMaterialJobGrade();
		// materialJobGrade is 0 when no slot is filled. Otherwise a pick with a different job
		// grade is rejected.
		if(false == isCancle && 0 < materialJobGrade && materialJobGrade != designJob._jobGrade)
		{
			InstanceMsg.Instance.AddMsg(53598, InstanceMsg.Position.Top, 1f);
			isCancle = true;
		}
		
		int materialCount = getMaterialCount();
		int selectCount = _listScript.GetSelectedDictionary().Count;
		DesignCharacterCombine combineData = getMaterial_DesignCharacterCombine();
		// When the list's selection count has reached or passed the filled slot count, and the
		// recipe is missing or its needed slots are already filled, the pick is rejected.
		if(false == isCancle && 0 < materialJobGrade && materialCount <= selectCount)
		{
			if(combineData == null || combineData._needSlot <= materialCount)
			{
				isCancle = true;
			}
		}
		
		if(isCancle)
		{
			_listScript.releaseSeletedCard(character._idx);
			return;
		}

		// The first material sets the recipe. The list's selection cap becomes _needSlot and only
		// that many slots stay visible; for example, _needSlot 3 shows slots 0–2 and hides 3–7.
		if(materialJobGrade == 0)
		{
			combineData = TableManager.Instance.GetCharacterCombine(designJob._jobGrade);
			if(combineData == null)
			{
				_listScript.releaseSeletedCard(character._idx);
				return;
			}
			_listScript.SetSelectedCount(combineData._needSlot);
			for(int i = 0; i < _materialMaxCount; ++i)
			{
				_listMaterialCard[i].gameObject.SetActive(combineData._needSlot > i);
			}
		}
		// When fewer entries are selected than slots are filled, a removal happened. If the
		// selection is now empty, all eight slots are shown again for the next recipe.
		if( materialCount > selectCount )
		{
			if(selectCount == 0)
			{
				for(int i = 0; i < _materialMaxCount; ++i)
				{
					_listMaterialCard[i].gameObject.SetActive(true);
				}
			}
		}
					  
		UpdateSelectCharacter();
		UpdateMaterialInfo();
	}

	/// <summary>
	/// Rewrites all eight slots from the list's selected entries by index, clearing each slot's
	/// data first.
	/// </summary>
	void UpdateSelectCharacter()
	{
		for(int i = 0; i < _materialMaxCount; ++i)
		{
			var card = _listMaterialCard[i];
			card._data = null;

			var setCharacter = _listScript.GetSelectedDataFromIndex(i) as Character;
			card.setCard(setCharacter, BaseCard.CardType.Character_Combine_Seleted);
		}
	}

	/// <summary>
	/// Shows the result grade name for the current materials' recipe, or empty text when there are
	/// no materials, no recipe or no level-1 job grade data.
	/// </summary>
	public void UpdateMaterialInfo()
	{
		UILabel percent = transform.Find("Material").Find("Percent").GetComponent<UILabel>();
		int jobGrade = getMaterialJobGrade();
		if(1 > jobGrade)
		{
			percent.text = string.Empty;
			return;
		}

		var combineData = TableManager.Instance.GetCharacterCombine(jobGrade);
		if(combineData == null)
		{
			percent.text = string.Empty;
			return;
		}

		var jobGradeData = TableManager.Instance.GetDesignCharacterJobGrade(combineData._grade, 1);
		if(jobGradeData == null)
		{
			percent.text = string.Empty;
			return;
		}

		percent.text = string.Format(TableManager.String(103353), TableManager.String(jobGradeData._name));
	}

	public CharacterList getCharacterList()
	{
		return _listScript;
	}

	public void ClearMaterialList()
	{
		foreach(var cardScript in _listMaterialCard)
			cardScript._data = null;

		// Clearing the list's selected dictionary keeps it in step with the emptied slots before
		// they are redrawn.
		_listScript.GetSelectedDictionary().Clear();

		UpdateSelectCharacter();
		UpdateMaterialInfo();
	}

	/// <summary>
	/// Callback of the equipment warning box. Yes opens the normal combine confirmation, and the
	/// warning box closes either way.
	/// </summary>
	public void OnReallySell(GameObject popupObj, UIButton btn)
	{
		if(btn.gameObject.name.Equals("Yes"))
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53510), OnCombine);
		}
		
		MsgBox.Instance.Close(popupObj);
	}
	
	public override void Message(UIButton btn)
	{
		// Only material slot buttons carry a CharacterCard. Clicking a filled slot toggles that
		// character in the list and releases it if it is still selected.
		CharacterCard script = btn.GetComponent<CharacterCard>();
		if(null != script)
		{
			if(script._data != null)
			{
				long key = script._data._idx;
				_listScript.SelectListFromObjectIdx(key);
				if(script._data != null && _listScript.GetSelectedDictionary().ContainsKey(key))
					_listScript.releaseSeletedCard(key);
			}
		}
		else if(btn.gameObject.name.Equals("Close"))
		{
			// Closing refreshes the character info popup's spine and list so the combine results
			// show there.
			var script2 = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
			if(null != script2)
			{
				script2.ShowSpine(true);
				script2.UpdateCharacterList();		// 변경된 정보를 반영.
			}

			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Combine"))
		{
			// combineCheck shows its own message on failure, so this just stops.
			if(!combineCheck())
				return;

			bool bEquipmentCheck = false;
			// Stops at the first filled slot with any of its five item slots holding a positive
			// design id.
			foreach(var cardScript in _listMaterialCard)
			{
				if(!cardScript.getState())
					continue;

				Character selData = cardScript._data as Character;

				if(selData._itemSlot1 != null && 0 < selData._itemSlot1._designId)
					bEquipmentCheck = true;
				if(bEquipmentCheck)
					break;
				
				if(selData._itemSlot2 != null && 0 < selData._itemSlot2._designId)
					bEquipmentCheck = true;
				if(bEquipmentCheck)
					break;

				if(selData._itemSlot3 != null && 0 < selData._itemSlot3._designId)
					bEquipmentCheck = true;
				if(bEquipmentCheck)
					break;

				if(selData._itemSlot4 != null && 0 < selData._itemSlot4._designId)
					bEquipmentCheck = true;
				if(bEquipmentCheck)
					break;

				if(selData._itemSlot5 != null && 0 < selData._itemSlot5._designId)
					bEquipmentCheck = true;
				if(bEquipmentCheck)
					break;
			}

			if(!bEquipmentCheck)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53510), OnCombine);
			}
			else
			{
				// Equipped materials first get warning 53540, whose Yes leads to the same
				// confirmation through OnReallySell.
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53540, OnReallySell);
			}
		}

		Log.Normal(btn.name);
	}

	public void OnCombine(GameObject popupObj, UIButton btn)
	{
		if(btn.gameObject.name.Equals("Yes"))
		{
			List<BaseObject> list = new List<BaseObject>();
			foreach(var script in _listMaterialCard)
			{
				// Empty slots and entries with an _idx below 1 are skipped.
				if(script._data == null || script._data._idx < 1L)
					continue;

				list.Add(script._data);
				// If any material is deployed, exploring, registered, in watch house exploration
				// or in the sanctum, the combine stops with a message before CheckDeleteObject
				// runs.
				if(Global.Instance.GetInventory().isCharacterDeploy(script._data._idx) ||
				   Global.Instance.GetInventory().isCharacterExplore(script._data._idx) ||
				   Global.Instance.GetInventory().isCharacterRegistration(script._data._idx) ||
				   Global.Instance.GetInventory().isCharacterWatchHouseExplore(script._data._idx) ||
				   Global.Instance.GetInventory().isCharacterSanctum(script._data._idx))
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(53527), InstanceMsg.Position.Center, 1f);
					return;
				}
			}
			CheckDeleteObject.Check(list, null, OnSellConfirm);
		}
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Final step after CheckDeleteObject: one request entry is sent per filled slot, with its idx,
	/// design id, grade, level and enchant level.
	/// </summary>
	public void OnSellConfirm(bool result)
	{
		if(result)
		{
			var request = WebConnector.Instance.Add<WWWCombineCharacter>();
			foreach(var script in _listMaterialCard)
			{
				if(!script.getState())
					continue;

				var data = new CombineCharacterParamInputData();
				data._idx = script._data._idx;
				data._characterId = script._data._designId;
				data._grade = (script._data as Character)._grade;
				data._level = (script._data as Character)._level;
				data._enchantLevel = (script._data as Character)._enchantLevel;
				request._inputParam._listData.Add(data);
			}
			request.Req();
		}
	}

	bool combineCheck()
	{
		string msg = string.Empty;
		int materialCount = getMaterialCount();
		DesignCharacterCombine designCombine = getMaterial_DesignCharacterCombine();
		// The combine is valid only when a recipe exists for the materials' grade and the filled
		// slot count equals its _needSlot exactly.
		if(designCombine == null || designCombine._needSlot != materialCount)
		{
			msg = TableManager.String(53600);
		}

		if(0 < msg.Length)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, msg);
		}

		return (msg.Length < 1);
	}

	int getMaterialCount()
	{
		int count = 0;
		foreach(var cardScript in _listMaterialCard)
		{
			if(cardScript.getState())
				++count;
		}

		return count;
	}

	/// <summary>
	/// Uses the first filled slot's job grade, which SelectCharacter keeps equal across slots, and
	/// returns 0 when every slot is empty.
	/// </summary>
	int getMaterialJobGrade()
	{
		int jobGrade = 0;
		foreach(var cardScript in _listMaterialCard)
		{
			if(!cardScript.getState())
				continue;
			DesignCharacterJob designJob = (cardScript._data as Character).getDesignCharacterJob();
			jobGrade = designJob._jobGrade;
			break;
		}
		return jobGrade;
	}

	/// <summary>
	/// With no materials this looks up grade 0, and callers treat a null result as "no recipe".
	/// </summary>
	DesignCharacterCombine getMaterial_DesignCharacterCombine()
	{
		int jobGrade = getMaterialJobGrade();
		DesignCharacterCombine combineData = TableManager.Instance.GetCharacterCombine(jobGrade);
		return combineData;
	}
}
