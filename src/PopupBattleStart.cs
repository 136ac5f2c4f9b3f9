/*
 * Shows the versus intro before a battle. It fills both team panels with an honor emblem and a
 * name, then plays the VS Spine "in" animation. When that animation completes, it tells the scene
 * to start the battle and closes itself. An "out" event fired during playback hides both team
 * panels.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class PopupBattleStart : PopupBase
{
	private BattleScene _battleScene;

	#region PopupBase implementation

	public void InitPopup(BattleScene battleScene)
	{
		_battleScene = battleScene;

		UISprite spr;
		UILabel label;

		// The player's emblem comes from the honor record matching _prevHonorPoint.
		DesignHonor mine = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._prevHonorPoint);

		spr = transform.FindChild("MyTeam").FindChild("Emblem").GetComponent<UISprite>();
		mine.AddGradeIcon(spr);
		
		label = transform.FindChild("MyTeam").FindChild("Name").GetComponent<UILabel>();
		label.text = battleScene._battleData._player1Name;

		spr = transform.FindChild("EnemyTeam").FindChild("Emblem").GetComponent<UISprite>();

		// In PVE the enemy emblem is drawn through the player's own honor record. In PVP the
		// opponent's honor points are looked up, and the emblem is left untouched if nothing
		// matches.
		if (Global.Instance._GameData._isBattlePVE)
		{
			mine.AddMonsterIcon(spr);
		}
		else
		{
			DesignHonor enemy = TableManager.Instance.GetDesignHonorByPoint(_battleScene._battleData._player2Obj._curHonorPoint);
			if (null != enemy)
				enemy.AddGradeIcon(spr);
		}
		label = transform.FindChild("EnemyTeam").FindChild("Name").GetComponent<UILabel>();
		label.text = battleScene._battleData._player2Name;

		// in 애니메이션 출력하고 곧바로 out으로 빠진다
		GameObject aniObj = transform.FindChild("VS").FindChild("Prefab_Battle_VS").gameObject;
		Spine.Unity.SkeletonAnimation animator = aniObj.GetComponent<Spine.Unity.SkeletonAnimation>();
		// The handler is attached before Play, so events fired during the "in" animation are
		// received.
		animator.state.Event += EventCallBack;

		SpineAnimationSequence sas = aniObj.AddComponent<SpineAnimationSequence>();
		sas.Play("in", callbackAniComplete);
	}

	void callbackAniComplete(GameObject obj)
	{
		EndBattleStart();
	}

	public void EndBattleStart()
	{
		// Unity's Invoke calls BattleStart by name, so that string must match a method on the
		// scene. The popup closes right after.
		_battleScene.Invoke("BattleStart", 0.0f);
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}

	public override void Message(UIButton btn)
	{
	}

	void EventCallBack(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name.Equals("out"))
		{
			transform.FindChild("MyTeam").gameObject.SetActive(false);
			transform.FindChild("EnemyTeam").gameObject.SetActive(false);
		}
	}

	#endregion PopupBase implementation
}
