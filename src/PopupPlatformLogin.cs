/*
 * Shows a waiting popup during a platform login. InitPopup with a positive time schedules
 * ClosePopup through Invoke, while zero or a negative time leaves closing to other code.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class PopupPlatformLogin : PopupBase
{
    //-----------------------------------------------------------------------------
    // InitPopup
    //-----------------------------------------------------------------------------
    public void InitPopup(float autuCloseTime = 0f)
    {
        // Invoke finds the method by name, so renaming ClosePopup breaks the timer.
        if (autuCloseTime > 0f)
            Invoke("ClosePopup", autuCloseTime);
    }

    //-----------------------------------------------------------------------------
    // ClosePopup
    //-----------------------------------------------------------------------------
    private void ClosePopup()
    {
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
    }
}
