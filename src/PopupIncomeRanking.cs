/*
 * Shows weekly income rankings in three tabs (this week, last week, and per-turn income this
 * week), fetching each from the server and caching the results in static arrays shared by every
 * popup instance. InitPopup finds the UI nodes and selects the current-week tab. UpdateTab
 * switches the highlighted tab and calls Request, which either redraws from the cache or sends a
 * web request. The response comes back through UpdateList(list), which stores it for the active
 * tab, rebuilds the rows and lifts the block that stops tab changes while a request is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupIncomeRanking: PopupBase
{
	/// <summary>
	/// Per-tab flag meaning a request has been sent; it is set before the response arrives, so a
	/// reopened tab shows the cache, once a response has filled it, instead of requesting again.
	/// </summary>
	private static bool[] _isUpdate = new bool[(int)eWeek.max];
	/// <summary>
	/// Cached rows per tab, indexed by eWeek. Like _isUpdate it is static, so the data outlives a
	/// closed popup and is reused when a new one opens.
	/// </summary>
	private static List<GetIncomeRankingPramOutPutData>[] _ranking = new List<GetIncomeRankingPramOutPutData>[(int)eWeek.max];

	public enum eWeek
	{
		cur,
		prev,
		cur_turn,
		max,
	}

	private GameObject[] _tabOn = new GameObject[(int)eWeek.max];
	private GameObject[] _tabOff = new GameObject[(int)eWeek.max];
	/// <summary>
	/// Starts at max, which no tab button passes, so the first UpdateTab(cur) from InitPopup is not
	/// skipped by the same-tab check.
	/// </summary>
	private eWeek _tab = eWeek.max;
	private Transform _myRecord;
	private UILabel _myRecordRank;
	private UILabel _myRecordName;
	private UILabel _myRecordGuild;
	private UILabel _myRecordProfit;
	private UIScrollView _scrollView;
	private UIGrid _grid;
	private GameObject _prefab;
	private List<GameObject> _objList = new List<GameObject>();
	/// <summary>
	/// True while a ranking request is in flight. UpdateTab returns early during that time, so _tab
	/// cannot change before the response is stored under it.
	/// </summary>
	private bool _isUpdateBlock;


	public void InitPopup()
	{
		_myRecord = transform.FindChild("MyRecord");
		_myRecordRank = _myRecord.FindChild("Ranking").GetComponent<UILabel>();
		_myRecordName = _myRecord.FindChild("Name").GetComponent<UILabel>();
		_myRecordGuild = _myRecord.FindChild("Guild").GetComponent<UILabel>();
		_myRecordProfit = _myRecord.FindChild("Record").GetComponent<UILabel>();

		_scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		_prefab = ResManager.GetObject("Prefab/Object/", "Prefab_IncomeRankingSet");

		_tabOn[0] = transform.FindChild("TabThisWeek").FindChild("On").gameObject;
		_tabOff[0] = transform.FindChild("TabThisWeek").FindChild("Off").gameObject;
		_tabOn[1] = transform.FindChild("TabLastWeek").FindChild("On").gameObject;
		_tabOff[1] = transform.FindChild("TabLastWeek").FindChild("Off").gameObject;
		_tabOn[2] = transform.FindChild("TabTurnIncomeThisWeek").FindChild("On").gameObject;
		_tabOff[2] = transform.FindChild("TabTurnIncomeThisWeek").FindChild("Off").gameObject;

		UpdateTab(eWeek.cur);
	}

	/// <summary>
	/// Lifts the in-flight block without storing any data, so tabs can be switched again, and shows
	/// a top message.
	/// </summary>
	public void ResetBlock()
	{
		_isUpdateBlock = false;
		InstanceMsg.Instance.AddMsg(63510, InstanceMsg.Position.Top, 1f);
	}

	/// <summary>
	/// Clears every tab's request flag, so each tab fetches again the next time it is shown. Cached
	/// lists stay until a response replaces them.
	/// </summary>
	static public void ResetUpdate()
	{
		_isUpdate [(int)eWeek.cur] = false;
		_isUpdate [(int)eWeek.prev] = false;
		_isUpdate [(int)eWeek.cur_turn] = false;
	}
	/// <summary>
	/// Clears only the two current-week flags, so last week's cached ranking is kept.
	/// </summary>
	static public void ResetUpdateCur()
	{
		_isUpdate [(int)eWeek.cur] = false;
		_isUpdate [(int)eWeek.cur_turn] = false;
	}

	public void UpdateTab(eWeek tab)
	{
		if (_isUpdateBlock)
			return;

		if (_tab == tab)
			return;

		_tab = tab;

		_tabOn[0].SetActive(_tab == eWeek.cur);
		_tabOff[0].SetActive(_tab != eWeek.cur);

		_tabOn[1].SetActive(_tab == eWeek.prev);
		_tabOff[1].SetActive(_tab != eWeek.prev);

		_tabOn[2].SetActive(_tab == eWeek.cur_turn);
		_tabOff[2].SetActive(_tab != eWeek.cur_turn);

		Request();
	}

	public void Request()
	{
		int curWeek = Util.getweekofyear();

		// Reuses the cache only when a request was sent and a response has filled the list. A
		// flagged tab whose list is still null sends again.
		if (_isUpdate [(int)_tab] && _ranking [(int)_tab] != null)
		{
			UpdateList();
		}
		else
		{
			_isUpdate [(int)_tab] = true;
			_isUpdateBlock = true;

			int prevWeek = Util.getprevweekofyear();

			// cur and prev share the plain ranking request and differ only by week number.
			// cur_turn goes to the per-turn request with the current week.
			if (_tab == eWeek.cur || _tab == eWeek.prev)
			{
				WWWGetIncomeRanking req = WebConnector.Instance.Add<WWWGetIncomeRanking>();
				if (_tab == eWeek.cur)
				{
					req._inputParam._weekofyear = curWeek;
				}
				else
				{
					req._inputParam._weekofyear = prevWeek;
				}
				req.Req();
			}
			else
			{
				WWWGetIncomeEachTurnRanking req = WebConnector.Instance.Add<WWWGetIncomeEachTurnRanking>();
				if (_tab == eWeek.cur_turn)
				{
					req._inputParam._weekofyear = curWeek;
				}
				else
				{
					req._inputParam._weekofyear = prevWeek;
				}
				req.Req();
			}
		}
	}

	/// <summary>
	/// Response entry point. It stores the rows under the current _tab, which still matches the
	/// requested tab because _isUpdateBlock froze tab changes, then redraws and unblocks.
	/// </summary>
	public void UpdateList(List<GetIncomeRankingPramOutPutData> ranking)
	{
		if (_ranking [(int)_tab] == null)
			_ranking [(int)_tab] = new List<GetIncomeRankingPramOutPutData> ();

		// Clear then AddRange replaces the cached rows in place rather than appending to them.
		_ranking [(int)_tab].Clear ();
		_ranking [(int)_tab].AddRange (ranking);

		UpdateList();
		_isUpdateBlock = false;
	}

	public void UpdateList()
	{
		// Unparenting before Destroy matters because Unity destroys objects at the end of the
		// frame. Without it, Reposition below would still lay out the old rows.
		foreach (GameObject obj in _objList)
		{
			obj.transform.parent = null;
			Destroy(obj);
		}
		_objList.Clear();

		bool bMyList = false;
		foreach (GetIncomeRankingPramOutPutData data in _ranking[(int)_tab])
		{
			// The entry matching the player's id fills the MyRecord header, whatever its rank.
			if (Global.Instance._GameData._userId == data._userId )
			{
				_myRecordRank.text = string.Format (TableManager.String(63509), data._rank);
				_myRecordName.text = data._userName;
				_myRecordGuild.text = data._guildName;
				_myRecordProfit.text = string.Format("{0:N0}", data._profit);
				bMyList = true;

				// Players ranked past 100 appear only in the header. Rank 150 skips the grid row,
				// while rank 7 gets both the header and a row.
				if (100 < data._rank)
				{
					continue;
				}
			}

			GameObject objItem = NGUITools.AddChild(_grid.gameObject, _prefab);
			_objList.Add(objItem);

			Transform ItemOn = objItem.transform.FindChild("On");
			ItemOn.gameObject.SetActive(true);

			UILabel lable = ItemOn.FindChild("Info").FindChild("Ranking").GetComponent<UILabel> ();
			lable.text = string.Format(TableManager.String(63509), data._rank);

			lable = ItemOn.FindChild("Info").FindChild("Name").GetComponent<UILabel> ();
			lable.text = data._userName;

			lable = ItemOn.FindChild("Info").FindChild("Guild").GetComponent<UILabel> ();
			lable.text = data._guildName;

			lable = ItemOn.FindChild("Info").FindChild("Income").GetComponent<UILabel> ();
			lable.text = string.Format("{0:N0}", data._profit);

			Transform ItemOff = objItem.transform.FindChild("Off");
			ItemOff.gameObject.SetActive(false);
		}

		// The player's id was not in the list, so the header shows dashes instead of keeping the
		// previous tab's values.
		if (!bMyList)
		{
			_myRecordRank.text = "-";
			_myRecordName.text = "-";
			_myRecordGuild.text = "-";
			_myRecordProfit.text = "-";
		}

		// Lays out the new rows, scrolls back to the top and makes sure the grid is active.
		_grid.Reposition ();
		_scrollView.ResetPosition ();
		_grid.enabled = true;
	}

	public override void Message ( UIButton btn )
	{
		// Tab buttons are recognized by their parent node's name, and close buttons by their own
		// name.
		if (btn.gameObject.name.Equals ("No") || btn.gameObject.name.Equals ("Close")) 
		{
			PopupManager.Instance.Close ( gameObject , Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.transform.parent.gameObject.name.Equals ("TabThisWeek"))
		{
			UpdateTab(eWeek.cur);
		}
		else if( btn.gameObject.transform.parent.gameObject.name.Equals ("TabLastWeek"))
		{
			UpdateTab(eWeek.prev);
		}
		else if( btn.gameObject.transform.parent.gameObject.name.Equals ("TabTurnIncomeThisWeek"))
		{
			UpdateTab(eWeek.cur_turn);
		}
		else if (btn.gameObject.name.Equals ("Search"))
		{
			// Search opens the user input popup on top of this one.
			PopupInput kPopup = PopupManager.Instance.Show<PopupInput> (PopupManager.PopupType.Input, Define.PopupAnimation.Open, true);
			kPopup.InitPopup();
		}
	}
}
