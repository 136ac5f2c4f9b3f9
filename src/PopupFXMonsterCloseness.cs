using UnityEngine;

/// <summary>
/// Effect popup of a world's intimacy rising a step: the world name and the step names before and
/// after.
/// </summary>
public class PopupFXMonsterCloseness : PopupBase
{
	public void InitPopup(int worldId, int intimacyId, string worldName, string prevIntimacy, string nextIntimacy)
	{
		transform.Find("WorldName").GetComponent<UILabel>().text = worldName;
		transform.Find("Prev").GetComponent<UILabel>().text = prevIntimacy;
		transform.Find("Next").GetComponent<UILabel>().text = nextIntimacy;
	}
}
