/*
 * Fills one guild boss entry from server data. InitData builds the monster card, the owner name,
 * help count, power, remaining time, HP bar and button states, then routes the entry's buttons to
 * Message. Update redraws only the remaining-time label, once every 60 seconds of added frame
 * time. The battle buttons send a boss history request, and the drop info button opens a popup for
 * the monster.
 */
using UnityEngine;
using System;

public class GuildMonster : MonoBehaviour
{
    GetGuildTabBossPramOutPutData _guildTabBossParam;

    /// <summary>
    /// delayTime adds up frame time. When it reaches delayCheckTime, the time label is redrawn and
    /// the counter starts again from zero, so the first redraw comes 60 seconds after the entry
    /// appears.
    /// </summary>
    float delayTime = 0;
    float delayCheckTime = 60;

    void Update()
    {
        if(delayCheckTime <= delayTime)
        {
            delayTime = 0;
            UILabel killTimeLabel = transform.FindChild("TimeLabel").GetComponent<UILabel>();
            // Remaining time is _killLimit minus the current UTC time shifted by nine hours.
            // Anything under one minute, including a passed limit, shows 0; for example, 0.4
            // minutes shows 0 and 90.5 minutes passes through as 90.5.
            TimeSpan timeSpan = _guildTabBossParam._killLimit - DateTime.UtcNow.AddHours(9);
            killTimeLabel.text = string.Format(TableManager.String(51303), 1 > timeSpan.TotalMinutes ? 0 : timeSpan.TotalMinutes);

        }
        else
        {
            delayTime = delayTime + Time.deltaTime;
        }
    }

    public void InitData(GetGuildTabBossPramOutPutData guildTabBossParam)
    {

        _guildTabBossParam = guildTabBossParam;


        DesignMonster monsterData = TableManager.Instance.GetMonster(_guildTabBossParam._monsterId);
        // If the table has no entry for the monster, the method stops here, and none of the
        // labels, buttons or button routing below are set.
        if (monsterData == null)
            return;

        GameObject monsterCardObj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

        Transform cardPositionTransform = transform.FindChild("PositionCard");
        // Any earlier card is removed first, so calling InitData again on a reused entry does not
        // stack cards.
        Util.RemoveChild(cardPositionTransform);

        GameObject cardObj = NGUITools.AddChild(cardPositionTransform.gameObject, monsterCardObj);

        MonsterCard cardScript = cardObj.GetComponent<MonsterCard>();
        cardScript.setCard(monsterData, BaseCard.CardType.Monster_Normal, false);

        UILabel userNameLabel = transform.FindChild("LocationLabel").FindChild("Label").GetComponent<UILabel>();
        userNameLabel.text = string.Format("{0}",_guildTabBossParam._userName);

        UILabel helpCountLabel = transform.FindChild("CountLabel").GetComponent<UILabel>();
        helpCountLabel.text = string.Format(TableManager.String(60207), _guildTabBossParam._helpCount);

        UILabel powerLabel = transform.FindChild("PowerLabel").GetComponent<UILabel>();

        // A new Monster with only _designId set is used to work out the shown power through
        // getAvgStatA.
        Monster monsterDefaultData = new Monster();
        monsterDefaultData._designId = _guildTabBossParam._monsterId;

        powerLabel.text = string.Format(TableManager.String(60208), monsterDefaultData.getAvgStatA());

        UILabel killTimeLabel = transform.FindChild("TimeLabel").GetComponent<UILabel>();
        TimeSpan timeSpan = _guildTabBossParam._killLimit - DateTime.UtcNow.AddHours(9);
        killTimeLabel.text = string.Format(TableManager.String(51303), 1 > timeSpan.TotalMinutes ? 0 : timeSpan.TotalMinutes);

        Transform hpContainer = transform.FindChild("Hp");
        UISlider slider = hpContainer.FindChild("Slider").GetComponent<UISlider>();
        // The bar fill is current HP divided by table HP times the HP_BALANCE config value; for
        // example, 5000 against 1000 times 10 gives 0.5.
        slider.value = (float)_guildTabBossParam._hp / (float)(monsterData._hp*(Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE"))));

        UILabel hpLabel = hpContainer.FindChild("Label").GetComponent<UILabel>();
        hpLabel.text = string.Format("{0:N0} / {1:N0}", _guildTabBossParam._hp, monsterData._hp * (Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE"))));

        if (0 >= _guildTabBossParam._hp)
            transform.FindChild("KillMark").gameObject.SetActive(true);
        else
            transform.FindChild("KillMark").gameObject.SetActive(false);

        // AfterBattleBtn appears only for a player who is not the owner and already has a positive
        // _myHelpCount. The owner always sees BattleBtn.
        if (Global.Instance._GameData._userId != _guildTabBossParam._userId && 0 < _guildTabBossParam._myHelpCount)
        {
            transform.FindChild("BattleBtn").gameObject.SetActive(false);
            transform.FindChild("AfterBattleBtn").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("BattleBtn").gameObject.SetActive(true);
            transform.FindChild("AfterBattleBtn").gameObject.SetActive(false);
        }

        if (Global.Instance._GameData._userId != _guildTabBossParam._userId)
            transform.FindChild("MyBoss").gameObject.SetActive(false);
        else
            transform.FindChild("MyBoss").gameObject.SetActive(true);


        // Routes this entry's buttons to Message, so the child button names must match the names
        // checked there.
        SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");
    }

    public void Message(UIButton btn)
    {
        // Both battle buttons send the same history request, and the pressed button travels with
        // it as _reqButton.
        if (btn.gameObject.name.Equals("BattleBtn") || btn.gameObject.name.Equals("AfterBattleBtn"))
        {
            WWWGetGuildBossHistory www = WebConnector.Instance.Add<WWWGetGuildBossHistory>();
            www._inputParam._bossIdx = _guildTabBossParam._idx;
            www._inputParam._bossId = _guildTabBossParam._monsterId;
            www._reqButton = btn;
            www.Req();
            

        }
        else if (btn.gameObject.name.Equals("DropInfoBtn"))
        {
            PopupGuildBossDropInfo item = PopupManager.Instance.Show<PopupGuildBossDropInfo>(PopupManager.PopupType.GuildBossDropInfo, Define.PopupAnimation.Open, true);
            item.InitPopup(_guildTabBossParam._monsterId);
        }

    }
}
