/*
 * Shows the result of a ten-character gacha and offers a repeat pull. InitPopup sets the repeat
 * button's price and currency icon. For each result, it fills the numbered card slot with an
 * effect prefab chosen by job grade, a spine model and name and class labels. It then plays the
 * init animation and schedules the main one 0.4 seconds later. Close returns to the shop scene on
 * the character gacha tab, and Onemore checks character space and currency before sending one more
 * gacha request.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupCharacter10GachaResult : PopupBase
{
    public void InitPopup(List<Character> resultList, int lastGachaId)
    {
        UILabel gachaCostText = transform.Find("Onemore").Find("Cost").GetComponent<UILabel>();

        UISprite gachaCostSprite = transform.Find("Onemore").Find("ButtonImg").Find("Icon").GetComponent<UISprite>();
        _designGacha = TableManager.Instance.GetDesignGacha(lastGachaId);
        // Sale types 2 and 3 get the gem icon; every other type gets the gold icon.
        if (_designGacha._saleType == 2 || _designGacha._saleType == 3)
        {
            gachaCostSprite.spriteName = "resourceicon-gem";
        }
        else
        {
            gachaCostSprite.spriteName = "resourceicon-gold";
        }

        // The label's own text is the format string, so the prefab text must contain {0}: with
        // text {0} and price 300, it becomes 300.
        gachaCostText.text = System.String.Format(gachaCostText.text, _designGacha._price);

        UISprite camera = transform.FindChild("BG").GetComponent<UISprite>();

        GameObject tempObj = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        var grades = TableManager.Instance.GetDesignCharacterJobGrade();
        // Effect prefabs are indexed by grade key, so the array has one extra slot and keys from 0
        // up to the grade count fit; five grades keyed 1 to 5 use indexes 1 to 5.
        GameObject[] effects = new GameObject[grades.Count + 1];
        foreach (var item in grades)
        {
            effects[item.Key] = ResManager.GetObject("Prefab/Object/", "Prefab_Fx_10gotcha_" + item.Key);
        }

        byte idx = 0;
        UISprite image = null;
        UILabel label = null;
        GameObject axi = null;
        GameObject cloneObj = null;
        ObjectSpine obs = null;
        Transform cardTransform = null;
        DesignCharacter designChar = null;
        DesignCharacterGrade designGrade = null;
        DesignCharacterJob designClass = null;
        float effectSize = 1.0f;

        foreach (Character item in resultList)
        {
            // The index is incremented before use, so slots are named card_axis01, card_axis02 and
            // so on, always two digits. Each result needs a matching slot.
            idx++;

            designChar = item.getDesignData();
            designGrade = TableManager.Instance.GetDesignCharacterGrade(item._grade);
            designClass = TableManager.Instance.GetDesignCharacterJob(designChar._job);

            // 결과 유닛 설정
            axi = transform.FindChild(System.String.Format("card_axis{0:00}", idx)).gameObject;

            cloneObj = NGUITools.AddChild(axi, effects[designClass._jobGrade]);
            obs = NGUITools.AddChild(cloneObj.transform.FindChild("center_axis").gameObject, tempObj).GetComponent<ObjectSpine>();
            obs.Init(designChar._spineFolder, designChar._spineData, ObjectSpine.Animation.idle, camera);
            obs.SetRenderQValue(8);// 낮은것이 상위
            // Job grades of 3 or more also get a shaking component.
            if (designClass._jobGrade >= 3)
                obs.gameObject.AddComponent<CompCharacterGachaShaking>();

            // 이펙트
            cardTransform = cloneObj.transform.FindChild("Info");
            label = cardTransform.FindChild("CharacterName").GetComponent<UILabel>();
            // The grade's label text is written before the name, and the text ends with NGUI's [-]
            // closing tag.
            label.text = System.String.Format("{1}{0}[-]", TableManager.String(designChar._name), designGrade._nameLabel);

            image = cardTransform.FindChild("ClassIcon").GetComponent<UISprite>();
            image.spriteName = designClass._image;

            label = cardTransform.FindChild("ClassName").GetComponent<UILabel>();
            label.text = TableManager.String(designClass._name);

            cardTransform = cloneObj.transform.FindChild("effect2");
            if (cardTransform != null)
            {
                effectSize = designChar._effectSize;
                // The effect is scaled by this popup's own scale times the character's effect
                // size: popup scale 1 and size 1.5 give 1.5 on each axis. The particles get the
                // same size.
                cardTransform.localScale = new Vector3(transform.localScale.x * effectSize
                    , transform.localScale.y * effectSize
                    , transform.localScale.z * effectSize);

                ParticleScaling particle = cardTransform.gameObject.AddComponent<ParticleScaling>();
                particle.SetScale(effectSize);
            }
        }

        Animation anim = this.gameObject.GetComponent<Animation>();
        // Starts the init animation now; PlayResult starts the main animation 0.4 seconds later
        // through Invoke.
        anim.Play("Ani_Character10Gotcha_Init");

        // 연출 시작
        base.Invoke("PlayResult", 0.4f);
    }

    void PlayResult()
    {
        Animation anim = this.gameObject.GetComponent<Animation>();
        anim.Play("Ani_Character10Gotcha");
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCharacterGacha;
            SceneDirector.ChangeScene("Shop");
        }
        else if (btn.gameObject.name.Equals("Onemore"))
        {
            // _isOneMore is set just before the request, so later taps return here without sending
            // another request.
            if (_isOneMore)
            {
                return;
            }

            if (Global.Instance._GameData.isCharacterFull(0))
            {
                //캐릭터가 가득차서 획득할 수 없습니다.
                InstanceMsg.Instance.AddMsg(TableManager.String(52740), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            if (!gachaCheck(_designGacha))
                return;

            _isOneMore = true;

            WWWGachaCharacter www = WebConnector.Instance.Add<WWWGachaCharacter>();
            www._inputParam._gachaId = _designGacha._index;
            www._inputParam._isFree = false;
            www._reqButton = btn;
            www.Req();
        }
    }


    bool _isOneMore = false;

    DesignCharacterGacha _designGacha;

    bool gachaCheck(DesignCharacterGacha data)
    {
        string error = string.Empty;
        int price = data._price;
        long myGold = 0;

        // Sale type 1 is paid in gold; every other type uses paid cash plus event cash.
        if (data._saleType == 1)
        {
            myGold = Global.Instance._GameData._gold;
        }
        else
        {
            myGold = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
        }

        if (myGold < price)
        {
            if (data._saleType == 1)
                error = TableManager.String(53503);
            else
                error = TableManager.String(60010);
        }

        if (error.Length > 0)
        {
            // A gold shortfall shows a one-button box; a cash shortfall shows a two-button box
            // whose callback can open the cash shop.
            if (data._saleType == 1)
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, error, null, Define.PopupAnimation.Open);
            else
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, error, callbackCashShop);
        }

        // Returns true only when no error was set.
        return error.Length < 1;
    }

    void callbackCashShop(UnityEngine.GameObject obj, UIButton btn)
    {
        // Only Yes moves to the shop's cash tab; the box is closed either way.
        if (btn.gameObject.name.Equals("Yes"))
        {
            Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
            SceneDirector.ChangeScene("Shop");
        }
        MsgBox.Instance.Close(obj);
    }
}
