/*
 * Draws one mission row in the mission lists and handles its two buttons. InitData stores the row
 * index and design data, looks up the mission group, and calls RefreshInfo. RefreshInfo can be
 * called again at any time to rebuild the row from the inventory: background tint, description,
 * reward card and text, progress bar and label, and which of Ing, GoMission, GetReward and
 * RewardClear is shown. Message either opens the content the mission links to and closes the three
 * mission popups, or checks inventory space and sends a reward claim.
 */
using UnityEngine;
using System;

/// <summary>
/// 미션 component.
/// 사용하는 곳(일단계, 이단게 , 일일, 무한대전)
/// </summary>
public class CompMission : MonoBehaviour
{
	/// <summary>
	/// Row position in the list; only whether it is even or odd is used, to alternate backgrounds.
	/// </summary>
	private int					_showIndex;
	/// <summary>
	/// Player's record for this mission, reloaded on each RefreshInfo. A null value reads as zero
	/// progress and an unclaimed reward.
	/// </summary>
	private Mission				_mission;
	private DesignMission		_data;
	private DesignMissionGroup	_groupData;

	private void Awake()
	{
		// Registered in Awake, so clicks can arrive before InitData, but Message still reads
		// _data.
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");
	}

	//외부에서 처음 한번만 호출하는 함수
	public void InitData(int showIndex, DesignMission data)
	{
		_showIndex = showIndex;
		_data = data;
		_groupData = TableManager.Instance.GetMissionGroup(_data._missionGroupID);

		RefreshInfo();
	}

