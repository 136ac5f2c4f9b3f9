using System;
using UnityEngine;

/// <summary>
/// Fuel for an essence supplier: the item its production needs, and how many of those held to put
/// in (all at first; Minus and Plus change it). Yes sends them; the reply closes the popup.
/// </summary>
public class PopupSupplierFuel : PopupBase
{
	private Essence _essence;
	private int _itemId;
	private long _maxCount;
	private long _count;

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

	private void UpdateCount()
	{
		transform.Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", _count);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Minus"))
		{
			_count = Math.Min(_maxCount, Math.Max(1, _count - 1));
			UpdateCount();
		}
		else if (btn.gameObject.name.Equals("Plus"))
		{
			_count = Math.Min(_maxCount, _count + 1);
			UpdateCount();
		}
		else if (btn.gameObject.name.Equals("Yes"))
		{
			// Nothing held to put in.
			if (_count < 1)
			{
				InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top, 1.0f);
				return;
			}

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
}
