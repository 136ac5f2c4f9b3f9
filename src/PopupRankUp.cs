/*
 * Shows the popup that follows a change of honor grade or ranking-mode rank. HonorChange or
 * RankChange looks up table rows for the previous and current points held in
 * Global.Instance._GameData, fills the labels, and plays an animation through an AnimationSequence
 * component added to this object. When that animation ends, AnimationEnd decides what comes next
 * from the flags the entry point set: the honor level-up tutorial, a dungeon popup for
 * _effectAfterOccupyDungeonIdx, the store-review message boxes, or the queued scene effects. Every
 * path through AnimationEnd closes the popup. HonorChange also queues tutorial effects on the
 * current WorldScene and resets _effectAfterOccupyDungeonIdx to 0 whenever it queues one, which
 * makes AnimationEnd skip its dungeon-popup branch.
 */
using System;
using UnityEngine;

public class PopupRankUp : PopupBase {

    /// <summary>
    /// Both entry points set this. AnimationEnd either calls NextShowEffect on the scenes with it,
    /// or copies it into the game data before the honor tutorial so EndEffectTutorial can act on it
    /// later.
    /// </summary>
    private bool _isNextWorldSceneShowEffect = false;
    /// <summary>
    /// Only HonorChange sets this. It gates both the tutorial branch and the dungeon-popup branch
    /// of AnimationEnd, so a rank change never reaches them.
    /// </summary>
    private bool _isHonorChange = false;
    /// <summary>
    /// HonorChange sets this when the new honor index appears in STOREREVIEW_HONOR. AnimationEnd
    /// then opens the first review message box.
    /// </summary>
    private bool _isMarketReview = false;

	/// 시작 함수.
	public void HonorChange(bool isFirstHonorUp) {
        // Entry point for an honor change. isFirstHonorUp gates the mission and union progress
        // reports, most tutorial queueing and the reward display. The labels, the cap rows and the
        // animation are updated in every case.
        this._isNextWorldSceneShowEffect = true;
        this._isHonorChange = true;

        WorldScene curWorldScene = SceneDirector.GetCurScene() as WorldScene;

        // Equal points count as not leveled up. That picks Ani_LevelDown and skips the reward
        // block.
        bool isLevelUp = Global.Instance._GameData._prevHonorPoint < Global.Instance._GameData._honorPoint;

        DesignHonor prevHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._prevHonorPoint);
        DesignHonor curHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

        // 상승했을 경우에만 튜토리얼 진행
        if (isFirstHonorUp == true) {
            // The config value is parsed with int.Parse before any progress report is sent, so a
            // non-numeric value throws before anything in this block runs.
            int nShowPvPIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_PVP"));

            // Reports the new honor index to mission and union progress, only when this honor is
            // reached for the first time.
            WWWMissionProgress.SendProgress(DesignMission.Condition.Honor_LevelUp, curHonor._index, true);
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Honor_LevelUp, 0, curHonor._index, true);

            // Indexes 5 and 9 each queue one character tutorial if it is not yet complete. As with
            // every effect queued here, it is added only when the current scene is a WorldScene.
            if (curHonor._index == 5) {                
                if (Tutorial.IsTutorialComplete(DesignTutorial.Group.CharacterUpgrade) == false && curWorldScene != null) {
                    curWorldScene._effectList.Add(WorldScene.ShowEffect.CharacterUpgrade_Tutorial);
                    // Resetting the pending dungeon index to 0 makes AnimationEnd skip its
                    // dungeon-popup branch, so the queued effect is left to play.
                    Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
                }
            }
            else if (curHonor._index == 9) {
                if (Tutorial.IsTutorialComplete(DesignTutorial.Group.CharacterPromotionCheck) == false) {
                    // At index 9 the effect is queued only if both the promotion-check and
                    // CharacterPromotion2 tutorials are incomplete.
                    if (Tutorial.IsTutorialComplete(DesignTutorial.Group.CharacterPromotion2) == false && curWorldScene != null) {
                        curWorldScene._effectList.Add(WorldScene.ShowEffect.CharacterPromotion2_Tutorial);
                        Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
                    }
                }
            }

