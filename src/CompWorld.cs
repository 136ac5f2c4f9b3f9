/*
 * Drives one area marker on the world map. It builds the area's info, dungeon or fortress, essence
 * supplier, camp and suppressor widgets as children of its own transform and refreshes them from
 * the inventory and design tables. Awake loads the shared prefabs once and adds the select button.
 * TriggerEnter runs InitArea the first time the area becomes visible, which sets _initialize; most
 * update methods return early until then, or while the sprite is hidden. Update gates its work to
 * once per second, polls the server every 4, 5 and 20 seconds, and WorldMessage routes button
 * presses by object name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CompWorld : MonoBehaviour
{
	/// <summary>
	/// Shared by every CompWorld instance. The first Awake loads all six prefabs and the turn time;
	/// later instances skip the load because _prefabWorldInfo is already set.
	/// </summary>
	public static GameObject _prefabWorldInfo = null;//마을,던전 정보
	public static GameObject _prefabWorldDungeon = null;//뒤젼 프리팹
	public static GameObject _prefabWorldFortress = null;//요새 프리팹
	public static GameObject _prefabWorldEssence = null;//정수 프리팹
	public static GameObject _prefabWorldEtc = null;//기타 프리팹
	public static GameObject _prefabWorldCamp = null;//캠프 프리팹
	/// <summary>
	/// Seconds per scheduler turn, read from the SCHEDULE_TURNTIME config. Update multiplies turn
	/// counts by it to get seconds for the search progress bar.
	/// </summary>
	public static int _scheduleTurnTime = 0;

	public int _worldID;
	/// <summary>
	/// Reassigned from the inventory by UpdateWorldInfo, UpdateState and the essence methods, so it
	/// can become null when the inventory has no entry for _worldID. UpdateState then takes its
	/// no-world branch.
	/// </summary>
	public World _world;//월드데이터 항상 갱신하여서 가지고 있어야한다.
	private DesignWorld _designWorld;//디자인 데이터
	private UISprite _worldSprite;//마을위치
	private GameObject _infoRoot;//지역정보
	private GameObject _dungeonRoot;//던전보상위치
	private GameObject _etcRoot;//찾은 몬스터
	/// <summary>
	/// TriggerEnter and TriggerExit keep _curShowColliderCount clamped between 0 and this count.
	/// The area stays shown while at least one collider overlaps the trigger bounds.
	/// </summary>
	private int _colliderCount;//콜라이더 갯수(2개씩 있어서 2개이상이면 보이도록)
	public int _curShowColliderCount = 0;//현재 보여진 콜라이더 갯수
	/// <summary>
	/// Cached by InitArea, except _dungeonLimitTime. InitDungeonIcon replaces that label whenever
	/// it builds a dungeon root, and it stays null until then.
	/// </summary>
	private UILabel _dungeonLimitTime;
	private UILabel _monsterLimitTime;
	private UILabel _bossMonsterLimitTime;
	private GameObject _bossMonster;
	private GameObject _bossMonsterReward;
	private UILabel _searchMonsterLimitTime;
	private UILabel _searchMonsterTurn;
	private GameObject _searchMonster;
	private UILabel _searchBossMonsterLimitTime;
	private UILabel _searchBossMonsterTurn;
	private GameObject _searchBossMonster;
	private GameObject _searchBossMonsterReward;
	private UISlider _searchProgress;
	private UISlider _searchMonsterProgress;
	private UISlider _searchBossMonsterProgress;
	/// <summary>
	/// The character spine under the active search widget. UpdateState creates or reuses it and
	/// drops it when no character explores; UpdateSearchSpinObj hides and shows it around popups.
	/// </summary>
	private GameObject _searchSpineObject;

	//정수
	private GameObject _essenceRoot;
	/// <summary>
	/// Badge objects of the supplier widget, found by InitEssenceIcon and toggled by
	/// UpdateEssenceState. They all stay null until the supplier is first built.
	/// </summary>
	private GameObject _essenceSwitch;
	private GameObject _essenceGate;
	private GameObject _essenceNo;
	private GameObject _essenceGet;
	private GameObject _essenceNoFuel;
	private GameObject _essenceOther;
	private GameObject _essenceWin;
	private UILabel _essenceWinLabel;
	private GameObject _essenceLose;
	private GameObject _essenceNew;
	private GameObject _essenceShiled;
	private UILabel _essenceShiledLabel;
	private GameObject _essenceGetPos;
	private GameObject _essenceGetFx;

	//캠프
	private GameObject _campRoot;

	//제압기
	private GameObject _suppressorRoot;


	private bool _initialize;
	/// <summary>
	/// Holds an AREA_STATE1 value cast to int, set by UpdateWorldInfo; it is -1 until that first
	/// runs. UpdateState uses it to pick the lock, open or plain tint.
	/// </summary>
	public int _isPossibleSearchWorld = -1;
	/// <summary>
	/// Same RGB as the highlight SelectFastSearch applies for SelectWorldType.None. UpdateState
	/// compares the sprite color with it and leaves the tint alone while that highlight is on.
	/// </summary>
	private Color _fastSearchColor = new Color(17 / 255.0f, 229 / 255.0f, 106 / 255.0f);
	/// <summary>
	/// Color saved by SelectFastSearch(true) and put back by SelectFastSearch(false).
	/// </summary>
	private Color _beforeColor = Color.white;
	/// <summary>
	/// Last boss data passed to UpdateBossState; null means no boss info. It is also set to null
	/// when the kill limit has passed, so the next cycle sees no boss.
	/// </summary>
	private GetGuildTabBossPramOutPutData _bossData;

	/// <summary>
	/// Throttle stamps in whole seconds of Time.time. -1 means the throttled step has not run yet,
	/// so its first check passes at once.
	/// </summary>
	private int prevBossCheckSeconds = -1;
	private int prevSeconds = -1;
	private int prevCampCheckSeconds = -1;
	private int prevSuppressorCheckSeconds = -1;
	private int prevSeconds_EssenceGet = -1;

	private void Awake()
	{
		// The null check on _prefabWorldInfo stands for all six prefabs, since they are assigned
		// together. int.Parse throws if the config value is missing or not a number.
		if (_prefabWorldInfo == null)
		{
			_prefabWorldInfo = ResManager.GetObject("World/", "Prefab_AreaName");
			_prefabWorldDungeon = ResManager.GetObject("World/", "Prefab_AreaDungeon");
			_prefabWorldFortress = ResManager.GetObject("World/", "Prefab_AreaFortress");
			_prefabWorldEssence = ResManager.GetObject("World/", "Prefab_AreaSupplier");
			_prefabWorldEtc = ResManager.GetObject("World/", "Prefab_AreaEtc");
			_prefabWorldCamp = ResManager.GetObject("World/", "Prefab_AreaCamp");

			_scheduleTurnTime = int.Parse(TableManager.Instance.GetGameConfig("SCHEDULE_TURNTIME"));
		}

		// Visibility of the whole area is tied to this sprite's enabled flag (see IsShow).
		// InitAreaSelectButton reads _worldID, so the field must already hold its value when Awake
		// runs.
		_worldSprite = gameObject.GetComponent<UISprite>();
		InitAreaSelectButton();
	}

	void Update()
	{
		if (_initialize == false)
		{
			//초기화 되지 않았다면 스킵
			return;
		}

		// Nothing is refreshed while the area is off screen; TriggerEnter calls UpdateState when
		// it becomes visible again.
		if (IsShow() == false)
			return;

		// These four run every frame, before the one-second gate. UpdateEssence and
		// RequestUpdateCampState keep their own 4- and 20-second timers.
		UpdateEssence();
		UpdateSearchSpinObj();
		UpdateEssenceGate();
		RequestUpdateCampState();


		//Update TIme ======================================================
		if (prevSeconds == -1 || 1 <= ((int)System.Math.Truncate(Time.time) - prevSeconds))
			prevSeconds = (int)System.Math.Truncate(Time.time);
		else
			return;

		// Past the one-second gate. With prevSeconds 12, a Time.time of 12.9 truncates to 12 and
		// returned above, while 13.1 gives a difference of 1 and reaches here. A null _world skips
		// every timer refresh.
		if (_world != null)
		{
			//마을 문 아이콘 체크
			DesignDungeon designDungeon = null;
			// A found dungeon id takes priority over an owned dungeon index when picking the
			// design data. InitDungeonIcon keeps an existing icon of the same kind and ignores
			// null, so calling it each second only rebuilds when the kind changes.
			if (_world._findDungeonId > 0 || _world._dungeonIdx > 0)
			{
				if (_world._findDungeonId > 0)
				{
					designDungeon = TableManager.Instance.GetDungeon(_world._findDungeonId);
				}
				else if (_world._dungeonIdx > 0)
				{
					Dungeon it = Global.Instance._GameData._inventory.GetDungeon(_world._dungeonIdx);
					if (it != null)
					{
						designDungeon = it.GetDesignDungeon();
					}
				}

				InitDungeonIcon(designDungeon);
			}

			TimeSpan dungeonRemain = _world._findDungeonRemain;
			// A hidden label with time left, or a shown label with no time left, calls UpdateState
			// to rebuild; otherwise only the text changes. TimeSpan.Hours drops whole days, so 1
			// day 2 hours 5 minutes shows 02:05.
			if ((Global.Instance._GameData._expeditionInfo._isExpedition == false) && null != _dungeonLimitTime && (0 < _world._findDungeonId && 0 < dungeonRemain.TotalMilliseconds))
			{
				if (_dungeonLimitTime.gameObject.activeSelf == false)
				{
					UpdateState();
				}
				else
				{
					_dungeonLimitTime.text = string.Format("{0:00}:{1:00}", dungeonRemain.Hours, dungeonRemain.Minutes);
				}
			}
			else
			{
				if (null != _dungeonLimitTime && _dungeonLimitTime.gameObject.activeSelf == true)
				{
					UpdateState();
				}
			}

			//몬스터 갱신 체크 시간
			UpdateMonsterState();

			//캐릭터 검색 남은 시간 갱신
			if (Global.Instance._GameData._expeditionInfo._isExpedition == false && _world._charIdx > 0)
			{
				// Remaining search time as a fraction of the full search. With a 600-second turn,
				// 3 turns left and 5 in total, the need is 1800 of 3000 seconds; 250 seconds after
				// the scheduler's last change, 1800 - 250 = 1550 and the bar reads about 0.52.
				// Elapsed time is clamped to 0 through one turn.
				int leftTurn = GetLeftTurn();
				int nowCharactorNeedTimeSec = leftTurn * _scheduleTurnTime;
				int maxTurn = GetMaxTurn();
				int totalCharactorNeedTimeSec = maxTurn * _scheduleTurnTime;

				DateTime timeNow = DateTime.UtcNow.AddHours(9); //KR TIME
				TimeSpan timeDiff = timeNow - Scheduler.Instance._data._lastChangeTime;
				int diff = (int)(System.Math.Truncate(timeDiff.TotalSeconds));
				if (diff > _scheduleTurnTime) diff = _scheduleTurnTime;		//턴간격 보다 많이 나올수는 없음
				if (diff < 0) diff = 0;										//-조건은 시간 정보가 이상해서

				int resultSec = nowCharactorNeedTimeSec - diff;
				if (resultSec < 0) resultSec = 0;

				// The slider matches whichever search widget UpdateState turned on, checked in the
				// same order: monster-and-search, then boss-and-search, then the plain search
				// character.
				if (_searchMonster.activeSelf)
				{
					_searchMonsterProgress.value = (float)resultSec / totalCharactorNeedTimeSec;
				}
				else if (_searchBossMonster.activeSelf)
				{
					_searchBossMonsterProgress.value = (float)resultSec / totalCharactorNeedTimeSec;
				}
				else
				{
					_searchProgress.value = (float)resultSec / totalCharactorNeedTimeSec;
				}
			}
		}
	}

	public bool IsInitialize()
	{
		return _initialize;
	}

	#region Base Init

	//초기화가 거의 필요없는 함수들로 하나로 묶어둠.
	public void InitArea()
	{
		// Add Info
		_infoRoot = NGUITools.AddChild(gameObject, _prefabWorldInfo);
		// InitArea instantiates the area's widget prefabs and caches the labels, sliders and
		// sub-objects that later updates toggle. TriggerEnter calls it once, the first time the
		// area becomes visible.
		_infoRoot.name = "Info";

		// Add Etc
		if (_worldID != 1)//네디아(마을) 아니면
		{
			// Areas other than world 1 place the etc widgets under their EtcPosition child; world
			// 1 attaches them to the area itself. UpdateCamp and UpdateSuppressor make the same
			// split when they look up EtcPosition/Etc.
			_etcRoot = NGUITools.AddChild(transform.FindChild("EtcPosition").gameObject, _prefabWorldEtc);
			_etcRoot.name = "Etc";
		}
		else
		{
			_etcRoot = NGUITools.AddChild(gameObject, _prefabWorldEtc);
			_etcRoot.name = "Etc";
		}


		// Every path below must exist in the etc prefab. FindChild returns null for a missing
		// child, and the chained call then throws.
		_searchMonster = _etcRoot.transform.FindChild("Monster&Search").gameObject;
		_bossMonster = _etcRoot.transform.FindChild("BossMonster").gameObject;
		_bossMonsterReward = _bossMonster.transform.FindChild("Reward").gameObject;
		_searchBossMonster = _etcRoot.transform.FindChild("Boss&Search").gameObject;
		_searchBossMonsterReward = _searchBossMonster.transform.FindChild("BossMonster").FindChild("Reward").gameObject;

		_monsterLimitTime = _etcRoot.transform.FindChild("Monster").FindChild("LimitTime").GetComponent<UILabel>();
		_bossMonsterLimitTime = _bossMonster.transform.FindChild("LimitTime").GetComponent<UILabel>();
		_searchMonsterLimitTime = _searchMonster.transform.FindChild("Monster").FindChild("LimitTime").GetComponent<UILabel>();
		_searchMonsterTurn = _searchMonster.transform.FindChild("Searching").FindChild("Turn").GetComponent<UILabel>();
		_searchBossMonsterLimitTime = _searchBossMonster.transform.FindChild("BossMonster").FindChild("LimitTime").GetComponent<UILabel>();
		_searchBossMonsterTurn = _searchBossMonster.transform.FindChild("Searching").FindChild("Turn").GetComponent<UILabel>();
		_searchProgress = _etcRoot.transform.FindChild("SearchCharacter").FindChild("Searching").FindChild("Progress").GetComponent<UISlider>();
		_searchMonsterProgress = _searchMonster.transform.FindChild("Searching").FindChild("Progress").GetComponent<UISlider>();
		_searchBossMonsterProgress = _searchBossMonster.transform.FindChild("Searching").FindChild("Progress").GetComponent<UISlider>();

		// Hooks the buttons under this area to WorldMessage, which tells them apart by their
		// GameObject name or by the SelectArea tag.
		SceneDirector.BuildButtonMessage(gameObject, this, "WorldMessage");

		// Set before the two calls below, since UpdateState and UpdateEssenceState return early
		// while _initialize is false.
		_initialize = true;

		UpdateWorldInfo();
		UpdateEssenceState();
	}

	public bool InitIntersects()
	{
		// Counts the area's box colliders and reports whether any overlaps
		// WorldScene._worldTriggerBounds. With no overlap, the counter is zeroed and TriggerExit
		// hides the area, its decrement clamping back to 0. An overlap leaves the counter
		// unchanged.
		BoxCollider[] colliders = transform.FindChild("Colliders").GetComponentsInChildren<BoxCollider>();
		_colliderCount = colliders.Length;
		bool updateShow = false;
		foreach (BoxCollider collider in colliders)
		{
			if (WorldScene._worldTriggerBounds.Intersects(collider.bounds))
			{
				updateShow = true;
				break;
			}
		}

		if (updateShow == false)
		{
			_curShowColliderCount = 0;
			TriggerExit();
		}

		return updateShow;
	}

	private void InitAreaSelectButton()
	{
		if (_worldID == 1)
			return;

		// Clones the FastPoint child as a button tagged SelectArea, copying FastPoint's local
		// position, rotation and scale; WorldMessage opens the search popup for it. The 1x1 sprite
		// and near-transparent colors for every button state leave it with almost no visible
		// color.
		Transform temp = transform.FindChild("FastPoint");

		GameObject box = NGUITools.AddChild(gameObject, temp.gameObject);
		box.name = "SelectArea";
		box.tag = "SelectArea";

		UISprite sprite = box.AddComponent<UISprite>();
		sprite.atlas = ResManager.GetAtlas("Common/", "Prefab_Common");
		sprite.spriteName = "colordots-black";
		sprite.SetDimensions(1, 1);

		box.transform.localPosition = temp.localPosition;
		box.transform.localRotation = temp.localRotation;
		box.transform.localScale = temp.localScale;

		// The collider is made non-trigger, and its center is moved to z = -10 while x and y stay
		// as they were.
		BoxCollider boxCol = box.GetComponent<BoxCollider>();
		boxCol.isTrigger = false;
		boxCol.center = new Vector3(boxCol.center.x, boxCol.center.y, -10.0f);

		UIButton button = box.AddComponent<UIButton>();
		button.defaultColor = new Color(1, 1, 1, 0.01f);
		button.pressed = new Color(1, 1, 1, 0.01f);
		button.hover = new Color(1, 1, 1, 0.01f);
		button.disabledColor = new Color(1, 1, 1, 0.01f);
		button.tweenTarget = box;

		box.AddComponent<DragScrollItem>();
	}
	#endregion

	#region Update State
	public void UpdateWorldInfo()
	{
		// A world in the SEARCHABLE state gives SEARCH_POSSIBLE. Otherwise the inventory's
		// PossibleSearchWorld check gives OPEN, and anything else is LOCK. UpdateState then
		// applies the tint and badges.
		_world = Global.Instance.GetInventory().GetWorld(_worldID);
		_designWorld = TableManager.Instance.GetWorld(_worldID);

		if ((_world != null) && (_world._state == ((int)WORLD_STATE.SEARCHABLE)))
		{
			_isPossibleSearchWorld = (int)AREA_STATE1.SEARCH_POSSIBLE;
		}
		else if (Global.Instance.GetInventory().PossibleSearchWorld(_worldID))
		{
			_isPossibleSearchWorld = (int)AREA_STATE1.OPEN;
		}
		else
		{
			_isPossibleSearchWorld = (int)AREA_STATE1.LOCK;
		}

		UpdateState();
	}
	#endregion

	#region Update Boss State
	public void RequestUpdateBossState(byte reqType)
	{
		// reqType 1 is the periodic poll from UpdateMonsterState and is dropped while returning to
		// login; the boss button sends 0. _world must be non-null here, since its index and id go
		// into the request.
		if (reqType == 1 && Global.Instance._isBackToLogin)
			return;

		WWWGetWorldBoss www = WebConnector.Instance.Add<WWWGetWorldBoss>();
		www._inputParam._worldIdx = _world._idx;
		www._inputParam._worldId = _world._worldId;
		www._inputParam._reqType = reqType;
		www.isCreateIndicator = false;
		www.Req();
	}

	public void UpdateBossState(GetGuildTabBossPramOutPutData data)
	{
		// Applies boss data to the boss widgets. UpdateMonsterState calls this with null when no
		// boss is tracked, which hides both boss timers once the area is initialized and shown.
		if (_initialize == false)
		{
			//초기화 되지 않았다면 스킵
			return;
		}

		if (IsShow() == false)
			return;

		_bossData = data;

		// Boss 정보가 없을 때는 처리하지 않는다.
		if (_bossData == null)
		{
			_bossMonsterLimitTime.gameObject.SetActive(false);
			_searchBossMonsterLimitTime.gameObject.SetActive(false);
			return;
		}

		// Time left to kill the boss, measured against UTC plus 9 hours.
		TimeSpan bossRemain = _bossData._killLimit - DateTime.UtcNow.AddHours(9);

		// Three cases. A living boss with time left shows its timer. A living boss past its limit
		// hides everything and forgets the boss. hp at or below 0 shows the reward marker.
		if (0 < _bossData._hp)
		{
			if (0 < bossRemain.TotalMilliseconds)
			{
				// On an expedition or with no character assigned, the plain boss icon is used;
				// otherwise the combined boss-and-search icon takes its place.
				if (Global.Instance._GameData._expeditionInfo._isExpedition || _world._charIdx < 1)
				{
					_bossMonster.SetActive(true);
					_bossMonsterLimitTime.gameObject.SetActive(true);
					_bossMonsterReward.SetActive(false);
					_searchBossMonster.SetActive(false);
					_searchBossMonsterLimitTime.gameObject.SetActive(false);
					_searchBossMonsterReward.SetActive(false);
				}
				else
				{
					_bossMonster.SetActive(false);
					_bossMonsterLimitTime.gameObject.SetActive(false);
					_bossMonsterReward.SetActive(false);
					_searchBossMonster.SetActive(true);
					_searchBossMonsterLimitTime.gameObject.SetActive(true);
					_searchBossMonsterReward.SetActive(false);
				}
			}
			else
			{
				//몬스터 조우시 드랍될 아이템이 없으므로 비활성
				_bossMonsterLimitTime.gameObject.SetActive(false);
				_bossMonsterReward.SetActive(false);
				_searchBossMonsterLimitTime.gameObject.SetActive(false);
				_searchBossMonsterReward.SetActive(false);

				// 현재의 보스 없는 상태를 갱신 시키기 위해 보스 정보 삭제하면 다음주기에 체크된다.
				_bossData = null;
				// Clearing these on the shared World makes the next UpdateMonsterState take its
				// no-monster branch.
				_world._findMonsterId = 0;
				_world._findBossMonsterIdx = 0;
			}
		}
		else
		{
			// hp 0 or less means the boss is beaten, so the reward child shows on whichever boss
			// icon is in use. WorldMessage then treats a BossMonster press as a reward claim.
			if (Global.Instance._GameData._expeditionInfo._isExpedition || _world._charIdx < 1)
			{
				//몬스터 소멸시
				_bossMonster.SetActive(true);
				_bossMonsterReward.SetActive(true);
				_searchBossMonster.SetActive(false);
				_searchBossMonsterReward.SetActive(false);
				_searchBossMonsterLimitTime.gameObject.SetActive(false);
			}
			else
			{
				_bossMonster.SetActive(false);
				_bossMonsterReward.SetActive(false);
				_searchBossMonster.SetActive(true);
				_searchBossMonsterReward.SetActive(true);
			}

			_bossMonsterLimitTime.gameObject.SetActive(false);
		}

		// Fills whichever boss timer label the branches above left visible, as hours:minutes of
		// the kill time left.
		if (_bossMonsterLimitTime.gameObject.activeSelf == true)
		{
			if (_bossData == null)
			{
				_bossMonsterLimitTime.text = string.Empty;
			}
			else if (_bossData != null && 1 > _bossData._hp)
			{
				_bossMonsterLimitTime.text = string.Format(TableManager.String(51303), TableManager.String(51315));
			}
			else
			{
				_bossMonsterLimitTime.text = string.Format("{0:00}:{1:00}", bossRemain.Hours, bossRemain.Minutes);
			}
		}
		else if (_searchBossMonsterLimitTime.gameObject.activeSelf == true)
		{
			int leftTurn = GetLeftTurn();

			if (_bossData == null)
			{
				_searchBossMonsterLimitTime.text = string.Empty;
			}
			else if (_bossData != null && 1 > _bossData._hp)
			{
				_searchBossMonsterLimitTime.text = TableManager.String(51315);
			}
			else
			{
				_searchBossMonsterLimitTime.text = string.Format("{0:00}:{1:00}", bossRemain.Hours, bossRemain.Minutes);
			}

			// With turns left, string 51301 is formatted with the count; at 0, string 51257 is
			// shown instead.
			_searchBossMonsterTurn.text = 0 < leftTurn ? string.Format(TableManager.String(51301), leftTurn) : TableManager.String(51257);
		}
	}
	#endregion

	#region Monster State
	private void InitDungeonIcon(DesignDungeon designDungeon)
	{
		// Makes _dungeonRoot hold the icon prefab for the dungeon's type. An existing root named
		// Dungeon is kept for Normal and Special, and one named Fortress for Fortress; a root of
		// the other kind is destroyed first. A null design makes no change.
		if (designDungeon == null)
			return;

		//초기화 하기전에 타입이 같은데 생성된 상태라면 생성하지 않도록 변경
		if (null != _dungeonRoot)
		{
			if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
			{
				if (_dungeonRoot.name.Equals("Dungeon"))
				{
					return;
				}
				else
				{
					Destroy(_dungeonRoot);
					_dungeonRoot = null;
				}
			}
			else if (designDungeon._type == DesignDungeon.Type.Fortress)
			{
				if (_dungeonRoot.name.Equals("Fortress"))
				{
					return;
				}
				else
				{
					Destroy(_dungeonRoot);
					_dungeonRoot = null;
				}
			}
		}

		// World 1 gets no dungeon icon, though a root of the wrong kind has already been removed
		// above.
		if (_worldID == 1)//네디아(마을) 이면 추가 없이 리턴
		{
			return;
		}

		if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
		{
			_dungeonRoot = NGUITools.AddChild(transform.FindChild("DungeonPosition").gameObject, _prefabWorldDungeon);
			_dungeonRoot.name = "Dungeon";
		}
		else if (designDungeon._type == DesignDungeon.Type.Fortress)
		{
			_dungeonRoot = NGUITools.AddChild(transform.FindChild("DungeonPosition").gameObject, _prefabWorldFortress);
			_dungeonRoot.name = "Fortress";
		}


		// The icon starts hidden until UpdateState sets its sprite with SetDungeonIcon and shows
		// it. The limit label is cached here and replaced whenever the root is rebuilt.
		UISprite icon = _dungeonRoot.transform.FindChild("Dungeon").GetComponent<UISprite>();
		icon.gameObject.SetActive(false);
		_dungeonLimitTime = _dungeonRoot.transform.FindChild("Dungeon").FindChild("LimitTime").GetComponent<UILabel>();

		// The dungeon root's buttons also route to WorldMessage.
		SceneDirector.BuildButtonMessage(_dungeonRoot, this, "WorldMessage");
	}

	#endregion

	#region Essence State
	private void InitEssenceIcon()
	{
		// The supplier widget is built once and reused; later calls return at once.
		if (null != _essenceRoot)
			return;

		// Outside world 1 the supplier sits under DungeonPosition, the same slot the dungeon icon
		// uses; world 1 attaches it to the area itself.
		if (_worldID != 1)
		{
			_essenceRoot = NGUITools.AddChild(transform.FindChild("DungeonPosition").gameObject, _prefabWorldEssence);
			_essenceRoot.name = "Essence";
		}
		else
		{
			_essenceRoot = NGUITools.AddChild(gameObject, _prefabWorldEssence);
			_essenceRoot.name = "Essence";
		}

		// _essenceGetPos is where AddEssenceGetFx and AddEssenceDefenceGetFx spawn their effects,
		// and _essenceGetFx is the prefab for the first of them.
		Transform essence = _essenceRoot.transform.FindChild("Supplier");
		_essenceSwitch = essence.gameObject;
		_essenceNo = essence.FindChild("NoEssence").gameObject;
		_essenceGet = essence.FindChild("GetEssence").gameObject;
		_essenceNoFuel = essence.FindChild("NoFuel").gameObject;
		_essenceOther = essence.FindChild("Others").gameObject;
		_essenceWin = essence.FindChild("Win").gameObject;
		_essenceWinLabel = essence.FindChild("Win").FindChild("Label").GetComponent<UILabel>();
		_essenceLose = essence.FindChild("Lose").gameObject;
		_essenceNew = essence.FindChild("New").gameObject;
		_essenceShiled = essence.FindChild("Shield").gameObject;
		_essenceShiledLabel = essence.FindChild("Shield").FindChild("Label").GetComponent<UILabel>();
		_essenceGetPos = essence.FindChild("RewardPosition").gameObject;
		_essenceGetFx = ResManager.GetObject("Prefab/Object/", "Prefab_SupplierEssenceGet");

		SceneDirector.BuildButtonMessage(_essenceRoot, this, "WorldMessage");
	}

	/// <summary>
	/// Sets the supplier's badges from the essence found in this world. A missing piece
	/// (expedition, world, essence index, essence or production data) hides the supplier and
	/// returns. Otherwise badges are worked out in turn: owner, fuel, defence wins, collectable
	/// essence, New, Lose, No, and last the shield.
	/// </summary>
	public void UpdateEssenceState()
	{
		if (_initialize == false)
		{
			//초기화 되지 않았다면 스킵
			return;
		}

		if (IsShow() == false)
			return;

		if (Global.Instance._GameData._expeditionInfo._isExpedition) //원정중엔 표시안하도록
		{
			if (null != _essenceRoot && _essenceRoot.activeSelf)
			{
				_essenceRoot.SetActive(false);
			}

			return;
		}

		Inventory inven = Global.Instance.GetInventory();
		World world = inven.GetWorld(_worldID);
		if (world == null)
		{
			if (null != _essenceRoot && _essenceRoot.activeSelf)
			{
				_essenceRoot.SetActive(false);
			}

			return;
		}

		_world = world;
		if (_world._findEssenceIdx < 1)
		{
			if (null != _essenceRoot && _essenceRoot.activeSelf)
			{
				_essenceRoot.SetActive(false);
			}

			return;
		}

		Essence essence = inven.GetEssence(_world._findEssenceIdx);
		if (essence == null)
		{
			if (null != _essenceRoot && _essenceRoot.activeSelf)
			{
				_essenceRoot.SetActive(false);
			}

			return;
		}

		DesignEssenceProduction productionData = TableManager.Instance.getEssenceProduction(essence._essenceId); // 디자인 데이터에서 읽어온 정보
		if (productionData == null)
		{
			if (null != _essenceRoot && _essenceRoot.activeSelf)
			{
				_essenceRoot.SetActive(false);
			}

			return;
		}

		InitEssenceIcon(); //항상 체크해줌, 새로 생성하면 처리가 안됨.

		if (_essenceRoot.activeSelf == false)
		{
			_essenceRoot.SetActive(true);
		}

		_essenceSwitch.SetActive(true);

		// UpdateIcon returns the gate object. It is stored so UpdateEssenceGate can hide it while
		// the fast search popup is open.
		_essenceGate = productionData.UpdateIcon(_essenceSwitch.transform);

		DateTime timeNow = DateTime.UtcNow.AddHours(9); //KR TIME

		TimeSpan essenceProtection = new TimeSpan();

		// Someone else's supplier shows Others and hides the owner-only badges NoFuel, Win and
		// GetEssence.
		if (essence._owner._userId != Global.Instance._GameData._userId)
		{
			if (_essenceOther.activeSelf == false)
			{
				_essenceOther.SetActive(true);
			}

			if (_essenceNoFuel.activeSelf == true)
			{
				_essenceNoFuel.SetActive(false);
			}

			_essenceWinLabel.text = string.Empty;

			if (_essenceWin.activeSelf == true)
			{
				_essenceWin.SetActive(false);
			}

			if (_essenceGet.activeSelf == true)
			{
				_essenceGet.SetActive(false);
			}
		}
		else
		{
			if (_essenceOther.activeSelf == true)
			{
				_essenceOther.SetActive(false);
			}

			// For the player's own supplier: NoFuel shows when no material is set, and Win shows
			// the defence count when _getDefence is positive. GetEssence shows only when the
			// character in manager slot 1 exists and _getEssence is positive.
			if (essence._owner._manager._setMaterial < 1)
			{
				if (_essenceNoFuel.activeSelf == false)
				{
					_essenceNoFuel.SetActive(true);
				}
			}
			else
			{
				if (_essenceNoFuel.activeSelf == true)
				{
					_essenceNoFuel.SetActive(false);
				}
			}

			if (0 < essence._owner._getDefence)
			{
				_essenceWinLabel.text = string.Format("{0}", essence._owner._getDefence);

				if (_essenceWin.activeSelf == false)
				{
					_essenceWin.SetActive(true);
				}
			}
			else
			{
				_essenceWinLabel.text = string.Empty;

				if (_essenceWin.activeSelf == true)
				{
					_essenceWin.SetActive(false);
				}
			}

			Character charData =	inven.GetCharacterData(essence._owner._manager._mngSlot1);
			if (charData != null)
			{
				if (0 < essence._owner._manager._getEssence)
				{
					if (_essenceGet.activeSelf == false)
					{
						_essenceGet.SetActive(true);
					}
				}
				else
				{
					if (_essenceGet.activeSelf == true)
					{
						_essenceGet.SetActive(false);
					}
				}
			}
			else
			{
				if (_essenceGet.activeSelf == true)
				{
					_essenceGet.SetActive(false);
				}
			}
		}

		// The collectable badge shows the icon of this essence type.
		if (_essenceGet.activeSelf == true)
		{
			UISprite essenceIcon = _essenceGet.GetComponent<UISprite>();
			essenceIcon.spriteName = essence.GetIconName();
		}

		// New marks a supplier whose last owner seen is neither the player nor its current owner,
		// and it replaces the Others badge.
		if (_world._findEssenceLastOwner != Global.Instance._GameData._userId && _world._findEssenceLastOwner != essence._owner._userId)
		{
			if (_essenceNew.activeSelf == false)
			{
				_essenceNew.SetActive(true);
			}

			if (_essenceOther.activeSelf == true)
			{
				_essenceOther.SetActive(false);
			}
		}
		else
		{
			if (_essenceNew.activeSelf == true)
			{
				_essenceNew.SetActive(false);
			}
		}

		// Set only when Lose goes from hidden to shown, so QuickNotice.AddSupplier runs once per
		// appearance rather than on every refresh. The No branch below can cancel it within the
		// same call.
		bool isEssenceOffenseRegist = false;

		if (essence._owner._userId == Global.Instance._GameData._userId && 0 < essence._owner._getOffense)
		{
			if (_essenceLose.activeSelf == false)
			{
				_essenceLose.SetActive(true);
				isEssenceOffenseRegist = true;
			}

			if (_essenceOther.activeSelf == true)
			{
				_essenceOther.SetActive(false);
			}
		}
		else
		{
			if (_essenceLose.activeSelf == true)
			{
				_essenceLose.SetActive(false);
				isEssenceOffenseRegist = false;
			}
		}

		essenceProtection = essence._limitTime - timeNow;
		// No covers a full supplier, a _limitTime less than a second away or already past, and a
		// supplier without an owner. It replaces Others, Win, Lose and New.
		if ((essence._essence >= essence._maxEssence) || (essenceProtection.TotalSeconds < 1) || (essence._owner._userId < 1))
		{
			if (_essenceNo.activeSelf== false)
			{
				_essenceNo.SetActive(true);
			}

			if (_essenceOther.activeSelf == true)
			{
				_essenceOther.SetActive(false);
			}

			_essenceWinLabel.text = string.Empty;
			if (_essenceWin.activeSelf == true)
			{
				_essenceWin.SetActive(false);
			}

			if (_essenceLose.activeSelf == true)
			{
				_essenceLose.SetActive(false);
				isEssenceOffenseRegist = false;
			}

			if (_essenceNew.activeSelf == true)
			{
				_essenceNew.SetActive(false);
			}
		}
		else
		{
			if (_essenceNo.activeSelf == true)
			{
				_essenceNo.SetActive(false);
			}
		}

		// The shield counts down to _protectionTime and hides while any other badge shows. From 1
		// hour up it shows whole hours, so 2 h 59 min shows 2; under an hour it shows the minutes.
		// A difference of exactly 0 matches neither branch and leaves the shield as it was.
		TimeSpan timeDiff = essence._protectionTime - DateTime.UtcNow.AddHours(9);
		if (_essenceNo.activeSelf || _essenceGet.activeSelf || _essenceOther.activeSelf || _essenceLose.activeSelf || _essenceNew.activeSelf || timeDiff.TotalMilliseconds < 0)
		{
			_essenceShiled.SetActive(false);
		}
		else if (0 < timeDiff.TotalMilliseconds)
		{
			_essenceShiled.SetActive(true);

			if (1 <= timeDiff.TotalHours)
			{
				_essenceShiledLabel.text = string.Format(TableManager.String(55509), (int)timeDiff.TotalHours);
			}
			else
			{
				_essenceShiledLabel.text = string.Format(TableManager.String(55510), timeDiff.Minutes);
			}
		}

		if (isEssenceOffenseRegist)
		{
			QuickNotice.AddSupplier(essence._idx, essence._essenceId);
		}
	}

	public void UpdateEssence()
	{
		// Asks the server to recalculate production at most every 4 seconds. It requires the
		// player to be both last owner and current owner, a character in manager slot 1, material
		// set, and a supplier that is not full. The timer resets even when a later check returns.
		if (Global.Instance._isBackToLogin)
			return;

		if (prevSeconds_EssenceGet == -1 || 4 <= ((int)System.Math.Truncate(Time.time) - prevSeconds_EssenceGet))
			prevSeconds_EssenceGet = (int)System.Math.Truncate(Time.time);
		else
			return;

		if (Global.Instance._GameData._expeditionInfo._isExpedition == true) // 원정에서는 사용 안함
			return;


		Inventory inven = Global.Instance.GetInventory();
		World world = inven.GetWorld(_worldID);
		if (world == null)
			return;

		_world = world;
		if (_world._findEssenceIdx < 1)
			return;

		long lastPlayerUserId = Global.Instance._GameData._userId;
		if (lastPlayerUserId != _world._findEssenceLastOwner)  // 라스트플레이어의 유저 아이디가 내 유저아이디와 같을때만 클라이언트에서 정수 갱신
			return;

		Essence essence = inven.GetEssence(_world._findEssenceIdx);
		if (essence == null)
			return;

		long playerUserId = Global.Instance._GameData._userId;
		if (playerUserId != essence._owner._userId)
			return;

		if (essence._owner._manager._mngSlot1 < 1)
			return;

		if (essence._owner._manager._setMaterial < 1)
			return;

		if (essence._essence >= essence._maxEssence)
			return;

		if (essence._owner._userId < 1)
			return;

	//==================================================================

		WWWCalcEssence www = WebConnector.Instance.Add<WWWCalcEssence>();
		www._inputParam._essenceIdx = _world._findEssenceIdx;
		www.Req();
	}

	/// <summary>
	/// Spawns the floating reward for collected essence at _essenceGetPos, then reparents it to the
	/// area; {0:N0} groups digits by the current culture. The end callback destroys the animated
	/// Reward panel's parent, the spawned effect. InitEssenceIcon must already have run, so
	/// _essenceGetPos and _essenceGetFx are set.
	/// </summary>
	public void AddEssenceGetFx(long getEssence)
	{
		if (_initialize == false)
		{
			//초기화 되지 않았다면 스킵
			return;
		}

		if (IsShow() == false)
			return;

		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;
		}

		Inventory inven = Global.Instance.GetInventory();
		World world = inven.GetWorld(_worldID);
		if (world == null)
			return;

		_world = world;
		if (_world._findEssenceIdx < 1)
			return;

		Essence essence = inven.GetEssence(_world._findEssenceIdx);
		if (essence == null)
			return;

		GameObject fx = NGUITools.AddChild(_essenceGetPos, _essenceGetFx);
		fx.transform.parent = transform;
		Transform addedPanel = fx.transform.FindChild("Reward");

		UISprite chaosRush = addedPanel.FindChild("Icon").GetComponent<UISprite>();
		chaosRush.spriteName = essence.GetIconName();
		chaosRush.gameObject.SetActive(true);

		UILabel chaosRushValue = addedPanel.FindChild("Label").GetComponent<UILabel>();
		chaosRushValue.text = string.Format("+{0:N0}", getEssence);
		chaosRushValue.gameObject.SetActive(true);

		AnimationSequence addedPanelSeqAni = addedPanel.gameObject.AddComponent<AnimationSequence>();
		addedPanelSeqAni.PlaySequence("Ani_ExpeditionVisitorReward", AddEssenceGetFxEnd);
	}

	private void AddEssenceGetFxEnd(GameObject obj)
	{
		Destroy(obj.transform.parent.gameObject);
	}

	/// <summary>
	/// Spawns nCount reward effects, each labelled with the integer share nGetMoney / nCount and
	/// started 0.1 s after the previous one. 1000 over 3 gives three +333 labels at 0, 0.1 and 0.2
	/// s, and the remainder is dropped. With nCount 0 the loop does not run and no division
	/// happens.
	/// </summary>
	public void AddEssenceDefenceGetFx(int nCount, int nGetMoney)
	{
		if (_initialize == false)
			return;

		if (IsShow() == false)
			return;

		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;
		}

		Inventory inven = Global.Instance.GetInventory();
		World world = inven.GetWorld(_worldID);
		if (world == null)
			return;

		_world = world;
		if (_world._findEssenceIdx < 1)
			return;

		Essence essence = inven.GetEssence(_world._findEssenceIdx);
		if (essence == null)
			return;

		for (int i = 0; i < nCount; i++)
		{
			GameObject fx = NGUITools.AddChild(_essenceGetPos, ResManager.GetObject("Prefab/Object/", "Prefab_ExpeditionVisitorReward"));
			fx.transform.parent = transform;

			UILabel chaosRushValue = fx.transform.Find("Reward").Find("Label").GetComponent<UILabel>();
			int nTempGetMoney = nGetMoney / nCount;
			chaosRushValue.text = string.Format("+{0:N0}", nTempGetMoney);

			AnimationSequence addedPanelSeqAni = fx.transform.Find("Reward").gameObject.AddComponent<AnimationSequence>();
			addedPanelSeqAni.PlaySequence("Ani_ExpeditionVisitorReward", 0.1f * (float)i, AddEssenceDefenceGetFxEnd);
		}
	}

	private void AddEssenceDefenceGetFxEnd(GameObject obj)
	{
		Destroy(obj.transform.parent.gameObject);
	}
	#endregion

	//월드의 위치또한 옮겨갈 수 있다.....
	public void UpdateState()
	{
		// Rebuilds the area's visible widgets from the current World. Everything under the info,
		// dungeon and etc roots is hidden first, then each part is switched back on as the data
		// calls for; any widget not re-enabled below stays off.
		if (_initialize == false)
		{
			//초기화 되지 않았다면 스킵
			return;
		}

		if (IsShow() == false)
			return;

		// Update Info
		Util.ActiveChild(_infoRoot, false);

		if (null != _dungeonRoot)
		{
			Util.ActiveChild(_dungeonRoot, false);
		}
		Util.ActiveChild(_etcRoot, false);
		// Re-read on every rebuild. _designWorld must be found, since its name is read below
		// without a check.
		_world = Global.Instance.GetInventory().GetWorld(_worldID);
		_designWorld = TableManager.Instance.GetWorld(_worldID);

		Transform normal = _infoRoot.transform.FindChild("Normal");
		normal.gameObject.SetActive(true);
		UILabel areaName = normal.FindChild("Name").GetComponent<UILabel>();
		areaName.text = TableManager.String(_designWorld._name);
		GameObject newObj = normal.FindChild("New").gameObject;
		GameObject lockObj = _infoRoot.transform.FindChild("Lock").gameObject;
		// The tint is left alone while the fast-search green is on, so that highlight survives
		// rebuilds. LOCK dims the sprite to gray and shows the Lock badge. OPEN turns it orange
		// with the New badge. SEARCH_POSSIBLE uses white.
		if (_isPossibleSearchWorld == (int)AREA_STATE1.LOCK)
		{
			if (_worldSprite.color != _fastSearchColor)
			{
				_worldSprite.color = new Color(61 / 255.0f, 61 / 255.0f, 61 / 255.0f);
				newObj.SetActive(false);
				lockObj.SetActive(true);
			}
		}
		else
		{
			if (_worldSprite.color != _fastSearchColor)
			{
				if (_isPossibleSearchWorld == (int)AREA_STATE1.OPEN)
				{
					_worldSprite.color = new Color(244 / 255.0f, 168 / 255.0f, 54 / 255.0f);
					newObj.SetActive(true);
				}
				else
				{
					_worldSprite.color = Color.white;
					newObj.SetActive(false);
				}
			}

			// Only a known world gets dungeon, monster, search, camp and suppressor widgets.
			// Without one, the design table decides whether the MonsterDefense button appears.
			if (_world != null)
			{
				DesignDungeon designDungeon = null;
				//던전이 등록되어 있다면 아이콘이 나와있도록 하기위해 동작시킴.
				if (_world._findDungeonId > 0 || _world._dungeonIdx > 0)
				{
					if (_world._findDungeonId > 0)
					{
						designDungeon = TableManager.Instance.GetDungeon(_world._findDungeonId);
					}
					else if (_world._dungeonIdx > 0)
					{
						Dungeon it = Global.Instance._GameData._inventory.GetDungeon(_world._dungeonIdx);
						if (it != null)
						{
							designDungeon = it.GetDesignDungeon();
						}
					}

					InitDungeonIcon(designDungeon);
				}

				TimeSpan dungeonRemain = _world._findDungeonRemain;
				// A found dungeon with time left shows its icon and the limit timer. Otherwise, an
				// owned dungeon (_dungeonIdx) shows its icon with the extend and evolution marks;
				// in that branch designDungeon comes from the lookup above.
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false && null != _dungeonRoot && 0 < _world._findDungeonId && 0 < dungeonRemain.TotalMilliseconds)
				{
					UISprite dungeon = _dungeonRoot.transform.FindChild("Dungeon").GetComponent<UISprite>();

					UIButton dungeonButton = dungeon.transform.GetComponent<UIButton>();
					designDungeon.SetDungeonIcon(dungeon, dungeonButton);
					dungeon.gameObject.SetActive(true);

					_dungeonLimitTime.gameObject.SetActive(true);
				}
				else
				{
					if (null != _dungeonLimitTime)
					{
						_dungeonLimitTime.gameObject.SetActive(false);
					}
					if (_world._dungeonIdx > 0)
					{
						UISprite dungeon = _dungeonRoot.transform.FindChild("Dungeon").GetComponent<UISprite>();
						UIButton dungeonButton = dungeon.transform.GetComponent<UIButton>();

						Dungeon it = Global.Instance._GameData._inventory.GetDungeon(_world._dungeonIdx);
						if (it != null)
						{
							designDungeon.SetDungeonIcon(dungeon, dungeonButton);
							dungeon.gameObject.SetActive(true);

							// New shows only for designs that need an extend item, and then as
							// PopupDungeon.UpdateExtendAble reports. New2 does the same for
							// evolution when the design lists remodeling targets.
							if (designDungeon._needExtendItemType > 0)
							{
								dungeon.transform.FindChild("New").gameObject.SetActive(PopupDungeon.UpdateExtendAble(_world._dungeonIdx));
							}
							else
							{
								dungeon.transform.FindChild("New").gameObject.SetActive(false);
							}
							if (designDungeon._canRemodelingDungeonIdList.Count > 0) // 진화 New 표기
							{
								dungeon.transform.FindChild("New2").gameObject.SetActive(PopupDungeon.UpdateEvolutionAble(_world._dungeonIdx));
							}
							else
							{
								dungeon.transform.FindChild("New2").gameObject.SetActive(false);
							}

							//요새는 요새 프리팹에서 이름 파는 오브젝트를 할당하여 사용.
							if (designDungeon._type == DesignDungeon.Type.Fortress)
							{
								// Fortress icons carry their own Name label. areaName is repointed
								// to it and shows the dungeon's name instead of the area name.
								areaName = dungeon.transform.Find("Name").GetComponent<UILabel>();
								areaName.gameObject.SetActive(true);
								areaName.text = TableManager.String(designDungeon._name);
							}
						}
					}
				}

				// A found monster runs UpdateFindedMonsterState, which picks the plain or search
				// variant of the monster or boss icon. Without one, all four timers stay off.
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false && 0 < _world._findMonsterId)
				{
					UpdateFindedMonsterState(_world._findMonsterId);
				}
				else
				{
					_monsterLimitTime.gameObject.SetActive(false);
					_searchMonsterLimitTime.gameObject.SetActive(false);
					_bossMonsterLimitTime.gameObject.SetActive(false);
					_searchBossMonsterLimitTime.gameObject.SetActive(false);
				}

				//캐릭터가 할당되어있으면 캐릭터가 검색을 진행한다.
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false && _world._charIdx > 0)
				{
					// With a character exploring, exactly one search widget is shown, chosen by
					// which monster variant UpdateFindedMonsterState just enabled. areaName is
					// repointed to that widget's turn label.
					Transform temp = null;
					if (_searchMonster.activeSelf)
					{
						temp = _etcRoot.transform.FindChild("Monster&Search");
						areaName = _searchMonsterTurn;
					}
					else if (_searchBossMonster.activeSelf)
					{
						temp = _etcRoot.transform.FindChild("Boss&Search");
						areaName = _searchBossMonsterTurn;
						_searchBossMonsterLimitTime.gameObject.SetActive(true);
					}
					else
					{
						temp = _etcRoot.transform.FindChild("SearchCharacter");
						areaName = temp.FindChild("Searching").FindChild("Turn").GetComponent<UILabel>();
					}

					temp.gameObject.SetActive(true);

					UISprite complete = temp.FindChild("Searching").FindChild("Complete").GetComponent<UISprite>();
					UISprite progress = temp.FindChild("Searching").FindChild("Progress").FindChild("Foreground").GetComponent<UISprite>();

					// The search is over when no turns remain. The finished case hands the
					// Complete sprite to the spine; otherwise the progress bar's Foreground sprite
					// is passed.
					int leftTurn = GetLeftTurn();
					bool isEnd = leftTurn <= 0 ? true : false;
					UIWidget spineAniType = null;
					if (isEnd)
					{
						spineAniType = complete;
					}
					else
					{
						spineAniType = progress;
					}
					// 스파인 UI로 바뀌면서 게이지 처리가 적용 안됨. 평소엔 안보이도록 하고 스파인이 그 부분에 넣어지게 변경.
					if (_searchMonster.activeSelf)
					{
						// Both search variants take their timer from _findMonsterRemain.
						TimeSpan monsterRemain = _world._findMonsterRemain;
						_searchMonsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemain.Hours, monsterRemain.Minutes);
						_searchMonsterTurn.text = 0 < leftTurn ? string.Format(TableManager.String(51301), leftTurn) : TableManager.String(51257);
					}
					else if (_searchBossMonster.activeSelf)
					{
						TimeSpan bossRemain = _world._findMonsterRemain;

						if (_bossData == null)
						{
							_searchBossMonsterLimitTime.text = string.Empty;
						}
						else if (_bossData != null && 1 > _bossData._hp)
						{
							_searchBossMonsterLimitTime.text = TableManager.String(51315);
						}
						else
						{
							_searchBossMonsterLimitTime.text = string.Format("{0:00}:{1:00}", bossRemain.Hours, bossRemain.Minutes);
						}

						_searchBossMonsterTurn.text = 0 < leftTurn ? string.Format(TableManager.String(51301), leftTurn) : TableManager.String(51257);
					}
					else
					{
						areaName.text = 0 < leftTurn ? string.Format(TableManager.String(51301), leftTurn) : TableManager.String(51257);
					}

					// While turns remain, the progress bar is reset with the same formula Update
					// uses. Once done, the Complete sprite replaces the bar and its value is set
					// to 1.
					if (0 < leftTurn)
					{
						complete.gameObject.SetActive(false);
						progress.transform.parent.gameObject.SetActive(true);
						areaName.gameObject.SetActive(true);

						// Parses the same SCHEDULE_TURNTIME config that Awake stored in
						// _scheduleTurnTime.
						int turnTimeSec = int.Parse(TableManager.Instance.GetGameConfig("SCHEDULE_TURNTIME"));
						int nowCharactorNeedTimeSec = leftTurn * turnTimeSec;
						int maxTurn = GetMaxTurn();
						int totalCharactorNeedTimeSec = maxTurn * turnTimeSec;

						DateTime timeNow = DateTime.UtcNow.AddHours(9); //KR TIME
						TimeSpan timeDiff = timeNow - Scheduler.Instance._data._lastChangeTime;
						int diff = (int)(System.Math.Truncate(timeDiff.TotalSeconds));
						if (diff > turnTimeSec) diff = turnTimeSec;		//턴간격 보다 많이 나올수는 없음
						if (diff < 0) diff = 0;							//-조건은 시간 정보가 이상해서

						int resultSec = nowCharactorNeedTimeSec - diff;
						if (resultSec < 0) resultSec = 0;

						//프로세스 수치를 초기화 시켜준다.
						if (_searchMonster.activeSelf)
						{
							_searchMonsterProgress.value = (float)resultSec / totalCharactorNeedTimeSec;
						}
						else if (_searchBossMonster.activeSelf)
						{
							_searchBossMonsterProgress.value = (float)resultSec / totalCharactorNeedTimeSec;
						}
						else
						{
							_searchProgress.value = (float)resultSec / totalCharactorNeedTimeSec;
						}
					}
					else
					{
						complete.gameObject.SetActive(true);
						progress.transform.parent.gameObject.SetActive(false);
						areaName.gameObject.SetActive(false);

						//프로세스 바 꽉 채워준다.
						if (_searchMonster.activeSelf)
						{
							_searchMonsterProgress.value = 1;
						}
						else if (_searchBossMonster.activeSelf)
						{
							_searchBossMonsterProgress.value = 1;
						}
						else
						{
							_searchProgress.value = 1;
						}
					}

					// The exploring character must exist in the inventory; its design data
					// supplies the spine folder and data.
					Character ch = Global.Instance.GetInventory().GetCharacterData(_world._charIdx);

					DesignCharacter designChar = ch.getDesignData();
					Transform spine = temp.FindChild("Spine");

					// The spine is created on the first rebuild and reused afterwards,
					// re-initialised each time with the current character and sprite. On reuse,
					// SetWin plays only if the run animation is current and the search has ended.
					// SetRun restarts the run while turns remain.
					if (spine.childCount == 0)
					{
						GameObject spineObject = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");

						_searchSpineObject = NGUITools.AddChild(spine.gameObject, spineObject);
						_searchSpineObject.name = "SearchCharacter";
						ObjectSpine com = _searchSpineObject.GetComponent<ObjectSpine>();
						com.Init(designChar._spineFolder, designChar._spineData, ObjectSpine.Animation.run, spineAniType);
						com.SetRenderQValue(2);
						com.SetScale(96);
						if (isEnd)
						{
							com.SetWin();
						}
					}
					else //변경사항이 있으면 바꿔준다.
					{
						_searchSpineObject = spine.GetChild(0).gameObject;
						ObjectSpine com = _searchSpineObject.GetComponent<ObjectSpine>();
						com.Init(designChar._spineFolder, designChar._spineData, ObjectSpine.Animation.run, spineAniType);
						com.SetRenderQValue(2);
						com.SetScale(96);

						if (com.GetCurrentAnimation() == ObjectSpine.Animation.run && isEnd == true) //달려가는 중일때만 UI에 알려가면서 변경시킴.
						{
							com.SetWin();
						}
						else if (isEnd == false)
						{
							com.SetRun(); // 다시 해야하지만 아직 안하는 상황이므로 한번 끊어줌.
						}
					}
				}
				else
				{
					// With no character exploring, the spine is removed from the shown search
					// widget's Spine child, and the cached reference is dropped so
					// UpdateSearchSpinObj stops toggling it.
					Transform search = null;
					if (_searchMonster.activeSelf)
					{
						search = _etcRoot.transform.FindChild("Monster&Search");
					}
					else if (_searchBossMonster.activeSelf)
					{
						search = _etcRoot.transform.FindChild("Boss&Search");
					}
					else
					{
						search = _etcRoot.transform.FindChild("SearchCharacter");
					}

					// 스파인 삭제시 좀비 메모리 생기는 것 Destroy(_searchSpineObject) => 로케이션만 변경(RemoveChild)
					Transform searchSpineObject = search.FindChild("Spine");
					if (searchSpineObject != null)
					{
						Util.RemoveChild(searchSpineObject, false);
					}

					_searchSpineObject = null;

					//몬스터 남은시간 갱신
					if (Global.Instance._GameData._expeditionInfo._isExpedition == false && 0 < _world._findMonsterId)
					{
						// Refreshes the timer of a non-boss found monster; boss timers are left to
						// UpdateBossState and UpdateMonsterState.
						TimeSpan monsterRemain = _world._findMonsterRemain;
						DesignMonster monster = TableManager.Instance.GetMonster(_world._findMonsterId);
						if (monster != null && monster._isBoss == DESIGN_MONETER_BOSS._YES)
						{
							// 보스일 경우에는 보스에서 체크하므로 스킵
						}
						else
						{
							if (_monsterLimitTime.gameObject.activeSelf)
							{
								_monsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemain.Hours, monsterRemain.Minutes);
							}
							else if (_bossMonsterLimitTime.gameObject.activeSelf)
							{
								if (_bossData == null)
								{
									_bossMonsterLimitTime.text = string.Empty;
								}
								else if (_bossData != null && 1 > _bossData._hp)
								{
									_bossMonsterLimitTime.text = string.Format(TableManager.String(51303), TableManager.String(51315));
								}
								else
								{
									_bossMonsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemain.Hours, monsterRemain.Minutes);
								}
							}
						}
					}

					// Camp and suppressor icons appear only in this branch, where no character is
					// exploring.
					if (Global.Instance._GameData._expeditionInfo._isExpedition == false)
					{
						if (0 < _world._campId)
						{
							UpdateCamp();
						}

						if (0 < _world._suppressorIdx)
						{
							UpdateSuppressor();
						}
					}
				}

				// 던전이 있는 경우만 이벤트 정보를 갱신
				if (null != _dungeonRoot && _dungeonRoot.activeInHierarchy)
				{
					UpdateDungeonEventState(_world._dungeonIdx);
				}
			}
			else
			{
				//월드 데이터가 없으면 디자인 데이터를 가져온다.
				DesignWorld designWorld = TableManager.Instance.GetWorld(_worldID);
				if (designWorld.IsMonsterDefense())
				{
					_etcRoot.transform.FindChild("MonsterDefense").gameObject.SetActive(true);
				}
			}
		}

		// FastPoint is shown only while the fast search popup is open.
		bool select = PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.FastSearch);
		transform.FindChild("FastPoint").gameObject.SetActive(select);

		// Runs on every rebuild, even when the world is locked or has no World data.
		UpdateSenarioReward();
	}

	/// <summary>
	/// Shows the reward card for the first scenario of this world whose last step has a reward. A
	/// complete scenario destroys the ScenarioReward marker; otherwise the marker and its ItemCard
	/// are created on first use and reused after. Steps that are missing or have reward id 0 are
	/// skipped, and a null list removes the marker.
	/// </summary>
	public void UpdateSenarioReward()
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
			return;

		// Areas without a DungeonPosition child show no scenario reward.
		Transform pos = transform.FindChild("DungeonPosition");
		if (pos == null)
			return;

		pos = pos.FindChild("ScenarioReward");
		List<int> scenarioList = TableManager.Instance.getScenarioListFromWorldID(0, _worldID);
		if (scenarioList != null)
		{
			DesignScenario lastStep = null;
			foreach (int id in scenarioList)
			{
				lastStep = TableManager.Instance.getScenarioLastStep(id);
				if (lastStep == null)
					continue;

				if (lastStep._rewardID == 0)
					continue;

				if (Scenario.IsScenarioComplete(id) == true)
				{
					if (pos != null)
					{
						Destroy(pos.gameObject);
					}

					break;
				}

				GameObject obj = null;
				if (pos == null)
				{
					GameObject rewardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ScenarioReward");
					obj = NGUITools.AddChild(transform.FindChild("DungeonPosition").gameObject, rewardPrefab);
					obj.name = "ScenarioReward";
				}
				else
				{
					obj = pos.gameObject;
				}

				Transform itemPos = obj.transform.FindChild("ItemPosition");
				ItemCard card = null;
				if (itemPos.childCount == 0)
				{
					GameObject itemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
					card = NGUITools.AddChild(itemPos.gameObject, itemPrefab).GetComponent<ItemCard>();
				}
				else
				{
					card = itemPos.GetChild(0).GetComponent<ItemCard>();
				}

				DesignItem designData = TableManager.Instance.GetDesignItem(lastStep._rewardID);
				if (designData != null)
				{
					// The card is filled from a fresh Item built from the step's reward id and
					// count. A reward id not found in the item table leaves the card as it was.
					Item data = new Item();
					data._designId = lastStep._rewardID;
					data._count = lastStep._rewardValue;
					data._isCondition = true;
					card.setCard(data, BaseCard.CardType.Item_Normal);
				}

				// Only the first scenario with a reward is considered; the loop stops after it
				// either way.
				break;
			}
		}
		else
		{
			if (pos != null)
			{
				Destroy(pos.gameObject);
			}
		}
	}

	/// <summary>
	/// Counts collider overlaps, and the first one makes the area visible. On the very first
	/// visibility, InitArea builds the widgets and runs the initial updates; later ones re-show the
	/// roots and run UpdateEssenceState and UpdateState. With two colliders, entering both gives 2,
	/// and leaving one gives 1 with the area still shown.
	/// </summary>
	public void TriggerEnter()
	{
		_curShowColliderCount++;

		if (_curShowColliderCount > _colliderCount)
		{
			_curShowColliderCount = _colliderCount;
		}

		if (_curShowColliderCount >= 1 && _worldSprite.enabled == false)
		{
			if (_initialize == false)
			{
				_worldSprite.enabled = true;
				InitArea();
				_infoRoot.SetActive(true);
				if (null != _dungeonRoot)
				{
					_dungeonRoot.SetActive(true);
				}
				_etcRoot.SetActive(true);
				UpdateEssenceState();
			}
			else
			{
				_worldSprite.enabled = true;
				_infoRoot.SetActive(true);
				if (null != _dungeonRoot)
				{
					_dungeonRoot.SetActive(true);
				}
				_etcRoot.SetActive(true);
				UpdateEssenceState();
				// 던전 아이콘을 위해 추가함.
				UpdateState();
			}
		}
	}

	/// <summary>
	/// Hides the sprite and the roots once no collider overlaps. The essence root is hidden too,
	/// and UpdateEssenceState shows it again on the next enter. Outside world 1, the camp and
	/// suppressor roots sit under the etc root and hide with it.
	/// </summary>
	public void TriggerExit()
	{
		_curShowColliderCount--;

		if (_curShowColliderCount < 0)
		{
			_curShowColliderCount = 0;
		}

		if (_curShowColliderCount <= 0 && _worldSprite.enabled == true)
		{
			_worldSprite.enabled = false;

			if (_infoRoot != null)
			{
				_infoRoot.SetActive(false);
			}

			if (_dungeonRoot != null)
			{
				_dungeonRoot.SetActive(false);
			}

			if (_etcRoot != null)
			{
				_etcRoot.SetActive(false);
			}

			if (_essenceRoot != null)
			{
				_essenceRoot.SetActive(false);
			}
		}
	}

	public bool IsShow()
	{
		// A missing sprite counts as hidden, so every update gated on IsShow stays off.
		if (null == _worldSprite)
		{
			return false;
		}

		return _worldSprite.enabled;
	}

	/// <summary>
	/// Routes button presses by the pressed object's name. Dungeon, monster, boss, search, visitor
	/// and essence buttons need a World, and MonsterDefense needs there to be none. The SelectArea
	/// tag, CampIcon and RewardStack are checked after that chain, for any press.
	/// </summary>
	public void WorldMessage(UIButton btn)
	{
		if (_world != null)
		{
			if (btn.gameObject.name.Equals("Dungeon"))
			{
				// For an owned dungeon, a running event (attacked, collapse or strike) opens its
				// event popup first and returns. On an expedition the dungeon is requested from
				// the server; otherwise the Normal/Special or Fortress popup opens.
				Dungeon curDungeon = Global.Instance.GetInventory().GetDungeon(_world._dungeonIdx);

				if (curDungeon != null)
				{
					if (Global.Instance._GameData._expeditionInfo._isExpedition == false && Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_world._dungeonIdx))
					{
						DungeonEvent dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[_world._dungeonIdx];
						if (dungeonEvent.isEventTime(true))
						{
							Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_world._dungeonIdx);
							if (dungeonEvent is DungeonEventAttacked)
							{
								PopupDungeonEventAttacked popup = PopupManager.Instance.Show<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked, Define.PopupAnimation.Open, true);
								popup.InitPopup(dungeon);
							}
							else if (dungeonEvent is DungeonEventCollapse)
							{
								PopupDungeonEventCollapse popup = PopupManager.Instance.Show<PopupDungeonEventCollapse>(PopupManager.PopupType.DungeonEvent_Collapse, Define.PopupAnimation.Open, true);
								popup.InitPopup(dungeon);
							}
							else if (dungeonEvent is DungeonEventStrike)
							{
								PopupDungeonEventStrike popup = PopupManager.Instance.Show<PopupDungeonEventStrike>(PopupManager.PopupType.DungeonEvent_Strike, Define.PopupAnimation.Open, true);
								popup.InitPopup(dungeon);
							}

							return;
						}
					}

					// Both the expedition type and the active flag must hold. A running expedition
					// event blocks the request and only shows a message.
					if (Global.Instance._GameData._expeditionInfo._type == ExpeditionInfo.eType.expedition && Global.Instance._GameData._expeditionInfo._isExpedition == true)
					{
						bool isIssue = false;
						// 원정중 갱신 이벤트가 있으면 보상 보지 못하도록 설정 메시지 출력 후 그냥 넘어간다 - 갱신 이벤트를 보게 만들기 위해.
						if (Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(_world._dungeonIdx))
						{
							DungeonEvent dungeonEvent = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[_world._dungeonIdx];
							if (dungeonEvent != null && dungeonEvent.isEventTime(true))
							{
								if (dungeonEvent is DungeonEventAttacked)
								{
									InstanceMsg.Instance.AddMsg(60702, InstanceMsg.Position.Top, 1.0f);
								}
								else if (dungeonEvent is DungeonEventCollapse)
								{
									InstanceMsg.Instance.AddMsg(60722, InstanceMsg.Position.Top, 1.0f);
								}
								else if (dungeonEvent is DungeonEventStrike)
								{
									InstanceMsg.Instance.AddMsg(60742, InstanceMsg.Position.Top, 1.0f);
								}

								isIssue = true;
							}
						}

						if (false == isIssue)
						{
							WWWExpeditionGetDungeon www = WebConnector.Instance.Add<WWWExpeditionGetDungeon>();
							www._inputParam._dungeonIdx = _world._dungeonIdx;
							www._reqButton = btn;
							www.Req();
						}
					}
					else
					{
						DesignDungeon designDun = curDungeon.GetDesignDungeon();
						if (designDun._type == DesignDungeon.Type.Normal || designDun._type == DesignDungeon.Type.Special)
						{
							PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
							popup.InitPopup(_world._dungeonIdx, false, PopupDungeon.Tab.State);
						}
						else if (designDun._type == DesignDungeon.Type.Fortress)
						{
							PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
							popup.InitPopup(_world._dungeonIdx, false, PopupDungeonFortress.Tab.State);
						}
					}
				}
				else
				{
					// With no owned dungeon, the found dungeon opens its occupy popup; on an
					// expedition a message is shown instead.
					if (Global.Instance._GameData._expeditionInfo._isExpedition)
					{
						InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1);
						return;
					}

					DesignDungeon designDun = TableManager.Instance.GetDungeon(_world._findDungeonId);
					if (designDun._type == DesignDungeon.Type.Normal || designDun._type == DesignDungeon.Type.Special)
					{
						PopupDungeonOccupy popUp = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Open, true);
						popUp.InitPopup(_world._worldId, _world._findDungeonId);
					}
					else if (designDun._type == DesignDungeon.Type.Fortress)
					{
						PopupDungeonFortressOccupy popUp = PopupManager.Instance.Show<PopupDungeonFortressOccupy>(PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Open, true);
						popUp.InitPopup(_world._worldId, _world._findDungeonId);
					}
				}
			}
			else if (btn.gameObject.name.Equals("Monster"))
			{
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false)
				{
					DesignMonster monster = TableManager.Instance.GetMonster(_world._findMonsterId);
					if (monster != null)
					{
						PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
						popup.InitPopup(_world, null);
					}
				}
			}
			else if (btn.gameObject.name.Equals("BossMonster"))
			{
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false)
				{
					DesignMonster monster = TableManager.Instance.GetMonster(_world._findMonsterId);
					if (monster != null && monster._isBoss == DESIGN_MONETER_BOSS._YES)
					{
						// A beaten boss (hp below 1) claims its reward unless the inventory is
						// full, and a living one re-requests its state with reqType 0. Without
						// boss data the press does nothing.
						if (_bossData != null)
						{
							if (1 > _bossData._hp)
							{
								// Reward
								if (Global.Instance._GameData.isItemFull(0))
								{
									InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1.0f);
									return;
								}

								WWWGetWorldBossReward www = WebConnector.Instance.Add<WWWGetWorldBossReward>();
								www._inputParam._bossIdx = _bossData._idx;
								www._reqButton = btn;
								www.Req();
							}
							else
							{
								// Update
								RequestUpdateBossState(0);
							}
						}
					}
				}
			}
			else if (btn.gameObject.name.Equals("Searching"))
			{
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false)
				{
					// While turns remain, the press opens the search info popup. When the search
					// is done it sends the explore result, which a full inventory blocks with a
					// message.
					int leftTurn = GetLeftTurn();
					if (0 < leftTurn)//아직 검색 진행중
					{
						//검색정보
						PopupSearchInfo popup = PopupManager.Instance.Show<PopupSearchInfo>(PopupManager.PopupType.SearchInfo, Define.PopupAnimation.Open, true);
						popup.InitPopup(_world._worldId);
					}
					else //검색 완료
					{
						if (Global.Instance._GameData.isItemFull(0))
						{
							InstanceMsg.Instance.AddMsg(TableManager.String(53520), InstanceMsg.Position.Center, 1.0f);
							return;
						}
						WWWResultExploreWorld www = WebConnector.Instance.Add<WWWResultExploreWorld>();
						www._inputParam._worldIdx = _world._idx;
						www._inputParam._worldId = _world._worldId;
						www._inputParam._charIdx = _world._charIdx;
						www._inputParam._charId = _world._charId;
						www._inputParam._useCash = false;
						www._inputParam._useExploreAP = false;
						www._reqButton = btn;
						www.Req();
					}
				}
			}
			else if (btn.gameObject.name.Equals("Visitor"))
			{
				// Collects expedition visitor rewards for the owned dungeon, sending its current
				// visitor count.
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false && _world._dungeonIdx > 0)
				{
					Dungeon curDungeon = Global.Instance._GameData._inventory.GetDungeon(_world._dungeonIdx);
					if (curDungeon != null)
					{
						WWWExpeditionReward www = WebConnector.Instance.Add<WWWExpeditionReward>();
						www._inputParam._dungeonIdx = _world._dungeonIdx;
						www._inputParam._expeditionCount = curDungeon._expeditionCount;
						www._reqButton = btn;
						www.Req();
					}
				}
			}
			else if (btn.gameObject.name.Equals("Supplier"))
			{
				// The supplier body requests the essence with a popup and a loading indicator.
				// GetEssence, Win and Lose each send their own request for the same essence index.
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false && 0 < _world._findEssenceIdx)
				{
					WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
					www._inputParam._idxList.Add(_world._findEssenceIdx);
					www._inputParam._openPopup = true;
					www._reqButton = btn;
					www.isCreateIndicator = true;
					www.Req();
				}
			}
			else if (btn.gameObject.name.Equals("GetEssence"))
			{
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false && 0 < _world._findEssenceIdx)
				{
					WWWGetEssenceProduction www = WebConnector.Instance.Add<WWWGetEssenceProduction>();
					www._inputParam._essenceIdx = _world._findEssenceIdx;
					www._inputParam._isClose = false;
					www._reqButton = btn;
					www.Req();
				}
			}
			else if (btn.gameObject.name.Equals("Win"))
			{
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false && 0 < _world._findEssenceIdx)
				{
					WWWGetEssenceDefence www = WebConnector.Instance.Add<WWWGetEssenceDefence>();
					www._inputParam._essenceIdx = _world._findEssenceIdx;
					www._inputParam._isClose = false;
					www._reqButton = btn;
					www.Req();
				}
			}
			else if (btn.gameObject.name.Equals("Lose"))
			{
				if (Global.Instance._GameData._expeditionInfo._isExpedition == false && 0 < _world._findEssenceIdx)
				{
					WWWGetEssenceOffense www = WebConnector.Instance.Add<WWWGetEssenceOffense>();
					www._inputParam._essenceIdx = _world._findEssenceIdx;
					www._reqButton = btn;
					www.Req();
				}
			}
		}
		else
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition == false)
			{
				if (btn.gameObject.name.Equals("MonsterDefense"))
				{
					PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
					List<int> monsters = new List<int>();
					monsters = _designWorld._defenseMonsterList;
					popup.InitPopup(_worldID, monsters, Battle.BattleType.Battle_Open_Region, 0, 0, 0, 0, 0, null, _designWorld._buffSkillList);
					Tutorial.CheckTutorial(DesignTutorial.Group.MonsterDefense);
				}
			}
		}

		// Checked by tag rather than name and outside the World check, so the select button works
		// on areas that have no World yet.
		if (btn.gameObject.tag.Equals("SelectArea"))
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition)
				return;

			PopupSearch popup = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
			popup.InitPopup(_worldID);
		}

		// While the camp runs, the info popup opens. Once _endTime has passed, the camp is
		// reported unless the inventory is full and items are waiting. GetWorldCamp must return a
		// camp here.
		if (btn.gameObject.name.Equals("CampIcon"))
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				return;
			}

			WorldCamp worldCamp = Global.Instance.GetInventory().GetWorldCamp(_worldID);
			TimeSpan timeDiff = worldCamp._endTime - DateTime.UtcNow.AddHours(9);

			if (timeDiff.TotalSeconds > 0)
			{
				PopupCampInfo popup = PopupManager.Instance.Show<PopupCampInfo>(PopupManager.PopupType.CampInfo, Define.PopupAnimation.Open, true);
				popup.InitPopup(_worldID);
			}
			else
			{
				if (Global.Instance._GameData.isItemFull(0) == true && worldCamp._itemCount > 0)
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1.0f);
					return;
				}
				WWWReportWorldCamp2 www = WebConnector.Instance.Add<WWWReportWorldCamp2>();
				www._inputParam._campId = worldCamp._campId;
				www._inputParam._campIdx = worldCamp._campIdx;
				www._inputParam._worldId = worldCamp._worldId;
				www._reqButton = btn;
				www.Req();
			}
		}
		else if (btn.gameObject.name.Equals("RewardStack"))
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				return;
			}

			if (Global.Instance._GameData.isItemFull(0))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1.0f);
				return;
			}
			WorldCamp worldCamp = Global.Instance.GetInventory().GetWorldCamp(_worldID);
			WWWReportWorldCamp2 www = WebConnector.Instance.Add<WWWReportWorldCamp2>();
			www._inputParam._campId = worldCamp._campId;
			www._inputParam._campIdx = worldCamp._campIdx;
			www._inputParam._worldId = worldCamp._worldId;
			www._reqButton = btn;
			www.Req();
		}
	}

	public World GetWorld()
	{
		return _world;
	}

	public DesignWorld GetDesignWorld()
	{
		return _designWorld;
	}

	public GameObject GetDungeonRoot()
	{
		return _dungeonRoot;
	}

	public GameObject GetETCRoot()
	{
		return _etcRoot;
	}

	/// <summary>
	/// Plays the area-open effect. When the FxDestroy sequence ends, EndOpenEffect refreshes this
	/// area and every area in its design's _openAreaList through the current WorldScene's manager.
	/// </summary>
	public void OpenEffect()
	{
		GameObject prefab = ResManager.GetObject("FxData/", "Prefab_OpenWorld");
		GameObject obj = NGUITools.AddChild(gameObject, prefab);

		AnimationSequence seqAni = obj.AddComponent<AnimationSequence>();
		seqAni.PlaySequence("FxDestroy", EndOpenEffect);
	}

	/// <summary>
	/// Plays the monster-attack effect under the etc root. The sequence runs on the axis child, so
	/// EndOpenRegionEffect destroys axis's parent, the spawned effect.
	/// </summary>
	public void OpenRegionEffect()
	{
		GameObject prefab = ResManager.GetObject("FxData/", "Prefab_FX_WorldMonsterAttacked");
		GameObject obj = NGUITools.AddChild(_etcRoot, prefab);

		AnimationSequence seqAni = obj.transform.Find("axis").gameObject.AddComponent<AnimationSequence>();
		seqAni.PlaySequence("Ani_FX_WorldMonsterAttacked", EndOpenRegionEffect);
	}

	public void EndOpenEffect(GameObject obj)
	{
		UpdateWorldInfo();

		DesignWorld designWorld = TableManager.Instance.GetWorld(_worldID);
		foreach (int id in designWorld._openAreaList)
		{
			// Outside a WorldScene the listed areas are not refreshed.
			WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;
			if (null != curScene)
			{
				curScene.GetWorldManager().UpdateWorldState(id);
			}
		}
	}

	public void EndOpenRegionEffect(GameObject obj)
	{
		Destroy(obj.transform.parent.gameObject);
	}

	/// <summary>
	/// 신속탐색기능으로 인해 선택된 마을인지 보여줌.
	/// </summary>
	public void SelectFastSearch(bool select, CompFastSearch.SelectWorldType selectWorldType = CompFastSearch.SelectWorldType.None)
	{
		// Saves the current tint and applies the highlight: green for SelectWorldType.None,
		// matching _fastSearchColor so UpdateState leaves it alone, and red for other types.
		// Deselecting restores the saved tint.
		if (select)
		{
			_beforeColor = _worldSprite.color;
			if (selectWorldType == CompFastSearch.SelectWorldType.None)
			{
				_worldSprite.color = new Color(17 / 255.0f, 229 / 255.0f, 106 / 255.0f);
			}
			else
			{
				_worldSprite.color = Color.red;
			}
		}
		else
		{
			_worldSprite.color = _beforeColor;
		}
	}

	/// <summary>
	/// Turns left = world total turn + character explore turns - shortened turns - scheduler total
	/// turn, floored at 0; 100 + 5 - 1 - 102 gives 2. No World gives 0, which WorldMessage and
	/// UpdateState treat as a finished search.
	/// </summary>
	public int GetLeftTurn()
	{
		if (_world == null)
		{
			return 0;
		}

		int charTurn = Global.Instance.GetInventory().GetExploreTurn(_worldID, _world._charIdx);
		int leftTurn = (int)(_world._totalTurn + charTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn);
		leftTurn = Mathf.Max(0, leftTurn);

		return leftTurn;
	}

	/// <summary>
	/// The full length of the current character's search in turns. Update and UpdateState multiply
	/// it by the turn time to get the progress bar's total seconds.
	/// </summary>
	public int GetMaxTurn()
	{
		if (_world == null)
		{
			return 0;
		}

		int charTurn = Global.Instance.GetInventory().GetExploreTurn(_worldID, _world._charIdx);
		return charTurn;
	}

	/// <summary>
	/// Hides the search spine while CheckOpenPopup with PopupType.None reports a popup, unless the
	/// fast search popup is the one found. It shows the spine again once that check reports none.
	/// </summary>
	private void UpdateSearchSpinObj()
	{
		if (null == _searchSpineObject)
		{
			return;
		}

		bool isPopup = PopupManager.Instance.CheckOpenPopup(PopupManager.PopupType.None);
		if (_searchSpineObject.activeInHierarchy == true && isPopup == true)
		{
			if (PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch) == null)
			{
				_searchSpineObject.SetActive(false);
			}
		}
		else if (_searchSpineObject.activeInHierarchy == false && isPopup == false)
		{
			_searchSpineObject.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the supplier gate object while the fast search popup is open and shows it again once
	/// that popup closes.
	/// </summary>
	private void UpdateEssenceGate()
	{
		if (null == _essenceSwitch)
			return;

		if (null == _essenceGate)
			return;

		bool isPopup = PopupManager.Instance.CheckOpenPopup(PopupManager.PopupType.FastSearch);
		if (_essenceGate.activeSelf == true && isPopup == true)
		{
			_essenceGate.SetActive(false);
		}
		else if (_essenceGate.activeSelf == false && isPopup == false)
		{
			_essenceGate.SetActive(true);
		}
	}

	/// <summary>
	/// Picks between the plain and search variant of the found monster's icon; the plain one is
	/// used on an expedition or with no character exploring. A beaten boss shows its reward, a boss
	/// with time left shows its timer, and an expired one hides both timers. A normal monster's
	/// icon and timer show while time remains.
	/// </summary>
	private void UpdateFindedMonsterState(int findMonsterId)
	{
		DesignMonster monster = TableManager.Instance.GetMonster(findMonsterId);
		if (monster == null)
			return;

		TimeSpan monsterRemain = _world._findMonsterRemain;
		if (monster._isBoss == DESIGN_MONETER_BOSS._YES)
		{
			if (_bossData != null && 1 > _bossData._hp)
			{
				if (Global.Instance._GameData._expeditionInfo._isExpedition || _world._charIdx < 1)
				{
					_bossMonster.SetActive(true);
					_bossMonsterReward.SetActive(true);
					_searchBossMonster.SetActive(false);
					_searchBossMonsterReward.SetActive(false);
				}
				else
				{
					_bossMonster.SetActive(false);
					_bossMonsterReward.SetActive(false);
					_searchBossMonster.SetActive(true);
					_searchBossMonsterReward.SetActive(true);
				}
			}
			else if (0 < monsterRemain.TotalMilliseconds)
			{
				if (Global.Instance._GameData._expeditionInfo._isExpedition || _world._charIdx < 1)
				{
					_bossMonster.SetActive(true);

					if (_bossData == null)
					{
						_bossMonsterLimitTime.text = string.Empty;
					}
					else if (_bossData != null && 1 > _bossData._hp)
					{
						_bossMonsterLimitTime.text = string.Format(TableManager.String(51303), TableManager.String(51315));
					}
					else
					{
						_bossMonsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemain.Hours, monsterRemain.Minutes);
					}

					_bossMonsterLimitTime.gameObject.SetActive(true);
					_searchBossMonster.SetActive(false);
					_searchBossMonsterLimitTime.gameObject.SetActive(false);
				}
				else
				{
					_bossMonster.SetActive(false);
					_bossMonsterLimitTime.gameObject.SetActive(false);
					_searchBossMonster.SetActive(true);
					_searchBossMonsterLimitTime.gameObject.SetActive(true);
				}
			}
			else
			{
				_bossMonsterLimitTime.gameObject.SetActive(false);
				_searchBossMonsterLimitTime.gameObject.SetActive(false);
			}
		}
		else if (0 < monsterRemain.TotalMilliseconds)
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition || _world._charIdx < 1)
			{
				_etcRoot.transform.FindChild("Monster").gameObject.SetActive(true);
				_monsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemain.Hours, monsterRemain.Minutes);
				_monsterLimitTime.gameObject.SetActive(true);
				_searchMonster.SetActive(false);
				_searchMonster.transform.FindChild("Monster").gameObject.SetActive(false);
				_searchMonsterLimitTime.gameObject.SetActive(false);
			}
			else
			{
				_etcRoot.transform.FindChild("Monster").gameObject.SetActive(false);
				_monsterLimitTime.gameObject.SetActive(false);
				_searchMonster.SetActive(true);
				_searchMonster.transform.FindChild("Monster").gameObject.SetActive(true);
				_searchMonsterLimitTime.gameObject.SetActive(true);
			}
		}
		else
		{
			_monsterLimitTime.gameObject.SetActive(false);
			_searchMonsterLimitTime.gameObject.SetActive(false);
		}
	}

	private void UpdateDungeonEventState(long dungeonIdx)
	{
		// Sets the dungeon icon's badges. All five start hidden. An event badge shows while its
		// event is running, taken from the expedition's event table on an expedition and from the
		// inventory's otherwise.
		if (null == _dungeonRoot)
		{
			return;
		}

		Transform attacked = _dungeonRoot.transform.Find("Dungeon").Find("Attacked");
		Transform collapse = _dungeonRoot.transform.Find("Dungeon").Find("Collapse");
		Transform strike = _dungeonRoot.transform.Find("Dungeon").Find("Strike");
		Transform visitor = _dungeonRoot.transform.Find("Dungeon").Find("Visitor");
		Transform nogood = _dungeonRoot.transform.Find("Dungeon").Find("NoGood");

		// 이벤트 체크 ================================================
		attacked.gameObject.SetActive(false);
		collapse.gameObject.SetActive(false);
		strike.gameObject.SetActive(false);
		visitor.gameObject.SetActive(false);
		nogood.gameObject.SetActive(false);

		DungeonEvent dungeonEvent = null;
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			if (Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(dungeonIdx))
			{
				dungeonEvent = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[dungeonIdx];
			}
		}
		else
		{
			if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(dungeonIdx))
			{
				dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[dungeonIdx];
			}
		}

		Dungeon curDungeon = Global.Instance._GameData._inventory.GetDungeon(dungeonIdx);
		if (dungeonEvent is DungeonEventAttacked)
		{
			attacked.gameObject.SetActive(dungeonEvent.isEventTime(true));
		}
		else if (dungeonEvent is DungeonEventCollapse)
		{
			collapse.gameObject.SetActive(dungeonEvent.isEventTime(true));
		}
		else if (dungeonEvent is DungeonEventStrike)
		{
			strike.gameObject.SetActive(dungeonEvent.isEventTime(true));
		}

		//던전에 비용 부족 표시가 들어가도록 수정
		if (attacked.gameObject.activeSelf == false && collapse.gameObject.activeSelf == false && strike.gameObject.activeSelf == false && curDungeon != null)
		{
			// With no event badge, any dungeon state index other than 5 shows NoGood. If NoGood is
			// still off, a design with reserves shows it when the dungeon's reserves are empty,
			// and a design without reserves keeps it off.
			DesignDungeonState designData = curDungeon.GetDungeonState();
			if (designData._index != 5)
			{
				nogood.gameObject.SetActive(true);
			}
		}

		//소모비용이 없을 경우 사용불가 표시로 들어감... 버그..어쩔수없이 비용 없는 것들도 들어가서 테이블에 소모비용 없는 것도 예외처리
		if (nogood.gameObject.activeInHierarchy == false && curDungeon != null)
		{
			DesignDungeon designDungeon = TableManager.Instance.GetDungeon(curDungeon._dungeonId);
			if (designDungeon._reserves > 0)
			{
				nogood.gameObject.SetActive(curDungeon.EmptyReserves());
			}
			else
			{
				nogood.gameObject.SetActive(false);
			}
		}

		if (attacked.gameObject.activeInHierarchy == false && collapse.gameObject.activeInHierarchy == false && strike.gameObject.activeInHierarchy == false && curDungeon != null)
		{
			// Pending visitors show their count when no event badge is up. The expedition reward
			// tutorial starts if no popup or message box is open and it has not been completed.
			if (0 < curDungeon._expeditionCount)
			{
				visitor.gameObject.SetActive(true);
				UILabel chaosRushValue = visitor.transform.Find("Label").GetComponent<UILabel>();
				chaosRushValue.text = string.Format("{0}", curDungeon._expeditionCount);
				if (PopupManager.Instance.CheckOpenPopup(PopupManager.PopupType.None) == false && MsgBox.Instance.IsMsgBoxOpen() == false && Global.Instance._GameData._expeditionInfo._isExpedition == false && Tutorial.IsTutorialComplete(DesignTutorial.Group.ExpeditionReward) == false)
				{
					Tutorial.CheckTutorial(DesignTutorial.Group.ExpeditionReward);
				}
			}
		}
	}

	//현재 몬스터가 선택이 되어진 상태라면 몬스터 정보 갱신.
	private void UpdateMonsterState()
	{
		//체크 되지 않는 상황이라면 현재 상태로 진행중인지 체크
		if (Global.Instance._GameData._expeditionInfo._isExpedition || 0 >= _world._findMonsterId)
		{
			// Called once a second from Update with a non-null _world. Without a found monster, or
			// on an expedition, boss data is cleared through UpdateBossState(null), and a plain
			// timer still shown triggers a rebuild.
			UpdateBossState(null);
			if (_monsterLimitTime.gameObject.activeSelf || _bossMonsterLimitTime.gameObject.activeSelf)
			{
				UpdateState();
			}

			return;
		}

		// 보스인 경우 동작을 중단시키지 않고 계속 체크하도록 함.
		bool isNotStop = false;
		// A boss keeps being checked after its monster timer runs out, since its state comes from
		// the polled boss data. A non-boss monster clears the boss data each tick.
		DesignMonster monster = TableManager.Instance.GetMonster(_world._findMonsterId);
		if (monster != null && monster._isBoss == DESIGN_MONETER_BOSS._YES)
		{
			isNotStop = true;
		}
		else
		{
			UpdateBossState(null);
		}

		// Polls the boss state at most every 5 seconds, and only for a boss.
		if (prevBossCheckSeconds == -1 || 5 <= ((int)System.Math.Truncate(Time.time) - prevBossCheckSeconds))
		{
			prevBossCheckSeconds = (int)System.Math.Truncate(Time.time);
			if (monster != null && monster._isBoss == DESIGN_MONETER_BOSS._YES)
			{
				RequestUpdateBossState(1);
			}
		}

		if (monster != null && monster._isBoss == DESIGN_MONETER_BOSS._YES)
		{
			// 보스일 경우에는 보스에서 체크하므로 스킵
		}
		else if (_bossData != null && 1 > _bossData._hp)
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition || _world._charIdx < 1)
			{
				_bossMonster.gameObject.SetActive(true);
				_bossMonsterReward.gameObject.SetActive(true);
				_searchBossMonster.gameObject.SetActive(false);
				_searchBossMonsterReward.gameObject.SetActive(false);
			}
			else
			{
				_bossMonster.gameObject.SetActive(false);
				_bossMonsterReward.gameObject.SetActive(false);
				_searchBossMonster.gameObject.SetActive(true);
				_searchBossMonsterReward.gameObject.SetActive(true);
			}
		}
		else if (_bossData != null && 0 < _bossData._hp)
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition || _world._charIdx < 1)
			{
				_bossMonster.gameObject.SetActive(true);
				_bossMonsterReward.gameObject.SetActive(false);
				_searchBossMonster.gameObject.SetActive(false);
				_searchBossMonsterReward.gameObject.SetActive(false);
			}
			else
			{
				_bossMonster.gameObject.SetActive(false);
				_bossMonsterReward.gameObject.SetActive(false);
				_searchBossMonster.gameObject.SetActive(true);
				_searchBossMonsterReward.gameObject.SetActive(false);
			}
		}

		// Refreshes whichever timer is visible. A non-boss with no time left is skipped. If every
		// timer is hidden while time remains, UpdateState rebuilds to show the right one.
		TimeSpan monsterRemain = _world._findMonsterRemain;
		if (isNotStop == false && 1 > monsterRemain.TotalMilliseconds)
		{
			// 남은 시간이 없으면 표시 갱신은 건너뜀
		}
		else if (_monsterLimitTime.gameObject.activeSelf == false && _bossMonsterLimitTime.gameObject.activeSelf == false && _searchMonsterLimitTime.gameObject.activeSelf == false && _searchBossMonsterLimitTime.gameObject.activeSelf == false)
		{
			UpdateState();
		}
		else if (_monsterLimitTime.gameObject.activeSelf)
		{
			_monsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemain.Hours, monsterRemain.Minutes);
		}
		else if (_bossMonsterLimitTime.gameObject.activeSelf)
		{
			if (_bossData == null)
			{
				_bossMonsterLimitTime.text = string.Empty;
			}
			else if (_bossData != null && 1 > _bossData._hp)
			{
				_bossMonsterLimitTime.text = string.Format(TableManager.String(51303), TableManager.String(51315));
			}
			else
			{
				_bossMonsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemain.Hours, monsterRemain.Minutes);
			}
		}
		else if (_searchMonsterLimitTime.gameObject.activeSelf)
		{
			int leftTurn = GetLeftTurn();

			_searchMonsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemain.Hours, monsterRemain.Minutes);
			_searchMonsterTurn.text = 0 < leftTurn ? string.Format(TableManager.String(51301), leftTurn) : TableManager.String(51257);
		}
		else if (_searchBossMonsterLimitTime.gameObject.activeSelf)
		{
			int leftTurn = GetLeftTurn();

			if (_bossData == null)
			{
				_searchBossMonsterLimitTime.text = string.Empty;
			}
			else if (_bossData != null && 1 > _bossData._hp)
			{
				_searchBossMonsterLimitTime.text = TableManager.String(51315);
			}
			else
			{
				_searchBossMonsterLimitTime.text = string.Format("{0:00}:{1:00}", monsterRemain.Hours, monsterRemain.Minutes);
			}

			_searchBossMonsterTurn.text = 0 < leftTurn ? string.Format(TableManager.String(51301), leftTurn) : TableManager.String(51257);
		}

		// 보스가 아닐때만 해당 처리하도록 수정
		if (isNotStop == false)
		{
			// For a non-boss, a plain monster or boss timer that is still visible triggers a full
			// rebuild each tick.
			if (_monsterLimitTime.gameObject.activeSelf || _bossMonsterLimitTime.gameObject.activeSelf)
			{
				UpdateState();
			}
		}
	}
	#region Camp

	/// <summary>
	/// Shows this world's camp icon with its image, remaining time, level and item stack, creating
	/// the camp root on first use. A world without a camp hides the root.
	/// </summary>
	public void UpdateCamp()
	{
		if (_initialize == false)
		{
			//초기화 되지 않았다면 스킵
			return;
		}

		if (IsShow() == false)
			return;

		if (_world._campId <= 0)
		{
			if (null != _campRoot)
			{
				_campRoot.SetActive(false);
			}
			return;
		}

		WorldCamp worldCamp = Global.Instance.GetInventory().GetWorldCamp(_world._worldId);

		if (worldCamp == null)
			return;

		if (null == _campRoot)
		{
			// Outside world 1 the camp goes under EtcPosition/Etc, the etc root InitArea created,
			// so it hides and shows with that root.
			if (_worldID != 1)
			{
				_campRoot = NGUITools.AddChild(transform.FindChild("EtcPosition").FindChild("Etc").gameObject, _prefabWorldCamp);
				_campRoot.name = "Camp";
			}
			else
			{
				_campRoot = NGUITools.AddChild(gameObject, _prefabWorldCamp);
				_campRoot.name = "Camp";
			}
			SceneDirector.BuildButtonMessage(_campRoot, this, "WorldMessage");
		}
		_campRoot.SetActive(true);

		DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(worldCamp._campId);

		Transform campBtn = _campRoot.transform.FindChild("CampIcon");
		UISprite campIcon = campBtn.FindChild("Icon").GetComponent<UISprite>();
		campIcon.atlas = ResManager.GetAtlas(designWorldCamp._folder, designWorldCamp._atlas);
		campIcon.spriteName = designWorldCamp._image;

		UILabel timeLimit = campBtn.FindChild("TimeLimit").GetComponent<UILabel>();
		// Remaining camp time is measured against UTC plus 9 hours and formatted by
		// Util.getStrCampRemainTime.
		TimeSpan timeDiff = worldCamp._endTime - DateTime.UtcNow.AddHours(9);
		timeLimit.text = Util.getStrCampRemainTime(timeDiff);

		UILabel campLv = campBtn.FindChild("Lv").GetComponent<UILabel>();
		campLv.text = string.Empty + (worldCamp._level);

		Transform rewardStack = campBtn.Find("RewardStack");
		// The item stack appears only when items are waiting and shows their count; pressing it
		// sends the RewardStack message.
		if (worldCamp._itemCount == 0)
		{
			rewardStack.gameObject.SetActive(false);
		}
		else
		{
			rewardStack.gameObject.SetActive(true);
			UILabel itemCount = rewardStack.FindChild("Label").GetComponent<UILabel>();
			itemCount.text = string.Empty + worldCamp._itemCount;
		}
	}

	/// <summary>
	/// Polls the server every 20 seconds to recalculate the camp, and only while a character is
	/// assigned to it. Update calls this every frame, so the timer does the throttling.
	/// </summary>
	public void RequestUpdateCampState()
	{
		if (Global.Instance._isBackToLogin)
			return;

		if (_world == null)
			return;

		if (_world._campId == 0)
			return;

		WorldCamp campData = Global.Instance.GetInventory().GetWorldCamp(_worldID);
		if (campData == null)
			return;

		if (campData._characterIdx < 1)
			return;

		if (prevCampCheckSeconds == -1 || 20 <= ((int)System.Math.Truncate(Time.time) - prevCampCheckSeconds))
		{
			prevCampCheckSeconds = (int)System.Math.Truncate(Time.time);

			WWWCalcWorldCamp c = WebConnector.Instance.Add<WWWCalcWorldCamp>();
			c._inputParam._worldId = campData._worldId;
			c._inputParam._campId = campData._campId;
			c._inputParam._campIdx = campData._campIdx;
			c.Req();
		}
	}
	#endregion

	#region Suppressor
	/// <summary>
	/// Shows this world's suppressor icon, built from the camp prefab's CampIcon child with the
	/// timer hidden and the Suppressor sprite set. Its buttons go to SelectSuppressor instead of
	/// WorldMessage.
	/// </summary>
	public void UpdateSuppressor()
	{
		if (_initialize == false)
		{
			return;
		}

		if (IsShow() == false)
			return;

		if (_world._suppressorIdx <= 0)
		{
			if (null != _suppressorRoot)
			{
				_suppressorRoot.SetActive(false);
			}
			return;
		}

		SuppressorData suppressorData = Global.Instance.GetInventory().GetSuppressor(_world._suppressorIdx);

		if (suppressorData == null)
			return;

		if (null == _suppressorRoot)
		{
			if (_worldID != 1)
			{
				_suppressorRoot = NGUITools.AddChild(transform.FindChild("EtcPosition").FindChild("Etc").gameObject, _prefabWorldCamp);
				_suppressorRoot.name = "SuppressorRoot";
			}
			else
			{
				_suppressorRoot = NGUITools.AddChild(gameObject, _prefabWorldCamp);
				_suppressorRoot.name = "SuppressorRoot";
			}
			SceneDirector.BuildButtonMessage(_suppressorRoot, this, "SelectSuppressor");
		}
		_suppressorRoot.SetActive(true);

		Transform suppressorBtn = _suppressorRoot.transform.FindChild("CampIcon");
		UISprite suppressorIcon = suppressorBtn.FindChild("Icon").GetComponent<UISprite>();
		suppressorIcon.spriteName = "Suppressor";

		suppressorBtn.FindChild("TimeLimit").gameObject.SetActive(false);

		Transform suppressorState = suppressorBtn.Find("SuppressorState"); // 버튼의 제압기 state
		// All state badges are hidden first. _state 1, 0 and 2 each turn on one badge, and 2 also
		// shows the stability points; other values leave all of them off.
		Util.ActiveChild(suppressorState, false);

		if (suppressorData._state == 1) // 상승중일때
		{
			suppressorState.Find("SuppressorLVUP").gameObject.SetActive(true);
		}
		else if (suppressorData._state == 0) // 정지일때
		{
			suppressorState.Find("SuppressorStop").gameObject.SetActive(true);
		}
		else if (suppressorData._state == 2) // 게이지 MAX일때
		{
			suppressorState.Find("SuppressorComplete").gameObject.SetActive(true);
			
			UILabel count = suppressorState.Find("SuppressorComplete").Find("Label").GetComponent<UILabel>();
			count.text = suppressorData._stabilityPoint.ToString();
		}

		// MaxLV shows once the stability level reaches the length of the world's
		// _needSuppressorValueList; with 5 entries, that is level 5 or more.
		if (suppressorData._stabilityLevel >= _designWorld._needSuppressorValueList.Count)
		{
			suppressorState.Find("SuppressorMaxLV").gameObject.SetActive(true);
		}
	}


	public void RequestUpdateSuppressor()
	{
		if (Global.Instance._isBackToLogin)
			return;

		if (_world == null)
			return;

		if (_world._suppressorIdx == 0)
			return;

		SuppressorData Suppressor = Global.Instance.GetInventory().GetSuppressor(_world._suppressorIdx);
		if (Suppressor == null)
			return;
	}

	/// <summary>
	/// The SuppressorLVUP badge sends an upgrade with the suppressor's current stability points,
	/// and any other button opens the suppressor popup. The upgrade looks the suppressor up by
	/// world id rather than by _suppressorIdx.
	/// </summary>
	public void SelectSuppressor(UIButton btn)
	{
		if (_world._suppressorIdx <= 0)
		{
			return;
		}
		else
		{
			if (btn.gameObject.name.Equals("SuppressorLVUP"))
			{
				SuppressorData suppressorData = Global.Instance.GetInventory().GetWorldSuppressor(_worldID);
				WWWUpgradeSuppressor upgradeSuppressor = WebConnector.Instance.Add<WWWUpgradeSuppressor>();
				upgradeSuppressor._inputParam._idx = suppressorData._idx;
				upgradeSuppressor._inputParam._suppressorId = suppressorData._suppressorId;
				upgradeSuppressor._inputParam._stabilityPoint = suppressorData._stabilityPoint;
				upgradeSuppressor.Req();
			}
			else
			{
				PopupSuppressor popupSuppressor = PopupManager.Instance.Show<PopupSuppressor>(PopupManager.PopupType.Suppressor, Define.PopupAnimation.Open, true);
				popupSuppressor.InitPopup(_worldID);
			}
		}
	}
	#endregion
}
