/*
 * Lays out the remodel tech tree for one dungeon type. Each PositionN slot gets its dungeon icon
 * from the tree's position list. Lines toward reachable dungeons in the next row are lit, and the
 * slot is renamed to its dungeon id. The current dungeon is highlighted and focused 0.2 seconds
 * later. Selecting or focusing moves the highlight and reports the id through the callback.
 * ResetDungeon finds slots by their new names, so it needs SetDungeonType to have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DungeonRemodel : MonoBehaviour
{
    public delegate void RemodelSelect(int dungeonID);

    public int _dungeonType;

    RemodelSelect _callback;
    public int _curDungeonId;

    bool _isInformation;

    public Transform _prevSelectedDungeon;

    void Awake()
	{
		SceneDirector.BuildButtonMessage(gameObject, this, "SelectDungeon");
	}

    public void SetDungeonType(int curDungeonID, int dungeonType, RemodelSelect callback, bool isInformation)
	{
        this._curDungeonId = curDungeonID;
		_dungeonType = dungeonType;
		_callback = callback;
        _isInformation = isInformation;

		DesignDungeonTechTree designTechTree = TableManager.Instance.GetDungeonTechTree(_dungeonType);
		designTechTree.Normalize();

		UIButton uiBTN = null;
		UISprite uiSprite = null;
		Transform slot = null;
		DesignDungeon dungeon = null;
		int prevChangeType = 0;

		foreach (KeyValuePair<int, int> pair in designTechTree._positionList)
		{
			// Slots are found by their PositionN name before being renamed below; a zero value
			// hides the slot.
			slot = transform.FindChild("Position" + pair.Key);
			uiBTN = slot.GetComponent<UIButton>();
			uiSprite = slot.GetComponent<UISprite>();
					
			if (pair.Value == 0)
			{
				slot.gameObject.SetActive(false);
				continue;
			}

            dungeon = TableManager.Instance.GetDungeon(pair.Value);
            dungeon.SetDungeonIcon(uiSprite);

			if (pair.Key <= 12)
			{
				prevChangeType = pair.Key;
				prevChangeType -= 1;
				prevChangeType /= 3;
				prevChangeType += 1;
				prevChangeType *= 3;

				foreach (int i in dungeon._canRemodelingDungeonIdList)
				{
                    // A line is lit only when that next-row position is filled and this dungeon
                    // can be remodeled into it. For key 12, the lookups reach position 15.
                    if (0 < designTechTree._positionList[prevChangeType + 1] && i == designTechTree._positionList[prevChangeType + 1])
						slot.FindChild("Line" + (prevChangeType + 1)).gameObject.SetActive(true);

                    if (0 < designTechTree._positionList[prevChangeType + 2] && i == designTechTree._positionList[prevChangeType + 2])
						slot.FindChild("Line" + (prevChangeType + 2)).gameObject.SetActive(true);

                    if (0 < designTechTree._positionList[prevChangeType + 3] && i == designTechTree._positionList[prevChangeType + 3])
						slot.FindChild("Line" + (prevChangeType + 3)).gameObject.SetActive(true);
				}
			}

			// The new name lets SelectDungeon parse the button's name as the dungeon id and lets
			// FocusDungeon find the slot.
			slot.gameObject.name = pair.Value.ToString();

			if (dungeon._index == this._curDungeonId )
			{
                // Information mode hides the NowType marker, but the selection highlight still
                // shows.
                if (!_isInformation)
                    slot.FindChild("NowType").gameObject.SetActive(true);

				_prevSelectedDungeon = uiBTN.transform;
                _prevSelectedDungeon.FindChild("Img").gameObject.SetActive(true);
			}
		}

		// Calls FirstFocus 0.2 seconds later, which focuses the current dungeon.
		base.Invoke("FirstFocus", 0.2f);
	}

	void FirstFocus()
	{
		FocusDungeon(this._curDungeonId);
	}

	public void SelectDungeon(UIButton btn)
	{
		// A null button gives id 0, which clears the highlight. The callback still receives 0.
		int dungeonID = (null == btn) ? 0 : int.Parse(btn.gameObject.name);
		FocusDungeon(dungeonID);

		if (null != _prevSelectedDungeon)
		{
            _prevSelectedDungeon.FindChild("Img").gameObject.SetActive(false);
		}

		if (null != btn)
		{
            _prevSelectedDungeon = btn.transform;
            _prevSelectedDungeon.FindChild("Img").gameObject.SetActive(true);
		}
		else
			_prevSelectedDungeon = null;
	}

	public void FocusDungeon(int dungeonID)
	{
		// Scrolling happens only if a slot with that id exists; the callback runs either way.
		Transform trans = transform.FindChild(dungeonID.ToString());
		if (trans != null)
		{
			UIScrollView scollView = gameObject.GetComponentInParent<UIScrollView>();
            Util.MoveScrollView(scollView, trans, false);
		}

		if (_callback != null)
		{
			_callback.Invoke(dungeonID);
		}
	}

	public void ResetDungeon()
	{
		DesignDungeonTechTree designTechTree = TableManager.Instance.GetDungeonTechTree(_dungeonType);

		designTechTree.Normalize();
		Transform slot = null;
		DesignDungeon dungeon = null;

		foreach (KeyValuePair<int, int> pair in designTechTree._positionList)
		{
			// Looks up the renamed slot; zero entries are skipped after the lookup.
			slot = transform.FindChild(pair.Value.ToString());
			
			if (pair.Value == 0)
			{
				continue;
			}
			
			dungeon = TableManager.Instance.GetDungeon(pair.Value);

            // Puts NowType on the slot matching _curDungeonId; callers can change that public
            // field before calling.
            if (!_isInformation && dungeon._index == _curDungeonId)
            {
                slot.FindChild("NowType").gameObject.SetActive(true);
            }
            else
            {
                slot.FindChild("NowType").gameObject.SetActive(false);
            }
		}
	}
}
