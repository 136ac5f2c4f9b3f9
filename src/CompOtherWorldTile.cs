/*
 * Draws one tile of the other-world map. Awake loads the shared prefabs, and UpdateWorldInfo
 * fetches the tile's inventory state and its design row. UpdateState then builds, refreshes or
 * removes child widgets for a defending monster, a guard post, a fortress and a sanctum.
 * OtherWorldAreaTrigger drives visibility through TriggerEnter and TriggerExit, which keep a count
 * of overlapping colliders and switch the tile sprite on or off. While the tile is initialized and
 * shown, Update toggles the monster spine around popups and, at most once per second, refreshes
 * the fortress countdown and may ask the server to recalculate the sanctum. Button presses on the
 * tile and its children all go to WorldMessage, which branches on the pressed object's name.
 */
using UnityEngine;
using System;

public class CompOtherWorldTile : MonoBehaviour
{
	/// <summary>
	/// Key for both the inventory tile lookup and the design table lookup; it is also sent as the
	/// tile id when a sanctum is closed.
	/// </summary>
	public int _tileID;
	OtherWorldTile _otherWorldTile = null;
	DesignOtherWorldTile _designOtherWorldTile = null;

	/// <summary>
	/// These prefabs are static, so all tiles share one load. Awake checks only the tile-info
	/// prefab for null, so the first tile to wake loads all five.
	/// </summary>
	static public GameObject _prefabTileInfo = null;
	static public GameObject _prefabMonsterInfo = null;
	static public GameObject _prefabWatchHouseInfo = null;
	static public GameObject _prefabFortressInfo = null;
	static public GameObject _prefabSanctumCard = null;

	GameObject _tileInfo = null;
	GameObject _monsterDefense = null;
	GameObject _watchHouse = null;
	GameObject _fortress = null;
	GameObject _sanctum = null;

	UISprite _tileSprite = null;
	GameObject _spineObject = null;
	UILabel _fortLimitTime = null;

	/// <summary>
	/// Number of box colliders under "Colliders", set by InitIntersects. It caps
	/// _curShowColliderCount, so repeated enters cannot push the count above the number of
	/// colliders.
	/// </summary>
	int _colliderCount = 0;
	/// <summary>
	/// How many of those colliders currently overlap the area trigger. The tile sprite stays
	/// enabled while this is at least one.
	/// </summary>
	public int _curShowColliderCount = 0;
	/// <summary>
	/// Set by InitArea. Update, UpdateState, UpdateFortTime and AddNewEssenceProduction do nothing
	/// until it is true.
	/// </summary>
	bool _initialize = false;

	/// <summary>
	/// Both stamps hold whole seconds of Time.time and start at -1, so the first check always
	/// passes. The essence stamp limits sanctum requests to one per 60 seconds, and the other
	/// limits Update's timed work to once per second.
	/// </summary>
	int prevSeconds_EssenceGet = -1;	// 마지막 갱신 시간
	int prevSeconds = -1;				// 마지막 갱신 시간

	void Awake()
	{
		if(_prefabTileInfo == null)
		{
			_prefabTileInfo		= ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldAreaName");
			_prefabMonsterInfo	= ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldMonster");
			_prefabWatchHouseInfo	= ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldWatchhouse");
			_prefabFortressInfo	= ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldFortress");
			_prefabSanctumCard	= ResManager.GetObject("OtherWorld/Prefab/", "Prefab_SanctumCard");
		}

		// The enabled flag of this sprite is the tile's visibility flag read by IsShow. Without a
		// UISprite, IsShow always returns false.
		_tileSprite = gameObject.GetComponent<UISprite>();
	}

	void Update()
	{
		if(!_initialize)
			return;
		if(!IsShow())
			return;
		// The spine toggle runs every shown frame; the work below the time check runs at most once
		// per whole second.
		UpdateSearchSpinObj();

		// Example: with prevSeconds 10, a time of 10.9 truncates to 10, the difference is 0 and
		// Update returns. At 11.2 the difference is 1, the stamp becomes 11 and the work runs.
		if(prevSeconds == -1 || 1 <= (int)System.Math.Truncate(Time.time) - prevSeconds)
			prevSeconds = (int)System.Math.Truncate(Time.time);
		else
			return;
		UpdateFortTime();
		// UpdateCalcSanctum keeps its own 60-second stamp, so at most one calculation request goes
		// out per minute even though it is called every second.
		UpdateCalcSanctum();
	}


