using UnityEngine;

/// <summary>
/// The equipment of a character: its name and level.
/// </summary>
public class PopupItemEquip : PopupBase
{
	public void InitPopup(Character character)
	{
		transform.Find("Name").GetComponent<UILabel>().text = string.Format("LV.{0} {1}", character._level, character.getName());
	}
}
