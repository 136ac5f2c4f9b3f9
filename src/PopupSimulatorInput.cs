/*
 * Popup that reads a play count from a text input, clamps it to between 1 and MAX_PLAY_COUNT and
 * passes it to the current SimulatorScene's Simulator call.
 */
using UnityEngine;

public class PopupSimulatorInput : PopupBase 
{
	public const int MAX_PLAY_COUNT = 100;
	
	Transform _inputSet;
	UIInput _playCount;

	/// <summary>
	/// Must run before Message, which reads the cached input field.
	/// </summary>
	public void InitPopup()
	{
		_inputSet = transform.Find("InputSet");
		_playCount = _inputSet.Find("PlayCount").GetComponent<UIInput>();
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("OK"))
		{
			int input;
			// Non-numeric or empty text becomes 0 and then clamps to 1; for example "250" becomes
			// 100 and "-3" becomes 1.
			if(!int.TryParse(_playCount.value, out input))
			{
				input = 0;
			}
			if(input <= 0 )
			{
				input = 1;
			}
			else if(input > MAX_PLAY_COUNT)
			{
				input = MAX_PLAY_COUNT;
			}

			SimulatorScene curScene = SceneDirector.GetCurScene() as SimulatorScene;
			curScene.Simulator(input);

			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		
	}
}
