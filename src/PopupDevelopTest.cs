using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The developer's test menu. A button named after a PopupDevelopTestInput.InputType opens that input;
/// BattleTest sends a test battle between two parties of the user's own units, and Simulator replays the
/// test battle last sent many times (SimulatorScene).
/// </summary>
public class PopupDevelopTest : PopupBase
{
	public void InitPopup()
	{
		Util.ActiveChild(gameObject, true);
	}

	public override void Message(UIButton btn)
	{
		string name = btn.gameObject.name;
		if (Enum.IsDefined(typeof(PopupDevelopTestInput.InputType), name))
		{
			PopupDevelopTestInput popup = PopupManager.Instance.Show<PopupDevelopTestInput>(PopupManager.PopupType.DevelopTestInput);
			popup.InitPopup((PopupDevelopTestInput.InputType)Enum.Parse(typeof(PopupDevelopTestInput.InputType), name));
		}
		else if (name.Equals("BattleTest"))
		{
			SendBattleTest();
		}
		else if (name.Equals("Simulator"))
		{
			SceneDirector.ChangeScene("Simulator");
		}
		else
		{
			base.Message(btn);
		}
	}

	// The user's characters and monsters, strongest first, go in turn to party 1 and party 2.
	private void SendBattleTest()
	{
		WWWBattleTest www = WebConnector.Instance.Add<WWWBattleTest>();
		Inventory inventory = Global.Instance.GetInventory();

		List<Character> characters = inventory.getCharacterList(Inventory.CharacterListSort.Attack);
		for (int i = 0; i < characters.Count; i++)
		{
			(i % 2 == 0 ? www._inputParam._charIdxList : www._inputParam._charIdxList2).Add(characters[i]._idx);
		}

		List<Monster> monsters = inventory.getMonsterList(Inventory.MonsterListSort.Attack, 0, 1);
		for (int i = 0; i < monsters.Count; i++)
		{
			(i % 2 == 0 ? www._inputParam._monIdxList : www._inputParam._monIdxList2).Add(monsters[i]._idx);
		}

		Global.Instance._GameData._isBattlePVE = false;
		Global.Instance._battleWWWData = www;
		SceneDirector.ChangeScene("Battle");
	}
}
