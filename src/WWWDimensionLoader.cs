/*
 * Queues the dimension, dimension floor list and dimension guild list requests as components on
 * this GameObject, then runs the base loader.
 */
using System.Linq;
using UnityEngine;

public class WWWDimensionLoader : WWWLoader
{
    public WWWDimensionLoader() 
    { }

    void Awake()
    {
        if (WebConnector.Instance._WWWLoader.Contains(this) == false)
            WebConnector.Instance._WWWLoader.Add(this);
    }

    public override void Init()
    {
        this.AddData();

        base.Init();
    }

    public override void AddData()
    {
        _LoadDataList.Clear();

        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetDimension>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetDimensionFloorList>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetDimensionGuildList>());
    }
}
