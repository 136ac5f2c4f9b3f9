/*
 * Shows the state of a guild vote between the owner and a proposer and sends yes or no votes.
 * InitPopup chooses the BeforeButton or AfterButton set depending on whether the player has voted.
 * It then writes a message with the two names, the time left, the vote count and the agree count.
 * Message either closes the popup or sends a WWWGuildVote with type 1 and the chosen answer.
 */
using System;
using UnityEngine;

public class PopupGuildVote : PopupBase
{
    private bool _isVote;
    private GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();

    public void InitPopup(GetGuildVotePramOutPutData voteData, bool isVote)
    {
        _voteData = voteData;
        _isVote = isVote;

        if (_isVote == true)
        {
            transform.FindChild("Background").FindChild("BeforeButton").gameObject.SetActive(false);
            transform.FindChild("Background").FindChild("AfterButton").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("Background").FindChild("BeforeButton").gameObject.SetActive(true);
            transform.FindChild("Background").FindChild("AfterButton").gameObject.SetActive(false);
        }

        UILabel msg = transform.FindChild("Msg").GetComponent<UILabel>();

        int voteTime = int.Parse(TableManager.GameConfig("GUILD_VOTETIME"));

        // The current time is UtcNow shifted by nine hours, and the deadline is _proposerTime plus
        // GUILD_VOTETIME seconds. Both must use the same offset for leftTime to hold.
        DateTime localTime = DateTime.UtcNow.AddHours(9);
        TimeSpan leftTime = _voteData._proposerTime.AddSeconds(voteTime) - localTime;
        string leftTimeStr = string.Empty;

        // Shows whole hours from 60 minutes up, whole minutes from 60 seconds up, and otherwise 1
        // minute. For example, 150 minutes left shows 2, 45 minutes shows 45, and 30 seconds or a
        // passed deadline shows 1.
        if (60.0f <= leftTime.TotalMinutes)
        {
            leftTimeStr = string.Format(TableManager.String(62007), (int)leftTime.TotalHours);
        }
        else if (60.0f <= leftTime.TotalSeconds)
        {
            leftTimeStr = string.Format(TableManager.String(62008), (int)leftTime.TotalMinutes);
        }
        else
        {
            leftTimeStr = string.Format(TableManager.String(62008), 1);
        }

        string message = string.Empty;
        message += string.Format(TableManager.String(60557), _voteData._ownerUserName, _voteData._proposerUserName);
        message += "\n";
        message += string.Format(TableManager.String(60558));
        message += " ";
        message += string.Format(leftTimeStr);
        message += " ";
        message += string.Format(TableManager.String(60559), _voteData._voteCount, _voteData._memberCount);
        message += "\n";
        message += string.Format(TableManager.String(60560), _voteData._agreeCount, _voteData._agreeLimit);

        msg.text = message;
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("OK")== true ||
            btn.gameObject.name.Equals("Close") == true)
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Yes") == true)
        {
            WWWGuildVote web = WebConnector.Instance.Add<WWWGuildVote>();
            web._inputParam._type = 1;
            web._inputParam._isAgree = true;
            web._reqButton = btn;
            web.Req();
        }

        if (btn.gameObject.name.Equals("No") == true)
        {
            WWWGuildVote web = WebConnector.Instance.Add<WWWGuildVote>();
            web._inputParam._type = 1;
            web._inputParam._isAgree = false;
            web._reqButton = btn;
            web.Req();
        }
    }
}
