/*
 * Fills a report popup with the exploration profit of each guardpost and their total, then warns
 * when the item inventory is full. InitPopup takes the server output and adds a slot prefab with
 * an item card for each guardpost found in the design table. It adds every entry's profit into one
 * total card, or shows a no-gain marker when the list is empty. Message closes the popup or opens
 * the item info popup.
 */
using UnityEngine;
using Define;

public class PopupOtherWorldReport : PopupBase
{
	public enum eTab
	{
		none = 0,
		all,
		watchHouse,		
	}	
	
	private ReportOtherWorldParamOutput _response;
	private eTab _tab = eTab.none;
	
	private Transform		_formAllTab;
	
	public void InitPopup(ReportOtherWorldParamOutput response)
	{
		_response = response;
		
		// 全 
		_formAllTab = transform.FindChild("AllRoot");
		
		UILabel resultName = null;
		// An empty list shows NoGain and skips both the grid and the total card.
		if (response._list.Count == 0)
		{
			_formAllTab.Find("WatchHouseProfit").Find("NoGain").gameObject.SetActive(true);
		}
		else
		{
			// 프리팹 로드
			GameObject objIconBase = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			GameObject objSlotBase = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldReportItem");
			
			// 드랍 영역
			UIScrollView watchHouseScrollView = _formAllTab.Find("WatchHouseProfit").Find("ItemList").GetComponent<UIScrollView>();
			UIGrid watchHouseGrid = watchHouseScrollView.transform.Find("Grid").GetComponent<UIGrid>();
			
			GameObject newObj = null;
			ItemCard itemCard = null;
			int designId = -1;
			// Profit is added before the design lookup, so entries whose guardpost row is missing
			// still count toward the total.
			long total = 0;
			Item item = null;
			
			foreach (GuardpostPramOutPutData data in response._list)
			{
				total += data._exploreProfit;
				
				DesignGuardPost design = TableManager.Instance.getGuardPost(data._guardpostId);
				if (design == null)
					continue;
				
				// Only the first found guardpost's reward item type is used, for every card and
				// for the total. With types 5 then 7, all cards show item 5.
				if (designId == -1)
					designId = design._rewardItemType;
								
				newObj = NGUITools.AddChild(watchHouseGrid.gameObject, objSlotBase);
				resultName = newObj.transform.Find("Name").GetComponent<UILabel>();
				resultName.text = TableManager.String(design._name);
				// newObj now refers to the card placed inside the slot's ItemCardPosition.
				newObj = NGUITools.AddChild(newObj.transform.Find("ItemCardPosition").gameObject, objIconBase);
				itemCard = newObj.GetComponent<ItemCard>();
				item = new Item();
				item._designId = designId;
				item._count = data._exploreProfit;
				item._isCondition = true;
				itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
			}
			
			// Called once after all slots are added, so the grid lays them out and the scroll view
			// resets together.
			watchHouseGrid.Reposition();
			watchHouseScrollView.ResetPosition();
						
			// 총 수익
			Transform incomeCard = _formAllTab.Find("IncomeProfit").Find("ItemCard");
			// Removes earlier children first, so only one total card remains.
			Util.RemoveChild(incomeCard, true);
			newObj = NGUITools.AddChild(incomeCard.gameObject, objIconBase);
			itemCard = newObj.GetComponent<ItemCard>();
			item = new Item();
			item._designId = designId;
			item._count = total;
			item._isCondition = true;
			itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
		}
			
		int inventoryMax = Global.Instance._GameData.getItemInventoryMax();
		int count = Global.Instance._GameData._inventory.GetItemCount();
		// The warning shows at or above the cap, for example 200 items of 200.
		if (inventoryMax <= count)
		{
			resultName = transform.FindChild("Warning").FindChild("Label").GetComponent<UILabel>();
			// The label's existing text is used as the format string, filled with the item count
			// and then the maximum.
			resultName.text = string.Format(resultName.text, count, inventoryMax);
			transform.FindChild("Warning").gameObject.SetActive(true);
		}
		else
		{
			transform.FindChild("Warning").gameObject.SetActive(false);
		}
		
		
		
	}
	
 	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close") == true || btn.gameObject.name.Equals("OK") == true)
		{
			PopupManager.Instance.Close(gameObject, PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("GoInvenBtn") == true)
		{
			PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, PopupAnimation.Open, true);
			popup.InitPopup(false);
		}
	}
}
