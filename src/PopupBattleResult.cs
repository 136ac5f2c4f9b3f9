/*
 * Shows the end-of-battle popup for a finished battle: InitPopup reads the BattleScene's battle
 * data and global game data to fill in team emblems and names, unit cards, reward rows, the honor
 * experience gauge and the win, draw or lose animation. When that animation ends, a one-second
 * delay either ends the result straight away when an auto-play popup is open, or reveals the Close
 * button. EndBattleResult reports achievements, merges auto dimension tower rewards, schedules the
 * scene change on the BattleScene and closes the popup. The ad button path toggles the isAds flag,
 * which blocks every button until one of the ad callbacks clears it.
 */
using UnityEngine;

public class PopupBattleResult : PopupBase
{
    private BattleScene _battleScene;
    /// <summary>
    /// Outcome code from the caller: 0 is a draw, 1 a win and 2 a loss, matching the auto PVP
    /// counters and the DrawFx, WinFx and LoseFx children chosen below.
    /// </summary>
    private byte _result;
    private SkillCardToolTip _skillToolTip;
    private GameObject _ads;
    private UILabel _adsIntimacy;
    /// <summary>
    /// Set while an ad request is pending; Message ignores every button press while it is true, and
    /// OnAds (on a zero result), OnAdsIntimacy and OnAdsFail clear it.
    /// </summary>
    private bool isAds = false;

    public PopupBattleResult()
    {
    }

