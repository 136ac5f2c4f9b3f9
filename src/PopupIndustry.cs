/*
 * Lets the player plan which industries are enabled across four tabs, keeping an editable copy of
 * the inventory's industries and a running count of unspent industry points. ResetIndustry
 * rebuilds that copy from the inventory and recomputes the points. EnableIndustry, called from the
 * detail popup, spends points and marks an industry enabled in the copy only. The plan reaches the
 * server only when the player closes with pending changes and confirms, at which point
 * callbackSave sends the whole copy. The paid full reset goes through PopupIndustryReset, which
 * calls back into OnReset.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupIndustry : PopupBase
{
	public enum Tab
	{
		ReSearch = 0,
		Construction = 1,
		Education = 2,
		Management = 3,
		Max,
	}

	/// <summary>
	/// Points left after the planned choices: the union-adjusted maximum minus the cost of each
	/// enabled industry in _tempIndustryList.
	/// </summary>
	public int _tempIndustryPoint;
	public int _maxIndustryPoint;
	public Tab _curTab = Tab.Max;
	/// <summary>
	/// Working copy keyed by industry id. Edits here are not written back to the inventory.
	/// </summary>
	public Dictionary<int, Industry> _tempIndustryList = new Dictionary<int, Industry>();
	/// <summary>
	/// Tile components keyed by industry id, filled tab by tab as ChangeTab first shows each tab.
	/// </summary>
	public Dictionary<int, CompIndustry> _compIndustryList = new Dictionary<int, CompIndustry>();

	private UILabel _labelPoint;
	private UIScrollView _scrollView;
	private UIButton _undo;
	private UIButton _reset;
	/// <summary>
	/// Records which tabs have had their components registered, so ChangeTab adds them to
	/// _compIndustryList only once. A second Add with the same id would throw.
	/// </summary>
	bool[] _listCreate = new bool[(int)Tab.Max];

	public void InitPopup()
	{
		// Opening the popup clears the new-point flag and lets the world scene refresh its
		// indicator.
		Global.Instance._GameData._newIndustryPoint = false;
		WorldScene worldScene = SceneDirector.GetCurScene () as WorldScene; 
		if( worldScene != null)
		{
			worldScene.CheckNewIndustryPoint();
		}

		_labelPoint = transform.Find("PointLabel").GetComponent<UILabel>();
		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_undo = transform.Find("Undo").GetComponent<UIButton>();
		_reset = transform.Find("Reset").GetComponent<UIButton>();

		for (int i = 0; i < (int)Tab.Max; ++i) 
		{
			_listCreate[i] = false;
		}

		// ResetIndustry runs before the first tab is shown, so the working copy and point total
		// exist when the tiles are initialized.
		ResetIndustry();
		ChangeTab(Tab.ReSearch);
	}

	public void ChangeTab(Tab tab)
	{
		_curTab = tab;

		// Hides every tab's set, then shows only the one named IndustrSet plus the tab index.
		Util.ActiveChild(_scrollView.transform, false);
		Transform tr = null;

		for (Tab i = Tab.ReSearch; i < Tab.Max; ++i)
		{
			// Tab nodes are named Tab0 to Tab3, matching the enum values.
			tr = transform.FindChild("Tab" + (int)i);
			
			tr.FindChild("On").gameObject.SetActive(i == _curTab);
			tr.FindChild("Off").gameObject.SetActive(i != _curTab);
		}
		
		tr = _scrollView.transform.Find("IndustrSet" + (int)_curTab);
		tr.gameObject.SetActive(true);

		if (!_listCreate[(int)tab])
		{
			CompIndustry[] listComp = tr.GetComponentsInChildren<CompIndustry>(true);
			for( int i = 0; i < listComp.Length; ++i)
			{
				listComp[i].InitIndustry( this );
				_compIndustryList.Add(listComp[i]._industryID, listComp[i]);
			}
			_listCreate[(int)tab] = true;
		}

		_scrollView.ResetPosition();
	}

	public void ResetIndustry()
	{
		// A fresh copy has no pending edits, so Undo is turned off. Close also treats an enabled
		// Undo as the sign of unsaved changes.
		_undo.isEnabled = false;

		_maxIndustryPoint = UnionManager.CalcUnionValue (Global.Instance._GameData._maxIndustryPoint, DesignUnionLevel.FunctionType.Industry_Point);
		_tempIndustryList.Clear();

		int accPoint = 0;
		bool _active = false;

		Dictionary<int, Industry> realIndustry = Global.Instance.GetInventory().GetIndustryList();

		DesignIndustry designInfo = null;

		foreach( var value in realIndustry )
		{
			// Copies the fields into a new object, so planning never changes the inventory's
			// Industry instances.
			Industry copyIndustry = new Industry();

			copyIndustry._industryIdx 	= value.Value._industryIdx;
			copyIndustry._isEnable 		= value.Value._isEnable;
			copyIndustry._level 		= value.Value._level;

			if ( copyIndustry._isEnable )
			{
				if( !_active)
				{	
					_active = true;
				}

				designInfo = TableManager.Instance.getIndustry(copyIndustry._industryIdx);
				accPoint += designInfo._needIndustryPoint;
			}

			_tempIndustryList.Add(copyIndustry._industryIdx, copyIndustry);
		}

		// Example: a maximum of 10 with enabled industries costing 3 and 4 leaves 3 points.
		_tempIndustryPoint = _maxIndustryPoint - accPoint;

		foreach(CompIndustry comp in _compIndustryList.Values)
		{
			comp.UpdateState();
		}

		// Reset is offered only when at least one industry is enabled.
		_reset.isEnabled = _active;

		UpdateIndustryPoint();
	}

	public void UpdateIndustryPoint()
	{
		_labelPoint.text = string.Format("{0:N0} / {1:N0}", _tempIndustryPoint, _maxIndustryPoint);
	}
	
	/// <summary>
	/// Does not check the balance itself; the detail popup calls CheckEnableIndustry first. An id
	/// with no entry gets a new level-1 entry.
	/// </summary>
	public void EnableIndustry(int industryID)
	{
		_undo.isEnabled = true;

		DesignIndustry designIndustryInfo = TableManager.Instance.getIndustry(industryID);
		_tempIndustryPoint -= designIndustryInfo._needIndustryPoint;
		UpdateIndustryPoint();

		Industry industry = null;
		if ( !_tempIndustryList.TryGetValue(industryID, out industry) )
		{
			industry = new Industry();

			industry._industryIdx = industryID;
			industry._isEnable = true;
			industry._level = 1;

			_tempIndustryList.Add(industry._industryIdx, industry);
		}
		else
		{
			industry._isEnable = true;
		}

		CompIndustry compIndustry = null;
		if ( _compIndustryList.TryGetValue( industryID , out compIndustry ) )
		{
			compIndustry.UpdateEnableButton();
		}
	}

	public void SuccessIndustryLevelUp(int industryID)
	{
		CompIndustry compIndustry = null;
		if ( _compIndustryList.TryGetValue( industryID , out compIndustry ) )
		{
			compIndustry.UpdateState();
		}
	}

	public override void Message ( UIButton btn )
	{
		if (btn.gameObject.name.Equals ("Close"))
		{
			// An enabled Undo means unsaved edits, so the player is asked whether to save before
			// closing.
			if( _undo.isEnabled )
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 61074, callbackSave);
				return;
			}

			PopupManager.Instance.Close ( gameObject , Define.PopupAnimation.Close );
		}
		else if ( btn.gameObject.name.Equals( "Reset") )
		{
			int priceIndex = 0;
			// The price entry is chosen by the number of resets so far. Past the end of the list,
			// the loop leaves the last entry. Example: a setting of "100,200,300" gives 200 at
			// count 1 and 300 at count 5, and an empty setting gives 0.
			string[] industryResetPrice = TableManager.GameConfig("INDUSTRY_RESETPRICE").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
			
			if( industryResetPrice.Length > 0 )
			{
				if( (int)Global.Instance._GameData._industryActionPoint < industryResetPrice.Length )
				{
					priceIndex = int.Parse(industryResetPrice[(int)Global.Instance._GameData._industryActionPoint]);
				}
				else
				{
					foreach( string s in industryResetPrice )
					{
						priceIndex = int.Parse( s );
					}
				}
			}

			PopupIndustryReset popupIndustry = PopupManager.Instance.Show<PopupIndustryReset>( PopupManager.PopupType.IndustryReset , Define.PopupAnimation.Open , true);
			// The dialog shows the upcoming reset number, which is one more than the count so far.
			popupIndustry.InitPopup( (int)Global.Instance._GameData._industryActionPoint + 1, priceIndex );
		}
		else if ( btn.gameObject.name.Equals( "Undo" ) )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 61073, callbackUndo);
		}
		else if ( btn.gameObject.name.Equals( "Tab0" ) )
		{
			ChangeTab(Tab.ReSearch);
		}
		else if ( btn.gameObject.name.Equals( "Tab1" ) )
		{
			ChangeTab(Tab.Construction);
		}
		else if ( btn.gameObject.name.Equals( "Tab2" ) )
		{
			ChangeTab(Tab.Education);
		}
		else if ( btn.gameObject.name.Equals( "Tab3" ) )
		{
			ChangeTab(Tab.Management);
		}
	}

	/// <summary>
	/// Yes sends the remaining points and every entry's enabled state. Any answer closes both the
	/// box and this popup, so declining discards the edits.
	/// </summary>
	void callbackSave (GameObject obj , UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			WWWIndustryChange req = WebConnector.Instance.Add<WWWIndustryChange >();
			req._inputParam._industryPoint = _tempIndustryPoint;

			foreach(var value in _tempIndustryList)
			{
				IndustryChangePramOutPutData item = new IndustryChangePramOutPutData();
				item._industryIdx = value.Key;
				item._isEnable = (byte)(value.Value._isEnable ? 1 : 0);

				req._inputParam._listData.Add(item);
			}

			req.Req();
		}

		MsgBox.Instance.Close (obj);
		PopupManager.Instance.Close ( gameObject , Define.PopupAnimation.Close );
	}

	void callbackUndo(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals( "Yes" ) )
		{
			// Undo rebuilds the copy from the inventory, dropping all planned edits at once.
			ResetIndustry();
		}
		
		MsgBox.Instance.Close( obj );
	}

	public void OnReset()
	{
		// Uses the same price lookup as the Reset button, so the cost checked here matches the one
		// the dialog showed.
		int cashCost = 0;
		string[] industryResetPrice = TableManager.GameConfig("INDUSTRY_RESETPRICE").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
		
		if( industryResetPrice.Length > 0 )
		{
			if( (int)Global.Instance._GameData._industryActionPoint < industryResetPrice.Length )
			{
				cashCost = int.Parse(industryResetPrice[(int)Global.Instance._GameData._industryActionPoint]);
			}
			else
			{
				foreach( string s in industryResetPrice )
				{
					cashCost = int.Parse( s );
				}
			}
		}

		// Regular and event cash together must cover the cost. Otherwise the player is offered the
		// cash shop and no request is sent.
		if ( cashCost > Global.Instance._GameData._cash + Global.Instance._GameData._eventCash )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, callbackCashShop);
			return ;
		}

		WWWIndustryReset req = WebConnector.Instance.Add<WWWIndustryReset >();
		req._inputParam._townId = Global.Instance._GameData._inventory.GetTownState(true)._townId;
		req.Req();

		// Reports one reset toward the union condition as soon as the request is sent.
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Reset_Industry_Count, 0, 1);
	}

	void callbackCashShop(GameObject obj, UIButton btn)
	{
		if( btn.gameObject.name.Equals("Yes") )
		{
			// Sets the shop's opening tab before the scene changes.
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
			SceneDirector.ChangeScene( "Shop" );
		}
		
		MsgBox.Instance.Close( obj );
	}
}
