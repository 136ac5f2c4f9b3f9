/*
 * Drives one selectable world tile on the world map: its tint, name badge, explore-turn countdown,
 * camp label, intimacy marker and essence icon. InitArea must run first; it places the essence
 * icon and then calls UpdateWorldInfo, UpdateState and UpdateEssence in that order, because
 * UpdateState reads the _designWorld and _isPossibleSearchWorld values that UpdateWorldInfo sets.
 * After that, Update refreshes only the turn label, at most once per whole second, using the label
 * UpdateState cached.
 */
using UnityEngine;

public class CompSearchWorld : MonoBehaviour
{
	/// <summary>
	/// -1 means no refresh has happened yet, so the first Update always goes through.
	/// </summary>
	private int prevSeconds = -1;
	public int _worldID;
	
	private GameObject _areaState;
	private GameObject _essenceIcon;
	private UISprite _select;
	private DesignWorld _designWorld;
	private bool _isPossibleSearchWorld;
	private Transform _formSearchCharacter;
	private UILabel _labelTurn;
	private Transform _formCamp;
	
	void Update()
	{
		// Example: Time.time 12.7 stores 12; later frames return until Time.time reaches 13.0, so
		// the turn label refreshes about once per second.
		if( prevSeconds == -1 ||
			1 <= (int)System.Math.Truncate(Time.time) - prevSeconds)
		{
			prevSeconds = (int)System.Math.Truncate(Time.time);
		}
		else
		{
			return;
		}
		
		UpdateStateTurn();
	}
	
	/// <summary>
	/// Any previous essence icon is destroyed before a new one is added, so calling this again does
	/// not stack icons.
	/// </summary>
	public void InitArea(GameObject prefabAreaState, GameObject prefabEssenceIcon)
	{
		if (null != _essenceIcon)
		{
			Destroy(_essenceIcon);
			_essenceIcon = null;
		}
		
		_essenceIcon = NGUITools.AddChild(this.gameObject, prefabEssenceIcon);
		_essenceIcon.name = "EssenceIcon";
		UISprite essenceIconSprite = _essenceIcon.GetComponent<UISprite>();
		UISprite thisSprite = this.gameObject.GetComponent<UISprite>();
		
		//compute position
		//　┌───────────┐
		//　│左上		        │
		//　│	＼		      │
		//　│	  ・         │
		//　│		            │
		//　│		            │
		//　└───────────┘
		int x = (int)(thisSprite.width * -0.5f + essenceIconSprite.width * 0.5f);
		// Puts the icon in the sprite's top-left corner, pulled inward by half the icon's width on
		// both axes. Example: a 200x100 tile with a 40-wide icon gives x = -100 + 20 = -80 and y =
		// 50 - 20 = 30.
		int y = (int)(thisSprite.height * 0.5f + essenceIconSprite.width * -0.5f);
		_essenceIcon.transform.localPosition = new Vector3(x, y, 0f);
		
		UpdateWorldInfo();
		UpdateState(prefabAreaState);
		UpdateEssence();
	}
	
