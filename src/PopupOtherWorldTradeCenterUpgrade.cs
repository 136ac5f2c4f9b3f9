/*
 * Shows the trade center's upgrade popup: the current and next level, the next level's first
 * supply value, cards for the productions that unlock exactly at the next level, and the upgrade
 * cost through CheckConsumeFacilityUpgrade. InitPopup caches the child widgets and then calls
 * UpdateInfo to fill them. When no level row exists for level + 1, the max-level panel replaces
 * the normal and upgrade panels. The Upgrade button checks resources and sends
 * WWWUpgradeTradeCenter with the current level.
 */
using UnityEngine;

public class PopupOtherWorldTradeCenterUpgrade : PopupBase {

    long _tradeCenterIdx;
    int _cityId;
    DesignFacilityLevel _designFacilityLevel;
    /// <summary>
    /// Level row for level + 1; null means the trade center is at max level.
    /// </summary>
    DesignFacilityLevel _designNextFacilityLevel;
    GameObject _normalObj;
    GameObject _maxLevelObj;
    GameObject _upgradeObj;

    UILabel _money;
    UILabel _beforeLevel;
    UILabel _afterLevel;
    UIGrid _itemGrid;
    UILabel _afterCreateCount;

    CheckConsumeFacilityUpgrade _checkConsumeFacilityUpgrade;
    #region init
    public void InitPopup(int cityId)
    {
        _cityId = cityId;

        CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(cityId);
        _tradeCenterIdx = cityInfo._tradeCenterIdx;

        _money = this.transform.Find("Money").Find("Count").GetComponent<UILabel>();

        _normalObj = this.transform.Find("Normal").gameObject;
        _maxLevelObj = this.transform.Find("MaxLevel").gameObject;
        _beforeLevel = _normalObj.transform.Find("UpgradeBenefit").Find("BeforeLevel").GetComponent<UILabel>();
        _afterLevel = _normalObj.transform.Find("UpgradeBenefit").Find("AfterLevel").GetComponent<UILabel>();
        _itemGrid = _normalObj.transform.Find("UpgradeBenefit").Find("ItemPosition").GetComponent<UIGrid>();
        _afterCreateCount = _normalObj.transform.Find("UpgradeBenefit").Find("StaticLabel1").GetComponent<UILabel>();

        _checkConsumeFacilityUpgrade = _normalObj.transform.Find("Resource").Find("CheckConsume").GetComponent<CheckConsumeFacilityUpgrade>();

        _upgradeObj = this.transform.Find("Upgrade").gameObject;

        UILabel lb = _maxLevelObj.transform.Find("Label").GetComponent<UILabel>();
        lb.text = TableManager.String(66105);

        UpdateInfo();
    }



    public void UpdateInfo()
    {
        UpdateMoneyInfo();

        TradeCenterData tcdata = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        //시설테이블
        _designFacilityLevel = TableManager.Instance.GetFacilityLevel(tcdata._id, tcdata._level);
        // The next level is cast to short to match the table lookup's level parameter.
        _designNextFacilityLevel = TableManager.Instance.GetFacilityLevel(tcdata._id, (short)(tcdata._level + 1));

        if (null == _designNextFacilityLevel)
        {
            // 맥스 레벨
            _normalObj.gameObject.SetActive(false);
            _upgradeObj.gameObject.SetActive(false);
            _maxLevelObj.gameObject.SetActive(true);
        }
        else
        {
            _normalObj.gameObject.SetActive(true);
            _upgradeObj.gameObject.SetActive(true);
            _maxLevelObj.gameObject.SetActive(false);
            _beforeLevel.text = _designFacilityLevel._level.ToString();
            _afterLevel.text = _designNextFacilityLevel._level.ToString();
            // Shows the first supply value of the next level in the benefit text.
            _afterCreateCount.text = string.Format(TableManager.String(105202), _designNextFacilityLevel._supply[0]);
            DesignFacility facility = TableManager.Instance.GetFacility(tcdata._id);

            var prodlist = TableManager.Instance.GetProductionByType(facility._productionType);

            GameObject tmpCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            
            // Old benefit cards are destroyed before the list is rebuilt for the current level.
            Util.RemoveChild(_itemGrid.transform, true);

            //1. 현재업그래이드가능한 리스트만 보여지게 함
            foreach (DesignProduction prod in prodlist)
            {
                // Only rows that unlock at exactly the next level are shown; with next level 3,
                // rows of level 1, 2 or 4 are skipped.
                if (prod._level != _designNextFacilityLevel._level)
                    continue;

                GameObject card = NGUITools.AddChild(_itemGrid.gameObject, tmpCard);
                card.name = string.Format("{0}", prod._index);
                ItemCard itemCard = card.GetComponent<ItemCard>();

                DesignProduction tempProd = TableManager.Instance.GetProduction(prod._index);

                Item item = new Item();
                item._designId = prod._productionItem;
                item._count = tempProd._limitCount;
                item._isCondition = true;
                itemCard.setCard(item, BaseCard.CardType.Item_TradeCenter, false, null);
                // Benefit cards are drawn as unlocked, since they preview what the upgrade opens.
                itemCard.setFacilityLevel(-1);
            }

            // Points the cost checker at the next level's row so it shows that level's
            // requirements.
            _checkConsumeFacilityUpgrade.init(_designNextFacilityLevel, this);
        }
    }

    public void UpdateMoneyInfo()
    {
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    #endregion





    #region UI override
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            // If any requirement is short, only a message is shown and no request is sent.
            CheckConsume.eResult eResult = _checkConsumeFacilityUpgrade.check();
            if (CheckConsume.eResult.result_Completed != eResult)
            {
                InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top, 1f);
                return;
            }

            CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);

            TradeCenterData tradeData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

            // 강화를 시도한다.
            WWWUpgradeTradeCenter www = WebConnector.Instance.Add<WWWUpgradeTradeCenter>();

            www._inputParam._worldId = cityInfo._worldId;
            www._inputParam._cityId = cityInfo._cityId;

            www._inputParam._tradeCenterId = tradeData._id;
            www._inputParam._tradeCenterIdx = tradeData._idx;

            // The current level is sent, not the target level.
            www._inputParam._level = tradeData._level;

            www._reqButton = btn;
            www.Req();
        }
    }
    #endregion
}
