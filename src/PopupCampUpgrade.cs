/*
 * Shows the upgrade popup for one of the player's camps. InitPopup adds an item tooltip component,
 * caches the camp's table row, the camp item prefab and the resource checker, then calls
 * UpdatePopup, which can be called again to refresh. UpdatePopup looks up the current and next
 * level rows. A null next level switches to the max-level view; otherwise both icons and the
 * before/after stats are drawn and the resource checker is given the next level.
 */
using System;
using UnityEngine;

public class PopupCampUpgrade : PopupBase
{
    ItemCardDropToolTip _itemToolTip;

    private DesignWorldCamp _designWorldCamp;
    private GameObject _prefabCampItem;

    CheckConsumeCampLevelUp _checkConsumeScript;

    WorldCamp _worldCamp;

    public void InitPopup(WorldCamp worldCamp)
    {
        _itemToolTip = this.gameObject.AddComponent<ItemCardDropToolTip>();
        // Adds this popup's panel depth plus 5 to the tooltip's panel depth.
        _itemToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth + 5;

        UILabel warningDescLabel = transform.FindChild("Desc").GetComponent<UILabel>();
        warningDescLabel.text = TableManager.String(51681);
        
        _designWorldCamp = TableManager.Instance.GetDesignWorldCamp(worldCamp._campId);
        _prefabCampItem = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");

        _checkConsumeScript = transform.FindChild("UpgradeInfo").Find("Resource").GetComponentInChildren<CheckConsumeCampLevelUp>();

        UpdatePopup(worldCamp);
    }

    public void UpdatePopup(WorldCamp worldCamp)
    {
        _worldCamp = worldCamp;

        UILabel money = transform.FindChild("Money").GetComponentInChildren<UILabel>();
        money.text = System.String.Format("{0:N0}", Global.Instance._GameData._gold);

        DesignWorldCampLevel.Level curCampLevel = TableManager.Instance.GetDesignWorldCampLevel(_worldCamp._campId, _worldCamp._level);
        DesignWorldCampLevel.Level nextCampLevel = TableManager.Instance.GetDesignWorldCampLevel(_worldCamp._campId, _worldCamp._level+1);

        Transform maxLevel = transform.Find("MaxLevel");
        Transform upgradeInfo = transform.Find("UpgradeInfo");

        // A missing next-level row means the camp is at its highest level, so the upgrade section
        // and the Upgrade button are hidden and only the current stats are shown.
        if(nextCampLevel == null)
        {
            upgradeInfo.gameObject.SetActive(false);
            maxLevel.gameObject.SetActive(true);

            transform.FindChild("Upgrade").gameObject.SetActive(false);

            SetCampIcon(maxLevel.FindChild("IconPosition"), _worldCamp._level);

            UILabel maxCampDesc = maxLevel.FindChild("Label").GetComponent<UILabel>();
            maxCampDesc.text = TableManager.String(66105);

            Transform campInfo = maxLevel.FindChild("UpgradeBenefit");
            SetCampInfo(campInfo, curCampLevel);
        }
        else
        {
            upgradeInfo.gameObject.SetActive(true);
            maxLevel.gameObject.SetActive(false);

            SetCampIcon(upgradeInfo.FindChild("IconPosition1"), _worldCamp._level);
            SetCampIcon(upgradeInfo.FindChild("IconPosition2"), _worldCamp._level + 1);

            Transform campInfo = upgradeInfo.FindChild("UpgradeBenefit");
            SetCampInfo(campInfo.FindChild("Before"), curCampLevel);
            SetCampInfo(campInfo.FindChild("After"), nextCampLevel);

            // The resource checker gets the next level's row and this popup, and is initialised
            // only when an upgrade exists.
            _checkConsumeScript.init(nextCampLevel, this);
        }
    }

    void SetCampIcon(Transform parent, int level)
    {
        // Old icons are removed first so repeated UpdatePopup calls don't stack icons.
        Util.RemoveChild(parent);

        GameObject campItem = NGUITools.AddChild(parent.gameObject, _prefabCampItem);
        UISprite campIcon = campItem.GetComponentInChildren<UISprite>();
        campIcon.atlas = ResManager.GetAtlas(_designWorldCamp._folder, _designWorldCamp._atlas);
        campIcon.spriteName = _designWorldCamp._image;

        UILabel campName = campItem.transform.FindChild("CampIcon").FindChild("Name").GetComponent<UILabel>();
        campName.text = TableManager.String(_designWorldCamp._name);

        UILabel campLevel = campItem.transform.FindChild("CampIcon").FindChild("Lv").GetComponent<UILabel>();
        campLevel.text = string.Empty + level;
    }

    void SetCampInfo(Transform infoLabels,  DesignWorldCampLevel.Level campLevel)
    {
        UILabel campOpenTime = infoLabels.FindChild("Time").GetComponent<UILabel>();
        // Explore time is stored in seconds and shown as whole minutes, truncated: 5430 seconds is
        // 90.5 minutes, shown as 90.
        TimeSpan span = TimeSpan.FromSeconds(campLevel._exploreTime);
        campOpenTime.text = System.String.Format(TableManager.String(51652), System.Math.Truncate(span.TotalMinutes));

        UILabel campItemCount = infoLabels.FindChild("Count").GetComponent<UILabel>();
        campItemCount.text = System.String.Format(TableManager.String(51653), campLevel._exploreItemCount);

        UILabel campMaxItemCount = infoLabels.FindChild("MaxCount").GetComponent<UILabel>();
        campMaxItemCount.text = System.String.Format(TableManager.String(51654), campLevel._inventory);
    }

    void SetNeedUpgradeItemList()
    {

    }

    public override void Message(UIButton btn)
    {
        if (btn.transform.name.Equals("Upgrade"))
        {
           
        }
        else if (btn.transform.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