    public void InitPopup(BattleScene battleScene, byte result)
    {
        // Time scale is forced back to normal because the Invoke delays used later run on scaled
        // time and would never fire at a time scale of zero.
        Time.timeScale = 1.0f;

        // One tooltip component is shared by all the skill cards built in UpdateAdditionSkill, so
        // it has to exist before that call.
        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
        _battleScene = battleScene;
        _result = result;

        // Close stays hidden until the result animation has finished plus one second; see
        // callbackAniComplete and ShowClose.
        transform.FindChild("Close").gameObject.SetActive(false);

        // Auto PVP tallies are bumped once per popup; a result code outside 0 to 2 still counts
        // toward the total but toward none of the outcome counters.
        if (Global.Instance._GameData._isAutoPVP)
        {
            Global.Instance._GameData._autoPVPCount++;

            if (_result == 0)
                Global.Instance._GameData._autoPVPDrawCount++;
            else if (_result == 1)
                Global.Instance._GameData._autoPVPWinCount++;
            else if (_result == 2)
                Global.Instance._GameData._autoPVPLoseCount++;
        }

        // 팀 태그 및 명칭 설정
        UISprite sprite = null;
        UILabel nameLabel = null;

        // Dimension cube battles skip emblems and cards entirely; the else branch hides both team
        // panels and moves the Exp block up in their place.
        if (battleScene._battleData._battleType != Battle.BattleType.Battle_DimensionCube)
        {
            // The player's grade icon comes from the honor point stored in the battle data, not
            // from the current global honor point used by the gauge further down.
            DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(battleScene._battleData._curHonorPoint);
            sprite = transform.FindChild("MyTeam").FindChild("Emblem").GetComponent<UISprite>();
            honor.AddGradeIcon(sprite);

            nameLabel = transform.FindChild("MyTeam").FindChild("Name").GetComponent<UILabel>();
            nameLabel.text = battleScene._battleData._player1Name;

            sprite = transform.FindChild("EnemyTeam").FindChild("Emblem").GetComponent<UISprite>();
            // In PVE the enemy gets a monster icon through the player's own honor entry; otherwise
            // the enemy's grade icon is set only if a honor entry exists for its points.
            if (Global.Instance._GameData._isBattlePVE)
                honor.AddMonsterIcon(sprite);
            else
            {
                DesignHonor enemyHonor = TableManager.Instance.GetDesignHonorByPoint(battleScene._battleData._player2Obj._curHonorPoint);
                if (enemyHonor != null)
                    enemyHonor.AddGradeIcon(sprite);
            }

            nameLabel = transform.FindChild("EnemyTeam").FindChild("Name").GetComponent<UILabel>();
            nameLabel.text = battleScene._battleData._player2Name;

            // 팀 카드 설정
            GameObject prefabCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
            GameObject prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

            GameObject go = null;
            CharacterCard characterCard = null;
            MonsterCard monsterCard = null;

            UIGrid grid = transform.FindChild("MyTeam").FindChild("CharacterCard").GetComponent<UIGrid>();

            // The player's initial units are added in reverse list order, while both enemy loops
            // below walk forward.
            for (int count = battleScene._battleData._initPlayer1ObjectList.Count - 1; count >= 0; --count)
            {
                BattleObject battleObj = battleScene._battleData._initPlayer1ObjectList[count];
                if (battleObj._data is Character)
                {
                    go = NGUITools.AddChild(grid.gameObject, prefabCharacterCard);
                    characterCard = go.GetComponent<CharacterCard>();
                    characterCard.setCard(battleObj._data, BaseCard.CardType.Character_BattleScene, false);
                }
                else if (battleObj._data is Monster)
                {
                    go = NGUITools.AddChild(grid.gameObject, prefabMonsterCard);
                    monsterCard = go.GetComponent<MonsterCard>();
                    monsterCard.setCard(battleObj._data, BaseCard.CardType.Monster_BattleScene, false);
                }
            }
            grid.Reposition();

            grid = transform.FindChild("EnemyTeam").FindChild("CharacterCard").GetComponent<UIGrid>();
            // Other-fortress battles list the enemy's live battle objects so monster cards can
            // show remaining HP; every other type lists the enemy's initial objects.
            if (battleScene._battleData._battleType == Battle.BattleType.Battle_Other_Fortress)
            {
                for (int count = 0; count < battleScene._battleData._player2Obj._battleObjectList.Count; ++count)
                {
                    BattleObject battleObj = battleScene._battleData._player2Obj._battleObjectList[count];
                    if (battleObj._data is Character)
                    {
                        go = NGUITools.AddChild(grid.gameObject, prefabCharacterCard);
                        characterCard = go.GetComponent<CharacterCard>();
                        characterCard.setCard(battleObj._data, BaseCard.CardType.Character_BattleScene, false);
                    }
                    else if (battleObj._data is Monster)
                    {
                        go = NGUITools.AddChild(grid.gameObject, prefabMonsterCard);
                        monsterCard = go.GetComponent<MonsterCard>();
                        //몬스터카드의 idx는 0이다
                        if (battleObj._data._idx == 0)
                        {
                            // The monster data object itself is changed here, so the condition
                            // flag and HP stay on it after the popup closes.
                            Monster temp = battleObj._data as Monster;
                            temp._isCondition = true;
                            // Current HP is clamped at zero so an overkilled monster shows 0
                            // rather than a negative value.
                            temp._hp = System.Math.Max(0, battleObj._curHp);
                            monsterCard.setCard(temp, BaseCard.CardType.Monster_Battle_HpMonster, false);
                        }
                        else
                        {
                            monsterCard.setCard(battleObj._data as Monster, BaseCard.CardType.Monster_BattleScene, false);
                        }
                    }
                }
            }
            else
            {
                for (int count = 0; count < battleScene._battleData._initPlayer2ObjectList.Count; ++count)
                {
                    BattleObject battleObj = battleScene._battleData._initPlayer2ObjectList[count];
                    if (battleObj._data is Character)
                    {
                        go = NGUITools.AddChild(grid.gameObject, prefabCharacterCard);
                        characterCard = go.GetComponent<CharacterCard>();
                        characterCard.setCard(battleObj._data, BaseCard.CardType.Character_BattleScene, false);
                    }
                    else if (battleObj._data is Monster)
                    {
                        go = NGUITools.AddChild(grid.gameObject, prefabMonsterCard);
                        monsterCard = go.GetComponent<MonsterCard>();
                        //몬스터카드의 idx는 0이다
                        if (battleObj._data._idx == 0)
                        {
                            // Outside fortress battles an index-zero monster also gets the
                            // condition flag, but keeps the ordinary battle scene card type and
                            // its stored HP.
                            Monster temp = battleObj._data as Monster;
                            temp._isCondition = true;
                            monsterCard.setCard(temp, BaseCard.CardType.Monster_BattleScene, false);
                        }
                        else
                        {
                            monsterCard.setCard(battleObj._data as Monster, BaseCard.CardType.Monster_BattleScene, false);
                        }
                    }
                }
            }
            grid.Reposition();
        }
        else
        {
            // Hides both team panels; UpdateAdditionSkill still looks up their DungeonBuff
            // children afterwards.
            transform.FindChild("MyTeam").gameObject.SetActive(false);
            transform.FindChild("EnemyTeam").gameObject.SetActive(false);
            transform.FindChild("Exp").localPosition = new Vector3(0, -69, 0);
        }

        // 보상 설정
        Transform reward = transform.FindChild("Reward");
        // Reward rows are filled into numbered slots in order, so shown rewards pack together:
        // with zero intimacy and a nonzero rank change, the rank row takes slot 1 and an
        // expedition ticket takes slot 2.
        byte rewardId = 1;

        _ads = transform.FindChild("Ads").gameObject;
        // The ad button is shown only when the intimacy reward is negative.
        if (0 > _battleScene._battleData._battleReward._getIntimacy)
            _ads.SetActive(true);
        else
            _ads.SetActive(false);

        // Any nonzero intimacy, positive or negative, gets a row; its score label is kept in
        // _adsIntimacy so OnAdsIntimacy can restyle it later.
        if (_battleScene._battleData._battleReward._getIntimacy != 0)
        {
            GameObject txtObj = reward.transform.Find("RewardTxt" + rewardId).gameObject;
            GameObject scoreObj = reward.transform.Find("RewardScore" + rewardId).gameObject;
            UILabel txt = txtObj.GetComponent<UILabel>();
            _adsIntimacy = scoreObj.GetComponent<UILabel>();

            // If the world id has no table entry, the world name is left empty and the row still
            // shows.
            DesignWorld designWorld = TableManager.Instance.GetWorld(_battleScene._battleData._battleReward._intimacyWorldId);
            string worldName = string.Empty;
            if (designWorld != null)
                worldName = TableManager.String(designWorld._name);
            txt.text = string.Format(TableManager.String(53202), worldName);
            _adsIntimacy.text = string.Format(TableManager.String(53204), _battleScene._battleData._battleReward._getIntimacy);

            ++rewardId;

            txtObj.SetActive(true);
            scoreObj.SetActive(true);
        }

        // Both signs use the same title string; only the score format string differs between a
        // gain and a loss, each given the current rank point and the change.
        if (_battleScene._battleData._battleReward._getRankPoint != 0)
        {
            GameObject txtObj = reward.transform.Find("RewardTxt" + rewardId).gameObject;
            GameObject scoreObj = reward.transform.Find("RewardScore" + rewardId).gameObject;
            UILabel txt = txtObj.GetComponent<UILabel>();
            UILabel score = scoreObj.GetComponent<UILabel>();

            if(_battleScene._battleData._battleReward._getRankPoint > 0)
            {
                txt.text = TableManager.String(58023);

                score.text = string.Format(TableManager.String(58561), Global.Instance._GameData._curPvpInfo._rankPoint, _battleScene._battleData._battleReward._getRankPoint);
            }
            else
            {
                txt.text = TableManager.String(58023);

                score.text = string.Format(TableManager.String(58562), Global.Instance._GameData._curPvpInfo._rankPoint, _battleScene._battleData._battleReward._getRankPoint);
            }
            

            ++rewardId;

            txtObj.SetActive(true);
            scoreObj.SetActive(true);
        }

        // Unlike the two rows above, the ticket row appears only for a positive count.
        if(_battleScene._battleData._battleReward._getExpeditionTicket > 0)
        {
            GameObject txtObj = reward.transform.Find("RewardTxt" + rewardId).gameObject;
            GameObject scoreObj = reward.transform.Find("RewardScore" + rewardId).gameObject;
            UILabel txt = txtObj.GetComponent<UILabel>();
            UILabel score = scoreObj.GetComponent<UILabel>();

            txt.text = TableManager.String(62254);// "원정 티켓";
            score.text = string.Format("{0}", _battleScene._battleData._battleReward._getExpeditionTicket);

            ++rewardId;

            txtObj.SetActive(true);
            scoreObj.SetActive(true);
        }

        Transform exp = transform.FindChild("Exp");
        // These battle types show no honor experience at all, so the whole Exp block is hidden for
        // them.
        if (_battleScene._battleData._battleType == Battle.BattleType.Battle_BossMonster_Klaudteron ||
            _battleScene._battleData._battleType == Battle.BattleType.Battle_BossMonster_Ashwood ||
            _battleScene._battleData._battleType == Battle.BattleType.Battle_Occupy_Essence ||
            _battleScene._battleData._battleType == Battle.BattleType.Battle_PVP_FriendShip ||
            _battleScene._battleData._battleType == Battle.BattleType.Battle_PVP_TEST ||
            _battleScene._battleData._battleType == Battle.BattleType.Battle_Other_TEST)
        {
            exp.gameObject.SetActive(false);
        }
        else
        {
            exp.gameObject.SetActive(true);

            UILabel txtBox = exp.Find("ExpTxt").GetComponent<UILabel>();
            UILabel score = exp.Find("ExpScore").GetComponent<UILabel>();
            UISlider slider = exp.Find("ExpGuage").Find("Guage").GetComponent<UISlider>();
            UILabel guageLabel = exp.Find("ExpGuage").Find("Label").GetComponent<UILabel>();

            // A zero honor change counts as a gain and uses the gain title and format.
            if (_battleScene._battleData._battleReward._getHonorPoint >= 0)
            {
                txtBox.text = TableManager.String(53201);// "획득 경험치";
                score.text = string.Format(TableManager.String(53203), _battleScene._battleData._battleReward._getHonorPoint);
            }
            else
            {
                txtBox.text = TableManager.String(53205);// "패배감소 경험치";
                score.text = string.Format(TableManager.String(53206), _battleScene._battleData._battleReward._getHonorPoint);
            }

            // At the maximum honor grade the gauge and its label are hidden instead of animated.
            if (!TableManager.Instance.IsMaxHonor(Global.Instance._GameData._honorPoint))
            {
                int exp1, exp2;
                // The label shows progress at the current honor point, while the slider starts at
                // the previous point's ratio so SetExpGaugeEffect can animate from there up to the
                // new value.
                DesignHonor currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
                currentHonor.GetExpValue(Global.Instance._GameData._honorPoint, out exp1, out exp2);
                guageLabel.text = string.Format("{0} / {1}", exp1, exp2);

                DesignHonor prevHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._prevHonorPoint);
                prevHonor.GetExpValue(Global.Instance._GameData._prevHonorPoint, out exp1, out exp2);
                slider.value = (float)exp1 / (float)exp2;

                SetExpGaugeEffect(slider, Global.Instance._GameData._prevHonorPoint, _battleScene._battleData._battleReward._getHonorPoint);
            }
            else
            {
                guageLabel.gameObject.SetActive(false);
                slider.gameObject.SetActive(false);
            }
        }

