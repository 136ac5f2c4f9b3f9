using UnityEngine;

/// <summary>
/// The player's essence suppliers: how many there are of the most, and a row for each (a copy of
/// the popup's Prefab_Supplier named by the supplier's idx) whose press loads that supplier and
/// opens it.
/// </summary>
public class PopupSupplierManage : PopupBase
{
	public void InitPopup()
	{
		Inventory inventory = Global.Instance.GetInventory();
		transform.Find("Count").GetComponent<UILabel>().text = string.Format("{0} / {1}", inventory.GetEssenceCount(), inventory.GetMaxEssenceCount());

		GameObject prefab = transform.Find("Prefab_Supplier").gameObject;
		prefab.SetActive(false);
		UIGrid grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);
		foreach (Essence essence in inventory.GetMyEssenceList())
		{
			DesignEssenceProduction design = essence.GetDesignEssenceProduction();
			GameObject row = NGUITools.AddChild(grid.gameObject, prefab);
			row.SetActive(true);
			row.name = essence._idx.ToString();
			row.transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(design._name);
			row.transform.Find("LV").GetComponent<UILabel>().text = string.Format(TableManager.String(102113), design._level);
			row.transform.Find("Essence").GetComponent<UILabel>().text = string.Format(TableManager.String(66108), essence._maxEssence - essence._essence, essence._maxEssence);
		}
		grid.Reposition();
		SceneDirector.BuildButtonMessage(grid.gameObject, this, "Message");
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.transform.parent.name.Equals("Grid"))
		{
			WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
			www._inputParam._idxList.Add(long.Parse(btn.gameObject.name));
			www._inputParam._openPopup = true;
			www.isCreateIndicator = true;
			www.Req();
		}
	}
}
