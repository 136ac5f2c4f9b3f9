/*
 * Drives the global menu bar in the other-world scene. Awake caches child widgets by path and
 * routes every button press to Message, which looks at the pressed object's name and toggles a
 * sub-menu, opens a popup, changes scene or sends a web request. Update runs at most once per
 * whole second of game time; it refreshes the free-gacha marker and, in the editor only, a
 * schedule debug label. The public methods set the New markers and boss counters from their
 * arguments or the global game data, and the Guild button later reads and clears the stored reward
 * count. The Industry and Union entries of the Control sub-menu are locked or unlocked by
 * comparing the player's honor rank with ranks read from the game config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OtherWorldGlobalMenu : MonoBehaviour
{
    // Components.
    private Transform _subMenus = null;
    /// <summary>
    /// Shows the pending guild boss reward count. Its text at Awake becomes _bossRewardCountFormat,
    /// and the label is hidden whenever the count drops below one.
    /// </summary>
    private UILabel _labelBossRewardCount = null;
    /// <summary>
    /// Marker shown while the total boss count is greater than the player's own boss count.
    /// </summary>
    private GameObject _objBossCount = null;
    /// <summary>
    /// Marker shown while the player's own boss count is positive.
    /// </summary>
    private GameObject _objMyBossCount = null;
    /// <summary>
    /// Marker under the Shop menu, shown while any character gacha has a free draw ready.
    /// </summary>
    private GameObject _characterGachaFree = null;

    /// <summary>
    /// Debug label that shows the scheduler state; its panel is active only in the editor.
    /// </summary>
    private UILabel _scheduleLabel = null;
    /// <summary>
    /// Format string taken from the reward label's design-time text and filled with the count in
    /// updateBossCount. The count appears only if that text holds a {0} placeholder.
    /// </summary>
    private string _bossRewardCountFormat = string.Empty;
    /// <summary>
    /// Set by updateBossCount. A positive value makes the Guild button also request the boss
    /// reward, and the value is then reset to zero.
    /// </summary>
    private Int16 _bossRewardCount = 0;
    public Int16 _bossCount = 0;
    public Int16 _myBossCount = 0;

    /// <summary>
    /// Whole second of Time.time at which Update last did its work; -1 means it has not run yet.
    /// </summary>
    private Int32 prevSeconds = -1;
    // Functions (MonoBehaviour).
    private void Awake()
    {
        // Apply message function of main button.
        SceneDirector.BuildButtonMessage(gameObject, this, "Message");

        // Find UIs.
        Transform findBackground = transform.FindChild("Background");
        // Parent of the sub-menus that ToggleMenu, HideToggleMenu and UpdateUnionIconNew look up
        // by name.
        _subMenus = findBackground.FindChild("SubMenus");
        // The DevelopTest button and, below, the schedule panel exist only in editor builds.
        transform.FindChild("DevelopTest").gameObject.SetActive(Application.isEditor);
        _scheduleLabel = findBackground.FindChild("Schedule").FindChild("Label").GetComponent<UILabel>();
        _scheduleLabel.transform.parent.gameObject.SetActive(Application.isEditor);
        _labelBossRewardCount = findBackground.FindChild("Menus").FindChild("Guild").FindChild("BossCount").GetComponent<UILabel>();
        // The field starts empty, so the format is captured on the first Awake, before any
        // updateBossCount call overwrites the label text.
        if (string.IsNullOrEmpty(_bossRewardCountFormat))
            _bossRewardCountFormat = _labelBossRewardCount.text;
        _objBossCount = findBackground.FindChild("Menus").FindChild("Guild").FindChild("NewBoss").gameObject;
        _objMyBossCount = findBackground.FindChild("Menus").FindChild("Guild").FindChild("MyBoss").gameObject;
        _characterGachaFree = findBackground.FindChild("Menus").FindChild("Shop").FindChild("Free").gameObject;
    }

    private void Update()
    {
        // Runs on the first frame, or once the truncated time has moved at least one second. For
        // example, at 3.9 s prevSeconds becomes 3, frames up to 3.99 s return early, and the next
        // run happens at 4.0 s.
        if (prevSeconds == -1 || 1 <= (Int32)Math.Truncate(Time.time) - prevSeconds)
            prevSeconds = (Int32)Math.Truncate(Time.time);
        else
            return;

        UpdateCharacterGachaFree();

        UpdateSchedule();
    }

    private void UpdateSchedule()
    {
        // Skipped outside the editor, where the label's panel is hidden anyway.
        if (Application.isEditor == false)
            return;

        if (null == _scheduleLabel)
            return;

        // Adds nine hours to UtcNow. ToUniversalTime leaves a Utc-kind value unchanged, so the
        // result stays nine hours ahead of UTC.
        DateTime utcTime = DateTime.UtcNow.AddHours(9).ToUniversalTime();
        // Time elapsed since the scheduler's last change, shown as the last field of the label.
        TimeSpan diffSpan = utcTime - Scheduler.Instance._data._lastChangeTime;

        _scheduleLabel.text =
            string.Format("{0}y {1}c {2}m {3}t = {4}tt, {5}, {6}, {7}",
                Scheduler.Instance._data._year,
                Scheduler.Instance._data._cycle,
                Scheduler.Instance._data._month,
                Scheduler.Instance._data._turn,
                Scheduler.Instance._data._totalTurn,
                Scheduler._turnPivotTime,
                Scheduler.Instance._data._lastChangeTime,
                diffSpan);
    }
    // Functions.
    private void ToggleMenu(String menu)
    {
        // An unknown sub-menu name does nothing. A found child is assumed to carry a GlobalSubMenu
        // component.
        Transform findSubMenu = _subMenus.FindChild(menu);
        if (findSubMenu == null)
            return;
        GlobalSubMenu subMenu = findSubMenu.GetComponent<GlobalSubMenu>();
        // Flips the sub-menu between shown and hidden, whereas HideToggleMenu only hides it.
        subMenu.ToggleMenu();
    }

    private void HideToggleMenu(String menu)
    {
        Transform findSubMenu = _subMenus.FindChild(menu);
        if (findSubMenu == null)
            return;
        GlobalSubMenu subMenu = findSubMenu.GetComponent<GlobalSubMenu>();
        subMenu.HideMenu();
    }

    private void Message(UIButton btn)
    {
        // Domain and Control are mutually exclusive: each hides the other before toggling itself.
        if (btn.gameObject.name.Equals("Domain"))
        {
            HideToggleMenu("Control");
            ToggleMenu(btn.gameObject.name);
            return;
        }
        if (btn.gameObject.name.Equals("Control"))
        {
            HideToggleMenu("Domain");
            ToggleMenu(btn.gameObject.name);
            // After toggling, the Control sub-menu's Industry and Union lock overlays are
            // refreshed from the current honor rank.
            var subMenu = _subMenus.FindChild(btn.gameObject.name);
            if (subMenu != null)
            {
                var industryLock = subMenu.FindChild("Industry").FindChild("Lock");
                // The player's current honor rank, derived from their honor points.
                DesignHonor honorDesign = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
                // The config value must parse as an integer, or int.Parse throws.
                int honorOpenIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_INDUSTRY"));
                DesignHonor honorOpenDesign = TableManager.Instance.GetDesignHonor(honorOpenIndex);
                // With no design row for the opening rank, the lock stays hidden and the entry
                // counts as open.
                if (honorOpenDesign == null)
                {
                    industryLock.gameObject.SetActive(false);
                }
                else
                {
                    var lockLabelUI = industryLock.FindChild("Label").GetComponent<UILabel>();
                    // The lock label names the required rank as its name and sub-name joined by a
                    // space, inserted into a table string.
                    lockLabelUI.text = string.Format(TableManager.String(50046), string.Format("{0} {1}", TableManager.String(honorOpenDesign._name), TableManager.String(honorOpenDesign._subName)));
                    // Locked while the player's rank index is below the opening index. For
                    // example, rank 3 against opening rank 5 shows the lock, and rank 5 hides it.
                    industryLock.gameObject.SetActive(honorDesign._index < honorOpenDesign._index);
                }
                
                // The entry's label and its lock overlay are never shown together.
                subMenu.FindChild("Industry").FindChild("Label").gameObject.SetActive(!industryLock.gameObject.activeSelf);

                CheckOpenMenuUnion(subMenu);
            }
            return;
        }
        if (btn.gameObject.name.Equals("Pvp"))
        {
            PopupPvp popupPvp = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
            popupPvp.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("Guild"))
        {
            // Requests the guild id with the open flag set and passes the pressed button along
            // with the request.
            var wwwGetGuildId = WebConnector.Instance.Add<WWWGetGuildId>();
            wwwGetGuildId._inputParam._isOpenGuild = true;
            wwwGetGuildId._reqButton = btn;
            wwwGetGuildId.Req();


            // A pending boss reward is claimed in the same press, unless the inventory is full.
            if (0 < _bossRewardCount)
            {
                if (Global.Instance._GameData.isItemFull(0))
                {
                    // When the inventory is full, a message box is shown and _bossRewardCount is
                    // kept, so the next press tries again.
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60486);
                }
                else
                {
                    var wwwGetGuildBossReward = WebConnector.Instance.Add<WWWGetGuildBossReward>();
                    // Boss index zero is sent for the reward claim.
                    wwwGetGuildBossReward._inputParam._bossIdx = 0L;
                    wwwGetGuildBossReward.Req();

                    // The count is cleared and the label hidden as soon as the request is sent,
                    // without waiting for a response.
                    _bossRewardCount = 0;
                    _labelBossRewardCount.gameObject.SetActive(false);
                }
            }

            return;
        }
        if (btn.gameObject.name.Equals("Auction"))
        {
            PopupAuction popupAuction = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction, Define.PopupAnimation.Open, true);
            popupAuction.InitPopup(PopupAuction.eTab.sell);
            return;
        }
        if (btn.gameObject.name.Equals("Shop"))
        {
            SceneDirector.ChangeScene("Shop");
            return;
        }
        if (btn.gameObject.name.Equals("Menu"))
        {
            PopupMenu popupMenu = PopupManager.Instance.Show<PopupMenu>(PopupManager.PopupType.Menu, Define.PopupAnimation.Open, false);
            popupMenu.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("Friends"))
        {
            PopupFriends popupFriends = PopupManager.Instance.Show<PopupFriends>(PopupManager.PopupType.Friends, Define.PopupAnimation.Open, true);
            popupFriends.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("FastSearch"))
        {
            PopupFastSearch popupFastSearch = PopupManager.Instance.Show<PopupFastSearch>(PopupManager.PopupType.FastSearch, Define.PopupAnimation.None, false);
            popupFastSearch.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("Rumor"))
        {
            // 인게임 소문 가져오기
            var wwwGetRumor = WebConnector.Instance.Add<WWWGetRumor>();
            wwwGetRumor._reqButton = btn;
            wwwGetRumor.Req(GetRumorParamInput.eType.eOpen);

            return;
        }
        if (btn.gameObject.name.Equals("Search"))
        {
            PopupSearch popupSearch = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
            popupSearch.InitPopup(-1);
            return;
        }
        if (btn.gameObject.name.Equals("Town"))
        {
            // The loading type is set before the scene change that uses it.
            SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
            SceneDirector.ChangeScene("Town");
            return;
        }
        if (btn.gameObject.name.Equals("Dungeon"))
        {
            PopupDungeonManage popupDungeon = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Open, true);
            popupDungeon.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("Supplier"))
        {
            PopupSupplierManage popupSupplier = PopupManager.Instance.Show<PopupSupplierManage>(PopupManager.PopupType.SupplierManage, Define.PopupAnimation.Open, true);
            popupSupplier.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("Inventory"))
        {
            PopupCharacterInfo popupCharacter = PopupManager.Instance.Show<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo, Define.PopupAnimation.Open, true);
            popupCharacter.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("Monster"))
        {
            PopupMonster popupMonster = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster, Define.PopupAnimation.Open, true);
            popupMonster.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("Item"))
        {
            PopupItemInfo popupItem = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open, true);
            popupItem.InitPopup(false);
            return;
        }
        if (btn.gameObject.name.Equals("Industry"))
        {
            DesignHonor honorDesign = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            int honorOpenIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_INDUSTRY"));
            DesignHonor honorOpenDesign = TableManager.Instance.GetDesignHonor(honorOpenIndex);
            // Opens only once the opening rank is reached; below it the press does nothing,
            // matching the lock shown in the Control sub-menu.
            if (honorDesign._index >= honorOpenDesign._index)
            {
                PopupIndustry popup = PopupManager.Instance.Show<PopupIndustry>(PopupManager.PopupType.Industry, Define.PopupAnimation.Open, true);
                popup.InitPopup();
            }
            return;
        }
        if (btn.gameObject.name.Equals("Union"))
        {
            DesignHonor honorDesign = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            int honorOpenIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
            DesignHonor honorOpenDesign = TableManager.Instance.GetDesignHonor(honorOpenIndex);
            // Same rank gate as Industry, but with the union opening rank from config.
            if (honorDesign._index >= honorOpenDesign._index)
            {
                PopupUnion_New popup = PopupManager.Instance.Show<PopupUnion_New>(PopupManager.PopupType.Union_New, Define.PopupAnimation.Open, true);
                popup.InitPopup();
            }
            return;
        }
        if (btn.gameObject.name.Equals("Mail"))
        {
            PopupMail popup = PopupManager.Instance.Show<PopupMail>(PopupManager.PopupType.Mail, Define.PopupAnimation.Open, true);
            popup.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("DevelopTest"))
        {
            PopupDevelopTest popup = PopupManager.Instance.Show<PopupDevelopTest>(PopupManager.PopupType.DevelopTest, Define.PopupAnimation.Open, true);
            popup.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("WorldMap"))
        {
            PopupWorldMap popup = PopupManager.Instance.Show<PopupWorldMap>(PopupManager.PopupType.WorldMap, Define.PopupAnimation.None, true);
            popup.InitPopup();
            return;
        }
        if (btn.gameObject.name.Equals("Close"))
        {
            // Clears the stored other-world and city selection before going back to the World
            // scene.
            Global.Instance._GameData._otherWorldIdx = 0L;
            Global.Instance._GameData._otherWorldID = 0;
            Global.Instance._GameData._otherWorldCityIdx = 0L;
            Global.Instance._GameData._otherWorldCityID = 0;
            SceneDirector.ChangeScene("World");
            return;
        }
    }

    /// <summary>
    /// Shows the Mail New marker when any storage has grown past the last index saved for this
    /// user.
    /// </summary>
    public void checkNewStorage()
    {
        long nowNormalStorageLastIdx;
        long nowAuctionStorageLastIdx;
        long nowMasterStorageLastIdx;
        // Gets the current last index of the normal, auction and master storage through out
        // parameters.
        Global.Instance.GetInventory().getCurrentStorageLastIdx(out nowNormalStorageLastIdx, out nowAuctionStorageLastIdx, out nowMasterStorageLastIdx);

        // The preference key is suffixed with the user id, so each user has their own value. An
        // empty or missing string is read as "0", and Math.Max raises a negative stored value to
        // zero.
        long normalStorageLastIdx = Math.Max(0, Convert.ToInt64((PlayerPrefs.GetString("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0) ? PlayerPrefs.GetString("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));
        long auctionStorageLastIdx  = Math.Max(0, Convert.ToInt64((PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0) ? PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));
        long masterStorageLastIdx = Math.Max(0, Convert.ToInt64((PlayerPrefs.GetString("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0) ? PlayerPrefs.GetString("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));

        // For example, with current normal index 12 and stored 10, bNew is true even if the other
        // two are unchanged.
        bool bNew = nowNormalStorageLastIdx > normalStorageLastIdx || nowAuctionStorageLastIdx > auctionStorageLastIdx || nowMasterStorageLastIdx > masterStorageLastIdx;

        transform.FindChild("Background").FindChild("Menus").Find("Mail").Find("New").gameObject.SetActive(bNew);
    }

    public void checkNewIndustryPoint()
    {
        // The same flag drives both the Control menu badge and the Industry entry badge inside the
        // Control sub-menu.
        transform.FindChild("Background").FindChild("Menus").FindChild("Control").FindChild("New").gameObject.SetActive(Global.Instance._GameData._newIndustryPoint);
        transform.FindChild("Background").FindChild("SubMenus").FindChild("Control").FindChild("Industry").FindChild("New").gameObject.SetActive(Global.Instance._GameData._newIndustryPoint);
    }

    public void updateBossCount(Int16 rewardCount, Int16 bossCount, Int16 myBossCount)
    {
        _bossRewardCount = rewardCount;
        _bossCount = bossCount;
        _myBossCount = myBossCount;

        // Refreshes the label text even when the label is about to be hidden.
        _labelBossRewardCount.text = string.Format(_bossRewardCountFormat, _bossRewardCount);

        // The activeSelf checks only skip redundant SetActive calls. A count of one or more shows
        // the label, and zero or less hides it.
        if (0 < rewardCount && !_labelBossRewardCount.gameObject.activeSelf)
        {
            _labelBossRewardCount.gameObject.SetActive(true);
        }
        else if (1 > rewardCount && _labelBossRewardCount.gameObject.activeSelf)
        {
            _labelBossRewardCount.gameObject.SetActive(false);
        }

        // The Int16 values are promoted to int before subtracting. For example, 5 bosses with 2 of
        // them the player's own gives 3, so NewBoss is shown; 2 and 2 gives 0 and hides it.
        if (0 < _bossCount - _myBossCount && !_objBossCount.activeSelf)
        {
            _objBossCount.SetActive(true);
        }
        else if (1 > _bossCount - _myBossCount && _objBossCount.activeSelf)
        {
            _objBossCount.SetActive(false);
        }

        if (0 < _myBossCount && !_objMyBossCount.activeSelf)
        {
            _objMyBossCount.SetActive(true);
        }
        else if (1 > _myBossCount && _objMyBossCount.activeSelf)
        {
            _objMyBossCount.SetActive(false);
        }
    }

    public void UpdateUnionIconNew()
    {
        // Below the union opening rank, the method returns and leaves both markers as they are.
        int honorOpenIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
        DesignHonor honorOpenDesign = TableManager.Instance.GetDesignHonor(honorOpenIndex);
        DesignHonor honorDesign = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        if (honorDesign._index < honorOpenDesign._index)
            return;

        Transform findControl = _subMenus.FindChild("Control");
        Transform findUnion = findControl.FindChild("Union");

        // This writes the same Control New marker as checkNewIndustryPoint, so whichever of the
        // two runs last decides its state.
        transform.FindChild("Background").FindChild("Menus").FindChild("Control").FindChild("New").gameObject.SetActive(Global.Instance._GameData._isEstablishUnion);
        findUnion.FindChild("New").gameObject.SetActive(Global.Instance._GameData._isEstablishUnion);
    }

    private void UpdateCharacterGachaFree()
    {
        Boolean hasFreeDraw = false;
        // The same nine-hour shift as in UpdateSchedule, compared below against the stored
        // purchase time.
        DateTime utcTime = DateTime.UtcNow.AddHours(9).ToUniversalTime();

        List<DesignCharacterGacha> characterGachaList = TableManager.Instance.getGachaList();
        GetGachaCharacterFreeTimeParamOutputData characterGachaFreeData = null;
        foreach (DesignCharacterGacha characterGacha in characterGachaList)
        {
            // A cooldown of zero marks a gacha with no free draw, so it is skipped.
            if (0 == characterGacha._freeSaleCoolTime)
                continue;

            characterGachaFreeData = Global.Instance.GetInventory().GetCharacterGachaFreeTime(characterGacha._index);
            // No stored free-time record means the free draw has never been used, so it is
            // available.
            if(null == characterGachaFreeData)
            {
                hasFreeDraw = true;
                break;
            }

            // _buyTime is read as milliseconds since 1970-01-01.
            var gachaFreeCalendar = new DateTime(1970, 1, 1).AddMilliseconds(characterGachaFreeData._buyTime);
            var subSpan = utcTime - gachaFreeCalendar;
            var freeSaleCoolTime = characterGacha._freeSaleCoolTime;
            // The table cooldown, in seconds, is adjusted by the union's free-gacha-time bonus.
            freeSaleCoolTime = UnionManager.CalcUnionValue(freeSaleCoolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time, 0);
            // For example, a 3600 s cooldown with a purchase 4000 s ago makes a draw available.
            // The loop stops at the first gacha found ready.
            if (freeSaleCoolTime <= subSpan.TotalSeconds)
            {
                hasFreeDraw = true;
                break;
            }
        }

        // Hidden when the list is empty or every gacha is skipped or still cooling down.
        _characterGachaFree.SetActive(hasFreeDraw);
    }

    /// <summary>
    /// Applies the same rank-based lock to the Union entry as Message applies to Industry. It also
    /// fills the lock's static text.
    /// </summary>
    private void CheckOpenMenuUnion(Transform findSubMenu)
    {
        var unionLock = findSubMenu.FindChild("Union").FindChild("Lock");
        int honorOpenIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
        DesignHonor honorOpenDesign = TableManager.Instance.GetDesignHonor(honorOpenIndex);
        DesignHonor honorDesign = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        if (honorOpenDesign == null)
        {
            unionLock.gameObject.SetActive(false);
        }
        else
        {
            var unionlockLabelUI = unionLock.FindChild("Label").GetComponent<UILabel>();
            unionlockLabelUI.text = string.Format(TableManager.String(50046), string.Format("{0} {1}", TableManager.String(honorOpenDesign._name), TableManager.String(honorOpenDesign._subName)));

            var unionlockTextUI = unionLock.FindChild("StaticLabel").GetComponent<UILabel>();
            unionlockTextUI.text = string.Format(TableManager.String(50038));

            // Shown while the player's rank index is below the union opening index.
            unionLock.gameObject.SetActive(honorDesign._index < honorOpenDesign._index);
        }

        // The Union label is shown only while its lock overlay is hidden.
        findSubMenu.FindChild("Union").FindChild("Label").gameObject.SetActive(!unionLock.gameObject.activeSelf);
    }
}