	public void UpdateWorldInfo()
	{
		_designWorld = TableManager.Instance.GetWorld(_worldID);
		_isPossibleSearchWorld = Global.Instance.GetInventory().PossibleSearchWorld(_worldID);
		
		if (1 == _worldID)
		{
			//forbid top-world search
			UIButton uiButton = this.gameObject.GetComponent<UIButton>();
			uiButton.isEnabled = false;
		}
		
		UISprite thisSprite = this.gameObject.GetComponent<UISprite>();
		// Searchable worlds get a tint by world type; a type not listed in the switch keeps the
		// sprite's current color. Worlds that cannot be searched are shown grey and
		// semi-transparent.
		if (_isPossibleSearchWorld)
		{
			switch (_designWorld._type)
			{
			case 1:	// 자연, Nature
			{
				thisSprite.color = Util.GetColor(116, 255, 61);
				break;
			}
			case 2:	// 지하, Underground
			{
				thisSprite.color = Util.GetColor(255, 198, 0);
				break;
			}
			case 3:	// 도시, City
			{
				thisSprite.color = Util.GetColor(53, 186, 255);
				break;
			}
			case 4:	// 숲, Forest
			{
				thisSprite.color = Util.GetColor(34, 152, 53);
				break;
			}
			case 5:	// 사막, Desert
			{
				thisSprite.color = Util.GetColor(196, 129, 0);
				break;
			}
			case 6:	// 바다, Ocean
			{
				thisSprite.color = Util.GetColor(0, 120, 255);
				break;
			}
			case 7:	// 철도, Railway
			{
				thisSprite.color = Util.GetColor(98, 122, 102);
				break;
			}
			case 8:	// 공장, Factory
			{
				thisSprite.color = Util.GetColor(230, 49, 0);
				break;
			}
			case 9:	// 설원, AllOver Snow
			{
				thisSprite.color = Util.GetColor(160, 211, 255);
				break;
			}
			case 10:	// 헤븐, Heaven
			{
				thisSprite.color = Util.GetColor(52, 0, 100);
				break;
			}
			case 11:	// 버서스, Versus War
			{
				thisSprite.color = Util.GetColor(5, 0, 209);
				break;
			}
			}
		}
		else
		{
			thisSprite.color = Util.GetColor(128, 128, 128, 120);
		}
	}
	
	/// <summary>
	/// Returns early until UpdateState has cached the search-character form and turn label, which
	/// it does only for a world in state 3 or 4 with a character assigned.
	/// </summary>
	public void UpdateStateTurn()
	{
		if (null == _formSearchCharacter)
		{
			return;
		}
		if (null == _labelTurn)
		{
			return;
		}
		
		World world = Global.Instance.GetInventory().GetWorld(_worldID);
		if (null != world)
		{
			if (world._state == 3 ||
				world._state == 4)
			{
				if (0 < world._charIdx)
				{
					int totalTurn = Global.Instance.GetInventory().GetExploreTurn(_worldID, world._charIdx);
					// Turns left = world total + explore turn for this character - shortened turns
					// - scheduler's elapsed total. Example: 100 + 20 - 5 - 110 = 5 shows
					// UI_TOWN_513 with 5; anything at or below 0 is clamped to 0 and shows
					// UI_TOWN_514.
					int turn = (int)(world._totalTurn + totalTurn - world._shortenTurn - Scheduler.Instance._data._totalTurn);
					turn = Mathf.Max(0, turn);
					if (0 < turn)
					{
						_labelTurn.text = string.Format(TableManager.String("UI_TOWN_513"), turn);
					}
					else
					{
						_labelTurn.text = TableManager.String("UI_TOWN_514");
					}
				}
			}
		}
	}
	
