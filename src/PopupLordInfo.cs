using UnityEngine;

/// <summary>
/// The lord of the player's other-world town: its name and level, and its animation (_objectSpine,
/// hidden while a popup over it shows). SkillEnchant opens the enchant of its skills.
/// </summary>
public class PopupLordInfo : PopupBase
{
	public GameObject _objectSpine = null;

	private int _cityId;

	public void InitPopup(int cityId)
	{
		_cityId = cityId;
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

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			// The town popup of the city (its table row names it) shows its lord again.
			DesignCity city = TableManager.Instance.getCity(_cityId);
			PopupOtherWorldTown town = PopupManager.Instance.GetPopupScript<PopupOtherWorldTown>(Util.FindEnumValue<PopupManager.PopupType>(city._popupbackPrefab));
			if (town != null)
				town.ShowSpine();

			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("SkillEnchant"))
		{
			// The enchant shows the lord here again when it closes.
			_objectSpine.SetActive(false);
			PopupLoadSkillEnchant popup = PopupManager.Instance.Show<PopupLoadSkillEnchant>(PopupManager.PopupType.LordSkillEnchant, Define.PopupAnimation.Open, true);
			popup.InitPopup(_cityId);
		}
	}
}
