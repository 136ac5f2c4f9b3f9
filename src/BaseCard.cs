using UnityEngine;
using System;

/// <summary>
/// Base card. It turns a hold into a tooltip after _validToolTipTime and a duplicate view after
/// _validDuplicateTime, and cancels both once the finger drags.
/// </summary>
public class BaseCard : MonoBehaviour {

    // Card Type
    public enum CardType 
	{
        Card_None,

        // Character
        Character_Normal,                       // 기본
        Character_FastSearch_SelectItem,        // 고속탐색 보상 캐릭터 슬롯
        Character_Search_SelectItem,            // 탐색 보상 슬롯
        Character_Search_Result,                // 탐색 결과로 나온 캐릭터 슬롯
        Character_Search_Information,           // 탐색 결과 , 내가 가진것
        Character_Battle_Selected,              // 대전 사용 슬롯입력
        Character_Battle_SelectItem,            // 대전 사용 슬롯 리스트
        Character_BattleScene,                  // 대전씬의 내가 보유한 캐릭터들
        Character_Dungeon_Selected,             // 점령 , 공략 출두 선택
        Character_Dungeon_SelectItem,           // 점령 , 공략 내가 보유한 캐릭터
        Character_Town_Selected,                // 마을 선택
        Character_Town_SelectItem,              // 마을 슬롯 리스트
        Character_Pub,                          // 펍 유료 구매
        Character_Inventory_Selected,           // 캐릭터 삭제 선택
        Character_Inventory_SelectItem,         // 캐릭터 삭제 및 슬롯추가 리스트
        Character_Sell_Selected,                // 캐릭터 판매 선택
        Character_Sell_SelectItem,              // 캐릭터 판매 슬롯 리스트
        Character_Combine_Seleted,              // 캐릭터 합성 선택
        Character_Combine_SelectItem,           // 캐릭터 합성 슬롯 리스트
        Character_Upgrade,                      // 캐릭터 승급
        Character_Promotion,                    // 캐릭터 진화
        Character_Gacha,                        // 용병 소환 랜덤
        Character_Equip_Selected,               // 상점 잠금해제 캐릭터 선택
        Character_Enchant_Selected,             // 캐릭터 마법부여 선택
        Character_Enchant_SelectItem,           // 캐릭터 마법부여 슬롯
        Character_Essence_Occupy_Selected,      // 점령 마법결정체 장착
        Character_Essence_Occupy_SelectItem,    // 점령 마법결정체 슬롯
        Character_Essence_Selected,             // 캐릭터 마법결정체 선택
        Character_Essence_SelectItem,           // 캐릭터 마법결정체 슬롯
        Character_ChooseGet,                    // 캐릭터 반환 , 모병소 보류
        Character_ItemUpgrade_SelectItem,       // 장비 용병단 장착 슬롯
        Character_Camp_Selected,                // 막사 선택
        Character_Camp_SelectItem,              // 막사 슬롯 리스트
        Character_WatchHouse_Selected,          // 파견소 선택
        Character_WatchHouse_SelectItem,        // 파견소 슬롯 리스트
        Character_Registration_Selected,        // 용병 등록 선택
        Character_Registration_SelectItem,      // 용병 등록 리스트
        Character_Registration_BattleSelected,  // 대전 용병단 선택
        Character_Registration_BattleSelectItem,// 대전 용병단 리스트
        Character_Sacntum_Selected,				// 송환 선택
        Character_Sacntum_SelectItem,			// 송환 슬롯 리스트
        Character_Suppressor_Selected,			// 억제 선택
        Character_Suppressor_SelectItem,		// 억제 슬롯 리스트
        /// <summary>
        /// The *_Size members mark the end of each group and must stay last in it, since other code
        /// may test a card type against these bounds.
        /// </summary>
        Character_Size,

