/*
 * Battle log panel with a combined text list and one list per player, switched by three tab
 * buttons and hidden or shown by a toggle. initialize must run first: it caches the widgets by
 * fixed child paths, selects the combined tab and sets _init. setString then routes each line to
 * the logs, and Message reacts to buttons by their GameObject name.
 */
using UnityEngine;

public class BattleLog : MonoBehaviour
{
	/// <summary>
	/// _init is set only by initialize; until then clear and setString return without effect,
	/// because the widget fields are still null.
	/// </summary>
	private bool _init;

	private UILabel _labelAll;

	private UILabel _labelPlayer1;

	private UILabel _labelPlayer2;

	private UITextList _textListAll;

	private UITextList _textListPlayer1;

	private UITextList _textListPlayer2;

	private GameObject _all;

	private GameObject _player1;

	private GameObject _player2;

	private GameObject _btnSet;

	private GameObject _onObject;

	/// <summary>
	/// _isState starts false and flips on each Toggle press, so it tracks whether the On panel was
	/// last shown.
	/// </summary>
	private bool _isState;

	public void clear()
	{
		if (_init)
		{
			_labelAll.text = string.Empty;
			_labelPlayer1.text = string.Empty;
			_labelPlayer2.text = string.Empty;
			_textListAll.Clear();
			_textListPlayer1.Clear();
			_textListPlayer2.Clear();
		}
	}

	public void initialize()
	{
		base.transform.gameObject.SetActive(true);
		base.transform.FindChild("Toggle").gameObject.SetActive(true);
		// The paths below must exist under this object; FindChild returns null for a missing
		// child, which makes the next call throw.
		_labelAll = base.transform.FindChild("On").FindChild("Set").FindChild("All")
			.FindChild("label1")
			.GetComponent<UILabel>();
		_textListAll = base.transform.FindChild("On").FindChild("Set").FindChild("All")
			.FindChild("col1")
			.GetComponent<UITextList>();
		_labelPlayer1 = base.transform.FindChild("On").FindChild("Set").FindChild("Player1")
			.FindChild("label2")
			.GetComponent<UILabel>();
		_textListPlayer1 = base.transform.FindChild("On").FindChild("Set").FindChild("Player1")
			.FindChild("col2")
			.GetComponent<UITextList>();
		_labelPlayer2 = base.transform.FindChild("On").FindChild("Set").FindChild("Player2")
			.FindChild("label3")
			.GetComponent<UILabel>();
		_textListPlayer2 = base.transform.FindChild("On").FindChild("Set").FindChild("Player2")
			.FindChild("col3")
			.GetComponent<UITextList>();
		_all = base.transform.FindChild("On").FindChild("Set").FindChild("All").gameObject;
		_player1 = base.transform.FindChild("On").FindChild("Set").FindChild("Player1").gameObject;
		_player2 = base.transform.FindChild("On").FindChild("Set").FindChild("Player2").gameObject;
		_btnSet = base.transform.FindChild("On").FindChild("btnSet").gameObject;
		_onObject = base.transform.FindChild("On").gameObject;
		// Default view: the combined list is visible, its button uses the red sprite, and both
		// player buttons are gray.
		_all.SetActive(true);
		_player1.SetActive(false);
		_player2.SetActive(false);
		_btnSet.transform.FindChild("AllBtn").GetComponent<UIButton>().normalSprite = "bigbt01-red";
		_btnSet.transform.FindChild("Player1Btn").GetComponent<UIButton>().normalSprite = "bigbt01-gray";
		_btnSet.transform.FindChild("Player2Btn").GetComponent<UIButton>().normalSprite = "bigbt01-gray";
		base.transform.gameObject.SetActive(true);
		SceneDirector.BuildButtonMessage(base.gameObject, this, "Message");
		_init = true;
		// clear is called only after _init is set, because it does nothing while _init is false.
		clear();
	}

	public void setString(bool isPlayer1, object str)
	{
		if (_init)
		{
			// Each line goes to Log.Normal, to the combined list and to exactly one player's list
			// chosen by isPlayer1; list entries get a trailing newline.
			Log.Normal(str);
			_textListAll.Add(str + "\n");
			if (isPlayer1)
			{
				_textListPlayer1.Add(str + "\n");
			}
			else
			{
				_textListPlayer2.Add(str + "\n");
			}
		}
	}

	private void Message(UIButton btn)
	{
		// Dispatches on the pressed button's GameObject name, and any other name leaves the panel
		// unchanged. Each tab branch shows one panel, hides the other two, appends a marker line
		// to the shown list and makes only that tab's sprite red.
		if (btn.gameObject.name.Equals("AllBtn"))
		{
			_all.gameObject.SetActive(true);
			_player1.gameObject.SetActive(false);
			_player2.gameObject.SetActive(false);
			_textListAll.Add($"[FFFF00]모든 플레이어 전환\n");
			_btnSet.transform.FindChild("AllBtn").GetComponent<UIButton>().normalSprite = "bigbt01-red";
			_btnSet.transform.FindChild("Player1Btn").GetComponent<UIButton>().normalSprite = "bigbt01-gray";
			_btnSet.transform.FindChild("Player2Btn").GetComponent<UIButton>().normalSprite = "bigbt01-gray";
		}
		else if (btn.gameObject.name.Equals("Player1Btn"))
		{
			_all.gameObject.SetActive(false);
			_player1.gameObject.SetActive(true);
			_player2.gameObject.SetActive(false);
			_textListPlayer1.Add($"[FFFF00]플레이어1 전환\n");
			_btnSet.transform.FindChild("AllBtn").GetComponent<UIButton>().normalSprite = "bigbt01-gray";
			_btnSet.transform.FindChild("Player1Btn").GetComponent<UIButton>().normalSprite = "bigbt01-red";
			_btnSet.transform.FindChild("Player2Btn").GetComponent<UIButton>().normalSprite = "bigbt01-gray";
		}
		else if (btn.gameObject.name.Equals("Player2Btn"))
		{
			_all.gameObject.SetActive(false);
			_player1.gameObject.SetActive(false);
			_player2.gameObject.SetActive(true);
			_textListPlayer2.Add($"[FFFF00]플레이어2 전환\n");
			_btnSet.transform.FindChild("AllBtn").GetComponent<UIButton>().normalSprite = "bigbt01-gray";
			_btnSet.transform.FindChild("Player1Btn").GetComponent<UIButton>().normalSprite = "bigbt01-gray";
			_btnSet.transform.FindChild("Player2Btn").GetComponent<UIButton>().normalSprite = "bigbt01-red";
		}
		else if (btn.gameObject.name.Equals("Toggle"))
		{
			// The Toggle button shows or hides the On panel; while the panel is shown the label
			// reads OFF on red, and while it is hidden the label reads ON on yellow.
			_isState = !_isState;
			_onObject.gameObject.SetActive(_isState);
			if (_isState)
			{
				btn.GetComponent<UIButton>().normalSprite = "bigbt01-red";
				btn.transform.FindChild("label").GetComponent<UILabel>().text = "OFF";
			}
			else
			{
				btn.GetComponent<UIButton>().normalSprite = "bigbt01-yellow";
				btn.transform.FindChild("label").GetComponent<UILabel>().text = "ON";
			}
		}
	}
}