	//외부에서 미션이 변경될때마다 호출되는 함수(옆에 스크롤뷰 움직이면 호출됨)
	public void RefreshInfo()
	{
		// The false argument asks for a single mission rather than a group, the same flag that
		// MissionQuickNoticeInfo passes as _isGroup.
		_mission = Global.Instance.GetInventory().GetMission(_data._id, false);

		//배경
		UISprite sprBackground = 	null;
		sprBackground = 			transform.FindChild("Background").GetComponent<UISprite>();
		// Even rows are tinted by group type, with Normal getting one color and other types
		// another. Odd rows get a translucent black, so index 3 is black whatever the group.
		if (_showIndex % 2 == 0)
		{
			if (_groupData._type == DesignMissionGroup.MissionType.Normal)
			{
				sprBackground.color =	Util.GetColor(139, 189, 221, 35);
			}
			else
			{
				sprBackground.color =	Util.GetColor(255, 100, 126, 35);
			}
			
		}
		else
		{
			sprBackground.color =	Util.GetColor(0, 0, 0, 35);
		}

		//설명
		UILabel	lbDesc = 	transform.FindChild("Desc").GetComponent<UILabel>();
		lbDesc.text =		_data.GetDesc();

		//보상아이템
		Transform positionItemCard = transform.FindChild("ItemPosition");
		Util.RemoveChild(positionItemCard,true);
		
		lbDesc = 			transform.FindChild("RewardLabel").GetComponent<UILabel>();
		// A reward ID of 0 or less means no reward card and an empty reward label. If the item row
		// is missing, the card object is still added but setCard is not called and the label keeps
		// its earlier text.
		if (_data._rewardID > 0)
		{
			GameObject priItemCard = ResManager.GetObject ("Prefab/Object/", "Prefab_ItemCard");
			GameObject objItemCard = NGUITools.AddChild (positionItemCard.gameObject, priItemCard);
			ItemCard cardItemCard = objItemCard.GetComponent<ItemCard>();
			DesignItem designItem = TableManager.Instance.GetDesignItem(_data._rewardID);
			if (designItem != null)
			{
				Item itemData =	new Item();
				itemData._designId =	_data._rewardID;
				itemData._count =		_data._rewardValue;
				itemData._isCondition =	true;
				cardItemCard.setCard(itemData,BaseCard.CardType.Item_Normal,false,null);

				// Every item other than type 99 with detail type 1 uses the format that includes
				// the item name along with the amount.
				if (designItem._type == 99 && designItem._detailType == 1)
				{
					//돈인경우
					lbDesc.text =	string.Format(TableManager.String(100021),_data._rewardValue);
				}
				else
				{
					lbDesc.text =	string.Format(TableManager.String(100022),TableManager.String(designItem._name),_data._rewardValue);	
				}
			}
			
		}
		else
		{
			lbDesc.text = string.Empty;
		}
		
		//진행상황
		UISlider slProgress =	transform.FindChild("Progress").GetComponent<UISlider>();
		slProgress.value =	Global.Instance.GetInventory().GetMissionProgress(_data._id);

		lbDesc =	transform.FindChild("ProgressLabel").GetComponent<UILabel>();
		// Honor level-up missions ignore the mission record. The label is 0 / 1 or 1 / 1, set by
		// comparing the player's current honor rank with the target rank in _missionValue.
		if (_data._missionCondition == DesignMission.Condition.Honor_LevelUp)
		{
			DesignHonor	needHonorData =	TableManager.Instance.GetDesignHonor(_data._missionValue);
			DesignHonor myHonorData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			if (myHonorData._index < needHonorData._index)
			{
				lbDesc.text = "0 / 1";
			}
			else
			{
				lbDesc.text = "1 / 1";
			}
		}
		else
		{
			if (_mission == null)
			{
				// With no record yet, zero is shown against the design target, for example 0 / 10
				// when _missionValue is 10.
				lbDesc.text =	string.Format("{0} / {1}",0,_data._missionValue);
			}
			else
			{
				// Fixed-value missions collapse to a done or not-done label, showing 1 / 1 once
				// _curValue reaches _maxValue. Other missions show the raw counts, such as 3 / 5.
				if (_data.IsFixedValue())
				{
					//내부 값으로 수치를 처리하는 거라 고정값인 경우
					if (_mission._curValue < _mission._maxValue)
					{
						lbDesc.text =	"0 / 1";
					}
					else
					{
						lbDesc.text =	"1 / 1";
					}
				}
				else
				{
					lbDesc.text =	string.Format("{0} / {1}",_mission._curValue,_mission._maxValue);
				}
			}
		}

		
		GameObject objIng =			transform.FindChild("Ing").gameObject;
		GameObject objGetReward =	transform.FindChild("GetReward").gameObject;//수령
		GameObject objRewardClear =	transform.FindChild("RewardClear").gameObject;//수령완료
		GameObject objGoMission =	transform.FindChild("GoMission").gameObject;//미션이동
		
		DesignMission.LinkType	linkType = _data._linkType;
		
		// Ranking-related missions lose their link while the player's honor rank is below the
		// MENUOPEN_PVP config value, so GoMission stays hidden. Only the local linkType changes,
		// and _data keeps its link.
		if (linkType != DesignMission.LinkType.None)
		{
			if (_data._missionCondition == DesignMission.Condition.Ranking_Win
			    || _data._missionCondition == DesignMission.Condition.Ranking_RankUp
			    || _data._missionCondition == DesignMission.Condition.Ranking_Reward_Day
			    || _data._missionCondition == DesignMission.Condition.Ranking_Reward_Week
			    || _data._missionCondition == DesignMission.Condition.Play_Ranking)
			{
				int showPvpHonor = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_PVP"));
				DesignHonor	myHonorData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				if (myHonorData._index < showPvpHonor)
				{
					linkType =	DesignMission.LinkType.None;
				}
			}
		}
		
		// Progress below 1 counts as unfinished. GoMission replaces Ing when the mission has a
		// link, using a sprite chosen by group type, and both reward objects are hidden.
		if (slProgress.value < 1f)
		{
			if (linkType == DesignMission.LinkType.None)
			{
				objIng.SetActive(true);
				objGoMission.SetActive(false);
			}
			else
			{
				objIng.SetActive(false);
				UIButton btn = objGoMission.GetComponent<UIButton>();
				if (_groupData._type == DesignMissionGroup.MissionType.Normal)
				{
					btn.normalSprite = "reward_btn_02";
				}
				else
				{
					btn.normalSprite = "reward_btn_02_red";
				}
				
				objGoMission.SetActive(true);
			}
			objGetReward.SetActive(false);
			objRewardClear.SetActive(false);
		}
		else
		{
			objIng.SetActive(false);
			objGoMission.SetActive(false);
			
			// A finished mission with no inventory record still offers GetReward. Only a record
			// with _isReward set shows RewardClear.
			if (_mission != null)
			{
				if (_mission._isReward == true)
				{
					objGetReward.SetActive(false);
					objRewardClear.SetActive(true);
				}
				else
				{
					objGetReward.SetActive(true);
					objRewardClear.SetActive(false);
				}
			}
			else
			{
				objGetReward.SetActive(true);
				objRewardClear.SetActive(false);
			}
		}
	}

