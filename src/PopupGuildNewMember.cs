/*
 * Lists pending join requests for one guild and sends accept or reject decisions to the server.
 * InitPopup stores the guild id, caches the list widgets and starts a fetch through RequestList.
 * UpdateList receives the response and rebuilds the rows, keeping _dataList in step with them so
 * that GetUserName can find a name by user id. Each row is named with the applicant's user id, and
 * Message reads that name when one of the row's buttons is pressed.
 */
using UnityEngine;
using System.Collections.Generic;


public class PopupGuildNewMember : PopupBase
{
    GameObject _list;
    UIScrollView _listScrollView;
    UIGrid _listGrid;
    GameObject _listItem;
    private int _guildId;

    List<GameObject> _itemList = new List<GameObject>();
    /// <summary>
    /// Member data in the same order as _itemList. It is cleared and refilled on every UpdateList
    /// call.
    /// </summary>
    List<GetGuildNewMemberPramOutPutData> _dataList = new List<GetGuildNewMemberPramOutPutData>();

	public void InitPopup(int guildId)
	{
        _guildId = guildId;

        _listScrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        _list = _listScrollView.transform.FindChild("Grid").gameObject;
        _listGrid = _list.GetComponent<UIGrid>();
        _listItem = ResManager.GetObject("Prefab/Object/", "Prefab_GuildNewSet");
        RequestList();
	}

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") == true)
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Close") == true)
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.transform.parent.parent.name.Equals("Grid") == true)
        {
            // The pressed button sits inside a row whose name is the applicant's user id.
            int userId = int.Parse(btn.transform.parent.name);
            WWWJoinGuildMember web = WebConnector.Instance.Add<WWWJoinGuildMember>();
            web._inputParam._guildMemberUserId = userId;
            
            // Ok sends an accept and Ban sends a reject; any other button name sets no decision.
            if (btn.gameObject.name.Equals("Ok"))
                web._inputParam._isAccept = true;
            else if (btn.gameObject.name.Equals("Ban"))
                web._inputParam._isAccept = false;
            web._reqButton = btn;
            web.Req();
        }
    }

    public void RequestList()
    {
        WWWGetGuildNewMemberList web = WebConnector.Instance.Add<WWWGetGuildNewMemberList>();
        web._inputParam._guildId = _guildId;
        web.Req();
    }

    public void UpdateList(GetGuildNewMemberListParamOutput response)
    {
        foreach (GameObject obj in _itemList)
        {
            // DestroyImmediate removes the old rows at once, so the Reposition call below lays out
            // only the new ones.
            UnityEngine.Object.DestroyImmediate(obj);
        }
        _itemList.Clear();
        _dataList.Clear();

        GameObject itemData = _listItem;
        foreach (GetGuildNewMemberPramOutPutData member in response._listData)
        {
            GameObject obj = NGUITools.AddChild(_list, itemData);
            _itemList.Add(obj);

            _dataList.Add(member);

            obj.name = string.Format("{0}", member._userId);

            UILabel name = obj.transform.FindChild("Name").GetComponent<UILabel>();
            name.text = member._userName;

            UILabel honor = obj.transform.FindChild("Honor").GetComponent<UILabel>();
            DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(member._honor);
            honor.text = string.Format("{0}", TableManager.String(designHonor._name));

            SceneDirector.BuildButtonMessage(obj, this, "Message");
        }
        if (1 < _itemList.Count)
        {
            _listGrid.Reposition();
        }
        _listScrollView.ResetPosition();

        // Fewer than six rows turns scrolling off. For example, five applicants leave the list
        // fixed, while six let it scroll.
        if (6 > _itemList.Count)
        {
            _listScrollView.enabled = false;
        }
        else
        {
            _listScrollView.enabled = true;
        }
    }

    public string GetUserName(int userId)
    {
        string userName = string.Empty;
        // Searches the last response in order and returns an empty string when the id is not in
        // it.
        foreach (GetGuildNewMemberPramOutPutData data in _dataList)
        {
            if (data._userId == userId)
            {
                userName = data._userName;
                break;
            }
        }

        return userName;
    }
}
