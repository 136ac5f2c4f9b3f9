/*
 * Loads a language-specific promotion image into this object's texture and opens a web view of a
 * configured link when tapped. Awake clears the texture and schedules the download 0.1 s later.
 * Update moves the state from Start to Finish once the downloader has assigned a texture. Message
 * acts only on mobile and only after Finish.
 */
using UnityEngine;

public class CompShopPromotion : MonoBehaviour
{
    public enum State
    {
        None = 0,
        Start,
        Finish,
    }

    private State _state = State.None;
    private UITexture _tex = null;
    private UIButton _btn = null;
    private string _linkID = string.Empty;

    void Awake()
    {
        _tex = gameObject.GetComponent<UITexture>();
        // Cleared so that Update's non-null test passes only after the download has assigned a
        // texture.
        _tex.mainTexture = null;

        _btn = gameObject.GetComponent<UIButton>();

        Invoke("StartPromotionDownload", 0.1f);

        SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");
    }

    void Update()
    {
        if (State.None == _state)
            return;

        if (_state == State.Start && _tex.mainTexture != null)
        {
            _state = State.Finish;
        }
    }

    private void StartPromotionDownload()
    {
        string url = string.Empty;

        Option.Language language = Option.GetLanguage();
        if (language == Option.Language.English)
        {
            url = Global.Instance.GetEnvironmentConfig("PROMOTION_URL_ENGLISH");
        }
        else if (language == Option.Language.Chinese)
        {
            url = Global.Instance.GetEnvironmentConfig("PROMOTION_URL_CHINESE");
        }
        else
        {
            url = Global.Instance.GetEnvironmentConfig("PROMOTION_URL");
        }

        _linkID = Global.Instance.GetEnvironmentConfig("PROMOTION_LINK");
        // An empty link disables the button, so taps never reach Message.
        _btn.isEnabled = _linkID.Length > 0 ? true : false;

        DownLoadTexture.Instance.Add(url, _tex);
        _state = State.Start;
    }

    public void Message(UIButton btn)
    {
        if (Application.isMobilePlatform == false)
            return;

        // Taps before the image has arrived are ignored.
        if (_state != State.Finish)
            return;

        PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
        popup.InitPopup(_linkID);
    }
}