            // PVP 개방 튜토리얼
            if (nShowPvPIndex == curHonor._index)
            {
                // Queued only when the honor index exactly equals MENUOPEN_PVP, so a later honor
                // does not queue it.
                if (Tutorial.IsTutorialComplete(DesignTutorial.Group.PVP_Open) == false && curWorldScene != null)
                {
                    curWorldScene._effectList.Add(WorldScene.ShowEffect.PVP_Open);
                    Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
                }
            }
            //3단 이상 도달시
            short nSkipLevelIndex = Convert.ToInt16(TableManager.Instance.GetGameConfig("BATTLESKIP"));
            // The tier is flattened to (honorLevel - 1) * 10 + subHonorLevel, with an honorLevel
            // below 1 treated as 1. For example, honorLevel 3 and subHonorLevel 2 give 22, which
            // queues BattleSkip once BATTLESKIP is 22 or less. Unlike the index checks, this also
            // fires at every later honor until the tutorial completes.
            if (nSkipLevelIndex <= ((Math.Max(1, (int)curHonor._honorLevel) - 1) * 10 + curHonor._subHonorLevel))
            {
                if (Tutorial.IsTutorialComplete(DesignTutorial.Group.BattleSkip) == false && curWorldScene != null)
                {
                    curWorldScene._effectList.Add(WorldScene.ShowEffect.BattleSkip);
                    Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
                }
            }

