using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the loaders: Init sends every request of _LoadDataList, sends the failed ones again up to
/// _retryMaxCount times, and calls CompletedLoad once all are answered.
/// </summary>
public class WWWLoader : MonoBehaviour
{
	#region [Field]
	public List<WWWData> _LoadDataList = new List<WWWData>();
	public int _retryMaxCount = 3;

	public bool _isLoading = false;
	public bool _isDone = false;
	public bool _isFailed = false;

	public bool isDone { get { return _isDone; } }
	public bool isFailed { get { return _isFailed; } }

	// Runs when the load ends: after CompletedLoad, or with isFailed once the retries are used up.
	public System.Action<WWWLoader> _onCompleted = null;

	private int _retryCount = 0;
	private bool _isSendingList = false;
	#endregion

	#region [Virtual]
	public virtual void Init()
	{
		_retryCount = 0;
		_isDone = false;
		_isFailed = false;
		_isLoading = true;

		// Every request is sent before any answer is counted.
		_isSendingList = true;
		foreach (WWWData data in new List<WWWData>(_LoadDataList))
		{
			if (null != data)
			{
				data._loader = this;
				data.Req();
			}
		}
		_isSendingList = false;

		CheckCompleted();
	}

	public virtual void AddData()
	{
	}

	public virtual void CompletedLoad()
	{
	}
	#endregion

	#region [Load]
	public void OnDataAnswered(WWWData data)
	{
		CheckCompleted();
	}

	/// <summary>
	/// Sends the failed requests again after PopupCheckNet's check found the server answering.
	/// </summary>
	public void RetryFailed()
	{
		_retryCount = 0;
		_isFailed = false;
		_isLoading = true;

		_isSendingList = true;
		foreach (WWWData data in new List<WWWData>(_LoadDataList))
		{
			if (null != data && data._isFailed)
			{
				data.Resend();
			}
		}
		_isSendingList = false;

		CheckCompleted();
	}

	private void CheckCompleted()
	{
		if (false == _isLoading || _isSendingList)
		{
			return;
		}

		List<WWWData> failList = new List<WWWData>();
		foreach (WWWData data in _LoadDataList)
		{
			if (null == data)
			{
				continue;
			}
			if (data._isSending)
			{
				return;
			}
			if (data._isFailed)
			{
				failList.Add(data);
			}
		}

		if (0 < failList.Count)
		{
			if (_retryCount < _retryMaxCount)
			{
				++_retryCount;
				Log.Normal(GetType().Name + " retry " + _retryCount + "/" + _retryMaxCount);
				foreach (WWWData data in failList)
				{
					data.Resend();
				}
				return;
			}

			_isLoading = false;
			_isFailed = true;

			// Only lost connections are worth a check; a refused or unreadable answer offers the scene change.
			bool isCheck = true;
			foreach (WWWData data in failList)
			{
				if (data._errorCode != WWWErrorCode.CODE.NETWORK_ERROR || data._webFormat._isChangeScene)
				{
					isCheck = false;
				}
			}
			WWWData first = failList[0];
			WebConnector.Instance.ShowCheckNet(isCheck, first._webFormat._retryMaxCount, first.GetType().Name, first._errorCode);

			if (null != _onCompleted)
			{
				_onCompleted(this);
			}
			return;
		}

		_isLoading = false;
		CompletedLoad();
		_isDone = true;

		if (null != _onCompleted)
		{
			_onCompleted(this);
		}
	}

	void OnDestroy()
	{
		WebConnector.Instance._WWWLoader.Remove(this);
	}
	#endregion
}
