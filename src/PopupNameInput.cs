/*
 * Shows an input box for the user's name, checks the name on the client and sends it to the
 * server. InitPopup sets up the input, and ChangeName checks for banned words, then length, then
 * allowed characters. It then sends one of three requests: a storage receive if _storage is set,
 * an item use if only _item is set, or a plain rename. ChangeSuccess logs completion and switches
 * to the World scene.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class PopupNameInput : PopupBase
{
	private UIInput			_input;

	// 아이템 사용으로 변경시 필요한 정보들.
	public Storage			_storage;

	/// <summary>
	/// Set before the popup is used when the rename comes from using an item; _storage takes
	/// precedence over it in ChangeName.
	/// </summary>
	public Item				_item;

	//-------------------------------------------------------------------------------------------------------
	public PopupNameInput()
	{
	}
	//-------------------------------------------------------------------------------------------------------
	public void InitPopup()
	{
		// The 10-character limit matches the upper bound that ChangeName enforces.
		_input = transform.FindChild("Input").GetComponent<UIInput>();
		_input.characterLimit = 10;
		// Handlers are cleared before they are added, so calling InitPopup again does not register
		// them twice.
		_input.onSubmit.Clear();

		EventDelegate ed = new EventDelegate(this, "OnSubmit");
		_input.onSubmit.Add(ed);

		_input.onChange.Clear();
		ed = new EventDelegate(this, "OnChange");
		_input.onChange.Add(ed);

		// An empty name marks a first-time user, for whom an analytics event is logged; only users
		// who already have a name get the Close button turned on.
		if(Global.Instance._GameData._userName.Length == 0)
		{
			AnalyticsIntegration.Instance.LogFirstTimeExperience("nick_try");
		}
		else
		{
			transform.FindChild("Close").gameObject.SetActive(true);
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void OnChange()
	{

	}
	//-------------------------------------------------------------------------------------------------------
	public void OnSubmit()
	{
		// Removes line breaks from the label and writes the result back to the value, so the name
		// sent on OK has none.
		if(_input.label.text.Contains(System.Environment.NewLine))
		{
			string convertString = _input.label.text;
			convertString = convertString.Replace(System.Environment.NewLine, string.Empty);
			_input.label.text = convertString;
			_input.value = convertString;
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void ChangeName(string name, UIButton reqButton)
	{
		if(TableManager.Instance.CheckProhibitedWords(name))
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));
			return;
		}

		// 2 ~ 10글자 이내.
		if(2 > name.Length || 10 < name.Length)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54864));
			return;
		}

		// The INPUTFILTER pattern comes from game config; Regex.IsMatch succeeds if the pattern
		// matches anywhere in the name, and any whitespace fails the check, so "ab c" is refused.
		string inputFilter = TableManager.GameConfig("INPUTFILTER");
		if(Regex.IsMatch(name, @"[\s]", RegexOptions.None) == true
			|| Regex.IsMatch(name, inputFilter, RegexOptions.None) == false)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54865));
			return;
		}

		// 스토리지에서 와이프로 변경시 이쪽으로.
		if(_storage != null)
		{
			WWWRecvStorage www = WebConnector.Instance.Add<WWWRecvStorage>();
			www._inputParam._listData.Add(_storage);
			www._inputParam._userName = name;
			www._reqButton = reqButton;
			www.Req();
		}
		else if(_item != null)
		{
			// 아이템 사용으로 변경시 이쪽으로.
			WWWUseItem www = WebConnector.Instance.Add<WWWUseItem>();
			// The item path always uses one item and does not attach the pressed button to the
			// request.
			www._inputParam._count = 1;
			www._inputParam._useItem = _item;
			www._inputParam._userName = name;
			www.Req();
		}
		else
		{
			WWWChangeName www = WebConnector.Instance.Add<WWWChangeName>();
			www._inputParam._userName = name;
			www._reqButton = reqButton;
			www.Req();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void ChangeSuccess()
	{
		AnalyticsIntegration.Instance.LogFirstTimeExperience("nick_complete");
		
		// 유저 이름변경 성공으로 월드화면 변경.
		SceneDirector.ChangeScene( "World" );
	}
	//-------------------------------------------------------------------------------------------------------
	public override void Message( UIButton btn )
	{
		// OK sends the input's current value, so the checks in ChangeName run on each press.
		if( btn.gameObject.name.Equals("OK") )
		{
			// 유저 이름 변경 패킷 전송.
			ChangeName(_input.value, btn);
		}
        else if (btn.gameObject.name.Equals("Close"))
        {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
	}
}
