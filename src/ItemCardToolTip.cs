/*
 * Tool tip for an item card. show sets a short duration and loads the tool tip prefab once, before
 * the base class shows it. updateInfo fills the labels from the card's item and its design row,
 * stopping early if any of them is missing, then hands over to the base update.
 */
using UnityEngine;

/// <summary>Tool tip of an item card: name (with enchant level), grade, count held and description.</summary>
public class ItemCardToolTip : BaseCardToolTip
{
	public override void show()
	{
		_durationTime = 0.1f;

		if (_toolTipPrefab == null)
			_toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_ItemToolTip");

		base.show();
	}

	public override void updateInfo()
	{
		if (_cardData == null)
			return;

		Item item = _cardData._data as Item;
		if (item == null)
			return;

		DesignItem design = item.getDesignData();
		if (design == null)
			return;

		Transform info = _toolTipObj.transform.Find("Info");
		// An enchant level of 2 gives "+2 " before the name, and level 0 shows the bare name.
		info.Find("Name").GetComponent<UILabel>().text = item._enchantLevel > 0 ? string.Format("+{0} {1}", item._enchantLevel, item.getName()) : item.getName();
		info.Find("Grade").GetComponent<UILabel>().text = design._grade.ToString();
		// The count is read from the inventory by design index, not from this item's own _count.
		info.Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", Global.Instance.GetInventory().GetItemCountNotEnchantMagic(design._index));
		info.Find("DescLabel").GetComponent<UILabel>().text = TableManager.String(design._description);

		base.updateInfo();
	}
}
