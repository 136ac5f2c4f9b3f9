/*
 * Keeps world exploration reports and camp reports in two dictionaries keyed by world id, with
 * lookups that return null when a world has no entry. It also persists the greeting and catch
 * filters through Option and holds the latest greeting reward items in memory until they are
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchReportDataManager 
{
	public Dictionary<int, SearchReportData>	_searchReportDataList = new Dictionary<int, SearchReportData>();	//key worldid
	public Dictionary<int, ReportWorldCamp2ParamOutput>	_campReportDataList = new Dictionary<int, ReportWorldCamp2ParamOutput>();	//key worldid

	public int _selectedId;
	public List<Item> _rewardItemList;

	public int Count
	{
		get{ return _searchReportDataList.Count; }
	}

	public int CountCampReport
	{
		get{ return _campReportDataList.Count; }
	}

	/// <summary>
	/// The key comes from data._output._worldId; Dictionary.Add throws if that world already has a
	/// report, so each world holds one report until Clear.
	/// </summary>
	public bool Add(SearchReportData data)
	{
		if(null == data)
		{
			Log.Normal("Failed SearchReportData ");
			return false;
		}

		_searchReportDataList.Add(data._output._worldId, data);

		return true;
	}

	/// <summary>
	/// Same one-entry-per-world rule as Add, keyed by campData._camp._worldId.
	/// </summary>
	public bool AddCampData(ReportWorldCamp2ParamOutput campData)
	{
		if(null == campData)
		{
			Log.Normal("Failed AddCampData ");
			return false;
		}

		_campReportDataList.Add(campData._camp._worldId, campData);

		return true;
	}

	public SearchReportData Get(int worldId)
	{
		SearchReportData searchReportData = null;

		_searchReportDataList.TryGetValue(worldId, out searchReportData);

		return searchReportData;
	}

	public ReportWorldCamp2ParamOutput GetCamp(int worldId)
	{
		ReportWorldCamp2ParamOutput campData = null;

		_campReportDataList.TryGetValue(worldId, out campData);
		
		return campData;
	}

	/// <summary>
	/// Empties both report tables and resets the global manager's _selectedId to 0.
	/// </summary>
	public void Clear()
	{
		_searchReportDataList.Clear();
		_campReportDataList.Clear();
		Global.Instance._searchReportDataManager._selectedId = 0;
	}

	//인사에 대한 처리.
	public int LoadGreetingFilter()
	{
		return Option.GetOption( Option.OptionType.GreetingFilter, 0);
	}
	public void SaveGreetingFilter(int greetingFilter)
	{
		Option.SetOption( Option.OptionType.GreetingFilter, greetingFilter);
	}
	//몬스터 포획에 대한 처리.
	public int LoadCatchFilter()
	{
		return Option.GetOption( Option.OptionType.CatchMonsterFilter, 0);
	}
	public void SaveCatchFilter(int greetingFilter)
	{
		Option.SetOption( Option.OptionType.CatchMonsterFilter, greetingFilter);
	}
	#region 인사 내용 결과
	/// <summary>
	/// Stores the list reference itself; Load returns that same list and Destroy only drops the
	/// reference.
	/// </summary>
	public void SaveGreetingRewardItem(List<Item> rewardItemList)
	{
		_rewardItemList = rewardItemList;
	}
	
	public List<Item> LoadGreetingRewardItem()
	{
		return _rewardItemList;
	}
	
	public void DestroyGreetingRewardItem()
	{
		_rewardItemList = null;
	}

	#endregion

	#region 여기까지 정렬
	public List<SearchReportData> GetListOrderByWorldId()
	{
		List<SearchReportData> sortList = new List<SearchReportData>();
		
		foreach(SearchReportData data in _searchReportDataList.Values)
		{
			sortList.Add(data);
		}
		
		sortList.Sort(delegate(SearchReportData A, SearchReportData B)
		              {
			return SortByWorldId(A, B);
		});
		
		return sortList;
	}  

	/// <summary>
	/// Returns 1 when a has the smaller world id, so the sort is descending: ids 3, 7, 5 come out
	/// 7, 5, 3.
	/// </summary>
	private int SortByWorldId(SearchReportData a, SearchReportData b)
	{
		if(a._output._worldId < b._output._worldId)
		{
			return 1;
		}
		else if(a._output._worldId > b._output._worldId) 
		{
			return -1;
		}
		return 0;
	}	 
	#endregion
}
