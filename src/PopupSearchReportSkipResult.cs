/*
 * Shows the result of a quick catch: the honor gained or lost, an animated honor gauge, the reward
 * items, and the caught monsters. InitPopup first stores the server's honor values through
 * UpdateHonorData, which may log analytics and open the rank-up popup. It then sizes the gauge
 * from the stored previous and current points. SetExpGaugeEffect splits the gain into per-tier
 * gauge segments for the fill animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSearchReportSkipResult : PopupBase {
	private GameObject _prefabItemCard = null;
	private GameObject _prefabMonsterCard = null;

	public void InitPopup(QuickCatchMonsterParamOutput quickCatchMonsterParam){

		// 명예
		Transform expGuage = transform.FindChild("Exp");
		UILabel honorTitle = expGuage.Find("ExpTxt").GetComponent<UILabel>();
		UILabel honorScore = expGuage.Find("ExpScore").GetComponent<UILabel>();
		UISlider slider = expGuage.Find("ExpGuage").Find("Guage").GetComponent<UISlider>();
		UILabel gaugeTxt = expGuage.Find("ExpGuage").Find("Label").GetComponent<UILabel>();
		// Zero or positive gains use the gain strings, and negative values use the loss strings.
		if(0 <= quickCatchMonsterParam._getHonorPoint) {
			honorTitle.text = TableManager.String(53201);
			honorScore.text = string.Format(TableManager.String(53203), quickCatchMonsterParam._getHonorPoint);
		}
		else {
			honorTitle.text = TableManager.String(53205);
			honorScore.text = string.Format(TableManager.String(53206), quickCatchMonsterParam._getHonorPoint);
		}

		// Must run before the gauge code, because it saves the old points into _prevHonorPoint and
		// overwrites _honorPoint with the server value that the gauge reads.
		UpdateHonorData(quickCatchMonsterParam);

		if(TableManager.Instance.IsMaxHonor(Global.Instance._GameData._honorPoint) == false) {
			int designHonorPoint = 0;
			int designHonorScore = 0;

			DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			designHonor.GetExpValue(Global.Instance._GameData._honorPoint, out designHonorPoint, out designHonorScore);
			
			// The text shows progress at the new point total, while the slider starts at the
			// previous total and animates forward.
			gaugeTxt.text = string.Format("{0} / {1}", designHonorPoint,  designHonorScore);

			designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._prevHonorPoint);
			designHonor.GetExpValue(Global.Instance._GameData._prevHonorPoint, out designHonorPoint, out designHonorScore);
			slider.value = (float)designHonorPoint / (float)designHonorScore;
			SetExpGaugeEffect(slider, Global.Instance._GameData._prevHonorPoint, quickCatchMonsterParam._getHonorPoint);
		}
		else {
			gaugeTxt.gameObject.SetActive(false);
			slider.gameObject.SetActive(false);
		}

		_prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");						

		// 보상 아이템 그리드 초기화
		UIGrid itemGrid = transform.Find("Item").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();

		foreach(PresentBook presentBook in quickCatchMonsterParam._presentBookList) {
			
			GameObject CardObj = NGUITools.AddChild(itemGrid.gameObject, _prefabItemCard);
			ItemCard card = CardObj.GetComponent<ItemCard>();
			
			Item item = new Item();
			item._designId = presentBook._rewardItem._designId;
			item._count = presentBook._rewardItem._count;
			item._isCondition = true;
			item._isRumor = presentBook._rewardItem._isRumor;
			card.setCard(item, BaseCard.CardType.Item_Explore, false);
		}
		itemGrid.Reposition();


		UpdateMonsterList(quickCatchMonsterParam._catchMonsterDataList);
	}

	/// <summary>
	/// The count label shows the number of entries in the list. Cards carry the world id as their
	/// name but, unlike the greeting popup, have no tap handler.
	/// </summary>
	public void UpdateMonsterList(List<QuickCatchMonsterData> catchMonsterDataList) {

		UILabel countLabel = transform.Find("Monster").Find("CountLabel").GetComponent<UILabel>();
		countLabel.text = string.Format(TableManager.String(51553), catchMonsterDataList.Count);

		UIGrid grid = transform.Find("Monster").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform);

		foreach(QuickCatchMonsterData data in catchMonsterDataList) {

			GameObject CardObj = NGUITools.AddChild(grid.gameObject, _prefabMonsterCard);
			CardObj.name = "" + data._worldId;

			MonsterCard card = CardObj.GetComponent<MonsterCard>();
			Monster monster = new Monster();
			
			monster._designId = data._monsterId;
			monster._isCondition = true;
			card.setCard(monster, BaseCard.CardType.Monster_Catch, false);
		}
		grid.Reposition();
	}

	/// <summary>
	/// Queues one segment per tier crossed. Example with a tier threshold of 100: prev 80 plus 50
	/// reaches 100, so one segment runs from 80's fraction to 1, and the rest is 30 points starting
	/// at 100. The next tier then adds a segment from 100's fraction to 130's fraction. Landing
	/// exactly on a threshold adds a trailing 0 to 0 segment. A gain of zero or less queues
	/// nothing.
	/// </summary>
	void SetExpGaugeEffect(UISlider slider, int prevPoint, int getPoint) {
		if(TableManager.Instance.IsMaxHonor(prevPoint) == true) {
			slider.value = 1f;
			return;
		}

		IncreaseGauge increaseGauge = slider.gameObject.GetComponent<IncreaseGauge>();
		if(increaseGauge == null) {
			increaseGauge = slider.gameObject.AddComponent<IncreaseGauge>();
		}
		increaseGauge.Clear();

		int tempPoint = getPoint;
		int tempPrevPoint = prevPoint;

		DesignHonor designHonor = null;
		while(tempPoint > 0) {
			designHonor = TableManager.Instance.GetDesignHonorByPoint(tempPrevPoint);

			if(tempPrevPoint + tempPoint >= designHonor._point) {
				IncreaseGaugeData data = new IncreaseGaugeData();
				data._start = designHonor.GetExpValue(tempPrevPoint);
				data._end = 1f;
				increaseGauge.AddData(data);

				// These three lines move exactly (threshold minus tempPrevPoint) points out of the
				// remaining gain and onto the running total.
				int resultPoint = tempPrevPoint + tempPoint - designHonor._point;
				resultPoint = tempPoint - resultPoint;
				tempPoint = tempPoint - resultPoint;
				tempPrevPoint = tempPrevPoint + resultPoint;

				if(tempPoint <= 0) {
					data = new IncreaseGaugeData();
					data._start = 0;
					data._end = 0;
					increaseGauge.AddData(data);
				}
			}
			else {
				IncreaseGaugeData data = new IncreaseGaugeData();
				data._start = designHonor.GetExpValue(tempPrevPoint);
				data._end = designHonor.GetExpValue(tempPrevPoint + tempPoint);
				increaseGauge.AddData(data);
				tempPoint = 0;
			}
		}

		GameObject fxParent = transform.FindChild("Exp").FindChild("ExpGuage").FindChild("Effect").gameObject;
		GameObject fxPrefab = ResManager.GetObject("FxData/", "Prefab_Fx_Levelup");
		increaseGauge.StartIncrease(fxParent, fxPrefab);
	}

	/// <summary>
	/// Compares the tier for the stored points with the tier for the server's points, and updates
	/// the stored points and related fields only when the tier differs. It then logs a level-group
	/// change and shows the rank-up popup while the shared change flag is set.
	/// </summary>
	void UpdateHonorData(QuickCatchMonsterParamOutput quickCatchMonsterParam) {
		DesignHonor dataHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		DesignHonor phpHonor = TableManager.Instance.GetDesignHonorByPoint(quickCatchMonsterParam._honorPoint);
		Global.Instance._GameData._prevHonorPoint = Global.Instance._GameData._honorPoint;
		if(dataHonor != phpHonor) {
			Global.Instance._GameData._isHonorChange = true;

			int dataMaxHonorPoint = Global.Instance._GameData._maxHonorPoint;
			int phpMaxHonorPoint = quickCatchMonsterParam._maxHonorPoint;
			DesignHonor dataMaxHonor = TableManager.Instance.GetDesignHonorByPoint(dataMaxHonorPoint);
			DesignHonor phpMaxHonor = TableManager.Instance.GetDesignHonorByPoint(phpMaxHonorPoint);

			// A first-time honor rise needs both a higher maximum tier index and a higher maximum
			// point value than before.
			if(dataMaxHonor._index < phpMaxHonor._index && dataMaxHonorPoint < phpMaxHonorPoint)
			{
				Global.Instance._GameData._isFirstHonorUp = true;
				AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("first_honor_levelup_{0}", phpHonor._index.ToString()));
			}

			if(Global.Instance._GameData._industryPoint < quickCatchMonsterParam._industryPoint)
			{
				Global.Instance._GameData._newIndustryPoint = true;
			}
			Global.Instance._GameData._honorPoint = quickCatchMonsterParam._honorPoint;
			Global.Instance._GameData._maxHonorPoint = quickCatchMonsterParam._maxHonorPoint;
			Global.Instance._GameData._industryPoint = quickCatchMonsterParam._industryPoint;
			Global.Instance._GameData._maxIndustryPoint = quickCatchMonsterParam._maxIndustryPoint;
		}

		if(Global.Instance._GameData._isHonorChange) {
			int prevLevelGroup = 0;
			// Indices up to 51 are grouped by fives, and higher indices by tens, e.g. index 7
			// gives (6/5)*5+1 = 6, and index 61 gives (60/10)*10+1 = 61.
			if(50 >= dataHonor._index - 1) {
				prevLevelGroup = (dataHonor._index - 1) / 5 * 5 + 1;
			}
			else {
				prevLevelGroup = (dataHonor._index - 1) / 10 * 10 + 1;
			}
			int newLevelGroup = 0;
			if(50 >= phpHonor._index - 1) {
				newLevelGroup = (phpHonor._index - 1) / 5 * 5 + 1;
			}
			else {
				newLevelGroup = (phpHonor._index - 1) / 10 * 10 + 1;
			}
			if(prevLevelGroup != newLevelGroup) {
				AnalyticsIntegration.Instance.LogCustomCohort(0, string.Format("level_{0}", newLevelGroup));
			}
		}

		// The honor values are written again whether or not the tier changed, so a same-tier gain
		// is stored too.
		Global.Instance._GameData._maxHonorPoint = quickCatchMonsterParam._maxHonorPoint;
		Global.Instance._GameData._honorPoint = quickCatchMonsterParam._honorPoint;
		
		// The change and first-up flags are cleared right after the rank-up popup reads them, so
		// each change opens the popup once.
		if(Global.Instance._GameData._isHonorChange) {
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
			popup.HonorChange(Global.Instance._GameData._isFirstHonorUp);
			Global.Instance._GameData._isFirstHonorUp = false;
			Global.Instance._GameData._isHonorChange = false;
		}
	}
	
	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("OK")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}

}
