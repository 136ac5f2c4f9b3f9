using UnityEngine;
using System;

/// <summary>
/// Popup for one world's looting device. It caches the world, its design data and the device state
/// on InitPopup, then redraws labels from that cached state; the remaining time is re-read from the
/// clock every 10 seconds in Update.
/// </summary>
public class PopupSuppressor : PopupBase
{
    //! 약탈기 아이디
    private int _worldId;
    //! 세계
    private World _world;
    //! 디자인 세계
    private DesignWorld _designWorld;
    //! 약탈기 정보
    private SuppressorData _suppressorData;

    private UILabel _stabilityLevel;        //레벨
    private UILabel _stability;             //숫자
    private UISlider _stabilityGauge;       //게이지
    private CharacterCard _characterCard;   //파견 캐릭터 정보 UI
    private UILabel _timeLabel;             //파견 작업 시간
    private UILabel _useResourceLabel;      //파견 작업 필요 재료
    private UILabel _amountLabel;           //파견 작업 설정 채료
    private UILabel _nextTime;              //다음 파견 작업 시간
    private UISlider _nextTimeGauge;        //다음 파견 작업 시간 게이지
    private GameObject _objMaxLV;           //최대레벨 찍었을 때 생기는 글씨 오브젝트

    /// <summary>
    /// Whole seconds of Time.time at the last remaining-time refresh; -1 means none has run yet, so
    /// the first Update refreshes at once.
    /// </summary>
    int prevWorkCheckSeconds = -1;

	// Update is called once per frame
	void Update () {
        //10초 간격으로 시간 체크 - 프레임 단위로 update를 체크 할 경우 렉이 걸려서 시간 단위로 update 체크 하는것으로 변경함
        if (prevWorkCheckSeconds == -1 || 10 <= ((int)Math.Truncate(Time.time) - prevWorkCheckSeconds))
        {
            //이전 시간을 이전 시간으로 바꿔준다.
            prevWorkCheckSeconds = (int)Math.Truncate(Time.time);
            // Refreshing only every 10 seconds means the remaining-minutes label can lag by up to
            // 10 seconds.
            UpdateWorkTime();
        }
	}

    /**
     * @brief 광산 대기 모습 팝업을 초기화한다.
     * 광산 대기 모습 팝업의 구조는 다음과 같이 구성된다.
     * @code
     *  <프로필>
     *  <다음 이동까지의 시간>
     *  1.지역 정보
     *      <지역 이름>
     *      <지역 안정도>
     *      <지역 안정도 게이지>
     *  2.파견 정보
     *      <파견중인 캐릭터의 정보>
     *      <캐시 구매 가능 여부 UI>은폐에서 변경
     *      <파견자가 돌아오기까지 남은 시간>
     *      <지역별 파견자의 귀환 시간 UI>은폐에서 변경
     *      <파견자가 얻어오는 물자의 양>
     *      <지역별 파견자의 획득량 UI>은폐에서 변경
     *      <하나의 자원을 획득하는 데 필요한 지역의 안정도 수치>
     *      <지역별 파견자의 채집 속도 UI>은폐에서 변경
     *      <파견 중지 버튼>
     *      <파견 시작 버튼>
     *      <연료 설정 창 버튼>삭제
     * @endcode
     * @return void
     */
	public void InitPopup()
	{
        // Re-initialises with the world id from the previous call, so it should only be used after
        // InitPopup(int) has run once.
        InitPopup(_worldId);
	}

