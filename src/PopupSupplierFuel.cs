using UnityEngine;

/// <summary>
/// Fuel for an essence supplier: the essence held and its most.
/// </summary>
public class PopupSupplierFuel : PopupBase
{
	public void InitPopup(Essence essence)
	{
		transform.Find("Essence").GetComponent<UILabel>().text = string.Format("{0:N0} / {1:N0}", essence._essence, essence._maxEssence);
	}
}