	public void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("GoMission"))
		{
			//미션실해에 대한 가이드(더블클릭방지)
			if (PopupMission._missionGuide == true)
				return;
			// The static flag is set but not cleared in this class, so later GoMission clicks on
			// any row return early while it stays true.
			PopupMission._missionGuide = true;
			if (_data._linkType == DesignMission.LinkType.Popup)
			{
				//팝업보여주기
				DesignMission.PopupLinkType	eType =	(DesignMission.PopupLinkType)int.Parse(_data._linkValue);
				if (eType == DesignMission.PopupLinkType.Pvp)
				{
					PopupPvp popup = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
					popup.InitPopup();
				}
				else if (eType == DesignMission.PopupLinkType.FastSearch)
				{
					PopupFastSearch popup = PopupManager.Instance.Show<PopupFastSearch>(PopupManager.PopupType.FastSearch, Define.PopupAnimation.None, false);
					popup.InitPopup();
				}
				else if (eType == DesignMission.PopupLinkType.Scroll_Shop)
				{
					//스크롤켜기
					PopupFacility2 popup = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
					popup.InitPopup(98,0);
				}
				else if (eType == DesignMission.PopupLinkType.Inventory_Character)
				{
					//캐릭터 인벤토리
					PopupCharacterInfo popup = PopupManager.Instance.Show<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo, Define.PopupAnimation.Open, true);
					popup.InitPopup();
					
				}
				else if (eType == DesignMission.PopupLinkType.Inventory_Monster)
				{
					//몬스터 인벤토리
					PopupMonster popup = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster, Define.PopupAnimation.Open, true);
					popup.InitPopup();
					
				}
				else if (eType == DesignMission.PopupLinkType.Inventory_Item)
				{
					//아이템 인벤토리
					PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open, true);
					popup.InitPopup(false);
					
				}
				else if (eType == DesignMission.PopupLinkType.Character_Combine)
				{
					//캐릭터 합성
					PopupCharacterCombine popup = PopupManager.Instance.Show<PopupCharacterCombine>(PopupManager.PopupType.CharacterCombine, Define.PopupAnimation.Open, true);
					popup.InitPopup();
				}
				else if (eType == DesignMission.PopupLinkType.Search)
				{
					//찾기
					PopupSearch popup = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
					popup.InitPopup(-1);
				}
				else if (eType == DesignMission.PopupLinkType.DungeonManage)
				{
					//던전운영
					PopupDungeonManage popup = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Open, true);
					popup.InitPopup();
				}
				else if (eType == DesignMission.PopupLinkType.Auction_Sell)
				{
					//경매장
					PopupAuction popup = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction, Define.PopupAnimation.Open, true);
					popup.InitPopup(PopupAuction.eTab.sell);
				}
				else if (eType == DesignMission.PopupLinkType.Guild)
				{
					//길드 -- 해당 팝업을 유저 상태에 따라서 여러종류로 띠운다.
					WWWGetGuildId	wwwCSGetGuildId = WebConnector.Instance.Add<WWWGetGuildId>();
					wwwCSGetGuildId._inputParam._isOpenGuild = true;
					wwwCSGetGuildId.Req();
				}
				else if (eType == DesignMission.PopupLinkType.Industry)
				{
					//산업
					PopupIndustry popup = PopupManager.Instance.Show<PopupIndustry>(PopupManager.PopupType.Industry, Define.PopupAnimation.Open, true);
					popup.InitPopup();
				}
				else if (eType == DesignMission.PopupLinkType.Expedition)
				{
					//원정대
					PopupExpedition popup = PopupManager.Instance.Show<PopupExpedition>(PopupManager.PopupType.Expedition, Define.PopupAnimation.Open, true);
					popup.InitPopup();
				}
				else if (eType == DesignMission.PopupLinkType.Rumor)
				{
					//소문의 연못
					WWWGetRumor		wwwCSGetRumor = WebConnector.Instance.Add<WWWGetRumor>();
					wwwCSGetRumor.Req(GetRumorParamInput.eType.eOpen);
				}
				else if (eType == DesignMission.PopupLinkType.Pub)
				{
					//선술집
					PopupPub popup = PopupManager.Instance.Show<PopupPub>(PopupManager.PopupType.Pub, Define.PopupAnimation.Open, true);
					popup.InitPopup();
				}
				else if (eType == DesignMission.PopupLinkType.Auction_State)
				{
					//경매장
					PopupAuction popup = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction, Define.PopupAnimation.Open, true);
					popup.InitPopup(PopupAuction.eTab.state);
				}
				else if (eType == DesignMission.PopupLinkType.Auction_Buy)
				{
					//경매장
					PopupAuction popup = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction, Define.PopupAnimation.Open, true);
					popup.InitPopup(PopupAuction.eTab.buy);
				}
			}
			else if (_data._linkType == DesignMission.LinkType.Scene)
			{
				// For scene links, _linkValue is used as the scene name.
				SceneDirector.ChangeScene(_data._linkValue);
			}
			else if (_data._linkType == DesignMission.LinkType.Tutorial)
			{
				int		tutorialID =	int.Parse(_data._linkValue);
				// A tutorial link starts only when no tutorial is already running, and the mission
				// popups close either way.
				if (Tutorial.IsTutorial() == false)
				{
					Tutorial.Instance.StartTutorial(tutorialID, null);
				}
			}
			
			// All three mission popup types are closed whichever one holds this row, after any
			// link target has been opened.
			PopupManager.Instance.Close(PopupManager.PopupType.Mission, Define.PopupAnimation.Close);
			PopupManager.Instance.Close(PopupManager.PopupType.MissionBeginner, Define.PopupAnimation.Close);
			PopupManager.Instance.Close(PopupManager.PopupType.MissionDaily, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("GetReward"))
		{
			// Rewards that create characters, monsters or items are first checked against
			// inventory space. When it is full, a message is shown and no request is sent. The
			// character check ignores the reward count, while the monster and item checks pass
			// _rewardValue.
			if (_data._rewardID > 0)
			{
				DesignItem	desingItem =	TableManager.Instance.GetDesignItem(_data._rewardID);
				if (desingItem._useFunctionType == DesignItem.functionType.character
				    || desingItem._useFunctionType == DesignItem.functionType.gachaCharacter)
				{
					if (Global.Instance._GameData.isCharacterFull())
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(100016), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
				else if (desingItem._useFunctionType == DesignItem.functionType.monster
				         || desingItem._useFunctionType == DesignItem.functionType.gachaMonster)
				{
					if (Global.Instance._GameData.isMonsterFull(_data._rewardValue))
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(100017), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
				else if (desingItem._useFunctionType == DesignItem.functionType.gachaItem)
				{
					if (Global.Instance._GameData.isItemFull(_data._rewardValue))
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(53562), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
				
			}
			
			//보상 받기
			WWWMissionReward	wwwCSMissionReward = WebConnector.Instance.Add<WWWMissionReward>();
			wwwCSMissionReward._inputParam._isGroup =		false;
			wwwCSMissionReward._inputParam._missionID =		_data._id;
			wwwCSMissionReward._reqButton =					btn;
			wwwCSMissionReward._inputParam._completedDailyMissionCount = Global.Instance.GetInventory().GetCompletedDailyMissionCount();
			wwwCSMissionReward.Req();
		}
	}
}
