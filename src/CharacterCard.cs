using UnityEngine;

/// <summary>
/// Card of a character: portrait, name, grade and level under "On", and the control children
/// (Select, Prohibition, New, Hidden, Hide, SearchTurn) that the list and popups switch on.
/// A character made only to be shown (no idx) is valid when it is marked _isCondition.
/// </summary>
public class CharacterCard : BaseCard
{
	private DesignCharacter _designData = null;

	private static readonly string[] _controlChildren = { "Select", "Prohibition", "New", "Hidden", "Hide", "SearchTurn" };

	protected override void getDesignData()
	{
		Character character = _data as Character;
		_designData = character == null ? null : character.getDesignData();
	}

	public override bool getState()
	{
		Character character = _data as Character;
		if (character == null || character._designId == 0 || _designData == null)
			return false;

		return character._idx != 0 || character._isCondition;
	}

	protected override void setCardMainInfo()
	{
		if (getState() == false)
			return;

		Character character = _data as Character;
		Transform onTr = transform.Find("On");

		UISprite image = onTr.Find("Image").GetComponent<UISprite>();
		image.atlas = ResManager.GetAtlas(_designData._folder, _designData._atlas);
		image.spriteName = _designData._image;

		onTr.Find("Name").GetComponent<UILabel>().text = TableManager.String(_designData._name);
		onTr.Find("Level").GetComponent<UILabel>().text = string.Format("LV.{0}", character._level);
		onTr.Find("Grade").GetComponent<UISprite>().spriteName = string.Format("grade_{0:00}", character._grade);
	}

	protected override void setCardSubInfo()
	{
		foreach (string child in _controlChildren)
		{
			setChild(child, false);
		}

		if (getState() == false)
			return;

		Character character = _data as Character;
		setChild("New", character._isNew);
		setChild("Hidden", character._isBlind);

		// The search list shows the turns the character needs for the world being searched.
		CharacterList list = _ownerList as CharacterList;
		if (_cardType == CardType.Character_Search_SelectItem && list != null && list.GetSearchWorldId() > 0)
		{
			Transform turn = setChild("SearchTurn", true);
			turn.GetComponent<UILabel>().text = Global.Instance.GetInventory().GetExploreTurn(list.GetSearchWorldId(), character._idx).ToString();
		}
	}

	// Held long enough in the fast search list, the card is picked up to be dragged onto a world.
	protected override void duplicateCard(bool isValid, float scaleTime)
	{
		if (isValid == false || _validDuplicateCheck || _cardType != CardType.Character_FastSearch_SelectItem)
			return;

		PopupFastSearch popup = PopupManager.Instance.GetPopupScript<PopupFastSearch>(PopupManager.PopupType.FastSearch);
		if (popup != null)
		{
			_validDuplicateCheck = true;
			popup.SetupFastSearchData(_data as Character, this);
		}
	}

	public override void Select(bool isSelect)
	{
		setChild("Select", isSelect);
	}

	public override void setProhibition(bool isProhibition, long count = -1)
	{
		setChild("Prohibition", isProhibition);
	}

	/// <summary>Covers the card of a character the opponent keeps hidden.</summary>
	public void Hidden(bool isHidden)
	{
		setChild("Hidden", isHidden);
	}

	/// <summary>Shows the card face down, as an unknown slot.</summary>
	public void Hide(bool isHide)
	{
		setChild("Hide", isHide);
		transform.Find("On").Find("Image").gameObject.SetActive(isHide == false);
	}
}