        // Monster
        Monster_Normal,                         // 기본형태
        Monster_DefenseRegion,                  // 방어지역 몬스터
        Monster_DugeonOccupy,                   // 던전 점령 스킬
        Monster_Battle_EnemyMonster,            // 대전 상대 몬스터
        Monster_BattleScene,                    // 대전시 몬스터 
        Monster_Battle_Ready,                   // 대전시 몬스터 소환 대기
        Monster_Catch,                          // 포획 
        Monster_Dungeon,                        // 던전에서 만난 
        Monster_Dungeon_Selected,               // 점령 , 공략 출두 선택
        Monster_Dungeon_SelectItem,             // 점령 , 공략 내가 보유한 몬스터
        Monster_Dungeon_VisitorInfo,            // 캐릭터 점령 - 방문자 정보
        Monster_DungeonList_Selected,           // 던전 리스트 화면 선택
        Monster_Inventory_Selected,             // 몬스터 삭제 선택
        Monster_Inventory_SelectItem,           // 몬스터 삭제 및 슬롯추가 리스트
        Monster_Inventory_SelectItem_Condition, // 몬스터 조합용 
        Monster_Sell_Selected,                  // 몬스터 판매 선택
        Monster_Sell_SelectItem,                // 몬스터 판매 슬롯 리스트
        Monster_Duegon_Attack,                  // 침략! 사용 몬스터들
        Monster_Expedition_Duegon,               // 용병단이 점유중
        Monster_BossKill,                       // 약점 설정
        Monster_SearchDrop,                     // 사용 몬스터중 채집할 몬스터
		Monster_Enchant_Selected,				// 몬스터 마법부여 선택
		Monster_Enchant_SelectItem,				// 몬스터 마법부여 슬롯
		Monster_Essence_Occupy_Selected,        // 점령 마법결정체 장착
		Monster_Essence_Occupy_SelectItem,      // 점령 마법결정체 슬롯
		Monster_Essence_Selected,				// 몬스터 마법결정체 선택
		Monster_Essence_SelectItem,				// 몬스터 마법결정체 슬롯
        Monster_ChooseGet,                      // 몬스터 반환 , 포획소 보류
        Monster_Battle_HpMonster,               // 대전 체력입력
        Monster_Size,

        // Item
        Item_Normal,                            // 기본형태
        Item_Sell_Selected,                     // 장비 판매 선택
        Item_Sell_SelectItem,                   // 장비 판매 슬롯 리스트
        Item_Inventory_Selected,                // 장비 삭제 선택
        Item_Inventory_SelectItem,              // 장비 삭제 슬롯 리스트
        Item_Check_Condition,                   // 장비 조합 확인
        Item_Character_Inventory,               // 용병 정보창 - 보유하고 있는 장비 
        Item_Character_Inventory_ToolTip,       // 용병 정보창 - 보유하고 있는 장비 ToolTip
        Item_Explore,                           // 탐색 결과
        Item_ExploreReward,                     // 탐색 보상
        Item_Expedition_Reward,                 // 장기 의뢰 완료 보상
        Item_EquipIventory_SelectItem,          // 장비 장착 슬롯 리스트
        Item_Reward,                            // 보상
        Item_Dungeon,                           // 던전 점령과 공략시 쓰이는 아이템
        Item_DungeonOccupy,                     // 던전 점유중인 아이템
        Item_Facility,                          // 건물
        Item_Auction_Sell,                      // 경매장에 팔기
        Item_Auction_Sell_BUY,                  // 경매장에 팔기 - 구매
        Item_mail,                              // 메일 첨부
        Item_SearchDrop,                        // 드랍결과
        Item_Report,                            // 재보 발굴
        Item_BossDrop,                          // 드랍결과
        Item_Shop_ETC,                          // 기타상자
        Item_Upgrade,                           // 승급에 필요한 아이템
        Item_Enchant,                           // 장비 마법부여 - 착용중인 장비
        Item_Upgrade_Select,                    // 승급 재료 잠금 선택
        Item_RandomboxDrop,                     // 랜덤박스
		Item_TradeCenter,						// 물물교환 아이템
		Item_AlchemySelectItem,					// 연성에 필요한 아이템
        Item_Size,

