/*
 * Fills one friend entry in a list and handles its buttons. Awake caches the photo, name and three
 * state forms. InitData starts the photo download and shows either a loading form, a no-game-data
 * form, or the friend's name, honor, last logout and ranking. InitData must run before Message,
 * which reads _data. Reset clears the photo and renames the object Empty.
 */
using UnityEngine;
using System;

public class CompFriend : MonoBehaviour
{
    FacebookManager.Friend _data;

    UITexture _photoTex;
    UILabel _facebookName;

    Transform _friendDataForm;
    Transform _loadingForm;
    Transform _noGameDataForm;

    void Awake()
    {
        // Child paths are fixed; the results are used at once without a null check.
        _photoTex = transform.Find("PhotoPosition").FindChild("Photo").GetComponent<UITexture>();
        _facebookName = transform.FindChild("Name").GetComponent<UILabel>();

        _friendDataForm = transform.Find("FriendsData");
        _loadingForm = transform.Find("Loading");
        _noGameDataForm = transform.Find("NoGameData");
        
        // Hooks this object's buttons to the Message method by name.
        SceneDirector.BuildButtonMessage(gameObject, this, "Message");
    }

    public void Reset()
    {
        _photoTex.mainTexture = null;

        gameObject.name = "Empty";
    }

    public void InitData(FacebookManager.Friend data)
    {
        _data = data;

        // The image URL is decrypted only when it is handed to the downloader; an empty value
        // leaves the photo unset.
        if (0 < _data._imageUrl.Length)
        {
            DownLoadTexture.Instance.Add(Crypto.AES.Decrypt(_data._imageUrl), _photoTex);
        }

        _facebookName.text = _data._nickname;
        // After server data has loaded, a _userID of -1 means the friend has no game data. Until
        // loading finishes, both forms stay hidden and only the loading form shows.
        if (_data._isLoadServerData)
        {
            _friendDataForm.gameObject.SetActive(_data._userID != -1);
            _noGameDataForm.gameObject.SetActive(_data._userID == -1);
        }
        else
        {
            _friendDataForm.gameObject.SetActive(false);
            _noGameDataForm.gameObject.SetActive(false);
        }

        _loadingForm.gameObject.SetActive(!_data._isLoadServerData);

        if (_data._isLoadServerData && _data._userID != -1)
        {
            UILabel lab = null;
            lab = _friendDataForm.FindChild("Name2").GetComponent<UILabel>();
            lab.text = _data._userName;

            lab = _friendDataForm.FindChild("Honor").GetComponent<UILabel>();
            // The honor title is looked up from the point value; with no matching row, the label
            // is cleared.
            DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(_data._honorPoint);
            if (designHonor != null)
            {
                lab.text = string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
            }
            else
            {
                lab.text = string.Empty;
            }

            lab = _friendDataForm.FindChild("LogoutTime").GetComponent<UILabel>();
            // Elapsed time is measured against UTC plus nine hours, so _lastLogoutTime must be
            // held in that same offset.
            TimeSpan timeSpan = DateTime.UtcNow.AddHours(9) - _data._lastLogoutTime;
            long minute = (long)timeSpan.TotalMinutes;

            // Buckets are: up to 60 minutes; up to a day, shown in whole hours (150 minutes gives
            // 2); up to eight days, shown in whole days (3000 minutes gives 2); and anything
            // longer.
            if (minute <= 60)
                lab.text = TableManager.String(63102);
            else if (minute <= 1440)
                lab.text = string.Format(TableManager.String(63100), (int)(minute / 60));
            else if (minute <= 1440 * 8)
                lab.text = string.Format(TableManager.String(63101), (int)(minute / 60 / 24));
            else
                lab.text = TableManager.String(63103);

            lab = _friendDataForm.FindChild("Ranking").GetComponent<UILabel>();
            lab.text = string.Format(TableManager.String(63104), _data._ranking);
        }
    }

    #region ButtonMessage
    public void Message(UIButton btn)
    {
        // Both actions are refused in the editor and on non-mobile platforms, with a one-second
        // centered message.
        if (Application.isEditor == true || Application.isMobilePlatform == false)
        {
            InstanceMsg.Instance.AddMsg("unsupported platform", InstanceMsg.Position.Center, 1f);
            return;
        }

        if (btn.gameObject.name.Equals("VS"))
        {
            // Both buttons wait for server data. VS opens a friend PvP search against _userID, and
            // GoMap requests that user's world map.
            if (_data._isLoadServerData)
            {
                PopupPvpSearching popup = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true);
                popup.InitPopup(PopupPvpReady.eMatchType.friend, PvpMatchingInput.eConsumeType.none, 0, _data._userID);
            }
            else
            {
                InstanceMsg.Instance.AddMsg("Wait friend Info", InstanceMsg.Position.Center, 1f);
            }
        }
        else if (btn.gameObject.name.Equals("GoMap"))
        {
            if (_data._isLoadServerData)
            {
                WWWGetWorldUser wwwGetWorldUser = WebConnector.Instance.Add<WWWGetWorldUser>();
                wwwGetWorldUser._inputParam._otherUserId = _data._userID;
                wwwGetWorldUser._inputParam._step = 1;   //no Use
                wwwGetWorldUser._inputParam._type = 3;   //friend World map
                wwwGetWorldUser.Req();
            }
            else
            {
                InstanceMsg.Instance.AddMsg("Wait friend Info", InstanceMsg.Position.Center, 1f);
            }
        }
    }
    #endregion
}
