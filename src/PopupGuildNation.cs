/*
 * Shows a selectable list of nations built from the nation table and passes the chosen id to the
 * guild create and guild detail popups. InitPopup stores the starting id, caches the scroll view,
 * grid and item prefab, and then calls UpdateList. Each row is named after its nation index and
 * keyed by that index in _itemList. Message parses a clicked row's name back into the index to
 * move the "On" highlight, and the OK button pushes the current _nationId to the other two popups.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupGuildNation : PopupBase
{
    GameObject _list;
    UIScrollView _listScrollView;
    UIGrid _listGrid;
    GameObject _listItem;

    Dictionary<int, GameObject> _itemList = new Dictionary<int, GameObject>();

    /// <summary>
    /// Index of the highlighted nation. It stays 1 until InitPopup or a row click replaces it.
    /// </summary>
    int _nationId = 1;

	public void InitPopup(int nationId)
	{
        _nationId = nationId;

        _listScrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        _list = _listScrollView.transform.FindChild("Grid").gameObject;
        _listGrid = _list.GetComponent<UIGrid>();
        _listItem = ResManager.GetObject("Prefab/Object/", "Prefab_GuildNationItem");

        UpdateList();
	}

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") == true ||
            btn.gameObject.name.Equals("Close") == true)
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("OK") == true)
        {
            // Each target popup is updated only when GetPopup returns it, so OK still closes this
            // popup when neither one is present.
            GameObject createPopupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildCreate);
            if (null != createPopupObj)
            {
                PopupGuildCreate popupGuildCreate = createPopupObj.GetComponent<PopupGuildCreate>();
                popupGuildCreate.SetNationId(_nationId);
            }

            GameObject infoPopupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);
            if (null != infoPopupObj)
            {
                PopupGuildDetail popupGuildDetail = infoPopupObj.GetComponent<PopupGuildDetail>();
                popupGuildDetail.SetNationId(_nationId);
            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.transform.parent.name.Equals("Grid") == true)
        {
            // UpdateList names each row with its nation index, so the name parses back to that
            // index.
            int nationId = int.Parse(btn.name);

            GameObject obj = null;
            // Clears the previous selection's highlight first. TryGetValue skips this step when
            // the old id has no row.
            if (_itemList.TryGetValue(_nationId, out obj) == true)
            {
                obj = obj.transform.FindChild("On").gameObject;
                obj.SetActive(false);
            }

            _nationId = nationId;

            if (_itemList.TryGetValue(_nationId, out obj) == true)
            {
                obj = obj.transform.FindChild("On").gameObject;
                obj.SetActive(true);
            }
        }
    }

    public void UpdateList()
    {
        // Rows from an earlier call are removed so that repeated calls do not stack duplicates.
        foreach(KeyValuePair<int, GameObject> pair in _itemList)
        {
            UnityEngine.Object.Destroy(pair.Value);
        }
        _itemList.Clear();

        GameObject itemData = _listItem;

        foreach (KeyValuePair<int, DesignNation> pair in TableManager.Instance.getNationList())
        {
            DesignNation data = pair.Value;

            GameObject obj = NGUITools.AddChild(_list, itemData);
            // Dictionary.Add throws on a repeated key, so the nation table's indices must be
            // unique.
            _itemList.Add(data._index, obj);

            obj.name = string.Format("{0}", data._index);

            UILabel name = obj.transform.FindChild("Label").GetComponent<UILabel>();
            name.text = TableManager.String(data._name);

            UISprite flag = obj.transform.FindChild("NationFlag").GetComponent<UISprite>();
            flag.atlas = ResManager.GetAtlas(data._folder, data._atlas);
            flag.spriteName = data._image;

            // Index 1 shows its name label and hides the flag; every other nation shows only its
            // flag.
            if (data._index == 1)
            {
                name.gameObject.SetActive(true);
                flag.gameObject.SetActive(false);					
            }
            else
            {
                name.gameObject.SetActive(false);
                flag.gameObject.SetActive(true);
            }

            GameObject onObj = obj.transform.FindChild("On").gameObject;
            // Only the row that matches _nationId starts highlighted. For example, InitPopup(3)
            // lights row 3.
            onObj.SetActive((_nationId == data._index) ? true : false);

            SceneDirector.BuildButtonMessage(obj, this, "Message");
        }

        _listGrid.Reposition();
        _listScrollView.ResetPosition();
    }
}
