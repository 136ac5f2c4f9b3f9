/*
 * Shows one industry's details and offers two actions. Level-up spends items and goes to the
 * server, while Learn only enables the industry in the parent PopupIndustry's working copy.
 * InitPopup fills the name, icons and current and next level effects from the design table, greys
 * out level-up at the maximum level and sets up the Learn button. The Learn state is judged
 * against the parent's unsaved list, so it reflects choices made earlier in the same session.
 */
using UnityEngine;

public class PopupIndustryDetail : PopupBase
{
	int _industryID;
	CheckConsumeIndustryLevelUp _checkConsumeScript;
	UIButton _learn;
	PopupIndustry _popupIndustry;

	public void InitPopup(int industryID, byte level)
	{
		_industryID = industryID;
		_checkConsumeScript = transform.Find("ItemPosition").GetComponent<CheckConsumeIndustryLevelUp>();
		// The industry popup must already be open, because its working list and point balance
		// drive the Learn button.
		_popupIndustry = PopupManager.Instance.GetPopupScript<PopupIndustry>(PopupManager.PopupType.Industry);

		DesignIndustry designIndustry = TableManager.Instance.getIndustry (industryID);
		DesignIndustryPromotion designIndustryPromotion = TableManager.Instance.getIndustryPromotion(designIndustry._promotionType);

		// At or above the design maximum there is no next level, so the item cost block and the
		// next-level text are hidden.
		bool bLevelMax = level >= designIndustry._maxLevel ? true : false;

		if( bLevelMax )
		{
			transform.Find("ItemPosition").gameObject.SetActive(false);
		}
		else
		{
			// Consumption is checked for the next level, not the current one.
			_checkConsumeScript.init (designIndustryPromotion, level + 1 , this );
		}

		UILabel lable = transform.Find("Industry").Find("Name").GetComponent<UILabel>();
		lable.text = TableManager.String(designIndustry._name);

		lable = transform.Find("Industry").Find("Desc").GetComponent<UILabel>();
		lable.text = TableManager.String (designIndustry._desc);

		lable = transform.Find("Level").GetComponent<UILabel>();
		lable.text = string.Format(TableManager.String(61052), level, designIndustry._maxLevel);

		lable = transform.Find("Industry").Find("Point").GetComponent<UILabel>();
		lable.text = string.Format(TableManager.String(61009), designIndustry._needIndustryPoint);

		UISprite sprite = transform.Find("Industry").Find("Icon").GetComponent<UISprite>();
		sprite.atlas = ResManager.GetAtlas(designIndustry._folder, designIndustry._atlas);
		sprite.spriteName = designIndustry._image;
		
		sprite = sprite.transform.Find("IconBack").GetComponent<UISprite>();
		sprite.atlas = ResManager.GetAtlas(designIndustry._backFolder, designIndustry._backAtlas);
		sprite.spriteName = designIndustry._backImage;

		Transform tNow = transform.Find("Desc");
		Transform tMaxLevel = transform.Find("MaxLevel");

		if (bLevelMax) 
		{
			tNow.gameObject.SetActive( false );
			tMaxLevel.gameObject.SetActive( true );

			lable = tMaxLevel.Find("Now").GetComponent<UILabel>();
			if(designIndustry._functionType == DesignIndustry.FunctionType.Monster_Grade_Catch )
			{
				// Catch-grade values are divided by 100 as decimals for display, so a stored 250
				// shows as 2.5.
				lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue(level, true) / 100.0m);
			}
			else
			{
				lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue(level, true));
			}
		}
		else
		{
			
			// Below the maximum, the current and next values are shown side by side with the same
			// scaling rule.
			if(designIndustry._functionType == DesignIndustry.FunctionType.Monster_Grade_Catch )
			{
				lable = tNow.Find("Now").GetComponent<UILabel>();
				lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue(level, true) / 100.0m);
				
				lable = tNow.Find("Next").GetComponent<UILabel>();
				lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue((byte)(level + 1 ), true) / 100.0m);
			}
			else
			{
				lable = tNow.Find("Now").GetComponent<UILabel>();
				lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue(level, true));
				
				lable = tNow.Find("Next").GetComponent<UILabel>();
				lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue((byte)(level + 1), true));
			}
		}

		UIButton btnLevelUp = transform.Find("LevelUp").GetComponent<UIButton>();
		btnLevelUp.isEnabled = !bLevelMax;

		_learn = transform.Find("Learn").GetComponent<UIButton>();
		UpdateLearnButton();

		if (bLevelMax) 
		{
			lable = btnLevelUp.transform.Find("Label").GetComponent<UILabel>();
			// Grey text marks the level-up button as disabled at the maximum level.
			lable.color = new Color ( 160.0f / 255.0f, 160.0f / 255.0f,  160.0f / 255.0f);
		}
	}

	/// <summary>
	/// Hides Learn once the industry is enabled in the working copy. Otherwise Learn is clickable
	/// when the design lists no prerequisites or when any one listed industry is enabled; not all
	/// of them are required.
	/// </summary>
	void UpdateLearnButton()
	{
		Industry industry = null;
		bool _active = false;
		if( _popupIndustry._tempIndustryList.TryGetValue(_industryID, out industry) && industry._isEnable )
		{
			_learn.gameObject.SetActive(false);
			return ;
		}

		DesignIndustry curIndustry = TableManager.Instance.getIndustry(_industryID);

		if( curIndustry._openIndustryList.Count > 0 )
		{
			foreach( int id in curIndustry._openIndustryList )
			{
				if( _popupIndustry._tempIndustryList.TryGetValue(id, out industry) )
				{
					if( industry._isEnable )
					{
						_active = true;
						break;
					}
				}
			}
		}
		else
		{
			_active = true;
		}

		_learn.isEnabled = _active;
	}

	public bool CheckEnableIndustry()
	{
		DesignIndustry designIndustryInfo = TableManager.Instance.getIndustry(_industryID);
		// Compares against the unspent balance of the planned changes, not the saved inventory.
		if ( _popupIndustry._tempIndustryPoint < designIndustryInfo._needIndustryPoint )
		{
			InstanceMsg.Instance.AddMsg(61071, InstanceMsg.Position.Top, 1.0f);
			return false;
		}

		return true;
	}

    public override void Message ( UIButton btn )
	{
		if (btn.gameObject.name.Equals ("Close"))
		{
			PopupManager.Instance.Close ( gameObject , Define.PopupAnimation.Close );
		}
		else if (btn.gameObject.name.Equals ("LevelUp"))
		{
			// Any result other than completed blocks the request and shows a message.
			CheckConsume.eResult result = _checkConsumeScript.check ();
			if ( result != CheckConsume.eResult.result_Completed )
			{
				InstanceMsg.Instance.AddMsg( TableManager.String(53503), InstanceMsg.Position.Center, 1.0f);
				return ;
			}

			WWWIndustryLevelUp req = WebConnector.Instance.Add<WWWIndustryLevelUp>();
			req._inputParam._industryIdx = _industryID;
			req._reqButton = btn;
			req.Req ();
		}
		else if (btn.gameObject.name.Equals ("Learn"))
		{
			if ( !CheckEnableIndustry() )
			{
				return ;
			}

			// Spends points in the parent only. Nothing is saved until the parent closes with
			// confirmation.
			_popupIndustry.EnableIndustry( _industryID );

			GameObject effect = ResManager.GetObject("FxData/", "Prefab_FxCharacter_Levelup");
			GameObject effectObj = NGUITools.AddChild(transform.Find("Effect").gameObject, effect);
			AnimationSequence animationSequence = effectObj.AddComponent<AnimationSequence>();
			animationSequence.PlaySequence("FxDestroy");

			// The industry is now enabled in the working copy, so this hides Learn.
			UpdateLearnButton();
		}
	}
}
