using UnityEngine;

/// <summary>
/// The alchemy facility: its name and level. UpdateInfo shows them again after fuel was added.
/// </summary>
public class PopupAlchemy : PopupBase
{
	private int _facilityId;

	public void InitPopup(int facilityId)
	{
		_facilityId = facilityId;
		UpdateInfo();
	}

	public void UpdateInfo()
	{
		DesignFacility design = TableManager.Instance.GetFacility(_facilityId);
		Town town = Global.Instance.GetInventory().GetTownFacility(_facilityId);

		transform.Find("Name").GetComponent<UILabel>().text = design == null ? string.Empty : TableManager.String(design._name);
		transform.Find("Level").GetComponent<UILabel>().text = town == null ? string.Empty : string.Format("LV.{0}", town._level);
	}
}
