using System;
using UnityEngine;

/// <summary>
/// Asks to confirm a character gacha: its name and description. "Yes" sends the draw, free when the gacha's free
/// draw is due.
/// </summary>
public class PopupShopGatchaConfirm : PopupBase
{
	private DesignCharacterGacha _data;

	public void InitPopup(DesignCharacterGacha data)
	{
		_data = data;

		transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(data._name);
		transform.Find("Desc").GetComponent<UILabel>().text = TableManager.String(data._description);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			WWWGachaCharacter www = WebConnector.Instance.Add<WWWGachaCharacter>();
			www._inputParam._gachaId = _data._index;
			www._inputParam._isFree = IsFree();
			www.Req();
		}

		ClosePopup();
	}

	// As CompCharacterGacha counts it: no record, or the cooldown (shortened by the union) has passed.
	private bool IsFree()
	{
		if (_data._freeSaleCoolTime == 0)
		{
			return false;
		}

		GetGachaCharacterFreeTimeParamOutputData freeTime = Global.Instance.GetInventory().GetCharacterGachaFreeTime(_data._index);
		if (freeTime == null)
		{
			return true;
		}

		TimeSpan elapsed = Inventory.ServerNow() - Inventory.ToDateTime(freeTime._buyTime);
		return elapsed.TotalSeconds >= UnionManager.CalcUnionValue(_data._freeSaleCoolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time);
	}
}
