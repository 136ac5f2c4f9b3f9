/*
 * Shows the character drawn from a gacha with its spine model, grade-coloured name and a job-grade
 * animation, and offers a paid redraw of the same gacha. InitPopup reads the gacha row once and
 * keeps it in _designGacha, which Message and gachaCheck reuse for the price and sale type. Close
 * returns to the shop scene on the character gacha tab. Onemore must pass a busy flag, a
 * roster-full check and gachaCheck before a new gacha request is sent.
 */
using UnityEngine;

//----------------------------------------------
// 캐릭터 뽑기를 한 결과
//----------------------------------------------
public class PopupCharacterGachaResult : PopupBase
{
	////////////////////////////////////////////////////////
	//
	// 멤버변수

	private bool _isOneMore;
	private int _lastGatchaId;

	private DesignCharacterGacha _designGacha;
	////////////////////////////////////////////////////////
	// 함수
	public void InitPopup(Character data, int lastGatchaId)
	{
		_lastGatchaId = lastGatchaId;

		DesignCharacter designData = data.getDesignData();

		// 배너 설정
		UILabel cost = base.transform.Find("Onemore").Find("Cost").GetComponent<UILabel>();
		UISprite costIcon = base.transform.Find("Onemore").Find("ButtonImg").Find("Icon").GetComponent<UISprite>();
		UILabel labelName = base.transform.Find("Label").GetComponent<UILabel>();

		GameObject bannerObj = NGUITools.AddChild(base.transform.Find("PositionResult").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
		bannerObj.name = "CharacterSpine";
		ObjectSpine objectSpine = bannerObj.GetComponent<ObjectSpine>();

		_designGacha = TableManager.Instance.GetDesignGacha(_lastGatchaId);
		// Gem and Cash sale types show the gem icon; every other type shows gold.
		if (_designGacha._saleType == (int)Define.SaleType.Gem || _designGacha._saleType == (int)Define.SaleType.Cash)
		{
			costIcon.spriteName = "resourceicon-gem";
		}
		else
		{
			costIcon.spriteName = "resourceicon-gold";
		}
		// The label's existing text serves as the format template, so the price fills its
		// placeholder.
		cost.text = string.Format(cost.text, _designGacha._price);

		DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(data._grade);
		if (designGrade != null)
		{
			// The grade's label prefix comes first and [-] closes it, NGUI's way of colouring
			// text. If the grade row is missing, the label keeps its prefab text.
			labelName.text = string.Format("{1}{0}[-]", TableManager.String(designData._name), designGrade._nameLabel);
		}
		objectSpine.Init(designData._spineFolder, designData._spineData, ObjectSpine.Animation.idle, labelName);

		DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(designData._job);
		if (job._jobGrade >= 3)
		{
			objectSpine.gameObject.AddComponent<CompCharacterGachaShaking>();   // 3단계 이상 job은 흔든다.
		}

		AnimationSequence sequnce = this.gameObject.AddComponent<AnimationSequence>();
		// The animation name is built from the job grade, e.g. grade 2 plays
		// Ani_CharacterGachaResult_2. AnimationEnd is an empty callback.
		sequnce.PlaySequence("Ani_CharacterGachaResult_" + job._jobGrade, AnimationEnd);
	}

	void AnimationEnd(GameObject obj)
	{
	}

	////////////////////////////////////////////////////////
	// virtual

	/// <summary>
	/// 메시지 받는 함수
	/// </summary>
	/// <param name="btn">이벤트가 발생한 버튼</param>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCharacterGacha;
			SceneDirector.ChangeScene("Shop");
		}
		else if (btn.gameObject.name.Equals("Onemore"))
		{
			if (_isOneMore == true)
			{
				return;
			}

			// The roster check runs before the cost check, so a full roster is reported without
			// any cost prompt.
			if (Global.Instance._GameData.isCharacterFull(0))  // Max 체크
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(StringIndex.CharacterMaxError), InstanceMsg.Position.Center);
				return;
			}

			if (!gachaCheck(_designGacha))
			{
				return;
			}
			_isOneMore = true; // 결과 들어오기 전 다시 누르지 못하도록
			WWWGachaCharacter wwwGachaCharacter = WebConnector.Instance.Add<WWWGachaCharacter>();
	  		// The request reuses the index of the gacha just shown and is always sent as paid,
	  		// never free.
	  		wwwGachaCharacter._inputParam._gachaId = _designGacha._index;
			wwwGachaCharacter._inputParam._isFree = false;
			wwwGachaCharacter.Req();
		}
	}

	/// <summary>
	/// Returns true when the player can afford the gacha; otherwise it shows a message box and
	/// returns false. Gold prices compare against gold. Every other sale type compares against cash
	/// plus event cash: a price of 300 with 200 cash and 150 event cash gives 350 and passes.
	/// </summary>
	bool gachaCheck(DesignCharacterGacha data)
	{
		string message = string.Empty;

		int cost = 0;
		cost = data._price;

		long haveCost = 0;

		if (data._saleType == (int)Define.SaleType.Gold)
		{
			haveCost = Global.Instance._GameData._gold;
		}
		else
		{
			haveCost = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		}

		if (haveCost < cost)  // 돈 체크
		{
			if (data._saleType == (int)Define.SaleType.Gold)		// 골드 체크 
			{
				message = TableManager.String(StringIndex.GoldLackError);
			}
			else
			{																										// 젬 체크
				message = TableManager.String(StringIndex.GemLackError);
			}
		}

		// A gold shortage gets a one-button notice. A gem shortage gets a two-button box whose Yes
		// opens the cash tab of the shop through callbackCashShop.
		if (message.Length > 0)
		{
			if (data._saleType == (int)Define.SaleType.Gold)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, message, null, Define.PopupAnimation.Open);
			}
			else
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, message, callbackCashShop);
			}
		}
		// An empty message means no shortage was found.
		return message.Length < 1;
	}

	private void callbackCashShop(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
			SceneDirector.ChangeScene("Shop");
		}

		// Runs for every answer, so the box is closed whether or not the shop opens.
		MsgBox.Instance.Close(obj);
	}
}
