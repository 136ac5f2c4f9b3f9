using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The town: its facilities stand on numbered slots (each slot object carries a FacilityMenu); a facility is built
/// or moved by choosing a mode (SetSelectMode) and then a slot (SelectPosition).
/// </summary>
public class TownScene : SceneBase
{
	public enum EditorMode
	{
		Off = 0,
		On,
	}

	public enum SelectMode
	{
		None = 0,
		BuildSelect,	// value: the facility id to build
		MoveSelect,		// value: the slot of the facility to move
	}

	public static EditorMode _editorMode = EditorMode.Off;

	public GameObject _townRoot;

	public GlobalTop _globalTop;

	private SelectMode _selectMode = SelectMode.None;
	private int _selectValue;
	private FacilitySelect _facilitySelect;
	private Dictionary<short, FacilityMenu> _facilityMenuList = new Dictionary<short, FacilityMenu>();

	// The town can grow when a next town level exists and the player's honor reaches what it needs.
	public static bool ExtendAble()
	{
		TownState state = Global.Instance.GetInventory().GetTownState(true);
		if (state == null)
		{
			return false;
		}

		DesignTown next = TableManager.Instance.GetTown(state._townId + 1);
		if (next == null)
		{
			return false;
		}

		DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		return (myHonor != null) && (myHonor._index >= next._needHonor);
	}

	public override void InitScene()
	{
		InitSceneStart();

		GameObject original = ResManager.GetObject("Town/", "Prefab_TownRoot");
		_townRoot = NGUITools.AddChild(_root, original);
		_townRoot.name = "TownRoot";

		original = ResManager.GetObject("World/", "Prefab_GlobalTop");
		GameObject topObj = NGUITools.AddChild(_root, original);
		topObj.name = "GlobalTop";
		_globalTop = topObj.AddComponent<GlobalTop>();

		InitFacilitySlot();

		GameObject selectObj = _townRoot.transform.Find("SelectRoot").gameObject;
		_facilitySelect = selectObj.AddComponent<FacilitySelect>();
		_facilitySelect.Init();
		selectObj.SetActive(false);

		SceneDirector.BuildButtonMessage(_root, this, "Message");

		InitSceneEnd();
	}

	// One slot object (named by its number) for each facility slot of the current town level.
	private void InitFacilitySlot()
	{
		Transform slotRoot = _townRoot.transform.Find("BackgroundRoot").Find("Town").Find("Slot");
		GameObject slotPrefab = ResManager.GetObject("Town/", "Prefab_FacilitySlot");

		TownState state = Global.Instance.GetInventory().GetTownState(true);
		DesignTown town = (state != null) ? TableManager.Instance.GetTown(state._townId) : null;
		int maxFacility = (town != null) ? town._maxFacility : 0;

		_facilityMenuList.Clear();
		for (short slot = 1; slot <= maxFacility; slot++)
		{
			Transform slotTrans = slotRoot.Find(slot.ToString());
			GameObject slotObj = (slotTrans != null) ? slotTrans.gameObject : NGUITools.AddChild(slotRoot.gameObject, slotPrefab);
			slotObj.name = slot.ToString();

			FacilityMenu menu = slotObj.GetComponent<FacilityMenu>();
			if (menu == null)
			{
				menu = slotObj.AddComponent<FacilityMenu>();
			}
			menu.Init(this);
			_facilityMenuList.Add(slot, menu);
		}
	}

	public override void EnterScene()
	{
		EnterSceneStart();

		SoundManager.Instance.PlayBGM(Sound.BGM___BG_Lobby);
		if (_globalTop != null)
		{
			_globalTop.UpdateTop();
		}

		ShowStoredNotice();

		// The first time the town can grow, its tutorial shows how.
		if (ExtendAble())
		{
			Tutorial.CheckTutorial(DesignTutorial.Group.TownExtendAble);
		}

		EnterSceneEnd();
	}

