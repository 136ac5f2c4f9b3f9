using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the server address, makes the requests (Add) and reports their failures through
/// PopupCheckNet. Made on first use on its own object that lives across scenes.
/// </summary>
public class WebConnector : MonoBehaviour
{
	#region [Type]
	public delegate WWWParamOutput WebResult(string response);

	/// <summary>
	/// What a request sends and how its failure is reported.
	/// </summary>
	public class WebFormat
	{
		public string _baseURL = string.Empty;
		public string _postData = string.Empty;
		public WebResult _result = null;
		// A failure offers only the scene change (battles are not sent twice).
		public bool _isChangeScene = false;
		// Checks of the connection PopupCheckNet allows before it offers the scene change.
		public int _retryMaxCount = 3;
		// False: a failure is only logged, no popup.
		public bool _isCheckNet = true;
	}
	#endregion

	#region [Field]
	private const string DEFAULT_SERVER_ADDRESS = "localhost:47598";
	private const string SERVER_ADDRESS_CONFIG = "SERVER_ADDRESS";

	private static WebConnector _instance = null;

	public List<WWWLoader> _WWWLoader = new List<WWWLoader>();

	// Handed out by the server at login and sent with every request.
	public string _requestKey = string.Empty;

	private string _serverURL = string.Empty;

	// Requests that failed to reach the server, sent again when PopupCheckNet's check succeeds.
	private List<WWWData> _waitCheckList = new List<WWWData>();
	#endregion

	#region [Instance]
	public static WebConnector Instance
	{
		get
		{
			if (null == _instance)
			{
				GameObject go = new GameObject("WebConnector");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<WebConnector>();
			}
			return _instance;
		}
	}
	#endregion

	#region [Connect]
	/// <summary>
	/// Drops every pending request and loader and forgets the session; the address is read again
	/// from the environment config on the next request.
	/// </summary>
	public void init()
	{
		foreach (WWWData data in GetComponentsInChildren<WWWData>(true))
		{
			data.Dispose();
		}
		_waitCheckList.Clear();
		_WWWLoader.Clear();
		_requestKey = string.Empty;
		_serverURL = string.Empty;
	}

	/// <summary>
	/// Points the requests at a server: urlFormat's {0} takes the port, e.g. ("localhost:{0}/", 47598).
	/// </summary>
	public void setConnectInfo(bool isHttps, string urlFormat, int port)
	{
		string address = string.Format(urlFormat, port);
		if (false == address.EndsWith("/"))
		{
			address += "/";
		}
		_serverURL = (isHttps ? "https://" : "http://") + address;
	}

	public string GetServerURL()
	{
		if (string.IsNullOrEmpty(_serverURL))
		{
			string address = Global.Instance.GetEnvironmentConfig(SERVER_ADDRESS_CONFIG);
			if (string.IsNullOrEmpty(address))
			{
				address = DEFAULT_SERVER_ADDRESS;
			}
			setConnectInfo(false, address, 0);
		}
		return _serverURL;
	}

	/// <summary>
	/// Asks the server whether it answers; the callback gets the result.
	/// </summary>
	public void Check(PopupCheckNet.PopupCheckNetCallBack callBack)
	{
		StartCoroutine(CheckServer(callBack));
	}

	private IEnumerator CheckServer(PopupCheckNet.PopupCheckNetCallBack callBack)
	{
		WWW www = new WWW(GetServerURL());
		yield return www;

		bool isResult = string.IsNullOrEmpty(www.error);
		www.Dispose();
		Debug.Log("check net " + (isResult ? "ok" : "failed"));

		if (null != callBack)
		{
			callBack(isResult);
		}
	}
	#endregion

	#region [Request]
	public T Add<T>() where T : WWWData
	{
		return gameObject.AddComponent<T>();
	}