	public bool IsInitialize()
	{
		return _initialize;
	}

	/// <summary>
	/// Registers this component as the WorldMessage receiver for the tile's own button. It sets
	/// _initialize before calling UpdateWorldInfo, so UpdateWorldInfo does not call InitArea again.
	/// Each call adds another TileInfo child, and callers in this class only call it while
	/// _initialize is false.
	/// </summary>
	public void InitArea()
	{
		SceneDirector.BuildButtonMessage(gameObject, this, "WorldMessage");

		_initialize = true;

		_tileInfo = NGUITools.AddChild(gameObject, _prefabTileInfo);
		_tileInfo.name = "TileInfo";

		UpdateWorldInfo();
	}

	/// <summary>
	/// Counts the tile's colliders and reports whether any of them overlaps the world trigger
	/// bounds. When none overlaps, it zeroes the show count and hides the sprite. When one does, it
	/// leaves the count and the sprite unchanged and returns true.
	/// </summary>
	public bool InitIntersects()
	{
		// Requires a child named "Colliders"; the box colliders may sit anywhere beneath it.
		BoxCollider[] boxColliders = transform.FindChild("Colliders").GetComponentsInChildren<BoxCollider>();
		_colliderCount = boxColliders.Length;
		bool IsCheckTrigger = false;

		foreach(BoxCollider boxCollider in boxColliders)
		{
			if(OtherWorldScene._worldTriggerBounds.Intersects(boxCollider.bounds))
			{
				IsCheckTrigger = true;
				break;
			}
		}

		if(IsCheckTrigger == false)
		{
			_curShowColliderCount = 0;
			// The count is zeroed first, so TriggerExit's decrement to -1 is clamped back to 0 and
			// the sprite is disabled if it was on.
			TriggerExit();
		}

		return IsCheckTrigger;
	}

	/// <summary>
	/// Re-reads both the inventory tile and the design row before rebuilding, so changes to
	/// inventory data show up. EndOpenEffect also calls it once the open animation finishes.
	/// </summary>
	public void UpdateWorldInfo()
	{
		if(!_initialize)
			InitArea();

		_otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile(_tileID);
		_designOtherWorldTile = TableManager.Instance.getOtherWorldTile(_tileID);

		UpdateState();
	}

