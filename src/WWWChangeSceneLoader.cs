/*
 * Queues the requests a scene change needs. Storage count and PvP rank are always queued, and the
 * rumor is queued when it was received on a different day. Login event, monthly and dimension cube
 * data follow when their checks pass, except during an expedition that is not changing.
 */
using System.Linq;
using UnityEngine;

public class WWWChangeSceneLoader : WWWLoader
{
    public WWWChangeSceneLoader()
    {
    }

    void Awake()
    {
        if (WebConnector.Instance._WWWLoader.Contains(this) == false)
        {
            WebConnector.Instance._WWWLoader.Add(this);
        }
    }

    public override void Init()
    {
        AddData();

        base.Init();
    }

    public override void AddData()
    {
        _LoadDataList.Clear();
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetStorageCount>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetPvpMyRank>());

        // Compares only the day of month of the stored receive date with today's, both taken nine
        // hours ahead of UTC.
        if (Global.Instance._GameData._curRumor._RecvDate.Day != System.DateTime.UtcNow.AddHours(9).Day)
            _LoadDataList.Add(base.gameObject.AddComponent<WWWGetRumor>());

        // During an expedition the event requests below are skipped unless the expedition is
        // changing.
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
            if (!Global.Instance._GameData._expeditionInfo._isExpeditionChange)
                return;

        // Event
        System.DateTime curTime = System.DateTime.UtcNow.AddHours(9);

        if (Global.Instance.GetInventory().CheckGetLoginEvent(curTime))
            _LoadDataList.Add(base.gameObject.AddComponent<WWWGetLoginEvent>());

        if (Global.Instance.GetInventory().CheckGetMonthly(curTime))
        {
            WWWGetMonthly getMonthly = base.gameObject.AddComponent<WWWGetMonthly>();
            // Marks the monthly request as made during a scene change.
            getMonthly._inputParam._isReqChangeScene = true;
            _LoadDataList.Add(getMonthly);
        }

        if (Global.Instance._GameData.CheckGetDimentionCube(curTime))
            _LoadDataList.Add(base.gameObject.AddComponent<WWWGetDimensionCube>());
    }
}