    /**
     * @brief 광산 대기 모습 팝업을 초기화한다.
     * @param worldID 세계 아이디
     * @return void
     */
	public void InitPopup(int worldID)
	{
        _worldId = worldID;

        // The world, its design data and the device data are all dereferenced below without a null
        // check, so a world id with no world or no device will throw here or later.
        _world = Global.Instance.GetInventory().GetWorld(_worldId);
        _designWorld = _world.GetDesignWorld();
        _suppressorData = Global.Instance.GetInventory().GetWorldSuppressor(worldID);
        
        //변수 초기화
        UISprite tempSprite = null;
		UILabel tempLabel = null;
		Transform tempTransform;


		//약탈기 정보를 &작업 시작&종료 버튼입니다.
        GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");//캠프아이템을 만들어서..

        Transform trPosition = transform.Find("SuppressorIcon");//위치를 잡아서
        // Old children are cleared before the icon prefab is added, so calling InitPopup again
        // does not stack duplicate icons.
        Util.RemoveChild(trPosition, true);


        GameObject character = NGUITools.AddChild(trPosition.gameObject, obj);

        tempTransform = character.transform.FindChild("CampIcon");
        tempSprite = tempTransform.Find("Icon").GetComponent<UISprite>();
        tempSprite.spriteName = "Suppressor";//이 아이콘은 약탈기입니다.

        tempLabel = tempTransform.Find("Name").GetComponent<UILabel>();
        tempLabel.text = TableManager.String(106521);//정보와 관련있습니다 "미니 약탈기"

        tempLabel = tempTransform.Find("Lv").GetComponent<UILabel>();
        // The level slot of the shared camp item prefab is blanked because the level is shown in
        // the stability area instead.
        tempLabel.text = string.Empty;

        //지역정보
        tempTransform = transform.Find("AreaInfo");
        tempLabel = tempTransform.Find("AreaName").GetComponent<UILabel>();
        tempLabel.text = TableManager.String(_designWorld._name);

        _stabilityLevel = tempTransform.Find("Stability").Find("Desc").GetComponent<UILabel>();
        _stability = tempTransform.Find("Stability").Find("Label").GetComponent<UILabel>();
        _stabilityGauge = tempTransform.Find("Stability").Find("Guage").GetComponent<UISlider>();

		//파견 정보
        tempTransform = transform.Find("BottomInfo");
        Transform card = tempTransform.Find("CharacterCardPosition");
        // Cleared for the same reason as the icon, so re-initialising keeps a single character
        // card.
        Util.RemoveChild(card, true);
        GameObject cardObj = NGUITools.AddChild(card.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
        _characterCard = cardObj.GetComponent<CharacterCard>();
        // Tapping the deployed character's card opens the character selection popup through
        // SelectCharacter.
        SceneDirector.BuildButtonMessage(_characterCard.gameObject, this, "SelectCharacter");

        _timeLabel = tempTransform.Find("TimeLabel").GetComponent<UILabel>();
        _useResourceLabel = tempTransform.Find("UseResourceLabel").GetComponent<UILabel>();
        _amountLabel = tempTransform.Find("AmountLabel").GetComponent<UILabel>();

        _nextTime = tempTransform.Find("NextTimeLabel").GetComponent<UILabel>();
        _nextTimeGauge = tempTransform.Find("Slider").GetComponent<UISlider>();

        //MAX 표시
        _objMaxLV = this.transform.FindChild("MaxLV").gameObject;

     
        //미리 표시해야 하는 부분 표시
        UpdateInfo();

        //안정도가 가득 찼으면 약탈기 레벨업 요청
        if (_suppressorData._stabilityPoint >= _suppressorData._stabilityPointLimit && _suppressorData._stabilityPointLimit > 0)
        {
            // Only asks for an upgrade while the level is below the count of design thresholds; at
            // or past that count the device is treated as max level, and UpdateStability shows the
            // MAX mark.
            if (_suppressorData._stabilityLevel < _designWorld._needSuppressorValueList.Count)
            {
                // The full-stability check runs after UpdateInfo, so the popup first shows the
                // full gauge; the server response is expected to bring the new level.
                WWWUpgradeSuppressor www = WebConnector.Instance.Add<WWWUpgradeSuppressor>();
                www._inputParam._idx = _suppressorData._idx;
                www._inputParam._suppressorId = _suppressorData._suppressorId;
                www._inputParam._stabilityPoint = _suppressorData._stabilityPoint;
                www.Req();
            }
        }

	}

    /**
     * @brief 광산 대기 모습 팝업의 정보를 갱신한다.
     * 광산 대기 모습 팝업의 정보 갱신은 다음의 경우 갱신된다.
     * @code
     * 1.지역 정보
     *      <지역 이름>
     *      <지역 안정도>
     *      <지역 안정도 게이지>
     * 2.파견 정보
     *      <파견중인 캐릭터의 정보>
     *      <캐시 구매 가능 여부 UI>
     *      <파견자가 돌아오기까지 남은 시간>
     *      <지역별 파견자의 귀환 시간 UI>
     *      <파견자가 얻어오는 물자의 양>
     *      <지역별 파견자의 획득량 UI>
     *      <하나의 자원을 획득하는 데 필요한 지역의 안정도 수치>
     *      <지역별 파견자의 채집 속도 UI>
     *      <파견 중지 버튼>
     *      <파견 시작 버튼>
     *      <연료 설정 창 버튼>
     * @endcode
     * @return void
     */
    public void UpdateInfo()
    {
        //지역 정보
        UpdateStability();

        //파견 정보
        UpdateCharacterInfo();
    }

    /**
	 * @brief 지역 정보의 안전도 지역을 갱신한다.
	 * 1.지역 정보
	 *      <지역 이름>
	 *      <지역 안정도>
	 *      <지역 안정도 게이지>
	 * @return void
	 */
    public void UpdateStability()
    {
        _stabilityLevel.text = string.Format(TableManager.String(106530), _suppressorData._stabilityLevel);

        // A limit of 0 marks max level. Checking it first also avoids dividing by zero in the
        // gauge ratio below.
        if (_suppressorData._stabilityPointLimit == 0)//0이면 Max표기 
        {
            _stability.text = "Max";
            _stabilityGauge.value = 1.0f;
        }
        else
        {
            _stability.text = string.Format("{0} / {1}", _suppressorData._stabilityPoint, _suppressorData._stabilityPointLimit);
            // Float division gives the fill ratio, for example 30 of 120 points gives 0.25. Points
            // above the limit would push the value past 1.
            _stabilityGauge.value = (float)_suppressorData._stabilityPoint / _suppressorData._stabilityPointLimit;
        }

        //Max 표기 처리
        if (_suppressorData._stabilityLevel >= _designWorld._needSuppressorValueList.Count)
        {
            _objMaxLV.SetActive(true);
        }
        else
        {
            _objMaxLV.SetActive(false);
        }
    }
    /**
     * @brief 파견 정보의 캐릭터 정보를 갱신한다.
     * 2.광산 대기 정보
			<파견중인 캐릭터의 정보>
			<캐시 구매 가능 여부 UI>은 폐에서 변경
			<파견자가 돌아오기까지 남은 시간>
			<지역별 파견자의 귀환 시간 UI>은 폐에서 변경
			<파견자가 얻어오는 물자의 양>
			<지역별 파견자의 획득량 UI>은폐에서 변경
			<하나의 자원을 획득하는 데 필요한 지역의 안정도 수치>
			<지역별 파견자의 채집 속도 UI>은폐에서 변경
			<파견 중지 버튼>
			<파견 시작 버튼>
			<연료 설정 창 버튼>삭제
	 * @return void
	 */
    public void UpdateCharacterInfo()
    {
        // The character index may be 0 when no one is deployed; setCard is then handed whatever
        // the lookup returns for that index.
        Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_suppressorData._characterIdx);
        _characterCard.setCard(character, BaseCard.CardType.Character_Suppressor_Selected, false, null);

        _timeLabel.text = string.Format(TableManager.String(106522), Global.Instance.GetInventory().GetSuppressorOneTimeMinute(_suppressorData._worldId, _suppressorData._characterIdx));
        int needMaterial = Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(_suppressorData._worldId, _suppressorData._characterIdx);
        _useResourceLabel.text = string.Format(TableManager.String(106523), needMaterial);
        
        int setMaterialAmount = 0;
        if (_suppressorData._setMaterial > 0)
            setMaterialAmount = _suppressorData._setMaterial / needMaterial;
        _amountLabel.text = string.Format(TableManager.String(106524), setMaterialAmount);

        //다음 작업시간 갱신
        UpdateWorkTime();
    }

