/*
 * Shows the upgrade panel for the town facility in one slot: its current and next-level cards,
 * what the upgrade gains, and the cost check. InitPopup stores the slot and the facility popup to
 * return to, builds the panel through UpdateInformation, then binds and fills the gold label.
 * UpdateInformation reads the shared PopupTownStatInfo._town report, which it computes first if it
 * is missing. Message reopens the earlier facility popup on close. On Upgrade, it sends the slot's
 * town data to the server once the consume checker allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupFacilityUpgrade : PopupBase
{
	public PopupFacilityUpgrade()
	{
	}

	public void InitPopup(short slot, int prevFacilityId = 0, int prevSelectedItemId = 0)
	{
		this._slot = slot;
		this._prevFacilityId = prevFacilityId;
		this._prevSelectedItemId = prevSelectedItemId;
		// The earlier facility's design data decides which popup Message reopens on close; if it
		// is null, none is reopened.
		this._prevFacilityData = TableManager.Instance.GetFacility(this._prevFacilityId);
		this.UpdateInformation();
		this._moneyLabel = base.transform.Find("Money").Find("Count").GetComponent<UILabel>();
		this.UpdateMoneyInfo();
	}

	public void UpdateMoneyInfo()
	{
		this._moneyLabel.text = $"{Global.Instance._GameData._gold:N0}";
	}

	public void UpdateInformation()
	{
		// The supply and demand figures below come from this shared report, so it must exist
		// before they are read.
		if (PopupTownStatInfo._town == null)
		{
			PopupTownStatInfo.Calculation();
		}
		Town townFacility = Global.Instance.GetInventory().GetTownFacility(this._slot);
		DesignFacility facility = TableManager.Instance.GetFacility(townFacility._facilityId);
		base.transform.FindChild("Normal").gameObject.SetActive(false);
		base.transform.FindChild("Production").gameObject.SetActive(false);
		// At or past max level, the popup shows only the MaxLevel node and returns before the
		// consume checker is set up. The Upgrade node is hidden along with it.
		if (townFacility._level >= TableManager.Instance.GetFacilityMaxLevel(townFacility._facilityId))
		{
			base.transform.FindChild("Normal").gameObject.SetActive(false);
			base.transform.FindChild("Production").gameObject.SetActive(false);
			base.transform.FindChild("Upgrade").gameObject.SetActive(false);
			base.transform.FindChild("MaxLevel").gameObject.SetActive(true);
			return;
		}
		base.transform.FindChild("MaxLevel").gameObject.SetActive(false);
		Transform typeTransform = null;
		// Type 1 uses the Normal layout and every other type uses Production. Both were hidden
		// above, so only the chosen one shows.
		if (facility._type == 1)
		{
			typeTransform = base.transform.FindChild("Normal");
		}
		else
		{
			typeTransform = base.transform.FindChild("Production");
		}
		typeTransform.gameObject.SetActive(true);
		GameObject facilityCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityCard");
		Transform iconPosition = typeTransform.FindChild("IconPosition1");
		Transform iconCard = iconPosition.FindChild("icon");
		// A card made on an earlier refresh is found again by the name "icon" and reused, so
		// repeated refreshes don't stack cards.
		if (null == iconCard)
		{
			iconCard = NGUITools.AddChild(iconPosition.gameObject, facilityCardPrefab).transform;
		}
		iconCard.name = "icon";
		UISprite iconSprite = iconCard.transform.FindChild("Icon").GetComponent<UISprite>();
		iconSprite.atlas = ResManager.GetAtlas(facility._folder, facility._atlas);
		iconSprite.spriteName = facility._image;
		UILabel label = iconCard.transform.FindChild("Name").GetComponent<UILabel>();
		// The first card shows the current level: string 66301 formatted with the level, then the
		// facility name. The second card below uses level + 1.
		label.text = $"{string.Format(TableManager.String(66301), townFacility._level)} {TableManager.String(facility._name)}";
		iconPosition = typeTransform.FindChild("IconPosition2");
		iconCard = iconPosition.FindChild("icon");
		if (null == iconCard)
		{
			iconCard = NGUITools.AddChild(iconPosition.gameObject, facilityCardPrefab).transform;
		}
		iconCard.name = "icon";
		iconSprite = iconCard.transform.FindChild("Icon").GetComponent<UISprite>();
		iconSprite.atlas = ResManager.GetAtlas(facility._folder, facility._atlas);
		iconSprite.spriteName = facility._image;
		label = iconCard.transform.FindChild("Name").GetComponent<UILabel>();
		label.text = $"{string.Format(TableManager.String(66301), townFacility._level + 1)} {TableManager.String(facility._name)}";
		// The next level's row feeds the supply gain below and the cost check at the end.
		DesignFacilityLevel facilityLevel = TableManager.Instance.GetFacilityLevel(townFacility._facilityId, (short)(townFacility._level + 1));
		FacilityReportTownPramOutPutData facilityReportTownPramOutPutData = null;
		// A facility with no report entry counts as zero supply and demand.
		if (!PopupTownStatInfo._town._facility.TryGetValue(townFacility._facilityId, out facilityReportTownPramOutPutData))
		{
			facilityReportTownPramOutPutData = new FacilityReportTownPramOutPutData();
		}
		if (facility._type == 1)
		{
			DesignFacilityLevel facilityLevel2 = TableManager.Instance.GetFacilityLevel(townFacility._facilityId, townFacility._level);
			int supply = facilityReportTownPramOutPutData._supply;
			int demand = facilityReportTownPramOutPutData._demand;
			label = typeTransform.FindChild("UpgradeBenefit").FindChild("Now").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String((supply < demand) ? 66109 : 66108), demand, supply);
			// Only supply changes, by the gap in _supply[0] between the next and the current
			// level. Example: supply 10 and demand 12 show string 66109 now; with _supply[0] going
			// from 5 to 8, supply becomes 13, which is not below 12, so "Then" shows 66108.
			supply = facilityReportTownPramOutPutData._supply + (facilityLevel._supply[0] - facilityLevel2._supply[0]);
			demand = facilityReportTownPramOutPutData._demand;
			label = typeTransform.FindChild("UpgradeBenefit").FindChild("Then").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String((supply < demand) ? 66109 : 66108), demand, supply);
		}
		else if ((facility._type == 3 || facility._type == (int)DesignFacility.TownFacilityType.Alien) && 0 < facility._productionType)
		{
			Transform pub = typeTransform.FindChild("UpgradeBenefit").FindChild("Pub");
			Transform productionFacility = typeTransform.FindChild("UpgradeBenefit").FindChild("ProductionFacilify");
			GameObject itemCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			UIGrid itemGrid = productionFacility.FindChild("ItemPosition").GetComponent<UIGrid>();
			// Lists what the facility produces at the next level. Old cards are destroyed first,
			// so each refresh rebuilds the grid.
			List<DesignProduction> production = TableManager.Instance.GetProduction(facility._productionType, townFacility._level + 1);
			NGUITools.DestroyChildren(itemGrid.transform);
			foreach (DesignProduction output in production)
			{
				Transform card = NGUITools.AddChild(itemGrid.gameObject, itemCardPrefab).transform;
				card.name = $"{output._productionItem}";
				ItemCard itemCard = card.GetComponent<ItemCard>();
				Item item = new Item();
				item._designId = output._productionItem;
				item._count = 1L;
				item._isCondition = true;
				// One tooltip component is added on the first card and then shared. Its depth is
				// raised by the popup panel's depth so tooltips draw above it.
				if (null == this._toolTipScript)
				{
					this._toolTipScript = base.gameObject.AddComponent<ItemCardToolTip>();
					UIPanel panel = base.gameObject.GetComponent<UIPanel>();
					this._toolTipScript._panelDepth += panel.depth;
				}
				itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, this._toolTipScript);
			}
			itemGrid.Reposition();
			pub.gameObject.SetActive(false);
			productionFacility.gameObject.SetActive(true);
		}
		else
		{
			// Types that are neither 1 nor a production type show the fixed text 66104 instead of
			// an item list.
			Transform pub = typeTransform.FindChild("UpgradeBenefit").FindChild("Pub");
			Transform productionFacility = typeTransform.FindChild("UpgradeBenefit").FindChild("ProductionFacilify");
			label = pub.GetComponent<UILabel>();
			label.text = TableManager.String(66104);
			productionFacility.gameObject.SetActive(false);
			pub.gameObject.SetActive(true);
		}
		// The checker gets the next level's data and this popup. The Upgrade branch of Message
		// asks it whether the cost can be paid.
		this._checkConsumeScript = typeTransform.Find("Resource").Find("CheckConsume").GetComponent<CheckConsumeFacilityUpgrade>();
		this._checkConsumeScript.init(facilityLevel, this);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			if (this._prevFacilityData != null)
			{
				// An Alien facility goes back to PopupFacility2 and a Factory to PopupAlchemy. Every
				// other type goes to PopupFacility.
				if (this._prevFacilityData._type == (int)DesignFacility.TownFacilityType.Alien)
				{
					PopupFacility2 popupScript = PopupManager.Instance.GetPopupScript<PopupFacility2>(PopupManager.PopupType.Facility2);
					// The earlier popup is opened and initialised only if it is not already
					// showing; this popup closes either way.
					if (null == popupScript)
					{
						popupScript = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
						popupScript.InitPopup(this._prevFacilityId, this._prevSelectedItemId);
					}
				}
				else if (this._prevFacilityData._type == (int)DesignFacility.TownFacilityType.Factory)
				{
					PopupAlchemy popupScript2 = PopupManager.Instance.GetPopupScript<PopupAlchemy>(PopupManager.PopupType.Alchemy);
					if (null == popupScript2)
					{
						popupScript2 = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
						popupScript2.InitPopup(this._prevFacilityId);
					}
				}
				else
				{
					PopupFacility popupScript3 = PopupManager.Instance.GetPopupScript<PopupFacility>(PopupManager.PopupType.Facility);
					if (null == popupScript3)
					{
						popupScript3 = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
						popupScript3.InitPopup(this._prevFacilityId, this._prevSelectedItemId);
					}
				}
			}
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Upgrade"))
		{
			// Any nonzero result from the checker blocks the request and shows message 53503.
			if (this._checkConsumeScript.check() != 0)
			{
				InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Center, 1f);
				return;
			}
			Town townFacility = Global.Instance.GetInventory().GetTownFacility(this._slot);
			// A missing facility or one with index 0 sends no request.
			if (townFacility == null || townFacility._idx == 0L)
			{
				return;
			}
			WWWUpgradeFacility wWWUpgradeFacility = WebConnector.Instance.Add<WWWUpgradeFacility>();
			// The slot's town data is copied into the request, and the button is passed along with
			// it.
			townFacility.Copy(ref wWWUpgradeFacility._inputParam._data);
			wWWUpgradeFacility._reqButton = btn;
			wWWUpgradeFacility.Req();
		}
	}

	/// <summary>
	/// The town facility slot, read again on every refresh and on upgrade.
	/// </summary>
	private short _slot;

	private int _prevFacilityId;

	private int _prevSelectedItemId;

	private DesignFacility _prevFacilityData;

	private CheckConsumeFacilityUpgrade _checkConsumeScript;

	private UILabel _moneyLabel;

	private ItemCardToolTip _toolTipScript;
}
