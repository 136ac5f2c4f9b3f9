/*
 * A popup for network trouble that shows a check, retry or return-to-scene button, chosen by
 * eState. InitPopup, InitPopupBlock or InitPopupTime set the state and call UpdateButtonState,
 * which activates only the child named after the state and writes its description. In the CheckNet
 * state Update sends a connection check every _autoRetryTime seconds while none is pending, and
 * the CheckNet button sends one at once. EndCheckNet either hands success to the callback or a
 * scene change and closes, or, once _checkCount reaches the limit, switches to ChangeScene.
 */
using System;

/// <summary>
/// 네트워크 상태 확인 팝업
/// </summary>
public class PopupCheckNet : PopupBase
{
	//-----------------------------------------------------------------------
	// Enum, Delegate
	//-----------------------------------------------------------------------
	// 넷츠 상태에 따라 버튼 구분
	public enum eState
	{
		/// <summary>
		/// Member names double as child object and button names, found with ToString(); Size ends
		/// the loop in UpdateButtonState.
		/// </summary>
		CheckNet = 0,
		Retry,
		ChangeScene,
		ChangeScene_Block,
		ChangeScene_Time,

		Size
	}
	/// <summary>
	/// Only ever invoked with true, on a successful check or a Retry click.
	/// </summary>
	public delegate void PopupCheckNetCallBack(bool isResult);
	//-----------------------------------------------------------------------
	// Variable
	//-----------------------------------------------------------------------
	private sbyte			_checkCount				= 0;	// 넷코드 시도 횟수
	/// <summary>
	/// EndCheckNet compares _checkCount against this limit, and the description shows remaining
	/// over max.
	/// </summary>
	private sbyte			_retryCheckNetMaxCount	= 3;	// 자동 넷코드 시도 최대 횟수

	private PopupCheckNetCallBack _callBack = null;
	private UIButton		_checkNetBtn			= null;		// 네트워크 체크 버튼...잠금용

	private eState			_state					= eState.Size; // 적절치 않은 초기화...

	/// <summary>
	/// Counts up every frame and is reset after each interval and on a manual check.
	/// </summary>
	private float		_curTime			= 0;	// 자동 재시도 경과 시간
	public string		_sceneName			= string.Empty;

	// 자동 재시도 관련
	private float		_autoRetryTime		= 2.0f;
	// WWWErrorCode 관련
	private string		_strWWWName			= string.Empty;
	public WWWErrorCode.CODE _ERROR_CODE;

	private string _strMessage = string.Empty;

	/// <summary>
	/// Makes the ChangeScene button act only once.
	/// </summary>
	private bool isFirst = true;

	//-----------------------------------------------------------------------
	// Method
	//-----------------------------------------------------------------------
	void Update()
	{
		// The timer runs in every state, but only the CheckNet state acts when it passes
		// _autoRetryTime.
		_curTime += UnityEngine.Time.deltaTime;
		// 자동 재시도
		if (_autoRetryTime < _curTime)
		{
			if (eState.CheckNet == _state)
			{
				_checkNetBtn = transform.FindChild(_state.ToString()).gameObject.GetComponent<UIButton>();
				// A disabled button means a check is still pending, so no second one is sent;
				// EndCheckNet re-enables it. This path leaves _checkCount unchanged, so only
				// button presses count toward the limit.
				if (_checkNetBtn.isEnabled == true)
				{
					_checkNetBtn.isEnabled = false;

					WWWData.createStaticIndicator();
					WebConnector.Instance.Check(EndCheckNet);
				}
			}

			_curTime = 0;
		}
	}

	public void InitPopup(eState state, PopupCheckNetCallBack callBack = null, string sceneName = "", sbyte checkCount = 0, sbyte retryCheckNetMaxCount = 3, string strWWWName = "", WWWErrorCode.CODE ERROR_CODE = WWWErrorCode.CODE.NONE)
	{
		// An empty scene name falls back to "Login".
		if (sceneName.Length < 1) // 기본 씬
		{
			sceneName = "Login";
		}

		// 리턴, 스테이트, 씬이름, 채크카운트, 리트라이맥스카운트
		_callBack = callBack;
		_state = state;
		_sceneName = sceneName;
		_checkCount = checkCount;
		_retryCheckNetMaxCount = retryCheckNetMaxCount;
		_strWWWName = strWWWName;
		_ERROR_CODE = ERROR_CODE;
		// 정의되어 있는 메소드 활용
		UpdateButtonState(_state);
	}

	public eState getState()
	{
		return _state;
	}

	public void InitPopupBlock(string strMsg)
	{
		_sceneName = "Login";
		_state = eState.ChangeScene_Block;
		_strMessage = strMsg;

		UpdateButtonState(_state);


	}

	public void InitPopupTime()
	{
		_sceneName = "Login";
		_state = eState.ChangeScene_Time;

		UpdateButtonState(_state);
	}