        // Skill
        Skill_Normal,
        Skill_CharacterInfo,                    // 용병 정보창 - 보유 스킬
        Skill_Lord,                             // 대영주 보유 스킬

        Card_Size,
    };

    // delegate
    public delegate void CardValidDelegate();

    // Ref Data
    public BaseObject _data        = null;                             // Object
    public BaseCardToolTip _toolTipScript = null;                      // Card의 마우스 오버 tooltiip
    public ObjectList _ownerList   = null;
    
    // Check Vaild
    protected BaseCard.CardType _cardType        = CardType.Card_None;
    protected UIButton _btn                      = null;
    private Vector3 _initVec                     = Vector3.zero;
    protected float _pressTime                   = 0f;
    protected bool _isPressed                    = false;
    protected bool _isDetail                     = false;               // 상세보기면 true
    public bool _validDuplicateCheck             = false;
    public bool _validToolTipCheck               = false;
    /// <summary>
    /// Hold time in seconds before the duplicate view is allowed.
    /// </summary>
    private float _validDuplicateTime            = 0.3f;
    /// <summary>
    /// Near zero by default, so the tooltip opens on almost any press; setCard raises it for the
    /// card types listed there.
    /// </summary>
    private float _validToolTipTime              = 0.001f;
    private bool _validDuplicate                 = false;
    private bool _validToolTip                   = false;
    public CardValidDelegate _cardValidDelegate   = null;

    private void Awake()
    {
        _btn = gameObject.GetComponent<UIButton>();
    }
    /// <summary>
    /// Runs every frame. Press time builds up only while held and resets to 0 on release. Each
    /// check flag, once set, stops its action from firing again until OnPress clears it.
    /// </summary>
    public void Update()
    {
        if (_isPressed == true)
        {
            _pressTime += Time.deltaTime;

            // Drag detection is done only for touch input; a mouse press never cancels the tooltip
            // by moving.
            if (Input.touchCount > 0)
            {
                updatePosition(Input.GetTouch(0).position);
            }
        }
        else
        {
            _pressTime = 0f;
        }

        if (_pressTime >= _validDuplicateTime)
        {
            if (_validDuplicateCheck == false)
            {
                _validDuplicate = true;
            }
        }
        else
        {
            _validDuplicate = false;
        }

        if (_pressTime >= _validToolTipTime)
        {
            if (_validToolTipCheck == false)
            {
                // When a delegate is set it replaces the tooltip, and it fires once per press.
                if (_cardValidDelegate != null)
                {
                    _validToolTip = false;
                    _validToolTipCheck = true;
                    _cardValidDelegate();
                }
                else
                {
                    _validToolTip = true;
                }
            }
        }
        else
        {
            _validToolTip = false;
        }

        if (null != _toolTipScript)
        {
            if (_validToolTip == true && _validToolTipCheck == false)
            {
                _validToolTipCheck = true;
                _toolTipScript._cardData = this;
                _toolTipScript._isActive = false;
                _toolTipScript._isMove = true;
                _toolTipScript.show();
            }

            _toolTipScript._pressState = _isPressed;

            if (_toolTipScript._pressState == true)
            {
                // Holding keeps the tooltip's timer refilled, so it cannot time out while the
                // finger is down.
                _toolTipScript._time = _toolTipScript._durationTime;
            }
        }
        

        // The scale argument grows from 0 to 1 over the tooltip delay and is clamped at 1.
        duplicateCard(_validDuplicate, Math.Min(1f, _pressTime / _validToolTipTime));
    }


    public CardType getCardType()
    {
        return _cardType;
    }

    private void updatePosition(Vector3 data)
    {
        Vector3 vec = UICamera.mainCamera.ScreenToWorldPoint(data);

        // A zero vector marks no start point yet, so the first touch sample becomes the start.
        if (_initVec == Vector3.zero)
        {
            _initVec = vec;
        }

        Vector3 newVec = _initVec - vec;

        float xVariation = Mathf.Abs(newVec.x);
        float yVariation = Mathf.Abs(newVec.y);

        // Moving 0.05 world units or more on either axis counts as a drag and cancels both the
        // tooltip and the duplicate for the rest of this press.
        if (xVariation >= 0.05f || yVariation >= 0.05f)
        {
            _validDuplicateCheck = true;
            _validToolTipCheck = true;
        }
    }

