/*
 * Runs the action menu of one town building slot. Tapping the building toggles an indicator menu,
 * or opens building info in editor mode. The info, move and flip buttons open a facility popup,
 * enter move-select mode or send a rotate request, and the Reward button sends a profit request.
 * Update closes the menu when a release lands outside this building. Menu visibility goes through
 * animation sequences: the menu is deactivated only when a non-In sequence ends. Init must run
 * before any tap, because ShowMenu reads _townScene.
 */
using UnityEngine;

public class FacilityMenu : MonoBehaviour
{
    /// <summary>
    /// Each member's ToString() is used as an animation clip name, so the names must match the
    /// clips on the indicator prefab.
    /// </summary>
    public enum MenuAnimation { Ani_Town_Indicator_In = 0, Ani_Town_Indicator_Info, Ani_Town_Indicator_Move, Ani_Town_Indicator_Filp, Ani_Town_Indicator_Out, }

    private TownScene _townScene = null;
    /// <summary>
    /// Parsed from the object's name, which must be a number within short range or short.Parse
    /// throws.
    /// </summary>
    public short _slot = 0;
    private GameObject _menu = null;

    /// <summary>
    /// Blocks a second reward request while the collect effect plays; EndEffect clears it.
    /// </summary>
    private bool _isReward = false;
    private GameObject _reward = null;

