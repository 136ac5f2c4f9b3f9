/*
 * Shows a dungeon found on a world before it is occupied. InitPopup reads the world from the
 * inventory and the dungeon and grade rows from the tables. It then fills the icon, name, grade,
 * attribute, visiting adventurers, default monsters with their summed stat, and the production
 * tab. ChangeProduction rebuilds the item slots from either the resource list or the relic list
 * and swaps the tab look; InitPopup calls it once, and the tab buttons call it again later.
 * Message routes button presses by GameObject name, so InitPopup must run first because the tab,
 * occupy, book and destroy handlers read fields it sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupDungeonFortressOccupy : PopupBase
{

	/// <summary>
	/// Selects which list ChangeProduction shows. Size is not a real tab: it is the "nothing shown
	/// yet" value in _curProduction.
	/// </summary>
	public enum Production
	{
		Resource = 0,
		Relic,

		Size,
	}

	private World _world;
	private int _worldId = 0;
	private DesignDungeon _designDungeon = null;
	private Transform _itemInfo = null;
	private ItemCardDropToolTip _itemDropToolTip = null;
	/// <summary>
	/// Starts at Size so that the first ChangeProduction call, for any real tab, passes its
	/// same-tab guard.
	/// </summary>
	private Production _curProduction = Production.Size;
	private SkillCardToolTip _skillToolTip = null;

	public PopupDungeonFortressOccupy() : base()
	{

	}

	/// <summary>
	/// Fills every panel from table data. The world may be null here, and the Occupy, Cancel and
	/// Destroy buttons check for that before using it.
	/// </summary>
	public void InitPopup(int worldId, int dungeonID)
	{
		_worldId = worldId;
		//월드 정보 얻어오기
		_world = Global.Instance.GetInventory().GetWorld(_worldId);
		if (_world == null) {

		}

		//던젼 데이터 얻어오기
		_designDungeon = TableManager.Instance.GetDungeon(dungeonID);

		//던젼 등급 데이터 얻어오기
		DesignDungeonGrade designDungeonGrade = _designDungeon.GetDesignDungeonGrade();

		UISprite sprite = null;
		UILabel label = null;

		//던젼 아이콘
		sprite = transform.FindChild("DungeonIcon").GetComponent<UISprite>();
		// The second argument is passed as null here; the level-up popup calls SetDungeonIcon the
		// same way.
		_designDungeon.SetDungeonIcon(sprite, null);

		//던젼 이름
		label = transform.FindChild("Name").GetComponent<UILabel>();
		label.text = TableManager.String(_designDungeon._name);

		//던젼 등급
		label = transform.FindChild("Grade").GetComponent<UILabel>();
		label.text = TableManager.String(designDungeonGrade._name);

		//속성 아이콘
		sprite = transform.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		sprite.spriteName = _designDungeon.GetAttributeSpriteName();



		//방문한 방랑자 정보
		UIGrid grid = transform.Find("VisitorInfo").Find("Grid").GetComponent<UIGrid>();
		// Clears visitor entries left from an earlier fill before new ones are added.
		Util.RemoveChild(grid.transform, true);
		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_FacilitySpecialVisitor");
		DesignAdventurer designAdventurer = null;
		GameObject add = null;
		UISpriteAnimation spriteAnim = null;

		// Each pair is an adventurer design id and its visit count, e.g. {12: 3} adds one entry
		// named "12" that shows 3 and adventurer 12's name and animation.
		foreach (KeyValuePair<int, int> pair in _designDungeon._adventurerList) {
			designAdventurer = TableManager.Instance.GetAdventurer(pair.Key);

			add = NGUITools.AddChild(grid.gameObject, prefab);
			add.name = pair.Key.ToString();
			//방문 수
			label = add.transform.Find("Count").Find("Label").GetComponent<UILabel>();
			label.text = string.Format("{0}", pair.Value);
			//이름
			label = add.transform.Find("Name").Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(designAdventurer._name);
			//이미지
			sprite = add.transform.Find("Icon").GetComponent<UISprite>();
			sprite.atlas = ResManager.GetAtlas(designAdventurer._folder, designAdventurer._atlas);
			spriteAnim = sprite.gameObject.GetComponent<UISpriteAnimation>();
			spriteAnim.namePrefix = designAdventurer._image;
			// Restarts the animation so the new namePrefix takes effect from its first frame.
			spriteAnim.ResetToBeginning();
		}
		grid.Reposition();

		_itemDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// Adds the panel depth plus 5 to the tooltip's own starting depth. For example, a starting
		// depth of 0 with panel depth 20 gives 25, which draws the tooltip above this popup.
		_itemDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

		//생산물 정보
		_itemInfo = transform.FindChild("ItemInfo");

		//초기 선택 (자원)
		_curProduction = Production.Size;
		ChangeProduction(Production.Resource);



		//몬스터 정보
		Transform monsterInfo = transform.FindChild("MonsterInfo");

		label = monsterInfo.FindChild("Attack").GetComponent<UILabel>();
		GameObject prefabMonster = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		monsterInfo = monsterInfo.FindChild("Monster");
		// Empties each monster slot, not the Monster node itself, because the cards are parented
		// to its "MonsterN" children.
		for (int child = 0; child < monsterInfo.childCount; ++child) {
			Util.RemoveChild(monsterInfo.GetChild(child), true);
		}
		MonsterCard monsterCard = null;
		DesignMonster designMonster = null;
		GameObject monsterObj = null;
		// Slot names start at 1, so the first default monster goes under "Monster1", the second
		// under "Monster2", and so on. The layout needs one such child per list entry.
		int monsterIdx = 1;
		int monsterTotalStat = 0;
		foreach (int designId in _designDungeon._defaultMonsterList) {
			Monster monster = new Monster();
			monster._designId = designId;
			monster._isCondition = true;
			designMonster = monster.getDesignData();

			// Copies enchant and skill levels from the design row only when they are above 0, so
			// rows with 0 keep the Monster defaults.
			if (designMonster != null && designMonster._enchantLevel > 0) {
				monster._enchantLevel = designMonster._enchantLevel;
			}

			if (designMonster != null && designMonster._skillLevel > 0) {
				monster._skill1EnchantLevel = designMonster._skillLevel;
				monster._skill2EnchantLevel = designMonster._skillLevel;
				monster._skill3EnchantLevel = designMonster._skillLevel;
				monster._skill4EnchantLevel = designMonster._skillLevel;
				monster._skill5EnchantLevel = designMonster._skillLevel;
			}


			monsterObj = NGUITools.AddChild(monsterInfo.FindChild("Monster" + monsterIdx).gameObject, prefabMonster);
			monsterCard = monsterObj.GetComponent<MonsterCard>();
			monsterCard.setCard(monster, BaseCard.CardType.Monster_DugeonOccupy, false, null);

			// Sums each monster's average stat for the Attack label, e.g. 120 + 95 + 140 shows
			// 335.
			monsterTotalStat += monster.getAvgStatA();

			++monsterIdx;
		}

		label.text = monsterTotalStat.ToString();

		// Adds the skill tooltip only once, so repeated InitPopup calls do not stack components or
		// raise its depth again.
		if (null == _skillToolTip) {
			_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
			UIPanel panel = gameObject.GetComponent<UIPanel>();
			_skillToolTip._panelDepth += panel.depth;
		}

		//어둠의 가호
		Transform skill = transform.FindChild("MonsterInfo").FindChild("DungeonBuff");
		UIGrid skillGrid = skill.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(skillGrid.transform, true);
		// The dungeon buff section is hidden when its grid has no children, and laid out only when
		// it has some.
		if (skillGrid.transform.childCount < 1) {
			skill.gameObject.SetActive(false);
		} else {
			skillGrid.Reposition();
		}

		// Normal and Special dungeons trigger the FindDungeon tutorial group. Every other dungeon
		// type triggers FindDungeonFortress.
		if (_designDungeon._type == DesignDungeon.Type.Normal ||
			_designDungeon._type == DesignDungeon.Type.Special) {
			Tutorial.CheckTutorial(DesignTutorial.Group.FindDungeon);
		} else {
			Tutorial.CheckTutorial(DesignTutorial.Group.FindDungeonFortress);
		}
	}

	void ChangeProduction(Production production)
	{
		// A click on the tab already shown does nothing, so its slots are not torn down and
		// rebuilt.
		if (_curProduction == production) {
			return;
		}

		_curProduction = production;

		// Both tabs share these "SlotN" children, so the old cards are removed before the selected
		// list fills them.
		Transform resource = _itemInfo.FindChild("Production");
		for (int child = 0; child < resource.childCount; ++child) {
			Util.RemoveChild(resource.GetChild(child), true);
		}

		int curStat = 0;
		int maxStat = 0;
		Transform tr = null;
		GameObject prefabItem = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		//자원
		if (_curProduction == Production.Resource) {
			UIButton button = _itemInfo.FindChild("Resource").GetComponent<UIButton>();
			// The active tab uses the "tab-on" sprite and a white label. The other tab uses
			// "tab-off" and mid grey (128/255).
			button.normalSprite = "tab-on";
			UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.color = new Color(1.0f, 1.0f, 1.0f);

			button = _itemInfo.FindChild("Relic").GetComponent<UIButton>();
			button.normalSprite = "tab-off";
			label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f);

			DesignResourceType designResourceType = TableManager.Instance.GetResourceType(_designDungeon._resourceType);
			// curStat is the dungeon's resource value at its base level. maxStat is the value at
			// the grade's top extend level. For example, resource 10, maxExtend 5 and growResource
			// 2 give maxStat 20.
			curStat = _designDungeon._resource;
			DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(_designDungeon._dungeonGrade);
			maxStat = _designDungeon._resource + designDungeonGrade._maxExtend * _designDungeon._growResource;


			for (int idx = 0; idx < designResourceType._resourceList.Count; ++idx) {
				// Entry idx goes to "Slot(idx+1)". The Production node needs at least as many
				// slots as the list has entries.
				tr = resource.FindChild("Slot" + (idx + 1));
				GameObject add = NGUITools.AddChild(tr.gameObject, prefabItem);
				ItemCard itemCard = add.GetComponent<ItemCard>();

				Item item = new Item();
				item._designId = designResourceType._resourceList[idx]._itemId;
				item._count = designResourceType._resourceList[idx]._itemCount;
				item._isCondition = true;

				// With curStat 10 and maxStat 20: an entry with stat 8 shows plainly; stat 15
				// shows prohibited with a level-up mark, since it needs more levels; stat 25 gets
				// an empty card, since no level reaches it.
				if (designResourceType._resourceList[idx]._stat <= maxStat) {
					itemCard.setCard(item, BaseCard.CardType.Item_DungeonOccupy, false, _itemDropToolTip);

					//최소 레벨이 자원의 개수가 넘어가면 금지표시
					if (designResourceType._resourceList[idx]._stat > curStat) {
						itemCard.setProhibition(true);
					}

					//레벨이 부족하면 던젼 레벨업할수 있다고 표시
					if (designResourceType._resourceList[idx]._stat > curStat) {
						itemCard.setDungeonLevelUp(true);
					} else {
						itemCard.setDungeonLevelUp(false);
					}
				} else {
					// A null item gives an empty card with no tooltip for entries beyond the
					// maximum.
					itemCard.setCard(null, BaseCard.CardType.Item_DungeonOccupy, false, null);
				}
			}
		}
		//유물
		else if (_curProduction == Production.Relic) {
			UIButton button = _itemInfo.FindChild("Resource").GetComponent<UIButton>();
			button.normalSprite = "tab-off";
			UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f);

			button = _itemInfo.FindChild("Relic").GetComponent<UIButton>();
			button.normalSprite = "tab-on";
			label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.color = new Color(1.0f, 1.0f, 1.0f);

			DesignRelicType designRelicType = TableManager.Instance.GetRelicType(_designDungeon._relicType);
			// Same rules as the resource tab, but with the relic value, growth and list. For
			// example, relic 4, maxExtend 5 and growRelic 1 give maxStat 9.
			curStat = _designDungeon._relic;
			DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(_designDungeon._dungeonGrade);
			maxStat = _designDungeon._relic + designDungeonGrade._maxExtend * _designDungeon._growRelic;

			for (int idx = 0; idx < designRelicType._relicList.Count; ++idx) {
				tr = resource.FindChild("Slot" + (idx + 1));
				GameObject add = NGUITools.AddChild(tr.gameObject, prefabItem);
				ItemCard itemCard = add.GetComponent<ItemCard>();

				Item item = new Item();
				item._designId = designRelicType._relicList[idx]._itemId;
				item._count = designRelicType._relicList[idx]._itemCount;
				item._isCondition = true;

				// Entries with stat above curStat but no more than maxStat are flagged prohibited
				// and level-up. Entries above maxStat get an empty card.
				if (designRelicType._relicList[idx]._stat <= maxStat) {
					itemCard.setCard(item, BaseCard.CardType.Item_DungeonOccupy, false, _itemDropToolTip);

					//최소 레벨이 자원의 개수가 넘어가면 금지표시
					if (designRelicType._relicList[idx]._stat > curStat) {
						itemCard.setProhibition(true);
					}

					//레벨이 부족하면 던젼 레벨업할수 있다고 표시
					if (designRelicType._relicList[idx]._stat > curStat) {
						itemCard.setDungeonLevelUp(true);
					} else {
						itemCard.setDungeonLevelUp(false);
					}
				} else {
					itemCard.setCard(null, BaseCard.CardType.Item_DungeonOccupy, false, null);
				}
			}
		}
	}

	public override void Message(UIButton btn)
	{
		//닫기
		if (btn.gameObject.name.Equals("Close")) {

			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			// Invoke runs the world manager's OpenEffect method by name after 0.4 seconds, while
			// this popup plays its close animation.
			worldScene.GetWorldManager().Invoke("OpenEffect", 0.4f);
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		//공략
		else if (btn.gameObject.name.Equals("Occupy")) {


			// The occupy, cancel and destroy actions all need a world. Without one, these buttons
			// do nothing.
			if (_world == null) {
				return;
			}

			//던젼 보유수 갯수 체크
			int dungeonCount = Global.Instance.GetInventory().GetDungeonCount();
			int maxDungeonCount = Global.Instance.GetInventory().GetMaxDungeonCount();
			// Blocks the battle once owned dungeons reach the cap, e.g. 5 owned with a maximum of
			// 5 shows message 53543 and returns.
			if (dungeonCount >= maxDungeonCount) {
				InstanceMsg.Instance.AddMsg(TableManager.String(53543), InstanceMsg.Position.Top, 1.0f);
				return;
			}

			PopupBattle popupBattle = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
			// Starts an occupy battle against the dungeon's default monsters. The trailing zeros
			// are passed unchanged.
			popupBattle.InitPopup(_worldId, _designDungeon._defaultMonsterList, Battle.BattleType.Battle_Occupy_Dungeon, _designDungeon._index, 0, 0, 0, 0);
		}
		//공략 포기
		else if (btn.gameObject.name.Equals("Cancel")) {
			if (_world == null) {
				return;
			}
			// Asks for confirmation with a two-button box. The request is sent only from
			// OnOccupyCancel.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53530, OnOccupyCancel);
		}
		else if (btn.gameObject.name.Equals("Resource")) {
			ChangeProduction(Production.Resource);
		}
		//유물
		else if (btn.gameObject.name.Equals("Relic")) {
			ChangeProduction(Production.Relic);
		}
		//정보
		else if (btn.gameObject.name.Equals("DungeonBook")) {
			PopupBookFortress popupBookFortress = PopupManager.Instance.Show<PopupBookFortress>(PopupManager.PopupType.BookFortress, Define.PopupAnimation.Open, true);
			// Opens the fortress book on this dungeon's design index, with false as its second
			// argument.
			popupBookFortress.InitPopup(_designDungeon._index, false);
		}
		//던젼 파괴
		else if (btn.gameObject.name.Equals("Destroy")) {
			if (_world == null) {
				return;
			}
			PopupDungeonDestroy popupDungeonDestroy = PopupManager.Instance.Show<PopupDungeonDestroy>(PopupManager.PopupType.DungeonDestroy, Define.PopupAnimation.Open, true);
			// Uses _world._idx after the same null check as the Occupy and Cancel buttons.
			popupDungeonDestroy.InitPopup(_world._idx, _worldId, _designDungeon._index);
		}
	}

	/// <summary>
	/// Callback for the cancel confirmation box. Only "Yes" sends the cancel request, but the box
	/// is closed whichever button was pressed.
	/// </summary>
	public void OnOccupyCancel(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes")) {
			WWWCancelOccupyDungeon www = WebConnector.Instance.Add<WWWCancelOccupyDungeon>();
			www._inputParam._worldIdx = _world._idx;
			www._inputParam._worldId = _worldId;

			// If there is no ads entry for this world, TryGetValue sets _closeAds to its type's
			// default value before the request is sent.
			Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out www._inputParam._closeAds);

			www.Req();
		}
		MsgBox.Instance.Close(obj);
	}
}
