/*
 * Shows one industry entry in the industry popup. InitIndustry looks up the design row for
 * _industryID, adds the item prefab under this object, fills in its icon, icon background and
 * name, and sends clicks to Message. UpdateState reloads the owned industry from the inventory to
 * toggle the Master marker, then calls UpdateEnableButton, which tints the button from the popup's
 * _tempIndustryList. InitIndustry must run first, because the later methods use the design row,
 * the prefab parts and the popup reference that it stores.
 */
using UnityEngine;
using System;

public class CompIndustry : MonoBehaviour
{
	/// <summary>
	/// Must hold a valid key before InitIndustry is called, because the design lookup and every
	/// inventory lookup use it.
	/// </summary>
	public int						_industryID;
	/// <summary>
	/// Owned industry reloaded by UpdateState. It stays null when the inventory has no entry, and
	/// Message treats that case as level 1.
	/// </summary>
	public Industry				_industry;
	private DesignIndustry			_designIndustry;
	private GameObject				_industryObj;
	private UIButton				_backgroundButton;
	private GameObject				_master;
	private PopupIndustry			_popupIndustry;

	public void InitIndustry(PopupIndustry popupIndustry)
	{
		_popupIndustry = popupIndustry;
		_designIndustry = TableManager.Instance.getIndustry(_industryID);

		_industryObj = NGUITools.AddChild(gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_IndustryItem"));
		SceneDirector.BuildButtonMessage(_industryObj, this, "Message");

		_backgroundButton = _industryObj.GetComponent<UIButton>();

		UISprite sprIcon = _industryObj.transform.Find("Icon").GetComponent<UISprite>();
		sprIcon.atlas = ResManager.GetAtlas(_designIndustry._folder, _designIndustry._atlas);
		sprIcon.spriteName = _designIndustry._image;
		sprIcon.depth = 16;

		UISprite iconBack = sprIcon.transform.Find("IconBack").GetComponent<UISprite>();
		iconBack.atlas = ResManager.GetAtlas(_designIndustry._backFolder, _designIndustry._backAtlas);
		iconBack.spriteName = _designIndustry._backImage;

		UILabel lbName = _industryObj.transform.Find("Name").GetComponent<UILabel>();
		lbName.text = TableManager.String(_designIndustry._name);

		_master = _industryObj.transform.Find("Master").gameObject;

		UpdateState();
	}

	public void UpdateState()
	{
		_industry = Global.Instance.GetInventory().GetIndustry(_industryID);
		// A single-level industry always shows Master, even when it is not owned. Otherwise Master
		// needs an owned entry whose level has reached _maxLevel: level 5 of max 5 shows it, level
		// 4 does not.
		if (_designIndustry._maxLevel == 1)
		{
			_master.SetActive(true);
		}
		else if (null == _industry)
		{
			_master.SetActive(false);
		}
		else if (_industry._level >= _designIndustry._maxLevel)
		{
			_master.SetActive(true);
		}
		else
		{
			_master.SetActive(false);
		}

		UpdateEnableButton();
	}

	public void UpdateEnableButton()
	{
		Industry industry = null;
		// The tint follows the popup's temporary list, not the inventory. Entries missing from
		// that list and entries that are not enabled both get the grey default, and only an
		// enabled entry turns green.
		_popupIndustry._tempIndustryList.TryGetValue(_industryID, out industry);
		if (null == industry)
		{
			_backgroundButton.defaultColor = new Color(61f / 255f, 61f / 255f, 61f / 255f);
		}
		else if (true == industry._isEnable)
		{
			_backgroundButton.defaultColor = new Color(47f / 255f, 129f / 255f, 65f / 255f);
		}
		else
		{
			_backgroundButton.defaultColor = new Color(61f / 255f, 61f / 255f, 61f / 255f);
		}
	}

	private void Message(UIButton btn)
	{
		PopupIndustryDetail popup = PopupManager.Instance.Show<PopupIndustryDetail>(PopupManager.PopupType.IndustryDetail, Define.PopupAnimation.Open, true);
		// An industry that is not owned opens its detail at level 1.
		if (_industry == null)
			popup.InitPopup(_industryID, (byte)1);
		else
			popup.InitPopup(_industryID, _industry._level);
	}
}
