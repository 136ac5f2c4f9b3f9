/*
 * Works through a batch of search reports. InitPopup gathers the finished world searches and,
 * unless camp reports were already checked, the finished camps, then builds three tab views; it
 * either shows report data already stored or starts a chain of requests. Each NextReport call
 * sends one request, worlds before camps. ResultExploreWorld and ResultWorldCamp add each result
 * to the visible tab and to the global report manager, and CheckNext then schedules the next
 * NextReport or ends the chain. EndReport closes the loading effect and reveals the buttons, which
 * send bulk greeting or dungeon-cancel requests over the stored reports; stored data is cleared on
 * destroy only after the Close button.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupSearchReport : PopupBase
{
    GameObject _warning;
    GameObject _close;
    GameObject _greetingAll;
    GameObject _moveDungeon;
    GameObject _option;

    UILabel _exploreAPCount;

    /// <summary>
    /// Keyed by tab button name; _selectTapName must always hold one of these keys.
    /// </summary>
    private Dictionary<string, SearchReportView.ReportView> _viewList = new Dictionary<string, SearchReportView.ReportView>();

    string _selectTapName = string.Empty;

    System.Collections.Generic.List<World> _reportWorld;
    System.Collections.Generic.List<WorldCamp> _reportWorldCamp;
    /// <summary>
    /// Set once any world result reports a new general store, and read by EndReport to play the
    /// store effect.
    /// </summary>
    bool _isCreateGeneralStore = false;
    /// <summary>
    /// Set only by the Close button, so OnDestroy clears the global report data only on that path.
    /// </summary>
    bool _isDestroyReportData = false;

	/// <summary>
	/// The time of the last NextReport request, which CheckNext uses to space requests.
	/// </summary>
	float _prevReq;

    public void InitPopup()
    {
        _isCreateGeneralStore = false;

        _reportWorld = Global.Instance.GetInventory().GetSearchCompleteWorldList();

        // When camp reports were already checked, an empty list stands in, so the count checks in
        // NextReport still work.
        if (!Global.Instance._GameData._isCheckCampReport)
        {
            _reportWorldCamp = Global.Instance.GetInventory().GetCompleteWorldCampList();
        }
        else
        {
            _reportWorldCamp = new List<WorldCamp>();
        }

        _warning = transform.Find("Warning").gameObject;
        // The action buttons stay hidden until EndReport, so they cannot be pressed while the
        // request chain runs.
        _warning.SetActive(false);

        _close = transform.Find("Close").gameObject;
        _close.SetActive(false);

        _greetingAll = transform.Find("GreetingAll").gameObject;
        _greetingAll.SetActive(false);

        _moveDungeon = transform.Find("MoveDungeon").gameObject;
        _moveDungeon.SetActive(false);

        _option = transform.Find("Option").gameObject;
        _option.SetActive(false);

        _exploreAPCount = transform.Find("LimitCount").GetComponent<UILabel>();

        UpdateExploreAP();

        SearchReportView.ReportAllView all = transform.Find("AllRoot").gameObject.AddComponent<SearchReportView.ReportAllView>();
        all.Init("AllBtn", transform.Find("AllBtn"), transform.Find("AllRoot"), this);

        SearchReportView.ReportSearchView search = transform.Find("SearchRoot").gameObject.AddComponent<SearchReportView.ReportSearchView>();
        search.Init("SearchDetailBtn", transform.Find("SearchDetailBtn"), transform.Find("SearchRoot"), this);

        SearchReportView.ReportCampView camp = transform.Find("CampRoot").gameObject.AddComponent<SearchReportView.ReportCampView>();
        camp.Init("CampDetailBtn", transform.Find("CampDetailBtn"), transform.Find("CampRoot"), this);

        // The All tab starts visible, which matches the _selectTapName set below.
        all.On();
        search.Off();
        camp.Off();

        _viewList.Add("AllBtn", all); 
        _viewList.Add("SearchDetailBtn", search);
        _viewList.Add("CampDetailBtn", camp);

        _selectTapName = "AllBtn";

        foreach (var view in _viewList.Values)
        { 
            // Sends each tab button's clicks to OnTap.
            SceneDirector.BuildButtonMessage(view._tap.gameObject, this, "OnTap");
        }

        // If report data is already stored, Show refreshes the view from it and ends without
        // sending requests; otherwise the chain starts after 0.1s under a loading effect that
        // EndReport closes.
        if (Global.Instance._searchReportDataManager.Count > 0)
        {
            Invoke("Show", 0.1f);
        }
        else
        {
            Invoke("NextReport", 0.1f);

            PopupFXSearchLoading popup = PopupManager.Instance.Show<PopupFXSearchLoading>(PopupManager.PopupType.FX_Search_Loading, Define.PopupAnimation.None, false);
            popup.InitPopup();
        }
    }

    void Update()
    {
    }

    void NextReport()
	{
        // The chain stops when explore action points run out, when nothing is left to report or
        // when the inventory is full.
        if (Global.Instance._GameData._exploreActionPoint <= 0)
        {
            Invoke("EndReport", 0.1f);
			return;
		}

        if (_reportWorld.Count <= 0 && _reportWorldCamp.Count <= 0)
        {
			Invoke("EndReport", 0.1f);
			return;
		}

        if (Global.Instance._GameData.isItemFull())
		{
			Invoke("EndReport", 0.1f);
			return;
		}

		_prevReq = Time.time;

        // Each call removes the front entry after sending its request, so every world is sent
        // before any camp, one entry per call.
        if (_reportWorld.Count > 0)
        {
            WWWResultExploreWorld www = WebConnector.Instance.Add<WWWResultExploreWorld>();
            www._isCheckRequestSpanTime = false;

            www._inputParam._worldIdx = _reportWorld[0]._idx;
            www._inputParam._worldId = _reportWorld[0]._worldId;
            www._inputParam._charIdx = _reportWorld[0]._charIdx;
            www._inputParam._charId = _reportWorld[0]._charId;
            www._inputParam._useCash = false;
            www._inputParam._useExploreAP = true;

            www.Req();

            _reportWorld.RemoveAt(0);
        }
        else if (_reportWorldCamp.Count > 0)
        {
            WWWReportWorldCamp2 www = WebConnector.Instance.Add<WWWReportWorldCamp2>();
            www._inputParam._campId = _reportWorldCamp[0]._campId;
            www._inputParam._campIdx = _reportWorldCamp[0]._campIdx;
            www._inputParam._worldId = _reportWorldCamp[0]._worldId;
            www._inputParam._useExploreAP = true;

            www.Req();

            _reportWorldCamp.RemoveAt(0);
        }
	}

    public void ResultExploreWorld(ResultExploreWorldParamOutput output, bool findDungeon, bool findMonster, bool findEssence)
    {
        // An unknown world id skips display and storage, but the chain still goes on.
        DesignWorld world = TableManager.Instance.GetWorld(output._worldId);
        if (null == world)
        {
            CheckNext(output);
            return;
        }

        SearchReportData reportData = new SearchReportData();
        reportData.Set(output, findDungeon, findMonster, findEssence);

        // Only the visible tab gets the item. If the Search tab returns null, the result is
        // neither stored nor counted for the store flag. With the Camp tab open, a world result
        // reaches no view but is still stored.
        if (_selectTapName.Equals("SearchDetailBtn"))
        {
            SearchReportView.ReportSearchView view = _viewList["SearchDetailBtn"] as SearchReportView.ReportSearchView;
            if (null == view.AddReportResultItem(reportData))
            {
                CheckNext(output);
                return;
            }
        }
        else if (_selectTapName.Equals("AllBtn"))
        {
            SearchReportView.ReportAllView view = _viewList["AllBtn"] as SearchReportView.ReportAllView;
            view.AddReportResultItem(reportData);
        }

        if (output._isCreateGeneralStore)
        {
            _isCreateGeneralStore = true;
        }

        // Stored results are what tab refreshes, Show and the bulk greeting and dungeon actions
        // read later.
        Global.Instance._searchReportDataManager.Add(reportData);

        CheckNext(output);
    }

    public void ResultWorldCamp(ReportWorldCamp2ParamOutput outputParam)
    {
        DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(outputParam._camp._campId);
        if (null == designWorldCamp)
        {
            CheckNext(outputParam);
            return;
        }

        // Works like the world case: a null from the Camp tab skips storage, and with the Search
        // tab open the camp result is only stored.
        if (_selectTapName.Equals("CampDetailBtn"))
        {
            SearchReportView.ReportCampView view = _viewList["CampDetailBtn"] as SearchReportView.ReportCampView;
            if (null == view.AddReportResultItem(outputParam))
            {
                CheckNext(outputParam);
                return;
            }
        }
        else if (_selectTapName.Equals("AllBtn"))
        {
            SearchReportView.ReportAllView view = _viewList["AllBtn"] as SearchReportView.ReportAllView;
            view.AddReportResultItem(outputParam);
        }

        Global.Instance._searchReportDataManager.AddCampData(outputParam);

        CheckNext(outputParam);
    }

    public void UpdateReportState()
    {
        SearchReportView.ReportView view = _viewList[_selectTapName];
        view.Refresh();
    }

    void Show()
	{
        SearchReportView.ReportView view = _viewList[_selectTapName];
        if (null != view)
        {
            view.Refresh();
        }

		EndReport();
	}

    /// <summary>
    /// Updates the action point label and sends an explore-world request with the world and
    /// character ids from the result, then decides whether to end or to schedule the next report.
    /// </summary>
    private void CheckNext(ResultExploreWorldParamOutput output)
    {
        UpdateExploreAP();

        WWWExploreWorld www = WebConnector.Instance.Add<WWWExploreWorld>();
        www._isCheckRequestSpanTime = false;

        www._inputParam._worldIdx = output._worldIdx;
        www._inputParam._worldId = output._worldId;
        www._inputParam._charIdx = output._charIdx;
        www._inputParam._charId = output._charId;
        www.Req();

        if (Global.Instance._GameData.isItemFull())
        {
            Invoke("EndReport", 0.1f);
        }
        else if (Global.Instance._GameData._exploreActionPoint <= 0)
        {
            Invoke("EndReport", 0.1f);
        }
        else
        {
			// Spaces requests toward 0.25s after the last NextReport, with at least 0.1s of wait:
			// 0.05s elapsed waits 0.2s, 0.2s elapsed gives 0.05s raised to 0.1s, and 0.3s elapsed
			// waits 0.1s.
			float time = Time.time - _prevReq;
			float min = 0.1f;
			float max = 0.25f;
			if (max <= time)
			{
				time = min;
			}
			else
			{
				time = max - time;
				time = System.Math.Max(time, min);
			}

			Invoke("NextReport", time);
        }
    }

    /// <summary>
    /// Same end-or-continue logic as the world version, but without a follow-up explore request.
    /// </summary>
    private void CheckNext(ReportWorldCamp2ParamOutput output)
    {
        UpdateExploreAP();

        if (Global.Instance._GameData.isItemFull())
        {
            Invoke("EndReport", 0.1f);
        }
        else if (Global.Instance._GameData._exploreActionPoint <= 0)
        {
            Invoke("EndReport", 0.1f);
        }
        else
        {
			float time = Time.time - _prevReq;
			float min = 0.1f;
			float max = 0.25f;
			if (max <= time)
			{
				time = min;
			}
			else
			{
				time = max - time;
				time = System.Math.Max(time, min);
			}

			Invoke("NextReport", time);
        }
    }

	/// <summary>
	/// Can be reached from several paths, so the loading popup is closed only if it is still found.
	/// The warning shows only when the inventory is full.
	/// </summary>
	private void EndReport()
	{
		PopupFXSearchLoading popup = PopupManager.Instance.GetPopupScript<PopupFXSearchLoading>(PopupManager.PopupType.FX_Search_Loading);
		if (popup != null)
		{
            popup.ClosePopup();
		}

		_warning.SetActive(Global.Instance._GameData.isItemFull());
		_close.SetActive(true);
		_greetingAll.SetActive(true);
		_moveDungeon.SetActive(true);
		_option.SetActive(true);

		// The global menu's report state is updated only when the current scene is a WorldScene.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			worldScene._globalMenu.UpdateSearchReport();
		}

		// 새로운 가맹점이 생겼다고 하면
		if (_isCreateGeneralStore)
		{
			PopupFXGeneralStoreAppear popup2 = PopupManager.Instance.Show<PopupFXGeneralStoreAppear>(PopupManager.PopupType.FX_GeneralStore_Appear, Define.PopupAnimation.None);
			popup2.InitPopup();
		}
	}

    /// <summary>
    /// Shows a fixed text when no action points remain, and the point count otherwise.
    /// </summary>
    private void UpdateExploreAP()
    {
        if (Global.Instance._GameData._exploreActionPoint <= 0)
        {
			_exploreAPCount.text = TableManager.String(51511);
        }
        else
        {
            _exploreAPCount.text = string.Format(TableManager.String(51509), Global.Instance._GameData._exploreActionPoint);
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            // The flag is set before closing, so OnDestroy clears the stored report data.
            _isDestroyReportData = true;
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Option"))
        {
            PopupSearchReportOption popupSearchReportOption = PopupManager.Instance.Show<PopupSearchReportOption>(PopupManager.PopupType.SearchReportOption, Define.PopupAnimation.Open);
            popupSearchReportOption.InitPopup();
        }
        else if (btn.gameObject.name.Equals("GreetingAll"))
        {
            GreetingAll(btn);
        }
        else if (btn.gameObject.name.Equals("MoveDungeon"))
        {
            CancelOccupyDungeonAll(btn);
        }
    }

    void GreetingAll(UIButton btn)
    {
        // GreetingFilter 0 means greeting is off. A value of 1 accepts every candidate, and any
        // other value is a bit mask in which bit n selects monster grade n.
        int option = Option.GetOption(Option.OptionType.GreetingFilter);
        if (option == 0)
        {
            InstanceMsg.Instance.AddMsg(53672, InstanceMsg.Position.Top);
            return;
        }

        SearchReportDataManager manager = Global.Instance._searchReportDataManager;

        if (manager._searchReportDataList.Count == 0)
        {
            return;
        }

        List<SearchReportData> ReportDatas = new List<SearchReportData>();

		// Candidates are reports whose world has a found monster and whose report flagged a
		// monster; worlds with a found boss index are left out.
		foreach (SearchReportData data in manager._searchReportDataList.Values)
		{
			World world = Global.Instance.GetInventory().GetWorld(data._output._worldId);

            if (world._findMonsterId == 0 || !data._findMonster)
            {
                continue;
            }

            if (0 < world._findBossMonsterIdx)
            {
                continue;
            }

            ReportDatas.Add(data);
		}

        if (ReportDatas.Count == 0)
        {
            InstanceMsg.Instance.AddMsg(53678, InstanceMsg.Position.Top);
            return;
        }

        WWWGreetingAll www = WebConnector.Instance.Add<WWWGreetingAll>();

        foreach (SearchReportData data in ReportDatas)
        {
			World world = Global.Instance.GetInventory().GetWorld(data._output._worldId);

            // With option 1, each candidate is added directly, with no grade or boss check.
            if (option == 1)
            {
				GreetingDataInput greetingDataInput = new GreetingDataInput();
                greetingDataInput._worldIdx = world._idx;
                greetingDataInput._worldId = world._worldId;

				// Event monster ids are attached only when the game data has an event monster for
				// that world.
				MonsterEventData monsterEvent = null;
                if (Global.Instance._GameData.GetEventMonsterData(world._worldId, out monsterEvent))
                {
                    greetingDataInput._monsterEventIdx = monsterEvent._idx;
                    greetingDataInput._monsterEventId = monsterEvent._eventId;
                }

				www._inputParam._list.Add(greetingDataInput);
				continue;
            }

			DesignMonster designMonster = TableManager.Instance.GetMonster(world._findMonsterId);
            if (designMonster._isBoss != 0)
            {
                continue;
            }

            // Grade 2 gives mask 4, so option 6 (binary 110) accepts grades 1 and 2; boss monsters
            // were already skipped above.
            int grade = 1 << designMonster._grade;
            if ((option & grade) > 0)
            {
				GreetingDataInput greetingDataInput = new GreetingDataInput();
                greetingDataInput._worldIdx = world._idx;
                greetingDataInput._worldId = world._worldId;

				MonsterEventData monsterEvent = null;
                if (Global.Instance._GameData.GetEventMonsterData(world._worldId, out monsterEvent))
                {
                    greetingDataInput._monsterEventIdx = monsterEvent._idx;
                    greetingDataInput._monsterEventId = monsterEvent._eventId;
                }

                www._inputParam._list.Add(greetingDataInput);
            }
        }

        // If there were candidates but none passed the grade filter, the greeting popup opens with
        // an empty item list and the request is disposed without being sent.
        if (www._inputParam._list.Count == 0)
        {
            if (ReportDatas.Count > 0)
            {
				List<Item> items = new List<Item>();

				PopupSearchReportGreeting popup = PopupManager.Instance.Show<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting, Define.PopupAnimation.Open);
				popup.InitPopup(items);
            }
            else
            {
				InstanceMsg.Instance.AddMsg(53678, InstanceMsg.Position.Top);
            }

			www.Dispose();
            return;
        }

        // The pressed button is attached to the request.
        www._reqButton = btn;
        www.Req();
    }

    void CancelOccupyDungeonAll(UIButton btn)
    {
        // Collects reports whose world has a found dungeon and whose report flagged a dungeon; if
        // there are none, a message is shown and nothing is sent.
        SearchReportDataManager manager = Global.Instance._searchReportDataManager;

        if (manager._searchReportDataList.Count == 0)
        {
            return;
        }

        List<SearchReportData> ReportDatas = new List<SearchReportData>();

        foreach (SearchReportData data in manager._searchReportDataList.Values)
        {
            World world = Global.Instance.GetInventory().GetWorld(data._output._worldId);

            if (world._findDungeonId == 0 || !data._findDungeon)
            {
                continue;
            }


            ReportDatas.Add(data);
        }

        if (ReportDatas.Count == 0)
        {
            InstanceMsg.Instance.AddMsg(53674, InstanceMsg.Position.Top);
            return;
        }

        WWWCancelOccupyDungeonAll www = WebConnector.Instance.Add<WWWCancelOccupyDungeonAll>();

        foreach (SearchReportData data in ReportDatas)
        {
			World world = Global.Instance.GetInventory().GetWorld(data._output._worldId);

            if (world._findDungeonId == 0 || !data._findDungeon)
            {
                continue;
            }

			CancelOccupyDataInput cancelOccupyDataInput = new CancelOccupyDataInput();
            cancelOccupyDataInput._worldIdx = world._idx;
            cancelOccupyDataInput._worldId = world._worldId;
            // Attaches the world's ad entry from _dungeonAdsList when one exists; otherwise
            // TryGetValue leaves the default value.
            Global.Instance._GameData._dungeonAdsList.TryGetValue(world._worldId, out cancelOccupyDataInput._closeAds);

            www._inputParam._list.Add(cancelOccupyDataInput);
        }

        www._reqButton = btn;
        www.Req();
    }

    void OnDestroy()
    {
        // Report data survives a destroy that did not come from the Close button.
        if (_isDestroyReportData)
        {
            Global.Instance._searchReportDataManager.Clear();
        }
    }


    void OnTap(UIButton btn)
    {
        // The tab key is the name of the clicked button's parent, so that name must match a
        // _viewList key.
        string name = btn.transform.parent.name;

        // Clicking the tab already shown does nothing; otherwise the old view is hidden and the
        // new one is shown and refreshed.
        if (_selectTapName.Equals(name))
            return;

        SearchReportView.ReportView preView = _viewList[_selectTapName];
        preView.Off();

        _selectTapName = name;

        SearchReportView.ReportView curView = _viewList[_selectTapName];
        curView.On();
        curView.Refresh();
    }



    void OnAll()
    { 
    }

    void OnSearchDetail()
    {
    }

    void OnCampDetail()
    {
    }
}
