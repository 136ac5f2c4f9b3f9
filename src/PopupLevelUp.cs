/*
 * Shows a one-shot announcement for a dungeon level-up, remodel or occupation, a town level-up or
 * a character promotion, and then closes itself. Each public entry method looks up the design
 * data, fills the icon and the three labels under text_line_mid, and starts a named animation
 * sequence. AnimationEnd is that sequence's callback; it runs any follow-up and then closes the
 * popup. DungeonOccupy and CharacterPromotion set fields that carry state from the entry call to
 * the callback: occupation queues the world scene effect and may reopen the dungeon details, and
 * promotion refreshes the open character popups.
 */
using UnityEngine;

public class PopupLevelUp : PopupBase
{
	/// <summary>
	/// Set only by DungeonOccupy; it makes AnimationEnd call WorldScene.NextShowEffect.
	/// </summary>
	private bool _isNextWorldSceneShowEffect = false;
	/// <summary>
	/// Set only by CharacterPromotion; it makes AnimationEnd refresh the character info and
	/// promotion popups if they are open.
	/// </summary>
	private bool _isCharacterPromotion = false;
	/// <summary>
	/// Set together with _dungeonIdx by DungeonOccupy, so AnimationEnd knows which dungeon to
	/// reopen; _dungeonIdx stays zero in every other case.
	/// </summary>
	private bool _isDungeonOccupy = false;
	private long _dungeonIdx = 0;

	public PopupLevelUp() {}

    //////////////////////////////////////////////////////////////////////////
    
    public void DungeonLevelUp(long dungeonIdx)
    {
        // The dungeon is used without a null check, so dungeonIdx must name a dungeon that is in
        // the inventory.
        Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
        DesignDungeon designDungeon = dungeon.GetDesignDungeon();
        DesignDungeonGrade grade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);

        //////////////////////////////////////////////////////////////////////////

        string level1 = TableManager.String(59004);
        // The inner format puts the grade's _nameLabel before the translated name and closes with
        // NGUI's "[-]" colour-end tag. For example, label "[ff8800]" and name "Cave" give
        // "[ff8800]Cave[-]", which then fills the outer string together with _extend.
        string level2 = string.Format(TableManager.String(59007), string.Format("{1}{0}[-]", TableManager.String(designDungeon._name), grade._nameLabel), dungeon._extend);
        string level3 = string.Empty;
		
        // The overload is chosen by argument type; this one fills the DungeonIconPosition sprite.
        ChangeIcon(designDungeon);
        ChangeLabel(level1, level2, level3);

        //////////////////////////////////////////////////////////////////////////