    private void UpdateWorkTime()
    {
        // Update can run before InitPopup has found the labels and loaded the data, so the refresh
        // returns early until both are set.
        if (_nextTime == null || _nextTimeGauge == null)
        {
            return;
        }
        if(_suppressorData == null)
        {
            return;
        }

        int needMaterial = Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(_suppressorData._worldId, _suppressorData._characterIdx);
        // Refreshes the per-run fuel label on every timer tick, not only when the popup is opened.
        _useResourceLabel.text = string.Format(TableManager.String(106523), needMaterial);
        
        int setMaterialAmount = 0;
        if (_suppressorData._setMaterial > 0)
            setMaterialAmount = _suppressorData._setMaterial / needMaterial;

        // A countdown is shown only with a deployed character and enough fuel for at least one
        // run; otherwise the idle text and an empty gauge are shown.
        if (_suppressorData._characterIdx > 0 && _suppressorData._setMaterial >= needMaterial)
        {
            int timeMinute = Global.Instance.GetInventory().GetSuppressorOneTimeMinute(_suppressorData._worldId, _suppressorData._characterIdx);
            // The last update time is compared against UTC plus 9 hours, so that stored time is
            // treated as being in that fixed offset. The result is the time left until one run
            // length after the last update.
            TimeSpan demandTimeFromLastUpdateTime = _suppressorData._lastUpdateTime.AddMinutes(timeMinute) - DateTime.UtcNow.AddHours(9);
            // TimeSpan.TotalMinutes includes whole hours. For example, a 90-minute run with 1h20m
            // left shows 80.
            int shownDemandTime = (int)demandTimeFromLastUpdateTime.TotalMinutes % timeMinute;   //다음 작업까지 남은시간(분)
            // A run that is already overdue gives a negative span, so the minutes are clamped to
            // 0.
            shownDemandTime = Math.Max(0, shownDemandTime);

            _nextTime.text = string.Format(TableManager.String(106526), shownDemandTime);
            // The gauge uses the total minutes left without clamping, so it can go negative when
            // a run is overdue.
            _nextTimeGauge.value = ((float)demandTimeFromLastUpdateTime.TotalMinutes / (float)timeMinute);
        }
        else
        {
            _nextTime.text = TableManager.String(106525);
            _nextTimeGauge.value = 0.0f;
        }
    }

