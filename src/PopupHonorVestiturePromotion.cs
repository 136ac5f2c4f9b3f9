using UnityEngine;

/// <summary>
/// Promotion of a character's honor vestiture in a world: the character, and the material card
/// chosen for it (SetMaterial, from the material lists; null clears it).
/// </summary>
public class PopupHonorVestiturePromotion : PopupBase
{
	public void InitPopup(long characterIdx, DesignOtherWorld.WorldID worldID)
	{
		Character character = Global.Instance.GetInventory().GetCharacterData(characterIdx);

		transform.Find("Name").GetComponent<UILabel>().text = character == null ? string.Empty : character.getName();
		SetMaterial(null);
	}

	public void SetMaterial(BaseObject material)
	{
		transform.Find("Material").GetComponent<UILabel>().text = material == null ? string.Empty : material.getName();
	}
}