	public static WebFormat getWebFormat(string baseURL, WWWParamInput input, WebResult result, bool isChangeScene = false, int retryMaxCount = 3, bool isCheckNet = true)
	{
		input._requestKey = Instance._requestKey;

		WebFormat format = new WebFormat();
		format._baseURL = baseURL;
		format._postData = JsonUtility.ToJson(input);
		format._result = result;
		format._isChangeScene = isChangeScene;
		format._retryMaxCount = retryMaxCount;
		format._isCheckNet = isCheckNet;
		return format;
	}

	public void SendSchedule()
	{
		Add<WWWSchedule>().Req();
	}

	/// <summary>
	/// Asks the server to bring the visited city's turns up to date.
	/// </summary>
	public void SendCalcSchedule()
	{
		GameData gameData = Global.Instance._GameData;
		if (0 >= gameData._otherWorldCityID)
		{
			return;
		}

		WWWCalcSchedule www = Add<WWWCalcSchedule>();
		www._inputParam._worldId = gameData._otherWorldID;
		www._inputParam._cityId = gameData._otherWorldCityID;
		www._inputParam._cityIdx = gameData._otherWorldCityIdx;
		www.Req();
	}
	#endregion

	#region [Failure]
	/// <summary>
	/// A request without a loader failed: a lost connection opens PopupCheckNet's check (the
	/// request is sent again once the server answers), anything else offers the scene change.
	/// </summary>
	public void ReportFail(WWWData data)
	{
		WebFormat format = data._webFormat;
		if (false == format._isCheckNet)
		{
			data.Dispose();
			return;
		}

		bool isCheck = (data._errorCode == WWWErrorCode.CODE.NETWORK_ERROR && false == format._isChangeScene);
		if (isCheck)
		{
			_waitCheckList.Add(data);
		}
		else
		{
			data.Dispose();
		}

		ShowCheckNet(isCheck, format._retryMaxCount, data.GetType().Name, data._errorCode);
	}

	/// <summary>
	/// Opens PopupCheckNet in the check state (isCheck) or the scene change state, unless one already
	/// shows a state that the new failure would not change.
	/// </summary>
	public void ShowCheckNet(bool isCheck, int retryMaxCount, string strWWWName, WWWErrorCode.CODE errorCode)
	{
		PopupCheckNet checkNet = PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet);
		if (null != checkNet)
		{
			PopupCheckNet.eState state = checkNet.getState();
			if (state == PopupCheckNet.eState.ChangeScene
				|| state == PopupCheckNet.eState.ChangeScene_Block
				|| state == PopupCheckNet.eState.ChangeScene_Time)
			{
				return;
			}
			if (isCheck && state == PopupCheckNet.eState.CheckNet)
			{
				return;
			}
		}

		checkNet = PopupManager.Instance.Show<PopupCheckNet>(PopupManager.PopupType.CheckNet, Define.PopupAnimation.Open, true);
		if (isCheck)
		{
			checkNet.InitPopup(PopupCheckNet.eState.CheckNet, new PopupCheckNet.PopupCheckNetCallBack(ResendWaitList), string.Empty, 0, (sbyte)retryMaxCount, strWWWName, errorCode);
		}
		else
		{
			checkNet.InitPopup(PopupCheckNet.eState.ChangeScene, null, string.Empty, 0, (sbyte)retryMaxCount, strWWWName, errorCode);
		}
	}

	/// <summary>
	/// The server answers again: the waiting requests and the failed loaders are sent again.
	/// </summary>
	private void ResendWaitList(bool isResult)
	{
		List<WWWData> list = new List<WWWData>(_waitCheckList);
		_waitCheckList.Clear();
		foreach (WWWData data in list)
		{
			if (null != data)
			{
				data.Resend();
			}
		}
		foreach (WWWLoader loader in new List<WWWLoader>(_WWWLoader))
		{
			if (null != loader && loader._isFailed)
			{
				loader.RetryFailed();
			}
		}
	}
	#endregion
}
