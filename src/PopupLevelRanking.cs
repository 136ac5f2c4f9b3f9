/*
 * Shows a weekly honor ranking with a row per player and a separate "MyRecord" line for the
 * current user. Request either redraws from a static cache or sends a WWWGetHonorRanking request
 * for a week number. UpdateList(ranking) stores the returned list, redraws it and lifts
 * _isUpdateBlock. While a request is pending, UpdateTab is ignored until that reply or ResetBlock
 * arrives. The static cache and flags are shared by every instance of the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupLevelRanking : PopupBase
{
	/// <summary>
	/// Static arrays sized to eWeek.max, holding one slot per week tab. ResetUpdate clears the flag
	/// for the current week so the next Request fetches again.
	/// </summary>
	private	static	bool[]		_isUpdate					= new bool[1];
	private static List< GetHonorRankingPramOutPutData >[] _ranking = new List<GetHonorRankingPramOutPutData>[1];
	public	enum eWeek { cur = 0, max }
	/// <summary>
	/// Starts at max, so the UpdateTab(eWeek.cur) call in InitPopup passes the same-tab check.
	/// </summary>
	private	eWeek _tab				= eWeek.max;
	Transform _myRecord				= null;
	UILabel _myRecordRank			= null;
	UILabel _myRecordName			= null;
	UILabel _myRecordGuild			= null;
	UILabel _myRecordProfit			= null;
	UIScrollView _scrollView		= null;
	UIGrid _grid					= null;
	GameObject _prefab				= null;

	List<GameObject> _objList = new List<GameObject>();
	// 화면 갱신을 막을 변수.
	bool	_isUpdateBlock			= false;

	public void InitPopup()
	{
		_myRecord		= base.transform.FindChild("MyRecord");
		_myRecordRank	= _myRecord.FindChild("Ranking").GetComponent<UILabel>();
		_myRecordName	= _myRecord.FindChild("Name").GetComponent<UILabel>();
		_myRecordGuild	= _myRecord.FindChild("Guild").GetComponent<UILabel>();
		_myRecordProfit	= _myRecord.FindChild("Record").GetComponent<UILabel>();

		_scrollView		= base.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_grid			= _scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		_prefab			= ResManager.GetObject("Prefab/Object/","Prefab_LevelRankingSet");

		UpdateTab(eWeek.cur);
	}

	/// <summary>
	/// Lifts the block without a reply and shows message 63510.
	/// </summary>
	public void ResetBlock()
	{
		_isUpdateBlock	= false;

		InstanceMsg.Instance.AddMsg(63510,InstanceMsg.Position.Top,1.0f);
	}

	public static void ResetUpdate()
	{
		_isUpdate[(int)(eWeek.cur)]	= false;
	}

	public static void ResetUpdateCur()
	{
		_isUpdate[(int)(eWeek.cur)]	= false;
	}

	public void	UpdateTab( eWeek tab )
	{
		// 화면 갱신을 막음.
		if ( _isUpdateBlock )
			return;

		if ( _tab == tab )
			return;

		_tab						= tab;

		Request();
	}

	public void Request()
	{
		// The current-week tab asks for Util.getweekofyear. Any other tab asks for
		// Util.getprevweekofyear.
		int weekend					= Util.getweekofyear();

		if ( _isUpdate[(int)(_tab)] && null != _ranking[(int)(_tab)] )
		{
			UpdateList();
			return;
		}
		// The flag is set before the reply; a second call reuses the cache once a reply has
		// filled it.
		_isUpdate[(int)(_tab)]		= true;
		_isUpdateBlock				= true;	// 새로운 요청이 실행되는 동안 화면 갱신을 막아야함.

		int endweek					= Util.getprevweekofyear();

		WWWGetHonorRanking wWWGetHonorRanking = WebConnector.Instance.Add<WWWGetHonorRanking>();
		if ( (int)( eWeek.cur ) == (int)( _tab ) )
		{
			wWWGetHonorRanking._inputParam._weekofyear = weekend;
		}
		else
		{
			wWWGetHonorRanking._inputParam._weekofyear = endweek;
		}

		wWWGetHonorRanking.Req();
	}

	/// <summary>
	/// Creates the cached list on first use, then replaces its contents, redraws, and lets tab
	/// changes through again.
	/// </summary>
	public void UpdateList( List< GetHonorRankingPramOutPutData > ranking )
	{
		if ( null == _ranking[(int)(_tab)] )
			_ranking[(int)(_tab)]			= new List<GetHonorRankingPramOutPutData>();

		_ranking[(int)(_tab)].Clear();
		_ranking[(int)(_tab)].AddRange( ranking );
		UpdateList();

		_isUpdateBlock						= false;
	}

	public	void UpdateList()
	{
		// Rows from the previous draw are destroyed before new ones are built.
		foreach(GameObject item in _objList)
		{
			Destroy(item);
		}

		_objList.Clear();
		
		bool haveMyRecord = false;
		foreach(GetHonorRankingPramOutPutData item in _ranking[(int)(_tab)])
		{

			DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(item._honorPoint);

			// 내 명예
			if( Global.Instance._GameData._userId == item._userId )
			{
				// 내 기록.
				_myRecordRank.text					= string.Format(TableManager.String(63509),item._rank);
				_myRecordName.text					= item._userName;
				_myRecordGuild.text					= item._guildName;//길드이름/세력		
				_myRecordProfit.text				= string.Format("{0} {1}",TableManager.String(designHonor._name), TableManager.String(designHonor._subName));

				haveMyRecord = true;

				if ( 100 < item._rank )
				{
					continue;
				}
			}


			GameObject obj						= NGUITools.AddChild(_grid.gameObject,_prefab);
			_objList.Add(obj);


			Transform onT						= obj.transform.FindChild("On");
			onT.gameObject.SetActive( true );
			UILabel label;

			label								= onT.FindChild("Info").FindChild("Ranking").GetComponent<UILabel>();	label.text = string.Format(TableManager.String(63509),item._rank);
			label								= onT.FindChild("Info").FindChild("Name").GetComponent<UILabel>();		label.text = item._userName;
			label								= onT.FindChild("Info").FindChild("Guild").GetComponent<UILabel>();		label.text = item._guildName;
			label								= onT.FindChild("Info").FindChild("Level").GetComponent<UILabel>();		label.text = string.Format("{0} {1}",TableManager.String(designHonor._name), TableManager.String(designHonor._subName));


			Transform offT						= obj.transform.FindChild("Off");
			offT.gameObject.SetActive( false );
		}

		// If the user is not in the returned list, every MyRecord label shows "-".
		if(false == haveMyRecord)
		{
			_myRecordRank.text		= "-";
			_myRecordName.text		= "-";
			_myRecordGuild.text		= "-";
			_myRecordProfit.text	= "-";
		}
		

		_grid.Reposition();
		_scrollView.ResetPosition();
		_grid.enabled = true;
	}

	public override void	Message( UIButton btn )
	{
		if ( btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals("Search") )
		{
			// Search opens the input popup and does not change the ranking.
			var getInput = PopupManager.Instance.Show<PopupInput>(PopupManager.PopupType.Input, Define.PopupAnimation.Open, true);
			getInput.InitPopup();
		}
	}
}
