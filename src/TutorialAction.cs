/*
 * Switches scene interaction for a tutorial step. True turns off every scroll view, scroll item
 * and pinch zoom under the current scene root, inactive ones included, and false turns them all on
 * again, whatever their state was before.
 */
using UnityEngine;
using System;

public class TutorialAction : MonoBehaviour
{
	public void Action(bool isAction)
	{
        SceneBase scene = SceneDirector.GetCurScene();

        UIScrollView[] scrollViewArray = scene._root.GetComponentsInChildren<UIScrollView>(true);
        foreach (UIScrollView scrollView in scrollViewArray)
        {
            scrollView.enabled = !isAction;
        }

        ScrollItem[] scrollItemArray = scene._root.GetComponentsInChildren<ScrollItem>(true);
        foreach (ScrollItem scrollItem in scrollItemArray)
        {
            scrollItem.enabled = !isAction;
        }

        
        PinchZoom[] pinchZoomArray = scene._root.GetComponentsInChildren<PinchZoom>(true);
        foreach (PinchZoom pinchZoom in pinchZoomArray)
        {
            pinchZoom.enabled = !isAction;
        }

        // Button message tracking is switched to match isAction.
        SceneDirector.Instance.SetButtonMsgTracking(isAction);
	}
}
