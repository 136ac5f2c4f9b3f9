/*
 * Shows one guild's details and member list, with controls that depend on the viewer's position in
 * that guild. InitPopup(guildId) finds the widgets and requests the guild info.
 * UpdateInformation(response) stores the position, guild data and medal total, refreshes the
 * header, and then requests the member list, which UpdateList turns into rows. An owner's edits go
 * into _guildInfoAfter, a copy of _guildInfo, and closing sends a change request only if the copy
 * differs. Row buttons report back through Message, which identifies the member by the row's name,
 * the member's user id.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildDetail : PopupBase {
	/// <summary>
	/// The viewer's relation to the shown guild, parsed from the server's position value.
	/// UpdateDetailType and UpdateList use it to decide which buttons and editors appear.
	/// </summary>
	public enum ePosition {
		none,
		member,
		sameOwner,
		owner,
	}
	// 상세화면
	private UILabel _name = null;
	private UIInput _nameInput = null;
	private UILabel _nameInputLabel = null;
	private BoxCollider _nameInputCol = null;
	private UILabel _memberCount = null;
	/// <summary>
	/// Format strings are read once from each label's design-time text, before InitPopup clears
	/// that text.
	/// </summary>
	private string _memberCountFormat = string.Empty;
	private GameObject _joinWay1 = null;
	private GameObject _joinWay2 = null;
	private UILabel _joinWay = null;
	private UILabel _score = null;
	private string _scoreFormat = string.Empty;
	private UILabel _newCount = null;
	private string _newCountFormat = string.Empty;
	private UISprite _nation = null;
	private UIButton _nationBtn = null;

	private GameObject _list = null;
	private UIScrollView _listScrollView = null;
	private UIGrid _listGrid = null;
	private GameObject _listItem = null;
	private List<GameObject> _itemList = new List<GameObject>();
	/// <summary>
	/// Kept in step with _itemList: the member data behind each row. Message looks up names,
	/// positions and logout times here by user id.
	/// </summary>
	private List<GetGuildMemberPramOutPutData> _dataList = new List<GetGuildMemberPramOutPutData>();

	private ePosition _detailType = ePosition.none;
	private int _guildId = 0;
	private GetGuildPramOutPutData _guildInfo = null;
	/// <summary>
	/// Editable copy of _guildInfo. On close, Message compares the two to decide whether to send a
	/// change.
	/// </summary>
	private GetGuildPramOutPutData _guildInfoAfter = null;
	private int _newMemberCount = 0;
	/// <summary>
	/// Sum of _medal over the response's boss-kill entries, shown in the header score.
	/// </summary>
	private int _medal = 0;
	private GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();
	private bool _isVote = false;//투표여부

	/// <summary>
	/// User id of the row most recently pressed. OnBan sends this id after the confirmation box.
	/// </summary>
	private int _selectedItemIdx = 0;
	
	public void InitPopup() {
		// 상세화면
		_name = transform.FindChild("Info").FindChild("Name").GetComponent<UILabel>();
		_nameInput = transform.FindChild("Info").FindChild("Introduction").GetComponent<UIInput>();
		_nameInput.onSubmit.Clear();
		EventDelegate eventDelFnSubmit = new EventDelegate(this, "OnSubmit");
		_nameInput.onSubmit.Add(eventDelFnSubmit);
		_nameInput.onChange.Clear();
		EventDelegate eventDelFnChange = new EventDelegate(this, "OnChange");
		_nameInput.onChange.Add(eventDelFnChange);
		_nameInputLabel = _nameInput.transform.FindChild("Label").GetComponent<UILabel>();
		_nameInputLabel.color = new Color(179.0f / 255.0f, 177.0f / 255.0f, 177.0f / 255.0f);
		_nameInputCol = _nameInput.GetComponent<BoxCollider>();

		_memberCount = transform.FindChild("Info").FindChild("Member").FindChild("Label").GetComponent<UILabel>();
		// Guarded so that a repeated InitPopup does not read the already cleared empty text as the
		// format.
		if (string.IsNullOrEmpty(_memberCountFormat))
			_memberCountFormat = _memberCount.text;

		_memberCount.text = string.Empty;
		_joinWay1 = transform.FindChild("Info").FindChild("JoinWay").FindChild("JoinCheck1").FindChild("Check").gameObject;
		_joinWay2 = transform.FindChild("Info").FindChild("JoinWay").FindChild("JoinCheck2").FindChild("Check").gameObject;
		_joinWay = transform.FindChild("Info").FindChild("JoinWay").FindChild("Label").GetComponent<UILabel>();
		_score = transform.FindChild("Info").FindChild("Point").FindChild("Label").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_scoreFormat))
			_scoreFormat = _score.text;

		_score.text = string.Empty;
		_newCount = transform.FindChild("LeaderBtn").FindChild("NewMember").FindChild("Count").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_newCountFormat))
			_newCountFormat = _newCount.text;

		_newCount.text = string.Empty;
		_nation = transform.FindChild ("Info").FindChild ("Location").FindChild ("NationFlag").GetComponent<UISprite> ();
		_nationBtn = _nation.GetComponent<UIButton>();

		// 리스트
		_listScrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_list = _listScrollView.transform.FindChild("Grid").gameObject;
		_listGrid = _list.GetComponent<UIGrid>();
		// Row prefab that UpdateList clones once per member.
		_listItem = ResManager.GetObject("Prefab/Object/", "Prefab_GuildMemberSet");
	}
	
	public void UpdateDetailType() {
		// A join way of 1 checks the first box and shows string 60106. Any other value checks the
		// second box and shows 60107.
		_joinWay1.SetActive(_guildInfo._joinWay == 1 ? true : false);
		_joinWay2.SetActive(_guildInfo._joinWay == 1 ? false : true);
		_joinWay.text = _guildInfo._joinWay == 1 ? TableManager.String(60106): TableManager.String(60107);

		// Only owner can edit the introduction, nation and join way. none sees Join, member sees
		// Leave, and sameOwner and owner see LeaderBtn with the new-member count filled in.
		if (_detailType == ePosition.none) {
			_nameInputCol.enabled = false;
			_nameInput.enabled = false;
			_nationBtn.enabled = false;

			// 가입버튼, imagebutton_w_L_02
			transform.FindChild("Join").gameObject.SetActive(true);
			// 탈퇴버튼, imagebutton_w_L_02_2
			transform.FindChild("Leave").gameObject.SetActive(false);
			// 신규/권한양도버튼
			transform.FindChild("LeaderBtn").gameObject.SetActive(false);
			_joinWay1.transform.parent.gameObject.SetActive(false);
			_joinWay2.transform.parent.gameObject.SetActive(false);
			_joinWay.gameObject.SetActive(true);
		}else if (_detailType == ePosition.member) {
			_nameInputCol.enabled = false;
			_nameInput.enabled = false;
			_nationBtn.enabled = false;
			transform.FindChild("Join").gameObject.SetActive(false);
			transform.FindChild("Leave").gameObject.SetActive(true);
			transform.FindChild("LeaderBtn").gameObject.SetActive(false);
			_joinWay1.transform.parent.gameObject.SetActive(false);
			_joinWay2.transform.parent.gameObject.SetActive(false);
			_joinWay.gameObject.SetActive(true);
		}else if (_detailType == ePosition.sameOwner) {
			_nameInputCol.enabled = false;
			_nameInput.enabled = false;
			_nationBtn.enabled = false;
			transform.FindChild("Join").gameObject.SetActive(false);
			// 탈퇴버튼, imagebutton_w_L_02_2
			transform.FindChild("Leave").gameObject.SetActive(false);
			// 신규/권한양도버튼
			transform.FindChild("LeaderBtn").gameObject.SetActive(true);
			_newCount.text = string.Format(_newCountFormat, _newMemberCount);
			_joinWay1.transform.parent.gameObject.SetActive(false);
			_joinWay2.transform.parent.gameObject.SetActive(false);
			_joinWay.gameObject.SetActive(true);
		}else if (_detailType == ePosition.owner) {
			_nameInputCol.enabled = true;
			_nameInput.enabled = true;
			_nationBtn.enabled = true;
			transform.FindChild("Join").gameObject.SetActive(false);
			// 탈퇴버튼, imagebutton_w_L_02_2
			transform.FindChild("Leave").gameObject.SetActive(false);
			// 신규/권한양도버튼
			transform.FindChild("LeaderBtn").gameObject.SetActive(true);
			_newCount.text = string.Format(_newCountFormat, _newMemberCount);
			_joinWay1.transform.parent.gameObject.SetActive(true);
			_joinWay2.transform.parent.gameObject.SetActive(true);
			_joinWay.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// _guildId must be set before the calls that follow, since RequestInformation and later
	/// RequestList both send it.
	/// </summary>
	public void InitPopup(int guildId) {
		_guildId = guildId;
		InitPopup();

		RequestInformation();
	}

	public void RequestInformation() {
		WWWGetGuildInfo request = WebConnector.Instance.Add<WWWGetGuildInfo>();
		request._inputParam._guildId = _guildId;
		request.Req();
	}

	public void UpdateInformation() {
		// Built field by field as a new object, so edits to the copy leave _guildInfo untouched as
		// the baseline for the close check.
		_guildInfoAfter = new GetGuildPramOutPutData();
		_guildInfoAfter._guildId = _guildInfo._guildId;
		_guildInfoAfter._guildName = _guildInfo._guildName;
		_guildInfoAfter._joinWay = _guildInfo._joinWay;
		_guildInfoAfter._nationId = _guildInfo._nationId;
		_guildInfoAfter._member = _guildInfo._member;
		_guildInfoAfter._desc = _guildInfo._desc;
		_guildInfoAfter._notice = _guildInfo._notice;
		// 길드명
		_name.text = _guildInfo._guildName;
		// 길드 소개글
		if (!string.IsNullOrEmpty(_guildInfo._desc)) {
			_nameInput.label.text = _guildInfo._desc;
			_nameInput.value = _guildInfo._desc;
			_nameInputLabel.color = new Color(1, 1, 1);
		}else if (_detailType == ePosition.owner) {
			_nameInput.label.text = TableManager.String(60310);
			_nameInput.value = TableManager.String(60310);
		}else {
			_nameInput.label.text = string.Empty;
			_nameInput.value = string.Empty;
		}
		// int.Parse throws if GUILD_MAXMEMBER is not an integer.
		_memberCount.text = string.Format(_memberCountFormat, _guildInfo._member, int.Parse(TableManager.Instance.GetGameConfig("GUILD_MAXMEMBER")));
		_score.text = string.Format(_scoreFormat, _medal);
		// Also updates the flag sprite and button. The id written back equals the one just copied.
		SetNationId(_guildInfoAfter._nationId);

		// UpdateDetailType needs _detailType, which the response overload sets first. RequestList
		// comes last because UpdateList also reads _detailType to pick row buttons.
		UpdateDetailType();
		RequestList();
	}

	public void UpdateInformation(GetGuildInfoParamOutput response) {
		// Enum.Parse accepts either a name or a numeric string, so a position value of 3 becomes
		// owner.
		_detailType = (ePosition)System.Enum.Parse(typeof(ePosition), response._position.ToString());
		_guildInfo = response._data;
		_newMemberCount = response._newMemberCount;
		// Reset before summing so that a repeated response does not add to the previous total.
		_medal = 0;
		foreach (GetGuildBossKillPramOutPutData paramout in response._listData) {
			_medal = _medal + paramout._medal;
		}
		
		_voteData = response._voteData;
		_isVote = response._isVote;
		
		UpdateInformation();
	}

	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")) {
			// save information
			string strIntro = _nameInput.label.text;
			_guildInfoAfter._desc = strIntro;
			// && binds tighter than ||. A join way or nation change always counts, but a
			// description change counts only when the new text also differs from prompt 60310.
			// Example: join way and nation unchanged, old description null, label still showing
			// the prompt, so no request is sent and the popup closes.
			if (_guildInfo._joinWay != _guildInfoAfter._joinWay || _guildInfo._nationId != _guildInfoAfter._nationId || !(_guildInfo._desc ?? string.Empty).Equals(_guildInfoAfter._desc) && !_guildInfoAfter._desc.Equals(TableManager.String(60310))) {
				// The description is cut to 80 chars. Prompt text is sent as empty; that happens
				// only when the join way or nation changed while the prompt was showing.
				if (80 < _guildInfoAfter._desc.Length)
					_guildInfoAfter._desc = _guildInfoAfter._desc.Substring(0, 80);
				if (_guildInfoAfter._desc.Equals(TableManager.String(60310)))
					_guildInfoAfter._desc = string.Empty;

				WWWChangeGuild request = WebConnector.Instance.Add<WWWChangeGuild>();
				request._inputParam._data = _guildInfoAfter;
				request._reqButton = btn;
				request.Req();
			}else {
				PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			}
		}else if (btn.transform.parent.parent.name.Equals("Grid")) {
			int userId = int.Parse(btn.transform.parent.name);
			_selectedItemIdx = userId;
			if (btn.gameObject.name.Equals("GoMap")) {
				// Stores this guild's id in the shared game data before the world-user request. VS
				// does the same before it opens matching.
				Global.Instance._GameData._isWorldGuildDetailPopup = _guildId;
				// Disabled so that further presses cannot queue more world-user requests.
				btn.isEnabled = false;
				WWWGetWorldUser request = WebConnector.Instance.Add<WWWGetWorldUser>();
				request._inputParam._otherUserId = userId;
				request._inputParam._step = 1;
				request._inputParam._type = 1;
				request.Req();
			}else if (btn.gameObject.name.Equals("Ban")) {
				string userName = string.Empty;
				foreach (GetGuildMemberPramOutPutData tableData in _dataList) {
					if (userId == tableData._userId) {
						userName = tableData._userName;
						break;
					}
				}
				
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(60406), userName), OnBan);
			}else if (btn.gameObject.name.Equals("Grade")) {
				byte position = 0;
				foreach (GetGuildMemberPramOutPutData tableData in _dataList) {
					if (userId == tableData._userId) {
						position = tableData._position;
						break;
					}
				}
				WWWChangeGuildMemberPosition request = WebConnector.Instance.Add<WWWChangeGuildMemberPosition>();
				request._inputParam._guildMemberUserId = userId;
				// Toggles the position: 1 becomes 2, and any other value becomes 1.
				request._inputParam._position = position == 1 ? (byte)2 : (byte)1;
				request._reqButton = btn;
				request.Req();
			}else if (btn.gameObject.name.Equals("VS")) {
				Global.Instance._GameData._isWorldGuildDetailPopup = _guildId;
				PopupPvpSearching popup = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open);
				popup.InitPopup(PopupPvpReady.eMatchType.guild_friendShip, PvpMatchingInput.eConsumeType.none, 0, userId);
			}else if (btn.gameObject.name.Equals("Vote")) {
				string userName = string.Empty;
				System.DateTime lastLogoutTime = new System.DateTime();
				foreach (GetGuildMemberPramOutPutData tableData in _dataList) {
					if (userId == tableData._userId) {
						userName = tableData._userName;
						lastLogoutTime = tableData._lastLogoutTime;
						break;
					}
				}
				// Uses UTC plus nine hours, the same clock UpdateList uses to age logout times.
				System.DateTime now = System.DateTime.UtcNow.AddHours(9);
				System.TimeSpan diff = now - lastLogoutTime;
				// 로그아웃 후 지난 일수
				int checkDay = (int)System.Math.Truncate(diff.TotalDays);
				
				// 로그아웃 일수
				int rate = 0;
				// Takes the first entry in list order whose _day the idle days reach. If no entry
				// matches, the rate stays 0 and the vote is dropped without a message.
				foreach (DesignGuildVote design in TableManager.Instance._lstGuildVote) {
					if (checkDay >= design._day) {
						rate = design._rate;
						break;
					}
				}
				if (rate == 0)
					return;
				
				string loginDate = btn.transform.parent.FindChild("LoginDate").GetComponent<UILabel>().text;
				// Member count minus two, times the rate, divided by 10000 and rounded up. The
				// product is computed in int before the division. Example: 12 members at rate 2500
				// gives 10*2500/10000 = 2.5, so the cost is 3. With 2 or fewer members the cost is
				// below 1 and message 53679 shows instead.
				short cost = (short)System.Math.Ceiling((_dataList.Count - 2) * rate / 10000.0);
				if (1 > cost) {
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53679));
					return;
				}
				
				// The row's own LoginDate text goes into the prompt. OnVote runs once the player
				// answers.
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(60551), userName, loginDate, cost), OnVote);
			}
		}else if (btn.gameObject.name.Equals("JoinCheck1")) {
			UpdateJoinWay(PopupGuild.eJoinWay.always);
		}else if (btn.gameObject.name.Equals("JoinCheck2")) {
			UpdateJoinWay(PopupGuild.eJoinWay.recognition);
		}else if (btn.gameObject.name.Equals("NationFlag")) {
			PopupGuildNation popup = PopupManager.Instance.Show<PopupGuildNation>(PopupManager.PopupType.GuildNation, Define.PopupAnimation.Open);
			popup.InitPopup(_guildInfoAfter._nationId);
		}else if (btn.gameObject.name.Equals("NewMember")) {
			PopupGuildNewMember popup = PopupManager.Instance.Show<PopupGuildNewMember>(PopupManager.PopupType.GuildNewMember, Define.PopupAnimation.Open);
			popup.InitPopup(_guildInfo._guildId);
		}else if (btn.gameObject.name.Equals("Leave")) {
			// Leaving requires a guild id of at least 1 in the game data.
			if (1 > Global.Instance._GameData._guildId) {
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "guild not join");
				return;
			}
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(60414), _guildInfo._guildName), OnLeave);
		}else if (btn.gameObject.name.Equals("Join")) {
			// A guild id above 0 means the player already belongs to a guild, so joining stops
			// here.
			if (0 < Global.Instance._GameData._guildId) {
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60416);
				return;
			}
			WWWJoinGuild request = WebConnector.Instance.Add<WWWJoinGuild>();
			request._inputParam._guildId = _guildInfo._guildId;
			request._reqButton = btn;
			request.Req();
		}
	}
	
	/// <summary>
	/// Each MsgBox callback closes the box whichever button was pressed. Only Yes sends a request.
	/// </summary>
	public void OnBan(GameObject popupObj, UIButton btn) {
		if (btn.gameObject.name.Equals("Yes")) {
			WWWBanGuildMember request = WebConnector.Instance.Add<WWWBanGuildMember>();
			// Sends the user id stored when Ban was pressed.
			request._inputParam._guildMemberUserId = _selectedItemIdx;
			request.Req();
		}
		MsgBox.Instance.Close(popupObj);
	}
	
	public void OnVote(GameObject popupObj, UIButton btn) {
		if (btn.gameObject.name.Equals("Yes")) {
			WWWGuildVotePropose request = WebConnector.Instance.Add<WWWGuildVotePropose>();
			request._inputParam._type = 1;
			request.Req();
		}
		MsgBox.Instance.Close(popupObj);
	}

	public void OnLeave(GameObject popupObj, UIButton btn) {
		if (btn.gameObject.name.Equals("Yes")) {
			WWWLeaveGuildMember request = WebConnector.Instance.Add<WWWLeaveGuildMember>();
			request._inputParam._guildId = _guildInfo._guildId;
			request.Req();
		}
		MsgBox.Instance.Close(popupObj);
	}

	public void UpdateJoinWay(PopupGuild.eJoinWay joinWay) {
		// Writes only to the copy. The close handler later compares it with _guildInfo.
		_guildInfoAfter._joinWay = (byte)joinWay;
		// Follows the byte value the same way UpdateDetailType does: 1 checks the first box, and
		// anything else checks the second.
		_joinWay1.SetActive(_guildInfoAfter._joinWay == 1 ? true : false);
		_joinWay2.SetActive(_guildInfoAfter._joinWay == 1 ? false : true);
	}

	public void SetNationId(int nationId) {
		_guildInfoAfter._nationId = nationId;
		DesignNation design = TableManager.Instance.getNation(_guildInfoAfter._nationId);
		_nation.atlas = ResManager.GetAtlas(design._folder, design._atlas);
		_nation.spriteName = design._image;
		// Sets the button's normal sprite to the new flag so the button keeps showing it when its
		// state changes.
		_nationBtn.normalSprite = _nation.spriteName;
	}

	public void RequestList() {
		WWWGetGuildMemberList request = WebConnector.Instance.Add<WWWGetGuildMemberList>();
		request._inputParam._guildId = _guildId;
		request.Req();
	}
	
	/// <summary>
	/// Rebuilds every row from scratch. Old rows are destroyed immediately and both lists are
	/// cleared, so _itemList and _dataList stay aligned index by index.
	/// </summary>
	public void UpdateList(GetGuildMemberListParamOutput response) {
		foreach (GameObject tempObj in _itemList) {
			DestroyImmediate(tempObj);
		}
		_itemList.Clear();
		_dataList.Clear();
		GameObject obj = _listItem;

		foreach (GetGuildMemberPramOutPutData tableData in response._listData) {
			GameObject dlgLand = NGUITools.AddChild(_list, obj);
			_itemList.Add(dlgLand);
			_dataList.Add(tableData);
			// The row name is the member's user id, which Message reads back with int.Parse.
			dlgLand.name = string.Format("{0}", tableData._userId);
			// 순위
			UILabel label_number = dlgLand.transform.FindChild("Number").FindChild("Label").GetComponent<UILabel>();
			// The rank is the 1-based row position, in the order the server listed the members.
			label_number.text = string.Format("{0}", _itemList.Count);
			UISprite number = dlgLand.transform.FindChild("Number").FindChild("Background").GetComponent<UISprite>();
			// The first three rows get ranking badges. From the fourth row on, the badge is
			// hidden.
			if (_itemList.Count == 1) {
				number.spriteName = "Ranking_1st";
			}else if (_itemList.Count == 2) {
				number.spriteName = "Ranking_2nd";
			}else if (_itemList.Count == 3) {
				number.spriteName = "Ranking_3rd";
			}else {
				number.gameObject.SetActive(false);
			}
			// 닉네임
			UILabel label_name = dlgLand.transform.FindChild("Name").GetComponent<UILabel>();
			label_name.text = tableData._userName;
			// 직위
			UILabel label_feast = dlgLand.transform.FindChild("Grade").GetComponent<UILabel>();
			// Positions 3 and 2 each have their own string. Any other value uses 60308.
			label_feast.text = (tableData._position == 3 ? TableManager.String(60306) : tableData._position == 2 ? TableManager.String(60307) : TableManager.String(60308));
			// 길드명예
			UILabel label_customtitle = dlgLand.transform.FindChild("Honor").GetComponent<UILabel>();
			DesignHonor tableHonor = TableManager.Instance.GetDesignHonorByPoint(tableData._honor);
			label_customtitle.text = string.Format("{0} {1}", TableManager.String(tableHonor._name), TableManager.String(tableHonor._subName));
			// 길드메달
			UILabel label_province = dlgLand.transform.FindChild("Score").GetComponent<UILabel>();
			// Reads the row label's text as the format only if the header format is still empty.
			if (string.IsNullOrEmpty(_scoreFormat))
				_scoreFormat = label_province.text;

			label_province.text = string.Format(_scoreFormat, tableData._guildMedal);
			// 마지막 접속 시간
			UILabel label_city = dlgLand.transform.FindChild("LoginDate").GetComponent<UILabel>();
			System.DateTime now = System.DateTime.UtcNow.AddHours(9);
			System.TimeSpan diff = now - tableData._lastLogoutTime;
			// Checked from longest to shortest: 30 days or more, then days, then hours, then under
			// an hour. TotalDays and TotalHours are fractional doubles passed straight to the
			// format.
			if (30.0 <= diff.TotalDays) {
				label_city.text = TableManager.String(60316);
			}else if (1.0 <= diff.TotalDays) {
				label_city.text = string.Format(TableManager.String(60315), diff.TotalDays);
			}else if (1.0 <= diff.TotalHours) {
				label_city.text = string.Format(TableManager.String(60314), diff.TotalHours);
			}else {
				label_city.text = TableManager.String(60317);
			}

			// The Grade button stays usable only for an owner viewing their own guild, and never
			// on the viewer's own row.
			if (response._guildId != Global.Instance._GameData._guildId
			    || _detailType != ePosition.owner
			    || tableData._userId == Global.Instance._GameData._userId) {
				UIButton btn = dlgLand.transform.FindChild("Grade").GetComponent<UIButton>();
				btn.enabled = false;
				btn.transform.FindChild("MemberButton").gameObject.SetActive(false);
			}
			// Ban is hidden on rows of another guild, for plain members, on the viewer's own row,
			// and for sameOwner on rows whose position is not 1.
			if (response._guildId != Global.Instance._GameData._guildId
			    || _detailType == ePosition.member
			    || tableData._userId == Global.Instance._GameData._userId
			    || (_detailType == ePosition.sameOwner && tableData._position != 1)) {
				dlgLand.transform.FindChild("Ban").gameObject.SetActive(false);
			}
			// Vote shows only when no vote is in progress (vote guild id and type both 0), the
			// row's member has been away at least _minGuildVote days, the viewer is not owner, and
			// the row has position 3.
			if (_voteData._guildId == 0 && _voteData._type == 0
			    && diff.TotalDays >= TableManager.Instance._minGuildVote
			    && _detailType != ePosition.owner
			    && tableData._position == 3) {
				dlgLand.transform.FindChild("Vote").gameObject.SetActive(true);
			}else {
				dlgLand.transform.FindChild("Vote").gameObject.SetActive(false);
			}
			
			// GoMap and VS appear only for other members of the viewer's own guild. Otherwise Ban
			// and Vote are hidden too, overriding the checks above.
			if (response._guildId == Global.Instance._GameData._guildId && tableData._userId != Global.Instance._GameData._userId) {
				dlgLand.transform.FindChild("GoMap").gameObject.SetActive(true);
				dlgLand.transform.FindChild("VS").gameObject.SetActive(true);
			}else {
				dlgLand.transform.FindChild("GoMap").gameObject.SetActive(false);
				dlgLand.transform.FindChild("VS").gameObject.SetActive(false);
				dlgLand.transform.FindChild("Ban").gameObject.SetActive(false);
				dlgLand.transform.FindChild("Vote").gameObject.SetActive(false);
			}
			
			SceneDirector.BuildButtonMessage(dlgLand, this);
		}
		// The grid is repositioned only when there are two or more rows.
		if (1 < _itemList.Count)
			_listGrid.Reposition();

		_listScrollView.ResetPosition();
		// With fewer than seven rows the scroll view is disabled after being reset, so the list
		// stays fixed.
		if (7 > _itemList.Count)
			_listScrollView.enabled = false;
		else
			_listScrollView.enabled = true;
	}

	public void OnSubmit() {
	}
	
	/// <summary>
	/// Turns the text white once the field has content and cuts input past 80 chars. The close
	/// handler applies the same limit again.
	/// </summary>
	public void OnChange() {
		string stTxt = _nameInput.label.text;
		if (string.IsNullOrEmpty(stTxt))
			return;
		
		_nameInputLabel.color = new Color(1, 1, 1);
		if (80 < stTxt.Length) {
			_nameInput.label.text = stTxt.Substring(0, 80);
			_nameInput.value = stTxt.Substring(0, 80);
		}
	}
}
