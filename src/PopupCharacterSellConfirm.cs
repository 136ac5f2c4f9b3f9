/*
 * Confirmation popup that shows the sell count and the three item totals, and on Ok asks the open
 * sell popup to proceed through its OnSell.
 */
using UnityEngine;

public class PopupCharacterSellConfirm : PopupBase
{
    public void InitPopup(int sellCount, int getRed, int getGreen, int getWhite)
    {
        transform.FindChild("Label").GetComponent<UILabel>().text = string.Format(TableManager.String(103055), sellCount);

        Transform PriceInfo = transform.FindChild("Price");

        UILabel _redLabel = PriceInfo.FindChild("Red").FindChild("Count").GetComponent<UILabel>();
        // Each count label's current text serves as the format template for its total.
        _redLabel.text = string.Format(_redLabel.text, getRed);
        UILabel _greenLabel = PriceInfo.FindChild("Green").FindChild("Count").GetComponent<UILabel>();
        _greenLabel.text = string.Format(_greenLabel.text, getGreen);
        UILabel _whiteLabel = PriceInfo.FindChild("White").FindChild("Count").GetComponent<UILabel>();
        _whiteLabel.text = string.Format(_whiteLabel.text, getWhite);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Ok"))
        {
            PopupCharacterSell popupScript = PopupManager.Instance.GetPopupScript<PopupCharacterSell>(PopupManager.PopupType.CharacterSell);
            // Hands control back to the sell popup, which runs the delete check and sends the
            // request.
            popupScript.OnSell();

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
