/*
 * Fills the honor info panel. It shows the rank list with the current rank highlighted, progress
 * points, search, dungeon, essence and camp counts against their maxima, currency counts and, when
 * configured, the user code. GlobalTop attaches this to the honor mark and calls init with the
 * panel. init hides the panel and rebuilds all its text, so it can be called again after values
 * change. Releasing a press on the mark toggles the panel through a GlobalSubMenu and reports
 * progress events. Message handles the guide, ranking and copy buttons inside the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using TbdasDefine;

public class HonorInfo : MonoBehaviour 
{
	public GameObject _honorObj;
	GlobalSubMenu _subMenu;
	
	/// <summary>
	/// Holds six labels in a fixed order; UpdateCurrency maps each list position to currency index
	/// 1 to 6.
	/// </summary>
	List<UILabel> _currency = new List<UILabel>();
	
	/// <summary>
	/// The font size and color of the first title label, captured once so a title that loses the
	/// highlight can be set back; -1 means not captured yet.
	/// </summary>
	private int			_formatTitleFontSize = -1;
	private bool		_isFormatTitleFontColorSet;
	private Color		_formatTitleFontColor = Color.black;
		
	public void init(GameObject honorObj)
	{
		_honorObj = honorObj;
		if(null == _honorObj)
		{
			return;
		}

		HideInfo();
		
		_subMenu = _honorObj.GetComponent<GlobalSubMenu>();
		if(_subMenu == null)
		{
			_subMenu = _honorObj.AddComponent<GlobalSubMenu>();
		}
				
		UISlider pointSlider = _honorObj.transform.Find("Point").Find("Guage").GetComponent<UISlider>();
		UILabel pointLabel = _honorObj.transform.Find("Point").Find("Label").GetComponent<UILabel>();
		UILabel currentTitleLabel = _honorObj.transform.Find("MaxTitle").Find("Label").GetComponent<UILabel>();
		Transform currentTitleListTrans = _honorObj.transform.Find("CurTitle").Find("List");
		
		GameObject titlePrefab = _honorObj.transform.Find("CurTitle").Find("List").Find("PrefabTitle").gameObject;
		// The template stays hidden; a copy is made from it for each rank slot.
		titlePrefab.SetActive(false);

		DesignHonor curHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		// Starting at 0 makes the first row count as a new rank. A row whose level equals the
		// previous row's level is skipped, and a level of 0 is never handled.
		byte curRank = 0;
		UILabel titleLabel = null;
		Transform newTitlePrefabTrans = null;

		foreach (DesignHonor honor in TableManager.Instance.GetDictionDesignHonor().Values)
		{
			if (curRank != honor._honorLevel)
			{					
				curRank = honor._honorLevel;

				Transform rankTrans = currentTitleListTrans.Find(honor._honorLevel.ToString());

				// An empty rank slot gets a copy of the template named after the level. On later
				// init calls the existing copy is found by that name and reused.
				if(rankTrans.childCount == 0)
				{
					newTitlePrefabTrans = NGUITools.AddChild(rankTrans.gameObject, titlePrefab).transform;
					newTitlePrefabTrans.name = honor._honorLevel.ToString();
					newTitlePrefabTrans.gameObject.SetActive(true);
				}
				else
				{
					newTitlePrefabTrans = rankTrans.Find(honor._honorLevel.ToString());
				}
				
				titleLabel = newTitlePrefabTrans.GetComponent<UILabel>();
				titleLabel.text = TableManager.String(honor._name);

				if (this._formatTitleFontSize == -1)
				{
					this._formatTitleFontSize = titleLabel.fontSize;
				}

				if (!this._isFormatTitleFontColorSet)
				{
					this._isFormatTitleFontColorSet = true;
					this._formatTitleFontColor = titleLabel.color;
				}

				// The player's current rank is drawn at size 24 in yellow. Every other rank is set
				// back to the captured format, which undoes a highlight left by an earlier init.
				if (honor._honorLevel == curHonor._honorLevel)
				{
					titleLabel.fontSize = 24;
					titleLabel.color = Color.yellow;
					continue;
				}
				
				titleLabel.fontSize = this._formatTitleFontSize;
				titleLabel.color = this._formatTitleFontColor;
			}
		}
		
		int curPoint = 0, maxPoint = 0;
		// The two out values become the label and gauge: curPoint 30 with maxPoint 120 shows "30 /
		// 120" and sets the slider to 0.25.
		curHonor.GetExpValue(Global.Instance._GameData._honorPoint, out curPoint, out maxPoint);
		
		pointLabel.text = string.Format("{0} / {1}", curPoint, maxPoint);
		pointSlider.value = (float)curPoint/(float)maxPoint;
		
		currentTitleLabel.text = string.Format("{0} {1}", TableManager.String(curHonor._name),  TableManager.String(curHonor._subName));
		
		titleLabel = _honorObj.transform.FindChild("MaxSearch").FindChild("Label").GetComponent<UILabel>();
		
		int curValue = Global.Instance.GetInventory().GetSearchWorldCount();
		int maxValue = Global.Instance.GetInventory().GetMaxSearchWorldCount();
		// Each limit row picks one of two table strings: one when the count has reached the
		// maximum and another when it is below. Both strings take the count and the maximum as
		// format arguments.
		if(curValue >= maxValue)
		{
			titleLabel.text = string.Format(TableManager.String(51015), curValue, maxValue);
		}
		else
		{
			titleLabel.text = string.Format(TableManager.String(51013), curValue, maxValue);
		}
		
		titleLabel = _honorObj.transform.FindChild("MaxDungeon").FindChild("Label").GetComponent<UILabel>();		
		curValue = Global.Instance.GetInventory().GetDungeonCount();
		maxValue = Global.Instance.GetInventory().GetMaxDungeonCount();
		if(curValue >= maxValue)
		{
			titleLabel.text = string.Format(TableManager.String(52078), curValue, maxValue);
		}
		else
		{
			titleLabel.text = string.Format(TableManager.String(52077), curValue, maxValue);
		}
		
		titleLabel = _honorObj.transform.FindChild("MaxSupplier").FindChild("Label").GetComponent<UILabel>();
		curValue = Global.Instance.GetInventory().GetEssenceCount();
		maxValue = Global.Instance.GetInventory().GetMaxEssenceCount();		
		if(curValue >= maxValue)
		{
			titleLabel.text = string.Format(TableManager.String(50207), curValue, maxValue);
		}
		else
		{
			titleLabel.text = string.Format(TableManager.String(50206), curValue, maxValue);
		}
		
		titleLabel = _honorObj.transform.FindChild("MaxCamp").FindChild("Label").GetComponent<UILabel>();
		curValue = Global.Instance.GetInventory().GetWorldCampList().Count;
		maxValue = Util.getMaxCampCount();
		// Tests the same case as the rows above with the branches in reverse order: 50216 is used
		// once the camp count reaches the maximum.
		if(curValue < maxValue)
		{
			titleLabel.text = string.Format(TableManager.String(50215), curValue, maxValue);	
		}
		else
		{
			titleLabel.text = string.Format(TableManager.String(50216), curValue, maxValue);
		}
		
		_currency.Clear();
		
		Transform CurrencyTrans = _honorObj.transform.FindChild("Essence");
		
		_currency.Add(CurrencyTrans.FindChild("Red").FindChild("Count").GetComponent<UILabel>());
		_currency.Add(CurrencyTrans.FindChild("Green").FindChild("Count").GetComponent<UILabel>());
		_currency.Add(CurrencyTrans.FindChild("White").FindChild("Count").GetComponent<UILabel>());
		_currency.Add(CurrencyTrans.FindChild("Pink").FindChild("Count").GetComponent<UILabel>());
		_currency.Add(CurrencyTrans.FindChild("Blue").FindChild("Count").GetComponent<UILabel>());
		_currency.Add(_honorObj.transform.Find("Medal").Find("Label").GetComponent<UILabel>());
		
		UpdateCurrency();

		// The user code label is shown only when the game config LABEL_USERCODE is exactly "1".
		bool isDebug = (TableManager.Instance.GetGameConfig("LABEL_USERCODE") == "1" ? true : false);
		if (isDebug)
		{
			titleLabel = _honorObj.transform.Find("UserCode").GetComponent<UILabel>();
			titleLabel.gameObject.SetActive(true);
			titleLabel.text = Global.Instance.GetUserCode();
		}
		else
		{
			titleLabel = _honorObj.transform.Find("UserCode").GetComponent<UILabel>();
			titleLabel.gameObject.SetActive(false);
		}

		SceneDirector.BuildButtonMessage(_honorObj, this, "Message");
	}
	
	public void HideInfo()
	{
		if(_honorObj == null)
		{
			return;
		}
		_honorObj.SetActive(false);
	}
	
	/// <summary>
	/// Each release on the honor mark toggles the panel and sends the HonorInfo_Show progress,
	/// including the release that hides it.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if(isPressed == false)
		{
			_subMenu.ToggleMenu();
			WWWMissionProgress.SendProgress(DesignMission.Condition.HonorInfo_Show, 1);
			UnionManager.Instance.SendProgress(DesignUnion.Condition.HonorInfo_Show);
		}
	}
	
	public void UpdateCurrency()
	{	
		// Currency indices start at 1: Red is 1, Blue is 5 and the medal label is 6.
		int idx = 1;
		
		foreach(UILabel label in _currency)
		{
			long count = Global.Instance._GameData._currency.GetCurrency(idx++);
			
			label.text = string.Format("{0:N0}", count);
		}		
	}

	public void Message(UIButton btn)
	{
		if (btn.name.Equals("EssenceGuide"))
		{
			// The popup to show comes from an AttachPopupGuide on the button; without one, nothing
			// happens.
			AttachPopupGuide attachPopupGuide = btn.gameObject.GetComponent<AttachPopupGuide>();
			if(attachPopupGuide != null)
			{
				PopupManager.Instance.Show(attachPopupGuide, true);
			}									
		}
		else if (btn.name.Equals("Ranking"))
        {
            PopupLevelRanking popup = PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
		else if(btn.name.Equals("Copy"))
		{
			// Copies the same user code the debug label shows and confirms with a message at the
			// top of the screen.
			UniClipboard.SetText(Global.Instance.GetUserCode());
			InstanceMsg.Instance.AddMsg(53722,  InstanceMsg.Position.Top);
		}
	}
}