    public void SelectCharacter(UIButton btn)
    {
        PopupSuppressorCharacter popup = PopupManager.Instance.Show<PopupSuppressorCharacter>(PopupManager.PopupType.SuppressorCharacter, Define.PopupAnimation.Open, true);
        // The selection popup is keyed by the device index, not the world id.
        popup.InitPopup(_suppressorData._idx);
    }
    public void ShowEffect()
    {
        // The gauge is hidden while the selection popup is open, and that popup's Close button
        // shows it again.
        _nextTimeGauge.gameObject.SetActive(true);
    }
    public void HideEffect()
    {
        _nextTimeGauge.gameObject.SetActive(false);
    }
    public override void Message(UIButton btn)
    {
        //닫기라면
        if (btn.gameObject.name.Equals("Close"))
        {
            //창 닫기
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);//닫는다.
        }
        //파견 캔슬 버튼
        else if (btn.gameObject.name.Equals("Cancel"))
        {
            // Picks the cancel confirmation text: one message when a deployed character has fuel
            // loaded, another otherwise. SuppressorCancel handles the answer either way.
            bool bFuelValid = false;
            if (_suppressorData._characterIdx > 0L && _suppressorData._setMaterial > 0)
            {
                bFuelValid = true;
            }

            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, (bFuelValid == true) ? 53714 : 53713, new MsgBox.PopupMessage(SuppressorCancel));
        }
        //약탈기 시작 버튼
        else if (btn.gameObject.name.Equals("Ready"))
        {
            //파견 캐릭터 유무
            if(_suppressorData._characterIdx <= 0L)
            {
                // The fuel setup cannot open without a deployed character, because the per-run
                // fuel cost depends on the character.
                InstanceMsg.Instance.AddMsg(53692, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            //최대 레벨은 체크
            if (_suppressorData._stabilityPointLimit == 0)
            {
                // At max level (limit 0) there is no stability left to fill, so no fuel is
                // accepted.
                InstanceMsg.Instance.AddMsg(53715, InstanceMsg.Position.Top, 1.0f);
                return;
            }


            //채우고 싶은 필요 연료 갯수 체크
            int needmaterial = Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(_world._worldId, _suppressorData._characterIdx);//한번 작업에 필요한 재료

            int needvalue = 0;                                              //필요한 채워야할 값
            // Points still missing at this level. Each run is counted as one stability point, so
            // runs already covered by loaded fuel are subtracted below.
            needvalue = _suppressorData._stabilityPointLimit - _suppressorData._stabilityPoint;   //해당단계에서 채워야할 값
            if (_suppressorData._setMaterial > 0)
                needvalue -= _suppressorData._setMaterial / needmaterial;   //이미 채워져있는 값 

            // Fuel still needed to fill the level. For example, limit 100, points 40, 600 fuel
            // loaded at 60 per run: needvalue is 60 - 10 = 50, so fuel is 3000. Zero or less means
            // the loaded fuel already covers the level.
            int fuel = needmaterial * needvalue;

            if (fuel <= 0)
            {
                InstanceMsg.Instance.AddMsg(53716, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            //약탈기 연료 세팅창 열기

            PopupSuppressorFuel popup = PopupManager.Instance.Show<PopupSuppressorFuel>( PopupManager.PopupType.SuppressorFuel, Define.PopupAnimation.Open, true );
            // The fuel popup gets the world id, while the character popup gets the device index.
            popup.InitPopup(_worldId);
             
        }
	}



    /**
     * @brief 약탈기 캔슬
     * @return void
     */
    public void SuppressorCancel(GameObject obj, UIButton btn)
    {
        // Only the Yes button sends the destroy request; any other button just closes the box.
        if (btn.gameObject.name.Equals("Yes"))
        {
            WWWDestroySuppressor www = WebConnector.Instance.Add<WWWDestroySuppressor>();
            www._inputParam._idx = _suppressorData._idx;
            www._inputParam._suppressorId = _suppressorData._suppressorId;
            www.Req();
        }

        // The message box is closed whatever answer was given.
        MsgBox.Instance.Close(obj);
    }
}
