/*
 * Keeps one persistent scheduler object. Once Init has been called, it sends a connect-reward web
 * request every ten minutes of play while one of six listed scenes is current.
 */
using UnityEngine;

public class eventScheduler : MonoBehaviour
{
    static eventScheduler _instance = null;

    // Instance
    public static eventScheduler Instance
    {
        get
        {
            // The object is created on first access and kept across scene loads, so every caller
            // shares one timer and one counter.
            if (_instance == null)
            {
                GameObject obj = new GameObject("eventScheduler");

                _instance = obj.AddComponent<eventScheduler>();
                DontDestroyOnLoad(obj);
            }
            return _instance;
        }
    }

    bool _isInit;

    float _time;
    public int _reqCount;

    // Init
    public void Init()
    {
        if (_isInit == true)
            return;

        _isInit = true;
    }

    // Update
    void Update()
    {

        if (_isInit == false)
            return;


        // Time keeps adding up in every scene. If 600 seconds pass somewhere else, the request
        // fires on the first frame back in a listed scene.
        _time += Time.deltaTime;

        // 특정 씬인지 확인한다.
        if (!((SceneDirector.GetCurScene() is DimensionCubeScene)
            || (SceneDirector.GetCurScene() is DimensionTowerScene)
            || (SceneDirector.GetCurScene() is OtherWorldScene)
            || (SceneDirector.GetCurScene() is ShopScene)
            || (SceneDirector.GetCurScene() is TownScene)
            || (SceneDirector.GetCurScene() is WorldScene)))
            return;

        //체크값은 10분으로 설정
        if (_time >600)
		{
            _reqCount++;
            // The counter wraps after ten: it runs from 1 to 10, and an eleventh increment sets it
            // back to 0.
            if (_reqCount > 10)
            {
                _reqCount = 0;
            }
            WWWEventConnectReward _www = WebConnector.Instance.Add<WWWEventConnectReward>();
			_www.Req();
            _time = 0f;
		}
	}
}
