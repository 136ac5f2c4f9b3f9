/*
 * Shows the level-up screen for one owned dungeon: its current stats, the gain per level, the
 * values after the next level, and what that level costs. InitPopup stores the dungeon index and
 * finds the cost checker, then UpdateInformation reads the dungeon from the inventory again and
 * redraws the panels, so it can be called again after the dungeon changes. When no extend row
 * exists for the next level, the cost and level-up panels are replaced by a max-level panel. The
 * LevelUp button checks cost, level cap and extend data, in that order, before it sends the extend
 * request.
 */
using System;
using UnityEngine;

public class PopupDungeonLevelUp : PopupBase {
	/// <summary>
	/// Inventory index of the dungeon shown. Every redraw and button looks the dungeon up by this
	/// index.
	/// </summary>
	long _dungeonIdx = -1;
	CheckConsumeDungeonLevelUp _checkConsumeScript = null;
	bool _isMaxLevelUp = true;
	/// <summary>
	/// Keeps the Level label's designed text so that it can be used as a format string on each
	/// redraw.
	/// </summary>
	string _formatLevel = string.Empty;

	public PopupDungeonLevelUp() : base() {

	}

	public void InitPopup(long dungeonIdx) {
		_dungeonIdx = dungeonIdx;

		// The cost checker must be found before UpdateInformation, which passes it the next
		// level's extend data.
		_checkConsumeScript = transform.Find("Cost").Find("ConsumeCondition").GetComponent<CheckConsumeDungeonLevelUp>();
		UpdateInformation();
	}

	public void UpdateInformation() {
		// Reads the dungeon again on each call, so a redraw after a level-up shows the new extend
		// level.
		Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_dungeonIdx);

		DesignDungeon td = dungeon.GetDesignDungeon();
		DesignDungeonGrade td2 = td.GetDesignDungeonGrade();

		UISprite sprite = null;
		UILabel label = null;

		//던젼 아이콘
		sprite = transform.FindChild("DungeonIcon").GetComponent<UISprite>();
		td.SetDungeonIcon(sprite, null);

		//던젼 이름
		label = transform.FindChild("Name").GetComponent<UILabel>();
		label.text = TableManager.String(td._name);

		//던젼 레벨
		label = transform.FindChild("Level").GetComponent<UILabel>();
		// On the first call the label still holds its designed text, e.g. "Lv {0}/{1}". Caching it
		// means later calls format that text and not the already filled "Lv 2/5".
		if (string.IsNullOrEmpty(_formatLevel)) {
			_formatLevel = label.text;
		}
		label.text = string.Format(_formatLevel, dungeon._extend.ToString(), td2._maxExtend);

		//던젼 등급
		label = transform.FindChild("Grade").GetComponent<UILabel>();
		label.text = TableManager.String(td2._name);

		//던젼 타입
		label = transform.FindChild("Type").GetComponent<UILabel>();
		label.text = td._dungeonType.ToString();

		//속성 아이콘
		sprite = transform.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		sprite.spriteName = td.GetAttributeSpriteName();

		//크기
		StarGauge star = transform.FindChild("Size").FindChild("Gauge").GetComponent<StarGauge>();
		// Each gauge gets the current level, the grade's top level, and that stat's base value and
		// growth per level.
		star.SetGauge(DesignDungeonStat.StatType.Size, dungeon._extend, td2._maxExtend, td._size, td._growSize);

		//건축양식
		star = transform.FindChild("Style").FindChild("Gauge").GetComponent<StarGauge>();
		star.SetGauge(DesignDungeonStat.StatType.Style, dungeon._extend, td2._maxExtend, td._style, td._growStyle);

		//자원
		star = transform.FindChild("Resource").FindChild("Gauge").GetComponent<StarGauge>();
		star.SetGauge(DesignDungeonStat.StatType.Resource, dungeon._extend, td2._maxExtend, td._resource, td._growResource);

		//유물
		star = transform.FindChild("Relic").FindChild("Gauge").GetComponent<StarGauge>();
		star.SetGauge(DesignDungeonStat.StatType.Relic, dungeon._extend, td2._maxExtend, td._relic, td._growRelic);


		Transform levelUPInfo = transform.FindChild("Resource");

		levelUPInfo = transform.FindChild("LevelUPInfo");

		//현재 수치
		label = levelUPInfo.FindChild("Cur").FindChild("Size").GetComponent<UILabel>();
		label.text = dungeon.GetSize().ToString();

		label = levelUPInfo.FindChild("Cur").FindChild("Style").GetComponent<UILabel>();
		label.text = dungeon.GetStyle().ToString();

		label = levelUPInfo.FindChild("Cur").FindChild("Resource").GetComponent<UILabel>();
		label.text = dungeon.GetResource().ToString();

		label = levelUPInfo.FindChild("Cur").FindChild("Relic").GetComponent<UILabel>();
		label.text = dungeon.GetRelic().ToString();

		//증가 수치
		label = levelUPInfo.FindChild("Glow").FindChild("Size").GetComponent<UILabel>();
		label.text = string.Format("+{0}", td._growSize);

		label = levelUPInfo.FindChild("Glow").FindChild("Style").GetComponent<UILabel>();
		label.text = string.Format("+{0}", td._growStyle);

		label = levelUPInfo.FindChild("Glow").FindChild("Resource").GetComponent<UILabel>();
		label.text = string.Format("+{0}", td._growResource);

