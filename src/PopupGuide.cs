using UnityEngine;

/// <summary>
/// The guide popup: title and message of the guide row. The first time a guide is read it grants its
/// reward ("Reward" asks the server; the reward is kept once given).
/// </summary>
public class PopupGuide : PopupBase
{
	private DesignGuide _designGuide = null;

	public void InitPopup(AttachPopupGuide attach)
	{
		_designGuide = attach.GetDesignGuide();
		if (_designGuide == null)
			return;

		transform.Find("Title").GetComponent<UILabel>().text = TableManager.String(_designGuide._title);
		transform.Find("Msg").GetComponent<UILabel>().text = TableManager.String(_designGuide._msg);

		bool isReward = Global.Instance.GetInventory().IsRewardGuide(_designGuide._id) == false && _designGuide._rewardCount > 0;
		transform.Find("Reward").gameObject.SetActive(isReward);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Reward") && _designGuide != null)
		{
			WWWGuideReward www = WebConnector.Instance.Add<WWWGuideReward>();
			www._inputParam._guideID = _designGuide._id;
			www._reqButton = btn;
			www.Req();
			btn.gameObject.SetActive(false);
			return;
		}

		base.Message(btn);
	}
}
