/*
 * Runs the guild-creation popup. InitPopup must be called first: it looks up the child widgets,
 * sets the join way to always and shows nation 1. Button presses reach Message, which checks the
 * typed name against several rules before sending a create request with the name, join way and
 * nation id. SetNationId and SetJoinWay each store a choice and update the widgets that show it.
 */
using UnityEngine;

public class PopupGuildCreate : PopupBase {

	private UIInput _nameInput = null;
	private UILabel _nameInputLabel = null;
	
	private GameObject _joinWay1 = null;
	private GameObject _joinWay2 = null;
	private PopupGuild.eJoinWay _joinWay = PopupGuild.eJoinWay.always;

	private UILabel _nation = null;
	private UISprite _nationFlag = null;
	/// <summary>
	/// Nation id sent with the create request. It starts at 1 and changes only through SetNationId.
	/// </summary>
	private int _nationId = 1;

	public void InitPopup() {
		_nameInput = transform.FindChild("NameInput").GetComponent<UIInput>();
		_nameInput.onSubmit.Clear();
		_nameInput.onChange.Clear();
		EventDelegate eventDelFnInput = new EventDelegate(this, "OnChange");
		_nameInput.onChange.Add(eventDelFnInput);
		_nameInputLabel = _nameInput.transform.FindChild("Label").GetComponent<UILabel>();
		// Starts in a grey hint colour. OnChange switches it to black once the field holds text.
		_nameInputLabel.color = new Color(179.0f / 255.0f, 177.0f / 255.0f, 177.0f / 255.0f);

		_joinWay1 = transform.FindChild("JoinCheck1").FindChild("Check").gameObject;
		_joinWay2 = transform.FindChild("JoinCheck2").FindChild("Check").gameObject;
		SetJoinWay(PopupGuild.eJoinWay.always);

		
		_nation = transform.FindChild("Nation").FindChild("Label").GetComponent<UILabel>();
		DesignNation design = TableManager.Instance.getNation(_nationId);
		_nation.text = TableManager.String(design._name);

		_nationFlag = transform.FindChild("Nation").FindChild("NationFlag").GetComponent<UISprite>();
		_nationFlag.atlas = ResManager.GetAtlas(design._folder, design._atlas);
		_nationFlag.spriteName = design._image;

		// A nation whose _index is 1 is shown as its name label, and any other nation as its flag
		// sprite. SetNationId makes the same choice.
		if (design._index == 1) {
			_nation.gameObject.SetActive (true);
			_nationFlag.gameObject.SetActive (false);
		} else {
			_nation.gameObject.SetActive(false);
			_nationFlag.gameObject.SetActive (true);
		}
		
		UILabel cost = transform.FindChild("OK").FindChild("Cost").GetComponent<UILabel>();
		// The label's design-time text is the format string, so the configured price fills its
		// placeholder. long.Parse throws if GUILD_MAKEPRICE is not a whole number.
		cost.text = string.Format(cost.text, long.Parse(TableManager.Instance.GetGameConfig("GUILD_MAKEPRICE")));
	}

	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}else if (btn.gameObject.name.Equals("OK")) {
			// 길드명 최종체크
			string guildName = _nameInput.label.text;
			// Reads the label rather than the input value, so text equal to string 60156 is
			// rejected the same way as an empty name.
			if (string.IsNullOrEmpty(guildName) || guildName.Equals(TableManager.String(60156))) {
				// 길드명을 입력하세요.
				InstanceMsg.Instance.AddMsg(60402, InstanceMsg.Position.Center, 1.0f);
				return;
			}

			// The checks run in a fixed order and stop at the first failure: gold, then prohibited
			// words, then length, then characters.
			if (Global.Instance._GameData._gold < long.Parse(TableManager.Instance.GetGameConfig("GUILD_MAKEPRICE"))) {
				// 보유 하고 있는 큐빅이 부족합니다.
				InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Center, 1.0f);
				return;
			}
			if (TableManager.Instance.CheckProhibitedWords (guildName)) {
				MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_One, 60405);
				return;
			}
			// Accepts lengths 2 to 12 inclusive, counted in UTF-16 chars. A 1-char or 13-char name
			// fails.
			if (2 > guildName.Length || 12 < guildName.Length) {
				MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_One, 60404);
				return;
			}
			string checkFilter = TableManager.GameConfig ("INPUTFILTER");
			// Any whitespace character fails. The name must also match the configured INPUTFILTER
			// pattern, and IsMatch tests for a match anywhere in the name unless the pattern
			// itself is anchored.
			if (System.Text.RegularExpressions.Regex.IsMatch (guildName, @"[\s]")
				|| !System.Text.RegularExpressions.Regex.IsMatch (guildName, checkFilter)) {
				MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_One, 60405);
				return;
			}
			WWWCreateGuild request = WebConnector.Instance.Add<WWWCreateGuild>();
			request._inputParam._guildName = guildName;
			// The enum value is sent as a byte.
			request._inputParam._joinWay = (byte)_joinWay;
			request._inputParam._nationId = _nationId;
			
			request._reqButton = btn;
			request.Req();
		}else if (btn.gameObject.name.Equals("Nation")) {
			PopupGuildNation popup = PopupManager.Instance.Show<PopupGuildNation>(PopupManager.PopupType.GuildNation, Define.PopupAnimation.Open);
			// Opens the nation picker seeded with the current id.
			popup.InitPopup(_nationId);
		}else if (btn.gameObject.name.Equals("JoinCheck1")) {
			SetJoinWay(PopupGuild.eJoinWay.always);
		}else if (btn.gameObject.name.Equals("JoinCheck2")) {
			SetJoinWay(PopupGuild.eJoinWay.recognition);
		}
	}

	public void OnChange() {
		string stTxt = _nameInput.label.text;
		if (string.IsNullOrEmpty(stTxt))
			return;
		
		_nameInputLabel.color = new Color(0.0f, 0.0f, 0.0f);
	}

	public void SetNationId(int nationId) {
		_nationId = nationId;
		DesignNation design = TableManager.Instance.getNation(_nationId);
		_nation.text = TableManager.String(design._name);
		
		_nationFlag.atlas = ResManager.GetAtlas(design._folder, design._atlas);
		_nationFlag.spriteName = design._image;

		if (design._index == 1) {
			_nation.gameObject.SetActive (true);
			_nationFlag.gameObject.SetActive (false);
		} else {
			_nation.gameObject.SetActive(false);
			_nationFlag.gameObject.SetActive (true);
		}
	}
	
	/// <summary>
	/// Stores the choice and shows only the matching check mark. A value that is neither always nor
	/// recognition hides both marks.
	/// </summary>
	public void SetJoinWay(PopupGuild.eJoinWay joinWay) {
		_joinWay = joinWay;
		_joinWay1.SetActive(joinWay == PopupGuild.eJoinWay.always ? true : false);
		_joinWay2.SetActive(joinWay == PopupGuild.eJoinWay.recognition ? true : false);
	}
}
