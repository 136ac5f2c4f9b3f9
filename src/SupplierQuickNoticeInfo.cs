/*
 * Shows a short notice for an essence production entry. InitInfo fills the reward label and plays
 * a show animation. Three seconds after it ends, a close animation plays, and then the object is
 * destroyed and removed from QuickNotice. The Close and GotoMission buttons both close the notice
 * early.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SupplierQuickNoticeData
{
    public Int64 _idx;
    public Int32 _essenceId;
}

public class SupplierQuickNoticeInfo : MonoBehaviour
{
    bool _isClose;
    Int32 _essenceId;

    public void InitInfo(Int64 idx, Int32 essenceId)
    {
        _essenceId = essenceId;
        DesignEssenceProduction designEssenceProduction = TableManager.Instance.getEssenceProduction(_essenceId);
        // The level is formatted into one table string, joined with the entry's name, and passed
        // into the outer string.
        transform.FindChild("Root").FindChild("RewardLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102659), string.Format("{0} {1}", string.Format(TableManager.String(102113), designEssenceProduction._level), TableManager.String(designEssenceProduction._name)));

        SceneDirector.BuildButtonMessage(gameObject, this, "Message");

        AnimationSequence seq = gameObject.AddComponent<AnimationSequence>();
        seq.PlaySequence("Ani_MissionQuickNotice_Show", EndShow);
    }

    void EndShow(GameObject obj)
    {
        Invoke("ClosePopup", 3f);
    }

    void ClosePopup()
    {
        // Closing happens once, whether the timer or a button triggers it first.
        if (_isClose == true)
            return;

        _isClose = true;

        AnimationSequence seq = gameObject.AddComponent<AnimationSequence>();
        seq.PlaySequence("Ani_MissionQuickNotice_Close", EndClose);
    }

    void EndClose(GameObject obj)
    {
        GameObject.Destroy(gameObject);
        QuickNotice.Remove(gameObject);
    }

    #region ButtonMessage
    void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            ClosePopup();
        }

        else if (btn.gameObject.name.Equals("GotoMission"))
        {
            ClosePopup();
        }
    }
    #endregion
}
