/*
 * Shows the guild medal ranking and a separate row for the player's own guild, caching the last
 * ranking in static fields shared by every instance. InitPopup caches the widgets and calls
 * UpdateTab, which calls Request unless a request is still pending. Request either redraws from
 * the cache or sends a web request. The response goes to UpdateList(ranking), which fills the
 * cache, redraws and clears the pending flag. ResetUpdate and ResetUpdateCur both mark the cache
 * stale so the next Request fetches again, and ResetBlock clears the pending flag while showing a
 * message.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildRanking : PopupBase
{
    static public void ResetUpdate()
    {
        _isUpdate[0] = false;
    }

    static public void ResetUpdateCur()
    {
        _isUpdate[0] = false;
    }

    Transform _myRecord;
    UILabel _myRecordRank;
    UILabel _myRecordName;
    UILabel _myRecordRecord;
    UISprite _myRecordNation;
    UILabel _myRecordMember;

    UIScrollView _scrollView;
    UIGrid _grid;
    GameObject _prefab;

    private int _guildId;

    /// <summary>
    /// True while a ranking request is outstanding. UpdateTab does nothing until
    /// UpdateList(ranking) or ResetBlock clears it.
    /// </summary>
    private bool _isUpdateBlock = false;

	public void InitPopup(int guildId)
	{
        _guildId = guildId;
        
        _myRecord = transform.FindChild("MyRecord");
        _myRecordRank = _myRecord.FindChild("Ranking").GetComponent<UILabel>();
        _myRecordName = _myRecord.FindChild("Name").GetComponent<UILabel>();
        _myRecordRecord = _myRecord.FindChild("Record").GetComponent<UILabel>();
        _myRecordNation = _myRecord.FindChild("Nation").GetComponent<UISprite>();
        _myRecordMember = _myRecord.FindChild("MemberCount").GetComponent<UILabel>();

        _scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        
        _prefab = ResManager.GetObject("Prefab/Object/", "Prefab_GuildRankingList");

        UpdateTab();
    }

    public void ResetBlock()
    {
        _isUpdateBlock = false;

        InstanceMsg.Instance.AddMsg(63510, InstanceMsg.Position.Top, 1.0f);
    }

    public void UpdateTab()
    {
        if (_isUpdateBlock == true)
        {
            return;
        }

        Request();
    }

    List<GameObject> _objList = new List<GameObject>();

    /// <summary>
    /// These are static, so the loaded flag and the cached list outlive this popup and are reused
    /// the next time it opens.
    /// </summary>
    static bool[] _isUpdate = new bool[1];
    static List<GetGuildMedalRankingPramOutPutData>[] _ranking = new List<GetGuildMedalRankingPramOutPutData>[1];
        
    public void Request()
    {
        int rankingWeek = Util.getweekofyear();
        
        // Both the flag and a filled cache are required. Right after a first request the flag is
        // set but the list is still null, so that case falls through and sends another request.
        if (_isUpdate[0] == true && null != _ranking[0])
        {
            UpdateList();
            return;
        }
        // Marked loaded before the response arrives; a reopen draws from the cache once a
        // response has filled it.
        _isUpdate[0] = true;

        _isUpdateBlock = true;
        // The request carries the week number from Util.getweekofyear and this popup's guild id.
        // The search popup opens this popup with InitPopup(0).
        WWWGetGuildMedalRanking web = WebConnector.Instance.Add<WWWGetGuildMedalRanking>();
        web._inputParam._weekofyear = rankingWeek;
        web._inputParam._guildId = _guildId;
        web.Req();
    }

    public void UpdateList(List<GetGuildMedalRankingPramOutPutData> ranking)
    {
        // The cache list is created once and then refilled in place with the response's entries.
        if (null == _ranking[0])
        {
            _ranking[0] = new List<GetGuildMedalRankingPramOutPutData>();
        }
        _ranking[0].Clear();
        _ranking[0].AddRange(ranking);

        UpdateList();
        _isUpdateBlock = false;
    }

    public void UpdateList()
    {
        foreach (GameObject obj in _objList)
        {
            Object.Destroy(obj);
        }
        _objList.Clear();

        bool myRecord = false;

        DesignNation nation = null;

        // The player's guild fills the MyRecord row, and it also gets a grid row when its rank is
        // at most 100. For example, rank 150 appears only in MyRecord, while rank 5 appears in
        // both.
        foreach (GetGuildMedalRankingPramOutPutData data in _ranking[0])
        {
            if (Global.Instance._GameData._guildId == data._guildId)
            {
                _myRecordRank.text = string.Format(TableManager.String(63509), data._rank);
                _myRecordName.text = data._guildName;
                nation = TableManager.Instance.getNation(data._nationId);
                _myRecordNation.atlas = ResManager.GetAtlas(nation._folder, nation._atlas);
                _myRecordNation.spriteName = nation._image;
                _myRecordMember.text = string.Format("{0}", data._member);
                _myRecordRecord.text = string.Format("{0:N0}", data._medal);
                myRecord = true;

                if (100 < data._rank)
                {
                    continue;
                }
            }

            GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefab);
            _objList.Add(obj);

            Transform on = obj.transform.FindChild("On");
            // Each row shows its On layout and hides its Off layout.
            on.gameObject.SetActive(true);

            UILabel rank = on.FindChild("Info").FindChild("Ranking").GetComponent<UILabel>();
            rank.text = string.Format(TableManager.String(60358), data._rank);

            UILabel name = on.FindChild("Info").FindChild("Name").GetComponent<UILabel>();
            name.text = data._guildName;

            UISprite nationFlag = on.FindChild("Info").FindChild("Nation").GetComponent<UISprite>();
            nation = TableManager.Instance.getNation(data._nationId);
            nationFlag.atlas = ResManager.GetAtlas(nation._folder, nation._atlas);
            nationFlag.spriteName = nation._image;

            UILabel member = on.FindChild("Info").FindChild("MemberCount").GetComponent<UILabel>();
            member.text = string.Format("{0}", data._member);

            UILabel record = on.FindChild("Info").FindChild("Record").GetComponent<UILabel>();
            record.text = string.Format("{0:N0}", data._medal);

            

            obj.transform.FindChild("Off").gameObject.SetActive(false);
        }

        // When the player's guild has no entry, MyRecord is reset to dashes and its flag sprite is
        // cleared.
        if (false == myRecord)
        {
            _myRecordRank.text = "-";
            _myRecordName.text = "-";
            _myRecordNation.spriteName = string.Empty;
            _myRecordMember.text = "-";
            _myRecordRecord.text = "-";
        }

        _grid.Reposition();
        _scrollView.ResetPosition();
        _grid.enabled = true;
    }
    
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") == true ||
            btn.gameObject.name.Equals("Close") == true)
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