	/// <summary>
	/// The order of the early exits matters. A missing inventory tile deactivates the whole object,
	/// and a hidden tile keeps its current children. City tiles stop right after activation, so
	/// they get no name and no children. The monster is handled first, and the guard post, fortress
	/// and sanctum block runs only while no monster child exists.
	/// </summary>
	public void UpdateState()
	{
		if(!_initialize)
			return;
		
		if(_otherWorldTile == null)
		{
			gameObject.SetActive(false);
			return;
		}

		if(!IsShow())
			return;
		gameObject.SetActive(true);

		if(_designOtherWorldTile._tileType == DesignOtherWorldTile.TileType.City)
			return;

		UILabel areaName = null;
		UISprite sprite = null;

		areaName = _tileInfo.transform.Find("Normal").Find("Name").GetComponent<UILabel>();

		// A name id of 0 or less means the area has no name, so the label is cleared.
		if(_designOtherWorldTile._name > 0)
		{
			areaName.text = TableManager.String(_designOtherWorldTile._name);
		}
		else
		{
			areaName.text = string.Empty;
		}


		// Only the first entry of the defense list is ever shown.
		if(_designOtherWorldTile._defenseMonsterList.Count > 0)
		{
			// In tile state 2 the monster widget is created or refreshed. In any other state it is
			// destroyed, and the spine reference is dropped first so UpdateSearchSpinObj stops
			// using it.
			if(_otherWorldTile._state == 2)
			{
				DesignMonster monster = TableManager.Instance.GetMonster(_designOtherWorldTile._defenseMonsterList[0]);

				if(monster != null)
				{
					// The monster child and its spine are created once and reused; later calls
					// only re-init the spine with the current monster.
					if(_monsterDefense == null)
					{
						_monsterDefense = NGUITools.AddChild(gameObject, _prefabMonsterInfo);
						_monsterDefense.name = "MonsterObj";

						_spineObject = NGUITools.AddChild(_monsterDefense.transform.Find("SpinePosition").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
						_spineObject.name = "SpineObj";


						SceneDirector.BuildButtonMessage(_monsterDefense, this, "WorldMessage");
					}

					UIWidget spriteBase = _monsterDefense.transform.Find("Monster").GetComponent<UISprite>();

					ObjectSpine spine = _spineObject.GetComponent<ObjectSpine>();
					spine.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.idle, spriteBase);

					spine.SetRenderQValue(2);
					// A boss flag of 0 gives a scale of 158; any other value gives 300.
					if(monster._isBoss == 0)
						spine.SetScale(158f);
					else
						spine.SetScale(300f);
				}
				else
				{
					Log.Normal(string.Format("[Error] CompOtherWorldTile - UpdateState() - not exist monster {0}", _designOtherWorldTile._defenseMonsterList[0]));
				}
			}
			else
			{
				_spineObject = null;
				Util.SafeDestroy(ref _monsterDefense);
			}
		}

		// 몹 없을 때만 가디언 포스트 설정
		if(_monsterDefense == null)
		{
			// This block also covers tiles that have a defense list but whose state is not 2,
			// because the monster child was just destroyed above.
			if(_designOtherWorldTile._tileType == DesignOtherWorldTile.TileType.GuardPost)
			{
				GuardPost guardPost = Global.Instance.GetInventory().GetGuardPost(_otherWorldTile._guardpostIdx);
				if(guardPost != null)
				{
					if(_watchHouse == null)
					{
						_watchHouse = NGUITools.AddChild(gameObject, _prefabWatchHouseInfo);
						_watchHouse.name = "GuardPostObj";

						SceneDirector.BuildButtonMessage(_watchHouse, this, "WorldMessage");
					}

					DesignGuardPost data = guardPost.GetDesignGuardPost();
					sprite = _watchHouse.transform.Find("Watchhouse").GetComponent<UISprite>();
					sprite.atlas = ResManager.GetAtlas(data._folder, data._atlas);
					sprite.spriteName = data._image;

					areaName = _watchHouse.transform.Find("Name").GetComponent<UILabel>();
					areaName.text = string.Format("Lv{0}. {1}", guardPost._guardpostLevel, TableManager.String(data._name));

					// A positive _charIdx turns on the effect child; this path never turns it off.
					if(guardPost._charIdx > 0)
						_watchHouse.transform.Find("effect").gameObject.SetActive(true);

					// Picks the per-world group by offsetting from the first one: world 1 uses
					// TouchOtherWorldWatchHouse01, and world 2 uses the enum value after it.
					DesignTutorial.Group group = DesignTutorial.Group.TouchOtherWorldWatchHouse01 + (_otherWorldTile._worldId-1);
					// The touch hint appears once that world's group is complete but
					// TouchWatchHouse is not. This method only ever turns the hint on.
					if(Tutorial.IsTutorialComplete(group) &&
						!Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchWatchHouse))
					{
						ShowTouchTutorial(true);
					}
				}
				else
				{
					Util.SafeDestroy(ref _watchHouse);
					Log.Normal(string.Format("[Error] CompOtherWorldTile - UpdateState() - not exist guardpost {0}", _otherWorldTile._guardpostIdx));
				}

			}
			else
			{
				Util.SafeDestroy(ref _watchHouse);
			}

			if(_otherWorldTile._fortIdx > 0)
			{
				// A fortress with less than 1 ms left is treated as expired. Its ids are cleared
				// on the shared inventory tile object, so the check below falls through to
				// removal. For example, 0.5 ms left clears the ids and destroys the fortress
				// child.
				TimeSpan remainTime = _otherWorldTile._fortRemain;
				if(1 > remainTime.TotalMilliseconds)
				{
					_otherWorldTile._fortIdx = 0;
					_otherWorldTile._fortId = 0;
				}

				// Checked again because the block above may have just zeroed the index.
				if(_otherWorldTile._fortIdx > 0)
				{
					FortressData fortress = Global.Instance.GetInventory().GetFortress(_otherWorldTile._fortIdx);

					if(_fortress == null)
					{
						_fortress = NGUITools.AddChild(gameObject, _prefabFortressInfo);
						_fortress.name = "FortressObj";

						SceneDirector.BuildButtonMessage(_fortress, this, "WorldMessage");
					}

					DesignFort designFort = TableManager.Instance.getFort(_otherWorldTile._fortId);
					sprite = _fortress.transform.Find("Fortress").GetComponent<UISprite>();
					sprite.atlas = ResManager.GetAtlas(designFort._folder, designFort._atlas);
					sprite.spriteName = designFort._image;

					areaName = _fortress.transform.Find("Name").GetComponent<UILabel>();
					areaName.text = string.Format("{0} Stage {1}", TableManager.String(designFort._name), fortress._stageLevel.ToString());

					_fortLimitTime = _fortress.transform.Find("LimitTime").GetComponent<UILabel>();
					// Writes the countdown at once instead of waiting for Update's next one-second
					// tick.
					UpdateFortTime();
				}
				else
				{
					_fortLimitTime = null;
					Util.SafeDestroy(ref _fortress);
				}
			}
			else
			{
				_fortLimitTime = null;
				Util.SafeDestroy(ref _fortress);
			}


			if(_otherWorldTile._newEssenceIdx > 0)
			{
				NewEssenceData newEssence = Global.Instance.GetInventory().GetNewEssence(_otherWorldTile._newEssenceIdx);

				if(newEssence != null)
				{
					if(_sanctum == null)
					{
						_sanctum = NGUITools.AddChild(gameObject, _prefabSanctumCard);
						_sanctum.name = "SanctumObj";

						SceneDirector.BuildButtonMessage(_sanctum, this, "WorldMessage");
					}

					DesignNewEssenceProduction design = TableManager.Instance.getNewEssenceProduction(newEssence._essenceId);

					areaName = _sanctum.transform.Find("Name").GetComponent<UILabel>();
					areaName.text = TableManager.String(design._name);

					areaName = _sanctum.transform.Find("LV").GetComponent<UILabel>();
					areaName.text = design._level.ToString();

					// Adds a new AnimationSequence to "axis" and plays the design's animation on
					// it.
					AnimationSequence ass = _sanctum.transform.Find("Sanctum").Find("axis").gameObject.AddComponent<AnimationSequence>();
					ass.PlaySequence(design._animation);

					sprite = _sanctum.transform.Find("JobIcon").GetComponent<UISprite>();
					// Each of the three stat types maps to its job icon. Any other value leaves
					// the sprite name the prefab already had.
					NewEssenceData.StatType statType = (NewEssenceData.StatType)newEssence._needStatType;
					if(statType == NewEssenceData.StatType.Excavate)
					{
						sprite.spriteName = "jobicon-excavate";
					}
					else if(statType == NewEssenceData.StatType.Produce)
					{
						sprite.spriteName = "jobicon-manage";
					}
					else if(statType == NewEssenceData.StatType.Transport)
					{
						sprite.spriteName = "jobicon-labor";
					}

					DesignItem item = TableManager.Instance.GetDesignItem(newEssence._makeItemType);
					Transform rewardIcon = _sanctum.transform.Find("RewardTouch");
					// The reward button is visible only while collected essence is waiting, that
					// is, while _getEssence is above 0.
					rewardIcon.gameObject.SetActive(newEssence._myEssence._getEssence > 0);
					sprite = rewardIcon.Find("Icon").GetComponent<UISprite>();
					sprite.atlas = ResManager.GetAtlas(item._folder, item._atlas);
					sprite.spriteName = item._image;

					Transform noRewardLimit = _sanctum.transform.Find("NoReward");
					// Example: _getEssence 0 with makeCount 5 of a design count of 5 shows
					// NoReward. _getEssence 3 hides it, and so does a makeCount of 4.
					bool isMax = ((newEssence._myEssence._getEssence == 0) && (newEssence._makeCount == design._makeCount));
					noRewardLimit.gameObject.SetActive(isMax);
				}
				else
				{
					Util.SafeDestroy(ref _sanctum);
				}
			}
			else
			{
				Util.SafeDestroy(ref _sanctum);
			}
		}
	}

	/// <summary>
	/// While CheckOpenPopup(None) returns true, the spine is hidden unless a FastSearch popup
	/// exists. Once it returns false, the spine is shown again. The activeInHierarchy tests skip
	/// SetActive when the state already matches.
	/// </summary>
	private void UpdateSearchSpinObj()
	{
		if(_spineObject == null)
			return;

		bool openPopupInHierarchy = PopupManager.Instance.CheckOpenPopup(PopupManager.PopupType.None);
		if(_spineObject.activeInHierarchy && openPopupInHierarchy)
		{
			if(PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch) == null)
				_spineObject.SetActive(false);
		}
		else if(!_spineObject.activeInHierarchy && openPopupInHierarchy == false)
		{
			_spineObject.SetActive(true);
		}
	}

	/// <summary>
	/// Needs initialization, a tile, a label and a fortress index before it writes anything. When
	/// time runs out, it clears the fortress ids and removes the fortress child. It also closes the
	/// fortress popup and both battle popups, so none of them stays open for a fortress that no
	/// longer exists.
	/// </summary>
	public void UpdateFortTime()
	{
		if(!_initialize)
			return;
		
		if(_otherWorldTile == null)
			return;
		
		if(_fortLimitTime == null)
			return;		

		if(_otherWorldTile._fortIdx == 0)
			return;		


		TimeSpan remainTime = _otherWorldTile._fortRemain;
		if(1 > remainTime.TotalMilliseconds)
		{
			_otherWorldTile._fortIdx = 0;
			_otherWorldTile._fortId = 0;

			_fortLimitTime = null;
			Util.SafeDestroy(ref _fortress);
			PopupManager.Instance.Close(PopupManager.PopupType.Fortress, Define.PopupAnimation.Close);
			// 성채 전투 UI 닫기
			PopupManager.Instance.Close(PopupManager.PopupType.OtherWorldBattle, Define.PopupAnimation.Close);
			PopupManager.Instance.Close(PopupManager.PopupType.OtherWorldBattle_Boss, Define.PopupAnimation.Close);
			return;
		}

		// Only the Hours and Minutes components are used. 1 h 5 min 40 s shows "01:05", and 1 day
		// 2 h 3 min shows "02:03" because whole days are not included.
		_fortLimitTime.text = string.Format("{0:00}:{1:00}",
			remainTime.Hours,
			remainTime.Minutes);
	}

	/// <summary>
	/// Raises the count, capped at the collider count. Only an enter that finds the sprite disabled
	/// shows it, then runs InitArea the first time and UpdateState after that. Example: with 3
	/// colliders and a count of 3, another enter leaves the count at 3.
	/// </summary>
	public void TriggerEnter()
	{
		_curShowColliderCount++;
		if(_curShowColliderCount > _colliderCount)
			_curShowColliderCount = _colliderCount;


		// If InitIntersects has not set a collider count, the count is capped at 0 right after the
		// increment, so the tile is never shown.
		if(_curShowColliderCount >= 1 && _tileSprite.enabled == false)
		{
			_tileSprite.enabled = true;

			if(!_initialize)
				InitArea();
			else
				UpdateState();
		}
	}

	/// <summary>
	/// Example: with two colliders overlapping, one exit drops the count to 1 and the tile stays
	/// shown. The second exit drops it to 0 and hides the sprite.
	/// </summary>
	public void TriggerExit()
	{
		_curShowColliderCount--;
		if(_curShowColliderCount < 0)
			_curShowColliderCount = 0;

		if(_curShowColliderCount <= 0 && _tileSprite.enabled == true)
		{
			_tileSprite.enabled = false;
		}
	}

	public bool IsShow()
	{
		if(_tileSprite == null)
			return false;

		return _tileSprite.enabled;
	}

	/// <summary>
	/// Dispatches on the pressed object's name. The names match the children found in the prefabs,
	/// such as "Monster" and "Watchhouse". A button with any other name, including the tile's own,
	/// does nothing here.
	/// </summary>
	public void WorldMessage(UIButton btn)
	{
		
		if(btn.gameObject.name.Equals("Monster"))
		{

			PopupOtherWorldBattle battle = PopupManager.Instance.Show<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle, Define.PopupAnimation.Open, true);
			battle.InitPopup(Battle.BattleType.Battle_Other_Open_Region, _tileID);
		}
		else if(btn.gameObject.name.Equals("Watchhouse"))
		{
			// Presses on the watch house are ignored until the TouchOtherWorldTown tutorial is
			// complete.
			if(Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchOtherWorldTown) == false)
				return;


			PopupWatchHouse popup = PopupManager.Instance.Show<PopupWatchHouse>(PopupManager.PopupType.WatchHouse, Define.PopupAnimation.Open, true);
			popup.InitPopup(_otherWorldTile);
		}
		else if(btn.gameObject.name.Equals("Fortress"))
		{
			PopupFortress popup = PopupManager.Instance.Show<PopupFortress>(PopupManager.PopupType.Fortress, Define.PopupAnimation.Open, true);
			popup.InitPopup(_otherWorldTile._fortIdx);
		}
		else if(btn.gameObject.name.Equals("Sanctum"))
		{
			PopupSanctum popup = PopupManager.Instance.Show<PopupSanctum>(PopupManager.PopupType.Sanctum, Define.PopupAnimation.Open, true);
			popup.InitPopup(_otherWorldTile._newEssenceIdx);
		}
		else if(btn.gameObject.name.Equals("RewardTouch"))
		{
			// Collects waiting essence. The request is queued with Add, filled in, then sent with
			// Req, and the pressed button is attached to it.
			NewEssenceData newEssence = Global.Instance.GetInventory().GetNewEssence(_otherWorldTile._newEssenceIdx);
			if(newEssence == null)
				return;
			
			WWWGetNewEssenceProduction www = WebConnector.Instance.Add<WWWGetNewEssenceProduction>();
			www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
			www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
			www._inputParam._newEssenceIdx = _otherWorldTile._newEssenceIdx;
			www._inputParam._newEssenceId = _otherWorldTile._newEssenceId;
			www._inputParam._slot = newEssence._myEssence._slot;
			www._reqButton = btn;
			www.Req();
		}
		else if(btn.gameObject.name.Equals("NoReward"))
		{
			NewEssenceData newEssence = Global.Instance.GetInventory().GetNewEssence(_otherWorldTile._newEssenceIdx);
			if(newEssence == null)
				return;

			// When the item inventory is full, a centered message is shown and no close request is
			// sent.
			if(Global.Instance._GameData.isItemFull(0))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1.0f);
				return;
			}

			// => CloseNewEssence
			WWWCloseNewEssence www = WebConnector.Instance.Add<WWWCloseNewEssence>();
			www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
			www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
			www._inputParam._slot = newEssence._myEssence._slot;
			www._inputParam._newEssenceIdx = newEssence._idx;
			www._inputParam._newEssenceId = newEssence._essenceId;
			www._inputParam._tileId = _tileID;
			// The tile index comes from a fresh inventory lookup by _tileID, not from the cached
			// _otherWorldTile.
			OtherWorldTile tile = Global.Instance.GetInventory().GetOtherWorldTile(_tileID);
			www._inputParam._tileIdx = tile._idx;
			www._reqButton = btn;
			www.Req();
		}
	}

	public DesignOtherWorldTile GetDesignOtherWorldTile()
	{
		return _designOtherWorldTile;
	}

	public UISprite GetTileSprite()
	{
		return _tileSprite;
	}

	/// <summary>
	/// The effect plays its "FxDestroy" sequence. When it finishes, EndOpenEffect refreshes the
	/// tile through UpdateWorldInfo.
	/// </summary>
	public void OpenEffect()
	{
		// 새로 열리는 지역 이펙트
		GameObject prefab = ResManager.GetObject("FxData/", "Prefab_OpenWorld");
		GameObject effect = NGUITools.AddChild(gameObject, prefab);
		AnimationSequence ass = effect.AddComponent<AnimationSequence>();
		ass.PlaySequence("FxDestroy", EndOpenEffect);
	}

	/// <summary>
	/// At most one DeathObj exists per tile. It uses the first defense monster, so the defense list
	/// must not be empty. It renders at queue value 3, above the tile monster's 2, and auto-destroy
	/// on death is turned off so the object stays.
	/// </summary>
	public void OpenRegionEffect()
	{
		if(transform.Find("DeathObj") != null)
			return;

		// 새로 열리는 지역 이펙트
		DesignMonster monster = TableManager.Instance.GetMonster(_designOtherWorldTile._defenseMonsterList[0]);
		if(monster != null)
		{
			GameObject deathObj = NGUITools.AddChild(gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
			deathObj.name = "DeathObj";

			ObjectSpine spine = deathObj.GetComponent<ObjectSpine>();
			spine.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.idle, _tileSprite);
			spine.SetRenderQValue(3);
			spine.transform.localScale = Vector3.one;
			spine.SetDeathAutoDestroy(false);
		}
	}

	/// <summary>
	/// Does nothing if there is no guard post child.
	/// </summary>
	public void ShowTouchTutorial(bool isShow)
	{
		if(_watchHouse == null)
			return;

		_watchHouse.transform.Find("Tutorial").gameObject.SetActive(isShow);
	}

	public void EndOpenEffect(GameObject obj)
	{
		UpdateWorldInfo();
	}

	/// <summary>
	/// Returns while the return-to-login flag is set. When the tile has no essence index or id, it
	/// only removes the sanctum child. Otherwise it sends a calculation request at most once every
	/// 60 seconds.
	/// </summary>
	public void UpdateCalcSanctum()
	{
		if(Global.Instance._isBackToLogin)
			return;

		if(_otherWorldTile._newEssenceIdx == 0 || _otherWorldTile._newEssenceId == 0)
		{
			Util.SafeDestroy(ref _sanctum);
			return;
		}

		bool isForceReq = false;
		NewEssenceData newEssence = Global.Instance.GetInventory().GetNewEssence(_otherWorldTile._newEssenceIdx);

		if(!isForceReq)
		{
			// Example: with the stamp at 100, a time of 159.9 gives a difference of 59 and the
			// method returns. At 160.0 the difference is 60 and the request is sent.
			if(prevSeconds_EssenceGet == -1 || 60 <= (int)System.Math.Truncate(Time.time) - prevSeconds_EssenceGet)
				prevSeconds_EssenceGet = (int)System.Math.Truncate(Time.time);
			else
				return;
		}

		WWWCalcNewEssence www = WebConnector.Instance.Add<WWWCalcNewEssence>();
		www._inputParam._newEssenceIdx = _otherWorldTile._newEssenceIdx;
		www._inputParam._newEssenceId = _otherWorldTile._newEssenceId;
		www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
		www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
		www.Req();
	}

	/// <summary>
	/// Shows a floating "+count" reward on the sanctum. It returns unless the tile is initialized,
	/// shown and has a sanctum child. It first clears whatever is under RewardPosition.
	/// </summary>
	public void AddNewEssenceProduction(int itemID, long count)
	{
		if(!_initialize)
			return;

		if(!IsShow())
			return;

		if(_otherWorldTile == null)
			return;
		
		if(_sanctum == null)
			return;

		Transform reward = _sanctum.transform.Find("RewardPosition");

		Util.RemoveChild(reward, true);

		DesignItem item = TableManager.Instance.GetDesignItem(itemID);

		GameObject goODObject = NGUITools.AddChild(reward.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ExpeditionVisitorReward"));
		// The popup is created under RewardPosition to take its place. Reparenting keeps that
		// world position while moving the popup under the tile itself.
		goODObject.transform.parent = transform;
		
		UISprite sprite = goODObject.transform.Find("Reward").Find("Icon").GetComponent<UISprite>();
		sprite.atlas = ResManager.GetAtlas(item._folder, item._atlas);
		sprite.spriteName = item._image;
		
		UILabel labelPrice = goODObject.transform.Find("Reward").Find("Label").GetComponent<UILabel>();
		// Example: a count of 12345 shows "+12,345" under a culture that groups digits with
		// commas.
		labelPrice.text = string.Format("+{0:N0}", (int)count);
		
		AnimationSequence ass = goODObject.transform.Find("Reward").gameObject.AddComponent<AnimationSequence>();
		ass.PlaySequence("Ani_ExpeditionVisitorReward", 0.1f, EndAni);
	}

	/// <summary>
	/// Destroys the parent of the object the sequence callback receives, which removes the whole
	/// reward popup rather than just its animated child.
	/// </summary>
	void EndAni(GameObject obj)
	{
		GameObject.Destroy(obj.transform.parent.gameObject);
	}
}
