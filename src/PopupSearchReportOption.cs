/*
 * Edits three search-report settings in a popup: a greeting filter, a catch filter, and the camp
 * report check. The two filters are 8-bit masks, each toggled by eight buttons whose sprites show
 * which bits are set. Changes stay in the fields until OK writes all three to Option and copies
 * the camp flag into game data. Close drops them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSearchReportOption : PopupBase {

	/// <summary>
	/// Bit 0 is the "all" flag, and bits 1 to 7 are the individual choices tied to Button2 through
	/// Button8.
	/// </summary>
	int _greetingFilter = 0;

	Dictionary<string, UIButton> _greetingFilterList = new Dictionary<string, UIButton>();

	int _catchFilter = 0;

	Dictionary<string, UIButton> _catchFilterList = new Dictionary<string, UIButton>();

	bool _checkCampReport = false;
	Transform _checkCampOption;

	public void InitPopup() {
	
		_greetingFilter = Global.Instance._searchReportDataManager.LoadGreetingFilter();
		_catchFilter = Global.Instance._searchReportDataManager.LoadCatchFilter();
		_checkCampReport = (Option.GetOption(Option.OptionType.CheckCampReport) == 1) ? true : false;

		Transform greetingFilter = transform.Find("GreetingOption").Find("Filter1");
		// Button1 through Button8 go into a dictionary with Add, which throws on existing keys, so
		// InitPopup is meant to run once per instance.
		for(int i = 1; i <= 8; ++i) {
			_greetingFilterList.Add("Button" + i, greetingFilter.Find("Button" + i).GetComponent<UIButton>());
			SceneDirector.BuildButtonMessage(greetingFilter.Find("Button" + i).gameObject, this, "SetGreetingFilter");
		}

		Transform skipBattleFilter = transform.Find("SkipBattleOption").Find("Filter1");
		for(int i = 1; i <= 8; ++i) {
			_catchFilterList.Add("Button" + i, skipBattleFilter.Find("Button" + i).GetComponent<UIButton>());
			SceneDirector.BuildButtonMessage(skipBattleFilter.Find("Button" + i).gameObject, this, "SetCatchFilter");
		}

		_checkCampOption = transform.Find("CampOption").Find("Check");
		_checkCampOption.Find("CheckOn").gameObject.SetActive(_checkCampReport);
		SceneDirector.BuildButtonMessage(_checkCampOption.gameObject, this, "CheckCampReport");

		UpdateFilterButtons();
		UpdateCatchFilterButtons();
	}

	/// <summary>
	/// Each set bit paints its button blue and each clear bit paints it gray. A zero mask paints
	/// all eight gray.
	/// </summary>
	void UpdateFilterButtons() {
		if(_greetingFilter == 0) {
			for(int i = 1; i <= 8; ++i) {
				_greetingFilterList["Button" + i].normalSprite = "bigbt01-gray";
			}
			return;
		}

		for(int i = 0; i < 8; ++i) {
			if((_greetingFilter & (1 << i)) > 0) {
				_greetingFilterList["Button" + (i + 1)].normalSprite = "bigbt01-blue";
			}
			else {
				_greetingFilterList["Button" + (i + 1)].normalSprite = "bigbt01-gray";
			}
		}
	}

	void UpdateCatchFilterButtons() {

		if(_catchFilter == 0) {
			for(int i = 1; i <= 8; ++i) {
				_catchFilterList["Button" + i].normalSprite = "bigbt01-gray";
			}
			return;
		}
		
		for(int i = 0; i < 8; ++i) {
			if((_catchFilter & (1 << i)) > 0) {
				_catchFilterList["Button" + (i + 1)].normalSprite = "bigbt01-blue";
			}
			else {
				_catchFilterList["Button" + (i + 1)].normalSprite = "bigbt01-gray";
			}
		}
	}

	/// <summary>
	/// Type 0 toggles between 0 and all eight bits set (255). Any other type clears the "all" bit,
	/// flips its own bit, and sets the "all" bit again once bits 1 to 7 are all on. Example: from
	/// 252, type 1 gives 254, which equals the full set, so the mask becomes 255. From 255, type 2
	/// gives 254 and then 250.
	/// </summary>
	void EnableFilter(int type) {
		if(type > 7)
			return;

		if(type == 0) {	// 전체 버튼
			if((_greetingFilter & 1) != 0) {
				_greetingFilter = 0;
			}
			else {
				for(int i = 0; i <= 7; ++i) {
					_greetingFilter |= 1 << i;
				}
			}
		}
		else {
			_greetingFilter = _greetingFilter & ~1;
			if((_greetingFilter & (1 << type)) != 0) {
				_greetingFilter = _greetingFilter ^ (1 << type);
				if((_greetingFilter & 1) != 0) {
					_greetingFilter = _greetingFilter ^ 1;
				}
			}
			else {
				_greetingFilter = _greetingFilter | (1 << type);
			}

			int all = 0;
			for(int i = 1; i <= 7; ++i) {
				all |= 1 << i;
			}
			if(all == _greetingFilter) {
				_greetingFilter = _greetingFilter ^ 1;
			}
		}
	}

	/// <summary>
	/// Applies the same toggling rules as EnableFilter to the catch mask.
	/// </summary>
	void EnableCatchFilter(int type) {
		if(type > 7)
			return;
		
		if(type == 0) {	// 전체 버튼
			if((_catchFilter & 1) != 0) {
				_catchFilter = 0;
			}
			else {
				for(int i = 0; i <= 7; ++i) {
					_catchFilter |= 1 << i;
				}
			}
		}
		else {
			_catchFilter = _catchFilter & ~1;
			if((_catchFilter & (1 << type)) != 0) {
				_catchFilter = _catchFilter ^ (1 << type);
				if((_catchFilter & 1) != 0) {
					_catchFilter = _catchFilter ^ 1;
				}
			}
			else {
				_catchFilter = _catchFilter | (1 << type);
			}
			
			int all = 0;
			for(int i = 1; i <= 7; ++i) {
				all |= 1 << i;
			}
			if(all == _catchFilter) {
				_catchFilter = _catchFilter ^ 1;
			}
		}

	}

	/// <summary>
	/// A button named ButtonN becomes type N-1, so Button1 is the "all" bit. Names that do not
	/// match change nothing and only repaint.
	/// </summary>
	public void SetGreetingFilter(UIButton btn) {
		for(int i = 1; i <= 8; ++i) {
			if(btn.gameObject.name.Equals("Button" + i)) {
				EnableFilter(i - 1);
				break;
			}
		}
		UpdateFilterButtons();
	}

	public void SetCatchFilter(UIButton btn) {
		for(int i = 1; i <= 8; ++i) {
			if(btn.gameObject.name.Equals("Button" + i)) {
				EnableCatchFilter(i - 1);
				break;
			}
		}
		UpdateCatchFilterButtons();
	}

	/// <summary>
	/// Only the local flag and the check mark change here. The value is saved on OK.
	/// </summary>
	public void CheckCampReport(UIButton btn) {
		_checkCampReport = !_checkCampReport;
		_checkCampOption.Find("CheckOn").gameObject.SetActive(_checkCampReport);
	}
	
	/// <summary>
	/// Close leaves the stored options untouched. OK saves both masks and the camp flag, and the
	/// camp flag is also mirrored into game data.
	/// </summary>
	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("OK")) {
			Option.SetOption(Option.OptionType.GreetingFilter, _greetingFilter);
			Option.SetOption(Option.OptionType.CatchMonsterFilter, _catchFilter);
			Option.SetOption(Option.OptionType.CheckCampReport, _checkCampReport ? 1 : 0);
			Global.Instance._GameData._isCheckCampReport = _checkCampReport;
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}

}