        PlayAnimation("Ani_Dungeon_LevelUp");
    }
	
	/// <summary>
	/// Works like DungeonLevelUp with different string ids and a different animation. It sets no
	/// fields, so AnimationEnd only closes the popup.
	/// </summary>
	public void DungeonRemodel(long dungeonIdx)
	{
		Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
		DesignDungeon designDungeon = dungeon.GetDesignDungeon();
        DesignDungeonGrade grade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
		
		//////////////////////////////////////////////////////////////////////////
		
		string level1 = TableManager.String(59005);
        string level2 = string.Format(TableManager.String(59009), string.Format("{1}{0}[-]", TableManager.String(designDungeon._name), grade._nameLabel), dungeon._extend);
		string level3 = string.Empty;
		
		ChangeIcon(designDungeon);
		ChangeLabel(level1, level2, level3);
		
		//////////////////////////////////////////////////////////////////////////
		
		PlayAnimation("Ani_Dungeon_Remodeling");
	}

	public void DungeonOccupy(long dungeonIdx)
	{
		// The fields are set before any lookup so that AnimationEnd, which runs later, sees the
		// occupied dungeon.
		_isDungeonOccupy = true;
		_dungeonIdx = dungeonIdx;
		_isNextWorldSceneShowEffect = true;
	    
		Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
		DesignDungeon designDungeon = dungeon.GetDesignDungeon();
        DesignDungeonGrade grade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);

		//////////////////////////////////////////////////////////////////////////
		
		string level1 = string.Empty;
		string level2 = string.Empty;
        // Only occupation writes to the third label and clears the first two; the other entry
        // methods do the reverse.
        string level3 = string.Format(TableManager.String(59010), string.Format("{1}{0}[-]", TableManager.String(designDungeon._name), grade._nameLabel), dungeon._extend);
		
		ChangeIcon(designDungeon);
		ChangeLabel(level1, level2, level3);
		
		//////////////////////////////////////////////////////////////////////////
		
        PlayAnimation("Ani_Dungeon_Occupy");
	}
	
    public void TownLevelUp()
    {
        // The town comes from the inventory's GetTownState(true)._townId, not from an argument.
        DesignTown designTown = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);
        
        //////////////////////////////////////////////////////////////////////////

		string level1 = TableManager.String(59001);
		string level2 = string.Format(TableManager.String(59003), TableManager.String(designTown._name));
		string level3 = string.Empty;

		ChangeIcon(designTown);
		ChangeLabel(level1, level2, level3);
    
		//////////////////////////////////////////////////////////////////////////


        PlayAnimation("Ani_Town_LevelUp");
    }

	public void CharacterPromotion(long characterIdx)
	{
        _isCharacterPromotion = true;
        // The character is used without a null check, so characterIdx must be found by
        // GetCharacterDataOnlyOwner.
        Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(characterIdx);
        DesignCharacter designCharacter = character.getDesignData();
        DesignCharacterGrade grade = TableManager.Instance.GetDesignCharacterGrade(character._grade);

		string level1 = TableManager.String(59006);
        // This plain version, with no colour tag on the name, is kept when grade is null.
        // grade._name is read here only when grade is not null.
        string level2 = string.Format(TableManager.String(59008), null != grade ? TableManager.String(grade._name) : string.Empty, TableManager.String(designCharacter._name));
        if( null != grade )
        {
            level2 = string.Format(TableManager.String(59008), TableManager.String(grade._name), string.Format("{1}{0}[-]", TableManager.String(designCharacter._name), grade._nameLabel));
        }
		string level3 = string.Empty;
		
		ChangeIcon(designCharacter);
		ChangeLabel(level1, level2, level3);
		
		//////////////////////////////////////////////////////////////////////////
		            
        PlayAnimation("Ani_Character_Upgrade");
	}
	
	//////////////////////////////////////////////////////////////////////////
	
	private void ChangeIcon(DesignDungeon designDungeon)
    {
		// The dungeon design sets the sprite itself through SetDungeonIcon, while the town
		// overload sets the atlas and sprite name directly.
		UISprite iconSprite = transform.FindChild("back").FindChild("DungeonIconPosition").GetComponent<UISprite>();
        designDungeon.SetDungeonIcon(iconSprite, null);

		//////////////////////////////////////////////////////////////////////////
	}

    private void ChangeIcon(DesignTown designTown)
    {
        // Towns use a separate IconPosition child, not DungeonIconPosition.
        UISprite iconSprite = transform.FindChild("back").FindChild("IconPosition").GetComponent<UISprite>();

		//////////////////////////////////////////////////////////////////////////
		
		iconSprite.atlas = ResManager.GetAtlas(designTown._folder, designTown._atlas);
		iconSprite.spriteName = designTown._image;
    }

    private void ChangeIcon(DesignCharacter designCharacter)
    {     
        // The text_line_mid sprite is passed to the spine object as its shadow sprite.
        UISprite shadowSprite = transform.FindChild("text_line_mid").GetComponent<UISprite>();
        UIWidget Widget = transform.FindChild("back").FindChild("CharacterIconPosition").GetComponent<UIWidget>();
        
        //////////////////////////////////////////////////////////////////////////
        GameObject prefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        // NGUITools.AddChild creates a new spine prefab under CharacterIconPosition on each call,
        // so the widget only marks the place and size.
        GameObject child = NGUITools.AddChild(Widget.gameObject, prefab);
        ObjectSpine objectSpine = child.GetComponent<ObjectSpine>();
        objectSpine.Init(designCharacter._spineFolder, designCharacter._spineData, ObjectSpine.Animation.idle, shadowSprite);
        objectSpine.SetRenderQValue(2);
        // The spine's scale follows the widget's width, so resizing that widget in the prefab
        // resizes the character.
        objectSpine.SetScale(Widget.width);
        //////////////////////////////////////////////////////////////////////////
    }

	/// <summary>
	/// The three labels are looked up by path on every call; an empty string clears a label.
	/// </summary>
	private void ChangeLabel(string label1, string label2, string label3)
	{
		UILabel label = transform.FindChild("text_line_mid").FindChild("Label1").GetComponent<UILabel>();
		label.text = label1;
        
		label = transform.FindChild("text_line_mid").FindChild("Label2").GetComponent<UILabel>();
		label.text = label2;
        
		label = transform.FindChild("text_line_mid").FindChild("Label3").GetComponent<UILabel>();
		label.text = label3;
	}

	private void PlayAnimation(string aniName)
	{
		// Each call adds a new AnimationSequence component and passes AnimationEnd as its
		// completion callback.
		AnimationSequence aniSequence = gameObject.AddComponent<AnimationSequence>();
        aniSequence.PlaySequence(aniName, AnimationEnd);
	}

	/// <summary>
	/// Runs in a fixed order: first the world scene effect, then the promotion refresh, then the
	/// occupation follow-up, and finally the popup closes with no animation. A call from
	/// DungeonLevelUp, DungeonRemodel or TownLevelUp only closes the popup.
	/// </summary>
	private void AnimationEnd(GameObject obj)
	{
		if(_isNextWorldSceneShowEffect) 
		{
			WorldScene.NextShowEffect();
		}
		
		//////////////////////////////////////////////////////////////////////////
			
		if(_isCharacterPromotion)
		{
			// Each popup is refreshed only if PopupManager returns it, so a missing popup is
			// skipped.
			PopupCharacterInfo popupCharacterInfo = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
			if( popupCharacterInfo != null )
			{
				popupCharacterInfo.ShowSpine(true);
			}
			
			PopupCharacterPromotion popupCharacterPromotion = PopupManager.Instance.GetPopupScript<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion);
			if( popupCharacterPromotion != null )
			{
				popupCharacterPromotion.UpdateGrade();
			}
		}

		// 점령시 레벨 정보
		if(_isDungeonOccupy && 0 >= Global.Instance._GameData._effectAfterOccupyDungeonIdx)
		{
			// This runs only when the global _effectAfterOccupyDungeonIdx is zero or less; a
			// positive value skips reopening the dungeon.
			Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_dungeonIdx);
			DesignDungeon designDungeon = dungeon.GetDesignDungeon();
			
			//////////////////////////////////////////////////////////////////////////
			// 일반 던전
			if(designDungeon._type == DesignDungeon.Type.Normal ||
			   designDungeon._type == DesignDungeon.Type.Special)
			{
				// Normal and Special dungeons reopen PopupDungeon on its State tab.
				PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
				popup.InitPopup(_dungeonIdx, false, PopupDungeon.Tab.State);			
			}
			
			
			//////////////////////////////////////////////////////////////////////////
			// 어둠의 성채
			else if(designDungeon._type == DesignDungeon.Type.Fortress)
			{
				// Fortress dungeons use their own popup type; any other dungeon type opens nothing
				// here.
				PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
				popup.InitPopup(_dungeonIdx, false, PopupDungeonFortress.Tab.State);			
			}
			
		}

		//////////////////////////////////////////////////////////////////////////
		
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}
	
	//////////////////////////////////////////////////////////////////////////
    
	public override void Message(UIButton btn)
	{
        if (btn.gameObject.name.Equals("Close"))
        {
        }
    }
}
