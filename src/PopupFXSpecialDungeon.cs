using UnityEngine;

/// <summary>
/// Effect popup of a special dungeon found: the dungeon's name.
/// </summary>
public class PopupFXSpecialDungeon : PopupBase
{
	public void InitPopup(int dungeonId)
	{
		DesignDungeon design = TableManager.Instance.GetDungeon(dungeonId);
		if (design == null)
			return;

		transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(design._name);
	}
}
