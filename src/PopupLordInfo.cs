using UnityEngine;

/// <summary>
/// The lord of the player's other-world town: its name and level, and its animation (_objectSpine,
/// hidden while a popup over it shows).
/// </summary>
public class PopupLordInfo : PopupBase
{
	public GameObject _objectSpine = null;

	public void InitPopup(int cityId)
	{
		LordData lord = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
		DesignCharacter design = TableManager.Instance.GetDesignCharacter(lord._lordId);

		transform.Find("Level").GetComponent<UILabel>().text = string.Format("LV.{0}", lord._level);
		transform.Find("Name").GetComponent<UILabel>().text = design == null ? string.Empty : TableManager.String(design._name);

		_objectSpine = transform.Find("SpinePosition").gameObject;
		if (design != null)
		{
			ObjectSpine spine = _objectSpine.GetComponent<ObjectSpine>();
			if (spine == null)
				spine = _objectSpine.AddComponent<ObjectSpine>();
			spine.Init(design._spineFolder, design._spineData, ObjectSpine.Animation.idle, transform.Find("BG").GetComponent<UISprite>());
		}
	}
}