    protected virtual void duplicateCard(bool isValid, float scaleTime)
    {
    }

    /// <summary>
    /// NGUI press callback. Cards with no valid data ignore presses, and the release also resets
    /// the drag start.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        if (getState() == false)
        {
            return;
        }

        _isPressed = isPressed;

        if (isPressed == false)
        {
            _validToolTipCheck = false;
            _validDuplicateCheck = false;
            _validDuplicate = false;
            _validToolTip = false;
            _pressTime = 0f;
            _initVec = Vector3.zero;
        }
    }

    // 초기 세팅 - Base
    public virtual void setCard(BaseObject data, CardType type, bool isDetail = false ,BaseCardToolTip toolTipScript = null)
    {
		_data = data;
		_cardType = type;
        _toolTipScript = toolTipScript;
		_isDetail = isDetail;

        getDesignData();

        bool cardState = getState();

        setCardState(cardState);

        setCardMainInfo();

        setCardSubInfo();

        switch (type)
		{
			case CardType.Item_Sell_SelectItem:
			case CardType.Item_Inventory_SelectItem:
			case CardType.Item_Character_Inventory:
			case CardType.Item_Character_Inventory_ToolTip:
			case CardType.Item_EquipIventory_SelectItem:
			case CardType.Character_Battle_Selected:
			case CardType.Character_Battle_SelectItem:
			case CardType.Character_Dungeon_SelectItem:
			case CardType.Character_Town_SelectItem:
			case CardType.Monster_Battle_EnemyMonster:
			case CardType.Monster_BattleScene:
			case CardType.Monster_Battle_Ready:
			case CardType.Monster_Dungeon_SelectItem:
			case CardType.Character_Registration_SelectItem:
			case CardType.Character_Registration_BattleSelectItem:
			case CardType.Item_Report:
			case CardType.Item_BossDrop:
			case CardType.Skill_CharacterInfo:
			case CardType.Skill_Lord:
				case CardType.Character_Combine_SelectItem:
				case CardType.Monster_Battle_HpMonster:
				case CardType.Item_RandomboxDrop: _validToolTipTime = 0.65f; break;
			case CardType.Character_FastSearch_SelectItem: _validToolTipTime = 0.8f; break;
		}
    }

    protected virtual void setCardMainInfo() { }            // 상세정보는 card에서 하단 정보는 BaseData에서

    protected virtual void setCardSubInfo() { }             // 하단정보
    
    protected virtual void getDesignData() { }

    // Off - On으로 전환
    protected virtual void setCardState(bool active)
    {
        if (active == true)
        {
            transform.Find("On").gameObject.SetActive(true);
            transform.Find("Off").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("On").gameObject.SetActive(false);
            transform.Find("Off").gameObject.SetActive(true);
        }
    }

    // Shows or hides a marker child of the card's On or Off face; null when the card has none.
    protected Transform setChild(string name, bool active)
    {
        Transform child = transform.Find("On").Find(name);
        if (child == null)
            child = transform.Find("Off").Find(name);
        if (child != null)
            child.gameObject.SetActive(active);
        return child;
    }

    public virtual bool isSell()
    {
        if(getState() == false)
            return false;

        return true;
    }

    /// <summary>
    /// A card is live only when it has data with a nonzero idx and design id.
    /// </summary>
    public virtual bool getState()
    {
        if (_data == null)
        {
            return false;
        }
        if (_data._idx == 0)
        {
            return false;
        }
        if (_data._designId == 0)
        {
            return false;
        }

        return true;
    }

    public virtual void setProhibition(bool isProhibition, long count = -1) { }

    public virtual void setIntimacy(int intimacyID) { }

    public virtual void setDungeonLevelUp(bool isDungeonLevelUp) { }

	public virtual void Select(bool isSelect) { }
}
