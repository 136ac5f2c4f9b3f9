using UnityEngine;

/// <summary>
/// Card of a monster: portrait, name, grade and count under "On", and the control children
/// (Select, Prohibition, New, Hidden, Hide, DropInfo, SkipOK, MonsterEvent) that lists and popups
/// switch on. A monster made only to be shown (no idx) is valid when it is marked _isCondition.
/// </summary>
public class MonsterCard : BaseCard
{
	private DesignMonster _designData = null;

	private static readonly string[] _controlChildren = { "Select", "Prohibition", "New", "Hidden", "Hide", "DropInfo", "SkipOK", "MonsterEvent" };

	/// <summary>Shows a monster kind from its design row alone.</summary>
	public void setCard(DesignMonster design, CardType type, bool isDetail = false, BaseCardToolTip toolTipScript = null)
	{
		Monster monster = null;
		if (design != null)
		{
			monster = new Monster();
			monster._designId = design._index;
			monster._isCondition = true;
		}

		setCard(monster, type, isDetail, toolTipScript);
	}

	protected override void getDesignData()
	{
		Monster monster = _data as Monster;
		_designData = monster == null ? null : monster.getDesignData();
	}

	public override bool getState()
	{
		Monster monster = _data as Monster;
		if (monster == null || monster._designId == 0 || _designData == null)
			return false;

		return monster._idx != 0 || monster._isCondition;
	}

	protected override void setCardMainInfo()
	{
		if (getState() == false)
			return;

		Monster monster = _data as Monster;
		Transform onTr = transform.Find("On");

		UISprite image = onTr.Find("Image").GetComponent<UISprite>();
		image.atlas = ResManager.GetAtlas(_designData._folder, _designData._atlas);
		image.spriteName = _designData._image;

		onTr.Find("Name").GetComponent<UILabel>().text = TableManager.String(_designData._name);
		onTr.Find("Grade").GetComponent<UISprite>().spriteName = string.Format("grade_{0:00}", _designData._grade);
		onTr.Find("Count").GetComponent<UILabel>().text = monster._count > 1 ? string.Format("x{0}", monster._count) : string.Empty;
	}

	protected override void setCardSubInfo()
	{
		foreach (string child in _controlChildren)
		{
			setChild(child, false);
		}

		if (getState() == false)
			return;

		setChild("New", _data._isNew);
		setChild("Hidden", (_data as Monster)._isBlind);
	}

	public override void Select(bool isSelect)
	{
		setChild("Select", isSelect);
	}

	public override void setProhibition(bool isProhibition, long count = -1)
	{
		setChild("Prohibition", isProhibition);
	}

	public void Hidden(bool isHidden)
	{
		setChild("Hidden", isHidden);
	}

	public void Hide(bool isHide)
	{
		setChild("Hide", isHide);
		transform.Find("On").Find("Image").gameObject.SetActive(isHide == false);
	}

	/// <summary>Marks the card as the monster of a running monster event; isTarget marks the event's own monster.</summary>
	public void SetMonsterEvent(DesignMonsterEventGroup eventGroup, bool isTarget = false)
	{
		bool isEvent = eventGroup != null && (isTarget || eventGroup._monsterId == _data._designId);
		setChild("MonsterEvent", isEvent);
	}

	/// <summary>Shows the intimacy the world needs before this monster can be met.</summary>
	public void setChildDropInfo(int intimacyID)
	{
		Transform dropInfo = setChild("DropInfo", true);
		dropInfo.Find("Label").GetComponent<UILabel>().text = TableManager.Instance.GetIntimacyString(intimacyID);
	}

	/// <summary>
	/// Marks the monster as catchable without a battle: a monster that is not a boss and whose
	/// skip rank the player's honor rank reaches. Returns whether it is.
	/// </summary>
	public bool setChildSkipBattle()
	{
		bool isSkip = false;
		if (_designData != null && _designData._isBoss == DesignMonster.BossType.None)
		{
			DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			isSkip = designHonor != null && _designData._skipBattle <= designHonor._index;
		}

		setChild("SkipOK", isSkip);
		return isSkip;
	}
}