	// The mission and union notices kept while another scene was shown appear now, once.
	private void ShowStoredNotice()
	{
		foreach (MissionQuickNoticeData data in Global.Instance._GameData._missionQuickNoticeData)
		{
			QuickNotice.AddMission(data._missionID, data._isGroup);
		}
		Global.Instance._GameData._missionQuickNoticeData.Clear();

		foreach (UnionQuickNoticeData data in Global.Instance._GameData._unionNotiDataList)
		{
			QuickNotice.AddUnion(data._type, data._unionId);
		}
		Global.Instance._GameData._unionNotiDataList.Clear();
	}

	public override void ExitScene()
	{
		_editorMode = EditorMode.Off;
		base.ExitScene();
	}

	private void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Back") || btn.gameObject.name.Equals("World"))
		{
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene("World");
		}
		// The town's own menu: the popups that only the town opens.
		else if (btn.gameObject.name.Equals("FacilityShop"))
		{
			PopupFacilityShop popup = PopupManager.Instance.Show<PopupFacilityShop>(PopupManager.PopupType.FacilityShop, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("TownLevelUp"))
		{
			PopupTownLevelUp popup = PopupManager.Instance.Show<PopupTownLevelUp>(PopupManager.PopupType.TownLevelUp, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("TownStatInfo"))
		{
			PopupTownStatInfo popup = PopupManager.Instance.Show<PopupTownStatInfo>(PopupManager.PopupType.TownStatInfo, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("TownCharacter"))
		{
			PopupTownCharacter popup = PopupManager.Instance.Show<PopupTownCharacter>(PopupManager.PopupType.TownCharacter, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("IncomeRanking"))
		{
			PopupIncomeRanking popup = PopupManager.Instance.Show<PopupIncomeRanking>(PopupManager.PopupType.IncomeRanking, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
	}

	public SelectMode GetSelectMode()
	{
		return _selectMode;
	}

	public void SetSelectMode(SelectMode mode, int value)
	{
		_selectMode = mode;
		_selectValue = value;

		if (_facilitySelect != null)
		{
			_facilitySelect.gameObject.SetActive(mode != SelectMode.None);
		}

		// While choosing a slot, no facility menu stays open.
		if (mode != SelectMode.None)
		{
			foreach (FacilityMenu menu in _facilityMenuList.Values)
			{
				menu.ShowMenu(false);
			}
		}
	}

	public void SelectPosition(short slot)
	{
		if (_selectMode == SelectMode.BuildSelect)
		{
			WWWBuildFacility www = WebConnector.Instance.Add<WWWBuildFacility>();
			www._inputParam._data._idx = 0;
			www._inputParam._data._slot = (byte)slot;
			www._inputParam._data._facilityId = _selectValue;
			www._inputParam._data._level = 1;
			www.Req();
		}
		else if (_selectMode == SelectMode.MoveSelect && slot != _selectValue)
		{
			Town facility = FindFacilityBySlot((short)_selectValue);
			if (facility != null)
			{
				// The facility keeps its idx, so the server moves it rather than building a new one.
				WWWBuildFacility www = WebConnector.Instance.Add<WWWBuildFacility>();
				www._inputParam._data = facility.Copy();
				www._inputParam._data._slot = (byte)slot;
				www.Req();
			}
		}

		SetSelectMode(SelectMode.None, 0);
	}

	private Town FindFacilityBySlot(short slot)
	{
		foreach (Town town in Global.Instance.GetInventory().GetTownFacilityList())
		{
			if (town._slot == slot)
			{
				return town;
			}
		}

		return null;
	}

	public override bool AndroidBackButton()
	{
		if (PopupManager.Instance.CloseTopPopup())
		{
			return true;
		}

		if (_selectMode != SelectMode.None)
		{
			SetSelectMode(SelectMode.None, 0);
			return true;
		}

		SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
		SceneDirector.ChangeScene("World");
		return true;
	}
}
