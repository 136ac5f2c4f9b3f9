using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Fuel for the suppressor of a world: its stability, and how many of the world's needed item to put
/// in (as much as the level still lacks, at most all held; Minus and Plus change it). Yes sends them
/// and closes the popup; the reply rebuilds the suppressor's popup.
/// </summary>
public class PopupSuppressorFuel : PopupFuel
{
	private SuppressorData _suppressor;

	public void InitPopup(int worldId)
	{
		SuppressorData suppressor = Global.Instance.GetInventory().GetWorldSuppressor(worldId);
		if (suppressor == null)
			return;

		_suppressor = suppressor;
		transform.Find("Stability").GetComponent<UILabel>().text = string.Format("{0:N0} / {1:N0}", suppressor._stabilityPoint, suppressor._stabilityPointLimit);

		// The fuel the level still lacks, counted as PopupSuppressor counts it.
		int needMaterial = Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(worldId, suppressor._characterIdx);
		long fuel = needMaterial * (suppressor._stabilityPointLimit - suppressor._stabilityPoint - suppressor._setMaterial / needMaterial);
		_itemId = TableManager.Instance.GetWorld(worldId)._exploreNeedItemList.Keys.First();
		_maxCount = Math.Min(fuel, Global.Instance.GetInventory().GetItemCount(_itemId));
		_count = _maxCount;
		UpdateCount();
	}

	protected override void SendFuel(UIButton btn)
	{
		WWWAddFuelSuppressor www = WebConnector.Instance.Add<WWWAddFuelSuppressor>();
		www._inputParam._idx = _suppressor._idx;
		www._inputParam._suppressorId = _suppressor._suppressorId;
		www._inputParam._listData = Global.Instance.GetInventory().GetItemListForUse(_itemId, _count);
		www.Req();

		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}
}
