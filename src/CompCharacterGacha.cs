/*
 * Shows one character gacha offer and decides whether a tap may open its purchase confirmation.
 * InitData fills the labels from the design row. RefreshFreeTime then turns the inventory's last
 * free-use time into seconds of cooldown left, and Update counts that down each frame, switching
 * the cost label between the price and a free-ready text. A tap runs GachaCheck, which checks
 * character space first, then free availability, then currency. GachaCheck repeats the same
 * cooldown arithmetic against fresh inventory data.
 */
using UnityEngine;

public class CompCharacterGacha : MonoBehaviour
{
    private DesignCharacterGacha _data = null;
    private GetGachaCharacterFreeTimeParamOutputData _freeTimeData = null;
    private UILabel _freeTime = null;
    private UILabel _costLabel = null;

    /// <summary>
    /// Seconds of free cooldown left; 0 means free is ready or this offer has no free use. It is
    /// lowered by Time.deltaTime in UpdateState and clamped at 0.
    /// </summary>
    private float _freeGachaCoolTime = 0f;

    void Update()
    {
        UpdateState();
    }

    public void InitData(DesignCharacterGacha data)
    {
        _data = data;

        // Each child must exist under these names; FindChild returns null for a missing one and
        // the GetComponent call then throws NullReferenceException.
        _freeTime = transform.FindChild("FreeTime").GetComponent<UILabel>();
        UILabel nameLabel = transform.FindChild("Name").GetComponent<UILabel>();
        UILabel descriptionLabel = transform.FindChild("Description").GetComponent<UILabel>();
        _costLabel = transform.FindChild("Cost").FindChild("Label").GetComponent<UILabel>();
        UISprite sprite = transform.FindChild("Image").GetComponent<UISprite>();
        UISprite iconSprite = transform.FindChild("Cost").FindChild("Icon").GetComponent<UISprite>();

        sprite.atlas = ResManager.GetAtlas(_data._folder, _data._atlas);
        sprite.spriteName = _data._image;
        nameLabel.text = TableManager.String(data._name);
        descriptionLabel.text = TableManager.String(data._description);
        _costLabel.text = string.Format("{0:N0}", data._price);

        // Sale type 1 shows the gold icon and types 2 and 3 the gem icon; any other value leaves
        // the prefab's icon unchanged.
        if (data._saleType == 1)
        {
            iconSprite.spriteName = "resourceicon-gold";
        }
        else if (data._saleType == 2 || data._saleType == 3)
        {
            iconSprite.spriteName = "resourceicon-gem";
        }

        SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");

        // Must run after _data and _freeTime are assigned, since RefreshFreeTime dereferences
        // both.
        RefreshFreeTime();
        UpdateState();
    }

    /// <summary>
    /// FreeCoolTime Refresh
    /// </summary>
    public void RefreshFreeTime()
    {
        // Reset first so that a missing record or an expired cooldown both end as 0, which means
        // free is ready.
        _freeGachaCoolTime = 0f;

        if (_data._freeSaleCoolTime == 0)
        {
            _freeTime.gameObject.SetActive(false);
            return;
        }

        _freeTimeData = Global.Instance.GetInventory().GetCharacterGachaFreeTime(_data._index);

        // No record means the free use was never taken, so the cooldown stays 0.
        if (_freeTimeData == null)
            return;

        // _buyTime is milliseconds since 1970-01-01 and is compared with UTC shifted forward nine
        // hours; both sides of the subtraction must use that same clock.
        System.DateTime locDT = (System.DateTime.UtcNow).AddHours(9f);
        System.DateTime buyDt = new System.DateTime(1970, 1, 1).AddMilliseconds(_freeTimeData._buyTime);
        System.TimeSpan tsTime = locDT - buyDt;

        int coolTime = _data._freeSaleCoolTime;
        // The base cooldown is adjusted through the union level for Free_Gacha_Time before it is
        // compared.
        coolTime = UnionManager.CalcUnionValue(coolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time);

        //쿨타임이 지났을 경우
        if (tsTime.TotalSeconds >= coolTime)
        {
            return;
        }
        else
        {
            // Example: coolTime 3600 and 1000.7 s elapsed gives 3600 - 1000 = 2600, because the
            // cast truncates the fraction.
            _freeGachaCoolTime = coolTime - (int)tsTime.TotalSeconds;
        }
    }

