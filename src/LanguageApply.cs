using UnityEngine;

/// <summary>
/// Put on a label of a prefab: shows the language string _languageID in the language chosen.
/// </summary>
public class LanguageApply : MonoBehaviour
{
	public int _languageID;

	private void Start()
	{
		Apply();
	}

	public void Apply()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null || _languageID == 0)
		{
			return;
		}

		label.text = TableManager.String(_languageID);
	}
}
