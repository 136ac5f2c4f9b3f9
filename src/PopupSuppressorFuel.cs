using UnityEngine;

/// <summary>
/// Fuel for the suppressor of a world: its stability.
/// </summary>
public class PopupSuppressorFuel : PopupBase
{
	public void InitPopup(int worldId)
	{
		SuppressorData suppressor = Global.Instance.GetInventory().GetWorldSuppressor(worldId);
		if (suppressor == null)
			return;

		transform.Find("Stability").GetComponent<UILabel>().text = string.Format("{0:N0} / {1:N0}", suppressor._stabilityPoint, suppressor._stabilityPointLimit);
	}
}
