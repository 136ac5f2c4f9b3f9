/*
 * Queues a dimension cube request only when the game data check passes for the current time, nine
 * hours ahead of UTC; otherwise the list is left empty for base.Init.
 */
using System.Linq;
using UnityEngine;

public class WWWDimensionCubeLoader : WWWLoader 
{
    public WWWDimensionCubeLoader()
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
        System.DateTime curTime = System.DateTime.UtcNow.AddHours(9);

        if (Global.Instance._GameData.CheckGetDimentionCube(curTime))
            _LoadDataList.Add(base.gameObject.AddComponent<WWWGetDimensionCube>());

	}
	    
}