    void Update()
    {
        if (_menu == null)
            return;

        // A release outside this building's menu closes it; the editor uses mouse up, devices use
        // an ended or cancelled first touch.
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonUp(0))
            {
                CheckMenu();
            }
        }
        else
        {
            //==========================================
            // 물리폰
            //==========================================
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    CheckMenu();
                }
            }
        }
    }

    public void Init(TownScene townScene)
    {
        _townScene = townScene;
        _slot = short.Parse(gameObject.name);

        _isReward = false;
        _reward = transform.Find("Reward").gameObject;

        GameObject resObject = ResManager.GetObject("Town/", "Prefab_Town_Indicator");
        _menu = NGUITools.AddChild(this.gameObject, resObject);
        _menu.name = "Menu";
        // Starts hidden; ShowMenu activates it and animation callbacks hide it.
        _menu.SetActive(false);

        SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");
    }

    private void CheckMenu()
    {
        if (_menu.activeInHierarchy == false)
            return;

        // A release over no UI collider closes the menu. A hit on a collider whose nearest
        // FacilityMenu parent is this building keeps it open, leaving the toggle to Message.
        if (UICamera.lastHit.collider == null)
        {
            ShowMenu(false);
            return;
        }

        FacilityMenu menu = UICamera.lastHit.collider.transform.GetComponentInParent<FacilityMenu>();
        if (menu != null && menu.gameObject == this.gameObject)
            return;

        ShowMenu(false);
    }

    public void ShowMenu(bool isShow)
    {
        if (isShow == true)
        {
            // In build-select mode it refuses with a message. In move-select mode a tap passes
            // this slot to the scene's SelectPosition instead of opening the menu.
            if (_townScene.GetSelectMode() == TownScene.SelectMode.BuildSelect)
            {
                InstanceMsg.Instance.AddMsg(65514, InstanceMsg.Position.Top, 1.0f);
                return;
            }
            else if (_townScene.GetSelectMode() == TownScene.SelectMode.MoveSelect)
            {
                TownScene scene = SceneDirector.GetCurScene() as TownScene;
                if (scene != null)
                {
                    scene.SelectPosition(_slot);
                }
                return;
            }
        }

        if (isShow == true)
        {
            _menu.SetActive(true);
            ChangeMenuAnimation(MenuAnimation.Ani_Town_Indicator_In);
        }
        else
        {
            // Hiding is not immediate; EndIndicator deactivates the menu when the Out sequence
            // finishes.
            ChangeMenuAnimation(MenuAnimation.Ani_Town_Indicator_Out);
        }
    }

    private void ChangeMenuAnimation(MenuAnimation ani)
    {
        if (_menu == null)
            return;

        Animation animation = _menu.GetComponent<Animation>();
        // If the requested clip is already playing it is not restarted, so repeated taps do not
        // reset it.
        if (animation.IsPlaying(ani.ToString()) == true)
            return;

        AnimationSequence aniSeq = _menu.GetComponent<AnimationSequence>();
        // Any earlier sequence component is removed and playback stopped, so the menu carries only
        // one AnimationSequence at a time.
        if (aniSeq != null)
            Destroy(aniSeq);

        if (animation.isPlaying == true)
            animation.Stop();

        aniSeq = _menu.AddComponent<AnimationSequence>();

        if (ani == MenuAnimation.Ani_Town_Indicator_In)
        {
            // Only In keeps the menu open. Info, Move, Filp and Out all end in EndIndicator, so
            // using a menu button also hides the menu once its clip ends.
            aniSeq.PlaySequence(ani.ToString(), EndIndicatorIn);
        }
        else
        {
            aniSeq.PlaySequence(ani.ToString(), EndIndicator);
        }
    }

    private void EndIndicatorIn(GameObject obj)
    {
    }

    private void EndIndicator(GameObject obj)
    {
        _menu.SetActive(false);
    }

    private void OnInfo()
    {
        Town town = Global.Instance.GetInventory().GetTownFacility(_slot);
        // _idx 0 marks an empty slot; no popup is shown for it.
        if (town._idx == 0)
            return;

        DesignFacility design = TableManager.Instance.GetFacility(town._facilityId);
        DesignFacility designPub = TableManager.Instance.GetFacilityPub();

        // The pub is checked by facility id before any type-based routing.
        if (town._facilityId == designPub._index)
        {
            PopupPub popup = PopupManager.Instance.Show<PopupPub>(PopupManager.PopupType.Pub, Define.PopupAnimation.Open);
            popup.InitPopup();
        }
        else
        {
            // Production buildings of type 3 or Alien (11) with a production type; Alien uses the second
            // facility popup.
            if ((design._type == 3 || design._type == (int)DesignFacility.TownFacilityType.Alien) && design._productionType > 0)
            {
                if (design._type == (int)DesignFacility.TownFacilityType.Alien)
                {
                    PopupFacility2 popup = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open);
                    popup.InitPopup(town._facilityId, 0);
                }
                else if (design._type == (int)DesignFacility.TownFacilityType.Factory)
                {
                    PopupAlchemy popup = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open);
                    popup.InitPopup(town._facilityId);
                }
                else
                {
                    PopupFacility popup = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open);
                    popup.InitPopup(town._facilityId, 0);
                }
            }
            else if (design._type == 6 || design._type == 7)
            {
                PopupFacilityInfoSpecial popup = PopupManager.Instance.Show<PopupFacilityInfoSpecial>(PopupManager.PopupType.FacilityInfo_Special, Define.PopupAnimation.Open);
                popup.InitPopup(town._facilityId, _slot);
            }
            else if (design._type == (int)DesignFacility.TownFacilityType.Factory)
            {
                PopupAlchemy popup = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open);
                popup.InitPopup(town._facilityId);
            }
            else
            {
                PopupFacilityInfo popup = PopupManager.Instance.Show<PopupFacilityInfo>(PopupManager.PopupType.FacilityInfo, Define.PopupAnimation.Open);
                popup.InitPopup(town._facilityId, _slot);
            }
        }

        // In editor mode the Info clip is played, which hides the menu when it ends.
        if (TownScene._editorMode == TownScene.EditorMode.On)
            ChangeMenuAnimation(MenuAnimation.Ani_Town_Indicator_Info);
    }

    private void OnMove()
    {
        TownScene townScene = SceneDirector.GetCurScene() as TownScene;
        if (townScene != null)
        {
            townScene.SetSelectMode(TownScene.SelectMode.MoveSelect, _slot);
        }

        ChangeMenuAnimation(MenuAnimation.Ani_Town_Indicator_Move);
    }

    private void OnRotate()
    {
        Town town = Global.Instance.GetInventory().GetTownFacility(_slot);

        // Sends this slot's facility id and slot number to the server; the flip clip plays without
        // waiting for the reply.
        WWWFacilityRotate www = WebConnector.Instance.Add<WWWFacilityRotate>();
        www._inputParam._facilityId = town._facilityId;
        www._inputParam._slot = _slot;
        www.Req();

        ChangeMenuAnimation(MenuAnimation.Ani_Town_Indicator_Filp);
    }

    private void Message(UIButton btn)
    {
        // While an expedition is active, every button on this building is refused.
        if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
        {
            InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top, 1.0f);
            return;
        }

        // Buttons are told apart by their object names, so renaming them in the prefab breaks this
        // routing.
        if (btn.gameObject.name.Equals("info_circle"))
        {
            OnInfo();
        }
        else if (btn.gameObject.name.Equals("move_circle"))
        {
            OnMove();
        }
        else if (btn.gameObject.name.Equals("flip_circle"))
        {
            OnRotate();
        }
        else if (btn.gameObject.name.Equals("Reward"))
        {
            if (_isReward == true)
                return;

            Town town = Global.Instance.GetInventory().GetTownFacility(_slot);
            if (town._idx == 0)
                return;

            // A full item inventory blocks collecting before any request is sent.
            if (Global.Instance._GameData.isItemFull(0))
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center);
                return;
            }

            _isReward = true;

            WWWProfitFacility www = WebConnector.Instance.Add<WWWProfitFacility>();

            // The slot's town record is copied into the request parameters.
            town.Copy(ref www._inputParam._data);

            www.Req();

            GameObject effectObject = btn.transform.Find("effect").gameObject;
            effectObject.SetActive(true);

            AnimationSequence aniSeq = effectObject.AddComponent<AnimationSequence>();
            // When the effect sequence ends, EndEffect clears the guard and hides both the Reward
            // button and the effect.
            aniSeq.PlaySequence("FxDestroy_1.3sec", EndEffect);
        }
        else
        {
            // Any other button is the building itself: editor mode opens info directly, otherwise
            // the menu is toggled.
            if (TownScene._editorMode == TownScene.EditorMode.On)
            {
                // 건물정보 팝업 출력
                OnInfo();
            }
            else
            {
                if (_menu.activeInHierarchy == true)
                    ShowMenu(false);
                else
                    ShowMenu(true);
            }
        }
    }

    private void EndEffect(GameObject obj)
    {
        _isReward = false;
        _reward.SetActive(false);

        obj.SetActive(false);
    }
}
