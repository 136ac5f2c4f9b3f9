using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's unions (alliances). Each union of the design table opens when its need condition has been met
/// often enough (_needShowValue shows it, _needValue lets it be established); an established union is invested in
/// level by level, and its level's function value changes the game values of its function type.
/// The server keeps the union states (SetUnionList); progress is counted here as it is reported to the server.
/// </summary>
public class UnionManager
{
	private static UnionManager _instance = null;

	public static UnionManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UnionManager();
			}

			return _instance;
		}
	}

	private Dictionary<int, UnionDataParam> _unionList = new Dictionary<int, UnionDataParam>();
	private Dictionary<int, long> _progressList = new Dictionary<int, long>();		// key: union id
	private List<int> _noticeList = new List<int>();								// unions already announced as ready
	private int _pvpWinCombo;

	public void clear()
	{
		_unionList.Clear();
		_progressList.Clear();
		_noticeList.Clear();
		_pvpWinCombo = 0;
	}

	#region State
	public void SetUnionList(List<UnionDataParam> list)
	{
		_unionList.Clear();
		if (list != null)
		{
			foreach (UnionDataParam union in list)
			{
				_unionList[union._unionId] = union;
			}
		}

		UpdateState();
	}

	// One union as the server answered it (establish, invest).
	public void UpdateUnion(UnionDataParam union)
	{
		if (union == null)
		{
			return;
		}

		_unionList[union._unionId] = union;
		UpdateState();
	}

	public UnionDataParam GetUnion(int unionId)
	{
		UnionDataParam union = null;
		_unionList.TryGetValue(unionId, out union);
		return union;
	}

	public List<UnionDataParam> GetEstablishedUnionList()
	{
		List<UnionDataParam> list = new List<UnionDataParam>();
		foreach (UnionDataParam union in _unionList.Values)
		{
			if (union._isEstablished)
			{
				list.Add(union);
			}
		}

		return list;
	}

	// Not yet established, and far enough to be shown.
	public List<UnionDataParam> GetShownUnionList()
	{
		List<UnionDataParam> list = new List<UnionDataParam>();
		foreach (UnionDataParam union in _unionList.Values)
		{
			DesignUnion design = TableManager.Instance.GetDesignUnion(union._unionId);
			if (union._isEstablished || design == null)
			{
				continue;
			}

			if (GetProgress(union._unionId) >= design._needShowValue)
			{
				list.Add(union);
			}
		}

		return list;
	}

	public List<UnionDataParam> GetCanEstablishUnionList()
	{
		List<UnionDataParam> list = new List<UnionDataParam>();
		foreach (UnionDataParam union in _unionList.Values)
		{
			if (CanEstablishUnion(union))
			{
				list.Add(union);
			}
		}

		return list;
	}

	public bool CanEstablishUnion(UnionDataParam union)
	{
		if (union == null || union._isEstablished)
		{
			return false;
		}

		DesignUnion design = TableManager.Instance.GetDesignUnion(union._unionId);
		return (design != null) && (GetProgress(union._unionId) >= design._needValue);
	}

	private long GetProgress(int unionId)
	{
		long progress = 0;
		_progressList.TryGetValue(unionId, out progress);
		return progress;
	}

	// 0..1
	public float GetUnionProgress(int unionId)
	{
		DesignUnion design = TableManager.Instance.GetDesignUnion(unionId);
		if (design == null || design._needValue <= 0)
		{
			return 1f;
		}

		return Mathf.Min(1f, (float)GetProgress(unionId) / design._needValue);
	}

	public string GetProgressText(UnionDataParam union)
	{
		DesignUnion design = TableManager.Instance.GetDesignUnion(union._unionId);
		long need = (design != null) ? design._needValue : 0;
		return string.Format("{0}/{1}", System.Math.Min(GetProgress(union._unionId), need), need);
	}

	public string GetConditionDescription(DesignUnion design)
	{
		if (design == null)
		{
			return string.Empty;
		}

		return string.Format(TableManager.String(design._needConditionDescription), design._needValue, design._needConditionTarget);
	}

	// The player has a say in founding a union while one can be established; the menus show it as new,
	// and each union that becomes ready is announced once.
	public void UpdateState()
	{
		List<UnionDataParam> readyList = GetCanEstablishUnionList();
		Global.Instance._GameData._isEstablishUnion = readyList.Count > 0;

		foreach (UnionDataParam union in readyList)
		{
			if (_noticeList.Contains(union._unionId))
			{
				continue;
			}

			_noticeList.Add(union._unionId);
			QuickNotice.AddUnion(0, union._unionId);
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			worldScene.CheckNewUnion();
		}
	}
	#endregion

	#region Progress
	// Adds cnt to every union whose need condition is this one (and whose target is idx, when it has one);
	// isSend also reports it to the server.
	public void SendProgress(DesignUnion.Condition condition, long idx = 0, long cnt = 1, bool isSend = true)
	{
		ApplyProgress(condition, idx, cnt, false);

		if (isSend)
		{
			WWWUnionProgressList www = WebConnector.Instance.Add<WWWUnionProgressList>();
			www.Add(condition, idx, cnt);
			www.Req();
		}
	}

	// The count itself is the progress (a count the player has, not one that grows).
	public void SendFixProgressCount(DesignUnion.Condition condition, long idx, long count)
	{
		ApplyProgress(condition, idx, count, true);
	}

	private void ApplyProgress(DesignUnion.Condition condition, long idx, long cnt, bool isFix)
	{
		foreach (DesignUnion design in TableManager.Instance.GetUnionList().Values)
		{
			if (design._needCondition != condition)
			{
				continue;
			}

			if (design._needConditionTarget != 0 && design._needConditionTarget != idx)
			{
				continue;
			}

			UnionDataParam union = GetUnion(design._id);
			if (union != null && union._isEstablished)
			{
				continue;
			}

			_progressList[design._id] = isFix ? cnt : GetProgress(design._id) + cnt;
		}

		UpdateState();
	}

	public void CheckHave_Gold(long gold)
	{
		SendFixProgressCount(DesignUnion.Condition.Have_Gold, 0, gold);
	}

	// Worlds whose intimacy is at its top step.
	public void CheckIntimacy_Area()
	{
		int count = 0;
		foreach (World world in Global.Instance.GetInventory().GetWorldList())
		{
			DesignWorld design = world.GetDesignWorld();
			if (design != null && design._needIntimacyPoint4 > 0 && world._intimacy >= design._needIntimacyPoint4)
			{
				count++;
			}
		}

		SendFixProgressCount(DesignUnion.Condition.Intimacy_Area, 0, count);
	}

	// PVP wins in a row.
	public void CheckPvp_WinCombo(bool isWin)
	{
		_pvpWinCombo = isWin ? _pvpWinCombo + 1 : 0;
		SendFixProgressCount(DesignUnion.Condition.Pvp_WinCombo, 0, _pvpWinCombo);
	}

	// A battle won counts for the unions that ask for battle wins.
	public void CheckBattleUnionList(BattleSimulationParamOutput output)
	{
		if (output != null && output._win == 1)
		{
			SendProgress(DesignUnion.Condition.Battle_Win, 0, 1);
		}
	}

	// The characters of a battle come back with new values, so what the unions give them is looked at again.
	public void CheckChange_Battle_Character(BattleSimulationParamOutput output)
	{
		UpdateState();
	}
	#endregion

	#region Request
	public void ReqEstablish(int unionId, UIButton btn)
	{
		if (!CanEstablishUnion(GetUnion(unionId)))
		{
			return;
		}

		WWWUnionEstablish www = WebConnector.Instance.Add<WWWUnionEstablish>();
		www._inputParam._unionId = unionId;
		www._reqButton = btn;
		www.Req();
	}

	public void ReqInvest(int unionId, UIButton btn)
	{
		UnionDataParam union = GetUnion(unionId);
		if (union == null || !union._isEstablished)
		{
			return;
		}

		WWWUnionInvest www = WebConnector.Instance.Add<WWWUnionInvest>();
		www._inputParam._unionId = unionId;
		www._inputParam._level = union._level + 1;
		www._reqButton = btn;
		www.Req();
	}
	#endregion

	#region Function value
	// The function value of the union at level: a flat amount for format 0, otherwise a rate in ten-thousandths
	// (isDisplay gives it in hundredths, as the descriptions show it).
	public static decimal GetFunctionValue(DesignUnionLevel design, int level, bool isDisplay)
	{
		DesignUnionLevel.DesignInvest invest = null;
		if (design == null || !design._InvestList.TryGetValue(level, out invest))
		{
			return 0m;
		}

		decimal value = invest._functionValue;
		if (design._formatType == 0)
		{
			return value;
		}

		return isDisplay ? value / 100m : value / 10000m;
	}

	public static int CalcUnionValue(int value, DesignUnionLevel.FunctionType functionType, int condition = 0)
	{
		return CalcUnionValue(Instance.GetEstablishedUnionList(), value, functionType, condition);
	}

	// As GetIndustryController.CalcIndustryValue: the established unions of the function type (and condition) add
	// their values; format 0 adds them, format 1 raises value by the rate, any other format lowers it.
	public static int CalcUnionValue(List<UnionDataParam> unionList, int value, DesignUnionLevel.FunctionType functionType, int condition = 0)
	{
		if (unionList == null || unionList.Count == 0)
		{
			return value;
		}

		int formatType = -1;
		decimal functionValue = 0m;

		foreach (UnionDataParam union in unionList)
		{
			if (!union._isEstablished)
			{
				continue;
			}

			DesignUnionLevel design = TableManager.Instance.GetDesignUnionLevel(union._unionId);
			if (design == null || design._functionType != functionType)
			{
				continue;
			}

			if (condition != 0 && design._functionCondition != condition)
			{
				continue;
			}

			if (formatType == -1)
			{
				formatType = design._formatType;
			}

			functionValue += GetFunctionValue(design, union._level, false);
		}

		if (formatType == 0)
		{
			return value + (int)functionValue;
		}

		if (functionValue == 0m || value == 0)
		{
			return value;
		}

		int retValue;
		if (formatType == 1)
		{
			retValue = value + (int)System.Math.Round((decimal)value * functionValue);
		}
		else
		{
			retValue = value - (int)System.Math.Round((decimal)value * functionValue);
		}

		return (retValue == 0) ? 1 : retValue;
	}

	// Only what the unions add (or take away).
	public static decimal CalcUnionBonusValue(int value, DesignUnionLevel.FunctionType functionType)
	{
		return System.Math.Abs(CalcUnionValue(value, functionType) - value);
	}
	#endregion
}
