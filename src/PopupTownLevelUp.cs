using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupTownLevelUp : PopupBase
{
	/// <summary>
	/// Located in InitPopup, given the next town's row in UpdateInformation, and asked by check()
	/// in Message before a level-up request may be sent.
	/// </summary>
	private CheckConsumeTownLevelUp _checkConsumeScript = null;
    private UILabel _moneyLabel = null;
    private UILabel _cashLabel =  null;
    /// <summary>
    /// Holds the facility cards created by the latest UpdateInformation call; it is cleared and
    /// refilled on each call.
    /// </summary>
    private List<GameObject> _facilityList = new List<GameObject>();
	/// <summary>
	/// Both formats are read from the labels' original text on the first call and reused
	/// afterwards, because each call overwrites that text with a formatted value.
	/// </summary>
	private string _landFormat = string.Empty;
	private string _characterFormat = string.Empty;

    public void InitPopup()
    {
        // The consume script must be found before UpdateInformation runs, since that method calls
        // init on it.
        _checkConsumeScript = transform.Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeTownLevelUp>();

        UpdateInformation();

        // The labels are looked up before UpdateMoneyInfo, which writes to them and would hit null
        // references otherwise.
        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();

        UpdateMoneyInfo();
    }

    public void UpdateMoneyInfo()
    {
		// N0 adds group separators and no decimals, so 1234567 shows as 1,234,567 under an English
		// culture.
		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        // The displayed cash is regular plus event cash, so 100 and 20 show as 120.
        _cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }

    public void UpdateInformation()
    {
        // 기존 정보
		DesignTown current = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);

        // 신규 정보
		DesignTown town = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId + 1);
        // A missing row for id+1 means the current town is the last one: the comparison sections
        // are hidden, MaxLevel is shown, and the method returns before the current town is used.
        if(null != town)
        {
            // The consume check gets the target town's row, so the costs it tests are those of the
            // next level.
            _checkConsumeScript.init(town, this);
        }
        else
        {
            transform.FindChild("VillageInfo").gameObject.SetActive(false);
            transform.FindChild("LevelUpInfo").gameObject.SetActive(false);
            transform.FindChild("Resource").gameObject.SetActive(false);
            transform.FindChild("Condition").gameObject.SetActive(false);
            transform.FindChild("MaxLevel").gameObject.SetActive(true);
            return;
        }


		// 기존 정보
		{
			UISprite icon = transform.FindChild("VillageInfo").FindChild("Icon1").GetComponent<UISprite>();
			icon.atlas = ResManager.GetAtlas(current._folder, current._atlas);
			icon.spriteName = current._image;

			UILabel name = transform.FindChild("VillageInfo").FindChild("Name1").GetComponent<UILabel>();
			name.text = TableManager.String(current._name);

			UILabel count = transform.FindChild("LevelUpInfo").FindChild("TopInfo").FindChild("Land").FindChild("Before").GetComponent<UILabel>();
			// Only the first call captures the template; later calls find the label already
			// holding a formatted value.
			if(string.IsNullOrEmpty(_landFormat))
			{
				_landFormat = count.text;
			}
			count.text = string.Format(_landFormat, current._maxFacility);

			UILabel user = transform.FindChild("LevelUpInfo").FindChild("TopInfo").FindChild("Character").FindChild("Before").GetComponent<UILabel>();
			if(string.IsNullOrEmpty(_characterFormat))
			{
				_characterFormat = user.text;
			}
			user.text = string.Format(_characterFormat, current._characterEquipment);
		}

		// 신규 정보
		{
			UISprite icon = transform.FindChild("VillageInfo").FindChild("Icon2").GetComponent<UISprite>();
			icon.atlas = ResManager.GetAtlas(town._folder, town._atlas);
			icon.spriteName = town._image;

			UILabel name = transform.FindChild("VillageInfo").FindChild("Name2").GetComponent<UILabel>();
			name.text = TableManager.String(town._name);

			UILabel count = transform.FindChild("LevelUpInfo").FindChild("TopInfo").FindChild("Land").FindChild("After").GetComponent<UILabel>();
			// The After label is formatted with the template taken from the Before label, so both
			// sides share one format.
			count.text = string.Format(_landFormat, town._maxFacility);

			UILabel user = transform.FindChild("LevelUpInfo").FindChild("TopInfo").FindChild("Character").FindChild("After").GetComponent<UILabel>();
			user.text = string.Format(_characterFormat, town._characterEquipment);
		}

        // 그리드 목록
        {
            // Clearing the list and removing the grid's children first keeps repeated calls from
            // stacking duplicate cards.
            _facilityList.Clear();
            GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityCard");
            UIGrid grid = transform.FindChild("LevelUpInfo").FindChild("Facility").FindChild("IconPosition").FindChild("Grid").GetComponent<UIGrid>();
            Util.RemoveChild(grid.transform, true);

            // Only facilities of the target town's grade are listed, one card per table entry.
            Dictionary<int, DesignFacility> facilities = TableManager.Instance.GetFacilityListByGrade(town._grade);
            foreach(KeyValuePair<int, DesignFacility> iter in facilities)
			{
                GameObject card = NGUITools.AddChild(grid.gameObject, prefab);
                _facilityList.Add(card);
				UISprite icon = card.transform.FindChild("Icon").GetComponent<UISprite>();
				icon.atlas = ResManager.GetAtlas(iter.Value._folder, iter.Value._atlas);
				icon.spriteName = iter.Value._image;
				UILabel name = card.transform.FindChild("Name").GetComponent<UILabel>();
				name.text = TableManager.String(iter.Value._name);
			}

            // Turns the grid component on so it can arrange the cards just added.
            grid.enabled = true;
        }

        // 조건
        {
            // Each requirement adds one line, joined with newlines; an unmet one is wrapped in
            // NGUI's [FF0000FF]…[-] color tags to show red. Met honor and missing industry give
            // "A: B C\nD: [FF0000FF]E[-]".
            string text = string.Empty;
            if( 0 < town._needHonor)
            {
                DesignHonor honor = TableManager.Instance.GetDesignHonor(town._needHonor);
				DesignHonor myhonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
                if(false == string.IsNullOrEmpty(text))
                {
                    text = string.Format("{0}\n", text);
                }	
				// The honor row matching the player's points is compared by index with the
				// required index; a lower index marks the requirement red.
				if(myhonor._index < town._needHonor)
				{
                    text = string.Format("{0}{1}: [FF0000FF]{2} {3}[-]", text, TableManager.String(50302), TableManager.String(honor._name), TableManager.String(honor._subName));
				}
				else
				{
                    text = string.Format("{0}{1}: {2} {3}", text, TableManager.String(50302), TableManager.String(honor._name), TableManager.String(honor._subName));
				}
            }
            if(0 < town._needIndustry)
            {
                Industry curIndustry = Global.Instance.GetInventory().GetIndustry(town._needIndustry);
                DesignIndustry VIP = TableManager.Instance.getIndustry(town._needIndustry); 
                // The newline goes in only when an honor line came first, so a lone industry
                // requirement starts the text without a blank line.
                if(false == string.IsNullOrEmpty(text))
                {
                    text = string.Format("{0}\n", text);
                }	
                // A missing industry entry counts as unmet, just like a disabled one.
                if(null != curIndustry && curIndustry._isEnable)
                {
                    text = string.Format("{0}{1}: {2}", text, TableManager.String(65511), TableManager.String(VIP._name));
                }
                else
                {
                    text = string.Format("{0}{1}: [FF0000FF]{2}[-]", text, TableManager.String(65511), TableManager.String(VIP._name));
                }
            }

            UILabel condition = transform.FindChild("Condition").FindChild("Condition").GetComponent<UILabel>();
            condition.text = text;
        }
    }

    /// <summary>
    /// Handles button presses by the name of the pressed object, so renaming a button in the prefab
    /// breaks its handling here.
    /// </summary>
    public override void Message(UIButton btn)
    {
        GameObject selectedObject = btn.gameObject;
        if(selectedObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            return;
        }

        if(selectedObject.name.Equals("LevelUP"))
        {
            // maxTOWN Check
			DesignTown town = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId + 1);
			// The next town is looked up again at click time rather than taken from what was
			// displayed.
			if(null == town)
			{
                InstanceMsg.Instance.AddMsg(TableManager.String(53514), InstanceMsg.Position.Center, 1.0f);
                return;
			}

			{
                // Resources are checked first, then honor, then industry; the first failure shows
                // its message and stops, so only one message appears per click.
                CheckConsume.eResult result = _checkConsumeScript.check();
                if( CheckConsume.eResult.result_Completed != result)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f);
                    return;
                }
			}

			{
				// These repeat the tests used to color the condition text, so a red line there
				// means the request is blocked here.
				if(0 < town._needHonor)
				{
					DesignHonor myhonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
					if(myhonor._index < town._needHonor)
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(53556), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
				if(0 < town._needIndustry)
				{
					Industry curIndustry = Global.Instance.GetInventory().GetIndustry(town._needIndustry);
					if(null == curIndustry || false == curIndustry._isEnable)
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(53557), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
			}

			// The request is sent only after every check passes; it carries the target town's id
			// and the pressed button.
			WWWExtendTown www = WebConnector.Instance.Add<WWWExtendTown>();
            www._inputParam._townId = town._index;
            www._reqButton = btn;
            www.Req();
        }
    }
}
