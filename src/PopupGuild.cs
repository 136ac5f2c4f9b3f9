/*
 * Runs the guild popup: a guild header, a boss-kill summary, and two tabs, chat and guild bosses,
 * all filled from server requests. InitPopup looks up the UI hierarchy, requests guild info and
 * then a tab. It picks the boss tab when the current scene's global menu reports bosses.
 * UpdateInformation fills the header and notice, UpdateVote sets the vote button, and
 * UpdateListChat and UpdateListBoss each rebuild one tab and make it visible. Chat is fetched step
 * by step using _lastChatIdx and merged into a cached list. Message handles button clicks by
 * object name and opens input fields, confirmations or other guild popups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupGuild : PopupBase
{
    public enum eJoinWay
    {
        none = 0,
        always,
        recognition,
    }

    /// <summary>
    /// Values are compared with the sbyte _type of chat entries, so each member's position sets its
    /// number: chat is 1, join 2, leave 3, voteStart 4, voteEnd 5, and the three agit entries 6 to
    /// 8. Reordering the members changes this mapping.
    /// </summary>
    public enum eChatType
    {
        none = 0,
        chat,
        join,
        leave,
        voteStart,
        voteEnd,
		agitFacilityBuild,
		agitFacilityDestroy,
		agitFacilityActive,

        max
    }

    private UILabel _name;
    private UILabel _memberCount;
    private string _memberCountFormat = string.Empty;
    private UILabel _medalPoint;
    private string _medalPointFormat = string.Empty;

    private GameObject _listBossKill;
    private UIScrollView _listScrollViewBossKill;
    private UIGrid _listGridBossKill;
    private GameObject _listItemBossKill;
    private List<GameObject> _itemListBossKill = new List<GameObject>();

    /// <summary>
    /// Serves both as an array index for _tabRoot and _tabButton and, cast to byte, as the tab sent
    /// by RequestTab (chat 1, boss 2). max sizes the arrays, so slot 0 stays empty.
    /// </summary>
    public enum eTab
    {
        none = 0,
        chat,
        boss,

        max
    }
    private eTab _tab;
    public enum eTabState
    {
        none = 0,
        On,
        Off,

        max
    }

    private GameObject[] _tabRoot = new GameObject[(int)eTab.max];
    /// <summary>
    /// Indexed [tab, state]. Only the On and Off columns are filled, and UpdateTabChat and
    /// UpdateTabBoss set each pair opposite to each other.
    /// </summary>
    private GameObject[,] _tabButton = new GameObject[(int)eTab.max, (int)eTabState.max];
    private GameObject _noticeButton;
    private GameObject _chatButton;
    
    private GameObject _notice;
    private UILabel _noticeLabel;
    private UIScrollView _listScrollViewChat;
    private UIGrid _listGridChat;
    private GameObject _listItemChat;
    private List<GameObject> _itemListChat = new List<GameObject>();
    /// <summary>
    /// Every chat entry received so far, newest batch first. UpdateListChat puts each new batch in
    /// front and redraws the whole list from this cache.
    /// </summary>
    private List<GetGuildTabChatPramOutPutData> _dataListChat = new List<GetGuildTabChatPramOutPutData>();
    /// <summary>
    /// Highest chat _idx drawn so far. RequestTab sends it with every tab request, and
    /// UpdateListChat resets it to 0 when called with lastChatIdx 0.
    /// </summary>
    private long _lastChatIdx;

    private UIScrollView _listScrollViewBoss;
    private GameObject _listItemBoss;
    /// <summary>
    /// Boss data behind the wrap-content list. UpdateListBossData reads entries by index, and
    /// OnGetGuildBossHistory edits their _hp in place.
    /// </summary>
    private List<GetGuildTabBossPramOutPutData> _itemListBoss = new List<GetGuildTabBossPramOutPutData>();

    private int _guildId;
    private PopupGuildDetail.ePosition _position;
    private GetGuildPramOutPutData _guildInfo;
    private UILabel _accumMedal;
    private string _accumMedalFormat = string.Empty;

    public GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();
    /// <summary>
    /// Set by UpdateVote. It decides whether the Vote button refetches guild info or opens the vote
    /// popup.
    /// </summary>
    private bool _isVote;

    /// <summary>
    /// Stored when the notice input opens, so OnSubmitNotice can attach it to the change request.
    /// </summary>
    private UIButton _noticeBtn;

    public void InitPopup(int guildId)
    {
        PopupGuildRanking.ResetUpdateCur();
        _guildId = guildId;

        // Every FindChild chain here depends on the prefab hierarchy. If a child is renamed, the
        // chain returns null and the next call throws.
        Transform form = transform.FindChild("GuildInfo");
        _name = form.FindChild("GuildName").FindChild("Label").GetComponent<UILabel>();
        _memberCount = form.FindChild("MemberCount").FindChild("Label").GetComponent<UILabel>();
        // The label's design-time text is kept as a string.Format template, and the label stays
        // blank until data arrives. UpdateInformation and UpdateListBossKill format into these
        // templates.
        _memberCountFormat = _memberCount.text;
        _memberCount.text = string.Empty;
        _medalPoint = form.FindChild("MedalPoint").FindChild("Label").GetComponent<UILabel>();
        _medalPointFormat = _medalPoint.text;
        _medalPoint.text = string.Empty;
        _listScrollViewBossKill = form.FindChild("ScrollView").GetComponent<UIScrollView>();
        _listBossKill = _listScrollViewBossKill.transform.FindChild("Grid").gameObject;
        _listGridBossKill = _listBossKill.GetComponent<UIGrid>();
        _listItemBossKill = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

        _tabRoot[(int)eTab.chat] = transform.FindChild("Chatting").gameObject;
        _tabRoot[(int)eTab.boss] = transform.FindChild("Boss").gameObject;
        _tabButton[(int)eTab.chat, (int)eTabState.On] = transform.FindChild("Buttons").FindChild("ChattingBoss").FindChild("Chatting").FindChild("On").gameObject;
        _tabButton[(int)eTab.chat, (int)eTabState.Off] = transform.FindChild("Buttons").FindChild("ChattingBoss").FindChild("Chatting").FindChild("Off").gameObject;
        _tabButton[(int)eTab.boss, (int)eTabState.On] = transform.FindChild("Buttons").FindChild("ChattingBoss").FindChild("Boss").FindChild("On").gameObject;
        _tabButton[(int)eTab.boss, (int)eTabState.Off] = transform.FindChild("Buttons").FindChild("ChattingBoss").FindChild("Boss").FindChild("Off").gameObject;
        _noticeButton = transform.FindChild("Buttons").FindChild("NoticeBtn").gameObject;
        _chatButton = transform.FindChild("Buttons").FindChild("ChatBtn").gameObject;

        _notice = _tabRoot[(int)eTab.chat].transform.FindChild("Notice").gameObject;
        _noticeLabel = _notice.transform.FindChild("Label").GetComponent<UILabel>();
        _listScrollViewChat = _tabRoot[(int)eTab.chat].transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        _listGridChat = _listScrollViewChat.transform.FindChild("Grid").GetComponent<UIGrid>();
        _listItemChat = ResManager.GetObject("Prefab/Object/", "Prefab_GuildChatItem");
        _listScrollViewBoss = _tabRoot[(int)eTab.boss].transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        _listItemBoss = ResManager.GetObject("Prefab/Object/", "Prefab_GulidMonster");

        _accumMedal = transform.FindChild("Medal").FindChild("Count").GetComponent<UILabel>();
        _accumMedalFormat = _accumMedal.text;

        // Guild info is requested before the tab request below, and both go out through
        // WebConnector.
        RequestInformation();

        // If the current scene is neither WorldScene nor OtherWorldScene, bossCount stays 0 and
        // the chat tab is requested.
        short bossCount = 0;

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null)
        {
            bossCount = worldScene._globalMenu._bossCount;
        }
        OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
        if (otherWorldScene != null)
        {
            bossCount = otherWorldScene._globalMenu._bossCount;
        }

        // UpdateTab only sends a request. The visible tab changes later, when UpdateListChat or
        // UpdateListBoss calls UpdateTabChat or UpdateTabBoss.
        if(bossCount > 0)
            UpdateTab(eTab.boss);
        else
            UpdateTab(eTab.chat);
    }

    /// <summary>
    /// isOpenVote is passed on unchanged; the Vote button passes true when the player has already
    /// voted.
    /// </summary>
    public void RequestInformation(bool isOpenVote = false)
    {
        WWWGetGuildInfo wwwGetGuildInfo = WebConnector.Instance.Add<WWWGetGuildInfo>();
        wwwGetGuildInfo._inputParam._guildId = _guildId;
        wwwGetGuildInfo._inputParam._isOpenVote = isOpenVote;
        wwwGetGuildInfo.Req();
    }

    public void UpdateInformation(GetGuildPramOutPutData data, PopupGuildDetail.ePosition position)
    {
        _position = position;
        _guildInfo = data;
        _name.text = _guildInfo._guildName;
        // Formats the member count against the GUILD_MAXMEMBER config value. For example, a
        // template "{0}/{1}" with 12 members and a max of 30 gives 12/30. Int32.Parse throws if
        // the config value is not an integer.
        _memberCount.text = string.Format(_memberCountFormat, _guildInfo._member, Int32.Parse(TableManager.Instance.GetGameConfig("GUILD_MAXMEMBER")));

        // Only the guild owner sees the notice's Close button, which Message sends to the delete
        // confirmation.
        if (_position == PopupGuildDetail.ePosition.owner)
        {
            _notice.transform.FindChild("Close").gameObject.SetActive(true);
        }
        else
        {
            _notice.transform.FindChild("Close").gameObject.SetActive(false);
        }
        _noticeLabel.text = _guildInfo._notice;
        // A null or empty notice hides the whole notice panel.
        if (string.IsNullOrEmpty(_guildInfo._notice))
        {
            _notice.SetActive(false);
        }
        else
        {
            _notice.SetActive(true);
        }

        _accumMedal.text = string.Format(_accumMedalFormat, _guildInfo._accumMedal);
    }

    public void UpdateRank(int rank)
    {

    }

    /// <summary>
    /// Destroys the previous cards, then counts kills per monster id and sums the medals. For kills
    /// of monsters 7, 7 and 9 worth 10, 10 and 20 medals, it draws two cards, 7 with count 2 and 9
    /// with count 1, and shows 40 medals.
    /// </summary>
    public void UpdateListBossKill(List<GetGuildBossKillPramOutPutData> dataList)
    {
        foreach (GameObject child in _itemListBossKill)
        {
            GameObject.DestroyImmediate(child);
        }
        _itemListBossKill.Clear();

        Dictionary<int, int> tableMonsterIndexs = new Dictionary<int, int>();
        int medalPoint = 0;
        foreach (GetGuildBossKillPramOutPutData data in dataList)
        {
            int count = 1;
            // The count is raised by removing and re-adding the key, because Dictionary.Add throws
            // on a key that already exists.
            if (tableMonsterIndexs.ContainsKey(data._monsterId))
            {
                tableMonsterIndexs.TryGetValue(data._monsterId, out count);
                tableMonsterIndexs.Remove(data._monsterId);
                count++;
            }
            tableMonsterIndexs.Add(data._monsterId, count);

            medalPoint += data._medal;
        }
        _medalPoint.text = string.Format(_medalPointFormat, medalPoint);

        GameObject srcObject = _listItemBossKill;
        foreach (var pair in tableMonsterIndexs)
        {
            GameObject obj = NGUITools.AddChild((_listBossKill), srcObject);
            _itemListBossKill.Add(obj);
            obj.name = string.Format("{0}", pair.Key);
            MonsterCard card = obj.GetComponent<MonsterCard>();
            Monster monster = new Monster();
            monster._designId = pair.Key;
            monster._count = pair.Value;
            monster._isCondition = true;
            card.setCard(monster, BaseCard.CardType.Monster_BossKill);
        }

        // The grid is repositioned only for two or more cards, and scrolling is turned off for
        // fewer than 7 distinct monsters.
        if (tableMonsterIndexs.Count > 1)
            _listGridBossKill.Reposition();
        _listScrollViewBossKill.ResetPosition();
        if (tableMonsterIndexs.Count < 7)
            _listScrollViewBossKill.enabled = false;
        else
            _listScrollViewBossKill.enabled = true;
    }

    /// <summary>
    /// Merges chatList into the cache, then redraws the whole chat list from it. lastChatIdx 0
    /// means start over: the cache and _lastChatIdx are cleared first.
    /// </summary>
    public void UpdateListChat(List<GetGuildTabChatPramOutPutData> chatList, long lastChatIdx)
    {
        // Switches the visible tab to chat before drawing.
        UpdateTabChat();

        foreach (GameObject child in _itemListChat)
        {
            GameObject.DestroyImmediate(child);
        }
        _itemListChat.Clear();

        if (lastChatIdx == 0)
        {
            _dataListChat.Clear();
            _lastChatIdx = 0;
        }

        // The new batch goes before the cached entries. For a cache [A, B] and a batch [C], the
        // list becomes [C, A, B].
        List<GetGuildTabChatPramOutPutData> listData = new List<GetGuildTabChatPramOutPutData>();
        listData.AddRange(chatList);
        listData.AddRange(_dataListChat);
        _dataListChat.Clear();
        _dataListChat.AddRange(listData);

        // Layout is manual: each item's y is the running size after adding half its height, plus a
        // vote offset for user chat rows.
        float position = 0;
        float size = position;
        float space = 10;
        float heightChat = 126;
        float heightMy = 126;
        float heightNotice = 34;
        float heightVote = 25;
        float heightVoteLine = 0;

        GameObject srcObject = _listItemChat;
        foreach (GetGuildTabChatPramOutPutData data in _dataListChat)
        {
            GameObject obj = NGUITools.AddChild((_listGridChat).gameObject, srcObject);
            _itemListChat.Add(obj);

            // Keeps the largest _idx seen, whatever the list order.
            if (data._idx > _lastChatIdx)
                _lastChatIdx = data._idx;

            obj.name = string.Format("{0}", data._idx);
            
            float voteheight = 0;
            float height = 0;
            Transform root = null;
            UILabel label = null;
            if (data._type == (sbyte)eChatType.chat)
            {
                // Your own messages use the My layout and everyone else's use the Other layout.
                // Both are 126 high with a 25 vote offset.
                if (data._userId != Global.Instance._GameData._userId)
                {
                    root = obj.transform.FindChild("Other");
                    height = heightChat;
                    voteheight = heightVote;
                }
                else
                {
                    root = obj.transform.FindChild("My");
                    height = heightMy;
                    voteheight = heightVote;
                }

                UILabel name = root.FindChild("Name").GetComponent<UILabel>();
                name.text = data._userName;

                label = root.FindChild("Chatting").GetComponent<UILabel>();
                label.text = data._chat;

                UILabel time = root.FindChild("Time").GetComponent<UILabel>();

                // The current time is UTC shifted by nine hours and compared with _addTime by year
                // and day of year, so the day boundary follows that shifted clock. Today,
                // yesterday and older each use a different format string filled with hour and
                // minute.
                DateTime today = DateTime.UtcNow.AddHours(9);
                DateTime yesterday = today.AddDays(-1);
                if (data._addTime.Year == today.Year && data._addTime.DayOfYear == today.DayOfYear)
                {
                    time.text = string.Format(TableManager.String(60217), data._addTime.Hour, data._addTime.Minute);
                }
                else if (data._addTime.Year == yesterday.Year && data._addTime.DayOfYear == yesterday.DayOfYear)
                {
                    time.text = string.Format(TableManager.String(60218), data._addTime.Hour, data._addTime.Minute);
                }
                else
                {
                    time.text = string.Format(TableManager.String(60219), data._addTime.Hour, data._addTime.Minute);
                }
            }
			else if (data._type == (sbyte)eChatType.join || data._type == (sbyte)eChatType.leave)
            {
                // Join and leave entries use the one-line Notice layout, 34 high, with the user
                // name placed in the message.
                root = obj.transform.FindChild("Notice");
                height = heightNotice;

                label = root.FindChild("Label").GetComponent<UILabel>();
                if (data._type == (sbyte)eChatType.join)
                {
                    label.text = string.Format(TableManager.String(60417), data._userName);
                }
                else if (data._type == (sbyte)eChatType.leave)
                {
                    label.text = string.Format(TableManager.String(60418), data._userName);
                }
            }
            else
            {
				// Every other type, including voteStart, voteEnd and the agit facility types, uses
				// the Vote layout at notice height. Only voteStart and voteEnd set the label text.
				root = obj.transform.FindChild("Vote");
				height = heightNotice;

                label = root.FindChild("Label").GetComponent<UILabel>();
                if (data._type == (sbyte)eChatType.voteStart)
                {
                    label.text = string.Format(TableManager.String(60554));
                }
                else if (data._type == (sbyte)eChatType.voteEnd)
                {
                    label.text = string.Format(TableManager.String(60561));
                }
            }
            // The chosen layout child is enabled only here; the other layouts keep their prefab
            // active state.
            root.gameObject.SetActive(true);

            // Worked trace: a first chat row (126) brings size to 63, places y at 63 + 25 = 88,
            // then brings size to 136. A notice row after it brings size to 153, places y at 153,
            // then brings size to 180.
            size += height / 2;
            if (1 >= heightVoteLine)
                heightVoteLine = height / 2;

            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, size + voteheight, obj.transform.localPosition.z);

            size += height / 2;
            size += space;
        }

        _listScrollViewChat.ResetPosition();
        // The trailing space is left out of the total, and scrolling stays off while content is
        // shorter than 560. The two rows above give 170, so they stay fixed.
        if ((560) > (size - space))
            _listScrollViewChat.enabled = false;
        else
            _listScrollViewChat.enabled = true;
    }

    /// <summary>
    /// Stores the vote state even when the button ends up hidden, because OnUpdateVote and the Vote
    /// button read _voteData and _isVote later.
    /// </summary>
    public void UpdateVote(GetGuildVotePramOutPutData voteData, bool isVote)
    {
        _voteData = voteData;
        _isVote = isVote;

        GameObject voteButton = transform.FindChild("Buttons").FindChild("Vote").gameObject;
        // The owner never sees the Vote button. Nobody sees it when there is no vote, meaning the
        // guild id or type is 0.
        if (_position == PopupGuildDetail.ePosition.owner)
        {
            voteButton.SetActive(false);
            return;
        }

        if (_voteData._guildId == 0 || _voteData._type == 0)
        {
            voteButton.SetActive(false);
            return;
        }

        voteButton.SetActive(true);
        UILabel label = voteButton.transform.FindChild("Label").GetComponent<UILabel>();
        // Players who have voted, or who proposed the vote, see the agree count against its limit;
        // everyone else sees a prompt string.
        if (_isVote == true ||
            _voteData._proposerUserId == Global.Instance._GameData._userId)
        {
            label.text = string.Format(TableManager.String(60556), _voteData._agreeCount, _voteData._agreeLimit);
        }
        else
        {
            label.text = TableManager.String(60555);
        }
    }

    /// <summary>
    /// Buttons are told apart by GameObject name, so renaming a prefab button breaks its branch.
    /// </summary>
    public override void Message(UIButton btn)
    {
        // Checked first: the notice's own Close button has Notice as its parent, so it opens the
        // delete confirmation instead of reaching the Close branch that shuts the popup.
        if (btn.transform.parent.name.Equals("Notice"))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(60407), OnNoticeDelete);
        }
        else if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("DetailBtn"))
        {
            // Detail needs guild info loaded by UpdateInformation; before that, the click does
            // nothing.
            if (_guildInfo != null)
            {
                PopupGuildDetail popup = PopupManager.Instance.Show<PopupGuildDetail>(PopupManager.PopupType.GuildDetail);
                popup.InitPopup(_guildId);
            }
        }
        else if (btn.gameObject.name.Equals("Chatting"))
        {
            UpdateTab(eTab.chat);
        }
        else if (btn.gameObject.name.Equals("Boss"))
        {
            UpdateTab(eTab.boss);
        }
        else if (btn.gameObject.name.Equals("ChatBtn"))
        {
            // EventDelegate binds the submit handler by method name, so OnSubmitChat and
            // OnSubmitNotice must keep their names. The shared input field is reset and limited to
            // 80 characters each time.
            EventDelegate action = new EventDelegate(this, "OnSubmitChat");
            InstanceInput.Instance.Reset();
            InstanceInput.Instance.GetInput().characterLimit = 80;
            InstanceInput.Instance.SetOnSubmit(action);
            InstanceInput.Instance.Select();
        }
        else if (btn.gameObject.name.Equals("NoticeBtn"))
        {
            _noticeBtn = btn;

            EventDelegate action = new EventDelegate(this, "OnSubmitNotice");
            InstanceInput.Instance.Reset();
            InstanceInput.Instance.GetInput().characterLimit = 80;
            InstanceInput.Instance.SetOnSubmit(action);
            InstanceInput.Instance.Select();
        }
        else if (btn.gameObject.name.Equals("RankingBtn"))
        {
            PopupGuildRanking popup = PopupManager.Instance.Show<PopupGuildRanking>(PopupManager.PopupType.GuildRanking);
            popup.InitPopup(_guildId);
        }
        else if (btn.gameObject.name.Equals("Vote"))
        {
            // A player who has already voted triggers a fresh guild info request with isOpenVote
            // true instead of opening the vote popup directly.
            if (_isVote == true)
            {
                RequestInformation(true);
            }
            else
            {
                PopupGuildVote popup = PopupManager.Instance.Show<PopupGuildVote>(PopupManager.PopupType.GuildVote);
                popup.InitPopup(_voteData, _isVote);
            }
        }
    }

    /// <summary>
    /// Uses the same no-vote test as UpdateVote. Without an active vote it shows message 53661
    /// instead of the popup.
    /// </summary>
    public void OnUpdateVote()
    {
        if(_voteData._guildId == 0 ||
           _voteData._type == 0)
        {
            InstanceMsg.Instance.AddMsg(53661);
            return;
        }

        PopupGuildVote popup = PopupManager.Instance.Show<PopupGuildVote>(PopupManager.PopupType.GuildVote);
        popup.InitPopup(_voteData, _isVote);
    }
    #region Boss

    /// <summary>
    /// Finds the boss by _idx. A lower server HP replaces the cached one and refreshes the visible
    /// rows without resetting scroll position, then the record popup opens. If no boss matches,
    /// nothing happens.
    /// </summary>
    public void OnGetGuildBossHistory(GetGuildBossHistoryParamOutput recv)
    {
        foreach (var boss in _itemListBoss)
        {
            if(recv._bossIdx == boss._idx)
            {
                if(boss._hp > (int)recv._hp)
                {
                    boss._hp = (int)recv._hp;
                    initListBoss(false);
                }

                PopupGuildBossRecord popup = PopupManager.Instance.Show<PopupGuildBossRecord>(PopupManager.PopupType.GuildBossRecord);
                popup.InitPopup(recv);
                break;
            }
        }
    }

    /// <summary>
    /// Monster ids 501 to 600 inclusive choose the Klaudteron battle type and every other id
    /// chooses Ashwood, so 550 gives Klaudteron and 601 Ashwood. The loop stops at the first
    /// matching boss even when its monster design is missing.
    /// </summary>
    public void OnBattle(long bossIdx)
    {
        foreach(var boss in _itemListBoss)
        {
            if(bossIdx == boss._idx)
            {
                DesignMonster designMonster = TableManager.Instance.GetMonster(boss._monsterId);
                if(designMonster != null)
                {
                    PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle);
                    List<int> monsterdIds = new List<int>();
                    monsterdIds.Add(designMonster._index);
                    Battle.BattleType battleType;
                    if (boss._monsterId >= 501 && boss._monsterId <= 600)
                        battleType = Battle.BattleType.Battle_BossMonster_Klaudteron;
                    else
                        battleType = Battle.BattleType.Battle_BossMonster_Ashwood;
                        
                    popup.InitPopup(0, monsterdIds, battleType, 0,
                                    boss._idx, boss._monsterId, boss._myHelpCount,boss._userId);
                                    
                }
                break;
            }
        }
        
    }

    #endregion

    #region Chat
    /// <summary>
    /// Input is cut to 80 characters before the empty check, and an empty string sends no request.
    /// </summary>
    public void OnSubmitChat()
    {
        string chat = InstanceInput.Instance.GetString();
        if (80 < chat.Length)
            chat = chat.Substring(0, 80);

        if (string.IsNullOrEmpty(chat))
            return;
        
        WWWAddGuildChat wwwAddGuildChat = WebConnector.Instance.Add<WWWAddGuildChat>();
        wwwAddGuildChat._inputParam._chat = chat;
        wwwAddGuildChat.Req();
    }


    /// <summary>
    /// Whole-second Time.time of the last accepted UpdateTab call; -1 means no call has been
    /// accepted yet.
    /// </summary>
    private int prevSeconds = -1;

    /// <summary>
    /// Goes through UpdateTab, so it is dropped when another tab request was accepted in the same
    /// whole second.
    /// </summary>
    public void AddChat()
    {
        UpdateTab(eTab.chat);
    }

    /// <summary>
    /// Needs _guildInfo from UpdateInformation. A null current notice counts as empty, so an
    /// unchanged submit sends nothing. Otherwise _guildInfo itself is edited and sent whole, so the
    /// local copy changes before the server replies.
    /// </summary>
    public void OnSubmitNotice()
    {
        string notice = InstanceInput.Instance.GetString();
        if (80 < notice.Length)
            notice = notice.Substring(0, 80);

        if ((_guildInfo._notice ?? string.Empty).Equals(notice))
            return;

        _guildInfo._notice = notice;
        WWWChangeGuild wwwGetGuild = WebConnector.Instance.Add<WWWChangeGuild>();
        wwwGetGuild._inputParam._data = _guildInfo;
        wwwGetGuild._reqButton = _noticeBtn;
        wwwGetGuild.Req();
    }

    /// <summary>
    /// Yes hides the notice and, if there was text, sends the guild data with an empty notice.
    /// Either button closes the message box.
    /// </summary>
    public void OnNoticeDelete(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            _notice.SetActive(false);
            if (!string.IsNullOrEmpty(_guildInfo._notice))
            {
                _guildInfo._notice = string.Empty;
                WWWChangeGuild wwwGetGuild = WebConnector.Instance.Add<WWWChangeGuild>();
                wwwGetGuild._inputParam._data = _guildInfo;
                wwwGetGuild.Req();
            }
        }

        MsgBox.Instance.Close(popupObj);
    }
    #endregion

    #region Tab

    /// <summary>
    /// Re-requests the tab that was last made visible; _tab is none until a tab has been shown.
    /// </summary>
    public void UpdateTab()
    {
        UpdateTab(_tab);
    }

    public void UpdateTab(eTab tab)
    {
        // Throttles by whole seconds. With prevSeconds 10 from a call at 10.9, a call at 11.1
        // passes (11 - 10 = 1) but one at 10.95 is dropped. Two calls can therefore pass well
        // under a second apart if they fall on either side of a second boundary.
        if (prevSeconds == -1 || 1 <= (int)Math.Truncate(Time.time) - prevSeconds)
            prevSeconds = (int)Math.Truncate(Time.time);
        else
            return;

        RequestTab(tab);
    }
    
    public void RequestTab(eTab tab)
    {
        WWWGetGuildTabList wwwGetGuildTabList = WebConnector.Instance.Add<WWWGetGuildTabList>();
        wwwGetGuildTabList._inputParam._guildId = _guildId;
        // eTab is sent as a byte, so chat is 1 and boss 2; _lastChatIdx is sent for either tab.
        wwwGetGuildTabList._inputParam._tab = (byte)tab;
        wwwGetGuildTabList._inputParam._lastChatIdx = _lastChatIdx;
        wwwGetGuildTabList.Req();
    }

    /// <summary>
    /// Shows the chat root and its On button and hides the boss ones. The notice button appears
    /// only for the owner, and the chat button is shown.
    /// </summary>
    public void UpdateTabChat()
    {
        _tabRoot[(int)eTab.boss].SetActive(false);
        _tabButton[(int)eTab.boss, (int)eTabState.On].SetActive(false);
        _tabButton[(int)eTab.boss, (int)eTabState.Off].SetActive(true);
        _tabButton[(int)eTab.chat, (int)eTabState.On].SetActive(true);
        _tabButton[(int)eTab.chat, (int)eTabState.Off].SetActive(false);
        _tabRoot[(int)eTab.chat].SetActive(true);

        _tab = eTab.chat;

        if (_tab == eTab.chat && _position == PopupGuildDetail.ePosition.owner)
            _noticeButton.gameObject.SetActive(true);
        else
            _noticeButton.gameObject.SetActive(false);

        if (_tab == eTab.chat)
            _chatButton.gameObject.SetActive(true);
        else
            _chatButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Mirror of UpdateTabChat. With _tab set to boss, the notice and chat buttons both end up
    /// hidden.
    /// </summary>
    public void UpdateTabBoss()
    {
        _tabRoot[(int)eTab.chat].SetActive(false);
        _tabButton[(int)eTab.chat, (int)eTabState.On].SetActive(false);
        _tabButton[(int)eTab.chat, (int)eTabState.Off].SetActive(true);
        _tabButton[(int)eTab.boss, (int)eTabState.On].SetActive(true);
        _tabButton[(int)eTab.boss, (int)eTabState.Off].SetActive(false);
        _tabRoot[(int)eTab.boss].SetActive(true);

        _tab = eTab.boss;

        if (_tab == eTab.chat && _position == PopupGuildDetail.ePosition.owner)
            _noticeButton.gameObject.SetActive(true);
        else
            _noticeButton.gameObject.SetActive(false);

        if (_tab == eTab.chat)
            _chatButton.gameObject.SetActive(true);
        else
            _chatButton.gameObject.SetActive(false);
    }
    #endregion

    #region Boss
    
    /// <summary>
    /// Replaces the boss data and rebuilds the wrap content from scratch, which resets the list to
    /// its start.
    /// </summary>
    public void UpdateListBoss(List<GetGuildTabBossPramOutPutData> bossList)
    {
        UpdateTabBoss();

        _itemListBoss.Clear();
        foreach (GetGuildTabBossPramOutPutData data in bossList)
        {
            _itemListBoss.Add(data);
        }

        Util.SetupWrapContentItem(_listScrollViewBoss, _listItemBoss, _itemListBoss.Count, UpdateListBossData);
    }

    /// <summary>
    /// Does nothing when there are no bosses. initPos true rebuilds and resets position; false only
    /// refreshes the existing rows for the current count.
    /// </summary>
    public void initListBoss(bool initPos)
    {
        if (_itemListBoss.Count == 0)
            return;

        if(initPos)
            Util.SetupWrapContentItem(_listScrollViewBoss, _listItemBoss, _itemListBoss.Count, UpdateListBossData);
        else
            Util.UpdateWrapContentItem(_listScrollViewBoss, _itemListBoss.Count, UpdateListBossData);
    }

    /// <summary>
    /// Wrap-content callback. realIndex can be negative, so its absolute value indexes
    /// _itemListBoss. Rows past the data are hidden, and reused rows are re-enabled.
    /// </summary>
    private void UpdateListBossData(GameObject obj, int wrapIndex, int realIndex)
    {
        int index = Mathf.Abs(realIndex);
        if (0 > index || _itemListBoss.Count <= index)
        {
            obj.SetActive(false);
            return;
        }
        else if (!obj.activeSelf)
            obj.SetActive(true);

        GetGuildTabBossPramOutPutData boss = _itemListBoss[index];

        obj.name = index.ToString();
        GuildMonster guildBoss = obj.GetComponent<GuildMonster>();
        guildBoss.InitData(boss);
    }
    #endregion
}
