/*
 * Drives one floor of the tower view. InitFloor binds a DesignDimension row, fills labels,
 * background and reward card, empties the monster slots, and sets the clear, lock, friend and
 * selection state. Monster spines are built the first time FloorTrigger reports entry, and their
 * container is shown only while the floor is inside the trigger. Progress comes from the game
 * data's last-floor and open-floor values, and the friend count from the current
 * DimensionTowerScene. OpenEffect plays an unlock animation whose end calls
 * DimensionTowerScene.NextShowEffect and refreshes the state.
 */
using UnityEngine;
using System.Collections.Generic;

public class DimensionFloor : MonoBehaviour
{
    public DesignDimension _designDimension;

    GameObject _selectObj;
    GameObject _noSelectObj;
    GameObject _friendObj;
    UILabel _friendCount;

    bool _isMonsterSpineInit;
    GameObject _monsterPosition;

    public void InitFloor(DesignDimension designDimension)
    {
        _designDimension = designDimension;
        Transform tf = null;
        UILabel lb = null;
        UISprite sp = null;

        // The stage number goes into both the selected and unselected variants, so Select only
        // toggles visibility.
        _selectObj = transform.Find("Sellect").gameObject;
        lb = _selectObj.transform.Find("FloorLabel").GetComponent<UILabel>();
        lb.text = _designDimension._stage.ToString();

        _noSelectObj = transform.Find("NoSellect").gameObject;
        lb = _noSelectObj.transform.Find("FloorLabel").GetComponent<UILabel>();
        lb.text = _designDimension._stage.ToString();

        _friendObj = transform.Find("Friends").gameObject;
        _friendCount = _friendObj.transform.Find("Count").GetComponent<UILabel>();
        // The friend counter is hidden in event towers; UpdateFriend still writes its label.
        if (Global.Instance._GameData._curDimensionType == DesignDimension.Type.Event)
        {
            _friendObj.SetActive(false);
        }

        sp = transform.Find("Background").GetComponent<UISprite>();
        sp.atlas = ResManager.GetAtlas(_designDimension._floorFolder, _designDimension._floorAtlas);
        sp.spriteName = _designDimension._floorImage;

        _monsterPosition = transform.Find("MonsterPosition").gameObject;
        // Expects MonsterPosition to have at least five children. Each is emptied so a
        // re-initialised floor keeps no old spines, and the flag is reset so they are rebuilt.
        for (int i = 0; i < 5; i++)
        {
            Util.RemoveChild(_monsterPosition.transform.GetChild(i), true);
        }
        _isMonsterSpineInit = false;

        tf = transform.Find("ItemPosition");
        Util.RemoveChild(tf, true);

        int rewardType = _designDimension._firstRewardType;
        long rewardValue = _designDimension._firstRewardValue;

        // The first-clear reward is shown until the last cleared floor reaches this stage, then
        // the repeat reward. With last floor 4, stage 5 shows the first reward and stage 4 shows
        // the repeat reward.
        if (Global.Instance._GameData._dimensionLastFloor >= _designDimension._stage)
        {
            rewardType = _designDimension._rewardType;
            rewardValue = _designDimension._rewardValue;
        }

        // A reward type of 0 or less shows no card; the type is used as the item design id.
        if (0 < rewardType)
        {
            GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            GameObject clone = NGUITools.AddChild(tf.gameObject, prefab);
            ItemCard itemCard = clone.GetComponent<ItemCard>();
            Item item = new Item();
            item._designId = rewardType;
            item._count = rewardValue;
            item._isCondition = true;
            itemCard.setCard(item, BaseCard.CardType.Item_Normal);
        }

        SceneDirector.BuildButtonMessage(gameObject, this, "Message");

        // Select(false) comes last, so every floor starts unselected.
        UpdateState();
        UpdateFriend();
        Select(false);
    }

