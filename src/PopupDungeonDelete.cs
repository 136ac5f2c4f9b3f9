/*
 * Shows a confirmation popup for closing one owned dungeon, found by idx in the inventory.
 * InitPopup fills the icon, name, extension level, grade, type, attribute, four star gauges and
 * the reward item cards from the dungeon's design data, and Message sends the close request on
 * Delete. InitPopup must run first because Message reads _dungeon.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonDelete : PopupBase
{
	Dungeon _dungeon;

	public void InitPopup( long dungeonIdx )
	{
		_dungeon = Global.Instance.GetInventory().GetDungeon( dungeonIdx );
		DesignDungeon design = _dungeon.GetDesignDungeon();
		DesignDungeonGrade grade = design.GetDesignDungeonGrade();
		UISprite sprite = null;
		UILabel label = null;
		sprite = transform.FindChild("DungeonIcon").GetComponent<UISprite>();
		design.SetDungeonIcon( sprite, null );
		
		label = transform.FindChild("Name").GetComponent<UILabel>();
		label.text = TableManager.String( design._name );
		
		label = transform.FindChild("Level").GetComponent<UILabel>();
		// Dungeons with an extension item type above 0 show the extension as current over max,
		// e.g. "2 / 4"; others show a fixed table string.
		if( 0 < design._needExtendItemType )
		{
			label.text = string.Format( "{0} / {1}", _dungeon._extend.ToString(), grade._maxExtend.ToString() );
		}
		else
		{
			label.text = TableManager.String( 52093 );
		}
		
		label = transform.FindChild("Grade").GetComponent<UILabel>();
		label.text = TableManager.String( grade._name );
		
		label = transform.FindChild("Type").GetComponent<UILabel>();
		label.text = design._dungeonType.ToString();
		
		sprite = transform.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		sprite.spriteName = design.GetAttributeSpriteName();
		
		StarGauge starG = null;
		starG = transform.FindChild("Size").FindChild("Gauge").GetComponent<StarGauge>();
		// Each gauge gets the current extension, the grade's max extension, and that stat's base
		// value and growth per extension.
		starG.SetGauge( DesignDungeonStat.StatType.Size, _dungeon._extend, grade._maxExtend, design._size, design._growSize );
		
		starG = transform.FindChild("Style").FindChild("Gauge").GetComponent<StarGauge>();
		starG.SetGauge( DesignDungeonStat.StatType.Style, _dungeon._extend, grade._maxExtend, design._style, design._growStyle );
		
		starG = transform.FindChild("Resource").FindChild("Gauge").GetComponent<StarGauge>();
		starG.SetGauge( DesignDungeonStat.StatType.Resource, _dungeon._extend, grade._maxExtend, design._resource, design._growResource );
		
		starG = transform.FindChild("Relic").FindChild("Gauge").GetComponent<StarGauge>();
		starG.SetGauge( DesignDungeonStat.StatType.Relic, _dungeon._extend, grade._maxExtend, design._relic, design._growRelic );

		Transform itemT = transform.FindChild( "Reward" ).FindChild( "Grid" );
		// Reward positions Item1 to Item6 are filled in list order, so _getCloseItemList can hold
		// at most six entries before posList[index] runs out of range.
		List<Transform> posList = new List<Transform>();
		posList.Add( itemT.FindChild("Item1") );
		posList.Add( itemT.FindChild("Item2") );
		posList.Add( itemT.FindChild("Item3") );
		posList.Add( itemT.FindChild("Item4") );
		posList.Add( itemT.FindChild("Item5") );
		posList.Add( itemT.FindChild("Item6") );

		int index = 0;
		GameObject itemPrefab = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
		foreach( var i in design._getCloseItemList )
		{
			GameObject itemObj = NGUITools.AddChild( posList[index++].gameObject, itemPrefab );
			ItemCard itemCard = itemObj.GetComponent<ItemCard>();
			Item infoItem = new Item();
			infoItem._designId = i.Key;
			infoItem._count = i.Value;
			infoItem._isCondition = true;
			itemCard.setCard( infoItem, BaseCard.CardType.Item_Normal );
		}
	}
	
	/// <summary>
	/// Close has no branch work of its own; it and Delete both reach the close call at the end.
	/// </summary>
	public override void Message ( UIButton btn ) 
	{
		if( btn.gameObject.name.Equals ("Close") )
		{
			
		}
		else if ( btn.gameObject.name.Equals ("Delete") )
		{
			// A full inventory blocks deletion, and the return also keeps the popup open.
			if( Global.Instance._GameData.isItemFull() )
			{
				InstanceMsg.Instance.AddMsg( TableManager.String( 55702 ) );
				return;
			}

			// The owning world is looked up from the dungeon idx so its idx and id can go in the
			// close request.
			World world = Global.Instance.GetInventory().GetWorldByDungeonIdx( _dungeon._idx );

			WWWCloseDungeon reqSend = WebConnector.Instance.Add<WWWCloseDungeon>();
			reqSend._inputParam._dungeonIdx = _dungeon._idx;
			reqSend._inputParam._dungeonId = _dungeon._dungeonId;
			reqSend._inputParam._worldIdx = world._idx;
			reqSend._inputParam._worldId = world._worldId;
			reqSend.Req();
		}

		// Runs for Close, for Delete right after the request is queued without waiting for a
		// reply, and for any other button.
		PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
	}
}
