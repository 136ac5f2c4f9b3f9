/*
 * Asks for confirmation before a quick expedition. The "Check" button toggles a checkbox, and
 * "Yes" saves its state as the ExpeditionQuickWarning option (1 or 0) before asking the world
 * scene's global menu to start the quick expedition.
 */
using UnityEngine;

public class PopupExpeditionQuickWarning : PopupBase
{
	GameObject _check = null;

	public void InitPopup()
	{
		_check = transform.FindChild("Check").FindChild("On").gameObject;
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close (gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Check"))
		{
			_check.SetActive(!_check.activeSelf);
		}
		else if(btn.gameObject.name.Equals("Yes"))
		{
			Option.SetOption(Option.OptionType.ExpeditionQuickWarning, (_check.activeSelf ? 1 : 0));

			// When the current scene is not a WorldScene, the option is still saved but nothing is
			// started.
			WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
			if(null != scene)
			{
				scene._globalMenu.OnExpeditionQuick(null);
			}
		}
	}
}
