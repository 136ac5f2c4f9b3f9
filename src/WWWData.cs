using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;

/// <summary>
/// Base of every request. A request sets _webFormat (WebConnector.getWebFormat) in its Req and then
/// calls base.Req(), which posts the input JSON to the server and hands the reply text to the Ack.
/// </summary>
public class WWWData : MonoBehaviour
{
	#region [Enum]
	// The server's answer in _result of every reply.
	public enum STATE
	{
		STATE_NONE = 0,
		STATE_SUCCESS = 1,
		STATE_FAIL,
		STATE_INVALID_REQUEST_KEY,
		STATE_USERNAME_PROHIBITION,
		STATE_ALREADY_PLATFORM_INTERGRATION,
		STATE_ALREADY_PLATFORM_INTERGRATION_SELF,
		STATE_AUCTION_ABNORMAL_PAGE,
		STATE_AUCTION_MAINTERNANCE,
		STATE_BOSSMONSTER_ALREADY_KILL,
		STATE_BOSSMONSTER_CALC_NOT_YET,
		STATE_BOSSMONSTER_TIME_END,
		STATE_ESSENCE_DEFENCE_NOT_YET,
		STATE_ESSENCE_UPDATE,
	}
	#endregion

	#region [Field]
	public WebConnector.WebFormat _webFormat = null;

	// Read by requests that decide per call whether to show the indicator (they override isIndicator).
	public bool isCreateIndicator = false;

	// Disabled while the request is in flight, enabled again when it is answered.
	public UIButton _reqButton = null;

	// Set by the loader that runs this request; a loader's request reports to it and is not disposed.
	public WWWLoader _loader = null;

	public bool _isSending = false;
	public bool _isDone = false;
	public bool _isFailed = false;
	public WWWErrorCode.CODE _errorCode = WWWErrorCode.CODE.NONE;

	private bool _hasIndicator = false;

	private static GameObject _indicator = null;
	private static int _indicatorCount = 0;
	private static bool _isStaticIndicator = false;
	#endregion

	#region [Request]
	public virtual void Req()
	{
		if (null == _webFormat)
		{
			Log.Error(GetType().Name + " : Req without a web format");
			return;
		}

		Send();
	}

	/// <summary>
	/// Sends the same request again (the input built by the last Req).
	/// </summary>
	public void Resend()
	{
		if (null != _webFormat)
		{
			Send();
		}
	}

	public virtual bool isIndicator()
	{
		return true;
	}

	public void Dispose()
	{
		ReleaseIndicator();
		Destroy(this);
	}

	private void Send()
	{
		_isSending = true;
		_isDone = false;
		_isFailed = false;
		_errorCode = WWWErrorCode.CODE.NONE;

		if (null != _reqButton)
		{
			_reqButton.isEnabled = false;
		}

		if (false == _hasIndicator && isIndicator())
		{
			_hasIndicator = true;
			++_indicatorCount;
			UpdateIndicator();
		}

		StartCoroutine(SendRequest());
	}

	private IEnumerator SendRequest()
	{
		string url = WebConnector.Instance.GetServerURL() + _webFormat._baseURL;
		Debug.Log("request " + _webFormat._baseURL + " " + _webFormat._postData);

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		WWW www = new WWW(url, Encoding.UTF8.GetBytes(_webFormat._postData), headers);

		yield return www;

		if (false == string.IsNullOrEmpty(www.error))
		{
			Log.Error(GetType().Name + " : " + www.error);
			www.Dispose();
			End(WWWErrorCode.CODE.NETWORK_ERROR);
			yield break;
		}

		string response = www.text;
		www.Dispose();

		if (false == IsReply(response))
		{
			Log.Error(GetType().Name + " : bad reply : " + response);
			End(WWWErrorCode.CODE.RESPONSE_ERROR);
			yield break;
		}

		// An exception of the Ack still ends the request, and then goes on to the engine's log.
		WWWParamOutput output = null;
		ExceptionDispatchInfo ackError = null;
		try
		{
			output = _webFormat._result(response);
		}
		catch (Exception e)
		{
			ackError = ExceptionDispatchInfo.Capture(e);
		}

		if (null == output)
		{
			End(WWWErrorCode.CODE.RESPONSE_ERROR);
			if (null != ackError)
			{
				ackError.Throw();
			}
			yield break;
		}

		if (output._result != STATE.STATE_SUCCESS)
		{
			Log.Error(GetType().Name + " : " + output._result);
			End(WWWErrorCode.CODE.RESULT_FAIL);
			yield break;
		}

		End(WWWErrorCode.CODE.NONE);
	}

	private static bool IsReply(string response)
	{
		try
		{
			return null != JsonUtility.FromJson<WWWParamOutput>(response);
		}
		catch (Exception)
		{
			return false;
		}
	}

	private void End(WWWErrorCode.CODE errorCode)
	{
		_isSending = false;
		_errorCode = errorCode;
		_isFailed = (errorCode != WWWErrorCode.CODE.NONE);
		_isDone = (false == _isFailed);

		ReleaseIndicator();

		if (null != _reqButton)
		{
			_reqButton.isEnabled = true;
		}

		if (null != _loader)
		{
			_loader.OnDataAnswered(this);
		}
		else if (_isFailed)
		{
			WebConnector.Instance.ReportFail(this);
		}
		else
		{
			Dispose();
		}
	}

	void OnDestroy()
	{
		ReleaseIndicator();
	}
	#endregion

	#region [Indicator]
	public static void createStaticIndicator()
	{
		_isStaticIndicator = true;
		UpdateIndicator();
	}

	public static void removeStaticIndicator()
	{
		_isStaticIndicator = false;
		UpdateIndicator();
	}

	private void ReleaseIndicator()
	{
		if (_hasIndicator)
		{
			_hasIndicator = false;
			--_indicatorCount;
			UpdateIndicator();
		}
	}

	private static void UpdateIndicator()
	{
		bool show = _isStaticIndicator || 0 < _indicatorCount;
		if (null == _indicator)
		{
			if (false == show)
			{
				return;
			}
			_indicator = new GameObject("Indicator");
			DontDestroyOnLoad(_indicator);
		}
		_indicator.SetActive(show);
	}
	#endregion
}
