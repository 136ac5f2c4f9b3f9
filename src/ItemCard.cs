using UnityEngine;

/// <summary>
/// Card of an item: icon, name, grade and count under "On", and the control children (Select,
/// Prohibition, New, Hidden, DropInfo, Produce, FacilityLevel, Intimacy, DungeonLevelUp) that lists
/// and popups switch on. Items are often made only to be shown (rewards, needs), so any item with a
/// design row is a valid card.
/// </summary>
public class ItemCard : BaseCard
{
	private DesignItem _designData = null;

	private static readonly string[] _controlChildren = { "Select", "Prohibition", "New", "Hidden", "DropInfo", "Produce", "FacilityLevel", "Intimacy", "DungeonLevelUp" };

	/// <summary>Shows the item as a plain item card.</summary>
	public void setCard(BaseObject data)
	{
		setCard(data, CardType.Item_Normal);
	}

	/// <summary>Shows an item kind from its design row alone.</summary>
	public void setCard(DesignItem design, CardType type, bool isDetail = false, BaseCardToolTip toolTipScript = null)
	{
		Item item = null;
		if (design != null)
		{
			item = new Item();
			item._designId = design._index;
			item._isCondition = true;
		}

		setCard(item, type, isDetail, toolTipScript);
	}

	protected override void getDesignData()
	{
		Item item = _data as Item;
		_designData = item == null ? null : item.getDesignData();
	}

	public override bool getState()
	{
		return _data != null && _data._designId != 0 && _designData != null;
	}

	protected override void setCardMainInfo()
	{
		if (getState() == false)
			return;

		Item item = _data as Item;
		Transform onTr = transform.Find("On");

		UISprite image = onTr.Find("Image").GetComponent<UISprite>();
		image.atlas = ResManager.GetAtlas(_designData._folder, _designData._atlas);
		image.spriteName = _designData._image;
		image.gameObject.SetActive(true);

		UILabel name = onTr.Find("Name").GetComponent<UILabel>();
		name.text = item.getName();
		name.gameObject.SetActive(true);

		onTr.Find("Grade").GetComponent<UISprite>().spriteName = string.Format("grade_{0:00}", _designData._grade);
		onTr.Find("Count").GetComponent<UILabel>().text = item._count > 1 || item._isCondition ? string.Format("{0:N0}", item._count) : string.Empty;
	}

	protected override void setCardSubInfo()
	{
		foreach (string child in _controlChildren)
		{
			setChild(child, false);
		}

		if (getState() == false)
			return;

		setChild("New", _data._isNew);
	}

	/// <summary>
	/// A card of the sell list held long enough makes its sell copy, which grows to its end scale by
	/// scaleTime and is dragged onto the sell area; the copy removes itself on release.
	/// </summary>
	protected override void duplicateCard(bool isValid, float scaleTime)
	{
		if (isValid == false || _cardType != CardType.Item_Sell_SelectItem)
			return;

		ItemSellDuplicate duplicate = GetComponent<ItemSellDuplicate>();
		if (duplicate == null)
			duplicate = gameObject.AddComponent<ItemSellDuplicate>();
		duplicate._data = _data as Item;
		duplicate.Copy(new Vector3(1.2f, 1.2f, 0f));
		duplicate.updateScale(scaleTime);
	}

	public override void Select(bool isSelect)
	{
		setChild("Select", isSelect);
	}

	/// <summary>
	/// Marks a needed item the player lacks; with a count, the count label shows "held / needed".
	/// </summary>
	public override void setProhibition(bool isProhibition, long count = -1)
	{
		setChild("Prohibition", isProhibition);

		if (count < 0 || getState() == false)
			return;

		UILabel label = transform.Find("On").Find("Count").GetComponent<UILabel>();
		label.text = string.Format("{0:N0} / {1:N0}", count, (_data as Item)._count);
		label.color = isProhibition ? Color.red : Color.white;
	}

	public override void setIntimacy(int intimacyID)
	{
		Transform intimacy = setChild("Intimacy", intimacyID > 0);
		if (intimacyID > 0)
			intimacy.Find("Label").GetComponent<UILabel>().text = TableManager.Instance.GetIntimacyString(intimacyID);
	}

	public override void setDungeonLevelUp(bool isDungeonLevelUp)
	{
		setChild("DungeonLevelUp", isDungeonLevelUp);
	}

	/// <summary>Shows the intimacy the world needs before this item can be found.</summary>
	public void setDropInfo(int intimacyID)
	{
		Transform dropInfo = setChild("DropInfo", true);
		dropInfo.Find("Label").GetComponent<UILabel>().text = TableManager.Instance.GetIntimacyString(intimacyID);
	}

	/// <summary>Shows which character stat raises this resource (or relic); a stat below 0 shows none.</summary>
	public void setCharacterProduce(bool isResource, int stat)
	{
		Transform produce = setChild("Produce", stat >= 0);
		if (stat >= 0)
			produce.GetComponent<UISprite>().spriteName = string.Format(isResource ? "stat_resource_{0}" : "stat_relic_{0}", stat);
	}

	/// <summary>Shows the facility level that makes this item; a level below 0 shows none.</summary>
	public void setFacilityLevel(int level)
	{
		Transform facilityLevel = setChild("FacilityLevel", level >= 0);
		if (level >= 0)
			facilityLevel.GetComponent<UILabel>().text = string.Format("LV.{0}", level);
	}

	/// <summary>Shows the card as an item not yet known: the icon and name give way to the hidden mark.</summary>
	public void setHiddonItem()
	{
		setChild("Hidden", true);
		transform.Find("On").Find("Image").gameObject.SetActive(false);
		HideName();
	}

	public void HideName()
	{
		transform.Find("On").Find("Name").gameObject.SetActive(false);
	}
}
