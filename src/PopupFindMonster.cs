/*
 * Shows the details of the monster found in the current world, and sends this popup's buttons on
 * to server requests or other popups. InitPopup must run first. It caches the world and the
 * monster design row and, when guild boss data is passed, the boss id and index, which Message and
 * OnGiveUp later send back. It builds a preview card, then fills either the boss panel (time left,
 * medals, hp) or the normal explore panel (intimacy, greeting, dungeon and skip buttons). Message
 * picks its action from the pressed button's GameObject name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupFindMonster : PopupBase 
{	
	private World _world = null;
	private DesignMonster _designMonster = null;
	/// <summary>
	/// Stays 0 unless InitPopup receives boss data. A zero index is one of the conditions for
	/// offering the skip buttons, and this field and _monsterId are the ids sent by the Fight and
	/// calm-down requests.
	/// </summary>
	private long _bossIdx = 0;
	private int _monsterId = 0;
	private MonsterCardToolTip _monsterToolTip;
	
	
	public void InitPopup(World world, GetGuildTabBossPramOutPutData boss = null)
	{		
		_world= world;
		// Every design lookup is keyed by the world's _findMonsterId, not by the boss argument's
		// monster id.
		_designMonster = TableManager.Instance.GetMonster(_world._findMonsterId);
		DesignBossMonster bossData = TableManager.Instance.getBossMonster(_world._findMonsterId);
		
		DesignMonsterGrade monsterGrade = TableManager.Instance.GetMonsterGrade(_designMonster._grade);
		DesignAttribute attribute = TableManager.Instance.GetAttribute(_designMonster._attribute);
		DesignCamp camp = TableManager.Instance.GetCamp(_designMonster._camp);
		

		if(boss != null)
		{
			_monsterId = boss._monsterId;
			_bossIdx = boss._idx;
		}
		
		if(_designMonster == null) 
			return;
		
		_monsterToolTip = this.gameObject.AddComponent<MonsterCardToolTip> ();
		// Adds this popup's panel depth plus 5 to the tooltip's depth. For example, a panel depth
		// of 10 and a tooltip depth of 0 give 15, so the tooltip draws above the popup.
		_monsterToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth+5;

		
		GameObject cardObj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		GameObject objectCard = NGUITools.AddChild(transform.FindChild("Monster").gameObject, cardObj);

		MonsterCard monster = objectCard.GetComponent<MonsterCard>();
		
		// A temporary Monster built only from design data, so the card shows the design's enchant
		// and skill levels. A design value of zero or less leaves the Monster's own default in
		// place.
		Monster tmonster = new Monster();
		tmonster._designId = _designMonster._index;
		tmonster._isCondition =true;
		if (_designMonster._enchantLevel > 0) tmonster._enchantLevel = _designMonster._enchantLevel;
		if (_designMonster._skillLevel > 0) 
		{
			tmonster._skill1EnchantLevel = _designMonster._skillLevel;
			tmonster._skill2EnchantLevel = _designMonster._skillLevel;
			tmonster._skill3EnchantLevel = _designMonster._skillLevel;
			tmonster._skill4EnchantLevel = _designMonster._skillLevel;
			tmonster._skill5EnchantLevel = _designMonster._skillLevel;
		}
		
		monster.setCard( tmonster, BaseCard.CardType.Monster_Catch, false,_monsterToolTip);
		monster.setChildSkipBattle();
		
		UILabel label = null;
		
		label = transform.FindChild("Name").GetComponent<UILabel>();
		label.text = TableManager.String(_designMonster._name);
		
		label = transform.FindChild("Grade").GetComponent<UILabel>();
		label.text = TableManager.String(monsterGrade._name);
		
		label = transform.FindChild("Level").GetComponent<UILabel>();
		label.text = _designMonster._level.ToString();
		
		UISprite attributeSprite = transform.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		attributeSprite.atlas = ResManager.GetAtlas(attribute._folder, attribute._atlas); ;
		attributeSprite.spriteName = attribute._image;
		
		label = transform.FindChild("Camp").GetComponent<UILabel>();
		label.text = TableManager.String(camp._name);
		
		Transform tfIntimacy = transform.FindChild("Intimacy");
		
		// The boss panel is used only when boss data was passed, the design is flagged as a boss
		// and a boss table row exists. Any other combination falls through to the explore panel.
		if(boss != null && _designMonster._isBoss != 0 && bossData != null)
		{
			transform.FindChild("Greeting").gameObject.SetActive(false);
			transform.FindChild("MoveDungeon").gameObject.SetActive(false);
			
			transform.FindChild("Boss").gameObject.SetActive(true);
			transform.FindChild("Boss").FindChild("GiveUp").gameObject.SetActive(true);
			tfIntimacy.gameObject.SetActive(false);

			label = transform.FindChild("Boss").FindChild("Time").FindChild("Label").GetComponent<UILabel>();
			
			// Gives the minutes from UtcNow shifted nine hours ahead up to _findMonsterLimit.
			// Anything under one minute, including an expired limit, is shown as 0. For example,
			// 90.5 minutes left puts 90.5 into the format string.
			TimeSpan term = (_world._findMonsterLimit - DateTime.UtcNow.AddHours(9));
			label.text = string.Format(TableManager.String( 51303 ), ((1 > term.TotalMinutes) ? 0 : term.TotalMinutes));

			label = transform.FindChild("Boss").FindChild("Point").FindChild("Label").GetComponent<UILabel>();
			// The label's current prefab text is the format template, so that text must contain
			// the placeholder. The battle point and hp labels below work the same way.
			label.text = string.Format(label.text, bossData._getMedal1);
			
			label = transform.FindChild("Boss").FindChild("BattlePoint").FindChild("Label").GetComponent<UILabel>();
			Monster monsterData = new Monster();
			monsterData._designId = _world._findMonsterId;
			label.text = string.Format(label.text, monsterData.getAvgStatA());
			
			UISlider hpSlider = transform.FindChild("Boss").FindChild("Hp").FindChild("Slider").GetComponent<UISlider>();
			// The fill is current boss hp divided by design hp times the HP_BALANCE config value.
			// For example, hp 500 against design hp 100 times balance 10 gives 0.5.
			hpSlider.value = ((float)boss._hp/(float)(_designMonster._hp*Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE"))));
			
			UILabel hp = transform.FindChild("Boss").FindChild("Hp").FindChild("Label").GetComponent<UILabel>();
			hp.text = string.Format(hp.text, boss._hp, _designMonster._hp*Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE")));
		}
		else
		{
			
			transform.FindChild("Greeting").gameObject.SetActive(true);
			transform.FindChild("MoveDungeon").gameObject.SetActive(true);
			
			transform.FindChild("Boss").gameObject.SetActive(false);
			transform.FindChild("Boss").FindChild("GiveUp").gameObject.SetActive(false);
			// The after-skip buttons start hidden here and are shown again only by the skip check
			// below.
			transform.Find("AfterSkipButtons").gameObject.SetActive(false);
			
			tfIntimacy.gameObject.SetActive(true);

			int key = TableManager.Instance.GetIntimacyID(world._worldId, world._intimacy);
			label = tfIntimacy.FindChild("Desc").GetComponent<UILabel>();
			label.text = TableManager.Instance.GetIntimacyString(key);
			
			label = tfIntimacy.FindChild("Label").GetComponent<UILabel>();
			UISlider guage = tfIntimacy.FindChild("Guage").GetComponent<UISlider>();
			// Writes the intimacy value into the label and the gauge it is given.
			TableManager.Instance.ChangeIntimacyValue(world._worldId, world._intimacy, label, guage); 
			
			
			DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			
			// Skip is offered when the design's _skipBattle is at most the index of the honor row
			// reached by the player's honor points, no boss index is cached and the design is not
			// a boss. For example, _skipBattle 3 with honor index 4 replaces the greeting and
			// dungeon buttons with the after-skip buttons.
			if(_designMonster._skipBattle <= designHonor._index && _bossIdx == 0 && _designMonster._isBoss == 0 )
			{
				transform.FindChild("Greeting").gameObject.SetActive(false);
				transform.FindChild("MoveDungeon").gameObject.SetActive(false);
				
				transform.Find("AfterSkipButtons").gameObject.SetActive(true);
			}
		}
		
		MonsterEventData eventMonsterData = null;
		// If the world has an active monster event with a known event group, the card is decorated
		// for that event.
		if( Global.Instance._GameData.GetEventMonsterData( world._worldId , out eventMonsterData ) )
		{
			DesignMonsterEventGroup designMonsterEventGroup = null;
			if(TableManager.Instance.GetMonsterEventGroup( eventMonsterData._eventId , ref designMonsterEventGroup ) )
			{
				monster.SetMonsterEvent( designMonsterEventGroup , true );
			}			
		}	
	
		Tutorial.CheckTutorial(DesignTutorial.Group.FindMonster);
	}

	/// <summary>
	/// Each branch matches the pressed button's GameObject name, so renaming a button in the prefab
	/// disconnects it from its action.
	/// </summary>
	public override void Message( UIButton btn )
	{

		if( btn.gameObject.name.Equals("Close") )
		{
			WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
			if(scene != null)
			{
				// OpenEffect on the world manager is scheduled 0.4 s later, and only when the
				// current scene is a WorldScene. The popup then closes right away.
				scene.GetWorldManager().Invoke("OpenEffect", 0.4f);	
			}			
			PopupManager.Instance.Close( this.gameObject , Define.PopupAnimation.Close );	
		}
		else if( btn.gameObject.name.Equals("Greeting") )
		{
			WWWGreetingExploreWorld www = WebConnector.Instance.Add<WWWGreetingExploreWorld>();
			
			www._inputParam._worldIdx = _world._idx;
			www._inputParam._worldId = _world._worldId;		
			
			MonsterEventData eventMonsterData = null;
			// The event index and id are added only when the world has event monster data.
			// Otherwise the request carries its default values.
			if( Global.Instance._GameData.GetEventMonsterData( _world._worldId , out eventMonsterData ) )
			{
				www._inputParam._monsterEventIdx = eventMonsterData._idx;
				www._inputParam._monsterEventId = eventMonsterData._eventId;
			}
			
			www.Req();
			
			WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
			if(scene != null)
			{
				scene.GetWorldManager().Invoke("OpenEffect", 0.4f);	
			}		
			PopupManager.Instance.Close( this.gameObject , Define.PopupAnimation.Close );	
		}
		else if( btn.gameObject.name.Equals("MoveDungeon") )
		{		
			PopupSearchReportGreeting popupSearchReportGreeting = PopupManager.Instance.GetPopupScript<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting);
			
			if(null != popupSearchReportGreeting)
			{
				// Any open search report greeting popup saves its reward items before the battle
				// popup opens.
				popupSearchReportGreeting.SaveGreetingRewardItem();
			}			
			PopupBattle popupBattle = PopupManager.Instance.Show<PopupBattle>( PopupManager.PopupType.Battle , Define.PopupAnimation.Open , true );
			// The battle lineup is the found monster's design index first, followed by its friend
			// monsters in table order.
			List<int> idList = new List<int>();
			idList.Add(_designMonster._index);
			idList.AddRange (_designMonster._friendMonsterList);
			
			popupBattle.InitPopup( _world._worldId , idList , Battle.BattleType.Battle_Catch_Monster, 0, 0, _designMonster._index );
		}
		else if( btn.gameObject.name.Equals("Fight") )
		{		
			WWWGetGuildBossHistory www = WebConnector.Instance.Add<WWWGetGuildBossHistory>();
			
			www._inputParam._bossIdx = _bossIdx;
			www._inputParam._bossId = _monsterId;
			// The pressed button is handed to the request.
			www._reqButton = btn;
			www.Req();

		}
		else if( btn.gameObject.name.Equals("GiveUp") )
		{		
			
			long gem = 0;

			int fistItemNum = 0;

			// The cost is the count stored under key 1 of _needFightItemList times
			// BOSS_CALMDOWNVALUE. Without key 1 the count stays 0, and so does the cost. For
			// example, 3 × 50 gives 150 gems.
			if(_designMonster._needFightItemList.ContainsKey(1))
			{
				_designMonster._needFightItemList.TryGetValue(1, out fistItemNum);
			}
			gem = fistItemNum * int.Parse(TableManager.GameConfig("BOSS_CALMDOWNVALUE"));
			
			PopupBuySell popupBuySell = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true );
			popupBuySell.InitPopup(PopupBuySell.eType.calmdownWorldBoss, gem, 1);
		}
		else if( btn.gameObject.name.Equals("SkipBattle") )
		{	
			// Quick catch is refused when the monster inventory is full. A top message is shown
			// and no request is sent.
			if(Global.Instance._GameData.isMonsterFull(0) == true)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53522), InstanceMsg.Position.Top, 1.0f);
				return;
			}
			
			WWWQuickCatchMonster www = WebConnector.Instance.Add<WWWQuickCatchMonster>();
			QuickCatchMonsterData quickCatchMonsterData = new QuickCatchMonsterData();

			quickCatchMonsterData._worldIdx = _world._idx;
			quickCatchMonsterData._worldId = _world._worldId;			
			quickCatchMonsterData._monsterId = _world._findMonsterId;

			MonsterEventData eventMonsterData = null;
			if( Global.Instance._GameData.GetEventMonsterData( _world._worldId , out eventMonsterData ) )
			{
				quickCatchMonsterData._monsterEventIdx = eventMonsterData._idx;
				quickCatchMonsterData._monsterEventId = eventMonsterData._eventId;
			}

			// The request carries a list, but this popup always adds exactly one entry.
			www._inputParam._catchMonsterDataList.Add(quickCatchMonsterData);
			
			www._reqButton = btn;
			www.Req();
		}		
	}

	/// <summary>
	/// Sends the calm-down request for the boss cached by InitPopup along with the current world.
	/// Both boss fields are 0 if InitPopup got no boss data.
	/// </summary>
	public void OnGiveUp()
	{
		WWWCalmdownWorldBoss www = WebConnector.Instance.Add<WWWCalmdownWorldBoss>();

		www._inputParam._bossIdx = _bossIdx;
		www._inputParam._bossId = _monsterId;

		www._inputParam._worldIdx = _world._idx;
		www._inputParam._worldId = _world._worldId;
		www.Req();
	}
}
