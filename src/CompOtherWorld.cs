/*
 * Shows one other-world destination button. InitOtherWorld reads the world's design row and fills
 * in the button's name and sprite. It locks the button with a required-honor message when the
 * player's honor rank is too low, and limits it to Akeatalos until two tutorial groups are
 * complete. It then shows the report count and the new marker before wiring clicks. UpdateReport
 * and UpdateNew read the linked city from the inventory and can be called again to refresh. A
 * click runs GoOtherWorld, which records the chosen world and city in the global game data, then
 * either requests city creation for a city with no lord or changes to the world scene.
 */
using UnityEngine;

public class CompOtherWorld : MonoBehaviour 
{
	public int							_otherworldID;
	private DesignOtherWorld			_designOtherWorld;
	private UILabel						_report;
	private GameObject					_new;

	public void InitOtherWorld()
	{
		_designOtherWorld = TableManager.Instance.getOtherWorld(_otherworldID);
		// An unknown ID leaves the button unfilled and unwired. The Update methods must not be
		// called afterwards, since they read _designOtherWorld.
		if (null == _designOtherWorld)
			return;

		UILabel lbName = null;
		lbName = transform.Find("GoOtherWorld").Find("Name").GetComponent<UILabel>();
		lbName.text = TableManager.String(_designOtherWorld._name);

		UISprite sprIcon = null;
		sprIcon = transform.Find("GoOtherWorld").GetComponent<UISprite>();
		sprIcon.atlas = ResManager.GetAtlas(_designOtherWorld._folder, _designOtherWorld._atlas);
		sprIcon.spriteName = _designOtherWorld._image;

		UIButton box = null;
		box = transform.Find("GoOtherWorld").GetComponent<UIButton>();
		box.normalSprite = _designOtherWorld._image;

		Transform lockRom = transform.Find("GoOtherWorld").Find("Lock");
		//잠금 상태 체크

		DesignHonor	myHonorData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		// The button is locked when the player's honor rank is below _needHonor, for example rank
		// 3 against a need of 5. The label then names the required rank with its sub-name, and the
		// button is disabled.
		if (myHonorData._index < _designOtherWorld._needHonor)
		{
			lockRom.gameObject.SetActive(true);
			DesignHonor	needHonorData =	TableManager.Instance.GetDesignHonor(_designOtherWorld._needHonor);
			lbName = lockRom.Find("Label").GetComponent<UILabel>();
			lbName.text = string.Format(TableManager.String(50011), TableManager.String(needHonorData._name) + " " + TableManager.String(needHonorData._subName));
			box.isEnabled = false;
		}
		else
		{
			lockRom.gameObject.SetActive(false);
			box.isEnabled = true;

			//첫 튜토리얼 전에만 가능
			if(!(Tutorial.IsTutorialComplete(DesignTutorial.Group.FirstWorldMap) && Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchOtherWorldTown)))
			{
				if(_designOtherWorld._id == DesignOtherWorld.WorldID.Akeatalos)
				{
					transform.Find("GoOtherWorld").Find("Tutorial").gameObject.SetActive(true);	
				}
				else
				{
					transform.Find("GoOtherWorld").Find("Tutorial").gameObject.SetActive(false);
					box.isEnabled = false;
				}
			}
		}

		_report = transform.FindChild("GoOtherWorld").FindChild("Report").GetComponent<UILabel>();
		_new = transform.FindChild("GoOtherWorld").FindChild("New").gameObject;

		UpdateReport();
		UpdateNew();

		//이동버튼에 이벤트 연결
		SceneDirector.BuildButtonMessage(box.gameObject, this, "Message");
	}

	public void UpdateReport()
	{
		// A city ID below 1 means there is no city, so the label is zeroed and hidden. Otherwise
		// the reward amount shows only while the city's _isReport is set. The activeSelf checks
		// skip SetActive calls that would change nothing.
		if (1 > _designOtherWorld._cityID)
		{
			_report.text = string.Format("{0}", 0);
			if (_report.gameObject.activeSelf == true)
			{
				_report.gameObject.SetActive(false);
			}
		}
		else
		{
			CityInfoData		getCityInfoData =	Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
			if (getCityInfoData._isReport == true)
			{
				long			reprotValue = Global.Instance.GetInventory().GetCityReward(_designOtherWorld._cityID);
				
				_report.text = string.Format("{0}", reprotValue);
				if (_report.gameObject.activeSelf != true)
				{
					_report.gameObject.SetActive(true);
				}
			}
			else
			{
				_report.text = string.Format("{0}", 0);
				if (_report.gameObject.activeSelf == true)
				{
					_report.gameObject.SetActive(false);
				}
			}
		}
	}

	public void UpdateNew()
	{
		CityInfoData				getCityInfoData =	Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
		// A missing city record hides the New marker.
		if (getCityInfoData != null)
		{
			_new.SetActive(getCityInfoData._isNew);
		}
		else
		{
			_new.SetActive(false);
		}
	}

	public void TriggerEnter()
	{

	}

	public void TriggerExit()
	{

	}

	public void GoOtherWorld()
	{
		Tutorial.SendTutorial(DesignTutorial.Group.FirstWorldMap);
			
		CityInfoData			getCityInfoData =	Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
		Global.Instance._GameData._otherWorldIdx =		getCityInfoData._worldIdx;
		Global.Instance._GameData._otherWorldID =		(int)_designOtherWorld._id;
		Global.Instance._GameData._otherWorldCityIdx =	getCityInfoData._worldIdx;
		Global.Instance._GameData._otherWorldCityID =	_designOtherWorld._cityID;
		Global.Instance.GetInventory().SetOtherTown(getCityInfoData);

		//도시가 잠겨있는지 본다.
		if (getCityInfoData._lordIdx == 0)
		{
			//이미지를 본  잠겨있는 도시에갈 경우 서버에 요청을 보낸다.
			WWWCreateCity			wwwCSCreateCity =	WebConnector.Instance.Add<WWWCreateCity>();
			wwwCSCreateCity._inputParam._cityId = _designOtherWorld._cityID;
			wwwCSCreateCity._inputParam._worldId = (int)_designOtherWorld._id;
			wwwCSCreateCity.Req();

			//도시를 여는 팝업이 떠야한다.
			PopupLock	popup = PopupManager.Instance.Show<PopupLock>(PopupManager.PopupType.Lock, Define.PopupAnimation.Open, true);
			popup.InitPopup(0.2f);
		}
		else
		{
			// The scene name is the name of the World enum value.
			SceneDirector.ChangeScene(Define.SceneType.World.ToString());
		}
	}
	
	private void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("GoOtherWorld"))
		{
			GoOtherWorld();
		}
	}
}