		label = levelUPInfo.FindChild("Glow").FindChild("Relic").GetComponent<UILabel>();
		label.text = string.Format("+{0}", td._growRelic);


		//증가 후 수치
		if (dungeon._extend + 1 >= td2._maxExtend) {
			_isMaxLevelUp = true;
		}

		if (_isMaxLevelUp) {
			label = levelUPInfo.FindChild("Next").FindChild("Size").GetComponent<UILabel>();
			// The next value is the current value plus one level's growth, e.g. size 12 and
			// growSize 3 show 15.
			label.text = (dungeon.GetSize() + td._growSize).ToString();

			label = levelUPInfo.FindChild("Next").FindChild("Style").GetComponent<UILabel>();
			label.text = (dungeon.GetStyle() + td._growStyle).ToString();

			label = levelUPInfo.FindChild("Next").FindChild("Resource").GetComponent<UILabel>();
			label.text = (dungeon.GetResource() + td._growResource).ToString();

			label = levelUPInfo.FindChild("Next").FindChild("Relic").GetComponent<UILabel>();
			label.text = (dungeon.GetRelic() + td._growRelic).ToString();
		}
		else {
			label = levelUPInfo.FindChild("Next").FindChild("Size").GetComponent<UILabel>();
			// Here the next value is the growth times the next level, e.g. extend 2 and growSize 3
			// show 9.
			label.text = ((dungeon._extend + 1) * td._growSize).ToString();

			label = levelUPInfo.FindChild("Next").FindChild("Style").GetComponent<UILabel>();
			label.text = ((dungeon._extend + 1) * td._growStyle).ToString();

			label = levelUPInfo.FindChild("Next").FindChild("Resource").GetComponent<UILabel>();
			label.text = ((dungeon._extend + 1) * td._growResource).ToString();

			label = levelUPInfo.FindChild("Next").FindChild("Relic").GetComponent<UILabel>();
			label.text = ((dungeon._extend + 1) * td._growRelic).ToString();
		}

		// The extend row for the next level holds the level-up cost. It is null once the dungeon
		// has no further level.
		DesignDungeonExtend tde3 = td.GetDesignDungeonExtend(dungeon._extend + 1);
		if (tde3 != null) {
			_checkConsumeScript.init(tde3, this);
		}
		else {
			// At the top level, the level-up and cost panels are hidden and the max-level panel
			// shows only the current values.
			transform.FindChild("LevelUPInfo").gameObject.SetActive(false);
			transform.FindChild("Cost").gameObject.SetActive(false);

			transform.FindChild("MaxLevel").gameObject.SetActive(true);
			
			levelUPInfo = transform.FindChild("MaxLevelUPInfo");


			label = levelUPInfo.FindChild("Cur").FindChild("Size").GetComponent<UILabel>();
			label.text = dungeon.GetSize().ToString();

			label = levelUPInfo.FindChild("Cur").FindChild("Style").GetComponent<UILabel>();
			label.text = dungeon.GetStyle().ToString();

			label = levelUPInfo.FindChild("Cur").FindChild("Resource").GetComponent<UILabel>();
			label.text = dungeon.GetResource().ToString();

			label = levelUPInfo.FindChild("Cur").FindChild("Relic").GetComponent<UILabel>();
			label.text = dungeon.GetRelic().ToString();

			levelUPInfo.gameObject.SetActive(true);
		}
	}

	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("LevelUp")) {
			// The cost check comes first; any result other than Completed shows message 53503 and
			// stops.
			CheckConsume.eResult checkResult = _checkConsumeScript.check();
			if (checkResult != CheckConsume.eResult.result_Completed) {
				InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f);
				return;
			}

			Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_dungeonIdx);
			DesignDungeon td = dungeon.GetDesignDungeon();
			DesignDungeonGrade td2 = td.GetDesignDungeonGrade();
			DesignDungeonExtend td3 = td.GetDesignDungeonExtend(dungeon._extend + 1);
			// A dungeon already at the grade's top level shows message 53514 before any request is
			// made.
			if (dungeon._extend >= td2._maxExtend) {
				InstanceMsg.Instance.AddMsg(TableManager.String(53514), InstanceMsg.Position.Center, 1.0f);
				return;
			}

			// Covers a missing extend row for a level below the cap.
			if(td3 == null) {
				InstanceMsg.Instance.AddMsg("Abnormal Extend!!!", InstanceMsg.Position.Center, 1.0f);
				return;
			}

			WWWExtendDungeon www = WebConnector.Instance.Add<WWWExtendDungeon> ();
			www._inputParam._dungeonIdx = dungeon._idx;
			www._inputParam._dungeonId = dungeon._dungeonId;
			// Hands the pressed button to the request along with the dungeon's index and id.
			www._reqButton = btn;
			www.Req ();
		}
		else if(btn.gameObject.name.Equals("LevelUpInfo")) {
			Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_dungeonIdx);
			DesignDungeon td = dungeon.GetDesignDungeon();

			PopupBookDungeonLevelUp popup = PopupManager.Instance.Show<PopupBookDungeonLevelUp> (PopupManager.PopupType.BookDungeonLevelUp, Define.PopupAnimation.Open, true);
			// Opens the level-up book on the dungeon's design index, not its inventory index.
			popup.InitPopup (td._index);
		}
	}
}