    /// <summary>
    /// Clear shows for stages up to the last cleared floor. When _openDimensionFloor is positive,
    /// every stage above that floor is locked. Otherwise the next stage is also open; for example,
    /// last floor 4 locks stage 6 but not 5.
    /// </summary>
    public void UpdateState()
    {
        GameObject go = transform.Find("Clear").gameObject;
        go.SetActive((Global.Instance._GameData._dimensionLastFloor >= _designDimension._stage) ? true : false);

        go = transform.Find("Lock").gameObject;
        if (0 < Global.Instance._GameData._openDimensionFloor)
        {
            go.SetActive((Global.Instance._GameData._dimensionLastFloor < _designDimension._stage) ? true : false);
        }
        else
        {
            go.SetActive((Global.Instance._GameData._dimensionLastFloor + 1 < _designDimension._stage) ? true : false);
        }
    }

    public void Select(bool select)
    {
        _selectObj.SetActive(select);
        _noSelectObj.SetActive(!select);
        if (select == true)
        {
            // Selecting scrolls the parent scroll view to this floor.
            UIScrollView scrollView = gameObject.GetComponentInParent<UIScrollView>();
            Util.MoveScrollView(scrollView, transform, true, true);
        }
    }

    public void UpdateFriend()
    {
        int count = 0;
        DimensionTowerScene scene;
        // Outside a DimensionTowerScene, the count stays 0.
        if ((scene = SceneDirector.GetCurScene() as DimensionTowerScene) != null)
        {
            List<GetDimensionGuildListPramOutPutData> friends = scene.GetFloorFriends(_designDimension._stage);
            count = friends.Count;
        }
        _friendCount.text = count.ToString();
    }

    public void MonsterSpineInit()
    {
        // Spines are created only once; InitFloor clears this flag.
        if (_isMonsterSpineInit == true)
            return;

        _isMonsterSpineInit = true;
        GameObject prefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");

        DesignMonster monster = null;
        ObjectSpine monsterSpine = null;
        // Monster i goes into child i of MonsterPosition; a missing monster row leaves that slot
        // empty.
        for (int i = 0; i < _designDimension._monsterList.Count; i++)
        {
            monster = TableManager.Instance.GetMonster(_designDimension._monsterList[i]);
            if (monster == null)
                continue;

            monsterSpine = NGUITools.AddChild(_monsterPosition.transform.GetChild(i).gameObject, prefab).GetComponent<ObjectSpine>();
            monsterSpine.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.idle, DimensionTowerScene._spineTarget);
            monsterSpine.SetRenderQValue(-10);
            // Plays a victory motion at random intervals on each spine.
            monsterSpine.gameObject.AddComponent<PopupDungeonMonsterSpine>();
        }
    }

    public void FloorTrigger(bool isEnter)
    {
        if (isEnter == true)
        {
            MonsterSpineInit();
        }

        // Exiting hides the spines but keeps them, so re-entering only shows them again.
        _monsterPosition.SetActive(isEnter);
    }

    public void OpenEffect()
    {
        GameObject prefab = ResManager.GetObject("FxData/", "Prefab_FX_LockOpen");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        go.name = "OpenEffect";

        AnimationSequence seq = go.AddComponent<AnimationSequence>();
        // EndOpenEffect is called with the effect object when the sequence ends.
        seq.PlaySequence("Ani_FX_RankingOpen", EndOpenEffect);
    }

    /// <summary>
    /// Refreshes the lock state before destroying the effect object.
    /// </summary>
    void EndOpenEffect(GameObject obj)
    {
        DimensionTowerScene.NextShowEffect();
        UpdateState();
        GameObject.Destroy(obj);
    }

    #region ButtonMessage
    private void Message(UIButton btn)
    {
        // Selects this floor only when the clicked object carries a DimensionFloor and the current
        // scene is a DimensionTowerScene.
        DimensionFloor floorComp = btn.gameObject.GetComponent<DimensionFloor>();
        if (floorComp != null)
        {
            DimensionTowerScene scene;
            if ((scene = SceneDirector.GetCurScene() as DimensionTowerScene) != null)
            {
                scene.SelectFloor(this);
            }
        }
        else if (btn.gameObject.name.Equals("Close"))
        {
        }
    }
    #endregion
}
