/*
 * Plays the victory animation of the ObjectSpine on the same object every 3 to 6 seconds,
 * rescheduling itself with Invoke each time.
 */
using UnityEngine;

public class PopupDungeonMonsterSpine : MonoBehaviour
{
    ObjectSpine _objectSpine;

    void Awake()
    {
        _objectSpine = gameObject.GetComponent<ObjectSpine>();
        NextMotion();
    }

    void NextMotion()
    {
        float time = Random.Range(3f, 6f);
        Invoke("SetMotion", time);
    }

    void SetMotion()
    {
        _objectSpine.ChangeAnimation(ObjectSpine.Animation.victory, false);
        NextMotion();
    }
}
