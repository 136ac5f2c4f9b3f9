/*
 * Plays the character summon animation and then hands the drawn characters to a result popup.
 * EnterScene loads the Spine skeleton, subscribes CompleteAnimation to its Complete event, hides
 * it, and schedules StartGatcha 0.2 s later. StartGatcha resolves the result ids into Character
 * objects, plays "premium" if any has a job grade of 4 or more and "normal" otherwise, and reveals
 * the Skip button after 1 s. Skip moves the track to its end so the same completion path opens the
 * popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using Spine;

// ﾄｳ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽﾌｽ魹ｽ 魹ｽﾟｰ魹ｽ ﾇ･魹ｽ魹ｽ
public class GatchaScene : SceneBase
{
	// Asset魹ｽﾎｷ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ
	private GameObject  _gatchaRoot  = null;

	// 魹ｽ魹ｽ魹ｽ魹ｽ
	public static Shaking  _shaking    = null;

	// 魹ｽ魹ｽ魹ｽ魹ｽ
	private GameObject _gatchaSpine = null;
	private SkeletonAnimation _skeletonAnimation = null;

	// 魹ｽ魹ｽ魹ｽ
	private List<Character> _resultList = new List<Character>();

	//---------------------------------------------------------------------------------------------------
	// 魹ｽʱ魹ｽﾈｭ
	//---------------------------------------------------------------------------------------------------
	public override void InitScene()
	{
		InitSceneStart();

		// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ, BG魹ｽ魹ｽ魹ｽﾟｰ魹ｽ ﾇ･魹ｽ魹ｽﾄｳ魹ｽ魹ｽ 魹ｽﾎｵ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
		GameObject prefab = ResManager.GetObject( "Gatcha/", "Prefab_GatchaScene" );
		_gatchaRoot = NGUITools.AddChild( _root, prefab );
		_gatchaRoot.name = "GatchaScene";

		SceneDirector.BuildButtonMessage( _gatchaRoot, this, "Message" );

		InitSceneEnd();
	}



	//---------------------------------------------------------------------------------------------------
	// ﾈｭ魹ｽ魹ｽ 魹ｽ魹ｽﾈｯ魹ｽﾟｽ魹ｽ 魹ｽﾒｷ魹ｽ魹ｽﾈｴ魹ｽ.
	//---------------------------------------------------------------------------------------------------
	public override void EnterScene()
	{
		EnterSceneStart();
		
		SoundManager.Instance.PauseSound();

		// Stored statically from the UI main camera each time the scene is entered.
		_shaking = UICamera.mainCamera.gameObject.GetComponent<Shaking>();

		_gatchaSpine = _gatchaRoot.transform.FindChild( "GatchaSpine" ).gameObject;
		_skeletonAnimation = _gatchaSpine.GetComponent<SkeletonAnimation>();

		SkeletonDataAsset skeletonDataAsset = ResManager.GetSkeletonDataAsset( "FxData/gatcha/", "gatcha_SkeletonData" );
		_skeletonAnimation.skeletonDataAsset = skeletonDataAsset;
		// Re-initialising rebuilds the skeleton from the new data asset, and the Complete handler
		// is attached to the state afterward.
		_skeletonAnimation.Initialize( true );

		_skeletonAnimation.state.Complete += CompleteAnimation;

		_gatchaSpine.AddComponent<SpineSoundAttach>();

		_gatchaSpine.SetActive( false );

		Invoke( "StartGatcha", 0.2f );

		EnterSceneEnd();
	}



	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾟｰ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	private void StartGatcha()
	{
		// Character ids from the global gacha list are resolved through the inventory; _resultList
		// is not cleared here, so it holds whatever was appended on each StartGatcha call.
		foreach( long Key in Global.Instance._GameData._gachaResultList )
		{
			_resultList.Add( Global.Instance.GetInventory().GetCharacterData( Key ) );
		}

		_gatchaSpine.SetActive( true );
		
		_skeletonAnimation.state.ClearTrack( 0 );

		bool isSpecial = false;
		DesignCharacter characterData = null; 
		DesignCharacterJob characterJobData = null;
		foreach( Character element in _resultList )
		{
			characterData = element.getDesignData();
			characterJobData = TableManager.Instance.GetDesignCharacterJob( characterData._job );
			// The scan stops at the first character with a job grade of 4 or more, which selects
			// the premium animation.
			if( 4 <= characterJobData._jobGrade )
			{
				isSpecial = true;
				break;
			}
		}

		if( true == isSpecial )
		{
			_skeletonAnimation.state.SetAnimation( 0, "premium", false );
		}
		else
		{
			_skeletonAnimation.state.SetAnimation( 0, "normal", false );
		}

		// The Skip button appears 1 s after the animation starts, so the track read by Message
		// already exists when Skip is pressed.
		Invoke( "ShowSkip", 1.0f );
	}



	//---------------------------------------------------------------------------------------------------
	// 魹ｽﾟｰ魹ｽﾈｭ魹ｽ鮖ｰ 魹ｽ魹ｽﾅｵ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	private void ShowSkip()
	{
		_gatchaRoot.transform.FindChild( "Skip" ).gameObject.SetActive( true );
	}



	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽﾌｹ魹ｽ魹ｽ魹ｽ ﾇ･魹ｽ魹ｽ ﾈｭ魹ｽ魹ｽ魹ｽ魹ｽ ﾆｲ魹ｽ魹ｽ 魹ｽﾟｰ魹ｽ ﾈｭ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ弴ｿｼ魹ｽ?
	//---------------------------------------------------------------------------------------------------
	public void CompleteAnimation( TrackEntry trackEntry )
	{
		// One result opens the single-result popup and several open the multi-result popup; an
		// empty list opens nothing.
		if( 1 == _resultList.Count )
		{
			PopupCharacterGachaResult popup = PopupManager.Instance.Show<PopupCharacterGachaResult>( PopupManager.PopupType.CharacterGachaResult, Define.PopupAnimation.None, false );
			popup.InitPopup( _resultList[0], Global.Instance._GameData._gachaId );
		}
		else if( 1 < _resultList.Count )
		{
			PopupCharacter10GachaResult popup = PopupManager.Instance.Show<PopupCharacter10GachaResult>( PopupManager.PopupType.Character10GachaResult, Define.PopupAnimation.None, false );
			popup.InitPopup( _resultList, Global.Instance._GameData._gachaId );
		}
	}



	//---------------------------------------------------------------------------------------------------
	// 魹ｽﾞｼ魹ｽ魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	private void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("Skip"))
		{
			TrackEntry entry = _skeletonAnimation.state.GetCurrent( 0 );
			// Setting the track time to the animation's length makes the non-looping track finish
			// on its next update, which raises Complete and runs CompleteAnimation.
			entry.TrackTime = entry.AnimationEnd - entry.AnimationStart;
		}
	}



	#region ﾈ｣ﾃ｢
	//---------------------------------------------------------------------------------------------------
	// InitScene魹ｽ魹ｽ魹ｽ魹ｽ魹ｽﾟｴ魹ｽ Warpper
	//---------------------------------------------------------------------------------------------------
	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}

	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}

	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}

	public override void EnterSceneEnd()
	{
		base.EnterSceneEnd();
	}
	#endregion
}
