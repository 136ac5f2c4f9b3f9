/*
 * Fills a popup describing one special facility in a given town slot, then handles its Close and
 * Demolish buttons. InitPopup reads the placed facility from the inventory and its design row from
 * TableManager. It builds the icon card, description, reward panel and a grid of required
 * visitors, taking visitor demand from the static PopupTownStatInfo._town. Message turns the
 * Demolish button into a two-button confirmation whose answer comes back to OnDemolish. OnDemolish
 * looks the facility up again by the stored slot and id and sends a destroy request.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PopupFacilityInfoSpecial : PopupBase
{
    /// <summary>
    /// True when the inventory holds a placed facility (positive _idx); it decides whether the
    /// reward progress subtracts the elapsed period.
    /// </summary>
    private bool _existFacility = false;
    private Town _facility = null;
    private int _facilityId = 0;
    /// <summary>
    /// Slot and id are kept from InitPopup so OnDemolish can look the facility up again when the
    /// confirmation answer arrives later.
    /// </summary>
    private short _slot = 0;

    public PopupFacilityInfoSpecial()
    {
    }

    public void InitPopup(int facilityId, short slot)
    {
        _facilityId = facilityId;
        _slot = slot;
        _facility = Global.Instance.GetInventory().GetTownFacility(_slot, facilityId);
        // An _idx of zero or less counts as not built, so the popup still shows the design data,
        // with a fresh reward counter.
        if (_facility._idx > 0)
        {
            _existFacility =  true;
        }
        else
        {
            _existFacility =  false;
        }

        //design
        DesignFacility design = TableManager.Instance.GetFacility(_facilityId);

        //철거
        if (design._canDemolish)
        {
            // The Demolish button is shown only for designs that allow demolition; Message reacts
            // to it by its object name.
            transform.FindChild("Demolish").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("Demolish").gameObject.SetActive(false);
        }

        Transform icon = transform.FindChild("Iconposition");
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityCard");
        // A facility card prefab is added under Iconposition and named icon; its Icon sprite and
        // Name label are then filled from the design row.
        GameObject iconobj = NGUITools.AddChild(icon.gameObject, prefab);
        iconobj.name = "icon";
        
        UISprite prizeitemsprite = iconobj.transform.FindChild("Icon").GetComponent<UISprite>();
        prizeitemsprite.atlas = ResManager.GetAtlas(design._folder, design._atlas);
        prizeitemsprite.spriteName = design._image;
        
        UILabel prizeitemname = iconobj.transform.FindChild("Name").GetComponent<UILabel>();
        prizeitemname.text = TableManager.String(design._name);


        UILabel label = transform.FindChild("DescLabel").GetComponent<UILabel>();
        label.text = TableManager.String(design._description);

        /*
         * 효과
         */
        Transform rewardEffect = transform.Find("RewardEffectFacility");
        Transform rewardItem = transform.Find("RewardItemFacility");


        // A reward turn of zero shows the skill-effect panel and a positive one shows the item
        // panel, so for those values exactly one of the two is visible.
        rewardEffect.gameObject.SetActive(design._rewardTurn == 0 ? true : false);
        rewardItem.gameObject.SetActive(design._rewardTurn > 0 ? true : false);
        
        if (design._rewardTurn == 0)
        {
            label = rewardEffect.Find("Label").GetComponent<UILabel>();
            DesignSkill lv1Skill = TableManager.Instance.GetLevel1Skill(design._skillId);
            if (lv1Skill != null)
            {
                label.text = lv1Skill.getFunctionDescription();
            }
        }
        else
        {
            label = rewardItem.Find("TurnLabel").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(51105), design._rewardTurn);

            label = rewardItem.Find("ProgressLabel").GetComponent<UILabel>();
            if(_existFacility)
            {
                // Progress is shown as turns remaining out of the cycle: for a _rewardTurn of 10
                // and a _period of 3 the arguments are 7 and 10, while an unbuilt facility shows
                // 10 and 10.
                label.text = string.Format(TableManager.String(52655), design._rewardTurn - _facility._period, design._rewardTurn);
            }
            else
            {
                label.text = string.Format(TableManager.String(52655), design._rewardTurn, design._rewardTurn);
            }

            Transform itemCardPosition = rewardItem.Find("ItemCardPosition");

            Util.RemoveChild(itemCardPosition, true);


            // The reward is a display-only Item built from the design's reward type and amount,
            // then rendered through an ItemCard in Item_Normal style.
            Item item = new Item();
            item._designId = design._rewardItemType;
            item._count = design._rewardItemValue;
            item._isCondition = true;

            prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            ItemCard itemCard = NGUITools.AddChild(itemCardPosition.gameObject, prefab).GetComponent<ItemCard>();
            itemCard.setCard(item, BaseCard.CardType.Item_Normal);
        }


        /*
        * 여행자 시설 On/off 표시
        */
        Transform facilityvisitor = transform.Find("FacilityVisitor");
        label = facilityvisitor.Find("OnOffLabel").GetComponent<UILabel>();
        // Reads the static PopupTownStatInfo._town, so that must already hold the town state when
        // InitPopup runs; the activity check picks one of two strings.
        label.text =  PopupTownStatInfo._town.IsActiveFacilitySpecial(design) ? TableManager.String(52656) : TableManager.String(52657);
        

        /*
        * 여행자 시설 방문자 출력
        */
        GameObject prefabvisitor = ResManager.GetObject("Prefab/Object/", "Prefab_FacilitySpecialVisitor");
        UIGrid grid = facilityvisitor.Find("Grid").GetComponent<UIGrid>();
        Util.RemoveChild(grid.transform, true);

        int demend = 0;
        PopupTownStatInfo.Adventurer adventurer = null;
        DesignAdventurer data = null;
        
        // Each _needAdventurer entry maps an adventurer id to a required count, and the town's
        // current demand for that id is shown against it, falling back to 0 when the town has no
        // entry; a requirement of 3 with demand 1 shows 1 / 3.
        foreach (KeyValuePair<int, int> data2 in design._needAdventurer)
        {
            demend = 0;

            data = TableManager.Instance.GetAdventurer(data2.Key);
            if (PopupTownStatInfo._town._adventurer.TryGetValue(data2.Key, out adventurer))
            {
                demend = adventurer._demand;
            }

            GameObject obj = NGUITools.AddChild(grid.gameObject, prefabvisitor);
            // Each visitor row is named by its adventurer id.
            obj.name = data2.Key.ToString();

            label = obj.transform.Find("Count").Find("Label").GetComponent<UILabel>();
            label.text = string.Format("{0} / {1}", demend, data2.Value);

            label = obj.transform.Find("Name").Find("Label").GetComponent<UILabel>();
            label.text = TableManager.String(data._name);

            prizeitemsprite = obj.transform.Find("Icon").GetComponent<UISprite>();
            prizeitemsprite.atlas = ResManager.GetAtlas(data._folder, data._atlas);
            UISpriteAnimation spriteAni = prizeitemsprite.gameObject.GetComponent<UISpriteAnimation>();
            // The icon plays a sprite animation whose frames use the adventurer's image name as
            // prefix; ResetToBeginning restarts it from the first frame.
            spriteAni.namePrefix = data._image;
            spriteAni.ResetToBeginning();
        }
        // Lays the grid out once, after all rows have been added.
        grid.Reposition();
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Demolish"))
        {
            // The player's answer in the two-button message box is delivered to OnDemolish.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53555, OnDemolish);
        }
    }

    public void OnDemolish(GameObject popupObj, UIButton btn)
    {
        // Only the Yes button sends a request; any other button just closes the message box.
        if (btn.gameObject.name.Equals("Yes"))
        {
            // The facility is fetched again instead of reusing _facility, so the request carries
            // the inventory's current idx, slot, id and level.
            Town town = Global.Instance.GetInventory().GetTownFacility(_slot, _facilityId);
            if (town == null || town._idx == 0)
            {
                return;
            }

            WWWDestoryFacility www = WebConnector.Instance.Add<WWWDestoryFacility>();
            www._inputParam._data._idx = town._idx;
            www._inputParam._data._slot = town._slot;
            www._inputParam._data._facilityId = town._facilityId;
            www._inputParam._data._level = town._level;
            www.Req();
        }

        MsgBox.Instance.Close(popupObj);
    }
}