        GameObject resultGo = null;
        // Any other result code leaves resultGo null.
        if (_result == 0)       resultGo = transform.FindChild("DrawFx").FindChild("Prefab_Battle_Draw").gameObject;
        else if (_result == 1)  resultGo = transform.FindChild("WinFx").FindChild("Prefab_Battle_Win").gameObject;
        else if (_result == 2)  resultGo = transform.FindChild("LoseFx").FindChild("Prefab_Battle_Lose").gameObject;

        // Draw and loss both play the battle lose sound effect; a win plays none here.
        if(_result == 0)
        {
            SoundManager.Instance.PlaySE(Sound.SE_BGOff___Battle_Lose);
        }
        else if(_result == 2)
        {
            SoundManager.Instance.PlaySE(Sound.SE_BGOff___Battle_Lose);
        }

        // The chosen effect's parent holder is activated so its Spine animation can run.
        resultGo.transform.parent.gameObject.SetActive(true);
        SpineAnimationSequence spineAni = resultGo.AddComponent<SpineAnimationSequence>();
        // The "win" sequence name is used for all three outcomes; its completion callback starts
        // the delay before Close appears.
        spineAni.Play("win", callbackAniComplete);

        // A loss sets the loss tutorial flag in global game data.
        if (_result == 2)
            Global.Instance._GameData._isBattleLoseTutorial = true;

