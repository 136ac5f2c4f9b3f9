/*
 * Lets the player browse and search guilds, and opens the create, detail and ranking popups from
 * its buttons. InitPopup caches the list widgets, hooks the name field's submit and change events,
 * greys the field's label and fetches an unfiltered list. Every fetch goes through
 * RequestUpdateList, and UpdateList draws the server's answer by rebuilding the rows, naming each
 * one by guild id and toggling the empty-list notice. Message routes button presses by object
 * name, and a row press parses that name back into the guild id for the detail popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupGuildSearch : PopupBase
{
    GameObject _list;
    UIScrollView _listScrollView;
    UIGrid _listGrid;
    GameObject _listItem;
    UIInput _nameInput;
    UILabel _nameInputLabel;
    GameObject _nothing;

    List<GameObject> _itemList = new List<GameObject>();

    private string _search = string.Empty;
    /// <summary>
    /// Whole second of Time.time at the last accepted Reset press. It is -1 until the first press.
    /// </summary>
    private int prevSeconds = -1;

    /// <summary>
    /// Format strings copied from the first row's prefab text and reused for later rows, because
    /// each row's label is overwritten with the formatted result.
    /// </summary>
    private string _memberCountFormat = string.Empty;
    private string _scoreFormat = string.Empty;

	public void InitPopup()
	{
        _listScrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        _list = _listScrollView.transform.FindChild("Grid").gameObject;
        _listGrid = _list.GetComponent<UIGrid>();
        _listItem = ResManager.GetObject("Prefab/Object/", "Prefab_GuildSearchSet");

        _nameInput = transform.FindChild("Info").FindChild("NameInput").GetComponent<UIInput>();
        // Clearing before Add keeps a repeated InitPopup from registering the handlers twice.
        _nameInput.onSubmit.Clear();
        EventDelegate ed = new EventDelegate(this, "OnSubmit");
        _nameInput.onSubmit.Add(ed);
        
        _nameInput.onChange.Clear();
        ed = new EventDelegate(this, "OnChange");
        _nameInput.onChange.Add(ed);

        _nameInputLabel = _nameInput.transform.FindChild("Label").GetComponent<UILabel>();
        _nameInputLabel.color = new Color(179.0f / 255.0f, 177.0f / 255.0f, 177.0f / 255.0f);
        
        _nothing = transform.FindChild("Nothing").gameObject;

        RequestUpdateList(string.Empty);
	}

    public void RequestUpdateList(string guildName)
    {
        WWWGetGuild web = WebConnector.Instance.Add<WWWGetGuild>();
        // Both branches ask for 30 guilds per page. Only the search text differs, and empty text
        // means no filter.
        if (string.IsNullOrEmpty(guildName) == true)
        {
            web._inputParam._search = string.Empty;
            web._inputParam._countPerPage = 30;
        }
        else
        {
            web._inputParam._search = guildName;
            web._inputParam._countPerPage = 30;
        }

        web.Req();
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") == true ||
            btn.gameObject.name.Equals("Close") == true)
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Sell") == true)
        {
            PopupGuildCreate popup = PopupManager.Instance.Show<PopupGuildCreate>(PopupManager.PopupType.GuildCreate, Define.PopupAnimation.Open);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("Reset") == true)
        {
            // Reset is accepted only after the truncated time has moved on by at least one whole
            // second. For example, a press at 3.9 s stores 3. A later press at 4.1 s passes (4 - 3
            // = 1), while one at 3.95 s is ignored.
            if (prevSeconds == -1 || (int)Math.Truncate(Time.time) - prevSeconds >= 1)
            {
                prevSeconds = (int)Math.Truncate(Time.time);
            }
            else
            {
                return;
            }

            RequestUpdateList(string.Empty);
        }
        else if (btn.gameObject.name.Equals("Search") == true)
        {
            _search = _nameInput.label.text;
            // An empty field, or text equal to table string 60104, is refused with message 60402
            // and nothing is sent.
            if (string.IsNullOrEmpty(_search) == true ||
                true == _search.Equals(TableManager.String(60104)))
            {
                InstanceMsg.Instance.AddMsg(60402, InstanceMsg.Position.Center, 1.0f);
                return;
            }

            RequestUpdateList(_search);
        }
        else if (btn.transform.parent.name.Equals("Grid") == true)
        {
            int guildId = int.Parse(btn.name);

            PopupGuildDetail popup = PopupManager.Instance.Show<PopupGuildDetail>(PopupManager.PopupType.GuildDetail, Define.PopupAnimation.Open);
            popup.InitPopup(guildId);
        }
        else if (btn.gameObject.name.Equals("RankingBtn") == true)
        {
            PopupGuildRanking popup = PopupManager.Instance.Show<PopupGuildRanking>(PopupManager.PopupType.GuildRanking, Define.PopupAnimation.Open);
            popup.InitPopup(0);
        }
    }

    public void UpdateList(GetGuildParamOutput response)
    {
        foreach (GameObject obj in _itemList)
        {
            // Rows are destroyed immediately so that Reposition and the counts below see only the
            // new rows.
            UnityEngine.Object.DestroyImmediate(obj);
        }
        _itemList.Clear();

        GameObject itemData = _listItem;
        foreach (GetGuildPramOutPutData guild in response._listData)
        {
            GameObject obj = NGUITools.AddChild(_list, itemData);
            _itemList.Add(obj);

            obj.name = string.Format("{0}", guild._guildId);
            
            UISprite flag = obj.transform.FindChild("NationFlag").GetComponent<UISprite>();
            DesignNation nation = TableManager.Instance.getNation(guild._nationId);
            if (null == nation)
            {
                flag.gameObject.SetActive(false);
            }
            else
            {
                flag.gameObject.SetActive(true);

                flag.atlas = ResManager.GetAtlas(nation._folder, nation._atlas);
                flag.spriteName = nation._image;
            }

            UILabel name = obj.transform.FindChild("Name").GetComponent<UILabel>();
            // The new row's own label text serves as the format for the guild name.
            name.text = string.Format(name.text, guild._guildName);
            
            LanguageApply joinWay = obj.transform.FindChild("JoinWay").GetComponent<LanguageApply>();
            // Join way 1 selects string 60106; any other value selects 60107.
            joinWay._languageID = (1 == guild._joinWay) ? 60106 : 60107;
            joinWay.Apply();

            UILabel memberNumber = obj.transform.FindChild("MemberNumber").GetComponent<UILabel>();
            if (string.IsNullOrEmpty(_memberCountFormat) == true)
            {
                _memberCountFormat = memberNumber.text;
            }
            // The member count is the first format argument and the parsed GUILD_MAXMEMBER config
            // value is the second. That value is parsed again for every row.
            memberNumber.text = string.Format(_memberCountFormat, guild._member, int.Parse(TableManager.Instance.GetGameConfig("GUILD_MAXMEMBER")));

            UILabel score = obj.transform.FindChild("Score").GetComponent<UILabel>();
            if (string.IsNullOrEmpty(_scoreFormat) == true)
            {
                _scoreFormat = score.text;
            }
            score.text = string.Format(_scoreFormat, guild._medal);

            SceneDirector.BuildButtonMessage(obj, this, "Message");
        }
        if (1 < _itemList.Count)
        {
            _listGrid.Reposition();
        }
        _listScrollView.ResetPosition();

        // With fewer than six rows the scroll view is disabled, and with no rows the Nothing
        // object is shown.
        if (6 > _itemList.Count)
        {
            _listScrollView.enabled = false;
        }
        else
        {
            _listScrollView.enabled = true;
        }

        if (1 > _itemList.Count)
        {
            _nothing.SetActive(true);
        }
        else
        {
            _nothing.SetActive(false);
        }
    }

    public void OnSubmit()
    {
    }

    public void OnChange()
    {
        string inputMsg = _nameInput.label.text;
        if (string.IsNullOrEmpty(inputMsg) == true)
        {
            return;
        }

        // Any non-empty text turns the label from the initial grey to black. An empty field keeps
        // its current colour.
        _nameInputLabel.color = new Color(0.0f, 0.0f, 0.0f);
    }
}
