/*
 * Asks for confirmation before another expedition, with a check toggle. Yes saves the toggle as an
 * option (1 or 0) and calls OnExpeditionAgain on the battle result popup.
 */
using UnityEngine;

public class PopupExpeditionAgainWarning : PopupBase
{
   private GameObject _check;

   public void InitPopup()
   {
      _check = transform.FindChild("Check").FindChild("On").gameObject;
   }

   public override void Message(UIButton btn)
   {
      if (btn.gameObject.name.Equals("No") ||
         btn.gameObject.name.Equals("Close"))
      {
         PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
      }
      else if (btn.gameObject.name.Equals("Check"))
      {
         // Check flips the On child; Yes reads its state.
         _check.SetActive(!_check.activeSelf);
      }
      else if (btn.gameObject.name.Equals("Yes"))
      {
         Option.SetOption(Option.OptionType.ExpeditionAgainWarning, (_check.activeSelf) ? 1 : 0);

        PopupExpeditionBattleResult popupExpediction = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);

        // Passes null as the button argument.
        popupExpediction.OnExpeditionAgain(null);
      }
   }
}
