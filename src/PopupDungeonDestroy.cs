/*
 * Shows the options for a dungeon in a world, chosen by design id: fight its default monsters, pay
 * its closing gold to negotiate, or watch an ad. InitPopup draws the monster cards, the gold cost
 * and two reward grids (base closing items, then base plus bonus items), and shows the ad button
 * only when _dungeonAdsList has an entry for the world. Message hands the fight and gold paths to
 * the Battle and BuySell popups; OnAds handles the ad result and sends a WWWPlayAds request
 * carrying the stored ad value. SendNegotiationCancelOccupyDungeon sends the negotiate request for
 * the world, with the ad entry attached when there is one.
 */
using UnityEngine;

public class PopupDungeonDestroy : PopupBase
{
	long _worldIdx;
	int _worldId;
	DesignDungeon _designDungeon;

	/// <summary>
	/// Set when the Ads button starts an ad, and cleared by OnAds on a 0 result, by OnAdsNegotiate
	/// and by OnAdsFail.
	/// </summary>
	bool isAds = false;
	public void InitPopup( long worldIdx, int worldId, int dungeonID )
	{
		_worldIdx = worldIdx;
		_worldId = worldId;
		_designDungeon = TableManager.Instance.GetDungeon( dungeonID );

		UISprite sprite = null;
		UILabel label = null;
		UIGrid grid = null;
		
		Transform monsterT = transform.FindChild("MonsterInfo").Find("Monster");
		GameObject monsterPrefab = ResManager.GetObject( "Prefab/Object/", "Prefab_MonsterCard" );
		GameObject itemPrefab = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );

		MonsterCard mCard = null;
		DesignMonster designMonster = null;
		GameObject mObj = null;
		// Monster cards go into children Monster1, Monster2 and so on, in list order.
		int index = 1;
		foreach( int i in _designDungeon._defaultMonsterList )
		{
			Monster m = new Monster();
			m._designId = i;
			m._isCondition = true;

			designMonster = m.getDesignData();
			// Positive enchant and skill levels from the design data are copied onto the preview
			// monster, so the card shows that strength; zero or missing design data leaves the
			// defaults.
			if( null != designMonster && 0 < designMonster._enchantLevel )
			{
				m._enchantLevel = designMonster._enchantLevel;
			}
			
			if( null != designMonster && 0 < designMonster._skillLevel )
			{
				m._skill1EnchantLevel = designMonster._skillLevel;
				m._skill2EnchantLevel = designMonster._skillLevel;
				m._skill3EnchantLevel = designMonster._skillLevel;
				m._skill4EnchantLevel = designMonster._skillLevel;
				m._skill5EnchantLevel = designMonster._skillLevel;
			}
		
			mObj = NGUITools.AddChild( monsterT.FindChild("Monster" + ( index ).ToString() ).gameObject, monsterPrefab );
			mCard = mObj.GetComponent<MonsterCard>();
			mCard.setCard( m, BaseCard.CardType.Monster_DugeonOccupy );
			++index;
		}

		Transform giftT = transform.FindChild( "GiftInfo" );

		sprite = giftT.Find("Icon").GetComponent<UISprite>();
		sprite.spriteName = "resourceicon-gold";

		label = giftT.Find("Cost").GetComponent<UILabel>();
		// N0 adds group separators with no decimals, e.g. 12500 becomes "12,500" under an English
		// culture.
		label.text = string.Format( "{0:N0}", _designDungeon._needCloseGold );


		Transform itemT = transform.FindChild( "ItemInfo1" );
		grid = itemT.Find("Grid").GetComponent<UIGrid>();
		foreach( var i in _designDungeon._getCloseItemList )
		{
			GameObject itemObj = NGUITools.AddChild( grid.gameObject, itemPrefab );
			ItemCard itemCard = itemObj.GetComponent<ItemCard>();
			Item infoItem = new Item();
			infoItem._designId = i.Key;
			infoItem._count = i.Value;
			infoItem._isCondition = true;
			itemCard.setCard( infoItem, BaseCard.CardType.Item_Normal );
		}
		grid.Reposition();

		// The second grid lists the base items followed by the bonus items as separate cards, so
		// an id in both lists appears twice here, unlike the merged reward popup.
		itemT = transform.FindChild( "ItemInfo2" );
		grid = itemT.Find("Grid").GetComponent<UIGrid>();
		foreach( var i in _designDungeon._getCloseItemList )
		{
			GameObject itemObj = NGUITools.AddChild( grid.gameObject, itemPrefab );
			ItemCard itemCard = itemObj.GetComponent<ItemCard>();
			Item infoItem = new Item();
			infoItem._designId = i.Key;
			infoItem._count = i.Value;
			infoItem._isCondition = true;
			itemCard.setCard( infoItem, BaseCard.CardType.Item_Normal );
		}
		foreach( var i in _designDungeon._getCloseBonusItemType )
		{
			GameObject itemObj = NGUITools.AddChild( grid.gameObject, itemPrefab );
			ItemCard itemCard = itemObj.GetComponent<ItemCard>();
			Item infoItem = new Item();
			infoItem._designId = i.Key;
			infoItem._count = i.Value;
			infoItem._isCondition = true;
			itemCard.setCard( infoItem, BaseCard.CardType.Item_Normal );
		}
		grid.Reposition();
		
