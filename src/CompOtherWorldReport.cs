/*
 * Shows the collectible report reward for one other world as a count label with On and Off states.
 * InitOtherWorld caches the child objects and looks up the design row. An unknown ID leaves the
 * control in the Off state with no click handling; otherwise UpdateReport sets the state and
 * clicks are wired. A click checks item space and then sends a report-collect request for the
 * world's city.
 */
using UnityEngine;

public class CompOtherWorldReport : MonoBehaviour {
	
	
	public int							_otherworldID;
	private DesignOtherWorld			_designOtherWorld;
	private UILabel						_report;

	/// <summary>
	/// On and Off are kept mutually exclusive. On is active only while the world has a city whose
	/// record has _isReport set, and the label then shows the city's reward amount.
	/// </summary>
	private GameObject					_On;
	private GameObject					_Off;
	

	public void InitOtherWorld()
	{
		_On = transform.FindChild("On").gameObject;
		_Off = transform.FindChild("Off").gameObject;
		
		_report = transform.FindChild("Label").GetComponent<UILabel>();

		_designOtherWorld = TableManager.Instance.getOtherWorld(_otherworldID);
		if (null == _designOtherWorld)
		{
			_report.text = string.Format("{0}", 0);
			
			if (_report.gameObject.activeSelf == true)
			{
				_report.gameObject.SetActive(false);
			}
			
			if (_Off.activeSelf != true)
				_Off.SetActive(true);
			if (_On.activeSelf == true)
				_On.SetActive(false);
			
			return;
		}

		UpdateReport();

		// Clicks are wired only after a successful lookup, so Message never runs with a null
		// design row.
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");
	}


	public void UpdateReport()
	{

		if (1 > _designOtherWorld._cityID)
		{
			_report.text = string.Format("{0}", 0);

			if (_report.gameObject.activeSelf == true)
			{
				_report.gameObject.SetActive(false);
			}

			if (_Off.activeSelf != true)
				_Off.SetActive(true);
			if (_On.activeSelf == true)
				_On.SetActive(false);
			
			return;
		}
		CityInfoData		getCityInfoData =	Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
		if (getCityInfoData._isReport == true)
		{
			long			reprotValue = Global.Instance.GetInventory().GetCityReward(_designOtherWorld._cityID);
			
			_report.text = string.Format("{0}", reprotValue);
			
			if (_report.gameObject.activeSelf != true)
			{
				_report.gameObject.SetActive(true);
			}
			if (_On.activeSelf != true)
				_On.SetActive(true);
			if (_Off.activeSelf == true)
				_Off.SetActive(false);
		}
		else
		{
			_report.text = string.Format("{0}", 0);
			
			if (_report.gameObject.activeSelf == true)
			{
				_report.gameObject.SetActive(false);
			}
			
			if (_Off.activeSelf != true)
				_Off.SetActive(true);
			if (_On.activeSelf == true)
				_On.SetActive(false);
		}
	}

	private void Message(UIButton btn)
	{
		// The match is on the clicked button's parent, whose name must start with Report, not on
		// the button's own name.
		if (btn.gameObject.transform.parent.gameObject.name.StartsWith("Report"))
		{

			// With a full item inventory, a message is shown and nothing is sent.
			if (Global.Instance._GameData.isItemFull())
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53521), InstanceMsg.Position.Center, 1.0f);
				return;
			}
			
			
			CityInfoData	      cityInfo = Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
			//서버에 요청
			WWWReportOtherWorld wwwCSReportOtherWorld = WebConnector.Instance.Add<WWWReportOtherWorld>();
			wwwCSReportOtherWorld._inputParam._worldIdx = cityInfo._worldIdx;
			wwwCSReportOtherWorld._inputParam._worldId = (int)_designOtherWorld._id;
			wwwCSReportOtherWorld._inputParam._cityIdx = cityInfo._worldIdx;
			wwwCSReportOtherWorld._inputParam._cityId = _designOtherWorld._cityID;
			wwwCSReportOtherWorld._reqButton =		btn;
			wwwCSReportOtherWorld.Req();
		}
	}
}