            // 아틀라 개방 튜토리얼
            int nShowSupperesIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
            // The suppressor tutorial is queued only when the honor index exactly equals
            // MENUOPEN_SUPPRESSOR.
            if (nShowSupperesIndex == curHonor._index)
            {
                if (Tutorial.IsTutorialComplete(DesignTutorial.Group.SuppressorTutorial) == false && curWorldScene != null)
                {
                    curWorldScene._effectList.Add(WorldScene.ShowEffect.Suppressor_Tutorial);
                    Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
                }
            }
        }

        // label1 and label2 are the name and sub-name of the old and the new honor, joined by one
        // space.
        string label1 = string.Format("{0} {1}", TableManager.String(prevHonor._name), TableManager.String(prevHonor._subName));
        string label2 = string.Format("{0} {1}", TableManager.String(curHonor._name), TableManager.String(curHonor._subName));
        string label3 = string.Empty;

        // label3 stays empty unless the new honor grants industry points. This effect is queued
        // even when isFirstHonorUp is false, and it does not reset _effectAfterOccupyDungeonIdx.
        if (0 < curHonor._getIndustryPoint) {
            if (curWorldScene != null) {
                curWorldScene._effectList.Add(WorldScene.ShowEffect.Industry_Tutorial);
            }
            label3 = string.Format(TableManager.String(61076), curHonor._getIndustryPoint);
        }

        // ChangeLabel writes these into Label2, Label3 and Label4 under text_line_mid.
        ChangeLabel(label1, label2, label3);

        //지휘관 등급 이밎 변경
        UISprite honorGradeIcon = this.transform.FindChild("back").FindChild("IconPosition").GetComponent<UISprite>();

        curHonor.AddGradeIcon(honorGradeIcon);

        //승급 보상 ( 네드멀은 승급시 보상 없음 )
        int honorUpGold = 0;
        int honorUpTicket = 0;

        // Reward key 2 feeds honorUpGold and key 3 feeds honorUpTicket. A missing key leaves the
        // value at 0.
        if (curHonor._rewardItemList.ContainsKey(2))
            curHonor._rewardItemList.TryGetValue(2, out honorUpGold);
 
        if ( curHonor._rewardItemList.ContainsKey(3))
            curHonor._rewardItemList.TryGetValue(3, out honorUpTicket);
        
        // Rewards show only on a level-up that is also the first reach of this honor and that has
        // gold. A ticket amount without gold is never shown, because the ticket row sits inside
        // the gold block.
        if (isLevelUp && isFirstHonorUp && 0 < honorUpGold) {
            GameObject rewardObject = this.transform.FindChild("text_line_mid").FindChild("Reward").gameObject;
            rewardObject.SetActive(true);

            UILabel goldLabel = rewardObject.transform.FindChild("Label").GetComponent<UILabel>();
            goldLabel.text = string.Format(TableManager.String(62306), honorUpGold );

            if (honorUpTicket > 0) {
                rewardObject.transform.Find("TicketReward").gameObject.SetActive(true);
                // goldLabel is reused for the ticket label, and both use the same format string.
                goldLabel = rewardObject.transform.Find("TicketReward").Find("TicketLabel").GetComponent<UILabel>();
                goldLabel.text = string.Format(TableManager.String(62306), honorUpTicket);
            }

            //마켓 평가
            this._isMarketReview = false;
            string config = TableManager.GameConfig("STOREREVIEW_HONOR");
            string temp = Option.GetOption(Option.OptionType.MarketReview, string.Empty);
            // Review is offered only when STOREREVIEW_HONOR is non-empty, no MarketReview option
            // has been saved yet (OnMarketReview2 saves one), and the new honor index is in the
            // comma-separated list. For example, config "5,10" at index 10 sets the flag.
            if (false == string.IsNullOrEmpty(config) && string.IsNullOrEmpty(temp))
            {
                string[] confList = config.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < confList.Length; ++i)
                {
                    // Empty entries are dropped by RemoveEmptyEntries, but a non-numeric entry
                    // makes int.Parse throw.
                    int _index = int.Parse(confList[i]);
                    if (_index == curHonor._index)
                    {
                        this._isMarketReview = true;                        
                        break;
                    }
                }
            }
        }

        //맥스 서치
        if (prevHonor._maxExplore != curHonor._maxExplore) {
            // The MaxSearch row appears only when the explore cap differs. 62307 is used for a
            // rise and 62309 for a fall, each given the positive difference; a cap going from 10
            // to 12 shows 2.
            GameObject honorObject = this.transform.FindChild("text_line_mid").FindChild("MaxSearch").gameObject;
            honorObject.SetActive(true);

            UILabel honorLabel = honorObject.GetComponent<UILabel>();
            
            //이전보다 더 높다면.
            if (prevHonor._maxExplore < curHonor._maxExplore) {
                honorLabel.text = string.Format(TableManager.String(62307), (curHonor._maxExplore - prevHonor._maxExplore));
            } else {
                honorLabel.text = string.Format(TableManager.String(62309), (prevHonor._maxExplore - curHonor._maxExplore));
            }
        }

        //맥스 던전
        if (prevHonor._maxDungeon != curHonor._maxDungeon)
        {
            // Same pattern for the dungeon cap, using 62308 for a rise and 62310 for a fall.
            GameObject honorObject = this.transform.FindChild("text_line_mid").FindChild("MaxDungeon").gameObject;
            honorObject.SetActive(true);

            UILabel honorLabel = honorObject.GetComponent<UILabel>();

            //이전보다 더 높다면.
            if (prevHonor._maxDungeon < curHonor._maxDungeon)
            {
                honorLabel.text = string.Format(TableManager.String(62308), (curHonor._maxDungeon - prevHonor._maxDungeon));
            }
            else
            {
                honorLabel.text = string.Format(TableManager.String(62310), (prevHonor._maxDungeon - curHonor._maxDungeon));
            }
        }

        //맥스 부품상
        if (prevHonor._maxEssence != curHonor._maxEssence) {
            // Same pattern for the essence cap on the MaxSupplier row, using 62311 for a rise and
            // 62312 for a fall.
            GameObject honorObject = this.transform.FindChild("text_line_mid").FindChild("MaxSupplier").gameObject;
            honorObject.SetActive(true);

            UILabel honorLabel = honorObject.GetComponent<UILabel>();

            //이전보다 더 높다면.
            if (prevHonor._maxEssence < curHonor._maxEssence) {
                honorLabel.text = string.Format(TableManager.String(62311), (curHonor._maxEssence - prevHonor._maxEssence));
            } else {
                honorLabel.text = string.Format(TableManager.String(62312), (prevHonor._maxEssence - curHonor._maxEssence));
            }
        }

        //계급 변경 
        PlayAnimation(isLevelUp ? "Ani_LevelUp" : "Ani_LevelDown");
	}

    /// <summary>
    /// Rank counterpart of HonorChange. It sets only the scene-effect flag, so AnimationEnd skips
    /// both honor branches and goes straight to the review check and the scene effects. Equal
    /// points play Ani_RankDown.
    /// </summary>
    public void RankChange() {
        this._isNextWorldSceneShowEffect = true;

        bool IsLevelUp = Global.Instance._GameData._prevRankPoint < Global.Instance._GameData._curRankPoint ? true : false;

		DesignRankingMode prevRank = TableManager.Instance.getRankByPoint( Global.Instance._GameData._prevRankPoint);
		DesignRankingMode curRank = TableManager.Instance.getRankByPoint( Global.Instance._GameData._curRankPoint);

        ChangeLabel(TableManager.String(prevRank._rankName), TableManager.String(curRank._rankName), string.Empty);

        // The reward block is hidden here.
        this.transform.Find("text_line_mid").Find("Reward").gameObject.SetActive(false);

        PlayAnimation(IsLevelUp ? "Ani_RankUp" : "Ani_RankDown");
    }

    /// <summary>
    /// Fills the three labels under text_line_mid in order: Label2 with the old value, Label3 with
    /// the new one, and Label4 with the extra text.
    /// </summary>
    private void ChangeLabel(string label1, string label2, string label3) {
        UILabel honorChangeLabel = this.transform.FindChild("text_line_mid").FindChild("Label2").GetComponent<UILabel>();
        honorChangeLabel.text = label1;

        honorChangeLabel = this.transform.FindChild("text_line_mid").FindChild("Label3").GetComponent<UILabel>();
        honorChangeLabel.text = label2;

        honorChangeLabel = this.transform.FindChild("text_line_mid").FindChild("Label4").GetComponent<UILabel>();
        honorChangeLabel.text = label3;
    }

    private void PlayAnimation(string aniName) {
        // Each call adds a new AnimationSequence component. AnimationEnd is its completion
        // callback and decides everything that follows.
        AnimationSequence sequence = base.gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence(aniName, AnimationEnd);
    }

    /// <summary>
    /// Callback run after the honor level-up tutorial; it uses only global state. If a dungeon
    /// index is pending, it opens that dungeon's popup on the State tab: PopupDungeon for Normal
    /// and Special, PopupDungeonFortress for Fortress, and nothing for other types. It then resets
    /// the index and the deferred effect flag, so the scene effects do not play. With no dungeon
    /// pending, it plays the deferred world-scene effects once, clearing the flag first.
    /// </summary>
    private static void EndEffectTutorial(DesignTutorial.Group group) {
        if (0 < Global.Instance._GameData._effectAfterOccupyDungeonIdx) {
            Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(Global.Instance._GameData._effectAfterOccupyDungeonIdx);

            DesignDungeon dungeonTable = dungeon.GetDesignDungeon();

            if (dungeonTable._type == DesignDungeon.Type.Normal || dungeonTable._type == DesignDungeon.Type.Special) {
                PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
                popup.InitPopup(Global.Instance._GameData._effectAfterOccupyDungeonIdx, false, PopupDungeon.Tab.State);
            } else if (dungeonTable._type == DesignDungeon.Type.Fortress) {
                //요새 던전
                PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
                popup.InitPopup(Global.Instance._GameData._effectAfterOccupyDungeonIdx, false, PopupDungeonFortress.Tab.State);
            }

            Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
            Global.Instance._GameData._isNextWorldSceneShowEffect = false;
        } else {
            if (Global.Instance._GameData._isNextWorldSceneShowEffect == true) {
                Global.Instance._GameData._isNextWorldSceneShowEffect = false;
                WorldScene.NextShowEffect();
            }
        }
    }


    private void AnimationEnd(GameObject obj) {
        // First case, an incomplete HonorLevelUp tutorial: the effect flag is handed to the game
        // data and EndEffectTutorial runs after the tutorial. The review prompt is not shown on
        // this path.
        if (this._isHonorChange && Tutorial.IsTutorialComplete(DesignTutorial.Group.HonorLevelUp) == false) {
            Global.Instance._GameData._isNextWorldSceneShowEffect = this._isNextWorldSceneShowEffect;
            Tutorial.CheckTutorial(DesignTutorial.Group.HonorLevelUp, EndEffectTutorial);
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.None);
            return;
        } else if (this._isHonorChange == true && 0 < Global.Instance._GameData._effectAfterOccupyDungeonIdx) {
            Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(Global.Instance._GameData._effectAfterOccupyDungeonIdx);

            DesignDungeon dungeonTable = dungeon.GetDesignDungeon();

            if (dungeonTable._type == DesignDungeon.Type.Normal || dungeonTable._type == DesignDungeon.Type.Special) {
                PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
                popup.InitPopup(Global.Instance._GameData._effectAfterOccupyDungeonIdx, false, PopupDungeon.Tab.State);
            } else if (dungeonTable._type == DesignDungeon.Type.Fortress) {
                //요새 던전
                PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
                popup.InitPopup(Global.Instance._GameData._effectAfterOccupyDungeonIdx, false, PopupDungeonFortress.Tab.State);
            }

            Global.Instance._GameData._effectAfterOccupyDungeonIdx = 0;
            
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.None);
            return;
        } 

        if(this._isMarketReview) {
            // OnMarketReview1 handles the answer to this first review question.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53748, OnMarketReview1);
        }

        if (this._isNextWorldSceneShowEffect == true) {
            // NextShowEffect is called on the world, other-world and dimension-tower scenes alike.
            WorldScene.NextShowEffect();
            OtherWorldScene.NextShowEffect();
            DimensionTowerScene.NextShowEffect();
        }

        PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.None);
    }

    public void OnMarketReview1(GameObject popupObj, UIButton btn)
    {
        // A Yes on the first question opens the second one. Any button closes this box.
        if(btn.gameObject.name.Equals("Yes"))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53749, OnMarketReview2);
        }

        MsgBox.Instance.Close(popupObj);
    }

    public void OnMarketReview2(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            // 다시 안보기 체크
            Option.SetOption(Option.OptionType.MarketReview, System.DateTime.UtcNow.AddHours(9f).ToString("yyyy-MM-dd HH:mm"));

            string url = string.Empty;

            url = TableManager.GameConfig("STOREREVIEW_AOSURL");

            // The store link comes from STOREREVIEW_AOSURL and opens only if it is non-empty.
            // Message 53750 is shown either way.
            if (false == string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }

            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53750);
        }

        MsgBox.Instance.Close(popupObj);
    }

	// 메세지 처리.
	public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("Close")) {
        }
	}
}
