/*
 * Lets the owner choose the essence's defence buff. InitPopup adds one skill card per buff skill
 * id of the essence design, keyed by id in _list and named by id so Message can parse the id back,
 * then selects the current _defSkill. UpdateInformation moves the highlight and shows the chosen
 * skill's description. OK sends the change request, or, with no world or no selection, shows the
 * message that closes the supplier popups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSupplierBuff : PopupBase
{
	private Essence _essence;
	private UILabel _buffDesc;
	private int _curId = 0;
	/// <summary>
	/// Maps skill id to card object; a duplicate id in _buffSkillList makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<int, GameObject> _list = new Dictionary<int, GameObject>();
	
	public void InitPopup(Essence essence)
	{
		_essence = essence;

		DesignEssenceProduction designEssence = _essence.GetDesignEssenceProduction();
		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
		UIGrid iconGrid = transform.FindChild("IconPosition").FindChild("Grid").GetComponent<UIGrid>();
		foreach(int skillId in designEssence._buffSkillList)
		{
			DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(skillId);
			if(designSkill == null)
			{
				continue;
			}
			
			GameObject cardObj = NGUITools.AddChild(iconGrid.gameObject, prefab);
			cardObj.name = string.Format("{0}", skillId);
			_list.Add(skillId, cardObj);
			
			SkillCard card = cardObj.GetComponent<SkillCard>();
			card.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, null);
		}

        SceneDirector.BuildButtonMessage(iconGrid.gameObject, this, "Message");

		_buffDesc = transform.FindChild("BuffDesc").FindChild("Label").GetComponent<UILabel>();

		UpdateInformation(essence._owner._defSkill);
	}
	
	/// <summary>
	/// Deselects the previous card, then selects id. An id that is 0 or has no card leaves nothing
	/// selected and _curId at 0, and the description keeps its old text.
	/// </summary>
	private void UpdateInformation(int id)
	{
		GameObject card = null;
		
		if(0 < _curId && _list.ContainsKey(_curId))
		{
			_list.TryGetValue(_curId, out card);
			card.GetComponent<SkillCard>().Select(false);
		}
		
		_curId = id;
		if(_curId == 0 || !_list.ContainsKey(_curId))
		{
			_curId = 0;
			return;
		}
		
		_list.TryGetValue(_curId, out card);
		card.GetComponent<SkillCard>().Select(true);
		
		DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(id);
		
		_buffDesc.text = designSkill.FunctionDescription();
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject);
		}
		else if(btn.transform.parent.name.Equals("Grid"))
		{
			// Card names are skill ids, so clicking a grid card selects that skill.
			int id = int.Parse(btn.transform.name);
			
			UpdateInformation(id);
		}
		else if(btn.transform.name.Equals("OK"))
		{
			World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
			// A _curId of 0 means there is no valid selection, and it is handled like a missing
			// world.
			if ( world == null || _curId==0 )
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence );
				
				if (world != null)
				{
					WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
					www._inputParam._worldIdx = (byte)world._idx;
					www._inputParam._worldId = (byte)world._worldId;
					
					www.Req();
				}
			}
			else
			{
				WWWChangeEssenceSkill www = WebConnector.Instance.Add<WWWChangeEssenceSkill>();
				www._inputParam._worldIdx = (byte)world._idx;
				www._inputParam._worldId = (byte)world._worldId;
				www._inputParam._essenceId = _essence._essenceId;
				www._inputParam._defSkill = _curId;
				www._reqButton = btn;
				
				www.Req();
			}
		}
	}
	
	/// <summary>
	/// Closes the supplier popups and the message box; unlike PopupSupplier's version, it closes
	/// the manage popup instead of the fuel popup.
	/// </summary>
	public void OnUpdateEssence(GameObject popupObj, UIButton btn)
	{
		PopupManager.Instance.Close(PopupManager.PopupType.Supplier);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierBuff);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierManage);
		
		MsgBox.Instance.Close(popupObj);
	}
}
