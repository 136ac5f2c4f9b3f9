/*
 * Shows the single monster stored as a missed catch and clears that record so it appears once. It
 * also hands any pending skill book result to the most recent message panel. OK starts a
 * monster-catch ad. isAds then blocks all buttons until OnAds reports code 0, or OnAdsGet or
 * OnAdsFail runs; each of these clears it. OnAds and OnAdsNotShow send a server request of type 6
 * in the other ad outcomes.
 */
using UnityEngine;


public class PopupMonsterGetAds : PopupBase {
	bool _checkInvenFull = false;
    /// <summary>
    /// True while an ad request is in progress. Message ignores all buttons while it is set.
    /// </summary>
    bool isAds = false;

	public void InitPopup()
	{
		Transform _get = null;
		
		
		_get = transform.FindChild("InvenFullRoot");
		_get.gameObject.SetActive(false);
		
		_get = transform.FindChild("GetRoot");
		_get.gameObject.SetActive(true);
		
		UIGrid itemGrid = _get.FindChild("Monster").GetComponent<UIGrid>();
		GameObject itemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		MonsterCard card = null;
		
		GameObject cardObj = null;
		
		DesignMonster monsterData = null;

		int id = Global.Instance._GameData._missMonsterId;
		// The id is read and reset to 0 at once, so the same missed monster is not shown again.
		Global.Instance._GameData._missMonsterId = 0;
		
		monsterData = TableManager.Instance.GetMonster(id);
		cardObj = NGUITools.AddChild(itemGrid.gameObject, itemPrefab);
		card = cardObj.GetComponent<MonsterCard>();
		card.setCard(monsterData, BaseCard.CardType.Monster_Catch, false);
		

		itemGrid.Reposition();


		InstanceMsg.Instance.AddMsg(51262, InstanceMsg.Position.Bottom, 2.0f);
		Global.Instance._GameData._missMonster = false;

        if (Global.Instance._GameData._presentBook != null)
        {
            // A GetSkillBook component is added to the last message panel. It gets the failed or
            // successful variant depending on the result flag, and the pending book is cleared
            // afterwards.
            GetSkillBook action = InstanceMsg.Instance.getLastPanel().gameObject.AddComponent<GetSkillBook>();
            if (!Global.Instance._GameData._presentBook._isResult)
            {
                action.setType(GetSkillBook.eType.missCatch_failed, Global.Instance._GameData._presentBook._rewardItem);
            }
            else
            {
                action.setType(GetSkillBook.eType.missCatch, Global.Instance._GameData._presentBook._rewardItem);
            }
            Global.Instance._GameData._presentBook = null;
        }
    }

	public override void Message(UIButton btn)
	{
        if (isAds)
        {
            return;
        }

		if (btn.gameObject.name.Equals("Close"))
		{
			WorldScene.NextShowEffect();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
		}
		else if (btn.gameObject.name.Equals("OK"))
		{
			if (_checkInvenFull)
			{ return; }
            
            isAds = true;
            AdsIntegration.Instance.Show(AdsIntegration.eType.monster_catch, OnAds);
        }
		else if (btn.gameObject.name.Equals("Inventory"))
		{
			PopupMonster pop = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster,
				Define.PopupAnimation.Open, true);
			pop.InitPopup();
			WorldScene.NextShowEffect();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);

		}
	}

	//動画表示しない場合
	public void OnAdsNotShow(GameObject popupObj, UIButton btn)
	{
		WWWPlayAds request = WebConnector.Instance.Add<WWWPlayAds>();
		request._inputParam._type = 6;
		request.Req();

		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Code 0 shows a notice and unlocks the buttons. Code 2 asks through a message box and
	/// continues in OnAdsNotShow. Any other code sends the server request while isAds stays set.
	/// </summary>
	public void OnAds(int isShow)
	{
		if (isShow == 0)
		{
            isAds = false;
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
		}
		else if (isShow == 2)
		{
			MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);
		}
		else
		{
			WWWPlayAds request = WebConnector.Instance.Add <WWWPlayAds>();
			request._inputParam._type = 6;
			request.Req();
		}
	}
	
	/// <summary>
	/// Success path: adds the get-monster effect when the current scene is a WorldScene, then
	/// closes like the other paths.
	/// </summary>
	public void OnAdsGet()
	{
        isAds = false;
        WorldScene world = SceneDirector.GetCurScene() as WorldScene;
		if (null != world)
		{
			world.AddEffectTop_GetMonster();
		}
		WorldScene.NextShowEffect();
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}

    public void OnAdsFail()
    {
        isAds = false;
        WorldScene.NextShowEffect();
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
    }

}
