/*
 * Shows the results of a camp's exploration: camp icon and level, item count against capacity, and
 * a card per distinct item. InitPopup sorts the result entries, merges duplicate design ids by
 * summing counts, and passes the merged map to UpdateItemList. On OK, an expired camp is
 * demolished by request before the popup closes; OnDemolish handles a demolish answer from a
 * message box.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupCampReport : PopupBase
{
	ItemCardToolTip _itemToolTip = null;

	WorldCamp _worldCamp;

	public void InitPopup (WorldCamp worldCamp, int resultCount, List<ItemReportTownPramOutPutData> resultItemList)
	{
		_worldCamp = worldCamp;

		_itemToolTip = base.gameObject.AddComponent<ItemCardToolTip>();
		// Tooltip depth is raised above the popup's panel by its depth plus 5.
		_itemToolTip._panelDepth += base.gameObject.GetComponent <UIPanel>().depth + 5;

		DesignWorldCamp campInfo = TableManager.Instance.GetDesignWorldCamp( worldCamp._campId );
		DesignWorldCampLevel.Level campLevelData = TableManager.Instance.GetDesignWorldCampLevel(worldCamp._campId, worldCamp._level);

		Transform campPosition = base.transform.FindChild("CampPosition");
		GameObject itemObject = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");
		GameObject campObj = NGUITools.AddChild(campPosition.gameObject, itemObject);
		Transform campIcon = campObj.transform.FindChild("CampIcon");
		
		UISprite icon = campIcon.GetComponentInChildren<UISprite>();
		icon.atlas = ResManager.GetAtlas(campInfo._folder, campInfo._atlas);
		icon.spriteName = campInfo._image;
		
		
		UILabel nameLabel = campIcon.transform.FindChild("Name").GetComponent<UILabel>();
		nameLabel.text = TableManager.String(campInfo._name);
		UILabel levelLabel = campIcon.transform.FindChild("Lv").GetComponent<UILabel>();
		levelLabel.text = "" + worldCamp._level;

		UILabel itemCountLabel = base.transform.Find("Count").GetComponent<UILabel>();
		// The count turns red with NGUI color tags once it reaches capacity; e.g. capacity 20 with
		// 20 items is red, and 19 is not.
		if( resultCount < campLevelData._inventory )
			itemCountLabel.text = string.Format( "{0:N0}", resultCount );
		else
			itemCountLabel.text = string.Format( "[FF0000]{0:N0}[-]", resultCount );

		//결과물 정리
		Dictionary<int, int> itemList = new Dictionary<int, int>();

		// 더블이 뒤에 뜨도록 먼저 정렬!
		resultItemList.Sort (delegate(ItemReportTownPramOutPutData first, ItemReportTownPramOutPutData next) 
		{
			DesignItem firstItem = TableManager.Instance.GetDesignItem( first._designId );
			DesignItem nextItem = TableManager.Instance.GetDesignItem( next._designId );
			// Compares next against first, giving descending order: higher grade first, then
			// higher index within a grade; e.g. grades 5 and 3 put the grade 5 item first.
			int compare =  nextItem._grade.CompareTo( firstItem._grade );  
			if( compare == 0 )
				compare = nextItem._index.CompareTo( firstItem._index );
			return compare;
		});


		// Merges entries by design id, summing counts; e.g. two entries for id 7 with counts 2 and
		// 3 become one entry of 5.
		foreach( ItemReportTownPramOutPutData data in resultItemList )
		{
			int preCount = 0;
			if( itemList.ContainsKey(data._designId) )
			{
				itemList.TryGetValue(data._designId, out preCount);
				itemList.Remove(data._designId);
			}

			preCount = preCount + (int)data._count;
			itemList.Add( data._designId, preCount );
		}

		UpdateItemList( itemList );

	}

	/// <summary>
	/// Builds one explore-style item card per merged design id with its summed count; rumor flags
	/// are not carried here.
	/// </summary>
	void UpdateItemList(Dictionary<int, int> itemList)
	{
		Transform slotSet = base.transform.Find("Reward").FindChild("ItemList").FindChild("Grid");

		GameObject itemObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		foreach(KeyValuePair<int, int> data in itemList)
		{
			GameObject cardObj = NGUITools.AddChild(slotSet.gameObject, itemObject);
			ItemCard itemData = cardObj.GetComponent<ItemCard>();
		
			Item item = new Item();
			item._designId = data.Key;
			item._count = data.Value;
			item._isCondition = true;
			itemData.setCard(item, BaseCard.CardType.Item_Explore, false, _itemToolTip);
		}
	}

	/// <summary>
	/// Builds one card per raw entry without merging, carrying each entry's rumor flag.
	/// </summary>
	void UpdateItemList(List<ItemReportTownPramOutPutData> itemList )
	{
		Transform slotSet = base.transform.Find("Reward").FindChild("ItemList").FindChild("Grid");
		
		GameObject itemObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		foreach(ItemReportTownPramOutPutData data in itemList)
		{
			GameObject cardObj = NGUITools.AddChild(slotSet.gameObject, itemObject);
			ItemCard itemData = cardObj.GetComponent<ItemCard>();
			
			Item item = new Item();
			item._designId = data._designId;
			item._count = data._count;
			item._isCondition = true;
			item._isRumor = data._isRumor;
			itemData.setCard(item, BaseCard.CardType.Item_Explore, false, _itemToolTip);
		}
	}

	public override void Message (UIButton btn)
	{
		if (btn.transform.name.Equals( "OK" ))
		{
			// Uses the same nine-hour-shifted UTC clock as the camp info popup; zero or less means
			// the camp has expired.
			System.TimeSpan remainTime = _worldCamp._endTime - System.DateTime.UtcNow.AddHours(9.0) ; 

			if( remainTime.TotalSeconds <= 0 )
			{
				// 기간 만료 철거 처리
				World world = Global.Instance.GetInventory().GetWorld( _worldCamp._worldId );
				// The expiry demolish request is sent only if the world is still in the inventory,
				// with _isEndTime true; the popup closes either way.
				if( world != null )
				{
					WWWDemolishWorldCamp www = WebConnector.Instance.Add<WWWDemolishWorldCamp>();
					www._inputParam._campId = _worldCamp._campId;
					www._inputParam._campIdx = _worldCamp._campIdx;
					www._inputParam._worldId = _worldCamp._worldId;
					www._inputParam._isReport = false;
					www._inputParam._worldIdx = world._idx;
					www._inputParam._isEndTime = true;
					www.Req();
				}

				PopupManager.Instance.Close( base.gameObject, Define.PopupAnimation.Close);
			}
			else
				PopupManager.Instance.Close( base.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.transform.name.Equals( "Close" ))
		{
			PopupManager.Instance.Close( base.gameObject, Define.PopupAnimation.Close);
		}
	}

	public void OnDemolish(GameObject popupObj, UIButton btn)
	{			
		// If the camp is already gone from the inventory, the demolish effect popup is shown and
		// no request is sent; otherwise a demolish request not caused by expiry goes out when the
		// world is found.
		if(Global.Instance.GetInventory().GetWorldCamp(_worldCamp._worldId) == null)
		{
			PopupFXCampDemolish popup = PopupManager.Instance.Show<PopupFXCampDemolish>(PopupManager.PopupType.FX_CampDemolish, Define.PopupAnimation.Open, true);
			popup.InitPopup(_worldCamp._campId);				
			MsgBox.Instance.Close(popupObj);
			return;
		}
		else
		{
			World world = Global.Instance.GetInventory().GetWorld( _worldCamp._worldId );
			if( world != null )
			{
				WWWDemolishWorldCamp www = WebConnector.Instance.Add<WWWDemolishWorldCamp>();
				www._inputParam._campId = _worldCamp._campId;
				www._inputParam._campIdx = _worldCamp._campIdx;
				www._inputParam._worldId = _worldCamp._worldId;
				www._inputParam._isReport = false;
				www._inputParam._worldIdx = world._idx;
				www._inputParam._isEndTime = false;
				www.Req();
			}
		}
		
		MsgBox.Instance.Close(popupObj);
	}
}
