using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A drop-down list: "Label" shows the chosen entry, the "DropDown" button opens or closes the
/// "Items" list (one button an entry, named by its index), and picking an entry closes the list and
/// hands its index to the delegate.
/// </summary>
public class SimpleComboBox : MonoBehaviour
{
	public delegate void SelectDelegate(int select);

	private List<string> _itemList = new List<string>();
	private SelectDelegate _selectDelegate = null;
	private GameObject _itemsRoot = null;

	public void InitComboBox(List<string> itemList, SelectDelegate selectDelegate, int select)
	{
		_itemList = itemList;
		_selectDelegate = selectDelegate;

		_itemsRoot = transform.Find("Items").gameObject;
		NGUITools.DestroyChildren(_itemsRoot.transform);

		for (int i = 0; i < _itemList.Count; i++)
		{
			GameObject item = NGUITools.AddChild(_itemsRoot);
			item.name = i.ToString();
			item.AddComponent<UILabel>().text = _itemList[i];
			item.AddComponent<UIButton>();
		}

		UIGrid grid = _itemsRoot.GetComponent<UIGrid>();
		if (grid != null)
			grid.Reposition();

		SceneDirector.BuildButtonMessage(_itemsRoot, this, "OnSelect");
		SceneDirector.BuildButtonMessage(transform.Find("DropDown").gameObject, this, "OnDropDown");

		SetLabel(select);
		_itemsRoot.SetActive(false);
	}

	private void SetLabel(int select)
	{
		if (select >= 0 && select < _itemList.Count)
			transform.Find("Label").GetComponent<UILabel>().text = _itemList[select];
	}

	private void OnDropDown(UIButton btn)
	{
		_itemsRoot.SetActive(_itemsRoot.activeSelf == false);
	}

	private void OnSelect(UIButton btn)
	{
		int select = int.Parse(btn.gameObject.name);

		SetLabel(select);
		_itemsRoot.SetActive(false);

		if (_selectDelegate != null)
			_selectDelegate(select);
	}
}
