/*
 * Lets the player choose how many tower runs to auto-play or skip, from 0 up to current AP capped
 * at 100. The slider and the Minus/Plus buttons both edit _curCount, and _sliderChangeLock stops
 * the slider callback from overwriting a count the buttons just set. Yes either starts auto-play
 * through PopupDimensionTowerAuto or sends a skip request for the count.
 */
using System;
using UnityEngine;

public class PopupDimensionTowerAutoCount : PopupBase
{
	public enum Type
	{
		Auto,
		Skip,
		
		Max,
	}

	private Type _type = Type.Auto;
	private int _dimensionID;
	private int _curCount;
	private int _maxPlayCount;

	private UILabel _count;
	private UISlider _countSlider;
	private bool _sliderChangeLock = false;

	public void InitPopup(int dimensionID, Type type)
	{
		_dimensionID = dimensionID;
		_type = type;
		_curCount = Global.Instance._GameData._dimensionAP;
		_maxPlayCount = _curCount;
		if(_maxPlayCount > 100) {
			_maxPlayCount = 100;
		}
		_curCount = _maxPlayCount;

		Transform autoCount = base.transform.Find("Background").Find("Count");
		_count = autoCount.Find("Label").GetComponent<UILabel>();
		_countSlider = autoCount.Find("Slider").GetComponent<UISlider>();
		
		// Starts at the maximum, so _curCount (the capped AP) agrees with a full slider.
		_countSlider.value = 1f;
		_countSlider.numberOfSteps = _maxPlayCount;
		_countSlider.onChange.Clear();
		
		EventDelegate eventDelegate1 = new EventDelegate();
		eventDelegate1.Set(this, "ChangeCountSlider");
		_countSlider.onChange.Add(eventDelegate1);

		UpdateCount();
	}

	void ChangeCountSlider()
	{
		if(_sliderChangeLock) {
			return;
		}

		// Truncates: with a cap of 40, a slider value of 0.5 gives 20, while 0.49 gives 19.
		_curCount = (int)(_maxPlayCount*_countSlider.value);

		UpdateCount();
	}

	void UpdateCount()
	{
		_count.text = string.Format(TableManager.String(64403), _curCount);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Minus"))
		{
			// Locked while the slider is moved from code, so a change callback cannot replace the
			// exact count with one truncated from the float.
			_sliderChangeLock = true;
			_curCount--;
			if(_curCount <= 0) {
				_curCount = 0;
				_countSlider.value = 0f;
			} else {
				_countSlider.value = _curCount/(float)_maxPlayCount;
			}
			_sliderChangeLock = false;

			UpdateCount();
		}
		else if(btn.gameObject.name.Equals("Plus"))
		{
			_sliderChangeLock = true;
			_curCount++;
			if(_curCount >= _maxPlayCount) {
				_curCount = _maxPlayCount;
				_countSlider.value = 1f;
			} else {
				_countSlider.value = _curCount/(float)_maxPlayCount;
			}
			_sliderChangeLock = false;
			
			UpdateCount();
		}
		else if(btn.gameObject.name.Equals("Yes"))
		{
			// Closes first; a count of zero then does nothing more.
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

			if(_curCount <= 0) {
				return;
			}

			if(_type == Type.Auto)
			{
				Global.Instance._GameData._isAutoDimensionPlay = true;
				Global.Instance._GameData._autoDimensionPlayCount = _curCount;
				Global.Instance._GameData._autoCurDimensionPlayCount = 0;

				PopupDimensionTowerAuto popup = PopupManager.Instance.Show<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto, Define.PopupAnimation.None, true);
				popup.InitPopup(PopupDimensionTowerAuto.Type.Normal);
				// CallReady runs two seconds later to check the party and start the first run.
				popup.Invoke("CallReady", 2f);
			}
			else if(_type == Type.Skip)
			{
				// For event towers, nothing is sent once the scene reports that the event tower
				// has ended.
				if(Global.Instance._GameData._curDimensionType == DesignDimension.Type.Event) {
					DimensionTowerScene scene = SceneDirector.GetCurScene() as DimensionTowerScene;
					if(scene != null && scene.CheckEndEventTower()) {
						return;
					}
				}
				
				WWWBattleDimensionSkip data = WebConnector.Instance.Add<WWWBattleDimensionSkip>();
				data._inputParam._dimensionId = _dimensionID;
				// The count is at most 100, so it fits in Int16.
				data._inputParam._skipCount = (Int16)_curCount;
				data.Req();
			}
		}
	}
}
