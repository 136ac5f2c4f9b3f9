/*
 * Lets the player choose how many times to attend a sanctum's essence production, then sends that
 * count to the server. InitPopup reads the essence from the inventory, works out how many attempts
 * remain from the design table, and hooks the slider to ChangeCountSlider. The slider and the
 * Minus/Plus buttons each change _curCount, then refresh the label and the consume display.
 * UpdateSlider reads the inventory again and resets the count, and closes the popup once no
 * attempts remain. OK checks the cost of the chosen count before it queues the request.
 */
using UnityEngine;
using System;

public class PopupSanctumJoin : PopupBase
{
	/// <summary>
	/// Chosen attendance count. It starts at 1, and the slider and button handlers keep it between
	/// 1 and the remaining attempts.
	/// </summary>
	private int						_curCount;
	private int						_maxPlayCount;
	
	private UILabel					_count;
	private UISlider				_countSlider;
	/// <summary>
	/// Set while Minus/Plus write the slider value from code, so that ChangeCountSlider, the
	/// slider's change handler, returns without recomputing the count from the slider.
	/// </summary>
	private bool					_sliderChangeLock = false;
	
	private long					_sanctumIdx;
	private NewEssenceData			_newEssenceData;
	
	private DesignNewEssenceProduction	_designNewEssenceProduction;
	private CheckConsumeSanctumAttend _checkConsumeSanctumAttend;
	
	/// <summary>
	/// 초기화
	/// </summary>	
	public void InitPopup(long sanctumIdx)
	{
		_sanctumIdx = sanctumIdx;
		
		_newEssenceData = Global.Instance.GetInventory().GetNewEssence( _sanctumIdx );
		
		// With no essence for this sanctum index, the popup stays uninitialised: no slider
		// handler, label or consume display is set up.
		if ( _newEssenceData == null )
			return;
		
		_designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction( _newEssenceData._essenceId );
		
		_curCount = 1;
		// Remaining attempts are the design make count minus the essence's made count minus its
		// remaining count; for example, 10 − 4 − 2 gives 4.
		_maxPlayCount = _designNewEssenceProduction._makeCount - _newEssenceData._makeCount - _newEssenceData._myEssence._remainCount;
		
		_checkConsumeSanctumAttend = transform.FindChild("Resource").Find("ItemIconPosition").GetComponentInChildren<CheckConsumeSanctumAttend>();
		_checkConsumeSanctumAttend.init( _newEssenceData._materialItemType, _newEssenceData._materialItemValue, this );
		
		_count = transform.Find("Count").Find("Label").GetComponent<UILabel>();
		
		_countSlider = transform.Find("Count").Find("Slider").GetComponent<UISlider>();
		_countSlider.value = _curCount/_maxPlayCount;
		_countSlider.numberOfSteps = _maxPlayCount;
		
		// Clearing first stops a repeated InitPopup from registering the handler twice. The
		// handler is bound by method name, so renaming ChangeCountSlider breaks it without a
		// compile error.
		_countSlider.onChange.Clear();
		EventDelegate ed = new EventDelegate();
		ed.Set(this,"ChangeCountSlider");
		_countSlider.onChange.Add(ed);
		
		UpdateCount();
		
	}
	
	void ChangeCountSlider()
	{
		if ( _sliderChangeLock == true )
			return;
		
		// Maps the slider value back to a count. With _maxPlayCount 5, a value of 0.5 gives
		// (int)2.5 + 1 = 3, and 1.0 gives 6, which the Min below cuts to 5.
		_curCount = (int)(_maxPlayCount * _countSlider.value) + 1;
		_curCount = Mathf.Max(1,_curCount);
		_curCount = Mathf.Min( _curCount, _designNewEssenceProduction._makeCount - _newEssenceData._makeCount - _newEssenceData._myEssence._remainCount );
		
		UpdateCount();
		// Refreshes the consume display for the new count, as each count change here does.
		CheckConsume.refreshMultipleConsume( _curCount );
	}

	public void UpdateSlider()
	{
		// Reads the essence again so the remaining attempts match the latest inventory. The count
		// returns to 1, but the label and consume display are not refreshed here.
		_newEssenceData = Global.Instance.GetInventory().GetNewEssence( _sanctumIdx );
		
		_curCount = 1;
		_maxPlayCount = _designNewEssenceProduction._makeCount - _newEssenceData._makeCount - _newEssenceData._myEssence._remainCount;
		
		// With no attempts left, the popup closes instead of setting up the slider.
		if ( 0 >= _maxPlayCount )
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
			return;
		}
		
		_countSlider.value = _curCount/_maxPlayCount;
		_countSlider.numberOfSteps = _maxPlayCount;
	}
	
	void UpdateCount()
	{
		_count.text = string.Format( TableManager.String(54409), _curCount ); 
	}

	/// <summary>
	/// 받고자 하는 메시지 항목
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if (btn.gameObject.name.Equals("Minus"))
		{
			_sliderChangeLock = true;
			_curCount --;
			_curCount = Mathf.Max(1,_curCount);
			// Places the knob for the new count: count 3 of 5 gives (3 − 1) / (5 − 1) = 0.5.
			_countSlider.value = (float)(_curCount - 1) / (float)(_maxPlayCount - 1);
			_sliderChangeLock = false;
			
			UpdateCount();
			CheckConsume.refreshMultipleConsume( _curCount );
		}
		else if (btn.gameObject.name.Equals("Plus"))
		{
			_sliderChangeLock = true;
			_curCount ++;
			_curCount = Mathf.Min( _curCount, _designNewEssenceProduction._makeCount - _newEssenceData._makeCount - _newEssenceData._myEssence._remainCount );
			_countSlider.value = (float)(_curCount - 1) / (float)(_maxPlayCount - 1);
			_sliderChangeLock = false;
			
			UpdateCount();
			CheckConsume.refreshMultipleConsume( _curCount );
		}
		else if (btn.gameObject.name.Equals("OK"))
		{
			CheckConsume.eResult ret = _checkConsumeSanctumAttend.check( _curCount );
			
			// Any non-zero check result shows message 53503 and sends nothing.
			if ( ret != 0 )
			{
				InstanceMsg.Instance.AddMsg( TableManager.String(53503), InstanceMsg.Position.Center );
				return ;
			}
			
			// The request carries the other-world ids from game data, plus the essence's slot,
			// index and design id and the chosen count; Req sends it.
			WWWAttendNewEssence www = WebConnector.Instance.Add<WWWAttendNewEssence>();
			
			www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
			www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
			
			www._inputParam._slot = _newEssenceData._myEssence._slot;
			www._inputParam._newEssenceIdx = _newEssenceData._idx;
			www._inputParam._newEssenceId = _newEssenceData._essenceId;
			www._inputParam._attendCount = _curCount;
			
			www.Req();
		}
	}
}