    private void UpdateState()
    {
        // Guards keep Update harmless before InitData runs and for offers without a free cooldown.
        if (_data == null)
            return;

        if (_data._freeSaleCoolTime == 0)
            return;

        if (_freeTime == null || _costLabel == null)
            return;

        if (_freeGachaCoolTime > 0f)
        {
            _freeTime.gameObject.SetActive(true);
            _freeTime.text = _freeGachaCoolTime.ToString();

            // Above one hour it shows whole hours, otherwise whole minutes. Example: 5400 s shows
            // 1 hour and 1800 s shows 30 minutes; under 60 s it shows 0 minutes.
            if (_freeGachaCoolTime > 3600f)
                _freeTime.text = string.Format(TableManager.String(62007), (int)_freeGachaCoolTime / 3600);
            else
                _freeTime.text = string.Format(TableManager.String(62008), (int)_freeGachaCoolTime / 60);

            _costLabel.text = string.Format("{0:N0}", _data._price);
            _freeGachaCoolTime = _freeGachaCoolTime - Time.deltaTime;

            // The clamp lets the else branch show the free-ready text on the next frame.
            if (_freeGachaCoolTime < 0)
                _freeGachaCoolTime = 0;
        }
        else
        {
            _freeTime.gameObject.SetActive(false);
            _costLabel.text = TableManager.String(60018);
        }
    }

    private void Message(UIButton btn)
    {
        // Any failure has already shown its own message inside GachaCheck.
        if (!GachaCheck())
            return;

        PopupShopGatchaConfirm popup = PopupManager.Instance.Show<PopupShopGatchaConfirm>(PopupManager.PopupType.ShopGatchaConfirm, Define.PopupAnimation.Open);
        popup.InitPopup(_data);
    }

    private bool GachaCheck()
    {
        if (Global.Instance._GameData.isCharacterFull(0))
        {
            InstanceMsg.Instance.AddMsg(TableManager.String(52740), InstanceMsg.Position.Center, 1.0f);

            return false;
        }

        // Inventory is re-read at tap time rather than trusting the local countdown. A ready free
        // use returns true before the currency check, so no currency is needed for it.
        if (_data._freeSaleCoolTime > 0)
        {
            _freeTimeData = Global.Instance.GetInventory().GetCharacterGachaFreeTime(_data._index);

            if (_freeTimeData != null)
            {
                System.DateTime locDT = (System.DateTime.UtcNow).AddHours(9f);
                System.DateTime buyDt = new System.DateTime(1970, 1, 1).AddMilliseconds(_freeTimeData._buyTime);
                System.TimeSpan tsTime = locDT - buyDt;

                int coolTime = _data._freeSaleCoolTime;
                coolTime = UnionManager.CalcUnionValue(coolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time);

                //쿨타임이 지났을 경우
                if (tsTime.TotalSeconds >= coolTime)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        string msg = string.Empty;

        int price = _data._price;

        // Held as long because cash and event cash are summed. Sale type 1 spends gold; every
        // other type spends the sum.
        long enough = 0;

        if (_data._saleType == 1)
        {
            enough = Global.Instance._GameData._gold;
        }
        else
        {
            enough = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
        }

        if (enough < price)
        {
            if (_data._saleType == 1)
            {
                msg = TableManager.String(53503);
            }
            else
            {
                msg = TableManager.String(60010);
            }
        }

        // A non-empty message means funds are short. Gold shows a one-button box; other currencies
        // show a two-button box whose answer goes to callbackCashShop.
        if (msg.Length > 0)
        {
            if (_data._saleType == 1)
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, msg, null, Define.PopupAnimation.Open);
            else
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, msg, callbackCashShop);
        }

        return (msg.Length < 1);
    }

    private void callbackCashShop(GameObject obj, UIButton btn)
    {
        // On "Yes" it switches an open shop popup to its cash tab, if one is found. The box is
        // closed whatever the answer.
        if (btn.name.Equals("Yes"))
        {
            PopupShop popupScript = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
            if (null != popupScript)
            {
                popupScript.ChangeTab(PopupShop.Tab.TabCash);
            }
        }

        MsgBox.Instance.Close(obj);
    }
}
