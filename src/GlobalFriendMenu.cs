/*
 * Runs the header panel shown while visiting another user's world, and handles its buttons. Awake
 * caches the child labels and sprite, then UpdateInfo fills them from Global.Instance._GameData.
 * The currency, dungeon-list and search elements appear only when the visit type is expedition.
 * Message reacts to clicks by button name: Back leaves the scene, DungeonList opens a popup, and
 * AgainSearch checks inventory, tickets and gold before sending a matching request. The honor
 * badge shows the visited user's honor, while the search cost uses the player's own honor.
 */
using UnityEngine;

public class GlobalFriendMenu : MonoBehaviour
{
    private UILabel _name;
    private UILabel _money;
    private UILabel _cash;
    private UILabel _ticket;
    private UILabel _honorNameLabel;
    private UILabel _honorGradeLabel;
    private UISprite _honorMarkSprite;

    void Awake()
    {
        // Names Message as the handler method, which receives the clicked UIButton.
        SceneDirector.BuildButtonMessage(gameObject, this, "Message");

        // Unity's Transform.Find returns null for a missing child, so a renamed child makes the
        // following GetComponent calls throw.
        var _background = transform.FindChild("Background");
        _name = _background.FindChild("Name").GetComponent<UILabel>();
        _honorNameLabel = _background.FindChild("Honor").Find("HonorLabel").GetComponent<UILabel>();
        _honorGradeLabel = _background.FindChild("Honor").Find("SubHonorLabel").GetComponent<UILabel>();
        _honorMarkSprite = _background.Find("Mark").GetComponent<UISprite>();

        _money = transform.FindChild("Money").FindChild("Count").GetComponent<UILabel>();
        _cash = transform.FindChild("Cash").FindChild("Count").GetComponent<UILabel>();
        _ticket = transform.FindChild("Ticket").FindChild("Count").GetComponent<UILabel>();

        // Init runs only after every cached field is assigned, because UpdateInfo writes to all of
        // them.
        Init();
    }

    public void Init()
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        // All five toggles share one condition, so for incomeRanking or levelRanking visits the
        // money, cash, ticket, dungeon-list and search elements are all hidden.
        transform.Find("Money").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);
        transform.Find("Cash").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);
        transform.Find("Ticket").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);
        transform.Find("DungeonList").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);
        transform.Find("AgainSearch").gameObject.SetActive(ExpeditionInfo.eType.expedition == Global.Instance._GameData._expeditionInfo._type);
        UpdateName();
        UpdateMoney();
        UpdateCash();
        UpdateTicket();
        UpdateHonor();
        UpdateExpeditionCost();
    }

    public void UpdateExpeditionCost()
    {
        // The cost comes from the player's own _honorPoint and the union adjustment, not from the
        // visited user's honor.
        DesignHonor _desing = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        UILabel _cost = transform.Find("AgainSearch").Find("Cost").GetComponent<UILabel>();
        var _needCost = UnionManager.CalcUnionValue(_desing._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost);
        _cost.text = string.Format("{0:N0}", _needCost);

        // The comparison is strict: with a cost of 1000, gold 999 turns the label red and gold
        // 1000 keeps it white.
        if (Global.Instance._GameData._gold < _needCost)
        {
            _cost.color = Color.red;
        }
        else
        {
            _cost.color = Color.white;
        }
    }

    public void UpdateName()
    {
        // String table entry 60471 serves as a format template, and the visited user's name fills
        // its {0} slot.
        _name.text = string.Format(TableManager.String(60471), Global.Instance._GameData._expeditionInfo._userName);
    }

    public void UpdateMoney()
    {
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    public void UpdateCash()
    {
        // Shows one combined figure: regular cash plus event cash.
        _cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }

    public void UpdateTicket()
    {
        _ticket.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);
    }

    public void UpdateHonor()
    {
        // Reads the visited user's honor from the expedition info, unlike UpdateExpeditionCost.
        DesignHonor _desing = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionInfo._honorPoint);
        _honorNameLabel.text = TableManager.String(_desing._name);
        _honorGradeLabel.text = TableManager.String(_desing._subName);
        _honorMarkSprite.spriteName = _desing._image;
        // Runs after spriteName is set, so the grade icon is added to the current honor mark.
        _desing.AddGradeIcon(_honorMarkSprite);
    }

    void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Back"))
        {
            // Set for every visit type before the scene changes.
            Global.Instance._GameData._expeditionInfo._isExpeditionChange = true;

            // An income-ranking visit returns to Town with a fade. Every other type returns to
            // World, and a level-ranking visit also raises its own flag first.
            if(Global.Instance._GameData._expeditionInfo._type == ExpeditionInfo.eType.incomeRanking)
            {
                Global.Instance._GameData._isOtherWorldFromIncomeRanking = true;
                SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
                SceneDirector.ChangeScene("Town");
            }
            else
            {
                if(Global.Instance._GameData._expeditionInfo._type == ExpeditionInfo.eType.levelRanking)
                {
                    Global.Instance._GameData._isOtherWorldFromLevelRanking = true;
                }
                SceneDirector.ChangeScene("World");
            }
        }
        else if (btn.gameObject.name.Equals("DungeonList"))
        {
            // Repeats the visibility rule so a hidden button cannot act outside expedition visits.
            if(Global.Instance._GameData._expeditionInfo._type != ExpeditionInfo.eType.expedition)
            {
                return;
            }

            var _dialog = PopupManager.Instance.Show<PopupExpeditionDungeonList>(PopupManager.PopupType.ExpeditionDungeonList);
            _dialog.InitPopup();
        }
        else if (btn.gameObject.name.Equals("AgainSearch"))
        {
            if(Global.Instance._GameData._expeditionInfo._type != ExpeditionInfo.eType.expedition)
            {
                return;
            }

            DesignHonor _desing = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            var _needCost = UnionManager.CalcUnionValue(_desing._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost);
            // Checks run in a fixed order: full inventory (62203), then too few tickets against
            // EXPLOREWORLD_NEEDTICKET (62201), then too little gold (62202). The first failure
            // shows its message and stops.
            if (Global.Instance._GameData.isItemFull(0))
            {
                InstanceMsg.Instance.AddMsg(62203, InstanceMsg.Position.Center);
                return;
            }

            if (Global.Instance._GameData._actionPoint < System.Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")))
            {
                InstanceMsg.Instance.AddMsg(62201, InstanceMsg.Position.Center);
                return;
            }

            if (Global.Instance._GameData._gold < _needCost)
            {
                InstanceMsg.Instance.AddMsg(62202, InstanceMsg.Position.Center);
                return;
            }
            else
            {
                // The wait popup opens before the request is sent. The request starts with
                // _reqCount 0 and carries the clicked button.
                PopupManager.Instance.Show<PopupInteractionWait>(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false);
                WWWExpeditionMatching _www = WebConnector.Instance.Add<WWWExpeditionMatching>() as WWWExpeditionMatching;
                _www._inputParam._reqCount = 0;
                _www._reqButton = btn;
                _www.Req();
            }
            // Reached only after a request is sent, because every failed check returns. The
            // analytics entry logs the player's honor name and sub-name, separated by a space.
            DesignHonor _desingHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            AnalyticsIntegration.Instance.LogRetention("expedition_match", string.Format("{0} {1}", TableManager.String(_desingHonor._name), TableManager.String(_desingHonor._subName)));
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Again_Expendition_Count);
        }
    }
}
