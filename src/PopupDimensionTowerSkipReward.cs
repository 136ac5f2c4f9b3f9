/*
 * Shows the rewards and honor gain from a skipped tower run. The label shows progress at the
 * current honor point. The gauge starts at the previous honor point's value, and SetExpGaugeEffect
 * animates the gain in one segment per level crossed. At maximum honor both are hidden, and
 * closing lets the tower scene check its effects first.
 */
using System;
using UnityEngine;

public class PopupDimensionTowerSkipReward : PopupBase
{
	public void InitPopup(BattleDimensionSkipParamOutput output)
	{
		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		UIGrid grid = transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();
		foreach(Item item in output._rewardList)
		{
			GameObject card = NGUITools.AddChild(grid.gameObject, obj);
			ItemCard itemCard = card.GetComponent<ItemCard>();
			Item dummyItem = new Item();
			dummyItem._designId = item._designId;
			dummyItem._count = item._count;
			dummyItem._isCondition = true;
			itemCard.setCard(dummyItem, BaseCard.CardType.Item_Normal, false, null);
		}

		Transform exp = transform.FindChild("Exp");
		UILabel expScore = exp.Find("ExpScore").GetComponent<UILabel>();
		UISlider guage = exp.Find("ExpGuage").Find("Guage").GetComponent<UISlider>();
		UILabel label = exp.Find("ExpGuage").Find("Label").GetComponent<UILabel>();
		expScore.text = string.Format(TableManager.String(53203), output._getHonorPoint);
		if(!TableManager.Instance.IsMaxHonor(output._curHonorPoint))
		{
			int curValue = 0;
			int maxValue = 0;
			DesignHonor designTextData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			designTextData.GetExpValue(Global.Instance._GameData._honorPoint, out curValue, out maxValue);
			label.text = string.Format("{0} / {1}", curValue, maxValue);
			
			designTextData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._prevHonorPoint);
			designTextData.GetExpValue(Global.Instance._GameData._prevHonorPoint, out curValue, out maxValue);
			guage.value = (float)curValue / (float)maxValue;
			// The animation's start is recomputed from the output as current minus gained points.
			SetExpGaugeEffect(guage, output._curHonorPoint-output._getHonorPoint, output._getHonorPoint);
		} else
		{
			label.gameObject.SetActive(false);
			guage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Splits getPoint into gauge segments, one per honor level. At 80 with 50 to gain and a level
	/// ending at 100, the first segment fills to 1.0. inventoryValue is 30 left over, so 20 is
	/// consumed and the loop resumes at 100 with 30. If the next level ends at 200, a partial
	/// segment from 100 to 130 follows.
	/// </summary>
	void SetExpGaugeEffect(UISlider slider, int prevPoint, int getPoint)
	{		
		// Already at the top: shows a full bar with no animation.
		if(TableManager.Instance.IsMaxHonor(prevPoint)) {
			slider.value = 1f;
			return;
		}
		
		IncreaseGauge gaugeEffect = slider.gameObject.GetComponent<IncreaseGauge>();
		if(gaugeEffect == null)
		{
			gaugeEffect = slider.gameObject.AddComponent<IncreaseGauge>();
		}
		// Drops segments left from an earlier call before adding new ones.
		gaugeEffect.Clear();
		
		int getValue = getPoint;
		int myCurExp = prevPoint;
		DesignHonor designTextData = null;
		while (getValue > 0)
		{		
			designTextData = TableManager.Instance.GetDesignHonorByPoint(myCurExp);
			
			if (myCurExp+getValue >= designTextData._point)
			{
				IncreaseGaugeData incData = new IncreaseGaugeData();
				incData._start = designTextData.GetExpValue(myCurExp);
				incData._end = 1.0f;
				gaugeEffect.AddData(incData);
				
				int inventoryValue = myCurExp+getValue-designTextData._point;
				inventoryValue = getValue-inventoryValue;
				getValue -= inventoryValue;
				myCurExp += inventoryValue;
				
				// Landing exactly on a threshold adds a 0-to-0 segment so the gauge ends empty for
				// the new level.
				if (getValue == 0) {
					incData = new IncreaseGaugeData();
					incData._start = 0.0f;
					incData._end = 0.0f;
					gaugeEffect.AddData(incData);
				}
			}
			else
			{
				IncreaseGaugeData incData = new IncreaseGaugeData();
				incData._start = designTextData.GetExpValue(myCurExp);
				incData._end = designTextData.GetExpValue(myCurExp+getValue);
				gaugeEffect.AddData(incData);
				
				getValue = 0;
			}
		}
		
		GameObject effect = transform.FindChild("Exp").FindChild("ExpGuage").FindChild("Effect").gameObject;
		GameObject fxObj = ResManager.GetObject("FxData/", "Prefab_Fx_Levelup");
		gaugeEffect.StartIncrease(effect, fxObj);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			DimensionTowerScene scene = SceneDirector.GetCurScene() as DimensionTowerScene;
			if(scene != null) {
				scene.CheckEffect();
			}
			
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
