/*
 * Builds the list of places where a monster can be obtained, in a scrollable label. World entries
 * come from a monster-to-world table and fort entries from a fort table. Each becomes a localized
 * line sorted into one of three lists, and the lists are joined in order. World names carry
 * [url=mode,stageKey] markup, which TextLink passes to moveUrl so that tapping a name opens the
 * search popup for that world. Closing reshows the spines of the monster detail and honor
 * vestiture popups, whichever are open.
 */
using UnityEngine;

public class PopupBookMonsterDrop : PopupBase
{
    public void InitPopup(int id)
    {
        UIPanel panel = gameObject.GetComponent<UIPanel>();

        UIScrollView scroll = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        // The scroll panel is set 10 above this popup's depth so the list draws over the popup's
        // own widgets.
        scroll.panel.depth = panel.depth + 10;

        UILabel label = scroll.transform.Find("Label").GetComponent<UILabel>();
        // The collider follows the label's size, so taps anywhere on the text reach TextLink.
        label.autoResizeBoxCollider = true;

        // An existing TextLink is reused instead of adding another, and the callback is reassigned
        // on every call.
        TextLink link = label.gameObject.GetComponent<TextLink>();
        if (null == link)
        {
            link = label.gameObject.AddComponent<TextLink>();
        }
        link._callback = moveUrl;

        int worldCount = TableManager.Instance.GetWorldCount();
        System.Collections.Generic.List<string> curList = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> recentList = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> notList = new System.Collections.Generic.List<string>();
        bool isWorld = false;
		bool isAcquired = false;
        int localAcquired = 0;
        string dungeonName = string.Empty;

        var world = TableManager.Instance.GetExploreMonsterFromMonsterIdToWorldList(id);
        foreach (var pair in world)
        {
            int mode = 1;
            int stageKey = pair.Key;
            // Each entry starts from the default string id, which is switched only when the player
            // has that world in the inventory.
            localAcquired = 62501;

            DesignWorld data = TableManager.Instance.GetWorld(stageKey);
            // A stageKey of 0 is let through without a world row only for the "everywhere" line;
            // any other unknown world is skipped.
            if (data == null && (stageKey != 0 || world.Count != worldCount))
            {
                continue;
            }

            // When the world list has exactly as many entries as there are worlds, a single line
            // built from string 62598 is added, and the break below stops the loop after it.
            if (world.Count == worldCount)
            {
                dungeonName = TableManager.String(62598);
            }
            else
            {
                bool explored = false;
                // A world counts as explored only if it is in the inventory with _charIdx above 0;
                // explored worlds get the 62600 suffix.
                World exploredWorld = Global.Instance._GameData._inventory.GetWorld(pair.Key);
                if (exploredWorld != null && 0 < exploredWorld._charIdx)
                {
                    explored = true;
                }

                isWorld = true;
                // With mode 1 and stageKey 12, this produces "[u][url=1,12]Name[/url][/u] " plus
                // the suffix, and a tap hands "1,12" to moveUrl.
                dungeonName = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}", mode, stageKey, TableManager.String(data._name), explored ? TableManager.String(62600) : string.Empty);

                if (null != Global.Instance._GameData._inventory.GetWorld(stageKey))
                {
                    localAcquired = 62521; // 최근 습득 재료 세계
                    isAcquired = true;
                }
            }

            if (isAcquired)
            {
                curList.Add(string.Format(TableManager.String(localAcquired), dungeonName));
            }
            else if (isWorld)
            {
                recentList.Add(string.Format(TableManager.String(localAcquired), dungeonName));
            }
            else
            {
                notList.Add(string.Format(TableManager.String(localAcquired), dungeonName));
            }

            if (world.Count == worldCount)
            {
                break;
            }

        }

        // 포트 드랍
        var fort = TableManager.Instance.getFortFromMonsterIdToFortList(id);
        foreach (var pair in fort)
        {
            // Fort entries clear both flags right before the check, so every fort line goes to
            // notList and appears after all world lines.
            localAcquired = 62535;
            isAcquired = false;
            isWorld = false;
            dungeonName = TableManager.String(pair.Value._name);

            if (isAcquired)
            {
                curList.Add(string.Format(TableManager.String(localAcquired), dungeonName));
            }
            else if (isWorld)
            {
                recentList.Add(string.Format(TableManager.String(localAcquired), dungeonName));
            }
            else
            {
                notList.Add(string.Format(TableManager.String(localAcquired), dungeonName));
            }
        }

        // Lines are joined in the order current, recent, then not-acquired, each followed by "\n".
        string description = string.Empty;
        foreach (string _ in curList)
        {
            description = description + _ + "\n";
        }
        foreach (string _ in recentList)
        {
            description = description + _ + "\n";
        }
        foreach (string _ in notList)
        {
            description = description + _ + "\n";
        }

        label.text = description;

        scroll.ResetPosition();
        // Scrolling is turned off below 11 lines in total: 10 lines stay fixed, and 11 become
        // scrollable.
        if (11 > curList.Count + recentList.Count + notList.Count)
        {
            scroll.enabled = false;
        }
        else
        {
            scroll.enabled = true;
        }
    }

    /// <summary>
    /// Only "No" and "Close" are handled; both reshow the spines hidden beneath this popup and then
    /// close it.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupBookMonsterDetail book = PopupManager.Instance.GetPopupScript<PopupBookMonsterDetail>(PopupManager.PopupType.BookMonsterDetail);
            if (null != book)
            {
                book.ShowSpine();
            }

            PopupHonorVestitureStuffMonster popup = PopupManager.Instance.GetPopupScript<PopupHonorVestitureStuffMonster>(PopupManager.PopupType.HonorVestitureStuffMonster);
            if (null != popup)
            {
                popup.ShowSpine();
            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }

    /// <summary>
    /// Parses the "type,option" payload from a tapped link. Null or empty input is ignored.
    /// RemoveEmptyEntries drops empty pieces, so "1,,12" reads as type 1 with option 12, and pieces
    /// after the second are ignored.
    /// </summary>
    void moveUrl(string url)
    {
        if (null == url)
        {
            return;
        }
        if (url.Length < 1)
        {
            return;
        }

        string[] notice = url.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

        byte moveType = 0;
        long moveOption = 0;

        for (int i = 0; i < notice.Length; ++i)
        {
            if (i == 0)
            {
                // byte.Parse throws on text that is not a number in 0 to 255.
                moveType = byte.Parse(notice[0]);
            }
            else if (i == 1)
            {
                moveOption = long.Parse(notice[1]);               
            }
        }
 
        // Only type 1 is acted on: the option is read as a world id, and the search popup opens
        // only if that world exists.
        if (moveType == 1)
        {
            DesignWorld data = TableManager.Instance.GetWorld((int)moveOption);
            if (null != data)
            {
                PopupSearch popup = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
                // The search popup receives the table row's _index rather than the parsed number.
                popup.InitPopup(data._index);
            }
        }           
    }


}
