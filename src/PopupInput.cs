/*
 * Asks for a user to search for, either by name or by code depending on the USER_SEARCHTYPE
 * setting, validates the text and sends a user lookup request. InitPopup reads the mode, sets the
 * prompt and length limit, and wires the input's submit and change events. Message runs the checks
 * when a button other than a close button is pressed.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class PopupInput : PopupBase
{
	public enum InputType
	{
		None = 0,
		UserName,
		UserCode,
		Max,
	}

	InputType _inputType;
	UIInput _input;

	public void InitPopup()
	{
		// The setting is parsed as the enum's integer, so 1 selects names and 2 selects codes.
		_inputType = (InputType)int.Parse(TableManager.Instance.GetGameConfig("USER_SEARCHTYPE"));

		int uiStringID = 63512;
		if (_inputType == InputType.UserName)
		{
			uiStringID = 63512;
		}
		else if (_inputType == InputType.UserCode)
		{
			uiStringID = 63514;
		}
		
		UILabel label = transform.FindChild("Msg").GetComponent<UILabel>();
		label.text = TableManager.String(uiStringID);

		_input = transform.FindChild("Input").GetComponent<UIInput>();

		// Names allow 10 characters and codes allow 8, matching the length checks in Message.
		if(_inputType == InputType.UserName)
		{
			_input.characterLimit = 10;
		}
		else
		{
			_input.characterLimit = 8;
		}

		_input.onSubmit.Clear ();
		// NGUI binds these delegates by method name, so renaming OnSubmit or OnChange breaks the
		// binding.
		EventDelegate evt = new EventDelegate (this, "OnSubmit");
		_input.onSubmit.Add (evt);
		
		_input.onChange.Clear ();
		evt = new EventDelegate (this, "OnChange");
		_input.onChange.Add (evt);
	}

	//인풋컴포넌트의 onChange함수에대한 델리게이트 함수이닷 지워서 쓰지마시랑
	public void OnChange()
	{
	}
	
	//인풋컴포넌트의 onSubmit함수에대한 델리게이트 함수이닷 지워서 쓰지마시랑
	public void OnSubmit()
	{
		// Strips the platform newline from the text, keeping the label and the stored value in
		// step.
		if (_input.label.text.Contains (System.Environment.NewLine)) 
		{
			string text = _input.label.text;
			text = text.Replace(System.Environment.NewLine, string.Empty);
			
			_input.label.text = text;
			_input.value = text;
		}
	}

	public override void Message ( UIButton btn )
	{
		if (btn.gameObject.name.Equals ("No") || btn.gameObject.name.Equals ("Close")) 
		{
			PopupManager.Instance.Close ( gameObject , Define.PopupAnimation.Close );
		}
		else if (_inputType == InputType.UserName)
		{
			string input = _input.label.text;
			// 본인 닉네임과 같은 닉네임 검색시 에러메세지 리턴
			string inputLower = input.ToLower ();
			// The comparison ignores case, so searching for one's own name in any mix of cases is
			// rejected.
			string ourUserNameLower = Global.Instance._GameData._userName.ToLower ();

			//본인 닉네임
			if( ourUserNameLower.Equals (inputLower) )
			{
				InstanceMsg.Instance.AddMsg(53660, InstanceMsg.Position.Top, 1.0f);
				return ;
			}

			//금지 닉네임인지.
			if( TableManager.Instance.CheckProhibitedWords( input ) )
			{
				InstanceMsg.Instance.AddMsg(53659, InstanceMsg.Position.Top, 1.0f);
				return ;
			}

			// Example: "a" fails as too short. All name rejections share one message.
			if( 2 > input.Length || 10 < input.Length )
			{
				InstanceMsg.Instance.AddMsg(53659, InstanceMsg.Position.Top, 1.0f);
				return ;
			}
			
			string filter = TableManager.GameConfig("INPUTFILTER");
			// Any whitespace fails, and the text must also match the configured filter pattern.
			if (Regex.IsMatch(input, @"[\s]", RegexOptions.None) ||
			    !Regex.IsMatch(input, filter, RegexOptions.None))
			{
				InstanceMsg.Instance.AddMsg(53659, InstanceMsg.Position.Top, 1.0f);
				return ;
			}


			WWWGetUser req = WebConnector.Instance.Add<WWWGetUser >();
			req._inputParam._userName = input;
			req._reqButton = btn;
			req.Req ();
		}
		else if (_inputType == InputType.UserCode) 
		{
			string input = _input.label.text;
			// Codes must be exactly 8 characters. They are upper-cased and sent in the name field.
			if(input.Length != 8)
			{
				InstanceMsg.Instance.AddMsg(53659, InstanceMsg.Position.Top, 1.0f);
				return ;
			}


			WWWGetUser req = WebConnector.Instance.Add<WWWGetUser >();
			req._inputParam._userName = input.ToUpper();
			req._reqButton = btn;
			req.Req ();

		}
		
	}
}
