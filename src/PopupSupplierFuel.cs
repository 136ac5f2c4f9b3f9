using System;
using UnityEngine;

/// <summary>
/// Fuel for an essence supplier: the item its production needs, and how many of those held to put
/// in (all at first; Minus and Plus change it). Yes sends them; the reply closes the popup.
/// </summary>
public class PopupSupplierFuel : PopupFuel
{
	private Essence _essence;

	public void InitPopup(Essence essence)
	{
		_essence = essence;
		transform.Find("Essence").GetComponent<UILabel>().text = string.Format("{0:N0} / {1:N0}", essence._essence, essence._maxEssence);

		_itemId = essence.GetDesignEssenceProduction()._needItemType;
		_maxCount = Global.Instance.GetInventory().GetItemCount(_itemId);
		_count = _maxCount;

		Item fuel = new Item();
		fuel._designId = _itemId;
		fuel._count = _maxCount;
		GameObject card = NGUITools.AddChild(transform.Find("ItemPosition").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
		card.GetComponent<ItemCard>().setCard(fuel, BaseCard.CardType.Item_Normal, false, null);

		UpdateCount();
	}

	protected override void SendFuel(UIButton btn)
	{
		World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
		WWWAddEssenceFuel www = WebConnector.Instance.Add<WWWAddEssenceFuel>();
		www._inputParam._worldIdx = world._idx;
		www._inputParam._worldId = world._worldId;
		www._inputParam._essenceId = _essence._essenceId;
		www._inputParam._listData = Global.Instance.GetInventory().GetItemListForUse(_itemId, _count);
		www._reqButton = btn;
		www.Req();
	}
}
