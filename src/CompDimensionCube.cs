/*
 * Shows one of three child objects for a menu entry: a lock, a base object or an "open" variant.
 * The choice depends on whether the player's honor rank has reached the index stored under a game
 * config key, whether an opening tutorial is complete, and whether an expedition is active.
 * OpenDimensionCube plays an unlock effect. Its end callback re-runs UpdateState, checks the next
 * tutorial group and hides the effect.
 */
using UnityEngine;

public class CompDimensionCube : MonoBehaviour
{
    public void InitDimensionCube()
    {
        UpdateState();
    }

    public void UpdateState()
    {
        // The config value is parsed as an honor table index, and int.Parse throws if it is not an
        // integer. The same index serves as the unlock threshold and as the row whose name appears
        // on the lock label.
        int id = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CUBE"));
        DesignHonor designmenu = TableManager.Instance.GetDesignHonor(id);

        DesignHonor designhonor = null;
        // During an expedition the rank is taken from the expedition's own honor points rather
        // than from the main ones.
        if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
        {
            designhonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionInfo._honorPoint);
        }
        else
        {
            designhonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        }

        GameObject LockObj = transform.FindChild("Lock").gameObject;
        GameObject BaseObj = transform.FindChild("DimensionCube").gameObject;
        GameObject OpenObj = transform.FindChild("OpenDimensionCube").gameObject;
        // Rank indices are compared directly. For example, a threshold of 5 with a current rank
        // index of 4 keeps the lock shown.
        if (designhonor._index < id)
        {
            BaseObj.SetActive(false);
            OpenObj.SetActive(false);
            LockObj.SetActive(true);
            UILabel label = LockObj.transform.Find("Label").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(50011), TableManager.String(designmenu._name) + " " + TableManager.String(designmenu._subName));
        }
        else
        {
            // Until the open tutorial is complete, the "open" variant stands in for the base
            // object.
            if (true == Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionCube_Open))
            {
                BaseObj.SetActive(true);
                OpenObj.SetActive(false);
            }
            else
            {
                BaseObj.SetActive(false);
                OpenObj.SetActive(true);
            }
            LockObj.SetActive(false);
        }

        // Runs after the branches above, so an expedition hides all three objects whatever was
        // chosen there.
        if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
        {
            BaseObj.SetActive(false);
            OpenObj.SetActive(false);
            LockObj.SetActive(false);
        }
    }

    public void OpenDimensionCube()
    {
        GameObject EffectObj = transform.FindChild("OpenEffect").gameObject;
        EffectObj.SetActive(true);
        // A new AnimationSequence component is added to the effect object on every call.
        EffectObj = EffectObj.transform.Find("Prefab_FX_LockOpen").gameObject;
        AnimationSequence aniSeq = EffectObj.AddComponent<AnimationSequence>();
        aniSeq.PlaySequence("Ani_FX_RankingOpen", new AnimationSequence.AnimationSequenceDelegate(EndOpenDimensionCube));
    }

    public void EndOpenDimensionCube(GameObject obj)
    {
        UpdateState();
        Tutorial.CheckTutorial(DesignTutorial.Group.DimensionCube, null);

        // For the effect object found in OpenDimensionCube, its parent is the OpenEffect container
        // activated there, so that container is hidden again.
        obj.transform.parent.gameObject.SetActive(false);
    }
}
