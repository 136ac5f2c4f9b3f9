using System.Collections.Generic;

/// <summary>
/// Battle result shared by every battle reply: both sides, their starting units, the action list
/// and damage meter, and the result and points of the user's side. The same class carries a battle
/// run on the client (setResponseData).
/// </summary>
public class BattleSimulationParamOutput : WWWParamOutput
{
	public int _userId;
	public Battle.BattleType _battleType = Battle.BattleType.Battle_None;
	public bool _order;
	public decimal _time;
	public int _startFightRandomSeed = -1;

	// Result seen from the user's side: 0 draw, 1 win, 2 loss.
	public byte _win;
	public BattleReward _battleReward = new BattleReward();
	public int _curHonorPoint;
	public int _maxHonorPoint;
	public int _curindustryPoint;
	public int _maxindustryPoint;

	public int _player1;
	public string _player1Name = string.Empty;
	public decimal _player1TotalMaxHp;
	public List<int> _player1AdditionSkillList = new List<int>();
	public BattlePlayer _player1Obj = new BattlePlayer();
	public List<BattleObject> _initPlayer1ObjectList = new List<BattleObject>();

	public int _player2;
	public string _player2Name = string.Empty;
	public decimal _player2TotalMaxHp;
	public List<int> _player2AdditionSkillList = new List<int>();
	public BattlePlayer _player2Obj = new BattlePlayer();
	public List<BattleObject> _initPlayer2ObjectList = new List<BattleObject>();

	public List<BattleActionFormat> _listData = new List<BattleActionFormat>();
	public int _listDataCount;
	public BattleDamageMeter _battleDamageMeter = new BattleDamageMeter();

	// The party that fought, and the user's currencies after the battle.
	public List<long> _charIdxList = new List<long>();
	public List<long> _monIdxList = new List<long>();
	public int _cash;
	public int _eventCash;
	public short _actionPoint;

	/// <summary>
	/// Fills the result from a battle run on the client. The user's side is the player whose user id
	/// is _userId (player 1 when neither matches); both players keep their own places.
	/// </summary>
	public void setResponseData(Battle battle)
	{
		BattlePlayer me = battle._player1;
		if (battle._player1._userId != _userId && battle._player2._userId == _userId)
		{
			me = battle._player2;
		}

		_battleType = battle._battleType;
		_order = battle._order;
		_time = battle._time;
		_startFightRandomSeed = battle._startFightRandomSeed;

		_win = me._win;
		_battleReward = me._battleReward;
		_curHonorPoint = me._curHonorPoint;
		_maxHonorPoint = me._maxHonorPoint;
		_curindustryPoint = me._curIndustryPoint;
		_maxindustryPoint = me._maxIndustryPoint;

		_player1 = battle._player1._userId;
		_player1Name = battle._player1._name;
		_player1TotalMaxHp = battle._player1._totalMaxHp;
		_player1AdditionSkillList = battle._player1._additionSkillList;
		_player1Obj = battle._player1;
		_initPlayer1ObjectList = battle._initPlayer1ObjectList;

		_player2 = battle._player2._userId;
		_player2Name = battle._player2._name;
		_player2TotalMaxHp = battle._player2._totalMaxHp;
		_player2AdditionSkillList = battle._player2._additionSkillList;
		_player2Obj = battle._player2;
		_initPlayer2ObjectList = battle._initPlayer2ObjectList;

		_listData = battle._listData;
		_listDataCount = battle._listData.Count;
		_battleDamageMeter = battle._battleDamageMeter;
	}
}
