/*
 * Simulator(playCount) clears the three public counters, plays the test battle stored in Global
 * that many times, tallies player 1's result and writes the tally to the log and the Result label.
 * Each run builds both sides from copies of owner-only inventory data for the listed ids.
 * InitScene routes every button under the root to Message, which opens the input popup or returns
 * to World.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle simulator (a test tool): plays the pending test battle (a WWWBattleTest in Global) many times on the
/// client and shows how often player 1 won, lost and drew.
/// </summary>
public class SimulatorScene : SceneBase
{
	public int _winCount;
	public int _loseCount;
	public int _drawCount;

	private UILabel _resultLabel;

	public override void InitScene()
	{
		InitSceneStart();

		_resultLabel = _root.transform.Find("Result").GetComponent<UILabel>();
		// Result stays blank until a simulation finishes.
		_resultLabel.text = string.Empty;

		SceneDirector.BuildButtonMessage(_root, this, "Message");

		InitSceneEnd();
	}

	/// <summary>
	/// Buttons are told apart only by object name; any other name does nothing.
	/// </summary>
	private void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Simulator"))
		{
			PopupSimulatorInput popup = PopupManager.Instance.Show<PopupSimulatorInput>(PopupManager.PopupType.SimulatorInput);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("Back"))
		{
			SceneDirector.ChangeScene("World");
		}
	}

	public void Simulator(int playCount)
	{
		// Counters reset first, so a call that finds no test battle leaves all three at zero and
		// the label unchanged.
		_winCount = 0;
		_loseCount = 0;
		_drawCount = 0;

		WWWBattleTest test = Global.Instance._battleWWWData as WWWBattleTest;
		if (test == null)
		{
			Log.Warning("simulator: no test battle set");
			return;
		}

		// The same param feeds every run: player 1 gets the first id lists and player 2 the lists
		// ending in 2.
		BattleTestParamInput param = test._inputParam;
		for (int i = 0; i < playCount; i++)
		{
			// Each run takes fresh copies, so one run's damage does not carry into the next.
			Battle battle = new BattlePvpTest();
			AddBattleObject(battle.getPlayer1(), param._charIdxList, param._monIdxList);
			AddBattleObject(battle.getPlayer2(), param._charIdxList2, param._monIdxList2);
			battle.Initialize(0, string.Empty, 0, 0, 0, 0, 0, string.Empty, 0, 0, 0, 0, 0, 0);
			// A failed start ends every remaining run, and the counts cover only the runs before
			// it.
			if (battle.Start() == false)
			{
				break;
			}

			// Player 1's _win: 0 draw, 1 win, 2 loss.
			if (battle.getPlayer1()._win == 0)
			{
				// A _win outside 0 to 2 adds to no counter, so the three can sum to fewer than the
				// runs.
				_drawCount++;
			}
			else if (battle.getPlayer1()._win == 1)
			{
				_winCount++;
			}
			else if (battle.getPlayer1()._win == 2)
			{
				_loseCount++;
			}
		}

		// For example, 100 runs with 60 wins, 30 losses and 10 draws give "100 : win 60 / lose 30
		// / draw 10".
		string result = string.Format("{0} : win {1} / lose {2} / draw {3}", playCount, _winCount, _loseCount, _drawCount);
		Log.Normal("simulator " + result);
		if (_resultLabel != null)
		{
			_resultLabel.text = result;
		}
	}

	private void AddBattleObject(BattlePlayer player, List<long> charIdxList, List<long> monIdxList)
	{
		Inventory inventory = Global.Instance.GetInventory();
		foreach (long charIdx in charIdxList)
		{
			Character data = inventory.GetCharacterDataOnlyOwner(charIdx);
			// Ids not found in the inventory are skipped, so a side can end up with fewer objects
			// than ids, or with none.
			if (data == null)
			{
				continue;
			}

			BattleObject bo = new BattleObject();
			bo._data = data.Copy();
			player._battleObjectList.Add(bo);
		}

		foreach (long monIdx in monIdxList)
		{
			Monster data = inventory.GetMonsterDataOnlyOwner(monIdx);
			if (data == null)
			{
				continue;
			}

			BattleObject bo = new BattleObject();
			bo._data = data.Copy();
			player._battleObjectList.Add(bo);
		}
	}
}
