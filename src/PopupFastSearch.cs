/*
 * Shows the scout characters that are free for a quick world search as a scrolling row of cards.
 * It also keeps the search-count label and the world view up to date. InitPopup filters the
 * inventory down to characters that are neither deployed nor exploring and whose job type is 2.
 * SetupList then lays out up to 14 cards at once, and a coroutine adds the rest one per frame.
 * AddCard(long), ReturnCard and RemoveList keep _viewList and _cardList aligned by index. After
 * each change they re-lay positions through UpdateCardPosition and refresh the count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupFastSearch : PopupBase
{
	public PopupFastSearch()
	{
	}

	public void InitPopup()
	{
		this._prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		this._scrollView = base.transform.FindChild("Info").FindChild("ScrollView").GetComponent<UIScrollView>();
		this._grid = this._scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		this._characterToolTip = base.gameObject.AddComponent<CharacterCardToolTip>();
		List<BaseObject> list = new List<BaseObject>();
		list.AddRange(Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.Search));
		// The list is walked from the end so that removing an entry doesn't skip the next one.
		for (int i = list.Count - 1; i >= 0; i--)
		{
			BaseObject item = list[i];
			if (Global.Instance._GameData._inventory.isCharacterDeploy(item._idx, 0L, 0L, 0L, 0L, true))
			{
				list.Remove(item);
			}
			else if (Global.Instance._GameData._inventory.isCharacterExplore(item._idx))
			{
				list.Remove(item);
			}
		}
		// A copy is iterated, so the original list can be changed during the loop.
		foreach (BaseObject baseObject in new List<BaseObject>(list))
		{
			DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(baseObject._designId);
			DesignCharacterJob designCharacterJob = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);
			if (designCharacterJob._type != 2)
			{
				list.Remove(baseObject);
			}
		}
		this._viewList = list;
		if (this._viewList.Count == 0)
		{
			// The empty-list notice is only ever switched on here. It is not switched back off
			// when cards are added later.
			base.transform.FindChild("Info").FindChild("NoCharacter").gameObject.SetActive(true);
		}
		this._fastSearch = base.transform.FindChild("FastSearchObj").GetComponent<CompFastSearch>();
		this._searchCountLabel = base.transform.FindChild("Info").FindChild("SearchCountLabel").GetComponent<UILabel>();
		this.SetupList();
		this.UpdateWorldArea();
		// This popup expects to run inside WorldScene; the cast result is used without a null
		// check.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		worldScene.ShowGlobalMenu(false);
		Tutorial.SendTutorial(DesignTutorial.Group.FastSearch);
		DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		// The tutorial hint appears only at honor level 1 with a sub level of 5 or less.
		if (designHonor._honorLevel == 1 && designHonor._subHonorLevel <= 5)
		{
			base.transform.FindChild("Tutorial").gameObject.SetActive(true);
		}
		this.UpdateSearchCount();
	}

	public void UpdateSearchCount()
	{
		// The label is bound in InitPopup, so a call before that does nothing.
		if (null == this._searchCountLabel)
		{
			return;
		}
		int searchWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
		int maxSearchWorldCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
		// String 51015 is used once the count reaches the maximum, and 51013 below it. Both
		// receive the current and maximum counts.
		if (searchWorldCount >= maxSearchWorldCount)
		{
			this._searchCountLabel.text = string.Format(TableManager.String(51015), searchWorldCount, maxSearchWorldCount);
		}
		else
		{
			this._searchCountLabel.text = string.Format(TableManager.String(51013), searchWorldCount, maxSearchWorldCount);
		}
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			worldScene.UpdateTopInfo();
		}
	}

	private void SetupList()
	{
		int cardNumber = 1;
		GameObject newItem = null;
		foreach (BaseObject baseObject in this._viewList)
		{
			// The first nine cards go into the grid's existing Slot1 to Slot9 children, and later
			// cards go under the grid itself. This is why card removal and positioning check for a
			// "Slot" parent.
			if (cardNumber <= 9)
			{
				newItem = NGUITools.AddChild(this._grid.transform.FindChild("Slot" + cardNumber).gameObject, this._prefabCard);
			}
			else
			{
				newItem = NGUITools.AddChild(this._grid.gameObject, this._prefabCard);
			}
			newItem.name = "Card_" + baseObject._idx;
			CharacterCard characterCard = newItem.GetComponent<CharacterCard>();
			characterCard.setCard(baseObject as Character, BaseCard.CardType.Character_FastSearch_SelectItem, false, this._characterToolTip);
			this._cardList.Add(characterCard);
			cardNumber++;
			// cardNumber starts at 1 and is raised after each card, so with _firstSettingCard at 15 the
			// loop stops after 14 cards.
			if (cardNumber >= this._firstSettingCard)
			{
				break;
			}
		}
		this._grid.Reposition();
		this._scrollView.ResetPosition();
		// Scrolling stays off until the card animation ends; EndCardAnimation turns it back on.
		this._scrollView.enabled = false;
		// The tooltip's depth is raised by the scroll panel's depth so tooltips draw above the
		// cards.
		this._characterToolTip._panelDepth += this._scrollView.panel.depth;
		AnimationSequence animationSequence = this._scrollView.gameObject.AddComponent<AnimationSequence>();
		animationSequence.PlaySequence("Popup_FastSearch_Card", new AnimationSequence.AnimationSequenceDelegate(this.EndCardAnimation));
		// With 15 or more characters, SetupList has stopped at 14, and the coroutine adds the rest
		// after 0.1 seconds.
		if (this._viewList.Count >= this._firstSettingCard)
		{
			base.Invoke("StartAddCard", 0.1f);
		}
	}

	private void EndCardAnimation(GameObject obj)
	{
		this._scrollView.enabled = true;
	}

	private void StartAddCard()
	{
		base.StartCoroutine(this.AddCard());
	}

	private IEnumerator AddCard()
	{
		// The count starts at 14, the first index SetupList did not place. Example: with 20
		// characters, indexes 14 to 19 are added, one per frame.
		int cnt = this._firstSettingCard - 1;
		// The count is read on each pass, so cards added or removed meanwhile change where the
		// loop ends.
		while (cnt < this._viewList.Count)
		{
			GameObject newItem = NGUITools.AddChild(this._grid.gameObject, this._prefabCard);
			newItem.name = "Card_" + this._viewList[cnt]._idx;
			CharacterCard characterCard = newItem.GetComponent<CharacterCard>();
			characterCard.setCard(this._viewList[cnt] as Character, BaseCard.CardType.Character_FastSearch_SelectItem, false, this._characterToolTip);
			this._cardList.Add(characterCard);
			// Cards added here are placed by hand at index times cell width. Example: index 14
			// with a cell width of 100 goes to x = 1400.
			newItem.transform.localPosition = new Vector3((float)cnt * this._grid.cellWidth, 0f, 0f);
			yield return new WaitForEndOfFrame();
			cnt++;
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// The filtered list is rebuilt to find where this character falls in search order. If it is
	/// not found, insertIndex ends at the list count and the card is appended.
	/// </summary>
	public void AddCard(long characterIdx)
	{
		List<BaseObject> list = new List<BaseObject>();
		list.AddRange(Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.Search));
		for (int i = list.Count - 1; i >= 0; i--)
		{
			BaseObject item = list[i];
			if (Global.Instance._GameData._inventory.isCharacterDeploy(item._idx, 0L, 0L, 0L, 0L, true))
			{
				list.Remove(item);
			}
			else if (Global.Instance._GameData._inventory.isCharacterExplore(item._idx))
			{
				list.Remove(item);
			}
		}
		foreach (BaseObject baseObject in new List<BaseObject>(list))
		{
			DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(baseObject._designId);
			DesignCharacterJob designCharacterJob = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);
			if (designCharacterJob._type != 2)
			{
				list.Remove(baseObject);
			}
		}
		int insertIndex = 0;
		foreach (BaseObject baseObject in list)
		{
			if (baseObject._idx == characterIdx)
			{
				break;
			}
			insertIndex++;
		}
		Character characterData = Global.Instance.GetInventory().GetCharacterData(characterIdx);
		// The data and the card are inserted at the same index, which keeps the two lists aligned
		// for UpdateCardPosition and RemoveList.
		this._viewList.Insert(insertIndex, characterData);
		GameObject newItem = NGUITools.AddChild(this._grid.gameObject, this._prefabCard);
		newItem.name = "Card_" + characterIdx;
		CharacterCard characterCard = newItem.GetComponent<CharacterCard>();
		characterCard.setCard(characterData, BaseCard.CardType.Character_FastSearch_SelectItem, false, this._characterToolTip);
		this._cardList.Insert(insertIndex, characterCard);
		this.UpdateCardPosition();
		this._scrollView.DisableSpring();
		this.UpdateSearchCount();
	}

	public void UpdateCardPosition()
	{
		for (int i = 0; i < this._cardList.Count; i++)
		{
			// The parent is either a "SlotN" child or the grid, and both names are at least four
			// characters long.
			string parentPrefix = this._cardList[i].transform.parent.name.Substring(0, 4);
			if (parentPrefix.Equals("Slot"))
			{
				// A slotted card moves by moving its slot; any other card moves itself. Either
				// way, index i sits at i times the cell width, so with a width of 120 index 3
				// lands at x = 360.
				this._cardList[i].transform.parent.localPosition = new Vector3((float)i * this._grid.cellWidth, 0f, 0f);
			}
			else
			{
				this._cardList[i].transform.localPosition = new Vector3((float)i * this._grid.cellWidth, 0f, 0f);
			}
		}
	}

	// A character back from exploring is offered again when it is a scout (job type 2), as the list offers them.
	public void ReturnCard(long charIdx)
	{
		Character character = Global.Instance.GetInventory().GetCharacterData(charIdx);
		if (character != null && TableManager.Instance.GetDesignCharacterJob(character.getDesignData()._job)._type == 2)
		{
			this.AddCard(charIdx);
		}
	}

	public void SetupFastSearchData(Character data, CharacterCard card)
	{
		// The scroll view's press is released before the chosen character and card go to the
		// search component.
		this._scrollView.Press(false);
		this._fastSearch.SetupData(data, card);
	}

	public void RemoveList(long charIdx)
	{
		foreach (BaseCard baseCard in this._cardList)
		{
			// Only the first matching card is removed. The loop breaks right after the list
			// changes, so the enumerator is not advanced over a modified list.
			if (baseCard._data._idx == charIdx)
			{
				this._viewList.Remove(baseCard._data);
				this._cardList.Remove(baseCard);
				string parentPrefix = baseCard.transform.parent.name.Substring(0, 4);
				if (parentPrefix.Equals("Slot"))
				{
					// A slotted card is destroyed together with its slot, so that slot is gone for
					// later cards.
					UnityEngine.Object.DestroyImmediate(baseCard.transform.parent.gameObject);
				}
				else
				{
					UnityEngine.Object.DestroyImmediate(baseCard.gameObject);
				}
				break;
			}
		}
		this._scrollView.DisableSpring();
		this.UpdateCardPosition();
		this.UpdateSearchCount();
	}

	public void Show(bool isShow)
	{
		// Repeating the current state does nothing. _isShow starts true, so a first Show(true)
		// plays no clip.
		if (this._isShow == isShow)
		{
			return;
		}
		this._isShow = isShow;
		Animation showAnimation = base.gameObject.GetComponent<Animation>();
		if (this._isShow)
		{
			// Showing plays the clip named QuickOff, and hiding plays QuickOn.
			showAnimation.Play("Ani_FastSearch_QuickOff");
		}
		else
		{
			showAnimation.Play("Ani_FastSearch_QuickOn");
		}
	}

	private void UpdateWorldArea()
	{
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		worldScene.GetWorldManager().UpdateWorldState(-1);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			// Closing brings back the global menu hidden in InitPopup and refreshes the world
			// area.
			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			worldScene.ShowGlobalMenu(true);
			PopupManager.Instance.Close(base.gameObject, "Ani_FastSearch_Close");
			this.UpdateWorldArea();
		}
	}

	private GameObject _prefabCard;

	private UIScrollView _scrollView;

	private UIGrid _grid;

	/// <summary>
	/// The filtered characters in display order, kept aligned by index with _cardList.
	/// </summary>
	private List<BaseObject> _viewList = new List<BaseObject>();

	private List<BaseCard> _cardList = new List<BaseCard>();

	private CompFastSearch _fastSearch;

	private CharacterCardToolTip _characterToolTip;

	private UILabel _searchCountLabel;

	private bool _isShow = true;

	/// <summary>
	/// Used in two ways: SetupList stops once its counter reaches this value, and the coroutine
	/// starts at one less than it.
	/// </summary>
	private int _firstSettingCard = 15;
}