	private void UpdateButtonState(eState state)
	{
		WWWData.removeStaticIndicator();

		// Only the child named after the state stays active; states without a matching child are
		// skipped.
		for (eState i = eState.CheckNet; i < eState.Size; ++i)
		{
			UnityEngine.Transform t = transform.FindChild(i.ToString());
			if (null != t)
			{
				t.gameObject.SetActive(i == state);
			}
		}

		if (state == eState.ChangeScene_Block)
		{
			// Block and Time also show the ChangeScene child and reuse its Desc label and button,
			// so their clicks arrive in Message as ChangeScene.
			transform.FindChild(eState.ChangeScene.ToString()).gameObject.SetActive(true);
		}
		else if (state == eState.ChangeScene_Time)
		{
			transform.FindChild(eState.ChangeScene.ToString()).gameObject.SetActive(true);
		}

		UILabel descLabel = null;
		if (eState.CheckNet == state ||
			eState.Retry == state)
		{
			descLabel = transform.FindChild(state.ToString()).Find("Desc").GetComponent<UILabel>();

			if (_retryCheckNetMaxCount > 1)
			{
				// With a max of 3 and one check made, the text ends with "2/3".
				descLabel.text = String.Format(TableManager.String(53590) + " {0}/{1}", _retryCheckNetMaxCount - _checkCount, _retryCheckNetMaxCount);
			}
			else
			{
				descLabel.text = TableManager.String(53590);
			}
		}
		else if (eState.ChangeScene == state)
		{
			descLabel = transform.FindChild(state.ToString()).Find("Desc").GetComponent<UILabel>();

			descLabel.text = TableManager.String(53591);
			Global.Instance._isBackToLogin = true;
			UnityEngine.Debug.Log("PopupCheckNet UpdateButtonState() 1 : Global.Instance._isBackToLogin = true;");
		}
		else if (eState.ChangeScene_Block == state)
		{
			descLabel = transform.FindChild(eState.ChangeScene.ToString()).Find("Desc").GetComponent<UILabel>();
			if (_strMessage.Length > 0)
			{
				descLabel.text = _strMessage;
			}
			else
			{
				descLabel.text = TableManager.String(53591);
			}
			Global.Instance._isBackToLogin = true;
			UnityEngine.Debug.Log("PopupCheckNet UpdateButtonState() 2 : Global.Instance._isBackToLogin = true;");
		}
		else if (eState.ChangeScene_Time == state)
		{
			descLabel = transform.FindChild(eState.ChangeScene.ToString()).Find("Desc").GetComponent<UILabel>();

			descLabel.text = TableManager.String(53606);
			Global.Instance._isBackToLogin = true;
			UnityEngine.Debug.Log("PopupCheckNet UpdateButtonState() 3 : Global.Instance._isBackToLogin = true;");

		}
		// error code 처리
		if (null != descLabel)
		{
			int errorCode = WWWErrorCode.GetErrorCode(_strWWWName, _ERROR_CODE);
			// Appended only for a positive code, on a new line under the description.
			if (errorCode > 0)
			{
				descLabel.text += String.Format("\n ErrorCode : {0}", errorCode);
			}
		}
	}

	/// <summary>
	/// On failure the state changes only once the count has reached the limit; otherwise it stays
	/// CheckNet for the next automatic check. UpdateButtonState runs in every case, even after the
	/// popup has been closed.
	/// </summary>
	private void EndCheckNet(bool isResult)
	{
		if (null != _checkNetBtn)
		{
			_checkNetBtn.isEnabled = true;
		}

		if (isResult == false)
		{
			if (_checkCount >= _retryCheckNetMaxCount)
			{
				_state = eState.ChangeScene;
			}
		}
		else
		{
			if (_callBack != null)
			{
				_callBack(true);
			}
			else
			{
				SceneDirector.ChangeScene(_sceneName);
			}

			PopupManager.Instance.Close(gameObject);
		}

		UpdateButtonState(_state);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals(eState.ChangeScene.ToString()))
		{
			if (!isFirst) return;

			isFirst = false;
			PopupManager.Instance.Close(gameObject);
			SceneDirector.Instance.ForceChangeScene(_sceneName);
		}
		else if (btn.gameObject.name.Equals(eState.Retry.ToString()))
		{
			if (_callBack != null)
			{
				_callBack(true);
			}
			else
			{
				SceneDirector.ChangeScene(_sceneName);
			}

			PopupManager.Instance.Close(gameObject);
		}
		else if (btn.gameObject.name.Equals(eState.CheckNet.ToString()))
		{
			// The only place _checkCount grows.
			++_checkCount;

			_checkNetBtn = btn;
			_checkNetBtn.isEnabled = false;
			_curTime = 0;

			WWWData.createStaticIndicator();
			WebConnector.Instance.Check(EndCheckNet);
		}
	}
}
