using UnityEngine;

/// <summary>
/// Put on a button that opens a guide: _id names the guide row; PopupManager wires the button to
/// GuideMessage, which opens the guide popup.
/// </summary>
public class AttachPopupGuide : MonoBehaviour
{
	public int _id;

	public DesignGuide GetDesignGuide()
	{
		return TableManager.Instance.getGuide(_id);
	}
}
