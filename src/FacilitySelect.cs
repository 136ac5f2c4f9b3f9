/*
 * Handles taps while the town is in a selection mode. Clicking a slot's Select button sends that
 * slot, parsed from an ancestor's name, to the scene. A release anywhere else sets the scene's
 * selection mode back to None. A drag or pinch on the town background sets _ignoreCheck, so the
 * release that ends the gesture does not cancel the selection.
 */
using UnityEngine;

public class FacilitySelect : MonoBehaviour
{
    /// <summary>
    /// Set by any frame of dragging or scaling and consumed by the next CheckMenu call, which then
    /// skips exactly one release.
    /// </summary>
    private bool _ignoreCheck = false;

    private ScrollItem _scrollItem = null;
    private PinchZoom _pinchZoom = null;

    void Update()
    {
        if (_scrollItem != null && _scrollItem.mStarted == true)
            _ignoreCheck = true;

        if (_pinchZoom != null && _pinchZoom.IsScaling() == true)
            _ignoreCheck = true;

        if (Application.isEditor)
        {
            if (Input.GetMouseButtonUp(0))
            {
                CheckMenu();
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    CheckMenu();
                }
            }
        }
    }

    public void Init()
    {
        TownScene scene = SceneDirector.GetCurScene() as TownScene;
        // Requires the BackgroundRoot/Town path under the scene's town root; its ScrollItem and
        // PinchZoom supply the gesture state.
        GameObject town = scene._townRoot.transform.Find("BackgroundRoot").Find("Town").gameObject;

        _scrollItem = town.GetComponent<ScrollItem>();
        _pinchZoom = town.GetComponent<PinchZoom>();

        SceneDirector.BuildButtonMessage(this.gameObject, this, "SelectPosition");
    }

    private void CheckMenu()
    {
        if (_ignoreCheck == true)
        {
            _ignoreCheck = false;
            return;
        }

        if (UICamera.lastHit.collider == null)
            return;

        // A hit on a Select button is left to SelectPosition, so selection mode is not cancelled.
        if(UICamera.lastHit.collider.gameObject.name.Equals("Select") == true)
            return;

        // 빈 박스를 터치 했을 경우 이건만 진입한다.
       TownScene scene = SceneDirector.GetCurScene() as TownScene;
       if (scene != null)
       {
           scene.SetSelectMode(TownScene.SelectMode.None, 0);
       }
    }

    public void SelectPosition(UIButton btn)
    {
        // The button's great-grandparent is the slot object, whose name must parse as a short.
        short slot = short.Parse(btn.transform.parent.parent.parent.name);

        TownScene scene = SceneDirector.GetCurScene() as TownScene;
        if (scene != null)
        {
            scene.SelectPosition(slot);
        }
    }
}
