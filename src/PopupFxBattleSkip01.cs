/*
 * Plays a battle-skip effect in which the given characters and then monsters run on numbered
 * spots, then hands off to the next popup. InitPopup parses comma-separated owned unit ids. Lists
 * that are "0" or empty fall back to the saved battle character option. Two callbacks end the
 * effect. EndAni runs when the axis animation sequence ends: it closes the find-monster popup and
 * shows catch results. CompleteAnimation runs when the Spine effect completes: it shows the
 * dimension tower reward if the popup was set up for it, then closes this popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;


public class PopupFxBattleSkip01 : PopupBase 
{

	public enum Type	{	None = 0, 	DimensionSkip, 		Max };

	/// <summary>
	/// Stays None unless the three-argument InitPopup sets DimensionSkip, which is the only path
	/// that shows the skip reward.
	/// </summary>
	private Type _type = Type.None;

	private BattleDimensionSkipParamOutput _battleDimensionSkipParamOutput = new BattleDimensionSkipParamOutput();



	public void InitPopup( string characterList , string monsterList , BattleDimensionSkipParamOutput output )
	{
		_type = Type.DimensionSkip;
		_battleDimensionSkipParamOutput = output;

		InitPopup (characterList, monsterList);
	}


	public void InitPopup( string characterList , string monsterList )
	{
		Transform axis = transform.Find("axis");

		UISprite targetSprite = transform.Find("SpineTarget").GetComponent<UISprite>();		
		Spine.Unity.SkeletonAnimation fxAni = transform.Find("Fx_Battle_Skip").GetComponent<Spine.Unity.SkeletonAnimation>();
		fxAni.state.Complete += CompleteAnimation;

		GameObject objectSpinePrefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");

		// A list of "0" means no units. The saved battle character option is used only when both
		// lists end up empty, so a monster-only call still shows no characters.
		if (characterList.Equals("0")) 
		{
			characterList = string.Empty;
		}

		if (monsterList.Equals("0")) 
		{
			monsterList = string.Empty; 
		}
		
		bool isNullCommand = false;
		if (string.IsNullOrEmpty (characterList) && string.IsNullOrEmpty (monsterList))
		{
			isNullCommand = true; 
		}
		
		if ( isNullCommand )
		{
			characterList = Option.GetOption(Option.OptionType.BattleCharList, string.Empty);
		}

		Transform tfChar = null;
		ObjectSpine objectSpine = null;
		
		Character character = null;
		DesignCharacter _characterDesign = null;
		
		Monster monster = null;
		DesignMonster _monsterDesign = null;

		List<long> characterIdList = new List<long>();
		
		if(!string.IsNullOrEmpty(characterList))
		{
			// Empty entries are dropped, so "1,,2" parses as two ids.
			string [] idList = characterList.Split(new string [] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			
			if(idList != null)
			{
				foreach(string id in idList)
				{
					characterIdList.Add(long.Parse(id));
				}			
			}
		}	
		
		List<long> monsterIdList = new List<long>();
		
		if(!string.IsNullOrEmpty(monsterList))
		{
			string [] monsteId = monsterList.Split(new string [] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			
			if(monsteId != null)
			{
				foreach(string id in monsteId)
				{
					monsterIdList.Add(long.Parse(id));
				}			
			}
		}	
		
		// Spots are numbered from 1 and shared, characters first and then monsters. For example,
		// two characters and one monster fill Char01, Char02 and Char03. A spot is cleared before
		// the inventory lookup, and a unit not found leaves the spot empty without advancing the
		// index, so the next unit reuses that spot.
		int useSpotIndex = 1;
		
		if (characterIdList.Count > 0)
		{	
			foreach( long characterIdx in characterIdList )
			{
				tfChar = axis.Find(string.Format("Char{0:00}",useSpotIndex));
				
				Util.RemoveChild(tfChar, true);
				
				character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(characterIdx);				
				
				if(character == null)
					continue;
				
				_characterDesign = character.getDesignData();
				
				objectSpine = NGUITools.AddChild(tfChar.gameObject, objectSpinePrefab).GetComponent<ObjectSpine>();
				objectSpine.Init(_characterDesign._spineFolder, _characterDesign._spineData, ObjectSpine.Animation.run,targetSprite);
				// Every unit gets the same render queue offset, a horizontal flip and double-speed
				// running.
				objectSpine.SetRenderQValue(5);
				objectSpine.SetFlipX(true);

				objectSpine.SetRunAnimationTimeScale(2.0f);
				
				useSpotIndex++;
			}
		}

		
		if (monsterIdList.Count > 0)
		{	
			foreach( long monsterIdx in monsterIdList )
			{
				tfChar = axis.Find(string.Format("Char{0:00}",useSpotIndex));
				
				Util.RemoveChild(tfChar, true);
				
				monster = Global.Instance.GetInventory().GetMonsterDataOnlyOwner(monsterIdx);				
				
				if(monster == null)
					continue;
				
				_monsterDesign = monster.getDesignData();
				
				objectSpine = NGUITools.AddChild(tfChar.gameObject, objectSpinePrefab).GetComponent<ObjectSpine>();
				objectSpine.Init(_monsterDesign._spineFolder, _monsterDesign._spineData, ObjectSpine.Animation.run,targetSprite);
				objectSpine.SetRenderQValue(5);
				objectSpine.SetFlipX(true);

				objectSpine.SetRunAnimationTimeScale(2.0f);
				
				useSpotIndex++;
			}
		}		

		AnimationSequence aniSeq = axis.gameObject.AddComponent<AnimationSequence>();		
		// EndAni runs when this sequence finishes. It is separate from the Spine completion that
		// closes the popup.
		aniSeq.PlaySequence("Ani_Battle_Skip", EndAni);
	}

	public void CompleteAnimation (Spine.TrackEntry trackEntry ) 
	{
		if( _type == Type.DimensionSkip )
		{
			// The reward popup receives the output stored by the three-argument overload.
			PopupDimensionTowerSkipReward popup = PopupManager.Instance.Show<PopupDimensionTowerSkipReward>( PopupManager.PopupType.DimensionTower_SkipReward , Define.PopupAnimation.Open , true );
			
			if( popup != null )
			{
				popup.InitPopup( _battleDimensionSkipParamOutput );
			}
		}

		PopupManager.Instance.Close( this.gameObject , Define.PopupAnimation.Close );
	}
	
	private void EndAni(GameObject obj)
	{
		// Nothing happens unless the find-monster popup is still open.
		PopupFindMonster popupFindMonster = PopupManager.Instance.GetPopupScript<PopupFindMonster>(PopupManager.PopupType.FindMonster);
		
		if(null != popupFindMonster)
		{
			PopupManager.Instance.Close( popupFindMonster.gameObject , Define.PopupAnimation.Close );
			
			PresentBook tempData = Global.Instance._GameData._presentBook;
			if(tempData != null)
			{					
				InstanceMsg.Instance.AddMsg(51262, InstanceMsg.Position.Bottom, 1.0f);
				UIPanel panel = InstanceMsg.Instance.getLastPanel();
				GetSkillBook getBook = panel.gameObject.AddComponent<GetSkillBook>();
				// A false _isResult shows the failed variant. The present book is cleared
				// afterwards so the same result is not shown twice.
				if( tempData._isResult == false )
				{
					getBook.setType( GetSkillBook.eType.missCatch_failed, tempData._rewardItem );
				}
				else
				{
					getBook.setType( GetSkillBook.eType.missCatch, tempData._rewardItem );
				}				
				Global.Instance._GameData._presentBook = null;
			}
			// The monster get popup opens only when caught monster ids are waiting in game data.
			if (0 < Global.Instance._GameData._getMonsterIDList.Count)
			{
				PopupMonsterGet popup = PopupManager.Instance.Show <PopupMonsterGet> (PopupManager.PopupType.MonsterGet, Define.PopupAnimation.None, true);
				popup.InitPopup();
			}	
		}
	}

	public override void Message( UIButton btn )
	{

	}
}
