/*
 * Shows the rewards after a dungeon is closed, merging the design's closing items, plus bonus
 * items on a negotiated close, into one card per item id. The heading string depends on isAds, and
 * Close runs the world scene's next effect before closing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonDestroyReward : PopupBase
{
	UIGrid _grid;
	GameObject _prefab;
	
	public void InitPopup( bool isNegotiationCancel, int dungeonID, bool isAds = false )
	{
		DesignDungeon designDungeon = TableManager.Instance.GetDungeon( dungeonID );

		_grid = transform.Find( "Reward" ).Find( "Grid" ).GetComponent<UIGrid>();
		_prefab = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );

		// Keyed by item design id so repeated ids add up; e.g. 3 of an id from the base list plus
		// 2 from the bonus list give one card of 5.
		Dictionary<int, Item> items = new Dictionary<int, Item>();
		Item tempItem = null;
		foreach( var i in designDungeon._getCloseItemList )
		{
			if( items.TryGetValue( i.Key, out tempItem ) )
			{
				tempItem._count += i.Value;
			}
			else
			{
				tempItem = new Item();
				tempItem._designId = i.Key;
				tempItem._count = i.Value;
				tempItem._isCondition = true;
				items.Add( i.Key, tempItem );
			}
		}

		if( isNegotiationCancel )
		{
			foreach( var i in designDungeon._getCloseBonusItemType )
			{
				if( items.TryGetValue( i.Key, out tempItem ) )
				{
					tempItem._count += i.Value;
				}
				else
				{
					tempItem = new Item();
					tempItem._designId = i.Key;
					tempItem._count = i.Value;
					tempItem._isCondition = true;
					items.Add( i.Key, tempItem );
				}
			}
		}

		foreach( var i in items )
		{
			GameObject itemObj = NGUITools.AddChild( _grid.gameObject, _prefab );
			ItemCard itemCard = itemObj.GetComponent<ItemCard>();
			itemCard.setCard( i.Value, BaseCard.CardType.Item_Normal );
		}

		_grid.Reposition();

		UILabel label = transform.FindChild( "Label" ).GetComponent<UILabel>();
		label.text = TableManager.String( ( isAds ) ? 52253 : 52252 );
	}

	public override void Message ( UIButton btn ) 
	{
		if( btn.gameObject.name.Equals ("Close") )
		{
			// Only the Close button acts; it starts the world scene's next effect before the popup
			// closes.
			WorldScene.NextShowEffect();

			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
	}
}