		// The Ads panel is switched on only when the world has an ad entry; nothing here switches
		// it off.
		if( Global.Instance._GameData._dungeonAdsList.ContainsKey( _worldId ) )
		{
			Transform ads = transform.FindChild( "Ads" );
			ads.gameObject.SetActive( true );
		}
	}
	
	public override void Message ( UIButton btn ) 
	{
		if( btn.gameObject.name.Equals ("Close") )
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if ( btn.gameObject.name.Equals ("Destroy") )
		{
			// A full inventory stops the battle, negotiate and ad paths alike, each with the same
			// message, and the popup stays open.
			if( Global.Instance._GameData.isItemFull() )
			{
				InstanceMsg.Instance.AddMsg( TableManager.String( 53647 ) );
				return;
			}

			PopupBattle popup = PopupManager.Instance.Show<PopupBattle>( PopupManager.PopupType.Battle, Define.PopupAnimation.Open );
			// The battle gets the world id, the default monsters, the battle type and the design
			// index; this popup is not closed.
			popup.InitPopup( _worldId, _designDungeon._defaultMonsterList, Battle.BattleType.Battle_CoercionCancelOccupyDungeon, _designDungeon._index, 0, 0, 0, 0, null, null );
		}
		else if( btn.gameObject.name.Equals("Nagotiate") )
		{
			// Gold is checked before inventory space, so a player short on gold sees the gold
			// message even with a full inventory.
			if( Global.Instance._GameData._gold < _designDungeon._needCloseGold )
			{
				InstanceMsg.Instance.AddMsg( TableManager.String( 53503 ) );
			}
			else
			{
				if( Global.Instance._GameData.isItemFull() )
				{
					InstanceMsg.Instance.AddMsg( TableManager.String( 53647 ) );
					return;
				}

				PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>( PopupManager.PopupType.BuySell, Define.PopupAnimation.Open );
				// Opens the buy/sell confirmation for one negotiation at the closing gold cost.
				popup.InitPopup( PopupBuySell.eType.negotiationCancelOccupyDungeon, _designDungeon._needCloseGold, 1 );
			}
		}
		else if( btn.gameObject.name.Equals( "Ads" ) )
		{
			if( Global.Instance._GameData.isItemFull() )
			{
				InstanceMsg.Instance.AddMsg( TableManager.String( 53647 ) );
				return;
			}

			isAds = true;

			AdsIntegration.Instance.Show( AdsIntegration.eType.dungeon_nagotiate, OnAds );
		}
	}

	/// <summary>
	/// Callback of the message box that OnAds shows on a 2 result; when the world has an ad entry
	/// it still sends the type 9 request, then closes the box.
	/// </summary>
	public void OnAdsNotShow(GameObject popupObj, UIButton btn)
	{
		long cooltime = 0;
		if( Global.Instance._GameData._dungeonAdsList.TryGetValue( _worldId, out cooltime ) )
		{
			WWWPlayAds reqSend = WebConnector.Instance.Add<WWWPlayAds>();
			reqSend._inputParam._type = 9;
			reqSend._inputParam._dungeonIdx = cooltime;
			reqSend.Req();
		}
		MsgBox.Instance.Close( popupObj );
	}

	/// <summary>
	/// A 0 result shows one message and clears isAds, a 2 result shows a message box handled by
	/// OnAdsNotShow, and any other value sends the type 9 request right away with the stored ad
	/// value as _dungeonIdx.
	/// </summary>
	public void OnAds( int isShow )
	{
		if( 0 == isShow )
		{
			isAds = false;
			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 53603 );
			return;
		}
		else if( 2 == isShow )
		{
			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow );
			return;
		}

		long cooltime = 0;
		if( !Global.Instance._GameData._dungeonAdsList.TryGetValue( _worldId, out cooltime ) )
		{
			return;
		}
		WWWPlayAds reqSend = WebConnector.Instance.Add<WWWPlayAds>();
		reqSend._inputParam._type = 9;
		reqSend._inputParam._dungeonIdx = cooltime;
		reqSend.Req();
	}
	
	public void OnAdsNegotiate()
	{
		isAds = false;
	}
	
	public void OnAdsFail()
	{
		isAds = false;
	}

	public void SendNegotiationCancelOccupyDungeon()
	{
		WWWNegotiationCancelOccupyDungeon reqSend = WebConnector.Instance.Add<WWWNegotiationCancelOccupyDungeon>();
		reqSend._inputParam._worldIdx = _worldIdx;
		reqSend._inputParam._worldId = _worldId;
		// TryGetValue writes 0 to _closeAds when the world has no ad entry, so the request is
		// still sent.
		Global.Instance._GameData._dungeonAdsList.TryGetValue( _worldId, out reqSend._inputParam._closeAds );
		reqSend.Req();
	}
}
