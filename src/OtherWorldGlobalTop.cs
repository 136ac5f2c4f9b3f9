/*
 * Fills the other-world top bar. Awake caches its labels, attaches an HonorInfo panel and a
 * ScheduleTimer tied to the honor mark sprite, then calls InitTop to show the player name, the
 * other world's nation and city names and the mark-background animation. The currency, ticket and
 * honor labels change only when UpdateTop or one of its update methods is called, each reading the
 * global game data. The Money, Cash and Ticket buttons open the Shop scene on a matching tab.
 */
using UnityEngine;

public class OtherWorldGlobalTop : MonoBehaviour
{
    // Caches.
    private UILabel _name = null;
    private UILabel _money = null;
    private UILabel _cash = null;
    private UILabel _ticket = null;
    private UILabel _honorNameLabel = null;
    private UILabel _honorGradeLabel = null;
    private UILabel _countryNameLabel = null;
    private UILabel _countryCityNameLabel = null;
    private UISprite _honorMarkSprite = null;
    private HonorInfo _honorInfo = null;
    private ScheduleTimer _scheduleTimer = null;
    private Animation _markBackAnimation = null;
    // Functions (MonoBehaviour).
    void Awake()
    {
        // Apply message function of main button.
        SceneDirector.BuildButtonMessage(gameObject, this, "Message");

        // Find UIs.
        Transform findBackground = transform.FindChild("Background");
        _name = findBackground.FindChild("Name").GetComponent<UILabel>();
        _money = findBackground.FindChild("Money").FindChild("Count").GetComponent<UILabel>();
        _cash = findBackground.FindChild("Cash").FindChild("Count").GetComponent<UILabel>();
        _ticket = findBackground.FindChild("Ticket").FindChild("Count").GetComponent<UILabel>();
        _honorNameLabel = findBackground.FindChild("Honor").Find("HonorLabel").GetComponent<UILabel>();
        _honorGradeLabel = findBackground.FindChild("Honor").Find("SubHonorLabel").GetComponent<UILabel>();
        _countryNameLabel = findBackground.FindChild("CountryName").Find("CountryName").GetComponent<UILabel>();
        _countryCityNameLabel = findBackground.FindChild("CountryName").Find("CityName").GetComponent<UILabel>();
        // HonorInfo is added at runtime to the Mark object and bound to the separate HonorInfo
        // child.
        _honorInfo = findBackground.FindChild("Mark").gameObject.AddComponent<HonorInfo>();
        _honorInfo.init(transform.FindChild("HonorInfo").gameObject);
        _honorMarkSprite = findBackground.Find("Mark").GetComponent<UISprite>();
        // The timer is added here, so SetScheduleTimer works only after Awake has run.
        _scheduleTimer = this.gameObject.AddComponent<ScheduleTimer>();
        _scheduleTimer.InitScheduleTimer(_honorMarkSprite);
        _markBackAnimation = findBackground.Find("MarkBack_axis").GetComponent<Animation>();
        InitTop();
    }

    public void InitTop()
    {
        _name.text = Global.Instance._GameData._userName;

        // Looks up the other world by its stored id. The animation clip played comes from that
        // table row by name.
        DesignOtherWorld otherworldDesign = TableManager.Instance.getOtherWorld(Global.Instance._GameData._otherWorldID);
        _countryNameLabel.text = TableManager.String(otherworldDesign._nationName);
        _countryCityNameLabel.text = TableManager.String(otherworldDesign._name);
        _markBackAnimation.Play(otherworldDesign._turnAnimation);
    }

    // Functions.
    public void UpdateTop()
    {
        UpdateMoney();
        UpdateCash();
        UpdateTicket();
        UpdateHonor();
    }

    public void UpdateMoney()
    {
        // N0 adds group separators and no decimals. For example, 1234567 becomes "1,234,567" in
        // cultures that use commas.
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    public void UpdateCash()
    {
        // The label shows the sum of paid and event cash; for example, 100 and 20 display as 120.
        _cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }

    public void UpdateTicket()
    {
        _ticket.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);
    }

    public void UpdateHonor()
    {
        DesignHonor honorDesign = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        _honorNameLabel.text = string.Format("{0}", TableManager.String(honorDesign._name));
        _honorGradeLabel.text = string.Format("{0}", TableManager.String(honorDesign._subName));
        // Sets the mark sprite to the rank's grade icon, and the next line rebinds HonorInfo on
        // every update.
        honorDesign.AddGradeIcon(_honorMarkSprite);
        _honorInfo.init(transform.FindChild("HonorInfo").gameObject);
    }

    public void SetScheduleTimer(float time)
    {
        _scheduleTimer.SetScheduleTimer(time);
    }

    public void HideHonorInfo()
    {
        if (_honorInfo != null)
            _honorInfo.HideInfo();
    }

    // Buttons.
    void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Money"))
        {
            // Each currency button stores the shop tab to open in the global game data before
            // changing scene.
            Global.Instance._GameData._initShopTab = PopupShop.Tab.TabPackage;
            SceneDirector.ChangeScene("Shop");
            return;
        }
        if (btn.gameObject.name.Equals("Cash"))
        {
            Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
            SceneDirector.ChangeScene("Shop");
            return;
        }
        if (btn.gameObject.name.Equals("Ticket"))
        {
            Global.Instance._GameData._initShopTab = PopupShop.Tab.TabETC;
            SceneDirector.ChangeScene("Shop");
            return;
        }
    }
}
