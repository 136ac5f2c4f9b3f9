using UnityEngine;
using System;

/// <summary>
/// Popup that picks a character to deploy to a looting device. Choosing nobody and confirming
/// clears the current deployment, and a character below the world's digging-power requirement
/// cannot be deployed.
/// </summary>
public class PopupSuppressorCharacter : PopupBase
{
	//IDX
	private long _suppressorIdx;
	//광산
	private SuppressorData _suppressor;
	//디자인 광산
	private DesignWorld _designWorld;
	//배치 가능 리스트 - 파견 리스트
	private CharacterList _listScript;
	//선택한 정보 캐릭터
	private Character _infoCharacter;
	//선택된 정보 카드
	private CharacterCard _infoCard;
	//현재 파견 중인 캐릭터
	private Transform _charRoot;
    //캐릭터가 없을 경우 표시될 UI
    private GameObject _noCharacter;

    /**
     * @brief 약탈기 파견 캐릭터 선택 팝업을 초기화한다.
     * @param suppressorIdx 약탈기 Idx
     * @return void
     */
	public void InitPopup (long suppressorIdx)
	{
        _suppressorIdx = suppressorIdx;
        _suppressor = Global.Instance.GetInventory().GetSuppressor(_suppressorIdx);

        //잘못된 접근
        if (_suppressor == null)
        {
            // A device index with no device in the inventory closes the popup right away, and
            // nothing else is built.
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
            return;
        }

        //디자인 정보
        _designWorld = TableManager.Instance.GetWorld(_suppressor._worldId);

        //인포 효과
        PopupSuppressor popupSuppressor = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
		if(null != popupSuppressor)
		{
			// Hides the device popup's timer gauge while this popup is on top; the Close handler
			// shows it again.
			popupSuppressor.HideEffect();
		}

		//파견시키던가 외출시킬 캐릭터 인덱스
		long safeIdx = _suppressor._characterIdx;

        //리스트 생성
		GameObject listObject = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        listObject.name = "CharacterList";
		//ObjectList 스크립트 추가
		_listScript = listObject.AddComponent<CharacterList>();
        // Lets the character list keep the character already on this device, so it can be shown
        // selected below.
        _listScript.SetNotSkipSuppressorIdx(_suppressorIdx);
		_listScript.init (BaseCard.CardType.Character_Suppressor_SelectItem, 5, 1, SelectCharacter, true);
		
		_listScript._isCheckNewMark = true;


		//캐릭터 슬롯들의 카드 기본으로 초기화
		_charRoot = transform.Find("Character");

		GameObject cardObject = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
        cardObject.name = "CharacterCard";

        //널박스 버튼 까지 만들어서 선택된 무엇이 없음을 표현하기
        SceneDirector.BuildButtonMessage(cardObject, this, "UnSelectCard");

        _infoCard = cardObject.GetComponent<CharacterCard>();

        //스크롤뷰의 캐릭터 카드가 다른 부분의 버튼을 가릴 수 있어 Depth 값을 부모 아정가의 Depth를 기준으로 수정한다.
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Adds this popup's panel depth to the list panel's own depth, so the scrolling cards draw
        // above this popup's other buttons.
        _listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;


        //캐릭터가 없을 경우 바뀌는 UI 처리 부분
        Transform trNocharcater = transform.Find("NoCharacter");

        // The no-character UI is optional in the prefab, and UpdateCharacterInfo checks it for
        // null.
        if (null != trNocharcater)
        {
            _noCharacter = transform.Find("NoCharacter").gameObject;
        }
        

        //파견 캐릭터가 있다면 표시해주기
        if (safeIdx > 0L)
        {
            // Preselects the current worker in the list and loads it as the info character, so the
            // Setting button acts on it unless it is deselected.
            _listScript.SelectListFromObjectIdx(safeIdx);
            _infoCharacter = Global.Instance.GetInventory().GetCharacterData(safeIdx);
            //인포 갱신
            UpdateCharacterInfo();
        }
        else
        {
            //인포 갱신
            UpdateCharacterInfo();
        }


	}
    /**
     * @brief 메세지
     * @param btn 버튼
     * @return void
     */
	public override void Message (UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupSuppressor popupSuppressor = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
			if(null != popupSuppressor)
			{
				popupSuppressor.ShowEffect();
			}

            //창 닫기
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		//파견 버튼 처리
        else if (btn.gameObject.name.Equals("Setting"))
        {
            //아무것도 선택하지 않은채로 파견버튼을 누르면    (광부는 아무것도 선택하지 않은 상황으로 파견버튼을 누르면 광산의 현재하고 있는 게임을 중지시킨다.)
            if (_infoCharacter == null)
            {
                //광부는 현재 파견 캐릭터가 있으면 물어본다.
                if (_suppressor._characterIdx > 0)
                {
                    // With nothing selected and a character deployed, the confirmation is shown
                    // and Yes sends a deploy with character index 0. With nothing selected and
                    // nobody deployed, the press does nothing.
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53712, new MsgBox.PopupMessage(WarningEmptyDeploy));
                }
                return;
            }
			//약탈기에 맞는 안정도 값을 가지고 있지 않을 때..
			if (_infoCharacter.getExcavate() < _designWorld._needExcavate)//배치시키려는 캐릭터의 채굴력이 작을 때
			{
				//채굴력 부족 (UI> 표시)
				InstanceMsg.Instance.AddMsg(53628, InstanceMsg.Position.Top, 1.0f);
				// Blocks deployment when digging power is below the world's requirement; the same
				// comparison chooses the warning text in UpdateInfo.
				return;
			}

            // Any replacement of a deployed character, including picking the same character again,
            // goes through the same confirmation box before sending.
            if (_suppressor._characterIdx > 0)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53712, new MsgBox.PopupMessage(WarningEmptyDeploy));
                return;
            }
            else
            {
                SendDeploy(btn);
            }
        }
	}

    /**
     * @brief 파견 서버행
     * @param btn 버튼
     * @return void
     */
    void SendDeploy(UIButton btn)
    {
        WWWDeploySuppressor www = WebConnector.Instance.Add<WWWDeploySuppressor>();

        //채광 Idx
        www._inputParam._idx = _suppressor._idx;
        //채광 Id
        www._inputParam._suppressorId = _suppressor._suppressorId;
        //세계 Idx
        www._inputParam._worldIdx = _suppressor._worldIdx;//Array, world Id가 필요
        //세계 Id
        www._inputParam._worldId = _suppressor._worldId;
        //캐릭터가 선택되었으면
        if (_infoCharacter != null)
        {
            //캐릭터 Idx
            www._inputParam._characterIdx = _infoCharacter._idx;
        }
        else//선택되지 않았으면..
        {
            //캐릭터 Idx
            www._inputParam._characterIdx = 0;
        }
        // The button is handed to the request along with the deploy data.
        www._reqButton = btn;
        //파견을 보낸다
        www.Req();
    }

    /**
     * @brief 비어있는 배치 경고
     * @param popupObj 닫기 상자 오브젝트
     * @param btn 버튼
     * @return void
     */
    void WarningEmptyDeploy(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            // Yes sends the deploy with the current selection, which may be null to clear the
            // device.
            SendDeploy(btn);
        }

        // The message box is closed whatever answer was given.
        MsgBox.Instance.Close(popupObj);
    }


    /**
	 * @brief 선택된 캐릭터를 정보 카드를 생성해서 보여준다.
	 * 선택된 캐릭터를 정보 카드로 표시해서 보여주며, 업데이트 된 스텟을 표시해준다.
	 * @param btn	선택 된 광부 캐릭터 카드
	 * @param data	선택 된 광부 캐릭터 카드의 정보
	 * @return void
	 */
    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        Character before = _infoCharacter;
        // Tapping the currently selected character again acts as a toggle and clears the
        // selection. The cast assumes the list only passes Character data; any other object would
        // fail at the index comparison.
        _infoCharacter = data as Character;

        // Only the info character is cleared here; the list's own selection state is left as it
        // is.
        if (before != null && before._idx == _infoCharacter._idx)//서로 같은 캐릭터가 사용하려 할 때 처리
        {
            _infoCharacter = null;
        }


        UpdateCharacterInfo();
    }


    /**
	 * @brief 선택한 리스트 카드와 정보 카드를 취소한다.
	 * 선택한 리스트 카드와 정보 카드를 취소 하고 업데이트 된 스텟을 초기화 시킨다.
	 * @param btn 정보 카드
	 * @return void
	 */
    void UnSelectCard(UIButton btn)
    {
        // Clears both the list highlight and its selection store, so the list and the info card do
        // not disagree about the selection.
        _listScript.UpdateSeletedCardState(false);//리스트의 선택 표시를 초기화 시킨다.
        _listScript.GetSelectedDictionary().Clear();//리스트에 선택된 카드의 딕셔너리의 정보를 초기화 시킨다.
        _infoCharacter = null;

		UpdateCharacterInfo();
	}

    /**
     * @brief 정보 업데이트
     * @return void
     */
    void UpdateInfo()
    {
        // The info block is hidden when nothing is selected, so its labels are only filled for a
        // real character.
        Transform effectInfo = transform.Find("EssenceInfo");

        if (_infoCharacter == null)//캐릭터가 없으면
        {
            effectInfo.gameObject.SetActive(false);//이펙트 비활성화
            return;
        }
        effectInfo.gameObject.SetActive(true);//이펙트 활성화

        UILabel label = null;

        //장소 정보 업데이트 하기

        label = effectInfo.Find("AreaLabel").GetComponent<UILabel>();//이팩트/장소 이름
        label.text = string.Format(TableManager.String(106541), TableManager.String(_designWorld._name));
        
        label = effectInfo.Find("LimitLabel").GetComponent<UILabel>();//이펙트/표시 글
        // The requirement text changes to the shortfall wording when digging power is below the
        // world's need, matching the check in Message.
        label.text = string.Format((_infoCharacter.getExcavate() < _designWorld._needExcavate) ? TableManager.String(106543) : TableManager.String(106542), TableManager.String(106462), _designWorld._needExcavate);
        
        label = effectInfo.Find("TimeLabel").GetComponent<UILabel>();//이펙트/시간 정보
        // Run time and fuel are computed for the selected character rather than the deployed one,
        // as a preview of the choice.
        label.text = string.Format(TableManager.String(106544), Global.Instance.GetInventory().GetSuppressorOneTimeMinute(_suppressor._worldId, _infoCharacter._idx));

        label = effectInfo.Find("UseResourceLabel").GetComponent<UILabel>();//이펙트/연료 갯수
        label.text = string.Format(TableManager.String(106545), Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(_suppressor._worldId, _infoCharacter._idx));

    }



    /**
	 * @brief 선택된 광부의 정보 카드 간략주를 업데이트 한다.
	 * @return void
	 */
	public void UpdateCharacterInfo()
	{

        // The no-character UI may be missing from the prefab, so it is only toggled when it was
        // found.
        if (null != _noCharacter)
        {
            if(_infoCharacter == null)
            {
                _noCharacter.SetActive(true);
            }
            else
            {
                _noCharacter.SetActive(false);
            }
        }

        //캐릭터가 없다면 (이 광산에 파견 중인 캐릭터가 없다면.)
        if (_infoCharacter == null)//이 광산에 배치되어 있는 캐릭터가 없을 때 
        {
            //직무
            _charRoot.FindChild("Job").gameObject.SetActive(false);
            //생산력
            _charRoot.FindChild("StaticLabel1").FindChild("Stat1").gameObject.SetActive(false);
            // Both the base stat and the bonus label are hidden when there is no character, so old
            // values do not remain on screen.
            _charRoot.FindChild("StaticLabel1").FindChild("PlusStat1").gameObject.SetActive(false);
            //채굴력
            _charRoot.FindChild("StaticLabel2").FindChild("Stat2").gameObject.SetActive(false);
            _charRoot.FindChild("StaticLabel2").FindChild("PlusStat2").gameObject.SetActive(false);
            //운반력
            _charRoot.FindChild("StaticLabel3").FindChild("Stat3").gameObject.SetActive(false);
            _charRoot.FindChild("StaticLabel3").FindChild("PlusStat3").gameObject.SetActive(false);
            //캐릭터
            _infoCard.setCard(null, BaseCard.CardType.Character_Suppressor_Selected, false);

        }
        else//광산 배치되어 있는 캐릭터가 있을 때..
        {
            // Design data and job are looked up without null checks, so a character whose design
            // or job is missing from the tables will throw.
            DesignCharacter pc = TableManager.Instance.GetDesignCharacter(_infoCharacter._designId);

            DesignCharacterJob jobInfo = TableManager.Instance.GetDesignCharacterJob(pc._job);
            UILabel label;
            UILabel statLabel;
            UILabel plusLabel;
            //직무
            label = _charRoot.FindChild("Job").GetComponent<UILabel>();
            label.gameObject.SetActive(true);
            label.text = TableManager.String(jobInfo._name);


            //생산력 표시
            label = _charRoot.FindChild("StaticLabel1").GetComponent<UILabel>();//생산
            label.gameObject.SetActive(true);

            statLabel = label.transform.FindChild("Stat1").GetComponent<UILabel>();
            statLabel.gameObject.SetActive(true);

            plusLabel = label.transform.FindChild("PlusStat1").GetComponent<UILabel>();
            plusLabel.gameObject.SetActive(true);


            // Stat captions and values are only written for job type 3. For other jobs the labels
            // are shown with whatever text they already had.
            if (jobInfo._type == 3)
            {
                label.text = TableManager.String(25011);//"생산력"
                statLabel.text = string.Format("{0:N0}", _infoCharacter.getProduceBase());//생산력 
                // The bonus is the current stat minus the base stat and is shown only when
                // positive, so an equal or reduced stat hides the plus label.
                int val = _infoCharacter.getProduce() - _infoCharacter.getProduceBase();//추가된 생산력이 있으면 체크해서 플러스 스텟으로 표시한다.
                if (0 < val)
                {
                    plusLabel.text = string.Format("+ {0:N0}", val);
                    plusLabel.gameObject.SetActive(true);
                }
                else
                    plusLabel.gameObject.SetActive(false);//어짜피 0이면 출력이 되니까던 안보이게 처리 
            }

            //채굴력 표시
            label = _charRoot.FindChild("StaticLabel2").GetComponent<UILabel>();
            label.gameObject.SetActive(true);

            statLabel = label.transform.FindChild("Stat2").GetComponent<UILabel>();
            statLabel.gameObject.SetActive(true);

            plusLabel = label.transform.FindChild("PlusStat2").GetComponent<UILabel>();
            plusLabel.gameObject.SetActive(true);


            if (jobInfo._type == 3)
            {//채굴력 잇어야함
                label.text = TableManager.String(25012);
                statLabel.text = string.Format("{0:N0}", _infoCharacter.getExcavateBase());
                // Digging power uses the same base-plus-bonus split, and its total is what is
                // compared against the world's requirement.
                int val = _infoCharacter.getExcavate() - _infoCharacter.getExcavateBase();
                if (0 < val)
                {
                    plusLabel.text = string.Format("+ {0:N0}", val);
                    plusLabel.gameObject.SetActive(true);
                }
                else
                    plusLabel.gameObject.SetActive(false);
            }

            //운반력
            label = _charRoot.FindChild("StaticLabel3").GetComponent<UILabel>();
            label.gameObject.SetActive(true);

            statLabel = label.transform.FindChild("Stat3").GetComponent<UILabel>();
            statLabel.gameObject.SetActive(true);

            plusLabel = label.transform.FindChild("PlusStat3").GetComponent<UILabel>();
            plusLabel.gameObject.SetActive(true);


            if (jobInfo._type == 3)
            {
                label.text = TableManager.String(25013);
                statLabel.text = string.Format("{0:N0}", _infoCharacter.getTransportBase());
                int val = _infoCharacter.getTransport() - _infoCharacter.getTransportBase();
                if (0 < val)
                {
                    plusLabel.text = string.Format("+ {0:N0}", val);
                    plusLabel.gameObject.SetActive(true);
                }
                else
                    plusLabel.gameObject.SetActive(false);
            }
            //캐릭터
            _infoCard.setCard(_infoCharacter, BaseCard.CardType.Character_Suppressor_Selected, false);

        }
        //광산 정보 갱신
        UpdateInfo();
	}
}