        UpdateAdditionSkill();
        // The shared tooltip's panel depth is raised only after the skill cards have been built
        // with it.
        _skillToolTip._panelDepth += 20000;
    }

    /// <summary>
    /// Queues gauge segments from prevPoint forward by getPoint, one segment for each honor grade
    /// crossed, and then starts the IncreaseGauge animation with the level-up effect. If getPoint
    /// is zero or negative, no segment is queued and the animation starts with no data.
    /// </summary>
    private void SetExpGaugeEffect(UISlider slider, int prevPoint, int getPoint)
    {
        if (TableManager.Instance.IsMaxHonor(prevPoint))
        {
            slider.value = 1.0f;
            return;
        }

        IncreaseGauge gauge = slider.gameObject.GetComponent<IncreaseGauge>();
        if (gauge == null)
            gauge = slider.gameObject.AddComponent<IncreaseGauge>();

        // Clears any segments left from an earlier call, since the component is reused when one is
        // already on the slider.
        gauge.Clear();

        int exp = getPoint;
        int curPoint = prevPoint;

        DesignHonor curHonor = null;
        // Example: prevPoint 90 and getPoint 30 with a grade threshold of 100. The first pass
        // queues the ratio at 90 up to 1.0 and advances curPoint to 100 with 20 left. The next
        // pass, with a higher threshold, queues the ratio at 100 up to the ratio at 120.
        while (exp > 0)
        {
            curHonor = TableManager.Instance.GetDesignHonorByPoint(curPoint);

            // The grade's _point is compared as its upper threshold; reaching it exactly still
            // counts as filling the bar.
            if (curPoint + exp >= curHonor._point)
            {
                IncreaseGaugeData gaugeData = new IncreaseGaugeData();
                gaugeData._start = curHonor.GetExpValue(curPoint);
                gaugeData._end = 1.0f;
                gauge.AddData(gaugeData);

                // remain is what spills past the threshold, and lackingExp is what was needed to
                // reach it; only lackingExp is spent on this grade.
                int remain = curPoint + exp - curHonor._point;
                int lackingExp = exp - remain;
                exp -= lackingExp;
                curPoint += lackingExp;

                // When the points end exactly on a threshold, an empty segment from 0 to 0 is
                // queued so the bar ends reset for the new grade.
                if(exp <= 0)
                {
                    gaugeData = new IncreaseGaugeData();
                    gaugeData._start = 0.0f;
                    gaugeData._end = 0.0f;
                    gauge.AddData(gaugeData);
                }
            }
            else
            {
                // The points stay inside this grade, so the segment runs between the two ratios
                // and the loop ends.
                IncreaseGaugeData gaugeData = new IncreaseGaugeData();
                gaugeData._start = curHonor.GetExpValue(curPoint);
                gaugeData._end = curHonor.GetExpValue(curPoint + exp);
                gauge.AddData(gaugeData);

                exp = 0;
            }
        }

        GameObject effectObj = transform.FindChild("Exp").FindChild("ExpGuage").FindChild("Effect").gameObject;
        GameObject effectPrefab = ResManager.GetObject("FxData/", "Prefab_Fx_Levelup");

        // The level-up effect prefab and its anchor object are handed to the gauge, which plays
        // them during the queued segments.
        gauge.StartIncrease(effectObj, effectPrefab);
    }

    // callBack
    private void callbackAniComplete(GameObject obj)
    {
        // Invoke takes the method by name on scaled time, so renaming ShowClose silently breaks
        // the delay.
        Invoke("ShowClose", 1.0f);
    }
    /// <summary>
    /// While an auto PVP or auto dimension tower popup is open, the result ends without waiting for
    /// input; Close is then activated in either case.
    /// </summary>
    private void ShowClose()
    {
        PopupPvpAuto popup = PopupManager.Instance.GetPopupScript<PopupPvpAuto>(PopupManager.PopupType.PvpAuto);
        if(popup != null)
        {
            EndBattleResult();
        }

        PopupDimensionTowerAuto dimPopup = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
        if (dimPopup != null)
        {
            EndBattleResult();
        }

        transform.FindChild("Close").gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends the result screen. It clears the shared battle log, reports achievements from the
    /// battle type and win flag, sums auto dimension tower rewards, asks the BattleScene to change
    /// scene after 0.2 seconds and closes this popup. It is reached from the Close button and from
    /// ShowClose.
    /// </summary>
    public void EndBattleResult()
    {
        bool isDimensionTower = false;
        bool isDimensionCube = false;
        // The battle log is static on BattleScene, so it is cleared here before the next battle.
        if(BattleScene._battleLog != null)
        {
            BattleScene._battleLog.clear();
        }

        if(_battleScene._battleData != null)
        {
            if(_battleScene._battleData._battleType == Battle.BattleType.Battle_Open_Region)
            {
                if(_battleScene._battleData._win == 1)
                {
                    // Open region and PVP report only on a win (win flag 1), while occupy essence
                    // reports on any outcome.
                    GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.openWorld, 1);
                }
            }
            else if (_battleScene._battleData._battleType == Battle.BattleType.Battle_PVP)
            {
                if (_battleScene._battleData._win == 1)
                {
                    GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.battlePvp, 1);
                }
            }
            else if (_battleScene._battleData._battleType == Battle.BattleType.Battle_Occupy_Essence)
            {
                GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.battleEssence, 1);
            }
            else if (_battleScene._battleData._battleType == Battle.BattleType.Battle_DimensionTower)
            {
                isDimensionTower = true;
            }
            else if (_battleScene._battleData._battleType == Battle.BattleType.Battle_DimensionCube)
            {
                isDimensionCube = true;
            }

            // Every win, whatever the battle type, also counts toward the general battle win
            // achievement.
            if (_battleScene._battleData._win == 1)
            {
                GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.battleWin, 1);
            }
        }

        SoundManager.Instance.StopAllSE();

        // Auto Dimension.
        if (isDimensionTower && Global.Instance._GameData._isAutoDimensionPlay)
        {
            // Rewards are merged by design id: the first reward of an id stores the result of
            // Copy() in the sum list, and each later reward with that id adds its _count to that
            // stored item.
            foreach (var reward in Global.Instance._GameData._dimensionRewardList)
            {
                Item item = null;
                if (!Global.Instance._GameData._sumDimensionRewardList.TryGetValue(reward._designId, out item))
                {
                    item = reward.Copy();
                    Global.Instance._GameData._sumDimensionRewardList.Add(item._designId, item);
                }
                else
                {
                    item._count += reward._count;
                }
            }
        }

        // Scene methods are named as strings and run on the BattleScene after 0.2 seconds, which
        // gives this popup time to close first; anything that is neither tower nor cube returns to
        // the world scene.
        if (isDimensionTower)
            _battleScene.Invoke("goDimensionTowerScene", 0.2f);
        else if (isDimensionCube)
            _battleScene.Invoke("goDimensionCubeScene", 0.2f);
        else
            _battleScene.Invoke("goWorldScene", 0.2f);

        PopupManager.Instance.Close(this.gameObject);
    }

    // Message
    public override void Message(UIButton btn)
    {
        // Blocks every button, Close included, while an ad is in progress.
        if (isAds)
            return;

        if (btn.gameObject.name.Equals("Close"))
        {
            EndBattleResult();
        }
        else if (btn.gameObject.name.Equals("Ads"))
        {
            isAds = true;
            // The ad system reports back through OnAds with a status code.
            AdsIntegration.Instance.Show(AdsIntegration.eType.world_intimacy, OnAds);
        }
        else if (btn.gameObject.name.Equals("DamageMeter"))
        {
            PopupBattleResultDamageMeter popup = PopupManager.Instance.Show<PopupBattleResultDamageMeter>(PopupManager.PopupType.BattleResult_DamageMeter, Define.PopupAnimation.None);
            popup.InitPopup(_battleScene);
        }
        else if (btn.gameObject.name.Equals("DamageMeter2"))
        {

        }
    }

    /// <summary>
    /// Confirm callback of the forced-reward message box: it sends the same type 7 ad reward
    /// request as a completed ad and then closes the message box.
    /// </summary>
    public void OnAdsNotShow(GameObject popupObj, UIButton btn)
    {
        WWWPlayAds ads = WebConnector.Instance.Add<WWWPlayAds>();
        ads._inputParam._type = 7;
        ads.Req();
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Handles the ad status: 0 means failure and reopens the buttons, 2 asks the player to confirm
    /// a forced reward through OnAdsNotShow, and any other value sends the reward request directly.
    /// In the last two cases isAds stays set for OnAdsIntimacy or OnAdsFail to clear.
    /// </summary>
    public void OnAds(int isShow)
    {
        if (isShow == 0)
        {
            isAds = false;
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);// "보상 획득에 실패했습니다.");
            return;
        }

        if (isShow == 2)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);// "보상을 획득하지 못했습니다.\n확인을 누르면 보상을 강제로 획득합니다."
            return;
        }

        // 광고 수급 완료
        WWWPlayAds ads2 = WebConnector.Instance.Add<WWWPlayAds>();
        // Type 7 is the same request value used in OnAdsNotShow.
        ads2._inputParam._type = 7;
        ads2.Req();
    }

    /// <summary>
    /// Applies the ad reward to the view: the intimacy score is wrapped in NGUI's [s] strikethrough
    /// tag, the ad button is hidden and buttons unlock again.
    /// </summary>
    public void OnAdsIntimacy()
    {
        // _adsIntimacy is set only when an intimacy row was filled in InitPopup, so it can be null
        // here.
        if(null != _adsIntimacy)
        {
            _adsIntimacy.text = string.Format("[s]{0}[-]", _adsIntimacy.text);
        }
        
        _ads.SetActive(false);

        isAds = false;
    }

    /// <summary>
    /// Unlocks the buttons without changing the reward view.
    /// </summary>
    public void OnAdsFail()
    {
        isAds = false;
    }

    // Additional Skill.
    private void UpdateAdditionSkill()
    {
        // Rebuilds the extra skill card grids for both sides from the BattleScene's addition skill
        // id lists, skipping ids that have no level-1 skill entry.
        GameObject prefabSkillCard = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

        Transform myDungeonBuff = transform.FindChild("MyTeam").FindChild("DungeonBuff");
        Transform enemyDungeonBuff = transform.FindChild("EnemyTeam").FindChild("DungeonBuff");
        UIGrid myGrid = myDungeonBuff.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
        UIGrid enemyGrid = enemyDungeonBuff.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();

        // The grids are emptied first, so calling this again does not stack duplicate cards.
        Util.RemoveChild(myGrid.transform, true);
        Util.RemoveChild(enemyGrid.transform, true);

        foreach (int designId in _battleScene._player1AdditionSkillList)
        {
            DesignSkill skill = TableManager.Instance.GetLevel1Skill(designId);
            // Unknown design ids are skipped, so a list made only of unknown ids ends with an
            // empty grid and a hidden buff panel.
            if (skill == null)
                continue;

            GameObject go = NGUITools.AddChild(myGrid.gameObject, prefabSkillCard);
            SkillCard skillCard = go.GetComponent<SkillCard>();
            skillCard.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }

        // An empty grid hides its whole DungeonBuff panel; the grid is repositioned only when it
        // holds cards.
        if(myGrid.transform.childCount < 1)
            myDungeonBuff.gameObject.SetActive(false);
        else
            myGrid.Reposition();

        foreach (int designId in _battleScene._player2AdditionSkillList)
        {
            DesignSkill skill = TableManager.Instance.GetLevel1Skill(designId);
            if (skill == null)
                continue;

            GameObject go = NGUITools.AddChild(enemyGrid.gameObject, prefabSkillCard);
            SkillCard skillCard = go.GetComponent<SkillCard>();
            skillCard.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }
            
        if (enemyGrid.transform.childCount < 1)
            enemyDungeonBuff.gameObject.SetActive(false);
        else
            enemyGrid.Reposition();
    }
}