	public void UpdateState(GameObject prefabAreaState)
	{
		// Adds a fresh AreaState child from the prefab on every call and caches its Select and
		// Camp parts. Camp starts hidden and is shown only in the camp branch below.
		_areaState = NGUITools.AddChild(this.gameObject, prefabAreaState);
		_areaState.name = "AreaState";
		_areaState.SetActive(true);
		_select = _areaState.transform.FindChild("Select").GetComponent<UISprite>();
		_formCamp = _areaState.transform.FindChild("Camp");
		_formCamp.gameObject.SetActive(false);
		
		UILabel labelName = null;
		Transform transformName = null;
		World world = Global.Instance.GetInventory().GetWorld(_worldID);
		// With no inventory world, the badge shows the monster label when the world is a
		// monster-defense one that can be searched, otherwise a camp name if one exists for the
		// design index, otherwise the design name.
		if (null == world)
		{
			WorldCamp worldCamp = Global.Instance.GetInventory().GetWorldCamp(_designWorld._index);
			if (_designWorld.IsMonsterDefense() && _isPossibleSearchWorld)
			{
				transformName = _areaState.transform.FindChild("Monster");
				transformName.gameObject.SetActive(true);
				labelName = transformName.FindChild("Name").GetComponent<UILabel>();
				labelName.text = TableManager.String(_designWorld._name);
			}
			else if(null != worldCamp)
			{
				DesignWorldCamp worldCampSetting = TableManager.Instance.GetDesignWorldCamp(worldCamp._campId);
				transformName = _areaState.transform.FindChild("Normal");
				transformName.gameObject.SetActive(true);
				labelName = transformName.FindChild("Name").GetComponent<UILabel>();
				labelName.text = TableManager.String(worldCampSetting._name);
			}
			else
			{
				transformName = _areaState.transform.FindChild("Normal");
				transformName.gameObject.SetActive(true);
				labelName = transformName.FindChild("Name").GetComponent<UILabel>();
				labelName.text = TableManager.String(_designWorld._name);
			}
			
			_areaState.transform.FindChild("IntimacyMaster").gameObject.SetActive(false);
		}
		else
		{
			if(world._state == 3 ||
			   world._state == 4)
			{
				transformName = _areaState.transform.FindChild("Normal");
				transformName.gameObject.SetActive(true);
				labelName = transformName.FindChild("Name").GetComponent<UILabel>();
				labelName.text = TableManager.String(_designWorld._name);
				
				if (0 < world._charIdx)
				{
					_formSearchCharacter = _areaState.transform.FindChild("SearchCharacter");
				    _formSearchCharacter.gameObject.SetActive(true);
					_labelTurn = _formSearchCharacter.FindChild("Turn").GetComponent<UILabel>();
				    
				    int totalTurn = Global.Instance.GetInventory().GetExploreTurn(_worldID, world._charIdx);
					int turn = (int)(world._totalTurn + totalTurn - world._shortenTurn - Scheduler.Instance._data._totalTurn);
					turn = Mathf.Max(0, turn);
					if (0 < turn)
					{
						_labelTurn.text = string.Format(TableManager.String("UI_TOWN_513"), turn);
					}
					else
					{
						_labelTurn.text = TableManager.String("UI_TOWN_514");
					}
				}
				else if (0 < world._campId)
				{
					// Here the camp is looked up by _worldID, whereas the no-world branch above
					// looks it up by the design world's _index.
					WorldCamp worldCamp = Global.Instance.GetInventory().GetWorldCamp(_worldID);
					DesignWorldCamp worldCampSetting = TableManager.Instance.GetDesignWorldCamp(worldCamp._campId);
					
					_formCamp.gameObject.SetActive(true);
					UILabel labelName2 = _formCamp.FindChild("Name").GetComponent<UILabel>();
					labelName2.text = TableManager.String(worldCampSetting._name);
				}
			}
			
			// The IntimacyMaster marker is shown only when the intimacy lookup returns 5, and it
			// is always hidden for worlds not yet in the inventory.
			if (TableManager.Instance.GetIntimacyID(world._worldId, world._intimacy) == 5)
			{
				_areaState.transform.FindChild("IntimacyMaster").gameObject.SetActive(true);
			}
			else
			{
				_areaState.transform.FindChild("IntimacyMaster").gameObject.SetActive(false);
			}
		}
	}
	
	public void UpdateEssence()
	{
		// Hidden by default; shown only when the world exists and its found-essence index resolves
		// to an inventory essence, whose icon name it then takes.
		_essenceIcon.gameObject.SetActive(false);
		World world = Global.Instance.GetInventory().GetWorld(_worldID);
		if(null != world)
		{
			Essence essence = Global.Instance.GetInventory().GetEssence(world._findEssenceIdx);
			if (null != essence)
			{
				_essenceIcon.gameObject.SetActive(true);
				_essenceIcon.GetComponent<UISprite>().spriteName = essence.GetIconName();
			}
		}
	}
	
	public DesignWorld GetDesignWorld()
	{
		return _designWorld;
	}
	
	/// <summary>
	/// Needs UpdateState to have run, since _select comes from the AreaState child. When selecting,
	/// the highlight is resized to the tile's current sprite size.
	/// </summary>
	public void Select(bool select)
	{
		_select.gameObject.SetActive(select);
		if (select)
		{
			UISprite thisSprite = this.gameObject.GetComponent<UISprite>();
			_select.SetDimensions(thisSprite.width, thisSprite.height);
		}
	}
}
