/*
 * The top bar shows the user name, gold, cash, action points and honor rank, with an honor info
 * panel and a schedule timer on the honor mark. Awake finds the labels by child path, attaches
 * HonorInfo and ScheduleTimer, and sets the name. The counters are filled only when UpdateTop or
 * one of the single Update methods is called. The Money, Cash and Ticket buttons open the shop on
 * a matching tab.
 */
using UnityEngine;
using TbdasDefine;

public class GlobalTop : MonoBehaviour 
{
	UILabel _name;
	UILabel _money;
	UILabel _cash;
	UILabel _ticket;

	UILabel _honorNameLabel;
	UILabel _honorGradeLabel;
	UISprite _honorMarkSprite;

	HonorInfo _honorInfo;
	ScheduleTimer _scheduleTimer;
	
	void Awake()
	{
		// Clicks on buttons under this object go to Message, which picks an action by button name.
		SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");
		
		Transform Background = transform.FindChild("Background");
		
		_name = Background.FindChild("Name").GetComponent<UILabel>();
		_money = Background.FindChild("Money").FindChild("Count").GetComponent<UILabel>();
		_cash = Background.FindChild("Cash").FindChild("Count").GetComponent<UILabel>();
		_ticket = Background.FindChild("Ticket").FindChild("Count").GetComponent<UILabel>();
		
		_honorNameLabel = Background.FindChild("Honor").Find("HonorLabel").GetComponent<UILabel>();
		_honorGradeLabel = Background.FindChild("Honor").Find("SubHonorLabel").GetComponent<UILabel>();
		
		_honorInfo = Background.FindChild("Mark").gameObject.AddComponent<HonorInfo>();
		_honorInfo.init(transform.FindChild("HonorInfo").gameObject);
			
		_honorMarkSprite = Background.Find("Mark").GetComponent<UISprite>();

		_scheduleTimer	= 	this.gameObject.AddComponent<ScheduleTimer>();
		_scheduleTimer.InitScheduleTimer(_honorMarkSprite);

		InitTop();
	}
	
	public void InitTop()
    {
        _name.text = Global.Instance._GameData._userName;
	}
	
	public void UpdateTop()
	{
		UpdateMoney();
		UpdateCash();
		UpdateTicket();
		UpdateHonor();
	}
	
	public void UpdateMoney()
	{
		// N0 adds group separators and no decimals, so 1234567 shows as 1,234,567 in an English
		// culture.
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}
	
	public void	UpdateCash()
	{
		// Paid cash and event cash are summed and shown as one number.
		_cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
	}
	
	public void UpdateTicket()
	{
		_ticket.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);
	}
    
	public void UpdateHonor()
    {
		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		_honorNameLabel.text = string.Format("{0}", TableManager.String(honor._name));
        _honorGradeLabel.text = string.Format("{0}", TableManager.String(honor._subName));
		honor.AddGradeIcon(_honorMarkSprite);
		// Runs HonorInfo.init again so the panel shows the new honor point total; init also hides
		// the panel.
		_honorInfo.init(transform.FindChild("HonorInfo").gameObject);
	}
	
	public void SetScheduleTimer(float time)
	{
		_scheduleTimer.SetScheduleTimer(time);
	}
	
	public void HideHonorInfo()
	{
		if(_honorInfo != null)
		{
			_honorInfo.HideInfo();
		}
	}
	
	void Message(UIButton btn)
	{
		if(btn.name.Equals("Money"))
		{
			// The tab is stored in shared game data before the scene change, so the shop scene can
			// read it when it opens.
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabPackage;
			SceneDirector.ChangeScene("Shop");
		}
		else if(btn.name.Equals("Cash"))
		{
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
			SceneDirector.ChangeScene("Shop");
		}
		else if(btn.name.Equals("Ticket"))
		{
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabETC;
			SceneDirector.ChangeScene("Shop");
		}
	}
}
